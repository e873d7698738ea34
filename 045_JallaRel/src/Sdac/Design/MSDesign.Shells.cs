using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl.Design;
using JallaRel.Dac.Design;
using JallaRel.Dac.Units;

namespace JallaRel.Sdac.Design
{
  using JallaRel.Dac;
  using JallaRel.Sdac;

  /// <summary>
  /// Adds no members; all notification behaviour comes from TDADesignNotification.
  /// </summary>
  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public partial class TMSDesignNotification : TDADesignNotification
  {
  } // TMSDesignNotification
}

namespace JallaRel.Sdac.Design
{
  using JallaRel.Dac;
  using JallaRel.Sdac;

  /// <summary>
  /// Adds no members; list handling comes from TDAConnectionList.
  /// </summary>
  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public partial class TMSConnectionList : TDAConnectionList
  {
  } // TMSConnectionList
}

namespace JallaRel.Sdac.Design
{
  using JallaRel.Dac;
  using JallaRel.Sdac;

  /// <summary>
  /// The unit name attribute gives SdacAbout rather than MSDesign, so this form reports that unit
  /// name.
  /// </summary>
  [TUnitNameAttribute("JallaRel.Sdac.Design.SdacAbout")]
  public class TSdacAboutForm : Borland.Vcl.TForm
  {
    public TSdacAboutForm(System.ComponentModel.Component AOwner)
      : base(AOwner)
    {
    }

    /// <summary>
    /// The VCL CreateNew constructor builds the form without loading its stored form resource.
    /// </summary>
    [TIdentifierAttribute("CreateNew")]
    public TSdacAboutForm(System.ComponentModel.Component AOwner, [DefaultParameterValueAttribute(0)] int Dummy, [In, DefaultParameterValueAttribute(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 CreateNew)
      : base(AOwner, Dummy, CreateNew)
    {
    }
  } // TSdacAboutForm

  /// <summary>
  /// Adds no members; menu behaviour comes from TDAProductMenu.
  /// </summary>
  [TUnitNameAttribute("JallaRel.Sdac.Design.MSMenu")]
  public class TMSMenu : TDAProductMenu
  {
  } // TMSMenu
}

namespace JallaRel.SDac.Design
{
  using JallaRel.Dac;
  using JallaRel.Sdac;

  /// <summary>
  /// SQL Server parameter frame; the constructor only forwards the owner to TDAParamsFrame.
  /// </summary>
  [TUnitNameAttribute("JallaRel.SDac.Design.MSParamsFrame")]
  public partial class TMSParamsFrame : TDAParamsFrame
  {
    public TMSParamsFrame(System.ComponentModel.Component AOwner)
      : base(AOwner)
    {
    }
  } // TMSParamsFrame
}

namespace JallaRel.SDac.Design
{
  using JallaRel.Dac;
  using JallaRel.Sdac;

  [TUnitNameAttribute("JallaRel.SDac.Design.MSSPCallFrame")]
  public partial class TMSSPCallFrame : TDASPCallFrame
  {
    public TMSSPCallFrame(System.ComponentModel.Component AOwner)
      : base(AOwner)
    {
    }
  } // TMSSPCallFrame
}

namespace JallaRel.Sdac.Design
{
  using JallaRel.Dac;
  using JallaRel.Sdac;

  /// <summary>
  /// This class and the following TStringProperty descendants add only a pass-through constructor,
  /// so they edit their property as plain text using the inherited behaviour.
  /// </summary>
  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public partial class TMSConnectStringPropertyEditor : TStringProperty
  {
    public TMSConnectStringPropertyEditor([In]Borland.Vcl.Design.IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }
  } // TMSConnectStringPropertyEditor

#if SDAC_DESIGN_REPEATS // Left out: repeats of the property and component editors MSDesign.cs holds in full (CS0101).
  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public class TMSServerNamePropertyEditor : TStringProperty
  {
    public TMSServerNamePropertyEditor([In]Borland.Vcl.Design.IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }
  } // TMSServerNamePropertyEditor

  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public class TMSDatabaseNamePropertyEditor : TStringProperty
  {
    public TMSDatabaseNamePropertyEditor([In]Borland.Vcl.Design.IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }
  } // TMSDatabaseNamePropertyEditor

  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public class TMSQueuePropertyEditor : TStringProperty
  {
    public TMSQueuePropertyEditor([In]Borland.Vcl.Design.IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }
  } // TMSQueuePropertyEditor

  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public class TMSServicePropertyEditor : TStringProperty
  {
    public TMSServicePropertyEditor([In]Borland.Vcl.Design.IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }
  } // TMSServicePropertyEditor

  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public class TMSContractPropertyEditor : TStringProperty
  {
    public TMSContractPropertyEditor([In]Borland.Vcl.Design.IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }
  } // TMSContractPropertyEditor

  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public class TMSTargetDatabaseNamePropertyEditor : TStringProperty
  {
    public TMSTargetDatabaseNamePropertyEditor([In]Borland.Vcl.Design.IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }
  } // TMSTargetDatabaseNamePropertyEditor

  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public class TMSTableNamesEditor : TStringProperty
  {
    public TMSTableNamesEditor([In]Borland.Vcl.Design.IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }
  } // TMSTableNamesEditor

  /// <summary>
  /// Edits a component-reference property; the choice of candidate components comes from
  /// TComponentProperty.
  /// </summary>
  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public class TMSConnectDialogPropertyEditor : Borland.Vcl.Design.TComponentProperty
  {
    public TMSConnectDialogPropertyEditor([In]Borland.Vcl.Design.IDesigner ADesigner, int APropCount)
      : base(ADesigner, APropCount)
    {
    }
  } // TMSConnectDialogPropertyEditor

  /// <summary>
  /// This editor and TMSCompactConnectionEditor both derive from TDAConnectionEditor with identical
  /// constructors. Neither adds any member, so both behave the same.
  /// </summary>
  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public class TMSConnectionEditor : TDAConnectionEditor
  {
    public TMSConnectionEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      : base(AComponent, ADesigner)
    {
    }
  } // TMSConnectionEditor

  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public class TMSCompactConnectionEditor : TDAConnectionEditor
  {
    public TMSCompactConnectionEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      : base(AComponent, ADesigner)
    {
    }
  } // TMSCompactConnectionEditor

  /// <summary>
  /// The data set component editor passes its component and designer straight to TDADataSetEditor.
  /// </summary>
  [TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
  public class TMSDataSetEditor : TDADataSetEditor
  {
    public TMSDataSetEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      : base(AComponent, ADesigner)
    {
    }
  } // TMSDataSetEditor
#endif
}
