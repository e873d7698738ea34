// The DAC's batch-move component (unit CRBatchMove), written from its callers: the design packages
// put it on the component palette (DacReg.RegisterCRBatchMove). Its mode, field-mapping and progress
// types stand in CLDAC.pas.cs.
namespace JallaRel.Dac {
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;

  [TUnitName("JallaRel.Dac.CRBatchMove")]
  public class TCRBatchMove : Component {
    public TCRBatchMove(Component Owner) : base() {
      TComponentHelper.Create((Component)this, Owner);
    }
  }
}
