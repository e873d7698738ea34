/*
 * A dockable find window that gathers search text, a search mode (object name, full text or data),
 * a set of databases and a set of object types, then hands them to an IDbObjectFindProvider and
 * starts its search. Assigning DataConnectionSupport binds a provider, which is created once per
 * connection provider and cached in m_htFindProviders. Binding also subscribes to the provider's
 * start and stop events, which switch the start button between find and stop, and fills the type
 * list from the provider's type mask. Checked types are kept as bits in m_fSetFindTypesFlag and
 * checked databases in m_lstOwners; m_fFlagSetAll stops the select-all and per-item check handlers
 * from re-entering each other. Option checkboxes and recent-entry lists are read from the current
 * user's registry when the handle is created and written back when it is destroyed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Basic;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Scripting;
using JallaRel.DataUtilities;
using Microsoft.Win32;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

internal partial class FindObjectsForm : ToolWindowBase, IFindObjectControl
{
	/// <summary>
	/// Win32 key-down message id, compared with Message.Msg in ProcessKeyPreview.
	/// </summary>
	private const int WM_KEYDOWN = 0x0100;

	// Constructors

	public FindObjectsForm()
	{
		m_databaseDescription = string.Empty;
		
		m_fFlagSetAll = false;
		m_fSetFindTypesFlag = 0;
		
		_fEnableExistsState = false;

		m_lstOwners = new DatabaseList();

		_strInitialDatabase = null;
		
		m_fm = null;

		SetDockPosition(DockPosition.Floating);
		
		m_htFindProviders = new Hashtable();
		
		// Created before InitializeComponent because that method subscribes this handler to both
		// panels' Expanded and ExpandedCompleted events; subscribing a null delegate adds nothing,
		// so the panels would then stop moving the controls below them.
		m_ehExpanded = new EventHandler(OnExtendedEvent);

		InitializeComponent();
		InitializeTexts();

		m_szGeom = this.Size;

		// Replaces the localized caption set by InitializeTexts, because OnStartStopClick only
		// starts a search when the button text equals FindNowText.
		btStart.Text = ResourceText.FindNowText();

		exFindOptions.SetControl (this);
		exLookIn.SetControl (this);

		exFindOptions.Text = ResourceText.FindOptionsText();
		exLookIn.Text = ResourceText.LookInText();

		// Gap between the bottom of the start button and the form's bottom edge, added back by
		// PreferredSize. For example, a 545 pixel form with the button ending at 517 + 23 = 540
		// gives 5. Math.Abs keeps the value positive if the button runs past the edge.
		m_nGeomFlag = Math.Abs (this.Size.Height - (btStart.Location.Y + btStart.Height));

		exLookIn.SetExpandState (false);
		exFindOptions.SetExpandState (false);

		if (!ServiceManager.DesignMode)
			ControlStyler.Apply (this, ServiceManager.Windows.Style);

		// Lets OnNodeDelete drop the provider when its connection node is removed.
		ServiceManager.Connections.NodeDeleted += new NodeEventHandler (OnNodeDelete);

		// The setter disables the search controls first; BindConnection enables them again only if
		// it obtains a provider.
		if (ServiceManager.Connections.CurrentConnection != null)
			DataConnectionSupport = ServiceManager.Connections.CurrentConnection.ConnectionSupport;

		lbObjectType.SendToBack();
	}

	// Static members
	public static new Control CreateControl()
	{
		return new FindObjectsForm();
	}

	/// <summary>
	/// Static, so one host window is shared by every instance. ProcessKeyPreview reads it when Esc
	/// is pressed, so it must be assigned before then.
	/// </summary>
	public static IToolWindow ToolWindow
	{
		get { return m_twInstance; }
		set { m_twInstance = value; }
	}

	// Properties
	public override Size PreferredSize
	{
		// Fixed width of 258; the height ends 10 pixels plus the constructor's measured gap below
		// the start button, so the size follows the button as the panels move it.
		get { return new Size (258, btStart.Bottom + m_nGeomFlag + 10); }
	}

	string IFindObjectControl.InitialDatabase
	{
		get { return _strInitialDatabase; }
		set 
		{
			// Clearing Tag makes FillDatabaseNames rebuild the popup list from the provider on the
			// next popup.
			cbxDatabases.Tag = null;
			cbxDatabases.Items.Clear();

			_strInitialDatabase = value;
			m_lstOwners.Clear();

			// A null value is treated the same as an empty one.
			if (!string.IsNullOrEmpty(value))
			{
				// A named database becomes the only owner, so the editor shows just that name.
				m_lstOwners.Add(value);
				m_databaseDescription = GetCheckedDatabasesNames();
				cbOwner.Text = m_databaseDescription;
			}
			else
			{
				// An empty value loads every available database only when the window can take
				// focus or a populate is pending. Otherwise m_lstOwners stays empty and the editor
				// text is not changed.
				if (this.Visible && this.CanFocus || _fEnableExistsState)
				{
					try
					{
						m_lstOwners.AddRange (Provider.GetAvailableDatabases());
						m_databaseDescription = GetCheckedDatabasesNames();
						cbOwner.Text = m_databaseDescription;
					}
					catch (Exception e)
					{
						// A failed lookup cancels the pending populate, so a later empty
						// assignment does not retry while the window is hidden.
						_fEnableExistsState = false;
						ServiceManager.HandleException (this, e);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the cached provider for the key, or null when none is cached; the Hashtable indexer
	/// returns null for a missing key.
	/// </summary>
	public IDbObjectFindProvider FindProvider (Guid id)
	{
		return (IDbObjectFindProvider)m_htFindProviders[id];
	}

	/// <summary>
	/// Joins the owners with "; ". For example, owners a, b and c give "a; b; c", and an empty list
	/// gives an empty string. That empty string is what OnStartStopClick reports as "no database".
	/// </summary>
	private string GetCheckedDatabasesNames()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		int iCount = m_lstOwners.Count;

		for (int i = 0; i < iCount; i++ )
		{
			sb.Append(m_lstOwners[i]);

			if (i < iCount - 1)
				sb.Append("; ");
		}

		return sb.ToString();
	}

	/// <summary>
	/// Only backslash escapes are checked. A backslash must be followed by ?, * or a second
	/// backslash, and that pair is skipped as a whole. "a\*b" and "a\\" pass, "a\x" fails, and a
	/// trailing single backslash fails. All other characters are accepted.
	/// </summary>
	private bool CheckMaskValidForSearchField(string strMask)
	{
		string validCharacters = "?*\\";

		for (int i = 0; i < strMask.Length; i++)
		{
			char currentCharacter = strMask[i];
			if (currentCharacter == '\\')
			{
				if (i < strMask.Length - 1)
				{
					char nextCharacter = strMask[i + 1];
					if (validCharacters.IndexOf(nextCharacter) < 0)
						return false;

					//Stepping over the character after the '\'
					i++;
				}
				else
				{
					return false;
				}
			}
		}
		return true;
	}

	private void FillDatabaseNames()
	{
		// Tag marks the list as built, so the provider is queried only once until InitialDatabase
		// resets it.
		if(cbxDatabases.Tag == null)
		{
			ArrayList alValues = new ArrayList();
			alValues.AddRange(Provider.GetAvailableDatabases());

			//Add databases that exists in m_lstOwners
			int iCount = m_lstOwners.Count;
			// Owners that the provider did not report are appended, so a preset database still
			// shows up and can be checked.
			for (int i = 0; i < iCount; i++)
			{
				if (alValues.IndexOf(m_lstOwners[i]) < 0)
					alValues.Add(m_lstOwners[i]);
			}

			iCount = alValues.Count;
			for (int i = 0; i < iCount; i++)
				cbxDatabases.Items.Add(new CheckedListBoxItem(alValues[i].ToString()));

			cbxDatabases.Tag = true;
		}

		int cbxDatabasesCount = cbxDatabases.Items.Count;

		for (int i = 0; i < cbxDatabasesCount; i++)
		{
		    bool checkState = false;

		    // Checks each item that matches an owner by exact string comparison. SetItemChecked
		    // raises ItemCheck, which updates the all-databases box.
		    for (int k = 0; k < m_lstOwners.Count; k++)
		    {
		        string o1 = (string) cbxDatabases.Items[i].Value;
		        string o2 =  m_lstOwners[k];
		        if(o1 == o2)
			    {
			        cbxDatabases.SetItemChecked(i, true);
			        checkState = true;
			        break;
			    }
		    }
            // Items not among the owners are checked only when there are no owners. With an empty
            // owner list every database starts checked; otherwise unmatched items are unchecked.
            if (!checkState)
                cbxDatabases.SetItemChecked(i, m_lstOwners.Count == 0 ? true : false);
		}

	    // Selects the first checked item in the list's ascending sort order.
	    for (int j = 0; j < cbxDatabases.Items.Count; j++)
	    {
	        if(cbxDatabases.Items[j].CheckState == CheckState.Checked)
	        {
	            cbxDatabases.SelectedIndex = j;
	            break;
	        }
	    }
	}

	private void FillObjectTypes()
	{
		// The list is hidden while it is rebuilt. Showing it again at the end raises
		// VisibleChanged, and OnListViewLayoutChanged then forces a relayout.
		lvListView.Visible = false;
		lvListView.Clear();
		ListViewItem item;

		// Each type below is listed only when its bit is set in the provider's mask. Its Tag holds
		// the FindObjectType value that the check handlers turn into bits of m_fSetFindTypesFlag.
		int iMask = (int)Provider.GetSearchObjectTypes();

		// SCHEMA PARTS
		if (FlagHelper.IsFlagSet((int)FindObjectType.TBSchemaParts, iMask))
		{
			item = lvListView.Items.Add(ResourceText.SchemaPartsType(), ObjectImages.GetImageIndex(2));
			item.Tag = FindObjectType.TBSchemaParts;
		}

		// TABLE
		if (FlagHelper.IsFlagSet((int)FindObjectType.TABLE, iMask))
		{
			item = lvListView.Items.Add(ResourceText.TableType(), ObjectImages.GetImageIndex(3));
			item.Tag = FindObjectType.TABLE;
		}

		// COLUMN
		if (FlagHelper.IsFlagSet((int)FindObjectType.COLUMN, iMask))
		{
			item = lvListView.Items.Add(ResourceText.ColumnType(), ObjectImages.GetImageIndex(17));
			item.Tag = FindObjectType.COLUMN;
		}

		// INDEX
		if (FlagHelper.IsFlagSet((int)FindObjectType.INDEX, iMask))
		{
			item = lvListView.Items.Add(ResourceText.IndexType(), ObjectImages.GetImageIndex(21));
			item.Tag = FindObjectType.INDEX;
		}

		// FUNCTION
		if (FlagHelper.IsFlagSet((int)FindObjectType.FUNCTION, iMask))
		{
			item = lvListView.Items.Add(ResourceText.FunctionType(), ObjectImages.GetImageIndex(22));
			item.Tag = FindObjectType.FUNCTION;
		}

		// STORED PROCEDURE
		if (FlagHelper.IsFlagSet((int)FindObjectType.PROCEDURE, iMask))
		{
			item = lvListView.Items.Add(ResourceText.ProcedureType(), ObjectImages.GetImageIndex(10));
			item.Tag = FindObjectType.PROCEDURE;
		}

		// VIEW
		if (FlagHelper.IsFlagSet((int)FindObjectType.VIEW, iMask))
		{
			item = lvListView.Items.Add(ResourceText.ViewType(), ObjectImages.GetImageIndex(11));
			item.Tag = FindObjectType.VIEW;
		}

		// PREDICATE FUNCTION
		if (FlagHelper.IsFlagSet((int)FindObjectType.PREDICATE_FUNCTION, iMask))
		{
			item = lvListView.Items.Add(ResourceText.PredicateFunctionType(), ObjectImages.GetImageIndex(9));
			item.Tag = FindObjectType.PREDICATE_FUNCTION;
		}

		// DOMAIN
		if (FlagHelper.IsFlagSet((int)FindObjectType.DOMAIN, iMask))
		{
			item = lvListView.Items.Add(ResourceText.DomainType(), ObjectImages.GetImageIndex(16));
			item.Tag = FindObjectType.DOMAIN;
		}

		// EXCEPTION
		if (FlagHelper.IsFlagSet((int)FindObjectType.EXCEPTION, iMask))
		{
			item = lvListView.Items.Add(ResourceText.ExceptionType(), ObjectImages.GetImageIndex(16));
			item.Tag = FindObjectType.EXCEPTION;
		}

		// SYNONYM
		if (FlagHelper.IsFlagSet((int)FindObjectType.SYNONYM, iMask))
		{
			item = lvListView.Items.Add(ResourceText.SynonymType(), ObjectImages.GetImageIndex(16));
			item.Tag = FindObjectType.SYNONYM;
		}

		// TABLE CONSTRAINT
		if (FlagHelper.IsFlagSet((int)FindObjectType.TABLECONSTRAINT, iMask))
		{
			item = lvListView.Items.Add(ResourceText.ConstraintType(), ObjectImages.GetImageIndex(28));
			item.Tag = FindObjectType.TABLECONSTRAINT;
		}

		// DATABASE
		if (FlagHelper.IsFlagSet((int)FindObjectType.DATABASE, iMask))
		{
			item = lvListView.Items.Add(ResourceText.DatabaseType(), ObjectImages.GetImageIndex(29));
			item.Tag = FindObjectType.DATABASE;
		}

		// ROLE
		if (FlagHelper.IsFlagSet((int)FindObjectType.ROLE, iMask))
		{
			item = lvListView.Items.Add(ResourceText.RoleType(), ObjectImages.GetImageIndex(4));
			item.Tag = FindObjectType.ROLE;
		}

		// USER
		if (FlagHelper.IsFlagSet((int)FindObjectType.USER, iMask))
		{
			item = lvListView.Items.Add(ResourceText.UserType(), ObjectImages.GetImageIndex(8));
			item.Tag = FindObjectType.USER;
		}

		// SYSTEM
		if (FlagHelper.IsFlagSet((int)FindObjectType.SYSTEM, iMask))
		{
			item = lvListView.Items.Add(ResourceText.SystemType(), ObjectImages.GetImageIndex(15));
			item.Tag = FindObjectType.SYSTEM;
		}
		
		// QUEUE
		if (FlagHelper.IsFlagSet((int)FindObjectType.QUEUE, iMask))
		{
			item = lvListView.Items.Add(ResourceText.QueueType(), ObjectImages.GetImageIndex(16));
			item.Tag = FindObjectType.QUEUE;
		}
		// SECURITY POLICY
		if (FlagHelper.IsFlagSet((int)FindObjectType.SECURITY_POLICY, iMask))
		{
			item = lvListView.Items.Add(ResourceText.SecurityPolicyType(), ObjectImages.GetImageIndex(31));
			item.Tag = FindObjectType.SECURITY_POLICY;
		}
		// TRIGGER
		if (FlagHelper.IsFlagSet((int)FindObjectType.TRIGGER, iMask))
		{
			item = lvListView.Items.Add(ResourceText.TriggerType(), ObjectImages.GetImageIndex(33));
			item.Tag = FindObjectType.TRIGGER;
		}
		// SEQUENCE
		if (FlagHelper.IsFlagSet((int)FindObjectType.SEQUENCE, iMask))
		{
			item = lvListView.Items.Add(ResourceText.SequenceType(), ObjectImages.GetImageIndex(11));
			item.Tag = FindObjectType.SEQUENCE;
		}

		lvListView.Visible = true;
	}

	// Methods
	protected void BindConnection(IDataConnectionSupport connectionSupport)
	{
		// Providers are cached by connection provider, so the start and stop handlers are attached
		// only once for each provider object.
		if (!m_htFindProviders.ContainsKey(connectionSupport.Provider))
		{
			try
			{
				Provider = (IDbObjectFindProvider)ServiceManager.Providers[connectionSupport.Provider].CreateObject("ObjectFindProvider");
			}
			catch (NotSupportedException)
			{
				// A provider that does not support find leaves Provider null. The method then
				// returns with the search controls still disabled by the DataConnectionSupport
				// setter.
				Provider = null;
			}

			if (Provider == null)
				return;

			Provider.OperationStart += new EventHandler(this.OnProviderOperationStart);
			Provider.OperationStop += new EventHandler(this.OnProviderOperationStop);

			m_htFindProviders.Add(connectionSupport.Provider, Provider);
		}
		else
		{
			Provider = (IDbObjectFindProvider)m_htFindProviders[connectionSupport.Provider];
		}

		btStart.Enabled = true;
		chkSelectAll.Enabled = true;
		chkSourseObjects.Enabled = true;
		lvListView.Enabled = true;

		Provider.ConnectionSupport = connectionSupport;
		// Appends the connection name in brackets to the window caption, for example " - [Local]".
		Text += " - [" + DataConnectionSupport.DataConnection.Name + "]";

		FillObjectTypes();

		// Every offered type starts checked with its bit set. Each li.Checked change also goes
		// through OnListViewItemCheck.
		foreach (ListViewItem li in lvListView.Items)
		{
			FlagHelper.SetFlag((int)li.Tag, ref m_fSetFindTypesFlag, true);
			li.Checked = true;
		}

		// Also true when the provider offers no types, since 0 equals 0.
		chkSelectAll.Checked = lvListView.CheckedItems.Count == lvListView.Items.Count;

		FillDatabaseNames(DataConnectionSupport.Database);

		chkAllDatabases.CheckState = CheckState.Unchecked;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
            if (m_fm != null)
	            m_fm.Dispose();

		base.Dispose( disposing );
	}

	/// <summary>
	/// Loads options with CreateSubKey, which creates the key if it is missing so the defaults
	/// apply: wildcards on, everything else off. Errors are logged and do not stop the handle from
	/// being created. The finally block closes the key before the variable is reused.
	/// </summary>
	protected override void OnHandleCreated(EventArgs e)
	{
		string baseKey = (string)ServiceManager.Globals[DataFormatNames.DataToolsKey];

		//Loading find options from the registry
		RegistryKey key = null;
		try
		{
			key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(baseKey + @"Tool Windows\Find Object");
			if (key != null)
			{
				chkTextOutput.Checked = Convert.ToBoolean(key.GetValue("OutputAsText", false));
				chkCase.Checked = Convert.ToBoolean(key.GetValue("MatchCase", false));
				chkWholWord.Checked = Convert.ToBoolean(key.GetValue("MatchWholeWord", false));
				chkWildCards.Checked = Convert.ToBoolean(key.GetValue("UseWildCards", true));
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log(ex);
		}
		finally
		{
			if (key != null) key.Close();
		}

		//Loading find and look in masks from the registry
		try
		{
			// OpenSubKey returns null when no history has been saved yet, which leaves both
			// dropdowns empty.
			key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(baseKey + @"MRU Lists\Find Object");
			if (key != null)
			{
				RecentItemList l = new RecentItemList();
				l.MaxItemsNumber = cbName.Properties.MaxItemCount;
				l.LoadFromRegistry(key, "ObjectName");
				foreach (string itemStr in l.GetItems())
				{
					cbName.Properties.Items.Add(itemStr);
				}
				// The same list object is reused for the find-what history, so its items are
				// cleared first.
				l.GetItems().Clear();

				l.MaxItemsNumber = cbFindWhat.Properties.MaxItemCount;
				l.LoadFromRegistry(key, "ObjectFindWhat");
				foreach (string itemStr in l.GetItems())
				{
					cbFindWhat.Properties.Items.Add(itemStr);
				}
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log(ex);
		}
		finally
		{
			if (key != null) key.Close();
		}

		base.OnHandleCreated (e);
	}

	/// <summary>
	/// Mirror of OnHandleCreated. SetValue stores each bool as its string form ("True" or "False"),
	/// which Convert.ToBoolean parses back on load.
	/// </summary>
	protected override void OnHandleDestroyed(EventArgs e)
	{
		string baseKey = (string)ServiceManager.Globals[DataFormatNames.DataToolsKey];

		//Saving find options into the registry
		RegistryKey key = null;
		try
		{
			// Write options to the registry
			key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(baseKey + @"Tool Windows\Find Object");
			if (key != null)
			{
				key.SetValue("MatchCase", chkCase.Checked);
				key.SetValue("MatchWholeWord", chkWholWord.Checked);
				key.SetValue("UseWildCards", chkWildCards.Checked);
				key.SetValue("OutputAsText", chkTextOutput.Checked);
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log(ex);
		}
		finally
		{
			if (key != null)
				key.Close();
		}

		//Saving find and look in masks into the registry
		try
		{
			// Both histories go under one key as separate named lists. Each is capped at its
			// dropdown's MaxItemCount, which is 20 here.
			key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(baseKey + @"MRU Lists\Find Object");
			if (key != null)
			{
				RecentItemList l = new RecentItemList();
				l.MaxItemsNumber = cbName.Properties.MaxItemCount;
				foreach (string itemStr in cbName.Properties.Items)
				{
					l.AddItemToList(itemStr);
				}
				l.ActivateList("ObjectName");
				l.SaveToRegistry(key, "ObjectName");
				l.GetItems().Clear();

				l.MaxItemsNumber = cbFindWhat.Properties.MaxItemCount;
				foreach (string itemStr in cbFindWhat.Properties.Items)
				{
					l.AddItemToList(itemStr);
				}
				l.ActivateList("ObjectFindWhat");
				l.SaveToRegistry(key, "ObjectFindWhat");
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.Log(ex);
		}
		finally
		{
			if (key != null)
				key.Close();
		}

		base.OnHandleDestroyed (e);
	}

	protected override bool ProcessDialogKey(Keys keyData)
	{
		if (keyData == Keys.Return)
		{
			// Enter makes the start button the active control before default dialog-key handling
			// runs.
			this.ActiveControl = btStart;
		}

		return base.ProcessDialogKey(keyData);
	}

	protected override bool ProcessKeyPreview(ref Message m)
	{
		// While any dropdown popup is open, keys are not previewed here, so Enter and Esc act on
		// the popup instead of starting a search or hiding the window.
		if (cbFindWhat.IsPopupOpen || cbName.IsPopupOpen || cbOwner.IsPopupOpen)
			return false;

		if (m.Msg == WM_KEYDOWN)
		{
			// Close the window by pressing Esc if it's floating.
			if ((int)m.WParam == (int)Keys.Escape && ToolWindow.IsFloating)
			{
				ToolWindow.Visible = false;
				return true;
			}
			// Activate the search.
			else if ((int)m.WParam == (int)Keys.Enter)
			{
				btStart.Focus();
				// Calls the click handler directly, so Enter also stops a running search, because
				// the handler cancels when the button shows the stop text.
				this.OnStartStopClick(btStart, EventArgs.Empty);

				return true;
			}
		}

		return base.ProcessKeyPreview(ref m);
	}

	private void OnNodeDelete(object sender, NodeEventArgs e)
	{
		// Reacts only when the deleted node is the current provider's connection. The provider
		// stays in the cache, but Provider is cleared and start stays disabled until a new
		// connection is bound.
		if (Provider != null && Provider.ConnectionSupport != null && Provider.ConnectionSupport.DataConnection == e.Node)
		{
			Provider = null;
			btStart.Enabled = false;
			cbOwner.Text = m_databaseDescription = string.Empty;
			cbOwner.Refresh();
			lvListView.Items.Clear();
		}
	}

	public bool AllowsClose
	{
		get { return true; }
	}

	/// <summary>
	/// When set, the InitialDatabase setter loads all databases even while the window is hidden.
	/// </summary>
	public bool IsPopulatePending
	{
		get { return _fEnableExistsState; }
		set { _fEnableExistsState = value; }
	}

	public IDataConnectionSupport DataConnectionSupport
	{
		get { return _connectionSupport; }
		set
		{
			// A null value leaves every search control disabled.
			_connectionSupport = value;

			chkSelectAll.Enabled = false;
			chkSourseObjects.Enabled = false;
			lvListView.Enabled = false;
			btStart.Enabled = false;

			if (null != _connectionSupport)
				BindConnection(_connectionSupport);
		}
	}

	public Guid ProviderId
	{
		get { return Guid.Empty; }
	}

	/// <summary>
	/// Cancels a running search only when antecedent is true and a provider is bound.
	/// </summary>
	public void OnConnectionChanging(bool antecedent)
	{
		if (antecedent && Provider != null)
		{
			Provider.CancelOperation();
		}
	}

	public void OnClosing()
	{}

	/// <summary>
	/// Builds the control tree. The mode radios, find-what box and start button sit on the form;
	/// the database popup editor, name box and type list sit inside exLookIn; the match options sit
	/// inside exFindOptions. OnExtendedEvent relies on this vertical order (exLookIn from y 110,
	/// exFindOptions from 407, button at 517) to shift the lower controls when a panel resizes.
	/// </summary>
	private void InitializeComponent()
	{
		chkTextOutput = new System.Windows.Forms.CheckBox();
		chkWholWord = new System.Windows.Forms.CheckBox();
		chkCase = new System.Windows.Forms.CheckBox();
		chkWildCards = new System.Windows.Forms.CheckBox();
		cbOwner = new PopupContainerEdit();
		popupDatabases = new PopupContainerControl();
		chkAllDatabases = new System.Windows.Forms.CheckBox();
		cbxDatabases = new CheckedListBoxControl();
		cbName = new MRUEdit();
		lbName = new System.Windows.Forms.Label();
		btStart = new System.Windows.Forms.Button();
		cbFindWhat = new MRUEdit();
		rbFullText = new System.Windows.Forms.RadioButton();
		rbDataSearch = new System.Windows.Forms.RadioButton();
		rbObjectName = new System.Windows.Forms.RadioButton();
		lbFindWhat = new System.Windows.Forms.Label();
		lbOwner = new System.Windows.Forms.Label();
		chkSourseObjects = new System.Windows.Forms.Button();
		chkSelectAll = new System.Windows.Forms.CheckBox();
		lbObjectType = new System.Windows.Forms.Label();
		exFindOptions = new CollapsiblePanel();
		exLookIn = new CollapsiblePanel();
		lvListView = new System.Windows.Forms.ListView();

		((ISupportInitialize)(cbOwner.Properties)).BeginInit();
		((ISupportInitialize)(popupDatabases)).BeginInit();
		popupDatabases.SuspendLayout();
		((ISupportInitialize)(cbxDatabases)).BeginInit();
		((ISupportInitialize)(cbName.Properties)).BeginInit();
		((ISupportInitialize)(cbFindWhat.Properties)).BeginInit();
		exFindOptions.SuspendLayout();
		exLookIn.SuspendLayout();

		this.SuspendLayout();

		// 
		// btStart
		// 
		btStart.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
		btStart.FlatStyle = FlatStyle.System;
		btStart.Location = new System.Drawing.Point(142, 517);
		btStart.Name = "btStart";
		btStart.Size = new System.Drawing.Size(112, 23);
		btStart.TabIndex = 7;
		btStart.Enabled = false;
		btStart.Click += new System.EventHandler(this.OnStartStopClick);
		// 
		//cbFindWhat
		//
		cbFindWhat.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		cbFindWhat.EditValue = "";
		cbFindWhat.Enabled = true;
		cbFindWhat.Location = new System.Drawing.Point(8, 24);
		cbFindWhat.Name = "cbFindWhat";
		cbFindWhat.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton(ButtonPredefines.Combo)});
		cbFindWhat.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		cbFindWhat.Properties.CaseSensitiveSearch = true;
		cbFindWhat.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		cbFindWhat.Properties.MaxItemCount = 20;
		cbFindWhat.Size = new System.Drawing.Size(256, 20);
		cbFindWhat.TabIndex = 1;
		// 
		//rbObjectName
		// 
		rbObjectName.Location = new System.Drawing.Point(16, 49);
		rbObjectName.Name = "rbFullText";
		rbObjectName.FlatStyle = FlatStyle.System;
		rbObjectName.Size = new System.Drawing.Size(224, 16);
		rbObjectName.TabIndex = 2;
		rbObjectName.Checked = true;
		rbObjectName.CheckedChanged += new System.EventHandler(this.OnObjectNameTypeCheckedChanged);

		//rbFullText
		//
		rbFullText.Location = new System.Drawing.Point(16, 68);
		rbFullText.Name = "rbFullText";
		rbFullText.FlatStyle = FlatStyle.System;	
		rbFullText.Size = new System.Drawing.Size(224, 16);
		rbFullText.TabIndex = 3;
		// 
		//rbDataSearch
		//
		rbDataSearch.Location = new System.Drawing.Point(16, 87);
		rbDataSearch.Name = "rbDataSearch";
		rbDataSearch.FlatStyle = FlatStyle.System;
		rbDataSearch.Size = new System.Drawing.Size(224, 16);
		rbDataSearch.TabIndex = 4;
		//
		//lbObjectType
		// 
		lbObjectType.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		lbObjectType.AutoSize = true;
		lbObjectType.Location = new System.Drawing.Point(8, 102);
		lbObjectType.Name = "lbObjectType";
		lbObjectType.Size = new System.Drawing.Size(240, 16);
		lbObjectType.TabIndex = 0;
		//
		//lbFindWhat
		// 
		lbFindWhat.AutoSize = true;
		lbFindWhat.Location = new System.Drawing.Point(10, 7);
		lbFindWhat.Name = "lbFindWhat";
		lbFindWhat.Size = new System.Drawing.Size(63, 15);
		lbFindWhat.TabIndex = 0;
		//
		//exLookIn
		//
		exLookIn.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		exLookIn.Caption = 20;
		exLookIn.Controls.Add(cbOwner);
		exLookIn.Controls.Add(cbName);

		exLookIn.Controls.Add(lbName);
		exLookIn.Controls.Add(lbOwner);
		exLookIn.Controls.Add(lbObjectType);
		exLookIn.Controls.Add(lvListView);
		exLookIn.Controls.Add(chkSelectAll);
		exLookIn.Controls.Add(chkSourseObjects);

		exLookIn.Location = new System.Drawing.Point(8, 110);
		exLookIn.Name = "exLookIn";
		exLookIn.Size = new System.Drawing.Size(256, 290);
		exLookIn.TabIndex = 5;
		exLookIn.Expanded += m_ehExpanded;
		exLookIn.ExpandedCompleted += m_ehExpanded;

		lbOwner.AutoSize = true;
		lbOwner.Location = new System.Drawing.Point(8, 20);
		lbOwner.Name = "lbOwner";
		lbOwner.Size = new System.Drawing.Size(44, 17);
		lbOwner.TabIndex = 0;
		// 
		//cbOwner
		// 
		cbOwner.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		cbOwner.EditValue = "";
		cbOwner.Location = new System.Drawing.Point(8, 35);
		cbOwner.Name = "cbOwner";
		cbOwner.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton(ButtonPredefines.Combo)});
		cbOwner.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		cbOwner.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		cbOwner.Properties.PopupControl = popupDatabases;
		cbOwner.Properties.ValidateOnEnterKey = true;
		cbOwner.Size = new System.Drawing.Size(240, 20);
		cbOwner.TabIndex = 1;
		cbOwner.QueryResultValue += new QueryResultValueEventHandler (this.OnCBDBQueryResultValue);
		cbOwner.QueryDisplayText += new QueryDisplayTextEventHandler (this.OnCBDBQueryDisplayText);
		cbOwner.QueryPopUp += new System.ComponentModel.CancelEventHandler (this.OnCBDBQueryPopup);

		// 
		//popupDatabases
		//			
		popupDatabases.Controls.Add(chkAllDatabases);
		popupDatabases.Controls.Add(cbxDatabases);
		popupDatabases.Location = new Point(96, 16);
		popupDatabases.Name = "popupDatabases";
		popupDatabases.Size = new System.Drawing.Size(240, 136);
		popupDatabases.TabIndex = 0;

		// 
		//chkAllDatabases
		// 
		chkAllDatabases.FlatStyle = FlatStyle.System;
		chkAllDatabases.Location = new System.Drawing.Point(8, 4);
		chkAllDatabases.Name = "chkAllDatabases";
		chkAllDatabases.Size = new System.Drawing.Size(200, 16);
		chkAllDatabases.TabIndex = 1;
		chkAllDatabases.Click += new System.EventHandler(this.OnAllDatabasesSelectClick);
		// 
		// cbxDatabases
		// 
		cbxDatabases.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) 
			| AnchorStyles.Right)));
		cbxDatabases.CheckOnClick = true;
		cbxDatabases.ItemHeight = 15;
		cbxDatabases.Location = new System.Drawing.Point(4, 24);
		cbxDatabases.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		cbxDatabases.LookAndFeel.UseDefaultLookAndFeel = false;
		cbxDatabases.Name = "lbxDatabases";
		cbxDatabases.Size = new System.Drawing.Size(235, 108);
		cbxDatabases.TabIndex = 0;
		cbxDatabases.SortOrder = SortOrder.Ascending;
		cbxDatabases.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.OnDatabasesListViewItemCheck);
		// 
		//lbName 
		// 
		lbName.AutoSize = true;
		lbName.Location = new System.Drawing.Point(8, 62);
		lbName.Name = "lbName";
		lbName.Size = new System.Drawing.Size(37, 16);
		lbName.TabIndex = 0;
		// 
		//cbName
		// 
		cbName.EditValue = "";
		cbName.Name = "cbName";
		cbName.Enabled = false;
		cbName.Size = new System.Drawing.Size(240, 20);
		cbName.TabIndex = 2;
		cbName.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		cbName.Location = new System.Drawing.Point(8, 78);
		cbName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {new DevExpress.XtraEditors.Controls.EditorButton(ButtonPredefines.Combo)});
		cbName.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		cbName.Properties.CaseSensitiveSearch = true;
		cbName.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		cbName.Properties.MaxItemCount = 20;
		// 
		// lvListView
		// 

		lvListView.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		lvListView.AutoArrange = true;
		lvListView.CheckBoxes = true;
		lvListView.HideSelection = false;
		lvListView.Sorting = SortOrder.Ascending;
		lvListView.TabIndex = 1;
		lvListView.BorderStyle = BorderStyle.Fixed3D;
		lvListView.Location = new System.Drawing.Point(8, 120);
		lvListView.Name = "lvListView";
		lvListView.SmallImageList = ObjectImages.GetImageList();
		lvListView.Size = new System.Drawing.Size(240, 133);
		lvListView.View = System.Windows.Forms.View.List;
		lvListView.TabIndex = 3;
		lvListView.Enabled = false;
		lvListView.VisibleChanged += new System.EventHandler(this.OnListViewLayoutChanged);
		lvListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnListViewItemCheck);
		lvListView.Resize += new System.EventHandler(this.OnListViewResize);
		// 
		// chkSelectAll
		// 
		chkSelectAll.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		chkSelectAll.Location = new System.Drawing.Point(18, 254);
		chkSelectAll.FlatStyle = FlatStyle.System;
		chkSelectAll.Name = "chkSelectAll";
		chkSelectAll.TextAlign = ContentAlignment.MiddleLeft;
		chkSelectAll.Size = new System.Drawing.Size(115, 32);
		chkSelectAll.TabIndex = 5;
		chkSelectAll.Enabled = false;
		chkSelectAll.CheckedChanged += new System.EventHandler(this.OnSelectAllCheckedChanged);
		// 
		// chkSourseObjects
		// 
		chkSourseObjects.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
		chkSourseObjects.Location = new System.Drawing.Point(134, 258);
		chkSourseObjects.FlatStyle = FlatStyle.System;
		chkSourseObjects.Name = "chkSourseObjects";
		chkSourseObjects.Size = new System.Drawing.Size(112, 23);
		chkSourseObjects.TabIndex = 6;
		chkSourseObjects.Enabled = false;
		chkSourseObjects.Click += new System.EventHandler(this.OnSourceObjectsClick);
		// 
		// exFindOptions
		// 
		exFindOptions.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		exFindOptions.Caption = 20;
		exFindOptions.Controls.Add (chkWildCards);
		exFindOptions.Controls.Add (chkTextOutput);
		exFindOptions.Controls.Add (chkWholWord);
		exFindOptions.Controls.Add (chkCase);
		exFindOptions.Location = new System.Drawing.Point(8, 407);
		exFindOptions.Name = "exFindOptions";
		exFindOptions.Size = new System.Drawing.Size(256, 105);
		exFindOptions.TabIndex = 6;
		exFindOptions.ExpandedCompleted += m_ehExpanded;
		exFindOptions.Expanded += m_ehExpanded;
		// 
		// chkCase
		// 
		chkCase.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		chkCase.Location = new System.Drawing.Point(8, 20);
		chkCase.FlatStyle = FlatStyle.System;
		chkCase.Name = "chkCase";
		chkCase.Size = new System.Drawing.Size(240, 16);
		chkCase.TabIndex = 1;

		// 
		// chkWholWord
		// 
		chkWholWord.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		chkWholWord.Location = new System.Drawing.Point(8, 40);
		chkWholWord.FlatStyle = FlatStyle.System;
		chkWholWord.Name = "chkWholWord";
		chkWholWord.Size = new System.Drawing.Size(240, 16);
		chkWholWord.TabIndex = 2;
		// 
		// chkWildCards
		// 
		chkWildCards.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		chkWildCards.FlatStyle = FlatStyle.System;
		chkWildCards.Location = new System.Drawing.Point(8, 60);
		chkWildCards.Name = "chkWildCards";
		chkWildCards.Size = new System.Drawing.Size(240, 16);
		chkWildCards.TabIndex = 3;
		// 
		// chkTextOutput
		// 
		chkTextOutput.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
		chkTextOutput.FlatStyle = FlatStyle.System;
		chkTextOutput.Location = new System.Drawing.Point(8, 80);
		chkTextOutput.Name = "chkTextOutput";
		chkTextOutput.Size = new System.Drawing.Size(240, 16);
		chkTextOutput.TabIndex = 4;

		// 
		//FindObjectsForm
		//			

		this.ClientSize = new System.Drawing.Size(270, 545);
		this.Font = new Font ("Tahoma", 8.25f);
		this.Controls.Add(exLookIn);
		this.Controls.Add(exFindOptions);
		this.Controls.Add(btStart);
		this.Controls.Add(cbFindWhat);
		this.Controls.Add(lbFindWhat);
		this.Controls.Add(rbFullText);
		this.Controls.Add(rbDataSearch);
		this.Controls.Add(rbObjectName);
		this.Name = "FindObjectsForm";

		((ISupportInitialize)(cbOwner.Properties)).EndInit();
		((ISupportInitialize)(popupDatabases)).EndInit();
		popupDatabases.ResumeLayout(false);
		((ISupportInitialize)(cbxDatabases)).EndInit();
		((ISupportInitialize)(cbName.Properties)).EndInit();
		((ISupportInitialize)(cbFindWhat.Properties)).EndInit();

		exFindOptions.ResumeLayout(false);
		exLookIn.ResumeLayout(false);

		this.ResumeLayout(false);
	}

	/// <summary>
	/// The constructor then overwrites the start button and both panel captions with ResourceText
	/// values.
	/// </summary>
	private void InitializeTexts()
	{
		btStart.Text = LocalizedStrings.FindNowButton();
		rbFullText.Text = LocalizedStrings.FullTextSearchOption();
		rbDataSearch.Text = LocalizedStrings.DataSearchOption();
		rbObjectName.Text = LocalizedStrings.ObjectNameOption();
		lbFindWhat.Text = LocalizedStrings.FindWhatLabel();
		exLookIn.Text = LocalizedStrings.LookInCaption();
		lbOwner.Text = LocalizedStrings.DatabasesLabel();
		chkAllDatabases.Text = LocalizedStrings.AllDatabasesCheck();
		lbName.Text = LocalizedStrings.NameLabel();
		lbObjectType.Text = LocalizedStrings.ObjectTypesLabel();
		chkSelectAll.Text = LocalizedStrings.SelectAllCheck();
		chkSourseObjects.Text = LocalizedStrings.SourceObjectsButton();
		exFindOptions.Text = LocalizedStrings.FindOptionsCaption();
		chkCase.Text = LocalizedStrings.MatchCaseCheck();
		chkWholWord.Text = LocalizedStrings.MatchWholeWordCheck();
		chkWildCards.Text = LocalizedStrings.UseWildcardsCheck();
		chkTextOutput.Text = LocalizedStrings.OutputAsTextCheck();
		this.Text = LocalizedStrings.FindObjectsCaption();
	}

	private void OnAllDatabasesSelectClick(object sender, EventArgs e)
	{
		bool check = chkAllDatabases.Checked;

		// Suppresses OnDatabasesListViewItemCheck for each item set in the loop, so the tri-state
		// box is not recalculated mid-loop.
		m_fFlagSetAll = true;
		int length = cbxDatabases.Items.Count;
		
		for (int k = 0; k < length; k++)
		{
			cbxDatabases.SetItemChecked(k, check);
		}

		m_fFlagSetAll = false;
	}

	private void OnDatabasesListViewItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
	{
		if (m_fFlagSetAll)
			return;

		// For example, 2 of 5 checked gives Indeterminate, 0 gives Unchecked, and 5 gives Checked.
		int iCount = cbxDatabases.CheckedItems.Count;
	  
		if (iCount == 0)
			chkAllDatabases.CheckState = CheckState.Unchecked;
		else if (iCount == cbxDatabases.Items.Count)
			chkAllDatabases.CheckState = CheckState.Checked;
		else
			chkAllDatabases.CheckState = CheckState.Indeterminate;
	}

	private void OnCBDBQueryDisplayText(object sender, QueryDisplayTextEventArgs e)
	{
		// The popup editor always displays the semicolon-joined owner text rather than its own
		// value.
		e.DisplayText = m_databaseDescription;
	}

	private void OnCBDBQueryResultValue(object sender, QueryResultValueEventArgs e)
	{
		// Rebuilds the owners from the checked items in list order. Neither argument is used,
		// which is why OnCBDBQueryPopup calls it with nulls.
		m_lstOwners.Clear();

		for (int i = 0; i < cbxDatabases.Items.Count; i++)
		{
			if (cbxDatabases.Items[i].CheckState == CheckState.Checked)
			{
				m_lstOwners.Add(cbxDatabases.Items[i].ToString());
			}
		}

		m_databaseDescription = GetCheckedDatabasesNames();
	}

	private void OnCBDBQueryPopup(object sender, CancelEventArgs e)
	{
		// With no provider there are no databases to offer, so the popup is cancelled.
		if (Provider == null)
		{
			e.Cancel = true;
			return;
		}

		FillDatabaseNames();
		// Syncs owners with the checks just applied. When the owner list was empty, every item was
		// checked, so every database becomes an owner.
		OnCBDBQueryResultValue(null, null);
		m_databaseDescription = GetCheckedDatabasesNames();
		cbOwner.Text = m_databaseDescription;
		popupDatabases.Width = cbOwner.Width;
	}

	private void OnStartStopClick(object sender, EventArgs e)
	{
		// One button serves both roles. Only the find text on an enabled button starts a search;
		// any other text cancels the provider's running operation.
		if (btStart.Text == ResourceText.FindNowText() && btStart.Enabled)
		{
			if (chkWildCards.Checked && !CheckMaskValidForSearchField(cbFindWhat.EditValue.ToString()))
			{
				chkWildCards.Focus();
				ServiceManager.Messages.ShowWarning((IWin32Window)null, String.Format(ResourceText.InvalidMaskWarning(), cbFindWhat.Text));
				return;
			}

			if (!rbObjectName.Checked)
			{
				// Data and full-text modes need real search text. With wildcards on, text made
				// only of asterisks such as "**" trims to empty and is rejected.
				if ((cbFindWhat.Text.Trim('*') == string.Empty && chkWildCards.Checked) || cbFindWhat.Text == string.Empty)
				{
					cbFindWhat.Focus();
					ServiceManager.Messages.ShowWarning((IWin32Window)null, String.Format(ResourceText.InvalidMaskWarning(), cbFindWhat.Text));
					return;
				}
			}

			// cbName is enabled only outside object-name mode, so the name filter is validated
			// only when it is actually used.
			if ((cbName.Enabled) && !CheckMaskValidForSearchField(cbName.EditValue.ToString()))
			{
				cbName.Focus();
				ServiceManager.Messages.ShowWarning((IWin32Window)null, String.Format(ResourceText.InvalidMaskWarning(), cbName.Text));
				return;
			}

			if (cbOwner.Text == string.Empty)
			{
				exLookIn.SetExpandState(true);
				cbOwner.Focus();
				ServiceManager.Messages.ShowWarning((IWin32Window)null, ResourceText.NoDatabaseWarning());
				return;
			}

			// No type bits set means nothing to search for.
			if (m_fSetFindTypesFlag == 0)
			{
				lvListView.Focus();
				ServiceManager.Messages.ShowWarning((IWin32Window)null, ResourceText.NoObjectTypeWarning());
				return;
			}

			Provider.FindTypes = m_fSetFindTypesFlag;
			FindOptions fo;
			
			fo.OutputAsText = chkTextOutput.Checked;
			fo.UseWildCards = chkWildCards.Checked;
			fo.MatchCase = chkCase.Checked;
			fo.MatchWholeWord = chkWholWord.Checked;
			// True only when the box is fully checked; Indeterminate counts as false.
			fo.CheckAllOwners = chkAllDatabases.CheckState == CheckState.Checked;

			Provider.FindOptions = fo;

			string[] owners= new string[m_lstOwners.Count];

			for(int i = 0; i < m_lstOwners.Count; i++)
			{
				owners[i] = m_lstOwners[i];
			}

			Provider.OwnerObjects = owners;
			Provider.FindWhat = cbFindWhat.EditValue.ToString();
			Provider.NameFilter = cbName.EditValue.ToString();
			string sCaption;

			if (rbDataSearch.Checked)
			{
				sCaption = ResourceText.DataSearchCaption();
			}
			else if (rbFullText.Checked)
			{
				sCaption = ResourceText.FullTextSearchCaption();
			}
			else
			{
				sCaption = ResourceText.ObjectNameSearchCaption();
				// In object-name mode the find-what text becomes the name filter, replacing the
				// cbName value set above.
				Provider.NameFilter = Provider.FindWhat;
			}

			Provider.StartSearch(sCaption);
		}
		else if (Provider != null)
		{
			Provider.CancelOperation();
		}
	}

	private void OnExtendedEvent(object sender, System.EventArgs e)
	{
		// Shared by both panels for both expand events.
		CollapsiblePanel ex = sender as CollapsiblePanel;

		// For example, DeltaHeight 290 and CurrentHeight 20 give an offset of 270 pixels.
		int off = ex.DeltaHeight - ex.CurrentHeight;

		foreach (Control cntr in this.Controls)
		{
			// Moves only direct children of the form whose top is at or below the panel's bottom
			// and whose left or right edge falls within the panel's horizontal span. Controls
			// above the panel never move.
			if (cntr.Top >= ex.Top + ex.Height)
			{
				if ((cntr.Left >= ex.Left && cntr.Left <= ex.Left + ex.Width) || (cntr.Left + cntr.Width >= ex.Left && cntr.Left + cntr.Width <= ex.Left + ex.Width))
				{
					// Controls move up when the panel is collapsed and down when it is expanded,
					// and the window is then resized to fit.
					if (!ex.ExpandState)
					{
						cntr.Top = cntr.Top - off;
					}
					else
					{
						cntr.Top = cntr.Top + off;
					}
				}
			}
		}

		UpdateSize();
	}

	private void OnSelectAllCheckedChanged(object sender, System.EventArgs e)
	{
		// Also skips calls raised while OnListViewItemCheck sets the select-all state. Without
		// this, an Indeterminate state would clear every type.
		if (m_fFlagSetAll)
			return;

		m_fFlagSetAll = true;

		// The bits are rebuilt from scratch. Only a fully checked state sets them; Unchecked or
		// Indeterminate clears every type.
		m_fSetFindTypesFlag = 0;
		bool fCheck;

		foreach (ListViewItem li in lvListView.Items)
		{
			fCheck = (chkSelectAll.CheckState == CheckState.Checked);
			li.Checked = fCheck;
			FlagHelper.SetFlag((int)li.Tag, ref m_fSetFindTypesFlag, fCheck);
		}

		m_fFlagSetAll = false;
	}

	private void OnSourceObjectsClick(object sender, EventArgs e)
	{
		if (m_fFlagSetAll)
			return;

		int nCounter = 0;
		foreach (ListViewItem li in lvListView.Items)
		{
			// Types are matched by display text, so this depends on ResourceText returning the
			// same strings that FillObjectTypes used.
			if ((li.Text == ResourceText.PredicateFunctionType()) ||
				(li.Text == ResourceText.ViewType()) ||
				(li.Text == ResourceText.ProcedureType()) ||
				(li.Text == ResourceText.FunctionType()) ||
				(li.Text == ResourceText.TriggerType()) ||
				(li.Text == ResourceText.FunctionType()) ||
				(li.Text == ResourceText.DomainType()) ||
				(li.Text == ResourceText.ExceptionType()) ||
				(li.Text == ResourceText.SynonymType()))
			{
				// Each change goes through OnListViewItemCheck, which keeps the type bits in step
				// with the checks.
				li.Checked = true;
				nCounter++;
			}
			else
			{
				li.Checked = false;
			}
		}

		if (nCounter == 0)
			chkSelectAll.CheckState = CheckState.Unchecked;
		else if (nCounter == lvListView.Items.Count)
			chkSelectAll.CheckState = CheckState.Checked;
		else
			chkSelectAll.CheckState = CheckState.Indeterminate;

		m_fFlagSetAll = false;
	}

	private void OnListViewItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
	{
		if (m_fFlagSetAll)
			return;

		m_fFlagSetAll = true;
		
		// ItemCheck fires before the item's Checked value changes, so the bit comes from NewValue.
		FlagHelper.SetFlag((int)lvListView.Items[e.Index].Tag, ref m_fSetFindTypesFlag, (e.NewValue == CheckState.Checked));
		// The count starts at +1 or -1 for the pending change and then adds the items already
		// checked. For example, with 5 items and 3 checked, unchecking one gives -1 + 3 = 2, which
		// is Indeterminate. Checking the last unchecked item of 5 gives 1 + 4 = 5, which is
		// Checked.
		int nCounter = (e.NewValue == CheckState.Checked) ? 1 : -1;

		System.Collections.IEnumerator myEnumerator = lvListView.Items.GetEnumerator();
		while ( myEnumerator.MoveNext() )
		{
			ListViewItem oValue = (ListViewItem) myEnumerator.Current;
			if (oValue != null && oValue.Checked)
			{
				nCounter++;
			}
		}

		if (nCounter <= 0)
			chkSelectAll.Checked = false;
		else if (nCounter < lvListView.Items.Count)
			chkSelectAll.CheckState = CheckState.Indeterminate;
		else
			chkSelectAll.CheckState = CheckState.Checked;
		
		m_fFlagSetAll = false;
	}

	private void OnProviderOperationStart(object sender, EventArgs e)
	{
		// This text makes the next click cancel instead of start.
		btStart.Text = ResourceText.StopText();
	}

	private void OnProviderOperationStop(object sender, EventArgs e)
	{
		btStart.Text = ResourceText.FindNowText();
	}

	private void OnObjectNameTypeCheckedChanged(object sender, EventArgs e)
	{
		// In object-name mode the find-what text serves as the name filter, so the separate name
		// box is disabled.
		cbName.Enabled = !rbObjectName.Checked;
	}

	private void OnListViewResize(object sender, EventArgs e)
	{
		lvListView.Refresh();
	}

	private void OnListViewLayoutChanged(object sender, EventArgs e)
	{
		if (lvListView.Visible)
		{
			lvListView.BeginUpdate();
			// Switching views inside BeginUpdate and EndUpdate forces the items to lay out again.
			// The list then stays in SmallIcon view rather than its design-time List view.
			lvListView.View = System.Windows.Forms.View.LargeIcon;
			lvListView.View = System.Windows.Forms.View.SmallIcon;
			lvListView.EndUpdate();
		}
	}

	//Fields
	private string _strInitialDatabase;

	/// <summary>
	/// Semicolon-joined owner names shown in cbOwner; an empty value means no database is chosen.
	/// </summary>
	private string m_databaseDescription;

	/// <summary>
	/// Set while one handler changes several checks, so the other check handlers return early.
	/// </summary>
	private bool m_fFlagSetAll;
	/// <summary>
	/// Bit set of the FindObjectType values that are checked; 0 blocks the search.
	/// </summary>
	private int m_fSetFindTypesFlag;
	private static IToolWindow m_twInstance = null;

	/// <summary>
	/// Pending-populate flag, exposed as IsPopulatePending.
	/// </summary>
	private bool _fEnableExistsState;

	private IDataConnectionSupport _connectionSupport;
	/// <summary>
	/// Databases to search, in the order they were checked or assigned.
	/// </summary>
	private DatabaseList m_lstOwners;

	private FindViewerForm m_fm;
	/// <summary>
	/// Provider for the bound connection; null when there is no connection or the connection
	/// provider does not support find.
	/// </summary>
	private IDbObjectFindProvider Provider = null;
	/// <summary>
	/// Providers created so far, keyed by connection provider.
	/// </summary>
	private Hashtable m_htFindProviders;

	private EventHandler m_ehExpanded;

	private Size m_szGeom;

	/// <summary>
	/// Gap below the start button, measured once in the constructor.
	/// </summary>
	private int m_nGeomFlag;
	private RadioButton rbDataSearch;
	private RadioButton rbFullText;
	private RadioButton rbObjectName;
	private Label lbFindWhat;
	private CollapsiblePanel exLookIn;
	private Label lbOwner;
	private Label lbName;
	private Button chkSourseObjects;
	private Label lbObjectType;
	private CheckBox chkSelectAll;
	private ListView lvListView;
	private MRUEdit cbFindWhat;
	private CollapsiblePanel exFindOptions;
	private CheckBox chkWildCards;
	private CheckBox chkTextOutput;
	private CheckBox chkWholWord;
	private CheckBox chkCase;
	private Button btStart;
	private PopupContainerEdit cbOwner;
	private MRUEdit cbName;
	private PopupContainerControl popupDatabases;
	private CheckBox chkAllDatabases;
	private CheckedListBoxControl cbxDatabases;
}
