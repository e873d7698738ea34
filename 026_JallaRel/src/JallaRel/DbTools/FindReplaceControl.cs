/*
 * Implements a dockable find-and-replace tool window. It holds the search text, option checkboxes,
 * pattern kind and "look in" place, and passes the selected search target to FindReplaceHelper,
 * whose Find, FindAll, Replace, ReplaceAll and MarkAll calls run when the buttons are pressed. Two
 * separate sets of options, patterns and look-in places are kept, one for the in-document modes
 * and one for the in-files modes, and SetMode copies the matching set into the UI. The available
 * look-in places are rebuilt into fTargetProviders on editor, document and window events.
 * RaiseTargetChanged then pushes the provider for the chosen place to the helper. Settings and MRU
 * lists are read from the current user's registry in the constructor and written back by Close.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using VelneNo.Editor;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class FindReplaceControl : ToolWindowControl
	{
		#region constants

		/// <summary>
		/// Value names under the "Tool Windows\Find And Replace" key. The "sif" names hold the
		/// in-files set (fOptions2, fPattern2, fLookIn2) and the plain names hold the in-document
		/// set.
		/// </summary>
		private const string OptionsValueName = "Options";
		private const string SifOptionsValueName = "sifOptions";
		private const string LastUsedPatternIndexValueName = "LastUsedPatternIndex";
		private const string PatternValueName = "Pattern";
		private const string SifPatternValueName = "sifPattern";
		private const string LookInValueName = "LookIn";
		private const string SifLookInValueName = "sifLookIn";
		private const string FindWhatsValueName = "FindWhats";
		private const string ReplaceWithValueName = "ReplaceWith";

		#endregion

		#region controls

		private System.Windows.Forms.Button btnMark;
		private DevExpress.XtraEditors.MRUEdit cbFind;
		private DevExpress.XtraEditors.MRUEdit cbReplace;
		private System.Windows.Forms.Label lbFind;
		private System.Windows.Forms.Label lbReplace;
		private System.Windows.Forms.CheckBox cbCase;
		private System.Windows.Forms.CheckBox cbWord;
		private System.Windows.Forms.CheckBox chkUse;
		private System.Windows.Forms.GroupBox gbFindOptions;
		private System.Windows.Forms.Button btnFind;
		private System.Windows.Forms.Button btnFindAll;
		private System.Windows.Forms.Button btnReplace;
		private System.Windows.Forms.Button btnReplaceAll;
		private DevExpress.XtraEditors.ComboBoxEdit cbLookIn;
		private System.Windows.Forms.Label lbLookIn;
		private System.Windows.Forms.CheckBox chkSearchUp;
		private System.Windows.Forms.CheckBox chkSearchHidden;
		private DevExpress.XtraEditors.ComboBoxEdit cbUse;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.BarDockControl barDockControl;
		private DevExpress.XtraBars.Bar barSearchTools;
		private BarDropDownItem biSwitchFind;
		private DevExpress.XtraBars.PopupMenu pmFind;
		private DevExpress.XtraBars.BarButtonItem biFind;
		private DevExpress.XtraBars.BarButtonItem biFindInFiles;
		private BarDropDownItem biSwitchReplace;
		private DevExpress.XtraBars.PopupMenu pmReplace;
		private DevExpress.XtraBars.BarButtonItem biReplace;
		private DevExpress.XtraBars.BarButtonItem biReplaceInFiles;
		private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
		private System.Windows.Forms.Panel pnlMain;

		#endregion

		#region fields

		/// <summary>
		/// One delegate instance for TextEditorService_FocusChanged. It is attached to and detached
		/// from each editor's SelectionChanged, and InitSearchTargets also invokes it directly with
		/// a null sender.
		/// </summary>
		private EventHandler FocusChanged;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Computed by UpdatePatternsPanel and returned by FloatingSize; it stays Size.Empty until
		/// that first runs.
		/// </summary>
		private Size fFloatingSize = Size.Empty;
		private SearchMode fMode = SearchMode.Find;
		/// <summary>
		/// Lazily built by the Regex getter. It is reset to null whenever the find text, case,
		/// direction or pattern kind changes, so the next read compiles it again.
		/// </summary>
		private Regex fRegex = null;
		/// <summary>
		/// The "1" fields serve Find and Replace, and the "2" fields serve FindInFiles and
		/// ReplaceInFiles. The change handlers store the UI state into the set for the current
		/// mode, and SyncSearchOptions restores it.
		/// </summary>
		private SearchOptions fOptions1 = SearchOptions.None;
		private SearchOptions fOptions2 = SearchOptions.None;
		private SearchPattern fPattern1 = SearchPattern.Simple;
		private SearchPattern fPattern2 = SearchPattern.Simple;
		private LookInPlace fLookIn1 = LookInPlace.CurrentDocument;
		private LookInPlace fLookIn2 = LookInPlace.AllOpenDocuments;
		/// <summary>
		/// Maps each available LookInPlace to the provider searched for it; the None entry holds
		/// null. SortedList keeps the keys in enum order, so the look-in box lists places in that
		/// order and DefaultLookIn picks the lowest key.
		/// </summary>
		private SortedList fTargetProviders = new SortedList();
		/// <summary>
		/// Set by every change that affects the search and cleared when Modified is read. It starts
		/// true, so the first read reports a change.
		/// </summary>
		private bool fModified = true;
		/// <summary>
		/// Makes the sync in FindReplaceControl_VisibleChanged happen only on the first visibility
		/// change.
		/// </summary>
		private bool fDisplayed = false;
		/// <summary>
		/// The editor whose SelectionChanged currently carries FocusChanged, or null when no text
		/// editor is active.
		/// </summary>
		private CustomSyntaxEdit fActiveEditor = null;

		#endregion

		#region constructor/destructor

		public FindReplaceControl()
			: base()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();

			// init constant strings
			this.InitStrings();

			// CurrentPattern casts cbUse.SelectedIndex straight to SearchPattern. This item order
			// must therefore line up with the enum's numeric values.
			this.cbUse.Properties.Items.Add(GlossaryRes.RegularExpressions);
			this.cbUse.Properties.Items.Add(GlossaryRes.Wildcards);
			this.cbUse.SelectedIndex = 0;

			VisualStyle style = ServiceManager.Windows.Style;

			WinUtils.SetDevExpressControlsStyle(this, style);
			this.barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(style);
			this.barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
			this.barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;

			// Moves the panel below the toolbar dock. For Default the panel also keeps a 1-pixel
			// margin on the left, right and bottom; with Height 360 the panel becomes 334 high at
			// top 25.
			if (style == VisualStyle.VisualStudio2005)
			{
				pnlMain.Top = 26;
				pnlMain.Left = 0;
				pnlMain.Width = this.Width;
				pnlMain.Height = this.Height - pnlMain.Top;
			}
			else if (style == VisualStyle.Default)
			{
				pnlMain.Top = 25;
				pnlMain.Left = 1;
				pnlMain.Width = this.Width - 2;
				pnlMain.Height = this.Height - pnlMain.Top - 1;
			}

			// Must follow the cbUse item setup, because it restores cbUse.SelectedIndex from the
			// registry, and an index is only valid once the items exist.
			this.LoadOptions();

			barManager.Images = ServiceManager.ImageRepository.Images;

			// UpdateModeButtons copies these indices to the switch items, and the switch click
			// handlers compare them. They must be set before UpdateModeButtons runs below.
			this.biFind.ImageIndex = 	ServiceManager.ImageRepository.GetImageIndex(1900);
			this.biReplace.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1901);

			this.biFindInFiles.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1902);
			this.biReplaceInFiles.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1903);

			this.UpdateModeButtons();

			this.FocusChanged = 
				new EventHandler(this.TextEditorService_FocusChanged);

			// These service events trigger rebuilds of the look-in targets; each handler below
			// decides when a rebuild is needed.
			ServiceManager.Documents.DocumentActivated+=
				new DocumentEventHandler(this.IDocumentService_DocumentActivated);

			ServiceManager.Documents.DocumentClosed+=
				new DocumentEventHandler(this.IDocumentService_DocumentClosed);

			ServiceManager.TextEditors.ActiveEditorChanged+=
				new EventHandler(this.ITextEditorService_ActiveEditorChanged);

			ServiceManager.Windows.WindowActivated+=
				new WindowEventHandler(this.IWindowService_WindowActivated);

			this.HelpKeyword = CommonHelpKeywords.FindReplaceForm;

			// register in context
			base.RegisterCommandHandlers(
				ConfigRes.CmdEditFindNext, ConfigRes.GroupTextEditor,
				new CommandHandler(this.OnFindTriggered),
				new CommandHandler(this.QueryFindTriggered));
		}

		#endregion

		#region properties

		/// <summary>
		/// Get the FindWhat text
		/// </summary>
		public string FindWhat
		{
			get { return this.cbFind.Text; }
			// An empty value never clears the box. It only fills an empty box with the most recent
			// history entry (Items[0]). A non-empty value replaces the text.
			set
			{
				if (value != string.Empty)
				{
					this.cbFind.Text = value;
				}
				else
				{
					if (this.cbFind.Properties.Items.Count > 0 && 
						this.cbFind.Text == string.Empty)
					{
						this.cbFind.Text = this.cbFind.Properties.Items[0].ToString();
					}
				}
			}
		}

		/// <summary>
		/// Indicate the ReplaceWith text
		/// </summary>
		public string ReplaceWith
		{
			get { return this.cbReplace.Text; }
		}

		/// <summary>
		/// Returns True if the Control has been modified
		/// </summary>
		public bool Modified
		{
			// Read-and-reset: the finally clears the flag after the return value is captured. Two
			// reads in a row after a change give true, then false.
			get 
			{
				try
				{
					return this.fModified;
				}
				finally
				{
					this.fModified = false;
				}
			}
		}

		/// <summary>
		/// Indicate if we're searching in files
		/// </summary>
		public bool SearchInFiles
		{
			get
			{
				return (fMode == SearchMode.FindInFiles || 
					fMode == SearchMode.ReplaceInFiles);
			}
		}

		/// <summary>
		/// Init the search with the passed SearchMode
		/// </summary>
		/// <param name="mode"></param>
		public void InitSearch(SearchMode mode)
		{
			// Layout and floating size are recalculated only when the mode actually changes. The
			// editor subscription and the target list are refreshed on every call.
			if (this.fMode != mode)
			{
				this.fMode = mode;
				this.UpdatePanels();
				this.UpdatePatternsPanel();
			}
			this.UpdateActiveEditor();
			this.InitSearchTargets();
		
			// After the targets are rebuilt, a selection spanning some height in the active editor
			// switches the look-in place to Selection. Without a Selection provider the place is
			// left as chosen.
			ITextSearchProvider selectionProvider = this.fTargetProviders[LookInPlace.Selection] as ITextSearchProvider;
			if (selectionProvider == null)
				return;

			CustomSyntaxEdit editor = selectionProvider.GetSearchTarget() as CustomSyntaxEdit;
			if (editor.Selection.SelectionRect.Height > 0)
				this.CurrentLookIn = LookInPlace.Selection;
		}

		public void Close()
		{
			this.SaveSettings();
		}
		#endregion

		/// <summary>
		/// Returns whether the target object differs. Only then are the button states refreshed.
		/// RaiseTargetChanged folds the result into fModified.
		/// </summary>
		public bool UpdateTarget(CustomSyntaxEdit oldTarget, CustomSyntaxEdit newTarget)
		{
			bool changed = !object.Equals(oldTarget, newTarget);

			if (changed)
				this.UpdateMarkButton();

			return changed;
		}

		public override Size FloatingSize
		{
			get { return this.fFloatingSize; }
		}
	
		/// <summary>
		/// components stays null in this class, so barManager, created without a container, is
		/// disposed explicitly here.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (barManager != null)
				{
					barManager.Dispose();
					barManager = null;
				}

				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override bool ProcessKeyPreview(ref Message m)
		{
			// Pressing Enter inside a child combobox and then modifying the text
			// would result in FindClicked - ignore such messages

			if (this.cbFind.IsPopupOpen || this.cbReplace.IsPopupOpen || 
				this.cbLookIn.IsPopupOpen)
				return false;

			if (m.Msg == 0x100 /* WM_KEYDOWN */)
			{
				// Escape hides the tool window only while it floats, and returning true consumes
				// the key.
				if (FindReplaceHelper.FindReplaceWindow.IsFloating)
				{
					if (m.WParam.ToInt32() == (int)Keys.Escape)
					{
						FindReplaceHelper.FindReplaceWindow.Visible = false;
						return true;
					}
				}

				// Enter moves focus to the find box, then runs Find All in FindInFiles mode or
				// Find otherwise, but only if that button is enabled. The message is not consumed
				// and still goes on to the base.
				if (m.WParam.ToInt32() == (int)Keys.Return)
				{
					this.cbFind.Select();
					if (this.btnFindAll.Enabled && this.fMode == SearchMode.FindInFiles)
						this.btnFindAll_Click(this.btnFindAll, EventArgs.Empty);
					else if (this.btnFind.Enabled)
						this.btnFind_Click(this.btnFind, EventArgs.Empty);
				}
			}

			return base.ProcessKeyPreview(ref m);
		}

		/// <summary>
		/// Get the current search options based on UI
		/// </summary>
		public SearchOptions CurrentOptions
		{
			get
			{
				// Builds the flags from the checkboxes and always adds CycledSearch; SelectionOnly
				// is added only for the Selection place. For example, case checked with look-in
				// Selection gives CaseSensitive | SelectionOnly | CycledSearch.
				SearchOptions options = SearchOptions.None;
				if (this.cbCase.Checked)
					options |= SearchOptions.CaseSensitive;
				if (this.chkSearchHidden.Checked)
					options |= SearchOptions.SearchHiddenText;
				if (this.chkSearchUp.Checked)
					options |= SearchOptions.BackwardSearch;
				if (this.cbWord.Checked)
					options |= SearchOptions.WholeWordsOnly;
				if (this.chkUse.Checked)
					options |= SearchOptions.RegularExpressions;

				if (CurrentLookIn == LookInPlace.Selection)
					options |= SearchOptions.SelectionOnly | SearchOptions.CycledSearch;
				else
					options |= SearchOptions.CycledSearch;

				return options;
			}

			// Only four checkboxes are set. RegularExpressions, SelectionOnly and CycledSearch are
			// ignored because pattern and look-in have their own setters. Each box that changes
			// fires Option_CheckedChanged, which stores the options back for the current mode.
			set
			{
				this.cbCase.Checked = (value & SearchOptions.CaseSensitive) == SearchOptions.CaseSensitive;
				this.chkSearchHidden.Checked = (value & SearchOptions.SearchHiddenText) == SearchOptions.SearchHiddenText;
				this.chkSearchUp.Checked = (value & SearchOptions.BackwardSearch) == SearchOptions.BackwardSearch;
				this.cbWord.Checked = (value & SearchOptions.WholeWordsOnly) == SearchOptions.WholeWordsOnly;
			}
		}

		/// <summary>
		/// Get or set the current "LookIn" setting
		/// </summary>
		public LookInPlace CurrentLookIn
		{
			// Parses the displayed caption; empty or unknown text yields None.
			get { return this.StringToLookIn(this.cbLookIn.Text); }
			set
			{
				// Places missing from fTargetProviders are ignored, so only currently available
				// targets can be selected.
				if (fTargetProviders.Contains(value))
				{
					if (value != this.CurrentLookIn)
						this.RaiseTargetChanged(false);
					this.cbLookIn.Text = this.LookInToString(value);
				}
			}
		}

		/// <summary>
		/// Get or set the current search pattern
		/// </summary>
		public SearchPattern CurrentPattern
		{
			// Simple whenever the pattern box is unchecked; otherwise the cbUse index, cast to the
			// enum.
			get
			{
				if (!this.chkUse.Checked)
					return SearchPattern.Simple;

				return (SearchPattern)this.cbUse.SelectedIndex;
			}

			set
			{
				// For Simple, the cbUse index is left untouched, so the last pattern kind is still
				// selected when the box is checked again.
				this.chkUse.Checked = (value != SearchPattern.Simple); 
				this.cbUse.Enabled = this.chkUse.Checked;

				if (this.chkUse.Checked)
					this.cbUse.SelectedIndex = (int)value;
			}
		}

		/// <summary>
		/// Create the regular expression depending from the current search options
		/// </summary>
		public Regex Regex
		{
			// Simple clears the cache and returns null. Regex and Wildcard reuse the cached object
			// if present; otherwise they compile FindWhat, with wildcards first converted by
			// MiscUtils.MakePattern.
			get
			{
				string pattern = null;

				switch (this.CurrentPattern)
				{
					case SearchPattern.Simple:
						this.fRegex = null;
						break;

					case SearchPattern.Regex:
						if (this.fRegex == null)
							pattern = this.FindWhat;
						break;

					case SearchPattern.Wildcard:
						if (this.fRegex == null)
							pattern = MiscUtils.MakePattern(this.FindWhat, false);
						break;
				}

				if (pattern != null)
				{
					// Multiline is always on. IgnoreCase is added when the case box is unchecked,
					// and RightToLeft when searching up. These two boxes therefore clear the cache
					// in Option_CheckedChanged.
					RegexOptions options = RegexOptions.Multiline;
					if (!this.cbCase.Checked)
						options |= RegexOptions.IgnoreCase;
					if (this.chkSearchUp.Checked)
						options |= RegexOptions.RightToLeft;

					// An invalid pattern shows the error, marks the control modified, focuses the
					// find box and throws OperationAbortedException so the caller stops. The cache
					// stays null, so the next read tries again.
					try
					{
						this.fRegex = new Regex(pattern, options);
					}
					catch (ArgumentException e)
					{
						ServiceManager.Messages.ShowError(null, 
							ErrorsRes.InvalidRegex, e.Message);

						this.fModified = true;
						this.cbFind.Focus();

						throw new OperationAbortedException();
					}
				}

				return this.fRegex;
			}
		}

		#region implementation

		/// <summary>
		/// Loads the saved set for the current mode into the UI in this order: options, look-in,
		/// pattern. It then re-lays out the panel and recomputes the floating size.
		/// </summary>
		private void SyncSearchOptions()
		{
			this.CurrentOptions = this.SearchInFiles ? this.fOptions2 : this.fOptions1;
			this.CurrentLookIn = this.SearchInFiles ? this.fLookIn2 : this.fLookIn1;
			this.CurrentPattern = this.SearchInFiles ? this.fPattern2 : this.fPattern1;

			this.UpdatePanels();
			this.UpdatePatternsPanel();
		}
		/// <summary>
		/// Updates panels depending on the current search mode
		/// </summary>
		private void UpdatePanels()
		{
			this.pnlMain.SuspendLayout();
			this.SuspendLayout();

			this.UpdateModeButtons();

			// The replace box, its label and the replace buttons appear only in Replace and
			// ReplaceInFiles. Find is hidden only in FindInFiles, Find All appears only there, and
			// Mark appears only in Find.
			bool showReptanceBox = (this.fMode == SearchMode.Replace ||
				this.fMode == SearchMode.ReplaceInFiles);

			this.cbReplace.Visible = showReptanceBox;
			this.lbReplace.Visible = showReptanceBox;
			this.btnFind.Visible = !(this.fMode == SearchMode.FindInFiles);
			this.btnFindAll.Visible = (this.fMode == SearchMode.FindInFiles);
			this.btnReplace.Visible = showReptanceBox;
			this.btnReplaceAll.Visible = showReptanceBox;
			this.btnMark.Visible = (this.fMode == SearchMode.Find);

			this.cbReplace.BringToFront();

			// Buttons are 80 wide with 8-pixel gaps, laid out right to left from the control's
			// width. With Width 272, the three replace-mode buttons land at x = 8, 96 and 184,
			// matching the designer positions.
			int hGap = 8;
			int buttonWidth = 80;

			if (showReptanceBox)
			{
				this.lbLookIn.Top = 88;
				this.cbLookIn.Top = 104;

				// The group box sits 80*3/8 = 30 pixels below the look-in box. That puts it at 134
				// in replace mode and at 92 otherwise, and the button row follows 8 pixels below
				// its bottom.
				this.gbFindOptions.Top = this.cbLookIn.Top + buttonWidth * 3 / 8;

				int top = this.gbFindOptions.Bottom + hGap;
				this.btnFind.Location = new Point(
					this.Width - (buttonWidth + hGap) * 3, top);
				this.btnReplace.Location = new Point(
					this.Width - (buttonWidth + hGap) * 2, top);
				this.btnReplaceAll.Location = new Point(
					this.Width - (buttonWidth + hGap), top);
			}
			else
			{
				this.lbLookIn.Top = 46;
				this.cbLookIn.Top = 62;

				this.gbFindOptions.Top = this.cbLookIn.Top + buttonWidth * 3 / 8;

				int top = this.gbFindOptions.Bottom + hGap;

				if (this.fMode == SearchMode.FindInFiles)
				{
					this.btnFindAll.Location = new Point(
						this.Width - (buttonWidth + hGap) , top);
				}
				else
				{
					this.btnFind.Location = new Point(
						this.Width - (buttonWidth + hGap) * 2, top);
					this.btnMark.Location = new Point(
						this.Width - (buttonWidth + hGap), top);
				}
			}

			this.pnlMain.ResumeLayout();
			this.ResumeLayout();
		}

		/// <summary>
		/// Recalculates the floating size of the window
		/// </summary>
		private void UpdatePatternsPanel()
		{
			const int hGap = 8;
			const int buttonWidth = 80;

			// The width is fixed at 3*80 + 5*8 = 280. The height stacks the toolbar, the group box
			// bottom, a gap, the button and two gaps. In replace mode that is toolbar height + 296
			// + 8 + 23 + 16.
			int minWidth = buttonWidth * 3 + hGap * 5;
			int height = this.barDockControl.Height + this.gbFindOptions.Bottom + hGap + this.btnFind.Height + hGap * 2;

			this.fFloatingSize.Height = height;
			this.fFloatingSize.Width =   minWidth;
			base.OnFloatingSizeChanged();
		}

		/// <summary>
		/// Update target providers list
		/// </summary>
		private void UpdateActiveEditor()
		{
			// Moves the FocusChanged subscription from the previous editor to the current one, so
			// selection changes keep the Selection target up to date. The active editor is cast to
			// TextEditor to reach its SyntaxEdit.
			CustomSyntaxEdit activeEditor = null;
			if (ServiceManager.TextEditors.ActiveEditor != null)
			{
				activeEditor = (ServiceManager.TextEditors.ActiveEditor as TextEditor).SyntaxEdit;
			}				
			
			if (!object.Equals(activeEditor, this.fActiveEditor))
			{
				// Unregister notifications from the old editor
				if (this.fActiveEditor != null)
					this.fActiveEditor.SelectionChanged -= this.FocusChanged;
            	
				// Register notifications from the new editor
				if (activeEditor != null)
					activeEditor.SelectionChanged += this.FocusChanged;

				this.fActiveEditor = activeEditor;
			}
		}


		private void UpdateModeButtons()
		{
			// Each split button shows the last chosen variant of its pair. The caption falls back
			// to the plain variant only while it is still empty, which happens on the first call.
			// A mode from the other pair leaves the variant unchanged, so a click on the main part
			// re-enters it.
			if ((this.fMode == SearchMode.Find) ||
				this.biSwitchFind.Caption == string.Empty)
			{
				this.biSwitchFind.Caption = DocumentsRes.FindReplaceControl_biFindCaption;
				this.biSwitchFind.ImageIndex = this.biFind.ImageIndex;
			}
			else if (this.fMode == SearchMode.FindInFiles)
			{
				this.biSwitchFind.Caption = DocumentsRes.FindReplaceControl_biFindInFilesCaption;
				this.biSwitchFind.ImageIndex = this.biFindInFiles.ImageIndex;
			}

			if (this.fMode == SearchMode.Replace ||
				this.biSwitchReplace.Caption == string.Empty)
			{
				this.biSwitchReplace.Caption = DocumentsRes.FindReplaceControl_biReplaceCaption;
				this.biSwitchReplace.ImageIndex = this.biReplace.ImageIndex;
			}
			else if (this.fMode == SearchMode.ReplaceInFiles)
			{
				this.biSwitchReplace.Caption = DocumentsRes.FindReplaceControl_biReplaceInFilesCaption;
				this.biSwitchReplace.ImageIndex = this.biReplaceInFiles.ImageIndex;
			}

			// Check the active buttons
			this.biSwitchFind.Down = 
				(this.fMode == SearchMode.Find || this.fMode == SearchMode.FindInFiles);

			this.biSwitchReplace.Down = 
				(this.fMode == SearchMode.Replace || this.fMode == SearchMode.ReplaceInFiles);
		}

		/// <summary>
		/// Load search options and recently used strings from the registry
		/// </summary>
		private void LoadOptions()
		{
			// Reads from HKEY_CURRENT_USER under the product key. A missing key, or a missing
			// value, leaves the field defaults in place because each GetValue passes the current
			// field as its default.
			string productKey = (string)ServiceManager.Globals[ConfigRes.ProductKey];
			RegistryKey key = null;
			try
			{
				key = Registry.CurrentUser.OpenSubKey(productKey + "Tool Windows\\Find And Replace");
				if (key != null)
				{
					this.fOptions1 = (SearchOptions)key.GetValue(OptionsValueName, this.fOptions1);
					this.fOptions2 = (SearchOptions)key.GetValue(SifOptionsValueName, this.fOptions2);
					this.cbUse.SelectedIndex = (int)key.GetValue(LastUsedPatternIndexValueName, 0);
					this.fPattern1 = (SearchPattern)key.GetValue(PatternValueName, this.fPattern1);
					this.fPattern2 = (SearchPattern)key.GetValue(SifPatternValueName, this.fPattern2);
					this.fLookIn1 = (LookInPlace)key.GetValue(LookInValueName, this.fLookIn1);
					this.fLookIn2 = (LookInPlace)key.GetValue(SifLookInValueName, this.fLookIn2);
					key.Close();
				}

				// The same MruList instance is reused for both lists. Its items are cleared in
				// between so Find entries don't leak into the Replace list. Its capacity follows
				// cbFind's MaxItemCount, which is 20 in the designer.
				key = Registry.CurrentUser.OpenSubKey(productKey + "MRU Lists\\Find And Replace");
				if (key != null)
				{
					MruList mruList = new MruList();
					mruList.MaxCount = this.cbFind.Properties.MaxItemCount;

					mruList.ItemName = "Find";
					mruList.LoadFromRegistry(key, "Find What");
					foreach (string item in mruList.ItemList)
						this.cbFind.Properties.Items.Add(item);

					mruList.ItemList.Clear();

					mruList.ItemName = "Replace";
					mruList.LoadFromRegistry(key, "Replace With");
					foreach (string item in mruList.ItemList)
						this.cbReplace.Properties.Items.Add(item);
				}
			}
			finally
			{
				// Closes whichever key was opened last, even when reading throws.
				if (key != null)
					key.Close();
			}
		}

		/// <summary>
		/// Save search options and recently used strings to the registry
		/// </summary>
		private void SaveSettings()
		{
			string productKey = (string)ServiceManager.Globals[ConfigRes.ProductKey];
			RegistryKey key = null;
			try
			{
				// CreateSubKey opens the key or creates it if absent. Enum values are stored as
				// integers, and LoadOptions casts them back.
				key = Registry.CurrentUser.CreateSubKey(productKey + "Tool Windows\\Find And Replace");
				if (key != null)
				{
					key.SetValue(OptionsValueName, (int)this.fOptions1);
					key.SetValue(SifOptionsValueName, (int)this.fOptions2);
					key.SetValue(LastUsedPatternIndexValueName, this.cbUse.SelectedIndex);
					key.SetValue(PatternValueName, (int)this.fPattern1);
					key.SetValue(SifPatternValueName, (int)this.fPattern2);
					key.SetValue(LookInValueName, (int)this.fLookIn1);
					key.SetValue(SifLookInValueName, (int)this.fLookIn2);
					key.Close();
				}

				key = Registry.CurrentUser.CreateSubKey(productKey + "MRU Lists\\Find And Replace");
				if (key != null)
				{
					MruList mruList = new MruList();
					mruList.MaxCount = this.cbFind.Properties.MaxItemCount;

					// The history is written in the combo's current order, which UpdateFindHistory
					// keeps with the most recent entry first.
					foreach (string item in this.cbFind.Properties.Items)
						mruList.AddItem(item);
					mruList.ItemName = "Find";
					mruList.SaveToRegistry(key, "Find What");

					mruList.ItemList.Clear();

					foreach (string item in this.cbReplace.Properties.Items)
						mruList.AddItem(item);
					mruList.ItemName = "Replace";
					mruList.SaveToRegistry(key, "Replace With");
				}
			}
			finally
			{
				if (key != null)
					key.Close();
			}
		}

		/// <summary>
		/// Get the provider of the default "LookIn" place
		/// </summary>
		private ITextSearchProvider DefaultProvider
		{
			get { return this.fTargetProviders[this.DefaultLookIn] as ITextSearchProvider; }
		}

		/// <summary>
		/// Get the default "LookIn" place
		/// </summary>
		private LookInPlace DefaultLookIn
		{
			// In-files modes prefer AllOpenDocuments when it is available. Otherwise the lowest
			// key in sorted order wins, and an empty list gives None. For example, with
			// CurrentDocument and AllOpenDocuments present in Find mode, the result is
			// CurrentDocument.
			get
			{
				if (this.SearchInFiles && this.fTargetProviders.Contains(LookInPlace.AllOpenDocuments))
					return LookInPlace.AllOpenDocuments;

				if (this.fTargetProviders == null || this.fTargetProviders.Count <= 0)
					return LookInPlace.None;

				return (LookInPlace)this.fTargetProviders.GetKeyList()[0];
			}
		}

		/// <summary>
		/// Fill the list of search target providers
		/// </summary>
		private void InitSearchTargets()
		{
			ITextEditorService editors = ServiceManager.TextEditors;
			IDocumentService documents = ServiceManager.Documents;
			IWindowService windows = ServiceManager.Windows;

			// Rebuilds the list from scratch on every call; the Selection entry is added back
			// further down.
			this.fTargetProviders.Clear();

			ITextSearchProvider provider = null;
			CustomSyntaxEdit editor = editors.ActiveEditor != null ?
				(editors.ActiveEditor as TextEditor).SyntaxEdit : null;

			// An editor belonging to a document becomes CurrentDocument through the editor
			// service. Outside in-files modes, an editor that is in the active window or focused
			// becomes CurrentWindow. Any other editor falls through to the document service.
			if (editor != null)
			{
				provider = editors as ITextSearchProvider;
				if (FindReplaceHelper.GetDocument(editor) != null)
				{
					this.fTargetProviders[LookInPlace.CurrentDocument] = provider;
				}
				else if (!this.SearchInFiles &&
					(windows.GetWindowFromControl(editor) == windows.ActiveWindow || editor.Focused))
				{
					this.fTargetProviders[LookInPlace.CurrentWindow] = provider;
				}
				else
				{
					provider = null;
				}
			}

			// The fallback asks the document service for its target, and adds CurrentDocument only
			// when that target is a CustomSyntaxEdit.
			if (provider == null)
			{
				provider = documents as ITextSearchProvider;
				editor = provider.GetSearchTarget() as CustomSyntaxEdit;
				if (editor != null)
					this.fTargetProviders[LookInPlace.CurrentDocument] = provider;
			}

			// refresh the selection target
			if (this.fActiveEditor != null)
				this.FocusChanged(null, EventArgs.Empty);

			if (ServiceManager.Documents.Count > 0)
				this.fTargetProviders[LookInPlace.AllOpenDocuments] = documents;

			// The None entry keeps the box from being empty; its caption comes out as an empty
			// string from LookInToString.
			if (this.fTargetProviders.Count == 0)
				this.fTargetProviders[LookInPlace.None] = null;

			this.RaiseTargetChanged(true);
		}

		/// <summary>
		/// Pass the current search target to the helper
		/// </summary>
		private void RaiseTargetChanged(bool updateLookIn)
		{
			if (updateLookIn)
				this.UpdateLookInBox();

			// UpdateTarget sits first in the OR, so it always runs and refreshes the buttons. A
			// change flag that is already set is kept.
			CustomSyntaxEdit oldTarget = FindReplaceHelper.SearchTarget;
			FindReplaceHelper.UpdateTarget(this.fTargetProviders[this.CurrentLookIn] as ITextSearchProvider);
			this.fModified = this.UpdateTarget(oldTarget, FindReplaceHelper.SearchTarget) || this.fModified;
		}

		/// <summary>
		/// Refill the "LookIn" box with the available places
		/// </summary>
		private void UpdateLookInBox()
		{
			// Uses the place remembered for the current mode, or the default when that place is
			// not available now. The text is set before the item list is rebuilt, and fModified is
			// raised only if the caption actually changes.
			LookInPlace lookIn = this.SearchInFiles ? this.fLookIn2 : this.fLookIn1;
			if (!this.fTargetProviders.Contains(lookIn))
				lookIn = this.DefaultLookIn;

			string text = this.LookInToString(lookIn);
			if (this.cbLookIn.Text != text)
			{
				this.cbLookIn.Text = text;
				this.fModified = true;
			}

			this.cbLookIn.Properties.BeginUpdate();
			try
			{
				this.cbLookIn.Properties.Items.Clear();
				// Items are rebuilt in sorted key order; BeginUpdate/EndUpdate avoid repainting on
				// each Add.
				foreach (LookInPlace place in this.fTargetProviders.Keys)
					this.cbLookIn.Properties.Items.Add(this.LookInToString(place));
			}
			finally
			{
				this.cbLookIn.Properties.EndUpdate();
			}
		}

		/// <summary>
		/// Enable or disable the action buttons
		/// </summary>
		private void UpdateMarkButton()
		{
			// The action buttons need find text and either a concrete search target or the
			// AllOpenDocuments place. Mark additionally needs CanMark.
			bool enabled = (FindReplaceHelper.SearchTarget != null ||
				this.CurrentLookIn == LookInPlace.AllOpenDocuments) && this.cbFind.Text.Length > 0;

			this.btnFind.Enabled = enabled;
			this.btnFindAll.Enabled = enabled;
			this.btnReplace.Enabled = enabled;
			this.btnReplaceAll.Enabled = enabled;
			this.btnMark.Enabled = enabled && this.CanMark();
		}

		private LookInPlace StringToLookIn(string text)
		{
			// Compares against the localized captions and is the inverse of LookInToString. Any
			// other text maps to None.
			if (text == GlossaryRes.LookInPlaceCurrentDocument)
				return LookInPlace.CurrentDocument;
			if (text == GlossaryRes.LookInPlaceCurrentWindow)
				return LookInPlace.CurrentWindow;
			if (text == GlossaryRes.LookInPlaceSelection)
				return LookInPlace.Selection;
			if (text == GlossaryRes.LookInPlaceAllOpenDocuments)
				return LookInPlace.AllOpenDocuments;
			if (text == GlossaryRes.LookInPlaceCurrentProject)
				return LookInPlace.CurrentProject;

			return LookInPlace.None;
		}

		private string LookInToString(LookInPlace lookIn)
		{
			switch (lookIn)
			{
				case LookInPlace.CurrentDocument:
					return GlossaryRes.LookInPlaceCurrentDocument;
				case LookInPlace.CurrentWindow:
					return GlossaryRes.LookInPlaceCurrentWindow;
				case LookInPlace.Selection:
					return GlossaryRes.LookInPlaceSelection;
				case LookInPlace.AllOpenDocuments:
					return GlossaryRes.LookInPlaceAllOpenDocuments;
				case LookInPlace.CurrentProject:
					return GlossaryRes.LookInPlaceCurrentProject;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Indicate if the found text can be marked in the current "LookIn" place
		/// </summary>
		private bool CanMark()
		{
			LookInPlace lookIn = this.CurrentLookIn;
			// CurrentDocument and AllOpenDocuments always allow marking. Selection allows it only
			// when the target's gutter is visible, and CurrentWindow and CurrentProject never do.
			bool result = lookIn == LookInPlace.CurrentDocument || lookIn == LookInPlace.AllOpenDocuments;

			if (!result && lookIn == LookInPlace.Selection)
				result = FindReplaceHelper.SearchTarget != null && FindReplaceHelper.SearchTarget.Gutter.Visible;

			return result;
		}

		private void SetMode(SearchMode mode)
		{
			// Unlike InitSearch, the saved options are reloaded into the UI even when the mode is
			// unchanged.
			this.fMode = mode;
			this.SyncSearchOptions();
		}

		/// <summary>
		/// Move the selected search string to the top of the list
		/// </summary>
		private void UpdateFindHistory()
		{
			// Moves the selected history entry to the front. Text that is not in the list leaves
			// the history unchanged.
			string selected = (string)this.cbFind.SelectedItem;
			if (this.cbFind.Properties.Items.Contains(selected))
			{
				this.cbFind.Properties.Items.BeginUpdate();
				this.cbFind.Properties.Items.Remove(selected);
				this.cbFind.Properties.Items.EndUpdate();
				this.cbFind.Properties.Items.Insert(0, selected);
			}
		}

		/// <summary>
		/// Initialize UI strings
		/// </summary>
		private void InitStrings()
		{
			this.btnFindAll.Text = DocumentsRes.FindReplaceControl_btnFindAllText;

			this.biFind.Caption = DocumentsRes.FindReplaceControl_biFindCaption;
			this.biFind.Description = DocumentsRes.FindReplaceControl_biFindDescription;

			this.biFindInFiles.Caption = DocumentsRes.FindReplaceControl_biFindInFilesCaption;
			this.biFindInFiles.Description = DocumentsRes.FindReplaceControl_biFindInFilesDescription;

			this.biReplace.Caption = DocumentsRes.FindReplaceControl_biReplaceCaption;
			this.biReplace.Description = DocumentsRes.FindReplaceControl_biReplaceDescription;

			this.biReplaceInFiles.Caption = DocumentsRes.FindReplaceControl_biReplaceInFilesCaption;
			this.biReplaceInFiles.Description = DocumentsRes.FindReplaceControl_biReplaceInFilesDescription;

			this.btnMark.Text = DocumentsRes.FindReplaceControl_btnMarkText;

			this.lbFind.Text = DocumentsRes.FindReplaceControl_lbFindText;
			this.lbReplace.Text = DocumentsRes.FindReplaceControl_lbReplaceText;

			this.cbCase.Text = DocumentsRes.FindReplaceControl_chkCaseText;
			this.cbWord.Text = DocumentsRes.FindReplaceControl_chkWordText;
			this.chkUse.Text = DocumentsRes.FindReplaceControl_chkUseText;

			this.gbFindOptions.Text = DocumentsRes.FindReplaceControl_gbFindOptionsText;

			this.chkSearchUp.Text = DocumentsRes.FindReplaceControl_chkSearchUpText;
			this.chkSearchHidden.Text = DocumentsRes.FindReplaceControl_chkSearchHiddenText;

			this.btnFind.Text = DocumentsRes.FindReplaceControl_btnFindText;
			this.btnReplace.Text = DocumentsRes.FindReplaceControl_btnReplaceText;
			this.btnReplaceAll.Text = DocumentsRes.FindReplaceControl_btnReplaceAllText;
			
			this.lbLookIn.Text = DocumentsRes.FindReplaceControl_lbLookInText;
		}

		private void btnFind_Click(object sender, System.EventArgs e)
		{
			// The wait indicator is stopped in finally, so it is cleared even when the search
			// throws, for example OperationAbortedException from an invalid pattern.
			ServiceManager.Wait.Start();
			try
			{
				FindReplaceHelper.Find(false);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void btnFindAll_Click(object sender, EventArgs e)
		{
			ServiceManager.Wait.Start();
			try
			{
				FindReplaceHelper.FindAll(null);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void btnReplace_Click(object sender, System.EventArgs e)
		{
			ServiceManager.Wait.Start();
			try
			{
				FindReplaceHelper.Replace(false);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void btnReplaceAll_Click(object sender, System.EventArgs e)
		{
			ServiceManager.Wait.Start();
			try
			{
				FindReplaceHelper.ReplaceAll(true);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void btnMark_Click(object sender, System.EventArgs e)
		{
			ServiceManager.Wait.Start();
			try
			{
				FindReplaceHelper.MarkAll(true);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void Option_CheckedChanged(object sender, System.EventArgs e)
		{
			this.fModified = true;
			// Only case and direction feed RegexOptions, so only they invalidate the cached regex.
			// Every option change is then stored into the set for the current mode.
			if (sender == this.cbCase || sender == this.chkSearchUp)
				this.fRegex = null;

			if (this.SearchInFiles)
			{
				this.fOptions2 = this.CurrentOptions;
			}
			else
			{
				this.fOptions1 = this.CurrentOptions;
			}
		}

		private void chkPatterns_CheckedChanged(object sender, System.EventArgs e)
		{
			// Enables the pattern kind list only while patterns are in use, and records the
			// pattern for the current mode.
			this.cbUse.Enabled = this.chkUse.Checked;
			this.fModified = true;

			if (this.SearchInFiles)
			{
				this.fPattern2 = this.CurrentPattern;
			}
			else
			{
				this.fPattern1 = this.CurrentPattern;
			}
		}

		private void cbUse_EditValueChanged(object sender, System.EventArgs e)
		{
			this.fModified = true;
			// A different pattern kind changes how FindWhat is compiled, so the cached regex is
			// dropped.
			this.fRegex = null;

			if (this.SearchInFiles)
			{
				this.fPattern2 = this.CurrentPattern;
			}
			else
			{
				this.fPattern1 = this.CurrentPattern;
			}
		}

		private void cbLookIn_EditValueChanged(object sender, System.EventArgs e)
		{

			// None, which comes from empty or unknown text, is not stored, so the remembered place
			// survives. The target is re-raised in every case.
			LookInPlace lookIn = this.CurrentLookIn;
			if (lookIn != LookInPlace.None)
			{
				if (this.SearchInFiles)
				{
					if (this.fLookIn2 != lookIn)
						this.fModified = true;

					this.fLookIn2 = lookIn;
				}
				else
				{
					if (this.fLookIn1 != lookIn)
						this.fModified = true;

					this.fLookIn1 = lookIn;
				}
			}

			this.RaiseTargetChanged(false);
		}

		private void cbFind_EditValueChanged(object sender, EventArgs e)
		{
			this.fModified = true;
			// The text feeds the compiled regex, and empty text disables the action buttons, so
			// both are refreshed.
			this.fRegex = null;

			this.UpdateMarkButton();
		}

		private void biNewFind_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.SetMode(SearchMode.Find);
		}

		private void biNewFindInFiles_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.SetMode(SearchMode.FindInFiles);
		}

		private void biNewReplace_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.SetMode(SearchMode.Replace);
		}	
		private void biNewReplaceInFiles_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			this.SetMode(SearchMode.ReplaceInFiles);
		}

		private void biSwitchFind_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// The main part of the split button re-enters the variant it displays.
			// UpdateModeButtons sets that variant, and it is identified here by the image index.
			if (this.biSwitchFind.ImageIndex ==
				this.biFind.ImageIndex)
			{
				this.SetMode(SearchMode.Find);
			}
			else
			{
				this.SetMode(SearchMode.FindInFiles);
			}
		}

		private void biSwitchReplace_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (this.biSwitchReplace.ImageIndex ==
				this.biReplace.ImageIndex)
			{
				this.SetMode(SearchMode.Replace);
			}
			else
			{
				this.SetMode(SearchMode.ReplaceInFiles);
			}
		}

		private void TextEditorService_FocusChanged(object sender, EventArgs e)
		{
			// editor selection changes - refresh target
			CustomSyntaxEdit newSelectionTarget = null;

			if (ServiceManager.TextEditors.ActiveEditor != null)
			{
				newSelectionTarget = (ServiceManager.TextEditors.ActiveEditor as TextEditor).SyntaxEdit;
			}

			// An empty selection removes the Selection place, except while FindReplaceHelper is
			// searching. A non-empty selection adds the active editor as the Selection provider.
			if (newSelectionTarget == null ||
				newSelectionTarget.Selection.IsEmpty)
			{
				// Ignore Selection actions initiated by FindReplace dialog
				if (FindReplaceHelper.InSearchProcess)
					return;

				int selectionIndex =
					fTargetProviders.IndexOfKey(LookInPlace.Selection);

				if (selectionIndex > -1)
					fTargetProviders.RemoveAt(selectionIndex);
			}
			else
			{
				// add the selection to the list if it does not exist
				if (!fTargetProviders.Contains(LookInPlace.Selection))
					fTargetProviders[LookInPlace.Selection] = 
						ServiceManager.TextEditors.ActiveEditor;
			}
			// A null sender means InitSearchTargets is calling, and it refreshes the look-in box
			// itself.
			if (sender != null)
				this.UpdateLookInBox();
		}

		private void ITextEditorService_ActiveEditorChanged(object sender, EventArgs e)
		{
			// The editor subscription is moved only while the tool window is visible. Targets are
			// rebuilt unless FindReplaceHelper.ShowingNextTarget is set.
			if (FindReplaceHelper.FindReplaceWindow.Visible)
				this.UpdateActiveEditor();

			if (!FindReplaceHelper.ShowingNextTarget)
				this.InitSearchTargets();
		}

		private void IDocumentService_DocumentActivated(object sender, DocumentEventArgs e)
		{
			// Rebuilds only when no text editor is active and the current place is served by the
			// document service.
			if (ServiceManager.TextEditors.ActiveEditor == null &&
				(this.fTargetProviders[this.CurrentLookIn] as IDocumentService) != null)
				this.InitSearchTargets();
		}

		private void IDocumentService_DocumentClosed(object sender, DocumentEventArgs e)
		{
			// Rebuilds only when the last document closes, which removes the document-based
			// places.
			if (ServiceManager.Documents.Count == 0)
				this.InitSearchTargets();
		}

		private void IWindowService_WindowActivated(IWindow sender)
		{
			// Activation of this tool window's own window is ignored; other windows trigger a
			// rebuild unless the helper is showing its next target.
			if (this.Window != sender)
			{
				if (!FindReplaceHelper.ShowingNextTarget)
					this.InitSearchTargets();
			}
		}

		private void FindReplaceControl_VisibleChanged(object sender, EventArgs e)
		{
			// Wired to pnlMain.VisibleChanged. The first change loads the current mode's options
			// and sets the button states; later changes do nothing.
			if (this.fDisplayed == false)
			{
				this.SyncSearchOptions();
				this.UpdateMarkButton();

				this.fDisplayed = true;
			}
		}

		private void OnFindTriggered(ICommand cmd, ref CommandStatus status)
		{
			// PerformClick runs both Click handlers on btnFind: the search, then the history
			// update.
			btnFind.PerformClick();
			status = CommandStatus.Default;
		}

		private void QueryFindTriggered(ICommand cmd, ref CommandStatus status)
		{
			// The command is enabled exactly when the Find button is.
			cmd.Enabled = this.btnFind.Enabled;
			status = CommandStatus.Default;
		}

		private void cbFind_CloseUp(object sender,
			DevExpress.XtraEditors.Controls.CloseUpEventArgs e)
		{
			this.UpdateFindHistory();
		}

		private void btnFind_UpdateHistory(object sender, EventArgs e)
		{
			this.UpdateFindHistory();
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// btnFind carries two Click handlers, search and history, in that order. cbCase, cbWord,
		/// chkSearchUp and chkSearchHidden share Option_CheckedChanged, and chkSearchHidden starts
		/// checked.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnMark = new System.Windows.Forms.Button();
			this.cbFind = new DevExpress.XtraEditors.MRUEdit();
			this.cbReplace = new DevExpress.XtraEditors.MRUEdit();
			this.lbFind = new System.Windows.Forms.Label();
			this.lbReplace = new System.Windows.Forms.Label();
			this.cbCase = new System.Windows.Forms.CheckBox();
			this.cbWord = new System.Windows.Forms.CheckBox();
			this.chkUse = new System.Windows.Forms.CheckBox();
			this.gbFindOptions = new System.Windows.Forms.GroupBox();
			this.cbUse = new DevExpress.XtraEditors.ComboBoxEdit();
			this.chkSearchUp = new System.Windows.Forms.CheckBox();
			this.chkSearchHidden = new System.Windows.Forms.CheckBox();
			this.btnFind = new System.Windows.Forms.Button();
			this.btnFindAll = new System.Windows.Forms.Button();
			this.btnReplace = new System.Windows.Forms.Button();
			this.btnReplaceAll = new System.Windows.Forms.Button();
			this.cbLookIn = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbLookIn = new System.Windows.Forms.Label();
			this.barManager = new DevExpress.XtraBars.BarManager();
			this.barSearchTools = new DevExpress.XtraBars.Bar();
			this.biSwitchFind = new BarDropDownItem();
			this.pmFind = new DevExpress.XtraBars.PopupMenu();
			this.biFind = new DevExpress.XtraBars.BarButtonItem();
			this.biFindInFiles = new DevExpress.XtraBars.BarButtonItem();
			this.biSwitchReplace = new BarDropDownItem();
			this.pmReplace = new DevExpress.XtraBars.PopupMenu();
			this.biReplace = new DevExpress.XtraBars.BarButtonItem();
			this.biReplaceInFiles = new DevExpress.XtraBars.BarButtonItem();
			this.barDockControl = new DevExpress.XtraBars.BarDockControl();
			this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController();
			this.pnlMain = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.cbFind.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbReplace.Properties)).BeginInit();
			this.gbFindOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbUse.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbLookIn.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
			this.pnlMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnMark
			// 
			this.btnMark.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnMark.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnMark.Location = new System.Drawing.Point(184, 304);
			this.btnMark.Name = "btnMark";
			this.btnMark.Size = new System.Drawing.Size(80, 23);
			this.btnMark.TabIndex = 17;
			this.btnMark.Click += new System.EventHandler(this.btnMark_Click);
			// 
			// cbFind
			// 
			this.cbFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbFind.Location = new System.Drawing.Point(8, 20);
			this.cbFind.Name = "cbFind";
			this.cbFind.CloseUp += new DevExpress.XtraEditors.Controls.CloseUpEventHandler(this.cbFind_CloseUp);
			this.cbFind.Properties.AutoComplete = false;
			this.cbFind.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbFind.Properties.CaseSensitiveSearch = true;
			this.cbFind.Properties.ImmediatePopup = false;
			this.cbFind.Properties.MaxItemCount = 20;
			this.cbFind.Size = new System.Drawing.Size(256, 22);
			this.cbFind.TabIndex = 1;
			this.cbFind.Properties.EditValueChanged += new System.EventHandler(this.cbFind_EditValueChanged);
			// 
			// cbReplace
			// 
			this.cbReplace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbReplace.Location = new System.Drawing.Point(8, 62);
			this.cbReplace.Name = "cbReplace";
			this.cbReplace.Properties.AutoComplete = false;
			this.cbReplace.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbReplace.Properties.CaseSensitiveSearch = true;
			this.cbReplace.Properties.ImmediatePopup = false;
			this.cbReplace.Properties.MaxItemCount = 20;
			this.cbReplace.Size = new System.Drawing.Size(256, 22);
			this.cbReplace.TabIndex = 4;
			// 
			// lbFind
			// 
			this.lbFind.AutoSize = true;
			this.lbFind.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbFind.Location = new System.Drawing.Point(8, 4);
			this.lbFind.Name = "lbFind";
			this.lbFind.Size = new System.Drawing.Size(57, 17);
			this.lbFind.TabIndex = 0;
			// 
			// lbReplace
			// 
			this.lbReplace.AutoSize = true;
			this.lbReplace.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbReplace.Location = new System.Drawing.Point(8, 46);
			this.lbReplace.Name = "lbReplace";
			this.lbReplace.Size = new System.Drawing.Size(72, 17);
			this.lbReplace.TabIndex = 3;
			// 
			// cbCase
			// 
			this.cbCase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbCase.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbCase.Location = new System.Drawing.Point(16, 18);
			this.cbCase.Name = "chkCase";
			this.cbCase.Size = new System.Drawing.Size(232, 16);
			this.cbCase.TabIndex = 8;
			this.cbCase.CheckedChanged += new System.EventHandler(this.Option_CheckedChanged);
			// 
			// cbWord
			// 
			this.cbWord.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbWord.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbWord.Location = new System.Drawing.Point(16, 40);
			this.cbWord.Name = "chkWord";
			this.cbWord.Size = new System.Drawing.Size(232, 16);
			this.cbWord.TabIndex = 9;
			this.cbWord.CheckedChanged += new System.EventHandler(this.Option_CheckedChanged);
			// 
			// chkUse
			// 
			this.chkUse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.chkUse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUse.Location = new System.Drawing.Point(16, 106);
			this.chkUse.Name = "chkUse";
			this.chkUse.Size = new System.Drawing.Size(232, 16);
			this.chkUse.TabIndex = 12;
			this.chkUse.CheckedChanged += new System.EventHandler(this.chkPatterns_CheckedChanged);
			// 
			// gbFindOptions
			// 
			this.gbFindOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.gbFindOptions.Controls.Add(this.cbUse);
			this.gbFindOptions.Controls.Add(this.cbCase);
			this.gbFindOptions.Controls.Add(this.cbWord);
			this.gbFindOptions.Controls.Add(this.chkUse);
			this.gbFindOptions.Controls.Add(this.chkSearchUp);
			this.gbFindOptions.Controls.Add(this.chkSearchHidden);
			this.gbFindOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbFindOptions.Location = new System.Drawing.Point(8, 134);
			this.gbFindOptions.Name = "gbFindOptions";
			this.gbFindOptions.Size = new System.Drawing.Size(256, 162);
			this.gbFindOptions.TabIndex = 10;
			this.gbFindOptions.TabStop = false;
			// 
			// cbUse
			// 
			this.cbUse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbUse.EditValue = "";
			this.cbUse.Location = new System.Drawing.Point(30, 128);
			this.cbUse.Name = "cbUse";
			this.cbUse.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbUse.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbUse.Size = new System.Drawing.Size(218, 22);
			this.cbUse.TabIndex = 13;
			this.cbUse.EditValueChanged += new System.EventHandler(this.cbUse_EditValueChanged);
			// 
			// chkSearchUp
			// 
			this.chkSearchUp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.chkSearchUp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSearchUp.Location = new System.Drawing.Point(16, 84);
			this.chkSearchUp.Name = "chkSearchUp";
			this.chkSearchUp.Size = new System.Drawing.Size(232, 16);
			this.chkSearchUp.TabIndex = 11;
			this.chkSearchUp.CheckedChanged += new System.EventHandler(this.Option_CheckedChanged);
			// 
			// chkSearchHidden
			// 
			this.chkSearchHidden.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.chkSearchHidden.Checked = true;
			this.chkSearchHidden.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkSearchHidden.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSearchHidden.Location = new System.Drawing.Point(16, 62);
			this.chkSearchHidden.Name = "chkSearchHidden";
			this.chkSearchHidden.Size = new System.Drawing.Size(232, 16);
			this.chkSearchHidden.TabIndex = 10;
			this.chkSearchHidden.CheckedChanged += new System.EventHandler(this.Option_CheckedChanged);
			// 
			// btnFind
			// 
			this.btnFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFind.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnFind.Location = new System.Drawing.Point(8, 304);
			this.btnFind.Name = "btnFind";
			this.btnFind.Size = new System.Drawing.Size(80, 23);
			this.btnFind.TabIndex = 14;
			this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
			this.btnFind.Click += new System.EventHandler(this.btnFind_UpdateHistory);
			// 
			// btnFindAll
			// 
			this.btnFindAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnFindAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnFindAll.Location = new System.Drawing.Point(184, 304);
			this.btnFindAll.Name = "btnFindAll";
			this.btnFindAll.Size = new System.Drawing.Size(80, 23);
			this.btnFindAll.TabIndex = 18;
			this.btnFindAll.Click += new System.EventHandler(this.btnFindAll_Click);
			// 
			// btnReplace
			// 
			this.btnReplace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReplace.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnReplace.Location = new System.Drawing.Point(96, 304);
			this.btnReplace.Name = "btnReplace";
			this.btnReplace.Size = new System.Drawing.Size(80, 23);
			this.btnReplace.TabIndex = 15;
			this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
			// 
			// btnReplaceAll
			// 
			this.btnReplaceAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnReplaceAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnReplaceAll.Location = new System.Drawing.Point(184, 304);
			this.btnReplaceAll.Name = "btnReplaceAll";
			this.btnReplaceAll.Size = new System.Drawing.Size(80, 23);
			this.btnReplaceAll.TabIndex = 16;
			this.btnReplaceAll.Click += new System.EventHandler(this.btnReplaceAll_Click);
			// 
			// cbLookIn
			// 
			this.cbLookIn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.cbLookIn.Location = new System.Drawing.Point(8, 104);
			this.cbLookIn.Name = "cbLookIn";
			this.cbLookIn.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbLookIn.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbLookIn.Size = new System.Drawing.Size(256, 22);
			this.cbLookIn.TabIndex = 7;
			this.cbLookIn.Properties.EditValueChanged += new System.EventHandler(this.cbLookIn_EditValueChanged);
			// 
			// lbLookIn
			// 
			this.lbLookIn.AutoSize = true;
			this.lbLookIn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbLookIn.Location = new System.Drawing.Point(8, 88);
			this.lbLookIn.Name = "lbLookIn";
			this.lbLookIn.Size = new System.Drawing.Size(44, 17);
			this.lbLookIn.TabIndex = 6;
			// 
			// barManager
			// 
			this.barManager.AllowCustomization = false;
			this.barManager.AllowMoveBarOnToolbar = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
				this.barSearchTools});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControl);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
				this.biSwitchFind,
				this.biFind,
				this.biFindInFiles,
				this.biSwitchReplace,
				this.biReplace,
				this.biReplaceInFiles});
			this.barManager.MaxItemId = 5;
			this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
			this.barManager.ShowScreenTipsInToolbars = true;
			// 
			// barSearchTools
			// 
			this.barSearchTools.BarName = "searchTools";
			this.barSearchTools.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
			this.barSearchTools.DockCol = 0;
			this.barSearchTools.DockRow = 1;
			this.barSearchTools.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.barSearchTools.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(this.biSwitchFind),
				new DevExpress.XtraBars.LinkPersistInfo(this.biSwitchReplace, true)});
			this.barSearchTools.OptionsBar.AllowQuickCustomization = false;
			this.barSearchTools.OptionsBar.DisableClose = true;
			this.barSearchTools.OptionsBar.DrawDragBorder = false;
			this.barSearchTools.OptionsBar.RotateWhenVertical = false;
			this.barSearchTools.OptionsBar.UseWholeRow = true;
			// 
			// biSwitchFind
			// 
			this.biSwitchFind.DropDownControl = this.pmFind;
			this.biSwitchFind.Id = 0;
			this.biSwitchFind.Name = "biSwitchFind";
			this.biSwitchFind.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biSwitchFind_ItemClick);
			// 
			// pmFind
			// 
			this.pmFind.Manager = this.barManager;
			this.pmFind.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(this.biFind),
				new DevExpress.XtraBars.LinkPersistInfo(this.biFindInFiles)});
			// 
			// biFind
			// 
			this.biFind.Id = 1;
			this.biFind.Name = "biFind";
			this.biFind.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biNewFind_ItemClick);
			// 
			// biFindInFiles
			// 
			this.biFindInFiles.Id = 2;
			this.biFindInFiles.Name = "biFindInFiles";
			this.biFindInFiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biNewFindInFiles_ItemClick);
			// 
			// biSwitchReplace
			// 
			this.biSwitchReplace.DropDownControl = this.pmReplace;
			this.biSwitchReplace.Id = 3;
			this.biSwitchReplace.Name = "biSwitchReplace";
			this.biSwitchReplace.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biSwitchReplace_ItemClick);
			// 
			// pmReplace
			// 
			this.pmReplace.Manager = this.barManager;
			this.pmReplace.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(this.biReplace),
				new DevExpress.XtraBars.LinkPersistInfo(this.biReplaceInFiles)});
			// 
			// biReplace
			// 
			this.biReplace.Id = 4;
			this.biReplace.Name = "biReplace";
			this.biReplace.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biNewReplace_ItemClick);
			// 
			// biReplaceInFiles
			// 
			this.biReplaceInFiles.Id = 5;
			this.biReplaceInFiles.Name = "biReplaceInFiles";
			this.biReplaceInFiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.biNewReplaceInFiles_ItemClick);
			// 
			// barAndDockingController
			// 
			this.barAndDockingController.PaintStyleName = "Office2003";
			this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
			this.barAndDockingController.PropertiesBar.ScaleIcons = false;
			// 
			// pnlMain
			// 
			this.pnlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlMain.BackColor = System.Drawing.SystemColors.Control;
			this.pnlMain.Controls.Add(this.cbFind);
			this.pnlMain.Controls.Add(this.lbFind);
			this.pnlMain.Controls.Add(this.cbReplace);
			this.pnlMain.Controls.Add(this.lbReplace);
			this.pnlMain.Controls.Add(this.cbLookIn);
			this.pnlMain.Controls.Add(this.lbLookIn);
			this.pnlMain.Controls.Add(this.gbFindOptions);
			this.pnlMain.Controls.Add(this.btnFind);
			this.pnlMain.Controls.Add(this.btnFindAll);
			this.pnlMain.Controls.Add(this.btnReplace);
			this.pnlMain.Controls.Add(this.btnReplaceAll);
			this.pnlMain.Controls.Add(this.btnMark);
			this.pnlMain.Location = new System.Drawing.Point(0, 0);
			this.pnlMain.Size = new System.Drawing.Size(272, 360);
			this.pnlMain.VisibleChanged += new System.EventHandler(this.FindReplaceControl_VisibleChanged);
			// 
			// FindReplaceControl
			// 
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.Controls.Add(this.barDockControl);
			this.Controls.Add(this.pnlMain);
			this.Name = "FindReplaceControl";
			this.Size = new System.Drawing.Size(272, 360);
			((System.ComponentModel.ISupportInitialize)(this.cbFind.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbReplace.Properties)).EndInit();
			this.gbFindOptions.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.cbUse.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbLookIn.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			this.pnlMain.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
