/*
 * Wraps a VsTextEditor as a text view with a modified flag, a location, line access by index and
 * saving to disk. LineCollection stores only its owning view and reads the count and each line
 * from it on every access. SaveToFile writes the editor's whole text to a temporary file in the
 * target's folder, then moves or swaps that file into place.
 */
using System.Drawing;

using VelneNo.Editor;

internal sealed class TextBufferView
    : VsTextEditor
{
    internal sealed class LineCollection
    {
        private TextBufferView textView;

        public LineCollection (TextBufferView view)
        {
            textView = view;
        }
        public int Count
        {
            get
            {
                return textView.i();
            }
        }
        public string this[int index]
        {
            get
            {
                // The index goes to GetLine unchanged, with no range check here.
                return textView.GetLine(index);
            }
        }
    }
    internal sealed class DefaultListener
    {
        public void OnShow ()
        {
        }
        public void OnHide ()
        {
        }
        public void OnResize ()
        {
        }
        public void OnLoad ()
        {
        }
        public DefaultListener ()
        {
            emptyBounds = Rectangle.Empty;
        }
        Rectangle emptyBounds;
    }

    private DefaultListener sink;
    private VelneNo.Common.EditBorderStyle borderStyle;
    private LineCollection lines;

    public TextBufferView ()
        : base(true, VsTextEditor.EditorMode.a)
    {
        sink = new DefaultListener();
        borderStyle = (VelneNo.Common.EditBorderStyle)3;
        lines = new LineCollection(this);
    }
    public bool IsModified
    {
        get
        {
            return base.ac();
        }
        set
        {
            base.d(value);
        }
    }
    public Point Location
    {
        get
        {
            Rectangle val = z();
            return new Point(val.X, z().Y);
        }
        set
        {
            // The new point is passed with a zero size, so setting Location does not keep any
            // earlier size.
            base.a(new Rectangle(value, Size.Empty));
        }
    }
    public Rectangle GetBounds (int x, int y)
    {
        return new Rectangle();
    }
    public bool SaveToFile (string fileName)
    {
        try
        {
            // The text goes to a file beside the target, which then replaces an existing file, so
            // a failed write keeps the old content.
            string tempName = fileName + "." + System.IO.Path.GetRandomFileName();
            // A StreamWriter built from only a path writes UTF-8 and creates tempName or
            // overwrites it.
            System.IO.StreamWriter val = new System.IO.StreamWriter(tempName);
            val.Write(base.GetText());
            val.Close();
            // File.Replace is used only when the target exists, because it throws when the
            // destination is missing. With a null backup name, no backup copy is kept.
            if (System.IO.File.Exists(fileName))
                System.IO.File.Replace(tempName, fileName, null);
            else
                System.IO.File.Move(tempName, fileName);
        }
        catch (System.IO.IOException)
        {
            return false;
        }
        return true;
    }
}
