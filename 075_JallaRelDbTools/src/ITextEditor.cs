using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A text editor control: text, selection, caret, undo, markers and the editor commands.
	/// Positions are Points of (column, line); spans are Rectangles from start to end point.
	/// </summary>
	public interface ITextEditor : IClipboardUser
	{
		string Text { get; set; }
		string SelectedText { get; }
		Rectangle Selection { get; set; }
		Point CaretPosition { get; set; }
		bool IsEmpty { get; }
		bool Modified { get; set; }
		bool ReadOnly { get; set; }
		bool CanUndo { get; }
		bool CanRedo { get; }
		IDocument Document { get; set; }
		ICodeSyntaxParser Parser { get; set; }
		ICommandBar PopupMenu { get; set; }
		string HelpKeyword { get; set; }
		// The editor's window, which 023's DbToolsService hands the design-time host to embed (every editor is a control).
		IntPtr Handle { get; }
		bool ShowNavigationBar { get; set; }
		IList Bookmarks { get; }
		int LinesCount { get; }
		ITextMarkerCollection TextMarkers { get; }
		/// <summary>The editor's text source (the language source a provider's language service creates).</summary>
		object Source { get; set; }
		/// <summary>The undo manager shared with the document; null when the editor undoes by itself.</summary>
		object UndoManager { get; }

		void Append(string text);
		void ChangeCase(bool makeUpper);
		ITextMarker CreateTextMarker(TextMarkerType markerType, Rectangle textSpan);
		void Delete();
		string GetCurrentWord();
		string GetLine(int index);
		string GetText(Rectangle range);
		int GetProperty(TextEditorProperty property);
		void SetProperty(TextEditorProperty property, int value);
		void GoToLine();
		void GoToOffset(int offset);
		void InsertCodeSnippet(object codeSnippet);
		void Print();
		void QuickInfo();
		void Undo();
		void Redo();
		void ReplaceText(Point startPos, Point endPos, string text);
		void SelectAll();
		Point TextToScreen(Point point, bool underLine);
		void ToggleOutlining(bool allExpansions);

		event TextCaretEventHandler CaretPosChanged;
		event TextMouseEventHandler MouseAction;
		event TextMarkerEventHandler TextMarkerAdding;
		event TextMarkerEventHandler TextMarkerAdded;
		event TextMarkerEventHandler TextMarkerChanged;
		event TextMarkerEventHandler TextMarkerDeleted;
		event EventHandler TextChanged;
		event KeyEventHandler KeyUp;
		event KeyEventHandler KeyDown;
	}

	/// <summary>
	/// A marked span of text (breakpoint, error, current line, search hit).
	/// </summary>
	public interface ITextMarker
	{
		TextMarkerType MarkerType { get; set; }
		Rectangle TextSpan { get; set; }
		string ToolTip { get; set; }
		bool IsValid { get; }

		/// <summary>Removes the marker from its editor.</summary>
		void Delete();
	}

	/// <summary>
	/// The markers of one editor.
	/// </summary>
	public interface ITextMarkerCollection : ICollection
	{
		ITextMarker this[int index] { get; }
	}

	/// <summary>
	/// Creates text editors and tracks the active one.
	/// </summary>
	[System.Runtime.InteropServices.Guid("E4931BC7-4B7E-41B5-9508-0E51CCF4CD78")]
	public interface ITextEditorService : IService
	{
		ITextEditor ActiveEditor { get; set; }

		/// <summary>Creates an editor control of the given type ("SQL", "XML", "Text", "Hex").</summary>
		object CreateEditor(string editorType);

		event EventHandler ActiveEditorChanged;
	}

	/// <summary>
	/// Something Find/Replace can search in; it names the target to search next.
	/// </summary>
	public interface ITextSearchProvider
	{
		ITextSearchProvider GetSearchTarget();
		ITextSearchProvider GetNextTarget();
	}

	/// <summary>
	/// A control that shows its state (line, column) in the status bar while it has the focus.
	/// </summary>
	public interface IStatusBarUser
	{
		bool UseStatusBar { get; set; }

		void SetInfo();
	}

	/// <summary>
	/// The LOB viewer's editor: shows data as text, RTF or a hex dump.
	/// </summary>
	public interface IHexEditor
	{
		string Text { get; set; }
		string Rtf { get; set; }
		bool HexMode { get; set; }
		bool RtfMode { get; set; }
		bool IsEmpty { get; }
		bool Modified { get; set; }
		bool ReadOnly { get; set; }
		bool PasteTextOnly { get; set; }
		Point Position { get; }

		/// <summary>Shows data: text, or bytes as a hex dump; null clears the editor.</summary>
		void SetData(object data);
		void SaveFile(string name);
		void UpdateFocus();
	}
}
