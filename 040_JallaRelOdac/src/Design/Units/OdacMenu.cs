/*
 * Keeps a single TOdacMenu instance in a public static field and declares the resource keys for
 * the menu's captions and item names. The static constructor first forces the static constructors
 * of its dependent units, including OdacAbout. It then passes Finalization to
 * System.NonResidentVariables, and only after that calls Initialization, which creates the menu.
 * Finalization releases that menu with Free. Code that reads Menu sees the instance created by
 * Initialization, or null before Initialization has run.
 */
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.Odac.Design.Units;
using JallaRel.Odac.Units;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using System.Runtime.CompilerServices;
namespace JallaRel.Odac.Design.Units
{
  [TUnitName("JallaRel.Odac.Design.OdacMenu")]
  public sealed class OdacMenu
  {
    /// <summary>
    /// Assigned by Initialization and released by Finalization; it is the only piece of state this
    /// class holds.
    /// </summary>
    public static TOdacMenu Menu;
    /// <summary>
    /// Each constant's value is the TUnitName value, a colon and the constant's own identifier, for
    /// example "JallaRel.Odac.Design.OdacMenu:SHelpItemName". A renamed constant should get a
    /// matching value so that the pattern holds.
    /// </summary>
    [TResourceKeyString]
    public const string SCRMenuName = "JallaRel.Odac.Design.OdacMenu:SCRMenuName";
    [TResourceKeyString]
    public const string SOracleMenu = "JallaRel.Odac.Design.OdacMenu:SOracleMenu";
    [TResourceKeyString]
    public const string SODACMenu = "JallaRel.Odac.Design.OdacMenu:SODACMenu";
    [TResourceKeyString]
    public const string SOraDesignerItemCaption = "JallaRel.Odac.Design.OdacMenu:SOraDesignerItemCaption";
    [TResourceKeyString]
    public const string SOraDesignerItemName = "JallaRel.Odac.Design.OdacMenu:SOraDesignerItemName";
    [TResourceKeyString]
    public const string SOraExplorerItemCaption = "JallaRel.Odac.Design.OdacMenu:SOraExplorerItemCaption";
    [TResourceKeyString]
    public const string SOraExplorerItemName = "JallaRel.Odac.Design.OdacMenu:SOraExplorerItemName";
    [TResourceKeyString]
    public const string SOraDebuggerItemCaption = "JallaRel.Odac.Design.OdacMenu:SOraDebuggerItemCaption";
    [TResourceKeyString]
    public const string SOraDebuggerItemName = "JallaRel.Odac.Design.OdacMenu:SOraDebuggerItemName";
    [TResourceKeyString]
    public const string SOraBuilderItemCaption = "JallaRel.Odac.Design.OdacMenu:SOraBuilderItemCaption";
    [TResourceKeyString]
    public const string SOraBuilderItemName = "JallaRel.Odac.Design.OdacMenu:SOraBuilderItemName";
    [TResourceKeyString]
    public const string SDBMonitorItemCaption = "JallaRel.Odac.Design.OdacMenu:SDBMonitorItemCaption";
    [TResourceKeyString]
    public const string SDBMonitorItemName = "JallaRel.Odac.Design.OdacMenu:SDBMonitorItemName";
    /// <summary>
    /// Most menu entries come as a Caption key paired with a Name key that differ only in suffix,
    /// for example SHelpItemCaption with SHelpItemName.
    /// </summary>
    [TResourceKeyString]
    public const string SHelpItemCaption = "JallaRel.Odac.Design.OdacMenu:SHelpItemCaption";
    [TResourceKeyString]
    public const string SHelpItemName = "JallaRel.Odac.Design.OdacMenu:SHelpItemName";
    [TResourceKeyString]
    public const string SHomePageCaption = "JallaRel.Odac.Design.OdacMenu:SHomePageCaption";
    [TResourceKeyString]
    public const string SHomePageName = "JallaRel.Odac.Design.OdacMenu:SHomePageName";
    [TResourceKeyString]
    public const string sFAQCaption = "JallaRel.Odac.Design.OdacMenu:sFAQCaption";
    [TResourceKeyString]
    public const string sFAQName = "JallaRel.Odac.Design.OdacMenu:sFAQName";
    [TResourceKeyString]
    public const string SOdacPageCaption = "JallaRel.Odac.Design.OdacMenu:SOdacPageCaption";
    [TResourceKeyString]
    public const string SOdacPageName = "JallaRel.Odac.Design.OdacMenu:SOdacPageName";
    /// <summary>
    /// The page caption and name keys for the Oracle tools and the monitor pages are interleaved
    /// here, so pair them by identifier and not by position.
    /// </summary>
    [TResourceKeyString]
    public const string SOraToolsPageCaption = "JallaRel.Odac.Design.OdacMenu:SOraToolsPageCaption";
    [TResourceKeyString]
    public const string SDBMonitorPageCaption = "JallaRel.Odac.Design.OdacMenu:SDBMonitorPageCaption";
    [TResourceKeyString]
    public const string SOraToolsPageName = "JallaRel.Odac.Design.OdacMenu:SOraToolsPageName";
    [TResourceKeyString]
    public const string SDBMonitorPageName = "JallaRel.Odac.Design.OdacMenu:SDBMonitorPageName";
    [TResourceKeyString]
    public const string SAboutItemCaption = "JallaRel.Odac.Design.OdacMenu:SAboutItemCaption";
    [TResourceKeyString]
    public const string SAboutItemName = "JallaRel.Odac.Design.OdacMenu:SAboutItemName";
    [TResourceKeyString]
    public const string sDeveloperToolsPageCaption = "JallaRel.Odac.Design.OdacMenu:sDeveloperToolsPageCaption";
    [TResourceKeyString]
    public const string sDeveloperToolsPageName = "JallaRel.Odac.Design.OdacMenu:sDeveloperToolsPageName";
    /// <summary>
    /// The order is dependent units first, then the finalize handler, then Initialization; moving
    /// Initialization earlier would create the menu before the units it uses are set up.
    /// </summary>
    static OdacMenu()
    {
      RuntimeHelpers.RunClassConstructor(typeof(OdacMenu).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DAMenu).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.WinUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraDesignUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Download).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Forms).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ShellAPI).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBMonitorClient).TypeHandle);
      // OdacAbout's static constructor runs here, so the about unit and its own dependencies are
      // initialized before the menu is created.
      RuntimeHelpers.RunClassConstructor(typeof(OdacAbout).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraToolsClient).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(HelpUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
      // Registers Finalization before Initialization runs, so the handler is already in place when
      // Menu is assigned.
      Borland.Delphi.Units.System.NonResidentVariables(new _FinalizeHandler(OdacMenu.Finalization));
      OdacMenu.Initialization();
    }

    /// <summary>
    /// Calls Free on whatever instance Menu holds; the field itself is not reassigned.
    /// </summary>
    public static void Finalization()
    {
      OdacMenu.Menu.Free();
    }

    /// <summary>
    /// Each call stores a new TOdacMenu in Menu; the static constructor makes the single call
    /// shown.
    /// </summary>
    public static void Initialization()
    {
      OdacMenu.Menu = new TOdacMenu();
    }
  }
}
