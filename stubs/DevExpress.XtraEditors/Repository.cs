// Stand-in for DevExpress.XtraEditors.Repository of the DevExpress WinForms library (not to be had here):
// the repository items, which hold an editor's settings and turn its value into display text (also for grid cells).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Repository
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class RepositoryItem : Component, ISupportInitialize
    {
        int lockCount;
        public RepositoryItem() { }
        [Browsable(false)] public virtual string EditorTypeName { get { return GetType().Name.Replace("RepositoryItem", ""); } }
        protected virtual EditorClassInfo EditorClassInfo { get { return EditorRegistrationInfo.Default.Editors[EditorTypeName]; } }
        public string Name { get; set; }
        public object Tag { get; set; }
        public BaseEdit OwnerEdit { get; internal set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public BorderStyles BorderStyle { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public AppearanceObject AppearanceFocused { get; } = new AppearanceObject();
        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();
        public ViewStyle Style { get; set; } = new ViewStyle();
        public bool ReadOnly { get; set; }
        public bool AllowFocused { get; set; } = true;
        public bool AutoHeight { get; set; } = true;
        public DefaultBoolean AllowNullInput { get; set; } = DefaultBoolean.Default;
        public string NullText { get; set; } = "";
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
        public bool IsLoading { get { return lockCount > 0; } }
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event CancelEventHandler Validating;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event KeyPressEventHandler KeyPress;
        public event EventHandler Click;
        public event EventHandler Enter;
        public event EventHandler Leave;
        public event ConvertEditValueEventHandler FormatEditValue;
        public event ConvertEditValueEventHandler ParseEditValue;
        public virtual void BeginInit() { lockCount++; }
        public virtual void EndInit() { if (lockCount > 0) lockCount--; }
        public virtual void BeginUpdate() { lockCount++; }
        public virtual void EndUpdate() { if (lockCount > 0) lockCount--; }
        public virtual void Assign(RepositoryItem item)
        {
            ReadOnly = item.ReadOnly; NullText = item.NullText; BorderStyle = item.BorderStyle; AllowFocused = item.AllowFocused;
            DisplayFormat.FormatType = item.DisplayFormat.FormatType; DisplayFormat.FormatString = item.DisplayFormat.FormatString;
            EditFormat.FormatType = item.EditFormat.FormatType; EditFormat.FormatString = item.EditFormat.FormatString;
            Appearance.Assign(item.Appearance); LookAndFeel.Assign(item.LookAndFeel);
            if (item == this) return;
            EditValueChanged = item.EditValueChanged; EditValueChanging = item.EditValueChanging; Validating = item.Validating;
            KeyDown = item.KeyDown; KeyUp = item.KeyUp; KeyPress = item.KeyPress; Click = item.Click; Enter = item.Enter; Leave = item.Leave;
            FormatEditValue = item.FormatEditValue; ParseEditValue = item.ParseEditValue;
        }
        protected internal virtual bool IsNullValue(object editValue) { return editValue == null || editValue is DBNull; }
        /// <summary>The text shown for a value: NullText for null, else the display format (then FormatEditValue) applied.</summary>
        public virtual string GetDisplayText(object editValue) { return GetDisplayText(DisplayFormat, editValue); }
        public virtual string GetDisplayText(FormatInfo format, object editValue)
        {
            if (IsNullValue(editValue)) return NullText;
            ConvertEditValueEventArgs e = new ConvertEditValueEventArgs(editValue);
            FormatEditValue?.Invoke(this, e);
            return e.Handled ? Convert.ToString(e.Value) : format.GetDisplayText(editValue);
        }
        /// <summary>Turns the text typed into the edit back into a value (through ParseEditValue).</summary>
        public virtual object ParseText(string text)
        {
            ConvertEditValueEventArgs e = new ConvertEditValueEventArgs(text);
            ParseEditValue?.Invoke(this, e);
            return e.Value;
        }
        public virtual BaseEdit CreateEditor()
        {
            EditorClassInfo info = EditorClassInfo;
            BaseEdit edit = info != null ? info.CreateEditor() : new TextEdit();
            edit.Properties.Assign(this);
            return edit;
        }
        protected internal virtual void RaiseEditValueChanged(object sender) { EditValueChanged?.Invoke(sender, EventArgs.Empty); }
        protected internal virtual bool RaiseEditValueChanging(object sender, ChangingEventArgs e) { EditValueChanging?.Invoke(sender, e); return !e.Cancel; }
        protected internal virtual void RaiseValidating(object sender, CancelEventArgs e) { Validating?.Invoke(sender, e); }
        protected internal virtual void RaiseKeyDown(object sender, KeyEventArgs e) { KeyDown?.Invoke(sender, e); }
        protected internal virtual void RaiseKeyUp(object sender, KeyEventArgs e) { KeyUp?.Invoke(sender, e); }
        protected internal virtual void RaiseKeyPress(object sender, KeyPressEventArgs e) { KeyPress?.Invoke(sender, e); }
        protected internal virtual void RaiseClick(object sender) { Click?.Invoke(sender, EventArgs.Empty); }
        protected internal virtual void RaiseEnter(object sender) { Enter?.Invoke(sender, EventArgs.Empty); }
        protected internal virtual void RaiseLeave(object sender) { Leave?.Invoke(sender, EventArgs.Empty); }
    }

    public class RepositoryItemTextEdit : RepositoryItem
    {
        public MaskProperties Mask { get; } = new MaskProperties();
        public string EditMask { get { return Mask.EditMask; } set { Mask.EditMask = value; } }
        public int MaxLength { get; set; }
        public char PasswordChar { get; set; }
        public CharacterCasing CharacterCasing { get; set; }
        public bool ValidateOnEnterKey { get; set; }
        public bool HideSelection { get; set; } = true;
        public override string GetDisplayText(FormatInfo format, object editValue)
        {
            if (Mask.UseMaskAsDisplayFormat && !IsNullValue(editValue) && editValue is IFormattable && Mask.EditMask.Length > 0)
                return ((IFormattable)editValue).ToString(Mask.EditMask, null);
            return base.GetDisplayText(format, editValue);
        }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemTextEdit t = item as RepositoryItemTextEdit;
            if (t != null) { Mask.Assign(t.Mask); MaxLength = t.MaxLength; PasswordChar = t.PasswordChar; CharacterCasing = t.CharacterCasing; }
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit
    {
        public int LinesCount { get; set; }
        public ScrollBars ScrollBars { get; set; } = ScrollBars.Both;
        public bool WordWrap { get; set; } = true;
        public bool AcceptsReturn { get; set; } = true;
        public bool AcceptsTab { get; set; }
        public ShowScrollBar ShowScrollBar { get; set; }
    }
    public enum ShowScrollBar { Auto, Never, Always }
    public enum EditValueChangedFiringMode { Default, Buffered }

    public class RepositoryItemButtonEdit : RepositoryItemTextEdit
    {
        public RepositoryItemButtonEdit() { Buttons.Add(new EditorButton()); }
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public virtual TextEditStyles TextEditStyle { get; set; }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;
        protected internal virtual void RaiseButtonClick(object sender, ButtonPressedEventArgs e) { ButtonClick?.Invoke(sender, e); }
        protected internal virtual void RaiseButtonPressed(object sender, ButtonPressedEventArgs e) { ButtonPressed?.Invoke(sender, e); }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemButtonEdit b = item as RepositoryItemButtonEdit;
            if (b != null && b != this)
            {
                TextEditStyle = b.TextEditStyle; Buttons.Clear();
                foreach (EditorButton eb in b.Buttons) Buttons.Add(eb);
                ButtonClick = b.ButtonClick; ButtonPressed = b.ButtonPressed;
            }
        }
    }

    public class RepositoryItemPopupBase : RepositoryItemButtonEdit
    {
        public RepositoryItemPopupBase() { Buttons[0].Kind = ButtonPredefines.Combo; }
        public ShowDropDown ShowDropDown { get; set; }
        public bool PopupSizeable { get; set; }
        public Size PopupFormSize { get; set; }
        public Size PopupFormMinSize { get; set; }
        public bool CloseOnOuterMouseClick { get; set; } = true;
        public event CloseUpEventHandler CloseUp;
        public event CancelEventHandler QueryPopUp;
        public event CancelEventHandler QueryCloseUp;
        public event EventHandler Popup;
        public event EventHandler Closed;
        protected internal virtual void RaiseCloseUp(object sender, CloseUpEventArgs e) { CloseUp?.Invoke(sender, e); }
        protected internal virtual bool RaiseQueryPopUp(object sender) { CancelEventArgs e = new CancelEventArgs(); QueryPopUp?.Invoke(sender, e); return !e.Cancel; }
        protected internal virtual bool RaiseQueryCloseUp(object sender) { CancelEventArgs e = new CancelEventArgs(); QueryCloseUp?.Invoke(sender, e); return !e.Cancel; }
        protected internal virtual void RaisePopup(object sender) { Popup?.Invoke(sender, EventArgs.Empty); }
        protected internal virtual void RaiseClosed(object sender) { Closed?.Invoke(sender, EventArgs.Empty); }
    }

    public class RepositoryItemComboBox : RepositoryItemPopupBase
    {
        public RepositoryItemComboBox() { Items = CreateItemCollection(); }
        protected virtual ComboBoxItemCollection CreateItemCollection() { return new ComboBoxItemCollection(this); }
        public ComboBoxItemCollection Items { get; }
        public bool CaseSensitiveSearch { get; set; }
        public bool AutoComplete { get; set; } = true;
        public bool ImmediatePopup { get; set; }
        public int DropDownRows { get; set; } = 7;
        public int DropDownItemHeight { get; set; }
        public bool Sorted { get; set; }
        public bool UseCtrlScroll { get; set; }
        public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;
        public event ListBoxDrawItemEventHandler DrawItem;
        protected internal virtual void RaiseSelectedIndexChanged(object sender) { SelectedIndexChanged?.Invoke(sender, EventArgs.Empty); }
        protected internal virtual void RaiseSelectedValueChanged(object sender) { SelectedValueChanged?.Invoke(sender, EventArgs.Empty); }
        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemComboBox c = item as RepositoryItemComboBox;
            if (c != null && c != this) { Items.Clear(); Items.AddRange(c.Items); CaseSensitiveSearch = c.CaseSensitiveSearch; AutoComplete = c.AutoComplete; SelectedIndexChanged = c.SelectedIndexChanged; SelectedValueChanged = c.SelectedValueChanged; }
        }
    }

    public class RepositoryItemMRUEdit : RepositoryItemComboBox
    {
        public int MaxItemCount { get; set; } = 10;
    }

    public class RepositoryItemImageComboBox : RepositoryItemComboBox
    {
        protected override ComboBoxItemCollection CreateItemCollection() { return new ImageComboBoxItemCollection(this); }
        public new ImageComboBoxItemCollection Items { get { return (ImageComboBoxItemCollection)base.Items; } }
        public object SmallImages { get; set; }
        public object LargeImages { get; set; }
        public override string GetDisplayText(FormatInfo format, object editValue)
        {
            ImageComboBoxItem i = Items.GetItem(editValue);
            return i != null ? i.Description : base.GetDisplayText(format, editValue);
        }
    }

    public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemSpinEdit() { Buttons[0].Kind = ButtonPredefines.SpinUp; Buttons.Add(new EditorButton(ButtonPredefines.SpinDown)); }
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public decimal Increment { get; set; } = 1;
        public bool IsFloatValue { get; set; } = true;
        /// <summary>Keeps a value inside MinValue..MaxValue (no limits when both are 0) and drops the fraction unless IsFloatValue.</summary>
        public decimal CheckValue(decimal value)
        {
            if (!IsFloatValue) value = decimal.Truncate(value);
            if (MinValue != 0 || MaxValue != 0) value = Math.Max(MinValue, Math.Min(MaxValue, value));
            return value;
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        public string Caption { get; set; } = "";
        public object ValueChecked { get; set; } = true;
        public object ValueUnchecked { get; set; } = false;
        public object ValueGrayed { get; set; }
        public bool AllowGrayed { get; set; }
        public event EventHandler CheckedChanged;
        protected internal override void RaiseEditValueChanged(object sender) { base.RaiseEditValueChanged(sender); CheckedChanged?.Invoke(sender, EventArgs.Empty); }
        public override string GetDisplayText(FormatInfo format, object editValue) { return Equals(editValue, ValueChecked) ? "Checked" : "Unchecked"; }
    }

    public class RepositoryItemDateEdit : RepositoryItemPopupBase
    {
        public DateTime MinValue { get; set; } = DateTime.MinValue;
        public DateTime MaxValue { get; set; } = DateTime.MaxValue;
        public bool ShowToday { get; set; } = true;
        public RepositoryItemDateEdit() { DisplayFormat.FormatType = FormatType.DateTime; DisplayFormat.FormatString = "d"; }
        protected virtual DateTime ConvertToDateTime(object val)
        {
            if (val is DateTime) return (DateTime)val;
            if (IsNullValue(val) || Convert.ToString(val) == "") return DateTime.MinValue;
            return Convert.ToDateTime(val);
        }
    }

    public class RepositoryItemTimeEdit : RepositoryItemButtonEdit
    {
        public RepositoryItemTimeEdit() { Buttons[0].Kind = ButtonPredefines.SpinUp; DisplayFormat.FormatType = FormatType.DateTime; DisplayFormat.FormatString = "T"; }
    }

    public class RepositoryItemColorEdit : RepositoryItemPopupBase
    {
        public bool ShowSystemColors { get; set; } = true;
        public bool ShowWebColors { get; set; } = true;
        public bool StoreColorAsInteger { get; set; }
    }

    public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
    {
        public PopupContainerControl PopupControl { get; set; }
        public bool ShowPopupCloseButton { get; set; } = true;
        public event QueryDisplayTextEventHandler QueryDisplayText;
        public event QueryResultValueEventHandler QueryResultValue;
        protected internal virtual void RaiseQueryDisplayText(object sender, QueryDisplayTextEventArgs e) { QueryDisplayText?.Invoke(sender, e); }
        protected internal virtual void RaiseQueryResultValue(object sender, QueryResultValueEventArgs e) { QueryResultValue?.Invoke(sender, e); }
        public override string GetDisplayText(FormatInfo format, object editValue)
        {
            QueryDisplayTextEventArgs e = new QueryDisplayTextEventArgs(editValue, base.GetDisplayText(format, editValue));
            RaiseQueryDisplayText(this, e);
            return e.DisplayText;
        }
    }

    public class RepositoryItemMemoExEdit : RepositoryItemPopupBase
    {
        public bool ShowIcon { get; set; } = true;
        public ScrollBars ScrollBars { get; set; } = ScrollBars.Both;
        public bool WordWrap { get; set; } = true;
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public PictureSizeMode SizeMode { get; set; }
        public int CustomHeight { get; set; }
        public bool ShowMenu { get; set; } = true;
        public override string GetDisplayText(FormatInfo format, object editValue) { return IsNullValue(editValue) ? NullText : "(picture)"; }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
        public int Minimum { get; set; }
        public int Maximum { get; set; } = 100;
        public int Step { get; set; } = 10;
        public bool PercentView { get; set; } = true;
        public bool ShowTitle { get; set; }
        public Color StartColor { get; set; }
        public Color EndColor { get; set; }
        public ProgressViewStyle ProgressViewStyle { get; set; }
    }

    public class RepositoryItemCollection : System.Collections.CollectionBase
    {
        public RepositoryItem this[int index] { get { return (RepositoryItem)List[index]; } }
        public int Add(RepositoryItem item) { return List.Add(item); }
        public void AddRange(RepositoryItem[] items) { foreach (RepositoryItem i in items) Add(i); }
        public void Remove(RepositoryItem item) { List.Remove(item); }
        public bool Contains(RepositoryItem item) { return List.Contains(item); }
        public int IndexOf(RepositoryItem item) { return List.IndexOf(item); }
        public RepositoryItem Add(string editorTypeName)
        {
            EditorClassInfo info = EditorRegistrationInfo.Default.Editors[editorTypeName];
            RepositoryItem item = info != null ? info.CreateRepositoryItem() : new RepositoryItemTextEdit();
            Add(item);
            return item;
        }
    }

    /// <summary>A holder of repository items that several controls share.</summary>
    public class PersistentRepository : Component
    {
        public PersistentRepository() { }
        public PersistentRepository(IContainer container) { container?.Add(this); }
        public RepositoryItemCollection Items { get; } = new RepositoryItemCollection();
    }
}
