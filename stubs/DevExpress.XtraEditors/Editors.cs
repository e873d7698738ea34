// Stand-in for the editors of DevExpress.XtraEditors of the DevExpress WinForms library (not to be had here):
// each editor is a Windows Forms control that holds its value (EditValue), shows it through a TextBox or a plain
// control, raises the change events, and takes its settings from a repository item (Properties).
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public class BaseControl : Control
    {
        public virtual BorderStyles BorderStyle { get; set; }
        public virtual UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public Utils.ToolTipController ToolTipController { get; set; }
        public string ToolTip { get; set; }
        public object StyleController { get; set; }
    }

    /// <summary>Base of the editors: an EditValue, its repository item, and the change events.</summary>
    public class BaseEdit : BaseControl
    {
        RepositoryItem properties;
        object editValue;
        internal bool updating;
        public BaseEdit()
        {
            properties = CreateRepositoryItem();
            // An editor registered with a repository item of its own (through its EditorClassInfo) takes one of that type.
            EditorClassInfo info = EditorClassInfo;
            if (info != null && info.PropertiesType != null && info.PropertiesType != properties.GetType() && properties.GetType().IsAssignableFrom(info.PropertiesType))
                properties = info.CreateRepositoryItem();
            properties.OwnerEdit = this; Size = new Size(100, 20);
        }
        protected virtual RepositoryItem CreateRepositoryItem() { return new RepositoryItem(); }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RepositoryItem Properties { get { return properties; } }
        protected virtual EditorClassInfo EditorClassInfo { get { return EditorRegistrationInfo.Default.Editors[EditorTypeName]; } }
        public virtual string EditorTypeName { get { return properties.EditorTypeName; } }
        public override UserLookAndFeel LookAndFeel { get { return properties.LookAndFeel; } }
        public override BorderStyles BorderStyle { get { return properties.BorderStyle; } set { properties.BorderStyle = value; } }
        public bool IsModified { get; set; }
        public bool InplaceType { get; set; }
        public virtual bool ReadOnly { get { return properties.ReadOnly; } set { properties.ReadOnly = value; OnPropertiesChanged(); } }
        public virtual object OldEditValue { get; private set; }
        [Bindable(true)]
        public virtual object EditValue
        {
            get { return editValue; }
            set
            {
                if (Equals(editValue, value)) return;
                ChangingEventArgs e = new ChangingEventArgs(editValue, value);
                OnEditValueChanging(e);
                if (e.Cancel) return;
                OldEditValue = editValue;
                editValue = e.NewValue;
                OnEditValueChanged();
            }
        }
        public virtual string EditorText { get { return properties.GetDisplayText(editValue); } }
        public override string Text { get { return EditorText; } set { EditValue = value; } }
        public event EventHandler EditValueChanged;
        public event ChangingEventHandler EditValueChanging;
        public event InvalidValueExceptionEventHandler InvalidValue;
        protected virtual void OnEditValueChanging(ChangingEventArgs e) { properties.RaiseEditValueChanging(this, e); EditValueChanging?.Invoke(this, e); }
        protected virtual void OnEditValueChanged()
        {
            if (!updating) IsModified = true;
            UpdateDisplay();
            properties.RaiseEditValueChanged(this);
            EditValueChanged?.Invoke(this, EventArgs.Empty);
            OnTextChanged(EventArgs.Empty);
        }
        protected internal virtual void UpdateDisplay() { Invalidate(); }
        protected virtual void OnPropertiesChanged() { UpdateDisplay(); }
        public virtual bool DoValidate() { CancelEventArgs e = new CancelEventArgs(); properties.RaiseValidating(this, e); return !e.Cancel; }
        public virtual void SelectAll() { }
        public virtual void Reset() { EditValue = null; }
        public void SendKey(object message, KeyPressEventArgs e) { OnKeyPress(e); }
        protected override void OnKeyDown(KeyEventArgs e) { properties.RaiseKeyDown(this, e); base.OnKeyDown(e); }
        protected override void OnKeyUp(KeyEventArgs e) { properties.RaiseKeyUp(this, e); base.OnKeyUp(e); }
        protected override void OnKeyPress(KeyPressEventArgs e) { properties.RaiseKeyPress(this, e); base.OnKeyPress(e); }
        protected override void OnClick(EventArgs e) { properties.RaiseClick(this); base.OnClick(e); }
        protected override void OnEnter(EventArgs e) { properties.RaiseEnter(this); base.OnEnter(e); }
        protected override void OnLeave(EventArgs e) { properties.RaiseLeave(this); base.OnLeave(e); }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, EditorText, Font, ClientRectangle, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
        protected void RaiseInvalidValue(InvalidValueExceptionEventArgs e) { InvalidValue?.Invoke(this, e); }
    }

    /// <summary>The TextBox inside a text edit.</summary>
    public class TextBoxMaskBox : TextBox
    {
        internal TextEdit Owner;
        public void SetEditValue(object value, string text, bool raiseModified) { Text = text; }
        public object EditValue { get { return Owner?.EditValue; } }
        public void MaskBoxSelectAll() { SelectAll(); }
    }

    /// <summary>A text box editor: EditValue is the typed text (or the parsed value), Text the display text.</summary>
    public class TextEdit : BaseEdit
    {
        TextBoxMaskBox box;
        public TextEdit()
        {
            box = new TextBoxMaskBox { Owner = this, BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle, Dock = DockStyle.Fill };
            box.TextChanged += delegate { if (!updating) SetValueFromText(box.Text); };
            box.KeyDown += delegate (object s, KeyEventArgs e) { OnKeyDown(e); };
            box.KeyUp += delegate (object s, KeyEventArgs e) { OnKeyUp(e); };
            box.KeyPress += delegate (object s, KeyPressEventArgs e) { OnKeyPress(e); };
            box.Click += delegate { OnClick(EventArgs.Empty); };
            box.MouseUp += delegate (object s, MouseEventArgs e) { OnMouseUp(e); };
            box.DoubleClick += delegate { OnDoubleClick(EventArgs.Empty); };
            box.GotFocus += delegate { OnGotFocus(EventArgs.Empty); };
            box.LostFocus += delegate { OnLostFocus(EventArgs.Empty); };
            Controls.Add(box);
            UpdateDisplay();
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemTextEdit(); }
        public new RepositoryItemTextEdit Properties { get { return (RepositoryItemTextEdit)base.Properties; } }
        protected TextBoxMaskBox MaskBox { get { return box; } }
        protected internal TextBox TextBox { get { return box; } }
        protected virtual void SetValueFromText(string text)
        {
            object v = Properties.ParseText(text);
            updating = true;
            try { EditValue = v; } finally { updating = false; }
            IsModified = true;
        }
        public override string Text { get { return box != null ? box.Text : base.Text; } set { base.Text = value; } }
        protected internal override void UpdateDisplay()
        {
            if (box == null) return;
            box.ReadOnly = Properties.ReadOnly;
            box.MaxLength = Properties.MaxLength > 0 ? Properties.MaxLength : 32767;
            box.PasswordChar = Properties.PasswordChar;
            box.CharacterCasing = Properties.CharacterCasing;
            box.BorderStyle = Properties.BorderStyle == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            if (!Properties.Appearance.BackColor.IsEmpty && Properties.Appearance.BackColor.A == 255) box.BackColor = Properties.Appearance.BackColor;
            if (!Properties.Appearance.ForeColor.IsEmpty) box.ForeColor = Properties.Appearance.ForeColor;
            HorizontalAlignment a = Properties.Appearance.TextOptions.HAlignment == Utils.HorzAlignment.Far ? HorizontalAlignment.Right
                : Properties.Appearance.TextOptions.HAlignment == Utils.HorzAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
            box.TextAlign = a;
            if (!updating) UpdateMaskBoxDisplayText();
        }
        protected virtual void UpdateMaskBoxDisplayText()
        {
            string t = EditValue is string ? (string)EditValue : Properties.GetDisplayText(Properties.EditFormat, EditValue);
            if (box.Text != t) { updating = true; try { box.Text = t ?? ""; } finally { updating = false; } }
        }
        public override void SelectAll() { box.SelectAll(); }
        public void Select(int start, int length) { box.Select(start, length); }
        public void DeselectAll() { box.DeselectAll(); }
        public void ScrollToCaret() { box.ScrollToCaret(); }
        public void Copy() { box.Copy(); }
        public void Cut() { box.Cut(); }
        public void Paste() { box.Paste(); }
        public void Undo() { box.Undo(); }
        public bool CanUndo { get { return box.CanUndo; } }
        public int SelectionStart { get { return box.SelectionStart; } set { box.SelectionStart = value; } }
        public int SelectionLength { get { return box.SelectionLength; } set { box.SelectionLength = value; } }
        public string SelectedText { get { return box.SelectedText; } set { box.SelectedText = value; } }
        public override bool Focused { get { return box.Focused || base.Focused; } }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); if (!box.Focused) box.Focus(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); box.Font = Font; }
        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); box.Enabled = Enabled; }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() { TextBox.Multiline = true; TextBox.ScrollBars = ScrollBars.Both; TextBox.AcceptsReturn = true; Size = new Size(100, 96); }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemMemoEdit(); }
        public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)base.Properties; } }
        public string[] Lines { get { return TextBox.Lines; } set { TextBox.Lines = value; } }
        protected internal override void UpdateDisplay()
        {
            base.UpdateDisplay();
            if (TextBox == null) return;
            TextBox.WordWrap = Properties.WordWrap;
            TextBox.ScrollBars = Properties.ScrollBars;
            TextBox.AcceptsTab = Properties.AcceptsTab;
        }
    }

    /// <summary>A text edit with buttons at its right edge; a click raises ButtonClick through OnClickButton.</summary>
    public class ButtonEdit : TextEdit
    {
        readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };
        public ButtonEdit() { Controls.Add(panel); Properties.Buttons.CollectionChanged += delegate { BuildButtons(); }; BuildButtons(); }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemButtonEdit(); }
        public new RepositoryItemButtonEdit Properties { get { return (RepositoryItemButtonEdit)base.Properties; } }
        public event ButtonPressedEventHandler ButtonClick;
        public event ButtonPressedEventHandler ButtonPressed;
        void BuildButtons()
        {
            panel.Controls.Clear();
            foreach (EditorButton b in Properties.Buttons)
            {
                if (!b.Visible) continue;
                EditorButton eb = b;
                Button btn = new Button { Text = b.Image == null ? b.Glyph : "", Image = b.Image, Enabled = b.Enabled, Width = b.Width > 0 ? b.Width : 18, Height = Height, Margin = Padding.Empty, TabStop = false, FlatStyle = FlatStyle.Flat };
                btn.Click += delegate { PerformClick(eb); };
                panel.Controls.Add(btn);
            }
            if (TextBox != null) TextBox.ReadOnly = Properties.TextEditStyle != TextEditStyles.Standard || Properties.ReadOnly;
        }
        protected internal override void UpdateDisplay() { base.UpdateDisplay(); if (TextBox != null && Properties.TextEditStyle != TextEditStyles.Standard) TextBox.ReadOnly = true; }
        public void PerformClick(EditorButton button) { OnClickButton(new EditorButtonObjectInfoArgs(button, null)); }
        protected virtual void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
        {
            ButtonPressedEventArgs e = new ButtonPressedEventArgs(buttonInfo.Button);
            Properties.RaiseButtonPressed(this, e); ButtonPressed?.Invoke(this, e);
            Properties.RaiseButtonClick(this, e); ButtonClick?.Invoke(this, e);
        }
    }

    /// <summary>A button edit whose drop-down button shows a popup form below it; CloseUp reports the value chosen.</summary>
    public class PopupBaseEdit : ButtonEdit
    {
        PopupBaseForm popupForm;
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemPopupBase(); }
        public new RepositoryItemPopupBase Properties { get { return (RepositoryItemPopupBase)base.Properties; } }
        public event CloseUpEventHandler CloseUp;
        public event CancelEventHandler QueryPopUp;
        public event CancelEventHandler QueryCloseUp;
        public event EventHandler Popup;
        public event EventHandler Closed;
        public bool IsPopupOpen { get { return popupForm != null && popupForm.Visible; } }
        protected PopupBaseForm PopupForm { get { return popupForm; } }
        protected virtual PopupBaseForm CreatePopupForm() { return new PopupBaseForm(this); }
        protected override void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
        {
            base.OnClickButton(buttonInfo);
            if (buttonInfo.Button.Kind == ButtonPredefines.Combo || buttonInfo.Button.Kind == ButtonPredefines.DropDown || buttonInfo.Button.Kind == ButtonPredefines.Down)
            { if (IsPopupOpen) ClosePopup(); else ShowPopup(); }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down))) { ShowPopup(); e.Handled = true; }
            else if (!e.Handled && e.KeyCode == Keys.Escape && IsPopupOpen) { CancelPopup(); e.Handled = true; }
        }
        public virtual void ShowPopup()
        {
            if (Properties.ReadOnly || IsPopupOpen) return;
            CancelEventArgs q = new CancelEventArgs();
            if (!Properties.RaiseQueryPopUp(this)) return;
            QueryPopUp?.Invoke(this, q);
            if (q.Cancel) return;
            if (popupForm == null || popupForm.IsDisposed) popupForm = CreatePopupForm();
            popupForm.ShowPopupForm();
            Properties.RaisePopup(this); Popup?.Invoke(this, EventArgs.Empty);
        }
        public virtual void ClosePopup() { DoClosePopup(PopupCloseMode.Normal); }
        public virtual void CancelPopup() { DoClosePopup(PopupCloseMode.Cancel); }
        protected internal virtual void DoClosePopup(PopupCloseMode mode)
        {
            if (!IsPopupOpen) return;
            CancelEventArgs q = new CancelEventArgs();
            if (!Properties.RaiseQueryCloseUp(this)) return;
            QueryCloseUp?.Invoke(this, q);
            if (q.Cancel) return;
            object value = popupForm.ResultValue;
            popupForm.HidePopupForm();
            CloseUpEventArgs e = new CloseUpEventArgs(value, mode != PopupCloseMode.Cancel) { CloseMode = mode };
            Properties.RaiseCloseUp(this, e); CloseUp?.Invoke(this, e);
            if (e.AcceptValue) AcceptPopupValue(e.Value);
            Properties.RaiseClosed(this); Closed?.Invoke(this, EventArgs.Empty);
        }
        protected virtual void AcceptPopupValue(object value) { EditValue = value; }
    }

    /// <summary>A popup edit with a list of items; the chosen item becomes EditValue.</summary>
    public class ComboBoxEdit : PopupBaseEdit
    {
        int selectedIndex = -1;
        public ComboBoxEdit() { Properties.Items.CollectionChanged += delegate { SyncIndex(); }; }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemComboBox(); }
        public new RepositoryItemComboBox Properties { get { return (RepositoryItemComboBox)base.Properties; } }
        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;
        protected override PopupBaseForm CreatePopupForm() { return new PopupListBoxForm(this); }
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { if (value < -1 || value >= Properties.Items.Count) value = -1; EditValue = value < 0 ? null : ItemValue(Properties.Items[value]); }
        }
        public object SelectedItem
        {
            get { return selectedIndex < 0 ? null : Properties.Items[selectedIndex]; }
            set { int i = Properties.Items.IndexOf(value); if (i >= 0) SelectedIndex = i; else EditValue = value; }
        }
        protected virtual object ItemValue(object item) { return item; }
        protected virtual int FindItem(object value)
        {
            for (int i = 0; i < Properties.Items.Count; i++)
            {
                object v = ItemValue(Properties.Items[i]);
                if (Equals(v, value)) return i;
                if (value is string && !(v is string) && string.Equals(Convert.ToString(Properties.Items[i]), (string)value,
                    Properties.CaseSensitiveSearch ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }
        void SyncIndex()
        {
            int i = FindItem(EditValue);
            if (i == selectedIndex) return;
            selectedIndex = i;
            Properties.RaiseSelectedIndexChanged(this); SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            Properties.RaiseSelectedValueChanged(this); SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }
        protected override void OnEditValueChanged() { base.OnEditValueChanged(); SyncIndex(); }
        protected override void UpdateMaskBoxDisplayText()
        {
            if (selectedIndex >= 0 && selectedIndex < Properties.Items.Count && !(EditValue is string))
            { string t = Properties.GetDisplayText(EditValue); if (MaskBox.Text != t) { updating = true; try { MaskBox.Text = t; } finally { updating = false; } } }
            else base.UpdateMaskBoxDisplayText();
        }
    }

    public class MRUEdit : ComboBoxEdit
    {
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemMRUEdit(); }
        public new RepositoryItemMRUEdit Properties { get { return (RepositoryItemMRUEdit)base.Properties; } }
        /// <summary>Puts the accepted text at the top of the list, keeping at most MaxItemCount items.</summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            string t = Text;
            if (string.IsNullOrEmpty(t)) return;
            Properties.Items.BeginUpdate();
            if (Properties.Items.Contains(t))
                Properties.Items.Remove(t);
            Properties.Items.Insert(0, t);
            while (Properties.MaxItemCount > 0 && Properties.Items.Count > Properties.MaxItemCount) Properties.Items.RemoveAt(Properties.Items.Count - 1);
            Properties.Items.EndUpdate();
        }
    }

    public class ImageComboBoxEdit : ComboBoxEdit
    {
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemImageComboBox(); }
        public new RepositoryItemImageComboBox Properties { get { return (RepositoryItemImageComboBox)base.Properties; } }
        protected override object ItemValue(object item) { ImageComboBoxItem i = item as ImageComboBoxItem; return i != null ? i.Value : item; }
    }

    /// <summary>A numeric edit with up and down buttons; Value stays within MinValue..MaxValue.</summary>
    public class SpinEdit : ButtonEdit
    {
        public SpinEdit() { EditValue = 0m; }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemSpinEdit(); }
        public new RepositoryItemSpinEdit Properties { get { return (RepositoryItemSpinEdit)base.Properties; } }
        public event EventHandler ValueChanged;
        public decimal Value
        {
            get { try { return EditValue == null || EditValue is DBNull || "".Equals(EditValue) ? 0m : Convert.ToDecimal(EditValue); } catch (FormatException) { return 0m; } }
            set { EditValue = Properties.CheckValue(value); }
        }
        protected override void SetValueFromText(string text)
        {
            decimal d;
            if (decimal.TryParse(text, out d)) { updating = true; try { EditValue = d; } finally { updating = false; } IsModified = true; }
        }
        protected override void OnEditValueChanged() { base.OnEditValueChanged(); ValueChanged?.Invoke(this, EventArgs.Empty); }
        protected override void OnClickButton(EditorButtonObjectInfoArgs buttonInfo)
        {
            base.OnClickButton(buttonInfo);
            if (buttonInfo.Button.Kind == ButtonPredefines.SpinUp) Value = Value + Properties.Increment;
            else if (buttonInfo.Button.Kind == ButtonPredefines.SpinDown) Value = Value - Properties.Increment;
        }
        protected override void OnValidating(CancelEventArgs e) { base.OnValidating(e); Value = Value; }
    }

    public class CheckEdit : BaseEdit
    {
        readonly CheckBox box = new CheckBox { Dock = DockStyle.Fill };
        public CheckEdit()
        {
            Controls.Add(box);
            box.CheckStateChanged += delegate { if (!updating) EditValue = box.CheckState == CheckState.Checked ? Properties.ValueChecked : box.CheckState == CheckState.Unchecked ? Properties.ValueUnchecked : Properties.ValueGrayed; };
            EditValue = Properties.ValueUnchecked;
        }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemCheckEdit(); }
        public new RepositoryItemCheckEdit Properties { get { return (RepositoryItemCheckEdit)base.Properties; } }
        public event EventHandler CheckedChanged;
        public event EventHandler CheckStateChanged;
        public bool Checked { get { return CheckState == CheckState.Checked; } set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; } }
        public CheckState CheckState
        {
            get { return Equals(EditValue, Properties.ValueChecked) ? CheckState.Checked : Equals(EditValue, Properties.ValueUnchecked) ? CheckState.Unchecked : CheckState.Indeterminate; }
            set { EditValue = value == CheckState.Checked ? Properties.ValueChecked : value == CheckState.Unchecked ? Properties.ValueUnchecked : Properties.ValueGrayed; }
        }
        public override string Text { get { return Properties.Caption; } set { Properties.Caption = value; UpdateDisplay(); } }
        protected internal override void UpdateDisplay()
        {
            updating = true;
            try { box.Text = Properties.Caption; box.CheckState = CheckState; box.AutoCheck = !Properties.ReadOnly; box.ThreeState = Properties.AllowGrayed; }
            finally { updating = false; }
        }
        protected override void OnEditValueChanged() { base.OnEditValueChanged(); CheckedChanged?.Invoke(this, EventArgs.Empty); CheckStateChanged?.Invoke(this, EventArgs.Empty); }
    }

    public class DateEdit : PopupBaseEdit
    {
        public DateEdit() { Properties.Buttons[0].Kind = ButtonPredefines.Combo; }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemDateEdit(); }
        public new RepositoryItemDateEdit Properties { get { return (RepositoryItemDateEdit)base.Properties; } }
        protected override PopupBaseForm CreatePopupForm() { return new PopupDateEditForm(this); }
        public event EventHandler DateTimeChanged;
        public DateTime DateTime
        {
            get { return EditValue is DateTime ? (DateTime)EditValue : DateTime.MinValue; }
            set { EditValue = value; }
        }
        protected override void SetValueFromText(string text)
        {
            DateTime d;
            if (DateTime.TryParse(text, out d)) { updating = true; try { EditValue = d; } finally { updating = false; } IsModified = true; }
            else if (text.Length == 0) { updating = true; try { EditValue = null; } finally { updating = false; } }
        }
        protected override void OnEditValueChanged() { base.OnEditValueChanged(); DateTimeChanged?.Invoke(this, EventArgs.Empty); }
    }

    public class TimeEdit : ButtonEdit
    {
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemTimeEdit(); }
        public new RepositoryItemTimeEdit Properties { get { return (RepositoryItemTimeEdit)base.Properties; } }
        public DateTime Time { get { return EditValue is DateTime ? (DateTime)EditValue : DateTime.MinValue; } set { EditValue = value; } }
        protected override void SetValueFromText(string text)
        {
            DateTime d;
            if (DateTime.TryParse(text, out d)) { updating = true; try { EditValue = d; } finally { updating = false; } IsModified = true; }
        }
    }

    /// <summary>A colour edit: its button opens a ColorDialog.</summary>
    public class ColorEdit : PopupBaseEdit
    {
        public ColorEdit() { EditValue = System.Drawing.Color.Empty; }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemColorEdit(); }
        public new RepositoryItemColorEdit Properties { get { return (RepositoryItemColorEdit)base.Properties; } }
        public event EventHandler ColorChanged;
        public Color Color { get { return EditValue is Color ? (Color)EditValue : EditValue is int ? Color.FromArgb((int)EditValue) : Color.Empty; } set { EditValue = value; } }
        public override void ShowPopup()
        {
            using (ColorDialog d = new ColorDialog { Color = Color })
                if (d.ShowDialog(this) == DialogResult.OK) Color = d.Color;
        }
        protected override void OnEditValueChanged() { base.OnEditValueChanged(); ColorChanged?.Invoke(this, EventArgs.Empty); }
        protected override void SetValueFromText(string text) { }
    }

    /// <summary>The panel that a popup container edit shows as its drop-down.</summary>
    public class PopupContainerControl : Panel, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { SuspendLayout(); }
        public void EndInit() { ResumeLayout(); }
        public PopupContainerEdit OwnerEdit { get; internal set; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public class PopupContainerEdit : PopupBaseEdit
    {
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemPopupContainerEdit(); }
        public new RepositoryItemPopupContainerEdit Properties { get { return (RepositoryItemPopupContainerEdit)base.Properties; } }
        public event QueryDisplayTextEventHandler QueryDisplayText;
        public event QueryResultValueEventHandler QueryResultValue;
        protected override PopupBaseForm CreatePopupForm() { return new PopupContainerForm(this); }
        protected override void AcceptPopupValue(object value)
        {
            QueryResultValueEventArgs e = new QueryResultValueEventArgs(EditValue);
            Properties.RaiseQueryResultValue(this, e); QueryResultValue?.Invoke(this, e);
            EditValue = e.Value;
            UpdateMaskBoxDisplayText();
        }
        protected override void UpdateMaskBoxDisplayText()
        {
            QueryDisplayTextEventArgs e = new QueryDisplayTextEventArgs(EditValue, Convert.ToString(EditValue));
            QueryDisplayText?.Invoke(this, e);
            Properties.RaiseQueryDisplayText(this, e);
            if (MaskBox.Text != e.DisplayText) { updating = true; try { MaskBox.Text = e.DisplayText ?? ""; } finally { updating = false; } }
        }
    }

    public class MemoExEdit : PopupBaseEdit
    {
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemMemoExEdit(); }
        public new RepositoryItemMemoExEdit Properties { get { return (RepositoryItemMemoExEdit)base.Properties; } }
        protected override PopupBaseForm CreatePopupForm() { return new PopupMemoForm(this); }
    }

    public class ProgressBarControl : BaseEdit
    {
        readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Fill };
        public ProgressBarControl() { Controls.Add(bar); EditValue = 0; }
        protected override RepositoryItem CreateRepositoryItem() { return new RepositoryItemProgressBar(); }
        public new RepositoryItemProgressBar Properties { get { return (RepositoryItemProgressBar)base.Properties; } }
        public int Position { get { return Convert.ToInt32(EditValue ?? 0); } set { EditValue = Math.Max(Properties.Minimum, Math.Min(Properties.Maximum, value)); } }
        public event EventHandler PositionChanged;
        public void Increment(int value) { Position += value; }
        public void PerformStep() { Position += Properties.Step; }
        public void ResetPosition() { Position = Properties.Minimum; }
        protected internal override void UpdateDisplay()
        {
            bar.Minimum = Properties.Minimum; bar.Maximum = Math.Max(Properties.Minimum, Properties.Maximum); bar.Step = Properties.Step;
            bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, Convert.ToInt32(EditValue ?? 0)));
        }
        protected override void OnEditValueChanged() { base.OnEditValueChanged(); PositionChanged?.Invoke(this, EventArgs.Empty); }
    }

    public class SimpleButton : Button
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public BorderStyles ButtonStyle { get; set; }
        public BorderStyles BorderStyle { get; set; }
        public Utils.AppearanceObject Appearance { get; } = new Utils.AppearanceObject();
        public bool AllowFocus { get { return TabStop; } set { TabStop = value; } }
        public ImageList ImageList { get; set; }
        public string ToolTip { get; set; }
    }

    public class PanelControl : Panel
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public new BorderStyles BorderStyle { get; set; }
        public Utils.AppearanceObject Appearance { get; } = new Utils.AppearanceObject();
    }

    public class GroupControl : GroupBox
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public class XtraForm : Form
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public class XtraUserControl : UserControl
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public static class XtraMessageBox
    {
        public static DialogResult Show(string text) { return MessageBox.Show(text); }
        public static DialogResult Show(string text, string caption) { return MessageBox.Show(text, caption); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) { return MessageBox.Show(text, caption, buttons); }
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return MessageBox.Show(text, caption, buttons, icon); }
        public static DialogResult Show(IWin32Window owner, string text) { return MessageBox.Show(owner, text); }
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) { return MessageBox.Show(owner, text, caption, buttons, icon); }
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        { return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton); }
    }

    public class StyleController : Component
    {
        public StyleController() { }
        public StyleController(IContainer container) { container?.Add(this); }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public BorderStyles BorderStyle { get; set; }
        public BorderStyles ButtonsStyle { get; set; }
        public Utils.AppearanceObject Appearance { get; } = new Utils.AppearanceObject();
    }

    /// <summary>A list box of items with check boxes; ItemCheck is raised on each change.</summary>
    public class CheckedListBoxControl : BaseControl, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { BeginUpdate(); }
        public void EndInit() { EndUpdate(); }
        readonly CheckedListBox box = new CheckedListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        readonly CheckedItemCollection items;
        public CheckedListBoxControl()
        {
            items = new CheckedItemCollection(this);
            Controls.Add(box);
            box.ItemCheck += delegate (object s, System.Windows.Forms.ItemCheckEventArgs e)
            {
                if (loading) return;
                ((CheckedListBoxItem)items[e.Index]).CheckState = e.NewValue;
                ItemCheck?.Invoke(this, new Controls.ItemCheckEventArgs(e.Index, e.NewValue));
            };
            box.SelectedIndexChanged += delegate { SelectedIndexChanged?.Invoke(this, EventArgs.Empty); };
            box.DoubleClick += delegate { OnDoubleClick(EventArgs.Empty); };
            box.MouseUp += delegate (object s, MouseEventArgs e) { OnMouseUp(e); };
            box.KeyDown += delegate (object s, KeyEventArgs e) { OnKeyDown(e); };
        }
        bool loading;
        public event Controls.ItemCheckEventHandler ItemCheck;
        public event EventHandler SelectedIndexChanged;
        public CheckedItemCollection Items { get { return items; } }
        public bool CheckOnClick { get { return box.CheckOnClick; } set { box.CheckOnClick = value; } }
        public int ItemHeight { get { return box.ItemHeight; } set { } }
        public bool Sorted { get; set; }
        public SortOrder SortOrder { get; set; }
        public int SelectedIndex { get { return box.SelectedIndex; } set { box.SelectedIndex = value; } }
        public object SelectedItem { get { return SelectedIndex < 0 ? null : items[SelectedIndex]; } set { SelectedIndex = items.IndexOf(value); } }
        public Utils.AppearanceObject Appearance { get; } = new Utils.AppearanceObject();
        public int ItemCount { get { return items.Count; } }
        public IList CheckedItems { get { ArrayList l = new ArrayList(); foreach (CheckedListBoxItem i in items) if (i.CheckState == CheckState.Checked) l.Add(i); return l; } }
        public IList CheckedIndices { get { ArrayList l = new ArrayList(); for (int i = 0; i < items.Count; i++) if (((CheckedListBoxItem)items[i]).CheckState == CheckState.Checked) l.Add(i); return l; } }
        public bool GetItemChecked(int index) { return GetItemCheckState(index) == CheckState.Checked; }
        public CheckState GetItemCheckState(int index) { return ((CheckedListBoxItem)items[index]).CheckState; }
        public void SetItemChecked(int index, bool value) { SetItemCheckState(index, value ? CheckState.Checked : CheckState.Unchecked); }
        public void SetItemCheckState(int index, CheckState value) { box.SetItemCheckState(index, value); }
        public object GetItemValue(int index) { return ((CheckedListBoxItem)items[index]).Value; }
        public string GetItemText(int index) { return items[index].ToString(); }
        public Rectangle GetItemRectangle(int index) { return box.GetItemRectangle(index); }
        public int IndexFromPoint(Point p) { return box.IndexFromPoint(p); }
        public void CheckAll() { for (int i = 0; i < items.Count; i++) SetItemChecked(i, true); }
        public void UnCheckAll() { for (int i = 0; i < items.Count; i++) SetItemChecked(i, false); }
        public void BeginUpdate() { box.BeginUpdate(); }
        public void EndUpdate() { box.EndUpdate(); }
        internal void Reload()
        {
            loading = true;
            try
            {
                box.Items.Clear();
                foreach (CheckedListBoxItem i in items) box.Items.Add(i, i.CheckState);
            }
            finally { loading = false; }
        }

        public class CheckedItemCollection : CollectionBase
        {
            readonly CheckedListBoxControl owner;
            internal CheckedItemCollection(CheckedListBoxControl owner) { this.owner = owner; }
            public CheckedListBoxItem this[int index] { get { return (CheckedListBoxItem)List[index]; } }
            public int Add(object value) { return List.Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value)); }
            public int Add(object value, bool isChecked) { return List.Add(new CheckedListBoxItem(value, isChecked)); }
            public int Add(object value, CheckState state, bool enabled) { return List.Add(new CheckedListBoxItem(value, null, state) { Enabled = enabled }); }
            public void AddRange(CheckedListBoxItem[] items) { foreach (CheckedListBoxItem i in items) List.Add(i); }
            public void Remove(object item) { List.Remove(item); }
            public int IndexOf(object item) { return List.IndexOf(item); }
            public bool Contains(object item) { return List.Contains(item); }
            public void BeginUpdate() { owner.BeginUpdate(); }
            public void EndUpdate() { owner.EndUpdate(); }
            protected override void OnInsertComplete(int index, object value) { owner.Reload(); }
            protected override void OnRemoveComplete(int index, object value) { owner.Reload(); }
            protected override void OnClearComplete() { owner.Reload(); }
        }
    }

    public class ImageListBoxControl : BaseControl
    {
        readonly ListBox box = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        public ImageListBoxControl() { Controls.Add(box); box.SelectedIndexChanged += delegate { SelectedIndexChanged?.Invoke(this, EventArgs.Empty); }; }
        public ListBox.ObjectCollection Items { get { return box.Items; } }
        public object ImageList { get; set; }
        public int SelectedIndex { get { return box.SelectedIndex; } set { box.SelectedIndex = value; } }
        public object SelectedItem { get { return box.SelectedItem; } }
        public event EventHandler SelectedIndexChanged;
    }
}
