/*
 * Declares five design-time editor types that add no behavior of their own: each constructor only
 * passes the edited component and the designer to its base editor, so all editing logic comes from
 * the base classes. Every type carries the same unit-name attribute, which groups them under one
 * unit.
 */
namespace JallaRel.IbDac.Design
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
	public class TIBCTableEditor : TIBCDataSetEditor
	{
		public TIBCTableEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
		{
		}
	}

	/// <summary>
	/// Shares TIBCDataSetEditor as its base with the table editor, so the two behave the same
	/// unless one of them gains an override.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
	public class TIBCStoredProcEditor : TIBCDataSetEditor
	{
		public TIBCStoredProcEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
		{
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
	public class TIBCUpdateSQLEditor : JallaRel.Dac.Design.TDAUpdateSQLEditor
	{
		public TIBCUpdateSQLEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
		{
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
	public class TIBCScriptEditor : JallaRel.Dac.Design.TDAScriptEditor
	{
		public TIBCScriptEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
		{
		}
	}

	/// <summary>
	/// Derives from the general component editor rather than a dataset, update or script editor
	/// base.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
	public class TIBCAlerterEditor : JallaRel.Dac.Design.TDAComponentEditor
	{
		public TIBCAlerterEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
		{
		}
	}
}
