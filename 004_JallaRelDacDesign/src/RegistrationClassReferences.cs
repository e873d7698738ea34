using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl.Design;

namespace JallaRel.Dac.Design
{
	// The class references of the DAC design package under the names the product packages' registration units spell
	// (@_X_TypeId, Meta…Instance, __n…): each is the class reference the package registers with the IDE.

	public partial class TDAPropertyEditor
	{
		public static TClass @_TDAPropertyEditor_TypeId => typeof(TDAPropertyEditor);
		public static class __nf0178d217d83215ca73cd981 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TDAPropertyEditor); }
		public static class MetaTDAPropertyEditor { public static TClass Instance => typeof(TDAPropertyEditor); }
	}
	public partial class TDATableEditorForm { public static class MetaTDATableEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => __n8c65062d1fca1ddca4927de2.__nb235c1e93c71e7796b98d39c; } }
	public partial class TDATableNameEditor { public static class __n98a103afee64e4e090f8268e { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TDATableNameEditor); } }
	public partial class TVariantEditor { public static class __n61fbe862b20e1e770bf44205 { public static TClass __nb235c1e93c71e7796b98d39c => typeof(TVariantEditor); } }

	public partial class TDAScriptEditorForm
	{
		public static TCREditorForm.MetaTCREditorForm @_TDAScriptEditorForm_TypeId => __n4cdf62ddf2b81fbac0705030.__nb235c1e93c71e7796b98d39c;
	}

	/// <summary>The data source's component editor: the verbs of the DAC component editor; it has no editor form.</summary>
	[TUnitName("JallaRel.Dac.Design.CRDesign")]
	public class TCRDataSourceEditor : TCRComponentEditor
	{
		public TCRDataSourceEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner) { }

		public static TClass @_TCRDataSourceEditor_TypeId => MetaTCRDataSourceEditor.Instance;

		public class MetaTCRDataSourceEditor : ab
		{
			public static MetaTCRDataSourceEditor Instance => __n52410b09599db68899ae6078.__nb235c1e93c71e7796b98d39c;
			public MetaTCRDataSourceEditor() { FInstanceTypeHandle = typeof(TCRDataSourceEditor).TypeHandle; FClassParent = ab.fq; }
			public override object __n44d8890f883820620ec58307(Component AComponent, IDesigner ADesigner) => new TCRDataSourceEditor(AComponent, ADesigner);
		}

		public class __n52410b09599db68899ae6078 : MetaTCRDataSourceEditor
		{
			public static new __n52410b09599db68899ae6078 __nb235c1e93c71e7796b98d39c = new __n52410b09599db68899ae6078();
		}
	}
}
