using System;
using Borland.Vcl.Units;
using JallaRel.Dac;

namespace JallaRel.Dac.Design.Units
{
    /// <summary>
    /// The DAC's share of the design packages' palette registration (OraReg, MSReg and MyDacReg call
    /// it first): the batch-move component, on the page of the DAC's common components.
    /// </summary>
    public sealed class DacReg
    {
        // The page name is chosen here: the code names no page for the batch-move component.
        private const string PageName = "Data Access";

        public static void RegisterCRBatchMove()
        {
            Classes.RegisterComponents(PageName, new Type[] { typeof(TCRBatchMove) });
        }
    }
}
