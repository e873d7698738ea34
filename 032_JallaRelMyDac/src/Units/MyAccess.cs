using Borland.Delphi;

namespace JallaRel.MyDac.Units
{
  /// <summary>Gives the connect dialog class to use (a form's class reference).</summary>
  public delegate TClass TConnectDialogClassProc();

  /// <summary>Unit MyAccess: the default connect dialog a design or VCL package registers. Written from its callers.</summary>
  public sealed class MyAccess
  {
    public static TConnectDialogClassProc DefConnectDialogClassProc;

    /// <summary>The MySQL servers found: the local machine when a MySQL (or MariaDB) service runs on it.</summary>
    public static void GetServerList(Borland.Vcl.TStrings List)
    {
      List.Clear();
      foreach (var Service in JallaRel.Dac.TCRNetManager.GetServiceNames(JallaRel.Dac.TCRNetManager.__n5d4e14cfe783740196c11f47.__nb235c1e93c71e7796b98d39c, ""))
        if (Service.Status == JallaRel.Dac.TCRServiceStatus.ssRunning &&
            (Service.ServiceName.StartsWith("MySQL", System.StringComparison.OrdinalIgnoreCase) || Service.ServiceName.StartsWith("MariaDB", System.StringComparison.OrdinalIgnoreCase)))
        {
          List.Add("localhost");
          break;
        }
    }

    /// <summary>The CALL statement of a stored procedure on the connection; Params gets one parameter per
    /// placeholder the server connection described.</summary>
    public static string CreateProcCall(TCustomMyConnection Connection, JallaRel.Dac.TDAParams Params, string Name, bool QuoteNames)
    {
      var Descs = new JallaRel.Dac.TParamDescs();
      var IConnection = (TMySQLConnection)JallaRel.Dac.TDBAccessUtils.GetIConnection(JallaRel.Dac.TDBAccessUtils.TDBAccessUtilsClass.Instance, Connection);
      string Result = IConnection.CreateProcCall(true, Descs, Name, QuoteNames);
      Params.Clear();
      for (int i = 0; i < Descs.Count; i++)
        Params.CreateParam(Borland.Vcl.TFieldType.ftUnknown, Descs[i].GetName(), (Borland.Vcl.TParamType)Descs[i].GetParamType());
      return Result;
    }

    /// <summary>The names of a list joined for a statement on several tables ("a, b"), each quoted where needed.</summary>
    public static string TableNamesFromList(Borland.Vcl.TStrings List)
    {
      var Names = new System.Collections.Generic.List<string>();
      for (int i = 0; i < List.Count; i++)
        Names.Add(MyClasses.BracketIfNeed(List[i], false));
      return string.Join(", ", Names);
    }

    /// <summary>Fills the list from names separated by commas or semicolons.</summary>
    public static void TableNamesToList(string Value, Borland.Vcl.TStrings List)
    {
      List.Clear();
      foreach (string Name in (Value ?? "").Split(',', ';'))
        if (Name.Trim() != "")
          List.Add(Name.Trim());
    }

    /// <summary>The tables of the connection's database.</summary>
    public static void GetTablesList(TCustomMyConnection Connection, Borland.Vcl.TStrings List) => Connection.GetTableNames(List);

    /// <summary>The databases of the connection's server.</summary>
    public static void GetDatabasesList(TCustomMyConnection Connection, Borland.Vcl.TStrings List) => Connection.GetDatabaseNames(List);
  }
}
