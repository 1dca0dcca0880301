/*
 * Checks the main window after a real login, which each test's constructor performs so that the
 * Reito module is loaded. Run builds the window and runs it in its own message loop. It performs
 * the test's actions once the window is shown and then closes it. An exception raised inside the
 * loop is kept and rethrown after Application.Run returns, so xUnit reports it with its original
 * stack. Some tests check what the window saved on closing, such as the theme and size settings
 * and the server's connected list.
 */
using AisIssoClientBase.Properties;
using AisModuleCore;
using AisModuleCoreUI;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Xunit;

namespace AisIssoClientBase.Tests
{
    public class MainFormTests
    {
        public MainFormTests()
        {
            TestEnv.Reset();
            // Dialogs answers the missing-key warning that every login raises.
            using (new Dialogs()) TestEnv.LogIn();
        }

        static aisClientInterfaceModule Reito => (aisClientInterfaceModule)aisAppCoordinator.Instance.GetModule(aisModuleEnum.Reito);

        /// <summary>
        /// Runs the main window as Program does, with the actions once it is shown, then closes it
        /// </summary>
        static void Run(Action<FormAisIssoClientMain> actions)
        {
            var form = new FormAisIssoClientMain(1);
            Exception error = null;
            form.Shown += (sender, e) =>
            {
                // Catching here makes sure Close still runs, so Application.Run returns and the
                // error can be rethrown outside the loop.
                try { actions(form); }
                catch (Exception ex) { error = ex; }
                form.Close();
            };
            Application.Run(form);
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// A blank page belongs to no module, so selecting it gives a state without an active
        /// module.
        /// </summary>
        static RibbonPage OtherPage(FormAisIssoClientMain form)
        {
            var page = new RibbonPage { Text = "Другая" };
            form.Ribbon.Pages.Add(page);
            return page;
        }

        /// <summary>
        /// Single throws when no link or more than one link has the caption.
        /// </summary>
        static BarItem Item(BarItemLinkCollection links, string caption) => links.Single(l => l.Caption == caption).Item;

        [Fact]
        public void TitleShowsReitoVersionAndExitCloses()
        {
            Run(form =>
            {
                // The version part is Reito's TitleVersion, which keeps three parts of its
                // assembly version.
                Assert.Equal("АИС ИССО клиент v8.0.1", form.Text);
                // Clicking Exit must dispose the window and disconnect the user, and the assertion
                // after Run checks the disconnect.
                Item(TestEnv.Get<ApplicationMenu>(form, "applicationMenu").ItemLinks, "Выход").PerformClick();
                Assert.True(form.IsDisposed);
            });
            Assert.DoesNotContain(TestEnv.UserId, TestEnv.Server.Connected);
        }

        [Fact]
        public void ChosenThemeIsSavedAndRestored()
        {
            // The skin item calls SetSkinStyle, and the chosen name must reach Settings.theme by
            // the time the window has closed. The second Run checks that a saved theme is applied
            // when the window opens.
            Run(form => Item(TestEnv.Get<BarLinkContainerItem>(form, "SkinsLink").ItemLinks, "Office 2019 Black").PerformClick());
            Assert.Equal("Office 2019 Black", Settings.Default.theme);
            Settings.Default.theme = "Office 2019 Colorful";
            Run(form => Assert.Equal("Office 2019 Colorful", UserLookAndFeel.Default.SkinName));
        }

        [Fact]
        public void WindowSizeIsRestoredAndSaved()
        {
            // The size is kept as "width,height", and resizing the window overwrites it.
            Settings.Default.size = "800,600";
            Run(form => form.Size = new Size(900, 700));
            Assert.Equal("900,700", Settings.Default.size);
        }

        /// <summary>
        /// Each value fails in its own way: no comma, a short height, a width that is not a number.
        /// Each must leave the window maximized.
        /// </summary>
        [Theory]
        [InlineData("-1")]
        [InlineData("800,50")]
        [InlineData("wide,600")]
        public void WindowIsMaximizedWithoutValidSize(string size)
        {
            Settings.Default.size = size;
            Run(form => Assert.Equal(FormWindowState.Maximized, form.WindowState));
        }

        [Fact]
        public void HelpOpensPortalHelpOnF1AndButton()
        {
            // The fake portal's Help is a shell script that appends its own path to opened on each
            // run, so the file's line count is the number of launches. chmod makes the script
            // executable on Unix.
            string portal = Path.Combine(TestEnv.Folder, "portal"), opened = Path.Combine(portal, "opened");
            Directory.CreateDirectory(portal);
            File.WriteAllText(Path.Combine(portal, "Help"), $"#!/bin/sh\necho \"$0\" >> {opened}\n");
            Process.Start("chmod", "+x " + Path.Combine(portal, "Help")).WaitForExit();
            aisAppCoordinator.Instance.PortalAddress = portal;
            Run(form =>
            {
                // ProcessCmdKey is protected, so it is called by reflection. The XtraForm stub
                // turns F1 into a help request.
                TestEnv.Call(form, "ProcessCmdKey", new Message(), Keys.F1);
                TestEnv.Get<BarStaticItem>(form, "barStaticItemHelp").PerformClick();
                // The script runs in its own process, so Pump waits until both launches have
                // written their line.
                TestEnv.Pump(() => File.Exists(opened) && File.ReadAllLines(opened).Length == 2);
            });
            Assert.Equal(new[] { portal + "/Help", portal + "/Help" }, File.ReadAllLines(opened));
        }

        [Fact]
        public void AboutShowsAppNameAndVersion()
        {
            using (var dialogs = new Dialogs())
            {
                Run(form => TestEnv.Get<BarStaticItem>(form, "barStaticItemAbout").PerformClick());
                // Dialogs joins the About box's texts with newlines in control order, so this
                // checks the lines appear as one run.
                Assert.Contains("О программе\nАИС ИССО\n\nТест\n\nВерсия 8.0.0.0", dialogs.Texts.Single());
            }
        }

        [Fact]
        public void ModulePageActivatesModuleAndOpensItsLegend()
        {
            Run(form =>
            {
                var legend = TestEnv.Get<BarStaticItem>(form, "barStaticItemLegend");
                // Clearing the active module first means only selecting Reito's page can set it
                // again.
                aisUICoordinator.Instance.ActiveModule = null;
                form.Ribbon.SelectedPage = OtherPage(form);
                Assert.False(legend.Enabled);
                form.Ribbon.SelectedPage = Reito.ModulePage;
                Assert.Same(Reito, aisUICoordinator.Instance.ActiveModule);
                Assert.True(legend.Enabled);
                legend.PerformClick();
                var shown = Application.OpenForms.OfType<aisFormLegend>().Single();
                // The legend form's first control holds one control for each entry, in the order
                // the module added them.
                Assert.Equal(new[] { "Исправное", "Ограниченно работоспособное", "Аварийное" },
                    shown.Controls[0].Controls.Cast<Control>().Select(c => c.Text));
                shown.Close();
            });
        }

        [Fact]
        public void ModuleFormSelectsItsPageAndCanRefuseClosing()
        {
            // While refuse is true, the module form cancels its closing and keeps the main window
            // open. Setting it false lets Run's own Close succeed afterwards.
            bool refuse = true;
            Run(form =>
            {
                form.Ribbon.SelectedPage = OtherPage(form);
                // OpenForm is declared on the module's own class, not on aisClientInterfaceModule,
                // so it is called by reflection.
                Reito.GetType().GetMethod("OpenForm").Invoke(Reito, null);
                Assert.Same(Reito.ModulePage, form.Ribbon.SelectedPage);
                Reito.ModuleForm.FormClosing += (sender, e) => e.Cancel = refuse;
                form.Close();
                Assert.False(form.IsDisposed);
                refuse = false;
            });
        }

        [Fact]
        public void ZOrderKeepsTopMostFormsFirst()
        {
            Form regular = new Form(), other = new Form(), top = new Form { TopMost = true };
            // TopMost forms come first, then the others with the latest added first: adding
            // regular, top, other gives top, other, regular. Adding regular again moves it to the
            // front of the other forms, and Remove drops it.
            var order = new ais7ZOrder { regular, top, other };
            Assert.Equal(new[] { top, other, regular }, order);
            order.Add(regular);
            Assert.Equal(new[] { top, regular, other }, order);
            order.Remove(regular);
            Assert.Equal(new[] { top, other }, order);
        }
    }
}
