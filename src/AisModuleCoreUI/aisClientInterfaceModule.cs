/*
 * Adds the UI parts a client module shows: a ribbon page, a module form and a color legend.
 */
using AisModuleCore;
using DevExpress.XtraBars.Ribbon;

namespace AisModuleCoreUI
{
    /// <summary>
    /// Клиентский модуль со своей страницей ленты, формой и легендой
    /// </summary>
    public abstract class aisClientInterfaceModule : aisClientModule
    {
        RibbonPage modulePage;

        public ais7ClientModuleForm ModuleForm { get; set; }
        public aisLegend Legend { get; protected set; }
        public string ModuleDescription { get; protected set; }

        public RibbonPage ModulePage
        {
            get => modulePage;
            // Setting the page also points the page's Tag back to this module, so code holding the
            // page can find its module; the value must not be null.
            protected set { modulePage = value; modulePage.Tag = this; }
        }

        public virtual void Activate()
        {
            // Marks this module active in the shared UI coordinator first, then brings its form to
            // the front if it has one.
            aisUICoordinator.Instance.ActiveModule = this;
            ModuleForm?.Activate();
        }
    }
}
