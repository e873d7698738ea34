using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Microsoft.Win32;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.CommonRes;

class FindObjectForm : ToolWindowControl, IFindObjectControl
{

  #region Components
  //---------------------------------------------------------------------------------

  protected CheckBox AllDatabasesCheck;
  protected Button StartButton;
  private MRUEdit cbName;
  private PopupContainerControl popupDatabases;
  protected CheckedListBoxControl DatabaseList;
  //---------------------------------------------------------------------------------

  private PopupContainerEdit cbOwner;
  //---------------------------------------------------------------------------------

  private CheckBox chkTextOutput;
  private CheckBox chkWholWord;
  private CheckBox chkCase;
  protected CheckBox WildCardsCheck;
  protected MRUEdit FindWhatBox;
  //---------------------------------------------------------------------------------

  private CheckBox chkSelectAll;
  private Button chkSourseObjects;
  private Label lbObjectType;
  private RadioButton rbTextSeach;
  private RadioButton rbFullText;
  private RadioButton rbDataSearch;
  private Label lbFindWhat;
  private Label lbOwner;
  private Label lbName;
  private ExpandableControl exLookIn;
  private ExpandableControl exFindOptions;
  private ListView lvListView;
  //---------------------------------------------------------------------------------

  private EventHandler gripperSizeChanged;

  //---------------------------------------------------------------------------------
  #endregion Components

  private bool updating = false;

  private IDbObjectFindProvider objectFind;

  private int findObjects;
  private Size toolWindowSize;
  private int spaceBetweenSize;
  private Hashtable providers;
  private IDataConnectionSupport connectionSupport;
  private bool connectOnActivate = false;
  private string text = "";
  protected StringCollection selectedDatabases = new StringCollection();
  private string initialDatabase;
  private System.ComponentModel.Container components;

  public FindObjectForm()
  {
    HelpKeyword = CommonHelpKeywords.FindObjects;
    providers = new Hashtable();
    gripperSizeChanged = new EventHandler(gripper_SizeChanged);
    InitializeComponent();
    localizeForm();
    //-----------------------------------------
    lvListView.SmallImageList = JallaRel.DbTools.ServiceManager.ImageRepository.Images;
    //-----------------------------------------
    toolWindowSize = this.Size;
    StartButton.Text = ButtonCaptions.Start();
    exFindOptions.Parent = this;
    exLookIn.Parent = this;
    exFindOptions.Text = ButtonCaptions.FindOptions();
    exLookIn.Text = ButtonCaptions.LookOptions();
    // This is the gap between the bottom of the Start button and the bottom of the control at
    // design size. FloatingSize adds it back so the button keeps its margin when floating. With a
    // 545 client height and the button ending at 540, the gap is 5.
    spaceBetweenSize = Math.Abs((this.Size.Height - (StartButton.Location.Y + StartButton.Height)));
    exLookIn.IsExpanded = false;
    exFindOptions.IsExpanded = false;
    if (!JallaRel.DbTools.ServiceManager.DesignMode)
      WinUtils.SetDevExpressControlsStyle(this, JallaRel.DbTools.ServiceManager.Windows.Style);

    JallaRel.DbTools.ServiceManager.Connections.NodeDeleted += new NodeEventHandler(Connections_NodeDeleted);
    if (JallaRel.DbTools.ServiceManager.Connections.CurrentConnection != null)
      this.ConnectionSupport = JallaRel.DbTools.ServiceManager.Connections.CurrentConnection.ConnectionSupport;

    lbObjectType.SendToBack();
  }

  public static Control Create()
  {
    return new FindObjectForm();
  }

  static IToolWindow toolWindow;

  public static IToolWindow GetDefaultWindow()
  {
    return toolWindow;
  }

  public static void SetDefaultWindow(IToolWindow value)
  {
    toolWindow = value;
    // IToolWindow.DefaultVisibility and WindowVisibility.Maximized (an older 075's) stand nowhere.
#if TOOL_WINDOW_VISIBILITY
    if (toolWindow != null)
    {
      toolWindow.DefaultVisibility = WindowVisibility.Maximized;
    }
#endif
  }

  public override Size FloatingSize
  {
    get
    {
      // The floating height follows the Start button's bottom edge plus the margin measured below
      // it in the constructor, plus 10. With the button at y 517, height 23 and a margin of 5, the
      // height is 555. The width is fixed at 258.
      return new Size(258, (StartButton.Bottom + spaceBetweenSize + 10));
    }
  }

  public string InitialDatabase
  {
    get { return initialDatabase; }
    set 
    {
      // Databases to search collection
      DatabaseList.Tag = null;
      DatabaseList.Items.Clear();

      this.initialDatabase = value;

      selectedDatabases.Clear();
      cbOwner.Text = text = string.Empty;

      // A non-empty value becomes the only selection. An empty value falls back to the
      // connection's current database, or to an empty selection. The connection is read only while
      // the panel is visible and focusable, or when ConnectOnActivate is set.
      if (!string.IsNullOrEmpty(value))
      {
        selectedDatabases.Add(value);
        text = getOwnersText();
        cbOwner.Text = text;
      }
      else
      {
        if ((this.Visible && this.CanFocus) || connectOnActivate)
        {
          try
          {
            if (ConnectionSupport.Database != string.Empty)
            {
              text = ConnectionSupport.Database;
              selectedDatabases.Add(ConnectionSupport.Database);
            }
            else
              text = getOwnersText();

            cbOwner.Text = text;
          }
          catch (Exception ex)
          {
            // After a failure, activating the panel later will not try to connect again.
            connectOnActivate = false;
            JallaRel.DbTools.ServiceManager.HandleException(this, ex);
          }
        }
      }
    }
  }

  public IDbObjectFindProvider FindProviderFor(Guid provider)
  {
    return (IDbObjectFindProvider)providers[provider];
  }

  private string getOwnersText()
  {
    System.Text.StringBuilder text = new System.Text.StringBuilder();
    for (int i = 0, count = selectedDatabases.Count; i < count; i++)
    {
      text.Append(selectedDatabases[i]);
      if (i < count - 1)
        text.Append("; ");
    }

    return text.ToString();
  }

  /// <summary>
  /// This returns false when a backslash is the last character, or when it escapes anything other
  /// than '?', '*' or '\'. For example "a\*b" and "a\\" pass, while "a\x" and "abc\" fail. A valid
  /// escape skips the escaped character, so "\\*" counts as one escaped backslash followed by a
  /// plain '*'.
  /// </summary>
  private bool checkName(string value)
  {
    string specialChars = "?*\\";
    for (int i = 0; i < value.Length; i++)
    {
      if (value[i] == '\\')
      {
        if (i < value.Length - 1)
        {
          if (specialChars.IndexOf(value[i + 1]) < 0)
            return false;

          i++;
        }
        else
          return false;
      }
    }
    return true;
  }

  private void tbDatabases_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
  {
    // Without a find provider there is no list of databases, so the popup is suppressed.
    if (objectFind == null)
    {
      e.Cancel = true;
      return;
    }
    fillMkcl();
    // Called with nulls, this only copies the checked items back into selectedDatabases. It must
    // run after fillMkcl, which checks items from that same collection.
    cbOwner_QueryResultValue(null, null);
    text = getOwnersText();
    cbOwner.Text = text;
    popupDatabases.Width = cbOwner.Width;
  }

  private void fillMkcl()
  {
    // DatabaseList.Tag marks that the list is filled. InitialDatabase clears it, so a new
    // connection or database refills the list on the next popup.
    if (DatabaseList.Tag == null)
    {
      System.Collections.ArrayList databases = new System.Collections.ArrayList();
      databases.AddRange(objectFind.GetAvailableDatabases());
      int i;
      //-----------------------------------------
      for (i = 0; i < selectedDatabases.Count; i++)
      {
        // Selected databases the provider did not report are still added, so a selection is never
        // dropped from the list.
        if (databases.IndexOf(selectedDatabases[i]) < 0)
          databases.Add(selectedDatabases[i]);
      }
      //-----------------------------------------
      DatabaseList.Items.Clear();
      for (i = 0; i < databases.Count; i++)
      {
        DatabaseList.Items.Add(new CheckedListBoxItem(databases[i].ToString()));
      }
      //-----------------------------------------
      DatabaseList.Tag = true;
    }

    int k;
    for (k = 0; k < DatabaseList.Items.Count; k++)
    {
      bool found = false;
      for (int i = 0; i < selectedDatabases.Count; i++)
      {
        if ((string)(DatabaseList.Items[k] as CheckedListBoxItem).Value == selectedDatabases[i])
        {
          DatabaseList.SetItemChecked(k, true);
          found = true;
          break;
        }
      }
      if (!found)
        DatabaseList.SetItemChecked(k, false);
    }

    for (int i = 0; i < DatabaseList.Items.Count; i++)
    {
      if (DatabaseList.Items[i].CheckState == CheckState.Checked)
      {
        DatabaseList.SelectedIndex = i;
        break;
      }
    }
  }

  /// <summary>
  /// Each object type appears once, keyed by caption and type. An item is added when the type's bit
  /// is set in findObjectTypes and removed when the bit is clear, so calling this again after a
  /// provider change only adjusts the difference.
  /// </summary>
  private void AddItem(FindObjectType findObjectType, int findObjectTypes, string text, int imageIndex)
  {
    ListViewItem item = null;
    foreach (ListViewItem listItem in lvListView.Items)
      if (listItem.Text == text && (FindObjectType)listItem.Tag == findObjectType)
      {
        item = listItem;
        break;
      }
    if (MiscUtils.GetBit((int)findObjectType, findObjectTypes) && item == null)
    {
      item = new ListViewItem(text, JallaRel.DbTools.ServiceManager.ImageRepository.GetImageIndex(imageIndex));
      item.Tag = findObjectType;
      lvListView.Items.Add(item);
    }
    else
      if (!MiscUtils.GetBit((int)findObjectType, findObjectTypes) && item != null)
      lvListView.Items.Remove(item);
  }

  private void fillLvlvListView()
  {

    // Select All is forced on only when the list started out empty, that is, for the first
    // provider. A later refill keeps the user's checks.
    bool empty = lvListView.Items.Count == 0;

    // The list is hidden while items change. Showing it again fires lvListView_VisibleChanged,
    // which forces a full redraw.
    lvListView.Visible = false;

    int findTypes = (int)objectFind.GetSearchObjectTypes();

    AddItem(FindObjectType.Table, findTypes, GlossaryRes.Tables, 2);
    AddItem(FindObjectType.View, findTypes, GlossaryRes.Views, 3);
    AddItem(FindObjectType.Synonym, findTypes, GlossaryRes.Synonyms, 17);
    AddItem(FindObjectType.Sequence, findTypes, GlossaryRes.Sequences, 21);
    AddItem(FindObjectType.Package, findTypes, GlossaryRes.Packages, 22);
    AddItem(FindObjectType.Procedure, findTypes, GlossaryRes.Procedures, 10);
    AddItem(FindObjectType.Function, findTypes, GlossaryRes.Functions, 11);
    AddItem(FindObjectType.Trigger, findTypes, GlossaryRes.Triggers, 9);
    AddItem(FindObjectType.ArrayType, findTypes, GlossaryRes.ArrayTypes, 16);
    AddItem(FindObjectType.ObjectType, findTypes, GlossaryRes.ObjectTypes, 16);
    AddItem(FindObjectType.TableType, findTypes, GlossaryRes.TableTypes, 16);
    AddItem(FindObjectType.ObjectTypeBody, findTypes, GlossaryRes.TypeBodies, 32);
    AddItem(FindObjectType.MaterializedView, findTypes, GlossaryRes.MaterializedViews, 28);
    AddItem(FindObjectType.MaterializedViewLog, findTypes, GlossaryRes.MaterializedViewLogs, 29);
    AddItem(FindObjectType.Column, findTypes, GlossaryRes.Columns, 4);
    AddItem(FindObjectType.Index, findTypes, GlossaryRes.Indexes, 8);
    AddItem(FindObjectType.Constraint, findTypes, GlossaryRes.Constraints, 15);
    AddItem(FindObjectType.PackageBody, findTypes, GlossaryRes.PackageBodies, 31);
    AddItem(FindObjectType.Event, findTypes, GlossaryRes.Events, 33);
    AddItem(FindObjectType.Udf, findTypes, GlossaryRes.Udfs, 11);

    if (empty)
      if (lvListView.CheckedItems.Count == 0)
        chkSelectAll.Checked = true;

    lvListView.Visible = true;

  }

  /// <summary>
  /// One find provider is created per provider Guid and cached, so event handlers are attached only
  /// once. A provider that throws NotSupportedException, or returns null, leaves the search
  /// controls disabled by the ConnectionSupport setter.
  /// </summary>
  protected void InitializeConnection(IDataConnectionSupport value)
  {
    if (!providers.ContainsKey(value.Provider))
    {
      try
      {
        objectFind = (IDbObjectFindProvider)JallaRel.DbTools.ServiceManager.Providers[value.Provider].CreateObject("ObjectFindProvider");
      }
      catch (NotSupportedException)
      {
        objectFind = null;
      }

      if (objectFind == null)
        return;

      objectFind.OperationStart += new EventHandler(objectFind_OperationStart);
      objectFind.OperationStop += new EventHandler(objectFind_OperationStop);
      providers.Add(value.Provider, objectFind);
    }
    else
    {
      objectFind = (IDbObjectFindProvider)providers[value.Provider];
    }
    StartButton.Enabled = true;
    chkSelectAll.Enabled = true;
    chkSourseObjects.Enabled = true;
    lvListView.Enabled = true;
    objectFind.ConnectionSupport = value;
    // The connection name is appended on every call, so each change of connection adds another
    // suffix to the title.
    this.Text += " - [" + ConnectionSupport.DataConnection.Name + "]";
    fillLvlvListView();

    if (lvListView.CheckedItems.Count == lvListView.Items.Count && !chkSelectAll.Checked)
      chkSelectAll.Checked = true;
    else
      if (lvListView.CheckedItems.Count == 0 && chkSelectAll.Checked)
        chkSelectAll.Checked = false;

    // Setting this resets the database list and the selection for the new connection.
    this.InitialDatabase = ConnectionSupport.Database;
    AllDatabasesCheck.CheckState = CheckState.Unchecked;
  }

  // Clean up any resources being used.
  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      if (components != null)
        components.Dispose();
    }

    base.Dispose(disposing);
  }

  protected override void OnHandleCreated(EventArgs e)
  {
    // Загрузка настроек окна
    string key = (string)JallaRel.DbTools.ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.ProductKey];
    RegistryKey regKey = null;
    try
    {
      // Options default to off, except wildcards, which default to on when the values are missing.
      regKey = Registry.CurrentUser.CreateSubKey(key + @"Tool Windows\Find Object");
      if (regKey != null)
      {
        // Чтение данных из в реестра
        chkTextOutput.Checked = Convert.ToBoolean(regKey.GetValue("OutputAsText", false));
        chkCase.Checked = Convert.ToBoolean(regKey.GetValue("MatchCase", false));
        chkWholWord.Checked = Convert.ToBoolean(regKey.GetValue("MatchWholeWord", false));
        WildCardsCheck.Checked = Convert.ToBoolean(regKey.GetValue("UseWildCards", true));
      }
    }
    catch (Exception regException)
    {
      Tracer.WriteException(regException);
    }
    finally
    {
      if (regKey != null)
        regKey.Close();
    }

    // MRU Lists
    try
    {
      regKey = Registry.CurrentUser.OpenSubKey(key + @"MRU Lists\Find Object");
      if (regKey != null)
      {
        MruList mru = new MruList();
        mru.MaxCount = cbName.Properties.MaxItemCount;
        mru.LoadFromRegistry(regKey, "ObjectName");
        foreach (string item in mru.ItemList)
          cbName.Properties.Items.Add(item);

        // One MruList instance loads both lists, so it is cleared and resized between them.
        mru.ItemList.Clear();
        mru.MaxCount = FindWhatBox.Properties.MaxItemCount;
        mru.LoadFromRegistry(regKey, "ObjectFindWhat");
        foreach (string item in mru.ItemList)
          FindWhatBox.Properties.Items.Add(item);
      }
    }
    catch (Exception mruReadException)
    {
      Tracer.WriteException(mruReadException);
    }
    finally
    {
      if (regKey != null)
        regKey.Close();
    }

    base.OnHandleCreated(e);
  }

  /// <summary>
  /// Settings and MRU lists are written when the handle is destroyed, mirroring the load in
  /// OnHandleCreated.
  /// </summary>
  protected override void OnHandleDestroyed(EventArgs e)
  {
    // Сохранение настроек окна
    string key = (string)JallaRel.DbTools.ServiceManager.Globals[JallaRel.DbTools.Utils.ConfigRes.ProductKey];
    RegistryKey regKey = null;
    try
    {
      regKey = Registry.CurrentUser.CreateSubKey(key + @"Tool Windows\Find Object");
      if (regKey != null)
      {
        // Сохранение данных в реестре
        regKey.SetValue("MatchCase", chkCase.Checked);
        regKey.SetValue("MatchWholeWord", chkWholWord.Checked);
        regKey.SetValue("UseWildCards", WildCardsCheck.Checked);
        regKey.SetValue("OutputAsText", chkTextOutput.Checked);
      }
    }
    catch (Exception regException)
    {
      Tracer.WriteException(regException);
    }
    finally
    {
      if (regKey != null)
        regKey.Close();
    }

    // Mru Lists
    try
    {
      regKey = Registry.CurrentUser.CreateSubKey(key + @"MRU Lists\Find Object");
      if (regKey != null)
      {
        MruList mru = new MruList();
        mru.MaxCount = cbName.Properties.MaxItemCount;
        foreach (String item in (System.Collections.ICollection)cbName.Properties.Items)
          mru.AddItem(item);

        mru.ItemName = "ObjectName";
        mru.SaveToRegistry(regKey, "ObjectName");

        mru.ItemList.Clear();
        mru.MaxCount = FindWhatBox.Properties.MaxItemCount;
        foreach (string item in (System.Collections.ICollection)FindWhatBox.Properties.Items)
          mru.AddItem(item);

        mru.ItemName = "ObjectFindWhat";
        mru.SaveToRegistry(regKey, "ObjectFindWhat");
      }
    }
    catch (Exception mruWirteException)
    {
      Tracer.WriteException(mruWirteException);
    }
    finally
    {
      if (regKey != null)
        regKey.Close();
    }

    base.OnHandleDestroyed(e);
  }

  protected override bool ProcessDialogKey(Keys keyData)
  {
    if (keyData == Keys.Return)
      this.ActiveControl = StartButton;
    return base.ProcessDialogKey(keyData);
  }

  protected override bool ProcessKeyPreview(ref Message m)
  {
    // While a drop-down is open, Enter and Esc are left to the editor instead of starting a search
    // or hiding the window.
    if (FindWhatBox.IsPopupOpen || cbName.IsPopupOpen || cbOwner.IsPopupOpen)
    {
      return false;
    }

    // 0x0100 is WM_KEYDOWN. A WParam of 27 is Esc, which hides the window only when it is
    // floating. A WParam of 13 is Enter, which starts the search.
    if (m.Msg == 0x0100)
    {
      if ((int)m.WParam == 27 && GetDefaultWindow().IsFloating)
      {
        GetDefaultWindow().Visible = false;
        return true;
      }

      if ((int)m.WParam == 13)
      {
        StartButton.Focus();
        btStart_Click(StartButton, EventArgs.Empty);
        return true;
      }
    }

    return base.ProcessKeyPreview(ref m);
  }

  private void Connections_NodeDeleted(object sender, NodeEventArgs e)
  {
    // The provider stays in the providers cache, so reconnecting reuses it.
    if (objectFind != null && objectFind.ConnectionSupport != null && objectFind.ConnectionSupport.DataConnection == e.Node)
    {
      objectFind = null;

      StartButton.Enabled = false;
      text = cbOwner.Text = string.Empty;
      cbOwner.Refresh();

      lvListView.Items.Clear();
      // The emptied list is refilled as for a first provider, whose types Select All checks.
      chkSelectAll.Checked = false;
    }
  }

  public bool AllowChangeConnection 
  { 
    get { return true; } 
  }

  public bool ConnectOnActivate
  {
    get { return connectOnActivate; }
    set { connectOnActivate = value; }
  }

  public IDataConnectionSupport ConnectionSupport 
  { 
    get { return connectionSupport; }
    set
    {
      connectionSupport = value;
      // The search controls stay disabled until InitializeConnection finds a find provider for the
      // connection.
      chkSelectAll.Enabled = false;
      chkSourseObjects.Enabled = false;
      lvListView.Enabled = false;
      StartButton.Enabled = false;
      if (connectionSupport != null)
        InitializeConnection(connectionSupport);
    }
  }
  public Guid Provider { get { return Guid.Empty; } }

  public void OnConnectionChanging(bool deleting)
  {
    if (deleting && objectFind != null)
      objectFind.CancelOperation();
  }

  public void OnClosing()
  {

  }

  #region Форма
  //---------------------------------------------------------------------

  private void InitializeComponent()
  {
    this.chkTextOutput = new System.Windows.Forms.CheckBox();
    this.chkWholWord = new System.Windows.Forms.CheckBox();
    this.chkCase = new System.Windows.Forms.CheckBox();
    this.WildCardsCheck = new System.Windows.Forms.CheckBox();
    this.cbOwner = new DevExpress.XtraEditors.PopupContainerEdit();
    this.popupDatabases = new DevExpress.XtraEditors.PopupContainerControl();
    this.AllDatabasesCheck = new System.Windows.Forms.CheckBox();
    this.DatabaseList = new DevExpress.XtraEditors.CheckedListBoxControl();
    this.cbName = new DevExpress.XtraEditors.MRUEdit();
    this.lbName = new System.Windows.Forms.Label();
    this.StartButton = new System.Windows.Forms.Button();
    this.FindWhatBox = new DevExpress.XtraEditors.MRUEdit();
    this.rbTextSeach = new System.Windows.Forms.RadioButton();
    this.rbFullText = new System.Windows.Forms.RadioButton();
    this.rbDataSearch = new System.Windows.Forms.RadioButton();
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
    ((System.ComponentModel.ISupportInitialize)(this.DatabaseList)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.cbName.Properties)).BeginInit();
    ((System.ComponentModel.ISupportInitialize)(this.FindWhatBox.Properties)).BeginInit();
    this.exFindOptions.SuspendLayout();
    this.exLookIn.SuspendLayout();
    this.SuspendLayout();
    // 
    // btStart
    // 
    this.StartButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
    this.StartButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.StartButton.Location = new System.Drawing.Point(142, 517);
    this.StartButton.Name = "btStart";
    this.StartButton.Size = new System.Drawing.Size(112, 23);
    this.StartButton.TabIndex = 7;
    this.StartButton.Enabled = false;
    this.StartButton.Click += new System.EventHandler(this.btStart_Click);
    // 
    // cbFindWhat
    // 
    this.FindWhatBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    this.FindWhatBox.EditValue = "";
    this.FindWhatBox.Enabled = true;
    this.FindWhatBox.Location = new System.Drawing.Point(8, 24);
    this.FindWhatBox.Name = "cbFindWhat";
    this.FindWhatBox.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
          new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
    this.FindWhatBox.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
    this.FindWhatBox.Properties.CaseSensitiveSearch = true;
    this.FindWhatBox.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
    this.FindWhatBox.Properties.MaxItemCount = 20;
    this.FindWhatBox.Size = new System.Drawing.Size(256, 20);
    this.FindWhatBox.TabIndex = 1;
    // 
    // rbFullText
    // 
    this.rbFullText.Location = new System.Drawing.Point(16, 49);
    this.rbFullText.Name = "rbFullText";
    this.rbFullText.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.rbFullText.Size = new System.Drawing.Size(224, 16);
    this.rbFullText.TabIndex = 2;
    this.rbFullText.Checked = true;
    this.rbFullText.CheckedChanged += new System.EventHandler(this.rbFullText_CheckedChanged);
    // 
    // rbTextSeach
    // 
    this.rbTextSeach.Location = new System.Drawing.Point(16, 68);
    this.rbTextSeach.Name = "rbFullText";
    this.rbTextSeach.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.rbTextSeach.Size = new System.Drawing.Size(224, 16);
    this.rbTextSeach.TabIndex = 3;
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
    this.exLookIn.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    this.exLookIn.CollapsedHeight = 20;
    this.exLookIn.Controls.Add(this.cbOwner);
    this.exLookIn.Controls.Add(this.cbName);
    this.exLookIn.Controls.Add(this.lbName);
    this.exLookIn.Controls.Add(this.lbObjectType);
    this.exLookIn.Controls.Add(this.lbOwner);
    this.exLookIn.Controls.Add(this.lvListView);
    this.exLookIn.Controls.Add(this.chkSelectAll);
    this.exLookIn.Controls.Add(this.chkSourseObjects);
    this.exLookIn.Location = new System.Drawing.Point(8, 110);
    this.exLookIn.Name = "exLookIn";
    this.exLookIn.Size = new System.Drawing.Size(256, 290);
    this.exLookIn.TabIndex = 5;
    this.exLookIn.Expand += gripperSizeChanged;
    this.exLookIn.Collapse += gripperSizeChanged;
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
    this.cbOwner.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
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
    this.cbOwner.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.tbDatabases_QueryPopUp);
    // 
    // popupDatabases
    // 
    this.popupDatabases.Controls.Add(this.AllDatabasesCheck);
    this.popupDatabases.Controls.Add(this.DatabaseList);
    this.popupDatabases.Location = new System.Drawing.Point(96, 16);
    this.popupDatabases.Name = "popupDatabases";
    this.popupDatabases.Size = new System.Drawing.Size(240, 136);
    this.popupDatabases.TabIndex = 0;
    // 
    // chkAllDatabases
    // 
    this.AllDatabasesCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.AllDatabasesCheck.Location = new System.Drawing.Point(8, 4);
    this.AllDatabasesCheck.Name = "chkAllDatabases";
    this.AllDatabasesCheck.Size = new System.Drawing.Size(200, 16);
    this.AllDatabasesCheck.TabIndex = 1;
    this.AllDatabasesCheck.Click += new System.EventHandler(this.chkAllDatabases_Click);
    // 
    // lbxDatabases
    // 
    this.DatabaseList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
    this.DatabaseList.CheckOnClick = true;
    this.DatabaseList.ItemHeight = 15;
    this.DatabaseList.Location = new System.Drawing.Point(4, 24);
    this.DatabaseList.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
    this.DatabaseList.LookAndFeel.UseDefaultLookAndFeel = false;
    this.DatabaseList.Name = "lbxDatabases";
    this.DatabaseList.Size = new System.Drawing.Size(235, 108);
    this.DatabaseList.SortOrder = System.Windows.Forms.SortOrder.Ascending;
    this.DatabaseList.TabIndex = 0;
    this.DatabaseList.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.lbxDatabases_ItemCheck);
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
    this.cbName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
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
    this.lbObjectType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    this.lbObjectType.AutoSize = true;
    this.lbObjectType.Location = new System.Drawing.Point(8, 102);
    this.lbObjectType.Name = "lbObjectType";
    this.lbObjectType.Size = new System.Drawing.Size(240, 16);
    this.lbObjectType.TabIndex = 0;
    // 
    // lvListView
    // 
    this.lvListView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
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
    this.chkSelectAll.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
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
    this.chkSourseObjects.Anchor = AnchorStyles.Top | AnchorStyles.Right;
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
    this.exFindOptions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    this.exFindOptions.CollapsedHeight = 20;
    this.exFindOptions.Controls.Add(this.WildCardsCheck);
    this.exFindOptions.Controls.Add(this.chkTextOutput);
    this.exFindOptions.Controls.Add(this.chkWholWord);
    this.exFindOptions.Controls.Add(this.chkCase);
    this.exFindOptions.Location = new System.Drawing.Point(8, 407);
    this.exFindOptions.Name = "exFindOptions";
    this.exFindOptions.Size = new System.Drawing.Size(256, 105);
    this.exFindOptions.TabIndex = 6;
    this.exFindOptions.Expand += gripperSizeChanged;
    this.exFindOptions.Collapse += gripperSizeChanged;
    // 
    // chkCase
    // 
    this.chkCase.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    this.chkCase.Location = new System.Drawing.Point(8, 20);
    this.chkCase.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkCase.Name = "chkCase";
    this.chkCase.Size = new System.Drawing.Size(240, 16);
    this.chkCase.TabIndex = 1;
    // 
    // chkWholWord
    // 
    this.chkWholWord.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    this.chkWholWord.Location = new System.Drawing.Point(8, 40);
    this.chkWholWord.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkWholWord.Name = "chkWholWord";
    this.chkWholWord.Size = new System.Drawing.Size(240, 16);
    this.chkWholWord.TabIndex = 2;
    // 
    // chkWildCards
    // 
    this.WildCardsCheck.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    this.WildCardsCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.WildCardsCheck.Location = new System.Drawing.Point(8, 60);
    this.WildCardsCheck.Name = "chkWildCards";
    this.WildCardsCheck.Size = new System.Drawing.Size(240, 16);
    this.WildCardsCheck.TabIndex = 3;
    // 
    // chkTextOutput
    // 
    this.chkTextOutput.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
    this.chkTextOutput.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkTextOutput.Location = new System.Drawing.Point(8, 80);
    this.chkTextOutput.Name = "chkTextOutput";
    this.chkTextOutput.Size = new System.Drawing.Size(240, 16);
    this.chkTextOutput.TabIndex = 4;
    // 
    // FindObjectsForm
    // 
    this.ClientSize = new System.Drawing.Size(270, 545);
    this.Controls.Add(this.exLookIn);
    this.Controls.Add(this.exFindOptions);
    this.Controls.Add(this.StartButton);
    this.Controls.Add(this.FindWhatBox);
    this.Controls.Add(this.lbFindWhat);
    this.Controls.Add(this.rbTextSeach);
    this.Controls.Add(this.rbDataSearch);
    this.Controls.Add(this.rbFullText);
    this.Name = "FindObjectsForm";
    ((System.ComponentModel.ISupportInitialize)(this.cbOwner.Properties)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.popupDatabases)).EndInit();
    this.popupDatabases.ResumeLayout(false);
    ((System.ComponentModel.ISupportInitialize)(this.DatabaseList)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.cbName.Properties)).EndInit();
    ((System.ComponentModel.ISupportInitialize)(this.FindWhatBox.Properties)).EndInit();
    this.exFindOptions.ResumeLayout(false);
    this.exLookIn.ResumeLayout(false);
    this.ResumeLayout(false);

  }

  private void localizeForm()
  {
    StartButton.Text = FindObjectLabels.Start();
    rbTextSeach.Text = FindObjectLabels.TextSearch();
    rbDataSearch.Text = FindObjectLabels.DataSearch();
    rbFullText.Text = FindObjectLabels.FullTextSearch();
    lbFindWhat.Text = FindObjectLabels.FindWhat();
    exLookIn.Text = FindObjectLabels.LookIn();
    lbOwner.Text = FindObjectLabels.Owner();
    AllDatabasesCheck.Text = FindObjectLabels.AllDatabases();
    lbName.Text = FindObjectLabels.ObjectName();
    lbObjectType.Text = FindObjectLabels.ObjectType();
    this.chkSelectAll.Text = FindObjectLabels.SelectAll();
    this.chkSourseObjects.Text = FindObjectLabels.SourceObjects();
    this.exFindOptions.Text = FindObjectLabels.FindOptions();
    this.chkCase.Text = FindObjectLabels.MatchCase();
    this.chkWholWord.Text = FindObjectLabels.MatchWholeWord();
    this.WildCardsCheck.Text = FindObjectLabels.UseWildCards();
    this.chkTextOutput.Text = FindObjectLabels.OutputAsText();
    this.Text = FindObjectLabels.Title();
  }

  private void chkAllDatabases_Click(object sender, EventArgs e)
  {
    bool val = AllDatabasesCheck.Checked;
    // This suppresses lbxDatabases_ItemCheck, so the All Databases box keeps the state the user
    // clicked.
    updating = true;
    for (int i = 0; i < DatabaseList.Items.Count; i++)
      DatabaseList.SetItemChecked(i, val);

    updating = false;
  }

  private void lbxDatabases_ItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
  {
    if (updating)
      return;

    // Whether this count already includes the item being changed depends on when DevExpress raises
    // ItemCheck.
    int cnt = DatabaseList.CheckedItems.Count;
    if (cnt == 0)
      AllDatabasesCheck.CheckState = System.Windows.Forms.CheckState.Unchecked;
    else
      if (cnt == DatabaseList.Items.Count)
      AllDatabasesCheck.CheckState = System.Windows.Forms.CheckState.Checked;
    else
      AllDatabasesCheck.CheckState = System.Windows.Forms.CheckState.Indeterminate;

  }

  private void cbOwner_QueryDisplayText(object sender, QueryDisplayTextEventArgs e)
  {
    e.DisplayText = text;
  }

  private void cbOwner_QueryResultValue(object sender, QueryResultValueEventArgs e)
  {
    selectedDatabases.Clear();
    for (int i = 0; i < DatabaseList.Items.Count; i++)
    {
      if (DatabaseList.Items[i].CheckState == CheckState.Checked)
        selectedDatabases.Add(DatabaseList.Items[i].ToString());
    }

    text = getOwnersText();
  }

  private void btStart_Click(object sender, EventArgs e)
  {
    // The same button both starts and cancels a search. Its caption, swapped by the provider's
    // OperationStart and OperationStop events, decides which action runs.
    if (StartButton.Text == ButtonCaptions.Start() && StartButton.Enabled)
    {
      if (WildCardsCheck.Checked && !checkName(FindWhatBox.EditValue.ToString()))
      {
        WildCardsCheck.Focus();
        JallaRel.DbTools.ServiceManager.Messages.ShowWarning(null, string.Format(ButtonCaptions.InvalidWildcards(), FindWhatBox.Text));
        return;
      }
      if (!rbFullText.Checked)
      {
        // Name search accepts an empty pattern. Text and data search reject an empty pattern, or
        // one made only of '*' when wildcards are on.
        if ((FindWhatBox.Text.Trim('*') == string.Empty && WildCardsCheck.Checked) || FindWhatBox.Text == string.Empty)
        {
          FindWhatBox.Focus();
          JallaRel.DbTools.ServiceManager.Messages.ShowWarning(null, string.Format(ButtonCaptions.InvalidWildcards(), FindWhatBox.Text));
          return;
        }
      }

      if (cbName.Enabled && !checkName(cbName.EditValue.ToString()))
      {
        cbName.Focus();
        JallaRel.DbTools.ServiceManager.Messages.ShowWarning(null, string.Format(ButtonCaptions.InvalidWildcards(), cbName.Text));
        return;
      }

      // When no database is picked, the default is the connection's current database. If the
      // connection has none, every available database is used instead. The connection is opened
      // first so that Database can be read.
      if (cbOwner.Text == string.Empty)
      {
        ConnectionSupport.Open();
        if (ConnectionSupport.Database != string.Empty)
          selectedDatabases.Add(ConnectionSupport.Database);
        else
          selectedDatabases.AddRange(objectFind.GetAvailableDatabases());

        cbOwner.Properties.BeginInit();
        text = getOwnersText();
        cbOwner.Text = text;
        cbOwner.Refresh();
        cbOwner.Properties.EndInit();
      }

      // This is still empty when the provider reports no databases.
      if (cbOwner.Text == string.Empty)
      {
        exLookIn.IsExpanded = true;
        cbOwner.Focus();
        JallaRel.DbTools.ServiceManager.Messages.ShowWarning(null, ButtonCaptions.SelectSchema());
        return;
      }

      // findObjects is the bit set of checked object types. Zero means nothing is selected.
      if (findObjects == 0)
      {
        lvListView.Focus();
        JallaRel.DbTools.ServiceManager.Messages.ShowWarning(null, ButtonCaptions.SelectObject());
        return;
      }

      objectFind.FindTypes = findObjects;
      FindOptions findOptions;
      findOptions.OutputAsText = chkTextOutput.Checked;
      findOptions.UseWildCards = WildCardsCheck.Checked;
      findOptions.MatchCase = chkCase.Checked;
      findOptions.MatchWholeWord = chkWholWord.Checked;
      findOptions.CheckAllOwners = AllDatabasesCheck.CheckState == CheckState.Checked;
      objectFind.FindOptions = findOptions;
      string[] strings = new string[selectedDatabases.Count];
      for (int i = 0; i < selectedDatabases.Count; i++)
        strings[i] = selectedDatabases[i];

      objectFind.OwnerObjects = strings;
      objectFind.FindWhat = FindWhatBox.EditValue.ToString();
      objectFind.NameFilter = cbName.EditValue.ToString();

      string findMode;
      if (rbDataSearch.Checked)
        findMode = ButtonCaptions.FindInData();
      else
        if (rbTextSeach.Checked)
        findMode = ButtonCaptions.FindInText();
      else
      {
        // A name search uses the search text as the name filter as well, replacing the value taken
        // from cbName above.
        findMode = ButtonCaptions.FindByName();
        objectFind.NameFilter = objectFind.FindWhat;
      }
      objectFind.StartSearch(findMode);
    }
    else if (objectFind != null)
      objectFind.CancelOperation();
  }

  private void gripper_SizeChanged(object sender, EventArgs e)
  {
    ExpandableControl expandableControl = (sender as ExpandableControl);
    // The delta is the full expand/collapse height change of the section that fired. Every control
    // wholly below that section and overlapping it horizontally shifts by this amount. Collapsing
    // moves them up by the delta and expanding moves them down. With CollapsedHeight 20 and an
    // expanded height of 290, the shift is 270 pixels.
    int delta = expandableControl.ExpandedHeight - expandableControl.CollapsedHeight;
    foreach (Control control in this.Controls)
      if (control.Top >= expandableControl.Top + expandableControl.Height)
        if (control.Left >= expandableControl.Left && control.Left <= expandableControl.Left + expandableControl.Width ||
         control.Left + control.Width >= expandableControl.Left && control.Left + control.Width <= expandableControl.Left + expandableControl.Width)
        {
          if (!expandableControl.IsExpanded)
            control.Top -= delta;
          else
            control.Top += delta;
        }
    // The hosting tool window is told the floating size changed, because FloatingSize is derived
    // from StartButton.Bottom, which the loop above may just have moved.
    this.OnFloatingSizeChanged();
  }

  private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
  {
    if (updating)
      return;

    updating = true;
    // findObjects is rebuilt from scratch, so after this loop it holds exactly the bits of the
    // items in the list, either all set or all cleared. Indeterminate counts as unchecked here.
    findObjects = 0;
      foreach (ListViewItem item in lvListView.Items)
      {
        bool val = chkSelectAll.CheckState == CheckState.Checked;
        item.Checked = val;
        MiscUtils.SetBit((int)item.Tag, ref findObjects, val);
      }
    updating = false;
  }

  private void chkSourseObjects_Click(object sender, EventArgs e)
  {
    if (updating)
      return;

    // updating is never set to true in this method, but it is reset at the end. Checking items
    // here raises lvListView_ItemCheck, which keeps findObjects in step with each item.
    int cnt = 0;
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
        cnt++;
      }
      else
        item.Checked = false;
    }
    if (cnt == 0)
      chkSelectAll.CheckState = CheckState.Unchecked;
    else
      if (cnt == lvListView.Items.Count)
      chkSelectAll.CheckState = CheckState.Checked;
    else
      chkSelectAll.CheckState = CheckState.Indeterminate;

    updating = false;
  }

  private void lvListView_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
  {
    if (updating)
      return;

    // The flag blocks re-entry from chkSelectAll_CheckedChanged, which would otherwise reset
    // findObjects and recheck every item when the Select All box is updated below.
    updating = true;
    MiscUtils.SetBit((int)lvListView.Items[e.Index].Tag, ref findObjects, e.NewValue == System.Windows.Forms.CheckState.Checked);
    // While ItemCheck runs, the clicked item still holds its old checked state. The count
    // therefore starts at +1 or -1 for the pending change and then adds the items currently
    // checked. Unchecking the only checked item gives -1 + 1 = 0.
    int cnt = e.NewValue == System.Windows.Forms.CheckState.Checked ? 1 : -1;
    foreach (ListViewItem item in lvListView.Items)
      if (item != null)
          if (item.Checked)
              cnt++;

    if (cnt <= 0)
      chkSelectAll.Checked = false;
    else
      if (cnt < lvListView.Items.Count)
      chkSelectAll.CheckState = CheckState.Indeterminate;
    else
      chkSelectAll.CheckState = CheckState.Checked;

    updating = false;
  }

  private void objectFind_OperationStart(object sender, EventArgs e)
  {
    StartButton.Text = ButtonCaptions.Stop();
  }

  private void objectFind_OperationStop(object sender, EventArgs e)
  {
    StartButton.Text = ButtonCaptions.Start();
  }

  private void rbFullText_CheckedChanged(object sender, EventArgs e)
  {
    // Name search has no separate name filter, so the filter box is disabled while it is selected.
    cbName.Enabled = !rbFullText.Checked;
  }

  private void lvListView_Resize(object sender, EventArgs e)
  {
    lvListView.Refresh();
  }

  private void lvListView_VisibleChanged(object sender, EventArgs e)
  {
    if (lvListView.Visible)
     {
      lvListView.BeginUpdate();
      // Иногда прорисовка работает неверно (при открытии удаленного подключения), почему-то помогает этот хак.
      lvListView.View = System.Windows.Forms.View.LargeIcon;
      lvListView.View = System.Windows.Forms.View.SmallIcon;
      lvListView.EndUpdate();
    }
  }

  //---------------------------------------------------------------------
  #endregion Форма
}
