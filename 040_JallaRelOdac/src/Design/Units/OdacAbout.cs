/*
 * Shows a modal about form, after forcing the static constructors of every unit it depends on to
 * run in a fixed order. The static constructor runs those unit initializers and then calls
 * Initialization, which is empty here. ShowAbout creates the form owned by the application object,
 * blocks in ShowModal until the form closes, and frees it in a finally block. No state is kept
 * between calls, so each call builds a fresh form.
 */
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.Odac.Design.Units;
using JallaRel.Odac.Units;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using System.Runtime.CompilerServices;
namespace JallaRel.Odac.Design.Units
{
  [TUnitName("JallaRel.Odac.Design.OdacAbout")]
  public sealed class OdacAbout
  {
    /// <summary>
    /// Forces the static constructors of the units this one uses to run in the listed order, so
    /// their state is ready before Initialization and before any ShowAbout call.
    /// </summary>
    static OdacAbout()
    {
      RuntimeHelpers.RunClassConstructor(typeof(OdacAbout).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Graphics).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Forms).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Controls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.StdCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Buttons).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ExtCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraDesignUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBToolsClient).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.ShellAPI).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraDesign).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBMonitorClient).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(HelpUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraToolsClient).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CRDesignUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraToolsIntf).TypeHandle);
      OdacAbout.Initialization();
    }

    public static void ShowAbout()
    {
      // The application object is passed as owner, but the form is still freed explicitly below
      // rather than left to the owner.
      TOdacAboutForm TOdacAboutForm = new TOdacAboutForm(Forms.Application);
      try
      {
        TOdacAboutForm.ShowModal();
      }
      finally
      {
        // Runs whether ShowModal returns or throws, so a failure while showing the dialog still
        // releases the form.
        TOdacAboutForm.Free();
      }
    }

    /// <summary>
    /// Has an empty body; the static constructor still calls it as its last step.
    /// </summary>
    public static void Initialization()
    {
    }
  }
}
