// Stand-in for DevExpress.XtraEditors.Popup, .ViewInfo and .Drawing of the DevExpress WinForms library (not to be had
// here): the drop-down forms of the popup editors, and the view-info and painter classes that custom editors derive from.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Popup
{
    /// <summary>A borderless form shown under its editor; ResultValue is the value it offers on close.</summary>
    public class PopupBaseForm : Form
    {
        public PopupBaseForm(PopupBaseEdit ownerEdit)
        {
            OwnerEdit = ownerEdit;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ControlBox = false; Text = ""; ShowInTaskbar = false; StartPosition = FormStartPosition.Manual; KeyPreview = true;
            Deactivate += delegate { if (Visible) OwnerEdit.DoClosePopup(PopupCloseMode.Normal); };
            KeyDown += delegate (object s, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Escape) OwnerEdit.DoClosePopup(PopupCloseMode.Cancel);
                else if (e.KeyCode == Keys.Enter) OwnerEdit.DoClosePopup(PopupCloseMode.Normal);
            };
        }
        public PopupBaseEdit OwnerEdit { get; }
        public RepositoryItemPopupBase Properties { get { return OwnerEdit.Properties; } }
        public virtual object ResultValue { get { return OwnerEdit.EditValue; } }
        protected virtual Size DefaultPopupSize { get { return new Size(Math.Max(OwnerEdit.Width, 150), 150); } }
        public PopupFormViewInfo ViewInfo { get; } = new PopupFormViewInfo();
        protected virtual void UpdateControlPositions() { }
        protected override void OnLayout(LayoutEventArgs e) { ViewInfo.ContentRect = ClientRectangle; base.OnLayout(e); }
        public virtual void ShowPopupForm()
        {
            Size = Properties.PopupFormSize.IsEmpty ? DefaultPopupSize : Properties.PopupFormSize;
            ViewInfo.ContentRect = ClientRectangle;
            UpdateControlPositions();
            Location = OwnerEdit.PointToScreen(new Point(0, OwnerEdit.Height));
            Show(OwnerEdit.FindForm());
        }
        public virtual void HidePopupForm() { Hide(); }
        protected void ClosePopup() { OwnerEdit.DoClosePopup(PopupCloseMode.Normal); }
        public void InitStyleController() { }
    }

    public class PopupFormViewInfo { public Rectangle ContentRect { get; set; } }

    public class PopupListBoxForm : PopupBaseForm
    {
        readonly ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        public PopupListBoxForm(ComboBoxEdit ownerEdit) : base(ownerEdit)
        {
            Controls.Add(list);
            list.Click += delegate { ClosePopup(); };
        }
        public new ComboBoxEdit OwnerEdit { get { return (ComboBoxEdit)base.OwnerEdit; } }
        public ListBox ListBox { get { return list; } }
        public override object ResultValue { get { return list.SelectedIndex < 0 ? OwnerEdit.EditValue : OwnerEdit.Properties.Items[list.SelectedIndex]; } }
        public override void ShowPopupForm()
        {
            list.Items.Clear();
            foreach (object o in OwnerEdit.Properties.Items) list.Items.Add(o);
            list.SelectedIndex = OwnerEdit.SelectedIndex;
            Properties.PopupFormSize = new Size(Math.Max(OwnerEdit.Width, 100), Math.Min(OwnerEdit.Properties.DropDownRows, Math.Max(1, list.Items.Count)) * list.ItemHeight + 8);
            base.ShowPopupForm();
        }
        protected override void OnFormClosed(FormClosedEventArgs e) { base.OnFormClosed(e); }
    }

    /// <summary>The calendar drop-down of a date edit.</summary>
    public class PopupDateEditForm : PopupBaseForm
    {
        public PopupDateEditForm(DateEdit ownerEdit) : base(ownerEdit)
        {
            Calendar = new DateEditCalendar { Dock = DockStyle.Fill };
            Controls.Add(Calendar);
            Calendar.DateSelected += delegate { ClosePopup(); };
            Calendar.TodayButton.Click += delegate { Calendar.SetDate(DateTime.Today); };
        }
        public DateEditCalendar Calendar { get; }
        public new DateEdit OwnerEdit { get { return (DateEdit)base.OwnerEdit; } }
        protected override Size DefaultPopupSize { get { return new Size(Calendar.PreferredSize.Width + 8, Calendar.PreferredSize.Height + 32); } }
        public override object ResultValue { get { return Calendar.SelectionStart.Date + (OwnerEdit.EditValue is DateTime ? OwnerEdit.DateTime.TimeOfDay : TimeSpan.Zero); } }
        public override void ShowPopupForm()
        {
            if (OwnerEdit.EditValue is DateTime) Calendar.SetDate(OwnerEdit.DateTime);
            base.ShowPopupForm();
        }
    }

    public class DateEditCalendar : MonthCalendar
    {
        public DateEditCalendar() { MaxSelectionCount = 1; ShowToday = false; Controls.Add(TodayButton); TodayButton.Dock = DockStyle.Bottom; }
        public Button TodayButton { get; } = new Button { Text = "Today" };
        public Button ClearButton { get; } = new Button { Text = "Clear", Visible = false };
        public Size CalcBestSize(Graphics g) { return new Size(PreferredSize.Width, PreferredSize.Height + TodayButton.Height); }
        public void ResetState(object editValue, DateTime dateTime) { if (editValue is DateTime) SetDate(dateTime); }
        public DateTime DateTime { get { return SelectionStart; } set { SetDate(value); } }
    }

    public class PopupContainerForm : PopupBaseForm
    {
        public PopupContainerForm(PopupContainerEdit ownerEdit) : base(ownerEdit) { }
        public new PopupContainerEdit OwnerEdit { get { return (PopupContainerEdit)base.OwnerEdit; } }
        public override void ShowPopupForm()
        {
            PopupContainerControl c = OwnerEdit.Properties.PopupControl;
            if (c != null && c.Parent != this) { c.OwnerEdit = OwnerEdit; c.Dock = DockStyle.Fill; c.Visible = true; Controls.Add(c); Properties.PopupFormSize = new Size(c.Width, c.Height); }
            base.ShowPopupForm();
        }
    }

    public class PopupMemoForm : PopupBaseForm
    {
        readonly TextBox memo = new TextBox { Multiline = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Both, AcceptsReturn = true };
        public PopupMemoForm(MemoExEdit ownerEdit) : base(ownerEdit) { Controls.Add(memo); }
        public override object ResultValue { get { return memo.Text; } }
        public override void ShowPopupForm() { memo.Text = Convert.ToString(OwnerEdit.EditValue); memo.ReadOnly = Properties.ReadOnly; base.ShowPopupForm(); }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>What a painter needs to draw one editor value: the item, the value, its text and bounds.</summary>
    public class BaseEditViewInfo : ObjectInfoArgs
    {
        public BaseEditViewInfo(RepositoryItem item) { Item = item; }
        public RepositoryItem Item { get; }
        public object EditValue { get; set; }
        /// <summary>Whether the painter draws the error icon (the value is not valid for the editor).</summary>
        public virtual bool ShowErrorIcon { get { return false; } }
        public AppearanceObject PaintAppearance { get { return Item.Appearance; } }
        public Rectangle ContentRect { get { return Bounds; } }
        public string DisplayText { get { return GetDisplayText(); } }
        protected virtual string GetDisplayText() { return Item.GetDisplayText(EditValue); }
        public virtual void CalcViewInfo(Graphics g) { }
        protected virtual Size CalcTextSizeCore(Graphics g, string text, int width)
        { return Size.Ceiling(g.MeasureString(text ?? "", PaintAppearance.Font, width)); }
    }
    public class TextEditViewInfo : BaseEditViewInfo
    {
        public TextEditViewInfo(RepositoryItem item) : base(item) { }
        public new RepositoryItemTextEdit Item { get { return (RepositoryItemTextEdit)base.Item; } }
    }
    public class MemoEditViewInfo : TextEditViewInfo
    {
        public MemoEditViewInfo(RepositoryItem item) : base(item) { }
        public new RepositoryItemMemoEdit Item { get { return (RepositoryItemMemoEdit)base.Item; } }
    }
    public class ButtonEditViewInfo : TextEditViewInfo
    {
        public ButtonEditViewInfo(RepositoryItem item) : base(item) { }
        public new RepositoryItemButtonEdit Item { get { return (RepositoryItemButtonEdit)base.Item; } }
    }
    public class PopupBaseEditViewInfo : ButtonEditViewInfo { public PopupBaseEditViewInfo(RepositoryItem item) : base(item) { } }
    public class DateEditViewInfo : PopupBaseEditViewInfo { public DateEditViewInfo(RepositoryItem item) : base(item) { } }
    public class BaseSpinEditViewInfo : ButtonEditViewInfo { public BaseSpinEditViewInfo(RepositoryItem item) : base(item) { } }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class ControlGraphicsInfoArgs : GraphicsInfoArgs
    {
        public ControlGraphicsInfoArgs(BaseEditViewInfo viewInfo, GraphicsCache cache, Rectangle bounds) : base(cache, bounds) { ViewInfo = viewInfo; }
        public BaseEditViewInfo ViewInfo { get; }
    }

    /// <summary>Draws an editor value as text in its bounds; custom painters add to DrawContent.</summary>
    public class BaseEditPainter : ObjectPainter
    {
        public override void DrawObject(ObjectInfoArgs e)
        {
            ControlGraphicsInfoArgs info = e as ControlGraphicsInfoArgs;
            if (info != null) { DrawContent(info); return; }
            BaseEditViewInfo vi = e as BaseEditViewInfo;
            if (vi != null && e.Cache != null) DrawContent(new ControlGraphicsInfoArgs(vi, e.Cache, vi.Bounds));
        }
        protected virtual void DrawContent(ControlGraphicsInfoArgs info)
        {
            info.ViewInfo.Bounds = info.Bounds;
            info.ViewInfo.PaintAppearance.DrawString(info.Cache, info.ViewInfo.DisplayText, info.Bounds);
        }
    }
    public class TextEditPainter : BaseEditPainter { }
    public class ButtonEditPainter : TextEditPainter { }
    public class MemoEditPainter : TextEditPainter { }

    public class EditorButtonObjectInfoArgs : ObjectInfoArgs
    {
        public EditorButtonObjectInfoArgs(EditorButton button, AppearanceObject appearance) { Button = button; Appearance = appearance; }
        public EditorButton Button { get; }
        public AppearanceObject Appearance { get; }
    }
    public class EditorButtonPainter : ObjectPainter { }
}
