extern alias server;
using AisIssoClientBase.Properties;
using AisModuleCore;
using DevExpress.XtraEditors;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace AisIssoClientBase.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this Reset runs before each one and no
        /// test sees files, settings or connections left by another.
        /// </summary>
        public LoginTests() { TestEnv.Reset(); }

        [Fact]
        public void StartShowsLoginWithAppAndSavedAddress()
        {
            // Saved addresses are kept as one semicolon-separated string, and the test expects the
            // first of them, otherhost, to be offered in the login window.
            Settings.Default.serverHost = "otherhost;localhost";
            using (var dialogs = new Dialogs(DialogResult.Cancel))
            {
                // Main is static and non-public and takes no arguments; the Cancel answer closes
                // the login window so that Main returns.
                typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                // Dialogs joins a form's own text and all its controls' texts with newlines, so
                // splitting gives one entry per control, and Single requires that exactly one
                // modal window opened.
                var texts = dialogs.Texts.Single().Split('\n');
                Assert.Contains("Тест", texts);
                Assert.Contains("otherhost", texts);
            }
        }

        /// <summary>
        /// Sets the config key in the configuration that Mono keeps for this domain
        /// </summary>
        static void SetHostKey(string host)
        {
            // This changes only the configuration already loaded in memory, not the file on disk.
            // If the host key is absent, the indexer gives null and setting Value throws.
            object system = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(system);
            config.AppSettings.Settings["host"].Value = host;
        }

        [Fact]
        public void ConfiguredHostHidesAddress()
        {
            Settings.Default.serverHost = "otherhost";
            // A configured host overrides the saved otherhost, so the address box is hidden and
            // the list shows the two data sets of the server on localhost.
            SetHostKey("localhost");
            // The finally block blanks the key again because the loaded configuration outlives
            // this test.
            try
            {
                using (var login = TestEnv.ShowLogin())
                {
                    Assert.False(TestEnv.Get<ComboBoxEdit>(login, "textBoxAddrWCF").Visible);
                    Assert.Equal(2, TestEnv.Get<ComboBoxEdit>(login, "comboBoxConnects").Properties.Items.Count);
                }
            }
            finally { SetHostKey(""); }
        }

        [Fact]
        public void DataSetsListedWithSavedOneSelected()
        {
            // The saved data set 2 must come back as the selected one, which is the second entry
            // of the sample list.
            Settings.Default.dbSet = 2;
            using (var login = TestEnv.ShowLogin())
            {
                var list = TestEnv.Get<ComboBoxEdit>(login, "comboBoxConnects");
                Assert.Equal(new[] { "Областные мосты", "Учебный набор" }, list.Properties.Items.Cast<object>().Select(i => i.ToString()));
                Assert.Equal(2, login.DatabaseId);
                Assert.True(TestEnv.Get<Button>(login, "buttonOk").Enabled);
            }
        }

        [Fact]
        public void UnreachableServerShowsWarningAndKeepsLoginDisabled()
        {
            // The coordinator is one shared instance, so the port is restored in finally; with any
            // other port the client cannot reach the server that TestEnv started.
            int port = aisAppCoordinator.Instance.Port;
            aisAppCoordinator.Instance.Port = 1;
            try
            {
                using (var login = TestEnv.ShowLogin())
                {
                    Assert.True(TestEnv.Get<PictureBox>(login, "pbWarning").Visible);
                    Assert.False(TestEnv.Get<Button>(login, "buttonOk").Enabled);
                }
            }
            finally { aisAppCoordinator.Instance.Port = port; }
        }

        [Fact]
        public void ServerMessageAndEmptyListAreShown()
        {
            // message.txt makes the server send a notice that is shown when the login window
            // opens. With the notice removed and an empty dbsets.txt, the second window reports an
            // empty list instead, so Texts holds both texts in that order.
            TestEnv.Write("message.txt", "Сервер на обслуживании");
            using (var dialogs = new Dialogs())
            {
                TestEnv.ShowLogin().Dispose();
                File.Delete(Path.Combine(TestEnv.Folder, "message.txt"));
                TestEnv.Write("dbsets.txt", "");
                TestEnv.ShowLogin().Dispose();
                Assert.Equal("Сервер на обслуживании", dialogs.Texts[0]);
                Assert.Equal("Сервер по адресу localhost не имеет ни одного набора данных.", dialogs.Texts[1]);
            }
        }

        [Fact]
        public void RefusedUserIsWarnedAndAddressSavedFirst()
        {
            // Reset only allows the current user into data set 1, so choosing set 2 gets the login
            // refused.
            Settings.Default.serverHost = "otherhost;localhost";
            Settings.Default.dbSet = 2;
            using (var dialogs = new Dialogs())
            using (var login = TestEnv.ShowLogin())
            {
                TestEnv.Get<ComboBoxEdit>(login, "textBoxAddrWCF").Text = "localhost";
                // Calling the handler with Return stands for pressing Enter in the address box.
                // The expected "localhost;otherhost" shows that the typed address is moved to the
                // front of the saved list even though the login then fails.
                TestEnv.Call(login, "textBoxAddrWCF_KeyUp", null, new KeyEventArgs(Keys.Return));
                TestEnv.Get<Button>(login, "buttonOk").PerformClick();
                Assert.Equal(DialogResult.Cancel, login.DialogResult);
                Assert.StartsWith("Имя пользователя или пароль не верны", dialogs.Texts.Single());
                Assert.Equal("localhost;otherhost", Settings.Default.serverHost);
            }
        }

        [Fact]
        public void SecondInstanceIsRefused()
        {
            // Holding a mutex under the login window's MutexName makes the client believe another
            // copy is running. The user therefore must never reach the server's connected list.
            using (var dialogs = new Dialogs())
            using (var login = TestEnv.ShowLogin())
            using (new Mutex(true, login.MutexName))
            {
                TestEnv.Get<Button>(login, "buttonOk").PerformClick();
                Assert.Contains("уже запущен", dialogs.Texts.Single());
                Assert.DoesNotContain(TestEnv.UserId, TestEnv.Server.Connected);
            }
        }

        [Fact]
        public void LoginLoadsModulesAndSavesDataSet()
        {
            // Deleting the local copy forces the module to be downloaded during login.
            string local = Path.Combine(aisAppCoordinator.UserAppDir, "Reito.dll");
            File.Delete(local);
            using (var dialogs = new Dialogs())
            {
                Assert.Equal(DialogResult.OK, TestEnv.LogIn());
                // The SenseLock stub never finds a key, so the warning about the missing key is
                // the only dialog.
                Assert.StartsWith("Лицензионный ключ SenseLock не обнаружен", dialogs.Texts.Single());
            }
            Assert.Equal(1, Settings.Default.dbSet);
            Assert.Contains(TestEnv.UserId, TestEnv.Server.Connected);
            Assert.NotNull(aisAppCoordinator.Instance.GetModule(aisModuleEnum.Reito));
            // The module must be registered exactly once even though it was both downloaded and
            // loaded.
            Assert.Equal(1, aisAppCoordinator.Instance.Modules.Count(m => m.ModuleType == aisModuleEnum.Reito));

            //--- An unchanged module is not downloaded again ---
            File.SetLastWriteTime(local, new DateTime(2020, 1, 1));
            // The file's write time is set to a fixed past moment before this second login. It
            // only stays that way if the file was not written again.
            using (new Dialogs()) TestEnv.LogIn();
            Assert.Equal(new DateTime(2020, 1, 1), File.GetLastWriteTime(local));

            //--- A downloader tells its subscribers that it has finished ---
            bool finished = false;
            // Finished is checked right after Start, so the test relies on the downloader raising
            // it before Start returns.
            AssemblyDownloader downloader = new AssemblyDownloader("Reito.dll");
            downloader.Finished += (sender, args) => finished = true;
            downloader.Start();
            Assert.True(finished);
        }

        [Fact]
        public void NewerClientIsOfferedAndStarted()
        {
            // Any file serves as the installer, so the server assembly is copied in. update.txt
            // holds "version;file".
            File.Copy(typeof(server::AisServer.AisService).Assembly.Location, Path.Combine(TestEnv.Folder, "setup.exe"));
            TestEnv.Write("update.txt", "8.0.0.0;setup.exe");
            using (var dialogs = new Dialogs(DialogResult.Yes))
            {
                Assert.Equal(DialogResult.OK, TestEnv.LogIn());
                Assert.DoesNotContain(dialogs.Texts, t => t.StartsWith("Новая версия"));
            }
            TestEnv.Write("update.txt", "8.1;setup.exe");
            using (var dialogs = new Dialogs(DialogResult.Yes))
            {
                Assert.Equal(DialogResult.Cancel, TestEnv.LogIn());
                Assert.StartsWith("Новая версия программного обеспечения загружена", dialogs.Texts.Single());
            }
            Assert.True(File.Exists(Path.Combine(aisAppCoordinator.UserAppDir, "Temp", "setup.exe")));
        }

        [Fact]
        public void MessagesForUserAreShownAfterLogin()
        {
            using (var dialogs = new Dialogs())
            {
                TestEnv.LogIn();
                // Each line of messages.txt is "user;text". Only the line for the current Windows
                // user is shown and then removed from the file, while the other line stays.
                TestEnv.Write("messages.txt", "someone;Не вам\n" + System.Security.Principal.WindowsIdentity.GetCurrent().Name + ";Сервер будет перезапущен");
                // The messages are polled, so Pump waits for a second dialog after the SenseLock
                // warning from login.
                TestEnv.Pump(() => dialogs.Texts.Count == 2, 8000);
                Assert.Equal("Сервер будет перезапущен", dialogs.Texts.Last());
                Assert.Equal("someone;Не вам", File.ReadAllText(Path.Combine(TestEnv.Folder, "messages.txt")).Trim());
                // Disconnect takes the user off the server's connected list, which the last
                // assertion checks.
                aisAppCoordinator.Instance.GetModule<aisClientStart>().Disconnect();
            }
            Assert.DoesNotContain(TestEnv.UserId, TestEnv.Server.Connected);
        }
    }
}
