using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Package;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;
using VelneNo.Syntax;
namespace JallaRel.DbTools.Vs
{
	using TokenInfo = Microsoft.VisualStudio.Package.TokenInfo;
#if PART028_PANE // repeat of 023's VsToolWindowPane (the same members), which the chain builds once; the panes below derive from it
	/// <summary>
	/// Base class for Vs Tool windows panes.
	/// </summary>
	public class VsToolWindowPane : ToolWindowPane, IOleCommandTarget
	{
		protected const int WM_CONTEXTMENU = 0x007B;
		protected const int WM_KEYDOWN = 0x0100;
		protected const int KS_DOWN = 0x8000;
		private const int OLECMDERR_E_UNKNOWNGROUP = unchecked((int)0x80040104);

		protected IToolWindow toolWindow;
		protected bool blockContextMenu = true;
		/// <summary>
		/// Creates a new instance of the VsToolWindowPane class.
		/// </summary>
		public VsToolWindowPane()
		  : base(null)
		{ }
		#region Overriden Package Implementation
		protected override void Initialize()
		{
			// The tool window is looked up by this pane type's Guid attribute, so each derived
			// pane must carry the same Guid that its tool window was registered with.
			toolWindow = ServiceManager.Windows.FindToolWindow(this.GetType().GUID.ToString());
			base.Initialize();
		}
		public override System.Windows.Forms.IWin32Window Window
		{
			get
			{
				if (toolWindow != null)
				{
					try
					{
						Control ctrl = toolWindow.HostedControl;
						if (ctrl != null)
						{
							return ctrl;
						}
					}
					catch
					{}
				}

				// When there is no tool window, no hosted control, or reading it throws, an empty
				// Control is returned so the frame always has a window to host.
				return new Control();
			}
		}
		public override void OnToolWindowCreated()
		{
			base.OnToolWindowCreated();
			if (toolWindow != null)
			{
				// Selecting the frame and then restoring the previous selection makes the shell
				// see this pane's frame once, without changing what the tool window ends up
				// showing as selected.
				Caption = toolWindow.Caption;
				// The current selection is saved first so it can be put back after the frame has
				// been selected.
				object sw = toolWindow.SelectedObject;
				toolWindow.SelectedObject = this.Frame;
				toolWindow.SelectedObject = sw;
				sw = null;
			}
		}
		protected override bool PreProcessMessage(ref Message m)
		{
			switch (m.Msg)
			{
				case WM_CONTEXTMENU:
					// While blockContextMenu is true, the context-menu message counts as handled
					// and goes no further. Panes that need their own menu set the flag to false in
					// their constructor.
					if (blockContextMenu)
						return true;
					break;
				case WM_KEYDOWN:
					// Ctrl+Tab returns false without reaching the base class, so the key is left
					// for the shell's own Ctrl+Tab handling instead of being taken by the pane.
					if (m.WParam.ToInt32() == 9) // VK_TAB
					{
						// Each Control key is checked separately because GetKeyState reports the
						// generic and the left or right virtual keys independently. The high bit
						// (KS_DOWN) means the key is currently down.
						if ((JallaRel.Common.UnsafeNativeMethods.GetKeyState((int)Keys.ControlKey)
                            & KS_DOWN) != 0 ||
							(JallaRel.Common.UnsafeNativeMethods.GetKeyState((int)Keys.LControlKey)
                            & KS_DOWN) != 0 ||
							(JallaRel.Common.UnsafeNativeMethods.GetKeyState((int)Keys.RControlKey)
                            & KS_DOWN) != 0)
						{
							return false;
						}
					}
					break;
			}
			// Escape reaches the hosted control only when the base class has not already consumed
			// the message.
			if (base.PreProcessMessage(ref m))
				return true;

			if (m.Msg == WM_KEYDOWN && m.WParam.ToInt32() == 27 // VK_ESCAPE
				&& toolWindow != null
				&& toolWindow.HostedControl != null)
				return toolWindow.HostedControl.PreProcessMessage(ref m);

			return false;
		}
		#endregion
		#region IOleCommandTarget Members
		public int QueryStatus(
			ref Guid pguidCmdGroup,
			uint cCmds,
			OLECMD[] prgCmds,
			IntPtr pCmdText)
		{
			// Unknown-group is returned whenever the command service is not a VS command service
			// or the hosted control is not a command target, so the shell goes on to the next
			// target.
			int hr = OLECMDERR_E_UNKNOWNGROUP;
			// get the Vs command service.
			if (ServiceManager.Commands is IVsCommandService)
			{
				IVsCommandService cs = (IVsCommandService)ServiceManager.Commands;
				ICommandTarget target = null;
				// Get the current command target.
				if (toolWindow.IsControlCreated)
				{
					target = toolWindow.HostedControl as ICommandTarget;
				}
				// query status for the command.
				if (target != null)
				{
					hr = cs.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds,
						pCmdText, target, null);
				}
			}
			return hr;
		}
		public int Exec(
			ref Guid pguidCmdGroup,
			uint nCmdID,
			uint nCmdexecopt,
			IntPtr pvaIn,
			IntPtr pvaOut)
		{
			int hr = OLECMDERR_E_UNKNOWNGROUP;

			// get the Vs command service.
			if (ServiceManager.Commands is IVsCommandService)
			{
				IVsCommandService cs = (IVsCommandService)ServiceManager.Commands;
				ICommandTarget target = null;
				// Get the current command target.
				if (toolWindow.IsControlCreated)
				{
					target = toolWindow.HostedControl as ICommandTarget;
				}
				// Execute the command.
				if (target != null)
				{
					hr = cs.Exec(
						ref pguidCmdGroup,
						nCmdID,
						nCmdexecopt,
						pvaIn,
						pvaOut,
						target,
						null);
				}
			}
			return hr;
		}
		#endregion
	}
#endif
	/// <summary>
	/// This class represents the tool window pane for the explorer tool
	/// </summary>
	[Guid("FCED07FC-A915-41fc-921C-1CF036D5098E")]
	public class DbExplorerPane : VsToolWindowPane
	{
		/// <summary>
		/// Creates a new instance of the DbExplorerPane class.
		/// </summary>
		public DbExplorerPane()
		{
			this.BitmapIndex = 0;
			this.BitmapResourceID = 205;
		}
		#region Overriden Package Implementation
		private const int WM_KEYDOWN = 0x0100; // private in 023's VsToolWindowPane
		protected override bool PreProcessMessage(ref Message m)
		{
			if (m.Msg == WM_KEYDOWN &&
				m.WParam.ToInt32() == (int)Keys.F5)
			{
				// F5 refreshes a node only when exactly one node is selected. With no selection or
				// several, the key is still swallowed so it does not reach the base handling.
				System.Collections.Generic.IList<INode> nodes = ((IHierarchy)(ServiceManager.Connections)).HierarchyWindow.SelectedNodes;
				if (nodes != null && nodes.Count == 1)
				{
					INode toRefresh = nodes[0];
					if (toRefresh != null && toRefresh.ParentHierarchy != null)
					{
						toRefresh.ParentHierarchy.StartRefresh(toRefresh);
					}
				}
				// True is returned even when nothing was refreshed, so F5 never falls through to
				// the base class in this pane.
				return true;
			}
			else
				return base.PreProcessMessage(ref m);
		}

		#endregion
	}
	/// <summary>
	/// This class represents the tool window pane for the data window
	/// </summary>
	[Guid("6B4050CF-886B-47b7-8980-890EA0061F4B")]
	public class DbDataWindowPane : VsToolWindowPane
	{
		/// <summary>
		/// Creates a new instance of the DbDataWindowPane class.
		/// </summary>
		public DbDataWindowPane()
		{
			this.BitmapIndex = 0;
			this.BitmapResourceID = 206;
		}
	}
	/// <summary>
	/// This class represents the tool window pane for the
	/// lob viewer tool window.
	/// </summary>
	[Guid("66042C70-062A-4297-A321-E86F94885B00")]
	public class LobViewerPane : VsToolWindowPane
	{
		public LobViewerPane()
		{
			this.BitmapIndex = 0;
			this.BitmapResourceID = 207;
			this.blockContextMenu = false;
		}
		public override void OnToolWindowCreated()
		{
			base.OnToolWindowCreated();
			IVsWindowFrame frame = this.GetService(typeof(IVsWindowFrame)) as IVsWindowFrame;

			// Setting the command UI Guid to the text editor factory makes the shell route editor
			// commands to this pane the way it does for a text editor.
			Guid guidTextEditorFactory = VSConstants.GUID_TextEditorFactory;
			frame.SetGuidProperty((int)__VSFPROPID.VSFPROPID_CmdUIGuid, ref guidTextEditorFactory);

		}
    }
	/// <summary>
	/// This class represents the tool window pane for the
	/// find objects tool window.
	/// </summary>
	[Guid("DAF1E166-7DC0-453a-B77C-511B92EB5704")]
	public class FindObjectsPane : VsToolWindowPane
	{
		public FindObjectsPane()
		{
			this.BitmapIndex = 0;
			this.BitmapResourceID = 212;
		}
	}
	/// <summary>
	/// This class represents the tool window pane for the
	/// find results tool window.
	/// </summary>
	[Guid("CCC0BF73-1F10-4d00-8406-F3172A75A6E0")]
	public class FindResultsPane : VsToolWindowPane
	{
		public FindResultsPane()
		{
			this.BitmapIndex = 0;
			this.BitmapResourceID = 208;
			this.blockContextMenu = false;
		}
		/// <summary>
		/// Same command-routing setup as the large-object viewer pane.
		/// </summary>
		public override void OnToolWindowCreated()
		{
			base.OnToolWindowCreated();
			IVsWindowFrame frame = this.GetService(typeof(IVsWindowFrame)) as IVsWindowFrame;

			Guid guidTextEditorFactory = VSConstants.GUID_TextEditorFactory;
			frame.SetGuidProperty((int)__VSFPROPID.VSFPROPID_CmdUIGuid, ref guidTextEditorFactory);

		}
    }
    public class VsInvProjItem : VsHierarchyNode
    {
        #region Overriden Implementation

        private JallaRel.DbTools.IDocument doc;
        private Guid provider;
        private string moniker = string.Empty;
        public VsInvProjItem(string moniker)
        {
            Name = moniker;
            documentName = moniker;
            this.moniker = moniker;
        }
        public JallaRel.DbTools.IDocument Document
        {
            get { return doc; }
            set
            {
                doc = value;
                if (doc != null)
                {
                    this.Name = doc.Name;
                    // Name, moniker, dirty and new state are all taken from the document, so they
                    // stay in sync with it each time the document is assigned.
                    this.documentName = VsDocumentService.GetDocumentMoniker(doc);
                    this.NewUnsaved = doc.IsNew;
                    this.Dirty = doc.Modified;
                    // A negative ImageId means there is no image, and the current icon is kept.
                    if (doc.ImageId >= 0)
                    {
                        this.Icon = new IconDesc(
                            ServiceManager.ImageRepository.GetImageIndex(doc.ImageId));
                    }
                    provider = ((doc as IConnectable)).Provider;
                    this.moniker = doc.Moniker;
                }
            }
        }


        public override bool GetProperty(VsHIProperty propId, out object pvar)
        {
            if (propId == VsHIProperty.ExtObject)
            {
                pvar = Document;
                return true;
            }
            return base.GetProperty(propId, out pvar);
        }


        public override bool SetProperty(VsHIProperty propId, object var)
        {
            if (propId == VsHIProperty.ExtObject)
            {
                // A null or non-document value detaches this item: the frame is cleared and the
                // item is removed from its root.
                Document = var as JallaRel.DbTools.IDocument;
                if (doc == null)
                {
                    WindowFrame = null;
                    Root.RemoveItem(this, false);
                }
                return true;
            }
            return base.SetProperty(propId, var);
        }
        public override bool OpenEditor(Guid logicalView)
        {
            if (doc == null)
            {
                try
                {
                    // Takes the connection name from the text after the first '(' with any ')'
                    // trimmed. For "OBJ (MyConn)" the result is "myconn". When there is no '(',
                    // IndexOf gives -1 and the whole moniker is used.
                    string connName = moniker.Substring(moniker.IndexOf('(') + 1);
                    connName = connName.Trim(')').ToLower();
                    // Connection names are compared case-insensitively through ToLower. A matching
                    // connection is opened before the document is created, so the document can
                    // load through it.
                    foreach (JallaRel.DbTools.IDataConnection conn in ServiceManager.Connections)
                    {
                        if (connName == conn.Name.ToLower())
                        {
                            if (!conn.IsOpen)
                            {
                                conn.Open();
                            }
                            provider = conn.ConnectionSupport.Provider;
                            break;
                        }
                    }
                    // Any failure here is only traced. A null document is then reported by the
                    // exception below.
                    Document = ServiceManager.Documents.CreateDocument(
                        moniker, provider, GetView(logicalView), false, null, null);
                }
                catch (Exception ex)
                {
                    Tracer.WriteException(ex);
                }
            }
            if (doc == null)
            {
                throw new Exception(string.Format(ErrorsRes.ObjectNotExists, moniker));
            }
            // A document window is created only once. Later calls reuse the existing window frame.
            if (doc.Window == null)
            {
                doc.Window = ServiceManager.Windows.CreateDocumentWindow(doc);
            }
            if (doc.Window == null)
                return false;
            WindowFrame = ((VsDocumentWindow)doc.Window).Frame;
            return true;
        }
        public override bool Save(VSSAVEFLAGS saveFlags)
        {
            if (doc == null)
            {
                return false;
            }
            return ServiceManager.Documents.SaveDocument(doc,
                saveFlags == VSSAVEFLAGS.VSSAVE_SaveAs, null);
        }

        /// <summary>
        /// Code, debugging and text views all map to the text view. Designer maps to the design
        /// view. Any other view gives an empty string.
        /// </summary>
        private string GetView(Guid logicalView)
        {
            if (logicalView == VSConstants.LOGVIEWID_Code ||
                logicalView == VSConstants.LOGVIEWID_Debugging ||
                logicalView == VSConstants.LOGVIEWID_TextView)
            {
                return ConfigRes.Text;
            }
            if (logicalView == VSConstants.LOGVIEWID_Designer)
            {
                return ConfigRes.Design;
            }
            return string.Empty;
        }
        #endregion
    }

    public class CustomCompletionSet : CompletionSet
    {
        private LanguageService langService;

        public CustomCompletionSet(ImageList images, Source src)
            : base(images, src)
        {
            langService = src.LanguageService;
        }
        /// <summary>
        /// Gets the image handler of the image list currently in use
        /// </summary>
        /// <param name="phImages">[out]Contains the value of the image list handler.</param>
        /// <returns>HResult. <term>S_OK</term> when the language service provides an image list.
        /// </returns>
        public override int GetImageList(out IntPtr phImages)
        {
            ImageList lst = langService.GetImageList();
            if (lst != null)
            {
                phImages = lst.Handle;
                return VSConstants.S_OK;
            }
            return base.GetImageList(out phImages);
        }
        public override void Dispose()
        {
            Close();
        }
    }
	public class BaseLanguageService : LanguageService
	{
		private Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider;
		private ImageList iList;
		
		public BaseLanguageService(Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
			SetSite(serviceProvider);
			// A background thread drives idle processing by marshalling an idle call every 200 ms
			// onto the UI thread through the shared marshal control.
			Thread t = new Thread(new ThreadStart(OnIdle));
			t.Start();
		}

		public ImageList ImageList
		{
			get
			{
				if (iList == null)
				{
					iList = JallaRel.DbTools.ServiceManager.ImageRepository.Images;
				}
				return iList;
			}
			set
			{
				iList = value;
			}

		}
		public override ImageList GetImageList()
		{
			if (ImageList != null)
				return ImageList;
			return base.GetImageList();
		}
		public override string Name
		{
			get { return string.Empty; }
		}

		public override LanguagePreferences GetLanguagePreferences()
		{
			LanguagePreferences preferences = new LanguagePreferences(
					this.Site, this.GetType().GUID, this.Name);
			preferences.Init();

			preferences.EnableCodeSense = true;
			preferences.EnableQuickInfo = true;
			preferences.AutoOutlining = true;
			// The delay is in milliseconds.
			preferences.CodeSenseDelay = 500;
			preferences.EnableFormatSelection = true;
			preferences.EnableMatchBraces = true;
			preferences.EnableMatchBracesAtCaret = true;
			preferences.EnableShowMatchingBrace = true;
			// This time budget is in milliseconds. ProcessHiddenRegions stops adding outlining
			// regions once it has been used up.
			preferences.MaxRegionTime = 1000;
			preferences.ParameterInformation = true;
			preferences.EnableAsyncCompletion = true;
			// Tabs are inserted as two spaces.
			preferences.TabSize = 2;
			preferences.InsertTabs = false;

			return preferences;
		}
		public override TypeAndMemberDropdownBars CreateDropDownHelper(
			IVsTextView forView)
		{
			SourceBuffer src = GetSource(forView) as SourceBuffer;
			if (src == null)
				return null;
			LanguageProperties smSync = (LanguageProperties)VsHelper.GetUserData(
				src.GetTextLines(), VsConfigRes.GuidLangProperties);
			// Dropdown bars appear only when the buffer's language properties enable them.
			if (!smSync.EnableDropDownBars)
				return null;
			return new NavigationDropdownBars(forView, this);
		}
		public override ViewFilter CreateViewFilter(
			CodeWindowManager mgr, IVsTextView newView)
		{
			return new SnippetViewFilter(mgr, newView);
		}
		/// <summary>
		/// Creates the corresponding source instance based on the buffer.
		/// </summary>
		/// <param name="buffer">An IVsTextLines buffer.</param>
		/// <returns>A source object </returns>
		public override Source CreateSource(IVsTextLines buffer)
		{
			return new SourceBuffer(this, buffer, this.GetColorizer(buffer));
		}

		/// <summary>
		/// Gets a scanner for the given buffer.
		/// </summary>
		/// <param name="buffer">An IVsTextLines buffer.</param>
		/// <returns>An IScanner object.</returns>
		public override IScanner GetScanner(IVsTextLines buffer)
		{
			return new TokenScanner(buffer, this);
		}

		/// <summary>
		/// Given a parser, go get all the interesting information.
		/// </summary>
		/// <param name="req">A Parse request object.</param>
		/// <returns>An AuthoringScope object.</returns>
		public override AuthoringScope ParseSource(ParseRequest req)
		{
			return new CodeAuthoringScope(req, this);
		}

        public void OnIdle()
		{
            EventHandler h = new EventHandler(OnIdle);
            Control ctl = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
			// This loop runs until the marshal control is disposed or an unexpected error occurs.
			// COM errors are ignored so that a busy shell only skips one tick.
			for (;;)
			{
				Thread.Sleep(200);
				try
				{
                    if (ctl.IsDisposed)
                    {
                        break;
                    }
                    ctl.Invoke(h);
				}
				catch (System.Runtime.InteropServices.COMException)
				{
				}
				catch (ObjectDisposedException ex)
				{
					Tracer.WriteException(ex);
					break;
				}
				catch (Exception ex)
				{
					ServiceManager.HandleException(this, ex);
					break;
				}
			}
		}

		public void OnIdle(object s, EventArgs e)
		{
			OnIdle(true);
		}

		public override void OnIdle(bool periodic)
		{
			Source src = GetSource(this.LastActiveTextView);
			// A LastParseTime of int.MaxValue is reset to 0 before the base idle handling runs, so
			// that handling sees the source as needing a new parse.
			if (src != null && src.LastParseTime == int.MaxValue)
			{
				src.LastParseTime = 0;
			}
			base.OnIdle(periodic);
		}

		/// <summary>
		/// Buffers that carry no parser, or positions with no language, give E_FAIL and an empty
		/// Guid.
		/// </summary>
		public override int GetLanguageID(IVsTextBuffer pBuffer, int iLine, int iCol, out Guid pguidLanguageID)
		{
			pguidLanguageID = Guid.Empty;
			if (pBuffer == null)
			{
				return VSConstants.E_INVALIDARG;
			}

			ISyntaxParser pr = VsHelper.GetUserData(pBuffer, VsConfigRes.GuidParser) as ISyntaxParser;
			if (pr == null)
			{
				return VSConstants.E_FAIL;
			}
			// The parser takes a Point as (column, line), so X is the column and Y is the line.
			pguidLanguageID = ((ICodeSyntaxParser)pr).GetLanguageId(new System.Drawing.Point(iCol, iLine));
			if (pguidLanguageID == Guid.Empty)
			{
				return VSConstants.E_FAIL;
			}
			return VSConstants.S_OK;
		}

		public override int GetProximityExpressions(IVsTextBuffer pBuffer, int iLine, int col, int cLines, out IVsEnumBSTR ppEnum)
		{
			ppEnum = null;

			if (pBuffer == null)
			{
				return VSConstants.E_INVALIDARG;
			}

			ISyntaxParser pr = VsHelper.GetUserData(pBuffer, VsConfigRes.GuidParser) as ISyntaxParser;
			if (pr == null)
			{
				return VSConstants.E_FAIL;
			}

			// Get all identifiers in lines from iLine to iLine + cLines.
			ArrayList exprs = new ArrayList();

			int state = 0;
			IVsTextLines textLines = pBuffer as IVsTextLines;
			TokenScanner scanner = new TokenScanner(pBuffer as IVsTextLines, this);

			// Every identifier token on lines iLine through iLine + cLines - 1 is collected,
			// including repeats. The scanner state carries over from one line to the next.
			for (int i = 0; i < cLines; i++)
			{
				int len = 0;
				pBuffer.GetLengthOfLine(iLine + i, out len);
				string line;
				textLines.GetLineText(iLine + i, 0, iLine + i, len, out line);

				scanner.SetSource(line, 0);

				TokenInfo info = new TokenInfo();

				while (scanner.ScanTokenAndProvideInfoAboutIt(info, ref state))
				{
					if (info.Type == TokenType.Identifier)
					{
						// The identifier's text is read back from the buffer through its start and
						// end columns, reusing the line variable.
						textLines.GetLineText(iLine + i, info.StartIndex, iLine + i, info.EndIndex + 1, out line);
						exprs.Add(line);
					}
				}
			}

			ppEnum = new VsStringEnumerator(exprs);
			return VSConstants.S_OK;
		}

		public override int ValidateBreakpointLocation(IVsTextBuffer pBuffer, int iLine, int iCol, TextSpan[] pCodeSpan)
		{
			if (pBuffer == null)
			{
				return VSConstants.E_INVALIDARG;
			}

			ISyntaxParser pr = VsHelper.GetUserData(
                pBuffer, VsConfigRes.GuidParser) as ISyntaxParser;
			if (pr == null)
			{
				return VSConstants.E_FAIL;
			}

			IDebugDocument doc = VsHelper.GetUserData(
                pBuffer, typeof(JallaRel.DbTools.IDocument).GUID) as IDebugDocument;
			if (doc == null)
			{
				return VSConstants.E_FAIL;
			}

			Guid lang = ((ICodeSyntaxParser)pr).GetLanguageId(new System.Drawing.Point(iCol, iLine));

			if (lang == Guid.Empty)
			{
				return VSConstants.E_FAIL;
			}

			Rectangle aux = Rectangle.Empty;
			if (!((ICodeSyntaxParser)pr).IsBreakpointValid(new System.Drawing.Point(iCol, iLine), lang, ref aux))
			{
				// 1 (S_FALSE) tells the debugger that the position is inside code but cannot hold
				// a breakpoint. This is different from E_FAIL, which means no code is there.
				return 1; // position occupied, but not sensible.
			}

			// The breakpoint moves to the first line of the span returned by the parser.
			iLine = aux.Top;

			int len = 0;
			pBuffer.GetLengthOfLine(iLine, out len);
			string line;
			((IVsTextLines)pBuffer).GetLineText(iLine, 0, iLine, len, out line);

			bool emptyLine = true;

			TokenScanner scanner = new TokenScanner(pBuffer as IVsTextLines, this);

			scanner.SetSource(line, 0);

			int state = 0;
			int beg = -1;
			int end = 0;
			TokenInfo info = new TokenInfo();
			while (scanner.ScanTokenAndProvideInfoAboutIt(info, ref state))
			{
				// Whitespace and comments are skipped, so the span runs from the first to the last
				// code token on the line. An end of EndIndex + 1 makes it exclusive.
				if (info.Type == TokenType.WhiteSpace || info.Type == TokenType.Comment)
				{
					continue;
				}
				emptyLine = false;
				end = info.EndIndex + 1;
				if (beg == -1)
					beg = info.StartIndex;
			}

			if (emptyLine)
			{
				return VSConstants.E_FAIL;
			}

			// A zero-width span from the parser means the whole code span of the line is used.
			// Otherwise the parser's rectangle is used as it stands.
			if (aux.Width == 0)
			{
				pCodeSpan[0].iStartIndex = beg;
				pCodeSpan[0].iEndIndex = end;
				pCodeSpan[0].iStartLine = pCodeSpan[0].iEndLine = iLine;
			}
			else
			{
				pCodeSpan[0].iStartLine = aux.Top;
				pCodeSpan[0].iStartIndex = aux.Left;
				pCodeSpan[0].iEndLine = aux.Bottom;
				pCodeSpan[0].iEndIndex = aux.Right;
			}
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Returns information on the format types supported by the language service.
		/// </summary>
		/// <returns></returns>
		public override string GetFormatFilterList()
		{
			return string.Empty;
		}
	}
}

internal class SourceBuffer : Source
{
	public SourceBuffer(BaseLanguageService service, IVsTextLines buffer, Colorizer colorizer)
		: base(service, buffer, colorizer)
	{ 
		ISyntaxParser pr;
		pr = VsHelper.GetUserData(
            buffer, VsConfigRes.GuidParser) as ISyntaxParser;
		if (pr != null)
		{
			// The parser and the colorizer both read text straight from this buffer through a
			// string list.
			pr.Strings = new TextLinesStringList(buffer);
		}
		pr = VsHelper.GetUserData(
            buffer, VsConfigRes.GuidColorizer) as ISyntaxParser;
		if (pr != null)
		{
			pr.Strings = new TextLinesStringList(buffer);
		}
	}

    public override void ProcessHiddenRegions(System.Collections.ArrayList allRegions)
    {
        if (!this.OutliningEnabled)
            return;
        // This is the same list as allRegions, so regions that already exist are removed from the
        // caller's list.
        ArrayList newRegionsArray = allRegions;
        IVsHiddenTextSession session = GetHiddenTextSession();

        IVsEnumHiddenRegions enumHidden;
        TextSpan[] ts = new TextSpan[1];
        ts[0] = GetDocumentSpan();
        session.EnumHiddenRegions(0, new IntPtr(25), ts, out enumHidden);

        // merge existing hidden regions with the new ones
        uint fetched;
        IVsHiddenRegion[] curRegions = new IVsHiddenRegion[1];
        // Remember how many have been added so we can check them after the
        // merge.
        int added = 0;
        int changed = 0;
        int tested = 0;
        int newIndex = 0;
        ArrayList existingRegions = new ArrayList();
        ArrayList existingSpans = new ArrayList();
        // Existing regions are insertion-sorted by start position, so they can be merged in one
        // pass against new regions, which are expected to be in line order.
        while (enumHidden.Next(1, curRegions, out fetched) == VSConstants.S_OK && fetched == 1)
        {
            // Track regions we've already have
            curRegions[0].GetSpan(ts);
            TextSpan prop = ts[0];
            int i = existingSpans.Count - 1;
            for (; i >= 0; i--)
            {
                TextSpan elem = (TextSpan)existingSpans[i];
                if (TextSpanHelper.StartsAfterStartOf(prop, elem))
                {
                    break;
                }
            }
            existingSpans.Insert(i + 1, prop);
            existingRegions.Insert(i + 1, curRegions[0]);

        }

        int count = existingSpans.Count;
        for (int i = 0; i < count; i++)
        {
            TextSpan cur = (TextSpan)existingSpans[i];
            NewHiddenRegion candidate = (newIndex >= newRegionsArray.Count) ?
                new NewHiddenRegion() : (NewHiddenRegion)newRegionsArray[newIndex];
            // New regions that start before the current existing one are passed over. A default
            // NewHiddenRegion is the end sentinel.
            while (candidate.tsHiddenText.iStartLine < cur.iStartLine)
            {
                newIndex++;
                if (newIndex >= newRegionsArray.Count)
                {
                    candidate = new NewHiddenRegion();
                    break;
                }
                candidate = (NewHiddenRegion)newRegionsArray[newIndex];
            }
            // A region that already exists is kept and dropped from the new list. Any other
            // existing region is invalidated, so only real changes are re-added.
            if (TextSpanHelper.IsSameSpan(candidate.tsHiddenText, cur))
            {
                ++tested;
                // Already have it, remove from array so it won't get added.
                newRegionsArray.RemoveAt(newIndex);
                candidate = (newIndex >= newRegionsArray.Count) ?
                    new NewHiddenRegion() : (NewHiddenRegion)newRegionsArray[newIndex];
                // get new top of list;
            }
            else
            {
                ++changed;
                // change in regions, need to re-add them.
                ((IVsHiddenRegion)existingRegions[i]).Invalidate((int)CHANGE_HIDDEN_REGION_FLAGS.chrNonUndoable);
            }
        }

        int startTickCount = System.Environment.TickCount;

        if (newRegionsArray.Count > 0)
        {
            int expectedRegions = newRegionsArray.Count;
            int defaultMaxRegionTime = LanguageService.Preferences.MaxRegionTime;


            // For windowing, how many lines to process per window.
            int WindowSize = 1000;
            NewHiddenRegion[] window = new NewHiddenRegion[WindowSize];
            int currentTickCount;
            int index;
            // Regions are added in batches of up to 1000 until MaxRegionTime milliseconds have
            // passed since startTickCount. For example, with a 1000 ms budget the loop stops once
            // TickCount goes past start + 1000.
            for (currentTickCount = System.Environment.TickCount, index = 0;
                index < expectedRegions && startTickCount > (currentTickCount - defaultMaxRegionTime);
                currentTickCount = System.Environment.TickCount)
            {
                int windowIndex;
                for (windowIndex = 0; index < expectedRegions && windowIndex < WindowSize; index++, windowIndex++)
                {
                    NewHiddenRegion elem = (NewHiddenRegion)newRegionsArray[index];
                    // The first invalid span ends the batch. Only the regions gathered before it
                    // are passed to AddHiddenRegions.
                    if (!TextSpanHelper.ValidSpan(this, elem.tsHiddenText))
                        break;
                    window[windowIndex] = elem;
                    added++;
                }
                int hr = session.AddHiddenRegions((int)CHANGE_HIDDEN_REGION_FLAGS.chrNonUndoable, windowIndex, window, null);
                // A zero or failing HRESULT ends the loop.
                if (hr <= 0)
                {
                    break; // some kind of failure.
                }
                // if we hit here, we added all the regions we could in the time
                // allowed.
            }
        }
        ComUtils.ReleaseObject(enumHidden);
    }

    #region Overriden Implementation
   public override CommentInfo GetCommentFormat()
		{
				return new CommentInfo()
				{
						UseLineComments = true,
						LineStart = "--",
          BlockStart = "/*",
						BlockEnd = "*/"
				};
		}
  public override TextSpan CommentSpan(TextSpan span)
  {
      return CommentUncomment(span, false);
  }

  public override TextSpan UncommentSpan(TextSpan span)
  {
      return CommentUncomment(span, true);
  }
  public TextSpan CommentUncomment(TextSpan span, bool uncomment)
  {
      string command = uncomment ? "UncommentSelection" : "CommentSelection";
      // Record one open undo transaction for the whole comment or uncomment operation.
      CompoundAction ca = new CompoundAction(this, command);
      try
      {
          int commentedLines = 0;
          // The returned span always starts at column 0 of the first line.
          span.iStartIndex = 0;
          for (int line = span.iStartLine; line <= span.iEndLine; ++line)
          {
              // When the selection ends at column 0 of a later line, that line is left alone. For
              // lines 3 to 5 ending at column 0, only lines 3 and 4 change.
              if (line == span.iEndLine)
              {
                  // Skip last line when no characters on the last line
                  // are selected.
                  if (span.iStartLine != span.iEndLine && span.iEndIndex == 0)
                      continue;
                  span.iEndIndex = -1;
              }
              if (CommentLine(line, uncomment))
                  ++commentedLines;
              // get the columns of text to select
              if (span.iEndIndex < 0)
                  GetTextLines().GetLengthOfLine(line, out span.iEndIndex);
          }
          // The undo unit is committed only when at least one line changed. Otherwise, and on any
          // exception, it is aborted so no empty undo entry is left.
          if (commentedLines != 0)
              ca.Close();
          else
              ca.Abort();
      }
      catch
      {
          ca.Abort();
          throw;
      }
      return span;
  }
  /// <summary>
  /// Apply commenting for a particular line 
  /// NOTE: This implementation only supports line comments and blank lines in a block
  ///  - so lines starting with */ for example are not affected
  /// </summary>
  public bool CommentLine(int line, bool uncomment)
  {
      // Skip the line if it doesn't contain any non-white space
      int startIndex = ScanToNonWhitespaceChar(line);
      // Blank lines are never changed and do not count as commented.
      if (startIndex < 0)
          return false;

      // Get the characters in the line
      int numChars;
      string lineText;
      IVsTextLines buffer = GetTextLines();
      buffer.GetLengthOfLine(line, out numChars);
      buffer.GetLineText(line, 0, line, numChars, out lineText);

      string commentStart = GetCommentFormat().LineStart;
      int startLen = commentStart.Length;

      // If the line is already commented then remove the marker
      // otherwise add it
      if (uncomment)
      {
          // Uncommenting removes "--" only when it is the first non-whitespace text. For "  --x"
          // the result is "  x".
          if (lineText.Length - startIndex < startLen
              || lineText.Substring(startIndex, startLen) != commentStart)
              return false;
          lineText = lineText.Remove(startIndex, startLen);
      }
      else
          lineText = commentStart + lineText;

      TextSpan[] changedSpan = new TextSpan[1];
      // The BSTR is freed in finally, so it is released even if ReplaceLines throws.
      IntPtr lineCopy = Marshal.StringToBSTR(lineText);
      try
      {
          buffer.ReplaceLines(line, 0, line, numChars, lineCopy, lineText.Length, changedSpan);
      }
      finally
      {
          if (lineCopy != IntPtr.Zero)
          {
              Marshal.FreeBSTR(lineCopy);
              lineCopy = IntPtr.Zero;
          }
      }
      return true;
  }

    public override CompletionSet CreateCompletionSet()
    {
        return new CustomCompletionSet(
            LanguageService.GetImageList(),
            this);
    }
	#endregion
}
internal class LanguageProperties
{
	public bool EnableNavigationBar = false;
	public bool EnableDropDownBars = false;
	public LanguageProperties()
	{ }
}
