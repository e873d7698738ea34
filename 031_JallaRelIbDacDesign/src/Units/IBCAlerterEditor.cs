/*
 * Declares an empty sealed class in the design-time units namespace, with no members or behaviour
 * of its own.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Design;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.IbDac;
using JallaRel.IbDac.Design.Units;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac.Design.Units
{
	public sealed class IBCAlerterEditor
	{
	}
}
