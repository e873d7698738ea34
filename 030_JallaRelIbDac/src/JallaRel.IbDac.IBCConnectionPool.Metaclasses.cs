/*
 * Provides metaclasses for the IBC connection-pool types: connection parameters, the pool manager
 * and the local pool. Each stores its type handle and parent link, sets a singleton in its static
 * constructor and runs the outer type's class constructor. Each also exposes a factory. Pooling
 * code written against the TCR base metaclasses can then build the IBC variants. The local-pool
 * factory needs a manager and a parameter set, so a manager and parameters must exist before a
 * pool can be created this way.
 */
using System;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
    [TUnitName("JallaRel.IbDac.IBCConnectionPool")]
    public partial class TIBCConnectionParameters : JallaRel.Dac.TCRConnectionParameters, IDisposable
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCConnectionParameters : JallaRel.Dac.TCRConnectionParameters.MetaClass
        {
            public MetaTIBCConnectionParameters() 
            {
                FInstanceTypeHandle = typeof(TIBCConnectionParameters).TypeHandle;
                // Makes the parameters metaclass a child of TCRConnectionParameters' metaclass,
                // matching the outer class's base type.
                FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TCRConnectionParameters));
            }

            static MetaTIBCConnectionParameters() 
            {
                Instance = new JallaRel.IbDac.TIBCConnectionParameters.MetaTIBCConnectionParameters();
                // The singleton is stored before the class constructor runs, so code in
                // TIBCConnectionParameters' static initialization can already use Instance.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCConnectionParameters).TypeHandle);
            }
            
            public override System.Object __n44d8890f883820620ec58307()
            {
                return new TIBCConnectionParameters();
            }
        }
    }

    [TUnitName("JallaRel.IbDac.IBCConnectionPool")]
    public partial class TIBCConnectionPoolManager : JallaRel.Dac.TCRConnectionPoolManager
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCConnectionPoolManager : JallaRel.Dac.TCRConnectionPoolManager.__ne4579be4414b73b1e1eac582
        {
            public MetaTIBCConnectionPoolManager() 
            {
                FInstanceTypeHandle = typeof(TIBCConnectionPoolManager).TypeHandle;
                // The manager's parent is read from a static member of TCRConnectionPoolManager's
                // metaclass, not obtained through MetaOf.
                FClassParent = JallaRel.Dac.TCRConnectionPoolManager.__ne4579be4414b73b1e1eac582.__nb235c1e93c71e7796b98d39c;
            }

            static MetaTIBCConnectionPoolManager() 
            {
                Instance = new JallaRel.IbDac.TIBCConnectionPoolManager.MetaTIBCConnectionPoolManager();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCConnectionPoolManager).TypeHandle);
            }
            
            /// <summary>
            /// Introduced as virtual instead of override, so this parameterless factory is a new
            /// method on this metaclass.
            /// </summary>
            public virtual System.Object __n44d8890f883820620ec58307()
            {
                return new TIBCConnectionPoolManager();
            }
        }
    }

    [TUnitName("JallaRel.IbDac.IBCConnectionPool")]
    public partial class TIBCLocalConnectionPool : JallaRel.Dac.TCRLocalConnectionPool
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCLocalConnectionPool : JallaRel.Dac.TCRLocalConnectionPool.TCRLocalConnectionPoolClass
        {
            public MetaTIBCLocalConnectionPool() 
            {
                FInstanceTypeHandle = typeof(TIBCLocalConnectionPool).TypeHandle;
                FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TCRLocalConnectionPool));
            }

            static MetaTIBCLocalConnectionPool() 
            {
                Instance = new JallaRel.IbDac.TIBCLocalConnectionPool.MetaTIBCLocalConnectionPool();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCLocalConnectionPool).TypeHandle);
            }
            
            /// <summary>
            /// Overrides the base pool factory with the same signature. A manager holding a
            /// TCRLocalConnectionPool metaclass reference gets a TIBCLocalConnectionPool bound to
            /// that manager and those parameters. The parameters are typed as the base class, so
            /// any IBC-specific subtype check happens in the pool's constructor.
            /// </summary>
            public override object __n44d8890f883820620ec58307(JallaRel.Dac.TCRConnectionPoolManager Manager, JallaRel.Dac.TCRConnectionParameters ConnectionParameters)
            {
                return new TIBCLocalConnectionPool(Manager, ConnectionParameters);
            }
        }
    }
}
