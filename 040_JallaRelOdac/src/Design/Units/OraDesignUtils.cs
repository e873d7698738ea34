/*
 * Holds design-time version constants and resource keys, and at type initialization asks the tools
 * client about two class identifiers. The static constructor fills OracleServiceCLSIDs first and
 * then forces the dependent units' static constructors. Next it registers Finalization, and last
 * it calls Initialization. Initialization passes the identifiers to
 * DBToolsClient.DBTools.CheckDevTools, stores the reported version and sets
 * OraToolsIntf.NoOraTools from the result. Finalization frees whatever object OracleService holds
 * and leaves that field null.
 */
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.Odac.Design.Units;
using JallaRel.Odac.Units;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using System;
using System.Runtime.CompilerServices;
namespace JallaRel.Odac.Design.Units
{
  [TUnitName("JallaRel.Odac.Design.OraDesignUtils")]
  public sealed partial class OraDesignUtils
  {
    /// <summary>
    /// Both version constants hold the same value.
    /// </summary>
    public const string DACVersion = "6.50.0.37";
    public const string OdacVersion = "6.50.0.37";
    [TResourceKeyString]
    public const string sDevToolsDownloadCaption = "JallaRel.Odac.Design.OraDesignUtils:sDevToolsDownloadCaption";
    [TResourceKeyString]
    public const string sDevToolsName = "JallaRel.Odac.Design.OraDesignUtils:sDevToolsName";
    [TResourceKeyString]
    public const string sOdacVersion = "JallaRel.Odac.Design.OraDesignUtils:sOdacVersion";
    [TResourceKeyString]
    public const string sDevAskIncompatible = "JallaRel.Odac.Design.OraDesignUtils:sDevAskIncompatible";
    [TResourceKeyString]
    public const string sDevAskNoAddin = "JallaRel.Odac.Design.OraDesignUtils:sDevAskNoAddin";
    [TResourceKeyString]
    public const string sProductAskIncompatible = "JallaRel.Odac.Design.OraDesignUtils:sProductAskIncompatible";
    /// <summary>
    /// Two class identifiers that differ only in their last digit, passed together as one array to
    /// CheckDevTools.
    /// </summary>
    internal static readonly Guid[] OracleServiceCLSIDs;
    internal static object OracleService;
    internal static bool OracleServiceFault;
    internal static TNeedToCheckDbTools OracleServiceNeedToCheck;
    /// <summary>
    /// Filled through CheckDevTools' out parameter during Initialization.
    /// </summary>
    internal static Int64 OracleServiceVersion;
    static OraDesignUtils()
    {
      RuntimeHelpers.RunClassConstructor(typeof(OraDesignUtils).TypeHandle);
      // Built before any other step, so the array is already populated when Initialization reads
      // it at the end of this constructor.
      OraDesignUtils.OracleServiceCLSIDs = new Guid[2]
      {
        new Guid("{6244D51C-2431-4929-9BDC-F334C9ABD110}"),
        new Guid("{6244D51C-2431-4929-9BDC-F334C9ABD111}")
      };
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBToolsClient).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBToolsClientImp).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBToolsIntf).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CRDesignUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DADesignUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraToolsIntf).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.Ora).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraSmart).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(MemDS).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraPackage).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraAlerter).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraErrHand).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraAQ).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraTransaction).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Download).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraDesign).TypeHandle);
      // Registers Finalization before Initialization runs.
      Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(new _FinalizeHandler(OraDesignUtils.Finalization));
      OraDesignUtils.Initialization();
    }

    /// <summary>
    /// FreeAndNil needs a ref to an object variable, so the field is copied to a local, which is
    /// freed and set to nil. Writing the local back leaves OracleService null.
    /// </summary>
    public static void Finalization()
    {
      object oracleService = OraDesignUtils.OracleService;
      SysUtils.FreeAndNil(ref oracleService);
      OraDesignUtils.OracleService = oracleService;
    }

    public static void Initialization()
    {
      // NoOraTools becomes true only when CheckDevTools returns ncNone, and any other
      // TNeedToCheckDbTools value makes it false. The version found is written straight into
      // OracleServiceVersion.
      OraToolsIntf.NoOraTools = DBToolsClient.DBTools.CheckDevTools(OraDesignUtils.OracleServiceCLSIDs, "Bds5\\{CF3D7701-0F82-41f6-A83E-A4E9A71BD3AB}", TOraDesignUtilsAlias.e.ci, out OraDesignUtils.OracleServiceVersion, false) == TNeedToCheckDbTools.ncNone;
    }
  }
}
