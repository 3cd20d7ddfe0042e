// Stand-in for the DevExpress WinForms editors (not served here): each control is the plain
// WinForms control it looks like, with only the members the reader forms' designers and code
// use. Every Properties object takes BeginInit/EndInit as the designers call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Near, Center, Far }

    public enum FormatType { None, Numeric, DateTime, Custom }

    public class FormatInfo
    {
        public string FormatString { get; set; } = "";
        public FormatType FormatType { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Combo, Ellipsis, Delete, OK, Plus, Minus }

    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; }
    }

    public class EditorButtonCollection : List<EditorButton>
    {
        public void AddRange(EditorButton[] buttons) => base.AddRange(buttons);
    }

    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName, string caption) { FieldName = fieldName; Caption = caption; }
        public string FieldName { get; }
        public string Caption { get; }
    }

    public class LookUpColumnInfoCollection : List<LookUpColumnInfo>
    {
        public void AddRange(LookUpColumnInfo[] columns) => base.AddRange(columns);
    }

    public class CheckedListBoxItem
    {
        public CheckedListBoxItem(object value, string description) { Value = value; Description = description; }
        public object Value { get; }
        public string Description { get; }
        public override string ToString() => Description;
    }

    /// <summary>
    /// The items of a combo box: those of the control it belongs to, or a list of its own.
    /// </summary>
    public class ComboBoxItemCollection : IEnumerable
    {
        private readonly IList _items;
        public ComboBoxItemCollection(IList items) { _items = items; }
        public int Count => _items.Count;
        public object this[int index] => _items[index];
        public void Add(object item) => _items.Add(item);
        public void AddRange(object[] items) { foreach (var item in items) _items.Add(item); }
        public void Clear() => _items.Clear();
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class MaskProperties
    {
        public string EditMask { get; set; }
    }

    public class MaskSettings
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        /// <summary>
        /// Settings are only stored here and nothing applies them, unlike DevExpress, which masks
        /// input by them.
        /// </summary>
        public void Set(string name, object value) => _values[name] = value;
    }

    public class RepositoryItem : Component, ISupportInitialize
    {
        public bool AutoHeight { get; set; } = true;
        public string Name { get; set; }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        /// <summary>
        /// The display and edit formats are kept but never used to format text here, unlike
        /// DevExpress.
        /// </summary>
        public Utils.FormatInfo DisplayFormat { get; } = new Utils.FormatInfo();
        public Utils.FormatInfo EditFormat { get; } = new Utils.FormatInfo();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public MaskProperties Mask { get; } = new MaskProperties();
        public MaskSettings MaskSettings { get; } = new MaskSettings();
    }

    public class RepositoryItemComboBox : RepositoryItemTextEdit
    {
        public RepositoryItemComboBox() : this(new ArrayList()) { }
        internal RepositoryItemComboBox(IList items) { Items = new ComboBoxItemCollection(items); }
        public ComboBoxItemCollection Items { get; }
        public TextEditStyles TextEditStyle { get; set; }
    }

    public class RepositoryItemLookUpEdit : RepositoryItemTextEdit
    {
        private readonly ComboBox _owner;
        public RepositoryItemLookUpEdit() { }
        internal RepositoryItemLookUpEdit(ComboBox owner) { _owner = owner; }
        public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
        public string NullText { get; set; } = "";
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }

        /// <summary>
        /// The rows the list offers, shown by DisplayMember; the edit value is their ValueMember.
        /// Nothing is chosen until an edit value is set.
        /// </summary>
        public object DataSource
        {
            get => _owner.DataSource;
            set
            {
                _owner.DisplayMember = DisplayMember;
                _owner.ValueMember = ValueMember;
                _owner.DataSource = value;
                _owner.SelectedIndex = -1;
            }
        }
    }

    public class RepositoryItemTimeEdit : RepositoryItemTextEdit
    {
        public DateTime TouchUIMaxValue { get; set; }
    }

    public class RepositoryItemTimeSpanEdit : RepositoryItemTextEdit
    {
    }

    public class RepositoryItemCheckedComboBoxEdit : RepositoryItemTextEdit
    {
        public List<CheckedListBoxItem> Items { get; } = new List<CheckedListBoxItem>();
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly CheckBox _owner;
        internal RepositoryItemCheckEdit(CheckBox owner) { _owner = owner; }
        public bool AutoWidth { get => _owner.AutoSize; set => _owner.AutoSize = value; }
        public string Caption { get => _owner.Text; set => _owner.Text = value; }
        public Utils.HorzAlignment GlyphAlignment { get; set; }
    }
}

namespace DevExpress.XtraEditors
{
    public class FormIconOptions
    {
        private readonly Form _owner;
        internal FormIconOptions(Form owner) { _owner = owner; }
        public bool ShowIcon { get => _owner.ShowIcon; set => _owner.ShowIcon = value; }
    }

    public class XtraForm : Form
    {
        public XtraForm() { IconOptions = new FormIconOptions(this); }
        public FormIconOptions IconOptions { get; }
    }

    public class GroupControl : GroupBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LabelControl : Label
    {
        public LabelControl() { AutoSize = true; }
    }

    public class TextEdit : TextBox
    {
        public RepositoryItemTextEdit Properties { get; } = new RepositoryItemTextEdit();
        /// <summary>
        /// The edit value is always the text here, so a number set in comes back as a string;
        /// DevExpress keeps the value as set.
        /// </summary>
        public object EditValue { get => Text; set => Text = value?.ToString() ?? ""; }
    }

    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit() { Properties = new RepositoryItemComboBox(Items); }
        public RepositoryItemComboBox Properties { get; }
        public object EditValue { get => Text; set => Text = value?.ToString() ?? ""; }
    }

    public class LookUpEdit : ComboBox
    {
        private object _editValue;
        public LookUpEdit() { Properties = new RepositoryItemLookUpEdit(this); }
        public RepositoryItemLookUpEdit Properties { get; }

        public object EditValue
        {
            get => DataSource != null ? SelectedValue : _editValue;
            set
            {
                _editValue = value;
                if (DataSource == null)
                    Text = value?.ToString() ?? Properties.NullText;
                else if (value == null)
                    SelectedIndex = -1;
                else
                    SelectedValue = value;
            }
        }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit() { Properties = new RepositoryItemCheckEdit(this); }
        public RepositoryItemCheckEdit Properties { get; }
        public object EditValue { get => Checked; set => Checked = value is bool b && b; }
    }

    public class ButtonImageOptions
    {
        private readonly ButtonBase _owner;
        internal ButtonImageOptions(ButtonBase owner) { _owner = owner; }
        public Image Image { get => _owner.Image; set { _owner.Image = value; _owner.ImageAlign = ContentAlignment.MiddleLeft; } }
    }

    public class SimpleButton : Button
    {
        public SimpleButton() { ImageOptions = new ButtonImageOptions(this); }
        public ButtonImageOptions ImageOptions { get; }
    }
}
