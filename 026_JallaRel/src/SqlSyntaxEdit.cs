/*
 * Extends the editor base with SQL-specific behaviour: hover hints and dynamic-help underlines,
 * keyword-shortcut snippet expansion, select-contour outlines, wave-line markers and gutter-click
 * breakpoints. Each mouse move records the token under the pointer and restarts a half-second
 * timer that carries that token. When the timer fires, ShowHint chooses help topics, a completion
 * description, a marker tooltip or the parser's tip text, and shows it in the completion hint
 * window. The fields hintStart and hintEnd hold the text range of that hint, and hintEnd equal to
 * Point.Empty means no hover hint is active; this is what allows the timer to restart. A nested
 * notifier on the text source moves or closes completion windows as text shifts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

using VelneNo.Common;
using VelneNo.Editor;
using VelneNo.Syntax;

/// <summary>
/// Needs a non-null owner control. CreateSyntaxEdit builds further instances with the same owner
/// and inplace flag.
/// </summary>
internal class SqlSyntaxEdit : EditorBase {
  #region Instance variables
  
  /// <summary>
  /// Token under the mouse. OnMouseMove searches for it again only once the pointer leaves its
  /// columns, and it is null while the pointer is not over text. OnPaint underlines it when dynamic
  /// help is on.
  /// </summary>
  private LexSpan hoveredSpan;
  /// <summary>
  /// One-shot hover timer. Its Payload carries the hovered span, or null when dynamic help is off,
  /// to ShowHint.
  /// </summary>
  private PayloadTimer hintTimer;
  
  /// <summary>
  /// Clone of the owner's parser, created on first use in ProcessSnippetCode and then reused.
  /// Snippet reparsing therefore runs on a separate instance from ownerControl.Parser.
  /// </summary>
  private JallaRel.DbTools.ICodeSyntaxParser m_codeParser;
  
  /// <summary>
  /// Client coordinates of the mouse move that last started the timer. A later move to the same
  /// coordinates does not restart a running timer.
  /// </summary>
  private Point lastMousePos = Point.Empty;
  /// <summary>
  /// Start and end of the text range the current hint covers. OnMouseMove closes mouse hints once
  /// the pointer leaves this range, and the scroll handler repositions the hint from it.
  /// </summary>
  private Point hintStart = Point.Empty;
  private Point hintEnd = Point.Empty;
  /// <summary>
  /// Screen position at which a hint was last shown or closed. The timer path shows nothing while
  /// the mouse is still there, so a closed hint is not reopened in place. The value (-1, -1) after
  /// the mouse leaves matches no real position.
  /// </summary>
  private Point lastHintMousePos = new Point(-1, -1);

  /// <summary>
  /// Cached by ApplyOptions and read by OnCustomDraw to decide whether parser contours are
  /// outlined, and in which color.
  /// </summary>
  private bool highlightSelects = true;
  private Color selectMarkerColor = Color.Blue;
  #endregion Instance variables

  #region Constructors and Destructors
  
  public SqlSyntaxEdit(TextEditorControl editor, bool inplace): base(editor, inplace) {
    if (editor == null) {
      throw new InvalidOperationException("Cannot create SqlSyntaxEdit without SqlEditor");
    }
    // Replaces the base arguments with the custom type, because SelectSnippet casts to it to pass
    // a template list.
    codeCompletionArgs = new CustomCompletionArgs();
    
    this.InitOutlining();
    this.SetHelpKeyword(CommonHelpKeywords.SqlEditor);
    
    // Only an edit created while the owner has no active edit registers a notifier. The notifier
    // always acts on source.ActiveEdit, so later edits on the same source are still served by it.
    if (editor.GetActiveEdit() == null) {
      Source.AddNotifier(new SourceNotifier(this));
    }
    hintTimer = new PayloadTimer();
    // Hover delay in milliseconds before Tick tries to show a hint.
    hintTimer.Interval = 500;
    hintTimer.Tick += new System.EventHandler(Tick);

    CustomDraw += new VelneNo.Editor.CustomDrawEvent(this.OnCustomDraw);

    Scrolling.VerticalScroll += new System.EventHandler(OnScrollChange);
    Scrolling.HorizontalScroll += new System.EventHandler(OnHScrollChange);
  }

  #endregion Constructors and Destructors
  
  #region Public methods
  /// <summary>
  /// The timer is stopped and unhooked before disposal so that no pending Tick reaches ShowHint
  /// afterwards. Tick also checks IsDisposed.
  /// </summary>
  protected override void Dispose(bool disposing) {
    if (disposing) {
      hintTimer.Stop();
      hintTimer.Tick -= new System.EventHandler(Tick);
      hintTimer.Dispose();            
    }
    base.Dispose(disposing);
  }
  #endregion Public methods

  #region Text
  /// <summary>
  /// Routes the replacement of startPos..endPos through the base insertion path instead of
  /// assigning text directly.
  /// </summary>
  public override void ReplaceText(Point startPos, Point endPos, string text) {
    this.InsertTextFromProvider(null, text, startPos, endPos, true);
  }

  public override string Text {
    get { return base.Text; }
    set { base.Text = value; }
  }
  #endregion

  #region Overrided methods
  /// <summary>
  /// Clearing hintEnd lets OnMouseMove start the timer again. Recording the mouse position keeps
  /// the timer path from reopening the hint until the mouse moves.
  /// </summary>
  protected override void CloseCodeCompletionHint(object sender, ClosingEventArgs e) {
    base.CloseCodeCompletionHint(sender, e);
    
    this.hintEnd = Point.Empty;
    lastHintMousePos = Control.MousePosition;
  }
  
  protected override ICodeCompletionBox CreateCodeCompletionBox() {
    return new CompletionListBox(this);
  }
  protected override ICodeCompletionHint CreateCodeCompletionHint() {
    return new CompletionHintWindow(this);
  }
  
  /// <summary>
  /// Every edit the base creates is this SQL-aware type, sharing the owner and inplace setting.
  /// </summary>
  protected override SyntaxEdit CreateSyntaxEdit() {
    return new SqlSyntaxEdit(ownerControl, isInplace);
  }
  /// <summary>
  /// Slot 0 of the trigger characters is cleared because InternalProcessKey fills it for each key
  /// and it must not carry over. A ')' does nothing unless a hint is already open. Before
  /// completion runs, any pending formatting is flushed under the wait indicator (when EndFmtTimer
  /// returns true) so that the parser sees current text.
  /// </summary>
  protected override void DoCodeCompletion(ISyntaxParser parser, string text, Point position, CodeCompletionArgs e) {
    parser.CodeCompletionChars[0] = '\0';

    if (ReadOnly || e.KeyChar == ')' && !CodeCompletionHint.Visible) {
      return;
    }

    VelneNo.Editor.TextSource textSource = Source as VelneNo.Editor.TextSource;
    if (textSource != null && textSource.EndFmtTimer()) {
      ServiceManager.Wait.Start();
      try {
        textSource.DoFormatText();        
      } finally {
        ServiceManager.Wait.Stop();
      }
    }

    base.DoCodeCompletion(parser, text, position, e);
  }
  /// <summary>
  /// Partial parsing is switched off so that the bulk replace and the following FormatText work on
  /// the whole tree. The finally block turns it back on even if the replace throws.
  /// </summary>
  protected override bool DoReplaceAll(string str, string replaceWith, SearchOptions options, Regex expr, out int count) {
    SqlSyntaxTree tree = (Lexer as SyntaxParser).SyntaxTree as SqlSyntaxTree;
    tree.PartialParsing = false;
    try {
      bool result = base.DoReplaceAll(str, replaceWith, options, expr, out count);
      Source.FormatText();      
      return result;
    } finally {
      tree.PartialParsing = true;      
    }
  }
  /// <summary>
  /// Before the base handles the key, slot 0 of the trigger characters gets the parser's trigger
  /// for the caret's line and column. This happens only when listing after the first typed
  /// character is enabled and no list is open; otherwise the slot gets '\0'.
  /// </summary>
  protected override void InternalProcessKey(char ch) {
    if (!ReadOnly) {
      (Lexer as ISyntaxParser).CodeCompletionChars[0] = ShouldListMembersOnChar() ? (Lexer as ICodeSyntaxParser).GetCompletionTrigger(Lines[Position.Y], Position.X) : '\0';
    }
    base.InternalProcessKey(ch);
  }

  /// <summary>
  /// When the base rejects the position, lexer data decides instead. At column 0 the previous
  /// line's end state must be 0. At end of line this line's end state must be 0. Elsewhere the
  /// style of the character before the caret must not be a plain-text style (color bytes are stored
  /// one above the style index). An empty line the base accepts is still rejected when its lexer
  /// state is nonzero.
  /// </summary>
  public override bool IsValidText(Point position) {
    bool result = base.IsValidText(position);
    IStrItem strItem = Lines.GetItem(position.Y);
    if (!result) {
      int index = position.X;
      if (index == 0) {
        result = strItem.PrevLexState == 0;
      } else {
        if (index == strItem.String.Length) {
          result = strItem.LexState == 0;
        } else {
          --index;
          result = !Lexer.Scheme.IsPlainText((byte)strItem.ColorData[index] - 1);
        }
      }
    } else {
      if (strItem.String == string.Empty) {
        result = strItem.LexState == 0;
      }      
    }
    return result;
  }

  /// <summary>
  /// With the list already open, CompleteWord asks the list to close on an exact match, and
  /// ListMembers or SpecialListMembers leave the open list untouched; neither case calls the base.
  /// Any other type, or a closed list, goes to the base.
  /// </summary>
  protected override void ListMembers(CodeCompletionArgs e, CodeCompletionType completionType) {
    bool needOpen = CodeCompletionBox.Visible;
    if (needOpen) {
      if (completionType == CodeCompletionType.CompleteWord) {
        (this.CodeCompletionBox as CompletionListBox).CloseOnMatch();
      } else {
        needOpen = completionType == CodeCompletionType.ListMembers ||
                   completionType == CodeCompletionType.SpecialListMembers;
      }
    }

    if (!needOpen) {
      base.ListMembers(e, completionType);
    }
  }
  
  /// <summary>
  /// A syntax change may mean a new parser, so word delimiters are rebuilt from its identifier
  /// rules before the base sees the notification.
  /// </summary>
  protected override void OnSourceStateChanged(VelneNo.Editor.NotifyState state, int first, int last) {
    if ((Lexer != null) && ((state & VelneNo.Editor.NotifyState.SyntaxChanged) == VelneNo.Editor.NotifyState.SyntaxChanged)) {
      UpdateDelimiters();
    }
    base.OnSourceStateChanged(state, first, last);
  }
  
  /// <summary>
  /// Reparses the template with the cloned parser and passes it the selected text when there is
  /// any. The selection is selText, or else the slice of startPos's line between the two columns.
  /// For example, startPos (4,2) and endPos (10,2) on line "select abcdefgh" give "ct abc". Without
  /// an owner parser the code is returned unchanged.
  /// </summary>
  protected override string ProcessSnippetCode(string code, System.Drawing.Point startPos, System.Drawing.Point endPos, string selText) {
    string fragment;
    string selectedText = null;
    StringReader selectedReader = null;
    StringReader snippetReader = null;
    
    if (m_codeParser == null && ownerControl.Parser != null) {
      m_codeParser = (ownerControl.Parser as ICloneable).Clone() as ICodeSyntaxParser;
    }
    if (m_codeParser == null) {
      return code;
    }

    if (selText != null && selText != string.Empty) {
      selectedText = selText;
    } else {
      // The fallback slice is taken only from a single line and only when the end column lies
      // right of the start and within that line.
      if (((endPos.X > startPos.X) && (ownerControl.GetActiveEdit().Strings.Length - 1 >= startPos.Y))) {
        string line = ownerControl.GetActiveEdit().Strings[startPos.Y];
        if (line.Length >= endPos.X)
          selectedText = line.Substring(startPos.X, endPos.X - startPos.X);
      }
    }

    try {
      if (selectedText != null && selectedText != string.Empty)
        selectedReader = new StringReader(selectedText);

      using (snippetReader = new StringReader(code)) {
        fragment = m_codeParser.ReparseSnippet(snippetReader, selectedReader);
      }
    } finally {
      if (selectedReader != null)
        selectedReader.Close();
    }
    // The result ends with a line break whenever the template did.
    if (code.EndsWith(Environment.NewLine)) {
      fragment += Environment.NewLine;
    }

    return fragment;
  }

  /// <summary>
  /// Inside an existing snippet field, the IsFirstSnippet branch moves to and selects the next or
  /// previous field. Otherwise selectNext removes snippet highlighting and returns false, and
  /// !selectNext returns true. Outside a field, insertNew tries to expand a keyword shortcut ending
  /// at the caret, and otherwise the base handles the call.
  /// </summary>
  protected override bool SelectSnippet(Point position, bool selectNext, bool insertNew) {
    int index;
    VelneNo.Editor.TextSource source = (VelneNo.Editor.TextSource)this.Source;
    if (source.CodeSnippets.FindSnippet(position, false, out index)) {
      if (!source.CodeSnippets.IsFirstSnippet(index)) {
        if (selectNext) {
          source.UnhighlightCodeSnippets();
        } else {
          return true;
        }
      } else {
        int snippetDelta = selectNext ? source.CodeSnippets.GetNextSnippet(index) : source.CodeSnippets.GetPrevSnippet(index);
        if (snippetDelta != index) {
          IRange range = (IRange)source.CodeSnippets[snippetDelta];
          MoveTo(range.StartPoint);
          Selection.SetSelection(SelectionType.Stream, range.StartPoint, range.EndPoint);
        }
        return true;
      }
    } else {
      if (insertNew) {
        // Expansion needs an editable line that is not blank, a caret within the line, a
        // non-delimiter before the caret, and either end of line or a delimiter at the caret. That
        // is, the caret must sit right after a word.
        if (Lexer is ICodeSyntaxParser && !Readonly) {
          if (!Source.IsLineReadonly(Position.Y)) {
            string line = Lines[Position.Y];
            if ((line.Trim() != string.Empty) &&
              ((VelneNo.Editor.TextSource)Source).NeedCodeCompletion()) {
              Point ptPosition = Position;
              if (ptPosition.X <= line.Length) {
                if (!((IWordBreak)Lines).IsDelimiter(line, Math.Max(Position.X - 1, 0))) {
                  Point pos = Position;
                  if (pos.X == line.Length ||
                      ((IWordBreak)Lines).IsDelimiter(Position.Y, Math.Max(Position.X, 0))) {
                    ISyntaxParser parser = Lexer as ISyntaxParser;

                    ICodeTemplateManager manager =
                      (ICodeTemplateManager)
                      ServiceManager.GetService(typeof(ICodeTemplateManager));
                    Guid providerId = ((ICodeSyntaxParser)parser).CompletionRepository.ProviderId;
                    IHierarchy hierarchy = manager[providerId];
                    // Without any templates registered for the parser's provider there is nothing
                    // to expand.
                    if ((hierarchy == null) || (hierarchy.GetChildCount(null) == 0)) {
                      return false;
                    }

                    if (source != null && source.EndFmtTimer()) {
                      ServiceManager.Wait.Start();
                      try {
                        source.DoFormatText();
                      } finally {
                        ServiceManager.Wait.Stop();
                      }
                    }

                    // Climbs out of nodes of type 8, then gives up inside nodes of type 6 or 7.
                    ISyntaxNode node = (((ICodeSyntaxParser)parser).FindNode(position, false)) as ISyntaxNode;
                    while (node != null && SqlNodeType.Equals(node.NodeType, new int[] { 8 })) {
                      node = node.Parent;
                    }

                    if (
                      node != null && 
                      !SqlNodeType.Equals(node.NodeType, new int[] { 6, 7 }))
                    {
                      Point nodeStartPos = node.Range.StartPoint;
                      ((IParser)parser).Reset(nodeStartPos.Y, nodeStartPos.X, 0);

                      List<Point> ps = new List<Point>();

                      List<string> ks = new List<string>();

                      int i;
                      while (true) {
                        if (parser.CurrentPosition.Y > position.Y ||
                            (parser.CurrentPosition.Y == position.Y &&
                             parser.CurrentPosition.X >= position.X)) {
                          break;
                        }
                        i = ((IParser)parser).NextToken();
                        if (i == 1 ||
                            ((ICodeSyntaxParser)parser).IsKeyword(i)) {
                          ps.Add(parser.TokenPosition);
                          ks.Add(parser.TokenString);
                        } else {
                          ps.Clear();
                          ks.Clear();
                        }
                      }

                      // Only the last five words are offered to the shortcut lookup.
                      if (ks.Count > 5) {
                        ks.RemoveRange(0, ks.Count - 5);
                        ps.RemoveRange(0, ks.Count - 5);
                      }

                      int n = 0;
                      // n is how many trailing words the template's shortcut matched. A null
                      // template or n of 0 means no expansion.
                      var tpl = manager.FindTemplateByShortcut(providerId, ks, out n);
                      var sn = tpl as ICodeSnippet;
                      if (tpl != null && n > 0) {
                        // Start of the n-th token from the end. With words "create", "table" and n
                        // = 2 it is the position of "create", so the replaced range runs from
                        // there to the caret.
                        ptPosition = ps[ps.Count - n];
                        if (sn != null) {
                          ICodeSnippetsProvider provider = parser.CodeSnippets;
                          InsertCodeSnippet(sn, ptPosition, position, provider.UseIndent);
                          return true;
                        }
                        // A list result means several templates fit. They are shown in a
                        // completion list instead of being inserted directly.
                        IList codes = tpl as IList;
                        if (codes != null) {
                          codeCompletionArgs.Init(CodeCompletionType.CodeSnippets, ptPosition);
                          codeCompletionArgs.StartPosition = ptPosition;
                          codeCompletionArgs.EndPosition = position;
                          codeCompletionArgs.DisplayPosition = position;
                          codeCompletionArgs.NeedShow = true;
                          (codeCompletionArgs as CustomCompletionArgs).Templates = codes;
                          try {
                            if (((VelneNo.Editor.TextSource)Source).NeedCodeCompletion()) {
                              DoCodeCompletion(Lexer as ISyntaxParser, RemovePlainText(position.Y), position, codeCompletionArgs);
                            }
                            // Raised whether or not NeedCodeCompletion allowed the completion call
                            // just before it.
                            OnNeedCompletion(codeCompletionArgs);
                          } finally {
                            (codeCompletionArgs as CustomCompletionArgs).Templates = null;
                          }
                          return true;
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      } else {
        return base.SelectSnippet(position, selectNext, insertNew);
      }
    }
    return false;
  }

  /// <summary>
  /// Template-backed snippets are loaded and validated first. An invalid one throws with its title
  /// before any text changes.
  /// </summary>
  public override void InsertCodeSnippet(VelneNo.Syntax.ICodeSnippet snippet, Point startPos, Point endPos, bool useIndent)
  {
    if (snippet as ICodeTemplate != null)
    {
      ICodeTemplate template = (ICodeTemplate) snippet;
      template.Load(false);
      if (!template.IsValid)
      {
        throw new DbToolsException(string.Format(ErrorsRes.InvalidTemplate, template.Title));
      }
    }
    base.InsertCodeSnippet(snippet, startPos, endPos, useIndent);
  }

  #endregion Overrided methods

  #region Overrided methods for options service support

  /// <summary>
  /// Returns right after the base when the lexer is not an ISyntaxParser, skipping colors, triggers
  /// and refresh.
  /// </summary>
  public override void ApplyOptions() {
    base.ApplyOptions();

    var edit = Lexer as ISyntaxParser;
    if (edit == null) {
      return;
    }

    #region Fonts tab

    SortedList fontColors = (SortedList)ServiceManager.Options.GetValue("FontColorsOptions");
    for (int i = 0; i < LinesStyles.Count; i++) {
      // Line styles pick up colors from the font options by matching name. A bordered element also
      // sets the border pen to its foreground color.
      if (fontColors[LinesStyles[i].Name] != null) {
        TextElement element = (TextElement)fontColors[LinesStyles[i].Name];
        LinesStyles[i].ForeColor = element.ForeColor;
        LinesStyles[i].BackColor = element.BackColor;
        if (element.Bordered) {
          LinesStyles[i].PenColor = element.ForeColor;
        }
      }
    }

    #endregion Fonts tab
    
    IOptionService service = ServiceManager.Options;
    bool listMembers = (bool)service.GetValue("AutoListMembers");
    bool parameterInfo = (bool)service.GetValue("ShowParameterInfo");
    // Slot 0 is reserved for InternalProcessKey, and ')' and ',' always trigger. With both options
    // on, the list is "\0),.(".
    string charList = "\0),";
    if (listMembers) {
      charList = charList + ".";
    }
    if (parameterInfo) {
      charList = charList + "(";
    }
    edit.CodeCompletionChars = charList.ToCharArray();

    // Cached for OnCustomDraw. The following Refresh repaints with the new marker settings.
    bool v = (bool) service.GetValue("HighlightSelects");
    Color c = ((TextElement) fontColors["Select Marker"]).ForeColor;
    if (v != highlightSelects || c != selectMarkerColor) {
      highlightSelects = v;
      selectMarkerColor = c;
    }
    
    this.Refresh();
  }
  
  #endregion Overrided methods for options service support
  
  #region Invokable methods
  
  /// <summary>
  /// The out parameters of GetTipText overwrite the range even when no text comes back. The result
  /// is true only for non-empty text.
  /// </summary>
  protected bool TryGetTipText(Point position, ref Point rangeStart, ref Point rangeEnd, ref string text) {
    if ((ownerControl == null) || (ownerControl.Parser == null)) {
      return false;
    }
      
    text = ownerControl.Parser.GetTipText(position, out rangeStart, out rangeEnd);
    return ((text != null) && (text != string.Empty));
  }
  
  /// <summary>
  /// Styles are named after TextMarkerType values because OnLineMarkerClick finds them again by
  /// name. The gutter click handler is attached here.
  /// </summary>
  protected override void InitLineStyles() {
    base.InitLineStyles();

    LinesStyles.AddLineStyle(TextMarkerType.Breakpoint.ToString(), Color.White, Color.DarkRed, Color.Empty, ServiceManager.ImageRepository.GetImageIndex(1511), LineStyleOptions.None);
    LinesStyles.AddLineStyle(TextMarkerType.LongBreakpoint.ToString(), Color.White, Color.DarkRed, Color.Empty, ServiceManager.ImageRepository.GetImageIndex(1513), LineStyleOptions.None);
    LinesStyles.AddLineStyle(TextMarkerType.LongBookmark.ToString(), Color.Empty, Color.Empty, Color.Empty, ServiceManager.ImageRepository.GetImageIndex(1514), LineStyleOptions.None);
    LinesStyles.AddLineStyle(TextMarkerType.Bookmark.ToString(), Color.Empty, Color.Empty, Color.Empty, ServiceManager.ImageRepository.GetImageIndex(1512), LineStyleOptions.None);
    LinesStyles.AddLineStyle(TextMarkerType.IPC.ToString(), Color.Black, Color.Yellow, Color.Empty, ServiceManager.ImageRepository.GetImageIndex(1509), LineStyleOptions.None);
    LinesStyles.AddLineStyle(TextMarkerType.ActiveLine.ToString(), Color.Black, Color.LightGreen, Color.Empty, ServiceManager.ImageRepository.GetImageIndex(1510), LineStyleOptions.None);
    this.GutterClick += new System.EventHandler(OnLineMarkerClick);
  }
  
  /// <summary>
  /// Marker spans are rectangles whose X is a column and whose Y is a line. The first marker that
  /// contains the position and has a non-empty tooltip wins.
  /// </summary>
  protected virtual bool FindMarkerWithInfoTip(Point posInText, ref Point rangeStart, ref Point rangeEnd, ref string text) {    
    if (ownerControl == null) {
      return false;
    }

    foreach (TextMarker marker in (IEnumerable)ownerControl.TextMarkers) {
      Rectangle rect = marker.TextSpan;
      Point range1 = new Point(rect.Left, marker.TextSpan.Top);
      rect = marker.TextSpan;
      Point range2 = new Point(rect.Right, marker.TextSpan.Bottom);
      if (base.IsInRange(posInText, range1, range2) && 
          marker.ToolTip != null && 
          marker.ToolTip != string.Empty) {
        text = marker.ToolTip;
        rangeStart = range1;
        rangeEnd = range2;
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// The timer path takes the text position under the mouse. The direct path uses the caret and
  /// needs focus.
  /// </summary>
  public void ShowHint(bool byTimer, LexSpan span) {
    Point ptPos = Point.Empty;
    if (byTimer) {
      // Nothing is shown while the mouse is still where a hint was last shown or closed, or when
      // it is not over text.
      if (lastHintMousePos == Control.MousePosition || !TryGetMouseTextPosition(out ptPos)) {
        return;
      }
    }
    if (!byTimer) {
      if (!this.ContainsFocus) {
        return;
      }
      ptPos = Position;
    }

    string nodeName = string.Empty;
    ISyntaxNode node;
    if (ownerControl != null && (span != null)) {
      node = ownerControl.Parser.FindNode(ptPos, false) as ISyntaxNode;
      if (node != null) {
        nodeName = node.Name;
      }
    }
    // Topics are looked up only for a span, using its text and the name of the syntax node at the
    // position.
    IList list = span != null ? this.GetHelpTopics(span.Text, nodeName) : null;
    bool hasTopics = span != null && list.Count > 0;
    string helpText = string.Empty;

    if (span != null)
    {
      // The position must be on the span's line. For a block-style span without topics it may fall
      // anywhere up to its length; otherwise only the first two columns count. For example, span
      // (10,3) of length 6 with topics accepts X 10 to 12 only.
      if ((ptPos.Y != span.StartPosition.Y) ||
          (ptPos.X < span.StartPosition.X) ||
          (ptPos.X > (span.IsBlockStyle() && !hasTopics ? span.StartPosition.X + span.Length : span.StartPosition.X + 2)))
      {
        return;
      }
      hintStart = span.StartPosition;
      // hintEnd is the span's last character, so IsInRange covers the whole token.
      hintEnd = new Point(span.StartPosition.X + span.Length - 1, span.StartPosition.Y);
    }
    else if (!byTimer || !this.FindMarkerWithInfoTip(ptPos, ref hintStart, ref hintEnd, ref helpText))
    {
      if (!TryGetTipText(ptPos, ref hintStart, ref hintEnd, ref helpText))
      {
        hintEnd = Point.Empty;
        return;
      }
    }

    Point screenPos;
    this.GetHintScreenLocation(hintStart, hintEnd, true, out screenPos);
    // The hint is placed one line below the range. A timer hint is dropped when the mouse is
    // already at or below that line.
    if (byTimer && Control.MousePosition.Y >= screenPos.Y) {
      hintEnd = Point.Empty;
      return;
    }

    lastHintMousePos = Control.MousePosition;
    QuickInfo info = null;

    // Without a span, the tip text is shown with bold tags stripped.
    if (span == null) {
      info = new EmptyQuickInfo();
      info.Text = helpText.Replace("<b>", "").Replace("</b>", "");
    } else if (!hasTopics && span.IsBlockStyle()) {
      JallaRel.DbTools.IDbCompletionProvider provider = ownerControl.Parser.CompletionRepository.CodeCompletionProvider;
      JallaRel.DbTools.ICodeCompletion completion = null;
      if (provider != null)
        completion = provider.SearchCompletion(span.Text, 1024L);
      if (completion != null) {
        span = null;
        info = new EmptyQuickInfo();
        info.Text = (completion as VelneNo.Syntax.IListMember).Description.Replace("<b>", "").Replace("</b>", "");
      }
    } else {
      info = new ListQuickInfo(list);
      Invalidate();
    }
    
    // Caret-opened hints stay open when the mouse leaves; CloseMouseHint leaves them alone.
    if (!byTimer) {
      CodeCompletionHint.CompletionFlags &= ~CodeCompletionFlags.CloseOnMouseLeave;
    }
    if (info is ListQuickInfo) {
      // An empty topic list shows nothing and clears hintEnd so hovering can start again.
      if ((info as ListQuickInfo).GetItems().Count > 0) {
        Focus();
        ShowCodeCompletionHint(info, screenPos, hintStart, hintEnd, hintStart, false, true, null);
      } else {
        hintEnd = Point.Empty;
      }
    } else if (info != null) {
      ShowCodeCompletionHint(info, screenPos, hintStart, hintEnd, hintStart, false, true, null);
    } else {
      hintStart = Point.Empty;
      hintEnd = Point.Empty;
      screenPos = Point.Empty;
      lastMousePos = Point.Empty;
    }    
  }

  /// <summary>
  /// Null when there is no owner or no document.
  /// </summary>
  private IDataConnectionSupport GetConnectionSupport() {
    IDataConnectionSupport result = null;
    if (ownerControl != null) {
      IDocument document = ((ITextEditor)ownerControl).Document;
      if (document != null) {
        result = (document as IConnectable).ConnectionSupport;
      }
    }
    return result;
  }
  /// <summary>
  /// A help service is created from the connection's provider factory on each call. It is null when
  /// there is no connection.
  /// </summary>
  private IDatabaseHelpService GetHelpService() {
    IDatabaseHelpService result = null;
    IDataConnectionSupport support = GetConnectionSupport();
    if (support != null) {
      IDatabaseProviderObjectFactory factory = support.Factory;
      result = (IDatabaseHelpService)factory.CreateObject("DynamicHelpService");
    }
    return result;
  }
  /// <summary>
  /// Help is updated for the current connection before topics are queried. Without a service an
  /// empty list comes back, so callers can test Count.
  /// </summary>
  private IList GetHelpTopics(string text, string nodeName) {
    IDatabaseHelpService service = GetHelpService();
    if (service != null) {
      service.UpdateHelp(GetConnectionSupport());
      return service.GetHelpTopics(text, nodeName);
    }
    return new ArrayList();
  }

  /// <summary>
  /// Only hints flagged to close on mouse leave are closed here.
  /// </summary>
  private void CloseMouseHint() {
    if (CodeCompletionHint.Visible && (CodeCompletionHint.CompletionFlags & CodeCompletionFlags.CloseOnMouseLeave) != 0) {
      CodeCompletionHint.Close(false);
      hintEnd = Point.Empty;
    }
  }

  internal bool GetHintScreenLocation(Point start, Point end, bool fitToClient, out Point screenPos) {
    screenPos = Point.Empty;
    Point topPos = TextToScreen(Math.Min(start.X, end.X), start.Y);
    Point pos = TextToScreen(Math.Min(start.X, end.X), end.Y);
    pos.X = topPos.X;
    pos.Y += FontHeight;
    Rectangle clientRect = ClientRectangle;
    if (!clientRect.Contains(pos)) {
      if (!fitToClient) {
        return false;
      }
      pos = base.ClampToBounds(pos, clientRect);
    }
    screenPos = PointToScreen(pos);
    return true;
  }
  
  /// <summary>
  /// The timer is stopped first, so each hover fires at most once. No hint is shown over one that
  /// is already visible.
  /// </summary>
  private void Tick(object sender, System.EventArgs e) {
    if (!this.IsDisposed) {
      hintTimer.Stop();
      if (!CodeCompletionHint.Visible) {
        this.ShowHint(true, hintTimer.Payload as LexSpan);
      }
    }
  }
  /// <summary>
  /// Horizontal scrolling also repaints, then runs the same hint handling as vertical scrolling.
  /// </summary>
  private void OnHScrollChange(object sender, System.EventArgs e) {
    Invalidate();
    OnScrollChange(sender, e);
  }
  /// <summary>
  /// For a mouse-leave hint, a synthetic mouse move lets OnMouseMove decide whether the pointer is
  /// still over the hinted range. Other hints are moved to follow their text.
  /// </summary>
  private void OnScrollChange(object sender, System.EventArgs e) {
    if (CodeCompletionHint.Visible) {
      if ((CodeCompletionHint.CompletionFlags & CodeCompletionFlags.CloseOnMouseLeave) != 0) {
        OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, Control.MousePosition.X, Control.MousePosition.Y, 0));
        return;
      }
      Point screenPos;
      this.GetHintScreenLocation(hintStart, hintEnd, true, out screenPos);
      CodeCompletionHint.Location = screenPos;
    }
  }
  /// <summary>
  /// Both ends are kept right of the gutter. An end column of int.MaxValue stretches to the right
  /// client edge. Each segment is excluded from the clip after drawing, so later painting on this
  /// painter does not cover it.
  /// </summary>
  private void DrawContour(IPainter painter, IRange range, Color color) {
    painter.ForeColor = color;

    Point pt1 = TextToScreen(range.StartPoint.X, range.StartPoint.Y);
    Point pt2 = TextToScreen(range.EndPoint.X, range.EndPoint.Y);
    pt1.X = Math.Max(pt1.X, Gutter.Rect.Width);
    pt2.X = Math.Max(pt2.X, Gutter.Rect.Width);
    
    if (range.EndPoint.X == int.MaxValue) {
      pt2.X = ClientRect.Right - 1;
    }
    Point[] pts = this.GetContourPoints(pt1, pt2, painter.FontHeight);
    if (pts == null) {
      return;
    }
    // True only when the range ends on the next line at a column left of where it starts. If that
    // end column is also not right of the scroll origin, segments 3 to 6 are skipped, and segments
    // 2 and 6 are trimmed to the end points.
    bool multiline = range.EndPoint.Y - range.StartPoint.Y == 1 && (range.EndPoint.X < range.StartPoint.X);
    bool skipTextArea = multiline && !(range.EndPoint.X > Scroll.WindowOriginX); 
    for (int i = 0; i < pts.Length; i++) {
      if (skipTextArea && (i > 2 && i < 7)) {
        continue;
      }
      // Segment i joins point i to i+1, and the last one joins point 7 back to point 0. Swapping
      // keeps start at the top-left so the clip rectangle has a positive size.
      Point start = pts[(i < pts.Length - 1) ? i : 0];
      Point end = pts[(i < pts.Length - 1) ? i + 1 : i];
      if (start.X > end.X || start.Y > end.Y) {
        end = pts[(i < pts.Length - 1) ? i : 0];
        start = pts[(i < pts.Length - 1) ? i + 1 : i];
      }
      if (multiline && i == 2) {
        start.X = pt1.X;
      } else if (multiline && i == 6) {
        end.X = pt2.X;
      }
      Rectangle clipRect = new Rectangle(start.X, start.Y, Math.Max(1, end.X - start.X + 1), Math.Max(1, end.Y - start.Y + 1));
      painter.DrawLine(start.X, start.Y, end.X, end.Y);
      painter.ExcludeClipRect(clipRect);
    }
  }
  /// <summary>
  /// Returns eight outline corners, or null for an empty range. A single line gives a box one
  /// lineHeight tall. For example, start (40,20), end (100,20) and height 16 give (40,20),
  /// (100,20), (100,20), (100,20), (100,36), (40,36), (40,36), (40,36). Multi-line ranges run to
  /// the right edge and back to the gutter edge. An end at the gutter edge keeps points 4 and 5 on
  /// the end line.
  /// </summary>
  private Point[] GetContourPoints(Point startPt, Point endPt, int lineHeight) {
    if (startPt == endPt) {
      return null;
    }

    System.Drawing.Rectangle gutter = Gutter.Rect;
    
    int left = gutter.Width;
    int right = ClientRect.Right - 1;
    bool notMultiline = startPt.Y == endPt.Y;
    bool mslActive = endPt.X == left;
    Point[] points = new Point[8];
    for (int i = 0; i < points.Length; i++) {
      switch (i) {
        case 0:
          points[i] = startPt;
          continue;
        case 1:
          points[i] = new Point(notMultiline ? endPt.X : right, startPt.Y);
          continue;
        case 2:
          points[i] = new Point(notMultiline ? endPt.X : right, endPt.Y);
          continue;
        case 3:
          points[i] = endPt;
          continue;
        case 4:
          points[i] = new Point(endPt.X, mslActive ? endPt.Y : endPt.Y + lineHeight);
          continue;
        case 5:
          points[i] = new Point(notMultiline ? startPt.X : left, mslActive ? endPt.Y : endPt.Y + lineHeight);
          continue;
        case 6:
          points[i] = new Point(notMultiline ? startPt.X : left, startPt.Y + lineHeight);
          continue;
        case 7:
          points[i] = new Point(startPt.X, startPt.Y + lineHeight);
          break;
      }
    }
    return points;
  }

  /// <summary>
  /// Before the control is drawn, and if enabled, the parser's contours are outlined. After each
  /// text chunk is drawn, WaveLine markers on the chunk's line are underlined: red for errors, navy
  /// otherwise.
  /// </summary>
  private void OnCustomDraw(object sender, CustomDrawEventArgs e) {
    if ((e.DrawStage != DrawStage.After) || 
      ((e.DrawState & DrawState.Text) == 0)) {
      if (highlightSelects && (e.DrawStage == DrawStage.Before &&
        e.DrawState == DrawState.Control)) {
        ICodeSyntaxParser csParser = Lexer as ICodeSyntaxParser;
        if (csParser == null || csParser.Contours == null) {
          return;
        }
        foreach (ISyntaxNode contour in csParser.Contours) {
          this.DrawContour(e.Painter, contour.Range, selectMarkerColor);
        }
      }
      return;
    }
    Rectangle range;
    DrawInfo info = e.DrawInfo;
    // The text line and column where this drawn chunk starts.
    Point dpt = DisplayLines.DisplayPointToPoint(e.DrawInfo.Char, e.DrawInfo.Line);
    for (int i = 0; i < ((ICollection)ownerControl.TextMarkers).Count; i++) {
      TextMarker marker = (TextMarker)ownerControl.TextMarkers[i];
      range = marker.TextSpan;
      if ((marker.VelneNoMarkerType == VelneNoMarkerType.WaveLine && range.Y == dpt.Y) && range.Right >= dpt.X) {
        if ( (range.X <= dpt.X) || (range.X < dpt.X + info.Text.Length)) {
          Rectangle waveRect = e.Rect;
          // Clips the marker span to the chunk's columns. For example, chunk "select" at column 10
          // and a marker at columns 12 to 14 give an offset of the width of "se" and a wave as
          // wide as "lec".
          range.Intersect( new Rectangle(dpt.X, dpt.Y, info.Text.Length, 0));
          int charCount;
          if (range.X > dpt.X) {
            waveRect.X += e.Painter.StringWidth(info.Text, 0, range.X - dpt.X, e.Rect.Width, out charCount);
          }
          waveRect.Width = e.Painter.StringWidth(info.Text, range.X - dpt.X, range.Width, e.Rect.Width, out charCount);
          e.Painter.DrawWave(waveRect, marker.MarkerType == JallaRel.DbTools.TextMarkerType.Error ? Color.Red : Color.Navy);
        }
      }
    }
  }
  protected override void OnMouseLeave(System.EventArgs e) {
    base.OnMouseLeave(e);
    hintTimer.Stop();
    this.CloseMouseHint();

    // Resetting this allows the next hover to show a hint anywhere.
    lastHintMousePos = new Point(-1, -1);
  }
  /// <summary>
  /// Closes a mouse-leave hint once the pointer leaves its range. Next it updates the hovered
  /// token, then restarts the hover timer if no hint is pending.
  /// </summary>
  protected override void OnMouseMove(MouseEventArgs e) {
    base.OnMouseMove(e);
    
    Point point = Point.Empty;
    // screenPos tells whether the mouse maps to a text position.
    bool screenPos = this.TryGetMouseTextPosition(out point);
    if (CodeCompletionHint.Visible) {
      if (hintEnd != Point.Empty && 
        (CodeCompletionHint.CompletionFlags & CodeCompletionFlags.CloseOnMouseLeave) != 0) {
        if (!screenPos || !this.IsInRange(point, hintStart, hintEnd)) {
          this.CloseMouseHint();
        }
      } else if (CodeCompletionHint.Provider is ListQuickInfo) {
        CompletionHintWindow hint = CodeCompletionHint as CompletionHintWindow;
        if (hint != null) {
          Control control = hint;
          if (!this.IsInRange(point, hintStart, hintEnd)) {
            Rectangle bounds = control.Bounds;
            Point point1 = control.PointToScreen(bounds.Location);
            Point point2 = control.PointToScreen(new Point(bounds.Right, bounds.Bottom));
            Rectangle rect = new Rectangle(point1.X, point1.Y, point2.X - point1.X, point2.Y - point1.Y);
            if (!rect.Contains(Control.MousePosition)) {
              hint.CompletionFlags |= CodeCompletionFlags.CloseOnMouseLeave;
              this.CloseMouseHint();
            }
          }
        }
      }
    }

    bool sameSpan;
    if (screenPos) {
      sameSpan = false;
      if (hoveredSpan != null) {
        // Inclusive of the column just past the token, so moving within it does not search again.
        sameSpan = point.Y == hoveredSpan.StartPosition.Y && (point.X >= hoveredSpan.StartPosition.X && point.X <= hoveredSpan.StartPosition.X + hoveredSpan.Length);
      }
      if (!sameSpan) {
        LexSpan span = LexSpan.FindTokenAt(this, point);
        // Repaints when the underline may appear or disappear.
        if (span != null || hoveredSpan != null) {
          Invalidate();
        }
        hoveredSpan = span;
      }
    } else if (hoveredSpan != null) {
      hoveredSpan = null;
      Invalidate();
    }
    bool showQuickInfo = (bool) ServiceManager.Options.GetValue("ShowQuickInfo");
    bool dynHelp = (bool) ServiceManager.Options.GetValue("DynamicHelpEnabled");
    if (showQuickInfo || (dynHelp && hoveredSpan != null)) {
      if (hintEnd == Point.Empty) {
        // Moves to unchanged coordinates do not restart a running timer.
        if (!hintTimer.Enabled || e.X != lastMousePos.X || e.Y != lastMousePos.Y) {
          hintTimer.Stop();
          lastMousePos = new Point(e.X, e.Y);
          if (dynHelp) {
            hintTimer.Payload = hoveredSpan;
          } else {
            hintTimer.Payload = null;
          }
          hintTimer.Start();
        }
      }
    }
  }

  /// <summary>
  /// With dynamic help available, draws a small bar under the hovered token's start, half as wide
  /// as its first two columns. It sits three pixels above the bottom of a line height measured from
  /// "DECLARE" in the editor font.
  /// </summary>
  protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
    base.OnPaint(e);
    bool dynamicHelpEnabled = (bool) ServiceManager.Options.GetValue("DynamicHelpEnabled");
    if (dynamicHelpEnabled && (hoveredSpan != null) && !CodeCompletionHint.Visible && (this.GetHelpService() != null)) {
      Point endPos = new Point(hoveredSpan.StartPosition.X, hoveredSpan.StartPosition.Y);
      endPos.X += 2;
      Point pt1 = TextToScreen(endPos);
      Point pt2 = TextToScreen(hoveredSpan.StartPosition);      
      SizeF textSize = e.Graphics.MeasureString("DECLARE", Font);
      int delta = (int)textSize.Height - 3;
      e.Graphics.FillRectangle(Brushes.LightBlue, pt2.X, pt2.Y + delta, (pt1.X - pt2.X) / 2, 2);
      e.Graphics.DrawRectangle(Pens.Blue, pt2.X, pt2.Y + delta, (pt1.X - pt2.X) / 2, 2);
    }
  }

  #region Open code completion support
  /// <summary>
  /// Lists members on typed characters only when no list is open and both options are on.
  /// </summary>
  private bool ShouldListMembersOnChar() {
    IOptionService options = ServiceManager.Options;
    return !CodeCompletionBox.Visible && 
      (bool) options.GetValue("AutoListMembers") && 
      (bool) options.GetValue("ShowAfterFirstCharTyped");
  }
  
  #endregion Open code completion support
  
  #endregion Invokable methods

  #region Drag'n'drop support
  /// <summary>
  /// Returns an empty string when the data holds no table. Otherwise it returns the table's full
  /// name, wrapped in the select-all format when the editor is empty or selectAll is set.
  /// </summary>
  private string GetDropText(IDataObject data, bool selectAll) {
    string result = null;
    IDbTable table = data.GetData(ConfigRes.MetaDataTableFormat) as IDbTable;
    if (table == null) return String.Empty;
    result = ((IDbObject)table).FullName;
    if (base.Text == string.Empty || selectAll) {
      result = string.Format(ConfigRes.SelectAllFrom, result);
    }
    return result;
  }
  #endregion Drag'n'drop support

  #region Word breaking support

  /// <summary>
  /// Space and tab, plus the default delimiters except the parser's identifier quote and any
  /// character identifiers allow. Those excluded characters therefore stay inside words for word
  /// breaking.
  /// </summary>
  private void UpdateDelimiters() {
    JallaRel.DbTools.ICodeSyntaxParser parser =
      Lexer as JallaRel.DbTools.ICodeSyntaxParser;
    ArrayList arrayList = new ArrayList(VelneNo.Editor.EditConsts.DefaultDelimiters.Length + 1);
    arrayList.Add(' ');
    arrayList.Add('\t');
    foreach (char ch in VelneNo.Editor.EditConsts.DefaultDelimiters)
    {
      if (ch != parser.IdentifierQuote && parser.IdentifierAllows.IndexOf(ch) < 0)
        arrayList.Add(ch);
    }
    char[] delimiters = new char[arrayList.Count];
    arrayList.CopyTo(delimiters);
    Lines.Delimiters = delimiters;
  }
  #endregion Word breaking support
  
  #region Outlining support
  
  private void InitOutlining() {
    Braces.BracesOptions = VelneNo.Editor.BracesOptions.HighlightBounds;
    Outlining.AllowOutlining = true;
    Outlining.OutlineOptions = VelneNo.Editor.OutlineOptions.DrawLines | VelneNo.Editor.OutlineOptions.DrawButtons | VelneNo.Editor.OutlineOptions.ShowHints;

    Outlining.OutlineColor = SystemColors.ControlDark;
  }
  #endregion Outlining support

  #region Bookmark and breakpoint support
  
  /// <summary>
  /// Clicks below the last line are ignored. The first breakpoint or bookmark style on the clicked
  /// line is removed inside an update block, and the method returns, so a click toggles it off.
  /// Otherwise a non-empty line gets a breakpoint marker spanning its full length; an empty line
  /// gets none.
  /// </summary>
  private void OnLineMarkerClick(object sender, System.EventArgs e) {
    Point textPos = this.ScreenToText(this.PointToClient(Control.MousePosition));

    if ((textPos.Y < 0) || (textPos.Y >= Lines.Count)) {
      return;
    }

    int bkIndex = LinesStyles.IndexOfName(TextMarkerType.Breakpoint.ToString());
    int ltIndex = LinesStyles.IndexOfName(TextMarkerType.LongBreakpoint.ToString());
    int lbIndex = LinesStyles.IndexOfName(TextMarkerType.LongBookmark.ToString());
    int mkIndex = LinesStyles.IndexOfName(TextMarkerType.Bookmark.ToString());
    
    ArrayList list = new ArrayList();
    Source.LineStyles.GetLineStyles(textPos.Y, list);
    for (int i = 0; i < list.Count; i++) {
      BookMark bookMark = (BookMark) list[i];
      if (bookMark.Index == bkIndex || bookMark.Index == ltIndex || bookMark.Index == lbIndex || bookMark.Index == mkIndex) {
        ((ISourceNotify)Source).BeginUpdate(UpdateReason.Other);
        try {
          Source.LineStyles.Remove(bookMark);
          Source.State |= NotifyState.BookMarkChanged;
          ((ISourceNotify)Source).LinesChanged(textPos.Y, textPos.Y);
        } finally {
          Source.EndUpdate();
        }
        return;
      }
    }
    if (Lines[textPos.Y] != string.Empty) {

      Rectangle rangeForType = new Rectangle(0, textPos.Y, Lines[textPos.Y].Length, 1);
      ownerControl.CreateTextMarker(JallaRel.DbTools.TextMarkerType.Breakpoint, rangeForType);
    }
  }
  
  #endregion Bookmark and breakpoint support

  #region Drag'n'drop support

  /// <summary>
  /// Handles only drops the base accepted that carry a table. KeyState bit 8, set while Ctrl is
  /// held in WinForms, forces the select-all form. Setting Effect to None afterwards reports no
  /// copy or move back to the drag source.
  /// </summary>
  protected override void DoEditorDragDrop(DragEventArgs e) {
    base.DoEditorDragDrop(e);
    if (e.Effect == DragDropEffects.None || !e.Data.GetDataPresent(ConfigRes.MetaDataTableFormat)) {
      return;
    }

    string text = GetDropText(e.Data, (e.KeyState & 8) == 8);
    Selection.Clear();
    Selection.SelectedText = text;
    e.Effect = DragDropEffects.None;    
  }

  #endregion

  #region Notify support

  /// <summary>
  /// Acts on the source's active edit, not on the edit that registered it.
  /// </summary>
  private class SourceNotifier : VelneNo.Syntax.INotifier
  {
    private SqlSyntaxEdit owner;
      
    public SourceNotifier(SqlSyntaxEdit owner) {
      this.owner = owner;
    }
    /// <summary>
    /// Position changes move or close completion windows. Any other notification closes mouse hints
    /// when the source state includes PositionChanged.
    /// </summary>
    public void Notification(object sender, System.EventArgs e) {
      VelneNo.Editor.TextSource source = sender as VelneNo.Editor.TextSource;
      if (e is VelneNo.Editor.PositionChangedEventArgs) {
        this.OnPositionChanged(source, e as VelneNo.Editor.PositionChangedEventArgs);
      } else {
        if ((source.State & VelneNo.Editor.NotifyState.PositionChanged) != 0) {
          this.CloseMouseHint(source);
        }
      }
    }

    private void CloseMouseHint(VelneNo.Editor.TextSource source) {
      VelneNo.Editor.ISyntaxEdit edit = source.ActiveEdit;
      if (edit.CodeCompletionHint.Visible && (edit.CodeCompletionHint.CompletionFlags & VelneNo.Editor.CodeCompletionFlags.CloseOnMouseLeave) != 0) {
        edit.CodeCompletionHint.Close(false);
      }
    }
    /// <summary>
    /// Inserting a block closes the member list; other changes shift it. Parameter-info hints are
    /// shifted as well.
    /// </summary>
    private void OnPositionChanged(VelneNo.Editor.TextSource source, VelneNo.Editor.PositionChangedEventArgs args) {
      VelneNo.Editor.ISyntaxEdit edit = source.ActiveEdit;
      if (edit.CodeCompletionBox.Visible) {
        if (args.Reason == VelneNo.Syntax.UpdateReason.InsertBlock) {
          edit.CodeCompletionBox.Close(false);
        } else {
          this.ShiftWindow((VelneNo.Editor.ICodeCompletionWindow)edit.CodeCompletionBox, args);
        }
      }
      if (edit.CodeCompletionHint.Visible && edit.CodeCompletionHint.Provider is VelneNo.Syntax.ParameterInfo) {
        this.ShiftWindow((VelneNo.Editor.ICodeCompletionWindow)edit.CodeCompletionHint, args);
      }
    }
    /// <summary>
    /// Reason 0 and Other are ignored, and Break or UnBreak are ignored except for hint windows.
    /// Otherwise EndPos moves by the deltas; for example, (12,4) with DeltaX 3 and DeltaY 0 becomes
    /// (15,4). The owner's hint is then updated.
    /// </summary>
    private void ShiftWindow(VelneNo.Editor.ICodeCompletionWindow window, VelneNo.Editor.PositionChangedEventArgs args) {
      if ((int)args.Reason == 0 ||
          (args.Reason == VelneNo.Syntax.UpdateReason.Other) ||
          (args.Reason == VelneNo.Syntax.UpdateReason.Break
          || args.Reason == VelneNo.Syntax.UpdateReason.UnBreak) && !(window is VelneNo.Editor.ICodeCompletionHint)) {
        return;
      }
      Point pt = window.EndPos;
      if (pt.Y == window.EndPos.Y)
        pt.X += args.DeltaX;
      pt.Y += args.DeltaY;
      window.EndPos = pt;
      ((window.OwnerControl as VelneNo.Editor.ISyntaxEdit)).CodeCompletionHint.Update();      
    }
  }
  
  #endregion Notify support
}
