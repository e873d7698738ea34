/*
 * Sets up and tears down the process-wide Oracle connection pool state: one static manager
 * reference and one static critical section. The static constructor first forces the static
 * constructors of the units this one depends on to run. It then registers Finalization with the
 * runtime's finalization list and calls InitializePoolState. InitializePoolState leaves the
 * manager null and creates the lock. Finalization frees the manager, clears its reference and
 * frees the lock.
 */
using System;
using System.Runtime.CompilerServices;
using Borland.Vcl;

namespace JallaRel.Odac.Units
{
    public sealed class OraConnectionPool
    {
        public const System.Byte prPoolingType = 101;

        /// <summary>
        /// Set to null by InitializePoolState; Finalization frees it and then sets it back to null.
        /// </summary>
        internal static TOraConnectionPoolManager ConnectionPoolManager;
        /// <summary>
        /// Created in InitializePoolState and freed in Finalization; the reference itself is not
        /// cleared afterward.
        /// </summary>
        internal static TCriticalSection LockPoolManagerCreate;
        #region Types

        #region Nested Types
        private class PoolReferences
        {
            private TOraPoolingType TOraPoolingType;

            private TOraConnectionParameters TOraConnectionParameters;

            private TOraLocalConnectionPool TOraLocalConnectionPool;

            private TOraOCIConnectionPool TOraOCIConnectionPool;

            private TOraMTSConnectionPool TOraMTSConnectionPool;

            private TOraConnectionPoolManager TOraConnectionPoolManager;
        }

        #endregion Nested Types
        #endregion Types
        #region Constructors and Destructors
        static OraConnectionPool()
        {
            // This type's own constructor is already running here, so the runtime does not start
            // it again; the later calls run each dependency's initialization before this unit's
            // state is set up.
            RuntimeHelpers.RunClassConstructor(typeof(OraConnectionPool).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SyncObjs).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRConnectionPool).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRAccess).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraCall).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraClasses).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemData).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DAConsts).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraConsts).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraError).TypeHandle);
            // Registered before InitializePoolState runs, so teardown is queued once per type
            // initialization.
            Borland.Delphi.Units.System.AddFinalization(new Borland.Delphi._FinalizeHandler(OraConnectionPool.Finalization));
            InitializePoolState();
        }

        #endregion Constructors and Destructors
        #region Constructors and Destructors
        public static void Finalization()
        {
            // The manager is freed and its reference cleared before the lock is released.
            ConnectionPoolManager.Free();
            ConnectionPoolManager = null;
            LockPoolManagerCreate.Free();
        }

        #endregion Constructors and Destructors
        /// <summary>
        /// Each call replaces the lock with a new one and nulls the manager without freeing the
        /// previous objects.
        /// </summary>
        public static void InitializePoolState()
        {
            ConnectionPoolManager = null;
            LockPoolManagerCreate = new TCriticalSection();
        }
    }
}
