/*
 * Three connection pools hand out TOCIConnection objects configured from the pool's
 * TOraConnectionParameters. The local pool builds and connects a fully configured connector on
 * request, and frees it if any step throws. The OCI pool creates one OCI session pool the first
 * time GetConnection runs, then connects each new connection through the name OCI returned for it.
 * The MTS pool calls OraCall.InitMTS and connects each connection straight to the server. Both
 * counted pools raise FTakenConnectionsCount when they hand a connection out, and lower it after
 * disconnecting and freeing that connection in InternalPutConnection.
 */
using Borland.Delphi;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;
using System;
namespace JallaRel.Odac
{
    /// <summary>
    /// The pr* values serve only as property keys for SetProp. The OCI_* values are the handle type
    /// and mode arguments passed to the OCI session-pool calls below.
    /// </summary>
    internal static class OraPoolConsts
    {
        internal const int prConnectMode = 1008;
        internal const int prConnectionTimeout = 1031;
        internal const int prStatementCache = 1033;
        internal const int prStatementCacheSize = 1034;
        internal const int prHomeName = 1042;
        internal const int prDirect = 1043;
        internal const int prClientIdentifier = 1044;
        internal const int prOptimizerMode = 1045;
        internal const int prSchema = 1047;

        internal const uint OCI_DEFAULT = 0;
        internal const uint OCI_HTYPE_SPOOL = 27;
        internal const uint OCI_SPC_STMTCACHE = 4;
    }

    [TUnitName("JallaRel.Odac.OraConnectionPool")]
    public partial class TOraLocalConnectionPool : TCRLocalConnectionPool
    {
        /// <summary>
        /// Applies every connection setting before Connect, because the connector is handed over
        /// already connected; any failure frees the connector and rethrows, so a half-built
        /// connection never reaches the caller.
        /// </summary>
        protected override TCRConnection CreateNewConnector()
        {
            TCRConnection RetVal = new TOCIConnection();
            try
            {
                // StartWait sits outside the inner try, so StopWait runs only if StartWait
                // succeeded; the outer catch still frees the connector either way.
                MemData.StartWait();
                try
                {
                    RetVal.SetProp(OraPoolConsts.prConnectMode, ((TOraConnectionParameters)ConnectionParameters).ConnectMode);
                    // A call style is set only when more than the OCI80 style is possible; UseOCI7
                    // forces OCI73, otherwise the global OraCall.OCICallStyle is used.
                    if (OraCall.PossibleOCICallStyles != TOCICallStyleSet.OCI80)
                    {
                        if (((TOraConnectionParameters)ConnectionParameters).UseOCI7)
                        {
                            ((TOCIConnection)RetVal).SetOCICallStyle(TOCICallStyle.OCI73);
                        }
                        else
                        {
                            ((TOCIConnection)RetVal).SetOCICallStyle(OraCall.OCICallStyle);
                        }
                    }
                    RetVal.SetUsername(ConnectionParameters.Username);
                    RetVal.SetPassword(ConnectionParameters.Password);
                    RetVal.SetServer(ConnectionParameters.Server);
                    // The parameters must be TOraConnectionParameters; any other type makes these
                    // casts throw, and the outer catch then frees the connector.
                    TOraConnectionParameters oraParams = (TOraConnectionParameters)ConnectionParameters;
                    RetVal.SetProp(OraPoolConsts.prDirect, oraParams.Direct);
                    RetVal.SetProp(OraPoolConsts.prHomeName, oraParams.HomeName);
                    RetVal.SetProp(OraPoolConsts.prStatementCache, oraParams.StatementCache);
                    RetVal.SetProp(OraPoolConsts.prStatementCacheSize, oraParams.StatementCacheSize);
                    RetVal.SetProp(OraPoolConsts.prConnectionTimeout, oraParams.ConnectionTimeout);
                    RetVal.SetProp(OraPoolConsts.prOptimizerMode, oraParams.OptimizerMode);
                    RetVal.SetProp(OraPoolConsts.prClientIdentifier, oraParams.ClientIdentifier);
                    RetVal.SetProp(OraPoolConsts.prSchema, oraParams.Schema);
                    RetVal.Connect("");
                }
                finally { MemData.StopWait(); }
            }
            catch (Exception)
            {
                // The bare throw rethrows the original exception with its stack trace intact,
                // after the connector has been released.
                RetVal.Free();
                throw;
            }
            return RetVal;
        }
        /// <summary>
        /// Forces the OraConnectionPool type initializer to run before this pool type is used; the
        /// runtime runs a class constructor at most once.
        /// </summary>
        static TOraLocalConnectionPool()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraConnectionPool).TypeHandle);
        }
        public TOraLocalConnectionPool(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters)
        : base(Manager, ConnectionParameters)
        {
        }
    }
    // TOraLocalConnectionPool
    [TUnitName("JallaRel.Odac.OraConnectionPool")]
    public partial class TOraOCIConnectionPool : TCRConnectionPool
    {
        /// <summary>
        /// Session pool handle from OCIHandleAlloc; it stays IntPtr.Zero until CreateOCIPool runs,
        /// and FreeOCIPool checks it before releasing it.
        /// </summary>
        internal IntPtr hOCISPool;
        /// <summary>
        /// Name OCI returns for the created session pool. A null or empty value means no pool
        /// exists yet, which GetConnection uses as its create-on-first-use flag.
        /// </summary>
        internal string FPoolName;
        /// <summary>
        /// Initialises OCI if needed, allocates the handle, then creates the pool with the server
        /// as connect string and the configured min and max sizes. No credentials are given at this
        /// step; each connection sets its own. Mode 0 becomes OCI_SPC_STMTCACHE when StatementCache
        /// is on.
        /// </summary>
        internal void CreateOCIPool()
        {
            if (!OraCall.OCIInited)
            {
                OraClasses.OCIInit();
            }
            OraCall.Check(OraCall.OCIHandleAlloc.Invoke(OraCall.hOCIEnv, ref hOCISPool, OraPoolConsts.OCI_HTYPE_SPOOL, 0, IntPtr.Zero), IntPtr.Zero);
            uint poolMode;
            poolMode = 0;
            if (((TOraConnectionParameters)ConnectionParameters).StatementCache)
            {
                poolMode = OraPoolConsts.OCI_SPC_STMTCACHE;
            }
            TOraConnectionParameters oraParams = (TOraConnectionParameters)ConnectionParameters;
            IntPtr poolName = IntPtr.Zero;
            uint poolNameLength = 0;
            // The server length is the string's character count, or 0 when Server is null.
            OraCall.Check(OraCall.OCISessionPoolCreate.Invoke(OraCall.hOCIEnv, OraCall.hOCIError, hOCISPool, ref poolName, ref poolNameLength, oraParams.Server, (uint)((oraParams.Server != null) ? oraParams.Server.Length : 0), (uint)oraParams.MinPoolSize, (uint)oraParams.MaxPoolSize, 0, null, 0, null, 0, poolMode), IntPtr.Zero);
            // Copies poolNameLength bytes of the name OCI wrote into a managed string; once it is
            // non-empty, later GetConnection calls reuse this pool.
            FPoolName = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(poolName, (int)poolNameLength);
        }
        /// <summary>
        /// Destroys the OCI pool only if creation produced a name, then frees the handle only if
        /// one was allocated. This covers the case where allocation succeeded but pool creation
        /// threw.
        /// </summary>
        internal void FreeOCIPool()
        {
            if (!string.IsNullOrEmpty(FPoolName))
            {
                OraCall.Check(OraCall.OCISessionPoolDestroy.Invoke(hOCISPool, OraCall.hOCIError, OraPoolConsts.OCI_DEFAULT), IntPtr.Zero);
            }
            if (hOCISPool != IntPtr.Zero)
            {
                OraCall.OCIHandleFree.Invoke(hOCISPool, OraPoolConsts.OCI_HTYPE_SPOOL);
            }
        }
        /// <summary>
        /// Connections from this pool are not kept for reuse: each returned one is disconnected and
        /// freed, and the count is lowered to match the increment in GetConnection.
        /// </summary>
        protected override void InternalPutConnection(TCRConnection CRConnection)
        {
            CRConnection.Disconnect();
            CRConnection.Free();
            SysUtils.InterlockedDecrement(ref FTakenConnectionsCount);
        }
        /// <summary>
        /// Disposed_ makes repeated Destroy calls do nothing; the OCI pool is released before the
        /// base class tears down.
        /// </summary>
        public override void Destroy()
        {
            if (!Disposed_)
            {
                FreeOCIPool();
                base.Destroy();
                Disposed_ = true;
            }
        }
        /// <summary>
        /// Checks run in order: initialise OCI, reject the OCI80-only style, reject OCIVersion
        /// below 9200, create the pool if it is missing, then build the connection.
        /// </summary>
        public override TCRConnection GetConnection()
        {
            if (!OraCall.OCIInited)
            {
                OraCall.InitOCI();
            }
            if (OraCall.PossibleOCICallStyles == TOCICallStyleSet.OCI80)
            {
                OraError.RaiseError(OraConsts.SOCIPoolNotSupportedWithDirect);
            }
            if (OraCall.OCIVersion < 9200)
            {
                OraError.RaiseError(OraConsts.SOCIPoolNotSupported);
            }
            if (string.IsNullOrEmpty(FPoolName))
            {
                CreateOCIPool();
            }
            // A new connection object is built on every call. No server is set because Connect
            // receives the pool name instead.
            TCRConnection RetVal = new TOCIConnection();
            RetVal.SetProp(OraPoolConsts.prConnectMode, ((TOraConnectionParameters)ConnectionParameters).ConnectMode);
            if (OraCall.PossibleOCICallStyles != TOCICallStyleSet.OCI80)
            {
                if (((TOraConnectionParameters)ConnectionParameters).UseOCI7)
                {
                    ((TOCIConnection)RetVal).SetOCICallStyle(TOCICallStyle.OCI73);
                }
                else
                {
                    ((TOCIConnection)RetVal).SetOCICallStyle(OraCall.OCICallStyle);
                }
            }
            RetVal.SetUsername(ConnectionParameters.Username);
            RetVal.SetPassword(ConnectionParameters.Password);
            RetVal.SetProp(OraPoolConsts.prStatementCache, ((TOraConnectionParameters)ConnectionParameters).StatementCache);
            RetVal.SetProp(OraPoolConsts.prStatementCacheSize, ((TOraConnectionParameters)ConnectionParameters).StatementCacheSize);
            ((TOCIConnection)RetVal).SetConnectionType(TConnectionType.ctOCIPooled);
            ((TOCIConnection)RetVal).Connect(FPoolName);
            // The connection is linked back to this pool. The count rises only after Connect
            // returns, so a connect that throws leaves it unchanged.
            RetVal.Pool = this;
            SysUtils.InterlockedIncrement(ref FTakenConnectionsCount);
            return RetVal;
        }
        static TOraOCIConnectionPool()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraConnectionPool).TypeHandle);
        }
        public TOraOCIConnectionPool(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters)
        : base(Manager, ConnectionParameters)
        {
        }
    }
    // TOraOCIConnectionPool
    [TUnitName("JallaRel.Odac.OraConnectionPool")]
    public partial class TOraMTSConnectionPool : TCRConnectionPool
    {
        /// <summary>
        /// Same release path as the OCI pool: disconnect, free, then decrement the taken count.
        /// </summary>
        protected override void InternalPutConnection(TCRConnection CRConnection)
        {
            CRConnection.Disconnect();
            CRConnection.Free();
            SysUtils.InterlockedDecrement(ref FTakenConnectionsCount);
        }
        /// <summary>
        /// Each call initialises OCI if needed, rejects the OCI80-only call style, calls
        /// OraCall.InitMTS, then builds a connection of type ctMTSPooled that connects directly to
        /// the configured server.
        /// </summary>
        public override TCRConnection GetConnection()
        {
            if (!OraCall.OCIInited)
            {
                OraClasses.OCIInit();
            }
            if (OraCall.PossibleOCICallStyles == TOCICallStyleSet.OCI80)
            {
                OraError.RaiseError(OraConsts.SMTSPoolNotSupportedWithDirect);
            }
            // OraCall.InitMTS runs on every GetConnection call, not just the first.
            OraCall.InitMTS();
            TCRConnection RetVal = new TOCIConnection();
            if (OraCall.PossibleOCICallStyles != TOCICallStyleSet.OCI80)
            {
                if (((TOraConnectionParameters)ConnectionParameters).UseOCI7)
                {
                    ((TOCIConnection)RetVal).SetOCICallStyle(TOCICallStyle.OCI73);
                }
                else
                {
                    ((TOCIConnection)RetVal).SetOCICallStyle(OraCall.OCICallStyle);
                }
            }
            RetVal.SetUsername(ConnectionParameters.Username);
            RetVal.SetPassword(ConnectionParameters.Password);
            RetVal.SetServer(ConnectionParameters.Server);
            RetVal.SetProp(OraPoolConsts.prStatementCache, ((TOraConnectionParameters)ConnectionParameters).StatementCache);
            RetVal.SetProp(OraPoolConsts.prStatementCacheSize, ((TOraConnectionParameters)ConnectionParameters).StatementCacheSize);
            ((TOCIConnection)RetVal).SetConnectionType(TConnectionType.ctMTSPooled);
            ((TOCIConnection)RetVal).Connect("");
            // As in the OCI pool, the connection is linked to this pool and the count rises only
            // after a successful Connect.
            RetVal.Pool = this;
            SysUtils.InterlockedIncrement(ref FTakenConnectionsCount);
            return RetVal;
        }
        /// <summary>
        /// Forces the OraConnectionPool type initializer to run first, as the other two pool types
        /// also do.
        /// </summary>
        static TOraMTSConnectionPool()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraConnectionPool).TypeHandle);
        }
        public TOraMTSConnectionPool(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters)
        : base(Manager, ConnectionParameters)
        {
        }
    }
}
