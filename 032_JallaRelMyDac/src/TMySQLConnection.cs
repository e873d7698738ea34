using System;
using System.Text;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.MyDac
{
  public delegate TMySQLConnection TGetMySQLConnection();
  public delegate void TReturnMySQLConnection(TCRConnection Connection);

  /// <summary>
  /// The server session of MyDAC (MyClasses): opens and closes a MySQL connection through a TMySQLAPI (client
  /// library, embedded server or the direct protocol), keeps the server version, database and charset, runs
  /// transactions as SQL and turns the client's error state into EMyError. Written from its callers.
  /// </summary>
  [TUnitName("JallaRel.MyDac.MyClasses")]
  public partial class TMySQLConnection : TCRConnection
  {
    protected internal TMySQLAPI FMySQLAPI;
    protected internal object FMySQL;
    protected internal string FDatabase = "", FCharset = "", FServerVer = "";
    protected internal bool FUseUnicode, FCompress, FInTransaction;
    protected internal TDANumericType FNumericType;
    protected internal int FServerPrimaryVer, FServerMinorVer, FPort = 3306, FConnectionTimeout = 15, FIsolationLevel;
    protected internal TMyProtocol FProtocol;
    protected internal string FSSL_Chipher, FSSL_CA, FSSL_Key, FSSL_Cert;
    public TMyIOHandler IOHandler;
    /// <summary>Given by the owning component: a second session (a record set streaming rows uses one) and its return.</summary>
    protected internal TGetMySQLConnection FGetMySQLConnection;
    protected internal TReturnMySQLConnection FReturnMySQLConnection;
    public TGetMySQLConnection GetMySQLConnection { get => FGetMySQLConnection; set => FGetMySQLConnection = value; }
    public TReturnMySQLConnection ReturnMySQLConnection { get => FReturnMySQLConnection; set => FReturnMySQLConnection = value; }
    /// <summary>Set on a connection that a record set opened besides its own (a second result stream).</summary>
    public bool Additional;

    public object MySQL => FMySQL;
    public TMySQLAPI MySQLAPI => FMySQLAPI;
    public string ServerVer => FServerVer;
    public string ClientVer => FMySQLAPI?.ClientVer ?? "";
    public int ServerPrimaryVer => FServerPrimaryVer;
    public bool InTransaction => FInTransaction;
    /// <summary>4.1 clients and servers know prepared statements and multiple results.</summary>
    public bool IsClient41 => FMySQLAPI != null && (FMySQLAPI.ClientStructVer == TClientStructVer.cv411 || FMySQLAPI.ClientStructVer == TClientStructVer.cvDirect);
    public bool IsServer41 => FServerPrimaryVer > 4 || FServerPrimaryVer == 4 && FServerMinorVer >= 1;

    public override bool SetProp(int Prop, object Value)
    {
      switch (Prop)
      {
        case 1000: FDatabase = (string)Value ?? ""; if (FMySQL != null && FDatabase != "") Check(FMySQLAPI.mysql_select_db(FMySQL, FDatabase), Component); break;
        case 1001: FConnectionTimeout = (int)Value; break;
        case 1002: FPort = (int)Value; break;
        case 1007: FCompress = (bool)Value; break;
        case 1008: FIsolationLevel = (int)Value; break;
        case 1009: FCharset = (string)Value ?? ""; break;
        case 1010: FMySQLAPI = (TMySQLAPI)Value; break;
        case 1011: FProtocol = (TMyProtocol)(int)Value; break;
        case 1013: FNumericType = (TDANumericType)(int)Value; break;
        case 1018: FUseUnicode = (bool)Value; break;
        case 1020: FSSL_Chipher = (string)Value; break;
        case 1021: FSSL_CA = (string)Value; break;
        case 1022: FSSL_Key = (string)Value; break;
        case 1023: FSSL_Cert = (string)Value; break;
      }
      return base.SetProp(Prop, Value);
    }

    public override bool GetProp(int Prop, ref object Value)
    {
      if (Prop != (int)MySQLConnectionProp.pnInsertID)
        return base.GetProp(Prop, ref Value);
      Value = FMySQL == null ? 0L : FMySQLAPI.mysql_insert_id(FMySQL);
      return true;
    }

    /// <summary>Takes over another connection's login and settings (a second session to the same server).</summary>
    public virtual void Assign(TMySQLConnection Source)
    {
      FUsername = Source.FUsername; FPassword = Source.FPassword; FServer = Source.FServer;
      FMySQLAPI = Source.FMySQLAPI; FDatabase = Source.FDatabase; FCharset = Source.FCharset; FUseUnicode = Source.FUseUnicode;
      FCompress = Source.FCompress; FNumericType = Source.FNumericType; FPort = Source.FPort; FConnectionTimeout = Source.FConnectionTimeout;
      FIsolationLevel = Source.FIsolationLevel; FProtocol = Source.FProtocol; IOHandler = Source.IOHandler;
      FSSL_Chipher = Source.FSSL_Chipher; FSSL_CA = Source.FSSL_CA; FSSL_Key = Source.FSSL_Key; FSSL_Cert = Source.FSSL_Cert;
      FAutoCommit = Source.FAutoCommit; FConvertEOL = Source.FConvertEOL;
    }

    public override void Connect(string ConnectString)
    {
      if (FConnected)
        return;
      if (FMySQLAPI == null)
        FMySQLAPI = Units.MySqlApi.MyAPIClient;
      // Loads the library (an embedded one starts its server) and learns the client's field layout.
      FMySQLAPI.CheckMySQLLib();
      FMySQL = FMySQLAPI.mysql_init(null);
      try
      {
        FMySQLAPI.SetTimeout(FMySQL, FConnectionTimeout);
        if (FProtocol == TMyProtocol.mpSSL)
          FMySQLAPI.mysql_ssl_set(FMySQL, FSSL_Key, FSSL_Cert, FSSL_CA, null, FSSL_Chipher);
        if (FMySQLAPI.mysql_real_connect(FMySQL, FServer, FUsername, FPassword, FDatabase, (uint)FPort, null, 0) == null)
          MySQLError(Component);
        FServerVer = FMySQLAPI.mysql_get_server_info(FMySQL) ?? "";
        string[] Parts = FServerVer.Split('.', '-');
        int.TryParse(Parts[0], out FServerPrimaryVer);
        if (Parts.Length > 1)
          int.TryParse(Parts[1], out FServerMinorVer);
        if (FCharset != "" || FUseUnicode)
          ExecSQL("SET NAMES " + (FUseUnicode ? "utf8" : FCharset));
        if (!FAutoCommit)
          ExecSQL("SET AUTOCOMMIT=0");
      }
      catch
      {
        FMySQLAPI.mysql_close(FMySQL);
        FMySQL = null;
        throw;
      }
      base.Connect(ConnectString);
    }

    public override void Disconnect()
    {
      if (FMySQL != null)
        FMySQLAPI.mysql_close(FMySQL);
      FMySQL = null;
      FInTransaction = false;
      base.Disconnect();
    }

    public override string GetServerVersion() => FServerVer;
    public override string GetClientVersion() => FMySQLAPI?.mysql_get_client_info() ?? "";

    /// <summary>Runs a statement that returns no rows (a result, if any, is read and dropped).</summary>
    public virtual void ExecSQL(string Text)
    {
      Check(FMySQLAPI.mysql_real_query(FMySQL, Text, (uint)Text.Length), Component);
      object Res = FMySQLAPI.mysql_use_result(FMySQL);
      if (Res != null)
        FMySQLAPI.mysql_free_result(Res);
    }

    public override void StartTransaction()
    {
      string[] Levels = { "READ COMMITTED", "READ UNCOMMITTED", "REPEATABLE READ", "SERIALIZABLE" };
      if (FIsolationLevel >= 0 && FIsolationLevel < Levels.Length)
        ExecSQL("SET TRANSACTION ISOLATION LEVEL " + Levels[FIsolationLevel]);
      ExecSQL("BEGIN");
      FInTransaction = true;
    }

    public override void Commit()
    {
      ExecSQL("COMMIT");
      FInTransaction = false;
    }

    public override void Rollback()
    {
      ExecSQL("ROLLBACK");
      FInTransaction = false;
    }

    /// <summary>True while the server answers; a lost session marks the connection invalid.</summary>
    public override bool CheckIsValid()
    {
      IsValid = FMySQL != null && FMySQLAPI.mysql_ping(FMySQL) == 0;
      return IsValid;
    }

    public void Check(object Component)
    {
      if (FMySQLAPI.mysql_errno(FMySQL) != 0)
        MySQLError(Component);
    }

    public void Check(int Status, object Component)
    {
      if (Status != 0)
        MySQLError(Component);
    }

    public void CheckStmt(object Stmt, int Status, object Component)
    {
      if (Status != 0)
        MySQLStmtError(Stmt, Component);
    }

    public void MySQLError(object Component) =>
      RaiseError(new EMyError((int)FMySQLAPI.mysql_errno(FMySQL), FMySQLAPI.mysql_error(FMySQL)), Component);

    public void MySQLStmtError(object Stmt, object Component) =>
      RaiseError(new EMyError((int)FMySQLAPI.mysql_stmt_errno(Stmt), FMySQLAPI.mysql_stmt_error(Stmt)), Component);

    void RaiseError(EMyError E, object Component)
    {
      E.Component = Component;
      bool Fail = true;
      DoError(E, ref Fail);
      if (Fail)
        throw E;
    }

    /// <summary>The CALL statement of a stored procedure, one placeholder per parameter.</summary>
    public string CreateProcCall(bool NeedDescribe, TParamDescs Params, string Name, bool QuoteNames)
    {
      var SQL = new StringBuilder("CALL ").Append(QuoteNames ? "`" + Name + "`" : Name).Append('(');
      for (int i = 0; i < Params.Count; i++)
        SQL.Append(i == 0 ? "?" : ", ?");
      return SQL.Append(')').ToString();
    }
  }
}
