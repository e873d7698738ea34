/*
 * Defines a data adapter that subclasses the DADataAdapter base, re-exposes its DataSet property
 * for the designer, and pairs with a nested MetaClass that records MyDataAdapter's type handle and
 * builds instances through factory methods. The static constructors chain class initialization:
 * MetaClass's stores a new MetaClass in l and then runs MyDataAdapter's, which in turn runs
 * DataAdapter's.
 */
namespace JallaRel.MyDac
{
    using System;
    using System.Runtime.CompilerServices;
    using Borland.Delphi;
    using Borland.Vcl;
    using MyDac.Units;

    #pragma warning disable 1591

    [TUnitName("JallaRel.MyDac.DataAdapter")]
    public class MyDataAdapter : JallaRel.Dac.DADataAdapter
    {
        
        static MyDataAdapter()
        {
            // Ensures DataAdapter's static initialization runs before this type is used;
            // RunClassConstructor does nothing if it has already run.
            RuntimeHelpers.RunClassConstructor(typeof(DataAdapter).TypeHandle);
        }
        
        [System.ComponentModel.Browsable(true)]
        new public TDataSet DataSet
        {
            get
            {
                TDataSet result = base.DataSet;
                return result;
            }
            set
            {
                base.DataSet = value;
            }
        }
                
        public MyDataAdapter(System.ComponentModel.Component AOwner) : base(AOwner)
        {
        }
        
        public MyDataAdapter()
        {
        }
        
        [System.CLSCompliantAttribute(false)]
        [System.Runtime.InteropServices.ComVisibleAttribute(false)]
        public class MetaClass : JallaRel.Dac.DADataAdapter.c
        {
            
            public MetaClass()
            {
                FInstanceTypeHandle = typeof(MyDataAdapter).TypeHandle;
                FClassParent = JallaRel.Dac.DADataAdapter.c.k;
            }
                        
            static MetaClass()
            {
                // l is assigned before MyDataAdapter's class constructor is triggered.
                l = new MyDataAdapter.MetaClass();
                RuntimeHelpers.RunClassConstructor(typeof(MyDataAdapter).TypeHandle);
            }

#pragma warning disable 1591

            
            /// <summary>
            /// Owner-taking factory override; it returns the new adapter typed as Object.
            /// </summary>
            public override Object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner)
            {
                Object result = new MyDataAdapter(AOwner);
                return result;
            }
            
            public virtual Object __n44d8890f883820620ec58307()
            {
                Object result = new MyDataAdapter();
                return result;
            }
#pragma warning restore 1591
        }
        
    }
}
