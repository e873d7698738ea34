/*
 * Lets the user pick a database object by owner and name, using two drop-down lists and one object
 * type at a time. UpdateConnection fills the owner list from the connection and builds
 * _objNameLists, a map from object-type key to a query that returns name and owner columns.
 * SetObjectType picks the key and asks OwnerChanged to reload the names. When type display is on,
 * column type names sit at the top of the name list and an all-owners entry sits at the top of the
 * owner list. The selection handlers keep these in step, and _lockTextChange makes them ignore
 * selection changes the code itself makes.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

/// <summary>
/// UI control that provides facilities for choosing database object name.
/// </summary>
internal partial class OracleObjectNameControl : System.Windows.Forms.UserControl
{
  #region Constants
  /// <summary>
  /// Shown as the first owner entry while column type names are listed. UpdateTypeNames inserts and
  /// removes it, and the handlers treat owner index 0 as this entry.
  /// </summary>
  public static string AllOwnersLabel = GlossaryRes.None;

  /// <summary>
  /// UpdateConnection uses these entries by position as keys of _objNameLists: index 0 is tables, 1
  /// views, and so on up to 9 for object types. Index 6 differs from ObjectTypesV8 only by name,
  /// and both map to the same snapshot query.
  /// </summary>
  public static string[] ObjectTypesV9 = new string[]
  {
    "TABLES",
    "VIEW",
    "PACKAGE",
    "PROCEDURE",
    "FUNCTION",
    "SEQUENCE",
    "MATERIALIZED VIEW",
    "SYNONYM", 
    "CLUSTER",
    "TYPE"
  };
  /// <summary>
  /// Nine entries, one fewer than ObjectTypesV9, with nothing at index 9. UpdateConnection reads
  /// index 9 only on the branch that picks ObjectTypesV9.
  /// </summary>
  public static string[] ObjectTypesV8 = new string[]
  {
    "TABLES",
    "VIEW",
    "PACKAGE",
    "PROCEDURE",
    "FUNCTION",
    "SEQUENCE",
    "SNAPSHOT",
    "SYNONYM",
    "CLUSTER"
  };

  /// <summary>
  /// Key for the XML schema query. It is added outside the positional arrays, and only when the
  /// connection supports XML schemas.
  /// </summary>
  public static string XmlSchemaType = "XML SCHEMA";
  #endregion Constants

  #region Fields
  public System.Windows.Forms.Label NameLabel;
  public System.Windows.Forms.ComboBox NameComboBox;
  public System.Windows.Forms.Label OwnerLabel;
  public System.Windows.Forms.ComboBox OwnerComboBox;
  protected System.Data.DataSet ObjectDataSet;
  // The container for all components in the control
  private System.ComponentModel.Container components = null;
  private IDataConnectionSupport _connection;
  /// <summary>
  /// This table belongs to this instance. Each connection change clears and refills it.
  /// </summary>
  private Hashtable _objNameLists = new Hashtable();
  /// <summary>
  /// The current key into _objNameLists; "TABLE" is stored here as "TABLES".
  /// </summary>
  private string _objectType = string.Empty;	
  private bool _showTypes;
  /// <summary>
  /// True while the code itself changes the name selection, so cbName_SelectedIndexChanged does not
  /// move the owner to the all-owners entry.
  /// </summary>
  private bool _lockTextChange;
  private bool _firstLoad = true;
  /// <summary>
  /// The type names currently at the head of NameComboBox, in the same order; null until types are
  /// first shown.
  /// </summary>
  private ArrayList _typeNames;
  private bool _busy;
  private UserActionHandler _passNameCheck;
  #endregion

  #region Public Members
  // Initializes a new instance of the Object Name Control class
  public OracleObjectNameControl()
  {
    InitializeComponent();
    InitializeResource();
    this.Font = WinUtils.FontTahoma;
    // Reading Handle makes Windows Forms create each combo box's native window now; the values
    // themselves are not used.
    IntPtr handle = NameComboBox.Handle;
    IntPtr handle2 = OwnerComboBox.Handle;
  }

  // Clean up any resources being used
  protected override void Dispose ( bool disposing )
  {
    if ( disposing )
    {
      if (components != null) 
      {
        components.Dispose();
      }			    
    }
    base.Dispose(disposing);
  }

  public void UpdateConnection(IDataConnectionSupport value)
  {
    // Interfaces cannot overload ==, so this compares references; passing the same connection
    // again leaves the lists and queries as they are.
    if (_connection != value)
    {
      OwnerComboBox.Items.Clear();
      NameComboBox.Items.Clear();
      ObjectDataSet.Tables.Clear();

      _connection = value;
      if( _connection != null )
        OwnerComboBox.Items.AddRange(_connection.GetDatabaseNames(false));

      // Cleared before refilling because Hashtable.Add throws on a key that is already present.
      _objNameLists.Clear();

      // A null connection leaves both lists and the query map empty.
      if( _connection == null )
        return;

      // Example: a server version number of 90000 is not below 80000, so ObjectTypesV9 is used and
      // types[6] is "MATERIALIZED VIEW"; 70300 would pick ObjectTypesV8 and "SNAPSHOT".
      string[] types = (_connection.ServerVersionNumber < 80000) 
        ? ObjectTypesV8 : 
        ObjectTypesV9;
      
      _objNameLists.Add(types[0], OracleMetaDataSql.GetTableNamesSqlText(_connection.ServerVersionNumber));
      _objNameLists.Add(types[1], @"SELECT view_name, owner FROM sys.all_views ORDER BY 1");
      _objNameLists.Add(types[2], @"SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PACKAGE' ORDER BY 1");
      _objNameLists.Add(types[3], @"SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PROCEDURE' ORDER BY 1");
      _objNameLists.Add(types[4], @"SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'FUNCTION' ORDER BY 1");
      _objNameLists.Add(types[5], @"SELECT sequence_name, sequence_owner FROM sys.all_sequences ORDER BY 1");
      _objNameLists.Add(types[6], @"SELECT name, owner FROM sys.all_snapshots ORDER BY 1");
      _objNameLists.Add(types[7], @"SELECT synonym_name, owner FROM sys.all_synonyms WHERE table_name NOT LIKE '%/%' ORDER BY 1");
      _objNameLists.Add(types[8], @"SELECT c.cluster_name, owner FROM sys.all_clusters c order by 1");

      // This is the same test as the array choice above, so types[9] is read only when the
      // ten-entry array is in use.
      if (_connection.ServerVersionNumber >= 80000)
      {
        _objNameLists.Add(types[9], @"SELECT type_name, owner FROM sys.all_types WHERE typecode = 'OBJECT' ORDER BY 1");
      }

      if (_connection.IsSupported("SupportsXmlSchemas"))
      {
        // A ConnectMode other than Default selects the DBA schema view; otherwise the ALL view is
        // used.
        bool isPrivileged = _connection != null && (JallaRel.Oracle.OracleConnectMode)_connection.GetProperty("ConnectMode") != JallaRel.Oracle.OracleConnectMode.Default;
        _objNameLists.Add(XmlSchemaType, 
          isPrivileged ? "SELECT schema_url, owner FROM SYS.DBA_XML_SCHEMAS order by 1" : "SELECT schema_url, owner FROM SYS.ALL_XML_SCHEMAS order by 1");
      }
    }
  }

  // Gets object type.
  public string GetObjectType()
  {
    return _objectType;
  }

  // Sets object type (e.g. "TABLE", "VIEW", "PROCEDURE", "FUNCTION", "PACKAGE", "SEQUENCE", "SNAPSHOT", "SYNONYM").
  public void SetObjectType(string value)
  {
    // Maps the singular "TABLE" to the "TABLES" key used in both type arrays. Setting the same
    // type again does not reload.
    string objectType = (value == "TABLE") ? "TABLES":value;

    if( _objectType != objectType )
    {
      _objectType = objectType;
      //auto refresh list of object names
      OwnerChanged(true);
    }
  }

  public bool GetBusy()
  {
    return _busy;
  }

  public void SetBusy(bool value)
  {
    _busy = value;
    // Disables the whole control and both lists while busy.
    Enabled = !_busy;
    NameComboBox.Enabled = !_busy;
    OwnerComboBox.Enabled = !_busy;
  }

  // Gets a value indicating whether column type names are listed in front of object names.
  public bool GetShowTypes()
  {
    return _showTypes;
  }

  // Sets a value indicating whether column type names are listed in front of object names.
  public void SetShowTypes(bool value)
  {
    if (_showTypes != value) 
    {
      _showTypes = value;
      // UpdateTypeNames reads the server version from _connection, so without a connection only
      // the flag changes.
      if (_connection != null) 
      {
        UpdateTypeNames();
      }
    }
  }

  public void SelectObjectName(string objectName) 
  {
    // Set so that changing the selection here does not trigger the owner switch in
    // cbName_SelectedIndexChanged.
    _lockTextChange = true;
    if (NameComboBox.Items.Contains(objectName))
    {
      NameComboBox.SelectedItem = objectName;
    } 
    else 
    {
      // A name not already in the list replaces the whole list as its only entry, and _firstLoad
      // is set as it is after an owner change.
      NameComboBox.Items.Clear();
      NameComboBox.Items.Add(objectName);
      NameComboBox.SelectedIndex = 0;
      _firstLoad = true;
    }
    _lockTextChange = false;
  }
 
  private bool AddName(string objName) 
  {
    // The same event args go to every subscriber, and the Cancel value left after the last one
    // decides. With no subscribers, every name passes.
    if (_passNameCheck != null)
    {
      NameValidatingEventArgs e = new NameValidatingEventArgs(objName);
      _passNameCheck(this, e);
      if (e.Cancel) 
      {
        return false;
      }
    }     
    return true;
  }
  #endregion Public Members

  #region Private Members

  #region InitializeComponent
  private void InitializeComponent()
  {
    this.NameLabel = new System.Windows.Forms.Label();
    this.NameComboBox = new System.Windows.Forms.ComboBox();
    this.OwnerLabel = new System.Windows.Forms.Label();
    this.OwnerComboBox = new System.Windows.Forms.ComboBox();
    this.ObjectDataSet = new System.Data.DataSet();
    ((System.ComponentModel.ISupportInitialize)(this.ObjectDataSet)).BeginInit();
    this.SuspendLayout();
    // 
    // NameLabel
    // 
    this.NameLabel.AutoSize = true;
    this.NameLabel.Location = new System.Drawing.Point(0, 32);
    this.NameLabel.Name = "lbName";
    this.NameLabel.Size = new System.Drawing.Size(37, 14);
    this.NameLabel.TabIndex = 2;
    // 
    // NameComboBox
    // 
    this.NameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.NameComboBox.Location = new System.Drawing.Point(80, 28);
    this.NameComboBox.Name = "cbName";
    this.NameComboBox.Size = new System.Drawing.Size(152, 21);
    this.NameComboBox.TabIndex = 3;
    this.NameComboBox.DropDown += new System.EventHandler(this.cbName_DropDown);
    this.NameComboBox.SelectedIndexChanged += new System.EventHandler(this.cbName_SelectedIndexChanged);
    // 
    // OwnerLabel
    // 
    this.OwnerLabel.AutoSize = true;
    this.OwnerLabel.Location = new System.Drawing.Point(0, 4);
    this.OwnerLabel.Name = "lbOwner";
    this.OwnerLabel.Size = new System.Drawing.Size(47, 14);
    this.OwnerLabel.TabIndex = 0;
    // 
    // OwnerComboBox
    // 
    this.OwnerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.OwnerComboBox.Location = new System.Drawing.Point(80, 0);
    this.OwnerComboBox.Name = "cbOwner";
    this.OwnerComboBox.Size = new System.Drawing.Size(152, 21);
    this.OwnerComboBox.TabIndex = 1;
    this.OwnerComboBox.SelectedIndexChanged += new System.EventHandler(this.cbOwner_SelectedIndexChanged);
    // 
    // ObjectDataSet
    // 
    this.ObjectDataSet.DataSetName = "NewDataSet";
    // 
    // OracleObjectNameControl
    // 
    this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                this.OwnerComboBox,
                                                                this.OwnerLabel,
                                                                this.NameComboBox,
                                                                this.NameLabel});
    this.Name = "OracleObjectNameControl";
    this.Size = new System.Drawing.Size(400, 52);
    ((System.ComponentModel.ISupportInitialize)(this.ObjectDataSet)).EndInit();
    this.ResumeLayout(false);

  }
  #endregion InitializeComponent

  private void InitializeResource()
  {
    NameLabel.Text = ResourceStrings.ObjectNameControlNameLabel();
    OwnerLabel.Text = ResourceStrings.ObjectNameControlOwnerLabel();
  }

  private void cbOwner_SelectedIndexChanged(object sender, System.EventArgs e)
  {
    // While types are shown, index 0 is the all-owners entry. The name list is then rebuilt with
    // the type names only, keeping the previous selection if it is still listed and otherwise
    // picking the first entry.
    if (_showTypes && OwnerComboBox.SelectedIndex == 0)
    {
      _lockTextChange = true;
      string oldText = NameComboBox.Text;
      NameComboBox.Items.Clear();
      
      UpdateTypeNames();

      if (NameComboBox.Items.Contains(oldText)) 
      {
        NameComboBox.SelectedItem = oldText;
      } 
      else
      {
        NameComboBox.SelectedIndex = 0;
      }
      _lockTextChange = false;
    }
    else if (NameComboBox != null)
    {
      // Any other owner empties the name list; cbName_DropDown reloads it through OwnerChanged.
      NameComboBox.SelectedIndex = -1;
      NameComboBox.Items.Clear();
    }
    _firstLoad = true;
  }

  #region UpdateTypeNames

  // puts column type names in front of the name list or takes them away
  private void UpdateTypeNames()
  {
    string[] typeNames = OracleColumnType.GetNames(_connection.ServerVersionNumber);
    // Sorted ascending so typeNames[0] can be compared with the head of the list to see whether
    // the types are already there.
    Array.Sort<string>(typeNames);
    if (_showTypes)
    {
      // Type names are added only if the list is empty or its first item differs, ignoring case,
      // from the first sorted type name.
      if (NameComboBox.Items.Count == 0 || string.Compare((string)NameComboBox.Items[0], typeNames[0], true) != 0)
      {
        if (_typeNames == null)
        {
          _typeNames = new ArrayList();
        }
        else
        {
          _typeNames.Clear();
        }
        // Walking backwards and inserting at 0 keeps ascending order. With BLOB, CHAR, DATE, the
        // code inserts DATE, then CHAR, then BLOB, giving BLOB, CHAR, DATE ahead of any existing
        // names. Names rejected by AddName are left out of both lists.
        for (int i = typeNames.Length - 1; i >= 0; i--)
        {
          if (AddName(typeNames[i]))         
          {
            _typeNames.Insert(0, typeNames[i]);
            NameComboBox.Items.Insert(0, typeNames[i]);
          }
        }
        // Adds the all-owners entry at the top only if it is not already there; != on strings
        // compares values.
        if ((string)OwnerComboBox.Items[0] != AllOwnersLabel)
        {
          OwnerComboBox.Items.Insert(0, AllOwnersLabel);
        }
      }
    }
    else if (NameComboBox.Items.Count != 0 && _typeNames != null)
    {
      // This match is case-sensitive, unlike the check that adds the names.
      for (int i = 0; i < _typeNames.Count; i++)
      { 
        // Index 0 is removed only while it still is the stored type name, as the name list may
        // have been cleared since.
        if (NameComboBox.Items.Count != 0 && string.Compare((string)NameComboBox.Items[0], (string)_typeNames[i], false) == 0)
          NameComboBox.Items.RemoveAt(0);
      }
      _typeNames.Clear();
      OwnerComboBox.Items.Remove(AllOwnersLabel);
    }
  }
  #endregion UpdateTypeNames

  private void cbName_DropDown(object sender, EventArgs e)
  {
    // Names are loaded on drop-down, except while the type list with the all-owners entry is
    // shown, since UpdateTypeNames builds that list.
    if (!_showTypes || OwnerComboBox.SelectedIndex != 0)
    {
      OwnerChanged(false);
    }
  }

  private void cbName_SelectedIndexChanged(object sender, EventArgs e)
  {
    // Type names occupy the indexes below _typeNames.Count, so choosing one moves the owner to the
    // all-owners entry. That change in turn rebuilds the type list through
    // cbOwner_SelectedIndexChanged.
    if (!_lockTextChange && _showTypes &&
      NameComboBox.SelectedIndex > -1 && NameComboBox.SelectedIndex < _typeNames.Count)
    {
      if (OwnerComboBox.SelectedIndex != 0)
        OwnerComboBox.SelectedIndex = 0;
    }
  }

  // forward search event on Parent control
  public void AddNameValidating(UserActionHandler value)
  {
    // Handlers added here are called by AddName for each type name before it is listed.
    _passNameCheck += value;
  }

  public void RemoveNameValidating(UserActionHandler value)
  {
    _passNameCheck -= value;
  }
  #endregion Private Members
}
