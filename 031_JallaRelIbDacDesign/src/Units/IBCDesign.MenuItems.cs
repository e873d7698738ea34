/*
 * Design-time unit support: an about box shown modally, and a single menu object created when the
 * unit loads and freed at finalization. Each static constructor first forces the class
 * constructors of the units it depends on, so their initialization runs before its own. IBCMenu
 * holds resource key strings for menu captions and names. Its static constructor registers
 * Finalization with the System unit's finalization event, then creates Menu through
 * InitializeUnit.
 */
using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Design;

namespace JallaRel.IbDac.Design.Units {
  public sealed class IBCAbout {
    /// <summary>
    /// Forces the class constructors of each listed unit, so they are initialized before the about
    /// form is used.
    /// </summary>
    static IBCAbout() {
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Graphics).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Forms).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Controls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.StdCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Buttons).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ExtCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.HelpUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBMonitorClient).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ShellAPI).TypeHandle);
    }
    /// <summary>
    /// Creates the form with Application as owner and shows it modally, which blocks until it
    /// closes; the finally block frees it even if ShowModal throws.
    /// </summary>
    public static void ShowAbout() {
      TIbDacAboutForm AboutForm = new TIbDacAboutForm(Borland.Vcl.Units.Forms.Application);
      try {
        AboutForm.ShowModal();
      }
      finally {
        AboutForm.Free();
      }
    }
  }
  public sealed class IBCMenu {
    /// <summary>
    /// Each constant's value is its resource key in the form class name, colon, identifier; the
    /// attribute marks it as a resource-string key, not as the shown text.
    /// </summary>
    [TResourceKeyStringAttribute]
    public const string sCRMenuName = @"JallaRel.IbDac.Design.IBCMenu:sCRMenuName";
    [TResourceKeyStringAttribute]
    public const string sInterBaseMenu = @"JallaRel.IbDac.Design.IBCMenu:sInterBaseMenu";
    [TResourceKeyStringAttribute]
    public const string sIBDACMenu = @"JallaRel.IbDac.Design.IBCMenu:sIBDACMenu";
    [TResourceKeyStringAttribute]
    public const string sHelpItemCaption = @"JallaRel.IbDac.Design.IBCMenu:sHelpItemCaption";
    [TResourceKeyStringAttribute]
    public const string sHelpItemName = @"JallaRel.IbDac.Design.IBCMenu:sHelpItemName";
    [TResourceKeyStringAttribute]
    public const string sHomePageCaption = @"JallaRel.IbDac.Design.IBCMenu:sHomePageCaption";
    [TResourceKeyStringAttribute]
    public const string sHomePageName = @"JallaRel.IbDac.Design.IBCMenu:sHomePageName";
    [TResourceKeyStringAttribute]
    public const string sFAQCaption = @"JallaRel.IbDac.Design.IBCMenu:sFAQCaption";
    [TResourceKeyStringAttribute]
    public const string sFAQName = @"JallaRel.IbDac.Design.IBCMenu:sFAQName";
    [TResourceKeyStringAttribute]
    public const string sIbDacPageCaption = @"JallaRel.IbDac.Design.IBCMenu:sIbDacPageCaption";
    [TResourceKeyStringAttribute]
    public const string sIbDacPageName = @"JallaRel.IbDac.Design.IBCMenu:sIbDacPageName";
    [TResourceKeyStringAttribute]
    public const string sAboutItemCaption = @"JallaRel.IbDac.Design.IBCMenu:sAboutItemCaption";
    [TResourceKeyStringAttribute]
    public const string sAboutItemName = @"JallaRel.IbDac.Design.IBCMenu:sAboutItemName";
    [TResourceKeyStringAttribute]
    public const string sDBMonitorItemCaption = @"JallaRel.IbDac.Design.IBCMenu:sDBMonitorItemCaption";
    [TResourceKeyStringAttribute]
    public const string sDBMonitorItemName = @"JallaRel.IbDac.Design.IBCMenu:sDBMonitorItemName";
    [TResourceKeyStringAttribute]
    public const string sDBMonitorPageCaption = @"JallaRel.IbDac.Design.IBCMenu:sDBMonitorPageCaption";
    [TResourceKeyStringAttribute]
    public const string sDBMonitorPageName = @"JallaRel.IbDac.Design.IBCMenu:sDBMonitorPageName";
    /// <summary>
    /// Order matters: dependencies first, then the finalization hook, then the menu is created.
    /// </summary>
    static IBCMenu() {
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DAMenu).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.WinUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Forms).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ShellAPI).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(IBCAbout).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBMonitorClient).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.HelpUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
      // Hooked before Menu exists, so the Finalization handler is in place from the moment
      // InitializeUnit runs.
      Borland.Delphi.Units.System.Finalization += new _FinalizeHandler(Finalization);
      InitializeUnit();
    }
    /// <summary>
    /// Runs through the System unit's Finalization event and frees the single menu instance.
    /// </summary>
    public static void Finalization() {
      Menu.Free();
    }
    /// <summary>
    /// Called once, from the static constructor; it assigns a fresh TIBCMenu to Menu.
    /// </summary>
    public static void InitializeUnit() {
      Menu = new TIBCMenu();
    }
    /// <summary>
    /// Shared static instance, created by InitializeUnit and freed by Finalization.
    /// </summary>
    public static TIBCMenu Menu;
  }
}
