/*
 * Pairs a VCL field type with an integer DBTools type code.
 */
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Units;

namespace JallaRel.Dac.Design
{
    public struct TParamTypeMap
    {
        public Borland.Vcl.TFieldType DACType;
        public int DBToolsType;
    }
}
