/*
 * Runs a dockable find-and-replace tool window. It keeps a sorted map from each look-in scope to
 * the object that can search it, and tells FindReplaceHelper which of those objects to target.
 * Document, editor and window events, plus mode changes, rebuild that map through
 * MakeSearchProvidersMap, which refills the Look In combobox and updates the helper's target. The
 * checkbox and combo handlers store options separately for single-document and in-files modes and
 * raise mustFillTheOptionsControls, which callers read and clear through ConsumeNeedsRefresh.
 * Settings and MRU lists are read from HKCU in the constructor and written back by Save.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text.RegularExpressions;

using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars;

using Microsoft.Win32;
using VelneNo.Editor;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

internal class FindReplaceControl : ToolWindowControl
{
    #region Constants
        /// <summary>
        /// Registry value names: the plain names hold the single-document settings and the
        /// "Secondary" ones the in-files settings.
        /// </summary>
        private const string regKey = "Options";
        private const string regSecondaryKey = "sifOptions";
        private const string regLastUsedPatternIndex = "LastUsedPatternIndex";
        private const string regPattern = "Pattern";
        private const string regSecondaryPattern = "sifPattern";
        private const string regLookIn = "LookIn";
        private const string regSecondaryLookIn = "sifLookIn";
        private const string regFindWhats = "FindWhats";
        private const string regReplaceWiths = "ReplaceWith";
    #endregion

		#region Fields
      private System.Windows.Forms.Label lbFind;
      private MRUEdit cbFind;
      private MRUEdit cbReplace;
      private System.Windows.Forms.Label lbReplace;
      private System.Windows.Forms.CheckBox chkCase;
      private System.Windows.Forms.CheckBox chkWord;
      private System.Windows.Forms.CheckBox chkUse;
      private System.Windows.Forms.GroupBox gbFindOptions;
      private System.Windows.Forms.Button btnFind;
      private System.Windows.Forms.Button btnReplace;
      private System.Windows.Forms.Button btnReplaceAll;
      private ComboBoxEdit cbLookIn;
      private System.Windows.Forms.Label lbLookIn;
      private System.Windows.Forms.CheckBox chkSearchUp;
      private System.Windows.Forms.CheckBox chkSearchHidden;
      private BarManager barManager1;
      private BarDockControl barDock;
      private Bar barOfSwitchItems;
      private JallaRel.DbTools.BarDropDownItem biSwitchFind;
      private PopupMenu popFind;
      private BarButtonItem biFind;
      private BarButtonItem biFindInFiles;
      private JallaRel.DbTools.BarDropDownItem biSwitchReplace;
      private PopupMenu popReplace;
      private BarButtonItem biReplace;
      private BarButtonItem biReplaceInFiles;
      private BarAndDockingController barAndDockingController;
      private Panel mainPanel;
      private System.ComponentModel.Container components = null;

      /// <summary>
      /// Current mode (Find, Replace, FindInFiles or ReplaceInFiles); it decides which controls are
      /// visible and which stored option set the handlers update.
      /// </summary>
      private SearchMode searchMode;
		/// <summary>
		/// Cached compiled expression built by SearchRegex; reset to null whenever the find text,
		/// case, direction or pattern kind changes, so the next call rebuilds it.
		/// </summary>
		private Regex pattern = null;
		/// <summary>
		/// Two option sets so that switching between single-document and in-files modes restores
		/// each mode's own checkbox states.
		/// </summary>
		private SearchOptions currentOptions_InDocument = SearchOptions.None,
			currentOptions_InFiles = SearchOptions.None;

		/// <summary>
		/// Preferred undocked size, recomputed by UpdateFormSize each time the layout changes.
		/// </summary>
		private Size floatingSize = Size.Empty;  
		private LookInScope currentLookInPlace_InDoc = LookInScope.Document,
			currentLookInPlace_InFiles = LookInScope.OpenDocuments;
		private SearchPattern patternTypeInDocument = SearchPattern.None,
			patternTypeInFiles = SearchPattern.None;
		/// <summary>
		/// Keyed by LookInScope, so the key order sets the order of the Look In entries and which
		/// scope FirstUsefulLookInScope picks; values are the providers handed to
		/// FindReplaceHelper.UpdateTarget.
		/// </summary>
		private SortedList searchProviders = new SortedList();

		/// <summary>
		/// Dirty flag that starts true; set by option and text changes, and cleared only by
		/// ConsumeNeedsRefresh.
		/// </summary>
		private bool mustFillTheOptionsControls = true;
		private System.Windows.Forms.Button btnMarkAll;
		private System.Windows.Forms.Button btnFindAll;
		/// <summary>
		/// One-shot guard so mainPanel_VisibleChanged applies the stored settings only the first
		/// time the panel is shown.
		/// </summary>
		private bool contentIsShowed = false;
		private ComboBoxEdit cbPattern;
		/// <summary>
		/// Editor whose SelectionChanged is hooked to clearOptionsPanelHandler; kept so
		/// UpdateMatchData can unhook it when the active edit changes.
		/// </summary>
		private EditorBase currentSelection = null;
		/// <summary>
		/// Created once and stored, so the same delegate instance can later be removed with -=.
		/// </summary>
		private EventHandler clearOptionsPanelHandler;
		
		#endregion

		#region  Properties
		public override Size FloatingSize 
		{
			get { return floatingSize; }
		}
		#endregion

		#region Constructor and Dispose
		public FindReplaceControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Translate text interface
			SetLanguage();

      // Fill the pattern combobox
      cbPattern.Properties.Items.Add(GlossaryRes.RegularExpressions);
      cbPattern.Properties.Items.Add(GlossaryRes.Wildcards);
      // CurrentPattern and ApplyPattern convert between this index and SearchPattern directly, so
      // the item order must match the enum values.
      cbPattern.SelectedIndex = 0;

      // Apply style
      VisualStyle style = ServiceManager.Windows.Style;
      WinUtils.SetDevExpressControlsStyle(this, style);
      barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(style);
      barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
      barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      // The offsets leave room for the bar dock above mainPanel, 26 px in the IDE style or 25 px
      // in the VisualStudio style, which also adds a 1-pixel border on each side.
      if (style == VisualStyle.IDE)
      {
        mainPanel.Top = 26;
        mainPanel.Left = 0;
        mainPanel.Width = this.Width;
        mainPanel.Height = this.Height - mainPanel.Top;
      }
      else if (style == VisualStyle.VisualStudio)
      {
        mainPanel.Top = 25;
        mainPanel.Left = 1;
        mainPanel.Width = this.Width - 2;
        mainPanel.Height = this.Height - mainPanel.Top - 1;
      }

      // Read the settings
      ReadSettings();

      // Tool controls
      barManager1.Images = ServiceManager.ImageRepository.Images;
      // The image indexes must be assigned before UpdateSearchModeButtons, which copies them onto
      // the switch items; the switch click handlers later compare those indexes to tell which
      // variant a switch item shows.
      this.biFind.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1900);
      this.biFindInFiles.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1902);
      this.biReplace.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1901);
      this.biReplaceInFiles.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1903);
      UpdateSearchModeButtons();

      // Event delegates
      clearOptionsPanelHandler = new EventHandler(clearOptionsPanel_Tick);

      // Register the handlers for the events and commands used by the tool window
      ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(Documents_DocumentActivated);
      ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(Documents_DocumentClosed);
      ServiceManager.TextEditors.ActiveEditorChanged += new EventHandler(TextEditors_ActiveEditorChanged);
      ServiceManager.Windows.WindowActivated += new WindowEventHandler(Windows_WindowActivated);

      HelpKeyword = CommonHelpKeywords.FindReplaceForm;

      // Find Next clicks btnFind and takes its enabled state from that button.
      base.RegisterCommandHandlers(ConfigRes.CmdEditFindNext, ConfigRes.GroupTextEditor, 
                        new CommandHandler(FindNextCommand_Click), 
                        new CommandHandler(FindNextCommand_UpdateStatus));
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// barManager1 is created without a container and so is not in components; it is
				// disposed here explicitly.
				if(barManager1 != null)
        {
					barManager1.Dispose();
          barManager1 = null;
        }

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Overrided methods
		protected override bool ProcessKeyPreview(ref Message m)
		{
			// While any dropdown list is open, returning false leaves the keys to the list instead
			// of treating Enter or Escape as form actions.
			if(cbFind.IsPopupOpen || cbReplace.IsPopupOpen || cbLookIn.IsPopupOpen)	// Operation with combobox dropdown list
			{ 
				return false;
			}

			if(m.Msg == Win32Constants.WM_KEYDOWN)
			{
				// If key pressed is ESC, the form must be closed
				if(FindReplaceHelper.FindReplaceWindow.IsFloating && (int)m.WParam == (int)Keys.Escape)
				{
					FindReplaceHelper.FindReplaceWindow.Visible = false;
					return true;
				}
					// If key pressed if RETURN (default button), the action must be executed
				else if((int)m.WParam == (int)Keys.Enter)
				{
					cbFind.Select();
					if(btnFindAll.Enabled && searchMode == SearchMode.FindInFiles)
					{
            barItem_FindAll_ItemClick(btnFindAll, EventArgs.Empty);
					}
					else if(btnFind.Enabled)
					{
            btnFind_Click(btnFind, EventArgs.Empty);
					}
				}
			}

			return base.ProcessKeyPreview(ref m);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Builds the flags from the checkboxes. CycledSearch is always added, and SelectionOnly is
		/// added only for the Selection scope. For example, with Match case and Search up checked,
		/// Search hidden unchecked and the Document scope, the result is
		/// CaseSensitive|BackwardSearch|CycledSearch.
		/// </summary>
		public SearchOptions CurrentSearchOptions()
		{
			SearchOptions options = SearchOptions.None;

			if(chkCase.Checked)
			{
				options |= SearchOptions.CaseSensitive;
			}

			if(chkSearchHidden.Checked)
			{
				options |= SearchOptions.SearchHiddenText;
			}

			if(chkSearchUp.Checked)
			{
				options |= SearchOptions.BackwardSearch;
			}

			if(chkWord.Checked)
			{
				options |= SearchOptions.WholeWordsOnly;
			}

			if(chkUse.Checked)
			{
				options |= SearchOptions.RegularExpressions;
			}

			if(CurrentLookInScope() == LookInScope.Selection)
			{
				options |= (SearchOptions.SelectionOnly | SearchOptions.CycledSearch);
			}
			else
			{
				options |= SearchOptions.CycledSearch;
			}

			return options;
		}

		/// <summary>
		/// Sets only the four plain checkboxes; chkUse is driven by ApplyPattern. Each Checked
		/// change fires PatternParam_CheckChanged, which stores the options again for whichever
		/// mode is current.
		/// </summary>
		public void ApplySearchOptions(SearchOptions value)
		{
			chkCase.Checked = ((value & SearchOptions.CaseSensitive) == SearchOptions.CaseSensitive);
			chkSearchHidden.Checked = ((value & SearchOptions.SearchHiddenText) == SearchOptions.SearchHiddenText);
			chkSearchUp.Checked = ((value & SearchOptions.BackwardSearch) == SearchOptions.BackwardSearch);
			chkWord.Checked = ((value & SearchOptions.WholeWordsOnly) == SearchOptions.WholeWordsOnly);
		}

		/// <summary>
		/// Maps the displayed Look In text back to a scope; empty or unrecognised text gives
		/// LookInScope.None.
		/// </summary>
		public LookInScope CurrentLookInScope()
		{
			return GetProviderTypeFromString(cbLookIn.Text);
		}

		/// <summary>
		/// Scopes that are not in the provider map are ignored. When the scope changes, the helper
		/// target is refreshed while the combobox still shows the old text, and the text is set
		/// afterwards.
		/// </summary>
		public void SetLookInScope(LookInScope value)
		{
			if(searchProviders.Contains(value))
			{
				if(value != CurrentLookInScope())
				{
					DoUpdateComboBoxFromOptions(false);
				}

				cbLookIn.Text = GetStringForProviderType(value);
			}
		}

		public SearchPattern CurrentPattern()
		{
			// With the checkbox cleared the pattern kind is None regardless of what cbPattern
			// shows.
			if(!chkUse.Checked)
			{
				return SearchPattern.None;
			}
			else
			{
				return (SearchPattern)cbPattern.SelectedIndex;
			}
		}

		public void ApplyPattern(SearchPattern value)
		{
			chkUse.Checked = (value != SearchPattern.None);
			cbPattern.Enabled = chkUse.Checked;
			// The index changes only when patterns are on, so cbPattern keeps its last choice
			// while disabled.
			if(chkUse.Checked) { cbPattern.SelectedIndex = (int)value; }
		}

		/// <summary>
		/// Returns the cached Regex, or builds one from the find text. With no pattern kind it
		/// clears the cache and returns null. Multiline is always set, IgnoreCase is added unless
		/// Match case is checked, and RightToLeft is added for Search up. Those last two are baked
		/// into the cached object, which is why their checkbox handlers reset the cache.
		/// </summary>
		public Regex SearchRegex()
		{
			string expression = null;
			switch(CurrentPattern())
			{
				case SearchPattern.None:
					pattern = null;
					break;
				case SearchPattern.RegularExpressions:
					if(pattern == null) { expression = FindText(); }
					break;
				case SearchPattern.Wildcards:
					// The wildcard text is turned into a regular-expression string before
					// compiling.
					if(pattern == null) { expression = MiscUtils.MakePattern(FindText(), false); }
					break;
			}

			if(expression != null)
			{
				RegexOptions options = RegexOptions.Multiline;
				if(!chkCase.Checked)
				{
					options |= RegexOptions.IgnoreCase;
				}

				if(chkSearchUp.Checked)
				{
					options |= RegexOptions.RightToLeft;
				}

				try
				{
					pattern = new Regex(expression, options);
				}
				catch(ArgumentException ex)
				{
					// An invalid expression shows the error, marks the options dirty and focuses
					// the find box. It then throws OperationAbortedException so the caller stops
					// the operation.
					ServiceManager.Messages.ShowError((IWin32Window)null, ErrorsRes.InvalidRegex, ex.Message);
					mustFillTheOptionsControls = true;
					cbFind.Focus();
					throw new OperationAbortedException();
				}
			}

			return pattern;
		}

		public string FindText()
		{
			return cbFind.Text;
		}

		public void SetFindText(string value)
		{
			// An empty value keeps the current text. If the box is empty too, it falls back to the
			// most recent MRU entry, which MoveSelectedFindItemToTop keeps at index 0.
			if(value != string.Empty) { cbFind.Text = value; }
			else
			{
				// nothing is set 
				if(cbFind.Properties.Items.Count > 0 && cbFind.Text == string.Empty)
        {
          cbFind.Text = cbFind.Properties.Items[0].ToString();
        }
			}
		}

		public string ReplaceText()
		{
			return cbReplace.Text;
		}

		/// <summary>
		/// Returns the dirty flag and clears it in the finally block, so each pending refresh is
		/// reported once.
		/// </summary>
		public bool ConsumeNeedsRefresh()
		{
			try
			{
				return mustFillTheOptionsControls;
			}
			finally
			{
				mustFillTheOptionsControls = false;
			}
		}

		public bool IsInFilesMode()
		{
			return searchMode == SearchMode.FindInFiles || searchMode == SearchMode.ReplaceInFiles;
		}
		#endregion	

		#region Private properties

		private LookInScope FirstUsefulLookInScope
		{
			get
			{
				// In-files modes prefer OpenDocuments when it is available. Otherwise the lowest
				// key in the sorted map is used, or None if the map is empty.
				if(IsInFilesMode() && searchProviders.Contains(LookInScope.OpenDocuments))
				{
					return LookInScope.OpenDocuments;
				}

				if(searchProviders == null || searchProviders.Count <= 0)
				{
					return LookInScope.None;
				}

				return (LookInScope)searchProviders.GetKeyList()[0];
			}
		}
		#endregion

		#region Public methods
		public void SetSearchMode(SearchMode searchMode)
		{
			// The layout is redone only on a real mode change, but the hooks and the provider map
			// are rebuilt on every call.
			if(this.searchMode != searchMode)
			{
				this.searchMode = searchMode;
				UpdateFormInterface();
				UpdateFormSize();
			}

			UpdateMatchData();
			MakeSearchProvidersMap();

			// If selection is not empty, select selection option
			ITextSearchProvider provider = searchProviders[LookInScope.Selection] as ITextSearchProvider;
			if(provider == null) return;

			EditorBase preSelection = provider.GetSearchTarget() as EditorBase;
			// A selection with a positive height switches the Look In scope to Selection.
			if(preSelection.Selection.SelectionRect.Height > 0)
			{
				SetLookInScope(LookInScope.Selection);
			}
		}

    public void Save()
    {
      WriteSettings();
    }

    public bool HasTargetChanged(EditorBase oldTarget, EditorBase newTarget)
    {
      // Compares references only; when the target changed, the button enablement is re-evaluated.
      bool targetHasChanged = (oldTarget != newTarget);
      if (targetHasChanged)
      {
        FilterButtonsOnCanSearch();
      }
      return targetHasChanged;
    }
		#endregion

    #region Translation

    private void SetLanguage()
    { 
      btnFindAll.Text = FindReplaceStrings.FindAllButtonText();
      this.biFind.Caption = FindReplaceStrings.FindCaption();
      this.biFind.Description = FindReplaceStrings.FindDescription();
      this.biFindInFiles.Caption = FindReplaceStrings.FindInFilesCaption();
      this.biFindInFiles.Description = FindReplaceStrings.FindInFilesDescription();
      this.biReplace.Caption = FindReplaceStrings.ReplaceCaption();
      this.biReplace.Description = FindReplaceStrings.ReplaceDescription();
      this.biReplaceInFiles.Caption = FindReplaceStrings.ReplaceInFilesCaption();
      this.biReplaceInFiles.Description = FindReplaceStrings.ReplaceInFilesDescription();
      btnMarkAll.Text = FindReplaceStrings.MarkAllButtonText();
      
      lbFind.Text = FindReplaceStrings.FindWhatLabel();
      lbReplace.Text = FindReplaceStrings.ReplaceWithLabel();
      chkCase.Text = FindReplaceStrings.MatchCaseText();
      chkWord.Text = FindReplaceStrings.WholeWordText();
      chkUse.Text = FindReplaceStrings.UseText();
      gbFindOptions.Text = FindReplaceStrings.OptionsGroupText();
      chkSearchUp.Text = FindReplaceStrings.SearchUpText();
      chkSearchHidden.Text = FindReplaceStrings.SearchHiddenText();
      btnFind.Text = FindReplaceStrings.FindButtonText();
      btnReplace.Text = FindReplaceStrings.ReplaceButtonText();
      btnReplaceAll.Text = FindReplaceStrings.ReplaceAllButtonText();
      lbLookIn.Text = FindReplaceStrings.LookInLabel();
      
    }
		#endregion

		#region  Private methods

    private void ReadSettings()
    { 
      // get the registry configuration for this tool window
      string baseKeyName = (string)ServiceManager.Globals[ConfigRes.ProductKey];
      RegistryKey key = null;

      try
      {
        // The product key value is joined to the subkey path directly, so it must end with a path
        // separator.
        key = Registry.CurrentUser.OpenSubKey(baseKeyName + "Tool Windows\\Find And Replace");
        if (key != null)
        {
          // get options
          currentOptions_InDocument = (SearchOptions)key.GetValue(regKey, currentOptions_InDocument);
          currentOptions_InFiles = (SearchOptions)key.GetValue(regSecondaryKey, currentOptions_InFiles);
          cbPattern.SelectedIndex = (int)key.GetValue(regLastUsedPatternIndex, 0);
          patternTypeInDocument = (SearchPattern)key.GetValue(regPattern, patternTypeInDocument);
          patternTypeInFiles = (SearchPattern)key.GetValue(regSecondaryPattern, patternTypeInFiles);
          currentLookInPlace_InDoc = (LookInScope)key.GetValue(regLookIn, currentLookInPlace_InDoc);
          currentLookInPlace_InFiles = (LookInScope)key.GetValue(regSecondaryLookIn, currentLookInPlace_InFiles);
        }

        key = Registry.CurrentUser.OpenSubKey(baseKeyName + "MRU Lists\\Find And Replace");
        if (key != null)
        {
          MruList mruList = new MruList();
          // The limit matches the combobox's MaxItemCount, which is 20 in the designer.
          mruList.MaxCount = cbFind.Properties.MaxItemCount;

          // read the list to add through registry
          mruList.ItemName = "Find";
          mruList.LoadFromRegistry(key, "Find What");
          foreach (string item in mruList.ItemList)
          {
            cbFind.Properties.Items.Add(item);
          }

          // The same MruList is reused for the Replace list: its items are cleared and its item
          // name switched before the second load.
          mruList.ItemList.Clear();
          mruList.ItemName = "Replace";
          mruList.LoadFromRegistry(key, "Replace With");
          foreach (string item in mruList.ItemList)
          {
            cbReplace.Properties.Items.Add(item);
          }

        }
      }
      finally
      {
        // Close the key
        if (key != null) { key.Close(); }
      }
    }

    private void WriteSettings()
    {
      // Save options
      string baseKeyName = (string)ServiceManager.Globals[ConfigRes.ProductKey];
      RegistryKey key = null;

      try
      {
        // CreateSubKey opens the key or creates it, so the first save also works when no settings
        // exist yet.
        key = Registry.CurrentUser.CreateSubKey(baseKeyName + "Tool Windows\\Find And Replace");

        if (key != null)
        {
          key.SetValue(regKey, (int)currentOptions_InDocument);
          key.SetValue(regSecondaryKey, (int)currentOptions_InFiles);
          key.SetValue(regLastUsedPatternIndex, cbPattern.SelectedIndex);
          key.SetValue(regPattern, (int)patternTypeInDocument);
          key.SetValue(regSecondaryPattern, (int)patternTypeInFiles);
          key.SetValue(regLookIn, (int)currentLookInPlace_InDoc);
          key.SetValue(regSecondaryLookIn, (int)currentLookInPlace_InFiles);
        }

        key = Registry.CurrentUser.CreateSubKey(baseKeyName + "MRU Lists\\Find And Replace");

        if (key != null)
        {
          MruList mruList = new MruList();
          mruList.MaxCount = cbFind.Properties.MaxItemCount;

          // The items are saved in combobox order, most recent first, so ReadSettings restores the
          // same order.
          foreach (object itemObj in cbFind.Properties.Items)
          {
            mruList.AddItem((string)itemObj);
          }
          mruList.ItemName = "Find";
          mruList.SaveToRegistry(key, "Find What");

          mruList.ItemList.Clear();
          foreach (object itemObj in cbReplace.Properties.Items)
          {
            mruList.AddItem((string)itemObj);
          }
          mruList.ItemName = "Replace";
          mruList.SaveToRegistry(key, "Replace With");
        }
      }
      finally
      {
        if (key != null) { key.Close(); }
      }

    }

    /// <summary>
    /// Restores the stored options, scope and pattern of whichever mode is now current, then relays
    /// out. The checkbox handlers fired here write back into that same mode's slots.
    /// </summary>
    private void ApplyModeSettings()
    {
      ApplySearchOptions(IsInFilesMode() ? currentOptions_InFiles : currentOptions_InDocument);
      SetLookInScope(IsInFilesMode() ? currentLookInPlace_InFiles : currentLookInPlace_InDoc);
      ApplyPattern(IsInFilesMode() ? patternTypeInFiles : patternTypeInDocument);
      UpdateFormInterface();
      UpdateFormSize();
    }

    private void UpdateFormInterface()
		{
      mainPanel.SuspendLayout();
			SuspendLayout();

			UpdateSearchModeButtons();

			// Setting interface
			bool isVisibleReplaceOptions = (searchMode == SearchMode.Replace || searchMode == SearchMode.ReplaceInFiles);
			cbReplace.Visible = isVisibleReplaceOptions;
			lbReplace.Visible = isVisibleReplaceOptions;
			btnFind.Visible = !(searchMode == SearchMode.FindInFiles);
			btnFindAll.Visible = (searchMode == SearchMode.FindInFiles);
			btnReplace.Visible = isVisibleReplaceOptions;
			btnReplaceAll.Visible = isVisibleReplaceOptions;
			btnMarkAll.Visible = (searchMode == SearchMode.Find);

			cbReplace.BringToFront();

			const int margin = 8;
			const int yOffsetFromLookIn = 30;
			const int buttonWidth = 80;         

			int bottomPos;
			// With the replace row shown, Look In moves down to make room, and the group box sits
			// 30 px below the Look In combobox at 134. The buttons are right-aligned from Width:
			// with a width of 272, Find, Replace and Replace All land at x 8, 96 and 184.
			if(isVisibleReplaceOptions)
			{
				lbLookIn.Top = 88;
        cbLookIn.Top = 104;				
				gbFindOptions.Top = cbLookIn.Top + yOffsetFromLookIn;
				bottomPos = gbFindOptions.Bottom + margin;

        btnFind.Location = new Point(Width - (buttonWidth + margin) * 3, bottomPos);
				btnReplace.Location = new Point(Width - (buttonWidth + margin) * 2, bottomPos);
				btnReplaceAll.Location = new Point(Width - (buttonWidth + margin), bottomPos);				
			}
			else
			{
				// Without the replace row, Look In moves up to 46/62 and the group box to 92.
				// FindInFiles shows only Find All at x 184; Find mode puts Find at 96 and Mark All
				// at 184.
				lbLookIn.Top = 46;
				cbLookIn.Top = 62;				
				gbFindOptions.Top = cbLookIn.Top + yOffsetFromLookIn;
				bottomPos = gbFindOptions.Bottom + margin;

				if(searchMode == SearchMode.FindInFiles)
				{
					btnFindAll.Location = new Point(Width - (buttonWidth + margin), bottomPos);
				}
				else
				{
          btnFind.Location = new Point(Width - (buttonWidth + margin) * 2, bottomPos);
          btnMarkAll.Location = new Point(Width - (buttonWidth + margin), bottomPos);
				}
			}

      mainPanel.ResumeLayout();
			ResumeLayout();
		}

	  private void UpdateFormSize()
		{
			const int horizExternalPadd = 8;
			const int buttonWidth = 80;

			// The width is 80*3 + 8*5 = 280. For the height, with a 26 px bar dock in replace
			// mode: 26 + 296 + 8 + 23 + 16 = 369.
			int desiredWidth = buttonWidth * 3 + horizExternalPadd * 5;
      int desiredHeight = barDock.Height + gbFindOptions.Bottom + horizExternalPadd + btnFind.Height + horizExternalPadd * 2;
			
			floatingSize.Height = desiredHeight;
      floatingSize.Width = desiredWidth;
			// Notifies listeners that the floating size has changed.
			OnFloatingSizeChanged();
		}
			
		/// <summary>
		/// Moves the SelectionChanged hook from the previously tracked edit to the active editor's
		/// current edit, so selection changes keep the Selection scope up to date.
		/// </summary>
		private void UpdateMatchData()
		{
			EditorBase preTarget = null;
      if (ServiceManager.TextEditors.ActiveEditor != null)
      {
        preTarget = (ServiceManager.TextEditors.ActiveEditor as TextEditorControl).GetActiveEdit();
      }

			if(preTarget != currentSelection)
			{
				if(currentSelection != null)
					currentSelection.SelectionChanged -= clearOptionsPanelHandler;
				if(preTarget != null)
					preTarget.SelectionChanged += clearOptionsPanelHandler;
				currentSelection = preTarget;
			}
		}

    private void UpdateSearchModeButtons()
    {
      // Each switch item shows the last variant chosen from its pair. If the mode belongs to the
      // other pair, the caption stays as it is, except an empty caption, which starts as the
      // single-document variant.
      if (searchMode == SearchMode.Find || biSwitchFind.Caption == string.Empty)
      {
        biSwitchFind.Caption = FindReplaceStrings.FindCaption();
        biSwitchFind.ImageIndex = this.biFind.ImageIndex;
      }
      else if (searchMode == SearchMode.FindInFiles)
      {
        biSwitchFind.Caption = FindReplaceStrings.FindInFilesCaption();
        biSwitchFind.ImageIndex = this.biFindInFiles.ImageIndex;
      }

      if (searchMode == SearchMode.Replace || biSwitchReplace.Caption == string.Empty)
      {
        biSwitchReplace.Caption = FindReplaceStrings.ReplaceCaption();
        biSwitchReplace.ImageIndex = this.biReplace.ImageIndex;
      }
      else if (searchMode == SearchMode.ReplaceInFiles)
      {
        biSwitchReplace.Caption = FindReplaceStrings.ReplaceInFilesCaption();
        biSwitchReplace.ImageIndex = this.biReplaceInFiles.ImageIndex;
      }

      // Down marks the switch item whose pair contains the current mode.
      biSwitchFind.Down = searchMode == SearchMode.Find || searchMode == SearchMode.FindInFiles;
      biSwitchReplace.Down = searchMode == SearchMode.Replace || searchMode == SearchMode.ReplaceInFiles;
    }
		
		/// <summary>
		/// Rebuilds the scope-to-provider map from scratch, then refills the Look In combobox and
		/// retargets the helper. Every key added here is later shown as a Look In entry.
		/// </summary>
		private void MakeSearchProvidersMap()
		{
			ITextEditorService textEditorService = ServiceManager.TextEditors;
			IDocumentService documentService = ServiceManager.Documents;
			IWindowService windowService = ServiceManager.Windows;

			searchProviders.Clear();

			// get the provider specific for the document containing the selection
			ITextSearchProvider idDocProvider = null;
			EditorBase selection = textEditorService.ActiveEditor != null ? 
				(textEditorService.ActiveEditor as TextEditorControl).GetActiveEdit() : null;
			// An active edit that belongs to a document maps to the Document scope. Outside
			// in-files modes, one in the active window or with focus maps to Window. Any other
			// edit is not used.
			if(selection != null)
			{
				idDocProvider = textEditorService as ITextSearchProvider;
				if(FindReplaceHelper.GetDocument(selection) != null)
				{
					searchProviders[LookInScope.Document] = idDocProvider;
				}
				else if(!IsInFilesMode() && (windowService.GetWindowFromControl(selection) == windowService.ActiveWindow || selection.Focused))
				{
					searchProviders[LookInScope.Window] = idDocProvider;
				}
				else
				{
					idDocProvider = null;
				}
			}

			// fall back to the provider of the document service
			if(idDocProvider == null)
			{
				// Falls back to the document service, which provides Document only if its search
				// target is an editor.
				idDocProvider = documentService as ITextSearchProvider;
				selection = idDocProvider.GetSearchTarget() as EditorBase;
				if(selection != null)
				{
					searchProviders[LookInScope.Document] = idDocProvider;
				}
			}
			
			// update the selection provider
			if(currentSelection != null)
			{
				// The null sender makes clearOptionsPanel_Tick add or remove the Selection entry
				// without refilling the combobox; the refill happens at the end of this method.
				clearOptionsPanelHandler.Invoke(null, EventArgs.Empty);
			}

			// open documents can be searched while any document is open
      if (((ICollection)ServiceManager.Documents).Count > 0)
      {
        searchProviders[LookInScope.OpenDocuments] = documentService;
      }

			// the map is never left empty
			if(searchProviders.Count == 0)
			{
				// A None placeholder keeps at least one entry so the combobox and
				// FirstUsefulLookInScope still have a key.
				searchProviders[LookInScope.None] = null;
			}

			DoUpdateComboBoxFromOptions(true);
		}

		/// <summary>
		/// Optionally refills the Look In controls, then passes the provider for the shown scope
		/// (null if it is missing) to the helper. The dirty flag is OR-ed, so an earlier true is
		/// never lost here.
		/// </summary>
		private void DoUpdateComboBoxFromOptions(bool forceFillingOfOptionsControls)
		{
			if(forceFillingOfOptionsControls)
			{
				// force to fill the controls that reflect the match options
				FillOptionsControls();
			}
			
			EditorBase preTarget = FindReplaceHelper.SearchTarget; 

			FindReplaceHelper.UpdateTarget(searchProviders[CurrentLookInScope()] as ITextSearchProvider);
			mustFillTheOptionsControls = (HasTargetChanged(preTarget, FindReplaceHelper.SearchTarget) || mustFillTheOptionsControls);
		}

		private void FillOptionsControls()
		{
			// The stored scope for the current mode is used if it is still in the map; otherwise
			// FirstUsefulLookInScope is used.
			LookInScope newLookIn = IsInFilesMode() ? currentLookInPlace_InFiles : currentLookInPlace_InDoc;
      if (!searchProviders.Contains(newLookIn))
      {
        newLookIn = FirstUsefulLookInScope;
      }

      string newLookInAsString = GetStringForProviderType(newLookIn);
      if (cbLookIn.Text != newLookInAsString)
      {
        cbLookIn.Text = newLookInAsString;
        mustFillTheOptionsControls = true;
      }

			((RepositoryItem)cbLookIn.Properties).BeginUpdate();
			
			try
			{
				cbLookIn.Properties.Items.Clear();
				// The entries follow the sorted key order of searchProviders.
				foreach(object type in searchProviders.Keys)
				{
					cbLookIn.Properties.Items.Add(GetStringForProviderType((LookInScope)type));
				}
			}
			finally
			{
				((RepositoryItem)cbLookIn.Properties).EndUpdate();
			}
		}

		private void FilterButtonsOnCanSearch()
		{
			// Searching needs a non-empty find text and either a target or the OpenDocuments
			// scope, which needs no single target.
			bool enabled = ((FindReplaceHelper.SearchTarget != null) || (CurrentLookInScope() == LookInScope.OpenDocuments)) && (cbFind.Text.Length > 0);
			
			btnFind.Enabled = enabled;
			btnFindAll.Enabled = enabled;
			btnReplace.Enabled = enabled;
			btnReplaceAll.Enabled = enabled;
			btnMarkAll.Enabled = enabled && CanMarkAll();
		}

		private bool CanMarkAll()
		{
			LookInScope lookIn = CurrentLookInScope();
			// Marking is allowed for Document and OpenDocuments. For Selection it needs a target
			// with a visible gutter; Window and None never allow it.
			bool canMark = lookIn == LookInScope.Document || lookIn == LookInScope.OpenDocuments;
			if(!canMark && lookIn == LookInScope.Selection)
			{
				canMark = FindReplaceHelper.SearchTarget != null && FindReplaceHelper.SearchTarget.Gutter.Visible;
			}
			return canMark;
		}

		/// <summary>
		/// Unlike SetSearchMode, this always reapplies the stored settings and layout, but it does
		/// not rebuild the provider map.
		/// </summary>
		private void ChangeSearchMode(SearchMode searchMode)
		{
			this.searchMode = searchMode;
			ApplyModeSettings();
		}

		private void MoveSelectedFindItemToTop()
		{
      // SelectedItem is null for typed text, so the Contains check makes this a no-op unless an
      // existing item is chosen.
      string valueToUpdate = (string)cbFind.SelectedItem;
      if (cbFind.Properties.Items.Contains(valueToUpdate))
      {
        cbFind.Properties.Items.BeginUpdate();
        cbFind.Properties.Items.Remove(valueToUpdate);
        cbFind.Properties.Items.EndUpdate();
        cbFind.Properties.Items.Insert(0, valueToUpdate);
      }
		}

		private void Windows_WindowActivated(IWindow pane)
		{
			// Ignores activation of this tool window itself, and activation caused while the
			// helper is showing the next match.
			if(Window != pane && !FindReplaceHelper.ShowingNextTarget)
			{
				MakeSearchProvidersMap();
			}
		}

		private void Documents_DocumentClosed(object sender, DocumentEventArgs e)
		{
			// Rebuilds only when the last document closes, which removes the Document and
			// OpenDocuments entries.
			if(((ICollection)ServiceManager.Documents).Count == 0)
			{
				MakeSearchProvidersMap();
			}
		}

		private void Documents_DocumentActivated(object sender, DocumentEventArgs e)
		{
			// Rebuilds only when no text editor is active and the shown scope is served by the
			// document service.
			if(ServiceManager.TextEditors.ActiveEditor == null &&
        (searchProviders[CurrentLookInScope()] is IDocumentService))
			{
				MakeSearchProvidersMap();
			}
		}

		#region Methods for populating the combobox
		private LookInScope GetProviderTypeFromString(string providerName)
		{
			// Exact inverse of GetStringForProviderType; the text must match the resource string
			// exactly.
			if(providerName == GlossaryRes.LookInPlaceCurrentDocument)
			{
				return LookInScope.Document;
			}
			else if(providerName == GlossaryRes.LookInPlaceCurrentWindow)
			{
				return LookInScope.Window;
			}
			else if(providerName == GlossaryRes.LookInPlaceSelection)
			{
				return LookInScope.Selection;
			}
			else if(providerName == GlossaryRes.LookInPlaceAllOpenDocuments)
			{
				return LookInScope.OpenDocuments;
			}
			else if(providerName == GlossaryRes.LookInPlaceCurrentProject)
			{
				return LookInScope.CurrentProject;
			}
			else
			{
        return LookInScope.None;
			}
		}

		private string GetStringForProviderType(LookInScope providerType)
		{
			switch(providerType)
			{
				case LookInScope.Document:
					return GlossaryRes.LookInPlaceCurrentDocument;
				case LookInScope.Window:
					return GlossaryRes.LookInPlaceCurrentWindow;
				case LookInScope.Selection:
					return GlossaryRes.LookInPlaceSelection;
				case LookInScope.OpenDocuments:
					return GlossaryRes.LookInPlaceAllOpenDocuments;
				case LookInScope.CurrentProject:
					return GlossaryRes.LookInPlaceCurrentProject;
				// None and unknown scopes give an empty string, which CurrentLookInScope maps back
				// to None.
				default:
					return string.Empty;
			}				
		}
		#endregion	
		#endregion	

		#region  Control events handlers

		private void FindNextCommand_Click(ICommand sender, ref CommandStatus status)
		{
			// PerformClick runs both of btnFind's Click handlers, so the search runs and then the
			// chosen MRU entry moves to the top.
			btnFind.PerformClick();
			status = CommandStatus.Completed;
		}
		private void FindNextCommand_UpdateStatus(ICommand sender, ref CommandStatus status)
		{
			sender.Enabled = btnFind.Enabled;
			status = CommandStatus.Completed;
		}	  
		
		#endregion		
    
    #region Windows Forms Designer generated code
		/// <summary>
		/// The designer positions match the replace-mode layout. Find All, Mark All and Replace All
		/// share x 184, and UpdateFormInterface's visibility settings decide which one appears.
		/// btnFind.Click is also wired to the EventArgs overload of cbFind_CloseUp.
		/// </summary>
		private void InitializeComponent()
		{
      this.btnMarkAll = new System.Windows.Forms.Button();
      this.cbFind = new DevExpress.XtraEditors.MRUEdit();
      this.cbReplace = new DevExpress.XtraEditors.MRUEdit();
      this.lbFind = new System.Windows.Forms.Label();
      this.lbReplace = new System.Windows.Forms.Label();
      this.chkCase = new System.Windows.Forms.CheckBox();
      this.chkWord = new System.Windows.Forms.CheckBox();
      this.chkUse = new System.Windows.Forms.CheckBox();
      this.gbFindOptions = new System.Windows.Forms.GroupBox();
      this.cbPattern = new DevExpress.XtraEditors.ComboBoxEdit();
      this.chkSearchUp = new System.Windows.Forms.CheckBox();
      this.chkSearchHidden = new System.Windows.Forms.CheckBox();
      this.btnFind = new System.Windows.Forms.Button();
      this.btnFindAll = new System.Windows.Forms.Button();
      this.btnReplace = new System.Windows.Forms.Button();
      this.btnReplaceAll = new System.Windows.Forms.Button();
      this.cbLookIn = new DevExpress.XtraEditors.ComboBoxEdit();
      this.lbLookIn = new System.Windows.Forms.Label();
      this.barManager1 = new DevExpress.XtraBars.BarManager();
      this.biSwitchFind = new JallaRel.DbTools.BarDropDownItem();
      this.popFind = new DevExpress.XtraBars.PopupMenu();
      this.biFind = new DevExpress.XtraBars.BarButtonItem();
      this.biFindInFiles = new DevExpress.XtraBars.BarButtonItem();
      this.biSwitchReplace = new JallaRel.DbTools.BarDropDownItem();
      this.popReplace = new DevExpress.XtraBars.PopupMenu();
      this.biReplace = new DevExpress.XtraBars.BarButtonItem();
      this.biReplaceInFiles = new DevExpress.XtraBars.BarButtonItem();
      this.barOfSwitchItems = new DevExpress.XtraBars.Bar();
      this.barDock = new DevExpress.XtraBars.BarDockControl();
      this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController();
      this.mainPanel = new System.Windows.Forms.Panel();
      ((System.ComponentModel.ISupportInitialize)(this.cbFind.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbReplace.Properties)).BeginInit();
      this.gbFindOptions.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbPattern.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbLookIn.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
      this.mainPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnMarkAll
      // 
      this.btnMarkAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnMarkAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnMarkAll.Location = new System.Drawing.Point(184, 304);
      this.btnMarkAll.Name = "btnMark";
      this.btnMarkAll.Size = new System.Drawing.Size(80, 23);
      this.btnMarkAll.TabIndex = 17;
      this.btnMarkAll.Click += new System.EventHandler(this.btnMarkAll_Click);
      // 
      // cbFind
      // 
      this.cbFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
      this.cbReplace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
      // chkCase
      // 
      this.chkCase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.chkCase.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkCase.Location = new System.Drawing.Point(16, 18);
      this.chkCase.Name = "chkCase";
      this.chkCase.Size = new System.Drawing.Size(232, 16);
      this.chkCase.TabIndex = 8;
      this.chkCase.CheckedChanged += new System.EventHandler(this.PatternParam_CheckChanged);
      // 
      // chkWord
      // 
      this.chkWord.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.chkWord.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkWord.Location = new System.Drawing.Point(16, 40);
      this.chkWord.Name = "chkWord";
      this.chkWord.Size = new System.Drawing.Size(232, 16);
      this.chkWord.TabIndex = 9;
      this.chkWord.CheckedChanged += new System.EventHandler(this.PatternParam_CheckChanged);
      // 
      // chkUse
      // 
      this.chkUse.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.chkUse.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkUse.Location = new System.Drawing.Point(16, 106);
      this.chkUse.Name = "chkUse";
      this.chkUse.Size = new System.Drawing.Size(232, 16);
      this.chkUse.TabIndex = 12;
      this.chkUse.CheckedChanged += new System.EventHandler(this.chkUse_CheckedChanged);
      // 
      // gbFindOptions
      // 
      this.gbFindOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gbFindOptions.Controls.Add(this.cbPattern);
      this.gbFindOptions.Controls.Add(this.chkCase);
      this.gbFindOptions.Controls.Add(this.chkWord);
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
      // cbPattern
      // 
      this.cbPattern.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbPattern.EditValue = "";
      this.cbPattern.Location = new System.Drawing.Point(30, 128);
      this.cbPattern.Name = "cbUse";
      this.cbPattern.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                      new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbPattern.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
      this.cbPattern.Size = new System.Drawing.Size(218, 22);
      this.cbPattern.TabIndex = 13;
      this.cbPattern.EditValueChanged += new System.EventHandler(this.PatternSelection_Changed);
      // 
      // chkSearchUp
      // 
      this.chkSearchUp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.chkSearchUp.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkSearchUp.Location = new System.Drawing.Point(16, 84);
      this.chkSearchUp.Name = "chkSearchUp";
      this.chkSearchUp.Size = new System.Drawing.Size(232, 16);
      this.chkSearchUp.TabIndex = 11;
      this.chkSearchUp.CheckedChanged += new System.EventHandler(this.PatternParam_CheckChanged);
      // 
      // chkSearchHidden
      // 
      this.chkSearchHidden.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.chkSearchHidden.Checked = true;
      this.chkSearchHidden.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkSearchHidden.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkSearchHidden.Location = new System.Drawing.Point(16, 62);
      this.chkSearchHidden.Name = "chkSearchHidden";
      this.chkSearchHidden.Size = new System.Drawing.Size(232, 16);
      this.chkSearchHidden.TabIndex = 10;
      this.chkSearchHidden.CheckedChanged += new System.EventHandler(this.PatternParam_CheckChanged);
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
      this.btnFind.Click += new System.EventHandler(this.cbFind_CloseUp);
      // 
      // btnFindAll
      // 
      this.btnFindAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnFindAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnFindAll.Location = new System.Drawing.Point(184, 304);
      this.btnFindAll.Name = "btnFindAll";
      this.btnFindAll.Size = new System.Drawing.Size(80, 23);
      this.btnFindAll.TabIndex = 18;
      this.btnFindAll.Click += new System.EventHandler(this.barItem_FindAll_ItemClick);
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
      this.cbLookIn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
      // barManager1
      // 
      this.barManager1.AllowCustomization = false;
      this.barManager1.AllowMoveBarOnToolbar = false;
      this.barManager1.AllowQuickCustomization = false;
      this.barManager1.AllowShowToolbarsPopup = false;
      this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
                                                                     this.barOfSwitchItems});
      this.barManager1.Controller = this.barAndDockingController;
      this.barManager1.DockControls.Add(this.barDock);
      this.barManager1.Form = this;
      this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                                                                          this.biSwitchFind,
                                                                          this.biFind,
                                                                          this.biFindInFiles,
                                                                          this.biSwitchReplace,
                                                                          this.biReplace,
                                                                          this.biReplaceInFiles});
      this.barManager1.MaxItemId = 5;
      this.barManager1.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
      this.barManager1.ShowScreenTipsInToolbars = true;
      // 
      // biSwitchFind
      // 
      this.biSwitchFind.DropDownControl = this.popFind;
      this.biSwitchFind.Id = 0;
      this.biSwitchFind.Name = "biSwitchFind";
      this.biSwitchFind.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItem_SwitchFind_ItemClick);
      // 
      // popFind
      // 
      this.popFind.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                         new DevExpress.XtraBars.LinkPersistInfo(this.biFind),
                                                                                         new DevExpress.XtraBars.LinkPersistInfo(this.biFindInFiles)});
      this.popFind.Manager = this.barManager1;
      // 
      // biFind
      // 
      this.biFind.Id = 1;
      this.biFind.Name = "biFind";
      this.biFind.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItem_SearchInSingle_ItemClick);
      // 
      // biFindInFiles
      // 
      this.biFindInFiles.Id = 2;
      this.biFindInFiles.Name = "biFindInFiles";
      this.biFindInFiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItem_SearchInMultiple_ItemClick);
      // 
      // biSwitchReplace
      // 
      this.biSwitchReplace.DropDownControl = this.popReplace;
      this.biSwitchReplace.Id = 3;
      this.biSwitchReplace.Name = "biSwitchReplace";
      this.biSwitchReplace.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItem_SwitchReplace_ItemClick);
      // 
      // popReplace
      // 
      this.popReplace.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                            new DevExpress.XtraBars.LinkPersistInfo(this.biReplace),
                                                                                            new DevExpress.XtraBars.LinkPersistInfo(this.biReplaceInFiles)});
      this.popReplace.Manager = this.barManager1;
      // 
      // biReplace
      // 
      this.biReplace.Id = 4;
      this.biReplace.Name = "biReplace";
      this.biReplace.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItem_ReplaceInSingle_ItemClick);
      // 
      // biReplaceInFiles
      // 
      this.biReplaceInFiles.Id = 5;
      this.biReplaceInFiles.Name = "biReplaceInFiles";
      this.biReplaceInFiles.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItem_ReplaceInMultiple_ItemClick);
      // 
      // barOfSwitchItems
      // 
      this.barOfSwitchItems.BarName = "searchTools";
      this.barOfSwitchItems.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
      this.barOfSwitchItems.DockCol = 0;
      this.barOfSwitchItems.DockRow = 1;
      this.barOfSwitchItems.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.barOfSwitchItems.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                                  new DevExpress.XtraBars.LinkPersistInfo(this.biSwitchFind),
                                                                                                  new DevExpress.XtraBars.LinkPersistInfo(this.biSwitchReplace, true)});
      this.barOfSwitchItems.OptionsBar.AllowQuickCustomization = false;
      this.barOfSwitchItems.OptionsBar.DisableClose = true;
      this.barOfSwitchItems.OptionsBar.DrawDragBorder = false;
      this.barOfSwitchItems.OptionsBar.RotateWhenVertical = false;
      this.barOfSwitchItems.OptionsBar.UseWholeRow = true;
      // 
      // barAndDockingController
      // 
      this.barAndDockingController.PaintStyleName = "Office2003";
      this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
      this.barAndDockingController.PropertiesBar.ScaleIcons = false;
      // 
      // mainPanel
      // 
      this.mainPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.mainPanel.BackColor = System.Drawing.SystemColors.Control;
      this.mainPanel.Controls.Add(this.cbFind);
      this.mainPanel.Controls.Add(this.lbFind);
      this.mainPanel.Controls.Add(this.cbReplace);
      this.mainPanel.Controls.Add(this.lbReplace);
      this.mainPanel.Controls.Add(this.cbLookIn);
      this.mainPanel.Controls.Add(this.lbLookIn);
      this.mainPanel.Controls.Add(this.gbFindOptions);
      this.mainPanel.Controls.Add(this.btnFind);
      this.mainPanel.Controls.Add(this.btnFindAll);
      this.mainPanel.Controls.Add(this.btnReplace);
      this.mainPanel.Controls.Add(this.btnReplaceAll);
      this.mainPanel.Controls.Add(this.btnMarkAll);
      this.mainPanel.Location = new System.Drawing.Point(0, 0);
      this.mainPanel.Size = new System.Drawing.Size(272, 360);
      this.mainPanel.VisibleChanged += new System.EventHandler(this.mainPanel_VisibleChanged);
      // 
      // FindReplaceControl
      // 
      this.BackColor = System.Drawing.SystemColors.ControlDark;
      this.Controls.Add(this.barDock);
      this.Controls.Add(this.mainPanel);
      this.Name = "FindReplaceControl";
      this.Size = new System.Drawing.Size(272, 360);
      ((System.ComponentModel.ISupportInitialize)(this.cbFind.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbReplace.Properties)).EndInit();
      this.gbFindOptions.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.cbPattern.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbLookIn.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
      this.mainPanel.ResumeLayout(false);
      this.ResumeLayout(false);

		}
		#endregion


    #region Buttons Events
    private void btnFind_Click(object sender, EventArgs e)
    {
      // The wait indicator is stopped in finally, so a thrown OperationAbortedException from an
      // invalid expression still restores it.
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

    private void barItem_FindAll_ItemClick(object sender, EventArgs e)
    {
      ServiceManager.Wait.Start();

      try
      {
        // Find All passes null to the helper.
        FindReplaceHelper.FindAll(null);
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    private void btnReplace_Click(object sender, EventArgs e)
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

    private void btnReplaceAll_Click(object sender, EventArgs e)
    {
      ServiceManager.Wait.Start();

      try
      {
        // Replace All passes true, unlike the false used for single Find and Replace.
        FindReplaceHelper.ReplaceAll(true);
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    private void btnMarkAll_Click(object sender, EventArgs e)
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
    #endregion


    #region Match Options Events
    /// <summary>
    /// Stores the checkbox states in the current mode's slot. Only case and direction reset the
    /// cached Regex, because those two are baked into its RegexOptions.
    /// </summary>
    private void PatternParam_CheckChanged(object sender, EventArgs e)
    {
      mustFillTheOptionsControls = true;
      if (sender == chkCase || sender == chkSearchUp)
      {
        pattern = null;
      }

      if (IsInFilesMode())
      {
        currentOptions_InFiles = CurrentSearchOptions();
      }
      else
      {
        currentOptions_InDocument = CurrentSearchOptions();
      }
    }

    private void chkUse_CheckedChanged(object sender, EventArgs e)
    {
      // The pattern-kind combobox is usable only while patterns are on; the kind is stored for the
      // current mode.
      cbPattern.Enabled = chkUse.Checked;
      mustFillTheOptionsControls = true;
      if (IsInFilesMode())
      {
        patternTypeInFiles = CurrentPattern();
      }
      else
      {
        patternTypeInDocument = CurrentPattern();
      }
    }

    private void PatternSelection_Changed(object sender, System.EventArgs e)
    {
      mustFillTheOptionsControls = true;
      // Switching between regular expressions and wildcards changes the expression text, so the
      // cache must be rebuilt.
      pattern = null;
      if (IsInFilesMode())
      {
        patternTypeInFiles = CurrentPattern();
      }
      else
      {
        patternTypeInDocument = CurrentPattern();
      }
    }

    private void cbLookIn_EditValueChanged(object sender, EventArgs e)
    {
      LookInScope newTargetMatch = CurrentLookInScope();
      // None, which comes from empty text, is not stored. The helper is still retargeted, so it
      // receives a null provider in that case.
      if (newTargetMatch != LookInScope.None)
      {
        if (IsInFilesMode())
        {
          if (currentLookInPlace_InFiles != newTargetMatch)
          {
            mustFillTheOptionsControls = true;
          }

          currentLookInPlace_InFiles = newTargetMatch;
        }
        else
        {
          if (currentLookInPlace_InDoc != newTargetMatch)
          {
            mustFillTheOptionsControls = true;
          }

          currentLookInPlace_InDoc = newTargetMatch;
        }
      }

      DoUpdateComboBoxFromOptions(false);
    }
    #endregion
    #region MRU combo events
    private void barItem_SwitchFind_ItemClick(object sender, ItemClickEventArgs e)
    {
      // The image index tells which variant the switch item currently shows, as set by
      // UpdateSearchModeButtons.
      if (biSwitchFind.ImageIndex == this.biFind.ImageIndex)
      {
        ChangeSearchMode(SearchMode.Find);
      }
      else
      {
        ChangeSearchMode(SearchMode.FindInFiles);
      }
    }

    private void barItem_SearchInSingle_ItemClick(object sender, ItemClickEventArgs e)
    {
      ChangeSearchMode(SearchMode.Find);
    }

    private void barItem_SearchInMultiple_ItemClick(object sender, ItemClickEventArgs e)
    {
      ChangeSearchMode(SearchMode.FindInFiles);
    }

    private void barItem_SwitchReplace_ItemClick(object sender, ItemClickEventArgs e)
    {
      if (biSwitchReplace.ImageIndex == this.biReplace.ImageIndex)
      {
        ChangeSearchMode(SearchMode.Replace);
      }
      else
      {
        ChangeSearchMode(SearchMode.ReplaceInFiles);
      }
    }

    private void barItem_ReplaceInSingle_ItemClick(object sender, ItemClickEventArgs e)
    {
      ChangeSearchMode(SearchMode.Replace);
    }

    private void barItem_ReplaceInMultiple_ItemClick(object sender, ItemClickEventArgs e)
    {
      ChangeSearchMode(SearchMode.ReplaceInFiles);
    }

    private void cbFind_EditValueChanged(object sender, EventArgs e)
    {
      mustFillTheOptionsControls = true;
      // New find text invalidates the cached Regex and may enable or disable the action buttons.
      pattern = null;
      FilterButtonsOnCanSearch();
    }
    #endregion


    private void mainPanel_VisibleChanged(object sender, EventArgs e)
    {
      // Runs once, the first time the panel is shown, to apply the settings loaded by
      // ReadSettings.
      if (contentIsShowed) return;
      ApplyModeSettings();
      FilterButtonsOnCanSearch();
      contentIsShowed = true;
    }

    /// <summary>
    /// Keeps the Selection entry in step with the active edit. It is removed when there is no edit
    /// or the selection is empty, unless a search is in progress, and added with the active editor
    /// as provider when text is selected.
    /// </summary>
    private void clearOptionsPanel_Tick(object sender, EventArgs e)
    {
      // Are there any selection?
      EditorBase preTarget = null;
      if (ServiceManager.TextEditors.ActiveEditor != null)
      {
        preTarget = (ServiceManager.TextEditors.ActiveEditor as TextEditorControl).GetActiveEdit();
      }

      if (preTarget == null || preTarget.Selection.IsEmpty)
      {
        if (FindReplaceHelper.InSearchProcess) return;

        // Remove selection area provider
        int selectIndex = searchProviders.IndexOfKey(LookInScope.Selection);
        if (selectIndex > -1)
        {
          searchProviders.RemoveAt(selectIndex);
        }
      }
      else if(!searchProviders.Contains(LookInScope.Selection))
      {
        searchProviders[LookInScope.Selection] = ServiceManager.TextEditors.ActiveEditor;
      }

      // Calls from MakeSearchProvidersMap pass a null sender and skip the refill, because that
      // method refills afterwards. Calls raised by an editor's SelectionChanged refill the
      // combobox immediately.
      if (sender != null)
      {
        FillOptionsControls();
      }
    }

    private void TextEditors_ActiveEditorChanged(object sender, EventArgs e)
    {
      // The selection hook is moved only while the window is visible, but the map is rebuilt
      // whenever no next-match display is running.
      if (FindReplaceHelper.FindReplaceWindow.Visible) 
      { 
        UpdateMatchData(); 
      }

      // only rebuild the search providers if the tool is outside the search process
      if (!FindReplaceHelper.ShowingNextTarget)
      {
        MakeSearchProvidersMap();
      }
    }

    /// <summary>
    /// Overload for the MRU combobox's CloseUp event.
    /// </summary>
    private void cbFind_CloseUp(object sender, CloseUpEventArgs e)
    {
      MoveSelectedFindItemToTop();
    }

    /// <summary>
    /// EventHandler overload so btnFind.Click can also reorder the MRU list.
    /// </summary>
    private void cbFind_CloseUp(object sender, EventArgs e)
    {
      MoveSelectedFindItemToTop();
    }
}
