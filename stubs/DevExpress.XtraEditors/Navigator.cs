// Stand-in for the record navigator of DevExpress.XtraEditors of the DevExpress WinForms library (not to be had here):
// a strip of first/prev/next/last/append/remove/edit buttons driving a navigatable control (a grid) or a
// CurrencyManager. The button sets themselves (ControlNavigatorButtons, DataNavigatorButtons) are the project's own files.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.NavigatorButtons;

namespace DevExpress.XtraEditors
{
    public enum NavigatorButtonType { Custom, First, PrevPage, Prev, Next, NextPage, Last, Append, Remove, Edit, EndEdit, CancelEdit }

    /// <summary>A control that a navigator moves through: a record count, a position and the navigator's actions.</summary>
    public interface INavigatableControl
    {
        int RecordCount { get; }
        int Position { get; }
        bool IsActionEnabled(NavigatorButtonType type);
        void DoAction(NavigatorButtonType type);
        void AddNavigator(INavigatorOwner owner);
        void RemoveNavigator(INavigatorOwner owner);
    }

    public interface INavigatorOwner
    {
        NavigatorButtonsBase Buttons { get; }
        void OnButtonClick(NavigatorButtonClickEventArgs e);
        void Refresh();
    }
    public interface IGetNavigatableControl { INavigatableControl Control { get; } }
    public interface IDataNavigatorOwner : INavigatorOwner { CurrencyManager CurrencyManager { get; } }

    public class NavigatorButtonClickEventArgs : EventArgs
    {
        public NavigatorButtonClickEventArgs(NavigatorButtonBase button) { Button = button; }
        public NavigatorButtonBase Button { get; }
        public bool Handled { get; set; }
    }
    public delegate void NavigatorButtonClickEventHandler(object sender, NavigatorButtonClickEventArgs e);
    public delegate void NavigatorExceptionEventHandler(object sender, NavigatorExceptionEventArgs e);

    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class NavigatorButtonBase
    {
        bool visible = true, enabled = true;
        protected NavigatorButtonBase(NavigatorButtonsBase buttons) { Buttons = buttons; }
        [Browsable(false)] public NavigatorButtonsBase Buttons { get; }
        public virtual NavigatorButtonType ButtonType { get { return NavigatorButtonType.Custom; } }
        public bool Visible { get { return visible; } set { visible = value; Buttons.Owner.Refresh(); } }
        public bool Enabled { get { return enabled; } set { enabled = value; Buttons.Owner.Refresh(); } }
        /// <summary>Whether the button's action can run now (the record state allows it).</summary>
        public bool DefaultEnabled { get { return IsActionEnabled; } }
        public string Hint { get; set; }
        public int ImageIndex { get; set; } = -1;
        public object Tag { get; set; }
        public bool ShouldSerialize { get { return !visible || !enabled || Hint != null || ImageIndex >= 0; } }
        /// <summary>Performs the button's action as a click would (the owner's ButtonClick first).</summary>
        public void DoClick() { Buttons.DoClick(this); }
        internal virtual bool IsActionEnabled { get { return true; } }
        internal virtual void DoAction() { }
    }

    public class NavigatorButton : NavigatorButtonBase
    {
        readonly NavigatorButtonHelper helper;
        public NavigatorButton(NavigatorButtonHelper helper) : base(helper.Buttons) { this.helper = helper; }
        public override NavigatorButtonType ButtonType { get { return helper.ButtonType; } }
        internal override bool IsActionEnabled { get { return helper.Enabled; } }
        internal override void DoAction() { helper.DoClick(); }
    }

    public class NavigatorButtonCollectionBase : CollectionBase
    {
        protected NavigatorButtonCollectionBase(NavigatorButtonsBase buttons) { CreateButtons(buttons); }
        protected virtual void CreateButtons(NavigatorButtonsBase buttons) { }
        protected void AddButton(NavigatorButtonHelper helper) { List.Add(new NavigatorButton(helper)); }
        public NavigatorButton this[int index] { get { return (NavigatorButton)List[index]; } }
        public NavigatorButton this[NavigatorButtonType type] { get { foreach (NavigatorButton b in List) if (b.ButtonType == type) return b; return null; } }
    }

    public class DataNavigatorButtonCollection : NavigatorButtonCollectionBase
    {
        public DataNavigatorButtonCollection(NavigatorButtonsBase buttons) : base(buttons) { }
        protected override void CreateButtons(NavigatorButtonsBase buttons)
        {
            foreach (NavigatorButtonType t in new[] { NavigatorButtonType.First, NavigatorButtonType.PrevPage, NavigatorButtonType.Prev, NavigatorButtonType.Next,
                NavigatorButtonType.NextPage, NavigatorButtonType.Last, NavigatorButtonType.Append, NavigatorButtonType.Remove, NavigatorButtonType.EndEdit, NavigatorButtonType.CancelEdit })
                AddButton(new DataNavigatorButtonHelper(buttons, t));
        }
    }

    /// <summary>The buttons of a navigator; each click goes to the owner's ButtonClick, then to the button's action.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class NavigatorButtonsBase
    {
        NavigatorButtonCollectionBase collection;
        protected NavigatorButtonsBase(INavigatorOwner owner) { Owner = owner; }
        [Browsable(false)] public INavigatorOwner Owner { get; }
        [Browsable(false)] public NavigatorButtonCollectionBase ButtonCollection { get { return collection ?? (collection = CreateNavigatorButtonCollection()); } }
        protected abstract NavigatorButtonCollectionBase CreateNavigatorButtonCollection();
        public virtual int PageRecordCount { get { return 10; } set { } }
        public ImageList ImageList { get; set; }
        protected NavigatorButton ButtonByButtonType(NavigatorButtonType type) { return ButtonCollection[type]; }
        public void UpdateButtonsState() { Owner.Refresh(); }
        NavigatorButtonBase clicking;
        public void DoClick(NavigatorButtonBase button)
        {
            // A ButtonClick handler that clicks the same button (after marking the event handled) runs its action.
            if (clicking == button)
            {
                if (button.Enabled && button.IsActionEnabled) button.DoAction();
                return;
            }
            NavigatorButtonBase outer = clicking;
            clicking = button;
            try
            {
                NavigatorButtonClickEventArgs e = new NavigatorButtonClickEventArgs(button);
                Owner.OnButtonClick(e);
            }
            finally { clicking = outer; }
        }
        internal void PerformAction(NavigatorButtonClickEventArgs e) { if (!e.Handled && e.Button.Enabled && e.Button.IsActionEnabled) e.Button.DoAction(); }
    }

    /// <summary>Base of the navigator controls: shows one button per visible navigator button and the record text.</summary>
    public abstract class NavigatorBase : BaseControl, INavigatorOwner
    {
        NavigatorButtonsBase buttons;
        readonly FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, Margin = Padding.Empty };
        readonly Label text = new Label { AutoSize = true, TextAlign = ContentAlignment.MiddleLeft, Margin = new Padding(3, 4, 3, 0) };
        protected NavigatorBase() { Controls.Add(panel); Height = 22; }
        protected abstract NavigatorButtonsBase CreateButtons();
        protected NavigatorButtonsBase ButtonsCore { get { if (buttons == null) { buttons = CreateButtons(); LayoutChanged(); } return buttons; } }
        public NavigatorButtonsBase Buttons { get { return ButtonsCore; } }
        NavigatorButtonsBase INavigatorOwner.Buttons { get { return ButtonsCore; } }
        protected virtual int RecordCount { get { return 0; } }
        protected virtual int CurrentRecordIndex { get { return 0; } }
        public bool TextStringVisible { get; set; } = true;
        public bool ShowToolTips { get; set; }
        public event NavigatorButtonClickEventHandler ButtonClick;
        public event NavigatorExceptionEventHandler NavigatorException;
        void INavigatorOwner.OnButtonClick(NavigatorButtonClickEventArgs e) { OnButtonClick(e); }
        protected virtual void OnButtonClick(NavigatorButtonClickEventArgs e)
        {
            ButtonClick?.Invoke(this, e);
            try { ButtonsCore.PerformAction(e); }
            catch (Exception ex)
            {
                NavigatorExceptionEventArgs ne = new NavigatorExceptionEventArgs(ex.Message, ex, e.Button as NavigatorButton);
                NavigatorException?.Invoke(this, ne);
                if (ne.ExceptionMode == ExceptionMode.ThrowException) throw;
                if (ne.ExceptionMode == ExceptionMode.DisplayError || ne.ExceptionMode == ExceptionMode.Default) MessageBox.Show(this, ne.ErrorText, ne.WindowCaption);
            }
            LayoutChanged();
        }
        public override void Refresh() { LayoutChanged(); base.Refresh(); }
        protected void LayoutChanged()
        {
            if (buttons == null) return;
            panel.Controls.Clear();
            foreach (NavigatorButton b in buttons.ButtonCollection)
            {
                if (!b.Visible) continue;
                NavigatorButton nb = b;
                Button btn = new Button { Text = Glyph(b.ButtonType), Width = 22, Height = 20, Margin = Padding.Empty, TabStop = false, FlatStyle = FlatStyle.Flat, Enabled = b.Enabled && b.IsActionEnabled && Enabled };
                btn.Click += delegate { nb.DoClick(); };
                panel.Controls.Add(btn);
            }
            text.Text = string.Format("{0} of {1}", CurrentRecordIndex, RecordCount);
            if (TextStringVisible) panel.Controls.Add(text);
        }
        static string Glyph(NavigatorButtonType t)
        {
            switch (t)
            {
                case NavigatorButtonType.First: return "|<";
                case NavigatorButtonType.PrevPage: return "<<";
                case NavigatorButtonType.Prev: return "<";
                case NavigatorButtonType.Next: return ">";
                case NavigatorButtonType.NextPage: return ">>";
                case NavigatorButtonType.Last: return ">|";
                case NavigatorButtonType.Append: return "+";
                case NavigatorButtonType.Remove: return "-";
                case NavigatorButtonType.Edit: return "e";
                case NavigatorButtonType.EndEdit: return "\u2713";
                case NavigatorButtonType.CancelEdit: return "x";
                default: return "?";
            }
        }
        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); LayoutChanged(); }
    }

    /// <summary>A navigator over an INavigatableControl (the grid's embedded navigator).</summary>
    public class ControlNavigator : NavigatorBase, IGetNavigatableControl
    {
        INavigatableControl control;
        protected override NavigatorButtonsBase CreateButtons() { return new ControlNavigatorButtons(this); }
        public new ControlNavigatorButtons Buttons { get { return (ControlNavigatorButtons)ButtonsCore; } }
        public INavigatableControl NavigatableControl
        {
            get { return control; }
            set { control?.RemoveNavigator(this); control = value; control?.AddNavigator(this); LayoutChanged(); }
        }
        INavigatableControl IGetNavigatableControl.Control { get { return control; } }
        protected override int RecordCount { get { return control == null ? 0 : control.RecordCount; } }
        protected override int CurrentRecordIndex { get { return control == null || control.RecordCount == 0 ? 0 : control.Position + 1; } }
    }
}

namespace DevExpress.XtraEditors.NavigatorButtons
{
    /// <summary>What one navigator button does and when it is enabled.</summary>
    public abstract class NavigatorButtonHelper
    {
        protected NavigatorButtonHelper(NavigatorButtonsBase buttons) { Buttons = buttons; }
        public NavigatorButtonsBase Buttons { get; }
        public abstract NavigatorButtonType ButtonType { get; }
        public abstract bool Enabled { get; }
        public abstract void DoClick();
    }

    public class ControlNavigatorButtonHelper : NavigatorButtonHelper
    {
        readonly NavigatorButtonType type;
        public ControlNavigatorButtonHelper(NavigatorButtonsBase buttons, NavigatorButtonType type) : base(buttons) { this.type = type; }
        INavigatableControl Control { get { return (Buttons.Owner as IGetNavigatableControl)?.Control; } }
        public override NavigatorButtonType ButtonType { get { return type; } }
        public override bool Enabled { get { return Control != null && Control.IsActionEnabled(type); } }
        public override void DoClick() { Control?.DoAction(type); }
    }
    public class ControlNavigatorFirstButtonHelper : ControlNavigatorButtonHelper { public ControlNavigatorFirstButtonHelper(NavigatorButtonsBase b) : base(b, NavigatorButtonType.First) { } }
    public class ControlNavigatorPrevPageButtonHelper : ControlNavigatorButtonHelper { public ControlNavigatorPrevPageButtonHelper(NavigatorButtonsBase b) : base(b, NavigatorButtonType.PrevPage) { } }
    public class ControlNavigatorPrevButtonHelper : ControlNavigatorButtonHelper { public ControlNavigatorPrevButtonHelper(NavigatorButtonsBase b) : base(b, NavigatorButtonType.Prev) { } }
    public class ControlNavigatorNextButtonHelper : ControlNavigatorButtonHelper { public ControlNavigatorNextButtonHelper(NavigatorButtonsBase b) : base(b, NavigatorButtonType.Next) { } }
    public class ControlNavigatorNextPageButtonHelper : ControlNavigatorButtonHelper { public ControlNavigatorNextPageButtonHelper(NavigatorButtonsBase b) : base(b, NavigatorButtonType.NextPage) { } }
    public class ControlNavigatorLastButtonHelper : ControlNavigatorButtonHelper { public ControlNavigatorLastButtonHelper(NavigatorButtonsBase b) : base(b, NavigatorButtonType.Last) { } }
    public class ControlNavigatorAddButtonHelper : ControlNavigatorButtonHelper { public ControlNavigatorAddButtonHelper(NavigatorButtonsBase b) : base(b, NavigatorButtonType.Append) { } }
    public class ControlNavigatorRemoveButtonHelper : ControlNavigatorButtonHelper { public ControlNavigatorRemoveButtonHelper(NavigatorButtonsBase b) : base(b, NavigatorButtonType.Remove) { } }
    public class ControlNavigatorEditButtonHelper : ControlNavigatorButtonHelper { public ControlNavigatorEditButtonHelper(NavigatorButtonsBase b) : base(b, NavigatorButtonType.Edit) { } }
    public class ControlNavigatorEndEditButtonHelper : ControlNavigatorButtonHelper { public ControlNavigatorEndEditButtonHelper(NavigatorButtonsBase b) : base(b, NavigatorButtonType.EndEdit) { } }
    public class ControlNavigatorCancelEditButtonHelper : ControlNavigatorButtonHelper { public ControlNavigatorCancelEditButtonHelper(NavigatorButtonsBase b) : base(b, NavigatorButtonType.CancelEdit) { } }

    /// <summary>A navigator button over the owner's CurrencyManager.</summary>
    public class DataNavigatorButtonHelper : NavigatorButtonHelper
    {
        readonly NavigatorButtonType type;
        public DataNavigatorButtonHelper(NavigatorButtonsBase buttons, NavigatorButtonType type) : base(buttons) { this.type = type; }
        CurrencyManager Manager { get { return (Buttons.Owner as IDataNavigatorOwner)?.CurrencyManager; } }
        public override NavigatorButtonType ButtonType { get { return type; } }
        public override bool Enabled
        {
            get
            {
                CurrencyManager m = Manager;
                if (m == null) return false;
                switch (type)
                {
                    case NavigatorButtonType.First: case NavigatorButtonType.Prev: case NavigatorButtonType.PrevPage: return m.Position > 0;
                    case NavigatorButtonType.Last: case NavigatorButtonType.Next: case NavigatorButtonType.NextPage: return m.Position < m.Count - 1;
                    case NavigatorButtonType.Remove: return m.Count > 0;
                    default: return true;
                }
            }
        }
        public override void DoClick()
        {
            CurrencyManager m = Manager;
            if (m == null) return;
            int page = Buttons.PageRecordCount;
            switch (type)
            {
                case NavigatorButtonType.First: m.Position = 0; break;
                case NavigatorButtonType.PrevPage: m.Position = Math.Max(0, m.Position - page); break;
                case NavigatorButtonType.Prev: m.Position--; break;
                case NavigatorButtonType.Next: m.Position++; break;
                case NavigatorButtonType.NextPage: m.Position = Math.Min(m.Count - 1, m.Position + page); break;
                case NavigatorButtonType.Last: m.Position = m.Count - 1; break;
                case NavigatorButtonType.Append: m.AddNew(); break;
                case NavigatorButtonType.Remove: m.RemoveAt(m.Position); break;
                case NavigatorButtonType.EndEdit: m.EndCurrentEdit(); break;
                case NavigatorButtonType.CancelEdit: m.CancelCurrentEdit(); break;
            }
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum StringId { CaptionError, InvalidValueText, OK, Cancel }

    /// <summary>The texts the editors show; English only.</summary>
    public class Localizer
    {
        public static Localizer Active { get; set; } = new Localizer();
        public virtual string GetLocalizedString(StringId id)
        {
            switch (id)
            {
                case StringId.CaptionError: return "Error";
                case StringId.InvalidValueText: return "Invalid value";
                default: return id.ToString();
            }
        }
    }
}

namespace DevExpress.XtraEditors.Container
{
    /// <summary>A component that shows editors (the bar manager, the grid); gives the tool-tip controller they share.</summary>
    public class ComponentEditorContainer : System.ComponentModel.Component
    {
        public virtual Utils.ToolTipController GetToolTipController() { return Utils.ToolTipController.DefaultController; }
    }
}
