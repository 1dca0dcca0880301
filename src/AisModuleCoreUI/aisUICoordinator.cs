using AisModuleCore;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraSplashScreen;
using System.Linq;
using System.Windows.Forms;

namespace AisModuleCoreUI
{
    /// <summary>
    /// Главная форма приложения, её лента и активный модуль
    /// </summary>
    public class aisUICoordinator
    {
        Form applicationForm;

        public static aisUICoordinator Instance { get; } = new aisUICoordinator();

        /// <summary>
        /// Главная форма; страницы загруженных модулей добавляются на её ленту
        /// </summary>
        public Form ApplicationForm
        {
            get => applicationForm;
            set
            {
                applicationForm = value;
                foreach (var module in aisAppCoordinator.Instance.Modules.OfType<aisClientInterfaceModule>().Where(m => m.ModulePage != null))
                    ApplicationRibbon.Pages.Add(module.ModulePage);
            }
        }

        public RibbonControl ApplicationRibbon => (ApplicationForm as RibbonForm)?.Ribbon;
        public SplashScreenManager SSManager { get; set; }
        public aisClientInterfaceModule ActiveModule { get; set; }
    }
}
