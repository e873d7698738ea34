/*
 * Defines metaclasses for the IBC connection, its options, the connection and transaction lists, a
 * thread-safe connection list, and parameter collections and items. Each records its type handle
 * and parent metaclass. Each static constructor stores a singleton in Instance before forcing the
 * outer type's class constructor. Factories either override a base signature, so generic DAC code
 * builds the IBC type, or add new overloads. TIBCParam's metaclass also hides Instance with a
 * field of its own exact type.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
    [TUnitName("JallaRel.IbDac.IBC")]
    public partial class TIBCConnections : JallaRel.Dac.TDAList
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCConnections : JallaRel.Dac.TDAList.__n09e144aaa73bcd35f3b88fc4
        {
            public MetaTIBCConnections() 
            {
                FInstanceTypeHandle = typeof(TIBCConnections).TypeHandle;
                // Both list metaclasses here, for connections and transactions, take their parent
                // from the same static member of TDAList's metaclass.
                FClassParent = JallaRel.Dac.TDAList.__n09e144aaa73bcd35f3b88fc4.__nb235c1e93c71e7796b98d39c;
            }

            static MetaTIBCConnections() 
            {
                Instance = new JallaRel.IbDac.TIBCConnections.MetaTIBCConnections();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCConnections).TypeHandle);
            }
            
            public virtual System.Object __n44d8890f883820620ec58307()
            {
                return new TIBCConnections();
            }
        }
    }

    
    
    [TUnitName("JallaRel.IbDac.IBC")]
    public partial class TIBCConnection : JallaRel.Dac.TCustomDAConnection
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCConnection : JallaRel.Dac.TCustomDAConnection.TCustomDAConnectionClass
        {
            public MetaTIBCConnection() 
            {
                FInstanceTypeHandle = typeof(TIBCConnection).TypeHandle;
                // The parent comes from a static member of the TCustomDAConnectionClass metaclass,
                // making this connection metaclass a child of the generic DAC connection's.
                FClassParent = JallaRel.Dac.TCustomDAConnection.TCustomDAConnectionClass.__nb235c1e93c71e7796b98d39c;
            }

            static MetaTIBCConnection() 
            {
                Instance = new JallaRel.IbDac.TIBCConnection.MetaTIBCConnection();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCConnection).TypeHandle);
            }
            
            /// <summary>
            /// Overrides the component factory, so creating a connection through a
            /// TCustomDAConnection class reference with an owner component yields a TIBCConnection.
            /// </summary>
            public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
            {
                return new TIBCConnection(Owner);
            }
        }
    }

    
    [TUnitName("JallaRel.IbDac.IBC")]
    public partial class TIBCConnectionOptions : JallaRel.Dac.TDAConnectionOptions
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCConnectionOptions : JallaRel.Dac.TDAConnectionOptions.MetaClass
        {
            public MetaTIBCConnectionOptions() 
            {
                FInstanceTypeHandle = typeof(TIBCConnectionOptions).TypeHandle;
                FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TDAConnectionOptions));
            }

            static MetaTIBCConnectionOptions() 
            {
                Instance = new JallaRel.IbDac.TIBCConnectionOptions.MetaTIBCConnectionOptions();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCConnectionOptions).TypeHandle);
            }
            
            /// <summary>
            /// New virtual factory, not an override. The owner is typed as the base
            /// TCustomDAConnection and passed to the TIBCConnectionOptions constructor unchanged.
            /// </summary>
            public virtual System.Object __n44d8890f883820620ec58307(JallaRel.Dac.TCustomDAConnection Owner)
            {
                return new TIBCConnectionOptions(Owner);
            }
        }
    }

    
    [TUnitName("JallaRel.IbDac.IBC")]
    public partial class TIBCTransactions : JallaRel.Dac.TDAList
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCTransactions : JallaRel.Dac.TDAList.__n09e144aaa73bcd35f3b88fc4
        {
            public MetaTIBCTransactions() 
            {
                FInstanceTypeHandle = typeof(TIBCTransactions).TypeHandle;
                FClassParent = JallaRel.Dac.TDAList.__n09e144aaa73bcd35f3b88fc4.__nb235c1e93c71e7796b98d39c;
            }

            static MetaTIBCTransactions() 
            {
                Instance = new JallaRel.IbDac.TIBCTransactions.MetaTIBCTransactions();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCTransactions).TypeHandle);
            }
            
            public virtual System.Object __n44d8890f883820620ec58307()
            {
                return new TIBCTransactions();
            }
        }
    }

    [TUnitName("JallaRel.IbDac.IBC")]
    public partial class TConnectionList : TThreadList
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTConnectionList : Borland.Vcl.TThreadList.__n5713730ce5b3e8d9e5f6d7e3
        {
            public MetaTConnectionList() 
            {
                FInstanceTypeHandle = typeof(TConnectionList).TypeHandle;
                // The parent is TThreadList's metaclass, matching TConnectionList's base class,
                // which is a thread-safe list rather than a DAC list.
                FClassParent = Borland.Vcl.TThreadList.__n5713730ce5b3e8d9e5f6d7e3.__nb235c1e93c71e7796b98d39c;
            }

            static MetaTConnectionList() 
            {
                Instance = new JallaRel.IbDac.TConnectionList.MetaTConnectionList();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TConnectionList).TypeHandle);
            }
            
            public virtual System.Object __n44d8890f883820620ec58307()
            {
                return new TConnectionList();
            }
        }
    }

    
    [TUnitName("JallaRel.IbDac.IBC")]
    public partial class TIBCParams : JallaRel.Dac.TDAParams
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCParams : JallaRel.Dac.TDAParams.TDAParamsClass
        {
            public MetaTIBCParams() 
            {
                FInstanceTypeHandle = typeof(TIBCParams).TypeHandle;
                FClassParent = JallaRel.Dac.TDAParams.TDAParamsClass.__nb235c1e93c71e7796b98d39c;
            }

            static MetaTIBCParams() 
            {
                Instance = new JallaRel.IbDac.TIBCParams.MetaTIBCParams();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCParams).TypeHandle);
            }
            
            /// <summary>
            /// The owner is a MarshalByRefObject, not a component, so parameter collections can be
            /// owned by non-component objects.
            /// </summary>
            public virtual System.Object __n44d8890f883820620ec58307(System.MarshalByRefObject Owner)
            {
                return new TIBCParams(Owner);
            }
        }
    }

    [TUnitName("JallaRel.IbDac.IBC")]
    public partial class TIBCParam : JallaRel.Dac.TDAParam
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCParam : JallaRel.Dac.TDAParam.TDAParamClass
        {
            /// <summary>
            /// Hides the inherited Instance with a field typed as MetaTIBCParam.
            /// MetaTIBCParam.Instance then gives the derived metaclass without a cast, and the
            /// static constructor below assigns this field.
            /// </summary>
            public static new MetaTIBCParam Instance;

            public MetaTIBCParam() 
            {
                FInstanceTypeHandle = typeof(TIBCParam).TypeHandle;
                FClassParent = JallaRel.Dac.TDAParam.TDAParamClass.__nb235c1e93c71e7796b98d39c;
            }

            static MetaTIBCParam() 
            {
                Instance = new JallaRel.IbDac.TIBCParam.MetaTIBCParam();
                // Runs after the typed Instance is set, so TIBCParam's class constructor can reach
                // the metaclass through it.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCParam).TypeHandle);
            }
            
            /// <summary>
            /// Overrides the collection-item factory, so a TCollection that creates items through
            /// this metaclass adds TIBCParam objects.
            /// </summary>
            public override System.Object  __n44d8890f883820620ec58307(Borland.Vcl.TCollection Collection)
            {
                return new TIBCParam(Collection);
            }
            
            /// <summary>
            /// An extra overload that builds a parameter already attached to a TParams list with
            /// its direction (TParamType) set.
            /// </summary>
            public virtual System.Object __n44d8890f883820620ec58307(Borland.Vcl.TParams AParams, Borland.Vcl.TParamType AParamType)
            {
                return new TIBCParam(AParams, AParamType);
            }
        }
    }
}
