/*
 * Extends VsTextEditor with access to its highlight state, its selection position, a line list and
 * a save of the document text to a file. LineList reads the line count and the lines back from the
 * editor.
 */
using System.Drawing;

using VelneNo.Common;

internal sealed class TextBufferEditor : VsTextEditor {
  private BorderLayout borderLayout;
  private EditBorderStyle borderStyle;
  private LineList lines;

  public TextBufferEditor() : base(true, VsTextEditor.IEditorContext.Normal) {
    borderLayout = new BorderLayout();
    borderStyle = EditBorderStyle.System;
    lines = new LineList(this);
  }

  public BorderLayout Layout {
    get { return borderLayout; }
  }

  public bool ClearHighlights() {
    return base.GetHighlightState();
  }

  public void SetHighlighting(bool value) {
    base.SetHighlightState(value);
  }

  /// <summary>
  /// Returns the top-left corner of the current selection bounds.
  /// </summary>
  public System.Drawing.Point HighlightContours() {
    Rectangle selection = base.GetSelectionBounds();
    return new Point(selection.X, base.GetSelectionBounds().Y);
  }

  /// <summary>
  /// Sets a zero-size selection at the given point.
  /// </summary>
  public void AnchorPoint(System.Drawing.Point value) {
    this.SetSelectionBounds(new Rectangle(value, System.Drawing.Size.Empty));
  }

  public Rectangle GetCellBounds(int cx, int cy) {
    return Rectangle.Empty;
  }

  /// <summary>
  /// Only IOException is turned into false; any other exception from the write or the replace
  /// reaches the caller.
  /// </summary>
  public bool SaveToFile(string fileName) {
    // The text is first written to a randomly named file beside the target. That file then
    // replaces the target, or is moved into place when no target exists, so the target is swapped
    // in one step rather than rewritten while writing. No backup is kept because the backup name
    // is null.
    try {
      string tempName = fileName + "." + System.IO.Path.GetRandomFileName();
      System.IO.StreamWriter writer = new System.IO.StreamWriter(tempName);
      writer.Write(base.ReadDocumentText());
      writer.Close();
      if (System.IO.File.Exists(fileName))
        System.IO.File.Replace(tempName, fileName, null);
      else
        System.IO.File.Move(tempName, fileName);
    }
    catch (System.IO.IOException){
      return false;
    }
    return true;
  }

  internal sealed class LineList {
    private TextBufferEditor editor;

    public LineList(TextBufferEditor editor) {
      this.editor = editor;
    }

    public int Count {
      get { return editor.GetLineCount2(); }
    }

    public string this[int i] {
      get { return editor.GetLine(i); }
    }
  }

  internal sealed class BorderLayout {
    private Rectangle bounds;

    public void Reset() {
    }

    public void Apply() {
    }

    public void Refresh() {
    }

    public void Validate() {
    }

    public BorderLayout() {
      bounds = Rectangle.Empty;
    }
  }
}
