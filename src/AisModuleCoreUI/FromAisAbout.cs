/*
 * Builds two small dialogs in code: an About box showing the application name, the description and
 * the version, and a borderless wait form with one centered message.
 */
using AisModuleCore;
using DevExpress.XtraEditors;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace AisModuleCoreUI
{
    /// <summary>
    /// О программе
    /// </summary>
    public class FromAisAbout : XtraForm
    {
        public FromAisAbout()
        {
            Text = "О программе";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(420, 200);
            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            // The Fill label is added before the Bottom button. Windows Forms docks later-added
            // controls first, so the button takes the bottom strip and the label fills the rest.
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                Text = $"{aisAppCoordinator.Instance.AppName}\n\n{aisAppCoordinator.Instance.AppDescr}\n\nВерсия {Assembly.GetExecutingAssembly().GetName().Version}"
            });
            Controls.Add(buttonOk);
            // Pressing Enter closes the dialog with OK through the button's DialogResult.
            AcceptButton = buttonOk;
        }
    }

    /// <summary>
    /// Форма ожидания
    /// </summary>
    public class aisWaitFormInt : DevExpress.XtraSplashScreen.WaitForm
    {
        public aisWaitFormInt()
        {
            FormBorderStyle = FormBorderStyle.None;
            ClientSize = new Size(250, 60);
            Controls.Add(new Label { Text = "Пожалуйста, подождите...", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
        }
    }
}
