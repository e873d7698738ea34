/*
 * Customizes the editor's code-completion list and supplies a helper that extracts a run of
 * same-styled text at a position. LexSpan.FindTokenAt scans one line left and right from a
 * position while the lexer style stays 7 or 8, and returns the run's start, length and text.
 * CompletionListBox registers with CompletionHookManager when shown and unregisters on close. It
 * remembers whether an unmodified Space or a Return led to the commit, and reads the
 * "CommittedBySpace" and "BreakAfterCommit" options to decide whether the commit is accepted and
 * whether Return is also passed to the editor. CompletionEditor counts controls in the list's
 * popup as its own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using VelneNo.Editor;
using VelneNo.Syntax;

internal class LexSpan
{
    public Point StartPosition;
    public bool BlockStyle;
    public int Length;
    public string Text;

    public bool IsBlockStyle()
    {
        return BlockStyle;
    }

    /// <summary>
    /// Converts the tab-expanded column to a character index and requires the style there to be 7
    /// or 8. It walks right to the first character of another style or to the line end, then walks
    /// left from the original index past the run's start. For example, with style 7 on indices 3..7
    /// and the position on 5, the walk right stops at 8 and the walk left at 2, giving start 3,
    /// length 5. It returns null past the line end, for other styles, or for an empty run.
    /// </summary>
    public static LexSpan FindTokenAt(SyntaxEdit edit, Point position)
    {
        string line = edit.Lines[position.Y];
        int pos = edit.Lines.TabPosToPos(line, position.X);
        if (pos >= line.Length)
            return null;
        int style = edit.Lines.GetLexStyle(new Point(pos, position.Y));
        if (style != 7 && style != 8)
            return null;
        // The break at the line end stops style lookups beyond the last character, so end becomes
        // line.Length.
        while (edit.Lines.GetLexStyle(new Point(pos, position.Y)) == style)
        {
            pos++;
            if (pos == line.Length)
                break;
        }
        int end = pos;
        // Restarts from the original index, because pos was advanced by the forward scan.
        pos = edit.Lines.TabPosToPos(line, position.X);
        while (pos >= 0 && edit.Lines.GetLexStyle(new Point(pos, position.Y)) == style)
            pos--;
        int start = pos + 1;
        if (end <= start)
            return null;
        var span = new LexSpan();
        span.BlockStyle = style == 8;
        span.StartPosition = new Point(start, position.Y);
        span.Length = end - start;
        span.Text = line.Substring(start, end - start);
        return span;
    }
}
internal class CompletionEditor: CodeCompletionEdit
{
    private CompletionListBox owner;

    public CompletionEditor(SyntaxEdit edit, CodeCompletionWindow window) : base(edit, window)
    {
        owner = window as CompletionListBox;
        Width = 420;
    }

    /// <summary>
    /// Besides what the base accepts, controls inside the owning list's popup count as contained.
    /// </summary>
    protected internal override bool ContainsControl(Control control)
    {
        return base.ContainsControl(control) || owner != null && owner.PopupControl.Contains(control);
    }
}
internal class CompletionListBox: CodeCompletionBox, DevExpress.XtraBars.Controls.IBarObject
{
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_SYSKEYDOWN = 0x0104;
    private const int WS_THICKFRAME = 0x00040000;

    public CompletionListBox(SyntaxEdit editor) : base(editor)
    {
        Sorted = false;
        CompletionFlags |= CodeCompletionFlags.AcceptOnTab;
    }

    /// <summary>
    /// Set by ProcessKeyPreview for an unmodified Space and cleared on every key-down, so it
    /// reflects only the latest key.
    /// </summary>
    private bool commitOnSpace;
    private bool memberNotFound;
    /// <summary>
    /// Set by DoHide and cleared by DoShow; while set, FindMember returns false.
    /// </summary>
    private bool mustClose;
    /// <summary>
    /// Guards Close against re-entry while base.Close runs.
    /// </summary>
    private bool suspend = false;
    /// <summary>
    /// Index selected at an accepted close, or -1; ProcessCommitKey reads it after the base handles
    /// Return.
    /// </summary>
    private int committedItem = -1;

    public override Control PrevFocused
    {
        get
        {
            return base.PrevFocused;
        }
        // When a hint becomes the previous focus, the current location is passed through
        // EnsureVisible again, so the list can move clear of the hint.
        set
        {
            base.PrevFocused = value;
            if (value is ICodeCompletionHint)
            {
                var p = Location;
                EnsureVisible(ref p);
                Location = p;
            }
        }
    }

    protected override CreateParams CreateParams
    {
        get
        {
            var p = base.CreateParams;
            p.Style |= WS_THICKFRAME;
            return p;
        }
    }

    /// <summary>
    /// Does nothing when hidden or already closing. If Space led here, the caller's accept flag is
    /// replaced by the CommittedBySpace option. base.Close always receives setFocus true, and the
    /// selection is reset to the first item afterwards.
    /// </summary>
    public override void Close(bool accept, bool setFocus)
    {
        if (!Visible || suspend)
            return;
        suspend = true;
        CompletionHookManager.Unregister(this);
        if (commitOnSpace)
        {
            accept = (bool)ServiceManager.Options.GetValue("CommittedBySpace");
            commitOnSpace = false;
        }
        if (accept)
        {
            committedItem = Visible && Provider is ICodeCompletionList ? GetSelectedIndex() : -1;
        }
        base.Close(accept, true);
        ListBox.SelectedIndex = 0;
        suspend = false;
    }

    /// <summary>
    /// Accepts and closes only when FindMember ran (returned true) and the provider reported
    /// memberNotFound.
    /// </summary>
    public void CloseOnMatch()
    {
        if (FindMember() && memberNotFound)
        {
            Close(true, true);
        }
    }

    protected override void DoHide()
    {
        base.DoHide();
        mustClose = true;
    }

    protected override bool ProcessKeyPreview(ref Message m)
    {
        if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
        {
            commitOnSpace = false;
            // The key code is the low 16 bits of WParam.
            var key = (Keys)((Int32)m.WParam & 0xFFFF);
            if (key == Keys.Return)
                return ProcessCommitKey(ref m);
            if (Keys.None == ModifierKeys && key == Keys.Space)
                commitOnSpace = true;
        }
        var result = base.ProcessKeyPreview(ref m);
        return result;
    }

    protected override void DoShow(Point position)
    {
        CompletionHookManager.Register(this);
        mustClose = false;
        base.DoShow(position);
        // Without MaxMatch, a list provider starts with no selection.
        if (Provider is ICodeCompletionList)
            ListBox.SelectedIndex = (Provider as ICodeCompletionList).MaxMatch ? ListBox.SelectedIndex : -1;
    }

    /// <summary>
    /// For list providers it asks the provider for a match index for the typed text. A negative
    /// index, or a provider without MaxMatch, leaves nothing selected. It returns true whether or
    /// not a match was found.
    /// </summary>
    protected override bool FindMember()
    {
        if (mustClose)
            return false;
        memberNotFound = false;
        if (!(Provider is ICodeCompletionList))
        {
            return base.FindMember();
        }
        var list = Provider as ICodeCompletionList;
        var editText = GetEditText();
        var matchPos = list.FindMember(editText, out memberNotFound);
        ListBox.SelectedIndex = matchPos < 0 ? -1 : matchPos;
        if (!list.MaxMatch)
            ListBox.SelectedIndex = -1;
        return true;
    }

    protected internal override CodeCompletionEdit CreateCompletionEdit()
    {
        return new CompletionEditor(GetSyntaxEdit(), this);
    }

    protected internal override void EnsureVisible(ref Point position)
    {
        // If a visible parameter-info hint overlaps the proposed rectangle, the list is first
        // tried above the text at StartPos. If that would go above the top of the screen, it is
        // placed just below the hint instead. For example, with the screen top at 0 and a computed
        // Y of -50, Y becomes the hint's bottom plus 1.
        var sEdit = OwnerControl as SyntaxEdit;
        var compRect = new Rectangle(position, Bounds.Size);
        var workingArea = Screen.GetBounds(position);
        var refHint = sEdit.CodeCompletionHint.Visible && sEdit.CodeCompletionHint.Provider is IParameterInfo && compRect.IntersectsWith(sEdit.CodeCompletionHint.Bounds);
        if (refHint)
        {
            position = sEdit.PointToScreen(sEdit.TextToScreen(StartPos));
            position.Y -= compRect.Height;
            refHint = workingArea.Top > position.Y;
        }
        if (refHint)
        {
            position.Y = sEdit.CodeCompletionHint.Bounds.Bottom + 1;
        }
        base.EnsureVisible(ref position);
    }

    protected override void SetProvider(ICodeCompletionProvider provider)
    {
        base.SetProvider(provider);
        // Shows at most 10 rows: 25 items give 10, 3 items give 3.
        if (provider != null)
            DropDownCount = Math.Min(10, provider.Count);
    }

    /// <summary>
    /// Lets the base handle Return, which may close the list and set committedItem. For list
    /// providers, Return is then resent to the editor window when nothing was committed, or when
    /// the committed item is a full match and BreakAfterCommit is on.
    /// </summary>
    private bool ProcessCommitKey(ref Message m)
    {
        committedItem = -1;
        var result = base.ProcessKeyPreview(ref m);
        if (Provider is ICodeCompletionList)
        {
            if (committedItem < 0 || (Provider as ICodeCompletionList).GetFullMatch(committedItem) && (bool)ServiceManager.Options.GetValue("BreakAfterCommit"))
            {
                JallaRel.Common.UnsafeNativeMethods.SendMessage(OwnerControl.Handle, m.Msg, (uint)(int)m.WParam, (uint)(int)m.LParam);
            }
        }
        return result;
    }

    #region IBarObject interface implementation
    /// <summary>
    /// Acting as a bar object, the list never asks bar menus to close on focus loss, outer clicks
    /// or menu clicks.
    /// </summary>
    public bool IsBarObject { get { return true; } }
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
        // Null when the stored global is not a BarManager.
        get { return ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.BarManager] as DevExpress.XtraBars.BarManager; }
    }
    public DevExpress.XtraBars.Controls.BarMenuCloseType ShouldCloseMenuOnClick(DevExpress.XtraBars.Controls.MouseInfoArgs e)
    {
        return DevExpress.XtraBars.Controls.BarMenuCloseType.None;
    }
    #endregion
}
