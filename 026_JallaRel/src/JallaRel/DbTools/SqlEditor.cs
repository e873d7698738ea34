/*
 * SQL text editor that adds an optional navigation bar and breakpoint commands to TextEditor. The
 * bar holds two image combo boxes and is built on first show. The objects combo lists what the
 * parser's local completion provider returns and is refilled on every reparse. Caret moves restart
 * a 300 ms timer, so RefreshCbMembers runs only once the caret rests: it walks up the syntax tree
 * from the caret node, selects the matching object and member, and stops the timer. Picking an
 * entry navigates the editor to it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using VelneNo.Syntax;
using VelneNo.Editor;
using JallaRel.Sql;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class SqlEditor : TextEditor
	{
		private Panel pnlCombo;
        private ImageComboBoxEdit cbObjects;
		private ImageComboBoxEdit cbMembers;
        /// <summary>
        /// Debounces member-combo refreshes; created in InitializeCombos, so it stays null until
        /// the bar is first shown.
        /// </summary>
        private System.Windows.Forms.Timer _timer;

        public SqlEditor()
            : this(false)
        {
        }

        public SqlEditor(bool inplace)
			: base(inplace)
		{
			_bListenCbEvents = true;
			// Combo picks navigate from the start, but caret moves schedule no refresh until
			// RefreshCbObjects has filled the objects combo.
			_bInitCombos = false;

            // CommandHandlers

            if (!inplace)
			{
				// Breakpoint and navigation-bar commands are registered only for a standalone
				// editor; an inplace editor gets none of them.
				this.RegisterCommandHandlers(ConfigRes.CmdDebugToggleBreakpoint, ConfigRes.GroupDebugger, new CommandHandler(CmdDebugToggleBreakpoint_Execute), new CommandHandler(CmdDebugToggleBreakpoint_Update));
				this.RegisterCommandHandlers(ConfigRes.CmdInsertBreakpoint, ConfigRes.GroupDebugger, new CommandHandler(CmdInsertBreakpoint_Execute), new CommandHandler(CmdInsertBreakpoint_Update));
				this.RegisterCommandHandlers(ConfigRes.CmdEditMoveToNavigationBar, ConfigRes.GroupTextEditor, new CommandHandler(CmdMoveToComboBox_Execute), new CommandHandler(CmdMoveToComboBox_Update));
			}

			// Initialize Variables
            _parserChangedHandler = new EventHandler(Parser_TextReparsed);
		}

		/// <summary>
		/// When false, SelectMember updates the combos without navigating the editor; SetComboIndex
		/// clears it and RefreshCbMembers sets it again at its end.
		/// </summary>
		private bool _bListenCbEvents;
		/// <summary>
		/// Gates the timer restart in EditorSourceStateChanged; false until the objects combo is
		/// first filled and while SelectMember navigates.
		/// </summary>
		private bool _bInitCombos;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer = null;
                }
                // Goes through the overridden setter, which detaches the TextReparsed handler from
                // the current parser.
                Parser = null;
                if (components != null)
				{
					components.Dispose();
					components = null;
				}
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Created once in the constructor and used both to subscribe to and to unsubscribe from
		/// each parser's TextReparsed event.
		/// </summary>
		private EventHandler _parserChangedHandler;

        public override ICodeSyntaxParser Parser
        {
            get
            {
                return base.Parser;
            }
            set
            {
                // Assigning the same parser again does nothing, so the handler is never attached
                // twice to one parser.
                if (base.Parser != value)
                {
                    if (base.Parser != null)
                    {
                        base.Parser.TextReparsed -= _parserChangedHandler;
                    }
                    base.Parser = value;
                    if (Parser != null)
                    {
                        Parser.TextReparsed += _parserChangedHandler;
                    }
                }
            }
        }

		#region Combo

		
		public override bool ShowNavigationBar
		{
			get
			{
                return pnlCombo != null && pnlCombo.Enabled;
            }
			set
			{
                // The bar is built lazily on first show and never torn down; hiding only changes
                // Visible and Enabled.
                if (value && pnlCombo == null)
				{
					InitializeCombos();
				}
                if (pnlCombo != null)
                {
                    pnlCombo.Visible = value;
                    pnlCombo.Enabled = value;
                    // Cancels any pending member refresh; on first show InitializeCombos has
                    // already refreshed both combos.
                    _timer.Stop();
                }
            }
		}

		public override void QuickInfo()
		{
			(this.SyntaxEdit as SqlSyntaxEdit).ShowQuickInfo(false, KeywordTipInfo.GetKeywordTip(this.SyntaxEdit, this.CaretPosition));
		}

		protected override void CreateSyntaxEdit(bool inplace)
		{
            // Assigned before the base call, so syntaxEdit already holds the SqlSyntaxEdit that
            // QuickInfo casts to when the base method runs.
            syntaxEdit = new SqlSyntaxEdit(this, inplace);

			base.CreateSyntaxEdit(inplace);
		}

		
		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// False until the bar is built, which keeps earlier resizes away from the null combos.
			// Width 910 gives halfWidth 452: cbObjects spans 0 to 452, and cbMembers starts at 458
			// and ends at 910.
			if(this.ShowNavigationBar)			
			{
				pnlCombo.SuspendLayout();

				int halfWidth = this.Width / 2 - 3;

                cbObjects.Width = halfWidth;

				cbMembers.Width = halfWidth;
                cbMembers.Left = cbObjects.Left + halfWidth + 6;

				pnlCombo.ResumeLayout();
			}

		}

		#region InitializeCombos

		private void InitializeCombos()
		{
            // Builds the panel, combos and timer in designer style; expects Parser to be set,
            // since the shared image list comes from Parser.CreateNavigationBar().
            this.pnlCombo = new Panel();
            this.cbMembers = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.cbObjects = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this._timer = new System.Windows.Forms.Timer();
			this.pnlCombo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.cbMembers.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbObjects.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlCombo
			// 
            this.pnlCombo.Controls.Add(this.cbMembers);
            this.pnlCombo.Controls.Add(this.cbObjects);
            this.pnlCombo.Dock = DockStyle.Top;
            this.pnlCombo.Location = new Point(0, 0);
			this.pnlCombo.Name = "pnlCombo";
            this.pnlCombo.Size = new Size(904, 26);
			this.pnlCombo.TabIndex = 3;
			// 
			// cbMembers
			// 
            this.cbMembers.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.cbMembers.EditValue = "";
            this.cbMembers.Location = new Point(464, 2);
            this.cbMembers.Name = "cbMembers";
            this.cbMembers.Properties.AutoComplete = true;
            this.cbMembers.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.cbMembers.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.cbMembers.Size = new Size(440, 22);
			this.cbMembers.TabIndex = 2;
            this.cbMembers.CloseUp += new CloseUpEventHandler(cb_CloseUp);
            this.cbMembers.KeyDown += new KeyEventHandler(cb_KeyDown);
			// 
			// cbObjects
			// 
            this.cbObjects.EditValue = "";
            this.cbObjects.Location = new Point(0, 2);
            this.cbObjects.Name = "cbObjects";
            this.cbObjects.Properties.AutoComplete = true;
            this.cbObjects.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.cbObjects.Properties.Buttons.AddRange(new EditorButton[] {
            new EditorButton(ButtonPredefines.Combo)});
            this.cbObjects.Size = new Size(456, 22);
            this.cbObjects.TabIndex = 1;
            this.cbObjects.CloseUp += new CloseUpEventHandler(cb_CloseUp);
            this.cbObjects.KeyDown += new KeyEventHandler(cb_KeyDown);
			//
			// timer
			//
			this._timer.Interval = 300;
			this._timer.Tick += new EventHandler(Timer_Tick);
			// 
			// SqlEditor
			// 
            this.Controls.Add(this.pnlCombo);
			this.pnlCombo.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.cbMembers.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbObjects.Properties)).EndInit();
			this.ResumeLayout(false);
            ICodeNavigationBar isn = Parser.CreateNavigationBar();
            this.cbObjects.Properties.SmallImages = isn.ImageList;
            this.cbMembers.Properties.SmallImages = isn.ImageList;

            WinUtils.SetDevExpressControlsStyle(pnlCombo, ServiceManager.Windows.Style);
            // pnlCombo now exists and is enabled, so ShowNavigationBar is true and OnResize splits
            // the width between the combos.
            OnResize(null as EventArgs);
            // Leaves 2 pixels above the combos, which sit at y = 2, and 2 below.
            pnlCombo.Height = this.cbObjects.Height + 4;

            // Objects come first because RefreshCbMembers looks up its object in cbObjects.
            RefreshCbObjects();
            RefreshCbMembers();
		}
        
		#endregion InitializeCombos

		#region CbFunctions

        private bool SetComboIndex(ImageComboBoxEdit cb, ISyntaxNode node)
		{
			// Cleared so SelectMember does not navigate while combos are synced to the caret;
			// RefreshCbMembers, the only caller, restores it.
			this._bListenCbEvents = false;

			// Linear scan comparing each item's stored SyntaxNode with the node by reference; it
			// selects the first match, and returns false with the selection unchanged when none
			// matches.
			for (int i = 0; i < cb.Properties.Items.Count; i++)
			{
                ISyntaxNode node2 = (cb.Properties.Items[i].Value as NavComboValue).CodeCompletion.SyntaxNode as ISyntaxNode;
                if (node2 == node)
				{
					cb.SelectedIndex = i;
					return true;
				}
			}
			return false;
		}

	    private void AddCompletionToCombo(ImageComboBoxItemCollection items, ICodeCompletionCollection completions, bool fullName)
		{
            // A null collection only empties the combo; SelectMember uses this to clear cbMembers.
            if (completions == null)
            {
                items.Clear();
            }
            else
            {
                // i counts filled slots; existing items are reused by index and only the surplus
                // is removed. A completion with more than one member whose first member has its
                // own Type is replaced by those members. Five old items and three new entries
                // update slots 0 to 2, then slots 4 and 3 are removed.
                int i = 0;
                foreach (ICodeCompletion completion in completions)
                {
                    ICodeCompletionCollection mems = completion.Members;
                    if (mems != null && mems.Count > 1 && mems[0].Type == completion.Type)
                    {
                        foreach (ICodeCompletion memC in mems)
                        {
                            AddToCombo(items, i, memC, fullName);
                            // Each member takes the next slot; AddToCombo appends when the index
                            // reaches Count.
                            i++;
                        }
                    }
                    else
                    {
                        AddToCombo(items, i, completion, fullName);
                        i++;
                    }
                }
                for (int j = items.Count - 1; j > i - 1; j--)
                {
                    items.RemoveAt(j);
                }
            }			
		}

        private void AddToCombo(ImageComboBoxItemCollection items, int index, ICodeCompletion completion, bool fullName)
        {
            // Expects every completion to also be an IListMember, which supplies the image index,
            // name and parameter text.
            IListMember member = completion as IListMember;
            if (index < items.Count)
            {
                ImageComboBoxItem item = items[index];
                NavComboValue value = (NavComboValue)item.Value;
                // An item already holding this completion instance is left alone; otherwise the
                // same item is repointed and relabelled.
                if (value.CodeCompletion != completion)
                {
                    value.CodeCompletion = completion;
                    item.ImageIndex = member.ImageIndex;
                    item.Description = (fullName ? completion.FullName : member.Name) + member.ParamText;
                }
            }
            else
            {
                // The label is FullName for cbObjects or Name for cbMembers, followed by
                // ParamText.
                ImageComboBoxItem item = new ImageComboBoxItem((fullName ? completion.FullName : member.Name) + member.ParamText, member.ImageIndex);
                item.Value = new NavComboValue(member as ICodeCompletion);
                items.Add(item);
            }   
        }

        /// <summary>
        /// Mutable holder stored as each item's Value, so AddToCombo can repoint an item without
        /// recreating it; the handlers read the completion back from it.
        /// </summary>
        private class NavComboValue
        {
            private int _codeHashCode;
            private ICodeCompletion _codeCompletion;

            public NavComboValue(ICodeCompletion completion)
            {
                _codeCompletion = completion;
                _codeHashCode = completion.GetHashCode();
            }

            public ICodeCompletion CodeCompletion
            {
                get
                {
                    return _codeCompletion;
                }
                set
                {
                    _codeCompletion = value;
                }
            }
        }

		private void RefreshCbObjects()
		{
			// Leaves the combo untouched when the bar is hidden or the parser has no local
			// completion provider.
			if (!ShowNavigationBar)
			{
				return;
			}
			IDbCompletionProvider provider = this.Parser.LocalCompletionProvider;
			if (provider == null)
			{
				return;
			}
			ICodeCompletionCollection completions = provider.Search("*", CodeCompletionType.Database | CodeCompletionType.NodeDatabase, false);
			if (completions != null)
			{
				// Runs backwards so removals don't shift entries still to be checked; Object
				// entries without a SyntaxNode are dropped, as SetComboIndex could never match
				// them.
				for (int i = completions.Count - 1; i >= 0; i--)
				{
					if (completions[i].Type == CodeCompletionType.Object && completions[i].SyntaxNode == null)
					{
						completions.Remove(completions[i]) ;
					}
				}
			}
			AddCompletionToCombo(this.cbObjects.Properties.Items, completions, true);
			_bInitCombos = true;
            // A changed object list may change the members, so a member refresh is scheduled.
            _timer.Start();
		}

		private void RefreshCbMembers()
		{
			if (Parser == null)
			{
				return;
			}
            // With no node at the caret, or the database node itself, both combos are left without
            // a selection.
            SqlSyntaxNode node = this.Parser.FindNode(this.syntaxEdit.Position, false) as SqlSyntaxNode;
            if (node != null && node.NodeType != SqlNodeType.DataBase)
			{
				_bListenCbEvents = false;
                SqlSyntaxNode tempNode = node;
                ArrayList nodes = new ArrayList();
                // Climbs until the parent is the database node or a CreateProcedureStatement with
                // a completion is reached, collecting nodes that SqlNodeType.Equals matches to
                // Table or Query, innermost first. The node where the climb stops is the object
                // looked up in cbObjects.
                while (tempNode != null && tempNode.Parent.NodeType != SqlNodeType.DataBase
                    && !(SqlNodeType.Equals(tempNode.NodeType, SqlNodeType.CreateProcedureStatement) && tempNode.Completion != null))
                {
                    if (SqlNodeType.Equals(tempNode.NodeType, SqlNodeType.Table, SqlNodeType.Query))
                    {
                        nodes.Add(tempNode);
                    }
                    tempNode = tempNode.Parent as SqlSyntaxNode;
                }
                if (tempNode != null
                    && tempNode.NodeType != SqlNodeType.DataBase 
                    && SetComboIndex(this.cbObjects, tempNode))
                {
                    ICodeCompletion completion = ((NavComboValue)(this.cbObjects.SelectedItem as ImageComboBoxItem).Value).CodeCompletion;
                    // A table or view gets an empty members combo; any other object lists its own
                    // members.
                    if (completion.Type == CodeCompletionType.Table || completion.Type == CodeCompletionType.View)
                    {
                        this.cbMembers.Properties.Items.Clear();
                    }
                    else
                    {
                        this.AddCompletionToCombo(this.cbMembers.Properties.Items, completion.Members, false);
                    }
                    
                    
                    bool find = false;
                    // Selects the innermost collected node present in cbMembers; the assignment
                    // keeps the result in find.
                    foreach (ISyntaxNode syntaxNode in nodes)
                    {
                        if (find = SetComboIndex(this.cbMembers, syntaxNode))
                        {
                            break;
                        }
                    }
                    
                    if (!find)
                    {
                        this.cbMembers.SelectedIndex = -1;
                    }
                }
                else
                {
                    this.cbMembers.Properties.Items.Clear();
                    this.cbObjects.SelectedIndex = -1;
                }
			}
			else
			{
				this.cbMembers.Properties.Items.Clear();
				this.cbObjects.SelectedIndex = -1;
			}

			// Reached on every path after the Parser check: listening resumes and the pending
			// refresh is cancelled.
			this._bListenCbEvents = true;
            _timer.Stop();
		}

		private void SelectMember(ImageComboBoxEdit cb, ICodeCompletion completion, bool setFocus)
		{
			if (completion != null)
			{
				if (this._bListenCbEvents)
				{
                    // _bInitCombos is false during Navigate, so the position change it causes does
                    // not restart the refresh timer.
                    _bInitCombos = false;
                    completion.Navigate(this);
                    _bInitCombos = true;
				}

				if (cb == this.cbObjects)
				{
                    // Views, and tables that have members, get an empty members combo; other
                    // objects list their members, and the first is preselected.
                    if (completion.Type == CodeCompletionType.View || (completion.Type == CodeCompletionType.Table && completion.Members != null))
					{
                        this.AddCompletionToCombo(this.cbMembers.Properties.Items, null, false);
					}
					else
					{
						this.AddCompletionToCombo(this.cbMembers.Properties.Items, completion.Members, false);
					}
					if (this.cbMembers.Properties.Items.Count > 0)
					{
                        this.cbMembers.SelectedIndex = 0;
					}
				}
			}
			if (setFocus)
			{
                this.SyntaxEdit.Select();
			}
		}

		private void Timer_Tick(object sender, EventArgs e)
		{
            // Fires once the caret has rested; RefreshCbMembers stops the timer, so the tick does
            // not repeat.
            RefreshCbMembers();
		}

		private void cb_CloseUp(object sender, CloseUpEventArgs e)
		{
			ICodeCompletion completion = null;
			// Only a normal close yields a completion; any other close passes null, which skips
			// navigation but still refocuses the text area.
			if (e.CloseMode == PopupCloseMode.Normal)
			{
				ImageComboBoxItem item = e.Value as ImageComboBoxItem;
                if (item != null)
				{
                    completion = ((NavComboValue)((e.Value as ImageComboBoxItem).Value)).CodeCompletion;
				}
			}
            SelectMember(sender as ImageComboBoxEdit, completion, true);
		}

		private void cb_KeyDown(object sender, KeyEventArgs e)
		{
            ImageComboBoxEdit cb = (ImageComboBoxEdit)sender;
            // Keys act only while the popup is closed: Down opens it, and Enter or Tab without
            // modifiers picks the selected item. Focus returns to the text area on Enter, or on
            // Tab in cbMembers.
            if (!cb.IsPopupOpen)
			{
                if (e.KeyCode == Keys.Down)
				{
					cb.ShowPopup();
                    return;
                }
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
                {
                    if (e.Modifiers == Keys.None)
                    {
                        ICodeCompletion cs = null;
                        if (cb.SelectedIndex >= 0)
                        {
                            cs = ((NavComboValue)(cb.Properties.Items[cb.SelectedIndex] as ImageComboBoxItem).Value).CodeCompletion;
                        }
                        SelectMember(cb, cs, e.KeyCode == Keys.Enter || cb == cbMembers);
                    }
				}
			}
		}

		#endregion CbFunctions
		#endregion

        protected override void EditorSourceStateChanged(object sender, NotifyEventArgs e)
        {
            base.EditorSourceStateChanged(sender, e);
            // Stop then Start resets the countdown: with the caret moving every 100 ms, nothing
            // fires until 300 ms after the last move.
            if (e.State == NotifyState.PositionChanged 
                && this.ShowNavigationBar 
                && this._bInitCombos)
            {
                this._timer.Stop();
                this._timer.Start();
            }
        }

        private void Parser_TextReparsed(object sender, EventArgs e)
        {
            // Each reparse refills the objects combo, which in turn schedules a member refresh.
            this.RefreshCbObjects();
        }

		private static void CmdDebugToggleBreakpoint_Update(ICommand cmd, ref CommandStatus status)
		{
			// Depends on the active document, not on this editor.
			cmd.Enabled = ServiceManager.Documents.ActiveDocument is IDebugDocument;
		}

		private static void CmdDebugToggleBreakpoint_Execute(ICommand cmd, ref CommandStatus status)
		{
			// Works on the active document's text view. Deletes the first marker on the caret line
			// of any of the four breakpoint kinds; otherwise creates a MainBreakPoint at column 0
			// of that line and moves the caret to it.
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			if (doc == null)
			{
				return;
			}
			
            if (doc.Views[ConfigRes.Text] != null)
			{
                ITextEditor editor = doc.Views[ConfigRes.Text].Control as ITextEditor;
				if (editor == null)
				{
					return;
				}

				ITextMarkerCollection markers = editor.TextMarkers;
				foreach (ITextMarker marker in markers)
				{
					if ((marker.MarkerType == TextMarkerType.LibBreakPoint || marker.MarkerType == TextMarkerType.MainBreakPoint || marker.MarkerType == TextMarkerType.DisabledBreakPoint || marker.MarkerType == TextMarkerType.TempDisabledBreakPoint) 
						&& marker.TextSpan.Location.Y == editor.CaretPosition.Y)
					{
						marker.Delete();
						return;
					}
				}

                ITextMarker bp = editor.CreateTextMarker(TextMarkerType.MainBreakPoint, new Rectangle(0, editor.CaretPosition.Y, 1, 1));
                if (bp != null)
                {
                    editor.CaretPosition = bp.TextSpan.Location;
                }
			}
		}

		private void CmdInsertBreakpoint_Update(ICommand cmd, ref CommandStatus status)
		{
			// Shown and enabled only for an active editor whose document is a debuggable
			// IDebugDocument.
			ITextEditor editor = ServiceManager.TextEditors.ActiveEditor as ITextEditor;
			cmd.Visible = editor != null;
			if (cmd.Visible)
			{
				IDebugDocument doc = editor.Document as IDebugDocument;
				cmd.Visible = doc != null && doc.Debuggable;
			}
            
			cmd.Enabled = cmd.Visible;
			if (cmd.Enabled)
			{
				// The text offers Delete when a main, library or disabled breakpoint is on the
				// caret line; the tooltip checks only for a main breakpoint.
				cmd.Text = (GetMarker(editor, TextMarkerType.MainBreakPoint) == null 
                    && GetMarker(editor, TextMarkerType.LibBreakPoint) == null 
                    && GetMarker(editor, TextMarkerType.DisabledBreakPoint) == null) 
                    ? StringsRes.InsertBreakpointCmdText : StringsRes.DeleteBreakpointCmdText;
                cmd.ToolTip = (GetMarker(editor, TextMarkerType.MainBreakPoint) == null)
					? StringsRes.InsertBreakpointCmdToolTip : StringsRes.DeleteBreakpointCmdToolTip;
            }
		}
		
		private static ITextMarker GetMarker(ITextEditor editor, TextMarkerType type)
		{
			// Returns the first marker of the given type on the caret's row, or null.
			int i = editor.CaretPosition.Y;
			foreach (ITextMarker marker in editor.TextMarkers)
			{
				if (marker.MarkerType == type && marker.TextSpan.Y == i)
				{
					return marker;
				}
			}
			return null;
		}

		private void CmdInsertBreakpoint_Execute(ICommand cmd, ref CommandStatus status)
		{
			// Looks for main, then library, then disabled breakpoints on the caret line and
			// deletes the first found; only when none exists is a MainBreakPoint created at column
			// 0.
			ITextEditor editor = ServiceManager.TextEditors.ActiveEditor as ITextEditor;
            if (editor != null)
			{
				// point
                ITextMarker marker = GetMarker(editor, TextMarkerType.MainBreakPoint);
                if (marker == null)
                {
                    marker = GetMarker(editor, TextMarkerType.LibBreakPoint);
                }
                if (marker == null)
                {
                    marker = GetMarker(editor, TextMarkerType.DisabledBreakPoint);
                }
                if (marker != null)
				{
					marker.Delete();
					return;
				}
				else
				{
					// insert
                    marker = editor.CreateTextMarker(TextMarkerType.MainBreakPoint,
						new Rectangle(0, editor.CaretPosition.Y, 1, 1));
				}
			}
		}

		private void CmdMoveToComboBox_Update(ICommand cmd, ref CommandStatus status)
		{
			// Enabled once the bar has been built, even while it is hidden.
			cmd.Enabled = this.pnlCombo != null;
			status = CommandStatus.Default;
		}

		private void CmdMoveToComboBox_Execute(ICommand cmd, ref CommandStatus status)
		{
			this.cbObjects.Focus();
		}
	}
}
