using System;
using System.ComponentModel.Design;
using EnvDTE;
using JallaRel.Common.Addin;
using JallaRel.Common.Design;

namespace JallaRel.MySql.Design
{
  /// <summary>The MySQL database tools as the add-in sees them: their provider (023's MySqlProviderModule) id.</summary>
  internal class MySqlDbToolsProviderHelper : DbToolsProviderHelper
  {
    public static readonly MySqlDbToolsProviderHelper Instance = new MySqlDbToolsProviderHelper();

    public override Guid DatabaseModelGuid
    {
      get { return new Guid("59F90733-4D68-4fdf-82A7-F0FCBF5460AA"); }
    }
  }

  /// <summary>Content unknowable: the license dialog the add-in's License command opens stands nowhere in the tree.</summary>
  internal static class MySqlLicenseDialogLauncherService
  {
    public static void LaunchDialog(_DTE dte)
    {
      throw new NotSupportedException();
    }
  }

  /// <summary>Content unknowable: of the migration wizard only 036's options page is in the tree.</summary>
  internal static class MySqlMigrWizardLauncherService
  {
    public static void ActivateMigrationWizard(_DTE dte, IDesignerHost designerHost, IIdeProject project, string projectFileName)
    {
      throw new NotSupportedException();
    }
  }
}

namespace JallaRel.DbMonitor
{
  /// <summary>The DB monitor's COM class (003's DBMonitorIntf.Class_DBMonitor); its interface is 003's IDBMonitor.</summary>
  [System.Runtime.InteropServices.ComImport]
  [System.Runtime.InteropServices.Guid("89F49E65-F6E0-11D6-9038-00C02631BDC7")]
  internal class DbMonitorComObject
  {
  }
}
