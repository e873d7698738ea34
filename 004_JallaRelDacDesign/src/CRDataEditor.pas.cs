/*
 * Wraps an array of VCL windowed controls in a single value-type field.
 */
namespace JallaRel.Dac.Design
{
  using Borland.Delphi;
  using Borland;
  using Borland.Vcl;
  
  [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
  internal struct MemoHolder {
    public Borland.Vcl.TWinControl[] MemoArr;
  }
}
