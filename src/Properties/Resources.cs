/*
 * Gives typed access to the bitmaps in the assembly's resource set, looking each one up by its
 * property's own name.
 */
using System.Drawing;
using System.Resources;

namespace AisIssoClientBase.Properties
{
    internal static class Resources
    {
        static readonly ResourceManager resourceManager =
            new ResourceManager("AisIssoClientBase.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// Each read does a fresh lookup; a name that is not in the resources gives null.
        /// </summary>
        static Bitmap Get(string name) => (Bitmap)resourceManager.GetObject(name);

        internal static Bitmap exit_32 => Get(nameof(exit_32));
        internal static Bitmap help => Get(nameof(help));
        internal static Bitmap info => Get(nameof(info));
        internal static Bitmap logoABDM => Get(nameof(logoABDM));
        internal static Bitmap Warning => Get(nameof(Warning));
    }
}
