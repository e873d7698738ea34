using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.MyDac;
using JallaRel.MyDac.Units;
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace JallaRel.MyDac {
    /// <summary>
    /// Provides a bridge between TDataSet and MySQL data source. Represents a set of data commands and a database connection that are used to fill the dataset and update the MySQL database.
    /// </summary>
    [TUnitName("JallaRel.MyDac.DataAdapter")]
    public class MyDataAdapter : DADataAdapter {
        /// <summary>
        /// Used to fill and update TDataSet.
        /// </summary>
        [Browsable(true)]
        new public TDataSet DataSet {	get { return base.DataSet; }
										// Redeclared only to make the inherited DataSet property
										// browsable; both accessors pass straight to the base.
										set { base.DataSet = value; }
		}

        /// <summary>
        /// The unit's static state must exist before any MyDataAdapter instance or its metaclass is
        /// touched.
        /// </summary>
        static MyDataAdapter() {
            // Forces the static constructor of the DataAdapter unit class to run before this class
            // is used, so any registration or setup it does is in place.
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.DataAdapter).TypeHandle);
        }

        /// <summary>
        /// Creates an instance of the MyDataAdapter. 
        /// </summary>
        /// <param name="AOwner">
        /// Owner component of this component. 
        /// </param>
        public MyDataAdapter(Component AOwner) : base(AOwner) {
        }
        
        /// <summary>
        /// Creates an instance of the MyDataAdapter. 
        /// </summary>
        public MyDataAdapter() {
        }
        
        [ComVisible(false)]
        [CLSCompliant(false)]
        new public class d : DADataAdapter.c {
            public d() {
                // Ties this metaclass to MyDataAdapter, with DADataAdapter's metaclass as its
                // parent.
                FInstanceTypeHandle = typeof(MyDataAdapter).TypeHandle;
                FClassParent = DADataAdapter.c.k;
            }
            
            /// <summary>
            /// Creates the single metaclass instance stored in d.l, then makes sure MyDataAdapter's
            /// own static constructor has run.
            /// </summary>
            static d() {
                d.l = new d();
                RuntimeHelpers.RunClassConstructor(typeof(MyDataAdapter).TypeHandle);
            }
            
            /// <summary>
            /// Factory used through the metaclass to build an owned adapter; returns a new
            /// MyDataAdapter each call.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component AOwner) {
                object o = new MyDataAdapter(AOwner);
                return o;
            }
            
            public virtual object __n44d8890f883820620ec58307() {
                object o = new MyDataAdapter();
                return o;
            }
        }
    }
}
