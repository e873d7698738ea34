/*
 * Gives TIBCArray, TDescAccessor and TIBCArrayUtils each a nested singleton metaclass with virtual
 * factory methods. Callers holding the metaclass can construct the outer type without naming it.
 * Each static constructor stores the singleton in Instance and then runs the outer type's class
 * constructor. Only TIBCArray's metaclass links a parent, the one exposed by TDBObject's
 * metaclass. The other two set just the instance type handle.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.IbDac
{
    [TUnitName("JallaRel.IbDac.IBCArray")]
    public partial class TIBCArray : JallaRel.Dac.TDBObject
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCArray : JallaRel.Dac.TDBObject.__nf9603910797327e52f700c92
        {
            public MetaTIBCArray() 
            {
                FInstanceTypeHandle = typeof(TIBCArray).TypeHandle;
                // The parent comes from a static member of TDBObject's metaclass rather than
                // MetaOf. Walking FClassParent from here leads to the TDBObject metaclass.
                FClassParent = JallaRel.Dac.TDBObject.__nf9603910797327e52f700c92.__nb235c1e93c71e7796b98d39c;
            }

            static MetaTIBCArray() 
            {
                Instance = new JallaRel.IbDac.TIBCArray.MetaTIBCArray();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCArray).TypeHandle);
            }
            
            /// <summary>
            /// Declared virtual, not override, so these overloads are new here. Together they
            /// mirror all four TIBCArray constructors: handles only, handles plus table and column
            /// names, handles plus a field, and no arguments.
            /// </summary>
            public virtual System.Object __n44d8890f883820620ec58307(System.IntPtr DbHandle, System.IntPtr TrHandle)
            {
                return new TIBCArray(DbHandle, TrHandle);
            }
            
            public virtual System.Object __n44d8890f883820620ec58307(System.IntPtr DbHandle, System.IntPtr TrHandle, System.String TableName, System.String ColumnName)
            {
                return new TIBCArray(DbHandle, TrHandle, TableName, ColumnName);
            }
            
            /// <summary>
            /// Passes the database and transaction handles through unchanged with the TField. Any
            /// checks on a null field or zero handles happen in TIBCArray's constructor, not here.
            /// </summary>
            public virtual System.Object __n44d8890f883820620ec58307(System.IntPtr DbHandle, System.IntPtr TrHandle, TField Field)
            {
                return new TIBCArray(DbHandle, TrHandle, Field);
            }
            
            public virtual System.Object __n44d8890f883820620ec58307()
            {
                return new TIBCArray();
            }
        }
    }

    [TUnitName("JallaRel.IbDac.IBCArray")]
    public partial class TDescAccessor
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTDescAccessor : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            /// <summary>
            /// Assigns no FClassParent; this metaclass derives straight from the shared base
            /// metaclass type.
            /// </summary>
            public MetaTDescAccessor()
            {
                FInstanceTypeHandle = typeof(TDescAccessor).TypeHandle;
            }

            static MetaTDescAccessor() 
            {
                Instance = new JallaRel.IbDac.TDescAccessor.MetaTDescAccessor();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDescAccessor).TypeHandle);
            }
            
            /// <summary>
            /// Builds a TDescAccessor from a descriptor-type value and a raw pointer to the
            /// descriptor. The pointer is handed over as is, and the accessor reads through it.
            /// </summary>
            public virtual System.Object __n44d8890f883820620ec58307(TARRAYDESCType ArrayDescType, System.IntPtr Desc)
            {
                return new TDescAccessor(ArrayDescType, Desc);
            }
        }
    }

    [TUnitName("JallaRel.IbDac.IBCArray")]
    public partial class TIBCArrayUtils
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCArrayUtils : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            public MetaTIBCArrayUtils() 
            {
                FInstanceTypeHandle = typeof(TIBCArrayUtils).TypeHandle;
            }
            /// <summary>
            /// Stores the singleton before forcing TIBCArrayUtils' class constructor. Any
            /// class-level code that reads Instance then sees it set.
            /// </summary>
            static MetaTIBCArrayUtils() 
            {
                Instance = new JallaRel.IbDac.TIBCArrayUtils.MetaTIBCArrayUtils();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCArrayUtils).TypeHandle);
            }
            
            public virtual object __n44d8890f883820620ec58307()
            {
                return new TIBCArrayUtils();
            }
        }
    }
}
