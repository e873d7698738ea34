/*
 * Implements the hint popup and two quick-info providers that change its behavior. EmptyQuickInfo
 * and ListQuickInfo are recognized by type: EmptyQuickInfo has its location computed from its
 * start and end text points, and ListQuickInfo keeps the popup enabled and carries a list.
 * CompletionHintWindow registers with CompletionHookManager on show and unregisters on close, and
 * hides when the application is deactivated. Parameter-info hints are placed just under the caret
 * line at the display column. When parameter info opens while a completion box holds previous
 * focus, the hint makes itself that box's PrevFocused so the box repositions around it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using VelneNo.Editor;
using VelneNo.Syntax;

internal class EmptyQuickInfo : QuickInfo
{
}
internal class ListQuickInfo : QuickInfo
{
    private IList items;

    public ListQuickInfo(IList elements)
    {
        items = elements;
    }
    public IList GetItems() { return items; }
}
internal class CompletionHintWindow : CodeCompletionHint, DevExpress.XtraBars.Controls.IBarObject
{
    private const int WM_ACTIVATEAPP = 0x001C;

    public CompletionHintWindow(SyntaxEdit edit) : base(edit)
    {
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams createParams = base.CreateParams;
            // Clears every extended window style set by the base.
            createParams.ExStyle = 0;
            return createParams;
        }
    }

    protected override Control CreatePopupControl()
    {
        Control popupControl = new CodeCompletionTextForm(this);
        popupControl.MouseWheel += new MouseEventHandler(DoMouseWheel);
        return popupControl;
    }

    /// <summary>
    /// Does nothing when already hidden, so unregistering happens once per show.
    /// </summary>
    public override void Close(bool accept, bool setFocus)
    {
        if (!Visible)
            return;
        CompletionHookManager.Unregister(this);
        base.Close(accept, setFocus);
    }

    protected override void DoHide()
    {
        base.DoHide();
        // DoShow clears CloseOnMouseLeave for parameter info and list quick info; setting it again
        // here means a later plain quick info starts with it on.
        CompletionFlags |= CodeCompletionFlags.CloseOnMouseLeave;
    }

    protected override void DoShow(Point position)
    {
        CompletionHookManager.Register(this);
        // Enabled unless the provider is a quick info other than ListQuickInfo with
        // CloseOnMouseLeave set. It is computed before the flag is cleared below. For parameter
        // info and EmptyQuickInfo, the location from UpdateHint replaces the requested position.
        PopupControl.Enabled = !(Provider is QuickInfo) || (CompletionFlags & CodeCompletionFlags.CloseOnMouseLeave) == 0 || Provider is ListQuickInfo;
        if (Provider is IParameterInfo || Provider is EmptyQuickInfo)
        {
            UpdateHint();
            position = Location;
        }
        if (Provider is IParameterInfo || Provider is ListQuickInfo)
        {
            CompletionFlags &= ~CodeCompletionFlags.CloseOnMouseLeave;
        }
        base.DoShow(position);

        // The hint takes the box's place as previous focus, and the hint's own previous focus
        // becomes the editor.
        if (Provider is IParameterInfo && prevFocused is ICodeCompletionBox)
        {
            (prevFocused as CodeCompletionWindow).PrevFocused = this;
            prevFocused = OwnerControl;
        }
    }

    protected override void UpdateHint()
    {
        base.UpdateHint();
        if (Provider is EmptyQuickInfo)
        {
            var editor = GetSyntaxEdit() as SqlSyntaxEdit;
            var startPos = StartPos;
            var tPoint = new Point(EndPos.X >= 0 ? EndPos.X : StartPos.X, EndPos.Y >= 0 ? EndPos.Y : editor.Position.Y);
            editor.GetHintScreenLocation(startPos, tPoint, true, out Point result);
            Location = result;
        }
        else if (Provider is IParameterInfo)
        {
            var editor1 = (GetSyntaxEdit() as SqlSyntaxEdit);
            // Screen X is the client origin plus the display column's X. Y adds the caret line's
            // offset, the font height and 1, so the hint sits just under the caret line.
            var position = editor1.PointToScreen(editor1.ClientRect.Location);
            var tDisplayPos = editor1.TextToScreen(DisplayPos);
            var tPosition = editor1.TextToScreen(new Point(DisplayPos.X, editor1.Position.Y));
            position.X += tDisplayPos.X;
            position.Y += tPosition.Y + editor1.Painter.FontHeight + 1;
            EnsureVisible(ref position);
            Location = position;
        }
    }

    protected override bool NeedToClose()
    {
        if (Provider is IParameterInfo)
            return !IsPositionValid();
        return base.NeedToClose();
    }

    protected override void WndProc(ref Message m)
    {
        // WParam zero with WM_ACTIVATEAPP means the application is being deactivated, so the hint
        // hides.
        if (m.Msg == WM_ACTIVATEAPP && m.WParam == IntPtr.Zero)
            DoHide();
        base.WndProc(ref m);
    }

    #region IBarObject interface implementation
    public bool IsBarObject
    {
        get { return true; }
    }
    public bool ShouldCloseOnLostFocus(Control newFocus)
    {
        return false;
    }
    public bool ShouldCloseOnOuterClick(DevExpress.XtraBars.Controls.MouseInfoArgs e)
    {
        return false;
    }
    public DevExpress.XtraBars.BarManager Manager
    {
        get { return ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.BarManager] as DevExpress.XtraBars.BarManager; }
    }
    public DevExpress.XtraBars.Controls.BarMenuCloseType ShouldCloseMenuOnClick(DevExpress.XtraBars.Controls.MouseInfoArgs e)
    {
        return DevExpress.XtraBars.Controls.BarMenuCloseType.None;
    }
    #endregion
}
/// <summary>
/// A WinForms timer that carries an arbitrary object for its handler.
/// </summary>
internal class PayloadTimer : System.Windows.Forms.Timer
{
    public object Payload;
}
