/*
 * Registers a metaclass for TIBCDataSetOptions whose factory builds an options object tied to its
 * owning data set. Its parent link is TDADataSetOptions' metaclass, and a singleton is set before
 * the options class constructor is forced.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.IbDac
{
    [TUnitName("JallaRel.IbDac.IBC")]
    public partial class TIBCDataSetOptions : JallaRel.Dac.TDADataSetOptions
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCDataSetOptions : Dac.TDADataSetOptions.MetaClass
        {
            public MetaTIBCDataSetOptions() 
            {
                FInstanceTypeHandle = typeof(TIBCDataSetOptions).TypeHandle;
                FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TDADataSetOptions));
            }

            static MetaTIBCDataSetOptions() 
            {
                Instance = new JallaRel.IbDac.TIBCDataSetOptions.MetaTIBCDataSetOptions();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCDataSetOptions).TypeHandle);
            }
            
            /// <summary>
            /// Takes the owner typed as the base TCustomDADataSet. Options can therefore be created
            /// for any DAC data set, not only IBC ones.
            /// </summary>
            public virtual System.Object __n44d8890f883820620ec58307(JallaRel.Dac.TCustomDADataSet Owner)
            {
                return new TIBCDataSetOptions(Owner);
            }
        }
    }
}
