/*
 * Helpers for the session connection dialog. DivConnStr splits the server text and every server
 * combo item into SID, port and host, filling the three combos' texts and de-duplicated item
 * lists. ExistingConnectionChange reads a named connection's key/value settings from the DB tools
 * service and copies them onto a TOraSession.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using Borland.Vcl;
using Borland.Vcl.Design;
using JallaRel.Odac;

namespace JallaRel.Odac.Design
{
  /// <summary>
  /// ODAC-specific helper class for connection string editor.
  /// </summary>
  public partial class TOraSessionEditorUtils
  {
    public static void DivConnStr(TOraSessionEditorUtils.t Self, TComboBox edServer, TComboBox edSID, TComboBox edPort, TComboBox edHost)
    {
      string vSID = null;
      string vPort = null;
      string vHost = null;

      // The current server text is split into SID, port and host, which become the texts of the
      // three combos.
      TOraDesignUtilsAlias.DivConnStr(TOraDesignUtilsAlias.e.ci, edServer.Text, ref vSID, ref vPort, ref vHost);
      edSID.Text = vSID;
      edPort.Text = vPort;
      edHost.Text = vHost;

      edSID.Items.Clear();
      edPort.Items.Clear();
      // 1521, Oracle's default listener port, is always the first port entry.
      edPort.Items.Add("1521");
      edHost.Items.Clear();

      for (int i = 0; i <= (edServer.Items.Count - 1); i++)
      {
        TOraDesignUtilsAlias.DivConnStr(TOraDesignUtilsAlias.e.ci, edServer.Items[i], ref vSID, ref vPort, ref vHost);
        // Each server history item is split the same way; an empty SID is still added once, while
        // empty ports and hosts are skipped.
        if (edSID.Items.IndexOf(vSID) < 0)
        {
          edSID.Items.Add(vSID);
        }
        if (vPort != "" && edPort.Items.IndexOf(vPort) < 0)
        {
          edPort.Items.Add(vPort);
        }
        if (vHost != "" && edHost.Items.IndexOf(vHost) < 0)
        {
          edHost.Items.Add(vHost);
        }
      }
    }

    public static void ExistingConnectionChange(TOraSessionEditorUtils.t Self, string ConnectionName, TOraSession Connection)
    {
      TStrings strings = JallaRel.Dac.Design.Units.DBToolsClient.GetDBToolsService(TOraDesignUtilsAlias.e.ci).GetConnectionStrList(ConnectionName);
      Connection.Username = strings.Values["User Id"];
      Connection.Password = strings.Values["Password"];
      // UseUnicode becomes true only when "Unicode" parses as a boolean and is true; a missing or
      // unparsable value gives false.
      Connection.Options.UseUnicode = Borland.Vcl.Units.SysUtils.TryStrToBool(strings.Values["Unicode"], out bool Unicode) && Unicode;
      Connection.HomeName = strings.Values["Home"];
      Connection.Server = strings.Values["Server"];
      
      string strConnectMode = strings.Values["Connect Mode"];
      // Matching is exact and case-sensitive; any other text, including a missing value, gives
      // cmNormal.
      if (strConnectMode == "SysOper")
        Connection.ConnectMode = TConnectMode.cmSysOper;
      else if (strConnectMode == "SysDba")
        Connection.ConnectMode = TConnectMode.cmSysDBA;
      else
        Connection.ConnectMode = TConnectMode.cmNormal;
    }
  }
}
