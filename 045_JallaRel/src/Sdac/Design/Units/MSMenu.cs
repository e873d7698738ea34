/*
 * Owns the single shared TMSMenu for the design environment, together with the resource keys for
 * its captions and item names. The static constructor forces the runtime, VCL, base-menu,
 * monitoring, help and about units. It then calls Initialize to create the menu, and finally wraps
 * Finalization in a _FinalizeHandler and hands it to a System unit routine. The string constants
 * carry no display text themselves: each value is this unit's path, a colon, and the constant's
 * own identifier.
 */
using System; using System.ComponentModel; using System.Drawing; using System.Drawing.Design; using System.Data;
  using System.Windows.Forms; 
  using Borland.Delphi; using Borland.Vcl; using Borland.VclDesignRtl;
  using Borland.Vcl.Design.DesignWindows; using JallaRel.Dac.Design; using Borland.Studio.ToolsAPI; using Borland.Vcl.Design.VCLDesignerServices; using System.Runtime.CompilerServices; using System.Runtime.InteropServices;
  using Borland.Vcl.Design;
  using JallaRel.Sdac;
  using JallaRel.Sdac.Design.Units;
  using JallaRel.Sdac.Design;
  using Microsoft.Win32;
  
  namespace JallaRel.Sdac.Design.Units
  {
    public sealed class MSMenu
    {
      /// <summary>
      /// Null until Initialize runs, and freed by Finalization, so any code that reads it must run
      /// after this type's static constructor.
      /// </summary>
      public static TMSMenu Menu;
      /// <summary>
      /// Each key repeats its identifier after the colon, including the capital S of
      /// SMsItemCaption, so change both together when renaming.
      /// </summary>
      [TResourceKeyString]
      public const string sCRMenuName = @"JallaRel.Sdac.Design.MSMenu:sCRMenuName";
      [TResourceKeyString]
      public const string sSDACMenu = @"JallaRel.Sdac.Design.MSMenu:sSDACMenu";
      /// <summary>
      /// From here on the keys come in caption and name pairs, one pair per menu item or page; the
      /// two keys above are menu-level.
      /// </summary>
      [TResourceKeyString]
      public const string sEmItemCaption = @"JallaRel.Sdac.Design.MSMenu:sEmItemCaption";
      [TResourceKeyString]
      public const string sEmItemName = @"JallaRel.Sdac.Design.MSMenu:sEmItemName";
      [TResourceKeyString]
      public const string sQaItemCaption = @"JallaRel.Sdac.Design.MSMenu:sQaItemCaption";
      [TResourceKeyString]
      public const string sQaItemName = @"JallaRel.Sdac.Design.MSMenu:sQaItemName";
      [TResourceKeyString]
      public const string SMsItemCaption = @"JallaRel.Sdac.Design.MSMenu:SMsItemCaption";
      [TResourceKeyString]
      public const string sMsItemName = @"JallaRel.Sdac.Design.MSMenu:sMsItemName";
      [TResourceKeyString]
      public const string sHelpItemCaption = @"JallaRel.Sdac.Design.MSMenu:sHelpItemCaption";
      [TResourceKeyString]
      public const string sHelpItemName = @"JallaRel.Sdac.Design.MSMenu:sHelpItemName";
      [TResourceKeyString]
      public const string sAboutItemCaption = @"JallaRel.Sdac.Design.MSMenu:sAboutItemCaption";
      [TResourceKeyString]
      public const string sAboutItemName = @"JallaRel.Sdac.Design.MSMenu:sAboutItemName";
      [TResourceKeyString]
      public const string sHomePageCaption = @"JallaRel.Sdac.Design.MSMenu:sHomePageCaption";
      [TResourceKeyString]
      public const string sHomePageName = @"JallaRel.Sdac.Design.MSMenu:sHomePageName";
      [TResourceKeyString]
      public const string sFAQCaption = @"JallaRel.Sdac.Design.MSMenu:sFAQCaption";
      [TResourceKeyString]
      public const string sFAQName = @"JallaRel.Sdac.Design.MSMenu:sFAQName";
      [TResourceKeyString]
      public const string sSdacPageCaption = @"JallaRel.Sdac.Design.MSMenu:sSdacPageCaption";
      [TResourceKeyString]
      public const string sSdacPageName = @"JallaRel.Sdac.Design.MSMenu:sSdacPageName";
      [TResourceKeyString]
      public const string sDBMonitorItemCaption = @"JallaRel.Sdac.Design.MSMenu:sDBMonitorItemCaption";
      [TResourceKeyString]
      public const string sDBMonitorItemName = @"JallaRel.Sdac.Design.MSMenu:sDBMonitorItemName";
      [TResourceKeyString]
      public const string sDBMonitorPageCaption = @"JallaRel.Sdac.Design.MSMenu:sDBMonitorPageCaption";
      [TResourceKeyString]
      public const string sDBMonitorPageName = @"JallaRel.Sdac.Design.MSMenu:sDBMonitorPageName";
      
      /// <summary>
      /// Initialize runs only after DAMenu, MSDesign, SdacAbout, the monitor units and HelpUtils
      /// are ready. The finalization handler is handed over only after Menu exists.
      /// </summary>
      static MSMenu() 
      {
          // Already running, so this call returns at once.
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MSMenu).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DAMenu).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemUtils).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.WinUtils).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Registry).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Forms).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ShellAPI).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.SdacAbout).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBMonitorIntf).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBMonitorClient).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.HelpUtils).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSAccess).TypeHandle);
          JallaRel.Sdac.Design.Units.MSMenu.Initialize();
          // Placed after Initialize, so the handler it passes refers to a Menu that has already
          // been assigned.
          Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(new Borland.Delphi._FinalizeHandler(JallaRel.Sdac.Design.Units.MSMenu.Finalization));
      }
      
      /// <summary>
      /// Frees whatever instance Menu holds at that moment, so it depends on Initialize having
      /// assigned it.
      /// </summary>
      public static void Finalization()
      {
            Menu.Free();
        }
        
        /// <summary>
        /// Each call replaces Menu with a new TMSMenu. The static constructor already makes one
        /// such call, and Finalization frees only the instance held last.
        /// </summary>
        public static void Initialize()
        {
            Menu = new TMSMenu();
        }
    }
  }
