/*
 * A form tied to one client module that records whether its closing actually went ahead.
 */
using AisModuleCore;
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace AisModuleCoreUI
{
    /// <summary>
    /// MDI-форма клиентского модуля
    /// </summary>
    public class ais7ClientModuleForm : XtraForm
    {
        public aisClientModule Module { get; set; }

        /// <summary>
        /// Форма согласилась закрыться
        /// </summary>
        public bool FormIsClosing { get; private set; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Set after base.OnFormClosing has run, so any FormClosing handler that set Cancel is
            // taken into account.
            FormIsClosing = !e.Cancel;
        }
    }
}
