// Sample client module that the server stand-in serves from stubs/AisServer/sample: a module with
// its ribbon page, MDI form and legend, and the Reito module's TitleVersion.
using AisModuleCore;
using AisModuleCoreUI;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using System.Drawing;

namespace Reito
{
    public class ReitoModule : aisClientInterfaceModule
    {
        public ReitoModule()
        {
            ModuleDescription = "Рейтинг сооружений";
            Legend = new aisLegend().Add(Color.LightGreen, "Исправное").Add(Color.Khaki, "Ограниченно работоспособное").Add(Color.Salmon, "Аварийное");
            var open = new BarButtonItem { Caption = "Открыть рейтинг" };
            open.ItemClick += (sender, e) => OpenForm();
            var group = new RibbonPageGroup { Text = ModuleDescription };
            group.ItemLinks.Add(open);
            ModulePage = new RibbonPage { Text = "Рейтинг" };
            ModulePage.Groups.Add(group);
        }

        public override aisModuleEnum ModuleType => aisModuleEnum.Reito;

        public string TitleVersion() => GetType().Assembly.GetName().Version.ToString(3);

        public void OpenForm()
        {
            if (ModuleForm == null || ModuleForm.IsDisposed)
                ModuleForm = new ais7ClientModuleForm { Module = this, Text = ModuleDescription, MdiParent = aisUICoordinator.Instance.ApplicationForm };
            ModuleForm.Show();
            ModuleForm.Activate();
        }
    }
}
