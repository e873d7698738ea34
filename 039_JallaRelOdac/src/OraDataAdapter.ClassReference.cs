using System;
using System.ComponentModel;
using System.Data.Common;
using Borland.Delphi;

namespace JallaRel.Odac
{
  /// <summary>
  /// DataAdapter class represents a set of data commands and a database connection that are used to fill the TDADataSet and update an Oracle database.
  /// </summary>
  [TUnitName("JallaRel.Odac.DataAdapter")]
  public partial class OraDataAdapter : global::JallaRel.Dac.DADataAdapter
  {
    [CLSCompliant(false), global::System.Runtime.InteropServices.ComVisible(false)]
    public class a : global::JallaRel.Dac.DADataAdapter.__nce094fa1709b5ecf5e1f769f
    {
      public a()
      {
        // Records OraDataAdapter as the type this helper creates.
        FInstanceTypeHandle = typeof(OraDataAdapter).TypeHandle;
        FClassParent = __nb235c1e93c71e7796b98d39c;
      }

      static a()
      {
        // The shared helper instance is created once, when this class is first initialized.
        d = new a();
        // Forces the static constructor of OraDataAdapter to run now, so its type initialization
        // has already happened before this helper is used.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor((typeof(OraDataAdapter)).TypeHandle);
      }


      public override object __n44d8890f883820620ec58307(global::System.ComponentModel.Component AOwner)
      {
         // Creates a new adapter owned by AOwner.
         object __result = new OraDataAdapter(AOwner);
         return __result;
      }

      public override object __n44d8890f883820620ec58307()
      {
         // Creates a new adapter with no owning component.
         object __result = new OraDataAdapter();
         return __result;
      }
    }
  }
}
