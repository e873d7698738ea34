/*
 * Shows the SDAC About box as a modal dialog owned by the application.
 */
using System.Runtime.CompilerServices;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Vcl.Units;
using JallaRel.Sdac;
using JallaRel.Sdac.Design;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using Borland.Delphi.Units;
using JallaRel.Sdac.Design.Units;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
namespace JallaRel.Sdac.Design.Units
{
  public sealed class SdacAbout
  {
    public static void ShowAbout()
    {
      TSdacAboutForm AboutForm;
      AboutForm = new TSdacAboutForm(Borland.Vcl.Units.Forms.Application);
      try
      {
        AboutForm.ShowModal();
      }
      finally
      {
        // Freed in finally, so the form is released even if ShowModal throws.
        AboutForm.Free();
      }
    }
  }
}
