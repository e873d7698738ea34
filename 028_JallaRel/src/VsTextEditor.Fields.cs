using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

/// <summary>
/// The state of the editor control (VsTextEditor.cs), as the second copy (VsTextEditor.2.cs) declares it, and the
/// editor members the text editor interface gained since.
/// </summary>
public partial class VsTextEditor
{
	/// <summary>
	/// What the editor holds; the command filter offers the snippet and SQL commands in SQL editors only.
	/// </summary>
	public enum EditorType
	{
		Text,
		Sql,
		Xml
	}

	public delegate int WindowProcDelegate(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

	[DllImport("user32.dll")]
	private static extern IntPtr SetWindowLong(IntPtr hWnd, int index, WindowProcDelegate windowProc);

	[DllImport("user32.dll")]
	private static extern void keybd_event(byte virtualKey, byte scanCode, uint flags, IntPtr extraInfo);

	private IVsTextBuffer textBuffer;
	private IVsCodeWindow codeWindow;
	private IOleCommandTarget commandTarget;
	private IVsWindowPane windowPane;
	private IVsTextView textView;
	private IVsWindowFrame windowFrame;
	private IServiceProvider serviceProvider;
	private IntPtr paneHandle = IntPtr.Zero;
	private IntPtr viewHandle = IntPtr.Zero;
	private ICodeSyntaxParser parser;
	private string helpKeyword;
	private bool showSelectionMargin;
	private Hashtable customData;
	private uint textLinesEventsCookie;
	private uint textViewEventsCookie;
	private IVsUserData documentUserData;
	private VsTextMarkerCollection textMarkers;
	private Guid languageServiceId;
	private bool contentInitialized;
	private EditorCmdFilter textViewAdapter;
	private EditorType editorContext;
	private bool isStandalone;
	private IDocument document;
	private ICommandBar popupMenu;
	private bool showNavigationBar;
	private uint priorityCommandTargetCookie;
	private ArrayList highlightMarkers;
	private IVsFilterKeys2 filterKeys;
	private WindowProcDelegate windowProcDelegate;
	private IntPtr oldWindowProc;
	private string cachedText;
	private BorderStyle borderStyle;
	private bool inModalFrame;
	private object source;
	private TextCaretEventHandler caretPosChanged;
	private TextMouseEventHandler mouseAction;
	private TextMarkerEventHandler textMarkerAdding;
	private TextMarkerEventHandler textMarkerAdded;
	private TextMarkerEventHandler textMarkerChanged;
	private TextMarkerEventHandler textMarkerDeleted;

	int ITextEditor.LinesCount
	{
		get { return this.GetLineCount2(); }
	}

	/// <summary>
	/// The language source kept for the editor's buffer.
	/// </summary>
	object ITextEditor.Source
	{
		get { return this.source; }
		set { this.source = value; }
	}

	/// <summary>
	/// The buffer's own undo manager, which a document shares; null without a buffer.
	/// </summary>
	object ITextEditor.UndoManager
	{
		get
		{
			IOleUndoManager undoManager = null;
			if (this.GetTextBuffer() != null)
			{
				this.textBuffer.GetUndoManager(out undoManager);
			}
			return undoManager;
		}
	}
}
