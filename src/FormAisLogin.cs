/*
 * Drives the login dialog. It fills the server address history from saved settings and asks the
 * chosen server for its data sets. On Вход it refuses to start when an instance for the same user,
 * server and data set is already running. After a successful CheckUser, DoInit offers an update,
 * records the data set and downloads the server's assemblies into the user folder. It then loads
 * client modules from them, with CurrentDomain_AssemblyResolve serving their dependencies.
 * DialogResult becomes OK only when DoInit completes.
 */
using AisConfig;
using AisIssoClientBase.Properties;
using AisLog;
using AisModuleCore;
using AisModuleCoreUI;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using IAisConnect;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using System.Security.Principal;

namespace AisIssoClientBase
{
  public partial class FormAisLogin : XtraForm
  {
        #region --- Инициализация формы и прочие действия ---

        public FormAisLogin()
    {
            InitializeComponent();
            label3.Text = aisAppCoordinator.Instance.AppName;
            label4.Text = aisAppCoordinator.Instance.AppDescr;
            Text = aisAppCoordinator.Instance.AppName;
      // Starting from Cancel means that closing the window by any route other than a completed
      // login reports Cancel to the caller.
      DialogResult = DialogResult.Cancel;
            // Settings keep the recent addresses as one semicolon-separated string, most recent
            // first; buttonOk_Click rewrites it in that order.
            string[] serverHosts = Settings.Default.serverHost.Split(
                          new[] { ';' });
            textBoxAddrWCF.Properties.Items.AddRange(serverHosts);
            textBoxAddrWCF.Text = serverHosts.FirstOrDefault();
            textBoxAddrWCF.CloseUp += (sender, e) => RefreshConnectList();
            // DoEvents lets the form finish painting before RefreshConnectList makes its blocking
            // server call.
            this.Shown += (sender, e) =>
                            {
                                Application.DoEvents(); RefreshConnectList();
                            };

            // Reparenting onto the logo picture box lets Color.Transparent show the logo image
            // behind each control instead of the form background.
            label1.Parent = pictureBoxLogo;
            label1.BackColor = Color.Transparent;

            label2.Parent = pictureBoxLogo;
            label2.BackColor = Color.Transparent;

            buttonOk.Parent = pictureBoxLogo;
            buttonOk.BackColor = Color.Transparent;

            buttonCancel.Parent = pictureBoxLogo;
            buttonCancel.BackColor = Color.Transparent;

            label3.Parent = pictureBoxLogo;
            label3.BackColor = Color.Transparent;

            label4.Parent = pictureBoxLogo;
            label4.BackColor = Color.Transparent;

            pbWarning.Parent = pictureBoxLogo;
            pbWarning.BackColor = Color.Transparent;

            buttonOk.Enabled = false;

            // A configured host fixes the address: the address field and its label are hidden and
            // the data set list is loaded at once.
            string host = aisConfig.KeyValue<string>("host");
            if (!string.IsNullOrEmpty(host))
            {
                label2.Visible = false;
                textBoxAddrWCF.Text = host;
                textBoxAddrWCF.Visible = false;
                RefreshConnectList();
            }
        }

        /// <summary>
        /// Reentrancy guard: the DoEvents calls below can dispatch another Enter key or CloseUp
        /// while a refresh is still running.
        /// </summary>
        bool refreshStarted = false;
        void RefreshConnectList()
        {
            if (refreshStarted) return;
            if ((textBoxAddrWCF.Text == "") ||
                (textBoxAddrWCF.Text == null)) return;
            refreshStarted = true;

            string msg;
            Cursor = Cursors.AppStarting;
            comboBoxConnects.Properties.Items.Clear();
            Application.DoEvents();
            try
            {
                Int32 selectedDb = Settings.Default.dbSet;
                IAis7Connect.aisDbSet selectedAisDbSet = null; Boolean defaultExists = false;
                IAis7Connect.aisDbSet[] dbSetList = aisAppCoordinator.Instance.GetModule<aisClientStart>().
                    GetConnectList(textBoxAddrWCF.Text, aisAppCoordinator.Instance.Port, out msg);

                // A non-null msg is the error text from GetConnectList; the list then stays empty,
                // which disables OK below.
                if (msg != null)
                {
                    MessageBox.Show(msg, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // selectedAisDbSet ends up as the last data set whose Id equals the saved
                    // Settings.dbSet, and defaultExists records whether any set has Id 0.
                    foreach (IAis7Connect.aisDbSet dbSet in dbSetList)
                    {
                        comboBoxConnects.Properties.Items.Add(dbSet);
                        defaultExists = defaultExists || dbSet.Id == 0;
                        if (dbSet.Id == selectedDb) selectedAisDbSet = dbSet;
                    }

                    // With a saved Id of 0 and an Id 0 set present, the last item in the list is
                    // chosen instead; for example, Ids 3, 0, 5 select the set with Id 5. Without
                    // any match the first item is selected.
                    if (selectedDb == 0 && defaultExists)
                            selectedAisDbSet = (IAis7Connect.aisDbSet)comboBoxConnects.Properties.Items[comboBoxConnects.Properties.Items.Count - 1];

                    if (selectedAisDbSet != null) comboBoxConnects.SelectedItem = selectedAisDbSet;
                    else comboBoxConnects.SelectedIndex = 0;
                    if (comboBoxConnects.Properties.Items.Count == 0)
                        MessageBox.Show("Сервер по адресу " + textBoxAddrWCF.Text + " не имеет ни одного набора данных.",
                                        aisAppCoordinator.Instance.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception e)
            {
                // The warning icon gets a tooltip naming the address that failed; whether it stays
                // visible is decided below by the list size.
                buttonOk.Enabled = false;
                pbWarning.Visible = true;
                defaultToolTipController.SetToolTip(pbWarning, 
                                      "Ошибка подключения к серверу по адресу " + textBoxAddrWCF.Text);
                aisLogger.Write(e);
                Application.DoEvents();
            }

            // Control states are derived from the list size on every path, so an empty list always
            // leaves the combo box and OK disabled.
            comboBoxConnects.Enabled = comboBoxConnects.Properties.Items.Count > 0;
            buttonOk.Enabled = comboBoxConnects.Properties.Items.Count > 0;
            pbWarning.Visible = comboBoxConnects.Properties.Items.Count == 0;
            Cursor = Cursors.Arrow;
            refreshStarted = false;
            if (buttonOk.Enabled) buttonOk.Focus();
        }

        /// <summary>
        /// True only when no named mutex called MutexName exists yet; using on a null mutex is
        /// allowed and disposes nothing.
        /// </summary>
        bool canStart
        {
            get
            {
                Mutex mutex = null;
                Mutex.TryOpenExisting(MutexName, out mutex);
                using (mutex) return mutex == null;
            }
        }

        internal string MutexName
        {
            get
            {
                return string.Format("ABDM_SingleAppBy_{0}_serv_{1}_db{2}",
                  WindowsIdentity.GetCurrent().Name.Replace("\\", "_"),
                  textBoxAddrWCF.Text.Replace("\\", "_").Replace(" ", "_"), DatabaseId);
            }
        }

        /// <summary>
        /// Locks or unlocks the inputs around a login; unlocking enables OK whether or not a data
        /// set is selected.
        /// </summary>
        private void setEnable(bool value)
        {
            label1.Enabled = value;
            label2.Enabled = value;
            textBoxAddrWCF.Enabled = value;
            comboBoxConnects.Enabled = value;
            buttonCancel.Enabled = value;
            buttonOk.Enabled = value;
            if (buttonOk.Enabled) buttonOk.Focus();
        }

        /// <summary>
        /// Gives -1 when nothing is selected; the value feeds MutexName, CheckUser and the saved
        /// dbSet setting.
        /// </summary>
        public Int32 DatabaseId
        {
            get
            {
                return comboBoxConnects.SelectedItem != null ? (comboBoxConnects.SelectedItem as IAis7Connect.aisDbSet).Id : -1;
            }
        }

        public string DatabaseName
        {
            get
            {
                return comboBoxConnects.SelectedItem != null ?
                    (comboBoxConnects.SelectedItem as IAis7Connect.aisDbSet).Name : "[нет данных]";
            }
        }

        #endregion

        #region --- Обработчики событий в визульных элеменатах ---

        private void buttonOk_Click(object sender, EventArgs e)
        {
            // A running instance for the same user, server and data set blocks the login entirely.
            if (!canStart)
            {
                MessageBox.Show(String.Format(
                    "Один экземпляр приложения {0} для работы с выбранным набором данных уже запущен. Повторный запуск приложения не разрешается",
                    aisAppCoordinator.Instance.AppName),
                    aisAppCoordinator.Instance.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            setEnable(false);
            Application.DoEvents();
            try
            {
                //--- Refresh list of server hosts ---
                var serverHosts = new List<string>(textBoxAddrWCF.Properties.Items.Cast<string>());
                // Moves the typed address to the front of the history and drops a case-insensitive
                // duplicate: items a, B, c with text b become b, a, c.
                int hostIndex = serverHosts.ConvertAll(i => i.ToLower()).IndexOf(textBoxAddrWCF.Text.ToLower());
                if (hostIndex >= 0) serverHosts.RemoveAt(hostIndex);
                serverHosts.Insert(0, textBoxAddrWCF.Text);
                Settings.Default.serverHost = string.Join(";", serverHosts);
                Settings.Default.Save();

                //--- Login client app ---
                var userId = aisAppCoordinator.Instance.GetModule<aisClientStart>().CheckUser(textBoxAddrWCF.Text, aisAppCoordinator.Instance.Port, DatabaseId);

                // CheckUser signals a failed login with Guid.Empty.
                if (userId != Guid.Empty)
                {
                    aisLogger.Write("Вход на сервер " + textBoxAddrWCF.Text + ", база данных " + 
                        (comboBoxConnects.SelectedItem as IAis7Connect.aisDbSet).Name);
                    aisAppCoordinator.Instance.ServerHost = textBoxAddrWCF.Text;
                    // DoInit returns false after it has started an update, which reports Cancel;
                    // the settings save and message timer below still run before the form closes.
                    DialogResult = DoInit() ? DialogResult.OK : DialogResult.Cancel;
                    Settings.Default.dbSet = DatabaseId;
                    Settings.Default.Save();
                    aisAppCoordinator.Instance.GetModule<aisClientStart>().startMsgTimer();
                    Close();
                    return;
                }
                MessageBox.Show("Имя пользователя или пароль не верны или Вы не имеете прав для работы с системой.", "Вход в систему",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Runs after Close and return as well, and when DoInit throws, so the controls are
                // not left locked.
                setEnable(true);
            }
        }

        /// <summary>
        /// Runs the post-login steps in order and returns false only when an update has been
        /// launched; exceptions propagate to buttonOk_Click.
        /// </summary>
        bool DoInit()
        {
            //--- Проверить обновления ---
            if (aisClientUpdateV3.checkUpdates() &&
                MessageBox.Show(this, "Новая версия программного обеспечения загружена и готова к установке." +
                    "\nЗапустить автоматическое обновление?", Text,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
            {
                // If starting the update throws, the error is logged and the login continues with
                // the current version.
                try
                {
                    aisClientUpdateV3.startUpdate();
                    Close();
                    return false;
                }
                catch (Exception e)
                {
                    aisLogger.Write(e);
                }
            }

            //--- Сохранить идентификатор набора ---
            aisAppCoordinator.Instance.DatabaseId = DatabaseId;
            //--- Сохранить название базы данных ---
            aisAppCoordinator.Instance.DatabaseName = DatabaseName;
            //--- Очистить папку пользователя ---
            aisAppCoordinator.Instance.ClearTempAppDir();

            //--- Список сборок на клиенте (нужно хранить перед загрузкой с сервера) ---
            List<string> clientAssemblies = Directory.GetFiles(aisAppCoordinator.AppDir, "*.dll").ToList();
            //--- Подучить список ассемблей ---
            var ml = aisAppCoordinator.Instance.GetModule<aisClientStart>().ModuleList();
            //--- Получить список ассемблей с сервера ---
            const string fileName = "assemblyList.xml";
            string fileNameLocal = aisAppCoordinator.UserAppDir + @"\" + fileName;
            IAis7Connect.ais7AssemblyList assemblyList = aisAppCoordinator.Instance.GetModule<aisClientStart>().AssemblyList(ml);

            //--- Загрузить сборки с сервера ---
            short fileThreads = 0;
            // Downloads run one after another because Start is synchronous; each raises Finished
            // before the next begins.
            foreach (IAis7Connect.ais7Assembly assembly in assemblyList.AList)
            {
                AssemblyDownloader downloader = new AssemblyDownloader(assembly.name);
                downloader.Finished += (sender, args) => fileThreads--;
                fileThreads++;
                downloader.Start();
            }

            //--- Исключить сборки, которые есть в папке приложения ---
            assemblyList.AList.RemoveAll(item => clientAssemblies.IndexOf(aisAppCoordinator.AppDir + @"\" + item.name) != -1);
            // The list now holds only assemblies not found in the application folder, compared as
            // exact full paths, case included. Sorting by module ID sets the order of the file
            // names passed to LoadModuleTypes.
            assemblyList.SortByModuleID();

            List<string> assemblyFileNames =
                assemblyList.AList.ConvertAll(item => aisAppCoordinator.UserAppDir + @"\" + item.name);

            //--- Инициализация модулей ---
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            // The resolve handler is attached before loading so that references between downloaded
            // assemblies are found in the user folder.
            try
            {
                aisAppCoordinator.Instance.LoadModuleTypes(typeof(aisClientModule), assemblyFileNames, false);
            }
            catch (ReflectionTypeLoadException e)
            {
                // Each loader exception is logged separately before one summary exception replaces
                // the original.
                foreach (Exception exception in e.LoaderExceptions) aisLogger.Write(exception);
                throw new Exception("Загрузка клиентских модулей выполнена с ошибками. См. лог клиента");
            }

            AppDomain.CurrentDomain.AppendPrivatePath(aisAppCoordinator.UserAppDir);

            // A KeyID of 0 only warns; the login still completes.
            if (aisAppCoordinator.Instance.KeyID == 0)
                MessageBox.Show("Лицензионный ключ SenseLock не обнаружен. Некоторые функции системы будут недоступны",
                                             Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return true;
        }

        /// <summary>
        /// called by programm at runtime
        /// </summary>
        Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.IndexOf(',') > 0)
            {
                string file = aisAppCoordinator.UserAppDir + @"\" + args.Name.Substring(0, args.Name.IndexOf(',')) + ".dll";
                if (File.Exists(file)) return Assembly.LoadFrom(file);
            }
            else
            {
                string file = aisAppCoordinator.UserAppDir + @"\" + args.Name + ".dll";
                if (File.Exists(file)) return Assembly.LoadFrom(file);
            }
            return null;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void textBoxAddrWCF_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) RefreshConnectList();
        }

        private void userNamePass_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter acts as OK and Escape as Cancel; neither handler reads its arguments, so nulls
            // are passed.
            if (e.KeyCode == Keys.Return) buttonOk_Click(null, null);
            if (e.KeyCode == Keys.Escape) buttonCancel_Click(null, null);
        }

    #endregion

  }
}
