/*
 * Design-time editor dialog for a SQL Server connection, built on the shared connection editor
 * base form. DoInit sets up the controls and greys out server and login fields for the Compact
 * provider, and FillInfo opens a quick connection to show DBMS and provider details. The database
 * box and authentication radio group write straight back into the connection, disconnecting and
 * then restoring its previous Connected state. For Compact, database file paths are kept as a
 * most-recent list under an "Everywhere" registry subkey, with a Browse entry that opens a file
 * dialog. While the form is open, the connection's login prompt is locked.
 */
using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac.Design;
using JallaRel.Dac.Units;
using JallaRel.Sdac;
using JallaRel.Sdac.Design;
using JallaRel.Sdac.Design.Units;
using JallaRel.Sdac.Units;

namespace JallaRel.SDac.Design
{
  public partial class TMSConnectionEditorForm : TDAConnectionEditorForm
  {
    private const int WM_SETDATABASETEXT = 1025;
    private const ushort VK_RETURN = 13;

    /// <summary>
    /// Form controls assigned by the designer; the two tool buttons are hidden unless the matching
    /// server tool is installed.
    /// </summary>
    public TDAStaticText lbVersion;
    public TButton btQueryAnalyzer;
    public TButton btManagementStudio;

    /// <summary>
    /// Set while DoInit runs so the database change and exit handlers ignore control updates made
    /// during initialisation.
    /// </summary>
    protected bool FInDoInit;
    /// <summary>
    /// Makes edServerDropDown fetch the server list only once per DoInit, since DoInit resets it to
    /// false.
    /// </summary>
    protected bool FListGot;

    public TMSConnectionEditorForm(Component Owner, TDADesignUtilsAlias.MetaTDADesignUtils DADesignUtilsClass)
      : base(Owner, DADesignUtilsClass)
    {
    }

    public TMSConnectionEditorForm(Component AOwner, int Dummy = 0, TCustomForm.TCreateNewMarker Marker = 0)
      : base(AOwner, Dummy, Marker)
    {
    }

    /// <summary>
    /// Hidden from the property inspector; it reads and writes the base form's FConnection as an MS
    /// connection.
    /// </summary>
    [Browsable(false)]
    public TCustomMSConnection Connection
    {
      get { return GetConnection(); }
      set { SetConnection(value); }
    }

    protected internal override void DoInit()
    {
      base.DoInit();

      FInDoInit = true;
      try
      {
        lbVersion.Caption = "4.30.0.13";

        // The Compact provider has no server to run the tools against, so both buttons stay hidden
        // for it even when the tools are installed.
        btQueryAnalyzer.Visible = MSDesign.IsServerToolInstalled(TServerTool.stQueryAnalyser) && !(Connection.Options.Provider == TOLEDBProvider.prCompact);
        btManagementStudio.Visible = MSDesign.IsServerToolInstalled(TServerTool.stManagementStudio) && !(Connection.Options.Provider == TOLEDBProvider.prCompact);

        // -1 means no database list item is current yet; edDatabaseChange uses this to restore the
        // selection when the Browse dialog is cancelled.
        FCurrItemIndex = -1;

        // A Compact database is a local file, so the server, username and authentication controls
        // do not apply.
        if (Connection.Options.Provider == TOLEDBProvider.prCompact)
        {
          rgAuth.Enabled = false;
          lbUsername.Enabled = false;
          edUsername.Enabled = false;
          lbServer.Enabled = false;
          edServer.Enabled = false;
        }

        FListGot = false;
      }
      finally
      {
        FInDoInit = false;
      }
    }

    protected internal override void FillInfo()
    {
      TOLEDBConnection OLDBConnection;
      int Timeout;
      bool LoginPrompt;

      // LoginPrompt and, for TMSConnection, the timeout are saved here and restored in the finally
      // block, because the probe below changes both.
      LoginPrompt = Connection.LoginPrompt;
      if (Connection is TMSConnection)
        Timeout = (Connection as TMSConnection).ConnectionTimeout;
      else
        Timeout = 1;
      try
      {
        // A 1-second timeout with no login prompt keeps the info probe from blocking or showing a
        // dialog; a failed connect is swallowed, and the panel then shows only the provider line.
        Connection.LoginPrompt = false;

        if (!Connection.Connected)
        {
          try
          {
            ShowState(true);
            if (Connection is TMSConnection)
              (Connection as TMSConnection).ConnectionTimeout = 1;
            Connection.Connect();
          }
          catch (System.Exception)
          {
            // Ignored
          }
        }

        meInfo.Lines.Clear();

        OLDBConnection = TMSAccessUtils.FIConnection(TMSAccessUtils.MetaTMSAccessUtils.Instance, Connection);
        if (OLDBConnection != null)
        {
          string Info;
          if (Connection.Connected)
          {
            // The DBMS name and version need a live connection, while the provider details below
            // are added even when the connect attempt failed.
            Info = OLDBConnection.DBMSName + ": " + OLDBConnection.DBMSVer;
            if (Info != ":")
              meInfo.Lines.Add(Info);
          }
          Info = OLDBConnection.ProviderFriendlyName + ": " + OLDBConnection.ProviderVer;
          if (Info != ": ")
            meInfo.Lines.Add(Info);
        }
      }
      finally
      {
        Connection.LoginPrompt = LoginPrompt;
        if (Connection is TMSConnection)
          (Connection as TMSConnection).ConnectionTimeout = Timeout;
        ShowState(false);
      }
    }

    protected internal override void ConnToControls()
    {
      base.ConnToControls();
      edDatabase.Text = Connection.Database;

      // The cast assumes the radio items are in the same order as the TMSAuthentication values.
      if (Connection is TMSConnection)
        rgAuth.ItemIndex = (int)(Connection as TMSConnection).Authentication;
    }

    public void rgAuthClick(object Sender)
    {
      try
      {
        // The authentication choice only exists on TMSConnection, so any other connection type is
        // rejected before the cast.
        if (!(Connection is TMSConnection))
          throw new InvalidOperationException("Assertion failure");
        (Connection as TMSConnection).Authentication = (TMSAuthentication)rgAuth.ItemIndex;
        switch ((Connection as TMSConnection).Authentication)
        {
          // Windows authentication uses the current account, so the username, password and login
          // prompt controls are disabled.
          case TMSAuthentication.auWindows:
            edUsername.Enabled = false;
            edPassword.Enabled = false;
            lbUsername.Enabled = false;
            lbPassword.Enabled = false;
            cbLoginPrompt.Enabled = false;
            break;
          case TMSAuthentication.auServer:
            edUsername.Enabled = true;
            edPassword.Enabled = true;
            lbUsername.Enabled = true;
            lbPassword.Enabled = true;
            cbLoginPrompt.Enabled = true;
            break;
        }
      }
      finally
      {
        ShowState(false);
      }
    }

    public void btQueryAnalyzerClick(object Sender)
    {
      // Pushes the edited values into the connection first, so the external tool starts with what
      // the form currently shows.
      SaveControlData();
      MSDesign.RunServerTool(TServerTool.stQueryAnalyser, Connection, null);
    }

    public void edDatabaseExit(object Sender)
    {
      bool ConnectedState;

      if (!FInDoInit)
      {
        try
        {
          // Disconnects so the database can be changed, then sets Connected back to its saved
          // value, which reconnects to the new database if the connection was open before.
          ConnectedState = Connection.Connected;
          try
          {
            Connection.Disconnect();
            Connection.Database = edDatabase.Text;
          }
          finally
          {
            Connection.Connected = ConnectedState;
          }
        }
        finally
        {
          ShowState(false);
        }
      }
    }

    public void edDatabaseKeyUp(object Sender, ref ushort Key, TShiftState Shift)
    {
      // Pressing Enter applies the database name at once, the same way leaving the field does.
      if (Key == VK_RETURN)
        edDatabaseExit(Sender);
    }

    public void edDatabaseChange(object Sender)
    {
      TOpenDialog OpenDialog;
      bool ConnectedState;

      // Only Compact connections react to each text change, because their database is a file path
      // chosen from the list or the file dialog.
      if (!FInDoInit && Connection.Options.Provider == TOLEDBProvider.prCompact)
      {
        try
        {
          if (edDatabase.Text == "<Browse...>")
          {
            OpenDialog = null;
            try
            {
              OpenDialog = new TOpenDialog(null);
              OpenDialog.Filter = "SQL Server Database Files (*.sdf)|*.sdf|All Files (*.*)|*.*";
              OpenDialog.Options = OpenDialog.Options | TOpenOptions.ofPathMustExist;
              if (OpenDialog.Execute())
              {
                Connection.Connected = false;
                // The chosen path is stored and applied later by WMSetDataBaseText through a
                // posted message, so the edit text is replaced after this change handler returns
                // rather than inside it.
                FDataBaseText = OpenDialog.FileName;

                Windows.PostMessage(Handle, (uint)WM_SETDATABASETEXT, IntPtr.Zero, IntPtr.Zero);
              }
              else
              {
                // When the dialog is cancelled, the previously selected list entry is put back
                // instead of the Browse item.
                edDatabase.ItemIndex = FCurrItemIndex;
              }
            }
            finally
            {
              if (OpenDialog != null)
                OpenDialog.Free();
            }
          }
          else
            FCurrItemIndex = edDatabase.Items.IndexOf(edDatabase.Text);

          ConnectedState = Connection.Connected;
          try
          {
            Connection.Connected = false;
            Connection.Database = edDatabase.Text;
          }
          finally
          {
            Connection.Connected = ConnectedState;
          }
        }
        finally
        {
          ShowState(false);
        }
      }
    }

    public void FormShow(object Sender)
    {
      base.FormShow(Sender);

      // Locks the connection's login prompt while the editor is open; FormCloseQuery releases it
      // only when the form is actually allowed to close.
      TMSAccessUtils.SetLockLoginPromt(TMSAccessUtils.MetaTMSAccessUtils.Instance, Connection, true);
    }

    public void FormCloseQuery(object Sender, ref bool CanClose)
    {
      base.FormCloseQuery(Sender, ref CanClose);

      if (CanClose)
        TMSAccessUtils.SetLockLoginPromt(TMSAccessUtils.MetaTMSAccessUtils.Instance, Connection, false);
    }

    /// <summary>
    /// Handles the message posted by edDatabaseChange. It puts the browsed file path into the
    /// database box and applies it to the connection with the same disconnect-and-restore pattern.
    /// </summary>
    [MessageMethod(WM_SETDATABASETEXT)]
    public virtual void WMSetDataBaseText(ref TMessage Message)
    {
      bool ConnectedState;

      edDatabase.SetFocus();
      edDatabase.Text = FDataBaseText;

      ConnectedState = Connection.Connected;
      try
      {
        Connection.Connected = false;
        Connection.Database = edDatabase.Text;
      }
      finally
      {
        Connection.Connected = ConnectedState;
      }

      edDatabase.SelectAll();
    }

    public void btManagementStudioClick(object Sender)
    {
      SaveControlData();
      MSDesign.RunServerTool(TServerTool.stManagementStudio, Connection, null);
    }

    protected internal override void AddServerToList()
    {
      TStringList Rest, New;
      string S, CurrentPath;

      // For Compact, the recent-database list is rebuilt with the current database first, followed
      // by the existing unique non-empty entries, and then rewritten as "Database 0", "Database 1"
      // and so on. For example, current C and stored {A, C} give Database 0 = C and Database 1 =
      // A.
      if (Connection.Options.Provider == TOLEDBProvider.prCompact)
      {
        if (FRegistry != null)
        {
          Rest = null; New = null;
          CurrentPath = FRegistry.CurrentPath;
          try
          {
            Rest = new TStringList();
            New = new TStringList();
            New.Add(Connection.Database);

            FRegistry.CloseKey();
            FRegistry.OpenKey(CurrentPath + "\\Everywhere", true);
            FRegistry.GetValueNames(Rest);
            Rest.Sort();
            for (int Index = 0; Index < Rest.Count; Index++)
            {
              S = SysUtils.Trim(FRegistry.ReadString(Rest.get_Strings(Index)));
              if (!string.IsNullOrEmpty(S) && New.IndexOf(S) == -1)
                New.Add(S);
              // Every old value is deleted as it is read, so values left over from earlier runs do
              // not survive next to the renumbered ones.
              FRegistry.DeleteValue(Rest.get_Strings(Index));
            }
            for (int Index = 0; Index < New.Count; Index++)
            {
              S = SysUtils.Format("Database %d", new object[] { Index });
              FRegistry.WriteString(S, New.get_Strings(Index));
            }
          }
          finally
          {
            if (Rest != null)
              Rest.Free();
            if (New != null)
              New.Free();
          }
        }
      }
      else
        base.AddServerToList();
    }

    protected internal override void GetServerList(TStrings List)
    {
      MSAccess.GetServerList(List);
    }

    protected internal void GetDatabaseList(TStrings List)
    {
      TStringList Rest;
      string CurrentPath;

      List.Clear();

      // The registry is read only when FRegistry exists, and the original key is reopened
      // afterwards, but "<Browse...>" is always added as the last entry.
      if (FRegistry != null)
      {
        Rest = null;
        try
        {
          Rest = new TStringList();

          CurrentPath = FRegistry.CurrentPath;
          try
          {
            FRegistry.CloseKey();
            if (FRegistry.OpenKey(CurrentPath + "\\Everywhere", false))
            {
              FRegistry.GetValueNames(Rest);
              Rest.Sort();
              for (int Index = 0; Index < Rest.Count; Index++)
                if (IsValidKeyValue(Rest.get_Strings(Index), "Database"))
                  List.Add(FRegistry.ReadString(Rest.get_Strings(Index)));
            }
          }
          finally
          {
            FRegistry.CloseKey();
            FRegistry.OpenKey(CurrentPath, false);
          }
        }
        finally
        {
          if (Rest != null)
            Rest.Free();
        }
      }

      List.Add("<Browse...>");
    }

    public void edDatabaseDropDown(object Sender)
    {
      bool LoginPrompt;
      TStringList DatabaseList;

      DacVcl.StartWait();
      try
      {
        if (Connection.Options.Provider == TOLEDBProvider.prCompact)
        {
          GetDatabaseList(edDatabase.Items);

          // The drop-down shows as many rows as there are items, capped at 20; for example, 5
          // databases give 5 rows and 35 give 20.
          if (edDatabase.Items.Count < 20)
            edDatabase.DropDownCount = edDatabase.Items.Count;
          else
            edDatabase.DropDownCount = 20;
        }
        else
        {
          edDatabase.Items.Clear();
          LoginPrompt = Connection.LoginPrompt;
          DatabaseList = new TStringList();
          try
          {
            // Listing databases may connect to the server, so the login prompt is turned off for
            // that call and restored in the finally block.
            Connection.LoginPrompt = false;

            MSAccess.GetDatabasesList(Connection, DatabaseList);
            DatabaseList.Sort();

            edDatabase.Items.Assign(DatabaseList);

            if (edDatabase.Items.Count < 20)
              edDatabase.DropDownCount = edDatabase.Items.Count;
            else
              edDatabase.DropDownCount = 20;
          }
          finally
          {
            // Put back after the item list is replaced so that the box keeps showing the
            // connection's current database.
            edDatabase.Text = Connection.Database;

            DatabaseList.Free();
            Connection.LoginPrompt = LoginPrompt;
          }
        }
      }
      finally
      {
        DacVcl.StopWait();
      }
    }

    public override void edServerDropDown(object Sender)
    {
      if (!FListGot)
      {
        FListGot = true;
        base.edServerDropDown(Sender);
      }
    }

    /// <summary>
    /// Matches Name case-insensitively anywhere in Value, then walks past the spaces and digits
    /// that follow it. For example, Value "Database 3" with Name "Database" gives Pos 1, so i = 8
    /// and then 9; the space moves i to 10, which equals the length, so the result is true.
    /// </summary>
    protected internal bool IsValidKeyValue(string Value, string Name)
    {
      int i;
      bool Result = false;

      i = Borland.Delphi.Units.System.Pos(SysUtils.AnsiUpperCase(Name), SysUtils.AnsiUpperCase(Value));
      if (i > 0)
      {
        i = i + Name.Length - 1;
        if (i < Value.Length)
          i++;
        while ((Value[i - 1] == ' ' || (Value[i - 1] >= '0' && Value[i - 1] <= '9')) && i != Value.Length)
          i++;
        Result = (i == Value.Length);
      }
      return Result;
    }

    protected internal TCustomMSConnection GetConnection()
    {
      return (TCustomMSConnection)FConnection;
    }

    protected internal void SetConnection(TCustomMSConnection Value)
    {
      FConnection = Value;
    }
  }
}
