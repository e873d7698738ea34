/*
 * Editor form for an SQL Server connection: it shows the connection's database, authentication
 * mode and server info, and writes control edits back into the TMSConnection held in the inherited
 * FConnection field. For the Compact provider the database is a file path. Its list comes from a
 * registry history under an "Everywhere" subkey plus a "<Browse...>" entry, and browsing posts
 * WM_SETDATABASETEXT so the chosen file is applied after the change handler returns. For other
 * providers the list is fetched from the server. FInDoInit stops write-back while DoInit runs, and
 * FormShow and FormCloseQuery lock and unlock the login prompt as a pair.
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
    /// <summary>
    /// Private window message id posted by edDatabaseChange and handled by WMSetDataBaseText; the
    /// MessageMethod attribute must use the same value.
    /// </summary>
    private const int WM_SETDATABASETEXT = 1025;

    /// <summary>
    /// Fills the database drop-down on demand, with the fetch wrapped in StartWait and StopWait.
    /// The visible row count is capped at 20: 7 items give 7 rows, 35 items give 20.
    /// </summary>
    public void edDatabaseDropDown(Object Sender)
    {
      DacVcl.StartWait();
      try
      {
        if (Connection.Options.Provider == TOLEDBProvider.prCompact)
        {
          // Compact entries come from the registry history, and GetDatabaseList always appends
          // "<Browse...>", so Count is at least 1 here.
          GetDatabaseList(edDatabase.Items);
          if (edDatabase.Items.Count < 20)
            edDatabase.DropDownCount = edDatabase.Items.Count;
          else
            edDatabase.DropDownCount = 20;
        }
        else
        {
          edDatabase.Items.Clear();
          TStringList DList;
          // LoginPrompt is switched off so the server list query runs without prompting, and the
          // finally block restores it.
          bool OldLoginPrompt = Connection.LoginPrompt;
          DList = new TStringList();
          try
          {
            Connection.LoginPrompt = false;
            MSAccess.GetDatabasesList(Connection, DList);
            DList.Sort();
            edDatabase.Items.Assign(DList);
            if (edDatabase.Items.Count < 20)
              edDatabase.DropDownCount = edDatabase.Items.Count;
            else
              edDatabase.DropDownCount = 20;
          }
          finally
          {
            // Runs even when listing fails, so the edit text is put back to the connection's
            // current database.
            edDatabase.Text = Connection.Database;
            DList.Free();
            Connection.LoginPrompt = OldLoginPrompt;
          }
        }
      }
      finally
      {
        DacVcl.StopWait();
      }
    }

    /// <summary>
    /// Writes the radio index straight into Authentication, so the radio items must stay in the
    /// same order as TMSAuthentication. Windows authentication disables the username, password and
    /// login prompt controls, and server authentication enables them. ShowState(false) runs even if
    /// the assignment throws.
    /// </summary>
    public void rgAuthClick(Object Sender)
    {
      try
      {
        Connection.Authentication = (TMSAuthentication)(byte)rgAuth.ItemIndex;
        switch (Connection.Authentication)
        {
          case TMSAuthentication.auWindows:
          {
            edUsername.Enabled = false;
            edPassword.Enabled = false;
            lbUsername.Enabled = false;
            lbPassword.Enabled = false;
            cbLoginPrompt.Enabled = false;
            break;
          }
          case TMSAuthentication.auServer:
          {
            edUsername.Enabled = true;
            edPassword.Enabled = true;
            lbUsername.Enabled = true;
            lbPassword.Enabled = true;
            cbLoginPrompt.Enabled = true;
            break;
          }
        }
      }
      finally
      {
        ShowState(false);
      }
    }

    /// <summary>
    /// Saves pending control edits into the connection first, so the tool is started with the
    /// current settings.
    /// </summary>
    public void btQueryAnalyzerClick(Object Sender)
    {
      SaveControlData();
      MSDesign.RunServerTool(TServerTool.stQueryAnalyser, Connection, null);
    }

    /// <summary>
    /// Commits the typed database name to the connection; edDatabaseKeyUp also calls it on Enter.
    /// Skipped while FInDoInit is set.
    /// </summary>
    public void edDatabaseExit(Object Sender)
    {
      if (!FInDoInit)
      {
        try
        {
          Connection.Database = edDatabase.Text;
        }
        finally
        {
          ShowState(false);
        }
      }
    }

    public void edDatabaseKeyUp(Object Sender, ref UInt16 Key, TShiftState Shift)
    {
      if (Key == 13)  // Enter
        edDatabaseExit(Sender);
    }

    /// <summary>
    /// Acts only for the Compact provider. Picking "&lt;Browse...&gt;" opens a dialog for .sdf
    /// files. OK drops the connection, stores the path in FDataBaseText and posts
    /// WM_SETDATABASETEXT, so WMSetDataBaseText replaces the text later. Cancel re-selects
    /// FCurrItemIndex, where -1 from DoInit means no item. Any other entry just records its index.
    /// </summary>
    public void edDatabaseChange(Object Sender)
    {
      if (!FInDoInit && Connection.Options.Provider == TOLEDBProvider.prCompact)
      {
        try
        {
          TOpenDialog OpenDialog;
          if (edDatabase.Text == "<Browse...>")
          {
            OpenDialog = null;
            try
            {
              OpenDialog = new TOpenDialog(null);
              OpenDialog.Filter = @"SQL Server Database Files (*.sdf)|*.sdf|All Files (*.*)|*.*";
              OpenDialog.Options = OpenDialog.Options | TOpenOptions.ofPathMustExist;
              if (OpenDialog.Execute())
              {
                Connection.Connected = false;
                FDataBaseText = OpenDialog.FileName;
                Windows.PostMessage(Handle, WM_SETDATABASETEXT, 0, 0);
              }
              else
                edDatabase.ItemIndex = FCurrItemIndex;
            }
            finally
            {
              OpenDialog.Free();
            }
          }
          else
            FCurrItemIndex = edDatabase.Items.IndexOf(edDatabase.Text);

          // The database is reassigned with the connection closed, then Connected is set back to
          // its earlier value, which reopens it if it had been open.
          bool OldConnected = Connection.Connected;
          try
          {
            Connection.Connected = false;
            Connection.Database = edDatabase.Text;
          } 
          finally 
          {
            Connection.Connected = OldConnected;
          }
        }
        finally
        {
          ShowState(false);
        }
      }
    }

    /// <summary>
    /// Locks the login prompt while the form is shown; FormCloseQuery unlocks it only once closing
    /// is allowed, so a refused close keeps the lock.
    /// </summary>
    public void FormShow(Object Sender)
    {
      base.FormShow(Sender);
      TMSAccessUtils.SetLockLoginPromt(Connection, true);
    }

    public void FormCloseQuery(Object Sender, ref bool CanClose)
    {
      base.FormCloseQuery(Sender, ref CanClose);
      if (CanClose)
        TMSAccessUtils.SetLockLoginPromt(Connection, false);
    }

    public void btManagmentStudioClick(Object Sender)
    {
      SaveControlData();
      MSDesign.RunServerTool(TServerTool.stManagmentStudio, Connection, null);
    }

    /// <summary>
    /// Runs when the posted message arrives, after edDatabaseChange has finished, and applies the
    /// browsed file. It sets the text, reassigns Database with the connection closed, restores the
    /// previous Connected state and selects the text.
    /// </summary>
    [MessageMethod(WM_SETDATABASETEXT)]
    public virtual
    void WMSetDataBaseText(ref TMessage Message)
    {
      edDatabase.SetFocus();
      edDatabase.Text = FDataBaseText;
      bool OldConnected = Connection.Connected;
      try
      {
        Connection.Connected = false;
        Connection.Database = edDatabase.Text;
      } 
      finally 
      {
        Connection.Connected = OldConnected;
      }
      edDatabase.SelectAll();
    }

    /// <summary>
    /// Typed view of the inherited FConnection; the getter casts, so FConnection must hold a
    /// TMSConnection.
    /// </summary>
    [BrowsableAttribute(false)]
    public TMSConnection Connection
    {
      get
      {
        TMSConnection Result = GetConnection();
        return Result;
      }
      set { SetConnection(value); }
    }

    protected internal
    TMSConnection GetConnection()
    {
        TMSConnection Result = (TMSConnection)(Object)FConnection;
        return Result;
    }

    protected internal
    void SetConnection(TMSConnection Value)
    {
      FConnection = Value;
    }

    /// <summary>
    /// base.DoInit runs first, and FInDoInit then guards the control setup. The server tool buttons
    /// appear only when the tool is installed and the provider is not Compact. Compact also
    /// disables the server, authentication, username and login prompt controls.
    /// </summary>
    protected internal override
    void DoInit()
    {
      base.DoInit();
      FInDoInit = true;
      try
      {
        lbVersion.Caption = "4.00.0.6";
        btQueryAnalyzer.Visible = MSDesign.IsServerToolInstalled(TServerTool.stQueryAnalyser) && Connection.Options.Provider != TOLEDBProvider.prCompact;
        btManagmentStudio.Visible = MSDesign.IsServerToolInstalled(TServerTool.stManagmentStudio) && Connection.Options.Provider != TOLEDBProvider.prCompact;
        // -1 means no database item is selected yet; edDatabaseChange restores it when browsing is
        // cancelled.
        FCurrItemIndex = -1;
        if (Connection.Options.Provider == TOLEDBProvider.prCompact)
        {
          cbLoginPrompt.Enabled = false;
          rgAuth.Enabled = false;
          lbUsername.Enabled = false;
          edUsername.Enabled = false;
          lbServer.Enabled = false;
          edServer.Enabled = false;
        }
      }
      finally
      {
        FInDoInit = false;
      }
    }

    /// <summary>
    /// Fills meInfo with DBMS and provider versions. If not connected, it tries a quick connect
    /// with the login prompt off and ConnectionTimeout 1 and swallows any failure, so provider info
    /// can still be shown. LoginPrompt, the timeout and ShowState are restored in finally.
    /// </summary>
    protected internal override
    void FillInfo()
    {
      TOLEDBConnection IConnection;
      bool OldLoginPrompt = Connection.LoginPrompt;
      int OldConnectionTimeout = Connection.ConnectionTimeout;
      try
      {
        Connection.LoginPrompt = false;
        if (!Connection.Connected)
        {
          try
          {
            ShowState(true);
            Connection.ConnectionTimeout = 1;
            Connection.Connect();
          }
          catch (Exception)
          {
          }
        }
        meInfo.Lines.Clear();
        IConnection = TMSAccessUtils.FIConnection(Connection);
        if (IConnection != null)
        {
          String S;
          // The DBMS line needs a live connection; the provider line below is shown whenever the
          // internal connection object exists.
          if (Connection.Connected)
          {
            S = IConnection.DBMSName + @": " + IConnection.DBMSVer;
            if (S != ":")
              meInfo.Lines.Add(S);
          }

          S = IConnection.ProviderFriendlyName + @": " + IConnection.ProviderVer;
          // Skips the provider line when both the name and the version are empty.
          if (S != ": ")
            meInfo.Lines.Add(S);
        }
      }
      finally
      {
        Connection.LoginPrompt = OldLoginPrompt;
        Connection.ConnectionTimeout = OldConnectionTimeout;
        ShowState(false);
      }
    }

    protected internal override
    void ConnToControls()
    {
      // Reverse of rgAuthClick: the enum value becomes the radio index.
      base.ConnToControls();
      edDatabase.Text = Connection.Database;
      rgAuth.ItemIndex = (int)Connection.Authentication;
    }

    /// <summary>
    /// For Compact, rewrites the registry history under the Everywhere subkey, opening and creating
    /// it if needed. The current Database goes first, then each existing non-empty value not yet
    /// listed, in sorted name order. Every old value is deleted, and the list is written back as
    /// "Database 0", "Database 1" and so on. Example: current b.sdf with stored a.sdf and b.sdf
    /// gives Database 0 = b.sdf and Database 1 = a.sdf. Other providers use the base behaviour.
    /// </summary>
    protected internal override
    void AddServerToList()
    {
      if (Connection.Options.Provider == TOLEDBProvider.prCompact)
      {
        if (FRegistry != null)
        {
          TStringList BList = null;
          TStringList MList = null;
          string CurrPath = FRegistry.CurrentPath;
          try
          {
            BList = new TStringList();
            MList = new TStringList();

            MList.Add(Connection.Database);

            FRegistry.CloseKey();
            FRegistry.OpenKey(CurrPath + @"\Everywhere", true);
            FRegistry.GetValueNames(BList);
            BList.Sort();
            for (int i = 0; i < BList.Count; i++)
            {
              String S = SysUtils.Trim(FRegistry.ReadString(BList[i]));
              if (S != "" && MList.IndexOf(S) == -1)
                MList.Add(S);

              FRegistry.DeleteValue(BList[i]);
            }

            for (int i = 0; i < MList.Count; i++)
            {
              String SS = "Database %d";
              object[] VArray = new object[1];
              VArray[0] = i;
              String S = SysUtils.Format(SS, VArray);
              FRegistry.WriteString(S, MList[i]);
            }
          }
          finally
          {
            BList.Free();
            MList.Free();
          }
        }
      }
      else
        base.AddServerToList();
    }

    protected internal override
    void GetServerList(TStrings List)
    {
      MSAccess.GetServerList(List);
    }

    /// <summary>
    /// Lists the stored Compact database paths from values under the Everywhere subkey whose names
    /// pass IsValidKeyValue with "Database", in sorted name order. The registry is reopened at its
    /// original path afterwards, and "&lt;Browse...&gt;" is always appended last, even when
    /// FRegistry is null.
    /// </summary>
    protected internal
    void GetDatabaseList(TStrings List)
    {
      List.Clear();
      if (FRegistry != null)
      {
        TStringList EList = null;
        TStringList BList = null;
        try
        {
          EList = new TStringList();
          BList = new TStringList();

          String CurrPath = FRegistry.CurrentPath;
          try
          {
            FRegistry.CloseKey();
            // Opened without creating, so a missing subkey just gives an empty history.
            if (FRegistry.OpenKey(CurrPath + @"\Everywhere", false))
            {
              FRegistry.GetValueNames(EList);
              EList.Sort();
              for (int i = 0; i < EList.Count; i++)
              {
                if (IsValidKeyValue(EList[i], "Database"))
                   List.Add(FRegistry.ReadString(EList[i]));
              }
            }
          }
          finally
          {
            FRegistry.CloseKey();
            FRegistry.OpenKey(CurrPath, false);
          }
        }
        finally
        {
          EList.Free();
          BList.Free();
        }
      }
      List.Add("<Browse...>");
    }

    /// <summary>
    /// Case-insensitive check that Name occurs in Value followed only by spaces and digits; Pos is
    /// 1-based and returns 0 when Name is not found. Trace for Value "Database 1" and Name
    /// "Database": Pos gives 1, P becomes 8 at the last name character and then 9. The space
    /// advances P to 10, the loop stops at ValueLength, and the result is true. A Value of just
    /// "Database" also returns true.
    /// </summary>
    protected internal
    bool IsValidKeyValue(String Value, String Name)
    {
      int ValueLength = (Value == null) ? 0 : Value.Length;
      int NameLength = (Name == null) ? 0 : Name.Length;
      int P = Borland.Delphi.Units.System.Pos(SysUtils.AnsiUpperCase(Name), SysUtils.AnsiUpperCase(Value));
      if (P != 0)
      {
        P = P + NameLength - 1;
        if (P < ValueLength)
          P++;
        while (((byte)Value[P-1] == 32 || ((byte)Value[P-1] >= 48 && (byte)Value[P-1] < 58)) && P != ValueLength)
          P++;

        return (P == ValueLength);
      }
      else
        return false; // invalid value
    }

  }
}
