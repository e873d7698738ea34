/*
 * Declares a handler delegate that takes a sender object and standard EventArgs.
 */
namespace JallaRel.Dac.Design
{
  using Borland.Delphi;
  using Borland;
  using Borland.Vcl;
  using System;
  
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DAMenu")]
  public delegate void TDAMenuClickEvent(object Sender, System.EventArgs E);
}
