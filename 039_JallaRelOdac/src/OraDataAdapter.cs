/*
 * Gives OraDataAdapter a class-reference object: its constructor records the adapter's type handle
 * and parent class reference, and two factory overloads build adapters with or without an owning
 * component.
 */
namespace JallaRel.Odac
{
    using Borland.Delphi;
    using JallaRel.Dac;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [TUnitName("JallaRel.Odac.DataAdapter")]
    public partial class OraDataAdapter : DADataAdapter
    {
        [CLSCompliant(false), ComVisible(false)]
        public class MetaClass : JallaRel.Dac.DADataAdapter.__nce094fa1709b5ecf5e1f769f
        {
            static MetaClass()
            {
                d = new OraDataAdapter.MetaClass();
                // Runs OraDataAdapter's static constructor as soon as this class reference
                // initializes, not at first use of the adapter.
                RuntimeHelpers.RunClassConstructor(typeof(OraDataAdapter).TypeHandle);
            }

            public MetaClass()
            {
                this.FInstanceTypeHandle = typeof(OraDataAdapter).TypeHandle;
                this.FClassParent = JallaRel.Dac.DADataAdapter.__nce094fa1709b5ecf5e1f769f.__nb235c1e93c71e7796b98d39c;
            }

            public virtual object __n44d8890f883820620ec58307()
            {
                return new OraDataAdapter();
            }

            /// <summary>
            /// Overrides the base factory, so callers holding only the base class reference still
            /// get an OraDataAdapter.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component AOwner)
            {
                return new OraDataAdapter(AOwner);
            }
        }
    }
}
