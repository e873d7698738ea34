using Borland.Vcl;
using Borland.Vcl.Design;

using JallaRel.Dac;

namespace JallaRel.Dac.Design 
{
  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDAPropertyEditor : TPropertyEditor 
  {

  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDAPasswordProperty : TStringProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDATableNameEditor : TStringProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDAUpdatingTableEditor : TStringProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDADatabaseNameEditor : TStringProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDASPNameEditor : TStringProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDAFieldDefsListEditor : TStringProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDAFieldsListEditor : TStringProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDALoaderTableNameEditor : TStringProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDADataSetMasterFieldsEditor : TFieldLinkProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TVariantEditor : TStringProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDADatasetOrSQLProperty : TComponentProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDAUpdateSQLProperty : TComponentProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDAMetaDataKindEditor : TStringProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDAMetaDataRestrictionsEditor : TValueListProperty 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDAComponentEditor : TCRComponentEditor 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDAConnectionEditor : TDAComponentEditor 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDASQLEditor : TDAComponentEditor 
  {
  }

  /// <summary>
  /// This unit contains property editor and component editor implementation.
  /// </summary>
  [Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
  public class TDAScriptEditor : TDAComponentEditor 
  {
  }
}
