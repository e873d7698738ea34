/*
 * Holds a single string field, Table, in an automatically laid out value type that has no methods.
 */
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.Odac.Design.Units;
using JallaRel.Odac.Units;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using System.Runtime.InteropServices;
namespace JallaRel.Odac.Design
{
  [StructLayout(LayoutKind.Auto)]
  internal struct SourceCode
  {
    public string Table;
  }
}
