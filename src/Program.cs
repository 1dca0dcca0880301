/*
 * Starts the client: loads configuration values into the shared coordinator, registers the
 * connection module and shows the login dialog. The main form runs only when login ends with OK.
 */
using AisConfig;
using AisModuleCore;
using System;
using System.Threading;
using System.Windows.Forms;

namespace AisIssoClientBase
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            SetUp();
            using (var login = new FormAisLogin())
            {
                // Cancelling login ends the process before any mutex or main form is created.
                if (login.ShowDialog() != DialogResult.OK) return;
                //--- Один экземпляр клиента на пользователя, сервер и набор данных ---
                using (new Mutex(true, login.MutexName))
                    Application.Run(new FormAisIssoClientMain(login.DatabaseId));
            }
        }

        internal static void SetUp()
        {
            aisAppCoordinator app = aisAppCoordinator.Instance;
            app.AppName = aisConfig.KeyValue<string>("appName");
            app.AppDescr = aisConfig.KeyValue<string>("appDescr");
            app.Port = aisConfig.KeyValue<int>("port");
            app.PortalAddress = aisConfig.KeyValue<string>("portalAddress");
            // Registered before login, so the connection module is already in Modules when the
            // login dialog opens.
            app.Modules.Add(new aisClientStart());
        }

        /// <summary>
        /// Name of the theme from the user settings, "DevExpress Style" unless one was saved.
        /// </summary>
        public static string GetApplicationTheme() => Properties.Settings.Default.theme;
    }
}
