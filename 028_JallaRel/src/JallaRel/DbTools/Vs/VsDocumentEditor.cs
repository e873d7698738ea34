using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using MSXML;
using Label = System.Windows.Forms.Label;
using OLECMDEXECOPT = Microsoft.VisualStudio.OLE.Interop.OLECMDEXECOPT;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
using IDataObject = Microsoft.VisualStudio.OLE.Interop.IDataObject;
using FILETIME = Microsoft.VisualStudio.OLE.Interop.FILETIME;
// The editor control of a text view (VsTextEditor's other name, as in the text editor service).
using VsCoreEditorPane = VsTextEditor;



namespace JallaRel.DbTools.Vs
{
    // The shell's interface, not 075's JallaRel.DbTools.IPersistFileFormat (the enclosing namespace's).
    using IPersistFileFormat = Microsoft.VisualStudio.Shell.Interop.IPersistFileFormat;
    using OleConstants = Microsoft.VisualStudio.OLE.Interop.Constants;
    using _RDTATTRIBUTES = Microsoft.VisualStudio.Shell.Interop.__VSRDTATTRIB;

    [Guid("C528272C-A6FE-46f2-87A9-276B3F642C09")]
    internal partial class VsDocumentEditor :
        DocumentHostControl,

        IVsWindowPane,

        IVsPersistDocData2,

        IOleCommandTarget,

        IVsBackForwardNavigation,

        IVsCodeWindow,

        IVsCodeWindowEx,

        IVsDropdownBarManager,

        IVsFindTarget,

        IVsFindTarget2,

        IVsHighlight,

        IVsSplitRoot,

        IVsStatusbarUser,

        IVsTextEditorPropertyContainer,

        IVsWindowFrameNotify,

        IVsWindowFrameNotify2,

        IVsToolboxUser,

        IVsMultiViewDocumentView,

        IVsDocOutlineProvider,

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

        IVsTextBufferTempInit,

        IVsTextColorState,

        IVsTextFind,

        IVsTextImage,

        IVsTextLayer,

        IVsTextLinesNative,

        IVsTextLines,

        IVsTextReplaceEvents,

        IVsTextScanner,

        IVsTextStream,

        IVsUndoRedoClusterWithCommitEvents,

        IVsUserData,

        IPersistFileFormat
    {

        #region Fields

        // Hierarchy property that holds the document object
        private const int VSHPROPID_DocumentData = -4015;

        /// <summary>
        /// Shell service provider handed over in SetSite. SetActiveCodeWindow uses it to look up
        /// the window frame and also stores it in the embedded editor's user data, so
        /// SetActiveCodeWindow relies on SetSite having run first.
        /// </summary>
        private IServiceProvider _serviceProvider;
        /// <summary>
        /// Parent window handle received in CreatePaneWindow. ResizeControl sizes this control to
        /// that window's client area. The handle stays IntPtr.Zero until the shell creates the pane
        /// window.
        /// </summary>
        private IntPtr _windowPaneHandle = IntPtr.Zero;

        /// <summary>
        /// Running document table cookie from OnRegisterDocData. RenameDocData writes it back into
        /// the new hierarchy as the item's document cookie, and ClosePane replaces that property
        /// with 0.
        /// </summary>
        private uint _docCookie;
        /// <summary>
        /// Hierarchy and item that currently own the document. Both come from OnRegisterDocData and
        /// can change in RenameDocData. The item id is VSITEMID_NIL until registration, and
        /// ClosePane clears the hierarchy after removing the document's properties from it.
        /// </summary>
        private IVsHierarchy _docHierarchy = null;
        private uint _docItemId = VSConstants.VSITEMID_NIL;
        /// <summary>
        /// Last save moniker seen for the document. GetDocSaveMonikerName refreshes it at
        /// registration and after each save, and SaveCompleted reports it as the old name next to
        /// the freshly read new one.
        /// </summary>
        private string _docSaveMonikerName = string.Empty;

        // Command contexts used to display context menues
        private string _textActionsGuid;
        /// <summary>
        /// Context id for data actions: a fixed GUID string registered in the constructor and
        /// switched on in OnShow together with the provider context.
        /// </summary>
        private string _dataActionsGuid;
        /// <summary>
        /// Context id built from the string form of the document's provider, so documents whose
        /// provider gives the same string share one context entry.
        /// </summary>
        private string _providerActionsGuid;
        /// <summary>
        /// Host panel for the document outline window. GetOutline creates it lazily and
        /// ReleaseOutline disposes it. UpdateOutline builds nothing while it is null, so outline
        /// controls exist only while the shell holds the panel.
        /// </summary>
        private Label _outlinePanel;
        /// <summary>
        /// Outline control obtained from the document and parented into _outlinePanel.
        /// DeleteOutline detaches it before a new one is fetched or the panel is disposed.
        /// </summary>
        private Control _currentOutline;
        
        // Docuement Data
        private object _docData;
        // Document View
        private object _docView;
                     
        // IVsUserData
        private IVsUserData _userData;

        /// <summary>
        /// Logical view reported to the shell. The ActiveView setter sets TextView for the Text
        /// view and Primary for any other view. ActivateLogicalView stores whatever GUID it is
        /// given.
        /// </summary>
        private Guid _logicalView = VSConstants.LOGVIEWID_Primary;

        /// <summary>
        /// Number of save formats offered, which also acts as the persistence switch. It is 0 for
        /// documents that are not file-based, so every IPersistFileFormat member except
        /// SaveCompleted returns E_NOTIMPL. It is 1 for other files and 2 for .sql files, which can
        /// also be saved as a query file. Save accepts format indexes 0 through this value minus
        /// one.
        /// </summary>
        private int persistencedSupported = 0;

        /// <summary>
        /// Format list returned by GetFormatList: a description line and a filter line for each
        /// format, built in the constructor. It is empty for documents that are not file-based.
        /// </summary>
        private string _displayName;

        /// <summary>
        /// Editor control of the document's Text view, cached by GetTextViewWithoutResult after the
        /// first successful lookup. Several code window and buffer members use it in preference to
        /// the active view's editor.
        /// </summary>
        private ITextEditor _textViewWithoutResult;

        // Visual Studio Document Window Frame
        private IVsWindowFrame _ownWindowFrame;
        /// <summary>
        /// Contexts switched on by the shell while this editor was closing, queued by
        /// OnUIContextChanged. ClosePane reactivates them after turning off its own contexts, then
        /// drops the list.
        /// </summary>
        private ArrayList _panesToEnable;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Works out the save formats from the file extension and registers the three command
        /// contexts this editor toggles. The document must implement IConnectable, because the
        /// provider context id is read through a direct cast that throws otherwise.
        /// </summary>
        public VsDocumentEditor(IDocument document) : base(document)
        {
            _docData = null;
            _docView = null;
            _userData = null;

            _ownWindowFrame = null;

            string extension;
            string part2;

            if (VsDocumentService.IsDocumentFileBased(document))
            {
                // The extension is lowercased so that '.SQL' or '.Qry' still match the comparisons
                // below. Persistence starts at one format for any file-based document.
                extension = Path.GetExtension(document.FileName).ToLower();
                persistencedSupported = 1;

                part2 = "";
                if (".sql" == extension)
                {
                    _displayName = "SQL file";
                    // A .sql file gets a second format entry. For 'x.sql' the final list is 'SQL
                    // file (*.sql)\n*.sql\n' followed by 'Query file (*.qry)\n*.qry\n'.
                    // persistencedSupported becomes 2, so Save also accepts index 1.
                    part2 = FormatDisplayName("Query file", ".qry");
                    persistencedSupported = 2;
                }
                else if (".qry" == extension)
                {
                    _displayName = "Query file";
                }
                else
                {
                    // Any other extension keeps a single entry built from its own extension; for
                    // example, '.txt' gives 'Unknown file (*.txt)\n*.txt\n'.
                    _displayName = "Unknown file";
                }

                _displayName = FormatDisplayName(_displayName, extension) + part2;
            }
            else
            {
                // Documents not backed by a file expose no formats and turn persistence off.
                _displayName = string.Empty;
                persistencedSupported = 0;
            }

            // The text-editing context is keyed by the string form of the text editor factory
            // GUID. SetActiveCodeWindow and OnShow toggle that same entry.
            _textActionsGuid = Microsoft.VisualStudio.VSConstants.GUID_TextEditorFactory.ToString();

            _providerActionsGuid = ((IConnectable)document).Provider.ToString();
            _dataActionsGuid = "44CCAC47-4BB9-4cac-9C0F-4AE71348EE8E";

            // Indexing Contexts by an id and assigning the same id back gives each context entry
            // its id before any code activates it. Later code reaches these entries through the
            // same indexer.
            ServiceManager.Commands.Contexts[_textActionsGuid].Id = _textActionsGuid;
            ServiceManager.Commands.Contexts[_providerActionsGuid].Id = _providerActionsGuid;
            ServiceManager.Commands.Contexts[_dataActionsGuid].Id = _dataActionsGuid;

        }
        #endregion



        #region Default

        #region Public Properties

        /// <summary>
        /// Buffer of the active text editor, or null when no editor is active or its control is
        /// hidden. The forwarders over document data test this property, so a hidden editor makes
        /// them return E_NOTIMPL or their stated default. When _userData is not a Control, the
        /// visibility check is skipped.
        /// </summary>
        public object CurrentDocData
        {
            get
            {
                if((_userData is Control) && (!((Control)_userData).Visible))
                {
                    return null;
                }
                return _docData;
            }
        }

        /// <summary>
        /// Code window of the active text editor, under the same visibility rule. The view-level
        /// forwarders read it: find, split, dropdown bar, toolbox, code window and frame
        /// notifications.
        /// </summary>
        public object CurrentDocView
        {
            get
            {
                if((_userData is Control) && (!((Control)_userData).Visible))
                {
                    return null;
                }
                return _docView;
            }
        }

        /// <summary>
        /// Exposes the hierarchy, item id and cookie recorded at registration and updated on
        /// rename. The cookie is 0 until OnRegisterDocData runs.
        /// </summary>
        public IVsHierarchy Hierarchy
        {
            get { return _docHierarchy; }
        }

        public uint ItemId
        {
            get { return _docItemId; }
        }

        public uint DocumentCookie
        {
            get { return _docCookie; }
        }

        #endregion Public Properties


        #region Public Methods

        /// <summary>
        /// Switching views swaps the cached text editor, updates the logical view, moves command
        /// bar contexts from the old view to the new one, and rebuilds the outline. A null value,
        /// or the view that is already active, does nothing.
        /// </summary>
        public override IDocumentView ActiveView
        {
            set
            {
                if((value != null) && (value != ActiveView))
                {
                    // The previous view is kept so its command bar context can be switched off
                    // after the switch.
                    IDocumentView lastActiveView = ActiveView;

                    // Force user data reinitialization
                    SetActiveCodeWindow(null);

                    // The steps below read ActiveView again after the base setter instead of
                    // assuming that it now equals value.
                    base.ActiveView = value;

                    if(base.ActiveView != null)
                    {
                        // Searches the new view's control tree for a text editor. A null result
                        // leaves no editor active and turns the text context off.
                        SetActiveCodeWindow(FindCodeWindow(base.ActiveView.Control));

                        if(ActiveView == value)
                        {
                            // The view named ConfigRes.Text is reported as the text logical view.
                            // Any other view, such as a design or data view, is reported as the
                            // primary one.
                            if(value.Name == ConfigRes.Text)
                                _logicalView = VSConstants.LOGVIEWID_TextView;
                            else
                                _logicalView = VSConstants.LOGVIEWID_Primary;

                            // The old view's context is switched off only when it differs from the
                            // new view's, so a context shared by both views stays on.
                            if((lastActiveView != null) && 
                                (lastActiveView.CommandBarContext != null) && 
                                (lastActiveView.CommandBarContext != value.CommandBarContext))
                            {
                                ServiceManager.Commands.Contexts[lastActiveView.CommandBarContext].IsActive = false;
                            }
		              
                            if(value.CommandBarContext != null)
                            {
                                ServiceManager.Commands.Contexts[value.CommandBarContext].IsActive = true;
                            }
                        }

                        // The outline is refreshed whenever the base view is set, even if the view
                        // that ended up active is not the requested one.
                        UpdateOutline();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the outline shown in the outline window with the document's current outline.
        /// With no panel, only the old outline is detached. If the document returns no outline, the
        /// panel keeps showing its tip label.
        /// </summary>
        private void UpdateOutline()
        {
            DeleteOutline();
        
            if(_outlinePanel != null)
            {
                _currentOutline = document.GetOutline();
                
                if(_currentOutline != null)
                {
                    _currentOutline.Dock = DockStyle.Fill;
                    _currentOutline.Parent = _outlinePanel;
                    // Brought to the front so the outline covers the tip label created in
                    // GetOutline.
                    _currentOutline.BringToFront();
                }
            }
        }
        
        /// <summary>
        /// Only detaches the outline from the panel and does not dispose it. ReleaseOutline relies
        /// on this: it calls this first, so the outline is not disposed along with the panel.
        /// </summary>
        private void DeleteOutline()
        {
            if(_currentOutline != null)
            {
                _currentOutline.Parent = null;
                _currentOutline = null;
            }
        }
        
        /// <summary>
        /// Builds one format-list entry: a description line with the filter in parentheses, then
        /// the filter alone, each ending in a newline so entries can be concatenated. ('Query
        /// file', '.qry') gives 'Query file (*.qry)\n*.qry\n'.
        /// </summary>
        private string FormatDisplayName(string name, string extension)
        {
            return string.Format("{0} (*{1})\n*{1}\n", name, extension);
        }

        /// <summary>
        /// Sizes this control to the client area of the parent pane window. The client rectangle
        /// starts at 0,0, so Right and Bottom are its width and height; a 640 by 480 client area
        /// gives Width 640 and Height 480.
        /// </summary>
        public void ResizeControl()
        {
            Rectangle r = new Rectangle();
            UnsafeNativeMethods.GetClientRect(_windowPaneHandle, ref r);
            Width = r.Right;
            Height = r.Bottom;
        }

        /// <summary>
        /// Depth-first search for the first control implementing IVsUserData, testing each control
        /// before its children. That control is returned cast to ITextEditor. If it is not an
        /// ITextEditor, the cast yields null, its children are not searched, and the walk moves on
        /// to its next sibling.
        /// </summary>
        private ITextEditor FindCodeWindow(Control control)
        {
            if(control == null)
                return null;

            if(control is IVsUserData)
                return control as ITextEditor;

            for(int i = 0; i < control.Controls.Count; i ++)
            {
                ITextEditor result = FindCodeWindow(control.Controls[i]);
                if(result != null)
                    return result;
            }
            
            return null;
        }

        /// <summary>
        /// Makes view the editor this pane forwards to. The three cached fields are cleared first,
        /// so a null view leaves nothing stale. For a real editor, its code window and buffer are
        /// read from its user data, keyed by interface GUIDs. The window frame, this pane and the
        /// service provider are then written back, so the embedded editor resolves its frame, user
        /// data and services through this pane.
        /// </summary>
        private void SetActiveCodeWindow(ITextEditor view)
        {
            _docData = null;
            _docView = null;
            _userData = null;

            if(view == null)
            {
                ServiceManager.Commands.Contexts[_textActionsGuid].IsActive = false;
                return;
            }

            _userData = view as IVsUserData;
            _docView = VsHelper.GetUserData(_userData, typeof(IVsCodeWindow).GUID);
            _docData = VsHelper.GetUserData(_userData, typeof(IVsTextLines).GUID);

            // Looks up the frame again instead of reusing _ownWindowFrame, which SetSite obtained
            // the same way.
            IVsWindowFrame windowFrame = DbToolsPackage.GetVsService(_serviceProvider, typeof(SVsWindowFrame), typeof(IVsWindowFrame)) as IVsWindowFrame;
            VsHelper.SetUserData(_userData, typeof(IVsWindowFrame).GUID, windowFrame);
            VsHelper.SetUserData(_userData, typeof(IVsUserData).GUID, this);
            VsHelper.SetUserData(_userData, typeof(IServiceProvider).GUID, _serviceProvider);

            // The text context is on only while an editor is cached; the null branch above
            // switches it off.
            ServiceManager.Commands.Contexts[_textActionsGuid].IsActive = true;

            ((Control)view).Focus();

        }

        /// <summary>
        /// Returns the editor control of the document's Text view, opening that view first so its
        /// control exists. The result is cached after the first success. If the document has no
        /// Text view, null is returned and the lookup repeats on the next call.
        /// </summary>
        private ITextEditor GetTextViewWithoutResult()
        {
            if(_textViewWithoutResult == null)
            {
                IDocumentView textView = document.Views[ConfigRes.Text];
                if(textView != null)
                {
                    IDocumentView activeView = ActiveView;
                    OpenView(textView);
                    _textViewWithoutResult = textView.Control as ITextEditor;
                }
            }
            return _textViewWithoutResult;
        }

        /// <summary>
        /// Pushes edits still held by the data grid view into the document. The view's control must
        /// have a live handle, must not be disposed, and must be a DataViewControl; otherwise
        /// nothing happens. The frame's OnClose calls this before OnClosing, so closing logic sees
        /// those edits.
        /// </summary>
        public void SaveCachedChanges()
        {
            if(document != null)
            {
                IDocumentView dataView = document.Views[ConfigRes.Data];
                if(
                    dataView != null && 
                    dataView.Control != null && 
                    dataView.Control.IsHandleCreated &&
                    (!dataView.Control.IsDisposed) &&
                    (dataView.Control is DataViewControl)
                    )
                {
                    DataViewControl dataViewControl = (DataViewControl) dataView.Control;

                    dataViewControl.SaveCachedChanges();
                }
            }
        }

        /// <summary>
        /// Queues a context for reactivation by ClosePane. Deactivations (needAdd false) are
        /// ignored, and the list is created when the first context is queued. Duplicates are kept;
        /// reactivating a context twice only sets IsActive again.
        /// </summary>
        private void AddOwnWindowFramePane(ICommandBarContext commandBarContext, bool needAdd)
        {
            if(!needAdd) 
                return;
            
            if(_panesToEnable == null)
            {
                _panesToEnable = new ArrayList();
            }
            
            _panesToEnable.Add(commandBarContext);
        }

        /// <summary>
        /// Between Close and ClosePane, a shell context switched on (by the window taking over)
        /// is queued, so ClosePane switches it back on after turning off this editor's contexts.
        /// </summary>
        private void OnUIContextChanged(ICommandBarContext context, bool active)
        {
            AddOwnWindowFramePane(context, active);
        }

        #endregion Public Methods


        #region IVsWindowPane Members

        /// <summary>
        /// Stores the shell's service provider and hands the pane's window frame to the document's
        /// window. That window must be a VsDocumentWindow, or the cast throws.
        /// </summary>
        int IVsWindowPane.SetSite(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
			_ownWindowFrame = DbToolsPackage.GetVsService(_serviceProvider, typeof(SVsWindowFrame), typeof(IVsWindowFrame)) as IVsWindowFrame;
			((VsDocumentWindow)document.Window).Frame = _ownWindowFrame;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Pre-translates keys before the shell sees them, in a fixed order: context menu
        /// suppression, F6 handling, this package's shortcut keys, the code window's own
        /// translation, and finally WinForms preprocessing for the control that owns the message.
        /// S_OK means the message was consumed; S_FALSE lets the shell continue.
        /// </summary>
        int IVsWindowPane.TranslateAccelerator(MSG[] lpmsg)
        {
            // With no text editor active, a context menu message is reported as handled here and
            // goes no further.
            if(lpmsg[0].message == 0x7B && _userData == null) //WM_CONTEXTMENU
            {
                return VSConstants.S_OK;
            }

            // Workaround for 'F6' key
            if((lpmsg[0].message == 0x100) && ((int)lpmsg[0].wParam == (int)Keys.F6)) 
            {
                return VSConstants.S_OK;
            }
            
            if((lpmsg[0].message == 0x101) && ((int)lpmsg[0].wParam == (int)Keys.F6))
            {
                // The synthetic message copies the window handle and parameters from the key-up
                // and changes only the message code to key-down (0x100).
                Message msg = new Message();
                msg.HWnd = lpmsg[0].hwnd;
                msg.Msg = 0x100;
                msg.WParam = lpmsg[0].wParam;
                msg.LParam = lpmsg[0].lParam;

                base.ProcessKeyPreview(ref msg);
                return VSConstants.S_OK;
            }

            Guid cmdGroupGuid;
            UInt32 cmdId;

            // A mapped shortcut is consumed on both key-down and key-up. Only key-down sets a
            // command group, so the command runs once per press.
            if(IsCommandKeys(lpmsg[0], out cmdGroupGuid, out cmdId))
            {
                if(cmdGroupGuid != Guid.Empty)
                {
                    // Execute DbToolsPackage or Visual Studio command
                    IVsCommandService commmands = ServiceManager.Commands as IVsCommandService;
                    // Status is queried first, with the document and the active view's control as
                    // targets. The command runs only when it is both supported and enabled.
                    OLECMD[] cmds = new OLECMD[1];
                    cmds[0].cmdf = 0;
                    cmds[0].cmdID = cmdId;

                    uint supportedAndEnabled = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
                    if(
                        commmands.QueryStatus(ref cmdGroupGuid, 1, cmds, IntPtr.Zero, document as ICommandTarget, document.Window.ActiveView.Control as ICommandTarget) == VSConstants.S_OK &&
                        (cmds[0].cmdf & supportedAndEnabled) == supportedAndEnabled 
                        )
                    {
                        // IMPORTANT: Is used ServiceManager.Commands instead of ServiceManager.Documents.Window
                        commmands.Exec(ref cmdGroupGuid, cmdId, 0, IntPtr.Zero, IntPtr.Zero, document as ICommandTarget, document.Window.ActiveView.Control as ICommandTarget);
                    }
                    
                }
                // Returned even when the command was disabled or the message was a key-up, so
                // mapped shortcuts never reach the text editor.
                return VSConstants.S_OK;
            }
          
            // The code window's own pane translates next. Any non-negative result, S_FALSE
            // included, is passed straight back, so only an error code falls through to WinForms.
            if(CurrentDocView is IVsWindowPane)
            {
                int result = ((IVsWindowPane)CurrentDocView).TranslateAccelerator(lpmsg);

                if(result >= 0)
                {
                    return result;
                }
            }

            // For a control of this process, PreProcessMessage handles dialog and mnemonic keys.
            // It may rewrite the message, so its fields are copied back into the shell's MSG
            // before the result is used.
            Control c = Control.FromHandle(lpmsg[0].hwnd);

            if(c != null)
            {
                Message msg = Message.Create(lpmsg[0].hwnd, (int)lpmsg[0].message, lpmsg[0].wParam, lpmsg[0].lParam);

                bool preprocessMessage = c.PreProcessMessage(ref msg);
                    
                lpmsg[0].message = (uint)msg.Msg;
                lpmsg[0].wParam = msg.WParam;
                lpmsg[0].lParam = msg.LParam;
                
                if(preprocessMessage)
                {
                    return VSConstants.S_OK;
                }
            }

            return VSConstants.S_FALSE;
        }

        /// <summary>
        /// Maps key messages to this package's commands: Ctrl+R to Execute, Ctrl+Shift+P to
        /// Parameters, Ctrl+Alt+H to History, Ctrl+Shift+Up and Ctrl+Shift+Down to the previous and
        /// next SQL, and Ctrl+Shift+Delete to ClearResults. Modifiers are read live from the
        /// keyboard and are required but not exclusive, so Ctrl+Shift+R also maps to Execute.
        /// </summary>
        private bool IsCommandKeys(MSG msg, out Guid cmdGroup, out uint cmdId)
        {
            cmdGroup = Guid.Empty;
            cmdId = 0;

            if(
                (msg.message == (uint)Win32Const.WM_KEYDOWN) ||
                (msg.message == (uint)Win32Const.WM_SYSKEYDOWN) ||
                (msg.message == (uint)Win32Const.WM_KEYUP) ||
                (msg.message == (uint)Win32Const.WM_SYSKEYUP)
                )
            {
                // For key messages, wParam is the virtual-key code, which matches the Keys
                // enumeration values without modifier bits.
                Keys kc = (Keys)(int)msg.wParam;

                // Processing keys Ctrl+R & Ctrl+P for Execute & Parse
                //
                if(kc == Keys.R)
                {
                    if(IsControlPressed)
                    {
                        cmdId = (uint)CmdID.Execute;
                    }
                }
                else if(kc == Keys.P)
                {
                    if(IsControlPressed && IsShiftPressed)
                    {
                        cmdId = (uint)CmdID.Parameters;
                    }
                }
                else if(kc == Keys.H)
                {
                    if(IsControlPressed && IsAltPressed)
                    {
                        cmdId = (uint)CmdID.History;
                    }
                }
                else if(kc == Keys.Up)
                {
                    if(IsControlPressed && IsShiftPressed)
                    {
                        cmdId = (uint)CmdID.PrevSql;
                    }
                }
                else if(kc == Keys.Down)
                {
                    if(IsControlPressed && IsShiftPressed)
                    {
                        cmdId = (uint)CmdID.NextSql;
                    }
                }
                else if(kc == Keys.Delete)
                {
                    if(IsControlPressed && IsShiftPressed)
                    {
                        cmdId = (uint)CmdID.ClearResults;
                    }
                }

                // Any matched key returns true, but only down messages get the DbTools command
                // group. An up message returns true with Guid.Empty, which TranslateAccelerator
                // consumes without executing anything.
                if(cmdId != 0)
                {
                    if(msg.message == (uint)Win32Const.WM_KEYDOWN ||
                        msg.message == (uint)Win32Const.WM_SYSKEYDOWN
                        )
                    {
                        cmdGroup = GuidList.guidDbToolsCmdSet;
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A modifier counts as pressed if its generic, left or right virtual key is down.
        /// </summary>
        private bool IsAltPressed
        {
            get
            {
                return IsKeyPressed((int)Keys.Menu) || 
                    IsKeyPressed((int)Keys.LMenu) ||
                    IsKeyPressed((int)Keys.RMenu);
            }
        }

        private bool IsControlPressed
        {
            get
            {
                return IsKeyPressed((int)Keys.ControlKey) || 
                    IsKeyPressed((int)Keys.LControlKey) ||
                    IsKeyPressed((int)Keys.RControlKey);
            }
        }

        private bool IsShiftPressed
        {
            get
            {
                return IsKeyPressed((int)Keys.ShiftKey)  || 
                    IsKeyPressed((int)Keys.LShiftKey) ||
                    IsKeyPressed((int)Keys.RShiftKey);
            }
        }

        /// <summary>
        /// GetAsyncKeyState sets the high bit (0x8000) while the key is down at the moment of the
        /// call, not at the moment the message was posted.
        /// </summary>
        private bool IsKeyPressed(int key)
        {
            int i = UnsafeNativeMethods.GetAsyncKeyState(key);
            return ((i & 0x8000) != 0);
        }
        
        /// <summary>
        /// View state is not persisted; the shell gets E_NOTIMPL for both saving and loading it.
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
        /// Suggests a size of 100 by 100. A missing or empty array is rejected with E_INVALIDARG.
        /// </summary>
        int IVsWindowPane.GetDefaultSize(SIZE[] size)
        {
            if(size == null || size.Length < 1)
                return VSConstants.E_INVALIDARG;
            size[0].cx = size[0].cy = 100;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Adopts the shell's window as parent. Reading Handle creates this control's window if
        /// needed. The requested position and size are not applied here; sizing comes from
        /// ResizeControl instead.
        /// </summary>
        int IVsWindowPane.CreatePaneWindow(IntPtr hwndParent, int x, int y, int cx, int cy, out IntPtr hwnd)
        {
            _windowPaneHandle = hwndParent;
            hwnd = Handle;
            UnsafeNativeMethods.SetParent(hwnd, hwndParent);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Tears down the pane in a fixed order. It notifies the document and removes it from the
        /// document service; an abort at this point leaves everything intact and returns E_FAIL. It
        /// then unpublishes the document from its hierarchy, hides, switches off every view's
        /// command bar context, disposes, tells the window service the frame closed, stops
        /// listening for context changes, and finally reactivates contexts the shell switched on
        /// meanwhile.
        /// </summary>
        public int ClosePane()
        {
            // Captured at the start and handed to NotifyFrameClose after Dispose has run.
            IWindow window = document == null ? null : document.Window;
            
            try
            {
                if(document != null)
                {
                    document.OnClose();
                }

                ((VsDocumentService)ServiceManager.Documents).RemoveDocument(document);
            }
            catch (OperationAbortedException ex)
            {
                ex.GetHashCode();

                // Ignore, because the document is active
                return VSConstants.E_FAIL;
            }       

            // Clears the document object, sets the cookie to 0 on the item, then forgets the
            // hierarchy.
            if(_docHierarchy != null)
            {
                // This will notify the project system that our document is no longer available.
                _docHierarchy.SetProperty(_docItemId, VSHPROPID_DocumentData, null);
                _docHierarchy.SetProperty(_docItemId, (int)__VSHPROPID.VSHPROPID_ItemDocCookie, (uint)0);
                _docHierarchy = null;
            }
            
            Hide();

            // Every view's context is switched off, followed by the active view's context once
            // more.
            foreach(IDocumentView view in document.Views)
            {
                if(view.CommandBarContext != null)
                {
                    ServiceManager.Commands.Contexts[view.CommandBarContext].IsActive = false;
                }
            }

            if(ActiveView != null && ActiveView.CommandBarContext != null)  
            {
                ServiceManager.Commands.Contexts[ActiveView.CommandBarContext].IsActive = false;
            }

            Dispose(true);

            ((VsWindowService)ServiceManager.Windows).NotifyFrameClose(_ownWindowFrame, window);

            ((VsWindowService)ServiceManager.Windows).UIContextChanged -= new UIContextChangedHandler(OnUIContextChanged);

            // Runs last, so contexts queued by OnUIContextChanged end up on even though the loops
            // above switched view contexts off.
            if(_panesToEnable != null)
            {
                foreach(ICommandBarContext commandBarContext in _panesToEnable)
                {
                    commandBarContext.IsActive = true;
                }
                _panesToEnable.Clear();
                _panesToEnable = null;
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Records the requested view. For the code, debugging and text logical views it switches
        /// the window to the Text view; any other GUID is only recorded. Failures are traced and
        /// swallowed, so the shell gets S_OK in every case.
        /// </summary>
        public int ActivateLogicalView(ref Guid rguidLogicalView)
        {
            _logicalView = rguidLogicalView;
            
            try
            {    
                if(rguidLogicalView == VSConstants.LOGVIEWID_Code 
                    ||rguidLogicalView == VSConstants.LOGVIEWID_Debugging
                    || rguidLogicalView == VSConstants.LOGVIEWID_TextView)
                {
                    document.Window.ActiveView = document.Views[ConfigRes.Text];
                }
            }
            catch(Exception ex)
            {
                Tracer.WriteException(ex);
            }

            return VSConstants.S_OK;
        }

        public int GetActiveLogicalView(out Guid pguidLogicalView)
        {
            pguidLogicalView = _logicalView;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Compares the GUID against the last recorded logical view: 1 for a match, 0 otherwise.
        /// </summary>
        public int IsLogicalViewActive(ref Guid rguidLogicalView, out int pIsActive)
        {
            pIsActive = _logicalView == rguidLogicalView ? 1 : 0;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Nothing is written to the status bar.
        /// </summary>
        int IVsStatusbarUser.SetInfo()
        {
            return VSConstants.S_OK;
        }

        #endregion IVsWindowPane Members


        #region IOleCommandTarget Members

        /// <summary>
        /// Routes a command in this order: Undo in the Design view goes to the document; cut, copy
        /// and paste go first to the focused text view; then the command service, with the document
        /// and the active view's control as targets; then the focused text view; otherwise
        /// OLECMDERR_E_UNKNOWNGROUP. Any result other than not-supported or unknown-group stops the
        /// chain.
        /// </summary>
        public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            Tracer.WriteLine(string.Format("VsDocumentEditor.Exec(group:{0}, id:{1})", pguidCmdGroup, nCmdID));

            if(pguidCmdGroup == VsMenus.guidStandardCommandSet97)
            {
                if((nCmdID == (uint)VSConstants.VSStd97CmdID.MultiLevelUndo ||
                    nCmdID == (uint)VSConstants.VSStd97CmdID.Undo) && 
                    document != null && document.Window != null && document.Window.ActiveView.Name == ConfigRes.Design)
                {
                    // S_OK is returned even when the document has nothing to undo.
                    if(document.CanUndo)
                    {
                        document.Undo();
                    }
                    return VSConstants.S_OK;
                }
            }

            int result;

            IOleCommandTarget targetView = null;
            // The text view is a candidate only while its editor control has keyboard focus.
            if(_userData is Control && ((Control)_userData).Focused)
                targetView = CurrentDocView as IOleCommandTarget;

            if((targetView != null) && IsEditShortcutCommand(ref pguidCmdGroup, nCmdID))
            {
                result = targetView.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
                
                if(result != (int)OleConstants.OLECMDERR_E_NOTSUPPORTED && result != (int)OleConstants.OLECMDERR_E_UNKNOWNGROUP)
                {
                    return result;
                }
            }

            // When the document has no window, only the document is offered as a target.
            ICommandTarget firstTarget = document as ICommandTarget;
            ICommandTarget secondTarget = null;
            if(document.Window != null)
                secondTarget = document.Window.ActiveView.Control as ICommandTarget;

            result = ((IVsCommandService)ServiceManager.Commands).Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, firstTarget, secondTarget);
            if(result != (int)OleConstants.OLECMDERR_E_NOTSUPPORTED && 
               result != (int)OleConstants.OLECMDERR_E_UNKNOWNGROUP)
            {
                if(result == (int)VSConstants.S_OK)
                    Tracer.WriteLine("VsDocumentEditor executed: OLECMDERR_S_OK");
                else
                    Tracer.WriteLine(string.Format("VsDocumentEditor executed:{0}", result));
                return result;
            }
            
            if(targetView != null)
            {
                result = targetView.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
                if(result != (int)OleConstants.OLECMDERR_E_NOTSUPPORTED && 
                   result != (int)OleConstants.OLECMDERR_E_UNKNOWNGROUP)
                {
                    if(result == (int)VSConstants.S_OK)
                        Tracer.WriteLine("VsDocumentEditor executed: OLECMDERR_S_OK");
                    else
                        Tracer.WriteLine(string.Format("VsDocumentEditor executed:{0}", result));
                    return result;
                }
            }

            return (int)OleConstants.OLECMDERR_E_UNKNOWNGROUP;
        }

        /// <summary>
        /// Mirrors Exec's routing for status queries, deciding on the first command in prgCmds
        /// only. Undo in the Design view is always reported as supported, and as enabled only when
        /// the document can undo.
        /// </summary>
        public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            Tracer.WriteLine(string.Format("VsDocumentEditor.QueryStatus(group:{0}, id:{1})", pguidCmdGroup, prgCmds[0].cmdID));

            if(pguidCmdGroup == VsMenus.guidStandardCommandSet97)
            {
                if((prgCmds[0].cmdID == (uint)VSConstants.VSStd97CmdID.MultiLevelUndo ||
                    prgCmds[0].cmdID == (uint)VSConstants.VSStd97CmdID.Undo) && 
                    document != null && document.Window != null && document.Window.ActiveView.Name == ConfigRes.Design)
                {
                    prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_SUPPORTED;

                    if(document.CanUndo)
                    {
                        prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                    }
                    return VSConstants.S_OK;
                }
            }

            int result;

            IOleCommandTarget targetView = null;
            if(_userData is Control && ((Control)_userData).Focused)
                targetView = CurrentDocView as IOleCommandTarget;

            if((targetView != null) && IsEditShortcutCommand(ref pguidCmdGroup, prgCmds[0].cmdID))
            {
                // Check query status command in view
                result = targetView.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
                if(result != (int)OleConstants.OLECMDERR_E_NOTSUPPORTED && 
                    result != (int)OleConstants.OLECMDERR_E_UNKNOWNGROUP)
                {
                    return result;
                }
            }

            ICommandTarget firstTarget = document as ICommandTarget;
            ICommandTarget secondTarget = null;
            if(document.Window != null)
                secondTarget = document.Window.ActiveView.Control as ICommandTarget;

            result = ((IVsCommandService)ServiceManager.Commands).QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText, firstTarget, secondTarget);
            if(result != (int)OleConstants.OLECMDERR_E_NOTSUPPORTED && 
                result != (int)OleConstants.OLECMDERR_E_UNKNOWNGROUP)
            {
                return result;
            }

            if(targetView != null)
            {
                if(pguidCmdGroup == VsMenus.guidStandardCommandSet97 && prgCmds[0].cmdID == (uint)VSConstants.VSStd97CmdID.PrintDefault)
                {
                    // Always return false for print command, to show standard print settings dialog
                    return (int)OleConstants.OLECMDERR_E_UNKNOWNGROUP;
                }

                result = targetView.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
                if(result != (int)OleConstants.OLECMDERR_E_NOTSUPPORTED && 
                    result != (int)OleConstants.OLECMDERR_E_UNKNOWNGROUP)
                {
                    return result;
                }
            }
            
            return (int)OleConstants.OLECMDERR_E_UNKNOWNGROUP;
        }

        /// <summary>
        /// Recognises cut, copy and paste in both the 97 and 2K standard command sets. These are
        /// the commands a focused text view receives before the command service does.
        /// </summary>
        private bool IsEditShortcutCommand(ref Guid cmdGroup, uint cmdId)
        {
            if(cmdGroup == VsMenus.guidStandardCommandSet97)
            {
                if(cmdId == (uint)VSConstants.VSStd97CmdID.Cut ||
                    cmdId == (uint)VSConstants.VSStd97CmdID.Copy ||
                    cmdId == (uint)VSConstants.VSStd97CmdID.Paste)
                {
                    return true;
                }
            }

            if(cmdGroup == VsMenus.guidStandardCommandSet2K)
            {
                if(cmdId == (uint)VSConstants.VSStd2KCmdID.CUT ||
                    cmdId == (uint)VSConstants.VSStd2KCmdID.COPY ||
                    cmdId == (uint)VSConstants.VSStd2KCmdID.PASTE)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion IOleCommandTarget


        #region IVsPersistDocData Members

        /// <summary>
        /// Dirty state comes only from document.Modified; SetDocDataDirty ignores the shell's flag.
        /// </summary>
        public int IsDocDataDirty(out int pfIsDirty)
        {
            pfIsDirty = (document.Modified ? 1 : 0);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// A silent save is refused with E_NOTIMPL. Otherwise the document service saves, as Save
        /// As when that flag is set, and a false result reports the save as cancelled. The
        /// document's current moniker is returned whether or not the save went ahead, and the
        /// HRESULT is S_OK in both cases.
        /// </summary>
        public int SaveDocData(VSSAVEFLAGS dwSave, out string pbstrMkDocumentNew, out int pfSaveCanceled)
        {
            pbstrMkDocumentNew = null;
            pfSaveCanceled = 0;

            if(dwSave == VSSAVEFLAGS.VSSAVE_SilentSave)
            {
                return VSConstants.E_NOTIMPL;
            }

            bool savingResult = ((VsDocumentService)ServiceManager.Documents).SaveDocument(
                document,
                dwSave == VSSAVEFLAGS.VSSAVE_SaveAs, 
                null, 
                false);

            pfSaveCanceled = (savingResult ? 0 : 1);

            pbstrMkDocumentNew = VsDocumentService.GetDocumentMoniker(document);

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Loading does nothing here. IPersistFileFormat.Load calls this and only adds the
        /// read-only flag.
        /// </summary>
        public int LoadDocData(string pszMkDocument)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// The untitled path becomes the document's name, which GetCurFile reports for new
        /// documents.
        /// </summary>
        public int SetUntitledDocPath(string pszDocDataPath)
        {
            document.Name = pszDocDataPath;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Identifies the editor factory type, the same GUID GetClassID gives for file-based
        /// documents.
        /// </summary>
        public int GetGuidEditorType(out Guid pClassID)
        {
            pClassID = typeof(VsDbObjectEditorFactory).GUID;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Closing the doc data stops listening for context changes and disposes the control.
        /// ClosePane performs the same unsubscription.
        /// </summary>
        public int Close()
        {
            ((VsWindowService)ServiceManager.Windows).UIContextChanged -= new UIContextChangedHandler(OnUIContextChanged);
            base.Dispose();
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Reports the document as not reloadable; ReloadDocData below returns S_OK without doing
        /// anything.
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
        /// Applies a rename or move from the running document table. When either of the two lowest
        /// attribute bits is set, the document object is removed from the old item, the flagged
        /// hierarchy and item id are adopted, the document and its cookie are published on the new
        /// item, and the window is pointed at it. A new moniker sets the item's save name and turns
        /// the window's document-name tracking back on.
        /// </summary>
        public int RenameDocData(uint grfAttribs, IVsHierarchy pHierNew, uint itemidNew, string pszMkDocumentNew)
        {
            bool resetItem = ((grfAttribs & 0x03) != 0);
            if(resetItem && _docHierarchy != null)
            {   // remove our doc object from the previous hier
                _docHierarchy.SetProperty(_docItemId, VSHPROPID_DocumentData, null);
            }

            if((grfAttribs & (uint)_RDTATTRIBUTES.RDTA_Hierarchy) != 0)    // get the new hier
            {
                _docHierarchy = pHierNew;
            }

            if((grfAttribs & (uint)_RDTATTRIBUTES.RDTA_ItemID) != 0)       // get the new itemid
            {
                _docItemId = itemidNew;
            }

            if(resetItem && _docHierarchy != null)
            {   // reinsert our doc object into the new hier
                _docHierarchy.SetProperty(_docItemId, VSHPROPID_DocumentData, document);
                _docHierarchy.SetProperty(_docItemId, (int)__VSHPROPID.VSHPROPID_ItemDocCookie, _docCookie);
                
                ((VsDocumentWindow)document.Window).SetItem(_docHierarchy as IVsUIHierarchy, _docItemId);
            }

            if((grfAttribs & (uint)_RDTATTRIBUTES.RDTA_MkDocument) != 0)      // update the monikername
            {
                _docHierarchy.SetProperty(_docItemId, (int)__VSHPROPID.VSHPROPID_SaveName, pszMkDocumentNew);
                ((VsDocumentWindow)document.Window).IgnoreDocumentNameChanges = false;
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called when the document enters the running document table. It stores the cookie,
        /// hierarchy and item, publishes the document object and cookie on the item, and records
        /// the current moniker for SaveCompleted.
        /// </summary>
        public int OnRegisterDocData(uint docCookie, IVsHierarchy pHierNew, uint itemidNew)
        {
            _docCookie = docCookie;
            _docHierarchy = pHierNew;
            _docItemId = itemidNew;

            _docHierarchy.SetProperty(_docItemId, VSHPROPID_DocumentData, document);
            _docHierarchy.SetProperty(_docItemId, (int)__VSHPROPID.VSHPROPID_ItemDocCookie, _docCookie);
            
            GetDocSaveMonikerName();

            return VSConstants.S_OK;
        }

        /// <summary>
        /// The document is always reported as writable, and SetDocDataReadOnly below ignores
        /// requests.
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

        public int SetDocDataDirty(int fDirty)
        {
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Refreshes _docSaveMonikerName from the document service and returns the new value.
        /// </summary>
        private string GetDocSaveMonikerName()
        {
            _docSaveMonikerName = VsDocumentService.GetDocumentMoniker(document);
            return _docSaveMonikerName;
        }
        
        #endregion IVsPersistDocData Members


        #region IPersistFileFormat Members

        /// <summary>
        /// Reports the editor factory as class id for file-based documents; others get an empty
        /// GUID and E_NOTIMPL.
        /// </summary>
        public int GetClassID(out Guid pClassID)
        {
            if(persistencedSupported == 0)
            {
                pClassID = Guid.Empty;
                return VSConstants.E_NOTIMPL;
            }
            pClassID = typeof(VsDbObjectEditorFactory).GUID;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// File-based documents report document.Modified, the same source as IsDocDataDirty.
        /// </summary>
        int IPersistFileFormat.IsDirty(out int pfIsDirty)
        {
            if(persistencedSupported == 0)
            {
                pfIsDirty = 0;
                return VSConstants.E_NOTIMPL;
            }
            else
            {
                pfIsDirty = (document.Modified ? 1 : 0);
            }
            return VSConstants.S_OK;
        }

        /// <summary>
        /// There is nothing to initialise beyond the persistence check.
        /// </summary>
        int IPersistFileFormat.InitNew(uint nFormatIndex)
        {
            if(persistencedSupported == 0)
            {
                return VSConstants.E_NOTIMPL;
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// A read-only open is applied to the document; a writable open leaves its flag as it was.
        /// </summary>
        int IPersistFileFormat.Load(string pszFilename, uint grfMode, int fReadOnly)
        {
            if(persistencedSupported == 0)
            {
                return VSConstants.E_NOTIMPL;
            }

            IVsPersistDocData persist = (IVsPersistDocData)this;
            persist.LoadDocData(pszFilename);
            
            if(fReadOnly != 0)
            {
                document.ReadOnly = true;
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Saves under a new name through the document service. It rejects a format index past the
        /// offered list, a save-copy request (fRemember 0) and an empty name. For a .qry document
        /// only index 0 passes; for a .sql document indexes 0 and 1 pass. The format index is only
        /// validated and is not passed on.
        /// </summary>
        int IPersistFileFormat.Save(string pszFilename, int fRemember, uint nFormatIndex)
        {
            if(persistencedSupported == 0) 
            {
                return VSConstants.E_NOTIMPL;
            }

            // persistencedSupported is at least 1 here, so the subtraction cannot go below 0. With
            // a value of 2, index 2 fails and index 1 passes.
            if(nFormatIndex > persistencedSupported - 1)
            {
                return VSConstants.E_INVALIDARG;
            }

            if(fRemember == 0)
            {
                return VSConstants.E_INVALIDARG;
            }
            
            if(pszFilename == String.Empty)
            {
                return VSConstants.E_INVALIDARG;
            }

            string fileName = Path.GetFileName(pszFilename);
            string dir = Path.GetDirectoryName(pszFilename);
            
            string fullFileName = string.Empty;
            // A bare file name is placed in the document's current folder: with the document in
            // folder D, 'b.sql' becomes D combined with 'b.sql'.
            if(dir == String.Empty)
            {
                dir = Path.GetDirectoryName(document.FileName);
            }

            if(dir != String.Empty)
            {
                fullFileName = dir;
            }

            // If both folders are empty, Path.Combine with an empty first part returns the bare
            // file name.
            fullFileName = Path.Combine(fullFileName, fileName);

            bool result = ((VsDocumentService)ServiceManager.Documents).SaveFileDocument(
                document,
                fullFileName
                );

            if(!result)
            {
                return VSConstants.E_FAIL;
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// Finishes a save. Each view's text buffer, reached through its editor, gets SaveCompleted
        /// with an empty name so it resets its cached name. The document service is then told the
        /// document was saved. The old moniker argument is read before GetDocSaveMonikerName
        /// overwrites the field, because C# evaluates arguments left to right.
        /// </summary>
        int IPersistFileFormat.SaveCompleted(string pszFilename)
        {
            // Reset cached names for related text views
            foreach(IDocumentView view in document.Views)
            {
                ITextEditor textView = FindCodeWindow(view.Control);
                IPersistFileFormat persist = VsHelper.GetUserData(textView, typeof(IVsTextLines).GUID) as IPersistFileFormat;
                if(persist != null)
                {
                    persist.SaveCompleted(string.Empty);
                }
            }
            
            // Don't use the pszFilename parameter to register, because it many times is FullName, not the short name
            ((VsDocumentService)ServiceManager.Documents).OnDocumentSaved(
                new DocumentSavedEventArgs(document, _docSaveMonikerName, GetDocSaveMonikerName()));
                
            return VSConstants.S_OK;
        }

        /// <summary>
        /// New documents report their name (set by SetUntitledDocPath), others their file path. The
        /// format index is always 0, even for a document saved as its second format.
        /// </summary>
        int IPersistFileFormat.GetCurFile(out string ppszFilename, out uint pnFormatIndex)
        {
            if(persistencedSupported == 0)
            {
                ppszFilename = String.Empty;
                pnFormatIndex = 0;
                return VSConstants.E_NOTIMPL;
            }
            
            if(document.IsNew)
            {
                ppszFilename = document.Name;
            }
            else
            {
                ppszFilename = document.FileName;
            }

            pnFormatIndex = 0;
            
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Returns the list built in the constructor, for example two entries for a .sql file.
        /// </summary>
        int IPersistFileFormat.GetFormatList(out string ppszFormatList)
        {
            if(persistencedSupported == 0)
            {
                ppszFormatList = String.Empty;
                return VSConstants.E_NOTIMPL;
            }

            ppszFormatList = _displayName;
            return VSConstants.S_OK;
        }

        #endregion IPersistFileFormat


        #region IVsDocOutlineProvider Members

        /// <summary>
        /// Creates the outline panel on the first call: a label that fills its parent, with a child
        /// tip label. The panel's handle goes to the shell, and UpdateOutline places the document's
        /// outline over the tip.
        /// </summary>
        public int GetOutline(out IntPtr phwnd, out IOleCommandTarget ppCmdTarget)
        {
            if(_outlinePanel == null)
            {
                _outlinePanel = new Label();
                _outlinePanel.Dock = System.Windows.Forms.DockStyle.Fill;    
                _outlinePanel.CreateControl();
                _outlinePanel.Visible = true;
                _outlinePanel.Size = new Size(100, 100);
                
                Label tip = new Label();
                tip.Visible = true;
                tip.Text = SR.EmptyViewOutline;
                tip.TextAlign = System.Drawing.ContentAlignment.TopCenter;
                // The tip has a fixed position and size; anchoring it left, right and top lets it
                // stretch with the panel's width.
                tip.Location = new Point(28, 26);
                tip.Size = new Size(44, 100);
                tip.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                tip.Parent = _outlinePanel;
            }
            
            if(_outlinePanel == null)
            {
                phwnd = IntPtr.Zero;
                ppCmdTarget = null;
                return VSConstants.E_NOTIMPL;
            }
            
            // Reading Handle creates the panel's window if needed. This pane is returned as the
            // outline's command target, so outline commands come through Exec and QueryStatus
            // here.
            phwnd = _outlinePanel.Handle;
            ppCmdTarget = this;
            
            UpdateOutline();
            
            return VSConstants.S_OK;
        }

        public int GetOutlineCaption(VSOUTLINECAPTION nCaptionType, out string pbstrCaption)
        {
            pbstrCaption = document.Name;
            return VSConstants.E_NOTIMPL;
        }

        /// <summary>
        /// Detaches the outline before disposing the panel, because disposing a WinForms control
        /// disposes its children and the document's outline control would otherwise go with it. The
        /// next GetOutline builds a fresh panel.
        /// </summary>
        public int ReleaseOutline(IntPtr hwnd, IOleCommandTarget pCmdTarget)
        {
            DeleteOutline();
            
            if(_outlinePanel != null)
            {
                _outlinePanel.Dispose();
                _outlinePanel = null;
            }
            
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Outline state changes are ignored.
        /// </summary>
        public int OnOutlineStateChange(uint dwMask, uint dwState)
        {
    
            return VSConstants.S_OK;
        }


        #endregion IVsDocOutlineProvider Members
        
        
        #region IVsBackForwardNavigation Members

        /// <summary>
        /// Back and forward navigation is handled by the current code window when it supports it;
        /// otherwise the result is E_NOTIMPL with fReplaceSelf 0.
        /// </summary>
        int IVsBackForwardNavigation.IsEqual(IVsWindowFrame pFrame, string bstrData, object punk, out int fReplaceSelf)
        {
            if(!(CurrentDocView is IVsBackForwardNavigation))
            {
                fReplaceSelf = 0;
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsBackForwardNavigation).IsEqual(pFrame, bstrData, punk, out fReplaceSelf);
        }

        int IVsBackForwardNavigation.NavigateTo(IVsWindowFrame pFrame, string bstrData, object punk)
        {
            if(!(CurrentDocView is IVsBackForwardNavigation))
            {
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsBackForwardNavigation).NavigateTo(pFrame, bstrData, punk);
        }

        #endregion IVsBackForwardNavigation Members


        #region IVsCodeWindow Members

        /// <summary>
        /// Unlike the other code window members, a missing code window is not an error here:
        /// closing reports S_OK.
        /// </summary>
        int IVsCodeWindow.Close()
        {
            if(!(CurrentDocView is IVsCodeWindow))
            {
                return VSConstants.S_OK;
            }
            
            return (CurrentDocView as IVsCodeWindow).Close();
        }

        /// <summary>
        /// Buffer queries go first to the Text view's code window, opening that view if needed, so
        /// the answer comes from the Text view even while another view is active. The Text view's
        /// editor must be a VsCoreEditorPane for the cast to succeed. The current view is used only
        /// when the document has no Text view.
        /// </summary>
        int IVsCodeWindow.GetBuffer(out IVsTextLines ppBuffer)
        {
            if(GetTextViewWithoutResult() != null)
            {
                IVsCodeWindow textView = (IVsCodeWindow) ((VsCoreEditorPane) GetTextViewWithoutResult()).GetCodeWindow(); 
                return textView.GetBuffer(out ppBuffer);
            }
            
            if(!(CurrentDocView is IVsCodeWindow))
            {
                ppBuffer = null;
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsCodeWindow).GetBuffer(out ppBuffer);
        }

        /// <summary>
        /// The caption follows the same Text-view-first rule as GetBuffer.
        /// </summary>
        int IVsCodeWindow.GetEditorCaption(READONLYSTATUS dwReadOnly, out string pbstrEditorCaption)
        {
            if(GetTextViewWithoutResult() != null)
            {
                IVsCodeWindow textView = (IVsCodeWindow) ((VsCoreEditorPane) GetTextViewWithoutResult()).GetCodeWindow(); 
                return textView.GetEditorCaption(dwReadOnly, out pbstrEditorCaption);
            }
            
            if(!(CurrentDocView is IVsCodeWindow))
            {
                pbstrEditorCaption = String.Empty;
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsCodeWindow).GetEditorCaption(dwReadOnly, out pbstrEditorCaption);
        }

        /// <summary>
        /// The last active and primary text views also come from the Text view's code window when
        /// it exists, not from the view the user is looking at.
        /// </summary>
        int IVsCodeWindow.GetLastActiveView(out IVsTextView ppView)
        {
            if(GetTextViewWithoutResult() != null)
            {
                IVsCodeWindow textView = (IVsCodeWindow) ((VsCoreEditorPane) GetTextViewWithoutResult()).GetCodeWindow(); 
                return textView.GetLastActiveView(out ppView);
            }
            
            if(!(CurrentDocView is IVsCodeWindow))
            {
                ppView = null;
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsCodeWindow).GetLastActiveView(out ppView);
        }

        int IVsCodeWindow.GetPrimaryView(out IVsTextView ppView)
        {
            if(GetTextViewWithoutResult() != null)
            {
                IVsCodeWindow textView = (IVsCodeWindow) ((VsCoreEditorPane) GetTextViewWithoutResult()).GetCodeWindow(); 
                return textView.GetPrimaryView(out ppView);
            }

            if(!(CurrentDocView is IVsCodeWindow))
            {
                ppView = null;
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsCodeWindow).GetPrimaryView(out ppView);
        }

        int IVsCodeWindow.GetSecondaryView(out IVsTextView ppView)
        {
            if(GetTextViewWithoutResult() != null)
            {
                IVsCodeWindow textView = (IVsCodeWindow) ((VsCoreEditorPane) GetTextViewWithoutResult()).GetCodeWindow(); 
                return textView.GetSecondaryView(out ppView);
            }
            
            if(!(CurrentDocView is IVsCodeWindow))
            {
                ppView = null;
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsCodeWindow).GetSecondaryView(out ppView);
        }

        /// <summary>
        /// The view class id follows the same rule; without any code window it is Guid.Empty with
        /// E_NOTIMPL.
        /// </summary>
        int IVsCodeWindow.GetViewClassID(out Guid pclsidView)
        {
            if(GetTextViewWithoutResult() != null)
            {
                IVsCodeWindow textView = (IVsCodeWindow) ((VsCoreEditorPane) GetTextViewWithoutResult()).GetCodeWindow(); 
                return textView.GetViewClassID(out pclsidView);
            }

            if(!(CurrentDocView is IVsCodeWindow))
            {
                pclsidView = System.Guid.Empty;
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsCodeWindow).GetViewClassID(out pclsidView);
        }

        /// <summary>
        /// Setters bypass the Text view and go only to the current code window.
        /// </summary>
        int IVsCodeWindow.SetBaseEditorCaption(string[] pszBaseEditorCaption)
        {
            if(!(CurrentDocView is IVsCodeWindow))
            {
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsCodeWindow).SetBaseEditorCaption(pszBaseEditorCaption);
        }

        int IVsCodeWindow.SetBuffer(IVsTextLines pBuffer)
        {
            if(!(CurrentDocView is IVsCodeWindow))
            {
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsCodeWindow).SetBuffer(pBuffer);
        }

        int IVsCodeWindow.SetViewClassID(ref Guid clsidView)
        {
            if(!(CurrentDocView is IVsCodeWindow))
            {
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsCodeWindow).SetViewClassID(ref clsidView);
        }

        #endregion IVsCodeWindow Members


        #region IVsCodeWindowEx Members

        /// <summary>
        /// Initialisation goes to the current code window only; with none active, the flags are
        /// dropped and E_NOTIMPL is returned.
        /// </summary>
        int IVsCodeWindowEx.Initialize(uint grfCodeWindowBehaviorFlags, VSUSERCONTEXTATTRIBUTEUSAGE usageAuxUserContext, string szNameAuxUserContext, string szValueAuxUserContext, uint InitViewFlags, INITVIEW[] pInitView)
        {
            if(!(CurrentDocView is IVsCodeWindowEx))
            {
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsCodeWindowEx).Initialize(grfCodeWindowBehaviorFlags, usageAuxUserContext, szNameAuxUserContext, szValueAuxUserContext, InitViewFlags, pInitView);
        }

        /// <summary>
        /// Read-only state comes from the Text view's code window when one exists; that code window
        /// is obtained with as rather than a direct cast.
        /// </summary>
        int IVsCodeWindowEx.IsReadOnly()
       {
            if(GetTextViewWithoutResult() != null)
            {
                IVsCodeWindowEx textView = ((VsCoreEditorPane) GetTextViewWithoutResult()).GetCodeWindow() as IVsCodeWindowEx; 
                return textView.IsReadOnly();
            }
            
            if(!(CurrentDocView is IVsCodeWindowEx))
            {
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsCodeWindowEx).IsReadOnly();
        }

        #endregion IVsCodeWindowEx Members
        
        
        #region IVsDropdownBarManager Members

        /// <summary>
        /// Dropdown bars belong to the current code window. Without one, adding, getting and
        /// removing a bar all return E_NOTIMPL.
        /// </summary>
        int IVsDropdownBarManager.AddDropdownBar(int cCombos, IVsDropdownBarClient pClient)
        {
            if(!(CurrentDocView is IVsDropdownBarManager))
            {
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsDropdownBarManager).AddDropdownBar(cCombos, pClient);
        }

        int IVsDropdownBarManager.GetDropdownBar(out IVsDropdownBar ppDropdownBar)
        {
            if(!(CurrentDocView is IVsDropdownBarManager))
            {
                ppDropdownBar = null;
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsDropdownBarManager).GetDropdownBar(out ppDropdownBar);
        }

        int IVsDropdownBarManager.RemoveDropdownBar()
        {
            if(!(CurrentDocView is IVsDropdownBarManager))
            {
                return VSConstants.E_NOTIMPL;
            }
            
            return (CurrentDocView as IVsDropdownBarManager).RemoveDropdownBar();
        }

        #endregion IVsDropdownBarManager Members


        #region IVsFindTarget Members

        /// <summary>
        /// Find goes to the current code window. With none, it returns S_OK and a result of 0
        /// rather than an error, so a search reports nothing found instead of failing.
        /// </summary>
        int IVsFindTarget.Find(string pszSearch, uint grfOptions, int fResetStartPoint, 
            IVsFindHelper pHelper, out uint pResult)
        {
            if(!(CurrentDocView is IVsFindTarget))
            {
                pResult = 0;
                return VSConstants.S_OK;
            }

            return (CurrentDocView as IVsFindTarget).Find(
                pszSearch, 
                grfOptions, 
                fResetStartPoint,
                pHelper, 
                out pResult);
        }

        /// <summary>
        /// Capability queries leave the caller's arrays untouched when no code window is active.
        /// </summary>
        int IVsFindTarget.GetCapabilities(bool[] pfImage, uint[] pgrfOptions)
        {
            if(!(CurrentDocView is IVsFindTarget))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsFindTarget).GetCapabilities(pfImage, pgrfOptions);
        }

        int IVsFindTarget.GetCurrentSpan(TextSpan[] pts)
        {
            if(!(CurrentDocView is IVsFindTarget))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsFindTarget).GetCurrentSpan(pts);
        }

        int IVsFindTarget.GetFindState(out object ppunk)
        {
            if(!(CurrentDocView is IVsFindTarget))
            {
                ppunk = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsFindTarget).GetFindState(out ppunk);
        }

        int IVsFindTarget.GetMatchRect(RECT[] prc)
        {
            if(!(CurrentDocView is IVsFindTarget))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsFindTarget).GetMatchRect(prc);
        }

        int IVsFindTarget.GetProperty(uint propid, out object pvar)
        {
            if(!(CurrentDocView is IVsFindTarget))
            {
                pvar = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsFindTarget).GetProperty(propid, out pvar);
        }

        int IVsFindTarget.GetSearchImage(uint grfOptions, IVsTextSpanSet[] ppSpans, out IVsTextImage ppTextImage)
        {
            if(!(CurrentDocView is IVsFindTarget))
            {
                ppTextImage = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsFindTarget).GetSearchImage(grfOptions, ppSpans, out ppTextImage);
        }

        int IVsFindTarget.MarkSpan(TextSpan[] pts)
        {
            if(!(CurrentDocView is IVsFindTarget))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsFindTarget).MarkSpan(pts);
        }

        int IVsFindTarget.NavigateTo(TextSpan[] pts)
        {
            if(!(CurrentDocView is IVsFindTarget))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsFindTarget).NavigateTo(pts);
        }

        int IVsFindTarget.NotifyFindTarget(uint notification)
        {
            if(!(CurrentDocView is IVsFindTarget))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsFindTarget).NotifyFindTarget(notification);
        }

        /// <summary>
        /// Like Find, Replace returns S_OK with pfReplaced 0 when no code window is active.
        /// </summary>
        int IVsFindTarget.Replace(string pszSearch, string pszReplace, uint grfOptions, int fResetStartPoint, 
            IVsFindHelper pHelper, out int pfReplaced)
        {
            if(!(CurrentDocView is IVsFindTarget))
            {
                pfReplaced = 0;
                return VSConstants.S_OK;
            }

            return (CurrentDocView as IVsFindTarget).Replace(
                pszSearch,
                pszReplace, 
                grfOptions, 
                fResetStartPoint, 
                pHelper, 
                out pfReplaced);
        }

        int IVsFindTarget.SetFindState(object pUnk)
        {
            if(!(CurrentDocView is IVsFindTarget))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsFindTarget).SetFindState(pUnk);
        }

        #endregion IVsFindTarget Members


        #region IVsFindTarget2 Members

        int IVsFindTarget2.NavigateTo2(IVsTextSpanSet pSpans, TextSelMode iSelMode)
        {
            if(!(CurrentDocView is IVsFindTarget2))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsFindTarget2).NavigateTo2(pSpans, iSelMode);
        }

        #endregion IVsFindTarget2 Members


        #region IVsHighlight Members

        int IVsHighlight.GetHighlightRect(RECT[] prc)
        {
            if(!(CurrentDocView is IVsHighlight))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsHighlight).GetHighlightRect(prc);
        }

        #endregion IVsHighlight Members


        #region IVsSplitRoot Members

        /// <summary>
        /// Splitter panes and the root splitter come from the current code window; without one, the
        /// outputs are null or a zero handle.
        /// </summary>
        int IVsSplitRoot.GetPane(PANETYPE paneType, out IVsSplitPane ppPane)
       {
            if(!(CurrentDocView is IVsSplitRoot))
            {
                ppPane = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsSplitRoot).GetPane(paneType, out ppPane);
        }

        int IVsSplitRoot.GetRootSplitter(out IVsSplitter ppPane)
        {
            if(!(CurrentDocView is IVsSplitRoot))
            {
                ppPane = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsSplitRoot).GetRootSplitter(out ppPane);
        }

        int IVsSplitRoot.GetWindowHandle(out IntPtr phwnd)
        {
            if(!(CurrentDocView is IVsSplitRoot))
            {
                phwnd = IntPtr.Zero;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsSplitRoot).GetWindowHandle(out phwnd);
        }

        #endregion IVsSplitRoot Members


        #region IVsTextEditorPropertyContainer Members

        /// <summary>
        /// Editor properties are read, set and removed on the current code window.
        /// </summary>
        int IVsTextEditorPropertyContainer.GetProperty(VSEDITPROPID idProp, out object pvar)
        {
            if(!(CurrentDocView is IVsTextEditorPropertyContainer))
            {
                pvar = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsTextEditorPropertyContainer).GetProperty(idProp, out pvar);
        }

        int IVsTextEditorPropertyContainer.RemoveProperty(VSEDITPROPID idProp)
        {
            if(!(CurrentDocView is IVsTextEditorPropertyContainer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsTextEditorPropertyContainer).RemoveProperty(idProp);
        }

        int IVsTextEditorPropertyContainer.SetProperty(VSEDITPROPID idProp, object var)
        {
            if(!(CurrentDocView is IVsTextEditorPropertyContainer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsTextEditorPropertyContainer).SetProperty(idProp, var);
        }

        #endregion IVsTextEditorPropertyContainer Members


        #region IVsToolboxUser Members

        /// <summary>
        /// Toolbox items are offered to the current code window; without one, they are neither
        /// supported nor accepted.
        /// </summary>
        int IVsToolboxUser.IsSupported(IDataObject pDO)
        {
            if(!(CurrentDocView is IVsToolboxUser))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsToolboxUser).IsSupported(pDO);
        }

        int IVsToolboxUser.ItemPicked(IDataObject pDO)
        {
            if(!(CurrentDocView is IVsToolboxUser))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocView as IVsToolboxUser).ItemPicked(pDO);
        }

        #endregion IVsToolboxUser Members


        #region IVsWindowFrameNotify  Members

        /// <summary>
        /// Frame notifications are passed to the current code window and otherwise acknowledged
        /// with S_OK, so the shell sees no failure when no text editor is active.
        /// </summary>
        int IVsWindowFrameNotify.OnDockableChange(int fDockable)
        {
            if(!(CurrentDocView is IVsWindowFrameNotify))
            {
                return VSConstants.S_OK;
            }

            return (CurrentDocView as IVsWindowFrameNotify).OnDockableChange(fDockable);
        }

        int IVsWindowFrameNotify.OnMove()
        {
            if(!(CurrentDocView is IVsWindowFrameNotify))
            {
                return VSConstants.S_OK;
            }

            return (CurrentDocView as IVsWindowFrameNotify).OnMove();
        }

        /// <summary>
        /// When the frame is shown, the control is resized to the pane and the provider, data and
        /// active-view contexts are switched on. The text context is switched on only while a
        /// visible code window is cached. Hiding switches nothing off here, and the notification
        /// then goes to the code window.
        /// </summary>
        int IVsWindowFrameNotify.OnShow(int fShow)
        {
            if(fShow != 0)
            {
                ResizeControl();
                if(CurrentDocView != null)
                {
                    ServiceManager.Commands.Contexts[_textActionsGuid].IsActive = true;
                }
                
                ServiceManager.Commands.Contexts[_providerActionsGuid].IsActive = true;
                ServiceManager.Commands.Contexts[_dataActionsGuid].IsActive = true;
                
                if(ActiveView != null && ActiveView.CommandBarContext != null)
                {
                    ServiceManager.Commands.Contexts[ActiveView.CommandBarContext].IsActive = true;
                }
            }

            if(!(CurrentDocView is IVsWindowFrameNotify))
            {
                return VSConstants.S_OK;
            }

            return (CurrentDocView as IVsWindowFrameNotify).OnShow(fShow);
        }

        int IVsWindowFrameNotify.OnSize()
        {
            if(!(CurrentDocView is IVsWindowFrameNotify))
            {
                return VSConstants.S_OK;
            }

            return (CurrentDocView as IVsWindowFrameNotify).OnSize();
        }

        #endregion IVsWindowFrameNotify  Members


        #region IVsWindowFrameNotify2 Members

        /// <summary>
        /// Gives the document a chance to veto a frame close. The code window is told first and its
        /// result is ignored. The document service then raises its closing event, pending grid
        /// edits are flushed, and the document's OnClosing runs. An abort returns
        /// OLE_E_PROMPTSAVECANCELLED, which cancels the close.
        /// </summary>
        int IVsWindowFrameNotify2.OnClose(ref uint pgrfSaveOptions)
        {
            if(CurrentDocView is IVsWindowFrameNotify2)
            {
                (CurrentDocView as IVsWindowFrameNotify2).OnClose(ref pgrfSaveOptions);
            }
            
            bool abortClosing = false;
            
            try
            {
                ((VsDocumentService)ServiceManager.Documents).RaiseDocumentClosing(document);
                SaveCachedChanges();
                
                if(document != null)
                {
                    SaveOptions saveOptions = SaveOptions.Default;
                    document.OnClosing(ref saveOptions);
                }
            }
            catch (OperationAbortedException ex)
            {
                ex.GetHashCode();

                // Ignore, because the document is active
                abortClosing = true;
            }
            
            // An abort comes from an OperationAbortedException raised anywhere in the try block,
            // including the closing event and OnClosing.
            if(abortClosing)
            {
                return VSConstants.OLE_E_PROMPTSAVECANCELLED;
            }

            return VSConstants.S_OK;
        }

        #endregion IVsWindowFrameNotify2 Members


        #region IVsBatchUpdate Members

        /// <summary>
        /// From here on, members forward to the active editor's buffer (CurrentDocData) instead of
        /// its code window. With no visible editor they return E_NOTIMPL unless stated otherwise.
        /// </summary>
        int IVsBatchUpdate.FlushPendingUpdates(uint dwReserved)
        {
            if(!(CurrentDocData is IVsBatchUpdate))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsBatchUpdate).FlushPendingUpdates(dwReserved);
        }

        #endregion IVsBatchUpdate Members


        #region IVsCommitGestureSink Members

        /// <summary>
        /// The void members have no way to report absence, so with no buffer they return without
        /// doing anything.
        /// </summary>
        void IVsCommitGestureSink.FlushCommitEventIfCurrentClusterIsOutermost()
        {
            if(!(CurrentDocData is IVsCommitGestureSink))
            {
                return;
            }

            (CurrentDocData as IVsCommitGestureSink).FlushCommitEventIfCurrentClusterIsOutermost();
        }

        void IVsCommitGestureSink.OnCommitGesture(uint dwGestureFlags)
        {
            if(!(CurrentDocData is IVsCommitGestureSink))
            {
                return;
            }

            (CurrentDocData as IVsCommitGestureSink).OnCommitGesture(dwGestureFlags);
        }

        #endregion IVsCommitGestureSink Members


        #region IVsCompoundAction Members

        /// <summary>
        /// Compound actions group buffer edits. Opening, closing, aborting and flushing each need a
        /// visible editor at the moment of the call.
        /// </summary>
        int IVsCompoundAction.AbortCompoundAction()
        {
            if(!(CurrentDocData is IVsCompoundAction))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsCompoundAction).AbortCompoundAction();
        }

        int IVsCompoundAction.CloseCompoundAction()
        {
            if(!(CurrentDocData is IVsCompoundAction))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsCompoundAction).CloseCompoundAction();
        }

        int IVsCompoundAction.FlushEditActions()
        {
            if(!(CurrentDocData is IVsCompoundAction))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsCompoundAction).FlushEditActions();
        }

        int IVsCompoundAction.OpenCompoundAction(string pszDescription)
        {
            if(!(CurrentDocData is IVsCompoundAction))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsCompoundAction).OpenCompoundAction(pszDescription);
        }

        #endregion IVsCompoundAction Members


        #region IVsCompoundViewChange Members

        int IVsCompoundViewChange.CloseCompoundViewChange()
        {
            if(!(CurrentDocData is IVsCompoundViewChange))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsCompoundViewChange).CloseCompoundViewChange();
        }

        int IVsCompoundViewChange.OpenCompoundViewChange()
        {
            if(!(CurrentDocData is IVsCompoundViewChange))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsCompoundViewChange).OpenCompoundViewChange();
        }

        #endregion IVsCompoundViewChange Members


        #region IVsDocDataFileChangeControl Members

        /// <summary>
        /// Requests to ignore file changes are passed to the buffer.
        /// </summary>
        int IVsDocDataFileChangeControl.IgnoreFileChanges(int fIgnore)
        {
            if(!(CurrentDocData is IVsDocDataFileChangeControl))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsDocDataFileChangeControl).IgnoreFileChanges(fIgnore);
        }

        #endregion IVsDocDataFileChangeControl Members


        #region IVsExpansion Members

        /// <summary>
        /// Snippet insertion is delegated to the buffer; without one, no session is returned.
        /// </summary>
        int IVsExpansion.InsertExpansion(TextSpan tsContext, TextSpan tsInsertPos, IVsExpansionClient pExpansionClient, Guid guidLang, out IVsExpansionSession pSession)
        {
            if(!(CurrentDocData is IVsExpansion))
            {
                pSession = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsExpansion).InsertExpansion(tsContext, tsInsertPos, pExpansionClient, guidLang, out pSession);
        }

        int IVsExpansion.InsertNamedExpansion(string bstrTitle, string bstrPath, TextSpan tsInsertPos, IVsExpansionClient pExpansionClient, Guid guidLang, int fShowDisambiguationUI, out IVsExpansionSession pSession)
        {
            if(!(CurrentDocData is IVsExpansion))
            {
                pSession = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsExpansion).InsertNamedExpansion(bstrTitle, bstrPath, tsInsertPos, pExpansionClient, guidLang, fShowDisambiguationUI, out pSession);
        }

        int IVsExpansion.InsertSpecificExpansion(IXMLDOMNode pSnippet, TextSpan tsInsertPos, IVsExpansionClient pExpansionClient, Guid guidLang, string pszRelativePath, out IVsExpansionSession pSession)
        {
            if(!(CurrentDocData is IVsExpansion))
            {
                pSession = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsExpansion).InsertSpecificExpansion(pSnippet, tsInsertPos, pExpansionClient, guidLang, pszRelativePath, out pSession);
        }

        #endregion IVsExpansion Members


        #region IVsFileBackup Members

        /// <summary>
        /// Backup requests and the obsolete check go to the buffer; without one, the backup is
        /// reported as not obsolete with E_NOTIMPL.
        /// </summary>
        int IVsFileBackup.BackupFile(string pszBackupFileName)
        {
            if(!(CurrentDocData is IVsFileBackup))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsFileBackup).BackupFile(pszBackupFileName);
        }

        int IVsFileBackup.IsBackupFileObsolete(out int pbObsolete)
        {
            if(!(CurrentDocData is IVsFileBackup))
            {
                pbObsolete = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsFileBackup).IsBackupFileObsolete(out pbObsolete);
        }

        #endregion IVsFileBackup Members


        #region IVsFullTextScanner Members

        /// <summary>
        /// Full-text scans are opened, read and closed on the buffer; a read without one returns
        /// empty text and a length of 0.
        /// </summary>
        int IVsFullTextScanner.CloseFullTextScan()
        {
            if(!(CurrentDocData is IVsFullTextScanner))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsFullTextScanner).CloseFullTextScan();
        }

        int IVsFullTextScanner.FullTextRead(out string ppszText, out int piLength)
        {
            if(!(CurrentDocData is IVsFullTextScanner))
            {
                ppszText = String.Empty;
                piLength = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsFullTextScanner).FullTextRead(out ppszText, out piLength);
        }

        int IVsFullTextScanner.OpenFullTextScan()
        {
            if(!(CurrentDocData is IVsFullTextScanner))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsFullTextScanner).OpenFullTextScan();
        }

        #endregion IVsFullTextScanner Members


        #region IVsLastChangeTimeProvider Members

        int IVsLastChangeTimeProvider.GetLastChangeTime(FILETIME[] pFileTime)
        {
            if(!(CurrentDocData is IVsLastChangeTimeProvider))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsLastChangeTimeProvider).GetLastChangeTime(pFileTime);
        }

        #endregion IVsLastChangeTimeProvider Members



        #region IVsLinkedUndoClient Members

        int IVsLinkedUndoClient.OnInterveningUnitBlockingLinkedUndo()
        {
            if(!(CurrentDocData is IVsLinkedUndoClient))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsLinkedUndoClient).OnInterveningUnitBlockingLinkedUndo();
        }

        #endregion IVsLinkedUndoClient Members


        #region IVsTextBuffer Members

        /// <summary>
        /// The language service, last line index and line length come first from the Text view's
        /// buffer, like the code window queries above. The active editor's buffer answers only when
        /// the document has no Text view.
        /// </summary>
        public int GetLanguageServiceID(out Guid pguidLangService)
        {
            if(GetTextViewWithoutResult() != null)
            {
                IVsTextBuffer textView = (IVsTextBuffer) ((VsCoreEditorPane) GetTextViewWithoutResult()).GetTextBuffer(); 
                return textView.GetLanguageServiceID(out pguidLangService);
            }

            if(!(CurrentDocData is IVsTextBuffer))
            {
                pguidLangService = Guid.Empty;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).GetLanguageServiceID(out pguidLangService);
        }

        /// <summary>
        /// Fetched from the Text view's buffer, so the last line reflects that view even while a
        /// data view is active.
        /// </summary>
        public int GetLastLineIndex(out int piLine, out int piIndex)
        {
            if(GetTextViewWithoutResult() != null)
            {
                IVsTextBuffer textView = (IVsTextBuffer) ((VsCoreEditorPane) GetTextViewWithoutResult()).GetTextBuffer(); 
                return textView.GetLastLineIndex(out piLine, out piIndex);
            }

            if(!(CurrentDocData is IVsTextBuffer))
            {
                piLine = piIndex = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).GetLastLineIndex(out piLine, out piIndex);
        }

        public int GetLengthOfLine(int iLine, out int piLength)
        {
            if(GetTextViewWithoutResult() != null)
            {
                IVsTextBuffer textView = (IVsTextBuffer) ((VsCoreEditorPane) GetTextViewWithoutResult()).GetTextBuffer(); 
                return textView.GetLengthOfLine(iLine, out piLength);
            }

            if(!(CurrentDocData is IVsTextBuffer))
            {
                piLength = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).GetLengthOfLine(iLine, out piLength);
        }

        /// <summary>
        /// Unlike the neighbouring members, the line count reports S_OK with 0 lines when no buffer
        /// is active.
        /// </summary>
        public int GetLineCount(out int piLineCount)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                piLineCount = 0;
                return VSConstants.S_OK;
            }

            return (CurrentDocData as IVsTextBuffer).GetLineCount(out piLineCount);
        }

        /// <summary>
        /// Position and line conversions use only the active editor's buffer, so while it is hidden
        /// they return E_NOTIMPL even though line lengths above still succeed from the Text view.
        /// </summary>
        public int GetLineIndexOfPosition(int iPosition, out int piLine, out int piColumn)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                piLine = piColumn = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).GetLineIndexOfPosition(iPosition, out piLine, out piColumn);
        }

        public int GetPositionOfLine(int iLine, out int piPosition)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                piPosition = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).GetPositionOfLine(iLine, out piPosition);
        }

        public int GetPositionOfLineIndex(int iLine, int iIndex, out int piPosition)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                piPosition = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).GetPositionOfLineIndex(iLine, iIndex, out piPosition);
        }

        public int GetSize(out int piLength)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                piLength = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).GetSize(out piLength);
        }

        public int GetStateFlags(out uint pdwReadOnlyFlags)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                pdwReadOnlyFlags = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).GetStateFlags(out pdwReadOnlyFlags);
        }

        public int GetUndoManager(out IOleUndoManager ppUndoManager)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                ppUndoManager = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).GetUndoManager(out ppUndoManager);
        }

        /// <summary>
        /// Initial text is passed to the active buffer; nothing is stored on this pane when there
        /// is no buffer.
        /// </summary>
        public int InitializeContent(string pszText, int iLength)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).InitializeContent(pszText, iLength);
        }

        /// <summary>
        /// Buffer locking and the extended lock and unlock calls are passed to the active editor's
        /// buffer.
        /// </summary>
        public int LockBuffer()
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).LockBuffer();
        }

        public int LockBufferEx(uint dwFlags)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).LockBufferEx(dwFlags);
        }

        public int Reload(int fUndoable)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).Reload(fUndoable);
        }

        /// <summary>
        /// The reserved members are passed through unchanged.
        /// </summary>
        public int Reserved1()
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).Reserved1();
        }

        public int Reserved10()
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).Reserved10();
        }

        public int Reserved2()
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).Reserved2();
        }

        public int Reserved3()
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).Reserved3();
        }

        public int Reserved4()
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).Reserved4();
        }

        public int Reserved5()
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).Reserved5();
        }

        public int Reserved6()
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).Reserved6();
        }

        public int Reserved7()
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).Reserved7();
        }

        public int Reserved8()
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).Reserved8();
        }

        public int Reserved9()
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).Reserved9();
        }

        public int SetLanguageServiceID(ref Guid guidLangService)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).SetLanguageServiceID(ref guidLangService);
        }

        public int SetStateFlags(uint dwReadOnlyFlags)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).SetStateFlags(dwReadOnlyFlags);
        }

        public int UnlockBuffer()
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).UnlockBuffer();
        }

        public int UnlockBufferEx(uint dwFlags)
        {
            if(!(CurrentDocData is IVsTextBuffer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBuffer).UnlockBufferEx(dwFlags);
        }

        #endregion IVsTextBuffer Members


        #region IVsTextBufferEx Members

        /// <summary>
        /// Change tracking state and its suppression are read and set on the buffer.
        /// </summary>
        int IVsTextBufferEx.GetTrackChanges(out int pfIsTracking)
        {
            if(!(CurrentDocData is IVsTextBufferEx))
            {
                pfIsTracking = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBufferEx).GetTrackChanges(out pfIsTracking);
        }

        int IVsTextBufferEx.SetTrackChangesSuppression(int fSupress)
        {
            if(!(CurrentDocData is IVsTextBufferEx))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBufferEx).SetTrackChangesSuppression(fSupress);
        }

        #endregion IVsTextBufferEx Members


        #region IVsTextBufferTempInit Members

        int IVsTextBufferTempInit.InitializeContentEx(BUFFERINITEX[] pInit)
        {
            if(!(CurrentDocData is IVsTextBufferTempInit))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextBufferTempInit).InitializeContentEx(pInit);
        }

        #endregion IVsTextBufferTempInit Members


        #region IVsTextColorState Members

        /// <summary>
        /// Colorizer state and recolouring go to the buffer; without one, the state is 0.
        /// </summary>
        int IVsTextColorState.GetColorStateAtStartOfLine(int iLine, out int piState)
        {
            if(!(CurrentDocData is IVsTextColorState))
            {
                piState = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextColorState).GetColorStateAtStartOfLine(iLine, out piState);
        }

        int IVsTextColorState.ReColorizeLines(int iTopLine, int iBottomLine)
        {
            if(!(CurrentDocData is IVsTextColorState))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextColorState).ReColorizeLines(iTopLine, iBottomLine);
        }

        #endregion IVsTextColorState Members


        #region IVsTextFind Members

        /// <summary>
        /// Text search within a range is answered by the buffer; without one, line and column are
        /// 0.
        /// </summary>
        int IVsTextFind.Find(string pszText, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int iFlags, out int piLine, out int piCol)
        {
            if(!(CurrentDocData is IVsTextFind))
            {
                piLine = piCol = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextFind).Find(pszText, iStartLine, iStartIndex, iEndLine, iEndIndex, iFlags, out piLine, out piCol);
        }

        #endregion IVsTextFind Members


        #region IVsTextImage Members

        /// <summary>
        /// The text image members (event advice, line access, text extraction, locking and
        /// replacement) all go to the buffer. Their outputs default to 0, null or empty when it is
        /// missing.
        /// </summary>
        int IVsTextImage.AdviseTextImageEvents(IVsTextImageEvents pSink, out uint pCookie)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                pCookie = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).AdviseTextImageEvents(pSink, out pCookie);
        }

        int IVsTextImage.GetCharSize(out int pcch)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                pcch = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).GetCharSize(out pcch);
        }

        int IVsTextImage.GetLine(uint grfGet, int iLine, int iStartIndex, int iEndIndex, LINEDATAEX[] pLineData)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).GetLine(grfGet, iLine, iStartIndex, iEndIndex, pLineData);
        }

        int IVsTextImage.GetLineLength(int iLine, out int piLength)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                piLength = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).GetLineLength(iLine, out piLength);
        }

        int IVsTextImage.GetLineSize(out int pcLines)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                pcLines = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).GetLineSize(out pcLines);
        }

        int IVsTextImage.GetOffsetOfTextAddress(TextAddress ta, out int piOffset)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                piOffset = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).GetOffsetOfTextAddress(ta, out piOffset);
        }

        int IVsTextImage.GetSpanLength(TextSpan[] pts, out int pcch)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                pcch = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).GetSpanLength(pts, out pcch);
        }

        int IVsTextImage.GetText(TextSpan[] pts, int cch, ushort[] psz)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).GetText(pts, cch, psz);
        }

        int IVsTextImage.GetTextAddressOfOffset(int iOffset, TextAddress[] pta)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).GetTextAddressOfOffset(iOffset, pta);
        }

        int IVsTextImage.GetTextBSTR(TextSpan[] pts, out string pbstrText)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                pbstrText = String.Empty;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).GetTextBSTR(pts, out pbstrText);
        }

        int IVsTextImage.LockImage(uint grfLock)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).LockImage(grfLock);
        }

        int IVsTextImage.ReleaseLine(LINEDATAEX[] pLineData)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).ReleaseLine(pLineData);
        }

        int IVsTextImage.Replace(uint dwFlags, TextSpan[] pts, int cch, string pchText, TextSpan[] ptsChanged)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).Replace(dwFlags, pts, cch, pchText, ptsChanged);
        }

        int IVsTextImage.UnadviseTextImageEvents(uint Cookie)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).UnadviseTextImageEvents(Cookie);
        }

        int IVsTextImage.UnlockImage(uint grfLock)
        {
            if(!(CurrentDocData is IVsTextImage))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage).UnlockImage(grfLock);
        }

        #endregion IVsTextImage Members


        #region IVsTextImage2 Members

        /// <summary>
        /// End-of-line queries for the image interface; the end-of-line type defaults to 0 and the
        /// text to empty.
        /// </summary>
        int IVsTextImage2.GetEolLengthEx(LINEDATAEX[] pld, out uint piEolType)
        {
            if(!(CurrentDocData is IVsTextImage2))
            {
                piEolType = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage2).GetEolLengthEx(pld, out piEolType);
        }

        int IVsTextImage2.GetEolTextEx(LINEDATAEX[] pld, out string pbstrEolText)
        {
            if(!(CurrentDocData is IVsTextImage2))
            {
                pbstrEolText = String.Empty;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage2).GetEolTextEx(pld, out pbstrEolText);
        }

        int IVsTextImage2.GetEolTypeEx(LINEDATAEX[] pld, out uint piEolType)
        {
            if(!(CurrentDocData is IVsTextImage2))
            {
                piEolType = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextImage2).GetEolTypeEx(pld, out piEolType);
        }

        #endregion IVsTextImage2 Members


        #region IVsTextLayer Members

        /// <summary>
        /// The layer members map positions between layers and read or replace text through the
        /// buffer.
        /// </summary>
        int IVsTextLayer.BaseLineIndexToLocal(int iBaseLine, int iBaseIndex, out int piLocalLine, out int piLocalIndex)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                piLocalLine = piLocalIndex = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).BaseLineIndexToLocal(iBaseLine, iBaseIndex, out piLocalLine, out piLocalIndex);
        }

        int IVsTextLayer.CanReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int iNewLen)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).CanReplaceLines(iStartLine, iStartIndex, iEndLine, iEndIndex, iNewLen);
        }

        int IVsTextLayer.CopyLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszBuf, ref int pcchBuf)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).CopyLineText(iStartLine, iStartIndex, iEndLine, iEndIndex, pszBuf, ref pcchBuf);
        }

        int IVsTextLayer.CreateTrackingPoint(int iLine, int iIndex, out IVsTextTrackingPoint ppMarker)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                ppMarker = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).CreateTrackingPoint(iLine, iIndex, out ppMarker);
        }

        int IVsTextLayer.DeeperLayerLineIndexToLocal(uint dwFlags, IVsTextLayer pTargetLayer, int iLayerLine, int iLayerIndex, out int piLocalLine, out int piLocalIndex)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                piLocalLine = piLocalIndex = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).DeeperLayerLineIndexToLocal(dwFlags, pTargetLayer, iLayerLine, iLayerIndex, out piLocalLine, out piLocalIndex);
        }

        int IVsTextLayer.EnumLayerMarkers(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int iMarkerType, uint dwFlags, out IVsEnumLayerMarkers ppEnum)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                ppEnum = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).EnumLayerMarkers(iStartLine, iStartIndex, iEndLine, iEndIndex, iMarkerType, dwFlags, out ppEnum);
        }

        int IVsTextLayer.GetBaseBuffer(out IVsTextLines ppiBuf)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                ppiBuf = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).GetBaseBuffer(out ppiBuf);
        }

        int IVsTextLayer.GetLastLineIndex(out int piLine, out int piIndex)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                piLine = piIndex = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).GetLastLineIndex(out piLine, out piIndex);
        }

        int IVsTextLayer.GetLengthOfLine(int iLine, out int piLength)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                piLength = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).GetLengthOfLine(iLine, out piLength);
        }

        int IVsTextLayer.GetLineCount(out int piLineCount)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                piLineCount = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).GetLineCount(out piLineCount);
        }

        int IVsTextLayer.GetLineDataEx(uint dwFlags, int iLine, int iStartIndex, int iEndIndex, LINEDATAEX[] pLineData, MARKERDATA[] pMarkerData)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).GetLineDataEx(dwFlags, iLine, iStartIndex, iEndIndex, pLineData, pMarkerData);
        }

        int IVsTextLayer.GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                pbstrBuf = String.Empty;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).GetLineText(iStartLine, iStartIndex, iEndLine, iEndIndex, out pbstrBuf);
        }

        int IVsTextLayer.GetMarkerData(int iTopLine, int iBottomLine, MARKERDATA[] pMarkerData)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).GetMarkerData(iTopLine, iBottomLine, pMarkerData);
        }

        int IVsTextLayer.LocalLineIndexToBase(int iLocalLine, int iLocalIndex, out int piBaseLine, out int piBaseIndex)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                piBaseLine = piBaseIndex = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).LocalLineIndexToBase(iLocalLine, iLocalIndex, out piBaseLine, out piBaseIndex);
        }

        int IVsTextLayer.LocalLineIndexToDeeperLayer(IVsTextLayer pTargetLayer, int iLocalLine, int iLocalIndex, out int piTargetLine, out int piTargetIndex)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                piTargetLine = piTargetIndex = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).LocalLineIndexToDeeperLayer(pTargetLayer, iLocalLine, iLocalIndex, out piTargetLine, out piTargetIndex);
        }

        int IVsTextLayer.LockBufferEx(uint dwFlags)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).LockBufferEx(dwFlags);
        }

        int IVsTextLayer.MapLocalSpansToTextOriginatingLayer(uint dwFlags, IVsEnumTextSpans pLocalSpanEnum, out IVsTextLayer ppTargetLayer, out IVsEnumTextSpans ppTargetSpanEnum)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                ppTargetLayer = null;
                ppTargetSpanEnum = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).MapLocalSpansToTextOriginatingLayer(dwFlags, pLocalSpanEnum, out ppTargetLayer, out ppTargetSpanEnum);
        }

        int IVsTextLayer.ReleaseLineDataEx(LINEDATAEX[] pLineData)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).ReleaseLineDataEx(pLineData);
        }

        int IVsTextLayer.ReleaseMarkerData(MARKERDATA[] pMarkerData)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).ReleaseMarkerData(pMarkerData);
        }

        int IVsTextLayer.ReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, TextSpan[] pChangedSpan)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).ReplaceLines(iStartLine, iStartIndex, iEndLine, iEndIndex, pszText, iNewLen, pChangedSpan);
        }

        int IVsTextLayer.ReplaceLinesEx(uint dwFlags, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, TextSpan[] pChangedSpan)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).ReplaceLinesEx(dwFlags, iStartLine, iStartIndex, iEndLine, iEndIndex, pszText, iNewLen, pChangedSpan);
        }

        int IVsTextLayer.UnlockBufferEx(uint dwFlags)
        {
            if(!(CurrentDocData is IVsTextLayer))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer).UnlockBufferEx(dwFlags);
        }

        #endregion IVsTextLayer Members


        #region IVsTextLayer2 Members

        int IVsTextLayer2.GetEolLengthEx(LINEDATAEX[] pld, out uint piEolType)
        {
            if(!(CurrentDocData is IVsTextLayer2))
            {
                piEolType = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer2).GetEolLengthEx(pld, out piEolType);
        }

        int IVsTextLayer2.GetEolTextEx(LINEDATAEX[] pld, out string pbstrEolText)
        {
            if(!(CurrentDocData is IVsTextLayer2))
            {
                pbstrEolText = String.Empty;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer2).GetEolTextEx(pld, out pbstrEolText);
        }

        int IVsTextLayer2.GetEolTypeEx(LINEDATAEX[] pld, out uint piEolType)
        {
            if(!(CurrentDocData is IVsTextLayer2))
            {
                piEolType = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLayer2).GetEolTypeEx(pld, out piEolType);
        }

        #endregion IVsTextLayer2 Members


        #region IVsTextLines Members

        /// <summary>
        /// These IVsTextLines members are implicit and reach the buffer through IVsTextLinesNative,
        /// the interface tested on CurrentDocData.
        /// </summary>
        public int AdviseTextLinesEvents(IVsTextLinesEvents pSink, out uint pdwCookie)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                pdwCookie = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).AdviseTextLinesEvents(pSink, out pdwCookie);
        }

        public int CanReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int iNewLen)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).CanReplaceLines(iStartLine, iStartIndex, iEndLine, iEndIndex, iNewLen);
        }

        public int CopyLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszBuf, ref int pcchBuf)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).CopyLineText(iStartLine, iStartIndex, iEndLine, iEndIndex, pszBuf, ref pcchBuf);
        }

        public int CreateEditPoint(int iLine, int iIndex, out object ppEditPoint)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                ppEditPoint = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).CreateEditPoint(iLine, iIndex, out ppEditPoint);
        }

        /// <summary>
        /// Line markers are created on the Text view's buffer when it exists, matching the line
        /// queries above, and otherwise on the active editor's buffer.
        /// </summary>
        public int CreateLineMarker(int iMarkerType, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IVsTextMarkerClient pClient, IntPtr[] ppMarker)
        {
            if(GetTextViewWithoutResult() != null)
            {
                IVsTextLinesNative textView = ((VsCoreEditorPane) GetTextViewWithoutResult()).GetTextBuffer() as IVsTextLinesNative; 
                return textView.CreateLineMarker(iMarkerType, iStartLine, iStartIndex, iEndLine, iEndIndex, pClient, ppMarker);
            }

            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).CreateLineMarker(iMarkerType, iStartLine, iStartIndex, iEndLine, iEndIndex, pClient, ppMarker);
        }

        /// <summary>
        /// This overload, which takes a managed marker array, returns E_NOTIMPL without forwarding;
        /// markers are created only through the IntPtr array overload above.
        /// </summary>
        public int CreateLineMarker(int iMarkerType, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IVsTextMarkerClient pClient, IVsTextLineMarker[] ppMarker)
        {
            return VSConstants.E_NOTIMPL;
        }

        public int CreateTextPoint(int iLine, int iIndex, out object ppTextPoint)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                ppTextPoint = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).CreateTextPoint(iLine, iIndex, out ppTextPoint);
        }

        public int EnumMarkers(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, int iMarkerType, uint dwFlags, out IVsEnumLineMarkers ppEnum)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                ppEnum = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).EnumMarkers(iStartLine, iStartIndex, iEndLine, iEndIndex, iMarkerType, dwFlags, out ppEnum);
        }

        public int FindMarkerByLineIndex(int iMarkerType, int iStartingLine, int iStartingIndex, uint dwFlags, out IVsTextLineMarker ppMarker)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                ppMarker = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).FindMarkerByLineIndex(iMarkerType, iStartingLine, iStartingIndex, dwFlags, out ppMarker);
        }

        public int GetLineData(int iLine, LINEDATA[] pLineData, MARKERDATA[] pMarkerData)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).GetLineData(iLine, pLineData, pMarkerData);
        }

        public int GetLineDataEx(uint dwFlags, int iLine, int iStartIndex, int iEndIndex, LINEDATAEX[] pLineData, MARKERDATA[] pMarkerData)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).GetLineDataEx(dwFlags, iLine, iStartIndex, iEndIndex, pLineData, pMarkerData);
        }

        public int GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                pbstrBuf = String.Empty;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).GetLineText(iStartLine, iStartIndex, iEndLine, iEndIndex, out pbstrBuf);
        }

        public int GetMarkerData(int iTopLine, int iBottomLine, MARKERDATA[] pMarkerData)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).GetMarkerData(iTopLine, iBottomLine, pMarkerData);
        }

        public int GetPairExtents(TextSpan[] pSpanIn, TextSpan[] pSpanOut)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).GetPairExtents(pSpanIn, pSpanOut);
        }

        public int IVsTextLinesReserved1(int iLine, LINEDATA[] pLineData, int fAttributes)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).IVsTextLinesReserved1(iLine, pLineData, fAttributes);
        }

        public int ReleaseLineData(LINEDATA[] pLineData)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).ReleaseLineData(pLineData);
        }

        public int ReleaseLineDataEx(LINEDATAEX[] pLineData)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).ReleaseLineDataEx(pLineData);
        }

        public int ReleaseMarkerData(MARKERDATA[] pMarkerData)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).ReleaseMarkerData(pMarkerData);
        }

        public int ReloadLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, TextSpan[] pChangedSpan)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).ReloadLines(iStartLine, iStartIndex, iEndLine, iEndIndex, pszText, iNewLen, pChangedSpan);
        }

        public int ReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, TextSpan[] pChangedSpan)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).ReplaceLines(iStartLine, iStartIndex, iEndLine, iEndIndex, pszText, iNewLen, pChangedSpan);
        }

        public int ReplaceLinesEx(uint dwFlags, int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, TextSpan[] pChangedSpan)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).ReplaceLinesEx(dwFlags, iStartLine, iStartIndex, iEndLine, iEndIndex, pszText, iNewLen, pChangedSpan);
        }

        public int UnadviseTextLinesEvents(uint dwCookie)
        {
            if(!(CurrentDocData is IVsTextLinesNative))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLinesNative).UnadviseTextLinesEvents(dwCookie);
        }

        #endregion IVsTextLines Members


        #region IVsTextLines2 Members

        int IVsTextLines2.GetEolLengthEx(LINEDATAEX[] pld, out uint piEolType)
        {
            if(!(CurrentDocData is IVsTextLines2))
            {
                piEolType = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLines2).GetEolLengthEx(pld, out piEolType);
        }

        int IVsTextLines2.GetEolTextEx(LINEDATAEX[] pld, out string pbstrEolText)
        {
            if(!(CurrentDocData is IVsTextLines2))
            {
                pbstrEolText = String.Empty;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLines2).GetEolTextEx(pld, out pbstrEolText);
        }

        int IVsTextLines2.GetEolTypeEx(LINEDATAEX[] pld, out uint piEolType)
        {
            if(!(CurrentDocData is IVsTextLines2))
            {
                piEolType = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextLines2).GetEolTypeEx(pld, out piEolType);
        }

        #endregion IVsTextLines2 Members


        #region IVsTextReplaceEvents Members

        /// <summary>
        /// Replace notifications are passed to the buffer.
        /// </summary>
        int IVsTextReplaceEvents.OnReplace(ChangeInput[] pCI)
        {
            if(!(CurrentDocData is IVsTextReplaceEvents))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextReplaceEvents).OnReplace(pCI);
        }

        #endregion IVsTextReplaceEvents Members


        #region IVsTextScanner Members

        /// <summary>
        /// Scans are opened, read and closed on the buffer; a read without one yields empty text
        /// and a length of 0.
        /// </summary>
        int IVsTextScanner.CloseScan()
        {
            if(!(CurrentDocData is IVsTextScanner))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextScanner).CloseScan();
        }

        int IVsTextScanner.OpenScan()
        {
            if(!(CurrentDocData is IVsTextScanner))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextScanner).OpenScan();
        }

        int IVsTextScanner.Read(out string ppszText, out int piLength)
        {
            if(!(CurrentDocData is IVsTextScanner))
            {
                ppszText = String.Empty;
                piLength = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextScanner).Read(out ppszText, out piLength);
        }

        #endregion IVsTextScanner Members


        #region IVsTextStream Members

        /// <summary>
        /// The stream members address the buffer by character position rather than by line and
        /// column.
        /// </summary>
        int IVsTextStream.AdviseTextStreamEvents(IVsTextStreamEvents pSink, out uint pdwCookie)
        {
            if(!(CurrentDocData is IVsTextStream))
            {
                pdwCookie = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextStream).AdviseTextStreamEvents(pSink, out pdwCookie);
        }

        int IVsTextStream.CanReplaceStream(int iPos, int iOldLen, int iNewLen)
        {
            if(!(CurrentDocData is IVsTextStream))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextStream).CanReplaceStream(iPos, iOldLen, iNewLen);
        }

        int IVsTextStream.CreateEditPoint(int iPosition, out object ppEditPoint)
        {
            if(!(CurrentDocData is IVsTextStream))
            {
                ppEditPoint = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextStream).CreateEditPoint(iPosition, out ppEditPoint);
        }

        int IVsTextStream.CreateStreamMarker(int iMarkerType, int iPos, int iLength, IVsTextMarkerClient pClient, IVsTextStreamMarker[] ppMarker)
        {
            if(!(CurrentDocData is IVsTextStream))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextStream).CreateStreamMarker(iMarkerType, iPos, iLength, pClient, ppMarker);
        }

        int IVsTextStream.CreateTextPoint(int iPosition, out object ppTextPoint)
        {
            if(!(CurrentDocData is IVsTextStream))
            {
                ppTextPoint = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextStream).CreateTextPoint(iPosition, out ppTextPoint);
        }

        int IVsTextStream.EnumMarkers(int iPos, int iLen, int iMarkerType, uint dwFlags, out IVsEnumStreamMarkers ppEnum)
        {
            if(!(CurrentDocData is IVsTextStream))
            {
                ppEnum = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextStream).EnumMarkers(iPos, iLen, iMarkerType, dwFlags, out ppEnum);
        }

        int IVsTextStream.FindMarkerByPosition(int iMarkerType, int iStartingPos, uint dwFlags, out IVsTextStreamMarker ppMarker)
        {
            if(!(CurrentDocData is IVsTextStream))
            {
                ppMarker = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextStream).FindMarkerByPosition(iMarkerType, iStartingPos, dwFlags, out ppMarker);
        }

        int IVsTextStream.GetStream(int iPos, int iLength, IntPtr pszDest)
        {
            if(!(CurrentDocData is IVsTextStream))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextStream).GetStream(iPos, iLength, pszDest);
        }

        int IVsTextStream.ReloadStream(int iPos, int iOldLen, IntPtr pszText, int iNewLen)
        {
            if(!(CurrentDocData is IVsTextStream))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextStream).ReloadStream(iPos, iOldLen, pszText, iNewLen);
        }

        int IVsTextStream.ReplaceStream(int iPos, int iOldLen, IntPtr pszText, int iNewLen)
        {
            if(!(CurrentDocData is IVsTextStream))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextStream).ReplaceStream(iPos, iOldLen, pszText, iNewLen);
        }

        int IVsTextStream.ReplaceStreamEx(uint dwFlags, int iPos, int iOldLen, IntPtr pszText, int iNewLen, out int piActualLen)
        {
            if(!(CurrentDocData is IVsTextStream))
            {
                piActualLen = 0;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextStream).ReplaceStreamEx(dwFlags, iPos, iOldLen, pszText, iNewLen, out piActualLen);
        }

        int IVsTextStream.UnadviseTextStreamEvents(uint dwCookie)
        {
            if(!(CurrentDocData is IVsTextStream))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsTextStream).UnadviseTextStreamEvents(dwCookie);
        }

        #endregion IVsTextStream Members


        #region IVsUndoRedoClusterWithCommitEvents Members

        /// <summary>
        /// Forwarded only when the buffer implements the commit-event interface; otherwise the call
        /// is dropped.
        /// </summary>
        void IVsUndoRedoClusterWithCommitEvents.OnUndoRedoClusterClosingWithCommitGesture(uint dwGestureFlags, TextSpan[] ptsChanged)
        {
            if(!(CurrentDocData is IVsUndoRedoClusterWithCommitEvents))
            {
                return;
            }

            (CurrentDocData as IVsUndoRedoClusterWithCommitEvents).OnUndoRedoClusterClosingWithCommitGesture(dwGestureFlags, ptsChanged);
        }

        #endregion IVsUndoRedoClusterWithCommitEvents Members



        #region IVsUserData Members

        /// <summary>
        /// Lookup order: the IDocument key returns the document itself; then the active editor's
        /// user data, which SetActiveCodeWindow filled with the frame, this pane and the service
        /// provider; then the buffer's user data. The editor's user data is asked even while its
        /// control is hidden. E_NOTIMPL is returned only when the editor does not answer and no
        /// buffer is available.
        /// </summary>
        int IVsUserData.GetData(ref Guid riidKey, out object pvtData)
        {
            if(riidKey == typeof(IDocument).GUID)
            {
                pvtData = document;
                return VSConstants.S_OK;
            }

            if(_userData != null && _userData.GetData(ref riidKey, out pvtData) == VSConstants.S_OK)
            {
                return VSConstants.S_OK;
            }
                
            if(!(CurrentDocData is IVsUserData))
            {
                pvtData = null;
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsUserData).GetData(ref riidKey, out pvtData);
        }

        /// <summary>
        /// Writes go only to the buffer's user data.
        /// </summary>
        int IVsUserData.SetData(ref Guid riidKey, object vtData)
        {
            if(!(CurrentDocData is IVsUserData))
            {
                return VSConstants.E_NOTIMPL;
            }

            return (CurrentDocData as IVsUserData).SetData(ref riidKey, vtData);
        }

        #endregion IVsUserData Members

        #endregion Default
    }
}
