using System.Runtime.CompilerServices;

namespace JallaRel.MyDac.Units
{
    /// <summary>
    /// Unit class of the MyDac data-adapter unit: its class constructor runs the units MyDataAdapter uses,
    /// in order, before the adapter is first used.
    /// </summary>
    public sealed class DataAdapter
    {
        static DataAdapter()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DataAdapter).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
            Initialize();
        }

        public static void Initialize()
        {
        }
    }
}
