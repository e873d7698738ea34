/*
 * Implements a SQL Server login dialog and a loader column description. TMSConnectDialog names
 * TMSConnectForm as its form class. Assigning the form's ConnectDialog runs DoInit, which copies
 * the dialog's labels and the connection's settings into the controls. The Connect button writes
 * the edited values back to the connection and calls PerformConnect. On each EMSError the form
 * counts down its remaining retries and moves focus to the field that probably caused the error.
 * The dialog caches the server list and stores the database name in the registry. TMSColumn
 * presets a byte size for each field type.
 */
namespace JallaRel.Sdac {
[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.MSConnectForm")]
public partial class TMSConnectForm : Borland.Vcl.TForm
{
  public Borland.Vcl.TPanel Panel;
  public Borland.Vcl.TLabel lbUsername;
  public Borland.Vcl.TLabel lbPassword;
  public Borland.Vcl.TLabel lbServer;
  public Borland.Vcl.TEdit edUsername;
  public Borland.Vcl.TButton btConnect;
  public Borland.Vcl.TButton btCancel;
  public Borland.Vcl.TEdit edPassword;
  public Borland.Vcl.TComboBox edServer;
  public Borland.Vcl.TComboBox edDatabase;
  public Borland.Vcl.TLabel lbDatabase;
  /// <summary>
  /// Every handler reaches the connection through this field, so ConnectDialog must be assigned
  /// before any control event fires.
  /// </summary>
  internal JallaRel.Dac.TCustomConnectDialog FConnectDialog;
  /// <summary>
  /// Attempts left, loaded from the dialog's Retries in DoInit and decremented on each failed
  /// connect.
  /// </summary>
  internal int FRetries;
  internal bool FOldCreateOrder;
  /// <summary>
  /// False until the first failure, then passed to PerformConnect on every later attempt.
  /// </summary>
  internal bool FRetry;
  /// <summary>
  /// Lets the server list be fetched at most once per DoInit; DoInit clears it again.
  /// </summary>
  internal bool FListGot;
  public void btConnectClick(object Sender)
  {
    DoConnect();
  }
  public void edServerDropDown(object Sender)
  {
    // The flag is set before the fetch, so if GetServerList raises, later drop-downs do not try
    // again until DoInit runs.
    if (!FListGot) 
    {
      FListGot = true;
      // The wait cursor is shown for the lookup, and the finally block restores the old cursor
      // even when the lookup raises.
      Borland.Vcl.TCursor OldCursor = Borland.Vcl.Units.Forms.Screen.Cursor;
      Borland.Vcl.Units.Forms.Screen.Cursor = Borland.Vcl.Units.Controls.crSQLWait;
      try
      {
        // Goes through the dialog, whose cache can answer without a new lookup.
        FConnectDialog.GetServerList(edServer.Items);
      }
      finally
      {
        Borland.Vcl.Units.Forms.Screen.Cursor = OldCursor;
      }
    }
  }
  public void edDatabaseDropDown(object Sender)
  {
    // Other connection types leave the list untouched, not even cleared.
    if ((FConnectDialog.Connection is TMSConnection)) 
    {
      // Cleared first so that repeated drop-downs do not append duplicate names.
      edDatabase.Items.Clear();
      // Login prompt, cursor and connected state are saved so the finally block can put all three
      // back. Restoring OldConnected closes the connection again if the lookup opened it.
      bool OldLoginPrompt = FConnectDialog.Connection.LoginPrompt;
      Borland.Vcl.TCursor OldCursor = Borland.Vcl.Units.Forms.Screen.Cursor;
      bool OldConnected = ((Borland.Vcl.TCustomConnection)FConnectDialog.Connection).Connected;
      Borland.Vcl.Units.Forms.Screen.Cursor = Borland.Vcl.Units.Controls.crSQLWait;
      // Typed but unconfirmed values go into the connection so the list matches them. The finally
      // block does not undo these writes.
      FConnectDialog.Connection.Password = edPassword.Text;
      FConnectDialog.Connection.Server = edServer.Text;
      FConnectDialog.Connection.Username = edUsername.Text;
      try
      {
        // Turned off so the lookup does not raise the connection's own login prompt on top of this
        // form.
        FConnectDialog.Connection.LoginPrompt = false;
        JallaRel.Sdac.Units.MSAccess.GetDatabasesList(FConnectDialog.Connection as TMSConnection, edDatabase.Items);
      }
      finally
      {
        ((Borland.Vcl.TCustomConnection)FConnectDialog.Connection).Connected = OldConnected;
        FConnectDialog.Connection.LoginPrompt = OldLoginPrompt;
        Borland.Vcl.Units.Forms.Screen.Cursor = OldCursor;
      }
    }
  }
  internal void SetConnectDialog(JallaRel.Dac.TCustomConnectDialog Value)
  {
    // Every new dialog re-runs DoInit, which resets the retry count and the server-list flag.
    FConnectDialog = Value;
    DoInit();
  }
  protected internal virtual void DoInit()
  {
    FRetry = false;
    FRetries = FConnectDialog.Retries;
    Caption = FConnectDialog.Caption;
    FListGot = false;
    JallaRel.Dac.TCustomConnectDialog local = FConnectDialog;
    lbUsername.Caption = local.UsernameLabel;
    lbPassword.Caption = local.PasswordLabel;
    lbServer.Caption = local.ServerLabel;
    btConnect.Caption = local.ConnectButton;
    btCancel.Caption = local.CancelButton;
    edUsername.Text = local.Connection.Username;
    edPassword.Text = local.Connection.Password;
    edServer.Text = local.Connection.Server;
    // For example, username "sa" with an empty password puts focus straight on the password field.
    if (!string.IsNullOrEmpty(edUsername.Text) && string.IsNullOrEmpty(edPassword.Text)) 
    {
      ActiveControl = (Borland.Vcl.TWinControl)edPassword;
    }

    // Looked up by name through RTTI, so a dialog without a DatabaseLabel property leaves the
    // label as designed. Renaming that property silently skips this step.
    System.Reflection.MemberInfo PropInfo = Borland.Vcl.Units.TypInfo.GetPropInfo(FConnectDialog, "DatabaseLabel", default(Borland.Vcl.TTypeKinds));
    if (PropInfo != null) 
    {
      lbDatabase.Caption = Borland.Vcl.Units.TypInfo.GetStrProp(FConnectDialog, PropInfo);
    }

    if ((FConnectDialog.Connection is TCustomMSConnection)) 
    {
      edDatabase.Text = (FConnectDialog.Connection as TCustomMSConnection).Database;
    }

    // With the Compact provider, the username and server fields are cleared and disabled, and the
    // database box is set to the csSimple style.
    if ((FConnectDialog.Connection as TCustomMSConnection).Options.Provider == TOLEDBProvider.prCompact) 
    {
      lbUsername.Enabled = false;
      edUsername.Text = "";
      edUsername.Enabled = false;
      lbServer.Enabled = false;
      edServer.Text = "";
      edServer.Enabled = false;
      edDatabase.Style = Borland.Vcl.TComboBoxStyle.csSimple;
    }
  }
  protected internal virtual void DoConnect()
  {
    // The edits are written back before connecting, so a failed attempt still leaves them on the
    // connection.
    FConnectDialog.Connection.Password = edPassword.Text;
    FConnectDialog.Connection.Server = edServer.Text;
    FConnectDialog.Connection.Username = edUsername.Text;
    if ((FConnectDialog.Connection is TCustomMSConnection)) 
    {
      (FConnectDialog.Connection as TCustomMSConnection).Database = edDatabase.Text;
    }

    try
    {
      FConnectDialog.Connection.PerformConnect(FRetry);
      // Reached only when PerformConnect returns, so the form closes with mrOk only on success.
      ModalResult = Borland.Vcl.TModalResult.mrOk;
    }
    catch (EMSError E)
    {
      // For example, with Retries 3, successive failures leave 2, 1 and then 0. The third failure
      // sets mrCancel.
      FRetries--;
      FRetry = true;
      if (FRetries == 0) 
      {
        ModalResult = Borland.Vcl.TModalResult.mrCancel;
      }

      // Error codes at or below 17 send focus to the server field. Otherwise only the one listed
      // OLE DB code moves focus, to the password field, and only when the username field is not
      // already focused.
      if (E.MSSQLErrorCode <= 17) 
      {
        ActiveControl = (Borland.Vcl.TWinControl)edServer;
      }
      else
      {
        if (E.OLEDBErrorCode == -2147217843 && !object.Equals(ActiveControl, edUsername)) 
        {
          ActiveControl = (Borland.Vcl.TWinControl)edPassword;
        }
      }

      // Rethrown so the caller still sees the error. Unless mrCancel was set above, the modal form
      // stays open for another try.
      throw;
    }
  }
  /// <summary>
  /// The setter goes through SetConnectDialog, so assigning it also reinitialises every control.
  /// </summary>
  [System.ComponentModel.Browsable(true)]
  public JallaRel.Dac.TCustomConnectDialog ConnectDialog
  {
    get
    {
      return FConnectDialog;
    }

    set
    {
      SetConnectDialog(value);
    }

  }
  /// <summary>
  /// Only stored here; no shown code reads it.
  /// </summary>
  [System.ComponentModel.Browsable(true)]
  public bool OldCreateOrder
  {
    get
    {
      return FOldCreateOrder;
    }

    set
    {
      FOldCreateOrder = value;
    }

  }
  static TMSConnectForm()
  {
    // Forces the MSConnectForm unit's class constructor to run before this form type is used.
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSConnectForm).TypeHandle);
  }

  public TMSConnectForm(System.ComponentModel.Component AOwner) : 
      base(AOwner)
  {
  }
  [Borland.Delphi.TIdentifierAttribute("CreateNew")]
  public TMSConnectForm(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue(0)] int Dummy, [System.Runtime.InteropServices.In][System.Runtime.InteropServices.DefaultParameterValue(default(Borland.Vcl.TCustomForm.CreateMode))] Borland.Vcl.TCustomForm.CreateMode CreateMode) : 
      base(AOwner, Dummy, CreateMode)
  {
  }
}

}
namespace JallaRel.Sdac {
[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.SdacVcl")]
public partial class TMSConnectDialog : JallaRel.Dac.TCustomConnectDialog, System.IDisposable
{
  /// <summary>
  /// Created in the constructor and freed in Dispose. It is shared by every form this dialog opens,
  /// so a list survives between dialog runs.
  /// </summary>
  internal Borland.Vcl.TStrings FCachedServerList;
  protected internal string FDatabaseLabel;
  /// <summary>
  /// Guards Dispose so that a second call frees nothing twice.
  /// </summary>
  protected internal bool Disposed_;
  internal TCustomMSConnection GetConnection()
  {
    // A hard cast, so a base connection of any other type raises here instead of returning null.
    return (TCustomMSConnection) base.Connection;
  }
  protected override Borland.Delphi.TClass DefDialogClass()
  {
    // Supplies TMSConnectForm as the form class this dialog uses.
    return TMSConnectForm.SelfClass();
  }
  protected override string GetKeyPath()
  {
    System.String Result = "\\SOFTWARE\\JallaRel\\SDAC\\";
    return Result;
  }
  protected override string GetServerStoreName()
  {
    System.String Result = "Server";
    return Result;
  }
  protected override void SaveInfoToRegistry(Borland.Vcl.TRegistry Registry)
  {
    base.SaveInfoToRegistry(Registry);
    // Writes the database name next to the base values under the value name "Database".
    Registry.WriteString("Database", Connection.Database);
  }
  protected override void LoadInfoFromRegistry(Borland.Vcl.TRegistry Registry)
  {
    base.LoadInfoFromRegistry(Registry);
    // The database is overwritten only when the value exists, so a key without it keeps the
    // current setting.
    if (Registry.ValueExists("Database")) 
    {
      Connection.Database = Registry.ReadString("Database");
    }

  }
  public TMSConnectDialog(System.ComponentModel.Component Owner) : 
      base(Owner)
  {
    // Default caption for the database label, which the form reads by name through RTTI.
    FDatabaseLabel = "Database";
    FCachedServerList = new Borland.Vcl.TStringList();
  }
  [System.ComponentModel.Browsable(false)]
  public TCustomMSConnection Connection
  {
    get
    {
      return GetConnection();
    }

  }
  public override void GetServerList(Borland.Vcl.TStrings List)
  {
    // For example, the first call with an empty cache runs the network lookup and copies the
    // result into the cache. Later calls copy the cache into List instead. If a lookup returns no
    // servers, the cache stays empty and the next call looks up again.
    if (FCachedServerList.Count == 0) 
    {
      JallaRel.Sdac.Units.MSAccess.GetServerList(List);
      FCachedServerList.Assign(List);
    }
    else
    {
      List.Assign(FCachedServerList);
    }
  }
  public virtual void Dispose()
  {
    // Disposed_ is set only after base.Dispose returns, so an exception there leaves the object
    // eligible for another Dispose.
    if (!Disposed_) 
    {
      FCachedServerList.Free();
      base.Dispose();
      Disposed_ = true;
    }

  }
  /// <summary>
  /// This and the following redeclared properties only forward to the base members. They re-expose
  /// them as browsable and give designer defaults, and they add no behaviour.
  /// </summary>
  [System.ComponentModel.DefaultValue((short) 3)]
  [System.ComponentModel.Browsable(true)]
  public new ushort Retries
  {
    get
    {
      return base.Retries;
    }

    set
    {
      base.Retries = value;
    }

  }
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue((short) 0)]
  public new bool SavePassword
  {
    get
    {
      return base.SavePassword;
    }

    set
    {
      base.SavePassword = value;
    }

  }
  [System.ComponentModel.Browsable(true)]
  public new string DialogClass
  {
    get
    {
      System.String Result = base.DialogClass;
      return Result;
    }

    set
    {
      base.DialogClass = value;
    }

  }
  [System.ComponentModel.Browsable(true)]
  public new string Caption
  {
    get
    {
      System.String Result = base.Caption;
      return Result;
    }

    set
    {
      base.Caption = value;
    }

  }
  [System.ComponentModel.Browsable(true)]
  public new string UsernameLabel
  {
    get
    {
      System.String Result = base.UsernameLabel;
      return Result;
    }

    set
    {
      base.UsernameLabel = value;
    }

  }
  [System.ComponentModel.Browsable(true)]
  public new string PasswordLabel
  {
    get
    {
      System.String Result = base.PasswordLabel;
      return Result;
    }

    set
    {
      base.PasswordLabel = value;
    }

  }
  [System.ComponentModel.Browsable(true)]
  public new string ServerLabel
  {
    get
    {
      System.String Result = base.ServerLabel;
      return Result;
    }

    set
    {
      base.ServerLabel = value;
    }

  }
  /// <summary>
  /// Unlike the other labels, this one is stored in this class, not in the base.
  /// </summary>
  [System.ComponentModel.Browsable(true)]
  public string DatabaseLabel
  {
    get
    {
      System.String Result = FDatabaseLabel;
      return Result;
    }

    set
    {
      FDatabaseLabel = value;
    }

  }
  [System.ComponentModel.Browsable(true)]
  public new string ConnectButton
  {
    get
    {
      System.String Result = base.ConnectButton;
      return Result;
    }

    set
    {
      base.ConnectButton = value;
    }

  }
  [System.ComponentModel.Browsable(true)]
  public new string CancelButton
  {
    get
    {
      System.String Result = base.CancelButton;
      return Result;
    }

    set
    {
      base.CancelButton = value;
    }

  }
  [System.ComponentModel.DefaultValue((short) 1)]
  [System.ComponentModel.Browsable(true)]
  public new JallaRel.Dac.TLabelSet LabelSet
  {
    get
    {
      return base.LabelSet;
    }

    set
    {
      base.LabelSet = value;
    }

  }
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue((short) (-1))]
  public new bool StoreLogInfo
  {
    get
    {
      return base.StoreLogInfo;
    }

    set
    {
      base.StoreLogInfo = value;
    }

  }
  static TMSConnectDialog()
  {
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.SdacVcl).TypeHandle);
  }
}

}
namespace JallaRel.Sdac {
[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.MSLoader")]
public partial class TMSColumn : JallaRel.Dac.TDAColumn
{
  /// <summary>
  /// Meaningful only for field types in DataTypesWithSize. For other types GetSize reports 0
  /// whatever is stored.
  /// </summary>
  internal int FSize;
  internal int FPrecision;
  internal int FScale;
  internal bool FIsWide;
  internal int GetSize()
  {
    int Result;
    if (Borland.Delphi.Runtime.Sets.In(FieldType, JallaRel.Sdac.Units.MSLoader.DataTypesWithSize)) 
    {
      Result = FSize;
    }
    else
    {
      Result = 0;
    }

    return Result;
  }
  internal void SetSize(int Value)
  {
    // Values of 0 or below are dropped silently, and so is any value when the type is outside
    // DataTypesWithSize.
    if (Borland.Delphi.Runtime.Sets.In(FieldType, JallaRel.Sdac.Units.MSLoader.DataTypesWithSize)) 
    {
      if (Value > 0) 
      {
        FSize = Value;
      }

    }

  }
  protected unsafe override void SetFieldType(Borland.Vcl.TFieldType Value)
  {
    // Compared before the base call changes FieldType. Re-assigning the same type therefore keeps
    // a custom Size, and only a real change resets it.
    bool Diferent = !(Value == FieldType);
    base.SetFieldType(Value);
    if (Diferent) 
    {
      switch (FieldType)
      {
        case Borland.Vcl.TFieldType.ftGuid:
          {
            // The size of System.Guid, 16 bytes.
            FSize = sizeof(System.Guid);
          }
          break;

        case Borland.Vcl.TFieldType.ftSmallint:
          {
            FSize = 2;
          }
          break;

        case Borland.Vcl.TFieldType.ftInteger:
          {
            FSize = 4;
          }
          break;

        case Borland.Vcl.TFieldType.ftWord:
          {
            FSize = 2;
          }
          break;

        case Borland.Vcl.TFieldType.ftLargeint:
          {
            FSize = 8;
          }
          break;

        case Borland.Vcl.TFieldType.ftBoolean:
          {
            FSize = 1;
          }
          break;

        case Borland.Vcl.TFieldType.ftFloat:
        case Borland.Vcl.TFieldType.ftCurrency:
          {
            FSize = 8;
          }
          break;

        case Borland.Vcl.TFieldType.ftBCD:
          {
            FSize = sizeof(Borland.Delphi.Currency);
          }
          break;

        case Borland.Vcl.TFieldType.ftFMTBcd:
          {
            FSize = sizeof(Borland.Vcl.TBcd);
          }
          break;

        case Borland.Vcl.TFieldType.ftDate:
        case Borland.Vcl.TFieldType.ftTime:
        case Borland.Vcl.TFieldType.ftDateTime:
        case Borland.Vcl.TFieldType.ftTimeStamp:
          {
            FSize = 8;
          }
          break;

        default:
          {
            // Any other type starts at 0. A later Size assignment is kept only if the type is in
            // DataTypesWithSize.
            FSize = 0;
          }
          break;
      }

    }

  }
  [System.ComponentModel.Browsable(true)]
  public int Size
  {
    get
    {
      return GetSize();
    }

    set
    {
      SetSize(value);
    }

  }
  [System.ComponentModel.Browsable(true)]
  [System.ComponentModel.DefaultValue(0)]
  public int Precision
  {
    // Precision and Scale are plain storage with no range checks here.
    get
    {
      return FPrecision;
    }

    set
    {
      FPrecision = value;
    }

  }
  [System.ComponentModel.DefaultValue(0)]
  [System.ComponentModel.Browsable(true)]
  public int Scale
  {
    get
    {
      return FScale;
    }

    set
    {
      FScale = value;
    }

  }
  static TMSColumn()
  {
    // Forces the MSLoader unit's class constructor to run, which covers the DataTypesWithSize set
    // used above.
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSLoader).TypeHandle);
  }

  public TMSColumn(Borland.Vcl.TCollection Collection) : 
      base(Collection)
  {
  }
}

}
