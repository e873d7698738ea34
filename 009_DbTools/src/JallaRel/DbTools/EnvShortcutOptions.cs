/*
 * Lets the user browse commands, see and edit their keyboard shortcuts per context, and choose the
 * active shortcut scheme, holding the edits until the options dialog applies or discards them. The
 * constructor fills the scheme list, the context list and a sorted command cache from the shortcut
 * manager and the command service. LoadToControls then filters the command list and selects the
 * first context. Selecting a command rebuilds the list of its shortcuts in the scheme being
 * edited. Keys typed into edKeys are captured as up to two Shortcut strokes, and their conflicts
 * are listed. Assign and Remove change m_ActiveScheme and record it in m_dirtyordered, which
 * ApplyChanges saves and DiscardChanges clears; btReset.Tag marks a pending reset of all schemes.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using JallaRel.DbTools.Data;
using DevExpress.XtraEditors;

namespace JallaRel.DbTools
{
	public class EnvShortcutOptions : BaseOptionsControl
	{
		/// <summary>
		/// Window message ids and the PeekMessage flag that ProcessKeyPreview uses to drain
		/// leftover messages after F1 is pressed while keys are being captured.
		/// </summary>
		private const int WM_KEYDOWN = 0x0100;
		private const uint WM_KEYF1 = 0x004D;
		private const uint PM_REMOVE = 0x0001;

		private System.Windows.Forms.Label lbSchemeText;
		private System.Windows.Forms.Label lbCommandSearch;
		private System.Windows.Forms.Label lbSelected;
		private System.Windows.Forms.Label lbContext;
		private System.Windows.Forms.Label lbShortCut;
        private System.Windows.Forms.Label lbUsedBy;
        private System.Windows.Forms.Button btReset;
        private System.Windows.Forms.Button btRemove;
        private System.Windows.Forms.Button btAssign;

        private ComboBoxEdit cbScheme;
        private TextBox edFindString;
        private ComboBoxEdit cbShortcuts;
        private ComboBoxEdit cbContexts;
        private TextBox edKeys;
        private ComboBoxEdit cbCommands;
        private ListBox lbxCommandList;
        private System.ComponentModel.Container components;

		private IShortcutManager    m_ShortcutManager;
        /// <summary>
        /// Scheme being edited on this page; it can differ from m_ShortcutManager.ActiveScheme
        /// until ApplyChanges makes it the manager's active scheme.
        /// </summary>
        private IShortcutScheme     m_ActiveScheme;
        /// <summary>
        /// All commands, keyed by display text plus group, so iterating Values yields them in key
        /// order.
        /// </summary>
        private SortedList          m_CommandsList;
        /// <summary>
        /// First and second stroke of the chord typed into edKeys; Shortcut.None means not
        /// captured, and the second stroke is only ever set while the first is set.
        /// </summary>
        private Shortcut            m_CapturedKey1;
        private Shortcut            m_CapturedKey2;
        /// <summary>
        /// Schemes changed since the last apply, discard or reset, each held once in the order of
        /// its first change.
        /// </summary>
        private ArrayList           m_dirtyordered = new ArrayList();

		/// <summary>
		/// Order matters: InitContexts sets m_ActiveScheme before selecting it in cbScheme, so the
		/// SelectedValueChanged handler fired by that selection returns early without calling Load.
		/// Buttons and shortcut boxes start disabled until a command or captured keys give them
		/// something to act on.
		/// </summary>
		public EnvShortcutOptions()
		{
			m_ShortcutManager = ServiceManager.CommandBars.ShortcutManager;
            InitializeComponent();
            InitializeStrings();
			InitContexts();
			InitCommands();
			InitializeCommandsList();
			btRemove.Enabled = false;
            this.btAssign.Enabled = false;
            cbShortcuts.Enabled = false;
            cbCommands.Enabled = false;
            if (!ServiceManager.DesignMode)
            {
                JallaRel.DbTools.Utils.WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
            }
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
        /// <summary>
        /// Runs the pending reset first, then saves the changed schemes, unloads every scheme
        /// except the edited one, and finally activates it.
        /// </summary>
        public override void ApplyChanges() 
        {
            // btReset.Tag is non-null only after a confirmed reset; the files are deleted before
            // the saves below, so a scheme edited after the reset is written again.
            if (btReset.Tag != null) 
            { 
                foreach (ShortcutScheme sheme in m_ShortcutManager.Schemes)
                {
                    sheme.DeleteFile();
                }
                btReset.Tag = null;
            }

            // save all changed schemes
		    foreach(ShortcutScheme scheme in m_dirtyordered)
            {
			    scheme.Save();
            }
            m_dirtyordered.Clear();

            // Unload other schemes
            foreach (ShortcutScheme scheme in m_ShortcutManager.Schemes )
            {
                if (scheme != m_ActiveScheme)
                {
                    scheme.Unload();
                }
            }

            // Only one branch runs: a changed scheme goes through the manager's ActiveScheme
            // setter, while an unchanged one has each context reload its keys from the scheme so
            // the edits take effect.
            if (m_ShortcutManager.ActiveScheme != m_ActiveScheme)
            {
                m_ShortcutManager.ActiveScheme   = m_ActiveScheme;
            }
            else
            { // if scheme didn't change, apply keyboard changes
                foreach (ShortcutContext context in m_ShortcutManager.Contexts)
                {
                    context.LoadFromScheme();
                }
            }
        }
		
		/// <summary>
		/// The manager's active scheme is reloaded with Load(false), and the others unloaded, only
		/// when a reset is pending or that scheme was edited. Edits to other schemes are dropped by
		/// clearing m_dirtyordered, so selecting such a scheme again calls Load(false) in
		/// cbScheme_SelectedValueChanged.
		/// </summary>
		public override void DiscardChanges() 
        { 	
            if ((btReset.Tag != null)||(m_dirtyordered.Contains(m_ShortcutManager.ActiveScheme)))
            {
                foreach (ShortcutScheme scheme in m_ShortcutManager.Schemes)
                {
                    if (m_ShortcutManager.ActiveScheme == scheme)
                    {
                        scheme.Load(false);
                    }
                    else
                    {
                        scheme.Unload();
                    }
                }
            }
            m_dirtyordered.Clear();
            btReset.Tag = null;
		}

        /// <summary>
        /// Enter in edKeys is always consumed here instead of going to the base dialog-key
        /// handling; when a first stroke is captured it assigns the shortcut as if Assign were
        /// clicked.
        /// </summary>
        protected override bool ProcessDialogKey (Keys keyData) 
		{
			if(this.ActiveControl == edKeys && keyData == Keys.Return)
            {
                if ((keyData == Keys.Return)&&(m_CapturedKey1 != Shortcut.None))
                {
                    btAssign_Click(null, System.EventArgs.Empty);
                }
				return true;

            }
            else 
                return base.ProcessDialogKey(keyData);
		}
		
		/// <summary>
		/// Filling the command list selects its first match, which rebuilds the shortcut list
		/// through lbxCommandList_SelectedValueChanged before the first context is selected.
		/// </summary>
		public override void LoadToControls() 
        {
            UpdateCommandList();
            cbContexts.SelectedIndex = 0;
		}
		
		/// <summary>
		/// Fills cbScheme with every scheme and takes the manager's active scheme as the one to
		/// edit.
		/// </summary>
		private void InitContexts() 
        {
            m_ActiveScheme = m_ShortcutManager.ActiveScheme;
            cbScheme.Properties.Items.Clear();
            foreach (IShortcutScheme scheme in m_ShortcutManager.Schemes )
            {
                cbScheme.Properties.Items.Add( scheme );
            }
            cbScheme.SelectedItem = m_ActiveScheme;
		}
		
		/// <summary>
		/// Fills cbContexts with every shortcut context; it is refilled whenever the edited scheme
		/// changes.
		/// </summary>
		private void InitCommands() 
        {
            cbContexts.Properties.Items.Clear();
            foreach (IShortcutContext context in m_ShortcutManager.Contexts )
            {
                cbContexts.Properties.Items.Add( context );
            }
		}
		
		/// <summary>
		/// Keys join display text and group; for example, a command shown as "Open" in group "File"
		/// gets the key "OpenFile". SortedList.Add throws if two commands produce the same key.
		/// </summary>
		private void InitializeCommandsList() 
        {
            m_CommandsList = new SortedList();
            foreach (ICommand command in ((CommandManager)ServiceManager.Commands).GetAllCommands())
            {
                m_CommandsList.Add(command.ToString() + command.Group, command);
            }
		}

        /// <summary>
        /// Filters by case-insensitive substring: both sides are upper-cased, so "op" matches
        /// "Open", and a blank or all-space search shows every command. With no matches, the
        /// shortcut box is emptied directly, because no selection change will rebuild it.
        /// </summary>
        private void UpdateCommandList() 
        {
            string szFindStringUpper = edFindString.Text;
            lbxCommandList.BeginUpdate();
			
            lbxCommandList.Items.Clear();
            foreach (ICommand currCommand in m_CommandsList.Values)
            {
                if (szFindStringUpper.Trim() == String.Empty||currCommand.ToString().ToUpper().IndexOf(szFindStringUpper.ToUpper())>-1 ) 
                {
                    lbxCommandList.Items.Add( currCommand );
                }
            }
            if (lbxCommandList.Items.Count > 0)
            {
                lbxCommandList.SelectedItem = lbxCommandList.Items[0];
            }
            else
            {
                cbShortcuts.Properties.Items.Clear();
                cbShortcuts.Text = string.Empty;
            }
            lbxCommandList.EndUpdate();
        }

        /// <summary>
        /// Lists every table entry bound to the selected command in any context of the edited
        /// scheme. Commands are matched by reference, and contexts without a table in that scheme
        /// are skipped. The first entry found is selected and enables Remove; if none is found,
        /// Remove and the box stay disabled.
        /// </summary>
        private void UpdateConflictList() 
        {
            cbShortcuts.Properties.Items.Clear();
            cbShortcuts.Text = String.Empty;
            btRemove.Enabled = false;
            cbShortcuts.Enabled = false;

            ICommand command = (ICommand)lbxCommandList.SelectedItem;
            if (command == null) 
            {
                return;
            }
		
            foreach (IShortcutContext context in m_ShortcutManager.Contexts) 
            {
                IShortcutTable table = m_ActiveScheme.ShortcutTables[context.Name];
                if (table != null)
                {
                    foreach (IShortcutTableEntry entry in table) 
                    {
                        if (entry.Command == command) 
                        {
                            cbShortcuts.Properties.Items.Add(entry);
                            if (cbShortcuts.Properties.Items.Count == 1)
                            {
                                cbShortcuts.SelectedItem = entry;
                                btRemove.Enabled = true;
                                cbShortcuts.Enabled = true;
                            }
                        }
                    }
                }
            }
        }

        private void dirtyOrdered(IShortcutScheme scheme)
        {
            if (!m_dirtyordered.Contains(scheme))
            {
                m_dirtyordered.Add(scheme);
            }
        }

        /// <summary>
        /// Formats the chord as "first, second", or just the first stroke. The text is written only
        /// when it differs, so TextChanged, and with it the conflict refresh, fires only on a real
        /// change. The caret is then moved to the end.
        /// </summary>
        private void ShowText() 
        {
            string hotkeysText = String.Empty;
            if (m_CapturedKey1 != Shortcut.None) 
            {
                hotkeysText = KeyNameFormatter.KeysToString((Keys)m_CapturedKey1, true);
            }
            if (m_CapturedKey2 != Shortcut.None) 
            {
                hotkeysText = hotkeysText + ", " + KeyNameFormatter.KeysToString((Keys)m_CapturedKey2, true);
            }
            if (edKeys.Text != hotkeysText)
            {
                edKeys.Text = hotkeysText;
                edKeys.SelectionStart = edKeys.Text.Length;
            }
        }

        /// <summary>
        /// Lists each entry that GetConflicts returns for the captured strokes as "command
        /// (entry)". The last conflict in the selected context is preselected; otherwise the first
        /// item is. Assign is enabled whenever edKeys shows any keys.
        /// </summary>
        private void UpdateConflictsInfo() 
        {
            btAssign.Enabled = (edKeys.Text != String.Empty);
			
            cbCommands.Properties.Items.Clear();
            cbCommands.Text   = String.Empty;
            cbCommands.Enabled = false;

            bool commandSelected = false;

            if (edKeys.Text != String.Empty)
            {
                string cmdPattern = "{0} ({1})";
                int currItem;

                foreach (IShortcutTableEntry Entry in m_ActiveScheme.GetConflicts( m_CapturedKey1, m_CapturedKey2 ))
                {
                    currItem = cbCommands.Properties.Items.Add( String.Format( cmdPattern, Entry.Command.ToString(), Entry.ToString() ) );
                    if (cbContexts.SelectedItem!=null && Entry.Table.ContextName == ((IShortcutContext)cbContexts.SelectedItem).Name )
                    {
                        cbCommands.SelectedIndex = currItem;
                        commandSelected = true;
                    }
                }
				
                if (!commandSelected && cbShortcuts.Properties.Items.Count>0) 
                {
                    cbCommands.SelectedItem = cbShortcuts.Properties.Items[0];
                }

                if (cbCommands.SelectedIndex < 0 ) 
                {
                    cbCommands.SelectedIndex = 0;
                }

                if (cbCommands.Properties.Items.Count > 0)
                {
                    cbCommands.Enabled = true;
                }
            }
		}
		
		/// <summary>
		/// Decides whether a key may become a shortcut stroke: F1 to F24 and Delete always; Tab
		/// only with Control and without Shift or Alt; the listed navigation and editing keys only
		/// with some modifier; all other keys never.
		/// </summary>
		private bool IsPrintableKey(KeyEventArgs e) 
        {
			// assign F1 - F24
			if ((e.KeyCode >= Keys.F1 && e.KeyCode <= Keys.F24)) 
            {
				return true;
			}
			
			// assign Tab only with Control
			if (e.KeyCode == Keys.Tab) 
            {
				return !(e.Modifiers==Keys.None || (e.Modifiers & Keys.Shift) == Keys.Shift || (e.Modifiers & Keys.Alt) == Keys.Alt);
			}

			// assign Delete
			if (e.KeyCode == Keys.Delete) 
            {
				return true;
			}

			// assign navigation keys, Space, Enter, Backspace, Cancel and OemPeriod only with modifiers
            if ((e.KeyCode == Keys.Home) || (e.KeyCode == Keys.End) || (e.KeyCode == Keys.Insert) || (e.KeyCode == Keys.PageUp) || (e.KeyCode == Keys.PageDown) || (e.KeyCode == Keys.Down) || (e.KeyCode == Keys.Space) || (e.KeyCode == Keys.Enter) || (e.KeyCode == Keys.Back) || (e.KeyCode == Keys.Left) || (e.KeyCode == Keys.Right) || (e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Cancel) || (e.KeyCode == Keys.OemPeriod)) 
            {
				return (e.Modifiers != Keys.None);
			}
			
			if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.Z) 
            {
				// A digit or letter as the first stroke needs Control or Alt, and Shift alone is
				// refused. As the second stroke it is taken bare, as in Ctrl+K then C.
				if (m_CapturedKey1 == Shortcut.None) 
                {
					return !(e.Modifiers == Keys.None ||
						(e.Modifiers & (Keys.Shift | Keys.Control | Keys.Alt)) == Keys.Shift);
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// After the base handling, F1 pressed while edKeys has focus makes it remove every queued
		/// message with id WM_KEYF1 through PeekMessage with PM_REMOVE, so none of them is handled
		/// later. The base result is returned unchanged.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			bool ret = base.ProcessKeyPreview (ref m);
			
			// remaining F1 hit
			if (m.Msg == WM_KEYDOWN && m.WParam.ToInt32() == (int)Keys.F1)
			{
				if (edKeys.Focused) 
                {
                    JallaRel.Common.NativeMethods.Message nativeMsg = default(JallaRel.Common.NativeMethods.Message);
					do {} while (JallaRel.Common.UnsafeNativeMethods.PeekMessage(ref nativeMsg, 0, WM_KEYF1, WM_KEYF1, PM_REMOVE));
				}
			}
            
            return ret;		
        }

		/// <summary>
		/// Characters typed while edKeys has focus are consumed here, so they never reach mnemonic
		/// handling.
		/// </summary>
		protected override bool ProcessDialogChar(char charCode)
		{
		    if(edKeys.Focused) 
            {
                return true;
            }
			return base.ProcessDialogChar(charCode);
		}

        /// <summary>
        /// After the user confirms, calls Load(true) on every scheme and marks the reset in
        /// btReset.Tag. Earlier edits are dropped from m_dirtyordered because the reload replaces
        /// them, and the files are deleted only in ApplyChanges.
        /// </summary>
        private void btReset_Click(object sender, System.EventArgs e)
        {
            if (!ServiceManager.Messages.AskQuestion(null, ResourceStrings.ResetConfirmation()))
            {
                return;
            }

            btReset.Tag = true;
            m_dirtyordered.Clear();
            foreach (IShortcutScheme scheme in m_ShortcutManager.Schemes)
            {
                scheme.Load(true);
            }
            UpdateConflictList();
            UpdateConflictsInfo();
        }

        /// <summary>
        /// Removes the selected entry from the edited scheme by command name, group, context and
        /// both strokes, then marks the scheme changed. Both lists are rebuilt, so Remove and the
        /// conflict list reflect the change.
        /// </summary>
        private void btRemove_Click(object sender, EventArgs e)
        {
            IShortcutTableEntry entry = (IShortcutTableEntry)cbShortcuts.SelectedItem;
            
            m_ActiveScheme.RemoveCommandShortcut(entry.Command.Name, entry.Command.Group, entry.Table.ContextName, entry.FirstKey, entry.SecondKey);
            cbShortcuts.Properties.Items.Remove(entry);

            dirtyOrdered(m_ActiveScheme);
            UpdateConflictList();
            UpdateConflictsInfo();
        }

        /// <summary>
        /// Binds the captured chord to the selected command in the selected context, rebuilds the
        /// command's shortcut list and selects the entry whose strokes match. The strokes are
        /// cleared only after that match, because the loop compares against them. ShowText then
        /// empties edKeys, which refreshes the conflicts and disables Assign.
        /// </summary>
        private void btAssign_Click(object sender, System.EventArgs e)
        {
            ICommand command = (ICommand)lbxCommandList.SelectedItem;
            IShortcutContext context = (IShortcutContext)cbContexts.SelectedItem;

            IShortcutTableEntry Entry = null;

            if (command != null)
            {
                if (m_CapturedKey1 != Shortcut.None || m_CapturedKey2 != Shortcut.None)
                {
                    if (context.Name != null)
                    {
                        m_ActiveScheme.AssignCommandShortcut(command.Name, command.Group, context.Name, m_CapturedKey1, m_CapturedKey2);
                        dirtyOrdered(m_ActiveScheme);
                        UpdateConflictList();
                        for (int i = 0; i < cbShortcuts.Properties.Items.Count; i++) 
                        {
                            Entry = (IShortcutTableEntry)cbShortcuts.Properties.Items[i];
                            if ((Entry.FirstKey == m_CapturedKey1) && (Entry.SecondKey == m_CapturedKey2))
                            {
                                cbShortcuts.SelectedIndex = i;
                            }
                        }
                        m_CapturedKey1 = Shortcut.None;
                        m_CapturedKey2 = Shortcut.None;
                        ShowText();
                    }
                }
            }
        }
		
		/// <summary>
		/// Every key is marked handled, so edKeys never edits its own text, and modifier-only
		/// presses are ignored.
		/// </summary>
		private void edKeys_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			e.Handled = true;
			if (e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.ShiftKey || 
				e.KeyCode == Keys.Menu || e.KeyCode == Keys.CapsLock) 
            {
				return;
			}

			// A bare Backspace removes the last stroke: the second if set, else the first.
			if (e.Modifiers == Keys.None && e.KeyCode == Keys.Back) 
            {
				// Reset key sequence
				if (m_CapturedKey2 != Shortcut.None) 
                { 
                    m_CapturedKey2 = Shortcut.None;
                }
				else 
                {
                    m_CapturedKey1 = Shortcut.None;
                }
			}
			else 
            {
                if (!IsPrintableKey(e)) 
                {
                    return;
                }
                // A full chord starts over. For example, Ctrl+K, Ctrl+C, then Ctrl+X leaves only
                // Ctrl+X, while Ctrl+K then Ctrl+C fills the second stroke. KeyData carries the
                // modifiers into the Shortcut value.
                if (m_CapturedKey1 != Shortcut.None && m_CapturedKey2 != Shortcut.None) 
                {
                    m_CapturedKey1 = m_CapturedKey2 = Shortcut.None;
                }
                if (m_CapturedKey1 == Shortcut.None || m_CapturedKey2 != Shortcut.None) 
                {
                    m_CapturedKey1 = (Shortcut)(int)(e.KeyData);
                    m_CapturedKey2 = Shortcut.None;
                }
                else
                {
                    m_CapturedKey2 = (Shortcut)(int)(e.KeyData);
                }
			}
			ShowText();
		}
		
		/// <summary>
		/// Suppresses the character, so edKeys text changes only through ShowText.
		/// </summary>
		private void edKeys_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = true;
		}
		
		private void edKeys_TextChanged(object sender, System.EventArgs e)
		{
			UpdateConflictsInfo();
		}
		
		/// <summary>
		/// If the newly selected scheme holds no unsaved edits and no reset is pending, it gets
		/// Load(false); otherwise it is used as is, so its edits survive switching away and back.
		/// Its shortcut, context and conflict lists are then rebuilt.
		/// </summary>
		private void cbScheme_SelectedValueChanged(object sender, System.EventArgs e)
		{
            if (m_ActiveScheme == (IShortcutScheme)cbScheme.SelectedItem)
            {
                return;
            }
            m_ActiveScheme = (IShortcutScheme)cbScheme.SelectedItem;

            if (!m_dirtyordered.Contains(m_ActiveScheme) && btReset.Tag == null) 
            {
				m_ActiveScheme.Load(false);
			}
			
            UpdateConflictList();
            InitCommands();
            UpdateConflictsInfo();
		}

        private void lbxCommandList_SelectedValueChanged(object sender, System.EventArgs e)
        {
            UpdateConflictList();
        }

        private void edFindString_TextChanged(object sender, System.EventArgs e)
        {
            UpdateCommandList();
        }

		private void InitializeStrings()
        {
            lbSchemeText.Text     = OptionLabelTexts.SchemeText(); 
            lbCommandSearch.Text  = OptionLabelTexts.CommandSearchText();
            lbSelected.Text       = OptionLabelTexts.AssignedText();
            lbContext.Text        = OptionLabelTexts.ContextText();
            lbShortCut.Text       = OptionLabelTexts.ShortcutText();
            lbUsedBy.Text         = OptionLabelTexts.UsedByText();
            btReset.Text          = OptionLabelTexts.ResetAllText();
            btRemove.Text         = OptionLabelTexts.RemoveText();
            btAssign.Text         = OptionLabelTexts.AssignShortcutText();
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lbSchemeText = new System.Windows.Forms.Label();
            this.lbCommandSearch = new System.Windows.Forms.Label();
            this.lbSelected = new System.Windows.Forms.Label();
            this.lbContext = new System.Windows.Forms.Label();
            this.lbShortCut = new System.Windows.Forms.Label();
            this.lbUsedBy = new System.Windows.Forms.Label();
            this.cbScheme = new DevExpress.XtraEditors.ComboBoxEdit();
            this.btReset = new System.Windows.Forms.Button();
            this.edFindString = new System.Windows.Forms.TextBox();
            this.lbxCommandList = new System.Windows.Forms.ListBox();
            this.btRemove = new System.Windows.Forms.Button();
            this.cbShortcuts = new DevExpress.XtraEditors.ComboBoxEdit();
            this.cbContexts = new DevExpress.XtraEditors.ComboBoxEdit();
            this.edKeys = new System.Windows.Forms.TextBox();
            this.btAssign = new System.Windows.Forms.Button();
            this.cbCommands = new DevExpress.XtraEditors.ComboBoxEdit();
            this.SuspendLayout();
            // 
            // lbSchemeText
            // 
            this.lbSchemeText.Location = new System.Drawing.Point(8, 1);
            this.lbSchemeText.Name = "lbSchemeText";
            this.lbSchemeText.Size = new System.Drawing.Size(376, 16);
            this.lbSchemeText.TabIndex = 0;
            // 
            // lbCommandSearch
            // 
            this.lbCommandSearch.Location = new System.Drawing.Point(8, 43);
            this.lbCommandSearch.Name = "lbCommandSearch";
            this.lbCommandSearch.Size = new System.Drawing.Size(376, 16);
            this.lbCommandSearch.TabIndex = 3;
            // 
            // lbSelected
            // 
            this.lbSelected.Location = new System.Drawing.Point(8, 161);
            this.lbSelected.Name = "lbSelected";
            this.lbSelected.Size = new System.Drawing.Size(376, 16);
            this.lbSelected.TabIndex = 6;
            // 
            // lbContext
            // 
            this.lbContext.Location = new System.Drawing.Point(8, 205);
            this.lbContext.Name = "lbContext";
            this.lbContext.Size = new System.Drawing.Size(160, 16);
            this.lbContext.TabIndex = 9;
            // 
            // lbShortCut
            // 
            this.lbShortCut.Location = new System.Drawing.Point(179, 205);
            this.lbShortCut.Name = "lbShortCut";
            this.lbShortCut.Size = new System.Drawing.Size(133, 19);
            this.lbShortCut.TabIndex = 11;
            // 
            // lbUsedBy
            // 
            this.lbUsedBy.Location = new System.Drawing.Point(8, 248);
            this.lbUsedBy.Name = "lbUsedBy";
            this.lbUsedBy.Size = new System.Drawing.Size(376, 16);
            this.lbUsedBy.TabIndex = 14;
            // 
            // cbScheme
            // 
            this.cbScheme.Location = new System.Drawing.Point(10, 17);
            this.cbScheme.Name = "cbScheme";
            this.cbScheme.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.cbScheme.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbScheme.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbScheme.Size = new System.Drawing.Size(304, 21);
            this.cbScheme.TabIndex = 1;
            this.cbScheme.SelectedValueChanged += new System.EventHandler(this.cbScheme_SelectedValueChanged);
            // 
            // btReset
            // 
            this.btReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btReset.Location = new System.Drawing.Point(321, 16);
            this.btReset.Name = "btReset";
            this.btReset.Size = new System.Drawing.Size(75, 21);
            this.btReset.TabIndex = 2;
            this.btReset.Click += new System.EventHandler(this.btReset_Click);
            // 
            // edFindString
            // 
            this.edFindString.Location = new System.Drawing.Point(10, 59);
            this.edFindString.Name = "edFindString";
            this.edFindString.Size = new System.Drawing.Size(384, 20);
            this.edFindString.TabIndex = 4;
            this.edFindString.TextChanged += new System.EventHandler(this.edFindString_TextChanged);
            // 
            // lbxCommandList
            // 
            this.lbxCommandList.Location = new System.Drawing.Point(10, 83);
            this.lbxCommandList.Name = "lbxCommandList";
            this.lbxCommandList.Size = new System.Drawing.Size(384, 69);
            this.lbxCommandList.TabIndex = 5;
            this.lbxCommandList.SelectedValueChanged += new System.EventHandler(this.lbxCommandList_SelectedValueChanged);
            // 
            // btRemove
            // 
            this.btRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btRemove.Location = new System.Drawing.Point(321, 177);
            this.btRemove.Name = "btRemove";
            this.btRemove.Size = new System.Drawing.Size(75, 21);
            this.btRemove.TabIndex = 8;
            this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
            // 
            // cbShortcuts
            // 
            this.cbShortcuts.Location = new System.Drawing.Point(10, 177);
            this.cbShortcuts.Name = "cbShortcuts";
            this.cbShortcuts.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.cbShortcuts.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbShortcuts.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbShortcuts.Size = new System.Drawing.Size(304, 21);
            this.cbShortcuts.TabIndex = 7;
            // 
            // cbContexts
            // 
            this.cbContexts.Location = new System.Drawing.Point(10, 221);
            this.cbContexts.Name = "cbContexts";
            this.cbContexts.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.cbContexts.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbContexts.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbContexts.Size = new System.Drawing.Size(168, 21);
            this.cbContexts.TabIndex = 10;
            // 
            // edKeys
            // 
            this.edKeys.Location = new System.Drawing.Point(182, 221);
            this.edKeys.Name = "edKeys";
            this.edKeys.Size = new System.Drawing.Size(132, 20);
            this.edKeys.TabIndex = 12;
            this.edKeys.KeyDown += new System.Windows.Forms.KeyEventHandler(this.edKeys_KeyDown);
            this.edKeys.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edKeys_KeyPress);
            this.edKeys.TextChanged += new System.EventHandler(this.edKeys_TextChanged);
            // 
            // btAssign
            // 
            this.btAssign.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btAssign.Location = new System.Drawing.Point(321, 221);
            this.btAssign.Name = "btAssign";
            this.btAssign.Size = new System.Drawing.Size(75, 21);
            this.btAssign.TabIndex = 13;
            this.btAssign.Click += new System.EventHandler(this.btAssign_Click);
            // 
            // cbCommands
            // 
            this.cbCommands.Location = new System.Drawing.Point(10, 264);
            this.cbCommands.Name = "cbCommands";
            this.cbCommands.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.cbCommands.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbCommands.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbCommands.Size = new System.Drawing.Size(384, 21);
            this.cbCommands.TabIndex = 15;
            // 
            // EnvShortcutOptions
            // 
            this.ClientSize = new System.Drawing.Size(400, 286);
            this.Controls.Add(this.cbCommands);
            this.Controls.Add(this.btAssign);
            this.Controls.Add(this.edKeys);
            this.Controls.Add(this.cbContexts);
            this.Controls.Add(this.cbShortcuts);
            this.Controls.Add(this.btRemove);
            this.Controls.Add(this.lbxCommandList);
            this.Controls.Add(this.edFindString);
            this.Controls.Add(this.btReset);
            this.Controls.Add(this.cbScheme);
            this.Controls.Add(this.lbUsedBy);
            this.Controls.Add(this.lbShortCut);
            this.Controls.Add(this.lbContext);
            this.Controls.Add(this.lbSelected);
            this.Controls.Add(this.lbCommandSearch);
            this.Controls.Add(this.lbSchemeText);
            this.Name = "EnvShortcutOptions";
            this.ResumeLayout(false);

		}
		#endregion
    }
}
