/*
 * Registers the SQL Server data access components on one component palette page. The shared
 * batch-move component is registered first through the common registration unit, and then each
 * connection, dataset, script, loader, dump, monitor, dialog and notification class is added to
 * the "SQL Server Access" page, one call per class.
 */
using Borland.Delphi;
using Borland.Vcl.Units;
using JallaRel.Sdac;
using JallaRel.Dac.Design.Units;

namespace JallaRel.Sdac.Design.Units
{
  public sealed class MSReg
  {
    private const string PageName = "SQL Server Access";

    public static void Register()
    {
      DacReg.RegisterCRBatchMove();

      Classes.RegisterComponents(PageName, new TClass[] { TMSConnection.MetaTMSConnection.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSQuery.MetaTMSQuery.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSTable.MetaTMSTable.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSStoredProc.MetaTMSStoredProc.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSSQL.MetaTMSSQL.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSScript.MetaTMSScript.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSUpdateSQL.MetaTMSUpdateSQL.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSDataSource.MetaTMSDataSource.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSLoader.MetaTMSLoader.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSDump.MetaTMSDump.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSServiceBroker.MetaTMSServiceBroker.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSMetadata.MetaTMSMetadata.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSSQLMonitor.MetaTMSSQLMonitor.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSConnectDialog.MetaTMSConnectDialog.Instance });
      Classes.RegisterComponents(PageName, new TClass[] { TMSCompactConnection.MetaTMSCompactConnection.Instance });
      // TMSTransaction is passed as a .NET System.Type, not as a TClass metaclass instance like
      // the other components.
      Classes.RegisterComponents(PageName, new System.Type[] { typeof(TMSTransaction) });
      Classes.RegisterComponents(PageName, new TClass[] { TMSChangeNotification.MetaTMSChangeNotification.Instance });
    }
  }
}
