extern alias server;
using AisIssoClientBase.Properties;
using AisModuleCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AisIssoClientBase.Tests
{
    /// <summary>
    /// The program set up as Program does, and the server stand-in on a copy of its sample folder
    /// </summary>
    static class TestEnv
    {
        /// <summary>
        /// A new Guid gives every test run its own folder.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "ais-tests-" + Guid.NewGuid().ToString("N"));
        public static readonly string Sample;
        public static readonly Guid UserId = Guid.NewGuid();
        /// <summary>
        /// Field initializers run in order before the static constructor body, so Folder is set
        /// here but the directory itself is only created in the constructor.
        /// </summary>
        public static readonly server::AisServer.AisService Server = new server::AisServer.AisService(Folder);

        static TestEnv()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "stubs"))) root = Path.GetDirectoryName(root);
            Sample = Path.Combine(root, "stubs", "AisServer", "sample");
            Directory.CreateDirectory(Folder);
            Program.SetUp();
            // The server is started on the port that the coordinator holds after Program.SetUp.
            server::AisServer.AisService.Start(Server, aisAppCoordinator.Instance.Port);
        }

        /// <summary>
        /// Fresh server files (the current user allowed in data set 1) and default settings
        /// </summary>
        public static void Reset()
        {
            // Only top-level files are deleted, so folders such as the help tests' portal survive.
            // Deleting first is needed because File.Copy without overwrite throws on an existing
            // file.
            foreach (string file in Directory.GetFiles(Folder)) File.Delete(file);
            foreach (string file in Directory.GetFiles(Sample)) File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
            // The line "1;user;id" lets the current Windows user into data set 1 under UserId.
            Write("users.txt", $"1;{WindowsIdentity.GetCurrent().Name};{UserId}");
            Settings.Default.Reset();
            Server.Connected.Clear();
        }

        public static void Write(string file, string text) => File.WriteAllText(Path.Combine(Folder, file), text);

        /// <summary>
        /// GetField with these flags does not see private fields declared in base classes. A
        /// missing field gives null and then a NullReferenceException.
        /// </summary>
        public static T Get<T>(object owner, string field) =>
            (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);

        public static object Call(object owner, string method, params object[] args) =>
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);

        /// <summary>
        /// Pump runs DoEvents every 20 ms until done is true. It returns quietly on timeout,
        /// leaving the failure to the caller's assertions.
        /// </summary>
        public static void Pump(Func<bool> done, int milliseconds = 5000)
        {
            for (var end = DateTime.Now.AddMilliseconds(milliseconds); !done() && DateTime.Now < end; Thread.Sleep(20))
                Application.DoEvents();
        }

        /// <summary>
        /// Shows the login window as Program does and waits for its list of data sets
        /// </summary>
        public static FormAisLogin ShowLogin()
        {
            var login = new FormAisLogin();
            login.Show();
            // The list is disabled and no warning is shown while loading. The condition becomes
            // true either when the list is enabled with no warning, or when it stays disabled with
            // the warning shown.
            Pump(() => !Get<Control>(login, "comboBoxConnects").Enabled == Get<PictureBox>(login, "pbWarning").Visible);
            return login;
        }

        /// <summary>
        /// Logs in to data set 1 through the login window's button
        /// </summary>
        public static DialogResult LogIn()
        {
            using (var login = ShowLogin())
            {
                Get<Button>(login, "buttonOk").PerformClick();
                // Closing hides the window, so waiting for it to be invisible lets the click's
                // work finish before DialogResult is read.
                Pump(() => !login.Visible);
                return login.DialogResult;
            }
        }
    }

    /// <summary>
    /// Answers the message boxes and dialogs that open on this thread and keeps what they said
    /// </summary>
    class Dialogs : IDisposable
    {
        /// <summary>
        /// A WinForms timer ticks through the message queue, so it also fires inside a modal box's
        /// own loop on this thread. That is what lets it answer boxes that block the test.
        /// </summary>
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        public readonly List<string> Texts = new List<string>();

        public Dialogs(DialogResult answer = DialogResult.OK)
        {
            timer.Tick += (sender, e) =>
            {
                // ToList copies the list because closing a form changes OpenForms.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    // When the form has a msgbox_text field, that text is taken. Otherwise the
                    // form's text and all its controls' texts are joined, depth first.
                    var text = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                    Texts.Add(text != null ? (string)text.GetValue(form) : string.Join("\n", AllTexts(form)));
                    // Setting DialogResult on a modal form closes it with that answer.
                    form.DialogResult = answer;
                }
            };
            timer.Start();
        }

        static IEnumerable<string> AllTexts(Control control) =>
            new[] { control.Text }.Concat(control.Controls.Cast<Control>().SelectMany(AllTexts));

        /// <summary>
        /// Once disposed, the timer stops and later dialogs are neither answered nor recorded.
        /// </summary>
        public void Dispose() => timer.Dispose();
    }
}
