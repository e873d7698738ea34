/*
 * Declares an empty sealed class for an SQL generator frame in the design-time units namespace; it
 * has no members, fields or behaviour of its own.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Classes;
using Borland.Vcl.Controls;
using Borland.Vcl.Db;
using Borland.Vcl.Design;
using Borland.Vcl.Forms;
using Borland.Vcl.Types;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.IbDac;
using JallaRel.IbDac.Design.Units;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac.Design.Units
{
	public sealed class IBCSQLGeneratorFrame
	{
	}
}
