/*
 * Builds a tool panel that searches database objects through a provider. The user enters search
 * text, picks one of three search modes, chooses owners or databases in a pop-up checklist,
 * chooses object types in a checked list, and sets match options. SetDataConnection calls
 * ConnectToProvider, which gets an IDbObjectFindProvider for the connection's provider Guid,
 * caches it, and refills the type list. btSearch_Start checks the inputs, copies the panel's state
 * into that provider and starts the search. The provider's start and stop events change the
 * button's text, so the same button also cancels a search. The match options and both MRU lists
 * are read from the current user's registry when the handle is created and written back when it is
 * destroyed.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Data;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using JallaRel.DbTools;
using DevExpress.XtraEditors;

internal class FindObjectPanel : FindObjectBase, IFindObjectControl
{
	/// <summary>
	/// Message id for key-down; ProcessKeyPreview reacts to Escape and Enter only in messages with
	/// this id.
	/// </summary>
	private const int WM_KEYDOWN = 0x100;

	private CheckBox chkTextOutput;
	private CheckBox chkSensitiveCase;
	private CheckBox chkWh;
	private CheckBox chkWildCards;
	private PopupContainerEdit cbOwner;
	private PopupContainerControl popupDatabases;
	private CheckBox chkAllDatabases;
	private CheckedListBoxControl lbxDatabases;
	private MRUEdit cbName;
	private Label lbName;
	private Button btStart;
	private MRUEdit cbFindWhat;
	private RadioButton rbDataText;
	private RadioButton rbFullText;
	private RadioButton rbExactMatch;
	private Label lbFindWhat;
	private Label lbOwner;
	private Label lbObjectType;
	private ListView lvListView;
	private CheckBox chkSelectAll;
	private Button chkSourseObjects;
	private CollapsiblePanel exFindOptions;
	private CollapsiblePanel exLookIn;
	private System.ComponentModel.Container components = null;

	/// <summary>
	/// Text that cbOwner displays through FindOwner_QueryDisplayText: the owners joined by
	/// OwnersResult, or empty after the bound connection is deleted.
	/// </summary>
	private string infoCombobox;
	/// <summary>
	/// The selected owners. They are rebuilt from the checked items of lbxDatabases and copied into
	/// the provider's OwnerObjects when a search starts.
	/// </summary>
	private OwnerList owners;
	/// <summary>
	/// Provider objects keyed by connection.Provider. A provider is created, and its two event
	/// handlers attached, only the first time its key is seen.
	/// </summary>
	private Hashtable findProviders;
	private EventHandler resizeHandler;
	private Size initClientSize;
	/// <summary>
	/// Vertical gap between the bottom of btStart and the bottom of the panel. It is measured once
	/// in the constructor and reused by GetPreferredSize.
	/// </summary>
	private int dw;
	/// <summary>
	/// Set while the code itself changes check states, so the check handlers return at once instead
	/// of reacting to those changes.
	/// </summary>
	private bool m_updating;
	/// <summary>
	/// Bit mask of the checked object types, updated through ObjectTypeFlags.a. A value of zero
	/// blocks a search; otherwise it is assigned to the provider's FindTypes.
	/// </summary>
	private int fCheckFlags;
	private IDbObjectFindProvider objectFindProvider;
	private IDataConnectionSupport dataConnection;
	private bool loadFailed;
	private string initialDatabase;
	/// <summary>
	/// Shared by every instance. ProcessKeyPreview hides this window on Escape when it is floating.
	/// </summary>
	private static IToolWindow toolWindow;

	public				FindObjectPanel()
	{
		infoCombobox = "";
		owners = new OwnerList ();
		this.f (rx.d);
		findProviders = new Hashtable ();
		// Must exist before InitializeComponent, because that method passes this handler to both
		// collapsible panels.
		resizeHandler = new EventHandler (ExFindOptions_ResizeEvent);

		InitializeComponent();
		InitText ();

		initClientSize = this.Size;

		// btSearch_Start compares btStart.Text with this same value to decide between starting and
		// cancelling, so the button begins in the starting state.
		btStart.Text = FontColorKeys.u0();
		exFindOptions.a (this);
		exLookIn.a (this);
		exFindOptions.Text = FontColorKeys.uu ();
		exLookIn.Text = FontColorKeys.rq ();
		// For example, with a height of 545 and btStart at Y 517 with height 23, its bottom is 540
		// and dw is 5.
		dw = Math.Abs (Size.Height - (btStart.Location.Y + btStart.Height));
		exLookIn.Collapsed = false;
		exFindOptions.Collapsed = false;
		if (!ServiceManager.DesignMode)
		{
			WindowStyler.a (this, ServiceManager.Windows.Style);
		}
		((IHierarchy) ServiceManager.Connections).NodeDeleted += new NodeEventHandler(OnNodeDeleted);
		// Without a current connection, the type list, buttons and select-all box stay disabled,
		// as InitializeComponent left them.
		if (ServiceManager.Connections.CurrentConnection != null)
		{
			SetDataConnection (ServiceManager.Connections.CurrentConnection.ConnectionSupport);
		}
		lbObjectType.SendToBack ();
	}
	public static Control			CreateInstance ()
	{
		return new FindObjectPanel ();
	}

	public static IToolWindow GetToolWindow ()
	{
		return toolWindow;
	}

	public static void SetToolWindow (IToolWindow window)
	{
		toolWindow = window;
	}

	/// <summary>
	/// The width is fixed. The height follows btStart, which ExFindOptions_ResizeEvent moves when a
	/// panel changes size; with btStart.Bottom 540 and dw 5 the result is 258 x 555.
	/// </summary>
	public override Size GetPreferredSize ()
	{
		return new Size (258, btStart.Bottom + dw + 10);
	}

	/// <summary>
	/// Owner list that the panel starts with.
	/// </summary>
	string IFindObjectControl.InitialDatabase
	{
		get
		{
			return initialDatabase;
		}
		set
		{
			// Clearing Tag makes the next FillDatabases call rebuild the list from the provider.
			lbxDatabases.Tag = null;
			lbxDatabases.Items.Clear ();
			initialDatabase = value;
			owners.Clear ();
			// A non-empty value becomes the only owner. An empty value loads every available
			// database, but only when the panel is visible and focusable or a previous load
			// failed; errors go to ServiceManager.HandleException.
			if (value != string.Empty)
			{
				owners.Add (value);
				infoCombobox = OwnersResult ();
				cbOwner.Text = infoCombobox;
				return;
			}
			if (this.Visible && this.CanFocus || loadFailed)
			{
				try
				{
					owners.a (objectFindProvider.GetAvailableDatabases ());
					infoCombobox = OwnersResult ();
					cbOwner.Text = infoCombobox;
				}
				catch (Exception ex)
				{
					loadFailed = false;
					ServiceManager.HandleException (this, ex);
				}
			}
		}
	}

	/// <summary>
	/// Returns the cached provider for a Guid, or null when none has been created for it, since
	/// Hashtable's indexer returns null for a missing key.
	/// </summary>
	public IDbObjectFindProvider GetFindProvider (Guid provider)
	{
		return (IDbObjectFindProvider) findProviders[provider];
	}

	/// <summary>
	/// Joins the owners with "; ", for example A, B, C gives "A; B; C". No owners give an empty
	/// string.
	/// </summary>
	private string OwnersResult ()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder ();
		int count = owners.Count;
		for (int i = 0; i < count; i++)
		{
			sb.Append (owners[i]);
			if (i < count - 1)
				sb.Append ("; ");
		}
		return sb.ToString ();
	}

	/// <summary>
	/// Accepts a pattern only if every backslash is followed by '?', '*' or another backslash.
	/// "a\*b" and "a\\b" pass, while "a\x" and a trailing lone backslash fail; unescaped '?' and
	/// '*' always pass.
	/// </summary>
	private bool IdentIsCorrect (string ident)
	{
		string escaped = "?*\\";
		for (int i = 0; i < ident.Length; i++)
		{
			if (ident[i] == '\\')
			{
				if (i < ident.Length - 1)
				{
					if (escaped.IndexOf (ident[i + 1]) < 0)
						return false;
					// Skips the escaped character, so in "\\\\" (two backslashes) the second one
					// is not taken as the start of a new escape.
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

	private void FillDatabases ()
	{
		int i;
		// Tag marks the list as filled, so the provider is asked for databases only once per
		// reset.
		if (lbxDatabases.Tag == null)
		{
			ArrayList databases = new ArrayList ();
			databases.AddRange (objectFindProvider.GetAvailableDatabases ());
			// Owners the provider does not list are still added. With available X, Y and owner Z,
			// the list holds X, Y and Z.
			for (i = 0; i < owners.Count; i++)
			{
				if (databases.IndexOf (owners[i]) < 0)
					databases.Add (owners[i]);
			}
			for (i = 0; i < databases.Count; i++)
			{
				lbxDatabases.Items.Add (new DevExpress.XtraEditors.Controls.CheckedListBoxItem (databases[i].ToString ()));
			}
			lbxDatabases.Tag = true;
		}
		for (i = 0; i < lbxDatabases.Items.Count; i++)
		{
			bool found = false;
			for (int j = 0; j < owners.Count; j++)
			{
				if ((string) lbxDatabases.Items[i].Value == owners[j])
				{
					lbxDatabases.SetItemChecked (i, true);
					found = true;
					break;
				}
			}
			// An item that matches no owner is checked only when there are no owners at all, so an
			// empty selection shows every item checked.
			if (!found)
			{
				lbxDatabases.SetItemChecked (i, owners.Count == 0);
			}
		}
		// Selects the first checked item in the sorted list, if there is one.
		for (i = 0; i < lbxDatabases.Items.Count; i++)
		{
			if (lbxDatabases.Items[i].CheckState == System.Windows.Forms.CheckState.Checked)
			{
				lbxDatabases.SelectedIndex = i;
				return;
			}
		}
	}

	private void FillObjectTypes ()
	{
		// Hiding the list during the rebuild makes lvListView_VisibleChanged run when it is shown
		// again at the end.
		lvListView.Visible = false;
		lvListView.Clear ();
		ListViewItem item;
		// One item is added for each type the provider's mask supports. Its Tag holds the
		// FindObjectType, which the flag updates later cast back to int.
		int types = (int) objectFindProvider.GetSearchObjectTypes ();
		if (ObjectTypeFlags.a ((int) FindObjectType.Table, types))
		{
			item = lvListView.Items.Add (FontColorKeys.ads (), ObjectImages.a (2));
			item.Tag = FindObjectType.Table;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.View, types))
		{
			item = lvListView.Items.Add (FontColorKeys.adf (), ObjectImages.a (3));
			item.Tag = FindObjectType.View;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Sequence, types))
		{
			item = lvListView.Items.Add (FontColorKeys.adu (), ObjectImages.a (17));
			item.Tag = FindObjectType.Sequence;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Synonym, types))
		{
			item = lvListView.Items.Add (FontColorKeys.adw (), ObjectImages.a (21));
			item.Tag = FindObjectType.Synonym;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Trigger, types))
		{
			item = lvListView.Items.Add (FontColorKeys.ad5 (), ObjectImages.a (22));
			item.Tag = FindObjectType.Trigger;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Function, types))
		{
			item = lvListView.Items.Add (FontColorKeys.ad2 (), ObjectImages.a (10));
			item.Tag = FindObjectType.Function;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Procedure, types))
		{
			item = lvListView.Items.Add (FontColorKeys.aer (), ObjectImages.a (11));
			item.Tag = FindObjectType.Procedure;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Package, types))
		{
			item = lvListView.Items.Add (FontColorKeys.adn (), ObjectImages.a (9));
			item.Tag = FindObjectType.Package;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.PackageBody, types))
		{
			item = lvListView.Items.Add (FontColorKeys.ae6 (), ObjectImages.a (16));
			item.Tag = FindObjectType.PackageBody;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Type, types))
		{
			item = lvListView.Items.Add (FontColorKeys.aeb (), ObjectImages.a (16));
			item.Tag = FindObjectType.Type;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.TypeBody, types))
		{
			item = lvListView.Items.Add (FontColorKeys.adp (), ObjectImages.a (16));
			item.Tag = FindObjectType.TypeBody;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Cluster, types))
		{
			item = lvListView.Items.Add (FontColorKeys.aef (), ObjectImages.a (28));
			item.Tag = FindObjectType.Cluster;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.DatabaseLink, types))
		{
			item = lvListView.Items.Add (FontColorKeys.aeg (), ObjectImages.a (29));
			item.Tag = FindObjectType.DatabaseLink;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Column, types))
		{
			item = lvListView.Items.Add (FontColorKeys.ae3 (), ObjectImages.a (4));
			item.Tag = FindObjectType.Column;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Index, types))
		{
			item = lvListView.Items.Add (FontColorKeys.aep (), ObjectImages.a (8));
			item.Tag = FindObjectType.Index;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Constraint, types))
		{
			item = lvListView.Items.Add (FontColorKeys.ae2 (), ObjectImages.a (15));
			item.Tag = FindObjectType.Constraint;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.JavaSource, types))
		{
			item = lvListView.Items.Add (FontColorKeys.adl (), ObjectImages.a (16));
			item.Tag = FindObjectType.JavaSource;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.MaterializedView, types))
		{
			item = lvListView.Items.Add (FontColorKeys.ad7 (), ObjectImages.a (31));
			item.Tag = FindObjectType.MaterializedView;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Job, types))
		{
			item = lvListView.Items.Add (FontColorKeys.aet (), ObjectImages.a (33));
			item.Tag = FindObjectType.Job;
		}
		if (ObjectTypeFlags.a ((int) FindObjectType.Method, types))
		{
			item = lvListView.Items.Add (FontColorKeys.adk (), ObjectImages.a (11));
			item.Tag = FindObjectType.Method;
		}
		lvListView.Visible = true;
	}

	protected void ConnectToProvider (IDataConnectionSupport connection)
	{
		// Only a newly created provider gets OperationStart and OperationStop handlers, so cached
		// providers are never subscribed twice.
		if (!findProviders.ContainsKey (connection.Provider))
		{
			try
			{
				objectFindProvider = (IDbObjectFindProvider) ServiceManager.Providers[connection.Provider].CreateObject ("ObjectFindProvider");
			}
			catch (NotSupportedException)
			{
				objectFindProvider = null;
			}
			// If the provider cannot supply a finder, the method returns before enabling anything,
			// leaving the controls disabled by SetDataConnection.
			if (objectFindProvider == null)
				return;
			objectFindProvider.OperationStart += new EventHandler (FindWhat_OnEnter);
			objectFindProvider.OperationStop += new EventHandler (FindWhat_OnLeave);
			findProviders.Add (connection.Provider, objectFindProvider);
		}
		else
		{
			objectFindProvider = (IDbObjectFindProvider) findProviders[connection.Provider];
		}
		btStart.Enabled = true;
		chkSelectAll.Enabled = true;
		chkSourseObjects.Enabled = true;
		lvListView.Enabled = true;
		// The cached provider is re-bound to the current connection every time, because one
		// provider can serve several connections.
		objectFindProvider.ConnectionSupport = connection;
		this.Text = string.Concat (kp.k (), " - [", GetDataConnection ().DataConnection.Name, "]");
		FillObjectTypes ();
		// Every type starts checked, and its bit is set in fCheckFlags.
		foreach (ListViewItem item in lvListView.Items)
		{
			ObjectTypeFlags.a ((int) item.Tag, ref this.fCheckFlags, true);
			item.Checked = true;
		}
		chkSelectAll.Checked = lvListView.CheckedItems.Count == lvListView.Items.Count;
		this.b (GetDataConnection ().Database);
		// Resets the all-databases box, so CheckAllOwners starts false for the new connection.
		chkAllDatabases.CheckState = System.Windows.Forms.CheckState.Unchecked;
	}

	protected override void Dispose (bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose ();
		}
		base.Dispose (disposing);
	}

	protected override void OnHandleCreated (EventArgs e)
	{
		// The registry root comes from ServiceManager.Globals and is shared with
		// OnHandleDestroyed, which writes to the same two subkeys.
		string root = (string) ServiceManager.Globals[DocumentKinds.jq];
		RegistryKey key = null;
		try
		{
			// CreateSubKey opens or creates the key. Any value not yet stored falls back to the
			// default: false for every option except UseWildCards, which is true.
			key = Registry.CurrentUser.CreateSubKey (string.Concat (root, "Tool Windows\\Find Object"));
			if (key != null)
			{
				chkTextOutput.Checked = Convert.ToBoolean (key.GetValue ("OutputAsText", false));
				chkSensitiveCase.Checked = Convert.ToBoolean (key.GetValue ("MatchCase", false));
				chkWh.Checked = Convert.ToBoolean (key.GetValue ("MatchWholeWord", false));
				chkWildCards.Checked = Convert.ToBoolean (key.GetValue ("UseWildCards", true));
			}
		}
		catch (Exception ex)
		{
			// Registry errors are logged and ignored, so the panel still opens with the defaults.
			ErrorLogger.a (ex);
		}
		finally
		{
			if (key != null)
				key.Close ();
		}
		try
		{
			// OpenSubKey returns null when no lists have been saved yet, in which case both
			// drop-downs stay empty.
			key = Registry.CurrentUser.OpenSubKey (string.Concat (root, "MRU Lists\\Find Object"));
			if (key != null)
			{
				MruHistory history = new MruHistory ();
				// Each list is read with the editor's MaxItemCount of 20 passed to MruHistory
				// first.
				history.a (cbName.Properties.MaxItemCount);
				history.a (key, "ObjectName");
				foreach (string name in history.d ())
				{
					cbName.Properties.Items.Add (name);
				}
				history.d ().Clear ();
				history.a (cbFindWhat.Properties.MaxItemCount);
				history.a (key, "ObjectFindWhat");
				foreach (string text in history.d ())
				{
					cbFindWhat.Properties.Items.Add (text);
				}
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.a (ex);
		}
		finally
		{
			if (key != null)
				key.Close ();
		}
		base.OnHandleCreated (e);
	}

	/// <summary>
	/// Saves the four options and both drop-down lists under the same keys OnHandleCreated reads,
	/// so they carry over to the next time the panel opens.
	/// </summary>
	protected override void OnHandleDestroyed (EventArgs e)
	{
		string root = (string) ServiceManager.Globals[DocumentKinds.jq];
		RegistryKey key = null;
		try
		{
			key = Registry.CurrentUser.CreateSubKey (string.Concat (root, "Tool Windows\\Find Object"));
			if (key != null)
			{
				key.SetValue ("MatchCase", chkSensitiveCase.Checked);
				key.SetValue ("MatchWholeWord", chkWh.Checked);
				key.SetValue ("UseWildCards", chkWildCards.Checked);
				key.SetValue ("OutputAsText", chkTextOutput.Checked);
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.a (ex);
		}
		finally
		{
			if (key != null)
				key.Close ();
		}
		try
		{
			// The MRU key is created here rather than just opened, because on the first save it
			// does not exist yet.
			key = Registry.CurrentUser.CreateSubKey (string.Concat (root, "MRU Lists\\Find Object"));
			if (key != null)
			{
				MruHistory history = new MruHistory ();
				history.a (cbName.Properties.MaxItemCount);
				foreach (string name in cbName.Properties.Items)
				{
					history.f (name);
				}
				history.a ("ObjectName");
				history.b (key, "ObjectName");
				history.d ().Clear ();
				history.a (cbFindWhat.Properties.MaxItemCount);
				foreach (string text in cbFindWhat.Properties.Items)
				{
					history.f (text);
				}
				history.a ("ObjectFindWhat");
				history.b (key, "ObjectFindWhat");
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.a (ex);
		}
		finally
		{
			if (key != null)
				key.Close ();
		}
		base.OnHandleDestroyed (e);
	}

	protected override bool ProcessDialogKey (Keys keyData)
	{
		// Enter moves focus to btStart before the base class handles the key.
		if (keyData == Keys.Return)
		{
			this.ActiveControl = btStart;
		}
		return base.ProcessDialogKey (keyData);
	}

	protected override bool ProcessKeyPreview (ref Message m)
	{
		// While any drop-down is open, keys are left to that pop-up, so Enter there confirms a
		// choice instead of starting a search.
		if (cbFindWhat.IsPopupOpen || cbName.IsPopupOpen || cbOwner.IsPopupOpen)
			return false;
		if (m.Msg == WM_KEYDOWN)
		{
			// Escape hides the tool window only when it is floating; otherwise the key goes to
			// base processing.
			if ((int) m.WParam == (int) Keys.Escape && GetToolWindow ().IsFloating)
			{
				((IWindow) GetToolWindow ()).Visible = false;
				return true;
			}
			// Enter goes through btSearch_Start, so during a running search it cancels instead of
			// starting.
			if ((int) m.WParam == (int) Keys.Return)
			{
				btStart.Focus ();
				btSearch_Start (btStart, EventArgs.Empty);
				return true;
			}
		}
		return base.ProcessKeyPreview (ref m);
	}

	private void OnNodeDeleted (object _sender, NodeEventArgs _e)
	{
		// Matches by reference the deleted node against the provider's connection. Deleting any
		// other node changes nothing, and the provider stays in findProviders.
		if (objectFindProvider != null && objectFindProvider.ConnectionSupport != null && (object) objectFindProvider.ConnectionSupport.DataConnection == (object) _e.Node)
		{
			objectFindProvider = null;
			btStart.Enabled = false;
			cbOwner.Text = infoCombobox = string.Empty;
			cbOwner.Refresh ();
			lvListView.Items.Clear ();
		}
	}

	public bool CanClose ()
	{
		return true;
	}

	public bool HasLoadFailed ()
	{
		return loadFailed;
	}

	public void SetLoadFailed (bool value)
	{
		loadFailed = value;
	}

	public IDataConnectionSupport GetDataConnection ()
	{
		return dataConnection;
	}

	/// <summary>
	/// The controls are disabled first, so a null connection, or a provider without a finder,
	/// leaves them disabled.
	/// </summary>
	public void SetDataConnection (IDataConnectionSupport connection)
	{
		dataConnection = connection;
		chkSelectAll.Enabled = false;
		chkSourseObjects.Enabled = false;
		lvListView.Enabled = false;
		btStart.Enabled = false;
		if (dataConnection != null)
		{
			ConnectToProvider (dataConnection);
		}
	}

	public Guid GetFindObjectId ()
	{
		return Guid.Empty;
	}

	/// <summary>
	/// Cancels a running operation when a connection change begins; a value of false is ignored.
	/// </summary>
	public void OnConnectionChanging (bool changing)
	{
		if (changing && objectFindProvider != null)
		{
			objectFindProvider.CancelOperation ();
		}
	}

	public void OnClosing ()
	{
	}

	private void InitializeComponent ()
	{
		this.chkTextOutput = new CheckBox ();
		this.chkWh = new CheckBox ();
		this.chkSensitiveCase = new CheckBox ();
		this.chkWildCards = new CheckBox ();
		this.cbOwner = new PopupContainerEdit ();
		this.popupDatabases = new PopupContainerControl ();
		this.chkAllDatabases = new CheckBox ();
		this.lbxDatabases = new CheckedListBoxControl ();
		this.cbName = new MRUEdit ();
		this.lbName = new Label ();
		this.btStart = new Button ();
		this.cbFindWhat = new MRUEdit ();
		this.rbDataText = new RadioButton ();
		this.rbFullText = new RadioButton ();
		this.rbExactMatch = new RadioButton ();
		this.lbFindWhat = new Label ();
		this.lbOwner = new Label ();
		this.chkSourseObjects = new Button ();
		this.chkSelectAll = new CheckBox ();
		this.lbObjectType = new Label ();
		this.exFindOptions = new CollapsiblePanel ();
		this.exLookIn = new CollapsiblePanel ();
		this.lvListView = new ListView ();
		((ISupportInitialize) this.cbOwner.Properties).BeginInit ();
		((ISupportInitialize) this.popupDatabases).BeginInit ();
		// Layout and initialization of the editors stay suspended until every property is set. The
		// matching EndInit and ResumeLayout calls close the method.
		this.popupDatabases.SuspendLayout ();
		((ISupportInitialize) this.lbxDatabases).BeginInit ();
		((ISupportInitialize) this.cbName.Properties).BeginInit ();
		((ISupportInitialize) this.cbFindWhat.Properties).BeginInit ();
		this.exFindOptions.SuspendLayout ();
		this.exLookIn.SuspendLayout ();
		this.SuspendLayout ();
		// 
		// btStart
		// 
		this.btStart.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.btStart.FlatStyle = FlatStyle.System;
		// Its bottom edge, at 540, is what the constructor uses to measure dw.
		this.btStart.Location = new Point (142, 517);
		this.btStart.Name = "btStart";
		this.btStart.Size = new Size (112, 23);
		this.btStart.TabIndex = 7;
		this.btStart.Enabled = false;
		this.btStart.Click += new EventHandler (this.btSearch_Start);
		// 
		// cbFindWhat
		// 
		this.cbFindWhat.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.cbFindWhat.EditValue = "";
		this.cbFindWhat.Enabled = true;
		this.cbFindWhat.Location = new Point (8, 24);
		this.cbFindWhat.Name = "cbFindWhat";
		this.cbFindWhat.Properties.Buttons.AddRange (new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton (DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.cbFindWhat.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		this.cbFindWhat.Properties.CaseSensitiveSearch = true;
		this.cbFindWhat.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		// This cap is also passed to MruHistory when the list is saved and loaded.
		this.cbFindWhat.Properties.MaxItemCount = 20;
		this.cbFindWhat.Size = new Size (256, 20);
		this.cbFindWhat.TabIndex = 1;
		// 
		// rbExactMatch
		// 
		this.rbExactMatch.Location = new Point (16, 49);
		this.rbExactMatch.Name = "rbFullText";
		this.rbExactMatch.FlatStyle = FlatStyle.System;
		this.rbExactMatch.Size = new Size (224, 16);
		this.rbExactMatch.TabIndex = 2;
		// Exact match is the default and the only radio button with a handler attached. Any change
		// among the three buttons changes this button's state, so the handler runs for all of
		// them.
		this.rbExactMatch.Checked = true;
		this.rbExactMatch.CheckedChanged += new EventHandler (this.rbDataText_OnCheckChanged);
		// 
		// rbFullText
		// 
		this.rbFullText.Location = new Point (16, 68);
		this.rbFullText.Name = "rbFullText";
		this.rbFullText.FlatStyle = FlatStyle.System;
		this.rbFullText.Size = new Size (224, 16);
		this.rbFullText.TabIndex = 3;
		// 
		// rbDataText
		// 
		this.rbDataText.Location = new Point (16, 87);
		this.rbDataText.Name = "rbDataSearch";
		this.rbDataText.FlatStyle = FlatStyle.System;
		this.rbDataText.Size = new Size (224, 16);
		this.rbDataText.TabIndex = 4;
		// 
		// lbFindWhat
		// 
		this.lbFindWhat.AutoSize = true;
		this.lbFindWhat.Location = new Point (10, 7);
		this.lbFindWhat.Name = "lbFindWhat";
		this.lbFindWhat.Size = new Size (63, 15);
		this.lbFindWhat.TabIndex = 0;
		// 
		// exLookIn
		// 
		this.exLookIn.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.exLookIn.a (20);
		this.exLookIn.g ().Add (this.cbOwner);
		this.exLookIn.g ().Add (this.cbName);
		this.exLookIn.g ().Add (this.lbName);
		this.exLookIn.g ().Add (this.lbOwner);
		this.exLookIn.g ().Add (this.lbObjectType);
		this.exLookIn.g ().Add (this.lvListView);
		this.exLookIn.g ().Add (this.chkSelectAll);
		this.exLookIn.g ().Add (this.chkSourseObjects);
		this.exLookIn.Location = new Point (8, 110);
		this.exLookIn.Name = "exLookIn";
		this.exLookIn.a (new Size (256, 290));
		this.exLookIn.TabIndex = 5;
		this.exLookIn.a (resizeHandler);
		this.exLookIn.c (resizeHandler);
		// 
		// lbOwner
		// 
		this.lbOwner.AutoSize = true;
		this.lbOwner.Location = new Point (8, 20);
		this.lbOwner.Name = "lbOwner";
		this.lbOwner.Size = new Size (44, 17);
		this.lbOwner.TabIndex = 0;
		// 
		// cbOwner
		// 
		this.cbOwner.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.cbOwner.EditValue = "";
		this.cbOwner.Location = new Point (8, 35);
		this.cbOwner.Name = "cbOwner";
		this.cbOwner.Properties.Buttons.AddRange (new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton (DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.cbOwner.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		this.cbOwner.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		// The drop-down shows popupDatabases. QueryPopUp fills it, QueryResultValue collects the
		// checked items, and QueryDisplayText shows infoCombobox.
		this.cbOwner.Properties.PopupControl = this.popupDatabases;
		this.cbOwner.Properties.ValidateOnEnterKey = true;
		this.cbOwner.Size = new Size (240, 20);
		this.cbOwner.TabIndex = 1;
		this.cbOwner.QueryResultValue += new DevExpress.XtraEditors.Controls.QueryResultValueEventHandler (this.cbOwner_QueryResultValue);
		this.cbOwner.QueryDisplayText += new DevExpress.XtraEditors.Controls.QueryDisplayTextEventHandler (this.FindOwner_QueryDisplayText);
		this.cbOwner.QueryPopUp += new CancelEventHandler (this.FindOwner_ShowPopup);
		// 
		// popupDatabases
		// 
		this.popupDatabases.Controls.Add (this.chkAllDatabases);
		this.popupDatabases.Controls.Add (this.lbxDatabases);
		this.popupDatabases.Location = new Point (96, 16);
		this.popupDatabases.Name = "popupDatabases";
		this.popupDatabases.Size = new Size (240, 136);
		this.popupDatabases.TabIndex = 0;
		// 
		// chkAllDatabases
		// 
		this.chkAllDatabases.FlatStyle = FlatStyle.System;
		this.chkAllDatabases.Location = new Point (8, 4);
		this.chkAllDatabases.Name = "chkAllDatabases";
		this.chkAllDatabases.Size = new Size (200, 16);
		this.chkAllDatabases.TabIndex = 1;
		// This uses Click rather than CheckedChanged, so setting CheckState in
		// chkList_SelectedChanged does not re-check every item.
		this.chkAllDatabases.Click += new EventHandler (this.popupDatabase_Check);
		// 
		// lbxDatabases
		// 
		this.lbxDatabases.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.lbxDatabases.CheckOnClick = true;
		this.lbxDatabases.ItemHeight = 15;
		this.lbxDatabases.Location = new Point (4, 24);
		this.lbxDatabases.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.lbxDatabases.LookAndFeel.UseDefaultLookAndFeel = false;
		this.lbxDatabases.Name = "lbxDatabases";
		this.lbxDatabases.Size = new Size (235, 108);
		this.lbxDatabases.TabIndex = 0;
		// Sorted, so the order on screen does not depend on the order FillDatabases adds items.
		this.lbxDatabases.SortOrder = SortOrder.Ascending;
		this.lbxDatabases.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler (this.chkList_SelectedChanged);
		// 
		// lbName
		// 
		this.lbName.AutoSize = true;
		this.lbName.Location = new Point (8, 62);
		this.lbName.Name = "lbName";
		this.lbName.Size = new Size (37, 16);
		this.lbName.TabIndex = 0;
		// 
		// cbName
		// 
		this.cbName.EditValue = "";
		this.cbName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.cbName.Location = new Point (8, 78);
		this.cbName.Name = "cbName";
		// Starts disabled to match the default exact-match mode; rbDataText_OnCheckChanged enables
		// it for the other two modes.
		this.cbName.Enabled = false;
		this.cbName.Properties.Buttons.AddRange (new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton (DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.cbName.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		this.cbName.Properties.CaseSensitiveSearch = true;
		this.cbName.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.cbName.Properties.MaxItemCount = 20;
		this.cbName.Size = new Size (240, 20);
		this.cbName.TabIndex = 2;
		// 
		// lbObjectType
		// 
		this.lbObjectType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.lbObjectType.AutoSize = true;
		this.lbObjectType.Location = new Point (8, 102);
		this.lbObjectType.Name = "lbObjectType";
		this.lbObjectType.Size = new Size (240, 16);
		this.lbObjectType.TabIndex = 0;
		// 
		// lvListView
		// 
		this.lvListView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.lvListView.AutoArrange = true;
		this.lvListView.CheckBoxes = true;
		this.lvListView.HideSelection = false;
		this.lvListView.Sorting = SortOrder.Ascending;
		this.lvListView.TabIndex = 1;
		this.lvListView.BorderStyle = BorderStyle.Fixed3D;
		this.lvListView.Location = new Point (8, 120);
		this.lvListView.Name = "lvListView";
		this.lvListView.SmallImageList = ObjectImages.a ();
		this.lvListView.Size = new Size (240, 133);
		this.lvListView.View = View.List;
		this.lvListView.TabIndex = 3;
		this.lvListView.Enabled = false;
		// FillObjectTypes hides and re-shows the list, which raises this event once per refill.
		this.lvListView.VisibleChanged += new EventHandler (this.lvListView_VisibleChanged);
		this.lvListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler (this.CheckObject_Check);
		this.lvListView.Resize += new EventHandler (this.lvListView_Resize);
		// 
		// chkSelectAll
		// 
		this.chkSelectAll.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.chkSelectAll.Location = new Point (18, 254);
		this.chkSelectAll.FlatStyle = FlatStyle.System;
		this.chkSelectAll.Name = "chkSelectAll";
		this.chkSelectAll.TextAlign = ContentAlignment.MiddleLeft;
		this.chkSelectAll.Size = new Size (115, 32);
		this.chkSelectAll.TabIndex = 5;
		this.chkSelectAll.Enabled = false;
		this.chkSelectAll.CheckedChanged += new EventHandler (this.CheckAll_Checked);
		// 
		// chkSourseObjects
		// 
		this.chkSourseObjects.Anchor = AnchorStyles.Top | AnchorStyles.Right;
		this.chkSourseObjects.Location = new Point (134, 258);
		this.chkSourseObjects.FlatStyle = FlatStyle.System;
		this.chkSourseObjects.Name = "chkSourseObjects";
		this.chkSourseObjects.Size = new Size (112, 23);
		this.chkSourseObjects.TabIndex = 6;
		this.chkSourseObjects.Enabled = false;
		// A button, not a check box. Clicking it checks only the source-type items, through
		// SourceObjects_Check.
		this.chkSourseObjects.Click += new EventHandler (this.SourceObjects_Check);
		// 
		// exFindOptions
		// 
		this.exFindOptions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.exFindOptions.a (20);
		this.exFindOptions.g ().Add (this.chkWildCards);
		this.exFindOptions.g ().Add (this.chkTextOutput);
		this.exFindOptions.g ().Add (this.chkWh);
		this.exFindOptions.g ().Add (this.chkSensitiveCase);
		this.exFindOptions.Location = new Point (8, 407);
		this.exFindOptions.Name = "exFindOptions";
		this.exFindOptions.a (new Size (256, 105));
		this.exFindOptions.TabIndex = 6;
		this.exFindOptions.c (resizeHandler);
		this.exFindOptions.a (resizeHandler);
		// 
		// chkSensitiveCase
		// 
		this.chkSensitiveCase.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.chkSensitiveCase.Location = new Point (8, 20);
		this.chkSensitiveCase.FlatStyle = FlatStyle.System;
		this.chkSensitiveCase.Name = "chkCase";
		this.chkSensitiveCase.Size = new Size (240, 16);
		this.chkSensitiveCase.TabIndex = 1;
		// 
		// chkWh
		// 
		this.chkWh.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.chkWh.Location = new Point (8, 40);
		this.chkWh.FlatStyle = FlatStyle.System;
		this.chkWh.Name = "chkWholWord";
		this.chkWh.Size = new Size (240, 16);
		this.chkWh.TabIndex = 2;
		// 
		// chkWildCards
		// 
		this.chkWildCards.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.chkWildCards.FlatStyle = FlatStyle.System;
		this.chkWildCards.Location = new Point (8, 60);
		this.chkWildCards.Name = "chkWildCards";
		this.chkWildCards.Size = new Size (240, 16);
		this.chkWildCards.TabIndex = 3;
		// 
		// chkTextOutput
		// 
		this.chkTextOutput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
		this.chkTextOutput.FlatStyle = FlatStyle.System;
		this.chkTextOutput.Location = new Point (8, 80);
		this.chkTextOutput.Name = "chkTextOutput";
		this.chkTextOutput.Size = new Size (240, 16);
		this.chkTextOutput.TabIndex = 4;
		// 
		// FindObjectPanel
		// 
		this.ClientSize = new Size (270, 545);
		this.Controls.Add (this.exLookIn);
		this.Controls.Add (this.exFindOptions);
		this.Controls.Add (this.btStart);
		this.Controls.Add (this.cbFindWhat);
		this.Controls.Add (this.lbFindWhat);
		this.Controls.Add (this.rbFullText);
		this.Controls.Add (this.rbDataText);
		this.Controls.Add (this.rbExactMatch);
		this.Font = new Font ("Tahoma", 8.25f);
		this.Name = "FindObjectsForm";
		((ISupportInitialize) this.cbOwner.Properties).EndInit ();
		((ISupportInitialize) this.popupDatabases).EndInit ();
		this.popupDatabases.ResumeLayout (false);
		((ISupportInitialize) this.lbxDatabases).EndInit ();
		((ISupportInitialize) this.cbName.Properties).EndInit ();
		((ISupportInitialize) this.cbFindWhat.Properties).EndInit ();
		this.exFindOptions.ResumeLayout (false);
		this.exLookIn.ResumeLayout (false);
		this.ResumeLayout (false);
	}

	private void		InitText ()
	{
		btStart.Text = kp.aa ();
		rbFullText.Text = kp.m ();
		rbDataText.Text = kp.n ();
		this.rbExactMatch.Text = kp.l ();
		this.lbFindWhat.Text = kp.r ();
		exLookIn.Text = kp.s ();
		lbOwner.Text = kp.o ();
		chkAllDatabases.Text = kp.z ();
		lbName.Text = kp.q ();
		lbObjectType.Text = kp.p ();
		chkSelectAll.Text = kp.x ();
		chkSourseObjects.Text = kp.ab ();
		exFindOptions.Text = kp.t ();
		chkSensitiveCase.Text = kp.y ();
		chkWh.Text = kp.v ();
		chkWildCards.Text = kp.u ();
		chkTextOutput.Text = kp.w ();
		Text = kp.k ();
	}
	
	/// <summary>
	/// Applies the all-databases state to every item. m_updating keeps chkList_SelectedChanged from
	/// recomputing the three-state box while the loop runs.
	/// </summary>
	private void popupDatabase_Check (object _sender, System.EventArgs _e)
	{
		bool f_check = chkAllDatabases.Checked;
		m_updating = true;
		for (int i = 0; i < lbxDatabases.Items.Count; i++)
		{
			lbxDatabases.SetItemChecked (i, f_check);
		}
		m_updating = false;
	}

	private void chkList_SelectedChanged (object _sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs _e)
	{
		if (m_updating) return;
		
		// Keeps the three-state box in line with the list. With 3 items, 0 checked gives
		// Unchecked, 3 gives Checked and 1 gives Indeterminate.
		int f_count = lbxDatabases.CheckedItems.Count;
		if (f_count == 0)
		{				
			chkAllDatabases.CheckState = System.Windows.Forms.CheckState.Unchecked;
			return;
		}
		if (f_count == lbxDatabases.Items.Count)
		{
			chkAllDatabases.CheckState = System.Windows.Forms.CheckState.Checked;
			return;
		}
		chkAllDatabases.CheckState = System.Windows.Forms.CheckState.Indeterminate;
	}

	private void FindOwner_ShowPopup (object _sender, CancelEventArgs e)
	{
		// With no provider the pop-up is cancelled, since FillDatabases would need the provider's
		// database list.
		if (objectFindProvider == null) 
		{
			e.Cancel = true;
			return;
		}
		FillDatabases ();
		// Called directly with null arguments, which it never reads, to rebuild owners from the
		// current checks before the text is refreshed.
		cbOwner_QueryResultValue (null, null);
		cbOwner.Text = infoCombobox = OwnersResult ();
		popupDatabases.Width = cbOwner.Width;
	}

	private void FindOwner_QueryDisplayText (object _sender, DevExpress.XtraEditors.Controls.QueryDisplayTextEventArgs _e)
	{
		_e.DisplayText = this.infoCombobox;
	}
	
	/// <summary>
	/// Rebuilds owners in list order from the checked items only; unchecked and indeterminate items
	/// are dropped.
	/// </summary>
	private void cbOwner_QueryResultValue (object _sender, DevExpress.XtraEditors.Controls.QueryResultValueEventArgs _e)
	{
		owners.Clear();
		for (int f_i = 0; f_i < lbxDatabases.Items.Count; f_i++)
			if (lbxDatabases.Items[f_i].CheckState == System.Windows.Forms.CheckState.Checked)
				owners.Add (lbxDatabases.Items[f_i].ToString ());
		infoCombobox = OwnersResult ();		
	}

	
	private void btSearch_Start (object _sender, System.EventArgs _e)
	{
		// Starts a search only when the button shows the starting text and is enabled; any other
		// case goes to the cancel branch.
		if (btStart.Text == FontColorKeys.u0 () && btStart.Enabled) //start
		{
			if (chkWildCards.Checked && !IdentIsCorrect (cbFindWhat.EditValue.ToString ()))
			{
				chkWildCards.Focus ();
				ServiceManager.Messages.ShowWarning (
					null, 
					string.Format (FontColorKeys.vb (), cbFindWhat.Text));
				return;
			}
			if (!rbExactMatch.Checked)
			{
				string s = cbFindWhat.Text;
				// In the two non-exact modes the text must not be empty, and with wildcards on it
				// must contain something besides '*'. "**" is rejected, while "*ab*" passes.
				if (((s.Trim (new char[]{'*'}) == string.Empty) 
					&& chkWildCards.Checked) 
					|| (cbFindWhat.Text == string.Empty))
				{
					cbFindWhat.Focus ();
					ServiceManager.Messages.ShowWarning (
						null, 
						string.Format (FontColorKeys.vb (), cbFindWhat.Text));
					return;
				}
			}
			if (cbName.Enabled && !IdentIsCorrect (cbName.EditValue.ToString ()))
			{
				cbName.Focus ();
				ServiceManager.Messages.ShowWarning (
					null, 
					string.Format (FontColorKeys.vb (), cbName.Text));
				return;
			}
			// Without owners, the look-in panel is collapsed and focus moves to the owner box
			// before the warning is shown.
			if (cbOwner.Text == string.Empty)
			{
				exLookIn.Collapsed = true;
				cbOwner.Focus ();
				ServiceManager.Messages.ShowWarning (null, FontColorKeys.va ());
				return;					
			}
			if (fCheckFlags == 0)
			{
				lvListView.Focus ();
				ServiceManager.Messages.ShowWarning (null, FontColorKeys.u9 ());
				return;
			}
			objectFindProvider.FindTypes = fCheckFlags;
			FindOptions options = new FindOptions ();
			options.OutputAsText = chkTextOutput.Checked;
			options.UseWildCards = chkWildCards.Checked;
			options.MatchCase = chkSensitiveCase.Checked;
			options.MatchWholeWord = chkWh.Checked;
			// All owners are requested only when the box is fully checked, not when it is
			// indeterminate.
			options.CheckAllOwners = chkAllDatabases.CheckState == CheckState.Checked;
			objectFindProvider.FindOptions = options;
		
			// Copies the owners into a new array, so later edits to owners do not change the
			// running search.
			string[] sa = new string [owners.Count];
			for (int i = 0; i < owners.Count; i++)
				sa[i] = owners[i].ToString ();	
			objectFindProvider.OwnerObjects = sa;
		
			objectFindProvider.FindWhat = cbFindWhat.EditValue.ToString ();
			objectFindProvider.NameFilter = cbName.EditValue.ToString ();
			string command;
			if (rbDataText.Checked)
				command = FontColorKeys.u8 ();
			else
				if (rbFullText.Checked)
				command = FontColorKeys.u6 ();
			else
			{
				// In exact-match mode the search text also becomes the name filter, replacing the
				// value from the disabled cbName.
				command = FontColorKeys.u7 ();
				objectFindProvider.NameFilter = objectFindProvider.FindWhat;
			}
			objectFindProvider.StartSearch (command);
		}
		else if (objectFindProvider != null)
		{
			// While a search runs, OperationStart has changed the button text, so a click lands
			// here and cancels.
			objectFindProvider.CancelOperation ();
		}
	}

	/// <summary>
	/// Both collapsible panels share this handler. It shifts every control below the sender that
	/// overlaps it horizontally by the difference between the panel's two heights.
	/// </summary>
	private void ExFindOptions_ResizeEvent (object _sender, System.EventArgs _e)
	{
		CollapsiblePanel ec = _sender as CollapsiblePanel;
		// With normalHeight 290 and inversedHeight 20, dh is -270. When normalState is false each
		// matched control's Top grows by 270; when it is true Top shrinks by 270.
		int dh = ec.inversedHeight - ec.normalHeight;
		foreach (System.Windows.Forms.Control c in this.Controls)
		{
			if (c.Top >= ec.Top+ec.Height)
			{
				// A control counts as overlapping only if its left or its right edge lies within
				// the panel's horizontal span.
				if ((c.Left >= ec.Left && c.Left <= ec.Left + ec.Width) || (c.Left + c.Width >= ec.Left && c.Left + c.Width <= ec.Left + ec.Width))
				{
					if (ec.normalState == false)
						c.Top -= dh;
					else
						c.Top += dh;
				}
			} 
		}
		Redraw ();
	
	}

	/// <summary>
	/// Rebuilds fCheckFlags from zero. Items are checked only when the box is fully Checked, so
	/// Indeterminate clears every item and every flag.
	/// </summary>
	private void CheckAll_Checked (object _sender, System.EventArgs _e)
	{
		if (m_updating) return;

		m_updating = true;

		fCheckFlags = 0;
		foreach (ListViewItem item in lvListView.Items)
		{
			// m_updating, set just above, keeps CheckObject_Check from reacting to these item
			// changes.
			bool f_check = chkSelectAll.CheckState == System.Windows.Forms.CheckState.Checked;
							
			item.Checked = f_check;
			ObjectTypeFlags.a ((int)item.Tag, ref this.fCheckFlags, f_check);
		}

		m_updating = false;
	}

	private void SourceObjects_Check (object _sender, System.EventArgs _e)
	{
		if (m_updating) return;
		
		int cc = 0;

		foreach (ListViewItem item in lvListView.Items)
		{
			// Matches the captions FillObjectTypes gives to the Package, Procedure, Function,
			// Trigger, Job, PackageBody, Type and TypeBody items; every other item is unchecked.
			if ( (item.Text == FontColorKeys.adn () 
				|| item.Text == FontColorKeys.aer ()
				|| item.Text == FontColorKeys.ad2 ()
				|| item.Text == FontColorKeys.ad5 () 
				|| item.Text == FontColorKeys.aet () 
				|| item.Text == FontColorKeys.ad5 ()
				|| item.Text == FontColorKeys.ae6 ()
				|| item.Text == FontColorKeys.aeb ()
				|| item.Text == FontColorKeys.adp ()))
			{
				item.Checked = true;
				cc++;
			}
			else 
			{
				item.Checked = false;				
			}
		}
		// Sets the select-all box from the count. For example, 3 matches out of 8 items gives
		// Indeterminate.
		if (cc == 0)
		{
			chkSelectAll.CheckState = System.Windows.Forms.CheckState.Unchecked;
			
		}
		else if (cc == lvListView.Items.Count)
		{
			chkSelectAll.CheckState = System.Windows.Forms.CheckState.Checked;
			
		}
		else
		{
			chkSelectAll.CheckState = System.Windows.Forms.CheckState.Indeterminate;
		}
		m_updating = false;
	}
	/// <summary>
	/// ItemCheck arrives before the item's Checked value changes, so the loop still counts the old
	/// state and cc starts at +1 or -1 for the new one.
	/// </summary>
	private void CheckObject_Check (object _sender, System.Windows.Forms.ItemCheckEventArgs _e)
	{
		if (m_updating) return;
		
		m_updating = true;

		ObjectTypeFlags.a ((int)lvListView.Items [_e.Index].Tag, ref this.fCheckFlags, _e.NewValue == System.Windows.Forms.CheckState.Checked);
		
		// With 5 items and 2 checked, checking a third gives 1 + 2 = 3, which is Indeterminate.
		// Unchecking the only checked item gives -1 + 1 = 0, which is Unchecked. Checking the
		// fifth gives 1 + 4 = 5, which is Checked.
		int cc = _e.NewValue == System.Windows.Forms.CheckState.Checked ? 1 : -1;
		foreach (ListViewItem item in lvListView.Items)
		{
			if (item != null && item.Checked == true)
				cc ++;
		}
		if (cc <= 0)
		{
			chkSelectAll.Checked = false;
		}
		else if (cc < lvListView.Items.Count)
		{
			chkSelectAll.CheckState = System.Windows.Forms.CheckState.Indeterminate;
		}
		else
		{
			chkSelectAll.CheckState = System.Windows.Forms.CheckState.Checked;
		}
		m_updating = false;
	}

	/// <summary>
	/// Raised by the provider when an operation starts. Any text other than FontColorKeys.u0()
	/// makes the next button click cancel.
	/// </summary>
	private void FindWhat_OnEnter (object _sender, System.EventArgs _e)
	{
		btStart.Text = FontColorKeys.uz ();
	}

	private void FindWhat_OnLeave (object _sender, System.EventArgs _e)
	{
		// Restores the text btSearch_Start treats as the starting state.
		btStart.Text = FontColorKeys.u0 ();
	}

	private void rbDataText_OnCheckChanged (object _sender, System.EventArgs _e)
	{
		// Only rbExactMatch is wired to this handler. cbName is editable in the full-text and data
		// modes and disabled in exact match.
		cbName.Enabled = !rbExactMatch.Checked;
	}

	private void lvListView_Resize (object _sender, System.EventArgs _e)
	{
		lvListView.Refresh ();
	}

	private void lvListView_VisibleChanged (object _sender, System.EventArgs _e)
	{
		// Switches the view to LargeIcon and then SmallIcon inside BeginUpdate and EndUpdate, so
		// after the first refill the list shows in SmallIcon rather than the List view set in
		// InitializeComponent.
		if (lvListView.Visible == true)
		{
			lvListView.BeginUpdate ();
			lvListView.View = System.Windows.Forms.View.LargeIcon;
			lvListView.View = System.Windows.Forms.View.SmallIcon;
			lvListView.EndUpdate ();
		}
	}

}
