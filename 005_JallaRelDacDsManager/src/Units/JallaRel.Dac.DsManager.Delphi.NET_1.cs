using System;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Dac.DsManager.Units
{
    /// <summary>
    /// Static holder for the utility unit. Its static constructor initializes every unit it depends
    /// on before itself.
    /// </summary>
    public sealed class DsmUtils
    {
        /// <summary>
        /// Seven fixed entries. The field is readonly, but only the array reference is fixed; its
        /// elements can still be written, which would affect every reader.
        /// </summary>
        public static readonly float[] DefaultFilterRadius = 
        {
        0.5F, 1.0F, 1.0F, 1.5F, 2.0F, 3.0F, 2.0F
        }; 
        
        /// <summary>
        /// The order of these calls follows the dependencies between units. Each call runs a class
        /// constructor at most once.
        /// </summary>
        static DsmUtils()
      {
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Dialogs).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Menus).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ComCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Controls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Types).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.DBGrids).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.DBCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Math).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Design.Units.DesignIntf).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Design.Units.ComponentDesigner).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.Dac.Units.DBAccess).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.Dac.Units.DAScript).TypeHandle);
      // The constants unit runs after the library units it uses and before the classes and
      // interfaces units that read its values.
      RuntimeHelpers.RunClassConstructor(typeof(DsmConst).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.TypInfo).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Graphics).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.RTLConsts).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DsmClasses).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DsmInterfaces).TypeHandle);
      // Empty call that only confirms this type's static constructor has completed.
      DsmUtils.ReservedNoOp();
    }
    
	  public static void ReservedNoOp()
	  {
	  }
	}
}
