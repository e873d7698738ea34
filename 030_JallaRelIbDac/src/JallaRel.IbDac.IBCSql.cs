/*
 * Provides TIBCSQL's metaclass. It keeps the type handle and takes its parent from a static member
 * of TCustomDASQL's metaclass. Its overriding factory creates a TIBCSQL from an owner component.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.IbDac
{
    [TUnitName("JallaRel.IbDac.IBC")]
    public partial class TIBCSQL : Dac.TCustomDASQL
    {
        [CLSCompliant(false)]
        [global::System.Runtime.InteropServices.ComVisible(false)]
        public partial class MetaTIBCSQL : JallaRel.Dac.TCustomDASQL.MetaTCustomDASQL
        {
            public MetaTIBCSQL() 
            {
                FInstanceTypeHandle = typeof(TIBCSQL).TypeHandle;
                FClassParent = JallaRel.Dac.TCustomDASQL.MetaTCustomDASQL.__nb235c1e93c71e7796b98d39c;
            }

            static MetaTIBCSQL() 
            {
                Instance = new JallaRel.IbDac.TIBCSQL.MetaTIBCSQL();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCSQL).TypeHandle);
            }
            
            /// <summary>
            /// Overrides the base SQL factory, so generic code creating a SQL component through a
            /// TCustomDASQL metaclass reference gets a TIBCSQL here.
            /// </summary>
            public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner)
            {
                return new TIBCSQL(Owner);
            }
        }
    }
}
