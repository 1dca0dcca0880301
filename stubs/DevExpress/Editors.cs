// Stand-in for DevExpress WinForms editors (not served by any registry): plain Windows Forms
// controls with only the members that the client uses.
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class AppearanceOptions { public bool UseBackColor { get; set; } }

    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
    }

    public class XtraForm : Form
    {
        public XtraForm() { UserLookAndFeel.Default.StyleChanged += ApplySkin; }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        void ApplySkin(object sender, EventArgs e)
        {
            BackColor = Appearance.Options.UseBackColor ? Appearance.BackColor : UserLookAndFeel.Default.BackColor;
        }

        protected override void OnLoad(EventArgs e)
        {
            ApplySkin(this, e);
            base.OnLoad(e);
        }

        // Windows asks a form for help on F1; Mono's Windows Forms does not.
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData != Keys.F1) return base.ProcessCmdKey(ref msg, keyData);
            OnHelpRequested(new HelpEventArgs(MousePosition));
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            UserLookAndFeel.Default.StyleChanged -= ApplySkin;
            base.Dispose(disposing);
        }
    }

    public class RepositoryItemComboBox : ISupportInitialize
    {
        readonly ComboBox owner;
        internal RepositoryItemComboBox(ComboBox owner) { this.owner = owner; }
        public ComboBox.ObjectCollection Items => owner.Items;
        public List<EditorButton> Buttons { get; } = new List<EditorButton>();
        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, whereas in DevExpress they hold back and
        /// then apply changes to the editor's settings.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class ComboBoxEdit : ComboBox
    {
        ToolTipController toolTipController;

        public ComboBoxEdit() { Properties = new RepositoryItemComboBox(this); }

        public RepositoryItemComboBox Properties { get; }
        /// <summary>
        /// ToolTipTitle is stored but never shown here, and the tip text is only passed when a
        /// controller is assigned, so a later ToolTip change is not shown.
        /// </summary>
        public string ToolTip { get; set; }
        public string ToolTipTitle { get; set; }
        public ToolTipController ToolTipController
        {
            get => toolTipController;
            set { toolTipController = value; value?.SetToolTip(this, ToolTip); }
        }

        public event EventHandler CloseUp { add => DropDownClosed += value; remove => DropDownClosed -= value; }

        // An editor of DevExpress ignores an index that its list does not hold.
        public override int SelectedIndex
        {
            get => base.SelectedIndex;
            set { if (value < Items.Count) base.SelectedIndex = value; }
        }
    }

    public class SimpleButton : Button
    {
        ToolTipController toolTipController;

        public string ToolTip { get; set; }
        public string ToolTipTitle { get; set; }
        public ToolTipController ToolTipController
        {
            get => toolTipController;
            set { toolTipController = value; value?.SetToolTip(this, ToolTip); }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Combo }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; }
    }
}
