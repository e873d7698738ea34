using System;
using EnvDTE;
using Extensibility;
using JallaRel.MySql.Addin;

namespace JallaRel.Common.Addin
{
  /// <summary>
  /// The class Visual Studio loads as the add-in (IDTExtensibility2): it creates the MySQL add-in on the IDE's DTE,
  /// which adds its commands, and passes the IDE's command status queries and executions to it.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  public class Connect : IDTExtensibility2, IDTCommandTarget
  {
    private MySqlAddin addin;

    public void OnConnection(object Application, ext_ConnectMode ConnectMode, object AddInInst, ref Array custom)
    {
      addin = new MySqlAddin((_DTE)Application);
      addin.Connect((AddIn)AddInInst);
    }

    public void OnDisconnection(ext_DisconnectMode RemoveMode, ref Array custom)
    {
      addin = null;
    }

    public void OnAddInsUpdate(ref Array custom)
    {
    }

    public void OnStartupComplete(ref Array custom)
    {
    }

    public void OnBeginShutdown(ref Array custom)
    {
    }

    public void QueryStatus(string CmdName, vsCommandStatusTextWanted NeededText, ref vsCommandStatus StatusOption, ref object CommandText)
    {
      if (NeededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone && addin != null && addin.FindCommand(CmdName) != null)
        StatusOption = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;
    }

    public void Exec(string CmdName, vsCommandExecOption ExecuteOption, ref object VariantIn, ref object VariantOut, ref bool Handled)
    {
      Handled = ExecuteOption == vsCommandExecOption.vsCommandExecOptionDoDefault && addin != null && addin.Exec(CmdName);
    }
  }
}
