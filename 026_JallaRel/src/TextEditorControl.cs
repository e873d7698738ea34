using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using VelneNo.Common;
using VelneNo.Editor;
using VelneNo.Syntax;

internal class TextEditorControl : ToolWindowControl, ITextEditor, IStatusBarUser, ITextSearchProvider {
  private IDocument document;
  protected EditorBase syntaxEdit;
  protected IContainer components;

  /// <summary>
  /// Runs once per type, before any editor is created, so every instance shares these symbols.
  /// </summary>
  static TextEditorControl(){
    EditConsts.EofSymbol = '▫';
    EditConsts.EolSymbol = '\0';
  }
  public TextEditorControl() : this(false){}
  public TextEditorControl(bool inplace) {
    // Markers must exist before the editor is built, because later steps may reach them.
    this.markers = new TextMarkerCollection();
    this.subscribeHorz = this.subscribeVert = true; 

    InitializeComponent();
    
    this.CreateSyntaxEdit(inplace);
    this.HelpKeyword = CommonHelpKeywords.TextEditor;
    // Only a full, non-inplace editor reports to the status bar and subscribes split panes.
    if ( !inplace ) {
      this.useStatusBar = true;
      this.syntaxEdit.SplitHorz+=new EventHandler(this.OnSplitHorz);
      this.syntaxEdit.SplitVert+=new EventHandler(this.OnSplitVert);
    }
    this.syntaxEdit.SourceStateChanged += new NotifyEvent(this.EditorSourceStateChanged);
    this.syntaxEdit.TextChanged+=new EventHandler(this.OnSynEditTextChanged);
    this.SubscribeEditor(this.syntaxEdit);

    base.RegisterCommandHandlers(ConfigRes.CmdSelectAll, ConfigRes.GroupStandard, 
      new CommandHandler(DoSelectAll), new CommandHandler(OnStatusSelectAll)); 
  }
  internal TextMarkerCollection markers;
  protected override void Dispose(bool disposing){
    if(disposing){
      if(this.components!=null){
        this.components.Dispose();
        this.components=null;
      }
    }
    base.Dispose(disposing);
  }
  #region syntaxEdit subscribers
  protected virtual void CreateSyntaxEdit(bool inplace) {
    if (this.syntaxEdit == null) {
      this.syntaxEdit = new EditorBase(this, inplace);
    }
    this.SuspendLayout();
    this.syntaxEdit.Dock = System.Windows.Forms.DockStyle.Fill;
    this.syntaxEdit.Name = "mainSyntaxEdit";
    this.syntaxEdit.Size = new System.Drawing.Size(148, 148);
    this.Controls.Add(this.syntaxEdit);
    this.ResumeLayout(false);
  }
  protected virtual void SubscribeEditor(EditorBase editor){
    editor.MouseDown+=new MouseEventHandler(this.OnMouseDown);
    editor.MouseUp+=new MouseEventHandler(this.OnMouseUp);
    editor.DoubleClick+=new EventHandler(this.OnMouseDoubleClick);
    editor.KeyDown +=new KeyEventHandler(this.OnKeyDown);
    editor.KeyUp +=new KeyEventHandler(this.OnKeyUp);
  }
  private void InitializeComponent() { 
    this.components = new System.ComponentModel.Container();
    this.SuspendLayout();
    // 
    // TextEditorControl
    // 
    this.Dock = System.Windows.Forms.DockStyle.Fill;
    this.Location = new System.Drawing.Point(1, 1);
    this.Size = new System.Drawing.Size(148, 148);
    this.Name = "TextEditor";
    this.TabIndex = 0;
    this.ResumeLayout(false);

  }
  #endregion
  #region ISyntaxEdit Doc

  private bool subscribeHorz=true;
  private bool subscribeVert=true;
  /// <summary>
  /// Split panes are subscribed only once per direction, so mouse and key events are not raised
  /// twice when a pane is split again.
  /// </summary>
  private void OnSplitHorz(object sender, EventArgs e) {
    EditorBase edits = this.syntaxEdit.HorzSplitEdit as EditorBase;
    if (edits != null && this.subscribeHorz) {
      this.SubscribeEditor(edits);
    }
    this.subscribeHorz=false;
    // Focus is called only when edits is not null.
    if (edits != null)
      edits.Focus();
  }
  private void OnSplitVert(object sender, EventArgs e) {
    EditorBase edits = this.syntaxEdit.VertSplitEdit as EditorBase;
    if (edits != null && this.subscribeVert) {
      this.SubscribeEditor(edits);
    }
    this.subscribeVert = false;
    if (edits != null)
      edits.Focus();
  }
  protected virtual void EditorSourceStateChanged(object sender, NotifyEventArgs e) {
    // Only caret moves refresh the status bar and raise CaretPosChanged; the event carries the
    // zero-based line.
    if( (e.State & NotifyState.PositionChanged) == NotifyState.PositionChanged) {
      SetInfo();
      this.OnCaretPosChanged(new TextCaretEventArgs(this.syntaxEdit.Position.Y));
    }
  }
  private void OnSynEditTextChanged(object sender, EventArgs e) {
    this.OnTextChanged(e);
  }
  private void OnMouseDoubleClick(object sender, EventArgs e) {
      // A double click has no event coordinates, so the current cursor position in screen
      // coordinates is used instead.
      this.OnMouseAction(new TextMouseEventArgs(MouseButtons.Left, false, true, Control.MousePosition.X, Control.MousePosition.Y));
  }
  private void OnMouseDown(object sender, MouseEventArgs e) {
    // Converts to screen coordinates with this control as the reference, not the pane that raised
    // the event.
    Point p = this.PointToScreen(new Point(e.X, e.Y));
    this.OnMouseAction(new TextMouseEventArgs(e.Button, true, false, p.X, p.Y));
  }
  private void OnMouseUp(object sender, MouseEventArgs e) {
    Point p = this.PointToScreen(new Point(e.X, e.Y));
    this.OnMouseAction(new TextMouseEventArgs(e.Button, false, false, p.X, p.Y));
  }
  private void OnKeyDown(object sender, KeyEventArgs e) {
    this.OnKeyDown(e);
  }
  private void OnKeyUp(object sender, KeyEventArgs e) {
    this.OnKeyUp(e);
  }
  public override string ShortcutContext {
    get {
      return "TextEditor";
    }
  }
  public override bool Focused {
    get { 
      return (this.syntaxEdit!=null) ? this.syntaxEdit.Focused : base.Focused;
    }
  }
  public override Font Font {
    get {
      return (this.syntaxEdit!=null) ? this.syntaxEdit.Font : base.Font;
    }
    set {
      if (this.syntaxEdit != null) {
        // A font change is applied to every split pane that shares the source, so all panes stay
        // alike.
        foreach (Control edit in this.syntaxEdit.Source.Edits) {
          edit.Font = value;
        }
      }else{
        base.Font=value;
      }
    }
  }
  /// <summary>
  /// Returns the text in a stream range whose Left/Top is the start and Right/Bottom the end; for
  /// example, (2,1)-(4,3) gives line 1 from column 2 up to line 3 before column 4.
  /// </summary>
  public string GetText(Rectangle range) {
    string resultSelection = string.Empty;
    Point selStart = new Point(range.Left, range.Top);
    // When Right is not past Left, Left + Width is used as the end column, which allows a negative
    // width.
    Point selEnd = new Point((range.Left < range.Right) ? range.Right : range.Left + range.Width, range.Bottom);
    // Returns null when the start line lies outside the text; the end line and the columns are not
    // checked here.
    if (selStart.Y < 0 || selStart.Y + 1 > this.syntaxEdit.Lines.Count)
      return null;
    if (selStart.Y == selEnd.Y) {
      resultSelection = this.syntaxEdit.Lines[selStart.Y].Substring(selStart.X, selEnd.X - selStart.X);
    }else {
      System.Text.StringBuilder buf = new System.Text.StringBuilder();
      for (int i = selStart.Y; i <= selEnd.Y; i++) {
        if (i == selStart.Y) {
          buf.Append(this.syntaxEdit.Lines[i].Substring(selStart.X));
        } else {
          // Lines are joined with the platform newline, whatever line endings the text had.
          buf.Append(Environment.NewLine);
          if (i == selEnd.Y) {
            buf.Append(this.syntaxEdit.Lines[i].Substring(0, selEnd.X));
          } else {
            buf.Append(this.syntaxEdit.Lines[i]);
          }
        }
      }
      resultSelection = buf.ToString();
    }
    return resultSelection;
  }
  #endregion
  #region ITextEditor Doc
  public override string HelpKeyword {
    set {
      base.HelpKeyword = value;
      this.syntaxEdit.SetHelpKeyword(value);
    }
  }
  protected override void OnGotFocus(EventArgs e) {
    base.OnGotFocus(e);
    // Focus is passed on to the active split pane, not always the main one.
    GetActiveEdit().Focus();
  }
  protected override void Select(bool directed, bool forward) {
    GetActiveEdit().Select();
  }
  #endregion
  #region QwTextEditor Doc

  ///<summary>
  ///Возвращает текущий активный SyntaxEdit.
  ///</summary>
  public EditorBase GetActiveEdit() {
    // Uses the pane that last held focus when the source has one; otherwise uses the main editor.
    return (this.syntaxEdit != null && this.syntaxEdit.Source.ActiveEdit != null) ? this.syntaxEdit.Source.ActiveEdit as EditorBase : this.syntaxEdit;
  }

  //comments
  ///<summary>
  ///Закоментирует выбранный фрагмент текста. Если фраматнт текста не выбран,
  ///комментируется текущая строка
  ///</summary>
  public void CommentSelection() {
    // With no selection, the current line is selected first, so the command comments one whole
    // line.
    if (this.GetActiveEdit().Selection.IsEmpty) {
      this.GetActiveEdit().ExtendToLine();
    }
    this.GetActiveEdit().Selection.CommentSelection();
    this.GetActiveEdit().MakeVisible();
  }
  ///<summary>
  ///Раскоменитрует выбранный фрагмент текста. Если фраматнт текста не выбран,
  ///раскомментируется текущая строка
  ///</summary>
  public void UncommentSelection() {
    if (this.GetActiveEdit().Selection.IsEmpty) {
      this.GetActiveEdit().ExtendToLine();
    } else {
      int startSel, endSel;
      bool bottomLineSelected;
      // Checks whether the line holding the selection's bottom has selected text in display
      // coordinates; if so, the selection is taken to the end of that line before uncommenting.
      bottomLineSelected = this.GetActiveEdit().Selection.GetSelectionForLine(this.GetActiveEdit().DisplayLines.PointToDisplayPoint(0, this.GetActiveEdit().Selection.SelectionRect.Bottom).Y, out startSel, out endSel);
      if (bottomLineSelected) {
        this.GetActiveEdit().Selection.SelectLineEnd();
      }
    }
    this.GetActiveEdit().Selection.UncommentSelection();
    this.GetActiveEdit().MakeVisible();
  }
  public void FormatText() {
    this.syntaxEdit.FormatText();
  }
  //bookmarks
  public void ToggleBookmark() {
    this.syntaxEdit.Source.BookMarks.ToggleBookMark();
  }
  public void GoToPreviousBookmark() {
    this.syntaxEdit.Source.BookMarks.GotoPrevBookMark();   
  }
  public void GoToNextBookmark() {
    this.syntaxEdit.Source.BookMarks.GotoNextBookMark();
  }
  public void ClearBookmarks() {
    this.syntaxEdit.Source.BookMarks.ClearAllBookMarks();
  }
  /// <summary>
  /// The number of lines of the text.
  /// </summary>
  public int LinesCount {
    get { return this.syntaxEdit.Lines.Count; }
  }
  public IList Bookmarks{
    get { 
      return this.syntaxEdit.Source.BookMarks;
    }
  }
  #endregion
  #region ITextEditor Members
  public object Source {
    get { return this.syntaxEdit.Source; }
    set { this.syntaxEdit.Source = (TextSource)value; }
  }
  /// <summary>The editor keeps its own undo, so the document's undo commands call Undo and Redo.</summary>
  public object UndoManager {
    get { return null; }
  }
  /// <summary>
  /// Gets a value indicating whether a command to Redo is available. 
  /// </summary>
  ///<remarks>A value of true indicates there is an action to redo.</remarks>
  public virtual bool CanRedo {
    get { return this.syntaxEdit.Source.CanRedo(); }
  }
  ///<summary>
  ///Gets a value indicating whether a command to Undo is available.
  ///</summary>
  ///<remarks>A value of true indicates there is an action to undo.</remarks>
  public virtual bool CanUndo {
    get { return this.syntaxEdit.Source.CanUndo(); }
  }
  /// <summary>
  /// Gets or sets the position of the caret within the current line.
  /// </summary>
  public Point CaretPosition {
    get {
      return this.GetActiveEdit().Position;
    }
    set {
      // The target is scrolled into view before the caret moves there.
      this.GetActiveEdit().MakeVisible(value, true);
      this.GetActiveEdit().Position=value;
    }
  }
  public virtual IDocument Document {
    get { return this.document; } 
    set {
      this.document=value;
      // Assigning a document resets whether find markers match a document.
      FindReplaceHelper.SetMarkersMatchDocument(this.syntaxEdit, false);
    }
  }
  /// <summary>
  /// A value of true indicates Text is empty. 
  /// </summary>
  ///<remarks>Text consider empty also when there is not charaters, except Eol</remarks>
  public virtual bool IsEmpty { 
    get { 
      ISyntaxStrings strs=this.syntaxEdit.Source.Lines;
      // A single empty line counts as empty, as does no line at all.
      return strs.Count == 0 || (strs.Count == 1 && strs[0].Length == 0);
    }
  }
  /// <summary>
  /// Gets or sets a value indicating whether the content of the text editor has been modified.
  /// </summary>
  public bool Modified { 
    get { return this.syntaxEdit.Modified; } 
    set { this.syntaxEdit.Modified = value; }
  }
  /// <summary>
  /// Gets or sets the parser used with ITextEditor.
  /// </summary>  
  public virtual ICodeSyntaxParser Parser {
    get { return this.syntaxEdit.Lexer as ICodeSyntaxParser; } 
    set {
      // Reassigns only on a real change, since setting the lexer again can cause a reparse; a
      // value that is not an ILexer clears it.
      if(this.syntaxEdit.Lexer != value)
        this.syntaxEdit.Lexer=value as ILexer;
    }
  }
  /// <summary>
  /// Gets or sets the pop-up menu used for the text editor.
  /// </summary>
  public virtual ICommandBar PopupMenu { 
    get { return this.syntaxEdit.GetPopupMenu(); } 
    set { this.syntaxEdit.SetPopupMenu(value); } 
  }
  /// <summary>
  /// Gets or sets if the current document is read-only.
  /// </summary>
  public virtual bool ReadOnly { 
    get { return syntaxEdit.ReadOnly;} 
    set { this.syntaxEdit.ReadOnly = value; }
  }
  /// <summary>
  /// Gets the currently selected text (read only).
  /// </summary>
  public virtual string SelectedText {
    get { 
      return this.GetActiveEdit().Selection.SelectedText; 
    }
  }
  /// <summary>
  /// Gets or sets the current text selection range.
  /// </summary>
  public Rectangle Selection {
    get { 
      return this.GetActiveEdit().Selection.SelectionRect;
    }
    set {
      // An empty rectangle still clears the selection, without scrolling.
      if(value != Rectangle.Empty)
        this.GetActiveEdit().MakeVisible(value.Location, true);
      this.GetActiveEdit().Selection.SetSelection(SelectionType.Stream, value);
    }
  }
  /// <summary>
  /// Indicates if the navigation bar is shown. 
  /// </summary>
  /// <remarks>The navigation bar is only available for program code.</remarks>
  public virtual bool ShowNavigationBar {
    get {
      throw new NotSupportedException();
    }
    set {
      throw new NotSupportedException();
    }
  }
  /// <summary>
  /// Gets or sets the text content of the editor. Setting this value clears undo history.
  /// </summary>
  public override string Text {
    get { return this.syntaxEdit.Text; }
    set {
      // Setting the same text does nothing, so markers and the caret stay as they are.
      if (Text != value) {
        this.syntaxEdit.Text = value;
        // The old caret may lie past the new text, so it is clamped to the last line and its
        // length.
        Point caret = this.CaretPosition;
        if (caret.Y >= this.syntaxEdit.Lines.Count)
          caret.Y = this.syntaxEdit.Lines.Count - 1;
        int length = this.GetLine(caret.Y).Length;
        // A column past the end becomes the line length.
        if (caret.X > length)
          caret.X = length;
        this.CaretPosition = caret;
        // All markers are deleted from the last to the first, inside one update, so removal does
        // not shift the indexes still to be visited.
        int i = this.markers.Count - 1; 
        if (i>=0){
          this.syntaxEdit.Source.BeginUpdate(UpdateReason.Other);
          try{
            while (i>=0)
              this.markers[i--].Delete();
          }finally{
            this.syntaxEdit.Source.EndUpdate();
          }
        }
      }
    }
  }
  /// <summary>
  /// Gets the collection of text markers in this text editor.
  /// </summary>
  public virtual ITextMarkerCollection TextMarkers {
    get {
      return this.markers; 
    }
  }
  /// <summary>
  /// Appends text to the end of the editor.
  /// </summary>
  public virtual void Append(string text) {
    this.syntaxEdit.Append(text);
  }
  /// <summary>
  /// Changes the case of the current selection.
  /// </summary>
  /// <param name="makeUpper">True for upper case, or false for lower case.</param>
  public void ChangeCase(bool makeUpper) {
    if (makeUpper) {
      this.GetActiveEdit().Selection.UpperCase();
      return;
    }
    this.GetActiveEdit().Selection.LowerCase();
  }
  /// <summary>
  /// Creates a new text marker in this text editor.
  /// </summary>
  /// <param name="markerType">The type of text marker.</param>
  /// <param name="textSpan">
  /// The width is ignored for a breakpoint or line marker.
  /// The height is always ignored.
  /// </param>
  /// <returns>Returns a new ITextMarker object.</returns>
  public virtual ITextMarker CreateTextMarker(TextMarkerType markerType, Rectangle textSpan) {
    // The marker is built first, but it is added to the editor only after the checks and the
    // Adding event approve it.
    TextMarker marker = new TextMarker(this.syntaxEdit, markerType, textSpan);

    try{
      // With no debugger, breakpoints are left to default handling and no marker is returned; a
      // DbToolsException from the debugger lookup is shown on the status bar instead.
      if(markerType == TextMarkerType.Breakpoint && ServiceManager.Debugger == null){
        return null;//default breakpoints processing.
      }
    }catch(DbToolsException){
      ServiceManager.StatusBar.SetText(ErrorsRes.InvalidBreakpoint, 
        SystemColors.HighlightText, SystemColors.Highlight);
      return null;
    }

    TextMarkerEventArgs e = new TextMarkerEventArgs(marker);
    // A marker is dropped if the Adding event vetoes it; with no subscribers, breakpoints are
    // always dropped.
    if(!this.OnTextMarkerAdding(e) || e.Cancel)
      return null;
    this.syntaxEdit.InternalCreateMarker(marker);
    return marker;
  }
  /// <summary>
  /// Deletes the currently selected text.
  /// </summary>
  public void Delete() {
    // Deleting goes through the Delete key path, so it behaves like a keypress, including when
    // nothing is selected.
    this.GetActiveEdit().ProcessKey(Keys.Delete);
  }
  /// <summary>
  /// Gets the current word the cursor is in.
  /// </summary>
  /// <returns>The current word.</returns>
  public string GetCurrentWord() {
    return this.GetActiveEdit().GetTextAtCursor();
  }
  /// <summary>
  /// Gets the numbered text from the editor. The first numbered line index.
  /// </summary>
  /// <param name="index">The line number to retrieve.</param>
  /// <returns>The text of the selected line.</returns>
  public virtual string GetLine(int index) {
    // Reads from the shared source, not from the active pane; the index is zero-based.
    return this.syntaxEdit.Source.Lines[index];
  }
  /// <summary>
  /// Gets the value of a property in the text editor.
  /// </summary>
  /// <param name="property">The TextEditorProperty enumeration.</param>
  /// <returns>The value of the given property as an integer.</returns>
  public virtual int GetProperty(TextEditorProperty property) {
    switch (property) {
      case (TextEditorProperty.AllowCollapsing):
        return ((this.syntaxEdit.Outlining.AllowOutlining) ? 1 : 0);
      case (TextEditorProperty.AllowUndo):
        // Returned as 1 or 0, since this interface deals only in integers.
        return ((this.syntaxEdit.Source.UndoOptions&UndoOptions.AllowUndo) ==UndoOptions.AllowUndo) ? 1 : 0;
      case (TextEditorProperty.BorderStyle):
        return (int)this.syntaxEdit.BorderStyle;
      case (TextEditorProperty.ShowLineNumbers):
        return ((this.syntaxEdit.Gutter.Visible) ? 1 : 0);
      case (TextEditorProperty.TotalLines):
        return this.syntaxEdit.Lines.Count;
      case (TextEditorProperty.NavigateOptions):
        return (int)this.syntaxEdit.NavigateOptions;
      case (TextEditorProperty.SelectionOptions):
        return (int)this.syntaxEdit.Selection.Options;
      case (TextEditorProperty.WordWrap):
        return ((this.syntaxEdit.WordWrap) ? 1 : 0);
      case (TextEditorProperty.BackgroundColor):
        // Colors travel as ARGB integers; SetProperty reverses this with Color.FromArgb.
        return this.syntaxEdit.BackColor.ToArgb();
      default: break;
    }
    // Properties that cannot be read, and unknown ones, end here.
    throw new ArgumentException("Try to read unknown TextEditorProperty.");
  }
  /// <summary>
  /// Shows the dialog that moves the caret to a chosen line.
  /// </summary>
  public void GoToLine() {
    this.GetActiveEdit().DisplayGotoLineDialog();
  }
  /// <summary>
  /// Goes to the specified offset. Note this is a compiled, absolute offset from the top of the body of code.
  /// </summary>
  /// <param name="offset">The offset to go to.</param>
  public virtual void GoToOffset(int offset) {
    // Only the line of the offset is used, and the column is not kept.
    this.GetActiveEdit().MoveToLine(this.syntaxEdit.Source.AbsolutePositionToTextPoint(offset).Y);
    // Scrolls to the main editor's position, which may differ from the active pane's.
    this.GetActiveEdit().MakeVisible(this.syntaxEdit.Position, true);
  }
  public void InsertCodeSnippet(object codeSnippet){
    // A null snippet opens the snippet chooser; otherwise the snippet is inserted at the main
    // editor's caret.
    if(codeSnippet==null)
      this.GetActiveEdit().CodeSnippets();
    else
      this.GetActiveEdit().InsertCodeSnippet(codeSnippet as ICodeSnippet, this.syntaxEdit.Position, this.syntaxEdit.Position, false);
  }
  /// <summary>
  /// Prints the editor's content to the printer.
  /// </summary>
  public void Print() {
    try{
      if (this.Document !=null) {
        PageHeader header = new PageHeader();
        // With no document, whatever header was set earlier is left as it was.
        header.CenterText = this.Document.Name;
        this.syntaxEdit.Printing.Header = header;
      }
      if (this.syntaxEdit.Printing.ExecutePrintDialog() == DialogResult.OK) {
        this.syntaxEdit.Printing.Print();
      }
    }catch(InvalidPrinterException ex){
      // Printer errors are wrapped, so callers handle one tool exception type.
      throw new DbToolsException(ex.Message, ex);
    }
  }
  public virtual void QuickInfo() {}
  /// <summary>
  /// Redoes the last undo action.
  /// </summary>
  public virtual void Redo() {
    this.syntaxEdit.Source.Redo();
  }
  public virtual void ReplaceText(Point startPos, Point endPos, string text) {
    this.GetActiveEdit().ReplaceText(startPos, endPos, text);
  }
  /// <summary>
  /// Selects all the text in the editor.
  /// </summary>
  public void SelectAll() { 
    this.GetActiveEdit().DoSelectAll();
  }
  /// <summary>
  /// Sets the value of a property in the text editor.
  /// </summary>
  /// <param name="property">The TextEditorProperty enumeration.</param>
  /// <param name="value">The value to assign to the property.</param>
  public virtual void SetProperty(TextEditorProperty property, int value){
    // Applied to each pane that shares the source; for undo the source itself is changed once per
    // pane, with the same result.
    foreach (EditorBase edit in this.syntaxEdit.Source.Edits) {
      switch (property) {
        case (TextEditorProperty.AllowCollapsing):
          edit.Outlining.AllowOutlining = value != 0;
          break;
        case (TextEditorProperty.AllowUndo):
          if (value != 0) {
            edit.Source.UndoOptions |= UndoOptions.AllowUndo;
          }else {
            edit.Source.UndoOptions &= ~UndoOptions.AllowUndo;
          }
          break;
        case (TextEditorProperty.BackgroundColor):
          edit.BackColor = Color.FromArgb(value);
          break;
        case (TextEditorProperty.BorderStyle):
          edit.BorderStyle = (EditBorderStyle)value;
          break;
        case (TextEditorProperty.ShowLineNumbers):
          edit.ShowGutter(value != 0);
          break;
        case (TextEditorProperty.NavigateOptions):
          edit.NavigateOptions = (NavigateOptions)value;
          break;
        case (TextEditorProperty.SelectionOptions):
          edit.Selection.Options = (SelectionOptions)value;
          break;
        case (TextEditorProperty.WordWrap):
          edit.WordWrap = value != 0;
          break;
      // Unknown properties are ignored here, while GetProperty throws for them.
      default: break;
      }
    }
  }
  ///<summary>
  ///Возвращает точку в разметке привязанную к абсолютным координатам с учетом текущего скрола.
  ///</summary>
  ///<param name="point">Координата.</param>
  ///<returns>Точка.</returns>
  public Point TextToScreen(Point point, bool underLine) {
    Point p = this.GetActiveEdit().PointToScreen(this.GetActiveEdit().TextToScreen(point));
    if(underLine) 
      p.Y+=this.GetActiveEdit().Painter.FontHeight;
    return p; 
  }
  public void ToggleOutlining(bool allExpansions) {
    foreach (ISyntaxEdit edit in this.syntaxEdit.Source.Edits) {
      if (allExpansions) {
        edit.Outlining.ToggleOutlining();
      } else{
        // Toggles only the block at the caret line, in each pane.
        if (edit.Outlining.IsCollapsed(edit.Position.Y)) 
          edit.Outlining.Expand(edit.Position.Y);
        else
          edit.Outlining.Collapse(edit.Position.Y);
      }
    }
  }
  /// <summary>
  /// Undoes the last action.
  /// </summary>
  public virtual void Undo() {
    this.syntaxEdit.Source.Undo();
  }
  #endregion
  #region Events
  private TextCaretEventHandler caretPosChanged;
  private TextMouseEventHandler mouseAction;
  private TextMarkerEventHandler textMarkerAdded;
  private TextMarkerEventHandler textMarkerAdding;
  private TextMarkerEventHandler textMarkerChanged;
  private TextMarkerEventHandler textMarkerDeleted;
  public event TextCaretEventHandler CaretPosChanged {
    add { this.caretPosChanged += value; }
    remove { this.caretPosChanged -= value; }
  }
  public event TextMouseEventHandler MouseAction {
    add { this.mouseAction += value; }
    remove { this.mouseAction -= value; }
  }
  public event TextMarkerEventHandler TextMarkerAdded {
    add { this.textMarkerAdded += value; }
    remove { this.textMarkerAdded -= value; }
  }
  public event TextMarkerEventHandler TextMarkerAdding {
    add { this.textMarkerAdding += value; }
    remove { this.textMarkerAdding -= value; }
  }
  public event TextMarkerEventHandler TextMarkerChanged {
    add { this.textMarkerChanged += value; }
    remove { this.textMarkerChanged -= value; }
  }
  public event TextMarkerEventHandler TextMarkerDeleted {
    add { this.textMarkerDeleted += value; }
    remove { this.textMarkerDeleted -= value; }
  }
  event EventHandler ITextEditor.TextChanged {
    add { this.TextChanged += value; }
    remove { this.TextChanged -= value; }
  }
  event KeyEventHandler ITextEditor.KeyUp {
    add { this.KeyUp += value; }
    remove { this.KeyUp -= value; }
  }
  event KeyEventHandler ITextEditor.KeyDown {
    add { this.KeyDown += value; }
    remove { this.KeyDown -= value; }
  }
  public void OnCaretPosChanged(TextCaretEventArgs e) {
    if(this.caretPosChanged!=null)
      this.caretPosChanged(this, e);
  }
  public bool OnMouseAction(TextMouseEventArgs e) {
    if(this.mouseAction!=null){
      this.mouseAction(this, e);
      // Handlers set Handled to show that they consumed the action.
      return e.Handled;
    }
    return false;
  }
  public void OnTextMarkerAdded(TextMarkerEventArgs e) {
    if(this.textMarkerAdded!=null)
      this.textMarkerAdded(this, e);
  }
  public bool OnTextMarkerAdding(TextMarkerEventArgs e) {
    if(this.textMarkerAdding!=null){
      this.textMarkerAdding(this, e);
      // Any subscriber lets the marker through unless it sets Cancel; the caller checks Cancel
      // too.
      return true;
    }
    // With nobody listening, all markers except breakpoints are allowed.
    return e.TextMarker.MarkerType != TextMarkerType.Breakpoint;
  }
  public void OnTextMarkerChanged(TextMarkerEventArgs e) {
    if(this.textMarkerChanged!=null)
      this.textMarkerChanged(this, e);
  }
  public void OnTextMarkerDeleted(TextMarkerEventArgs e) {
    if(this.textMarkerDeleted!=null)
      this.textMarkerDeleted(this, e);
  }
  #endregion

  #region IStatusBarUser Members
  public bool UseStatusBar {
    get { return this.useStatusBar; }
    set { this.useStatusBar = value; }
  }
  private bool useStatusBar = false;

  public void SetInfo() {
    if (this.UseStatusBar) {
      EditorBase edit=this.GetActiveEdit();
      // Status values are one-based; for example, caret (4,0) shows line 1, tab position 5.
      int line = edit.Position.Y + 1;
      // Converts the tab-expanded caret column to a character index in the line.
      int pos = edit.Lines.TabPosToPos(edit.Lines[edit.Position.Y], edit.Position.X) + 1;
      int tPos = edit.Position.X + 1;
      ServiceManager.StatusBar.SetLineColumnChar(line, pos, tPos);
    }
  }

  #endregion
  #region ITextEditor Members


  public bool CanCopy {
    get {
      return this.GetActiveEdit().Selection.CanCopy();
    }
  }

  public void Copy() {
    // Copying an empty selection is skipped, so the clipboard keeps its contents.
    if (this.GetActiveEdit().Selection.SelectedText != "") {
      this.GetActiveEdit().Selection.Copy();
    }
  }

  public bool CanPaste {
    get {
      // Read-only text cannot be pasted into, whatever the selection reports.
      return !this.ReadOnly && this.GetActiveEdit().Selection.CanPaste();
    }
  }

  public void Paste() {
    this.GetActiveEdit().Selection.Paste();
  }

  public bool CanCut {
    get {
      return this.GetActiveEdit().Selection.CanCut();
    }
  }

  public void Cut() {
    this.GetActiveEdit().Selection.Cut();
  }

  #endregion
  #region ITextSearchProvider Members

  public virtual ITextSearchProvider GetSearchTarget() {
    return GetActiveEdit();
  }

  public ITextSearchProvider GetNextTarget() {
    // Searching covers this editor only; there is no further target.
    return null;
  }

  #endregion
  private void DoSelectAll(ICommand cmd, ref CommandStatus status) {
    SelectAll();
    status = CommandStatus.Handled;
  }

  private void OnStatusSelectAll(ICommand sender, ref CommandStatus status) {
    sender.Visible = true;
    // The command stays visible but is disabled while the text is empty.
    sender.Enabled = !IsEmpty;
    status = CommandStatus.Handled;
  }

}
