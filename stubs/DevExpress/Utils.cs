// Stand-in for DevExpress utilities (not served by any registry): tool tips, the SVG image type
// that the forms' resources hold, the look and feel with its skins, and the splash screen manager.
using DevExpress.XtraBars;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }

    public class ToolTipController
    {
        readonly ToolTip toolTip = new ToolTip();
        public bool AllowHtmlText { get; set; }
        public void SetToolTip(Control control, string text) => toolTip.SetToolTip(control, text);
    }

    public class DefaultToolTipController : Component
    {
        public DefaultToolTipController(IContainer container) { container.Add(this); }
        public ToolTipController DefaultController { get; } = new ToolTipController();
        /// <summary>
        /// This does nothing in the stub, so HTML in tool tips stays plain text.
        /// </summary>
        public void SetAllowHtmlText(Control control, DefaultBoolean allow) { }
        public void SetToolTip(Control control, string text) => DefaultController.SetToolTip(control, text);
    }
}

namespace DevExpress.Utils.Svg
{
    public class SvgImage
    {
        public SvgImage(Stream stream)
        {
            using (var reader = new StreamReader(stream)) Text = reader.ReadToEnd();
        }

        public string Text { get; }
    }
}

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
        public string SkinName { get; private set; } = XtraBars.Helpers.SkinHelper.Skins[0].Name;
        internal Color BackColor => XtraBars.Helpers.SkinHelper.Skins.First(s => s.Name == SkinName).BackColor;
        public event EventHandler StyleChanged;

        public void SetSkinStyle(string skinName)
        {
            if (XtraBars.Helpers.SkinHelper.Skins.Any(s => s.Name == skinName)) SkinName = skinName;
            StyleChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace DevExpress.XtraBars.Helpers
{
    public static class SkinHelper
    {
        /// <summary>
        /// Only these three skins exist here, far fewer than DevExpress offers.
        /// </summary>
        internal static readonly (string Name, string Caption, Color BackColor)[] Skins =
        {
            ("DevExpress Style", "DevExpress Style", SystemColors.Control),
            ("Office 2019 Colorful", "Office 2019 Colorful", Color.AliceBlue),
            ("Office 2019 Black", "Office 2019 Black", Color.DimGray),
        };

        public static void InitSkinPopupMenu(BarLinkContainerItem container)
        {
            foreach (var skin in Skins)
            {
                var item = new BarButtonItem { Caption = skin.Caption };
                item.ItemClick += (sender, e) => LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(skin.Name);
                container.ItemLinks.Add(item);
            }
        }

        public static string GetSkinCaptionBySkinName(string skinName) =>
            Skins.FirstOrDefault(s => s.Name == skinName).Caption;
    }
}

namespace DevExpress.XtraSplashScreen
{
    public class SplashFormProperties
    {
        /// <summary>
        /// The fade-in and fade-out flags are ignored in this stub.
        /// </summary>
        public SplashFormProperties(Form parentForm, bool useFadeIn, bool useFadeOut) { ParentForm = parentForm; }
        public Form ParentForm { get; }
    }

    public class SplashScreenManager
    {
        public SplashScreenManager(Type waitFormType, SplashFormProperties properties)
        {
            WaitFormType = waitFormType;
            Properties = properties;
        }

        public Type WaitFormType { get; }
        public SplashFormProperties Properties { get; }
    }

    public class WaitForm : Form { }
}
