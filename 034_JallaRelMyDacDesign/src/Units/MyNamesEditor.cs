/*
 * Declares MyNamesEditor as a sealed class whose only member is a private enum, TNamesMode, with
 * the three values nmOrg, nmDBCtrls and nmDBGrids.
 */
using System.Windows.Forms;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Delphi.Classes;
using JallaRel.Dac.Design.Units;
using JallaRel.MyDac.Design;
using JallaRel.MyDac.Design.Native;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.MyDac;
using JallaRel.MyDac.Units;

using Borland.Vcl.Units;
using Borland.Delphi.Units;

namespace JallaRel.MyDac.Design.Units
{
    public sealed class MyNamesEditor 
    {
        private enum TNamesMode  {  nmOrg, nmDBCtrls, nmDBGrids};
        
    } // class MyNamesEditor
} // namespace JallaRel.MyDac.Design.Units
