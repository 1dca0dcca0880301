namespace AisIssoClientBase {
    partial class FormAisIssoClientMain {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAisIssoClientMain));
            this.ribbonControl = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.applicationMenu = new DevExpress.XtraBars.Ribbon.ApplicationMenu(this.components);
            this.barStaticItemHelp = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItemAbout = new DevExpress.XtraBars.BarStaticItem();
            this.barStaticItemLegend = new DevExpress.XtraBars.BarStaticItem();
            this.barSxema = new DevExpress.XtraBars.BarSubItem();
            this.SkinsLink = new DevExpress.XtraBars.BarLinkContainerItem();
            this.ribbonPageMain = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.mainPageGroup = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.applicationMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbonControl
            // 
            this.ribbonControl.ApplicationButtonDropDownControl = this.applicationMenu;
            this.ribbonControl.ApplicationButtonText = null;
            this.ribbonControl.ExpandCollapseItem.Id = 0;
            this.ribbonControl.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbonControl.ExpandCollapseItem,
            this.barStaticItemHelp,
            this.barStaticItemAbout,
            this.barStaticItemLegend,
            this.barSxema,
            this.SkinsLink});
            this.ribbonControl.Location = new System.Drawing.Point(0, 0);
            this.ribbonControl.MaxItemId = 19;
            this.ribbonControl.Name = "ribbonControl";
            this.ribbonControl.PageHeaderItemLinks.Add(this.barStaticItemHelp, "F1");
            this.ribbonControl.PageHeaderItemLinks.Add(this.barStaticItemAbout);
            this.ribbonControl.PageHeaderItemLinks.Add(this.barStaticItemLegend);
            this.ribbonControl.PageHeaderItemLinks.Add(this.barSxema);
            this.ribbonControl.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.ribbonPageMain});
            this.ribbonControl.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2013;
            this.ribbonControl.Size = new System.Drawing.Size(1572, 206);
            this.ribbonControl.SelectedPageChanged += new System.EventHandler(this.ribbonControl_SelectedPageChanged);
            // 
            // applicationMenu
            // 
            this.applicationMenu.AllowRibbonQATMenu = false;
            this.applicationMenu.MenuDrawMode = DevExpress.XtraBars.MenuDrawMode.LargeImagesText;
            this.applicationMenu.Name = "applicationMenu";
            this.applicationMenu.Ribbon = this.ribbonControl;
            // 
            // barStaticItemHelp
            // 
            this.barStaticItemHelp.Caption = "Справка";
            this.barStaticItemHelp.Id = 11;
            this.barStaticItemHelp.ImageOptions.Image = global::AisIssoClientBase.Properties.Resources.help;
            this.barStaticItemHelp.Name = "barStaticItemHelp";
            this.barStaticItemHelp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barStaticItemHelp_ItemClick);
            // 
            // barStaticItemAbout
            // 
            this.barStaticItemAbout.Caption = "О программе";
            this.barStaticItemAbout.Id = 12;
            this.barStaticItemAbout.ImageOptions.Image = global::AisIssoClientBase.Properties.Resources.info;
            this.barStaticItemAbout.Name = "barStaticItemAbout";
            this.barStaticItemAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barStaticItemAbout_ItemClick);
            // 
            // barStaticItemLegend
            // 
            this.barStaticItemLegend.Caption = "Легенда";
            this.barStaticItemLegend.Id = 14;
            this.barStaticItemLegend.Name = "barStaticItemLegend";
            this.barStaticItemLegend.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barStaticItemLegend_ItemClick);
            // 
            // barSxema
            // 
            this.barSxema.Caption = "Выбор темы";
            this.barSxema.Id = 16;
            this.barSxema.ImageOptions.SvgImage = ((DevExpress.Utils.Svg.SvgImage)(resources.GetObject("barSxema.ImageOptions.SvgImage")));
            this.barSxema.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.SkinsLink)});
            this.barSxema.Name = "barSxema";
            // 
            // SkinsLink
            // 
            this.SkinsLink.Caption = "barLinkContainerItem1";
            this.SkinsLink.Id = 17;
            this.SkinsLink.Name = "SkinsLink";
            // 
            // ribbonPageMain
            // 
            this.ribbonPageMain.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.mainPageGroup});
            this.ribbonPageMain.Name = "ribbonPageMain";
            this.ribbonPageMain.Text = "Главная";
            // 
            // mainPageGroup
            // 
            this.mainPageGroup.Name = "mainPageGroup";
            this.mainPageGroup.ShowCaptionButton = false;
            this.mainPageGroup.Text = "Основные подсистемы";
            // 
            // FormAisIssoClientMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 19F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1572, 776);
            this.Controls.Add(this.ribbonControl);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Name = "FormAisIssoClientMain";
            this.Ribbon = this.ribbonControl;
            this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultBounds;
            this.Text = "АИС ИССО 8.0 клиент";
            this.Load += new System.EventHandler(this.FormAisIssoClientMain_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.applicationMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl;
        private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPageMain;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup mainPageGroup;
        private DevExpress.XtraBars.Ribbon.ApplicationMenu applicationMenu;
        private DevExpress.XtraBars.BarStaticItem barStaticItemHelp;
        private DevExpress.XtraBars.BarStaticItem barStaticItemAbout;
        private DevExpress.XtraBars.BarStaticItem barStaticItemLegend;
        private DevExpress.XtraBars.BarSubItem barSxema;
        private DevExpress.XtraBars.BarLinkContainerItem SkinsLink;
    }
}
