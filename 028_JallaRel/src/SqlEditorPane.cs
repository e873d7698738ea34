/*
 * Hosts a database query document inside a Visual Studio window frame and presents it to the shell
 * as an editor pane, a code window and a text buffer at once. Nearly every shell interface call is
 * forwarded to one of two objects taken from the hosted text editor control: ActiveView, fetched
 * under the IVsCodeWindow GUID, or CodeWindow, fetched under the IVsTextLines GUID. When the
 * target lacks the interface, the call returns E_NOTIMPL or a neutral value. The View setter and
 * SetCodeWindow rebind both objects and toggle command contexts whenever the document's active
 * view changes. Keystrokes pass through TranslateAccelerator, and Exec and QueryStatus route
 * commands among the focused editor, the package command service and the editor again. Persistence
 * and running-document-table callbacks hand saving to the document service and keep the hierarchy
 * item pointing at the document.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using ITextBufferAdapter = JallaRel.DbTools.Vs.IVsTextLinesNative;
using IPersistFileFormat = Microsoft.VisualStudio.Shell.Interop.IPersistFileFormat;

/// <summary>
/// The Guid attribute gives the pane class a fixed COM identity. The class takes its WinForms
/// surface and the protected document field from EditorPaneBase. It implements the whole interface
/// list itself, so the shell can query one object for pane, view, buffer and persistence behaviour.
/// </summary>
[System.Runtime.InteropServices.Guid("C528272C-A6FE-46f2-87A9-276B3F642C09")]
internal class SqlEditorPane : EditorPaneBase, IVsWindowPane, IOleCommandTarget, IVsBackForwardNavigation, IVsCodeWindow, IVsDropdownBarManager, IVsFindTarget,
	IVsHighlight, IVsSplitRoot, IVsStatusbarUser,
	IVsTextEditorPropertyContainer, IVsWindowFrameNotify, IVsWindowFrameNotify2,
	Microsoft.VisualStudio.Shell.Interop.IVsToolboxUser, IVsMultiViewDocumentView,
	IVsDocOutlineProvider,
	IVsCodeWindowEx, IVsFindTarget2, IVsExpansion, IVsTextBufferEx,
	IVsSupportCodeDefView, IVsTextImage2, IVsTextLayer2, IVsTextLines2,
	IVsBatchUpdate, IVsCommitGestureSink, IVsCompoundAction, IVsCompoundViewChange,
	IVsDocDataFileChangeControl, IVsFileBackup, IVsFullTextScanner,
	IVsLastChangeTimeProvider, IVsLinkedUndoClient, IVsPersistDocData2,
	IVsTextBufferTempInit, IVsTextColorState, IVsTextFind, IVsTextImage,
	IVsTextLayer, ITextBufferAdapter, IVsTextLines, IVsTextReplaceEvents,
	IVsTextScanner, IVsTextStream, IVsUndoRedoClusterWithCommitEvents,
	IVsUserData, IPersistFileFormat
{
	/// <summary>
	/// Win32 message identifiers. TranslateAccelerator and TranslateToCommandGuid compare them with
	/// the message field of MSG structures that the shell passes in.
	/// </summary>
	private const uint WM_KEYDOWN = 0x0100;
	private const uint WM_KEYUP = 0x0101;
	private const uint WM_SYSKEYDOWN = 0x0104;
	private const uint WM_SYSKEYUP = 0x0105;
	private const uint WM_CONTEXTMENU = 0x007B;

	/// <summary>
	/// Command ids within EditorGuids.CommandSet that TranslateToCommandGuid assigns to key
	/// combinations. The caller treats a cmdid of zero as "no mapping", so none of these values may
	/// be zero.
	/// </summary>
	private const uint CmdIdCtrlR = 48;
	private const uint CmdIdCtrlShiftP = 50;
	private const uint CmdIdCtrlShiftUp = 51;
	private const uint CmdIdCtrlShiftDown = 52;
	private const uint CmdIdCtrlAltH = 53;
	private const uint CmdIdCtrlShiftDelete = 33;

	/// <summary>
	/// On its last fallback, QueryStatus does not pass this Standard97 command id to the focused
	/// editor and reports the group as unknown instead.
	/// </summary>
	private const uint HiddenStd97CmdId = 959;
	/// <summary>
	/// Hierarchy property id under which the item's document object is stored. OnRegisterDocData
	/// and RenameDocData set it to the document. ClosePane and the first step of a rename clear it
	/// to null.
	/// </summary>
	private const int DocumentObjectPropId = -4015;

	/// <summary>
	/// Site service provider given by the shell in SetSite. It is used to look up the window frame
	/// and is handed to the hosted editor in SetCodeWindow, so SetSite must run before a view is
	/// bound.
	/// </summary>
	private Microsoft.VisualStudio.OLE.Interop.IServiceProvider vs_service_provider;
	/// <summary>
	/// Parent window handle from CreatePaneWindow. WindowFrameRectSync reads its client rectangle
	/// to size the pane.
	/// </summary>
	private IntPtr editor_parent;
	/// <summary>
	/// Logical view GUID reported by GetActiveLogicalView and compared in IsLogicalViewActive. It
	/// starts as Primary, the View setter changes it, and ActivateLogicalView stores any GUID it
	/// receives.
	/// </summary>
	private Guid active_logical_view;
	/// <summary>
	/// Key of a command context that is active only while a text editor is bound. SetCodeWindow and
	/// OnShow activate and deactivate it.
	/// </summary>
	private string editor_factory_guid;
	/// <summary>
	/// Context key made from the document's provider. OnShow toggles it together with
	/// providerSpecificTypeName whenever the frame is shown or hidden.
	/// </summary>
	private string connectionTypeName;
	private string providerSpecificTypeName;
	/// <summary>
	/// Outline control from document.GetOutline, parented into outline_view while the outline
	/// window is open. WindowVisibleSync detaches it and sets this field back to null.
	/// </summary>
	private Control outline;
	/// <summary>
	/// Label that serves as the outline host window handed out by GetOutline. It is created lazily
	/// there and disposed by ReleaseOutline.
	/// </summary>
	private Label outline_view;
	/// <summary>
	/// Service the hosted editor returns for the IVsTextLines GUID. It is exposed through
	/// CodeWindow and is the target of all buffer-level forwarding below.
	/// </summary>
	private object vs_code_window;
	/// <summary>
	/// Service the hosted editor returns for the IVsCodeWindow GUID. It is exposed through
	/// ActiveView and is the target of window- and view-level forwarding.
	/// </summary>
	private object vs_text_provider_service;
	/// <summary>
	/// Hosted editor control as IVsUserData, or null when no text editor is bound. Its Visible
	/// state gates CodeWindow and ActiveView. Its Focused state decides whether Exec and
	/// QueryStatus consult the editor at all.
	/// </summary>
	private IVsUserData vs_user_data;
	/// <summary>
	/// Running document table cookie received in OnRegisterDocData. It is written into the item's
	/// VSHPROPID_ItemDocCookie property.
	/// </summary>
	private uint vs_edit_cookie;
	/// <summary>
	/// Hierarchy that owns the document's item. It is set on registration, may be replaced by
	/// RenameDocData, and is cleared in ClosePane.
	/// </summary>
	private IVsHierarchy vs_hierarchy;
	/// <summary>
	/// Holds the item id passed to OnRegisterDocData or RenameDocData. It starts as VSITEMID_NIL
	/// until registration.
	/// </summary>
	private uint vs_document_cookie;
	/// <summary>
	/// File name recorded at registration and after each save. SaveCompleted reports this previous
	/// value alongside the refreshed one.
	/// </summary>
	private string saved_file_name;
	/// <summary>
	/// Filter text returned by GetFormatList. It is built once in the constructor from the file
	/// extension.
	/// </summary>
	private string file_format_list;
	/// <summary>
	/// Number of entries in file_format_list: 1 or 2 for editable documents, 0 otherwise. Zero
	/// makes the IPersistFileFormat members return E_NOTIMPL. Save rejects any format index not
	/// below this count.
	/// </summary>
	private int format_list_index;
	/// <summary>
	/// Text editor of the query view, resolved lazily by VsCurrentEditor. No code in this class
	/// clears it once it is set.
	/// </summary>
	private ITextEditor query_view;
	/// <summary>
	/// Frame found in SetSite. ClosePane hands it to the window collection as the frame that is
	/// closing.
	/// </summary>
	private IVsWindowFrame vs_window_frame;

	/// <summary>
	/// Builds the Save As format list from the document's extension and creates the three command
	/// contexts. For example, "x.SQL" yields two entries, SQL then Query, with format_list_index 2.
	/// "x.qry" yields one Query entry, and "x.txt" one Unknown entry, both with index 1.
	/// </summary>
	public SqlEditorPane(IDocument document)
		: base(document)
	{
		active_logical_view = VSConstants.LOGVIEWID_Primary;
		vs_document_cookie = VSConstants.VSITEMID_NIL;
		saved_file_name = string.Empty;
		// For a document that is not editable, the list stays empty and the index stays 0, which
		// switches off the IPersistFileFormat members.
		if (DocumentService.IsEditable(document))
		{
			// Lowercasing makes the extension tests case-insensitive, so ".SQL" and ".sql" both
			// match.
			string ext = Path.GetExtension(document.FileName).ToLower();
			format_list_index = 1;

			// aux holds the optional second filter entry. It is appended after the entry for the
			// file's own type, so that type comes first in the list.
			string aux = "";
			if (".sql" == ext)
			{
				file_format_list = "SQL file";
				aux = Format("Query file", ".qry");
				format_list_index = 2;
			}
			else if (".qry" == ext)
				file_format_list = "Query file";
			else
				file_format_list = "Unknown file";

			// Worked result for "a.sql": "SQL file (*.sql)\n*.sql\nQuery file (*.qry)\n*.qry\n".
			file_format_list = Format(file_format_list, ext) + aux;
		}
		else
		{
			this.file_format_list = string.Empty;
			this.format_list_index = 0;
		}
		editor_factory_guid = VSConstants.GUID_TextEditorFactory.ToString();
		// The document must implement IConnectable. Otherwise this cast throws
		// InvalidCastException and the pane is never built.
		connectionTypeName = ((IConnectable)document).Provider.ToString();
		providerSpecificTypeName = "44CCAC47-4BB9-4cac-9C0F-4AE71348EE8E";
		// Each of the three keys gets a context whose Id is the key itself. SetCodeWindow and
		// OnShow later look these contexts up by the same keys.
		ServiceManager.Commands.Contexts[editor_factory_guid].Id = editor_factory_guid;
		ServiceManager.Commands.Contexts[connectionTypeName].Id = connectionTypeName;
		ServiceManager.Commands.Contexts[providerSpecificTypeName].Id = providerSpecificTypeName;
	}

	/// <summary>
	/// Returns null while the hosted editor control is hidden. Every buffer-forwarding member then
	/// falls back to its default result. If the bound editor is not a Control, no visibility check
	/// is made.
	/// </summary>
	public object CodeWindow
	{
		get
		{
			if (vs_user_data is Control && !((Control)vs_user_data).Visible)
				return null;
			return vs_code_window;
		}
	}

	/// <summary>
	/// Same visibility rule as CodeWindow, applied to the view-level service. A hidden editor makes
	/// all view forwarding and Exec routing behave as if no editor were bound.
	/// </summary>
	public object ActiveView
	{
		get
		{
			if (vs_user_data is Control && !((Control)vs_user_data).Visible)
				return null;
			return vs_text_provider_service;
		}
	}

	public IVsHierarchy VsHierarchy
	{
		get { return vs_hierarchy; }
	}

	public uint VsDocumentCookie
	{
		get { return vs_document_cookie; }
	}
	public uint VsEditCookie
	{
		get { return vs_edit_cookie; }
	}

	/// <summary>
	/// Ignores null and the current view. Otherwise it first unbinds the editor, which deactivates
	/// the query and factory contexts, then lets the base class switch views. The base result is
	/// read back: the logical view and view contexts change only if View really became value.
	/// </summary>
	public override IDocumentView View
	{
		set
		{
			if (value == null || value == View)
				return;

			var old_view = View;
			SetCodeWindow(null);
			base.View = value;

			if (base.View != null)
			{
				// Searches the new view's control tree for a text editor. If none is found,
				// SetCodeWindow(null) leaves the pane unbound with its contexts off.
				SetCodeWindow(GetTextEditor(base.View.Control));

				if (View == value)
				{
					// The query view maps to LOGVIEWID_TextView and any other view to
					// LOGVIEWID_Primary. GetActiveLogicalView reports this afterwards.
					if (value.Name == GlobalKeys.QueryView)
						active_logical_view = VSConstants.LOGVIEWID_TextView;
					else
						active_logical_view = VSConstants.LOGVIEWID_Primary;

					// The old view's context is deactivated only when it differs from the new one.
					// A context shared by both views therefore stays active rather than being
					// switched off and on.
					if (old_view != null && old_view.Context != null && old_view.Context != value.Context)
					{
						old_view.Context.Deactivate();
					}

					if (value.Context != null)
					{
						value.Context.Activate();
					}
				}
				// Runs after every successful view switch so the outline window shows the outline
				// for the new view.
				UpdateUIContextGuid();
			}
		}
	}

	/// <summary>
	/// Detaches the current outline control and, if an outline host exists, docks a fresh control
	/// from document.GetOutline into it. BringToFront puts it over the placeholder label created in
	/// GetOutline. When GetOutline returns null, the placeholder text stays visible.
	/// </summary>
	private void UpdateUIContextGuid()
	{
		WindowVisibleSync();

		if (outline_view != null)
		{
			outline = document.GetOutline();
			if (outline != null)
			{
				outline.Dock = DockStyle.Fill;
				outline.Parent = outline_view;
				outline.BringToFront();
			}
		}
	}
	/// <summary>
	/// Clears the outline control's parent without disposing it. ReleaseOutline relies on this, so
	/// disposing the host label does not also dispose the outline control.
	/// </summary>
	private void WindowVisibleSync()
	{
		if (outline != null)
		{
			outline.Parent = null;
			outline = null;
		}
	}

	/// <summary>
	/// Builds one filter entry as name, pattern in brackets, newline, pattern, newline. For
	/// example, ("Query file", ".qry") gives "Query file (*.qry)\n*.qry\n".
	/// </summary>
	private string Format(string formatName, string ext)
	{
		return string.Format("{0} (*{1})\n*{1}\n", formatName, ext);
	}

	/// <summary>
	/// GetClientRect returns a rectangle whose origin is 0,0, so Right and Bottom are the parent's
	/// client width and height. OnShow calls this to fill the parent each time the frame is shown.
	/// </summary>
	public void WindowFrameRectSync()
	{
		Rectangle rect = new Rectangle();
		NativeMethods.GetClientRect(editor_parent, ref rect);

		this.Width = rect.Right;
		this.Height = rect.Bottom;
	}

	/// <summary>
	/// Depth-first search for the first control that implements IVsUserData, returned cast to
	/// ITextEditor. If that control is not an ITextEditor, the cast yields null: siblings are still
	/// searched, but at the top level the result is null.
	/// </summary>
	private ITextEditor GetTextEditor(Control c)
	{
		if (c == null)
			return null;
		if (c is IVsUserData)
			return c as ITextEditor;

		for (int i = 0; i < c.Controls.Count; i++)
		{
			ITextEditor editor = GetTextEditor(c.Controls[i]);
			if (editor != null)
				return editor;
		}
		return null;
	}

	/// <summary>
	/// Rebinds the pane to an editor. All three bindings are cleared first, so a null argument or
	/// an unbind never leaves stale services behind.
	/// </summary>
	private void SetCodeWindow(ITextEditor view)
	{
		vs_code_window = null;
		vs_text_provider_service = null;
		vs_user_data = null;

		// With no editor, the query and factory contexts go off. Commands tied to them stop
		// applying until another editor is bound.
		if (view == null)
		{
			ServiceManager.Commands.Contexts[GlobalKeys.QueryContext].Deactivate();
			ServiceManager.Commands.Contexts[editor_factory_guid].Deactivate();
			return;
		}

		vs_user_data = view as IVsUserData;
		// ActiveView and CodeWindow both come from the editor through ComHelper under interface
		// GUIDs. Either may be null if the editor does not supply that service.
		vs_text_provider_service = ComHelper.GetService(vs_user_data, typeof(IVsCodeWindow).GUID);
		vs_code_window = ComHelper.GetService(vs_user_data, typeof(IVsTextLines).GUID);
		IVsWindowFrame vs_window_frame = DbToolsPackage.GetService(vs_service_provider, typeof(SVsWindowFrame), typeof(IVsWindowFrame)) as IVsWindowFrame;

		// The editor receives the window frame, this pane under the IVsUserData GUID, and the site
		// provider. This lets editor code reach the pane's GetData, which answers the IDocument
		// key.
		ComHelper.SetService(vs_user_data, typeof(IVsWindowFrame).GUID, vs_window_frame);
		ComHelper.SetService(vs_user_data, typeof(IVsUserData).GUID, this);
		ComHelper.SetService(vs_user_data, typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider).GUID, vs_service_provider);

		// The factory context is activated before the query context, the reverse of the unbind
		// order. Focus then moves to the editor control, which must be a Control or the cast
		// throws.
		ServiceManager.Commands.Contexts[editor_factory_guid].Activate();
		ServiceManager.Commands.Contexts[GlobalKeys.QueryContext].Activate();

		((Control)view).Focus();
	}

	/// <summary>
	/// Lazily finds the query view and caches its editor. On first access it also calls
	/// base.SelectView, so the first read from any forwarding member can switch the displayed view.
	/// Later reads return the cached editor whatever view is active.
	/// </summary>
	private ITextEditor VsCurrentEditor
	{
		get
		{
			if (query_view == null)
			{
				IDocumentView view = document.Views[GlobalKeys.QueryView];
				if (view != null)
				{
					base.SelectView(view);
					query_view = view.Control as ITextEditor;
				}
			}
			return query_view;
		}
	}

	/// <summary>
	/// Tells the outline view's control that the document data changed. It does so only when the
	/// control is an OutlineControl with a live handle that is not disposed. OnClose calls it
	/// before closing the document.
	/// </summary>
	public void UpdateDataApplication()
	{
		if (document != null)
		{
			IDocumentView view = document.Views[GlobalKeys.OutlineView];
			if (view != null && view.Control != null && view.Control.IsHandleCreated && !view.Control.IsDisposed && view.Control is OutlineControl)
			{
				OutlineControl outlineControl = (OutlineControl)view.Control;
				outlineControl.OnDataUpdated(document);
			}
		}
	}

	/// <summary>
	/// Stores the site, looks up the window frame and hands it to the document window. The cast
	/// requires document.Window to be a DocumentWindow.
	/// </summary>
	int IVsWindowPane.SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider pSP)
	{
		vs_service_provider = pSP;
		vs_window_frame = DbToolsPackage.GetService(vs_service_provider, typeof(SVsWindowFrame), typeof(IVsWindowFrame)) as IVsWindowFrame;
		((DocumentWindow)document.Window).SetWindowFrame(vs_window_frame);
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Checks run in order. A context-menu request is swallowed while no editor is bound. F6 is
	/// handled on release only: its key-down is swallowed, and its key-up is replayed to
	/// ProcessKeyPreview as a key-down, so one press acts once. Mapped shortcuts are run next.
	/// Anything else goes to the active view's pane or returns S_FALSE so the shell keeps
	/// processing.
	/// </summary>
	int IVsWindowPane.TranslateAccelerator(MSG[] lpMsg)
	{
		if (lpMsg[0].message == WM_CONTEXTMENU && vs_user_data == null)
			return VSConstants.S_OK;

		if (lpMsg[0].message == WM_KEYDOWN && (Keys)(int)lpMsg[0].wParam == Keys.F6)
			return VSConstants.S_OK;

		if (lpMsg[0].message == WM_KEYUP && (Keys)(int)lpMsg[0].wParam == Keys.F6)
		{
			System.Windows.Forms.Message message = new System.Windows.Forms.Message();

			message.HWnd = lpMsg[0].hwnd;
			message.Msg = (int)WM_KEYDOWN;
			message.WParam = lpMsg[0].wParam;
			message.LParam = lpMsg[0].lParam;

			base.ProcessKeyPreview(ref message);
			return VSConstants.S_OK;
		}

		Guid cmdGuid;
		uint cmdId;

		// A mapped key-up yields an empty GUID and is consumed without action. Only the key-down
		// of a shortcut executes the command.
		if (TranslateToCommandGuid(lpMsg[0], out cmdGuid, out cmdId))
		{
			if (cmdGuid != Guid.Empty)
			{
				IOleCommandTarget shell = (IOleCommandTarget)ServiceManager.Commands;
				// cmdf is zeroed so the flags tested afterwards come only from QueryStatus.
				OLECMD[] cmds = new OLECMD[1];
				cmds[0].cmdf = 0;
				cmds[0].cmdID = cmdId;

				int hr = shell.QueryStatus(ref cmdGuid, 1, cmds, IntPtr.Zero);
				// The command runs only when the command service reports it both supported and
				// enabled. Otherwise the keystroke is still consumed with S_OK.
				if (hr == VSConstants.S_OK && (cmds[0].cmdf & (uint)OLECMDF.OLECMDF_SUPPORTED) == (uint)OLECMDF.OLECMDF_SUPPORTED &&
					(cmds[0].cmdf & (uint)OLECMDF.OLECMDF_ENABLED) == (uint)OLECMDF.OLECMDF_ENABLED)
				{
					shell.Exec(ref cmdGuid, cmdId, 0, IntPtr.Zero, IntPtr.Zero);
				}
			}
			return VSConstants.S_OK;
		}
		else
		{
			if (ActiveView is IVsWindowPane)
				return ((IVsWindowPane)ActiveView).TranslateAccelerator(lpMsg);
			else
				return VSConstants.S_FALSE;
		}
	}

	/// <summary>
	/// Maps a key message to a command id using the live modifier state. For example, Ctrl+Shift+Up
	/// on key-down gives CmdIdCtrlShiftUp with EditorGuids.CommandSet and true. The same keys on
	/// key-up give true with Guid.Empty. Up without Ctrl and Shift leaves cmdid 0 and returns
	/// false.
	/// </summary>
	private bool TranslateToCommandGuid(MSG message, out Guid cmdGuid, out uint cmdid)
	{
		cmdGuid = Guid.Empty;
		cmdid = 0;

		if (message.message == WM_KEYDOWN || message.message == WM_SYSKEYDOWN || message.message == WM_KEYUP || message.message == WM_SYSKEYUP)
		{
			// For key messages wParam carries the virtual key code, so it converts directly to
			// Keys.
			Keys key = (Keys)(int)message.wParam;

			if (key == Keys.R)
			{
				// Only Ctrl is tested for R, so Ctrl+Shift+R and Ctrl+Alt+R map to the same
				// command as Ctrl+R.
				if (IsCtrlDown)
					cmdid = CmdIdCtrlR;

			}
			else if (key == Keys.P)
			{
				if (IsCtrlDown && IsShiftDown)
					cmdid = CmdIdCtrlShiftP;

			}
			else if (key == Keys.H)
			{
				if (IsCtrlDown && IsAltDown)
					cmdid = CmdIdCtrlAltH;

			}
			else if (key == Keys.Up)
			{
				if (IsCtrlDown && IsShiftDown)
					cmdid = CmdIdCtrlShiftUp;

			}
			else if (key == Keys.Down)
			{
				if (IsCtrlDown && IsShiftDown)
					cmdid = CmdIdCtrlShiftDown;

			}
			else if (key == Keys.Delete)
			{
				if (IsCtrlDown && IsShiftDown)
					cmdid = CmdIdCtrlShiftDelete;

			}
			// Key-up messages also return true, which makes TranslateAccelerator swallow the
			// release of every mapped shortcut.
			if (cmdid != 0)
			{
				if (message.message == WM_KEYDOWN || message.message == WM_SYSKEYDOWN)
					cmdGuid = EditorGuids.CommandSet;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Alt is the Menu virtual key. Each modifier property tests the generic key and its left and
	/// right variants, so either physical key counts.
	/// </summary>
	private bool IsAltDown
	{
		get { return IsDown((int)Keys.Menu) || IsDown((int)Keys.LMenu) || IsDown((int)Keys.RMenu); }
	}
	private bool IsCtrlDown
	{
		get { return IsDown((int)Keys.ControlKey) || IsDown((int)Keys.LControlKey) || IsDown((int)Keys.RControlKey); }
	}
	private bool IsShiftDown
	{
		get { return IsDown((int)Keys.ShiftKey) || IsDown((int)Keys.LShiftKey) || IsDown((int)Keys.RShiftKey); }
	}

	/// <summary>
	/// GetAsyncKeyState sets its high bit while the key is physically down at the moment of the
	/// call, not when the message was queued.
	/// </summary>
	private bool IsDown(int vKey)
	{
		int result = NativeMethods.GetAsyncKeyState(vKey);

		return (result & 0x8000) != 0;
	}

	/// <summary>
	/// View state is not persisted. Save and load both report E_NOTIMPL.
	/// </summary>
	int IVsWindowPane.SaveViewState(IStream pStream)
	{
		return VSConstants.E_NOTIMPL;
	}

	int IVsWindowPane.LoadViewState(IStream pStream)
	{
		return VSConstants.E_NOTIMPL;
	}

	/// <summary>
	/// Fixed default size of 100 by 100. It fails with E_INVALIDARG when the array is null or
	/// empty.
	/// </summary>
	int IVsWindowPane.GetDefaultSize(SIZE[] pSize)
	{
		if (pSize == null || pSize.Length < 1)
			return VSConstants.E_INVALIDARG;

		pSize[0].cx = pSize[0].cy = 100;
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Position and size arguments are ignored. The pane's own handle, created on first access, is
	/// reparented under the shell window, and WindowFrameRectSync sizes it later.
	/// </summary>
	int IVsWindowPane.CreatePaneWindow(IntPtr hwndParent, int x, int y, int cx, int cy, out IntPtr hwnd)
	{
		editor_parent = hwndParent;
		hwnd = Handle;
		NativeMethods.SetParent((int)hwnd, (int)hwndParent);
		return VSConstants.S_OK;
	}

	/// <summary>
	/// The document is closed through DocumentService first. If that throws
	/// OperationAbortedException, the pane returns E_FAIL and nothing else is torn down. On success
	/// the item's document and cookie properties are cleared, then the pane is hidden and disposed,
	/// and finally the window collection is told the frame is closing.
	/// </summary>
	public int ClosePane()
	{
		try
		{
			((DocumentService)ServiceManager.Documents).CloseDocument(document);
		}
		catch (OperationAbortedException)
		{
			return VSConstants.E_FAIL;
		}
		if (vs_hierarchy != null)
		{
			vs_hierarchy.SetProperty(vs_document_cookie, DocumentObjectPropId, null);
			vs_hierarchy.SetProperty(vs_document_cookie, (int)__VSHPROPID.VSHPROPID_ItemDocCookie, 0u);
			vs_hierarchy = null;
		}
		this.Hide();
		Dispose(true);
		((VsWindowCollection)ServiceManager.Windows).OnFrameClosing(vs_window_frame);
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Any requested GUID is recorded. Code, debugging and text views switch the document window to
	/// the query view, and other GUIDs are only recorded. Exceptions are logged, and the method
	/// returns S_OK on every path.
	/// </summary>
	public int ActivateLogicalView(ref Guid rguidLogicalView)
	{
		active_logical_view = rguidLogicalView;
		try
		{
			if (rguidLogicalView == VSConstants.LOGVIEWID_Code ||
				rguidLogicalView == VSConstants.LOGVIEWID_Debugging ||
				rguidLogicalView == VSConstants.LOGVIEWID_TextView)
			{
				document.Window.ActiveView = document.Views[GlobalKeys.QueryView];
			}
		}
		catch (Exception ex)
		{
			ErrorLog.Write(ex);
		}
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Returns the GUID last stored by the View setter or ActivateLogicalView.
	/// </summary>
	public int GetActiveLogicalView(out Guid rguidLogicalView)
	{
		rguidLogicalView = active_logical_view;
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Reports active only for an exact GUID match with the stored view. There is no mapping
	/// between equivalent views, so Code does not count as TextView.
	/// </summary>
	public int IsLogicalViewActive(ref Guid rguidLogicalView, out int fActive)
	{
		fActive = (active_logical_view == rguidLogicalView) ? 1 : 0;
		return VSConstants.S_OK;
	}

	int IVsStatusbarUser.SetInfo()
	{
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Undo in the wizard view is handled by the document and reports S_OK even when there is
	/// nothing to undo. Other commands are routed in three steps. The focused editor gets Cut, Copy
	/// and Paste first, then the command service gets everything, then the focused editor gets
	/// everything else. The first result other than unknown-group or not-supported wins.
	/// </summary>
	public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
	{
		if (pguidCmdGroup == VsMenus.guidStandardCommandSet97)
		{
			if (nCmdID == (uint)VSConstants.VSStd97CmdID.MultiLevelUndo || nCmdID == (uint)VSConstants.VSStd97CmdID.Undo)
			{
				if (document != null && document.Window != null && document.Window.ActiveView != null && document.Window.ActiveView.Name == GlobalKeys.WizardView)
				{
					if (document.CanUndo)
						document.Undo();
					return VSConstants.S_OK;
				}
			}
		}
		int hr;
		IOleCommandTarget activeCommandTarget = null;
		// The editor is consulted only while its control has focus. Otherwise commands go to the
		// command service alone.
		if (vs_user_data is Control && ((Control)vs_user_data).Focused)
			activeCommandTarget = ActiveView as IOleCommandTarget;

		if (activeCommandTarget != null && IsCommand(ref pguidCmdGroup, nCmdID))
		{
			hr = activeCommandTarget.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
			if (hr != VSConstants.OLECMDERR_E_UNKNOWNGROUP && hr != VSConstants.OLECMDERR_E_NOTSUPPORTED)
				return hr;
		}

		// Every command reaches the command service unless the editor already handled a clipboard
		// command. For example, Paste with the editor focused stops at the editor.
		hr = ((IOleCommandTarget)ServiceManager.Commands).Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
		if (hr != VSConstants.OLECMDERR_E_UNKNOWNGROUP && hr != VSConstants.OLECMDERR_E_NOTSUPPORTED)
			return hr;

		if (activeCommandTarget != null)
		{
			hr = activeCommandTarget.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
			if (hr != VSConstants.OLECMDERR_E_UNKNOWNGROUP && hr != VSConstants.OLECMDERR_E_NOTSUPPORTED)
				return hr;
		}
		return VSConstants.OLECMDERR_E_UNKNOWNGROUP;
	}

	/// <summary>
	/// Mirrors Exec's routing for status queries. Decisions use only prgCmds[0], while cCmds and
	/// the whole array are passed through to each target.
	/// </summary>
	public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
	{
		if (pguidCmdGroup == VsMenus.guidStandardCommandSet97)
		{
			if (prgCmds[0].cmdID == (uint)VSConstants.VSStd97CmdID.MultiLevelUndo || prgCmds[0].cmdID == (uint)VSConstants.VSStd97CmdID.Undo)
			{
				if (document != null && document.Window != null && document.Window.ActiveView != null && document.Window.ActiveView.Name == GlobalKeys.WizardView)
				{
					// In the wizard view, Undo is always reported supported and is enabled only
					// when the document can undo.
					prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED);
					if (document.CanUndo)
						prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;

					return VSConstants.S_OK;
				}
			}
		}
		int hr;
		IOleCommandTarget activeCommandTarget = null;
		if (vs_user_data is Control && ((Control)vs_user_data).Focused)
			activeCommandTarget = ActiveView as IOleCommandTarget;

		if (activeCommandTarget != null && IsCommand(ref pguidCmdGroup, prgCmds[0].cmdID))
		{
			hr = activeCommandTarget.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
			if (hr != VSConstants.OLECMDERR_E_UNKNOWNGROUP && hr != VSConstants.OLECMDERR_E_NOTSUPPORTED)
				return hr;
		}

		hr = ((IOleCommandTarget)ServiceManager.Commands).QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
		if (hr != VSConstants.OLECMDERR_E_UNKNOWNGROUP && hr != VSConstants.OLECMDERR_E_NOTSUPPORTED)
			return hr;

		if (activeCommandTarget != null)
		{
			// The command named by HiddenStd97CmdId never reaches the focused editor on this final
			// fallback, so it stays reported as unknown.
			if (pguidCmdGroup == VsMenus.guidStandardCommandSet97 && prgCmds[0].cmdID == HiddenStd97CmdId)
			{
				return VSConstants.OLECMDERR_E_UNKNOWNGROUP;
			}
			else
			{
				hr = activeCommandTarget.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
				if (hr != VSConstants.OLECMDERR_E_UNKNOWNGROUP && hr != VSConstants.OLECMDERR_E_NOTSUPPORTED)
					return hr;
			}
		}

		return VSConstants.OLECMDERR_E_UNKNOWNGROUP;
	}

	/// <summary>
	/// Returns true only for Cut, Copy and Paste in the Standard97 and Standard2K groups. These are
	/// the commands the focused editor sees before the command service.
	/// </summary>
	private bool IsCommand(ref Guid cGroup, uint cId)
	{
		if (cGroup == VsMenus.guidStandardCommandSet97)
		{
			switch ((VSConstants.VSStd97CmdID)cId)
			{
				case VSConstants.VSStd97CmdID.Cut:
				case VSConstants.VSStd97CmdID.Copy:
				case VSConstants.VSStd97CmdID.Paste:
					return true;
				default:
					break;
			}
		}
		if (cGroup == VsMenus.guidStandardCommandSet2K)
		{
			switch ((VSConstants.VSStd2KCmdID)cId)
			{
				case VSConstants.VSStd2KCmdID.CUT:
				case VSConstants.VSStd2KCmdID.COPY:
				case VSConstants.VSStd2KCmdID.PASTE:
					return true;
				default:
					break;
			}
		}
		return false;
	}

	/// <summary>
	/// Dirty state comes straight from document.Modified.
	/// </summary>
	public int IsDocDataDirty(out int pfIsDirty)
	{
		pfIsDirty = document.Modified ? 1 : 0;
		return VSConstants.S_OK;
	}

	/// <summary>
	/// A silent save returns E_NOTIMPL. Other saves go to the document service, with SaveAs passed
	/// as a flag. A false result is reported as cancelled. The new moniker is the document's
	/// current file name even after a cancel.
	/// </summary>
	public int SaveDocData(VSSAVEFLAGS dwSave, out string pbstrMkDocumentNew, out int pfSaveCanceled)
	{
		pbstrMkDocumentNew = null;
		pfSaveCanceled = 0;
		if (dwSave == VSSAVEFLAGS.VSSAVE_SilentSave)
			return VSConstants.E_NOTIMPL;

		bool saved = ServiceManager.Documents.SaveDocument(document, dwSave == VSSAVEFLAGS.VSSAVE_SaveAs, null);
		pfSaveCanceled = saved == true ? 0 : 1;
		pbstrMkDocumentNew = DocumentService.GetFileName(document);
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Reports success without loading anything. IPersistFileFormat.Load calls this before applying
	/// its read-only flag.
	/// </summary>
	public int LoadDocData(string pszMkDocument)
	{
		return VSConstants.S_OK;
	}

	public int SetUntitledDocPath(string pszDocDataPath)
	{
		return VSConstants.S_OK;
	}

	/// <summary>
	/// The same editor factory GUID is returned here and by GetClassID.
	/// </summary>
	public int GetGuidEditorType(out Guid pClassID)
	{
		pClassID = EditorGuids.EditorFactory;
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Closing the document data disposes the pane through the base class.
	/// </summary>
	public int Close()
	{
		base.Dispose();
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Reload is reported as unsupported, and ReloadDocData accepts any flags without action.
	/// </summary>
	public int IsDocDataReloadable(out int pfReloadable)
	{
		pfReloadable = 0;
		return VSConstants.S_OK;
	}

	public int ReloadDocData(uint grfFlags)
	{
		return VSConstants.S_OK;
	}

	/// <summary>
	/// An RDTA_Hierarchy or RDTA_ItemID bit counts as a rename. The document property is cleared on
	/// the old item before the fields change, then set on the new item along with the cookie, and
	/// the document window is told. For example, flags carrying only RDTA_ItemID move the
	/// properties from the old item id to the new one. A moniker-only change just writes the save
	/// name.
	/// </summary>
	public int RenameDocData(uint grfAttribs, IVsHierarchy pHierNew, uint itemidNew, string pszMkDocumentNew)
	{
		bool isRename = (grfAttribs & ((uint)__VSRDTATTRIB.RDTA_Hierarchy | (uint)__VSRDTATTRIB.RDTA_ItemID)) != 0;

		if (isRename && vs_hierarchy != null)
			vs_hierarchy.SetProperty(vs_document_cookie, DocumentObjectPropId, null);

		if ((grfAttribs & (uint)__VSRDTATTRIB.RDTA_Hierarchy) != 0)
			vs_hierarchy = pHierNew;

		if ((grfAttribs & (uint)__VSRDTATTRIB.RDTA_ItemID) != 0)
			vs_document_cookie = itemidNew;

		if (isRename && vs_hierarchy != null)
		{
			vs_hierarchy.SetProperty(vs_document_cookie, DocumentObjectPropId, document);
			vs_hierarchy.SetProperty(vs_document_cookie, (int)__VSHPROPID.VSHPROPID_ItemDocCookie, vs_edit_cookie);
			((DocumentWindow)document.Window).OnUIHierarchyChanged(vs_hierarchy as IVsUIHierarchy, vs_document_cookie);
		}

		// A new moniker is written as the item's save name, and the rename_typename_commands flag
		// of the document window is cleared.
		if ((grfAttribs & (uint)__VSRDTATTRIB.RDTA_MkDocument) != 0)
		{
			vs_hierarchy.SetProperty(vs_document_cookie, (int)__VSHPROPID.VSHPROPID_SaveName, pszMkDocumentNew);
			((DocumentWindow)document.Window).rename_typename_commands = false;
		}

		return VSConstants.S_OK;
	}

	/// <summary>
	/// Called when the document is registered in the running document table. The pane stores the
	/// cookie, hierarchy and item id and publishes the document and cookie on that item. The
	/// hierarchy must not be null. The current file name becomes the baseline that SaveCompleted
	/// reports as the old name.
	/// </summary>
	public int OnRegisterDocData(uint docCookie, IVsHierarchy pHierNew, uint itemidNew)
	{
		vs_edit_cookie = docCookie;
		vs_hierarchy = pHierNew;
		vs_document_cookie = itemidNew;
		vs_hierarchy.SetProperty(vs_document_cookie, DocumentObjectPropId, document);
		vs_hierarchy.SetProperty(vs_document_cookie, (int)__VSHPROPID.VSHPROPID_ItemDocCookie, vs_edit_cookie);

		UpdateSavedFileName();

		return VSConstants.S_OK;
	}

	/// <summary>
	/// The pane never reports itself read-only. SetDocDataReadOnly and SetDocDataDirty accept their
	/// values without changing any state.
	/// </summary>
	public int IsDocDataReadOnly(out int pfReadOnly)
	{
		pfReadOnly = 0;
		return VSConstants.S_OK;
	}

	public int SetDocDataReadOnly(int fReadOnly)
	{
		return VSConstants.S_OK;
	}

	public int SetDocDataDirty(int fReadOnly)
	{
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Refreshes and returns the stored name, so SaveCompleted can pass the new name in the same
	/// expression that reads the old one.
	/// </summary>
	private string UpdateSavedFileName()
	{
		saved_file_name = DocumentService.GetFileName(document);
		return saved_file_name;
	}

	/// <summary>
	/// Documents that are not editable (format_list_index 0) report no class id and E_NOTIMPL.
	/// </summary>
	public int GetClassID(out Guid pClassID)
	{
		if (format_list_index == 0)
		{
			pClassID = Guid.Empty;
			return VSConstants.E_NOTIMPL;
		}
		pClassID = EditorGuids.EditorFactory;
		return VSConstants.S_OK;
	}

	/// <summary>
	/// For editable documents, mirrors IsDocDataDirty; otherwise returns 0 with E_NOTIMPL.
	/// </summary>
	int IPersistFileFormat.IsDirty(out int pIsDirty)
	{
		if (format_list_index == 0)
		{
			pIsDirty = 0;
			return VSConstants.E_NOTIMPL;
		}
		pIsDirty = document.Modified ? 1 : 0;
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Creating a new document needs no work beyond the editable check.
	/// </summary>
	int IPersistFileFormat.InitNew(uint nFormatIndex)
	{
		if (format_list_index == 0)
			return VSConstants.E_NOTIMPL;
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Loading is a no-op apart from marking the document read-only when the shell asks for it.
	/// </summary>
	int IPersistFileFormat.Load(string pszFilename, uint grfMode, int fReadOnly)
	{
		if (format_list_index == 0)
			return VSConstants.E_NOTIMPL;
		((IVsPersistDocData)this).LoadDocData(pszFilename);
		if (fReadOnly != 0)
			document.ReadOnly = true;
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Validates, then saves through the document service. With two formats, index 0 or 1 passes
	/// and 2 fails. Save-a-copy (fRemember 0) and empty names are rejected. The chosen format index
	/// is not used further, so the file is written the same way for every entry.
	/// </summary>
	int IPersistFileFormat.Save(string pszFilename, int fRemember, uint nFormatIndex)
	{
		if (format_list_index == 0)
			return VSConstants.E_NOTIMPL;
		if (nFormatIndex > format_list_index - 1)
			return VSConstants.E_INVALIDARG;
		if (fRemember == 0)
			return VSConstants.E_INVALIDARG;
		if (pszFilename == string.Empty)
			return VSConstants.E_INVALIDARG;

		// A bare file name is placed in the current file's directory. For example, "new.qry" with
		// document.FileName "C:\q\old.sql" becomes "C:\q\new.qry". If neither name has a
		// directory, the bare name is used.
		string renamedFileName = System.IO.Path.GetFileName(pszFilename);
		string dir = System.IO.Path.GetDirectoryName(pszFilename);
		string currDir = string.Empty;

		if (dir == string.Empty)
			dir = System.IO.Path.GetDirectoryName(document.FileName);
		if (dir != string.Empty)
			currDir = dir;

		currDir = System.IO.Path.Combine(currDir, renamedFileName);
		// A false result from OnSave becomes E_FAIL.
		bool saved = ((DocumentService)ServiceManager.Documents).OnSave(document, currDir);
		if (!saved)
			return VSConstants.E_FAIL;
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Each view's editor buffer is told the save completed, with an empty name, when it exposes
	/// IPersistFileFormat. The saved event then fires. Arguments are evaluated left to right, so
	/// the previous saved_file_name is read before UpdateSavedFileName replaces it, and a rename
	/// reports distinct old and new names.
	/// </summary>
	int IPersistFileFormat.SaveCompleted(string lpszFileName)
	{
		foreach (IDocumentView view in document.Views)
		{
			ITextEditor textEditor = GetTextEditor(view.Control);
			IPersistFileFormat persistFileFormat = ComHelper.GetService(textEditor, typeof(IVsTextLines).GUID) as IPersistFileFormat;
			if (persistFileFormat != null)
				persistFileFormat.SaveCompleted(string.Empty);
		}
		((DocumentEvents)ServiceManager.Documents).OnDocumentSaved(new DocumentSavedEventArgs(document, saved_file_name, UpdateSavedFileName()));
		return VSConstants.S_OK;
	}

	int IPersistFileFormat.GetCurFile(out string pszFilename, out uint nFormatIndex)
	{
		if (format_list_index == 0)
		{
			pszFilename = string.Empty;
			nFormatIndex = 0;
			return VSConstants.E_NOTIMPL;
		}

		// An unsaved new document reports its display name instead of a path. The format index is
		// always 0, the first entry in the list.
		if (document.IsNew)
			pszFilename = document.Name;
		else
			pszFilename = document.FileName;
		nFormatIndex = 0;
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Returns the list built in the constructor, or E_NOTIMPL with an empty string when the
	/// document is not editable.
	/// </summary>
	int IPersistFileFormat.GetFormatList(out string ppszFormatList)
	{
		if (format_list_index == 0)
		{
			ppszFormatList = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		ppszFormatList = this.file_format_list;
		return VSConstants.S_OK;
	}

	#region IVsOutlining
	/// <summary>
	/// Creates the outline host once: a docked Label holding a centred child label with the
	/// unavailable-outline text. The handle is returned with this pane as command target, so
	/// outline commands come back through Exec and QueryStatus. UpdateUIContextGuid then docks the
	/// real outline over the placeholder.
	/// </summary>
	public int GetOutline(out IntPtr phwnd, out IOleCommandTarget ppCmdTarget)
	{
		if (outline_view == null)
		{
			outline_view = new Label();
			outline_view.Dock = DockStyle.Fill;
			outline_view.CreateControl();
			outline_view.Visible = true;
			outline_view.Size = new Size(100, 100);
			Label text = new Label();
			text.Visible = true;
			text.Text = Resources.OutlineUnavailableText();
			text.TextAlign = ContentAlignment.TopCenter;
			// Inside the 100-pixel host, the child label starts at x 28 with width 44, which
			// leaves 28 pixels on each side (28 + 44 + 28 = 100). Left and right anchors keep
			// those margins as the host resizes.
			text.Location = new Point(28, 26);
			text.Size = new Size(44, 100);
			text.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			text.Parent = outline_view;
		}
		if (outline_view == null)
		{
			phwnd = IntPtr.Zero;
			ppCmdTarget = null;
			return VSConstants.E_NOTIMPL;
		}
		phwnd = outline_view.Handle;
		ppCmdTarget = this;
		UpdateUIContextGuid();
		return VSConstants.S_OK;
	}

	public int GetOutlineCaption(VSOUTLINECAPTION captionSpec, out string pbstrText)
	{
		pbstrText = document.Name;
		return VSConstants.E_NOTIMPL;
	}

	/// <summary>
	/// The outline control is detached before the host label is disposed. Disposing a WinForms
	/// control also disposes its children, so the outline control would otherwise be destroyed with
	/// the host.
	/// </summary>
	public int ReleaseOutline(IntPtr hwnd, IOleCommandTarget pCmdTarget)
	{
		WindowVisibleSync();
		if (outline_view != null)
		{
			outline_view.Dispose();
			outline_view = null;
		}
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Outline state changes are accepted and ignored.
	/// </summary>
	public int OnOutlineStateChange(uint flags, uint mask)
	{
		return VSConstants.S_OK;
	}
	#endregion

	#region IVsBackForwardNavigation
	/// <summary>
	/// Back and forward navigation is answered only by the active view. Without it, pfEqual is 0
	/// and the result is E_NOTIMPL.
	/// </summary>
	int IVsBackForwardNavigation.IsEqual(IVsWindowFrame pFrame, string pszMkDoc, object punkCrossPageViewInfo, out int pfEqual)
	{
		if (!(ActiveView is IVsBackForwardNavigation))
		{
			pfEqual = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsBackForwardNavigation)ActiveView).IsEqual(pFrame, pszMkDoc, punkCrossPageViewInfo, out pfEqual);
	}

	int IVsBackForwardNavigation.NavigateTo(IVsWindowFrame pFrame, string pszMkDoc, object punkCrossPageViewInfo)
	{
		if (!(ActiveView is IVsBackForwardNavigation))
			return VSConstants.E_NOTIMPL;
		return ((IVsBackForwardNavigation)ActiveView).NavigateTo(pFrame, pszMkDoc, punkCrossPageViewInfo);
	}
	#endregion

	/// <summary>
	/// With no code window behind the view, closing still succeeds, so the shell's close sequence
	/// is not blocked.
	/// </summary>
	int IVsCodeWindow.Close()
	{
		if (!(ActiveView is IVsCodeWindow))
			return VSConstants.S_OK;
		return ((IVsCodeWindow)ActiveView).Close();
	}

	/// <summary>
	/// The query editor's own code window takes priority over ActiveView. Reading VsCurrentEditor
	/// here can select the query view on first use, and the cast requires that editor to be a
	/// VsTextEditor.
	/// </summary>
	int IVsCodeWindow.GetBuffer(out IVsTextLines ppBuffer)
	{
		if (VsCurrentEditor != null)
			return ((VsTextEditor)VsCurrentEditor).GetCodeWindow().GetBuffer(out ppBuffer);
		if (!(ActiveView is IVsCodeWindow))
		{
			ppBuffer = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsCodeWindow)ActiveView).GetBuffer(out ppBuffer);
	}

	/// <summary>
	/// Caption, view and class-id getters all follow the same order: query editor's code window
	/// first, then ActiveView, then E_NOTIMPL with a null or empty out value.
	/// </summary>
	int IVsCodeWindow.GetEditorCaption(READONLYSTATUS dwReadOnly, out string pbstrEditorCaption)
	{
		if (VsCurrentEditor != null)
			return ((VsTextEditor)VsCurrentEditor).GetCodeWindow().GetEditorCaption(dwReadOnly, out pbstrEditorCaption);
		if (!(ActiveView is IVsCodeWindow))
		{
			pbstrEditorCaption = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsCodeWindow)ActiveView).GetEditorCaption(dwReadOnly, out pbstrEditorCaption);
	}

	int IVsCodeWindow.GetLastActiveView(out IVsTextView ppView)
	{
		if (VsCurrentEditor != null)
			return ((VsTextEditor)VsCurrentEditor).GetCodeWindow().GetLastActiveView(out ppView);
		if (!(ActiveView is IVsCodeWindow))
		{
			ppView = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsCodeWindow)ActiveView).GetLastActiveView(out ppView);
	}

	int IVsCodeWindow.GetPrimaryView(out IVsTextView ppView)
	{
		if (VsCurrentEditor != null)
			return ((VsTextEditor)VsCurrentEditor).GetCodeWindow().GetPrimaryView(out ppView);
		if (!(ActiveView is IVsCodeWindow))
		{
			ppView = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsCodeWindow)ActiveView).GetPrimaryView(out ppView);
	}

	int IVsCodeWindow.GetSecondaryView(out IVsTextView ppView)
	{
		if (VsCurrentEditor != null)
			return ((VsTextEditor)VsCurrentEditor).GetCodeWindow().GetSecondaryView(out ppView);
		if (!(ActiveView is IVsCodeWindow))
		{
			ppView = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsCodeWindow)ActiveView).GetSecondaryView(out ppView);
	}

	int IVsCodeWindow.GetViewClassID(out Guid pclsidView)
	{
		if (VsCurrentEditor != null)
			return ((VsTextEditor)VsCurrentEditor).GetCodeWindow().GetViewClassID(out pclsidView);
		if (!(ActiveView is IVsCodeWindow))
		{
			pclsidView = Guid.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsCodeWindow)ActiveView).GetViewClassID(out pclsidView);
	}

	/// <summary>
	/// Setters go only to ActiveView and never to the query editor. A set call can therefore reach
	/// a different object from the getters when the active view is not the query view.
	/// </summary>
	int IVsCodeWindow.SetBaseEditorCaption(string[] pszBaseEditorCaption)
	{
		if (!(ActiveView is IVsCodeWindow))
			return VSConstants.E_NOTIMPL;
		return ((IVsCodeWindow)ActiveView).SetBaseEditorCaption(pszBaseEditorCaption);
	}

	int IVsCodeWindow.SetBuffer(IVsTextLines pBuffer)
	{
		if (!(ActiveView is IVsCodeWindow))
			return VSConstants.E_NOTIMPL;
		return ((IVsCodeWindow)ActiveView).SetBuffer(pBuffer);
	}

	int IVsCodeWindow.SetViewClassID(ref Guid clsidView)
	{
		if (!(ActiveView is IVsCodeWindow))
			return VSConstants.E_NOTIMPL;
		return ((IVsCodeWindow)ActiveView).SetViewClassID(ref clsidView);
	}

	/// <summary>
	/// Initialization goes only to the active view's IVsCodeWindowEx.
	/// </summary>
	int IVsCodeWindowEx.Initialize(uint grfEditorFlags, VSUSERCONTEXTATTRIBUTEUSAGE fVSUserContextFlags, string pszDefViewKind, string pszCodeWinKind, uint InitViewCount, INITVIEW[] rgInitData)
	{
		if (!(ActiveView is IVsCodeWindowEx))
			return VSConstants.E_NOTIMPL;
		return ((IVsCodeWindowEx)ActiveView).Initialize(grfEditorFlags, fVSUserContextFlags, pszDefViewKind, pszCodeWinKind, InitViewCount, rgInitData);
	}

	/// <summary>
	/// The read-only state comes from the query editor's code window when one exists. Otherwise it
	/// comes from ActiveView.
	/// </summary>
	int IVsCodeWindowEx.IsReadOnly()
	{
		if (VsCurrentEditor != null)
			return (((VsTextEditor)VsCurrentEditor).GetCodeWindow() as IVsCodeWindowEx).IsReadOnly();
		if (!(ActiveView is IVsCodeWindowEx))
			return VSConstants.E_NOTIMPL;
		return ((IVsCodeWindowEx)ActiveView).IsReadOnly();
	}

	/// <summary>
	/// Dropdown bar management goes entirely to the active view.
	/// </summary>
	int IVsDropdownBarManager.AddDropdownBar(int cCombos, IVsDropdownBarClient pClient)
	{
		if (!(ActiveView is IVsDropdownBarManager))
			return VSConstants.E_NOTIMPL;
		return ((IVsDropdownBarManager)ActiveView).AddDropdownBar(cCombos, pClient);
	}

	int IVsDropdownBarManager.GetDropdownBar(out IVsDropdownBar ppDropdownBar)
	{
		if (!(ActiveView is IVsDropdownBarManager))
		{
			ppDropdownBar = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsDropdownBarManager)ActiveView).GetDropdownBar(out ppDropdownBar);
	}

	int IVsDropdownBarManager.RemoveDropdownBar()
	{
		if (!(ActiveView is IVsDropdownBarManager))
			return VSConstants.E_NOTIMPL;
		return ((IVsDropdownBarManager)ActiveView).RemoveDropdownBar();
	}

	/// <summary>
	/// With no find target, Find reports S_OK with result 0 rather than E_NOTIMPL, so a search
	/// simply finds nothing.
	/// </summary>
	int IVsFindTarget.Find(string pszSearch, uint grfOptions, int fResetStartPoint, IVsFindHelper pHelper, out uint pResult)
	{
		if (!(ActiveView is IVsFindTarget))
		{
			pResult = 0;
			return VSConstants.S_OK;
		}
		return ((IVsFindTarget)ActiveView).Find(pszSearch, grfOptions, fResetStartPoint, pHelper, out pResult);
	}

	/// <summary>
	/// The remaining find-target members forward to the active view and return E_NOTIMPL, with null
	/// or zero outputs, when it has no find target.
	/// </summary>
	int IVsFindTarget.GetCapabilities(bool[] pfImage, uint[] pgrfOptions)
	{
		if (!(ActiveView is IVsFindTarget))
			return VSConstants.E_NOTIMPL;
		return ((IVsFindTarget)ActiveView).GetCapabilities(pfImage, pgrfOptions);
	}

	int IVsFindTarget.GetCurrentSpan(TextSpan[] pCurrentSpan)
	{
		if (!(ActiveView is IVsFindTarget))
			return VSConstants.E_NOTIMPL;
		return ((IVsFindTarget)ActiveView).GetCurrentSpan(pCurrentSpan);
	}

	int IVsFindTarget.GetFindState(out object ppunk)
	{
		if (!(ActiveView is IVsFindTarget))
		{
			ppunk = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsFindTarget)ActiveView).GetFindState(out ppunk);
	}

	int IVsFindTarget.GetMatchRect(RECT[] prc)
	{
		if (!(ActiveView is IVsFindTarget))
			return VSConstants.E_NOTIMPL;
		return ((IVsFindTarget)ActiveView).GetMatchRect(prc);
	}

	int IVsFindTarget.GetProperty(uint propid, out object pvar)
	{
		if (!(ActiveView is IVsFindTarget))
		{
			pvar = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsFindTarget)ActiveView).GetProperty(propid, out pvar);
	}

	int IVsFindTarget.GetSearchImage(uint grfOptions, IVsTextSpanSet[] rgTextSpan, out IVsTextImage ppTextImage)
	{
		if (!(ActiveView is IVsFindTarget))
		{
			ppTextImage = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsFindTarget)ActiveView).GetSearchImage(grfOptions, rgTextSpan, out ppTextImage);
	}

	int IVsFindTarget.MarkSpan(TextSpan[] pChangedSpan)
	{
		if (!(ActiveView is IVsFindTarget))
			return VSConstants.E_NOTIMPL;
		return ((IVsFindTarget)ActiveView).MarkSpan(pChangedSpan);
	}

	int IVsFindTarget.NavigateTo(TextSpan[] pSpan)
	{
		if (!(ActiveView is IVsFindTarget))
			return VSConstants.E_NOTIMPL;
		return ((IVsFindTarget)ActiveView).NavigateTo(pSpan);
	}

	int IVsFindTarget.NotifyFindTarget(uint notification)
	{
		if (!(ActiveView is IVsFindTarget))
			return VSConstants.E_NOTIMPL;
		return ((IVsFindTarget)ActiveView).NotifyFindTarget(notification);
	}

	/// <summary>
	/// Like Find, Replace returns S_OK with pfReplaced 0 when there is no find target, so a replace
	/// changes nothing.
	/// </summary>
	int IVsFindTarget.Replace(string pszSearch, string pszReplace, uint grfOptions, int fResetStartPoint, IVsFindHelper pHelper, out int pfReplaced)
	{
		if (!(ActiveView is IVsFindTarget))
		{
			pfReplaced = 0;
			return VSConstants.S_OK;
		}
		return ((IVsFindTarget)ActiveView).Replace(pszSearch, pszReplace, grfOptions, fResetStartPoint, pHelper, out pfReplaced);
	}

	int IVsFindTarget.SetFindState(object pUnk)
	{
		if (!(ActiveView is IVsFindTarget))
			return VSConstants.E_NOTIMPL;
		return ((IVsFindTarget)ActiveView).SetFindState(pUnk);
	}

	/// <summary>
	/// Extended navigation forwards only when the active view implements IVsFindTarget2.
	/// </summary>
	int IVsFindTarget2.NavigateTo2(IVsTextSpanSet pSpan, TextSelMode mode)
	{
		if (!(ActiveView is IVsFindTarget2))
			return VSConstants.E_NOTIMPL;
		return ((IVsFindTarget2)ActiveView).NavigateTo2(pSpan, mode);
	}

	/// <summary>
	/// The highlight rectangle comes from the active view. The caller's RECT array is filled there.
	/// </summary>
	int IVsHighlight.GetHighlightRect(RECT[] prc)
	{
		if (!(ActiveView is IVsHighlight))
			return VSConstants.E_NOTIMPL;
		return ((IVsHighlight)ActiveView).GetHighlightRect(prc);
	}

	/// <summary>
	/// Splitter queries return null outputs with E_NOTIMPL when the active view is not a split
	/// root.
	/// </summary>
	int IVsSplitRoot.GetPane(PANETYPE nType, out IVsSplitPane ppiPane)
	{
		if (!(ActiveView is IVsSplitRoot))
		{
			ppiPane = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsSplitRoot)ActiveView).GetPane(nType, out ppiPane);
	}

	int IVsSplitRoot.GetRootSplitter(out IVsSplitter ppiSplitter)
	{
		if (!(ActiveView is IVsSplitRoot))
		{
			ppiSplitter = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsSplitRoot)ActiveView).GetRootSplitter(out ppiSplitter);
	}

	int IVsSplitRoot.GetWindowHandle(out IntPtr ppHwnd)
	{
		if (!(ActiveView is IVsSplitRoot))
		{
			ppHwnd = IntPtr.Zero;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsSplitRoot)ActiveView).GetWindowHandle(out ppHwnd);
	}

	/// <summary>
	/// Editor property reads and writes go to the active view's property container, if any.
	/// </summary>
	int IVsTextEditorPropertyContainer.GetProperty(VSEDITPROPID editProp, out object pvar)
	{
		if (!(ActiveView is IVsTextEditorPropertyContainer))
		{
			pvar = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextEditorPropertyContainer)ActiveView).GetProperty(editProp, out pvar);
	}

	int IVsTextEditorPropertyContainer.RemoveProperty(VSEDITPROPID editProp)
	{
		if (!(ActiveView is IVsTextEditorPropertyContainer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextEditorPropertyContainer)ActiveView).RemoveProperty(editProp);
	}

	int IVsTextEditorPropertyContainer.SetProperty(VSEDITPROPID editProp, object var)
	{
		if (!(ActiveView is IVsTextEditorPropertyContainer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextEditorPropertyContainer)ActiveView).SetProperty(editProp, var);
	}

	/// <summary>
	/// Toolbox support and item drops are decided by the active view.
	/// </summary>
	int IVsToolboxUser.IsSupported(Microsoft.VisualStudio.OLE.Interop.IDataObject pDO)
	{
		if (!(ActiveView is IVsToolboxUser))
			return VSConstants.E_NOTIMPL;
		return ((IVsToolboxUser)ActiveView).IsSupported(pDO);
	}

	int IVsToolboxUser.ItemPicked(Microsoft.VisualStudio.OLE.Interop.IDataObject pDO)
	{
		if (!(ActiveView is IVsToolboxUser))
			return VSConstants.E_NOTIMPL;
		return ((IVsToolboxUser)ActiveView).ItemPicked(pDO);
	}

	/// <summary>
	/// Frame notifications default to S_OK when the active view does not listen, so frame
	/// operations continue.
	/// </summary>
	int IVsWindowFrameNotify.OnDockableChange(int fDockable)
	{
		if (!(ActiveView is IVsWindowFrameNotify))
			return VSConstants.S_OK;
		return ((IVsWindowFrameNotify)ActiveView).OnDockableChange(fDockable);
	}

	int IVsWindowFrameNotify.OnMove()
	{
		if (!(ActiveView is IVsWindowFrameNotify))
			return VSConstants.S_OK;
		return ((IVsWindowFrameNotify)ActiveView).OnMove();
	}

	/// <summary>
	/// When shown, the pane resizes to the parent's client area and the provider contexts turn on.
	/// The factory context turns on only while an editor is visible and bound. Hiding reverses
	/// this. The notification is then forwarded to the active view.
	/// </summary>
	int IVsWindowFrameNotify.OnShow(int fShow)
	{
		if (fShow != 0)
		{
			WindowFrameRectSync();
			if (ActiveView != null)
				ServiceManager.Commands.Contexts[editor_factory_guid].Activate();
			ServiceManager.Commands.Contexts[connectionTypeName].Activate();
			ServiceManager.Commands.Contexts[providerSpecificTypeName].Activate();
		}
		else
		{
			if (ActiveView != null)
				ServiceManager.Commands.Contexts[editor_factory_guid].Deactivate();
			ServiceManager.Commands.Contexts[connectionTypeName].Deactivate();
			ServiceManager.Commands.Contexts[providerSpecificTypeName].Deactivate();
		}
		if (!(ActiveView is IVsWindowFrameNotify))
			return VSConstants.S_OK;
		return ((IVsWindowFrameNotify)ActiveView).OnShow(fShow);
	}

	int IVsWindowFrameNotify.OnSize()
	{
		if (!(ActiveView is IVsWindowFrameNotify))
			return VSConstants.S_OK;
		return ((IVsWindowFrameNotify)ActiveView).OnSize();
	}

	/// <summary>
	/// The active view is notified first and its result is ignored. The outline is then refreshed
	/// and the document closed. If the document throws OperationAbortedException,
	/// OLE_E_PROMPTSAVECANCELLED tells the shell the close was cancelled.
	/// </summary>
	int IVsWindowFrameNotify2.OnClose(ref uint pgrfSaveOptions)
	{
		if (ActiveView is IVsWindowFrameNotify2)
			((IVsWindowFrameNotify2)ActiveView).OnClose(ref pgrfSaveOptions);
		try
		{
			UpdateDataApplication();
			if (document != null)
				document.OnClose();
		}
		catch (OperationAbortedException)
		{
			return VSConstants.OLE_E_PROMPTSAVECANCELLED;
		}
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Buffer-level interfaces from here on forward to CodeWindow rather than ActiveView. They
	/// report E_NOTIMPL, with zero, null or empty outputs, whenever the bound buffer lacks the
	/// interface or the editor is hidden.
	/// </summary>
	int IVsBatchUpdate.FlushPendingUpdates(uint dwFlags)
	{
		if (!(CodeWindow is IVsBatchUpdate))
			return VSConstants.E_NOTIMPL;
		return ((IVsBatchUpdate)CodeWindow).FlushPendingUpdates(dwFlags);
	}

	/// <summary>
	/// Void notifications have no result to report, so without a target they simply return.
	/// </summary>
	void IVsCommitGestureSink.FlushCommitEventIfCurrentClusterIsOutermost()
	{
		if (!(CodeWindow is IVsCommitGestureSink))
			return;
		((IVsCommitGestureSink)CodeWindow).FlushCommitEventIfCurrentClusterIsOutermost();
	}

	void IVsCommitGestureSink.OnCommitGesture(uint pCommitGestureKind)
	{
		if (!(CodeWindow is IVsCommitGestureSink))
			return;
		((IVsCommitGestureSink)CodeWindow).OnCommitGesture(pCommitGestureKind);
	}

	/// <summary>
	/// Compound actions are forwarded one call at a time. Open and close pairs reach whichever
	/// buffer CodeWindow holds at each call.
	/// </summary>
	int IVsCompoundAction.AbortCompoundAction()
	{
		if (!(CodeWindow is IVsCompoundAction))
			return VSConstants.E_NOTIMPL;
		return ((IVsCompoundAction)CodeWindow).AbortCompoundAction();
	}

	int IVsCompoundAction.CloseCompoundAction()
	{
		if (!(CodeWindow is IVsCompoundAction))
			return VSConstants.E_NOTIMPL;
		return ((IVsCompoundAction)CodeWindow).CloseCompoundAction();
	}

	int IVsCompoundAction.FlushEditActions()
	{
		if (!(CodeWindow is IVsCompoundAction))
			return VSConstants.E_NOTIMPL;
		return ((IVsCompoundAction)CodeWindow).FlushEditActions();
	}

	int IVsCompoundAction.OpenCompoundAction(string pszDescription)
	{
		if (!(CodeWindow is IVsCompoundAction))
			return VSConstants.E_NOTIMPL;
		return ((IVsCompoundAction)CodeWindow).OpenCompoundAction(pszDescription);
	}

	int IVsCompoundViewChange.CloseCompoundViewChange()
	{
		if (!(CodeWindow is IVsCompoundViewChange))
			return VSConstants.E_NOTIMPL;
		return ((IVsCompoundViewChange)CodeWindow).CloseCompoundViewChange();
	}

	int IVsCompoundViewChange.OpenCompoundViewChange()
	{
		if (!(CodeWindow is IVsCompoundViewChange))
			return VSConstants.E_NOTIMPL;
		return ((IVsCompoundViewChange)CodeWindow).OpenCompoundViewChange();
	}

	/// <summary>
	/// File change suppression is passed to the buffer.
	/// </summary>
	int IVsDocDataFileChangeControl.IgnoreFileChanges(int fIgnore)
	{
		if (!(CodeWindow is IVsDocDataFileChangeControl))
			return VSConstants.E_NOTIMPL;
		return ((IVsDocDataFileChangeControl)CodeWindow).IgnoreFileChanges(fIgnore);
	}

	/// <summary>
	/// Snippet insertion needs a buffer that implements IVsExpansion. Otherwise no session is
	/// returned.
	/// </summary>
	int IVsExpansion.InsertExpansion(TextSpan pTS, TextSpan pTSInSurfaceBuffer, IVsExpansionClient pClient, Guid guidExpansionType, out IVsExpansionSession ppSession)
	{
		if (!(CodeWindow is IVsExpansion))
		{
			ppSession = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsExpansion)CodeWindow).InsertExpansion(pTS, pTSInSurfaceBuffer, pClient, guidExpansionType, out ppSession);
	}

	int IVsExpansion.InsertNamedExpansion(string pszTitle, string pszPath, TextSpan pTS, IVsExpansionClient pClient, Guid guidExpansionType, int fShowDisambiguationUI, out IVsExpansionSession ppSession)
	{
		if (!(CodeWindow is IVsExpansion))
		{
			ppSession = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsExpansion)CodeWindow).InsertNamedExpansion(pszTitle, pszPath, pTS, pClient, guidExpansionType, fShowDisambiguationUI, out ppSession);
	}

	int IVsExpansion.InsertSpecificExpansion(MSXML.IXMLDOMNode pSnippetNode, TextSpan pTS, IVsExpansionClient pClient, Guid guidExpansionType, string pszRelativePath, out IVsExpansionSession pSession)
	{
		if (!(CodeWindow is IVsExpansion))
		{
			pSession = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsExpansion)CodeWindow).InsertSpecificExpansion(pSnippetNode, pTS, pClient, guidExpansionType, pszRelativePath, out pSession);
	}

	/// <summary>
	/// Backup requests and the obsolete check both go to the buffer.
	/// </summary>
	int IVsFileBackup.BackupFile(string pszFilename)
	{
		if (!(CodeWindow is IVsFileBackup))
			return VSConstants.E_NOTIMPL;
		return ((IVsFileBackup)CodeWindow).BackupFile(pszFilename);
	}

	int IVsFileBackup.IsBackupFileObsolete(out int pfObsolete)
	{
		if (!(CodeWindow is IVsFileBackup))
		{
			pfObsolete = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsFileBackup)CodeWindow).IsBackupFileObsolete(out pfObsolete);
	}

	/// <summary>
	/// A full-text scan is opened, read and closed on the buffer. pfEOF is 0 when there is none.
	/// </summary>
	int IVsFullTextScanner.CloseFullTextScan()
	{
		if (!(CodeWindow is IVsFullTextScanner))
			return VSConstants.E_NOTIMPL;
		return ((IVsFullTextScanner)CodeWindow).CloseFullTextScan();
	}

	int IVsFullTextScanner.FullTextRead(out string pbstrNext, out int pfEOF)
	{
		if (!(CodeWindow is IVsFullTextScanner))
		{
			pbstrNext = string.Empty;
			pfEOF = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsFullTextScanner)CodeWindow).FullTextRead(out pbstrNext, out pfEOF);
	}

	int IVsFullTextScanner.OpenFullTextScan()
	{
		if (!(CodeWindow is IVsFullTextScanner))
			return VSConstants.E_NOTIMPL;
		return ((IVsFullTextScanner)CodeWindow).OpenFullTextScan();
	}

	/// <summary>
	/// The last change time comes from the buffer into the caller's array.
	/// </summary>
	int IVsLastChangeTimeProvider.GetLastChangeTime(Microsoft.VisualStudio.OLE.Interop.FILETIME[] pftLastChanged)
	{
		if (!(CodeWindow is IVsLastChangeTimeProvider))
			return VSConstants.E_NOTIMPL;
		return ((IVsLastChangeTimeProvider)CodeWindow).GetLastChangeTime(pftLastChanged);
	}

	/// <summary>
	/// Linked undo notifications go to the buffer.
	/// </summary>
	int IVsLinkedUndoClient.OnInterveningUnitBlockingLinkedUndo()
	{
		if (!(CodeWindow is IVsLinkedUndoClient))
			return VSConstants.E_NOTIMPL;
		return ((IVsLinkedUndoClient)CodeWindow).OnInterveningUnitBlockingLinkedUndo();
	}

	/// <summary>
	/// The language service is read from the query editor's text buffer when one exists, otherwise
	/// from CodeWindow. The cast requires the query editor to be a VsTextEditor.
	/// </summary>
	public int GetLanguageServiceID(out Guid pguidLangService)
	{
		if (VsCurrentEditor != null)
			return ((VsTextEditor)VsCurrentEditor).GetTextBuffer().GetLanguageServiceID(out pguidLangService);
		if (!(CodeWindow is IVsTextBuffer))
		{
			pguidLangService = Guid.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)CodeWindow).GetLanguageServiceID(out pguidLangService);
	}

	/// <summary>
	/// Explicit ITextBufferAdapter members call the public methods, so both interface paths share
	/// one implementation and one fallback.
	/// </summary>
	int ITextBufferAdapter.GetLanguageServiceID(out Guid pguidLangService)
	{
		return this.GetLanguageServiceID(out pguidLangService);
	}

	/// <summary>
	/// The last line and index use the same two-step source as the language service: query editor
	/// buffer first, then CodeWindow.
	/// </summary>
	public int GetLastLineIndex(out int piLine, out int piIndex)
	{
		if (VsCurrentEditor != null)
			return ((VsTextEditor)VsCurrentEditor).GetTextBuffer().GetLastLineIndex(out piLine, out piIndex);
		if (!(CodeWindow is IVsTextBuffer))
		{
			piLine = piIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)CodeWindow).GetLastLineIndex(out piLine, out piIndex);
	}

	int ITextBufferAdapter.GetLastLineIndex(out int piLine, out int piIndex)
	{
		return this.GetLastLineIndex(out piLine, out piIndex);
	}

	/// <summary>
	/// Line length also prefers the query editor's buffer, then CodeWindow.
	/// </summary>
	public int GetLengthOfLine(int iLine, out int piLength)
	{
		if (VsCurrentEditor != null)
			return ((VsTextEditor)VsCurrentEditor).GetTextBuffer().GetLengthOfLine(iLine, out piLength);
		if (!(CodeWindow is IVsTextBuffer))
		{
			piLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)CodeWindow).GetLengthOfLine(iLine, out piLength);
	}

	int ITextBufferAdapter.GetLengthOfLine(int iLine, out int piLength)
	{
		return this.GetLengthOfLine(iLine, out piLength);
	}

	/// <summary>
	/// With no buffer, the line count is 0 with S_OK rather than E_NOTIMPL, so callers see an empty
	/// buffer.
	/// </summary>
	public int GetLineCount(out int piLineCount)
	{
		if (!(CodeWindow is IVsTextBuffer))
		{
			piLineCount = 0;
			return VSConstants.S_OK;
		}
		return ((IVsTextBuffer)CodeWindow).GetLineCount(out piLineCount);
	}

	int ITextBufferAdapter.GetLineCount(out int piLineCount)
	{
		return this.GetLineCount(out piLineCount);
	}

	/// <summary>
	/// Position and line conversions use CodeWindow only, even when a query editor exists.
	/// </summary>
	public int GetLineIndexOfPosition(int iPosition, out int piLine, out int piColumn)
	{
		if (!(CodeWindow is IVsTextBuffer))
		{
			piLine = piColumn = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)CodeWindow).GetLineIndexOfPosition(iPosition, out piLine, out piColumn);
	}

	int ITextBufferAdapter.GetLineIndexOfPosition(int iPosition, out int piLine, out int piColumn)
	{
		return this.GetLineIndexOfPosition(iPosition, out piLine, out piColumn);
	}

	public int GetPositionOfLine(int iLine, out int piPosition)
	{
		if (!(CodeWindow is IVsTextBuffer))
		{
			piPosition = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)CodeWindow).GetPositionOfLine(iLine, out piPosition);
	}

	int ITextBufferAdapter.GetPositionOfLine(int iLine, out int piPosition)
	{
		return this.GetPositionOfLine(iLine, out piPosition);
	}

	public int GetPositionOfLineIndex(int iLine, int iIndex, out int piPosition)
	{
		if (!(CodeWindow is IVsTextBuffer))
		{
			piPosition = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)CodeWindow).GetPositionOfLineIndex(iLine, iIndex, out piPosition);
	}

	int ITextBufferAdapter.GetPositionOfLineIndex(int iLine, int iIndex, out int piPosition)
	{
		return this.GetPositionOfLineIndex(iLine, iIndex, out piPosition);
	}

	/// <summary>
	/// Size and state flags come from CodeWindow; without it, zero is returned with E_NOTIMPL.
	/// </summary>
	public int GetSize(out int piLength)
	{
		if (!(CodeWindow is IVsTextBuffer))
		{
			piLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)CodeWindow).GetSize(out piLength);
	}

	int ITextBufferAdapter.GetSize(out int piLength)
	{
		return this.GetSize(out piLength);
	}

	public int GetStateFlags(out uint pdwReadOnlyFlags)
	{
		if (!(CodeWindow is IVsTextBuffer))
		{
			pdwReadOnlyFlags = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)CodeWindow).GetStateFlags(out pdwReadOnlyFlags);
	}

	int ITextBufferAdapter.GetStateFlags(out uint pdwReadOnlyFlags)
	{
		return this.GetStateFlags(out pdwReadOnlyFlags);
	}

	/// <summary>
	/// The undo manager is taken from the buffer. A null result means undo cannot go through this
	/// pane.
	/// </summary>
	public int GetUndoManager(out IOleUndoManager ppUndoManager)
	{
		if (!(CodeWindow is IVsTextBuffer))
		{
			ppUndoManager = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)CodeWindow).GetUndoManager(out ppUndoManager);
	}

	int ITextBufferAdapter.GetUndoManager(out IOleUndoManager ppUndoManager)
	{
		return this.GetUndoManager(out ppUndoManager);
	}

	/// <summary>
	/// Initial content is written into the bound buffer.
	/// </summary>
	public int InitializeContent(string pszText, int iLength)
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).InitializeContent(pszText, iLength);
	}

	int ITextBufferAdapter.InitializeContent(string pszText, int iLength)
	{
		return this.InitializeContent(pszText, iLength);
	}

	/// <summary>
	/// A lock is taken on whatever CodeWindow holds at this call, and the matching unlock goes to
	/// CodeWindow at its own call.
	/// </summary>
	public int LockBuffer()
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).LockBuffer();
	}

	int ITextBufferAdapter.LockBuffer()
	{
		return this.LockBuffer();
	}

	public int LockBufferEx(uint dwFlags)
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).LockBufferEx(dwFlags);
	}

	int ITextBufferAdapter.LockBufferEx(uint dwFlags)
	{
		return this.LockBufferEx(dwFlags);
	}

	/// <summary>
	/// Reload passes the undoable flag to the buffer.
	/// </summary>
	public int Reload(int fUndoable)
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).Reload(fUndoable);
	}

	int ITextBufferAdapter.Reload(int fUndoable)
	{
		return this.Reload(fUndoable);
	}

	/// <summary>
	/// Reserved buffer slots are forwarded unchanged so the whole IVsTextBuffer surface maps onto
	/// the bound buffer.
	/// </summary>
	public int Reserved1()
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).Reserved1();
	}

	int ITextBufferAdapter.Reserved1()
	{
		return this.Reserved1();
	}

	public int Reserved10()
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).Reserved10();
	}

	int ITextBufferAdapter.Reserved10()
	{
		return this.Reserved10();
	}

	public int Reserved2()
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).Reserved2();
	}

	int ITextBufferAdapter.Reserved2()
	{
		return this.Reserved2();
	}

	public int Reserved3()
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).Reserved3();
	}

	int ITextBufferAdapter.Reserved3()
	{
		return this.Reserved3();
	}

	public int Reserved4()
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).Reserved4();
	}

	int ITextBufferAdapter.Reserved4()
	{
		return this.Reserved4();
	}

	public int Reserved5()
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).Reserved5();
	}

	int ITextBufferAdapter.Reserved5()
	{
		return this.Reserved5();
	}

	public int Reserved6()
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).Reserved6();
	}

	int ITextBufferAdapter.Reserved6()
	{
		return this.Reserved6();
	}

	public int Reserved7()
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).Reserved7();
	}

	int ITextBufferAdapter.Reserved7()
	{
		return this.Reserved7();
	}

	public int Reserved8()
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).Reserved8();
	}

	int ITextBufferAdapter.Reserved8()
	{
		return this.Reserved8();
	}

	public int Reserved9()
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).Reserved9();
	}

	int ITextBufferAdapter.Reserved9()
	{
		return this.Reserved9();
	}

	/// <summary>
	/// Setting the language service writes to CodeWindow only. Reading prefers the query editor's
	/// buffer, so a write and a later read can reach different buffers.
	/// </summary>
	public int SetLanguageServiceID(ref Guid guidLangService)
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).SetLanguageServiceID(ref guidLangService);
	}

	int ITextBufferAdapter.SetLanguageServiceID(ref Guid guidLangService)
	{
		return this.SetLanguageServiceID(ref guidLangService);
	}

	/// <summary>
	/// State flags, such as read-only bits, are set on the buffer.
	/// </summary>
	public int SetStateFlags(uint dwReadOnlyFlags)
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).SetStateFlags(dwReadOnlyFlags);
	}

	int ITextBufferAdapter.SetStateFlags(uint dwReadOnlyFlags)
	{
		return this.SetStateFlags(dwReadOnlyFlags);
	}

	public int UnlockBuffer()
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).UnlockBuffer();
	}

	int ITextBufferAdapter.UnlockBuffer()
	{
		return this.UnlockBuffer();
	}

	public int UnlockBufferEx(uint dwFlags)
	{
		if (!(CodeWindow is IVsTextBuffer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBuffer)CodeWindow).UnlockBufferEx(dwFlags);
	}

	int ITextBufferAdapter.UnlockBufferEx(uint dwFlags)
	{
		return this.UnlockBufferEx(dwFlags);
	}

	/// <summary>
	/// Change-tracking queries and suppression go to the buffer's IVsTextBufferEx.
	/// </summary>
	int IVsTextBufferEx.GetTrackChanges(out int pfTrackChanges)
	{
		if (!(CodeWindow is IVsTextBufferEx))
		{
			pfTrackChanges = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBufferEx)CodeWindow).GetTrackChanges(out pfTrackChanges);
	}

	int IVsTextBufferEx.SetTrackChangesSuppression(int fSuppress)
	{
		if (!(CodeWindow is IVsTextBufferEx))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBufferEx)CodeWindow).SetTrackChangesSuppression(fSuppress);
	}

	/// <summary>
	/// Extended initialization forwards the BUFFERINITEX array unchanged.
	/// </summary>
	int IVsTextBufferTempInit.InitializeContentEx(BUFFERINITEX[] pBufferInit)
	{
		if (!(CodeWindow is IVsTextBufferTempInit))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextBufferTempInit)CodeWindow).InitializeContentEx(pBufferInit);
	}

	/// <summary>
	/// Colour state per line and recolouring requests go to the buffer.
	/// </summary>
	int IVsTextColorState.GetColorStateAtStartOfLine(int iLine, out int pdwState)
	{
		if (!(CodeWindow is IVsTextColorState))
		{
			pdwState = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextColorState)CodeWindow).GetColorStateAtStartOfLine(iLine, out pdwState);
	}

	int IVsTextColorState.ReColorizeLines(int iFirstLine, int iLastLine)
	{
		if (!(CodeWindow is IVsTextColorState))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextColorState)CodeWindow).ReColorizeLines(iFirstLine, iLastLine);
	}

	/// <summary>
	/// Range search inside the buffer. pfFound and piFoundLine are both 0 when there is no buffer.
	/// </summary>
	int IVsTextFind.Find(string szToFind, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int iFlags, out int pfFound, out int piFoundLine)
	{
		if (!(CodeWindow is IVsTextFind))
		{
			pfFound = piFoundLine = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextFind)CodeWindow).Find(szToFind, iStartLine, iStartIndex, iEndLine, iEndIndex, iFlags, out pfFound, out piFoundLine);
	}

	/// <summary>
	/// The event cookie comes from the buffer. UnadviseTextImageEvents must reach the same buffer
	/// for the cookie to match.
	/// </summary>
	int IVsTextImage.AdviseTextImageEvents(IVsTextImageEvents pSink, out uint pdwCookie)
	{
		if (!(CodeWindow is IVsTextImage))
		{
			pdwCookie = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)CodeWindow).AdviseTextImageEvents(pSink, out pdwCookie);
	}

	int IVsTextImage.GetCharSize(out int piCharSize)
	{
		if (!(CodeWindow is IVsTextImage))
		{
			piCharSize = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)CodeWindow).GetCharSize(out piCharSize);
	}

	/// <summary>
	/// Line data from GetLine is released through ReleaseLine, both on CodeWindow.
	/// </summary>
	int IVsTextImage.GetLine(uint dwLockCookie, int iLine, int iStartIndex, int iEndIndex, LINEDATAEX[] pLineData)
	{
		if (!(CodeWindow is IVsTextImage))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextImage)CodeWindow).GetLine(dwLockCookie, iLine, iStartIndex, iEndIndex, pLineData);
	}

	int IVsTextImage.GetLineLength(int iLine, out int piTextLength)
	{
		if (!(CodeWindow is IVsTextImage))
		{
			piTextLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)CodeWindow).GetLineLength(iLine, out piTextLength);
	}

	int IVsTextImage.GetLineSize(out int piLineSize)
	{
		if (!(CodeWindow is IVsTextImage))
		{
			piLineSize = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)CodeWindow).GetLineSize(out piLineSize);
	}

	int IVsTextImage.GetOffsetOfTextAddress(TextAddress rsaText, out int piOffset)
	{
		if (!(CodeWindow is IVsTextImage))
		{
			piOffset = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)CodeWindow).GetOffsetOfTextAddress(rsaText, out piOffset);
	}

	int IVsTextImage.GetSpanLength(TextSpan[] pSpan, out int piLength)
	{
		if (!(CodeWindow is IVsTextImage))
		{
			piLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)CodeWindow).GetSpanLength(pSpan, out piLength);
	}

	int IVsTextImage.GetText(TextSpan[] pSpan, int iCharOffset, ushort[] pszText)
	{
		if (!(CodeWindow is IVsTextImage))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextImage)CodeWindow).GetText(pSpan, iCharOffset, pszText);
	}

	int IVsTextImage.GetTextAddressOfOffset(int iOffset, TextAddress[] prsaPtText)
	{
		if (!(CodeWindow is IVsTextImage))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextImage)CodeWindow).GetTextAddressOfOffset(iOffset, prsaPtText);
	}

	/// <summary>
	/// Text of a span as a string, empty when there is no buffer.
	/// </summary>
	int IVsTextImage.GetTextBSTR(TextSpan[] pSpan, out string pBSTR)
	{
		if (!(CodeWindow is IVsTextImage))
		{
			pBSTR = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)CodeWindow).GetTextBSTR(pSpan, out pBSTR);
	}

	/// <summary>
	/// Image locks follow the same per-call forwarding as buffer locks.
	/// </summary>
	int IVsTextImage.LockImage(uint dwFlags)
	{
		if (!(CodeWindow is IVsTextImage))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextImage)CodeWindow).LockImage(dwFlags);
	}

	int IVsTextImage.ReleaseLine(LINEDATAEX[] pLineData)
	{
		if (!(CodeWindow is IVsTextImage))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextImage)CodeWindow).ReleaseLine(pLineData);
	}

	int IVsTextImage.Replace(uint dwFlags, TextSpan[] pspanReplace, int cchText, string pszText, TextSpan[] pspanActual)
	{
		if (!(CodeWindow is IVsTextImage))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextImage)CodeWindow).Replace(dwFlags, pspanReplace, cchText, pszText, pspanActual);
	}

	int IVsTextImage.UnadviseTextImageEvents(uint dwCookie)
	{
		if (!(CodeWindow is IVsTextImage))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextImage)CodeWindow).UnadviseTextImageEvents(dwCookie);
	}

	int IVsTextImage.UnlockImage(uint dwFlags)
	{
		if (!(CodeWindow is IVsTextImage))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextImage)CodeWindow).UnlockImage(dwFlags);
	}

	/// <summary>
	/// End-of-line queries for the image interface return 0 or empty when unsupported.
	/// </summary>
	int IVsTextImage2.GetEolLengthEx(LINEDATAEX[] pLineData, out uint pcchEolLength)
	{
		if (!(CodeWindow is IVsTextImage2))
		{
			pcchEolLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage2)CodeWindow).GetEolLengthEx(pLineData, out pcchEolLength);
	}

	int IVsTextImage2.GetEolTextEx(LINEDATAEX[] pLineData, out string pbstrEol)
	{
		if (!(CodeWindow is IVsTextImage2))
		{
			pbstrEol = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage2)CodeWindow).GetEolTextEx(pLineData, out pbstrEol);
	}

	int IVsTextImage2.GetEolTypeEx(LINEDATAEX[] pLineData, out uint peolType)
	{
		if (!(CodeWindow is IVsTextImage2))
		{
			peolType = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage2)CodeWindow).GetEolTypeEx(pLineData, out peolType);
	}

	/// <summary>
	/// Layer coordinate mapping returns line and index 0 when the buffer is not a layer.
	/// </summary>
	int IVsTextLayer.BaseLineIndexToLocal(int iBaseLine, int iBaseIndex, out int piLocalLine, out int piLocalIndex)
	{
		if (!(CodeWindow is IVsTextLayer))
		{
			piLocalLine = piLocalIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)CodeWindow).BaseLineIndexToLocal(iBaseLine, iBaseIndex, out piLocalLine, out piLocalIndex);
	}

	int IVsTextLayer.CanReplaceLines(int iStartLine, int iStartCol, int iEndLine, int iEndCol, int cchCount)
	{
		if (!(CodeWindow is IVsTextLayer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextLayer)CodeWindow).CanReplaceLines(iStartLine, iStartCol, iEndLine, iEndCol, cchCount);
	}

	int IVsTextLayer.CopyLineText(int iStartLine, int iStartCol, int iEndLine, int iEndCol, IntPtr pszBuf, ref int pcchBuf)
	{
		if (!(CodeWindow is IVsTextLayer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextLayer)CodeWindow).CopyLineText(iStartLine, iStartCol, iEndLine, iEndCol, pszBuf, ref pcchBuf);
	}

	int IVsTextLayer.CreateTrackingPoint(int iLine, int iCol, out IVsTextTrackingPoint pLTextTrackingPoint)
	{
		if (!(CodeWindow is IVsTextLayer))
		{
			pLTextTrackingPoint = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)CodeWindow).CreateTrackingPoint(iLine, iCol, out pLTextTrackingPoint);
	}

	int IVsTextLayer.DeeperLayerLineIndexToLocal(uint dwLockCookie, IVsTextLayer pDeeperLayer, int iDeeperLine, int iDeeperIndex, out int piLocalLine, out int piLocalIndex)
	{
		if (!(CodeWindow is IVsTextLayer))
		{
			piLocalLine = piLocalIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)CodeWindow).DeeperLayerLineIndexToLocal(dwLockCookie, pDeeperLayer, iDeeperLine, iDeeperIndex, out piLocalLine, out piLocalIndex);
	}

	int IVsTextLayer.EnumLayerMarkers(int iStartLine, int iStartCol, int iEndLine, int iEndCol, int fRequired, uint dwItemTypeMask, out IVsEnumLayerMarkers ppEnum)
	{
		if (!(CodeWindow is IVsTextLayer))
		{
			ppEnum = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)CodeWindow).EnumLayerMarkers(iStartLine, iStartCol, iEndLine, iEndCol, fRequired, dwItemTypeMask, out ppEnum);
	}

	int IVsTextLayer.GetBaseBuffer(out IVsTextLines ppBase)
	{
		if (!(CodeWindow is IVsTextLayer))
		{
			ppBase = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)CodeWindow).GetBaseBuffer(out ppBase);
	}

	int IVsTextLayer.GetLastLineIndex(out int piLine, out int piIndex)
	{
		if (!(CodeWindow is IVsTextLayer))
		{
			piLine = piIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)CodeWindow).GetLastLineIndex(out piLine, out piIndex);
	}

	int IVsTextLayer.GetLengthOfLine(int iLine, out int piLength)
	{
		if (!(CodeWindow is IVsTextLayer))
		{
			piLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)CodeWindow).GetLengthOfLine(iLine, out piLength);
	}

	int IVsTextLayer.GetLineCount(out int piLines)
	{
		if (!(CodeWindow is IVsTextLayer))
		{
			piLines = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)CodeWindow).GetLineCount(out piLines);
	}

	/// <summary>
	/// Line data fetched here must be released through ReleaseLineDataEx on the same layer.
	/// </summary>
	int IVsTextLayer.GetLineDataEx(uint dwLockCookie, int iLine, int iStartIndex, int iEndIndex, LINEDATAEX[] pLineData, MARKERDATA[] pMarkerData)
	{
		if (!(CodeWindow is IVsTextLayer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextLayer)CodeWindow).GetLineDataEx(dwLockCookie, iLine, iStartIndex, iEndIndex, pLineData, pMarkerData);
	}

	int IVsTextLayer.GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf)
	{
		if (!(CodeWindow is IVsTextLayer))
		{
			pbstrBuf = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)CodeWindow).GetLineText(iStartLine, iStartIndex, iEndLine, iEndIndex, out pbstrBuf);
	}

	/// <summary>
	/// Marker data from a layer is filled into the caller's array and freed with ReleaseMarkerData.
	/// </summary>
	int IVsTextLayer.GetMarkerData(int iMarker, int fTakeAddRef, MARKERDATA[] pMarkerData)
	{
		if (!(CodeWindow is IVsTextLayer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextLayer)CodeWindow).GetMarkerData(iMarker, fTakeAddRef, pMarkerData);
	}

	int IVsTextLayer.LocalLineIndexToBase(int iLocalLine, int iLocalIndex, out int piBaseLine, out int piBaseIndex)
	{
		if (!(CodeWindow is IVsTextLayer))
		{
			piBaseLine = piBaseIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)CodeWindow).LocalLineIndexToBase(iLocalLine, iLocalIndex, out piBaseLine, out piBaseIndex);
	}

	int IVsTextLayer.LocalLineIndexToDeeperLayer(IVsTextLayer pDeeperLayer, int iLocalLine, int iLocalIndex, out int piDeeperLine, out int piDeeperIndex)
	{
		if (!(CodeWindow is IVsTextLayer))
		{
			piDeeperLine = piDeeperIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)CodeWindow).LocalLineIndexToDeeperLayer(pDeeperLayer, iLocalLine, iLocalIndex, out piDeeperLine, out piDeeperIndex);
	}

	int IVsTextLayer.LockBufferEx(uint dwFlags)
	{
		if (!(CodeWindow is IVsTextLayer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextLayer)CodeWindow).LockBufferEx(dwFlags);
	}

	int IVsTextLayer.MapLocalSpansToTextOriginatingLayer(uint dwFlags, IVsEnumTextSpans lpApiSpans, out IVsTextLayer ppTextOrgLayer, out IVsEnumTextSpans ppTextOrgApiSpansBase)
	{
		if (!(CodeWindow is IVsTextLayer))
		{
			ppTextOrgLayer = null;
			ppTextOrgApiSpansBase = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)CodeWindow).MapLocalSpansToTextOriginatingLayer(dwFlags, lpApiSpans, out ppTextOrgLayer, out ppTextOrgApiSpansBase);
	}

	int IVsTextLayer.ReleaseLineDataEx(LINEDATAEX[] pLineData)
	{
		if (!(CodeWindow is IVsTextLayer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextLayer)CodeWindow).ReleaseLineDataEx(pLineData);
	}

	int IVsTextLayer.ReleaseMarkerData(MARKERDATA[] pMarkerData)
	{
		if (!(CodeWindow is IVsTextLayer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextLayer)CodeWindow).ReleaseMarkerData(pMarkerData);
	}

	/// <summary>
	/// Replacing text passes the native text pointer and length unchanged. ptsChanged receives the
	/// span actually changed.
	/// </summary>
	int IVsTextLayer.ReplaceLines(int iStartLine, int iStartCol, int iEndLine, int iEndCol, IntPtr pszText, int cchText, TextSpan[] ptsChanged)
	{
		if (!(CodeWindow is IVsTextLayer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextLayer)CodeWindow).ReplaceLines(iStartLine, iStartCol, iEndLine, iEndCol, pszText, cchText, ptsChanged);
	}

	int IVsTextLayer.ReplaceLinesEx(uint dwFlags, int iStartLine, int iStartCol, int iEndLine, int iEndCol, IntPtr pszText, int cchText, TextSpan[] ptsChanged)
	{
		if (!(CodeWindow is IVsTextLayer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextLayer)CodeWindow).ReplaceLinesEx(dwFlags, iStartLine, iStartCol, iEndLine, iEndCol, pszText, cchText, ptsChanged);
	}

	int IVsTextLayer.UnlockBufferEx(uint dwFlags)
	{
		if (!(CodeWindow is IVsTextLayer))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextLayer)CodeWindow).UnlockBufferEx(dwFlags);
	}

	/// <summary>
	/// The Layer2 end-of-line queries mirror the IVsTextImage2 ones, with the same defaults.
	/// </summary>
	int IVsTextLayer2.GetEolLengthEx(LINEDATAEX[] pLineData, out uint pcchEolLength)
	{
		if (!(CodeWindow is IVsTextLayer2))
		{
			pcchEolLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer2)CodeWindow).GetEolLengthEx(pLineData, out pcchEolLength);
	}

	int IVsTextLayer2.GetEolTextEx(LINEDATAEX[] pLineData, out string pbstrEol)
	{
		if (!(CodeWindow is IVsTextLayer2))
		{
			pbstrEol = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer2)CodeWindow).GetEolTextEx(pLineData, out pbstrEol);
	}

	int IVsTextLayer2.GetEolTypeEx(LINEDATAEX[] pLineData, out uint peolType)
	{
		if (!(CodeWindow is IVsTextLayer2))
		{
			peolType = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer2)CodeWindow).GetEolTypeEx(pLineData, out peolType);
	}

	/// <summary>
	/// IVsTextLines members are forwarded through the IVsTextLinesNative alias. CodeWindow must
	/// therefore implement that interface, not only IVsTextLines.
	/// </summary>
	public int AdviseTextLinesEvents(IVsTextLinesEvents pSink, out uint pdwCookie)
	{
		if (!(CodeWindow is ITextBufferAdapter))
		{
			pdwCookie = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)CodeWindow).AdviseTextLinesEvents(pSink, out pdwCookie);
	}

	/// <summary>
	/// CanReplaceLines has one public body. The two explicit implementations below route both
	/// interfaces to it.
	/// </summary>
	public int CanReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int cchCount)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).CanReplaceLines(iStartLine, iStartIndex, iEndLine, iEndIndex, cchCount);
	}

	int ITextBufferAdapter.CanReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int cchCount)
	{
		return this.CanReplaceLines(iStartLine, iStartIndex, iEndLine, iEndIndex, cchCount);
	}

	int IVsTextLines.CanReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int cchCount)
	{
		return this.CanReplaceLines(iStartLine, iStartIndex, iEndLine, iEndIndex, cchCount);
	}

	/// <summary>
	/// The buffer copies line text into the native buffer and updates pcchBuf with the count.
	/// </summary>
	public int CopyLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszBuf, ref int pcchBuf)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).CopyLineText(iStartLine, iStartIndex, iEndLine, iEndIndex, pszBuf, ref pcchBuf);
	}

	/// <summary>
	/// Edit and text points are created by the buffer and returned as plain objects.
	/// </summary>
	public int CreateEditPoint(int iLine, int iCol, out object ppEditPoint)
	{
		if (!(CodeWindow is ITextBufferAdapter))
		{
			ppEditPoint = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)CodeWindow).CreateEditPoint(iLine, iCol, out ppEditPoint);
	}

	/// <summary>
	/// This overload uses the query editor's text buffer when one exists and CodeWindow otherwise,
	/// and returns the marker as a raw pointer.
	/// </summary>
	public int CreateLineMarker(int iMarkerType, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IVsTextMarkerClient pClient, IntPtr[] ppMarker)
	{
		if (VsCurrentEditor != null)
			return (((VsTextEditor)VsCurrentEditor).GetTextBuffer() as ITextBufferAdapter).CreateLineMarker(iMarkerType, iStartLine, iStartIndex, iEndLine, iEndIndex, pClient, ppMarker);
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).CreateLineMarker(iMarkerType, iStartLine, iStartIndex, iEndLine, iEndIndex, pClient, ppMarker);
	}

	/// <summary>
	/// The overload that returns IVsTextLineMarker objects returns E_NOTIMPL with no other action.
	/// Markers are created only through the pointer overload.
	/// </summary>
	public int CreateLineMarker(int iMarkerType, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IVsTextMarkerClient pClient, IVsTextLineMarker[] ppMarker)
	{
		return VSConstants.E_NOTIMPL;
	}

	public int CreateTextPoint(int iLine, int iIndex, out object ppTextPoint)
	{
		if (!(CodeWindow is ITextBufferAdapter))
		{
			ppTextPoint = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)CodeWindow).CreateTextPoint(iLine, iIndex, out ppTextPoint);
	}

	/// <summary>
	/// Marker enumeration and lookup by position go to CodeWindow.
	/// </summary>
	public int EnumMarkers(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int iMarkerType, uint dwFlags, out IVsEnumLineMarkers ppEnum)
	{
		if (!(CodeWindow is ITextBufferAdapter))
		{
			ppEnum = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)CodeWindow).EnumMarkers(iStartLine, iStartIndex, iEndLine, iEndIndex, iMarkerType, dwFlags, out ppEnum);
	}

	public int FindMarkerByLineIndex(int iMarkerType, int iLine, int iCol, uint dwFlags, out IVsTextLineMarker ppMarker)
	{
		if (!(CodeWindow is ITextBufferAdapter))
		{
			ppMarker = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)CodeWindow).FindMarkerByLineIndex(iMarkerType, iLine, iCol, dwFlags, out ppMarker);
	}

	/// <summary>
	/// Line data from GetLineData is freed with ReleaseLineData. The Ex variants pair the same way.
	/// </summary>
	public int GetLineData(int iLine, LINEDATA[] pLineData, MARKERDATA[] pMarkerData)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).GetLineData(iLine, pLineData, pMarkerData);
	}

	public int GetLineDataEx(uint dwLockCookie, int iLine, int iStartIndex, int iEndIndex, LINEDATAEX[] pLineData, MARKERDATA[] pMarkerData)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).GetLineDataEx(dwLockCookie, iLine, iStartIndex, iEndIndex, pLineData, pMarkerData);
	}

	int ITextBufferAdapter.GetLineDataEx(uint dwLockCookie, int iLine, int iStartIndex, int iEndIndex, LINEDATAEX[] pLineData, MARKERDATA[] pMarkerData)
	{
		return this.GetLineDataEx(dwLockCookie, iLine, iStartIndex, iEndIndex, pLineData, pMarkerData);
	}

	int IVsTextLines.GetLineDataEx(uint dwLockCookie, int iLine, int iStartIndex, int iEndIndex, LINEDATAEX[] pLineData, MARKERDATA[] pMarkerData)
	{
		return this.GetLineDataEx(dwLockCookie, iLine, iStartIndex, iEndIndex, pLineData, pMarkerData);
	}

	public int GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf)
	{
		if (!(CodeWindow is ITextBufferAdapter))
		{
			pbstrBuf = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)CodeWindow).GetLineText(iStartLine, iStartIndex, iEndLine, iEndIndex, out pbstrBuf);
	}

	/// <summary>
	/// GetMarkerData has one public body shared by both explicit interface implementations.
	/// </summary>
	public int GetMarkerData(int iTopLine, int iBottomLine, MARKERDATA[] pMarkerData)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).GetMarkerData(iTopLine, iBottomLine, pMarkerData);
	}

	int ITextBufferAdapter.GetMarkerData(int iTopLine, int iBottomLine, MARKERDATA[] pMarkerData)
	{
		return this.GetMarkerData(iTopLine, iBottomLine, pMarkerData);
	}

	int IVsTextLines.GetMarkerData(int iTopLine, int iBottomLine, MARKERDATA[] pMarkerData)
	{
		return this.GetMarkerData(iTopLine, iBottomLine, pMarkerData);
	}

	/// <summary>
	/// Pair extents, such as matching brackets, are computed by the buffer into the two span
	/// arrays.
	/// </summary>
	public int GetPairExtents(TextSpan[] pSpanReplace, TextSpan[] pAuxillarySpan)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).GetPairExtents(pSpanReplace, pAuxillarySpan);
	}

	/// <summary>
	/// The reserved IVsTextLines slot is forwarded unchanged.
	/// </summary>
	public int IVsTextLinesReserved1(int iLine, LINEDATA[] pLineData, int fTakeAddRef)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).IVsTextLinesReserved1(iLine, pLineData, fTakeAddRef);
	}

	public int ReleaseLineData(LINEDATA[] pLineData)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).ReleaseLineData(pLineData);
	}

	public int ReleaseLineDataEx(LINEDATAEX[] pLineData)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).ReleaseLineDataEx(pLineData);
	}

	int ITextBufferAdapter.ReleaseLineDataEx(LINEDATAEX[] pLineData)
	{
		return this.ReleaseLineDataEx(pLineData);
	}

	int IVsTextLines.ReleaseLineDataEx(LINEDATAEX[] pLineData)
	{
		return this.ReleaseLineDataEx(pLineData);
	}

	public int ReleaseMarkerData(MARKERDATA[] pMarkerData)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).ReleaseMarkerData(pMarkerData);
	}

	int ITextBufferAdapter.ReleaseMarkerData(MARKERDATA[] pMarkerData)
	{
		return this.ReleaseMarkerData(pMarkerData);
	}

	int IVsTextLines.ReleaseMarkerData(MARKERDATA[] pMarkerData)
	{
		return this.ReleaseMarkerData(pMarkerData);
	}

	/// <summary>
	/// ReloadLines and ReplaceLines take the same arguments and both go to CodeWindow, each to its
	/// own buffer method.
	/// </summary>
	public int ReloadLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int cchText, TextSpan[] pChangedSpan)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).ReloadLines(iStartLine, iStartIndex, iEndLine, iEndIndex, pszText, cchText, pChangedSpan);
	}

	public int ReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int cchText, TextSpan[] pChangedSpan)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).ReplaceLines(iStartLine, iStartIndex, iEndLine, iEndIndex, pszText, cchText, pChangedSpan);
	}

	int ITextBufferAdapter.ReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int cchText, TextSpan[] pChangedSpan)
	{
		return this.ReplaceLines(iStartLine, iStartIndex, iEndLine, iEndIndex, pszText, cchText, pChangedSpan);
	}

	int IVsTextLines.ReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int cchText, TextSpan[] pChangedSpan)
	{
		return this.ReplaceLines(iStartLine, iStartIndex, iEndLine, iEndIndex, pszText, cchText, pChangedSpan);
	}

	/// <summary>
	/// ReplaceLinesEx forwards its parameters in their given order, together with the flags.
	/// </summary>
	public int ReplaceLinesEx(uint dwFlags, int iStartLine, int iStartLine2, int iEndLine, int iEndLine2, IntPtr pszText, int cchText, TextSpan[] pChangedSpan)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).ReplaceLinesEx(dwFlags, iStartLine, iStartLine2, iEndLine, iEndLine2, pszText, cchText, pChangedSpan);
	}

	int ITextBufferAdapter.ReplaceLinesEx(uint dwFlags, int iStartLine, int iStartLine2, int iEndLine, int iEndLine2, IntPtr pszText, int cchText, TextSpan[] pChangedSpan)
	{
		return this.ReplaceLinesEx(dwFlags, iStartLine, iStartLine2, iEndLine, iEndLine2, pszText, cchText, pChangedSpan);
	}

	int IVsTextLines.ReplaceLinesEx(uint dwFlags, int iStartLine, int iStartLine2, int iEndLine, int iEndLine2, IntPtr pszText, int cchText, TextSpan[] pChangedSpan)
	{
		return this.ReplaceLinesEx(dwFlags, iStartLine, iStartLine2, iEndLine, iEndLine2, pszText, cchText, pChangedSpan);
	}

	/// <summary>
	/// The unadvise cookie must come from AdviseTextLinesEvents on the same buffer.
	/// </summary>
	public int UnadviseTextLinesEvents(uint dwCookie)
	{
		if (!(CodeWindow is ITextBufferAdapter))
			return VSConstants.E_NOTIMPL;
		return ((ITextBufferAdapter)CodeWindow).UnadviseTextLinesEvents(dwCookie);
	}

	int ITextBufferAdapter.UnadviseTextLinesEvents(uint dwCookie)
	{
		return this.UnadviseTextLinesEvents(dwCookie);
	}

	int IVsTextLines.UnadviseTextLinesEvents(uint dwCookie)
	{
		return this.UnadviseTextLinesEvents(dwCookie);
	}

	/// <summary>
	/// The IVsTextLines2 end-of-line members behave like the Image2 and Layer2 ones.
	/// </summary>
	int IVsTextLines2.GetEolLengthEx(LINEDATAEX[] pLineData, out uint pcchEolLength)
	{
		if (!(CodeWindow is IVsTextLines2))
		{
			pcchEolLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLines2)CodeWindow).GetEolLengthEx(pLineData, out pcchEolLength);
	}

	int IVsTextLines2.GetEolTextEx(LINEDATAEX[] pLineData, out string pbstrEol)
	{
		if (!(CodeWindow is IVsTextLines2))
		{
			pbstrEol = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLines2)CodeWindow).GetEolTextEx(pLineData, out pbstrEol);
	}

	int IVsTextLines2.GetEolTypeEx(LINEDATAEX[] pLineData, out uint peolType)
	{
		if (!(CodeWindow is IVsTextLines2))
		{
			peolType = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLines2)CodeWindow).GetEolTypeEx(pLineData, out peolType);
	}

	/// <summary>
	/// Replace notifications are passed to the buffer when it listens for them.
	/// </summary>
	int IVsTextReplaceEvents.OnReplace(ChangeInput[] pCIArray)
	{
		if (!(CodeWindow is IVsTextReplaceEvents))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextReplaceEvents)CodeWindow).OnReplace(pCIArray);
	}

	/// <summary>
	/// A scan is opened with OpenScan, read until pfEOF is set, and closed with CloseScan, all on
	/// CodeWindow.
	/// </summary>
	int IVsTextScanner.CloseScan()
	{
		if (!(CodeWindow is IVsTextScanner))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextScanner)CodeWindow).CloseScan();
	}

	int IVsTextScanner.OpenScan()
	{
		if (!(CodeWindow is IVsTextScanner))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextScanner)CodeWindow).OpenScan();
	}

	int IVsTextScanner.Read(out string pbstrNext, out int pfEOF)
	{
		if (!(CodeWindow is IVsTextScanner))
		{
			pbstrNext = string.Empty;
			pfEOF = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextScanner)CodeWindow).Read(out pbstrNext, out pfEOF);
	}

	/// <summary>
	/// Stream events follow the cookie pairing of the line events: advise and unadvise must reach
	/// the same buffer.
	/// </summary>
	int IVsTextStream.AdviseTextStreamEvents(IVsTextStreamEvents pSink, out uint pdwCookie)
	{
		if (!(CodeWindow is IVsTextStream))
		{
			pdwCookie = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)CodeWindow).AdviseTextStreamEvents(pSink, out pdwCookie);
	}

	/// <summary>
	/// Stream-based editing uses character positions instead of line and index. Each call goes to
	/// the buffer's IVsTextStream.
	/// </summary>
	int IVsTextStream.CanReplaceStream(int iPosition, int iLength, int cbText)
	{
		if (!(CodeWindow is IVsTextStream))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextStream)CodeWindow).CanReplaceStream(iPosition, iLength, cbText);
	}

	int IVsTextStream.CreateEditPoint(int iPosition, out object ppEditPoint)
	{
		if (!(CodeWindow is IVsTextStream))
		{
			ppEditPoint = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)CodeWindow).CreateEditPoint(iPosition, out ppEditPoint);
	}

	int IVsTextStream.CreateStreamMarker(int iMarkerType, int iPosition, int iLength, IVsTextMarkerClient pClient, IVsTextStreamMarker[] ppMarker)
	{
		if (!(CodeWindow is IVsTextStream))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextStream)CodeWindow).CreateStreamMarker(iMarkerType, iPosition, iLength, pClient, ppMarker);
	}

	int IVsTextStream.CreateTextPoint(int iPosition, out object ppTextPoint)
	{
		if (!(CodeWindow is IVsTextStream))
		{
			ppTextPoint = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)CodeWindow).CreateTextPoint(iPosition, out ppTextPoint);
	}

	int IVsTextStream.EnumMarkers(int iPosition, int iLength, int iMarkerType, uint dwFlags, out IVsEnumStreamMarkers ppEnum)
	{
		if (!(CodeWindow is IVsTextStream))
		{
			ppEnum = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)CodeWindow).EnumMarkers(iPosition, iLength, iMarkerType, dwFlags, out ppEnum);
	}

	int IVsTextStream.FindMarkerByPosition(int iMarkerType, int iPosition, uint dwFlags, out IVsTextStreamMarker ppMarker)
	{
		if (!(CodeWindow is IVsTextStream))
		{
			ppMarker = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)CodeWindow).FindMarkerByPosition(iMarkerType, iPosition, dwFlags, out ppMarker);
	}

	int IVsTextStream.GetStream(int iPosition, int iLength, IntPtr pszText)
	{
		if (!(CodeWindow is IVsTextStream))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextStream)CodeWindow).GetStream(iPosition, iLength, pszText);
	}

	int IVsTextStream.ReloadStream(int iPosition, int iLength, IntPtr pszText, int cbText)
	{
		if (!(CodeWindow is IVsTextStream))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextStream)CodeWindow).ReloadStream(iPosition, iLength, pszText, cbText);
	}

	int IVsTextStream.ReplaceStream(int iPosition, int iLength, IntPtr pszText, int cbText)
	{
		if (!(CodeWindow is IVsTextStream))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextStream)CodeWindow).ReplaceStream(iPosition, iLength, pszText, cbText);
	}

	int IVsTextStream.ReplaceStreamEx(uint dwFlags, int iPosition, int iLength, IntPtr pszText, int cbText, out int cbInserted)
	{
		if (!(CodeWindow is IVsTextStream))
		{
			cbInserted = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)CodeWindow).ReplaceStreamEx(dwFlags, iPosition, iLength, pszText, cbText, out cbInserted);
	}

	int IVsTextStream.UnadviseTextStreamEvents(uint dwCookie)
	{
		if (!(CodeWindow is IVsTextStream))
			return VSConstants.E_NOTIMPL;
		return ((IVsTextStream)CodeWindow).UnadviseTextStreamEvents(dwCookie);
	}

	/// <summary>
	/// Notice of a closing undo cluster is passed to the buffer when it implements the interface;
	/// otherwise it is dropped.
	/// </summary>
	void IVsUndoRedoClusterWithCommitEvents.OnUndoRedoClusterClosingWithCommitGesture(uint pCommitGestureKind, TextSpan[] pSpanCommitted)
	{
		if (!(CodeWindow is IVsUndoRedoClusterWithCommitEvents))
			return;
		((IVsUndoRedoClusterWithCommitEvents)CodeWindow).OnUndoRedoClusterClosingWithCommitGesture(pCommitGestureKind, pSpanCommitted);
	}

	/// <summary>
	/// The IDocument key is answered by the pane itself with the document. Next the bound editor's
	/// own data is tried, and only then CodeWindow. For example, the IDocument GUID always yields
	/// the document, even when no editor is bound.
	/// </summary>
	int IVsUserData.GetData(ref Guid guidKey, out object pvtData)
	{
		if (guidKey == typeof(IDocument).GUID)
		{
			pvtData = document;
			return VSConstants.S_OK;
		}
		if (vs_user_data != null && vs_user_data.GetData(ref guidKey, out pvtData) == VSConstants.S_OK)
			return VSConstants.S_OK;
		if (!(CodeWindow is IVsUserData))
		{
			pvtData = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsUserData)CodeWindow).GetData(ref guidKey, out pvtData);
	}

	/// <summary>
	/// Writes go only to CodeWindow and never to the bound editor, unlike reads, which try the
	/// editor first.
	/// </summary>
	int IVsUserData.SetData(ref Guid guidKey, object vtData)
	{
		if (!(CodeWindow is IVsUserData))
			return VSConstants.E_NOTIMPL;
		return ((IVsUserData)CodeWindow).SetData(ref guidKey, vtData);
	}
}
