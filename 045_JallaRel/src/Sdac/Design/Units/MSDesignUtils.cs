/*
 * Ensures that the runtime, VCL class, database-access and SQL Server design units are initialized
 * before MSDesignUtils is used. The static constructor forces eight dependencies in order and then
 * calls Initialize, which is the single place for any setup that needs them.
 */
using System; using System.ComponentModel; using System.Drawing; using System.Text;
  using Borland.Vcl; using Borland.Delphi; using JallaRel.Dac.Design; using Borland.Studio.ToolsAPI; using JallaRel.Dac; using System.Data; using System.Windows.Forms; using Borland.Delphi.SysUtils; using System.Runtime.CompilerServices; using System.Runtime.InteropServices;
  using Borland.Vcl.Design;
  using JallaRel.Sdac;
  using JallaRel.Sdac.Design.Units;
  using JallaRel.Sdac.Design;
  
  namespace JallaRel.Sdac.Design.Units
  {
    public sealed class MSDesignUtils
    {
      
      /// <summary>
      /// The runtime runs each forced constructor only once, so overlap with the MSDesign and
      /// editor lists adds no repeated work.
      /// </summary>
      static MSDesignUtils() 
      {
          // Requesting this type's own constructor from inside it returns immediately, because it
          // is already in progress.
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesignUtils).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DADesignUtils).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSAccess).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
          // Fully qualified, but this is the Initialize declared just below.
          JallaRel.Sdac.Design.Units.MSDesignUtils.Initialize();
      }
      
      /// <summary>
      /// An outside call runs the static constructor first, so the body executes twice in that
      /// case.
      /// </summary>
      public static void Initialize()
      {
        }
    }
  }
