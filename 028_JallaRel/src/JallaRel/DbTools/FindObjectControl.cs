/*
 * Provides a dockable panel for searching database objects. The user enters search text, chooses a
 * name, source or data search, picks databases from a checkable popup and object types from a
 * checkable list, and btStart passes all of it to an IDbObjectFindProvider. Assigning
 * ConnectionSupport fetches the provider for the connection's provider Guid, or creates and caches
 * it in findObjectHash, then fills the type list and seeds the database selection through
 * InitialDatabase. The chosen databases live in databases, their joined text in ownerString, and
 * the checked types as a bit mask in findObjectTypes, while flagNotFire stops check handlers from
 * cascading during bulk changes. Options and recent entries are read from the current user's
 * registry when the handle is created and written back when it is destroyed.
 */
namespace JallaRel.DbTools
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using JallaRel.Ide;
	using JallaRel.DbTools.Data;
	using JallaRel.DbTools.Utils;
    using JallaRel.DbTools.Controls;
	using JallaRel.DbTools.Vs.Shell;
    using JallaRel.DbTools.CodeCompletion.Vs;
	using Microsoft.Win32;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;

	using StringCollection = Crownwood.DotNetMagic.Docking.StringCollection;

    /// <summary>
	/// Tool window control for searching database objects.
	/// </summary>
	internal class FindObjectControl : ToolWindowControl, IFindObjectControl
	{
        protected CheckBox chkAllDatabases;
        protected Button btStart;
        private MRUEdit cbName;
        private PopupContainerControl popupDatabases;
        protected CheckedListBoxControl lbxDatabases;
        private PopupContainerEdit cbOwner;
        private CheckBox chkWordWhole;
        private CheckBox chkCase;
        private CheckBox chkTextOutput;
        protected CheckBox chkWildCards;
        protected MRUEdit cbFindWhat;
        private CheckBox chkSelectAll;
        private Button chkSourseObjects;
        private Label lbObjectType;
        private RadioButton rbDataSearch;
        private RadioButton rbFullTextSearch;
        private RadioButton rbSimpleSearch;
		private Label lbFindWhat;
		private Label lbName;
		private Label lbOwner;
		private ExpandableControl exFindOptions;
		private ExpandableControl exLookIn;
		private ListView lvListView;
		private System.ComponentModel.Container components;

        /// <summary>
        /// Text that cbOwner displays through cbOwner_QueryDisplayText; it is kept in step with
        /// databases, mostly by JoinStrings.
        /// </summary>
        private string ownerString = "";

		/// <summary>
		/// Names of the databases the search covers; btStart_Click copies them into the provider's
		/// OwnerObjects.
		/// </summary>
		protected StringCollection databases = new StringCollection();
        /// <summary>
        /// Shared by the Expand and Collapse events of both expandable panels.
        /// </summary>
        private EventHandler exEventHandler;
        /// <summary>
        /// Guard shared by the database and object-type check handlers: while it is true,
        /// lbxDatabases_ItemCheck, chkSelectAll_CheckedChanged, chkSourseObjects_Click and
        /// lvListView_ItemCheck return at once, so check changes made in code do not cascade into
        /// each other.
        /// </summary>
        private bool flagNotFire = false;
        /// <summary>
        /// Null while no provider could be obtained; in that state the popup is refused and btStart
        /// stays disabled.
        /// </summary>
        private IDbObjectFindProvider findObjectProvider;
        /// <summary>
        /// Bit mask of checked object types, set through MiscUtils.SetBit from each list item's
        /// FindObjectType tag; zero makes btStart_Click refuse to search.
        /// </summary>
        private int findObjectTypes = 0;
        private Size normalSize;
        /// <summary>
        /// Gap between the bottom of btStart and the control's bottom edge, measured once in the
        /// constructor and reused by FloatingSize.
        /// </summary>
        private int itemAreaHeight = 0;
        /// <summary>
        /// Maps a provider Guid to its IDbObjectFindProvider, so each provider object is created,
        /// and has its operation handlers attached, only once.
        /// </summary>
        private Hashtable findObjectHash;
        private IDataConnectionSupport connectionSupport;
        /// <summary>
        /// When true, InitialDatabase fills the owner text from the connection even while the panel
        /// is hidden or cannot take focus; a failure there resets it to false.
        /// </summary>
        private bool connectOnActivate = false;
        private string initialDatabase;


        public FindObjectControl()
        {
            this.HelpKeyword = CommonHelpKeywords.FindObjects;
            findObjectHash = new Hashtable();
            // Must exist before InitializeComponent, because the designer code adds this delegate
            // to the panels' Expand and Collapse events, and adding a null delegate would leave
            // them unwired.
            exEventHandler = new EventHandler(exEventHandler_Expand);
            this.InitializeComponent();

            // Some of these resource texts are overwritten below: btStart, exFindOptions and
            // exLookIn take their final text from SR.
            this.InitLocalization();
            this.lvListView.SmallImageList = ServiceManager.ImageRepository.Images;
            normalSize = this.Size;

            btStart.Text = SR.FindObjectForm_StartSearch;
            this.exFindOptions.Parent = this;
            this.exLookIn.Parent = this;
            exFindOptions.Text = SR.FindOptions;
            exLookIn.Text = SR.LookIn;

            // Measured while both panels still have their designer size, before they are
            // collapsed. For example, a height of 545 with btStart ending at 517 + 23 = 540 gives
            // a gap of 5.
            itemAreaHeight = System.Math.Abs(this.Size.Height - (btStart.Location.Y + this.btStart.Height));

            exLookIn.IsExpanded = false;
            exFindOptions.IsExpanded = false;

            if (!ServiceManager.DesignMode)
                WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);

            // Lets the panel drop its provider when the connection it searches is deleted.
            ServiceManager.Connections.NodeDeleted += new NodeEventHandler(Connections_NodeDeleted);

            // Takes up an already active connection, so the panel works without waiting for a
            // connection change.
            if (ServiceManager.Connections.CurrentConnection != null)
                this.ConnectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;
            lbObjectType.SendToBack();
        }


        /// <summary>
        /// Acts only when the deleted node is the data connection of the current provider. The
        /// provider stays cached in findObjectHash for reuse, but the panel is disabled and its
        /// owner text and type list are emptied until ConnectionSupport is set again.
        /// </summary>
        private void Connections_NodeDeleted(object sender, NodeEventArgs e)
        {
            if ((findObjectProvider != null) && 
                (findObjectProvider.ConnectionSupport != null) && 
                (findObjectProvider.ConnectionSupport.DataConnection == e.Node))
            {
                findObjectProvider = null;

                btStart.Enabled = false;
                this.cbOwner.Text = ownerString = string.Empty;
                this.cbOwner.Refresh();
                this.lvListView.Items.Clear();
            }
        }

        public static Control FindObjectsCreator()
        {
            return new FindObjectControl();
        }

		static IToolWindow findObjectWindow = null;

		/// <summary>
		/// ProcessKeyPreview uses this window to hide the panel on Escape; assigning a window also
		/// makes it start hidden.
		/// </summary>
		public static IToolWindow FindObjectWindow
		{
			get { return findObjectWindow; }
			set
			{
				findObjectWindow = value;
				if (findObjectWindow != null)
					findObjectWindow.DefaultVisibility = WindowVisibility.Hidden;
			}
		}

		public override Size FloatingSize
		{
			// The width is fixed. The height follows btStart's bottom, which moves as the panels
			// expand or collapse, plus the measured gap plus 10.
			get { return new System.Drawing.Size(258, btStart.Bottom + this.itemAreaHeight + 10);}
		}

        /// <summary>
        /// Clearing Tag makes the next popup rebuild the database list. A non-empty value becomes
        /// the only selected database. An empty value leaves the selection empty unless the panel
        /// is visible and focusable, or ConnectOnActivate is set; in that case the connection's own
        /// database is selected if it has one, and otherwise ownerString is the empty join of the
        /// cleared list. Exceptions from the connection are reported and turn ConnectOnActivate
        /// off.
        /// </summary>
        public string InitialDatabase
        {
            get { return initialDatabase; }
            set 
            {
                lbxDatabases.Tag = null;
                lbxDatabases.Items.Clear();
                this.initialDatabase = value;
                databases.Clear();

                this.cbOwner.Text = this.ownerString = string.Empty;
                
                if (value != string.Empty)
                {
                    databases.Add(value);
                    ownerString = JoinStrings();
                    cbOwner.Text = ownerString;                    
                }
                else
                    if ((this.Visible && this.CanFocus) || connectOnActivate)
                    {
                        try
                        {
                            if (ConnectionSupport.Database != string.Empty)
                            {
                                ownerString = ConnectionSupport.Database;
                                databases.Add(ConnectionSupport.Database);
                            }
                            else
                                ownerString = JoinStrings();
                            cbOwner.Text = ownerString;
                        }
                        catch (Exception e)
                        {
                            this.connectOnActivate = false;
                            ServiceManager.HandleException(this, e);
                        }
                    }
            }
        }

        public IDbObjectFindProvider GetProvider(Guid guidId)
        {
            // Hashtable's indexer yields null for a missing key, so an unknown Guid returns null.
            return (IDbObjectFindProvider)findObjectHash[guidId];
        }

        /// <summary>
        /// Joins databases with "; ", so A, B and C become "A; B; C"; an empty list gives an empty
        /// string.
        /// </summary>
        private string JoinStrings()
        {
            System.Text.StringBuilder res = new System.Text.StringBuilder();
            int count = databases.Count;
            for (int i = 0; i < count; i++)
            {
                res.Append(databases[i]);
                if (i < count - 1)
                    res.Append("; ");
            }
            return res.ToString();
        }

        /// <summary>
        /// Accepts the mask only if every backslash escapes one of ?, * or another backslash.
        /// "ab\*c" and "a\\b" pass. "a\b" fails because b is not an operator, and a trailing "\"
        /// fails because nothing follows it. The i++ skips the escaped character, so "\\" counts as
        /// a single escape.
        /// </summary>
        private bool IsValidDataMask(string mask)
        {
            string operators = @"?*\";
            for (int i = 0; i < mask.Length; i++)
            {
                if (mask[i] == '\\')
                    if (i < mask.Length - 1)
                    {
                        if (operators.IndexOf(mask[i + 1]) < 0)
                            return false;
                        i++;
                    }
                    else
                        return false;
            }
            return true;
        }

        /// <summary>
        /// Needs findObjectProvider, which cbOwner_QueryPopUp checks first. The list is built once
        /// per Tag reset from the provider's databases plus any selected name the provider did not
        /// report, so a selection always has an item. Each item is then checked exactly when its
        /// text matches a name in databases, with a case-sensitive match, and the first checked
        /// item in the list's ascending order is selected.
        /// </summary>
        private void FillListBoxDatabases()
        {
            if (lbxDatabases.Tag == null)
            {
                ArrayList strArray = new ArrayList();
                strArray.AddRange(findObjectProvider.GetAvailableDatabases());
                for (int i = 0; i < databases.Count; i++)
                {
                    if (strArray.IndexOf(databases[i]) < 0)
                        strArray.Add(databases[i]);
                }     

                lbxDatabases.Items.Clear();

                for (int i = 0; i < strArray.Count; i++)
                    lbxDatabases.Items.Add(new CheckedListBoxItem(strArray[i].ToString()));
                
                // Marks the list as built; InitialDatabase clears this to force a rebuild.
                lbxDatabases.Tag = true;
            }

            //Marking checked items
            int iWithDatabases, iWithoutDatabases;
            for (iWithoutDatabases = 0; iWithoutDatabases < lbxDatabases.Items.Count; iWithoutDatabases++)
            {
                bool flag = false;                
                for (iWithDatabases = 0; iWithDatabases < databases.Count; iWithDatabases++)
                {
                    if ((string)lbxDatabases.Items[iWithoutDatabases].Value == databases[iWithDatabases])
                    {
                        lbxDatabases.SetItemChecked(iWithoutDatabases, true);
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                    lbxDatabases.SetItemChecked(iWithoutDatabases, false);
            }

            //Selecting and Scrolling 1th Checked Item
            for (int i = 0; i < lbxDatabases.Items.Count; i++)
                if (lbxDatabases.Items[i].CheckState == CheckState.Checked)
                {
                    lbxDatabases.SelectedIndex = i;
                    return;
                }           
        }
        
        /// <summary>
        /// Reconciles one type entry with the provider's mask. An entry is matched by both its text
        /// and its FindObjectType tag. It is added when MiscUtils.GetBit reports ot in all_types
        /// and the entry is missing, and removed when the type is absent but the entry exists. An
        /// entry that is both present and reported is kept with its check state.
        /// </summary>
        private void AddItem(FindObjectType ot, int all_types, string name, int image_index)
        {
            ListViewItem item = null;
            foreach (ListViewItem i in lvListView.Items)
                if (i.Text == name && (FindObjectType) i.Tag == ot)
                {
                    item = i;
                    break;
                }

            if (MiscUtils.GetBit((int)ot, all_types) && (item == null))
            {
                item = new ListViewItem(name, ServiceManager.ImageRepository.GetImageIndex(image_index));
                item.Tag = ot;
                lvListView.Items.Add(item);
            }
            else
                if (!MiscUtils.GetBit((int)ot, all_types) && (item != null))
                    lvListView.Items.Remove(item);
        }

        private void FillListView()
        {
            bool firstFill = lvListView.Items.Count == 0;
            // While the list is hidden it is updated without showing each step; making it visible
            // again triggers lvListView_VisibleChanged, which lays the items out once.
            lvListView.Visible = false;

            int types = (int)findObjectProvider.GetSearchObjectTypes();
            AddItem(FindObjectType.Tables, types, GlossaryRes.Tables, 2);
            AddItem(FindObjectType.Views, types, GlossaryRes.Views, 3);
            AddItem(FindObjectType.Synonyms, types, GlossaryRes.Synonyms, 17);
            AddItem(FindObjectType.Sequences, types, GlossaryRes.Sequences, 21);
            AddItem(FindObjectType.Packages, types, GlossaryRes.Packages, 22);
            AddItem(FindObjectType.Procedures, types, GlossaryRes.Procedures, 10);
            AddItem(FindObjectType.Functions, types, GlossaryRes.Functions, 11);
            AddItem(FindObjectType.Triggers, types, GlossaryRes.Triggers, 9);
            AddItem(FindObjectType.ArrayTypes, types, GlossaryRes.ArrayTypes, 16);
            AddItem(FindObjectType.ObjectTypes, types, GlossaryRes.ObjectTypes, 16);
            AddItem(FindObjectType.TableTypes, types, GlossaryRes.TableTypes, 16);
            AddItem(FindObjectType.TypeBodies, types, GlossaryRes.TypeBodies, 32);
            AddItem(FindObjectType.MaterializedViews, types, GlossaryRes.MaterializedViews, 28);
            AddItem(FindObjectType.MaterializedViewLogs, types, GlossaryRes.MaterializedViewLogs, 29);
            AddItem(FindObjectType.Columns, types, GlossaryRes.Columns, 4);
            AddItem(FindObjectType.Indexes, types, GlossaryRes.Indexes, 8);
            AddItem(FindObjectType.Constraints, types, GlossaryRes.Constraints, 15);
            AddItem(FindObjectType.PackageBodies, types, GlossaryRes.PackageBodies, 31);
            AddItem(FindObjectType.Events, types, GlossaryRes.Events, 33);
            AddItem(FindObjectType.Udfs, types, GlossaryRes.Udfs, 11);

            // On the first fill nothing is checked yet. Checking select-all then checks every type
            // and builds findObjectTypes through chkSelectAll_CheckedChanged.
            if (firstFill && lvListView.CheckedItems.Count == 0)
                chkSelectAll.Checked = true;

            lvListView.Visible = true;
        }

        private void InitLocalization()
		{
			this.btStart.Text = JallaRel.DbTools.CommonRes.FindObjectControl_btStartText;
			this.rbFullTextSearch.Text = JallaRel.DbTools.CommonRes.FindObjectControl_rbFullTextSearchText;
			this.rbDataSearch.Text = JallaRel.DbTools.CommonRes.FindObjectControl_rbDataSearchText;
			this.rbSimpleSearch.Text = JallaRel.DbTools.CommonRes.FindObjectControl_rbSimpleSearchText;
			this.lbFindWhat.Text = JallaRel.DbTools.CommonRes.FindObjectControl_lbFindWhatText;
			this.exLookIn.Text = JallaRel.DbTools.CommonRes.FindObjectControl_exLookInText;
			this.lbOwner.Text = JallaRel.DbTools.CommonRes.FindObjectControl_lbOwnerText;
            this.chkAllDatabases.Text = JallaRel.DbTools.CommonRes.FindObjectControl_chkAllDatabasesText;
			this.lbName.Text = JallaRel.DbTools.CommonRes.FindObjectControl_lbNameText;
			this.lbObjectType.Text = JallaRel.DbTools.CommonRes.FindObjectControl_lbObjectTypeText;
			this.chkSelectAll.Text = JallaRel.DbTools.CommonRes.FindObjectControl_chkSelectAllText;
			this.chkSourseObjects.Text = JallaRel.DbTools.CommonRes.FindObjectControl_btSourseObjectsText;
			this.exFindOptions.Text = JallaRel.DbTools.CommonRes.FindObjectControl_exFindOptionsText;
			this.chkCase.Text = JallaRel.DbTools.CommonRes.FindObjectControl_chkCaseText;
			this.chkWordWhole.Text = JallaRel.DbTools.CommonRes.FindObjectControl_chkWholeWordText;
			this.chkWildCards.Text = JallaRel.DbTools.CommonRes.FindObjectControl_chkWildCardsText;
			this.chkTextOutput.Text = JallaRel.DbTools.CommonRes.FindObjectControl_chkTextOutputText;
			this.Text = JallaRel.DbTools.CommonRes.FindObjectControl_Text;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// The ConnectionSupport setter stores the field before calling this, so ConnectionSupport
        /// below already refers to the new connection. If creating the provider throws
        /// NotSupportedException or returns null, the method returns early and the controls stay
        /// disabled.
        /// </summary>
        protected void AfterConnectionSupportChange(IDataConnectionSupport connectionSupport)
        {
            if (! findObjectHash.ContainsKey(connectionSupport.Provider))
            {
                try
                {
                    findObjectProvider = (IDbObjectFindProvider)ServiceManager.Providers[connectionSupport.Provider].CreateObject("ObjectFindProvider");
                }
                catch (NotSupportedException)
                {
                    findObjectProvider = null;
                }
                if (findObjectProvider == null)      
                    return;

                findObjectProvider.OperationStart += new EventHandler(findObject_OperationStart);
                findObjectProvider.OperationStop += new EventHandler(findObject_OperationStop);
           
                findObjectHash.Add(connectionSupport.Provider, findObjectProvider);
            }
            else
                findObjectProvider = (IDbObjectFindProvider)findObjectHash[connectionSupport.Provider];

            // These are enabled only once a provider exists.
            this.btStart.Enabled = true;
            this.chkSelectAll.Enabled = true;
            this.chkSourseObjects.Enabled = true;
            this.lvListView.Enabled = true;

            // The cached provider is pointed at the current connection on every change.
            findObjectProvider.ConnectionSupport = connectionSupport;
            this.Text = this.Text + " - [" + ConnectionSupport.DataConnection.Name + "]";

            this.FillListView();
            // Brings select-all in line with the type list after FillListView: all checked gives
            // checked, none checked gives unchecked, and a partial state is left as it is.
            if (lvListView.CheckedItems.Count == lvListView.Items.Count && !chkSelectAll.Checked)
                chkSelectAll.Checked = true;
            else
                if (lvListView.CheckedItems.Count == 0 && chkSelectAll.Checked)
                    chkSelectAll.Checked = false;

            // Seeds the selection with the connection's current database and clears the
            // all-databases box.
            this.InitialDatabase = ConnectionSupport.Database;
            chkAllDatabases.CheckState = CheckState.Unchecked;
        }

        /// <summary>
        /// Reads the four options from the "Tool Windows\Find Object" key under the product key,
        /// and CreateSubKey creates that key if it is missing. UseWildCards defaults to true and
        /// the others to false. Registry failures are traced and swallowed, so the panel still
        /// opens.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
		{
            string keyName = (string)ServiceManager.Globals[ConfigRes.ProductKey];

			RegistryKey key = null;
			try
			{
				key = Registry.CurrentUser.CreateSubKey(keyName + @"Tool Windows\Find Object");
				if (key != null)
				{
					chkTextOutput.Checked = Convert.ToBoolean(key.GetValue("OutputAsText", false));
					chkCase.Checked = Convert.ToBoolean(key.GetValue("MatchCase", false));
					chkWordWhole.Checked = Convert.ToBoolean(key.GetValue("MatchWholeWord", false));
					chkWildCards.Checked = Convert.ToBoolean(key.GetValue("UseWildCards", true));
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			finally
			{
				if (key != null) key.Close();
			}

			try
			{				
				// OpenSubKey returns null when the key is missing, so recent lists are skipped on
				// first use. One MruList is reused for both lists: it is cleared between them, and
				// its MaxCount is taken from each editor's MaxItemCount.
				key = Registry.CurrentUser.OpenSubKey(keyName + @"MRU Lists\Find Object");
        		if (key != null)
				{
					MruList mruListName = new MruList();
					mruListName.MaxCount = this.cbName.Properties.MaxItemCount;
					mruListName.LoadFromRegistry(key, "ObjectName");
					foreach (string value in mruListName.ItemList)
						this.cbName.Properties.Items.Add(value);

					mruListName.ItemList.Clear();
					mruListName.MaxCount = this.cbFindWhat.Properties.MaxItemCount;
					mruListName.LoadFromRegistry(key, "ObjectFindWhat");
					foreach (string value in mruListName.ItemList)
						this.cbFindWhat.Properties.Items.Add(value);
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			finally
			{
				if (key != null) key.Close();
			}
			base.OnHandleCreated(e);
		}

		/// <summary>
		/// Writes the same four options and both recent lists back to the keys OnHandleCreated
		/// reads; the value names must match the ones read there.
		/// </summary>
		protected override void OnHandleDestroyed(EventArgs e)
		{
            string keyName = (string)ServiceManager.Globals[ConfigRes.ProductKey];

			RegistryKey key = null;
			try
			{
				key = Registry.CurrentUser.CreateSubKey(keyName + @"Tool Windows\Find Object");
				if (key != null)
				{
					key.SetValue("MatchCase", chkCase.Checked);
					key.SetValue("MatchWholeWord", chkWordWhole.Checked);
					key.SetValue("UseWildCards", chkWildCards.Checked);
					key.SetValue("OutputAsText", chkTextOutput.Checked);
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			finally
			{
				if (key != null) key.Close();
			}

			try
			{				
				key = Registry.CurrentUser.CreateSubKey(keyName + @"MRU Lists\Find Object");
				if (key != null)
				{
					MruList mruListName = new MruList();
					mruListName.MaxCount = this.cbName.Properties.MaxItemCount;
					foreach (string value in this.cbName.Properties.Items)
						mruListName.AddItem(value);
					
					mruListName.ItemName = "ObjectName";
					mruListName.SaveToRegistry(key, "ObjectName");

					mruListName.ItemList.Clear();
					mruListName.MaxCount = this.cbFindWhat.Properties.MaxItemCount;
					foreach (string value in this.cbFindWhat.Properties.Items)
						mruListName.AddItem(value);
					
					mruListName.ItemName = "ObjectFindWhat";
					mruListName.SaveToRegistry(key, "ObjectFindWhat");
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			finally
			{
				if (key != null) key.Close();
			}

			base.OnHandleDestroyed(e);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Enter makes btStart the active control before base handling runs.
			if (keyData == Keys.Enter)
				ActiveControl = btStart;
			return base.ProcessDialogKey (keyData);
		}
		
		/// <summary>
		/// While any dropdown is open, returning false leaves the key to the popup. Escape hides
		/// the window only when it is floating. Enter calls btStart_Click, which either starts a
		/// search or cancels the running one, depending on the button text.
		/// </summary>
		protected override bool ProcessKeyPreview(ref Message m)
		{
			if (cbFindWhat.IsPopupOpen || cbName.IsPopupOpen || cbOwner.IsPopupOpen)
				return false;

			if (m.Msg == (int)IdeWindowMessage.WM_KEYDOWN)
			{
				if (((int)m.WParam) == (int)Keys.Escape && FindObjectWindow.IsFloating)
				{
					FindObjectWindow.Visible = false; 
					return true;
				}
				
				if (((int)m.WParam) == (int)Keys.Enter)
				{
					btStart.Focus();
					btStart_Click(btStart, EventArgs.Empty);
					return true;
				}
			}
			return base.ProcessKeyPreview (ref m);
		}

        #region IToolWindowControl Members

        public bool AllowChangeConnection
        {
            get { return true; }
        }

        public bool ConnectOnActivate
        {
            get { return connectOnActivate; }
            set { connectOnActivate = value; }
        }

        /// <summary>
        /// The setter first disables the type controls and Start. Only AfterConnectionSupportChange
        /// enables them again, and only once it has a provider, so a null connection or an
        /// unsupported provider leaves the panel disabled.
        /// </summary>
        public IDataConnectionSupport ConnectionSupport
        {
            get { return connectionSupport; }
            set 
            {
                connectionSupport = value;
                chkSelectAll.Enabled = false;
                chkSourseObjects.Enabled = false;
                lvListView.Enabled = false;
                btStart.Enabled = false;

                if (connectionSupport != null)
                    AfterConnectionSupportChange(connectionSupport);
            }
        }

        public Guid Provider
        {
            get { return Guid.Empty; }
        }

        /// <summary>
        /// A running search is cancelled only when the connection is being deleted; a plain switch
        /// of connection lets it continue.
        /// </summary>
        public void OnConnectionChanging(bool deleting)
        {
            if (deleting)
                if (findObjectProvider != null)
                    findObjectProvider.CancelOperation();
        }

        public void OnClosing()
        {
        }

        #endregion

        #region Initialize Components

        /// <summary>
        /// Designer layout and event wiring. cbName starts disabled to match rbSimpleSearch
        /// starting checked, and btStart, the type list, select-all and the source-objects button
        /// start disabled until a provider is found.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkTextOutput = new System.Windows.Forms.CheckBox();
            this.chkWordWhole = new System.Windows.Forms.CheckBox();
            this.chkCase = new System.Windows.Forms.CheckBox();
            this.chkWildCards = new System.Windows.Forms.CheckBox();
            this.cbOwner = new DevExpress.XtraEditors.PopupContainerEdit();
            this.popupDatabases = new DevExpress.XtraEditors.PopupContainerControl();
            this.chkAllDatabases = new System.Windows.Forms.CheckBox();
            this.lbxDatabases = new DevExpress.XtraEditors.CheckedListBoxControl();
            this.cbName = new DevExpress.XtraEditors.MRUEdit();
            this.lbName = new System.Windows.Forms.Label();
            this.btStart = new System.Windows.Forms.Button();
            this.cbFindWhat = new DevExpress.XtraEditors.MRUEdit();
            this.rbDataSearch = new System.Windows.Forms.RadioButton();
            this.rbFullTextSearch = new System.Windows.Forms.RadioButton();
            this.rbSimpleSearch = new System.Windows.Forms.RadioButton();
            this.lbFindWhat = new System.Windows.Forms.Label();
            this.lbOwner = new System.Windows.Forms.Label();
            this.chkSourseObjects = new System.Windows.Forms.Button();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.lbObjectType = new System.Windows.Forms.Label();
            this.exFindOptions = new JallaRel.DbTools.Controls.ExpandableControl();
            this.exLookIn = new JallaRel.DbTools.Controls.ExpandableControl();
            this.lvListView = new System.Windows.Forms.ListView();
            ((System.ComponentModel.ISupportInitialize)(this.cbOwner.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupDatabases)).BeginInit();
            this.popupDatabases.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lbxDatabases)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFindWhat.Properties)).BeginInit();
            this.exFindOptions.SuspendLayout();
            this.exLookIn.SuspendLayout();
            this.SuspendLayout();
            // 
            // btStart
            // 
            this.btStart.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Right;
            this.btStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btStart.Location = new System.Drawing.Point(142, 517);
            this.btStart.Name = "btStart";
            this.btStart.Size = new System.Drawing.Size(112, 23);
            this.btStart.TabIndex = 7;
            this.btStart.Enabled = false;
            this.btStart.Click += new System.EventHandler(this.btStart_Click);
            // 
            // cbFindWhat
            // 
            this.cbFindWhat.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbFindWhat.EditValue = "";
            this.cbFindWhat.Enabled = true;
            this.cbFindWhat.Location = new System.Drawing.Point(8, 24);
            this.cbFindWhat.Name = "cbFindWhat";
            this.cbFindWhat.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                                new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbFindWhat.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.cbFindWhat.Properties.CaseSensitiveSearch = true;
            this.cbFindWhat.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbFindWhat.Properties.MaxItemCount = 20;
            this.cbFindWhat.Size = new System.Drawing.Size(256, 20);
            this.cbFindWhat.TabIndex = 1;
            // 
            // rbSimpleSearch
            // 
            this.rbSimpleSearch.Location = new System.Drawing.Point(16, 49);
            this.rbSimpleSearch.Name = "rbFullText";
            this.rbSimpleSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbSimpleSearch.Size = new System.Drawing.Size(224, 16);
            this.rbSimpleSearch.TabIndex = 2;
            this.rbSimpleSearch.Checked = true;
            this.rbSimpleSearch.CheckedChanged += new System.EventHandler(this.rbSimpleSearch_CheckedChanged);
            //
            // rbFullTextSearch
			//
            this.rbFullTextSearch.Location = new System.Drawing.Point(16, 68);
            this.rbFullTextSearch.Name = "rbFullText";
            this.rbFullTextSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbFullTextSearch.Size = new System.Drawing.Size(224, 16);
            this.rbFullTextSearch.TabIndex = 3;
			//
            // rbDataSearch
            //
			this.rbDataSearch.Location = new System.Drawing.Point(16, 87);
            this.rbDataSearch.Name = "rbDataSearch";
            this.rbDataSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbDataSearch.Size = new System.Drawing.Size(224, 16);
            this.rbDataSearch.TabIndex = 4;
            // 
            // lbFindWhat
            // 
            this.lbFindWhat.AutoSize = true;
            this.lbFindWhat.Location = new System.Drawing.Point(10, 7);
            this.lbFindWhat.Name = "lbFindWhat";
            this.lbFindWhat.Size = new System.Drawing.Size(63, 15);
            this.lbFindWhat.TabIndex = 0;
            // 
            // exLookIn
            // 
            this.exLookIn.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.exLookIn.CollapsedHeight = 20;
            this.exLookIn.Controls.Add(this.cbOwner);
            this.exLookIn.Controls.Add(this.cbName);
            this.exLookIn.Controls.Add(this.lbName);
            this.exLookIn.Controls.Add(this.lbOwner);
            this.exLookIn.Controls.Add(this.lbObjectType);
            this.exLookIn.Controls.Add(this.lvListView);
            this.exLookIn.Controls.Add(this.chkSelectAll);
            this.exLookIn.Controls.Add(this.chkSourseObjects);
            this.exLookIn.Location = new System.Drawing.Point(8, 110);
            this.exLookIn.Name = "exLookIn";
            this.exLookIn.Size = new System.Drawing.Size(256, 290);
            this.exLookIn.TabIndex = 5;
            this.exLookIn.Collapse += this.exEventHandler;
            this.exLookIn.Expand += this.exEventHandler;
            // 
            // lbOwner
            // 
            this.lbOwner.AutoSize = true;
            this.lbOwner.Location = new System.Drawing.Point(8, 20);
            this.lbOwner.Name = "lbOwner";
            this.lbOwner.Size = new System.Drawing.Size(44, 17);
            this.lbOwner.TabIndex = 0;
            // 
            // cbOwner
            // 
            this.cbOwner.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbOwner.EditValue = "";
            this.cbOwner.Location = new System.Drawing.Point(8, 35);
            this.cbOwner.Name = "cbOwner";
            this.cbOwner.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbOwner.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.cbOwner.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbOwner.Properties.PopupControl = this.popupDatabases;
            this.cbOwner.Properties.ValidateOnEnterKey = true;
            this.cbOwner.Size = new System.Drawing.Size(240, 20);
            this.cbOwner.TabIndex = 1;
            this.cbOwner.QueryResultValue += new DevExpress.XtraEditors.Controls.QueryResultValueEventHandler(this.cbOwner_QueryResultValue);
            this.cbOwner.QueryDisplayText += new DevExpress.XtraEditors.Controls.QueryDisplayTextEventHandler(this.cbOwner_QueryDisplayText);
            this.cbOwner.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.cbOwner_QueryPopUp);
            // 
            // popupDatabases
            // 
            this.popupDatabases.Controls.Add(this.chkAllDatabases);
            this.popupDatabases.Controls.Add(this.lbxDatabases);
            this.popupDatabases.Location = new System.Drawing.Point(96, 16);
            this.popupDatabases.Name = "popupDatabases";
            this.popupDatabases.Size = new System.Drawing.Size(240, 136);
            this.popupDatabases.TabIndex = 0;
            // 
            // chkAllDatabases
            // 
            this.chkAllDatabases.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAllDatabases.Location = new System.Drawing.Point(8, 4);
            this.chkAllDatabases.Name = "chkAllDatabases";
            this.chkAllDatabases.Size = new System.Drawing.Size(200, 16);
            this.chkAllDatabases.TabIndex = 1;
            this.chkAllDatabases.Click += new System.EventHandler(this.chkAllDatabases_Click);
            // 
            // lbxDatabases
            // 
            this.lbxDatabases.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left |
                System.Windows.Forms.AnchorStyles.Right;
            this.lbxDatabases.CheckOnClick = true;
            this.lbxDatabases.ItemHeight = 15;
            this.lbxDatabases.Location = new System.Drawing.Point(4, 24);
            this.lbxDatabases.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.lbxDatabases.LookAndFeel.UseDefaultLookAndFeel = false;
            this.lbxDatabases.Name = "lbxDatabases";
            this.lbxDatabases.Size = new System.Drawing.Size(235, 108);
            this.lbxDatabases.SortOrder = System.Windows.Forms.SortOrder.Ascending;
            this.lbxDatabases.TabIndex = 0;
            this.lbxDatabases.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.lbxDatabases_ItemCheck);
            // 
            // lbName
            // 
            this.lbName.AutoSize = true;
            this.lbName.Location = new System.Drawing.Point(8, 62);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(37, 16);
            this.lbName.TabIndex = 0;
            // 
            // cbName
            // 
            this.cbName.EditValue = "";
            this.cbName.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbName.Location = new System.Drawing.Point(8, 78);
            this.cbName.Name = "cbName";
            this.cbName.Enabled = false;
            this.cbName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
                                                                                                            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbName.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.cbName.Properties.CaseSensitiveSearch = true;
            this.cbName.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.cbName.Properties.MaxItemCount = 20;
            this.cbName.Size = new System.Drawing.Size(240, 20);
            this.cbName.TabIndex = 2;
            // 
            // lbObjectType
            // 
            this.lbObjectType.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lbObjectType.AutoSize = true;
            this.lbObjectType.Location = new System.Drawing.Point(8, 102);
            this.lbObjectType.Name = "lbObjectType";
            this.lbObjectType.Size = new System.Drawing.Size(240, 16);
            this.lbObjectType.TabIndex = 0;
            // 
            // lvListView
            // 
            this.lvListView.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lvListView.AutoArrange = true;
            this.lvListView.CheckBoxes = true;
            this.lvListView.HideSelection = false;
            this.lvListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvListView.TabIndex = 1;
            this.lvListView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lvListView.Location = new System.Drawing.Point(8, 120);
            this.lvListView.Name = "lvListView";
            this.lvListView.Size = new System.Drawing.Size(240, 133);
            this.lvListView.View = System.Windows.Forms.View.List;
            this.lvListView.TabIndex = 3;
            this.lvListView.Enabled = false;
            this.lvListView.VisibleChanged += new System.EventHandler(this.lvListView_VisibleChanged);
            this.lvListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvListView_ItemCheck);
            this.lvListView.Resize += new System.EventHandler(this.lvListView_Resize);
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.chkSelectAll.Location = new System.Drawing.Point(18, 254);
            this.chkSelectAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.chkSelectAll.Size = new System.Drawing.Size(115, 32);
            this.chkSelectAll.TabIndex = 5;
            this.chkSelectAll.Enabled = false;
            this.chkSelectAll.CheckedChanged += new System.EventHandler(this.chkSelectAll_CheckedChanged);
            // 
            // chkSourseObjects
            // 
            this.chkSourseObjects.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Right;
            this.chkSourseObjects.Location = new System.Drawing.Point(134, 258);
            this.chkSourseObjects.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSourseObjects.Name = "chkSourseObjects";
            this.chkSourseObjects.Size = new System.Drawing.Size(112, 23);
            this.chkSourseObjects.TabIndex = 6;
            this.chkSourseObjects.Enabled = false;
            this.chkSourseObjects.Click += new System.EventHandler(this.chkSourseObjects_Click);
            // 
            // exFindOptions
            // 
            this.exFindOptions.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.exFindOptions.CollapsedHeight = 20;
            this.exFindOptions.Controls.Add(this.chkWildCards);
            this.exFindOptions.Controls.Add(this.chkTextOutput);
            this.exFindOptions.Controls.Add(this.chkWordWhole);
            this.exFindOptions.Controls.Add(this.chkCase);
            this.exFindOptions.Location = new System.Drawing.Point(8, 407);
            this.exFindOptions.Name = "exFindOptions";
            this.exFindOptions.Size = new System.Drawing.Size(256, 105);
            this.exFindOptions.TabIndex = 6;
            this.exFindOptions.Expand += this.exEventHandler;
            this.exFindOptions.Collapse += this.exEventHandler;
            // 
            // chkCase
            // 
            this.chkCase.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.chkCase.Location = new System.Drawing.Point(8, 20);
            this.chkCase.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkCase.Name = "chkCase";
            this.chkCase.Size = new System.Drawing.Size(240, 16);
            this.chkCase.TabIndex = 1;
            // 
            // chkWordWhole
            // 
            this.chkWordWhole.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.chkWordWhole.Location = new System.Drawing.Point(8, 40);
            this.chkWordWhole.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkWordWhole.Name = "chkWholWord";
            this.chkWordWhole.Size = new System.Drawing.Size(240, 16);
            this.chkWordWhole.TabIndex = 2;
            // 
            // chkWildCards
            // 
            this.chkWildCards.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.chkWildCards.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkWildCards.Location = new System.Drawing.Point(8, 60);
            this.chkWildCards.Name = "chkWildCards";
            this.chkWildCards.Size = new System.Drawing.Size(240, 16);
            this.chkWildCards.TabIndex = 3;
            // 
            // chkTextOutput
            // 
            this.chkTextOutput.Anchor = System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.chkTextOutput.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkTextOutput.Location = new System.Drawing.Point(8, 80);
            this.chkTextOutput.Name = "chkTextOutput";
            this.chkTextOutput.Size = new System.Drawing.Size(240, 16);
            this.chkTextOutput.TabIndex = 4;
            // 
            // FindObjectControl
            // 
            this.ClientSize = new System.Drawing.Size(270, 545);
            this.Controls.Add(this.exLookIn);
            this.Controls.Add(this.exFindOptions);
            this.Controls.Add(this.btStart);
            this.Controls.Add(this.cbFindWhat);
            this.Controls.Add(this.lbFindWhat);
            this.Controls.Add(this.rbFullTextSearch);
            this.Controls.Add(this.rbDataSearch);
            this.Controls.Add(this.rbSimpleSearch);
            this.Name = "FindObjectsForm";
            ((System.ComponentModel.ISupportInitialize)(this.cbOwner.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupDatabases)).EndInit();
            this.popupDatabases.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lbxDatabases)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFindWhat.Properties)).EndInit();
            this.exFindOptions.ResumeLayout(false);
            this.exLookIn.ResumeLayout(false);
            this.ResumeLayout(false);
		}
        #endregion

        #region ItemsEvents

        /// <summary>
        /// Sets every database check to match the box; flagNotFire keeps lbxDatabases_ItemCheck
        /// from recomputing the tri-state for each item.
        /// </summary>
        private void chkAllDatabases_Click(object sender, System.EventArgs e)
		{
			bool newState = chkAllDatabases.Checked;
			flagNotFire = true;
			for (int i = 0; i < lbxDatabases.Items.Count; i++)
				lbxDatabases.SetItemChecked(i, newState);
			flagNotFire = false;
		}

		/// <summary>
		/// Three-state summary: no checked items gives unchecked, all items checked gives checked,
		/// anything else gives indeterminate. btStart_Click sets CheckAllOwners only for the fully
		/// checked state.
		/// </summary>
		private void lbxDatabases_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
		{
			if (flagNotFire)
				return;

			int count = lbxDatabases.CheckedItems.Count;
			if (count == 0)
			{
				chkAllDatabases.CheckState = CheckState.Unchecked;
				return;
			}
			if (count == lbxDatabases.Items.Count)
			{
				chkAllDatabases.CheckState = CheckState.Checked;
				return;
			}
			chkAllDatabases.CheckState = CheckState.Indeterminate;
		}

		private void cbOwner_QueryDisplayText(object sender, DevExpress.XtraEditors.Controls.QueryDisplayTextEventArgs e)
		{
			// The editor always shows ownerString, whatever its edit value holds.
			e.DisplayText = ownerString;
		}
		
		/// <summary>
		/// Runs when the popup closes, and is also called from cbOwner_QueryPopUp with null
		/// arguments, which it does not use. It rebuilds databases from the checked items in list
		/// order.
		/// </summary>
		private void cbOwner_QueryResultValue(object sender, DevExpress.XtraEditors.Controls.QueryResultValueEventArgs e)
		{
			databases.Clear();
			for (int i = 0; i < lbxDatabases.Items.Count; i++)
			{
				if (lbxDatabases.Items[i].CheckState == CheckState.Checked)
				{
					databases.Add(lbxDatabases.Items[i].ToString());
				}
			}
			ownerString = JoinStrings();
		}

        /// <summary>
        /// The button serves as both Start and Stop. Its text, switched by the provider's
        /// OperationStart and OperationStop events, decides whether a click starts a search or
        /// cancels the running one.
        /// </summary>
        private void btStart_Click(object sender, System.EventArgs e)
        {
            if (btStart.Text == SR.FindObjectForm_StartSearch && btStart.Enabled)
            {
                // With wildcards on, the search text must pass IsValidDataMask.
                if (chkWildCards.Checked && !IsValidDataMask(cbFindWhat.EditValue.ToString()))
                {
                    chkWildCards.Focus();
                    ServiceManager.Messages.ShowWarning(null, string.Format(SR.FindObjectForm_Invalid_DataMask, cbFindWhat.Text));
                    return;
                }

                // Outside a name search, the text must not be empty and, with wildcards on, must
                // not consist only of asterisks. "**" trims to "" and is rejected, while "*a*"
                // passes. A name search accepts empty text.
                if (!rbSimpleSearch.Checked && (cbFindWhat.Text.Trim(new char[] {'*'}) == string.Empty && chkWildCards.Checked || cbFindWhat.Text == string.Empty))
                {
                    cbFindWhat.Focus();
                    ServiceManager.Messages.ShowWarning(null, string.Format(SR.FindObjectForm_Invalid_DataMask, cbFindWhat.Text));
                    return;
                }

                // cbName is enabled only outside a name search, so its mask is checked only then.
                if ((cbName.Enabled) && (!IsValidDataMask(cbName.EditValue.ToString())))
                {
                    cbName.Focus();
                    ServiceManager.Messages.ShowWarning(null, string.Format(SR.FindObjectForm_Invalid_DataMask, cbName.Text));
                    return;
                }

                //Check connectionSupport
                if (cbOwner.Text == string.Empty)
                {
                    // With no database chosen, the connection is opened and its current database
                    // is selected, or every database the provider reports when the connection has
                    // none.
                    ConnectionSupport.Open();
                    if (ConnectionSupport.Database != string.Empty)
                        databases.Add(ConnectionSupport.Database);
                    else
                        databases.AddRange(findObjectProvider.GetAvailableDatabases());

                    this.cbOwner.Properties.BeginInit();
                    this.ownerString = JoinStrings();
                    this.cbOwner.Text = ownerString;
                    this.cbOwner.Refresh();
                    this.cbOwner.Properties.EndInit();
                }

                // The text is still empty when neither source gave a name.
                if (cbOwner.Text == string.Empty)
                {
                    exLookIn.IsExpanded = true;
                    cbOwner.Focus();
                    ServiceManager.Messages.ShowWarning(null, SR.FindObjectForm_No_Database);
                    return;
                }

                if (findObjectTypes == 0)
                {
                    lvListView.Focus();
                    ServiceManager.Messages.ShowWarning(null, SR.FindObjectForm_No_ObjectTypes);
                    return;
                }
                    
                findObjectProvider.FindTypes = findObjectTypes;
                // The struct is declared without new, so every one of its fields must be assigned
                // before it is passed on; a field added to FindOptions needs an assignment here.
                FindOptions options;
                options.OutputAsText = chkTextOutput.Checked;
                options.UseWildCards = chkWildCards.Checked;
                options.MatchCase = chkCase.Checked;
                options.MatchWholeWord = chkWordWhole.Checked;
                // Only a fully checked all-databases box counts; indeterminate does not.
                options.CheckAllOwners = chkAllDatabases.CheckState == CheckState.Checked;
                findObjectProvider.FindOptions = options;

                string[] databases1 = new string[databases.Count];
                for (int i = 0; i < databases.Count; i++)
                    databases1[i] = databases[i];
                findObjectProvider.OwnerObjects = databases1;
                findObjectProvider.FindWhat = cbFindWhat.EditValue.ToString();
                findObjectProvider.NameFilter = cbName.EditValue.ToString();
                string objectTypeDescription;
                if (rbDataSearch.Checked)
                    objectTypeDescription = SR.FindObjectForm_ObjectType_Data;
                else
                    if (rbFullTextSearch.Checked)
                        objectTypeDescription = SR.FindObjectForm_ObjectType_Source;
                    else
                    {
                        objectTypeDescription = SR.FindObjectForm_ObjectType_Name;
                        // A name search filters names by the search text itself, replacing the
                        // value from cbName.
                        findObjectProvider.NameFilter = findObjectProvider.FindWhat;
                    }
                findObjectProvider.StartSearch(objectTypeDescription);
            }
            else
                if (findObjectProvider != null)
                    findObjectProvider.CancelOperation();
        }

        /// <summary>
        /// Moves every control that lies below the panel and overlaps it horizontally by its left
        /// or right edge. The distance is the difference between the expanded and collapsed
        /// heights, upward after a collapse and downward after an expand. For example,
        /// ExpandedHeight 290 and CollapsedHeight 20 move them by 270 pixels. The host is then told
        /// that FloatingSize has changed.
        /// </summary>
        private void exEventHandler_Expand(object sender, System.EventArgs e)
		{
			ExpandableControl ex = sender as ExpandableControl;
			int exHeight = ex.ExpandedHeight - ex.CollapsedHeight;

			foreach (Control c in this.Controls)
				if (c.Top >= ex.Top + ex.Height)
					if ((c.Left >= ex.Left && c.Left <= ex.Left + ex.Width) ||
						(c.Left + c.Width >= ex.Left && c.Left + c.Width <= ex.Left + ex.Width))
						if (!ex.IsExpanded)
							c.Top -= exHeight;
						else
							c.Top += exHeight;

            OnFloatingSizeChanged();
		}

		/// <summary>
		/// Rebuilds findObjectTypes from zero. Only a fully checked box checks every type and sets
		/// every bit; otherwise every item is unchecked and the mask stays zero. The guard stops
		/// lvListView_ItemCheck from running for each item.
		/// </summary>
		private void chkSelectAll_CheckedChanged(object sender, System.EventArgs e)
		{
			if (flagNotFire)
                return;
            flagNotFire = true;

            findObjectTypes = 0;
            foreach (ListViewItem item in lvListView.Items)
			{
                bool flag = chkSelectAll.CheckState == CheckState.Checked;
                item.Checked = flag;
                MiscUtils.SetBit((int)item.Tag, ref findObjectTypes, flag);
            }
			flagNotFire = false;
		}

		/// <summary>
		/// Without a provider there is nothing to list, so the popup is cancelled.
		/// </summary>
		private void cbOwner_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
		{
            //we have not any databases
            if (findObjectProvider == null)
            {
                e.Cancel = true;
                return;
            }
            
            FillListBoxDatabases();
            // Recomputes databases from the checks just applied, which puts the names in list
            // order before ownerString is rebuilt.
            cbOwner_QueryResultValue(null, null);

			ownerString = JoinStrings();
			cbOwner.Text = ownerString;
			popupDatabases.Width = cbOwner.Width;
		}

		/// <summary>
		/// Checks the types that have source code, matched by their display text, and unchecks the
		/// rest. Each change raises lvListView_ItemCheck while the guard is off, which keeps
		/// findObjectTypes in step. Select-all then gets its three-state value from the count.
		/// </summary>
		private void chkSourseObjects_Click(object sender, System.EventArgs e)
		{
			if (flagNotFire)
				return;

			int checkedCount = 0;
			foreach (ListViewItem item in lvListView.Items)
			{
				if (item.Text == GlossaryRes.Triggers || 
					item.Text == GlossaryRes.Functions || 
					item.Text == GlossaryRes.Procedures ||
					item.Text == GlossaryRes.Packages ||
                    item.Text == GlossaryRes.Events ||
                    item.Text == GlossaryRes.PackageBodies ||
                    item.Text == GlossaryRes.ArrayTypes ||
                    item.Text == GlossaryRes.ObjectTypes ||
                    item.Text == GlossaryRes.TableTypes ||
                    item.Text == GlossaryRes.TypeBodies)
				{
					item.Checked = true;
					checkedCount++;
				}
				else
					item.Checked = false;
			}

			if (checkedCount == 0)
				chkSelectAll.CheckState = CheckState.Unchecked;
			else
				if (checkedCount == lvListView.Items.Count)
					chkSelectAll.CheckState = CheckState.Checked;
				else
					chkSelectAll.CheckState = CheckState.Indeterminate;
            flagNotFire = false;
        }

		private void rbSimpleSearch_CheckedChanged(object sender, System.EventArgs e)
		{
			// The name filter applies only to full-text and data searches.
			this.cbName.Enabled = !rbSimpleSearch.Checked;
		}

		private void lvListView_Resize(object sender, System.EventArgs e)
		{
			lvListView.Refresh();
		}

		/// <summary>
		/// Each time the list is shown, passing through LargeIcon to SmallIcon rearranges the
		/// items, and it also replaces the designer's List view.
		/// </summary>
		private void lvListView_VisibleChanged(object sender, System.EventArgs e)
		{
			if (lvListView.Visible)
			{
				lvListView.BeginUpdate();
				lvListView.View = System.Windows.Forms.View.LargeIcon;
				lvListView.View = System.Windows.Forms.View.SmallIcon;
				lvListView.EndUpdate();
			}
		}

		/// <summary>
		/// ItemCheck fires before the item's Checked changes, so the loop counts the item in its
		/// old state and the starting value of 1 or -1 corrects for that. With 5 types and 3
		/// checked, checking a fourth gives 1 + 3 = 4, which is indeterminate; unchecking one gives
		/// -1 + 3 = 2. Checking the last unchecked type gives 5, which is checked.
		/// </summary>
		private void lvListView_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			if (flagNotFire) 
				return;

            // The mask bit is updated before the guard is raised, so it changes even though
            // select-all is adjusted under the guard.
            JallaRel.DbTools.Utils.MiscUtils.SetBit((int) lvListView.Items[e.Index].Tag, ref findObjectTypes, (e.NewValue == CheckState.Checked));

			//if flagNotFire=true event lvListView_ItemCheck terminates
			flagNotFire = true;

			int selectCount = (e.NewValue == CheckState.Checked) ? 1 : -1;
			
			foreach (ListViewItem item in lvListView.Items)
				if (item != null && item.Checked)
					selectCount++;

			// These changes happen under the guard, so chkSelectAll_CheckedChanged does not
			// recheck or uncheck every type.
			if (selectCount <= 0)
				chkSelectAll.Checked = false;
			else
				if (selectCount < lvListView.Items.Count)
					chkSelectAll.CheckState = CheckState.Indeterminate;
				else
					chkSelectAll.CheckState = CheckState.Checked;
			flagNotFire = false;
        }


        private void findObject_OperationStart(object sender, EventArgs e)
        {
            // Switching the label makes the next click on btStart cancel the search instead of
            // starting one.
            btStart.Text = SR.FindObjectForm_StopSearch;
        }

        private void findObject_OperationStop(object sender, EventArgs e)
        {
            // Restoring the Start label makes the next click start a new search.
            btStart.Text = SR.FindObjectForm_StartSearch;
        }
        #endregion
	}
}
