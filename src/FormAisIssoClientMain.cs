/*
 * The main MDI ribbon window of the client. The constructor wires handlers that restore the saved
 * window size and theme on load, save them on exit and on theme change, refuse to close while a
 * client interface module still has an open form, and keep the selected ribbon page in step with
 * the active MDI child. ais7ZOrder keeps the activated child forms in a stacking list where
 * top-most forms stay ahead of regular ones.
 */
#region Using directives

using AisConfig;
using AisLog;
using AisModuleCore;
using AisModuleCoreUI;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Helpers;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using System.Collections.Generic;
using System.Reflection;

#endregion

namespace AisIssoClientBase {
    public partial class FormAisIssoClientMain : RibbonForm {
        /// <summary>
        /// Filled from MdiChildActivate; its order is kept by ais7ZOrder, with index 0 as the front
        /// form.
        /// </summary>
        private ais7ZOrder ChildFormsList = new ais7ZOrder();

        protected override bool SupportAdvancedTitlePainting { get { return false; } }
        #region Form Functions

        #region Base Module Methods

        private string ver {
            get {
                IaisModule m = aisAppCoordinator.Instance.GetModule(aisModuleEnum.Reito);
                if (m != null && m.GetType().GetMethod("TitleVersion") != null)
                    return (string)m.GetType().GetMethod("TitleVersion").Invoke(m, null);
                else {
                    var ver = Assembly.GetExecutingAssembly().GetName().Version;
                    return string.Format("{0}.{1}", ver.Major, ver.Minor);
                }
            }
        }

        /// <summary>
        /// Runs on Load and whenever the coordinator's application type changes; with version "8.0"
        /// the title ends in "клиент v8.0".
        /// </summary>
        internal void refreshTitle() {
            Text = aisAppCoordinator.Instance.AppName + " клиент v" + ver;
        }
        #endregion
        #endregion

        /// <summary>
        /// The database id is handed to the shared app coordinator before any handler that may use
        /// it runs.
        /// </summary>
        public FormAisIssoClientMain(int databaseId) {
            InitializeComponent();
            var closeBtn = new BarButtonItem() { Caption = "Выход", LargeGlyph = Properties.Resources.exit_32, Name = "sbClose" };
            // The second argument starts a new group, so Exit sits apart from the other menu
            // links.
            applicationMenu.ItemLinks.Add(closeBtn, true);
            closeBtn.ItemClick += (object sender, ItemClickEventArgs e) => Close();


            DevExpress.LookAndFeel.UserLookAndFeel.Default.StyleChanged += new EventHandler(Default_StyleChanged);

            // Registers this form as the shared application form and gives the UI coordinator a
            // wait-form manager owned by it.
            aisUICoordinator.Instance.ApplicationForm = this;
            aisUICoordinator.Instance.SSManager = new SplashScreenManager(typeof(aisWaitFormInt), new SplashFormProperties(this, true, true));

            aisAppCoordinator.Instance.DatabaseId = databaseId;
            aisAppCoordinator.Instance.AppTypeChanged += (object sender, EventArgs e) => refreshTitle();

            // Copies the form's colours onto the MDI client area; Load repeats this after the skin
            // is set, so the area takes the colours then in effect.
            foreach (Control c in Controls) {
                if (c is MdiClient) {
                    c.BackColor = BackColor;
                    c.BackgroundImage = BackgroundImage;
                }
            }

            // A minimized window is not saved. Maximized is stored as "-1", any other state as
            // "width,height", such as "1280,720"; Load reads this format back.
            Application.ApplicationExit += (object sender, EventArgs e) => {
                if (WindowState != FormWindowState.Minimized) {
                    Properties.Settings.Default.size = WindowState == FormWindowState.Maximized ? "-1" : $"{Size.Width},{Size.Height}";
                    Properties.Settings.Default.Save();
                }
            };

            // Closing is cancelled while any client interface module has a form that is not
            // already closing. Otherwise the start module is disconnected, and any exception from
            // that is ignored so the close goes on.
            FormClosing += (object sender, FormClosingEventArgs e) => {
                e.Cancel = aisAppCoordinator.Instance.Modules.OfType<aisClientInterfaceModule>().Where(item => item.ModuleForm != null && !item.ModuleForm.FormIsClosing).Count() > 0;

                if (!e.Cancel) {
                    try {
                        aisAppCoordinator.Instance.GetModule<aisClientStart>().Disconnect();
                    }
                    catch { }
                    Console.WriteLine("Closing application form");
                }
                else {
                    Console.WriteLine("Closing application form CANCELED");
                }
            };

            Load += (object sender, EventArgs e) => {
                SkinHelper.InitSkinPopupMenu(SkinsLink);
                // Removes up to the first two sub-menu links that the skin helper put into the
                // theme menu.
                SkinsLink.ItemLinks.Remove(SkinsLink.ItemLinks.FirstOrDefault(t => t.GetType() == typeof(BarSubItemLink)));
                SkinsLink.ItemLinks.Remove(SkinsLink.ItemLinks.FirstOrDefault(t => t.GetType() == typeof(BarSubItemLink)));

                barStaticItemLegend.Enabled = aisUICoordinator.Instance.ActiveModule != null && aisUICoordinator.Instance.ActiveModule.Legend != null;

                // The first group is hidden when empty, and the whole page is hidden when that
                // empty group is its only one. Groups[0] exists because the designer adds
                // mainPageGroup.
                ribbonPageMain.Groups[0].Visible = ribbonPageMain.Groups[0].ItemLinks.Count > 0;
                ribbonPageMain.Visible = ribbonPageMain.Groups.Count > 1 || ribbonPageMain.Groups[0].ItemLinks.Count > 0;

                // Applies the saved theme, then clicks the matching menu item so the theme menu
                // shows it as chosen. Default_StyleChanged then saves the name again.
                string themeName = Program.GetApplicationTheme();
                DevExpress.LookAndFeel.UserLookAndFeel.Default.SetSkinStyle(themeName);
                BarButtonItemLink selectedSkinItemLink = SkinsLink.ItemLinks.FirstOrDefault(t => t.Caption == SkinHelper.GetSkinCaptionBySkinName(themeName)) as BarButtonItemLink;
                if (selectedSkinItemLink != null)
                    selectedSkinItemLink.Item.PerformClick();

                foreach (Control c in Controls) {
                    if (c is MdiClient) {
                        c.BackColor = BackColor;
                        c.BackgroundImage = BackgroundImage;
                    }
                }

                // Empty, "-1" or a value without exactly one comma maximizes the window. Otherwise
                // either side under 100 ("1280,50") or a parse failure ("a,b") also maximizes it;
                // only something like "1280,720" is used as the size.
                string size = Properties.Settings.Default.size;
                if (string.IsNullOrEmpty(size) || size == "-1" || size.Split(',').Length != 2)
                    WindowState = FormWindowState.Maximized;
                else {
                    try {
                        int width = int.Parse(size.Split(',')[0]);
                        int height = int.Parse(size.Split(',')[1]);
                        if (Math.Min(width, height) < 100)
                            WindowState = FormWindowState.Maximized;
                        else
                            Size = new Size(width, height);
                    }
                    catch {
                        WindowState = FormWindowState.Maximized;
                    }
                }

                ribbonControl.ApplicationButtonText = aisAppCoordinator.Instance.AppName;
            };
            // F1 opens the Help page under the portal address, as the Help ribbon item does.
            HelpRequested += (object sender, HelpEventArgs e) =>
                Process.Start($"{aisAppCoordinator.Instance.PortalAddress}/Help");

            MdiChildActivate += (object sender, EventArgs e) => {
                var f = ActiveMdiChild;
                // When the activated child is a module form whose interface module has a page
                // other than the selected one, that page is selected.
                // ribbonControl_SelectedPageChanged then activates the module.
                if (f is ais7ClientModuleForm && (f as ais7ClientModuleForm).Module != null
                    && (f as ais7ClientModuleForm).Module is aisClientInterfaceModule && ((f as ais7ClientModuleForm).Module as aisClientInterfaceModule).ModulePage != null
                    && ((f as ais7ClientModuleForm).Module as aisClientInterfaceModule).ModulePage != aisUICoordinator.Instance.ApplicationRibbon.SelectedPage)
                    aisUICoordinator.Instance.ApplicationRibbon.SelectedPage = ((f as ais7ClientModuleForm).Module as aisClientInterfaceModule).ModulePage;

                // Skip is true while ais7ZOrder re-activates top-most forms, so the activations it
                // causes are not recorded again.
                if (!ChildFormsList.Skip) ChildFormsList.Add(f);

                barStaticItemLegend.Enabled = aisUICoordinator.Instance.ActiveModule != null && aisUICoordinator.Instance.ActiveModule.Legend != null;
            };
        }

        private void barStaticItemAbout_ItemClick(object sender, ItemClickEventArgs e) {
            FromAisAbout fa = new FromAisAbout();
            fa.ShowDialog(this);
        }

        /// <summary>
        /// Ribbon pages carry their module in Tag, and selecting such a page activates that module.
        /// </summary>
        private void ribbonControl_SelectedPageChanged(object sender, EventArgs e) {
            if (ribbonControl.SelectedPage != null && ribbonControl.SelectedPage.Tag is aisClientInterfaceModule)
                (ribbonControl.SelectedPage.Tag as aisClientInterfaceModule).Activate();

            barStaticItemLegend.Enabled = aisUICoordinator.Instance.ActiveModule != null && aisUICoordinator.Instance.ActiveModule.Legend != null;
        }



        private void barStaticItemHelp_ItemClick(object sender, ItemClickEventArgs e) {
            Process.Start($"{aisAppCoordinator.Instance.PortalAddress}/Help");
        }

        /// <summary>
        /// The legend window opens below the clicked link. The point at the link's bottom is
        /// converted to screen coordinates, and only its Y is passed.
        /// </summary>
        private void barStaticItemLegend_ItemClick(object sender, ItemClickEventArgs e) {
            aisLegend legend = aisUICoordinator.Instance.ActiveModule != null ? aisUICoordinator.Instance.ActiveModule.Legend : null;

            if (legend != null) {
                var p = new Point(0, e.Link.Bounds.Bottom);
                p = PointToScreen(p);
                new aisFormLegend(aisUICoordinator.Instance.ActiveModule.ModuleDescription, legend, p.Y).Show(aisUICoordinator.Instance.ApplicationForm);
            }
        }

        private void FormAisIssoClientMain_Load(object sender, EventArgs e) {
            refreshTitle();
        }

        /// <summary>
        /// Saves the skin name on every style change, including the one made while the form loads.
        /// </summary>
        private void Default_StyleChanged(object sender, EventArgs e) {
            Properties.Settings.Default.theme = DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName;
            Properties.Settings.Default.Save();
        }
    }

    /// <summary>
    /// A list of forms where index 0 is the front. Top-most forms fill the leading positions and
    /// regular forms follow them.
    /// </summary>
    class ais7ZOrder : List<Form>
    {
        public bool Skip { get; protected set; } = false;
        /// <summary>
        /// Only called for forms already in the list, so this[0] exists. A regular form goes to the
        /// first regular slot, after which the top-most forms are re-activated so they stay above
        /// it.
        /// </summary>
        private void MoveTop(Form form) {
            if (form == this[0])
                return;
            base.Remove(form);
            if (form.TopMost)
                this.Insert(0, form);
            else {
                Insert(RegularFormIndex, form);
                ActivateTopMost();
            }
        }
        /// <summary>
        /// Null is ignored, and a known form is only moved. A new form is placed like a moved one
        /// and gets one FormClosed handler, which takes it out of the list.
        /// </summary>
        public new void Add(Form form) {
            if (form == null)
                return;
            if (this.Contains(form)) {
                MoveTop(form);
            }
            else {
                if (form.TopMost)
                    this.Insert(0, form);
                else {
                    Insert(RegularFormIndex, form);
                    ActivateTopMost();
                }
                form.FormClosed += (object sender, FormClosedEventArgs e) => { Remove(sender as Form); };
            }

        }
        /// <summary>
        /// After removal the new front form, if there is one, is activated.
        /// </summary>
        public new void Remove(Form form) {
            base.Remove(form);
            if (this.Count > 0)
                this[0].Activate();
        }

        public int TopMostCount {
            get {
                return this.Count > 0 ? this.Count(item => item.TopMost) : 0;
            }
        }

        /// <summary>
        /// Walks from the end toward index 0, so the top-most form nearest the front is activated
        /// last and ends up on top.
        /// </summary>
        void ActivateTopMost() {
            Skip = true;
            for (int i = this.Count - 1; i >= 0; i--)
                if (this[i].TopMost)
                    this[i].Activate();
            Skip = false;
        }

        /// <summary>
        /// The lowest index held by a regular form, since top-most forms map to int.MaxValue. [T,
        /// T, R] gives 2, [T, T] gives Count (2), and an empty list gives 0.
        /// </summary>
        private int RegularFormIndex {
            get {
                if (this.Count == 0) return 0;
                else {
                    int index = this.Min(item => item.TopMost ? int.MaxValue : IndexOf(item));
                    if (index == int.MaxValue) return this.Count;
                    else return index;
                }
            }
        }
    }
}
