// Stand-in for the editor library's shared pieces: look-and-feel, appearance and option objects,
// editor "Properties" objects, editor button/enum types and event argument types that the
// plug-in's designer code sets. Values are kept; only the ones noted forward to the
// Windows Forms control underneath.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;

namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        /// <summary>
        /// Only the SkinName value is kept, and nothing reads it, unlike DevExpress, where setting
        /// the default look-and-feel's skin reskins every control that follows it.
        /// </summary>
        public static readonly UserLookAndFeel Default = new UserLookAndFeel();
        public string SkinName { get; set; }
    }
}

namespace DevExpress.Utils
{
    public enum VertAlignment { Default, Top }
    public enum WordWrap { Default, Wrap }
    public enum Trimming { Default, EllipsisCharacter }
    public enum FormatType { None, Custom }

    public class TextOptions
    {
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
        public Trimming Trimming { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    /// <summary>
    /// Every value here is stored only, and no control reads it, whereas DevExpress paints its
    /// controls with these colours, images and text options.
    /// </summary>
    public class AppearanceObject
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public LinearGradientMode GradientMode { get; set; }
        public Image Image { get; set; }
        public Image DisabledImage { get; set; }
        public Image HoverImage { get; set; }
        public Image PressedImage { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }

    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
    }

    /// <summary>Tool tips for controls: a plain ToolTip.</summary>
    public class ToolTipController : ToolTip
    {
        public ToolTipController(IContainer container) : base(container) { }
    }
}

namespace DevExpress.XtraEditors.Mask
{
    public enum MaskType { None }
    public enum AutoCompleteType { Default }

    /// <summary>Mask settings are kept only; the text box accepts any text.</summary>
    public class MaskProperties
    {
        public AutoCompleteType AutoComplete { get; set; }
        public bool BeepOnError { get; set; }
        public string EditMask { get; set; }
        public bool IgnoreMaskBlank { get; set; }
        public MaskType MaskType { get; set; }
        public char PlaceHolder { get; set; }
        public bool SaveLiteral { get; set; }
        public bool ShowPlaceHolders { get; set; }
        public bool UseMaskAsDisplayFormat { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Combo }
    public enum TextEditStyles { Standard, DisableTextEditor }
    public enum BorderStyles { Default, NoBorder }
    /// <summary>Radio means a radio button; a CheckEdit with a RadioGroupIndex of 0 or more is one too.</summary>
    public enum CheckStyles { Standard, Radio }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; }
    }

    public class EditorButtonCollection : List<EditorButton> { }

    public class RadioGroupItem
    {
        public RadioGroupItem(object value, string description)
        {
            Value = value;
            Description = description;
        }
        public object Value { get; set; }
        public string Description { get; set; }
    }

    public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

    /// <summary>Raised before an editor value changes; Cancel keeps the old value.</summary>
    public class ChangingEventArgs : CancelEventArgs
    {
        public ChangingEventArgs(object oldValue, object newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public delegate void OpenLinkEventHandler(object sender, OpenLinkEventArgs e);

    public class OpenLinkEventArgs : EventArgs
    {
        public OpenLinkEventArgs(object editValue) { EditValue = editValue; }
        public object EditValue { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The "Properties" object of an editor: settings shared by all editors.</summary>
    public class RepositoryItem : ISupportInitialize
    {
        public string AccessibleDescription { get; set; }
        public string AccessibleName { get; set; }
        public bool AutoHeight { get; set; } = true;
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public BorderStyles BorderStyle { get; set; }
        public string NullValuePrompt { get; set; }
        public bool NullValuePromptShowForEmptyValue { get; set; }
        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, whereas in DevExpress they bracket
        /// designer initialization so that property changes are applied together at EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public MaskProperties Mask { get; } = new MaskProperties();
        public FormatInfo EditFormat { get; } = new FormatInfo();
    }

    public class RepositoryItemHyperLinkEdit : RepositoryItemTextEdit
    {
        private readonly Control _owner;
        internal RepositoryItemHyperLinkEdit(Control owner) { _owner = owner; }

        /// <summary>The link text shown.</summary>
        public string Caption
        {
            get { return _owner.Text; }
            set { _owner.Text = value ?? string.Empty; }
        }
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        private readonly ComboBoxEdit _owner;
        internal RepositoryItemComboBox(ComboBoxEdit owner)
        {
            _owner = owner;
            Items = new ComboBoxItemCollection(owner);
        }

        public ComboBoxItemCollection Items { get; }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();

        /// <summary>DisableTextEditor makes a drop-down list (no typing).</summary>
        public TextEditStyles TextEditStyle
        {
            get { return _owner.DropDownStyle == ComboBoxStyle.DropDownList ? TextEditStyles.DisableTextEditor : TextEditStyles.Standard; }
            set { _owner.DropDownStyle = value == TextEditStyles.DisableTextEditor ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        public int DropDownRows
        {
            get { return _owner.MaxDropDownItems; }
            set { _owner.MaxDropDownItems = value; }
        }
    }

    /// <summary>The items of a ComboBoxEdit: the combo box's own item list.</summary>
    public class ComboBoxItemCollection : IEnumerable
    {
        private readonly ComboBoxEdit _owner;
        internal ComboBoxItemCollection(ComboBoxEdit owner) { _owner = owner; }

        public int Count { get { return _owner.Items.Count; } }
        public int Add(object item) { return _owner.Items.Add(item); }

        public void AddRange(ICollection items)
        {
            foreach (object item in items)
                _owner.Items.Add(item);
        }

        public void Clear() { _owner.ClearItems(); }
        public bool Contains(object item) { return item != null && _owner.Items.Contains(item); }
        public int IndexOf(object item) { return item == null ? -1 : _owner.Items.IndexOf(item); }
        public IEnumerator GetEnumerator() { return _owner.Items.GetEnumerator(); }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly CheckEdit _owner;
        private string _caption = string.Empty;
        private CheckStyles _checkStyle;
        private int _radioGroupIndex = -1;
        internal RepositoryItemCheckEdit(CheckEdit owner) { _owner = owner; }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value ?? string.Empty; _owner.UpdateBox(); }
        }

        public CheckStyles CheckStyle
        {
            get { return _checkStyle; }
            set { _checkStyle = value; _owner.UpdateBox(); }
        }

        /// <summary>0 or more: a radio button, exclusive with same-index CheckEdits in the same parent.</summary>
        public int RadioGroupIndex
        {
            get { return _radioGroupIndex; }
            set { _radioGroupIndex = value; _owner.UpdateBox(); }
        }

        public string DisplayValueChecked { get; set; }
        public string DisplayValueGrayed { get; set; }
        public string DisplayValueUnchecked { get; set; }
    }

    public class RepositoryItemRadioGroup : RepositoryItem
    {
        internal RepositoryItemRadioGroup(RadioGroup owner) { Items = new RadioGroupItemCollection(owner); }
        public RadioGroupItemCollection Items { get; }
    }

    public class RadioGroupItemCollection : IEnumerable
    {
        private readonly List<RadioGroupItem> _items = new List<RadioGroupItem>();
        private readonly RadioGroup _owner;
        internal RadioGroupItemCollection(RadioGroup owner) { _owner = owner; }

        public int Count { get { return _items.Count; } }
        public RadioGroupItem this[int index] { get { return _items[index]; } }

        public void AddRange(RadioGroupItem[] items)
        {
            _items.AddRange(items);
            _owner.RebuildButtons();
        }

        public IEnumerator GetEnumerator() { return _items.GetEnumerator(); }
    }
}
