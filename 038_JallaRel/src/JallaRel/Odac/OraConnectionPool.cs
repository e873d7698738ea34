/*
 * Supplies the Oracle pool manager and connection-parameter set for the generic JallaRel.Dac
 * pooling. The manager picks a local, OCI or MTS pool from the parameters' PoolingType. When proxy
 * credentials are present, it wraps each pooled connection in a fresh TOCIConnection logged on as
 * the proxy user. InternalCheckConnection later frees that wrapper and returns the pooled
 * connection underneath. TOraConnectionParameters receives Oracle settings through numeric SetProp
 * ids, copies them in AssignTo and compares them in Equals; both static constructors force the
 * OraConnectionPool unit's type initializer to run first.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Odac.Units;
namespace JallaRel.Odac
{
    public partial class TOraConnectionPoolManager : TCRConnectionPoolManager
    {
        /// <summary>
        /// Maps PoolingType to a pool class: optLocal, optOCI and optMTS each get their own pool,
        /// bound to this manager and the given parameters.
        /// </summary>
        protected override TCRConnectionPool CreateCRConnectionPool(TCRConnectionParameters ConnectionParameters)
        {
            TCRConnectionPool result;
            switch ((ConnectionParameters as TOraConnectionParameters).PoolingType)
            {
                case TOraPoolingType.optLocal:
                    result = new TOraLocalConnectionPool(this, ConnectionParameters);
                    break;
                case TOraPoolingType.optOCI:
                    result = new TOraOCIConnectionPool(this, ConnectionParameters);
                    break;
                case TOraPoolingType.optMTS:
                    result = new TOraMTSConnectionPool(this, ConnectionParameters);
                    break;
                // Any other pooling value leaves the pool null and passes an "Assertion failure"
                // message with a source path and number to a runtime helper.
                default:
                    result = null;
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Odac\\Source\\OraConnectionPool.pas", 367);
                    break;
            }
            return result;
        }
        
        /// <summary>
        /// Gets a connection from the base pool and, in the proxy case, returns a new proxy-user
        /// connection layered over it. FLockGet covers the whole sequence, including the proxy
        /// Connect, and the finally block releases it even if either call throws.
        /// </summary>
        protected override TCRConnection InternalGetConnection(TCRConnectionParameters ConnectionParameters)
        {
            this.FLockGet.Enter();
            TCRConnection result;
            try
            {
                result = base.InternalGetConnection(ConnectionParameters);
                TOraConnectionParameters i = ConnectionParameters as TOraConnectionParameters;
                // This test on ProxyUserName and ProxyPassword decides whether the pooled
                // connection is returned as is or wrapped.
                if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(i.ProxyUserName, "") != 0 || Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(i.ProxyPassword, "") != 0)
                {
                    // s keeps the pooled connection; it becomes the wrapper's ProxyConnection,
                    // which is how InternalCheckConnection gets it back.
                    TCRConnection s = result;
                    result = new TOCIConnection();
                    // The call style is set only when the allowed styles are not exactly OCI80;
                    // UseOCI7 forces OCI73, otherwise the global OraCall.OCICallStyle applies.
                    if (OraCall.PossibleOCICallStyles != TOCICallStyleSet.OCI80)
                    {
                        if ((ConnectionParameters as TOraConnectionParameters).UseOCI7)
                        {
                            ((result as TOCIConnection)).SetOCICallStyle(TOCICallStyle.OCI73);
                        }
                        else
                        {
                            ((result as TOCIConnection)).SetOCICallStyle(OraCall.OCICallStyle);
                        }
                    }
                    result.SetUsername(i.ProxyUserName);
                    result.SetPassword(i.ProxyPassword);
                    // These ids match TOraConnectionParameters.SetProp's offsets from 1031: 1043
                    // is 1031 + 12 (Direct) and 1047 is 1031 + 16 (Schema).
                    result.SetProp(1043, VariantHelper.op_Implicit(i.Direct));
                    result.SetProp(1042, VariantHelper.op_Implicit(i.HomeName));
                    result.SetProp(1033, VariantHelper.op_Implicit(i.StatementCache));
                    result.SetProp(1034, VariantHelper.op_Implicit(i.StatementCacheSize));
                    result.SetProp(1031, VariantHelper.op_Implicit(i.ConnectionTimeout));
                    result.SetProp(1045, i.OptimizerMode);
                    result.SetProp(1044, VariantHelper.op_Implicit(i.ClientIdentifier));
                    result.SetProp(1047, VariantHelper.op_Implicit(i.Schema));
                    ((result as TOCIConnection)).ProxyConnection = (s as TOCIConnection);
                    // The wrapper shares s's Pool and is linked to s before Connect is called.
                    result.Pool = s.Pool;
                    result.Connect("");
                }
            }
            finally
            {
                this.FLockGet.Leave();
            }
            return result;
        }
        
        /// <summary>
        /// Undoes the proxy wrapping: a connection with a ProxyConnection is freed and the inner
        /// pooled connection is returned instead; other connections go to the base check.
        /// </summary>
        protected override TCRConnection InternalCheckConnection(TCRConnection Connection)
        {
            TCRConnection result;
            if ((Connection as TOCIConnection).ProxyConnection != null)
            {
                result = (Connection as TOCIConnection).ProxyConnection;
                Connection.Free();
            }
            else
            {
                result = base.InternalCheckConnection(Connection);
            }
            return result;
        }
        
        /// <summary>
        /// Clears the shared manager in OraConnectionPool.ConnectionPoolManager; does nothing while
        /// no manager is set.
        /// </summary>
        public static void Clear()
        {
            if (OraConnectionPool.ConnectionPoolManager != null)
            {
                OraConnectionPool.ConnectionPoolManager.InternalClear();
            }
        }
        
        /// <summary>
        /// Like Clear, but through InternalAsyncClear; also a no-op without a manager.
        /// </summary>
        public static void AsyncClear()
        {
            if (OraConnectionPool.ConnectionPoolManager != null)
            {
                OraConnectionPool.ConnectionPoolManager.InternalAsyncClear();
            }
        }
        
        /// <summary>
        /// Runs the OraConnectionPool unit's type initializer before this class is first used.
        /// </summary>
        static TOraConnectionPoolManager()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraConnectionPool).TypeHandle); 
        }
        
        public TOraConnectionPoolManager()
        {
        }
    }
    
    public partial class TOraConnectionParameters : TCRConnectionParameters
    {
        public bool Direct;
        public string HomeName;
        public TConnectMode ConnectMode;
        public bool UseOCI7;
        public TOraPoolingType PoolingType;
        public bool StatementCache;
        public int StatementCacheSize;
        public int ConnectionTimeout;
        public TOptimizerMode OptimizerMode;
        public string ClientIdentifier;
        public string Schema;
        /// <summary>
        /// The proxy credentials are read by InternalGetConnection and are not handled by this
        /// class's SetProp or AssignTo.
        /// </summary>
        public string ProxyUserName;
        public string ProxyPassword;
        /// <summary>
        /// Oracle fields are copied only when Dest is a TOraConnectionParameters. The base copy
        /// always runs afterwards, so a plain TCRConnectionParameters target still gets the common
        /// settings.
        /// </summary>
        protected override void AssignTo(System.MarshalByRefObject Dest)
        {
            if (Dest is TOraConnectionParameters)
            {
                (Dest as TOraConnectionParameters).Direct = Direct;
                (Dest as TOraConnectionParameters).HomeName = HomeName;
                (Dest as TOraConnectionParameters).ConnectMode = ConnectMode;
                (Dest as TOraConnectionParameters).UseOCI7 = UseOCI7;
                (Dest as TOraConnectionParameters).PoolingType = PoolingType;
                (Dest as TOraConnectionParameters).StatementCache = StatementCache;
                (Dest as TOraConnectionParameters).StatementCacheSize = StatementCacheSize;
                (Dest as TOraConnectionParameters).ConnectionTimeout = ConnectionTimeout;
                (Dest as TOraConnectionParameters).OptimizerMode = OptimizerMode;
                (Dest as TOraConnectionParameters).ClientIdentifier = ClientIdentifier;
                (Dest as TOraConnectionParameters).Schema = Schema;
            }
            base.AssignTo(Dest);
        }
        
        /// <summary>
        /// Returns true only when sizing, lifetime, validation, server and the compared Oracle
        /// settings all match. Server, Schema and Username use AnsiCompareText, so case is ignored
        /// there; a null Obj gives false.
        /// </summary>
        public override bool Equals(TCRConnectionParameters Obj)
        {
            TOraConnectionParameters b;
            bool i = false;
            if (Obj != null)
            {
                b = (Obj as TOraConnectionParameters);
                int s;
                // By precedence, the Username/Password clause is ANDed with PoolingType != optOCI.
                // For example, two optOCI sets differing only in user still give s = 1, meaning
                // equal.
                if (MinPoolSize != b.MinPoolSize || MaxPoolSize != b.MaxPoolSize || ConnectionLifeTime != b.ConnectionLifeTime || Validate != b.Validate || SysUtils.AnsiCompareText(Server, b.Server) != 0 || ConnectMode != b.ConnectMode || UseOCI7 != b.UseOCI7 || PoolingType != b.PoolingType || StatementCache != b.StatementCache || StatementCacheSize != b.StatementCacheSize || ConnectionTimeout != b.ConnectionTimeout || OptimizerMode != b.OptimizerMode || Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(ClientIdentifier, b.ClientIdentifier) != 0 || SysUtils.AnsiCompareText(Schema, b.Schema) != 0 || (SysUtils.AnsiCompareText(Username, b.Username) != 0 || Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Password, b.Password) != 0) && PoolingType != TOraPoolingType.optOCI)
                {
                    s = 0;
                }
                else
                {
                    s = 1;
                }
                i = Convert.ToBoolean(s);
            }
            return i;
        }
        
        /// <summary>
        /// Stores a value by numeric id and returns true when handled here; other ids go to the
        /// base, whose result is returned.
        /// </summary>
        public override bool SetProp(int Prop, [In][Variant]object Value)
        {
            bool b = true;
            switch (Prop)
            {
                // Ids 101 and 1008 are checked first and return at once, since they fall outside
                // the offset range below.
                case 101:
                    PoolingType = (TOraPoolingType)(Value);
                    return b;
                case 1008:
                    ConnectMode = (TConnectMode)(Value);
                    return b;
            }
            // Remaining ids are offsets from 1031: for example, 1034 gives 3 and sets
            // StatementCacheSize, and 1046 gives 15 and sets UseOCI7. The id 1032 (offset 1), or
            // any id below 1031, reaches the default and goes to the base.
            switch (Prop - 1031)
            {
                case 0:
                    {
                        ConnectionTimeout = Convert.ToInt32(Value);
                        break;
                    }
                case 2:
                    {
                        StatementCache = Convert.ToBoolean(Value);
                        break;
                    }
                case 3:
                    {
                        StatementCacheSize = Convert.ToInt32(Value);
                        break;
                    }
                case 11:
                    {
                        HomeName = Convert.ToString(Value);
                        break;
                    }
                case 12:
                    {
                        Direct = Convert.ToBoolean(Value);
                        break;
                    }
                case 13:
                    {
                        ClientIdentifier = Convert.ToString(Value);
                        break;
                    }
                case 14:
                    {
                        OptimizerMode = (TOptimizerMode)(Value);
                        break;
                    }
                case 15:
                    {
                        UseOCI7 = Convert.ToBoolean(Value);
                        break;
                    }
                case 16:
                    {
                        Schema = Convert.ToString(Value);
                        break;
                    }
                default:
                    b = base.SetProp(Prop, Value);
                    break;
            }
            return b;
        }
        
        /// <summary>
        /// Same type-initializer forcing as the manager's static constructor.
        /// </summary>
        static TOraConnectionParameters()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraConnectionPool).TypeHandle); 
        }
        
        public TOraConnectionParameters()
        {
        }
    }
}
