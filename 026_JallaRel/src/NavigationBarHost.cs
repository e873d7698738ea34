/*
 * Hosts an SQL editor (a SqlSyntaxEdit) with an optional two-combo navigation bar and debugger
 * breakpoint commands. Each parser reparse calls RefreshObjects, which fills the objects combo
 * from the parser's local completions. Caret moves restart a 300 ms timer whose tick runs
 * UpdateSelection, which climbs the syntax tree from the caret to select the enclosing object and
 * member. Picking a combo item calls Navigate, which moves the editor and refills the member
 * combo. canNavigate keeps selections made by code from navigating, and navigationEnabled keeps
 * navigation-driven caret moves from rescheduling the timer.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using VelneNo.Editor;
using VelneNo.Syntax;

internal class NavigationBarHost : TextEditorControl {
	Panel pnlCombo;
	ImageComboBoxEdit cbObjects;
	ImageComboBoxEdit cbMembers;
	/// <summary>
	/// Set once RefreshObjects has filled the objects combo, and cleared while a completion
	/// navigates so that the caret move it causes does not restart the timer.
	/// </summary>
	bool navigationEnabled;
	/// <summary>
	/// Created only by InitNavigationBar; it delays UpdateSelection until the caret has been still
	/// for its interval.
	/// </summary>
	System.Windows.Forms.Timer timer;
	/// <summary>
	/// Kept in a field so the Parser setter can remove this same delegate from the old parser.
	/// </summary>
	EventHandler reparsedHandler;

	public NavigationBarHost() : this(false) {}
	public NavigationBarHost(bool inplace) : base(inplace) {
		canNavigate = true;
		if (!inplace) {
			// Breakpoint and navigation-bar commands are registered only for the full editor, not
			// the in-place one.
			RegisterCommandHandlers(ConfigRes.CmdDebugToggleBreakpoint, ConfigRes.GroupDebugger, new CommandHandler(ToggleBreakpoint), new CommandHandler(ToggleBreakpointStatus));
			RegisterCommandHandlers(ConfigRes.CmdInsertBreakpoint, ConfigRes.GroupDebugger, new CommandHandler(InsertBreakpoint), new CommandHandler(InsertBreakpointStatus));
			RegisterCommandHandlers(ConfigRes.CmdEditMoveToNavigationBar, ConfigRes.GroupTextEditor, new CommandHandler(MoveToNavigationBar), new CommandHandler(MoveToNavigationBarStatus));
		}
		reparsedHandler = new EventHandler(Parser_TextReparsed);
		// As the XML editor does, the options are applied again whenever they change.
		if (ServiceManager.Options != null)
			ServiceManager.Options.OptionsChanged += new EventHandler(OptionsChanged);
	}

	void OptionsChanged(object sender, EventArgs e) {
		syntaxEdit.ApplyOptions();
	}

	/// <summary>
	/// Cleared by SelectNode while code changes combo selections, and set again at the end of
	/// UpdateSelection; Navigate moves the editor only while it is set.
	/// </summary>
	bool canNavigate;

	protected override void Dispose(bool disposing) {
		if (disposing) {
			if ( timer != null ) {
				timer.Stop();
				timer = null;
			}
			// Goes through the Parser override, which unhooks TextReparsed from the current
			// parser.
			Parser = null;
			// Unsubscribes only when the option service is loaded.
			if (ServiceManager.IsServiceLoaded(typeof(IOptionService)))
				ServiceManager.Options.OptionsChanged -= new EventHandler(OptionsChanged);
			if ( components != null ) {
				components.Dispose();
				components = null;
			}
		}
		base.Dispose(disposing);
	}

	public override ICodeSyntaxParser Parser {
		get { return base.Parser; }
		set {
			// The equality check keeps a repeated assignment from reapplying options; otherwise
			// the reparse handler moves from the old parser to the new one.
			if ( base.Parser != value ) {
				if ( base.Parser != null )
					base.Parser.TextReparsed -= reparsedHandler;
				base.Parser = value;
				if ( Parser != null )
					Parser.TextReparsed += reparsedHandler;
				// The editor follows the user's options (its completion characters among them) once it has a parser.
				if ( ServiceManager.Options != null )
					syntaxEdit.ApplyOptions();
			}
		}
	}

	public override bool ShowNavigationBar {
		// The getter reports Enabled, which the setter keeps with Visible.
		get { return pnlCombo != null && pnlCombo.Enabled; }
		set {
			// The bar is built lazily on first show; hiding it before it exists does nothing.
			if (value && pnlCombo == null)
				InitNavigationBar();
			if (pnlCombo != null) {
				pnlCombo.Visible = value;
				pnlCombo.Enabled = value;
				// Drops any pending selection update; the next reparse starts the timer again
				// through RefreshObjects.
				timer.Stop();
			}
		}
	}

	/// <summary>
	/// Shows the hint for the token under the caret in the active edit.
	/// </summary>
	public override void QuickInfo() {
		(GetActiveEdit() as SqlSyntaxEdit).ShowHint(false, LexSpan.FindTokenAt((SyntaxEdit)GetActiveEdit(), CaretPosition));
	}

	protected override void CreateSyntaxEdit(bool inplace) {
		// syntaxEdit is assigned before base.CreateSyntaxEdit runs, so the base code finds it
		// already set.
		syntaxEdit = new SqlSyntaxEdit(this, inplace);
		base.CreateSyntaxEdit(inplace);
	}

	protected override void OnResize(EventArgs e) {
		base.OnResize(e);
		if (ShowNavigationBar) {
			pnlCombo.SuspendLayout();
			// Each combo gets half the width minus 3, with a 6 px gap: at Width 904, w = 449,
			// cbObjects spans 0 to 449 and cbMembers starts at 455 and ends at 904.
			int w = (Width/2) - 3;
			cbObjects.Width = w;
			cbMembers.Width = w;
			cbMembers.Left = cbObjects.Left + w + 6;
			pnlCombo.ResumeLayout();
		}
	}

	/// <summary>
	/// Needs a parser, because it calls CreateNavigationBar on it. Builds the panel, both combos
	/// and the timer, then sizes them and fills and selects their items.
	/// </summary>
	void InitNavigationBar() {
		pnlCombo = new Panel();
		cbMembers = new ImageComboBoxEdit();
		cbObjects = new ImageComboBoxEdit();
		timer = new System.Windows.Forms.Timer();
		pnlCombo.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(cbMembers.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(cbObjects.Properties)).BeginInit();
		SuspendLayout();
		pnlCombo.Controls.Add(cbMembers);
		pnlCombo.Controls.Add(cbObjects);
		pnlCombo.Dock = DockStyle.Top;
		pnlCombo.Location = new Point(0, 0);
		pnlCombo.Name = "pnlCombo";
		pnlCombo.Size = new Size(904, 26);
		pnlCombo.TabIndex = 3;
		cbMembers.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		cbMembers.EditValue = "";
		cbMembers.Location = new Point(464, 2);
		cbMembers.Name = "cbMembers";
		cbMembers.Properties.AutoComplete = true;
		cbMembers.Properties.BorderStyle = BorderStyles.Default;
		cbMembers.Properties.Buttons.AddRange(new EditorButton[] {
															 new EditorButton(ButtonPredefines.Combo)});
		cbMembers.Size = new Size(440, 22);
		cbMembers.TabIndex = 2;
		cbMembers.CloseUp += new CloseUpEventHandler(Combo_CloseUp);
		cbMembers.KeyDown += new KeyEventHandler(Combo_KeyDown);
		cbObjects.EditValue = "";
		cbObjects.Location = new Point(0, 2);
		cbObjects.Name = "cbObjects";
		cbObjects.Properties.AutoComplete = true;
		cbObjects.Properties.BorderStyle = BorderStyles.Default;
		cbObjects.Properties.Buttons.AddRange(new EditorButton[] {
															 new EditorButton(ButtonPredefines.Combo)});
		cbObjects.Size = new Size(456, 22);
		cbObjects.TabIndex = 1;
		cbObjects.CloseUp += new CloseUpEventHandler(Combo_CloseUp);
		cbObjects.KeyDown += new KeyEventHandler(Combo_KeyDown);
		timer.Interval = 300;
		timer.Tick += new EventHandler(Timer_Tick);
		Controls.Add(pnlCombo);
		pnlCombo.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(cbMembers.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(cbObjects.Properties)).EndInit();
		ResumeLayout(false);
		// Only the image list is taken from the parser's navigation bar, and both combos share it.
		ICodeNavigationBar bar = Parser.CreateNavigationBar();
		cbObjects.Properties.SmallImages = bar.ImageList;
		cbMembers.Properties.SmallImages = bar.ImageList;
		WinUtils.SetDevExpressControlsStyle (pnlCombo, ServiceManager.Windows.Style);
		// pnlCombo.Enabled still holds its default true, so ShowNavigationBar passes here and
		// OnResize and RefreshObjects do their work before the setter sets Visible and Enabled.
		OnResize(null);
		// The combos sit at y = 2, so adding 4 leaves a 2 px margin above and below.
		pnlCombo.Height = cbObjects.Height + 4;
		RefreshObjects();
		UpdateSelection();
	}

	/// <summary>
	/// Selects the first item whose completion's syntax node is the same instance as node, and
	/// returns whether one was found. canNavigate is cleared before SelectedIndex changes and stays
	/// cleared.
	/// </summary>
	bool SelectNode(ImageComboBoxEdit edit, ISyntaxNode node) {
		canNavigate = false;
		for (int i = 0; i < edit.Properties.Items.Count; i++) {
			ISyntaxNode current = (ISyntaxNode)((CompletionTag)(edit.Properties.Items[i].Value)).Completion.SyntaxNode;
			if (current == node) {
				edit.SelectedIndex = i;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rewrites the rows in place. A completion with more than one member, whose first member has
	/// the completion's own type, expands into those members; any other completion takes one row.
	/// Example: A with 3 such members, then B, gives the rows A1, A2, A3 and B, and index 4. Rows
	/// from 4 upward are then removed. A null collection clears every row.
	/// </summary>
	void FillItems(ImageComboBoxItemCollection items, ICodeCompletionCollection completions, bool fullNames) {
		if ( completions == null ) {
			items.Clear();
		}
		else {
			int index = 0;
			foreach (ICodeCompletion completion in completions) {
				ICodeCompletionCollection members = completion.Members;
				if (members != null && members.Count > 1 && members[0].Type == completion.Type) {
					foreach (ICodeCompletion member in members) {
						SetItem(items, index, member, fullNames);
						++index;
					}
				}
				else {
					SetItem(items, index, completion, fullNames);
					// A single entry takes one slot; index counts the rows written, and the trim
					// loop below goes by this index.
					++index;
				}
			}
			for (int i = items.Count - 1; i > index - 1; i--)
				items.RemoveAt(i);
		}
	}

	/// <summary>
	/// Reuses the row at index when it exists and rewrites its tag, image and text only if it holds
	/// a different completion. Past the end, a new row is appended. The completion must also be an
	/// IListMember, which supplies the name, the parameter text and the image.
	/// </summary>
	void SetItem(ImageComboBoxItemCollection items, int index, ICodeCompletion completion, bool fullName) {
		IListMember member = completion as IListMember;
		if ( index < items.Count ) {
			ImageComboBoxItem item = items[index];
			CompletionTag tag = (CompletionTag)(item.Value);
			if ( tag.Completion != completion ) {
				tag.Completion = completion;
				item.ImageIndex = member.ImageIndex;
				item.Description = (fullName ? completion.FullName : member.Name) + member.ParamText;
				return;
			}
		}
		else {
			ImageComboBoxItem item = new ImageComboBoxItem((fullName ? completion.FullName : member.Name) + member.ParamText, member.ImageIndex);
			item.Value = new CompletionTag(member as ICodeCompletion);
			items.Add(item);
		}
	}

	/// <summary>
	/// Searches the local completion provider with "*" and a fixed type mask. Entries of type 16384
	/// that have no syntax node are dropped. The rest go to the objects combo with full names, and
	/// the timer then re-selects after the refill.
	/// </summary>
	void RefreshObjects() {
		if (!ShowNavigationBar) return;
		IDbCompletionProvider provider = Parser.LocalCompletionProvider;
		if (provider == null) return;
		ICodeCompletionCollection members =  provider.Search("*", 0xFFFFFFE7FF80L, false);
		if ( members != null ) {
			// Walks backwards so removing an entry does not shift those still to be checked.
			for (int i = members.Count - 1; i >= 0; i--) {
				if ( members[i].Type == 16384L && members[i].SyntaxNode == null )
					members.Remove(members[i]);
			}
		}
		FillItems(cbObjects.Properties.Items, members, true);
		navigationEnabled = true;
		timer.Start();
	}

	/// <summary>
	/// Climbs from the caret's node and collects type 5 or 4 nodes on the way. It stops at a type 2
	/// node with a completion, or at a node whose parent has type 1. If the objects combo holds
	/// that node, the member combo is refilled from its completion, or cleared for types 2048 and
	/// 1024. The first collected node, innermost first, that the member combo holds is then
	/// selected. Otherwise both combos lose their selection.
	/// </summary>
	void UpdateSelection() {
		if (Parser == null) return;
		SqlSyntaxNode node = Parser.FindNode(syntaxEdit.Position, false) as SqlSyntaxNode;
		if (node != null && node.NodeType != 1) {
			canNavigate = false;
			SqlSyntaxNode parent = node;
			ArrayList nameNodes = new ArrayList();
			while (parent != null && parent.Parent.NodeType != 1 && (!SqlNodeType.Equals(parent.NodeType, 2) || parent.Completion == null) ) {
				if ( SqlNodeType.Equals(parent.NodeType, 5, 4) )
					nameNodes.Add(parent);
				parent = (SqlSyntaxNode)parent.Parent;
			}
			if (parent != null && parent.NodeType != 1 && SelectNode(cbObjects, parent)) {
				ICodeCompletion completion = ((CompletionTag)(((ImageComboBoxItem)(cbObjects.SelectedItem)).Value)).Completion;
				if ( completion.Type == 2048L || completion.Type == 1024L )
					cbMembers.Properties.Items.Clear();
				else
					FillItems(cbMembers.Properties.Items, completion.Members, false);
				bool selected = false;
				foreach (ISyntaxNode current in nameNodes) {
					if (selected = SelectNode(cbMembers, current))
						break;
				}
				// No collected node matched, so the member combo shows no selection.
				if (!selected)
					cbMembers.SelectedIndex = -1;
			}
			else {
				cbMembers.Properties.Items.Clear();
				cbObjects.SelectedIndex = -1;
			}
		}
		else {
			cbMembers.Properties.Items.Clear();
			cbObjects.SelectedIndex = -1;
		}
		// canNavigate is restored and the timer stopped, so each pause of the caret gives one
		// update.
		canNavigate = true;
		timer.Stop();
	}

	/// <summary>
	/// Moves the editor only when canNavigate is set, with navigationEnabled cleared for the move.
	/// A choice from the objects combo also refills the member combo and selects its first row. The
	/// member combo is emptied for type 1024, or for type 2048 when it has members. focusEditor
	/// returns focus to the active edit, even for a null completion.
	/// </summary>
	void Navigate(ComboBoxEdit edit, ICodeCompletion completion, bool focusEditor) {
		if ( completion != null ) {
			if ( canNavigate ) {
				navigationEnabled = false;
				completion.Navigate(this);
				navigationEnabled = true;
			}
			if ( edit == cbObjects) {
				if (completion.Type == 1024L || completion.Type == 2048L && completion.Members != null)
					FillItems(cbMembers.Properties.Items, null, false);
				else
					FillItems(cbMembers.Properties.Items, completion.Members, false);
				if ( cbMembers.Properties.Items.Count > 0 )
					cbMembers.SelectedIndex = 0;
			}
		}
		if ( focusEditor )
			GetActiveEdit().Select();
	}

	void Parser_TextReparsed(object sender, EventArgs e) {
		RefreshObjects();
	}

	/// <summary>
	/// Only a normal close on an item yields a completion. Any other close still calls Navigate
	/// with null, which just returns focus to the editor.
	/// </summary>
	void Combo_CloseUp(object sender, CloseUpEventArgs e) {
		ICodeCompletion completion = null;
		if ( e.CloseMode == PopupCloseMode.Normal ) {
			ImageComboBoxItem item = e.Value as ImageComboBoxItem;
			if ( item != null )
				completion = ((CompletionTag)(((ImageComboBoxItem)(e.Value)).Value)).Completion;
		}
		Navigate((ComboBoxEdit)sender, completion, true);
	}

	/// <summary>
	/// While the popup is closed, Down opens it. Unmodified Enter or Tab navigates to the selected
	/// item. Enter always focuses the editor, while Tab does so only from the member combo.
	/// </summary>
	void Combo_KeyDown(object sender, KeyEventArgs e) {
		ImageComboBoxEdit edit = (ImageComboBoxEdit)sender;
		if ( !edit.IsPopupOpen ) {
			if ( e.KeyCode == Keys.Down )
				edit.ShowPopup();
			else if ( e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab ) {
				if ( e.Modifiers == Keys.None ) {
					ICodeCompletion c = null;
					if ( edit.SelectedIndex >= 0 )
						c = ((CompletionTag)(((ImageComboBoxItem)(edit.Properties.Items[edit.SelectedIndex])).Value)).Completion;
					Navigate(edit, c, e.KeyCode == Keys.Enter || edit == cbMembers);
				}
			}
		}
	}

	protected override void EditorSourceStateChanged(object sender, NotifyEventArgs e) {
		base.EditorSourceStateChanged (sender, e);
		// Restarting the timer on each caret move means UpdateSelection runs once the caret has
		// rested for 300 ms, and only while the bar is shown and navigation is enabled.
		if (e.State == NotifyState.PositionChanged && ShowNavigationBar && navigationEnabled) {
			timer.Stop();
			timer.Start();
		}
	}

	void Timer_Tick(object sender, EventArgs e) {
		UpdateSelection();
	}

	/// <summary>
	/// Enabled only while the active document is a debug document.
	/// </summary>
	static void ToggleBreakpointStatus(ICommand command, ref CommandStatus status) {
		command.Enabled = ServiceManager.Documents.ActiveDocument is IDebugDocument;
	}

	/// <summary>
	/// Works on the active document's text view. It deletes the first breakpoint, break, disabled
	/// or invalid marker on the caret's line and stops there. Otherwise it creates a breakpoint at
	/// column 0 of that line and moves the caret to it.
	/// </summary>
	static void ToggleBreakpoint(ICommand command, ref CommandStatus status) {
		IDocument document = ServiceManager.Documents.ActiveDocument;
		if ( document == null ) return;
		if (document.Views[ConfigRes.Text] != null) {
			ITextEditor editor = document.Views[ConfigRes.Text].Control as ITextEditor;
			if ( editor == null ) return;
			ITextMarkerCollection textMarkers = editor.TextMarkers;
			foreach (ITextMarker marker in textMarkers) {
				if (marker.MarkerType == TextMarkerType.Breakpoint || marker.MarkerType == TextMarkerType.Break ||
					marker.MarkerType == TextMarkerType.DisabledBreakpoint || marker.MarkerType == TextMarkerType.InvalidBreakpoint	) {
					Rectangle textSpan = marker.TextSpan;
					Point location = textSpan.Location;
					if (location.Y == editor.CaretPosition.Y) {
						marker.Delete();
						return;
					}
				}
			}
			ITextMarker newMarker = editor.CreateTextMarker(TextMarkerType.Breakpoint, new Rectangle(0, editor.CaretPosition.Y, 1, 1));
			if (newMarker != null)
				editor.CaretPosition = newMarker.TextSpan.Location;
		}
	}

	/// <summary>
	/// Visible and enabled only for a debuggable document in the active editor. The text offers
	/// delete when a breakpoint, disabled or invalid marker is on the caret line, but the tooltip
	/// does so only for an enabled breakpoint.
	/// </summary>
	void InsertBreakpointStatus(ICommand command, ref CommandStatus status) {
		ITextEditor editor = ServiceManager.TextEditors.ActiveEditor;
		command.Visible = editor != null;
		if ( command.Visible ) {
			IDebugDocument doc = editor.Document as IDebugDocument;
			command.Visible = doc != null && doc.Debuggable;
		}
		command.Enabled = command.Visible;
		if (command.Enabled) {
			command.Text = FindMarker(editor, TextMarkerType.Breakpoint) == null && FindMarker(editor, TextMarkerType.DisabledBreakpoint) == null &&
				FindMarker(editor, TextMarkerType.InvalidBreakpoint) == null ? StringsRes.InsertBreakpointCmdText : StringsRes.DeleteBreakpointCmdText;
			command.ToolTip = FindMarker(editor, TextMarkerType.Breakpoint) == null ? StringsRes.InsertBreakpointCmdToolTip : StringsRes.DeleteBreakpointCmdToolTip;
		}
	}

	/// <summary>
	/// Deletes the caret line's marker, looked up as breakpoint, then disabled, then invalid. With
	/// none, it creates a breakpoint at column 0 of that line. Unlike ToggleBreakpoint, break
	/// markers are not checked and the caret stays put.
	/// </summary>
	void InsertBreakpoint(ICommand command, ref CommandStatus status) {
		ITextEditor editor = ServiceManager.TextEditors.ActiveEditor;
		if ( editor != null ) {
			ITextMarker marker = FindMarker (editor, TextMarkerType.Breakpoint);
			if ( marker == null )
				marker = FindMarker (editor, TextMarkerType.DisabledBreakpoint);
			if ( marker == null )
				marker = FindMarker (editor, TextMarkerType.InvalidBreakpoint);
			if (marker != null) {
				marker.Delete();
				return;
			}
			marker = editor.CreateTextMarker(TextMarkerType.Breakpoint, new Rectangle(0, editor.CaretPosition.Y, 1, 1));
		}
	}

	void MoveToNavigationBarStatus(ICommand command, ref CommandStatus status) {
		// Enabled once the bar has been built, even while it is hidden.
		command.Enabled = pnlCombo != null;
		status = CommandStatus.Default;
	}

	void MoveToNavigationBar(ICommand command, ref CommandStatus status) {
		cbObjects.Focus();
	}

	/// <summary>
	/// Returns the first marker of the given type whose span starts on the caret's line, or null.
	/// </summary>
	static ITextMarker FindMarker(ITextEditor editor, TextMarkerType markerType) {
		int y = editor.CaretPosition.Y;
		foreach (ITextMarker item in editor.TextMarkers) {
			if (item.MarkerType == markerType) {
				if (item.TextSpan.Y == y)
					return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Stored as each combo row's Value; SetItem can repoint it at another completion in place.
	/// </summary>
	class CompletionTag {
		int hash;
		ICodeCompletion completion;

		public CompletionTag (ICodeCompletion completion) {
			this.completion = completion;
			hash = completion.GetHashCode();
		}

		public ICodeCompletion Completion {
			get { return completion; }
			set { completion = value; }
		}
	}
}
