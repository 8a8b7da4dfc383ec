// Stand-in for the editor library's form, message box and editor controls used by the plug-in's
// screens. Each one is the Windows Forms control that does the same work, plus the members the
// screens call (Properties objects, change events, radio grouping).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// A plain Form, whereas the DevExpress XtraForm paints its title bar and background with the
    /// current skin.
    /// </summary>
    public class XtraForm : Form { }

    public static class XtraMessageBox
    {
        /// <summary>Test hook: when set, called with (text, caption) instead of showing a box.</summary>
        public static Func<string, string, DialogResult> Handler;

        public static DialogResult Show(string text)
        {
            return Show(text, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            Func<string, string, DialogResult> handler = Handler;
            return handler != null ? handler(text, caption) : MessageBox.Show(text, caption, buttons, icon);
        }
    }

    public class LabelControl : Label
    {
        public LabelControl() { AutoSize = true; }
        /// <summary>
        /// Appearance values are stored but never applied to the label, so colours set on them do
        /// not show, unlike DevExpress, where the label paints with them.
        /// </summary>
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class GroupControl : GroupBox, ISupportInitialize
    {
        /// <summary>
        /// BorderStyle is stored only and the GroupBox frame stays as it is, whereas in DevExpress
        /// NoBorder removes the group's border.
        /// </summary>
        public BorderStyles BorderStyle { get; set; }
        /// <summary>
        /// ShowCaption is stored only, so the GroupBox shows its Text even when this is false,
        /// whereas in DevExpress false hides the caption.
        /// </summary>
        public bool ShowCaption { get; set; } = true;
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles _borderStyle;

        public PanelControl() { base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle; }

        /// <summary>NoBorder drops the panel's frame.</summary>
        public new BorderStyles BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                _borderStyle = value;
                base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class TextEdit : TextBox
    {
        public RepositoryItemTextEdit Properties { get; } = new RepositoryItemTextEdit();
    }

    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class HyperLinkEdit : LinkLabel
    {
        public HyperLinkEdit() { Properties = new RepositoryItemHyperLinkEdit(this); }

        public RepositoryItemHyperLinkEdit Properties { get; }
        public event OpenLinkEventHandler OpenLink;

        protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
        {
            base.OnLinkClicked(e);
            ClickLink();
        }

        /// <summary>Does what a click on the link does: raises OpenLink.</summary>
        public void ClickLink()
        {
            OpenLink?.Invoke(this, new OpenLinkEventArgs(Text));
        }
    }

    /// <summary>
    /// A combo box whose EditValueChanging comes before every selection change; a handler that
    /// cancels it keeps the old item selected and no SelectedIndexChanged is raised.
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        private object _value;
        private bool _reverting;
        private bool _clearing;

        public ComboBoxEdit() { Properties = new RepositoryItemComboBox(this); }

        public RepositoryItemComboBox Properties { get; }
        public event ChangingEventHandler EditValueChanging;

        public object EditValue
        {
            // EditValue is always a list item here, and setting a value not among the items is
            // ignored, whereas the DevExpress ComboBoxEdit accepts and shows any edit value.
            get { return SelectedItem; }
            set { SelectedItem = value; }
        }

        /// <summary>An item not in the list leaves the selection as it is; null clears it.</summary>
        public new object SelectedItem
        {
            get { return base.SelectedItem; }
            set
            {
                int index = value == null ? -1 : Items.IndexOf(value);
                if (index >= 0 || value == null)
                    SelectedIndex = index;
            }
        }

        /// <summary>An index outside the list is ignored.</summary>
        public override int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set
            {
                if (value >= -1 && value < Items.Count && value != base.SelectedIndex)
                    base.SelectedIndex = value;
            }
        }

        internal void ClearItems()
        {
            _clearing = true;
            try { Items.Clear(); }
            finally { _clearing = false; }
            _value = null;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (_reverting)
                return;
            object next = base.SelectedItem;
            if (!_clearing && !Equals(next, _value) && EditValueChanging != null)
            {
                var args = new ChangingEventArgs(_value, next);
                EditValueChanging(this, args);
                if (args.Cancel)
                {
                    _reverting = true;
                    try { base.SelectedIndex = _value == null ? -1 : Items.IndexOf(_value); }
                    finally { _reverting = false; }
                    return;
                }
            }
            _value = next;
            base.OnSelectedIndexChanged(e);
        }
    }

    /// <summary>
    /// A check box, or a radio button when Properties.CheckStyle is Radio or
    /// Properties.RadioGroupIndex is 0 or more. Checking a radio one unchecks the CheckEdits
    /// with the same RadioGroupIndex in the same parent.
    /// </summary>
    public class CheckEdit : Control
    {
        private ButtonBase _box;
        private bool _checked;

        public CheckEdit()
        {
            SetStyle(ControlStyles.Selectable, false);
            Properties = new RepositoryItemCheckEdit(this);
            UpdateBox();
        }

        public RepositoryItemCheckEdit Properties { get; }
        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                SyncBox();
                if (value && IsRadio && Parent != null)
                {
                    foreach (Control c in Parent.Controls)
                    {
                        var other = c as CheckEdit;
                        if (other != null && other != this && other.IsRadio &&
                            other.Properties.RadioGroupIndex == Properties.RadioGroupIndex)
                            other.Checked = false;
                    }
                }
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal bool IsRadio
        {
            get { return Properties.CheckStyle == CheckStyles.Radio || Properties.RadioGroupIndex >= 0; }
        }

        internal void UpdateBox()
        {
            bool radio = IsRadio;
            if (_box == null || (_box is RadioButton) != radio)
            {
                if (_box != null)
                {
                    Controls.Remove(_box);
                    _box.Dispose();
                }
                _box = radio ? (ButtonBase)new RadioButton { AutoCheck = false } : new CheckBox { AutoCheck = false };
                _box.Dock = DockStyle.Fill;
                _box.Click += (s, e) => Checked = IsRadio || !Checked;
                Controls.Add(_box);
            }
            _box.Text = Properties.Caption;
            SyncBox();
        }

        private void SyncBox()
        {
            if (_box is RadioButton)
                ((RadioButton)_box).Checked = _checked;
            else
                ((CheckBox)_box).Checked = _checked;
        }
    }

    /// <summary>A panel of radio buttons, one per Properties.Items entry, stacked top to bottom.</summary>
    public class RadioGroup : Panel
    {
        private int _selectedIndex = -1;

        public RadioGroup() { Properties = new RepositoryItemRadioGroup(this); }

        public RepositoryItemRadioGroup Properties { get; }
        public event EventHandler SelectedIndexChanged;

        /// <summary>-1 is no selection; an index outside the items is ignored.</summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value < -1 || value >= Properties.Items.Count || value == _selectedIndex)
                    return;
                _selectedIndex = value;
                for (int i = 0; i < Controls.Count; i++)
                    ((RadioButton)Controls[i]).Checked = i == value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal void RebuildButtons()
        {
            while (Controls.Count > 0)
                Controls[0].Dispose();
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                int index = i;
                var button = new RadioButton { AutoCheck = false, Text = Properties.Items[i].Description, Checked = i == _selectedIndex };
                button.Click += (s, e) => SelectedIndex = index;
                Controls.Add(button);
            }
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int n = Controls.Count;
            if (n == 0)
                return;
            int h = Math.Max(1, ClientSize.Height / n);
            for (int i = 0; i < n; i++)
                Controls[i].SetBounds(6, i * h, Math.Max(1, ClientSize.Width - 6), h);
        }
    }
}
