/*
 * Text-mode editor pane built on VsTextEditor that exposes read-only state, caret position, saving
 * to a file, line access and a view layout object. The caret is read from and written to the
 * origin of the Selection rectangle, and line reads go through LineAccessor to the base editor.
 */
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Vs;
using VelneNo.Common;
using VsCoreEditorPane = VsTextEditor;

internal sealed class TextEditorPane : VsCoreEditorPane
{
	public bool isDirty;

	public bool isBusy;

	public TextEditorPane.LineAccessor Lines;

	private TextEditorPane.ViewLayout m_layout = new TextEditorPane.ViewLayout();

	public EditBorderStyle BorderStyle = (EditBorderStyle)3;

	public TextEditorPane()
		: base(true, VsCoreEditorPane.EditorType.Text)
	{
		Lines = new TextEditorPane.LineAccessor(this);
	}

	/// <summary>
	/// Returns the same ViewLayout instance on every call, so changes to its fields persist.
	/// </summary>
	public TextEditorPane.ViewLayout GetOptions()
	{
		return this.m_layout;
	}

	public bool IsReadOnly()
	{
		// Goes through the ITextEditor implementation of ReadOnly.
		return ((JallaRel.DbTools.ITextEditor)this).ReadOnly;
	}

	public void SetReadOnly(bool value)
	{
		((JallaRel.DbTools.ITextEditor)this).ReadOnly = value;
	}

	public Point GetCaretPosition()
	{
		Rectangle rect = Selection;
		return new Point(rect.X, Selection.Y);
	}

	public void SetCaretPosition(Point position)
	{
		// A selection of empty size at the point places the caret without selecting any text.
		Selection = new Rectangle(position, Size.Empty);
	}

	public Rectangle GetRectangle(int line, int column)
	{
		return new Rectangle();
	}

	public bool SaveToFile(string filePath)
	{
		try
		{
			// The text is written with StreamWriter's default UTF-8 encoding to a file beside the
			// target, which then replaces an existing file, so a failed write keeps the old content.
			string tempPath = filePath + "." + Path.GetRandomFileName();
			StreamWriter writer = new StreamWriter(tempPath);
			writer.Write(Text);
			writer.Close();
			// File.Replace with no backup path keeps no copy of the old file. Only IOException
			// turns into false; other exceptions reach the caller.
			if (File.Exists(filePath))
				File.Replace(tempPath, filePath, null);
			else
				File.Move(tempPath, filePath);
		}
		catch (IOException)
		{
			return false;
		}

		return true;
	}

	[DefaultMember("Item")]
	internal sealed class LineAccessor
	{
		private TextEditorPane m_coreEditor;

		public LineAccessor(TextEditorPane editor)
		{
			m_coreEditor = editor;
		}

		public int GetLineCount()
		{
			// The count comes from the base editor's GetLineCount2.
			return this.m_coreEditor.GetLineCount2();
		}

		public string GetLine(int index)
		{
			return this.m_coreEditor.GetLine(index);
		}
	}

	internal sealed class ViewLayout
	{
		public int ScrollX;

		public int ScrollY;

		public void Reset()
		{
		}

		public void Refresh()
		{
		}

		public void Apply()
		{
		}

		public void Update()
		{
		}

		public Rectangle Bounds = Rectangle.Empty;
	}
}
