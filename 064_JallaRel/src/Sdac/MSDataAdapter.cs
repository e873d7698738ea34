using System;
using System.ComponentModel;
using JallaRel.Dac;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Sdac;

namespace JallaRel.Sdac {
  [TUnitName("JallaRel.Sdac.DataAdapter")]
  public class MSDataAdapter : DADataAdapter {
    static MSDataAdapter(){
      // Runs the class constructor of the DataAdapter unit type before any MSDataAdapter member is
      // used, so that unit's static setup has happened first.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.DataAdapter).TypeHandle);
    }

    public MSDataAdapter(Component AOwner) : base(AOwner) {
    }

    public MSDataAdapter() : base() {
    }

    /// <summary>
    /// Hides the inherited DataSet with an identical pass-through so that Browsable(true) can make
    /// it visible in property browsers.
    /// </summary>
    [Browsable(true)]
    public new TDataSet DataSet {
      get {
        return base.DataSet;
      }
      set {
        base.DataSet = value;
      }
    }

    [CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class MSDataAdapterFactory : JallaRel.Dac.DADataAdapter.c {
      /// <summary>
      /// Assigning to l and then forcing MSDataAdapter's class constructor means loading the
      /// factory also runs the unit setup above.
      /// </summary>
      static MSDataAdapterFactory() {
      l = new MSDataAdapterFactory();
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MSDataAdapter).TypeHandle);
      }

      public MSDataAdapterFactory() {
        FInstanceTypeHandle = typeof(MSDataAdapter).TypeHandle;
        FClassParent = JallaRel.Dac.DADataAdapter.c.k;
      }

      public override object CreateInstance(Component AOwner) {
        MSDataAdapter o;
        o = new MSDataAdapter(AOwner);
        return o;
      }

      /// <summary>
      /// Parameterless overload builds an adapter with no owner.
      /// </summary>
      public virtual object CreateInstance() {
        MSDataAdapter o;
        o = new MSDataAdapter();
        return o;
      }
    }
  }
}
