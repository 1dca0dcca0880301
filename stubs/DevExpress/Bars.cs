// Stand-in for DevExpress bars and ribbon (not served by any registry): items and their links
// shown as tool strip items; the ribbon shows the application menu, its pages as tabs, the page
// header items and the selected page's groups.
using DevExpress.Utils.Svg;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum MenuDrawMode { Default, LargeImagesText }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
        public BarItem Item { get; }
        public BarItemLink Link { get; }
    }

    public class BarItemImageOptions
    {
        public Image Image { get; set; }
        public SvgImage SvgImage { get; set; }
    }

    public class BarItem : Component
    {
        bool enabled = true;
        internal readonly List<BarItemLink> Links = new List<BarItemLink>();

        public string Caption { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();
        public Image LargeGlyph { get => ImageOptions.Image; set => ImageOptions.Image = value; }
        public event ItemClickEventHandler ItemClick;

        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                foreach (var link in Links.Where(l => l.View != null)) link.View.Enabled = value;
            }
        }

        public void PerformClick() => OnClick(Links.FirstOrDefault());

        internal void OnClick(BarItemLink link) => ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));

        internal virtual BarItemLink CreateLink() => new BarItemLink(this);
    }

    public class BarButtonItem : BarItem
    {
        internal override BarItemLink CreateLink() => new BarButtonItemLink(this);
    }

    public class BarStaticItem : BarItem { }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item)
        {
            Item = item;
            Link = item.CreateLink();
        }

        public BarItem Item { get; }
        internal BarItemLink Link { get; }
    }

    public class BarSubItem : BarItem
    {
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
        internal override BarItemLink CreateLink() => new BarSubItemLink(this);
    }

    public class BarLinkContainerItem : BarItem
    {
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    public class BarItemLink
    {
        internal BarItemLink(BarItem item)
        {
            Item = item;
            item.Links.Add(this);
        }

        public BarItem Item { get; }
        public string Caption => Item.Caption;
        public Rectangle Bounds => View?.Bounds ?? Rectangle.Empty;
        internal ToolStripItem View { get; private set; }

        internal ToolStripItem CreateView()
        {
            var view = new ToolStripMenuItem(Item.Caption, Item.ImageOptions.Image) { Enabled = Item.Enabled };
            view.Click += (sender, e) => Item.OnClick(this);
            FillDropDown(view);
            return View = view;
        }

        internal virtual void FillDropDown(ToolStripMenuItem view) { }
    }

    public class BarButtonItemLink : BarItemLink
    {
        internal BarButtonItemLink(BarItem item) : base(item) { }
    }

    public class BarSubItemLink : BarItemLink
    {
        internal BarSubItemLink(BarItem item) : base(item) { }

        // A link container in a sub-menu shows its own links in the sub-menu's place.
        internal override void FillDropDown(ToolStripMenuItem view)
        {
            view.DropDownItems.Add(new ToolStripSeparator()); // an empty drop-down does not open
            view.DropDownOpening += (sender, e) =>
            {
                view.DropDownItems.Clear();
                foreach (var info in ((BarSubItem)Item).LinksPersistInfo)
                    BarItemLinkCollection.AddViews(view.DropDownItems,
                        info.Item is BarLinkContainerItem container ? container.ItemLinks : new List<BarItemLink> { info.Link });
            };
        }
    }

    public class BarItemLinkCollection : List<BarItemLink>
    {
        public BarItemLink Add(BarItem item)
        {
            var link = item.CreateLink();
            Add(link);
            return link;
        }

        /// <summary>
        /// The beginGroup flag is ignored in this stub, while DevExpress starts a new group, with a
        /// separator before the link, when it is true.
        /// </summary>
        public BarItemLink Add(BarItem item, bool beginGroup) => Add(item);

        /// <summary>
        /// This stub drops the key tip, while DevExpress assigns it to the new link for keyboard
        /// access.
        /// </summary>
        public BarItemLink Add(BarItem item, string keyTip) => Add(item);

        internal static void AddViews(ToolStripItemCollection views, IEnumerable<BarItemLink> links)
        {
            foreach (var link in links) views.Add(link.CreateView());
        }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public enum RibbonControlStyle { Default, Office2013 }

    public class RibbonPageGroup
    {
        public string Name { get; set; }
        public string Text { get; set; }
        /// <summary>
        /// Stored but never shown by this stub; DevExpress draws a caption button in the group's
        /// corner when it is true.
        /// </summary>
        public bool ShowCaptionButton { get; set; }
        public bool Visible { get; set; } = true;
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
    }

    public class RibbonPage
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public List<RibbonPageGroup> Groups { get; } = new List<RibbonPageGroup>();
    }

    public class ApplicationMenu : Component, ISupportInitialize
    {
        public ApplicationMenu(IContainer container) { container.Add(this); }
        public bool AllowRibbonQATMenu { get; set; }
        public MenuDrawMode MenuDrawMode { get; set; }
        public string Name { get; set; }
        public RibbonControl Ribbon { get; set; }
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RibbonControl : Control, ISupportInitialize
    {
        readonly ToolStrip header = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
        readonly ToolStrip body = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
        RibbonPage selectedPage;

        public RibbonControl()
        {
            Dock = DockStyle.Top;
            Controls.Add(body);
            Controls.Add(header);
        }

        public ApplicationMenu ApplicationButtonDropDownControl { get; set; }
        public string ApplicationButtonText { get; set; }
        public BarItem ExpandCollapseItem { get; } = new BarItem();
        public List<BarItem> Items { get; } = new List<BarItem>();
        public int MaxItemId { get; set; }
        public BarItemLinkCollection PageHeaderItemLinks { get; } = new BarItemLinkCollection();
        public List<RibbonPage> Pages { get; } = new List<RibbonPage>();
        /// <summary>
        /// Stored but never used by this stub, while DevExpress changes the ribbon's look to match
        /// the chosen style.
        /// </summary>
        public RibbonControlStyle RibbonStyle { get; set; }
        public event EventHandler SelectedPageChanged;

        public RibbonPage SelectedPage
        {
            get => selectedPage;
            set
            {
                if (selectedPage == value) return;
                selectedPage = value;
                Rebuild();
                SelectedPageChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Empty in this stub, while in DevExpress these calls suspend and then resume the
        /// control's updates during initialization; here the display is built by Rebuild instead.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }

        internal void Rebuild()
        {
            if (selectedPage == null || !selectedPage.Visible)
            {
                var first = Pages.FirstOrDefault(p => p.Visible);
                if (first != null && first != selectedPage) { SelectedPage = first; return; }
            }
            header.Items.Clear();
            body.Items.Clear();
            var menu = new ToolStripDropDownButton(ApplicationButtonText);
            menu.DropDownItems.Add(new ToolStripSeparator()); // an empty drop-down does not open
            menu.DropDownOpening += (sender, e) =>
            {
                menu.DropDownItems.Clear();
                BarItemLinkCollection.AddViews(menu.DropDownItems, ApplicationButtonDropDownControl.ItemLinks);
            };
            header.Items.Add(menu);
            foreach (var page in Pages.Where(p => p.Visible))
            {
                var tab = new ToolStripButton(page.Text) { Checked = page == selectedPage };
                tab.Click += (sender, e) => SelectedPage = page;
                header.Items.Add(tab);
            }
            foreach (var link in PageHeaderItemLinks)
            {
                var view = link.CreateView();
                view.Alignment = ToolStripItemAlignment.Right;
                header.Items.Add(view);
            }
            if (selectedPage == null) return;
            foreach (var group in selectedPage.Groups.Where(g => g.Visible))
            {
                body.Items.Add(new ToolStripLabel(group.Text));
                BarItemLinkCollection.AddViews(body.Items, group.ItemLinks);
                body.Items.Add(new ToolStripSeparator());
            }
            Height = header.Height + body.Height;
        }
    }

    public class RibbonForm : XtraForm
    {
        public RibbonControl Ribbon { get; set; }
        protected virtual bool SupportAdvancedTitlePainting => true;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Ribbon?.Rebuild();
        }
    }
}
