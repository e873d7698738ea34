/*
 * Supplies design-time verb support: a parameterless callback type, a struct pairing a caption
 * with that callback, and a Free helper on the connection list.
 */
using System;
using System.Runtime.InteropServices;

using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;
using Variant = System.Object;

namespace JallaRel.Dac.Design {
  /// <summary>
  /// Callback invoked for a design-time verb; the verb's editor calls it without arguments.
  /// </summary>
  public delegate void TVerbMethod();

  /// <summary>
  /// Each verb pairs the caption shown for it with the method run when the verb is chosen.
  /// </summary>
  [StructLayout(LayoutKind.Auto)]
  [TUnitName("JallaRel.Dac.Design.CRDesign")]
  public struct TVerb {
    #pragma warning disable 0169
    #pragma warning disable 0414
    #pragma warning disable 0649
  
    public string Caption;
    #pragma warning restore 0649
    #pragma warning restore 0414
    #pragma warning restore 0169
    public TVerbMethod Method;

  }

  [TUnitName("JallaRel.Dac.Design.CRDesign")]
  public partial class TCRConnectionList {
    /// <summary>
    /// Frees through TObjectHelper.
    /// </summary>
    public void Free() {
      TObjectHelper.Free(this);
    }

  }
}
