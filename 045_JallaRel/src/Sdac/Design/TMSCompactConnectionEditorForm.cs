/*
 * Compact connection editor form that adds nothing to TMSConnectionEditorForm. Both constructors
 * only forward their arguments, so its layout and behaviour come from the base form.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.Dac.Design;
using JallaRel.Dac.Units;

namespace JallaRel.SDac.Design
{
  using JallaRel.Sdac.Design;
  using JallaRel.Dac;
  using JallaRel.Sdac;

  [TUnitNameAttribute("JallaRel.SDac.Design.MSCompactConnectionEditor")]
  public partial class TMSCompactConnectionEditorForm : TMSConnectionEditorForm
  {
    /// <summary>
    /// Passes the owner and the design-utilities class to the base form unchanged.
    /// </summary>
    public TMSCompactConnectionEditorForm(System.ComponentModel.Component Owner, [TAliasType(typeof(JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
      : base(Owner, DADesignUtilsClass)
    {
    }

    /// <summary>
    /// This CreateNew overload builds the form without loading a stored form resource, following
    /// the VCL CreateNew constructor.
    /// </summary>
    [TIdentifierAttribute("CreateNew")]
    public TMSCompactConnectionEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValueAttribute(0)] int Dummy, [In, DefaultParameterValueAttribute(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateNew)
      : base(AOwner, Dummy, CreateNew)
    {
    }
  } // TMSCompactConnectionEditorForm
}
