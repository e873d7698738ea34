/*
 * Declares MyUpdateSQLEditor as a sealed class with no fields, methods or nested types, in the
 * same design units namespace as the other editor classes.
 */
using System.Windows.Forms;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Delphi.Classes;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.MyDac;
using JallaRel.MyDac.Design;
using JallaRel.MyDac.Design.Native;
using JallaRel.MyDac.Units;

using Borland.Vcl.Units;
using Borland.Delphi.Units;

namespace JallaRel.MyDac.Design.Units
{
    public sealed class MyUpdateSQLEditor 
    {
	} // class MyUpdateSQLEditor
} // namespace JallaRel.MyDac.Design.Units
