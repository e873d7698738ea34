// Stands in for the client of the outside MySQL query-builder program (the component TMyBuilder, its design utilities
// and the unit MyBuilderClient). The program is not installed here, so the client answers that it is not available:
// nothing is shown and the design package offers its download.
using System.ComponentModel;
using Borland.Delphi;

namespace JallaRel.MyDac
{
    /// <summary>Whether the design package is to check for (offer) the builder program.</summary>
    public enum TNeedToCheckMyBuilder { ncNo, NoCheck, CheckForce }

    /// <summary>The builder component: opens the outside builder on its connection.</summary>
    public class TMyBuilder : Component
    {
        public class MetaTMyBuilder : __na21253d601aa31a4612b438b
        {
            public static MetaTMyBuilder Instance = new MetaTMyBuilder();
            public MetaTMyBuilder() { FInstanceTypeHandle = typeof(TMyBuilder).TypeHandle; }
        }
        internal bool FDesignCreate;
        public TMyBuilder(Component Owner) { Borland.Vcl.TComponentHelper.Create(this, Owner); }
        public TMyConnection Connection { get; set; }
        /// <summary>False: the builder program is not installed.</summary>
        public bool Available => Units.MyBuilderClient.MyBuilderAvailable();
        public string Version => "";
        public void Show() { }
        /// <summary>False: nothing was built (the program is not there).</summary>
        public bool ShowModal() => false;
        public void Free() => Dispose();
    }

    public class TMyBuilderUtils
    {
        public class __na4010cf50c96a6494a164b6c : __na21253d601aa31a4612b438b
        {
            public static __na4010cf50c96a6494a164b6c __nb235c1e93c71e7796b98d39c = new __na4010cf50c96a6494a164b6c();
            public __na4010cf50c96a6494a164b6c() { FInstanceTypeHandle = typeof(TMyBuilderUtils).TypeHandle; }
        }
        public static void SetDesignCreate(__na4010cf50c96a6494a164b6c Self, TMyBuilder Obj, bool Value) => Obj.FDesignCreate = Value;
        public static bool GetDesignCreate(__na4010cf50c96a6494a164b6c Self, TMyBuilder Obj) => Obj.FDesignCreate;
    }
}

namespace JallaRel.MyDac.Units
{
    public sealed class MyBuilderClient
    {
        /// <summary>Set by MyBuilderAvailable: the program is absent, so the design package is to offer it.</summary>
        public static TNeedToCheckMyBuilder NeedToCheckMyBuilder = TNeedToCheckMyBuilder.CheckForce;
        public static bool MyBuilderAvailable()
        {
            NeedToCheckMyBuilder = TNeedToCheckMyBuilder.CheckForce;
            return false;
        }
        /// <summary>False: the builder did not change the dataset (it cannot be opened).</summary>
        public static bool ShowMyBuilder(TCustomMyDataSet DataSet) => false;
    }
}
