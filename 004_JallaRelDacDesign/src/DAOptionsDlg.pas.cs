/*
 * Declares two separate value types that each wrap one integer index, so row and column positions
 * cannot be mixed up by the type checker.
 */
namespace JallaRel.Dac.Design
{
  using Borland.Delphi;
  using Borland;
  using Borland.Vcl;
  
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
  internal struct RowHolder {
    public int Index;
  }
  
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
  internal struct ColumnHolder {
    public int Index;
  }
}
