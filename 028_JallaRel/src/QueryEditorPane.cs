/*
 * Hosts a query document inside a Visual Studio document frame and answers the shell's
 * code-window, text-buffer, find, persistence, outline and command interfaces on its behalf. When
 * a document view is assigned, AssignTextEditor searches that view's control tree for an embedded
 * text editor and caches the editor's code window and text buffer. The TextLines and CodeWindow
 * properties hand these out only while the editor control is visible. Most interface members are
 * thin forwarders: they test whether the cached object implements the interface, and otherwise
 * return a fallback such as E_NOTIMPL. A few code-window and buffer members first ask the text
 * view's editor, found once by GetActiveTextEditor, before falling back. Commands flow through
 * TranslateAccelerator, Exec and QueryStatus into the code window and a shared command service,
 * while OnRegisterDocData, RenameDocData and ClosePane keep the hierarchy item and its document
 * cookie in step with the pane.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using MSXML;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using ITextBufferAdapter = JallaRel.DbTools.Vs.IVsTextLinesNative;
using IPersistFileFormat = Microsoft.VisualStudio.Shell.Interop.IPersistFileFormat;

/// <summary>
/// The fixed Guid gives the pane a stable COM identity. The shell may query any listed interface on
/// this one object, so the forwarding members check the type of the cached code window or buffer
/// before casting. A pane with no editor attached therefore answers with a fallback code instead of
/// throwing an invalid cast.
/// </summary>
[System.Runtime.InteropServices.Guid("C528272C-A6FE-46f2-87A9-276B3F642C09")]
internal class QueryEditorPane : DocumentViewPaneBase,
	IVsWindowPane,
	IOleCommandTarget,
	IVsBackForwardNavigation,
	IVsCodeWindow,
	IVsDropdownBarManager,
	IVsFindTarget,
	IVsHighlight,
	IVsSplitRoot,
	IVsStatusbarUser,
	IVsTextEditorPropertyContainer,
	IVsWindowFrameNotify,
	IVsWindowFrameNotify2,
	IVsToolboxUser,
	IVsMultiViewDocumentView,
	IVsDocOutlineProvider,
	IVsCodeWindowEx,
	IVsFindTarget2,
	IVsExpansion,
	IVsTextBufferEx,
	IVsSupportCodeDefView,
	IVsTextImage2,
	IVsTextLayer2,
	IVsTextLines2,
	IVsBatchUpdate,
	IVsCommitGestureSink,
	IVsCompoundAction,
	IVsCompoundViewChange,
	IVsDocDataFileChangeControl,
	IVsFileBackup,
	IVsFullTextScanner,
	IVsLastChangeTimeProvider,
	IVsLinkedUndoClient,
	IVsPersistDocData2,
	IVsTextBufferTempInit,
	IVsTextColorState,
	IVsTextFind,
	IVsTextImage,
	IVsTextLayer,
	ITextBufferAdapter,
	IVsTextLines,
	IVsTextReplaceEvents,
	IVsTextScanner,
	IVsTextStream,
	IVsUndoRedoClusterWithCommitEvents,
	IVsUserData,
	IPersistFileFormat
{
	#region Constants

	/// <summary>
	/// Win32 message ids compared with MSG.message. TranslateAccelerator and GetCommand look at
	/// both press and release messages, so a handled shortcut also swallows its release.
	/// </summary>
	private const uint WM_KEYDOWN = 0x0100;
	private const uint WM_KEYUP = 0x0101;
	private const uint WM_SYSKEYDOWN = 0x0104;
	private const uint WM_SYSKEYUP = 0x0105;
	private const uint WM_CONTEXTMENU = 0x007B;

	/// <summary>
	/// HRESULTs that Exec and QueryStatus treat as "this target did not handle the command", which
	/// moves routing on to the next target. Any other result, failures included, ends the routing.
	/// </summary>
	private const int OLECMDERR_E_NOTSUPPORTED = unchecked((int)0x80040100);
	private const int OLECMDERR_E_UNKNOWNGROUP = unchecked((int)0x80040104);
	/// <summary>
	/// Returned by IVsWindowFrameNotify2.OnClose when the document asks for the close to be
	/// aborted.
	/// </summary>
	private const int OLE_E_PROMPTSAVECANCELLED = unchecked((int)0x8004000C);

	/// <summary>
	/// Hierarchy property id under which the document object is published on the registered item.
	/// OnRegisterDocData and RenameDocData set it; ClosePane clears it, and RenameDocData also
	/// clears it before moving the item.
	/// </summary>
	private const int DocumentObjectPropId = -4015;
	/// <summary>
	/// Command id in the standard 97 set that QueryStatus keeps away from the code window in its
	/// last fallback step, so it stays unknown unless the command service answers it.
	/// </summary>
	private const uint CodeWindowCommandId = 959;

	#endregion

	#region Fields

	/// <summary>
	/// Supplied by SetSite; used to find the window frame and handed to the text editor's user data
	/// in AssignTextEditor.
	/// </summary>
	private IServiceProvider serviceProvider;
	/// <summary>
	/// Parent window handle received in CreatePaneWindow; Resize reads its client area to size the
	/// pane.
	/// </summary>
	private IntPtr parent;
	/// <summary>
	/// Logical view reported to the shell. It is Primary at construction and is then set by
	/// ActivateLogicalView and by the DocumentView setter.
	/// </summary>
	private Guid logicalView;
	/// <summary>
	/// The editor factory, document provider and fixed class guids, in string form, serve as keys
	/// into the command contexts. The constructor gives each context its Id, and OnShow and
	/// AssignTextEditor switch them on and off.
	/// </summary>
	private string editorGuid;
	private string providerGuid;
	private string docClassGuid;
	/// <summary>
	/// Outline control taken from the document and parented into debuggingHost while an outline
	/// window exists. ClearDebug only unparents it, because the document owns it.
	/// </summary>
	private Control documentOutline;
	/// <summary>
	/// Placeholder host created on the first GetOutline call and disposed by ReleaseOutline. Null
	/// means no outline window is open, in which case UpdateDebug does nothing beyond clearing.
	/// </summary>
	private Control debuggingHost;
	/// <summary>
	/// Buffer and code window read from the attached editor's user data in AssignTextEditor, and
	/// reset to null whenever the editor changes. Callers go through TextLines and CodeWindow,
	/// which hide them while the editor control is hidden.
	/// </summary>
	private object textLines;
	private object codeWindow;
	/// <summary>
	/// The attached editor seen as IVsUserData. It is null when the current view has no editor, and
	/// TranslateAccelerator, Exec and QueryStatus use that to skip editor-specific routing.
	/// </summary>
	private IVsUserData activeView;
	/// <summary>
	/// Running document table cookie, hierarchy and item id taken from OnRegisterDocData. The id
	/// stays uint.MaxValue until registration, and RenameDocData may later replace the hierarchy
	/// and the id.
	/// </summary>
	private uint docCookie;
	private IVsHierarchy hierarchy;
	private uint id;
	/// <summary>
	/// Moniker recorded at registration and after each completed save. SaveCompleted passes it as
	/// the old name in the saved event before refreshing it.
	/// </summary>
	private string saveFilename;
	/// <summary>
	/// Save-as filter text and number of formats, built in the constructor. A count of zero marks a
	/// document with no file name and makes the IPersistFileFormat members return E_NOTIMPL.
	/// </summary>
	private string saveFormatCaption;
	private int saveFormatsCount;
	/// <summary>
	/// Text-view editor found lazily by GetActiveTextEditor and then kept. Several code-window and
	/// buffer members prefer it over the cached code window and buffer.
	/// </summary>
	private ITextEditor innerEditor;
	/// <summary>
	/// Frame looked up in SetSite. It is given to the document window there and passed back to the
	/// window manager when the pane closes.
	/// </summary>
	private IVsWindowFrame activeFrame;
	/// <summary>
	/// Command bar contexts switched on between Close and ClosePane. RegisterCommandBarContext
	/// collects them, and ClosePane switches them back on after turning off the pane's own
	/// contexts.
	/// </summary>
	private ArrayList activatedContexts;

	#endregion

	#region Constructors

	public QueryEditorPane(IDocument document)
		: base(document)
	{
		logicalView = VSConstants.LOGVIEWID_Primary;
		id = uint.MaxValue;
		saveFilename = String.Empty;
		// Only documents with a file name get save formats. The extension is lower-cased first, so
		// "Report.SQL" takes the .sql branch and gets two formats, SQL and Query. A .qry file gets
		// one format, and any other extension gets one format captioned "Unknown file" with its
		// own extension.
		if (DocumentService.HasFileName(document))
		{
			string extension = Path.GetExtension(document.FileName).ToLower();

			saveFormatsCount = 1;
			string addFormats = "";
			if (extension == ".sql")
			{
				saveFormatCaption = "SQL file";
				addFormats = Caption("Query file", ".qry");
				saveFormatsCount = 2;
			}
			else if (extension == ".qry")
			{
				saveFormatCaption = "Query file";
			}
			else
			{
				saveFormatCaption = "Unknown file";
			}
			// Worked example for ".sql": Caption gives "SQL file (*.sql)\n*.sql\n". Appending the
			// Query entry makes the full filter "SQL file (*.sql)\n*.sql\nQuery file
			// (*.qry)\n*.qry\n", which matches saveFormatsCount 2.
			saveFormatCaption = Caption(saveFormatCaption, extension) + addFormats;
		}
		else
		{
			saveFormatCaption = String.Empty;
			// A count of zero turns off IPersistFileFormat save support for documents without a
			// file name.
			saveFormatsCount = 0;
		}

		editorGuid = VSConstants.GUID_TextEditorFactory.ToString();
		providerGuid = ((IConnectable)document).Provider.ToString();
		docClassGuid = "44CCAC47-4BB9-4cac-9C0F-4AE71348EE8E";
		
		// Names each context after its own key here; none of them is activated until OnShow or
		// AssignTextEditor runs.
		ServiceManager.Commands.Contexts[editorGuid].Id = editorGuid;
		ServiceManager.Commands.Contexts[providerGuid].Id = providerGuid;
		ServiceManager.Commands.Contexts[docClassGuid].Id = docClassGuid;
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets the text buffer of the active text editor.
	/// </summary>
	public object TextLines
	{
		// Returns null when the attached editor control exists but is not visible. Null matches no
		// interface, so every TextLines forwarder then takes its fallback branch.
		get
		{
			if (activeView is Control && !((Control)activeView).Visible)
			{
				return null;
			}
			return textLines;
		}
	}

	/// <summary>
	/// Gets the code window of the active text editor.
	/// </summary>
	public object CodeWindow
	{
		// Same visibility rule as TextLines. A hidden editor makes the code-window forwarders,
		// TranslateAccelerator's last step and OnShow's editor-context switch behave as if no
		// editor were attached.
		get 
		{
			if (activeView is Control && !((Control)activeView).Visible)
			{
				return null;
			}

			return codeWindow; 
		}
	}

	/// <summary>
	/// Gets the hierarchy the document is registered in.
	/// </summary>
	public IVsHierarchy Hierarchy { get { return hierarchy; } }

	/// <summary>
	/// Gets the item id of the document in the hierarchy.
	/// </summary>
	public uint ID { get { return id; } }

	/// <summary>
	/// Gets the cookie of the registered document.
	/// </summary>
	public uint DocumentCookie { get { return docCookie; } }

	#endregion

	#region Methods

	/// <summary>
	/// Assigns a <see cref="IDocumentView"/> to the pane.
	/// </summary>
	public override IDocumentView DocumentView
	{
		set
		{
			IDocumentView documentView = value;
			// A null value, or the view already assigned, is ignored. Reassigning the same view
			// therefore keeps the editor, its user data and its focus as they are.
			if (documentView == null || documentView == DocumentView) return;

			IDocumentView oldView = DocumentView;
			// The old editor is detached before the base class switches views, so its code window
			// and buffer are no longer forwarded to even when the new view has no editor. The
			// editor context also stays off until a new editor is found.
			AssignTextEditor(null);

			base.DocumentView = documentView;
			if (base.DocumentView != null)
			{
				// Searches the new view's control tree; a view without an embedded editor leaves
				// the pane detached.
				AssignTextEditor(GetTextEditor(base.DocumentView.Control));
				// The logical view and command bar contexts change only if the base setter
				// actually took the new view.
				if (DocumentView == documentView)
				{
					// The text view maps to LOGVIEWID_TextView and any other view to Primary,
					// which is what GetActiveLogicalView then reports.
					if (documentView.Name == DocumentKinds.TextViewName) 
						logicalView = VSConstants.LOGVIEWID_TextView;
					else 
						logicalView = VSConstants.LOGVIEWID_Primary;
	
					// The old view's context is switched off only when it differs from the new
					// one, so a context shared by both views stays active instead of flickering
					// off.
					if (oldView != null)
						if (oldView.CommandBarContext!=null)
						if (oldView.CommandBarContext!=documentView.CommandBarContext)
							oldView.CommandBarContext.IsActive = false;
					if (documentView.CommandBarContext != null)
						documentView.CommandBarContext.IsActive = true;

				}
				// Rebuilds the outline for the newly assigned view if an outline window is open.
				UpdateDebug();
			}
		}
	}

	/// <summary>
	/// Replaces the outline control shown in the outline window. The previous control is detached
	/// first. Then, only when GetOutline has created the host, the document's current outline is
	/// docked to fill it and brought in front of the placeholder text.
	/// </summary>
	void UpdateDebug()
	{
		ClearDebug();
		if (debuggingHost != null)
		{
			documentOutline = activeDocument.GetOutline();
			if (documentOutline != null)
			{
				documentOutline.Dock = DockStyle.Fill;
				documentOutline.Parent = (Control)debuggingHost;
				documentOutline.BringToFront();
			}
		}
	}

	/// <summary>
	/// Detaches the outline without disposing it, since the control belongs to the document and may
	/// be shown again later.
	/// </summary>
	void ClearDebug()
	{
		if (documentOutline != null)
		{
			documentOutline.Parent = null;
			documentOutline = null;
		}
	}

	/// <summary>
	/// Formats one save-as filter entry as caption, pattern and trailing newline. For example,
	/// Caption("Query file", ".qry") gives "Query file (*.qry)\n*.qry\n"; entries are concatenated
	/// when there are several formats.
	/// </summary>
	string Caption(string format, string extension)
	{
		return String.Format("{0} (*{1})\n*{1}\n", format, extension);
	}

	#endregion

	#region Resize

	/// <summary>
	/// Sizes the pane to the parent window's client area. OnShow calls this each time the frame is
	/// shown, because CreatePaneWindow sets no size.
	/// </summary>
	public void Resize()
	{
		Rectangle rc = new Rectangle();
		NativeMethods.GetClientRect(parent, ref rc);
		this.Width = rc.Right;
		this.Height = rc.Bottom;
	}

	#endregion

	#region TextEditor

	/// <summary>
	/// Gets control that is of type ITextEditor
	/// </summary>
	ITextEditor GetTextEditor(Control control)
	{
		if (control == null) return null;
		if (control is IVsUserData)
		{
			return control as ITextEditor;
		}
		
		for (int i = 0; i < control.Controls.Count; i++)
		{
			ITextEditor result = GetTextEditor(control.Controls[i]);
			if (result != null) return result;
		}
		
		return null;
	}

	void AssignTextEditor(ITextEditor textEditor)
	{
		// All three fields are cleared first, so passing null leaves the pane fully detached and
		// the TextLines and CodeWindow forwarders fall back.
		codeWindow = null;
		textLines = null;
		activeView = null;

		if (textEditor == null)
		{
			ServiceManager.Commands.Contexts[editorGuid].IsActive = false;
			return;
		}

		activeView = textEditor as IVsUserData;
		// The editor hands out its code window and buffer through user data keyed by the interface
		// GUIDs.
		codeWindow = ComHelper.GetUserData(activeView, typeof(IVsCodeWindow).GUID);
		textLines = ComHelper.GetUserData(activeView, typeof(IVsTextLines).GUID);

		// The frame, this pane and the service provider are written back into the editor's user
		// data so the editor can reach the shell through them. serviceProvider is whatever SetSite
		// stored, so an editor attached before SetSite receives null.
		IVsWindowFrame frame = DbToolsPackage.GetGlobalService(serviceProvider, typeof(SVsWindowFrame), typeof(IVsWindowFrame)) as IVsWindowFrame;
		
		ComHelper.SetUserData(activeView, typeof(IVsWindowFrame).GUID, frame);
		ComHelper.SetUserData(activeView, typeof(IVsUserData).GUID, this);
		ComHelper.SetUserData(activeView, typeof(IServiceProvider).GUID, serviceProvider);
		// The editor context is activated only when an editor is present. The editor then takes
		// keyboard focus, which Exec and QueryStatus later check before routing clipboard commands
		// to it.
		ServiceManager.Commands.Contexts[editorGuid].IsActive = true;
		((Control)textEditor).Focus();
	}

	/// <summary>
	/// The first time, looks up the text view and initializes it through the base class. The editor
	/// is then cached, so later calls return the same one. When the document has no text view, or
	/// its control is not an ITextEditor, nothing is cached and the lookup repeats on the next
	/// call.
	/// </summary>
	ITextEditor GetActiveTextEditor()
	{
		if (innerEditor == null)
		{
			IDocumentView dataView = activeDocument.Views[DocumentKinds.TextViewName];
			if (dataView != null) 
			{
				base.InitializeView(dataView);
				innerEditor = dataView.Control as ITextEditor;
			}
		}

		return innerEditor;
	}

	/// <summary>
	/// Refreshes the grid view's EditorControl only when the control exists, has a window handle
	/// and is not disposed. OnClose calls it before the document's closing handler runs.
	/// </summary>
	public void UpdateEditor()
	{
		if (activeDocument!=null)
		{
			IDocumentView dataView=activeDocument.Views[DocumentKinds.GridViewName];
			if (dataView!=null)
			if (dataView.Control!=null)
				if (dataView.Control.IsHandleCreated)
				if (dataView.Control.IsDisposed==false)
				if (dataView.Control is EditorControl)
				{
					((EditorControl)dataView.Control).UpdateEditor();
				}
		}
	}

	#endregion

	#region IOleCommandTarget

	/// <summary>
	/// Context-change handler added in Close and removed in ClosePane. Deactivations are ignored.
	/// Each activation is kept, duplicates included, so ClosePane can switch those contexts back on
	/// after turning off its own.
	/// </summary>
	void RegisterCommandBarContext(ICommandBarContext context, bool active)
	{
		if (!active) return;
		if (activatedContexts == null)
		{
			activatedContexts = new ArrayList();
		}

		activatedContexts.Add(context);
	}

	#endregion

	#region IVsWindowPane

	/// <summary>
	/// Stores the provider and looks up the window frame, which is handed to the document window.
	/// AssignTextEditor reuses the same provider, so SetSite is expected to run before an editor is
	/// attached.
	/// </summary>
	int IVsWindowPane.SetSite(IServiceProvider serviceProvider)
	{
		// Save the service provider.
		this.serviceProvider = serviceProvider;
		// Get a service from the service provider.
		activeFrame = DbToolsPackage.GetGlobalService(this.serviceProvider, typeof(SVsWindowFrame), typeof(IVsWindowFrame)) as IVsWindowFrame;
		((DocumentWindow)activeDocument.Window).SetFrame(this.activeFrame);
		return 0;
	}

	/// <summary>
	/// Returns 0 when the pane consumed the message, and 1 to let the shell continue with its
	/// normal translation.
	/// </summary>
	int IVsWindowPane.TranslateAccelerator(MSG[] msgs)
	{
		// A context-menu message with no editor attached is consumed here.
		if (msgs[0].message == WM_CONTEXTMENU && activeView == null)
		{
			return 0;
		}

		// F6 is handled on release. The press is swallowed, and the release is replayed as a
		// key-down through ProcessKeyPreview, so each F6 press acts once, at key-up.
		if (msgs[0].message == WM_KEYDOWN && (Keys)(int)msgs[0].wParam == Keys.F6)
			return 0;

		if (msgs[0].message == WM_KEYUP && (Keys)(int)msgs[0].wParam == Keys.F6)
		{
			Message dataMessage = new Message();
			dataMessage.HWnd = msgs[0].hwnd;
			dataMessage.Msg = (int)WM_KEYDOWN;
			dataMessage.WParam = msgs[0].wParam;
			dataMessage.LParam = msgs[0].lParam;
			ProcessKeyPreview(ref dataMessage);
			return 0;
		}

		Guid cmdGroup;
		uint cmdId;
		// Shortcut keys found by GetCommand are consumed whether or not they run. Releases come
		// back with an empty group and do nothing. Presses run through the command service only
		// when QueryStatus succeeds and reports the command as both supported and enabled.
		if (GetCommand(msgs[0], out cmdGroup, out cmdId))
		{
			if (cmdGroup != Guid.Empty)
			{
				IVsCommandService commandService = ServiceManager.Commands as IVsCommandService;
				OLECMD[] commands = new OLECMD[1];
				commands[0].cmdf = 0;
				commands[0].cmdID = cmdId;
				// Both flags must be set. A command reporting only SUPPORTED (cmdf 0x1 against a
				// mask of 0x3) is not executed, yet the key is still consumed.
				uint supportedAndEnabled = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
				if (commandService.QueryStatus(ref cmdGroup, 1, commands, IntPtr.Zero, activeDocument as ICommandTarget, activeDocument.Window.ActiveView.Control as ICommandTarget) == VSConstants.S_OK
					&& (commands[0].cmdf & supportedAndEnabled) == supportedAndEnabled)
				{
					commandService.Exec(ref cmdGroup, cmdId, 0, IntPtr.Zero, IntPtr.Zero, activeDocument as ICommandTarget, activeDocument.Window.ActiveView.Control as ICommandTarget);
				}
			}

			return 0;
		}

		// Other keys go to the code window. With no visible editor, CodeWindow is null and 1 is
		// returned.
		if (CodeWindow is IVsWindowPane)
		{
			return (CodeWindow as IVsWindowPane).TranslateAccelerator(msgs);
		}

		return 1;
	}

	/// <summary>
	/// Maps the pane's shortcuts to command ids in EditorGuids.CommandSet: Ctrl+R to 48,
	/// Ctrl+Shift+P to 50, Ctrl+Alt+H to 53, Ctrl+Shift+Up to 51, Ctrl+Shift+Down to 52 and
	/// Ctrl+Shift+Delete to 33. Modifiers are read live and are not required to be exclusive, so
	/// Ctrl+Shift+R also yields 48.
	/// </summary>
	bool GetCommand(MSG msg, out Guid cmdGroup, out uint cmdId)
	{
		cmdGroup = Guid.Empty;
		cmdId = 0;

		if (msg.message == WM_KEYDOWN  || 
			msg.message == WM_SYSKEYDOWN||
			msg.message == WM_KEYUP ||
			msg.message == WM_SYSKEYUP)
		{
			// For key messages, wParam holds the virtual-key code, which matches the Keys values
			// compared below.
			Keys key = (Keys)(int)msg.wParam;
			if (key == Keys.R)
			{
				if (IsControlDown)
				cmdId = 48;
			}
			else if (key == Keys.P)
			{
				if (IsControlDown && IsShiftDown)
				cmdId = 50;
			}
			else if (key == Keys.H)
			{
				if (IsControlDown && IsAltDown)
				cmdId = 53;
			}
			else if (key == Keys.Up)
			{
				if (IsControlDown && IsShiftDown)
				cmdId = 51;
			}
			else if (key == Keys.Down)
			{
				if (IsControlDown && IsShiftDown)
				cmdId = 52;
			}
			else if (key == Keys.Delete)
			{
				if (IsControlDown && IsShiftDown)
				cmdId = 33;
			}
			
			// Returns true for both presses and releases of a mapped shortcut, but only presses
			// get a command group. TranslateAccelerator relies on the empty group to swallow the
			// release.
			if (cmdId!=0)
			{
				if (msg.message == WM_KEYDOWN || msg.message == WM_SYSKEYDOWN)
				{
					cmdGroup = EditorGuids.CommandSet;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each modifier property checks the generic virtual key as well as its left and right
	/// variants.
	/// </summary>
	bool IsAltDown
	{
		get { return IsKeyDown((int)Keys.Menu) || IsKeyDown((int)Keys.LMenu) || IsKeyDown((int)Keys.RMenu); }
	}

	bool IsControlDown
	{
		get { return IsKeyDown((int)Keys.ControlKey) || IsKeyDown((int)Keys.LControlKey) || IsKeyDown((int)Keys.RControlKey); }
	}

	bool IsShiftDown
	{
		get { return IsKeyDown((int)Keys.ShiftKey) || IsKeyDown((int)Keys.LShiftKey) || IsKeyDown((int)Keys.RShiftKey); }
	}

	/// <summary>
	/// Uses the most significant bit of GetAsyncKeyState, which is set while the key is down at the
	/// moment of the call. Modifiers therefore reflect the current physical state rather than the
	/// state when the message was queued.
	/// </summary>
	bool IsKeyDown(int keyCode)
	{
		int iResult = NativeMethods.GetAsyncKeyState(keyCode);
		return (iResult & 0x8000) != 0;
	}

	/// <summary>
	/// View state is not persisted; both the save and load calls report E_NOTIMPL.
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
	/// Rejects a missing or empty array; otherwise suggests 100 by 100.
	/// </summary>
	int IVsWindowPane.GetDefaultSize (SIZE[] size)
	{
		if (size == null || size.Length < 1)
			return VSConstants.E_INVALIDARG;
	
		size[0].cx = 100;
		size[0].cy = 100;
	
		return VSConstants.S_OK;
	}
	
	/// <summary>
	/// The position and size arguments are ignored. The pane's own window is reparented into the
	/// shell's window and sized later by Resize.
	/// </summary>
	int IVsWindowPane.CreatePaneWindow(IntPtr parent, int x, int y, int cx, int ctrlHeight, out IntPtr hwnd)
	{
		this.parent = parent;
		hwnd = this.Handle;
		NativeMethods.SetParent(hwnd, parent);
		return VSConstants.S_OK;
	}

	/// <summary>
	/// <see cref="IVsWindowPane"/> implementation.
	/// </summary>
	public int ClosePane()
	{
		// The window is read before the document is closed and removed, and this captured value is
		// what HandleFrameClosed later receives.
		IWindow window = activeDocument != null ? activeDocument.Window : null;

		// Close the document and remove it from the documents collection.
		try
		{
			// If the document aborts its close with OperationAbortedException, E_FAIL is returned
			// before any other teardown, leaving the hierarchy registration, the contexts and the
			// pane intact.
			if (activeDocument != null)
			    activeDocument.OnClose();
			((DocumentService)ServiceManager.Documents).RemoveDocument(activeDocument);
		}
		catch (OperationAbortedException)
		{
			return VSConstants.E_FAIL;
		}

		// clean up our IVsHierarchy related stuff.
		if (hierarchy != null)
		{
			// Clears the published document object and resets the item's cookie to 0, so the
			// hierarchy item no longer refers to this document.
			hierarchy.SetProperty(id, DocumentObjectPropId, null);
			hierarchy.SetProperty(id, (int)__VSHPROPID.VSHPROPID_ItemDocCookie, 0u);
			hierarchy = null;
		}

		// Hide the editor window
		Hide();

		// Switches off the command bar context of every document view, and of the pane's current
		// view, before disposal.
		foreach (IDocumentView view in this.activeDocument.Views)
		{
			if (view.CommandBarContext!=null)
			{
				view.CommandBarContext.IsActive = false;
			}
		}
		
		if (DocumentView != null)
		{
			if (DocumentView.CommandBarContext!=null)
			{
				DocumentView.CommandBarContext.IsActive = false;
			}
		}
		
		Dispose(true);

		// Finally close the tool window
		((WindowManager)ServiceManager.Windows).HandleFrameClosed(activeFrame, window);
		
		((WindowManager)ServiceManager.Windows).RemoveContextChangedHandler(new CommandContextChangedHandler(RegisterCommandBarContext));

		// Contexts activated since Close were recorded by RegisterCommandBarContext. They are
		// turned back on after this pane's own contexts have been turned off, and then the list is
		// dropped.
		if(activatedContexts!=null)
		{
			foreach (ICommandBarContext context in activatedContexts) context.IsActive = true;
			activatedContexts.Clear();
			activatedContexts = null;
		}

		return VSConstants.S_OK;
	}

	public int ActivateLogicalView(ref Guid logicalView)
	{
		// The requested view is stored even when no switch happens, so GetActiveLogicalView echoes
		// it back. Code, Debugging and TextView all switch the window to the text view; any other
		// id leaves the active view unchanged.
		this.logicalView = logicalView;
		try
		{
			if ((logicalView == VSConstants.LOGVIEWID_Code) ||
			    (logicalView == VSConstants.LOGVIEWID_Debugging) ||
			    (logicalView == VSConstants.LOGVIEWID_TextView)
			   )
			{
				activeDocument.Window.ActiveView = activeDocument.Views[DocumentKinds.TextViewName];
			}
		}
		catch (Exception ex)
		{
			// Exceptions from the switch are logged, and S_OK is still returned.
			ErrorLogger.Log(ex);
		}

		return VSConstants.S_OK;
	}

	public int GetActiveLogicalView(out Guid logicalViewGuid)
	{
		logicalViewGuid = this.logicalView;
		return VSConstants.S_OK;
	}

	public int IsLogicalViewActive(ref Guid logicalView, out int fActive)
	{
		// Compares against the stored view. After ActivateLogicalView(Code), for example, Code
		// reports active and TextView does not, even though the text view is the one shown.
		fActive = (this.logicalView == logicalView) ? 1 : 0;
		return VSConstants.S_OK;
	}

	#endregion

	#region IVsStatusBarUser

	/// <summary>
	/// There is nothing to put on the status bar, so success is reported.
	/// </summary>
	int IVsStatusbarUser.SetInfo()
	{
		return VSConstants.S_OK;
	}

	#endregion

	#region IOleCommandTarget

	public int Exec(ref Guid guidCmdGroup, uint cmdId, uint nCmdexecopt, IntPtr pIn, IntPtr pOut)
	{
		// Hook up editor related commands, so that they can be routed to our
		// designer's ICommandTarget interface.

		if (guidCmdGroup == VsMenus.guidStandardCommandSet97)
		{
			// Undo and multi-level undo in the tab view are answered by the document's own undo.
			// S_OK is returned even when there is nothing to undo.
			if (cmdId == (uint)VSConstants.VSStd97CmdID.MultiLevelUndo || cmdId == (uint)VSConstants.VSStd97CmdID.Undo)
			{
				if (activeDocument != null)
				if (activeDocument.Window != null)
				if (activeDocument.Window.ActiveView.Name == DocumentKinds.TabViewName)
				{
					if (activeDocument.CanUndo) activeDocument.Undo();
					return VSConstants.S_OK;
				}
			}
		}

		IOleCommandTarget target = null;
		// The code window becomes a target only while the editor control has keyboard focus;
		// otherwise clipboard commands go straight to the command service.
		if (activeView is Control)
		if (((Control)activeView).Focused)
		{
			target = CodeWindow as IOleCommandTarget;
		}
		// Cut, Copy and Paste go to the focused editor first. Any answer other than the two
		// "unknown" codes ends the routing there.
		if (target != null && KnownCommands(ref guidCmdGroup, cmdId))
		{
			int result = target.Exec(ref guidCmdGroup, cmdId, nCmdexecopt, pIn, pOut);
			if (result != OLECMDERR_E_UNKNOWNGROUP &&
				result != OLECMDERR_E_NOTSUPPORTED)
			{
				return result;
			}
		}

		ICommandTarget documentTarget = activeDocument as ICommandTarget;
		ICommandTarget viewTarget = null;
		if (activeDocument.Window != null)
		{
			viewTarget = activeDocument.Window.ActiveView.Control as ICommandTarget;
		}
		// The shared command service receives the document and the active view's control as
		// targets. Its answer wins unless it is one of the two "unknown" codes.
		int res = ((IVsCommandService)ServiceManager.Commands).Exec(ref guidCmdGroup, cmdId, nCmdexecopt, pIn, pOut, documentTarget, viewTarget);
		if (res != OLECMDERR_E_UNKNOWNGROUP && res != OLECMDERR_E_NOTSUPPORTED)
		{
			return res;
		}

		// Last resort for any command while the editor has focus. A clipboard command can reach
		// the code window a second time here if both the first attempt and the service declined
		// it.
		if (target != null)
		{
			int result = target.Exec(ref guidCmdGroup, cmdId, nCmdexecopt, pIn, pOut);
			if (result != OLECMDERR_E_UNKNOWNGROUP &&
				result != OLECMDERR_E_NOTSUPPORTED)
			{
				return result;
			}
		}
		// No target claimed the command, so the group is reported unknown.
		return OLECMDERR_E_UNKNOWNGROUP;
	}

	/// <summary>
	/// Mirrors Exec's routing. In IOleCommandTarget the second parameter, named cmdId here, is the
	/// number of entries in prgCmds. It is passed on unchanged, while only prgCmds[0] is examined
	/// for the undo and clipboard cases.
	/// </summary>
	public int QueryStatus(ref Guid guidCmdGroup, uint cmdId, OLECMD[] prgCmds, IntPtr pCmdText)
	{
		// Hook up editor related commands, so that they can be routed to our
		// designer's ICommandTarget interface.
		if (guidCmdGroup == VsMenus.guidStandardCommandSet97)
		{
			if (prgCmds[0].cmdID == (uint)VSConstants.VSStd97CmdID.MultiLevelUndo || prgCmds[0].cmdID == (uint)VSConstants.VSStd97CmdID.Undo)
			{
				if (activeDocument!=null)
				if (activeDocument.Window!=null)
				if (activeDocument.Window.ActiveView.Name == DocumentKinds.TabViewName)
				{
					// Undo in the tab view is reported as supported in every case, and as enabled
					// only while the document can undo.
					prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED);
					if (activeDocument.CanUndo) prgCmds[0].cmdf |= (uint)(OLECMDF.OLECMDF_ENABLED);
					return VSConstants.S_OK;
				}
			}
		}

		IOleCommandTarget target = null;
		if (activeView is Control)
		if (((Control)activeView).Focused)
		{
			target = CodeWindow as IOleCommandTarget;
		}
		if (target != null && KnownCommands( ref guidCmdGroup, prgCmds[0].cmdID))
		{
			int result = target.QueryStatus(ref guidCmdGroup, cmdId, prgCmds, pCmdText);
			if (result != OLECMDERR_E_UNKNOWNGROUP &&
				result != OLECMDERR_E_NOTSUPPORTED)
			{
				return result;
			}
		}

		ICommandTarget documentTarget = activeDocument as ICommandTarget;
		ICommandTarget viewTarget = null;
		if (activeDocument.Window != null)
		{
			viewTarget = activeDocument.Window.ActiveView.Control as ICommandTarget;
		}
		int res = ((IVsCommandService)ServiceManager.Commands).QueryStatus(ref guidCmdGroup, cmdId, prgCmds, pCmdText, documentTarget, viewTarget);
		if (res != OLECMDERR_E_UNKNOWNGROUP && res != OLECMDERR_E_NOTSUPPORTED)
		{
			return res;
		}

		if (target != null)
		{
			// In the final fallback, CodeWindowCommandId from the standard 97 set is reported
			// unknown instead of being passed to the code window.
			if ( guidCmdGroup == VsMenus.guidStandardCommandSet97 && prgCmds[0].cmdID == CodeWindowCommandId)
			{
				return OLECMDERR_E_UNKNOWNGROUP;
			}
			int result = target.QueryStatus(ref guidCmdGroup, cmdId, prgCmds, pCmdText);
			if (result != OLECMDERR_E_UNKNOWNGROUP &&
				result != OLECMDERR_E_NOTSUPPORTED)
			{
				return result;
			}
		}
		return OLECMDERR_E_UNKNOWNGROUP;
	}

	/// <summary>
	/// True only for Cut, Copy and Paste in either the standard 97 or the 2000 command set. These
	/// are the commands sent to the focused editor before the command service.
	/// </summary>
	bool KnownCommands(ref Guid CommandGroup, uint ID)
	{
		if (CommandGroup == VsMenus.guidStandardCommandSet97)
		{
			if (ID == (uint)VSConstants.VSStd97CmdID.Cut || ID == (uint)VSConstants.VSStd97CmdID.Copy || ID == (uint)VSConstants.VSStd97CmdID.Paste)
			{
				return true;
			}
		}
		if (CommandGroup == VsMenus.guidStandardCommandSet2K)
		{
			if (ID == (uint)VSConstants.VSStd2KCmdID.CUT || ID == (uint)VSConstants.VSStd2KCmdID.COPY || ID == (uint)VSConstants.VSStd2KCmdID.PASTE)
			{
				return true;
			}
		}

		return false;
	}

	#endregion

	#region IVsPersistDocData

	public int IsDocDataDirty(out int dirty)
	{
		// Dirty state comes straight from the document's Modified flag.
		dirty = activeDocument.Modified ? 1 : 0;
		return VSConstants.S_OK;
	}
	
	/// <summary>
	/// Silent saves are refused with E_NOTIMPL; a plain save and a save-as both go to the document
	/// service. S_OK is returned even when the user cancels, with the cancel reported through
	/// saveCanceled. newDocumentPath is the moniker after the save, which for a save-as is the new
	/// path.
	/// </summary>
	public int SaveDocData(VSSAVEFLAGS dwSave, out string newDocumentPath, out int saveCanceled)
	{
		newDocumentPath = null;
		saveCanceled = 0;

		if (dwSave == VSSAVEFLAGS.VSSAVE_SilentSave)
			return VSConstants.E_NOTIMPL;

		bool saved = ServiceManager.Documents.SaveDocument(activeDocument, dwSave == VSSAVEFLAGS.VSSAVE_SaveAs, null);

		saveCanceled = saved ? 0 : 1;
		newDocumentPath = DocumentService.GetMoniker(activeDocument);

		return VSConstants.S_OK;
	}
	
	/// <summary>
	/// The shell's load and untitled-path requests are accepted without doing anything.
	/// </summary>
	public int LoadDocData(string filename)
	{
		return VSConstants.S_OK;
	}
	
	public int SetUntitledDocPath(string path)
	{
		return VSConstants.S_OK;
	}
	
	/// <summary>
	/// Reports EditorGuids.EditorFactory as the editor type.
	/// </summary>
	public int GetGuidEditorType(out Guid classId)
	{
		// Get guid
		classId = EditorGuids.EditorFactory;
		return VSConstants.S_OK;
	}
	
	/// <summary>
	/// Subscribes RegisterCommandBarContext so that contexts switched on from here until ClosePane
	/// are remembered, then disposes through the base class.
	/// </summary>
	public int Close()
	{
		((WindowManager)ServiceManager.Windows).AddContextChangedHandler(new CommandContextChangedHandler(RegisterCommandBarContext));
		base.Dispose();
		return VSConstants.S_OK;
	}
	
	/// <summary>
	/// The document is reported as not reloadable, and reload requests do nothing.
	/// </summary>
	public int IsDocDataReloadable(out int reloadable)
	{
		reloadable = 0;
		return VSConstants.S_OK;
	}
	
	public int ReloadDocData(uint flags)
	{
		return VSConstants.S_OK;
	}
	
	public int RenameDocData(uint attributes, IVsHierarchy parentHierarchy, uint itemId, string newName)
	{
		// Worked example: with only RDTA_ItemID set, itemChanged is true. The document object is
		// removed from the old id, id takes itemId, and the hierarchy is kept. The document and
		// cookie are then republished under the new id before the UI hierarchy is activated. With
		// only RDTA_MkDocument set, the item is left as it is and only the save name changes.
		bool itemChanged = ((attributes & (uint)(__VSRDTATTRIB.RDTA_Hierarchy | __VSRDTATTRIB.RDTA_ItemID)) != 0);
		// Detach from current hierarchy/item.
		if (itemChanged && hierarchy != null)
		{
			hierarchy.SetProperty(id, DocumentObjectPropId, null);
		}

		// If the attached hierarchy changed, get the primary hierarchy.  Otherwise
		// keep the current value.
		if ((attributes & (uint)(__VSRDTATTRIB.RDTA_Hierarchy)) != 0)
		{
			hierarchy = parentHierarchy;
		}

		// Get the new item id.
		if ((attributes & (uint)(__VSRDTATTRIB.RDTA_ItemID)) != 0)
		{
			id = itemId;
		}

		// Attach this to the new item.
		if (itemChanged && hierarchy != null)
		{
			hierarchy.SetProperty(id, DocumentObjectPropId, activeDocument);
			hierarchy.SetProperty(id, (int) __VSHPROPID.VSHPROPID_ItemDocCookie, docCookie);
			((DocumentWindow)activeDocument.Window).ActivateUIHierarchy(hierarchy as IVsUIHierarchy, id);
		}
					
		// If the path changed, update everything that is path dependent.
		if ((attributes & (uint)(__VSRDTATTRIB.RDTA_MkDocument)) != 0)
		{
			hierarchy.SetProperty(id, (int) __VSHPROPID.VSHPROPID_SaveName, newName);
			((DocumentWindow)activeDocument.Window).SkipHide = false;
		}
		return VSConstants.S_OK;
	}
	
	/// <summary>
	/// Records the cookie, hierarchy and item id from the running document table, publishes the
	/// document object and cookie on the item, and snapshots the moniker for the next saved event.
	/// pHierNew is dereferenced directly, so it is expected to be non-null.
	/// </summary>
	public int OnRegisterDocData(uint docCookie, IVsHierarchy pHierNew, uint itemidNew)
	{
		this.docCookie = docCookie;
		hierarchy = pHierNew;
		id = itemidNew;
		hierarchy.SetProperty(id, DocumentObjectPropId, activeDocument);
		hierarchy.SetProperty(id, (int)__VSHPROPID.VSHPROPID_ItemDocCookie, this.docCookie);
		UpdateSaveFilename();

		return VSConstants.S_OK;
	}
	
	public int IsDocDataReadOnly(out int readOnly)
	{
		// Read-only state is reported as 0, and the read-only and dirty setters that follow accept
		// their argument without using it.
		readOnly = 0;
		return VSConstants.S_OK;
	}
	
	public int SetDocDataReadOnly(int readOnly)
	{
		return VSConstants.S_OK;
	}
	
	public int SetDocDataDirty(int dirty)
	{
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Refreshes saveFilename from the document's current moniker and returns it, so SaveCompleted
	/// can use it inline.
	/// </summary>
	string UpdateSaveFilename()
	{
		saveFilename = DocumentService.GetMoniker(activeDocument);
		return saveFilename;
	}

	#endregion
		
	#region IPersistFileFormat

	/// <summary>
	/// Every IPersistFileFormat member except SaveCompleted starts by returning E_NOTIMPL when the
	/// document has no save formats, that is, when it had no file name at construction.
	/// </summary>
	public int GetClassID(out Guid pClassID)
	{
		if (saveFormatsCount == 0)
		{
			pClassID = Guid.Empty;
			return VSConstants.E_NOTIMPL;
		}
		// Get guid
		pClassID = EditorGuids.EditorFactory;
		return VSConstants.S_OK;
	}

	int IPersistFileFormat.IsDirty(out int isDirty)
	{
		if (saveFormatsCount == 0)
		{
			isDirty = 0;
			return VSConstants.E_NOTIMPL;
		}

		isDirty = activeDocument.Modified ? 1 : 0;
		return VSConstants.S_OK;
	}

	int IPersistFileFormat.InitNew(uint formatIndex)
	{
		if (saveFormatsCount == 0)
		{
			return VSConstants.E_NOTIMPL;
		}
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Load defers to LoadDocData, which does no work, so no file content is read through this
	/// path.
	/// </summary>
	int IPersistFileFormat.Load(string fileName, uint mode, int remember)
	{
		if (saveFormatsCount == 0)
		{
			return VSConstants.E_NOTIMPL;
		}
		
		((IVsPersistDocData)this).LoadDocData(fileName);

		if (remember != 0)
		{
			activeDocument.ReadOnly = true;
		}
		return VSConstants.S_OK;
	}

	int IPersistFileFormat.Save(string fileName, int remember, uint formatIndex)
	{
		if (saveFormatsCount == 0)
		{
			return VSConstants.E_NOTIMPL;
		}

		// formatIndex must be below the format count. A .sql document (count 2) accepts 0 and 1; a
		// .qry or other document (count 1) accepts only 0.
		if (formatIndex > (saveFormatsCount-1))
		{
			return VSConstants.E_INVALIDARG;
		}

		// A save that is not to be remembered and an empty file name are both rejected with
		// E_INVALIDARG.
		if (remember == 0)
		{
			return VSConstants.E_INVALIDARG;
		}
		
		if (fileName == String.Empty)
		{
			return VSConstants.E_INVALIDARG;
		}

		string onlyFile = Path.GetFileName(fileName);
		string path = Path.GetDirectoryName(fileName);
		string fullPath = String.Empty;

		// A bare file name is placed in the current document's directory, so saving "copy.sql" for
		// a document at C:\work\a.sql yields C:\work\copy.sql. A name that already includes a
		// directory keeps it.
		if (path == String.Empty)
		{
			path = Path.GetDirectoryName(activeDocument.FileName);
		}

		if (path != String.Empty)
		{
			fullPath = path;
		}

		fullPath = Path.Combine(fullPath, onlyFile);

		// The document service writes the file; a false result becomes E_FAIL.
		bool result = ((DocumentService)ServiceManager.Documents).SaveDocumentAs(activeDocument, fullPath);

		if (!result)
		{
			return VSConstants.E_FAIL;
		}
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Tells each view's text buffer that implements IPersistFileFormat that the save completed,
	/// then raises the saved event. Arguments are evaluated left to right, so the event receives
	/// the old saveFilename before UpdateSaveFilename replaces it with the new moniker.
	/// </summary>
	int IPersistFileFormat.SaveCompleted(string fileName)
	{
		foreach (IDocumentView view in activeDocument.Views)
		{
			ITextEditor textEditor = GetTextEditor(view.Control);
			IPersistFileFormat textEditorFormat = ComHelper.GetUserData(textEditor, typeof(IVsTextLines).GUID) as IPersistFileFormat;
			if (textEditorFormat!=null)
			{
				textEditorFormat.SaveCompleted(String.Empty);
			}
		}

		((DocumentEventSource)(DocumentService)ServiceManager.Documents).OnDocumentSaved(new DocumentSavedEventArgs(activeDocument, saveFilename, UpdateSaveFilename()));
		return VSConstants.S_OK;
	}

	int IPersistFileFormat.GetCurFile(out string name, out uint formatByIndex)
	{
		if (saveFormatsCount == 0)
		{
			name = String.Empty;
			formatByIndex = 0;
			return VSConstants.E_NOTIMPL;
		}

		// A document that has never been saved reports its display name instead of a path; the
		// format index is 0 in both cases.
		if (activeDocument.IsNew) name = activeDocument.Name;
		else name = activeDocument.FileName;

		formatByIndex = 0;
		return VSConstants.S_OK;
	}

	int IPersistFileFormat.GetFormatList(out string formatByIndex)
	{
		if (saveFormatsCount == 0)
		{
			formatByIndex = String.Empty;
			return VSConstants.E_NOTIMPL;
		}

		// Returns the filter text built in the constructor, which holds two entries for a .sql
		// document.
		formatByIndex = saveFormatCaption;
		return VSConstants.S_OK;
	}
	
	#endregion
	
	#region IVsDocOutlineProvider

	/// <summary>
	/// The first call builds a filled placeholder Label holding a second, centered Label with the
	/// outline text; later calls reuse it. The host's handle, with this pane as command target,
	/// goes to the shell, and UpdateDebug docks the document's outline over the placeholder when
	/// the document supplies one.
	/// </summary>
	public int GetOutline(out IntPtr outlineHwnd, out IOleCommandTarget outlineTarget)
	{
		if (debuggingHost == null)
		{
			debuggingHost = new Label();
			debuggingHost.Dock = DockStyle.Fill;
			debuggingHost.CreateControl();
			debuggingHost.Visible = true;
			debuggingHost.Size = new System.Drawing.Size(100,100);
			Label label = new Label();
			label.Visible = true;
			label.Text = FontColorKeys.GetOutlineText();
			label.TextAlign = ContentAlignment.TopCenter;
			label.Location = new Point(28, 26);
			label.Size = new Size(44, 100);
			label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			label.Parent = (Control) debuggingHost;
		}

		outlineHwnd = debuggingHost.Handle;
		outlineTarget = this;
		UpdateDebug();
		return VSConstants.S_OK;
	}

	public int GetOutlineCaption(VSOUTLINECAPTION captionType, out string caption)
	{
		caption = activeDocument.Name;
		return VSConstants.E_NOTIMPL;
	}

	public int ReleaseOutline(IntPtr outlineHwnd, IOleCommandTarget outlineTarget)
	{
		// The outline control is detached before the host is disposed, because disposing a
		// WinForms control also disposes its children and the outline belongs to the document.
		ClearDebug();
		if (debuggingHost != null)
		{
			debuggingHost.Dispose();
			debuggingHost = null;
		}
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Outline state changes are accepted and ignored.
	/// </summary>
	public int OnOutlineStateChange(uint viewState, uint changes)
	{
		return VSConstants.S_OK;
	}
	
	#endregion

	#region IVsBackForwardNavigation

	int IVsBackForwardNavigation.IsEqual(IVsWindowFrame frame, string moniker, object view, out int isEqual)
	{
		// Back/forward navigation is answered by the code window. With none visible, IsEqual
		// reports not equal and both members return E_NOTIMPL.
		if (!(CodeWindow is IVsBackForwardNavigation))
		{
			isEqual = 0;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsBackForwardNavigation).IsEqual(frame, moniker, view, out isEqual);
	}
	
	int IVsBackForwardNavigation.NavigateTo(IVsWindowFrame frame, string moniker, object view)
	{
		if (!(CodeWindow is IVsBackForwardNavigation))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsBackForwardNavigation).NavigateTo(frame, moniker, view);
	}

	#endregion

	#region IVsCodeWindow

	int IVsCodeWindow.Close()
	{
		// Closing succeeds trivially when no code window is attached, so shutdown is not held up
		// by a detached pane.
		if (!(CodeWindow is IVsCodeWindow))
		{
			return VSConstants.S_OK;
		}
		return (CodeWindow as IVsCodeWindow).Close();
	}

	int IVsCodeWindow.GetBuffer(out IVsTextLines pTextLines)
	{
		// The buffer comes from the text view's code window whenever GetActiveTextEditor finds
		// one, even while another view is active. Only without a text view does the cached
		// CodeWindow answer, and without that the result is E_NOTIMPL with a null buffer.
		if (GetActiveTextEditor()!=null)
		{
			return ((VsTextEditor)GetActiveTextEditor()).GetCodeWindow().GetBuffer(out pTextLines);
		}

		if (!(CodeWindow is IVsCodeWindow))
		{
			pTextLines = null;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsCodeWindow).GetBuffer(out pTextLines);
	}
	
	int IVsCodeWindow.GetEditorCaption(READONLYSTATUS dwReadOnly, out string pbstrEditorCaption)
	{
		// Caption, last active view, primary and secondary views and view class id all follow the
		// same order: text view editor first, cached code window second, E_NOTIMPL last.
		if (GetActiveTextEditor()!=null)
		{
			return ((VsTextEditor)GetActiveTextEditor()).GetCodeWindow().GetEditorCaption(dwReadOnly, out pbstrEditorCaption);
		}
		if (!(CodeWindow is IVsCodeWindow))
		{
			pbstrEditorCaption = String.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsCodeWindow).GetEditorCaption(dwReadOnly, out pbstrEditorCaption);
	}
	
	int IVsCodeWindow.GetLastActiveView(out IVsTextView ppView)
	{
		if (GetActiveTextEditor()!=null)
		{
			return ((VsTextEditor)GetActiveTextEditor()).GetCodeWindow().GetLastActiveView(out ppView);
		}
		if (!(CodeWindow is IVsCodeWindow))
		{
			ppView = null;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsCodeWindow).GetLastActiveView(out ppView);
	}

	int IVsCodeWindow.GetPrimaryView(out IVsTextView ppView)
	{
		if (GetActiveTextEditor()!=null)
		{
			return ((VsTextEditor)GetActiveTextEditor()).GetCodeWindow().GetPrimaryView(out ppView);
		}
		if (!(CodeWindow is IVsCodeWindow))
		{
			ppView = null;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsCodeWindow).GetPrimaryView(out ppView);
	}
	
	int IVsCodeWindow.GetSecondaryView(out IVsTextView ppView)
	{
		// A missing code window yields a null view with E_NOTIMPL, as for the primary and last
		// active views.
		if (GetActiveTextEditor()!=null)
		{
			return ((VsTextEditor)GetActiveTextEditor()).GetCodeWindow().GetSecondaryView(out ppView);
		}
		if (!(CodeWindow is IVsCodeWindow))
		{
			ppView = null;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsCodeWindow).GetSecondaryView(out ppView);
	}
	
	int IVsCodeWindow.GetViewClassID(out Guid pclsidView)
	{
		if (GetActiveTextEditor()!=null)
		{
			return ((VsTextEditor)GetActiveTextEditor()).GetCodeWindow().GetViewClassID(out pclsidView);
		}
		if (!(CodeWindow is IVsCodeWindow))
		{
			pclsidView = Guid.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsCodeWindow).GetViewClassID(out pclsidView);
	}
	
	int IVsCodeWindow.SetBaseEditorCaption(string[] pszBaseEditorCaption)
	{
		// The setters bypass the text view editor and go only to the cached code window, unlike
		// the getters above.
		if (!(CodeWindow is IVsCodeWindow))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsCodeWindow).SetBaseEditorCaption(pszBaseEditorCaption);
	}
	
	int IVsCodeWindow.SetBuffer(IVsTextLines pTextLines)
	{
		if (!(CodeWindow is IVsCodeWindow))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsCodeWindow).SetBuffer(pTextLines);
	}
	
	int IVsCodeWindow.SetViewClassID(ref Guid clsidView)
	{
		if (!(CodeWindow is IVsCodeWindow))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsCodeWindow).SetViewClassID(ref clsidView);
	}

	#endregion
	
	#region IVsCodeWindowEx

	int IVsCodeWindowEx.Initialize(uint grfCodeWinFlags, VSUSERCONTEXTATTRIBUTEUSAGE vsUCAttributeUsage, string bstrPersistenceSlot, string bstrViewClassID, uint cInitViewCount, INITVIEW[] rgInitView)
	{
		// Initialization is passed straight to the cached code window.
		if (!(CodeWindow is IVsCodeWindowEx))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsCodeWindowEx).Initialize( grfCodeWinFlags, vsUCAttributeUsage, bstrPersistenceSlot, bstrViewClassID, cInitViewCount, rgInitView);
	}
	
	int IVsCodeWindowEx.IsReadOnly()
	{
		// Read-only status also asks the text view's code window first.
		if (GetActiveTextEditor()!=null)
		{
			return (((VsTextEditor)GetActiveTextEditor()).GetCodeWindow() as IVsCodeWindowEx).IsReadOnly();
		}
		if (!(CodeWindow is IVsCodeWindowEx))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsCodeWindowEx).IsReadOnly();
	}

	#endregion

	#region IVsDropdownBarManager

	int IVsDropdownBarManager.AddDropdownBar(int cCombos, IVsDropdownBarClient pClient)
	{
		// Dropdown bar requests go to the cached code window. Without one, GetDropdownBar yields
		// null and each member returns E_NOTIMPL.
		if (!(CodeWindow is IVsDropdownBarManager))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsDropdownBarManager).AddDropdownBar(cCombos, pClient);
	}
	
	int IVsDropdownBarManager.GetDropdownBar(out IVsDropdownBar ppDropdownBar)
	{
		if (!(CodeWindow is IVsDropdownBarManager))
		{
			ppDropdownBar = null;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsDropdownBarManager).GetDropdownBar(out ppDropdownBar);
	}
	
	int IVsDropdownBarManager.RemoveDropdownBar()
	{
		if (!(CodeWindow is IVsDropdownBarManager))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsDropdownBarManager).RemoveDropdownBar();
	}

	#endregion
	
	#region IVsFindTarget

	int IVsFindTarget.Find(string pszSearch, uint grfOptions, int fResetStartPoint, IVsFindHelper pHelper, out uint pResult)
	{
		// With no code window, Find reports success with a result of 0 rather than an error, and
		// Replace below does the same.
		if (!(CodeWindow is IVsFindTarget))
		{
			pResult = 0;
			return VSConstants.S_OK;
		}
		return (CodeWindow as IVsFindTarget).Find(pszSearch, grfOptions, fResetStartPoint, pHelper, out pResult);
	}
	
	int IVsFindTarget.GetCapabilities(bool[] pfImage, uint[] pgrfOptions)
	{
		// The remaining find members return E_NOTIMPL, with null outputs where there are any, when
		// no code window is visible.
		if (!(CodeWindow is IVsFindTarget))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsFindTarget).GetCapabilities(pfImage, pgrfOptions);
	}
	
	int IVsFindTarget.GetCurrentSpan(TextSpan[] pSpan)
	{
		if (!(CodeWindow is IVsFindTarget))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsFindTarget).GetCurrentSpan(pSpan);
	}
	
	int IVsFindTarget.GetFindState(out object ppunk)
	{
		if (!(CodeWindow is IVsFindTarget))
		{
			ppunk = null;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsFindTarget).GetFindState(out ppunk);
	}
	
	int IVsFindTarget.GetMatchRect(RECT[] prc)
	{
		if (!(CodeWindow is IVsFindTarget))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsFindTarget).GetMatchRect(prc);
	}
	
	int IVsFindTarget.GetProperty(uint propid, out object pvar)
	{
		if (!(CodeWindow is IVsFindTarget))
		{
			pvar = null;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsFindTarget).GetProperty(propid, out pvar);
	}
	
	int IVsFindTarget.GetSearchImage(uint grfOptions, IVsTextSpanSet[] ppSpans, out IVsTextImage ppTextImage)
	{
		if (!(CodeWindow is IVsFindTarget))
		{
			ppTextImage = null;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsFindTarget).GetSearchImage(grfOptions, ppSpans, out ppTextImage);
	}

	int IVsFindTarget.MarkSpan(TextSpan[] pSpan)
	{
		if (!(CodeWindow is IVsFindTarget))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsFindTarget).MarkSpan(pSpan);
	}
	
	int IVsFindTarget.NavigateTo(TextSpan[] pSpan)
	{
		if (!(CodeWindow is IVsFindTarget))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsFindTarget).NavigateTo(pSpan);
	}
	
	int IVsFindTarget.NotifyFindTarget(uint notification)
	{
		if (!(CodeWindow is IVsFindTarget))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsFindTarget).NotifyFindTarget(notification);
	}
	
	int IVsFindTarget.Replace(string pszSearch, string pszReplace, uint grfOptions, int fResetStartPoint, IVsFindHelper pHelper, out int pResult)
	{
		if (!(CodeWindow is IVsFindTarget))
		{
			pResult = 0;
			return VSConstants.S_OK;
		}
		return (CodeWindow as IVsFindTarget).Replace(pszSearch, pszReplace, grfOptions, fResetStartPoint, pHelper, out pResult);
	}
	
	int IVsFindTarget.SetFindState(object pUnk)
	{
		if (!(CodeWindow is IVsFindTarget))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsFindTarget).SetFindState(pUnk);
	}
	
	#endregion

	#region IVsFindTarget2

	int IVsFindTarget2.NavigateTo2(IVsTextSpanSet pSpan, TextSelMode iSelMode)
	{
		// NavigateTo2 forwards to the code window only when it supports IVsFindTarget2.
		if (!(CodeWindow is IVsFindTarget2))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsFindTarget2).NavigateTo2(pSpan, iSelMode);
	}

	#endregion

	#region IVsHighlight

	int IVsHighlight.GetHighlightRect(RECT[] prc)
	{
		// Highlight rectangles come from the code window; the caller's RECT array is left
		// untouched on E_NOTIMPL.
		if (!(CodeWindow is IVsHighlight))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsHighlight).GetHighlightRect(prc);
	}
	
	#endregion
	
	#region IVsSplitRoot

	int IVsSplitRoot.GetPane(PANETYPE paneType, out IVsSplitPane splitPane)
	{
		// Splitter queries go to the code window; without one, the outputs are null or
		// IntPtr.Zero.
		if (!(CodeWindow is IVsSplitRoot))
		{
			splitPane = null;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsSplitRoot).GetPane(paneType,out  splitPane);
	}
	
	int IVsSplitRoot.GetRootSplitter(out IVsSplitter ppSplitter)
	{
		if (!(CodeWindow is IVsSplitRoot))
		{
			ppSplitter = null;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsSplitRoot).GetRootSplitter(out ppSplitter);
	}
	
	int IVsSplitRoot.GetWindowHandle(out IntPtr phwnd)
	{
		if (!(CodeWindow is IVsSplitRoot))
		{
			phwnd = IntPtr.Zero;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsSplitRoot).GetWindowHandle(out phwnd);
	}
	
	#endregion

	#region IVsTextEditorPropertyContainer
	
	int IVsTextEditorPropertyContainer.GetProperty(VSEDITPROPID propid, out object pvar)
	{
		// Editor properties are read, removed and set on the code window's property container.
		if (!(CodeWindow is IVsTextEditorPropertyContainer))
		{
			pvar = null;
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsTextEditorPropertyContainer).GetProperty(propid, out pvar);
	}

	int IVsTextEditorPropertyContainer.RemoveProperty(VSEDITPROPID propid)
	{
		if (!(CodeWindow is IVsTextEditorPropertyContainer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsTextEditorPropertyContainer).RemoveProperty(propid);
	}

	int IVsTextEditorPropertyContainer.SetProperty(VSEDITPROPID propid, object var)
	{
		if (!(CodeWindow is IVsTextEditorPropertyContainer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsTextEditorPropertyContainer).SetProperty(propid, var);
	}

	#endregion
	
	#region IVsToolboxUser

	int IVsToolboxUser.IsSupported(Microsoft.VisualStudio.OLE.Interop.IDataObject pDO)
	{
		// Toolbox items are judged and handled by the code window.
		if (!(CodeWindow is IVsToolboxUser))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsToolboxUser).IsSupported(pDO);
	}
	
	int IVsToolboxUser.ItemPicked(Microsoft.VisualStudio.OLE.Interop.IDataObject pDO)
	{
		if (!(CodeWindow is IVsToolboxUser))
		{
			return VSConstants.E_NOTIMPL;
		}
		return (CodeWindow as IVsToolboxUser).ItemPicked(pDO);
	}

	#endregion
			
	#region IVsWindowFrameNotify

	int IVsWindowFrameNotify.OnDockableChange(int fDockable)
	{
		// Frame notifications report S_OK when no code window is attached, so moves, resizes and
		// docking changes do not fail just because no editor is shown.
		if (!(CodeWindow is IVsWindowFrameNotify))
		{
			return VSConstants.S_OK;
		}
		return (CodeWindow as IVsWindowFrameNotify).OnDockableChange(fDockable);
	}
	
	int IVsWindowFrameNotify.OnMove()
	{
		if (!(CodeWindow is IVsWindowFrameNotify))
		{
			return VSConstants.S_OK;
		}
		return (CodeWindow as IVsWindowFrameNotify).OnMove();
	}
	
	int IVsWindowFrameNotify.OnShow(int fShow)
	{
		// Any show state other than hidden resizes the pane and switches on the provider and
		// document-class contexts. It also switches on the editor context when a visible editor's
		// code window is available, and the current view's command bar context. Hiding changes
		// nothing locally before the notice is forwarded.
		if (fShow != (int)__FRAMESHOW.FRAMESHOW_WinHidden)
		{
			Resize();
			if (CodeWindow != null)
			{
				ServiceManager.Commands.Contexts[editorGuid].IsActive = true;
			}
			ServiceManager.Commands.Contexts[providerGuid].IsActive = true;
			ServiceManager.Commands.Contexts[docClassGuid].IsActive = true;

			if (this.DocumentView != null)
			if (DocumentView.CommandBarContext != null)
			{
				DocumentView.CommandBarContext.IsActive = true;
			}
		}

		if (!(CodeWindow is IVsWindowFrameNotify))
		{
			return VSConstants.S_OK;
		}
		return (CodeWindow as IVsWindowFrameNotify).OnShow(fShow);
	}
	
	int IVsWindowFrameNotify.OnSize()
	{
		if (!(CodeWindow is IVsWindowFrameNotify))
		{
			return VSConstants.S_OK;
		}
		return (CodeWindow as IVsWindowFrameNotify).OnSize();
	}

	int IVsWindowFrameNotify2.OnClose(ref uint pgrfSaveOptions)
	{
		// The code window is told about the close first, and its result is ignored.
		if (CodeWindow is IVsWindowFrameNotify2)
		{
			(CodeWindow as IVsWindowFrameNotify2).OnClose(ref pgrfSaveOptions);
		}

		// The document service raises its closing event and the grid view is refreshed. The
		// document may then veto the close through its abort flag or by throwing
		// OperationAbortedException; either way, OLE_E_PROMPTSAVECANCELLED tells the shell not to
		// close.
		bool abort = false;
		try
		{
			((DocumentService)ServiceManager.Documents).RaiseDocumentClosing(activeDocument);
			UpdateEditor();
			if (activeDocument != null)
				activeDocument.OnClosing(ref abort);
		}
		catch (OperationAbortedException)
		{
			abort = true;
		}

		if (abort)
		{
			return OLE_E_PROMPTSAVECANCELLED;
		}
		return VSConstants.S_OK;
	}

	#endregion

	#region IVsBatchUpdate

	int IVsBatchUpdate.FlushPendingUpdates(uint fFlushType)
	{
		// The batch update flush forwards to the buffer. TextLines is null while the editor is
		// hidden, which gives E_NOTIMPL.
		if (!(TextLines is IVsBatchUpdate))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsBatchUpdate)TextLines).FlushPendingUpdates(fFlushType);
	}

	#endregion

	#region IVsCommitGestureSink
	
	void IVsCommitGestureSink.FlushCommitEventIfCurrentClusterIsOutermost()
	{
		// Commit gesture callbacks return void, so they are dropped silently when no buffer is
		// available.
		if (!(TextLines is IVsCommitGestureSink))
		{
			return;
		}
		((IVsCommitGestureSink)TextLines).FlushCommitEventIfCurrentClusterIsOutermost();
	}
	
	void IVsCommitGestureSink.OnCommitGesture(uint dwFlags)
	{
		if (!(TextLines is IVsCommitGestureSink))
		{
			return;
		}
		((IVsCommitGestureSink)TextLines).OnCommitGesture(dwFlags);
	}

	#endregion

	#region IVsCompoundAction
	
	int IVsCompoundAction.AbortCompoundAction()
	{
		// Each compound action call resolves TextLines afresh and forwards to it, or returns
		// E_NOTIMPL while no visible buffer exists.
		if (!(TextLines is IVsCompoundAction))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsCompoundAction)TextLines).AbortCompoundAction();
	}

	int IVsCompoundAction.CloseCompoundAction()
	{
		if (!(TextLines is IVsCompoundAction))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsCompoundAction)TextLines).CloseCompoundAction();
	}

	int IVsCompoundAction.FlushEditActions()
	{
		if (!(TextLines is IVsCompoundAction))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsCompoundAction)TextLines).FlushEditActions();
	}

	int IVsCompoundAction.OpenCompoundAction(string actionName)
	{
		if (!(TextLines is IVsCompoundAction))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsCompoundAction)TextLines).OpenCompoundAction(actionName);
	}

	#endregion

	#region IVsCompoundViewChange
		
	int IVsCompoundViewChange.CloseCompoundViewChange()
	{
		// Compound view changes forward the same way as compound actions.
		if (!(TextLines is IVsCompoundViewChange))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsCompoundViewChange)TextLines).CloseCompoundViewChange();
	}

	int IVsCompoundViewChange.OpenCompoundViewChange()
	{
		if (!(TextLines is IVsCompoundViewChange))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsCompoundViewChange)TextLines).OpenCompoundViewChange();
	}

	#endregion
			
	#region IVsDocDataFileChangeControl

	int IVsDocDataFileChangeControl.IgnoreFileChanges(int fIgnore)
	{
		// Requests to ignore file changes are passed to the buffer.
		if (!(TextLines is IVsDocDataFileChangeControl))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsDocDataFileChangeControl)TextLines).IgnoreFileChanges(fIgnore);
	}

	#endregion
	
	#region IVsExpansion

	int IVsExpansion.InsertExpansion(TextSpan ChangeSpan, TextSpan SpanToFormat, IVsExpansionClient Client, Guid gLanguageGUID, out IVsExpansionSession Session)
	{
		// Snippet insertions go to the buffer; without one, the session output is null.
		if (!(TextLines is IVsExpansion))
		{
			Session = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsExpansion)TextLines).InsertExpansion(ChangeSpan, SpanToFormat,Client, gLanguageGUID, out Session);
	}

	int IVsExpansion.InsertNamedExpansion(string title, string path, TextSpan ChangeSpan, IVsExpansionClient Client, Guid gLanguage, int showDisambiguationUI, out IVsExpansionSession Session)
	{
		if (!(TextLines is IVsExpansion))
		{
			Session = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsExpansion)TextLines).InsertNamedExpansion(title, path, ChangeSpan, Client, gLanguage, showDisambiguationUI, out Session);
	}

	int IVsExpansion.InsertSpecificExpansion(IXMLDOMNode pXMLExpansion, TextSpan ChangeSpan, IVsExpansionClient Client, Guid gLanguage, string path, out IVsExpansionSession Session)
	{
		if (!(TextLines is IVsExpansion))
		{
			Session = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsExpansion)TextLines).InsertSpecificExpansion(pXMLExpansion, ChangeSpan, Client, gLanguage, path, out Session);
	}

	#endregion

	#region IVsFileBackup

	int IVsFileBackup.BackupFile(string filename)
	{
		// Backup requests are handled by the buffer.
		if (!(TextLines is IVsFileBackup))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsFileBackup)TextLines).BackupFile(filename);
	}

	int IVsFileBackup.IsBackupFileObsolete(out int fObsolete)
	{
		// Without a buffer, the backup is reported as not obsolete.
		if (!(TextLines is IVsFileBackup))
		{
			fObsolete = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsFileBackup)TextLines).IsBackupFileObsolete(out fObsolete);
	}

	#endregion

	#region IVsFullTextScanner

	int IVsFullTextScanner.CloseFullTextScan()
	{
		// Full-text scans run on the buffer.
		if (!(TextLines is IVsFullTextScanner))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsFullTextScanner)TextLines).CloseFullTextScan();
	}

	int IVsFullTextScanner.FullTextRead(out string pbstrNextWord, out int pfWordIsNumeric)
	{
		// Without a buffer, FullTextRead returns an empty word that is flagged as non-numeric.
		if (!(TextLines is IVsFullTextScanner))
		{
			pbstrNextWord = string.Empty;
			pfWordIsNumeric = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsFullTextScanner)TextLines).FullTextRead(out pbstrNextWord, out pfWordIsNumeric);
	}

	int IVsFullTextScanner.OpenFullTextScan()
	{
		if (!(TextLines is IVsFullTextScanner))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsFullTextScanner)TextLines).OpenFullTextScan();
	}

	#endregion

	#region IVsLastChangeTimeProvider

	int IVsLastChangeTimeProvider.GetLastChangeTime(FILETIME[] pftLastChange)
	{
		// The last change time is filled in by the buffer, or left untouched on E_NOTIMPL.
		if (!(TextLines is IVsLastChangeTimeProvider))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsLastChangeTimeProvider)TextLines).GetLastChangeTime(pftLastChange);
	}

	#endregion

	#region IVsLinkedUndoClient

	int IVsLinkedUndoClient.OnInterveningUnitBlockingLinkedUndo()
	{
		// Linked undo notices go to the buffer.
		if (!(TextLines is IVsLinkedUndoClient))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsLinkedUndoClient)TextLines).OnInterveningUnitBlockingLinkedUndo();
	}

	#endregion
	
	#region IvsTextBuffer

	public int GetLanguageServiceID(out Guid pguidLangService)
	{
		// The language service id comes from the text view editor's buffer first, then from the
		// cached buffer, and otherwise is Guid.Empty with E_NOTIMPL. GetLastLineIndex and
		// GetLengthOfLine use the same order; the other buffer members below use only TextLines.
		if (GetActiveTextEditor()!=null)
		{
			return ((VsTextEditor)GetActiveTextEditor()).GetTextBuffer().GetLanguageServiceID(out pguidLangService);
		}
		if (!(TextLines is IVsTextBuffer))
		{
			pguidLangService = Guid.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).GetLanguageServiceID(out pguidLangService);
	}
	int ITextBufferAdapter.GetLanguageServiceID(out Guid pguidLangService)
	{
		// Each explicit adapter member routes to the matching public method, so IVsTextBuffer
		// callers and adapter callers share one path.
		return GetLanguageServiceID(out pguidLangService);
	}
	
	public int GetLastLineIndex(out int piLine, out int piIndex)
	{
		if (GetActiveTextEditor()!=null)
		{
			return ((VsTextEditor)GetActiveTextEditor()).GetTextBuffer().GetLastLineIndex(out piLine, out piIndex);
		}
		if (!(TextLines is IVsTextBuffer))
		{
			piLine = piIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).GetLastLineIndex(out piLine, out piIndex);
	}
	int ITextBufferAdapter.GetLastLineIndex(out int piLine, out int piIndex)
	{
		return GetLastLineIndex(out piLine, out piIndex);
	}

	public int GetLengthOfLine(int iLine, out int piLength)
	{
		if (GetActiveTextEditor()!=null)
		{
			return ((VsTextEditor)GetActiveTextEditor()).GetTextBuffer().GetLengthOfLine(iLine, out piLength);
		}
		if (!(TextLines is IVsTextBuffer))
		{
			piLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).GetLengthOfLine(iLine, out piLength);
	}
	int ITextBufferAdapter.GetLengthOfLine(int iLine, out int piLength)
	{
		return GetLengthOfLine(iLine, out piLength);
	}

	public int GetLineCount(out int piLineCount)
	{
		// Unlike its siblings, GetLineCount reports S_OK with 0 lines when no buffer is available,
		// so callers see an empty document instead of a failure.
		if (!(TextLines is IVsTextBuffer))
		{
			piLineCount = 0;
			return VSConstants.S_OK;
		}
		return ((IVsTextBuffer)TextLines).GetLineCount(out piLineCount);
	}
	int ITextBufferAdapter.GetLineCount(out int piLineCount)
	{
		return GetLineCount(out piLineCount);
	}
	
	public int GetLineIndexOfPosition(int iPosition, out int piLine, out int piColumn)
	{
		// Position and line conversions set both outputs to 0 before returning E_NOTIMPL.
		if (!(TextLines is IVsTextBuffer))
		{
			piLine = piColumn = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).GetLineIndexOfPosition(iPosition, out piLine, out piColumn);
	}
	int ITextBufferAdapter.GetLineIndexOfPosition(int iPosition, out int piLine, out int piColumn)
	{
		return GetLineIndexOfPosition(iPosition, out piLine, out piColumn);
	}

	public int GetPositionOfLine(int iLine, out int piPosition)
	{
		if (!(TextLines is IVsTextBuffer))
		{
			piPosition = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).GetPositionOfLine(iLine, out piPosition);
	}
	int ITextBufferAdapter.GetPositionOfLine(int iLine, out int piPosition)
	{
		return GetPositionOfLine(iLine, out piPosition);
	}

	public int GetPositionOfLineIndex(int iLine, int iIndex, out int piPosition)
	{
		if (!(TextLines is IVsTextBuffer))
		{
			piPosition = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).GetPositionOfLineIndex(iLine, iIndex, out piPosition);
	}
	int ITextBufferAdapter.GetPositionOfLineIndex(int iLine, int iIndex, out int piPosition)
	{
		return GetPositionOfLineIndex(iLine, iIndex, out piPosition);
	}

	public int GetSize(out int piLength)
	{
		if (!(TextLines is IVsTextBuffer))
		{
			piLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).GetSize(out piLength);
	}
	int ITextBufferAdapter.GetSize(out int piLength)
	{
		return GetSize(out piLength);
	}

	public int GetStateFlags(out uint pdwReadOnlyFlags)
	{
		if (!(TextLines is IVsTextBuffer))
		{
			pdwReadOnlyFlags = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).GetStateFlags(out pdwReadOnlyFlags);
	}
	int ITextBufferAdapter.GetStateFlags(out uint pdwReadOnlyFlags)
	{
		return GetStateFlags(out pdwReadOnlyFlags);
	}

	public int GetUndoManager(out IOleUndoManager ppUndoManager)
	{
		// Without a buffer, no undo manager is returned.
		if (!(TextLines is IVsTextBuffer))
		{
			ppUndoManager = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).GetUndoManager(out ppUndoManager);
	}
	int ITextBufferAdapter.GetUndoManager(out IOleUndoManager ppUndoManager)
	{
		return GetUndoManager(out ppUndoManager);
	}

	public int InitializeContent(string pszText, int iLength)
	{
		// Initial content is written only into a visible buffer.
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).InitializeContent(pszText, iLength);
	}
	int ITextBufferAdapter.InitializeContent(string pszText, int iLength)
	{
		return InitializeContent(pszText, iLength);
	}

	public int LockBuffer()
	{
		// Lock and unlock calls forward independently, each resolving TextLines at the time of the
		// call.
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).LockBuffer();
	}
	int ITextBufferAdapter.LockBuffer()
	{
		return LockBuffer();
	}

	public int LockBufferEx(uint dwFlags)
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).LockBufferEx(dwFlags);
	}
	int ITextBufferAdapter.LockBufferEx(uint dwFlags)
	{
		return LockBufferEx(dwFlags);
	}

	public int Reload(int fUndoable)
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).Reload(fUndoable);
	}
	int ITextBufferAdapter.Reload(int fUndoable)
	{
		return Reload(fUndoable);
	}

	public int Reserved1()
	{
		// The reserved members are forwarded like the rest and return E_NOTIMPL without a buffer.
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).Reserved1();
	}
	int ITextBufferAdapter.Reserved1()
	{
		return Reserved1();
	}

	public int Reserved10()
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).Reserved10();
	}
	int ITextBufferAdapter.Reserved10()
	{
		return Reserved10();
	}

	public int Reserved2()
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).Reserved2();
	}
	int ITextBufferAdapter.Reserved2()
	{
		return Reserved2();
	}

	public int Reserved3()
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).Reserved3();
	}
	int ITextBufferAdapter.Reserved3()
	{
		return Reserved3();
	}

	public int Reserved4()
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).Reserved4();
	}
	int ITextBufferAdapter.Reserved4()
	{
		return Reserved4();
	}

	public int Reserved5()
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).Reserved5();
	}
	int ITextBufferAdapter.Reserved5()
	{
		return Reserved5();
	}

	public int Reserved6()
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).Reserved6();
	}
	int ITextBufferAdapter.Reserved6()
	{
		return Reserved6();
	}

	public int Reserved7()
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).Reserved7();
	}
	int ITextBufferAdapter.Reserved7()
	{
		return Reserved7();
	}

	public int Reserved8()
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).Reserved8();
	}
	int ITextBufferAdapter.Reserved8()
	{
		return Reserved8();
	}

	public int Reserved9()
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).Reserved9();
	}
	int ITextBufferAdapter.Reserved9()
	{
		return Reserved9();
	}

	public int SetLanguageServiceID(ref Guid guidLangService)
	{
		// The language service id is set only on the cached buffer, not on the text view editor's
		// buffer that GetLanguageServiceID reads first.
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).SetLanguageServiceID(ref guidLangService);
	}
	int ITextBufferAdapter.SetLanguageServiceID(ref Guid guidLangService)
	{
		return SetLanguageServiceID(ref guidLangService);
	}

	public int SetStateFlags(uint dwReadOnlyFlags)
	{
		// State flags are written to, and read from, the cached buffer only.
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).SetStateFlags(dwReadOnlyFlags);
	}
	int ITextBufferAdapter.SetStateFlags(uint dwReadOnlyFlags)
	{
		return SetStateFlags(dwReadOnlyFlags);
	}

	public int UnlockBuffer()
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).UnlockBuffer();
	}
	int ITextBufferAdapter.UnlockBuffer()
	{
		return UnlockBuffer();
	}

	public int UnlockBufferEx(uint dwFlags)
	{
		if (!(TextLines is IVsTextBuffer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBuffer)TextLines).UnlockBufferEx(dwFlags);
	}
	int ITextBufferAdapter.UnlockBufferEx(uint dwFlags)
	{
		return UnlockBufferEx(dwFlags);
	}

	#endregion
	
	#region IvsTextBufferEx

	int IVsTextBufferEx.GetTrackChanges(out int pfTrack)
	{
		// Change tracking is reported as off when there is no buffer.
		if (!(TextLines is IVsTextBufferEx))
		{
			pfTrack = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBufferEx)TextLines).GetTrackChanges(out pfTrack);
	}
	
	int IVsTextBufferEx.SetTrackChangesSuppression(int fSuppress)
	{
		if (!(TextLines is IVsTextBufferEx))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBufferEx)TextLines).SetTrackChangesSuppression(fSuppress);
	}

	#endregion
	
	#region IVsTextBufferTempInit

	int IVsTextBufferTempInit.InitializeContentEx(BUFFERINITEX[] pData)
	{
		// Extended initialization is passed to the buffer as well.
		if (!(TextLines is IVsTextBufferTempInit))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextBufferTempInit)TextLines).InitializeContentEx(pData);
	}

	#endregion
	
	#region IVsTextColorState

	int IVsTextColorState.GetColorStateAtStartOfLine(int iLine, out int iState)
	{
		// Colorizer state at a line start is 0 when no buffer answers.
		if (!(TextLines is IVsTextColorState))
		{
			iState = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextColorState)TextLines).GetColorStateAtStartOfLine(iLine, out iState);
	}
	
	int IVsTextColorState.ReColorizeLines(int iTopLine, int iBottomLine)
	{
		if (!(TextLines is IVsTextColorState))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextColorState)TextLines).ReColorizeLines(iTopLine, iBottomLine);
	}

	#endregion

	#region IVsTextFind
	
	int IVsTextFind.Find(string pszPattern, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int iFlags, out int piFoundLine, out int piFoundIndex)
	{
		// Both found-position outputs are zeroed when the buffer is missing.
		if (!(TextLines is IVsTextFind))
		{
			piFoundLine = piFoundIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextFind)TextLines).Find(pszPattern, iStartLine, iStartIndex, iEndLine, iEndIndex, iFlags, out piFoundLine, out piFoundIndex);
	}

	#endregion

	#region IVsTextImage

	int IVsTextImage.AdviseTextImageEvents(IVsTextImageEvents pSink, out uint pdwCookie)
	{
		// Text image members forward to the buffer; without one, the event cookie is 0.
		if (!(TextLines is IVsTextImage))
		{
			pdwCookie = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).AdviseTextImageEvents(pSink, out pdwCookie);
	}
	
	int IVsTextImage.GetCharSize(out int piSize)
	{
		if (!(TextLines is IVsTextImage))
		{
			piSize = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).GetCharSize(out piSize);
	}
	
	int IVsTextImage.GetLine(uint dwLockType, int iTopLine, int iBottomLine, int iTokenizerId, LINEDATAEX[] pDataEx)
	{
		if (!(TextLines is IVsTextImage))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).GetLine(dwLockType,iTopLine,iBottomLine,iTokenizerId,pDataEx);
	}
	
	int IVsTextImage.GetLineLength(int iLine, out int piLength)
	{
		if (!(TextLines is IVsTextImage))
		{
			piLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).GetLineLength(iLine, out piLength);
	}
		
	int IVsTextImage.GetLineSize(out int piSize)
	{
		if (!(TextLines is IVsTextImage))
		{
			piSize = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).GetLineSize(out piSize);
	}
	
	int IVsTextImage.GetOffsetOfTextAddress(TextAddress cAddress, out int piOffset)
	{
		if (!(TextLines is IVsTextImage))
		{
			piOffset = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).GetOffsetOfTextAddress(cAddress, out piOffset);
	}
	
	int IVsTextImage.GetSpanLength(TextSpan[] pSpan, out int piLength)
	{
		if (!(TextLines is IVsTextImage))
		{
			piLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).GetSpanLength(pSpan, out piLength);
	}
	
	int IVsTextImage.GetText(TextSpan[] pSpan, int fEolMarkers, ushort[] pchText)
	{
		// The caller's character array is filled only when the call is forwarded.
		if (!(TextLines is IVsTextImage))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).GetText(pSpan, fEolMarkers, pchText);
	}
	
	int IVsTextImage.GetTextAddressOfOffset(int iOffset, TextAddress[] pcAddr)
	{
		if (!(TextLines is IVsTextImage))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).GetTextAddressOfOffset(iOffset, pcAddr);
	}

	int IVsTextImage.GetTextBSTR(TextSpan[] pSpan, out string pbstrText)
	{
		if (!(TextLines is IVsTextImage))
		{
			pbstrText = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).GetTextBSTR(pSpan, out pbstrText);
	}
	
	int IVsTextImage.LockImage(uint dwLockType)
	{
		if (!(TextLines is IVsTextImage))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).LockImage(dwLockType);
	}
	
	int IVsTextImage.ReleaseLine(LINEDATAEX[] pDataEx)
	{
		if (!(TextLines is IVsTextImage))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).ReleaseLine(pDataEx);
	}
	
	int IVsTextImage.Replace(uint dwCookie, TextSpan[] pSpan, int fEolMarkers, string pszText, TextSpan[] pReplacementSpan)
	{
		if (!(TextLines is IVsTextImage))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).Replace(dwCookie, pSpan, fEolMarkers, pszText, pReplacementSpan);
	}
	
	int IVsTextImage.UnadviseTextImageEvents(uint dwCookie)
	{
		if (!(TextLines is IVsTextImage))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).UnadviseTextImageEvents(dwCookie);
	}
	
	int IVsTextImage.UnlockImage(uint dwLockType)
	{
		if (!(TextLines is IVsTextImage))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage)TextLines).UnlockImage(dwLockType);
	}

	#endregion
	
	#region IVsTextImage2

	int IVsTextImage2.GetEolLengthEx(LINEDATAEX[] pDataEx, out uint pcLen)
	{
		// End-of-line queries report 0 or an empty string when no buffer exists.
		if (!(TextLines is IVsTextImage2))
		{
			pcLen = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage2)TextLines).GetEolLengthEx(pDataEx, out pcLen);
	}
	
	int IVsTextImage2.GetEolTextEx(LINEDATAEX[] pDataEx, out string pbstrEol)
	{
		if (!(TextLines is IVsTextImage2))
		{
			pbstrEol = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage2)TextLines).GetEolTextEx(pDataEx, out pbstrEol);
	}
	
	int IVsTextImage2.GetEolTypeEx(LINEDATAEX[] pDataEx, out uint pceolType)
	{
		if (!(TextLines is IVsTextImage2))
		{
			pceolType = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextImage2)TextLines).GetEolTypeEx(pDataEx, out pceolType);
	}
	
	#endregion

	#region IVsTextLayer
	
	int IVsTextLayer.BaseLineIndexToLocal(int iBaseLine, int iBaseIndex, out int piLine, out int piIndex)
	{
		// Layer members forward to the buffer's IVsTextLayer, with coordinate outputs zeroed when
		// it is missing.
		if (!(TextLines is IVsTextLayer))
		{
			piLine = piIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).BaseLineIndexToLocal( iBaseLine,  iBaseIndex, out piLine, out piIndex);
	}
	
	int IVsTextLayer.CanReplaceLines(int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, int iNewLength)
	{
		if (!(TextLines is IVsTextLayer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).CanReplaceLines(iTopLine, iTopIndex, iBottomLine, iBottomIndex, iNewLength);
	}
	
	int IVsTextLayer.CopyLineText(int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, IntPtr pBuf, ref int pcLen)
	{
		if (!(TextLines is IVsTextLayer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).CopyLineText(iTopLine, iTopIndex, iBottomLine, iBottomIndex, pBuf, ref pcLen);
	}
	
	int IVsTextLayer.CreateTrackingPoint(int iIndex, int iPos, out IVsTextTrackingPoint ppTrackingPoint)
	{
		if (!(TextLines is IVsTextLayer))
		{
			ppTrackingPoint = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).CreateTrackingPoint(iIndex, iPos, out ppTrackingPoint);
	}

	int IVsTextLayer.DeeperLayerLineIndexToLocal(uint dwType, IVsTextLayer pBottomLayer, int iBottomLine, int iBottomIndex, out int piLine, out int piIndex)
	{
		if (!(TextLines is IVsTextLayer))
		{
			piLine = piIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).DeeperLayerLineIndexToLocal( dwType, pBottomLayer,  iBottomLine,  iBottomIndex, out piLine, out piIndex);
	}
	
	int IVsTextLayer.EnumLayerMarkers(int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, int iLayerItem, uint dwMarkerType, out IVsEnumLayerMarkers ppEnum)
	{
		if (!(TextLines is IVsTextLayer))
		{
			ppEnum = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).EnumLayerMarkers( iTopLine,  iTopIndex,  iBottomLine,  iBottomIndex,  iLayerItem,  dwMarkerType, out ppEnum);
	}
	
	int IVsTextLayer.GetBaseBuffer(out IVsTextLines ppBaseBuffer)
	{
		if (!(TextLines is IVsTextLayer))
		{
			ppBaseBuffer = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).GetBaseBuffer(out ppBaseBuffer);
	}
	
	int IVsTextLayer.GetLastLineIndex(out int piLine, out int piIndex)
	{
		// This layer version of GetLastLineIndex goes straight to the buffer, unlike the public
		// GetLastLineIndex, which prefers the text view editor.
		if (!(TextLines is IVsTextLayer))
		{
			piLine = piIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).GetLastLineIndex(out piLine, out piIndex);
	}
	
	int IVsTextLayer.GetLengthOfLine(int iLine, out int piLength)
	{
		if (!(TextLines is IVsTextLayer))
		{
			piLength = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).GetLengthOfLine(iLine, out piLength);
	}
	
	int IVsTextLayer.GetLineCount(out int piLineCount)
	{
		if (!(TextLines is IVsTextLayer))
		{
			piLineCount = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).GetLineCount(out piLineCount);
	}
	
	int IVsTextLayer.GetLineDataEx(uint dwLockFlags, int Line1, int Index1, int Line2, LINEDATAEX[] pLineData, MARKERDATA[] pMarkerData)
	{
		if (!(TextLines is IVsTextLayer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).GetLineDataEx(dwLockFlags, Line1, Index1, Line2, pLineData, pMarkerData);
	}
	
	int IVsTextLayer.GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf)
	{
		if (!(TextLines is IVsTextLayer))
		{
			pbstrBuf = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).GetLineText(iStartLine,iStartIndex,iEndLine,iEndIndex, out pbstrBuf);
	}
	
	int IVsTextLayer.GetMarkerData(int iItem, int iLength, MARKERDATA[] pData)
	{
		if (!(TextLines is IVsTextLayer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).GetMarkerData(iItem,iLength,pData);
	}
	
	int IVsTextLayer.LocalLineIndexToBase(int iBaseLine, int iBaseIndex, out int piLine, out int piIndex)
	{
		if (!(TextLines is IVsTextLayer))
		{
			piLine = piIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).LocalLineIndexToBase( iBaseLine,  iBaseIndex, out piLine, out piIndex);
	}
	
	int IVsTextLayer.LocalLineIndexToDeeperLayer(IVsTextLayer pBottomLayer, int iBottomLine, int iBottomIndex, out int piLine, out int piIndex)
	{
		if (!(TextLines is IVsTextLayer))
		{
			piLine = piIndex = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).LocalLineIndexToDeeperLayer( pBottomLayer,  iBottomLine,  iBottomIndex, out piLine, out piIndex);
	}
	
	int IVsTextLayer.LockBufferEx(uint dwFlags)
	{
		if (!(TextLines is IVsTextLayer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).LockBufferEx(dwFlags);
	}

	int IVsTextLayer.MapLocalSpansToTextOriginatingLayer(uint dwFlags, IVsEnumTextSpans pEnumTextSpans, out IVsTextLayer ppBaseBufferLayer, out IVsEnumTextSpans ppEnumTextSpans)
	{
		// Both span outputs are null when no layer is available.
		if (!(TextLines is IVsTextLayer))
		{
			ppBaseBufferLayer = null;
			ppEnumTextSpans = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).MapLocalSpansToTextOriginatingLayer( dwFlags,  pEnumTextSpans, out ppBaseBufferLayer, out ppEnumTextSpans);
	}

	int IVsTextLayer.ReleaseLineDataEx(LINEDATAEX[] pLineData)
	{
		if (!(TextLines is IVsTextLayer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).ReleaseLineDataEx(pLineData);
	}

	int IVsTextLayer.ReleaseMarkerData(MARKERDATA[] pData)
	{
		if (!(TextLines is IVsTextLayer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).ReleaseMarkerData(pData);
	}

	int IVsTextLayer.ReplaceLines(int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, IntPtr pBuf, int iNewLen, TextSpan[] pChangedSpan)
	{
		if (!(TextLines is IVsTextLayer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).ReplaceLines( iTopLine,  iTopIndex,  iBottomLine,  iBottomIndex,  pBuf,  iNewLen,  pChangedSpan);
	}
	
	int IVsTextLayer.ReplaceLinesEx(uint dwFlags, int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, IntPtr pBuf, int iNewLen, TextSpan[] pChangedSpan)
	{
		if (!(TextLines is IVsTextLayer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).ReplaceLinesEx( dwFlags,  iTopLine,  iTopIndex,  iBottomLine,  iBottomIndex,  pBuf,  iNewLen,  pChangedSpan);
	}

	int IVsTextLayer.UnlockBufferEx(uint dwFlags)
	{
		if (!(TextLines is IVsTextLayer))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer)TextLines).UnlockBufferEx(dwFlags);
	}
	#endregion

	#region IVsTextLayer2

	int IVsTextLayer2.GetEolLengthEx(LINEDATAEX[] pDataEx, out uint pcLen)
	{
		// The IVsTextLayer2 end-of-line queries use the same fallbacks as IVsTextImage2.
		if (!(TextLines is IVsTextLayer2))
		{
			pcLen = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer2)TextLines).GetEolLengthEx(pDataEx, out pcLen);
	}
	
	int IVsTextLayer2.GetEolTextEx(LINEDATAEX[] pDataEx, out string pbstrEol)
	{
		if (!(TextLines is IVsTextLayer2))
		{
			pbstrEol = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer2)TextLines).GetEolTextEx(pDataEx, out pbstrEol);
	}
	
	int IVsTextLayer2.GetEolTypeEx(LINEDATAEX[] pDataEx, out uint pceolType)
	{
		if (!(TextLines is IVsTextLayer2))
		{
			pceolType = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLayer2)TextLines).GetEolTypeEx(pDataEx, out pceolType);
	}

	#endregion

	#region IVsTextLines

	public int AdviseTextLinesEvents(IVsTextLinesEvents pSink, out uint pdwCookie)
	{
		// The IVsTextLines members test for the adapter alias IVsTextLinesNative, so the cached
		// buffer must implement that interface for these calls to be forwarded.
		if (!(TextLines is ITextBufferAdapter))
		{
			pdwCookie = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).AdviseTextLinesEvents(pSink, out pdwCookie);
	}
	
	public int CanReplaceLines(int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, int iNewLength)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).CanReplaceLines(iTopLine, iTopIndex, iBottomLine, iBottomIndex, iNewLength);
	}
	/// <summary>
	/// The explicit adapter and IVsTextLines members both route to the one public method.
	/// </summary>
	int ITextBufferAdapter.CanReplaceLines(int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, int iNewLength)
	{
		return CanReplaceLines(iTopLine, iTopIndex, iBottomLine, iBottomIndex, iNewLength);
	}
	int IVsTextLines.CanReplaceLines(int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, int iNewLength)
	{
		return CanReplaceLines(iTopLine, iTopIndex, iBottomLine, iBottomIndex, iNewLength);
	}

	public int CopyLineText(int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, IntPtr pBuf, ref int pcLen)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).CopyLineText(iTopLine, iTopIndex, iBottomLine, iBottomIndex, pBuf, ref pcLen);
	}

	public int CreateEditPoint(int iLine, int iIndex, out object ppEditPoint)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			ppEditPoint = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).CreateEditPoint(iLine, iIndex, out ppEditPoint);
	}

	public int CreateLineMarker(int iMarkerType, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IVsTextMarkerClient pClient, IntPtr[] ppMarker)
	{
		// The IntPtr[] overload asks the text view editor's buffer first, seen as the adapter
		// interface, before the cached buffer.
		if (GetActiveTextEditor()!=null)
		{
			return (((VsTextEditor)GetActiveTextEditor()).GetTextBuffer() as ITextBufferAdapter).CreateLineMarker(iMarkerType, iStartLine, iStartIndex, iEndLine, iEndIndex, pClient, ppMarker);
		}
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).CreateLineMarker(iMarkerType, iStartLine, iStartIndex, iEndLine, iEndIndex, pClient, ppMarker);
	}

	public int CreateLineMarker(int iMarkerType, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IVsTextMarkerClient pClient, IVsTextLineMarker[] ppMarker)
	{
		// The IVsTextLineMarker[] overload is not supported and returns E_NOTIMPL in every case.
		return VSConstants.E_NOTIMPL;
	}

	public int CreateTextPoint(int iLine, int iIndex, out object ppTextPoint)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			ppTextPoint = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).CreateTextPoint(iLine, iIndex, out ppTextPoint);
	}

	public int EnumMarkers(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int iMarkerType, uint dwFlags, out IVsEnumLineMarkers ppEnum)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			ppEnum = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).EnumMarkers(iStartLine, iStartIndex, iEndLine, iEndIndex, iMarkerType, dwFlags, out ppEnum);
	}

	public int FindMarkerByLineIndex(int MarkerType, int iLine, int iIndex, uint dwFlags, out IVsTextLineMarker ppMarker)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			ppMarker = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).FindMarkerByLineIndex(MarkerType, iLine, iIndex, dwFlags, out ppMarker);
	}

	public int GetLineData(int iLineIndex, LINEDATA[] pLineData, MARKERDATA[] pMarkerData)
	{
		// Line data is read from the buffer and must be released through ReleaseLineData on the
		// same buffer.
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).GetLineData(iLineIndex, pLineData, pMarkerData);
	}

	public int GetLineDataEx(uint dwLockFlags, int Line1, int Index1, int Line2, LINEDATAEX[] pLineData, MARKERDATA[] pMarkerData)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).GetLineDataEx(dwLockFlags, Line1, Index1, Line2, pLineData, pMarkerData);
	}
	int ITextBufferAdapter.GetLineDataEx(uint dwLockFlags, int Line1, int Index1, int Line2, LINEDATAEX[] pLineData, MARKERDATA[] pMarkerData)
	{
		return GetLineDataEx( dwLockFlags,  Line1, Index1,  Line2, pLineData, pMarkerData);
	}
	int IVsTextLines.GetLineDataEx(uint dwLockFlags, int Line1, int Index1, int Line2, LINEDATAEX[] pLineData, MARKERDATA[] pMarkerData)
	{
		return GetLineDataEx( dwLockFlags,  Line1, Index1,  Line2, pLineData, pMarkerData);
	}

	public int GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf)
	{
		// Without a buffer, the text is an empty string.
		if (!(TextLines is ITextBufferAdapter))
		{
			pbstrBuf = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).GetLineText(iStartLine, iStartIndex, iEndLine, iEndIndex, out pbstrBuf);
	}

	public int GetMarkerData(int iItem, int iLength, MARKERDATA[] pData)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).GetMarkerData(iItem, iLength, pData);
	}
	int ITextBufferAdapter.GetMarkerData(int iItem, int iLength, MARKERDATA[] pData)
	{
		return GetMarkerData(iItem, iLength, pData);
	}
	int IVsTextLines.GetMarkerData(int iItem, int iLength, MARKERDATA[] pData)
	{
		return GetMarkerData(iItem, iLength, pData);
	}

	public int GetPairExtents(TextSpan[] pSpanFrom, TextSpan[] pSpanTo)
	{
		// Pair extents are computed by the buffer.
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).GetPairExtents(pSpanFrom, pSpanTo);
	}

	public int IVsTextLinesReserved1(int iLineIndex, LINEDATA[] pLineData, int Unused)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).IVsTextLinesReserved1(iLineIndex, pLineData, Unused);
	}

	public int ReleaseLineData(LINEDATA[] pLineData)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).ReleaseLineData(pLineData);
	}

	public int ReleaseLineDataEx(LINEDATAEX[] pLineData)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).ReleaseLineDataEx(pLineData);
	}
	int ITextBufferAdapter.ReleaseLineDataEx(LINEDATAEX[] pLineData)
	{
		return ReleaseLineDataEx(pLineData);
	}
	int IVsTextLines.ReleaseLineDataEx(LINEDATAEX[] pLineData)
	{
		return ReleaseLineDataEx(pLineData);
	}

	public int ReleaseMarkerData(MARKERDATA[] pMarkerData)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).ReleaseMarkerData(pMarkerData);
	}
	int ITextBufferAdapter.ReleaseMarkerData(MARKERDATA[] pMarkerData)
	{
		return ReleaseMarkerData(pMarkerData);
	}
	int IVsTextLines.ReleaseMarkerData(MARKERDATA[] pMarkerData)
	{
		return ReleaseMarkerData(pMarkerData);
	}

	public int ReloadLines(int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, IntPtr pBuf, int iNewLen, TextSpan[] pChangedSpan)
	{
		// Reload and replace requests change text only when a visible buffer exists.
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).ReloadLines(iTopLine, iTopIndex, iBottomLine, iBottomIndex, pBuf, iNewLen, pChangedSpan);
	}

	public int ReplaceLines(int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, IntPtr pBuf, int iNewLen, TextSpan[] pChangedSpan)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).ReplaceLines(iTopLine, iTopIndex, iBottomLine, iBottomIndex, pBuf, iNewLen, pChangedSpan);
	}
	int ITextBufferAdapter.ReplaceLines(int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, IntPtr pBuf, int iNewLen, TextSpan[] pChangedSpan)
	{
		return ReplaceLines(iTopLine, iTopIndex, iBottomLine, iBottomIndex, pBuf, iNewLen, pChangedSpan);
	}
	int IVsTextLines.ReplaceLines(int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, IntPtr pBuf, int iNewLen, TextSpan[] pChangedSpan)
	{
		return ReplaceLines(iTopLine, iTopIndex, iBottomLine, iBottomIndex, pBuf, iNewLen, pChangedSpan);
	}

	public int ReplaceLinesEx(uint dwFlags, int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, IntPtr pBuf, int iNewLen, TextSpan[] pChangedSpan)
	{
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).ReplaceLinesEx( dwFlags, iTopLine, iTopIndex, iBottomLine, iBottomIndex, pBuf, iNewLen, pChangedSpan);
	}
	int ITextBufferAdapter.ReplaceLinesEx(uint dwFlags, int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, IntPtr pBuf, int iNewLen, TextSpan[] pChangedSpan)
	{
		return ReplaceLinesEx( dwFlags, iTopLine, iTopIndex, iBottomLine, iBottomIndex, pBuf, iNewLen, pChangedSpan);
	}
	int IVsTextLines.ReplaceLinesEx(uint dwFlags, int iTopLine, int iTopIndex, int iBottomLine, int iBottomIndex, IntPtr pBuf, int iNewLen, TextSpan[] pChangedSpan)
	{
		return ReplaceLinesEx( dwFlags, iTopLine, iTopIndex, iBottomLine, iBottomIndex, pBuf, iNewLen, pChangedSpan);
	}

	public int UnadviseTextLinesEvents(uint dwCookie)
	{
		// Event sinks are unadvised on the buffer that TextLines resolves at the time of the call.
		if (!(TextLines is ITextBufferAdapter))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((ITextBufferAdapter)TextLines).UnadviseTextLinesEvents(dwCookie);
	}
	int ITextBufferAdapter.UnadviseTextLinesEvents(uint dwCookie)
	{
		return UnadviseTextLinesEvents(dwCookie);
	}
	int IVsTextLines.UnadviseTextLinesEvents(uint dwCookie)
	{
		return UnadviseTextLinesEvents(dwCookie);
	}
	#endregion

	#region IVsTextLines2

	int IVsTextLines2.GetEolLengthEx(LINEDATAEX[] pDataEx, out uint pcLen)
	{
		// IVsTextLines2 end-of-line queries fall back to 0 or an empty string.
		if (!(TextLines is IVsTextLines2))
		{
			pcLen = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLines2)TextLines).GetEolLengthEx(pDataEx, out pcLen);
	}
	
	int IVsTextLines2.GetEolTextEx(LINEDATAEX[] pDataEx, out string pbstrEol)
	{
		if (!(TextLines is IVsTextLines2))
		{
			pbstrEol = string.Empty;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLines2)TextLines).GetEolTextEx(pDataEx, out pbstrEol);
	}
	
	int IVsTextLines2.GetEolTypeEx(LINEDATAEX[] pDataEx, out uint pceolType)
	{
		if (!(TextLines is IVsTextLines2))
		{
			pceolType = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextLines2)TextLines).GetEolTypeEx(pDataEx, out pceolType);
	}

	#endregion

	#region IVsTextReplaceEvents

	int IVsTextReplaceEvents.OnReplace(ChangeInput[] pChangeInput)
	{
		// Replace notifications are passed to the buffer.
		if (!(TextLines is IVsTextReplaceEvents))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextReplaceEvents)TextLines).OnReplace(pChangeInput);
	}

	#endregion

	#region IVsTextScanner

	int IVsTextScanner.CloseScan()
	{
		// Scanner calls go to the buffer.
		if (!(TextLines is IVsTextScanner))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextScanner)TextLines).CloseScan();
	}

	int IVsTextScanner.OpenScan()
	{
		if (!(TextLines is IVsTextScanner))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextScanner)TextLines).OpenScan();
	}

	int IVsTextScanner.Read(out string pbstrNext, out int pfIdentifier)
	{
		// Without a buffer, Read returns an empty token that is not flagged as an identifier.
		if (!(TextLines is IVsTextScanner))
		{
			pbstrNext = string.Empty;
			pfIdentifier = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextScanner)TextLines).Read(out pbstrNext, out pfIdentifier);
	}

	#endregion

	#region IVsTextStream

	int IVsTextStream.AdviseTextStreamEvents(IVsTextStreamEvents pSink, out uint pdwCookie)
	{
		// Stream members forward to the buffer; without one, the event cookie is 0.
		if (!(TextLines is IVsTextStream))
		{
			pdwCookie = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)TextLines).AdviseTextStreamEvents(pSink, out pdwCookie);
	}
	
	int IVsTextStream.CanReplaceStream(int iStartPos, int iEndPos, int iNewLength)
	{
		if (!(TextLines is IVsTextStream))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)TextLines).CanReplaceStream(iStartPos, iEndPos, iNewLength);
	}
	
	int IVsTextStream.CreateEditPoint(int iPos, out object ppEditPoint)
	{
		if (!(TextLines is IVsTextStream))
		{
			ppEditPoint = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)TextLines).CreateEditPoint(iPos, out ppEditPoint);
	}
	
	int IVsTextStream.CreateStreamMarker(int iMarkerType, int iStartPos, int iEndPos, IVsTextMarkerClient pClient, IVsTextStreamMarker[] ppMarker)
	{
		if (!(TextLines is IVsTextStream))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)TextLines).CreateStreamMarker(iMarkerType, iStartPos, iEndPos, pClient, ppMarker);
	}
	
	int IVsTextStream.CreateTextPoint(int iPos, out object ppTextPoint)
	{
		if (!(TextLines is IVsTextStream))
		{
			ppTextPoint = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)TextLines).CreateTextPoint(iPos, out ppTextPoint);
	}
	
	int IVsTextStream.EnumMarkers(int iStartPos, int iEndPos, int iMarkerType, uint dwFlags, out IVsEnumStreamMarkers ppEnum)
	{
		if (!(TextLines is IVsTextStream))
		{
			ppEnum = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)TextLines).EnumMarkers(iStartPos, iEndPos, iMarkerType, dwFlags, out ppEnum);
	}
	
	int IVsTextStream.FindMarkerByPosition(int iMarkerType, int iPos, uint dwFlags, out IVsTextStreamMarker ppMarker)
	{
		if (!(TextLines is IVsTextStream))
		{
			ppMarker = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)TextLines).FindMarkerByPosition(iMarkerType, iPos, dwFlags, out ppMarker);
	}
	
	int IVsTextStream.GetStream(int iStartPos, int iEndPos, IntPtr pBuffer)
	{
		if (!(TextLines is IVsTextStream))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)TextLines).GetStream(iStartPos, iEndPos, pBuffer);
	}
	
	int IVsTextStream.ReloadStream(int iStartPos, int iEndPos, IntPtr pBuffer, int iNewLen)
	{
		if (!(TextLines is IVsTextStream))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)TextLines).ReloadStream(iStartPos, iEndPos, pBuffer, iNewLen);
	}
	
	int IVsTextStream.ReplaceStream(int iStartPos, int iEndPos, IntPtr pBuffer, int iNewLen)
	{
		if (!(TextLines is IVsTextStream))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)TextLines).ReplaceStream(iStartPos, iEndPos, pBuffer, iNewLen);
	}
	
	int IVsTextStream.ReplaceStreamEx(uint dwCookie, int iStartPos, int iEndPos, IntPtr pBuffer, int iNewLen, out int piActualLen)
	{
		// The actual replaced length is 0 when no stream is available.
		if (!(TextLines is IVsTextStream))
		{
			piActualLen = 0;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)TextLines).ReplaceStreamEx(dwCookie, iStartPos, iEndPos, pBuffer, iNewLen, out piActualLen);
	}
	
	int IVsTextStream.UnadviseTextStreamEvents(uint dwCookie)
	{
		if (!(TextLines is IVsTextStream))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsTextStream)TextLines).UnadviseTextStreamEvents(dwCookie);
	}

	#endregion
	
	#region IVsUndoRedoClusterWithCommitEvents
	
	void IVsUndoRedoClusterWithCommitEvents.OnUndoRedoClusterClosingWithCommitGesture(uint fUndone, TextSpan[] ptsAffected)
	{	
		// This void callback is dropped when no buffer is available.
		if (!(TextLines is IVsUndoRedoClusterWithCommitEvents))
		{
			return;
		}
		((IVsUndoRedoClusterWithCommitEvents)TextLines).OnUndoRedoClusterClosingWithCommitGesture(fUndone, ptsAffected);
	}

	#endregion

	#region IVsUserData

	int IVsUserData.GetData(ref Guid guidKey, out object pvData)
	{
		// The IDocument key is answered with the document itself before anything else is asked.
		if (guidKey == typeof(IDocument).GUID)
		{
			pvData = activeDocument;
			return VSConstants.S_OK;
		}
		// Next, the attached editor's user data is asked; this is where the frame, this pane and
		// the service provider stored by AssignTextEditor come back. Any result other than S_OK
		// falls through to the buffer, which overwrites pvData.
		if (activeView!=null)
		if (activeView.GetData(ref guidKey, out pvData) == VSConstants.S_OK)
		{
			return VSConstants.S_OK;
		}

		if (!(TextLines is IVsUserData))
		{
			pvData = null;
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsUserData)TextLines).GetData(ref guidKey, out pvData);
	}

	int IVsUserData.SetData(ref Guid guidKey, object pvData)
	{
		// Writes go only to the buffer, not to the editor's user data that GetData consults first,
		// so the same key stored on the editor takes precedence when read back.
		if (!(TextLines is IVsUserData))
		{
			return VSConstants.E_NOTIMPL;
		}
		return ((IVsUserData)TextLines).SetData(ref guidKey, pvData);
	}

	#endregion
}
