/*
 * Registers the VCL TDBGrid class through RegisterClass, both from the static constructor and on
 * any explicit RegisterDbGrid call.
 */
namespace JallaRel.Dac.Design.Units
{
  using Borland.Delphi;
  using Borland;
  
  public sealed class VTDataEditor {
    static VTDataEditor() {
      RegisterDbGrid();
    }

    public static void RegisterDbGrid() {
      Borland.Vcl.Units.Classes.RegisterClass(typeof(Borland.Vcl.TDBGrid));
    }
  }
}
