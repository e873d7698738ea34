/*
 * Builds a singleton class-reference object for TCustomIBCDataSet. It records the type handle and
 * uses TCustomDADataSet's metaclass as its parent, and its overriding factory builds a new data
 * set from an owner component. Code holding a base metaclass reference therefore creates this
 * subclass.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.IbDac
{
    [TUnitName("JallaRel.IbDac.IBC")]
    public partial class TCustomIBCDataSet : JallaRel.Dac.TCustomDADataSet
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTCustomIBCDataSet : JallaRel.Dac.TCustomDADataSet.MetaTCustomDADataSet
        {
            public MetaTCustomIBCDataSet() 
            {
                FInstanceTypeHandle = typeof(TCustomIBCDataSet).TypeHandle;
                FClassParent = Borland.Delphi.Units.System.MetaOf(typeof(JallaRel.Dac.TCustomDADataSet));
            }

            static MetaTCustomIBCDataSet() 
            {
                Instance = new JallaRel.IbDac.TCustomIBCDataSet.MetaTCustomIBCDataSet();
                // Forces TCustomIBCDataSet's static constructor to run once the singleton exists,
                // so class-level setup of the data set is done before anything creates instances
                // through Instance.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomIBCDataSet).TypeHandle);
            }
            
            public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
            {
                return new TCustomIBCDataSet(Owner);
            }
        }
    }
}
