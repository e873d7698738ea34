/*
 * Implements the design-time connection editor for MySQL connections, both network ones
 * (TMyConnection) and embedded ones (TMyEmbConnection), all held in FConnection. Control events
 * write port, database, direct and embedded settings straight to the connection and then call
 * ShowState to refresh which controls are enabled. ConnToControls moves values the other way. For
 * embedded connections, ParamsToControls and ControlsToParams map server command-line options in
 * the Params list to edit boxes and check boxes; DoInit, DoSave and btAdvancedClick call them.
 * FillInfo lists server and client versions and the SHOW variables output, and GetServerList
 * merges discovered servers into the base list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Vcl.Units;
using System.ComponentModel;
using JallaRel.Dac.Units;
using JallaRel.MyDac;
using JallaRel.MyDac.Units;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
    
namespace JallaRel.MyDac.Design
{
public partial class
TMyConnectionEditorForm : TDAConnectionEditorForm
{
/// <summary>
/// Runs on leaving the port box. The FInDoInit guard skips the update while the form is filling its
/// controls, and ShowState runs whether or not the assignment succeeds.
/// </summary>
public void edPortExit(Object Sender)
{
if (!FInDoInit)
{
  ChooseExistingConnection();
          try
          {
            System.Diagnostics.Debug.Assert(Connection is TMyConnection, "Assertion failure");
            try
            {
              ((TMyConnection)Connection).Port = SysUtils.StrToInt(edPort.Text);
            }
            catch 
            {
              PageControl.ActivePage = shConnect;
              edPort.SetFocus();
              edPort.SelectAll();
              // Before the error propagates, the Connect page is shown and the port text is
              // selected, so the value that failed to parse is ready to be retyped; the port is
              // left unchanged.
              throw;
            }
          }
          finally
          {
            ShowState(false);
          }
}
}
/// <summary>
/// Database is cleared before PerformConnect, so the connection attempt is made without a selected
/// database. The wait state started here is ended in finally even if connecting throws.
/// </summary>
public void edDatabaseDropDown(Object Sender)
{
ShowState(true);
DacVcl.StartWait();
    try
    {
      Connection.Database = "";
      FConnection.PerformConnect(false);
      if (FConnection.Connected)
      {
        Connection.GetDatabaseNames(edDatabase.Items);
        // The drop-down height is the item count capped at 20: 7 databases show 7 rows, 35 show
        // 20. If the connection did not come up, the list is left as it was.
        if (edDatabase.Items.Count < 20)
          edDatabase.DropDownCount = edDatabase.Items.Count;
        else
          edDatabase.DropDownCount = 20;
      }
    }
    finally
    {
      DacVcl.StopWait();
      ShowState(false);
    }
}
public void cbDirectClick(Object Sender)
{
// The Enabled test ignores clicks while the box is disabled, which ShowState does whenever
// Embedded is checked.
if (!FInDoInit && cbDirect.Enabled)
{
    try
    {
      System.Diagnostics.Debug.Assert(Connection is TMyConnection, "Assertion failure");
      // Disconnects first, so the Direct option is changed on a closed connection.
      btDisconnectClick(null);
      ((TMyConnection)FConnection).Options.Direct = cbDirect.Checked;
      ChooseExistingConnection();
    }
    finally
    {
      ShowState(false);
    }
}
}
public void cbEmbeddedClick(Object Sender)
{
// Follows the same disconnect, set and refresh sequence as cbDirectClick, applied to Embedded.
// ShowState then disables the server, port and Direct controls when Embedded is checked.
if (cbEmbedded.Enabled)
{
    try
    {
      System.Diagnostics.Debug.Assert(FConnection is TMyConnection, "Assertion failure");
      btDisconnectClick(null);
      ((TMyConnection)FConnection).Embedded = cbEmbedded.Checked;
      ChooseExistingConnection();
    }
    finally
    {
      ShowState(false);
    }
}
}
public void btAdvancedClick(Object Sender)
{
System.Diagnostics.Debug.Assert(FConnection is TMyEmbConnection, FConnection.GetType().Name);
// Pending control values are written into Params first, so the memo editor shows them. The
// controls are reloaded from Params only when the dialog returns mrOk, and the dialog is freed in
// finally.
ControlsToParams(((TMyEmbConnection)FConnection).Params);
TMyEmbConParamsEditorForm MyEmbConParamsEditor = new TMyEmbConParamsEditorForm(null, FDADesignUtilsClass);
try
{
  MyEmbConParamsEditor.Connection = (TMyEmbConnection)Connection;
  if (MyEmbConParamsEditor.ShowModal() == Borland.Vcl.Units.Controls.mrOk)
  {
    ParamsToControls(((TMyEmbConnection)FConnection).Params);
  }
}
finally
{
  MyEmbConParamsEditor.Free();
}
}
/// <summary>
/// Uses the same parsing and error handling as edPortExit, but runs on every text change and does
/// not call ChooseExistingConnection.
/// </summary>
public void edPortChange(Object Sender)
{
if (!FInDoInit)
{
          try
          {
            System.Diagnostics.Debug.Assert(Connection is TMyConnection, "Assertion failure");
            // StrToInt throws on empty or non-numeric text, for example when the box is cleared
            // before a new port is typed.
            try
            {
              ((TMyConnection)Connection).Port = SysUtils.StrToInt(edPort.Text);
            }
            catch 
            {
              PageControl.ActivePage = shConnect;
              edPort.SetFocus();
              edPort.SelectAll();
              throw;
            }
          }
          finally
          {
            ShowState(false);
          }
}
}
public void edDatabaseExit(Object Sender)
{
  // Stores the typed database name; ShowState runs even if the assignment throws.
  ChooseExistingConnection();
          try
          {
            Connection.Database = edDatabase.Text;
          }
          finally
          {
            ShowState(false);
          }
}
public void cbExistingChange(Object Sender)
{
// ItemIndex is -1 when the text matches no list item, so free text does not trigger a load.
if (!FInDoInit && cbExisting.ItemIndex >= 0)
{
    // The saved definition arrives as name=value lines, read below with get_Values.
    TStrings ConnectionDef =
        DBToolsClient.GetDBToolsService(DADesignUtilsClass).GetConnectionStrList(cbExisting.Text);
    try
    {
      // The flag is raised during the copy and lowered in finally, after ConnToControls has
      // refreshed the controls from the connection.
      FInExistingChange = true;
      TCustomMyConnection Conn = Connection;
      // Host, port, SSL files, cipher list, Direct and Embedded apply to network connections only.
      // Database, user, password and Unicode apply to both kinds.
      if (Connection is TMyConnection)
      {
        Conn.Server = ConnectionDef.get_Values("Host");
        ((TMyConnection)Connection).Port =
            SysUtils.StrToInt(ConnectionDef.get_Values("Port"));
        TMyConnectionSSLOptions SSLOpts = ((TMyConnection)Connection).SSLOptions;
        SSLOpts.CACert = ConnectionDef.get_Values("SSL CA Cert");
        SSLOpts.Cert = ConnectionDef.get_Values("SSL Cert");
        SSLOpts.Key = ConnectionDef.get_Values("SSL Key");
        SSLOpts.ChipherList = ConnectionDef.get_Values("SSL Cipher List");
        TMyConnectionOptions ConnOptions = ((TMyConnection)Connection).Options;
        ConnOptions.Direct = SysUtils.StrToBool(ConnectionDef.get_Values("Direct"), false);
        ConnOptions.Embedded = SysUtils.StrToBool(ConnectionDef.get_Values("Embedded"), false);
      }
      Conn.Database = ConnectionDef.get_Values("Database");
      Conn.Username = ConnectionDef.get_Values("User Id");
      Conn.Password = ConnectionDef.get_Values("Password");
      Conn.Options.UseUnicode =
          SysUtils.StrToBool(ConnectionDef.get_Values("Unicode"), false);
    }
    finally
    {
      ConnToControls();
      FInExistingChange = false;
    }
}
}
protected internal override TComboBox GetExistingConnectionComboBox()
{
return cbExisting;
}
protected internal override string GetConnectionCondition()
{
string result;
// Returns an empty condition for TMyConnection and "Embedded=True" for any other connection type.
if (Connection is TMyConnection)
  result = "";
else
  result = "Embedded=True";
return result;
}
protected internal TCustomMyConnection GetConnection()
{
// The cast throws InvalidCastException if FConnection holds a non-null object that is not a
// TCustomMyConnection.
return (TCustomMyConnection)FConnection;
}
protected internal void SetConnection(TCustomMyConnection Value)
{
FConnection = Value;
}
protected internal override void DoInit()
{
base.DoInit();
lbVersion.Caption = "5.00.1.7";
// The embedded-parameters tab is visible, and filled from Params, only for TMyEmbConnection.
shEmbParams.TabVisible = FConnection is TMyEmbConnection;
if (FConnection is TMyEmbConnection)
  ParamsToControls(((TMyEmbConnection)FConnection).Params);
// Hides the existing-connection row and shrinks the form by 33 pixels: the panel and the three
// check boxes move up 33, and the panel grows 33 to fill the gap. The Visible test means this
// happens once, because the combo is hidden the first time.
if (!TDADesignUtilsAlias.DBToolsAvailable(DADesignUtilsClass) && cbExisting.Visible)
{
  lbExisting.Visible = false;
  cbExisting.Visible = false;
  Height -= 33;
  Panel.Top = Panel.Top - 33;
  Panel.Height = Panel.Height + 33;
  cbLoginPrompt.Top = cbLoginPrompt.Top - 33;
  cbDirect.Top = cbDirect.Top - 33;
  cbEmbedded.Top = cbEmbedded.Top - 33;
}
}
protected internal override void DoActivate()
{
base.DoActivate();
// "Params" opens on the embedded-parameters tab, any other non-empty value fails a debug
// assertion, and an empty value keeps the default page.
if (InitialProperty == "Params")
{
  PageControl.ActivePage = shEmbParams;
}
else if (!string.IsNullOrEmpty(InitialProperty))
  System.Diagnostics.Debug.Assert(false, InitialProperty);
}
protected internal override void DoSave()
{
base.DoSave();
// Embedded parameter controls are saved after the base save.
if (FConnection is TMyEmbConnection)
  ControlsToParams(((TMyEmbConnection)FConnection).Params);
}
protected internal override void FillInfo()
{
int OldConnectionTimeout;
TMyQuery q;
OldConnectionTimeout = Connection.ConnectionTimeout;
try
{
  // The timeout is 1 while the info is gathered. The old value is restored in finally, along with
  // ending the memo update, even if a query throws.
  Connection.ConnectionTimeout = 1;
  meInfo.Lines.BeginUpdate();
  base.FillInfo();
  if (Connection.Connected)
  {
    // Assigning Text replaces, rather than appends to, whatever base.FillInfo wrote.
    meInfo.Lines.Text = "MySQL server version: " +
        Connection.ServerVersion + "\r\n";
  }
  if (Connection.Connected)
  {
    // Shows the client library version unless the connection is a TMyConnection in Direct mode; in
    // that case the text "Direct" is shown instead.
    if (!(Connection is TMyConnection) || !((TMyConnection)Connection).Options.Direct)
    {
      meInfo.Lines.Text = meInfo.Lines.Text +
          "MySQL client version: " + Connection.ClientVersion;
    }
    else
      if (Connection is TMyConnection && ((TMyConnection)Connection).Options.Direct)
    {
        meInfo.Lines.Text = meInfo.Lines.Text +
            "MySQL client version: Direct";
    }
    meInfo.Lines.Text = meInfo.Lines.Text +
      "\r\n" + "\r\n";
    // A temporary query with FetchAll reads every row. Column 0 (the variable name) is padded to
    // 33 characters and followed by column 1 (its value).
    q = new TMyQuery(null);
    try
    {
      q.Connection = Connection;
      q.SQL.Text = "SHOW variables";
      q.FetchAll = true;
      q.Open();
      while (!q.Eof)
      {
        meInfo.Lines.Add(PadWithSpaces(q.Fields.get_Fields(0).AsString, 33) +
            q.Fields.get_Fields(1).AsString);
        q.Next();
      }
      // Moves the caret back to the top of the memo.
      meInfo.SelStart = 0;
    }
    finally
    {
      q.Free();
    }
  }
}
finally
{
  meInfo.Lines.EndUpdate();
  Connection.ConnectionTimeout = OldConnectionTimeout;
}
}
protected internal override void ConnToControls()
{
base.ConnToControls();
edDatabase.Text = Connection.Database;
if (FConnection is TMyConnection)
{
  edPort.Text = SysUtils.IntToStr(((TMyConnection)FConnection).Port);
  cbEmbedded.Checked = ((TMyConnection)FConnection).Embedded;
  cbDirect.Checked = ((TMyConnection)FConnection).Options.Direct;
}
else
{
  // For embedded connections the server and port boxes are blanked, and Embedded is shown checked
  // and locked.
  System.Diagnostics.Debug.Assert(FConnection is TMyEmbConnection,
      FConnection.GetType().Name);
  edServer.Text = "";
  edPort.Text = "";
  cbEmbedded.Enabled = false;
  cbEmbedded.Checked = true;
}
}
protected internal override void ControlsToConn()
{
Connection.Database = edDatabase.Text;
}
/// <summary>
/// Server, port and Direct are usable only when Embedded is unchecked, and the two labels follow
/// their boxes.
/// </summary>
protected internal override void ShowState(bool Yellow = false)
{
edServer.Enabled = !cbEmbedded.Checked;
edPort.Enabled = !cbEmbedded.Checked;
cbDirect.Enabled = !cbEmbedded.Checked;
lbServer.Enabled = edServer.Enabled;
lbPort.Enabled = edPort.Enabled;
base.ShowState(Yellow);
}
protected internal void ParamsToControls(TStrings Params)
{
// Value options are read by name=value lookup; flag options are checked only when their exact line
// is present.
edBaseDir.Text = Params.get_Values("--basedir");
edDataDir.Text = Params.get_Values("--datadir");
edTempDir.Text = Params.get_Values("--tempdir");
edCharsetsDir.Text = Params.get_Values("--character-sets-dir");
edLanguage.Text = Params.get_Values("--language");
edBinaryLog.Text = Params.get_Values("--log-bin");
edBinaryLogIndex.Text = Params.get_Values("--log-bin-index");
cbInnoDBSafeBinLog.Checked = Params.IndexOf("--innodb-safe-binlog") != -1;
cbFlush.Checked = Params.IndexOf("--flush") != -1;
cbSkipInnoDB.Checked = Params.IndexOf("--skip-innodb") != -1;
cbSkipGrantTables.Checked = Params.IndexOf("--skip-grant-tables") != -1;
cbLogShortFormat.Checked = Params.IndexOf("--log-short-format") != -1;
}
protected internal void ControlsToParams(TStrings Params)
{
            // Values are trimmed. With VCL TStrings, assigning an empty value removes the
            // name=value line, so a cleared box drops its option.
            Params.set_Values("--basedir", SysUtils.Trim(edBaseDir.Text));
            Params.set_Values("--datadir", SysUtils.Trim(edDataDir.Text));
            Params.set_Values("--tempdir", SysUtils.Trim(edTempDir.Text));
            Params.set_Values("--character-sets-dir",
                SysUtils.Trim(edCharsetsDir.Text));
            Params.set_Values("--language", SysUtils.Trim(edLanguage.Text));
            Params.set_Values("--log-bin", SysUtils.Trim(edBinaryLog.Text));
            Params.set_Values("--log-bin-index",
                SysUtils.Trim(edBinaryLogIndex.Text));
            CheckBox2StringList(cbInnoDBSafeBinLog, Params,
                "--innodb-safe-binlog");
            CheckBox2StringList(cbFlush, Params, "--flush");
            CheckBox2StringList(cbSkipInnoDB, Params, "--skip-innodb");
            CheckBox2StringList(cbSkipGrantTables, Params,
                "--skip-grant-tables");
            CheckBox2StringList(cbLogShortFormat, Params,
                "--log-short-format");
}
protected internal override void GetServerList(TStrings List)
{
TStringList FoundServers;
int j;
int i;
bool Dupe;
string foundServer;
string listedServer;
base.GetServerList(List);
      FoundServers = new TStringList();
      try
      {
        // A found server is skipped when any listed entry matches it ignoring case: with
        // "LOCALHOST" already listed, "localhost" is not added. Servers that are added keep their
        // original case.
        MyAccess.GetServerList(FoundServers);
        {
          for (i = 0; i <= FoundServers.Count - 1; i++)
          {
            foundServer = SysUtils.UpperCase(FoundServers.get_Strings(i));
            Dupe = false;
            for (j = 0; j <= List.Count - 1; j++)
            {
              listedServer = SysUtils.UpperCase(List.get_Strings(j));
              if (SysUtils.CompareStr(foundServer, listedServer) == 0)
              {
                Dupe = true;
                break;
              }
            }
            if (!Dupe)
              List.Add(FoundServers.get_Strings(i));
          }
        }
      }
      finally
      {
        FoundServers.Free();
      }
}

    [Browsable(false)]
    public TCustomMyConnection Connection
    {
      get
      {
        return GetConnection();
      }
      set
      {
        SetConnection(value);
      }
    }

    static TMyConnectionEditorForm()
    {
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Design.Units.MyConnectionEditor).TypeHandle);
    }

    public TMyConnectionEditorForm(Component Owner, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
        : base(Owner, DADesignUtilsClass)
    {
    }

    public TMyConnectionEditorForm(Component AOwner, int Dummy = 0, TCustomForm.__n0be0df517a220723ab663310 s = 0)
        : base(AOwner, Dummy, s)
    {
    }

    private static string PadWithSpaces(string s, ushort ResultLength)
    {
        string result = s;
        // Count is negative for strings longer than ResultLength, so they come back unchanged.
        // "port" padded to 33 gains 29 spaces, and null becomes 33 spaces because appending to a
        // null string yields the appended text.
        int Count = ResultLength - (s == null ? 0 : s.Length);
        for (int i = 1; i <= Count; i++)
            result += " ";
        return result;
    }

    private static void CheckBox2StringList(TCheckBox CheckBox, TStrings Params, string ParamName)
    {
        // A checked box adds the flag line only if it is absent; an unchecked box deletes the
        // first matching line.
        int Index = Params.IndexOf(ParamName);
        if (CheckBox.Checked)
        {
            if (Index == -1)
                Params.Add(ParamName);
        }
        else if (Index != -1)
            Params.Delete(Index);
    }
    
    /// <summary>
    /// Class object that records the form's type handle and parent class object and builds the form
    /// through either constructor.
    /// </summary>
    [ComVisible(false)][CLSCompliant(false)]public class __Class : TDAConnectionEditorForm.MetaTDAConnectionEditorForm
    {
        internal static new __Class __instance;

        public __Class()
        {
            FInstanceTypeHandle = typeof(TMyConnectionEditorForm).TypeHandle;
            FClassParent = TDAConnectionEditorForm.MetaTDAConnectionEditorForm.Instance;
        }

        public override object __n44d8890f883820620ec58307(Component Owner, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
        {
            TMyConnectionEditorForm result = null;
            result = new TMyConnectionEditorForm(Owner, DADesignUtilsClass);
            return result;
        }

        public override object __n031d950c2947446590b0e203(Component AOwner, int Dummy = 0, TCustomForm.__n0be0df517a220723ab663310 s = 0)
        {
            TMyConnectionEditorForm result = null;
            result = new TMyConnectionEditorForm(AOwner, Dummy, s);
            return result;
        }
        
        static __Class()
        {
            // Creates the shared __instance, then runs the form's own static constructor.
            __instance = new TMyConnectionEditorForm.__Class();
            RuntimeHelpers.RunClassConstructor(typeof(TMyConnectionEditorForm).TypeHandle);
        }
    }
}


} /* namespace JallaRel.MyDac.Design */
