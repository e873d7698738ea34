/*
 * Exposes StatisticsCount and a static constructor that calls Initialize, which has no body here.
 * UnitTypes holds one private field per pool-related type.
 */
namespace JallaRel.Dac.Units {
    using Borland.Delphi;
    using Borland.Delphi.Units;
    using Borland.Vcl;
    using Borland.Vcl.Design;
    using Borland.Vcl.Units;
    using JallaRel.Dac.Units;

    public sealed class CRConnectionPool {
        
        public const byte StatisticsCount = 8;

        /// <summary>
        /// Guarantees that Initialize runs once before any static member of the class is used.
        /// </summary>
        static CRConnectionPool() {
            CRConnectionPool.Initialize();
        }

        public static void Initialize() {
        }

        private sealed class UnitTypes
        {
            private TCRConnectionPool TCRConnectionPool;

            private TCRConnection[] TCRConnectionsArray;

            private int[] TIntegerArray;

            /// <summary>
            /// Typed as a plain int array, the same as TIntegerArray.
            /// </summary>
            private int[] TStatisticsArray;

            private TCRLocalConnectionPool TCRLocalConnectionPool;

            private TValidateThread TValidateThread;

            private TCRConnectionPoolManager TCRConnectionPoolManager;
        }
    }
}
