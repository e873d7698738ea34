/*
 * Seven design-time editor classes each get a nested metaclass that links the editor's runtime
 * type to a parent metaclass and can create editor instances. For each metaclass, the static
 * constructor runs first: it builds the single shared instance and stores it in a field (cj
 * through cp), then forces the editor class's own static constructor to run. Building that
 * instance runs the instance constructor, which records the editor's type handle and parent
 * metaclass. After that, the override of __n44d8890f883820620ec58307 builds a new editor for a
 * given component and designer.
 */
namespace JallaRel.Sdac.Design
{
	using System;
	using Borland.Vcl;
	using Borland.Delphi;
	using Borland.Vcl.Design;
	using JallaRel.Sdac;
	using JallaRel.Dac;
	using JallaRel.Dac.Design;
	
	
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
	public partial class TMSQueryEditor : TMSDataSetEditor
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public partial class TMSQueryEditorMeta : TMSDataSetEditor.ad
		{
			/// <summary>
			/// Records which editor type this metaclass describes and links it to the parent
			/// metaclass. The query, table and stored-procedure metaclasses all use
			/// TMSDataSetEditor.ad.ci as their parent.
			/// </summary>
			public TMSQueryEditorMeta()
			{
				FInstanceTypeHandle = typeof(TMSQueryEditor).TypeHandle;
				FClassParent = TMSDataSetEditor.ad.ci;
			}
			/// <summary>
			/// cj is assigned before RunClassConstructor is called, so it is already set when
			/// TMSQueryEditor's static constructor runs. The runtime runs a type's static
			/// constructor at most once, so forcing it here does nothing if it has already run.
			/// </summary>
			static TMSQueryEditorMeta()
			{
				cj = new TMSQueryEditor.TMSQueryEditorMeta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMSQueryEditor).TypeHandle);
			}
			/// <summary>
			/// Passes AComponent and ADesigner unchanged to the TMSQueryEditor constructor. The
			/// result is typed as object, so callers must cast it to use it as an editor.
			/// </summary>
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
			{
				object Result = new TMSQueryEditor(AComponent, ADesigner);
				return Result;
			}
		}
	}
	
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
	public partial class TMSSQLEditor : TDASQLEditor
	{
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public partial class TMSSQLEditorMeta : TDASQLEditor.__n70c85409aa0a74fa862f86b4
		{
			public TMSSQLEditorMeta()
			{
				FInstanceTypeHandle = typeof(TMSSQLEditor).TypeHandle;
				// The SQL and script metaclasses both take their parent from TDASQLEditor's nested
				// metaclass, not from the dataset-editor chain.
				FClassParent = TDASQLEditor.__n70c85409aa0a74fa862f86b4.__nb235c1e93c71e7796b98d39c;
			}
			static TMSSQLEditorMeta()
			{
				// Same order as the query metaclass: ck is set before TMSSQLEditor's static
				// constructor is forced to run.
				ck = new TMSSQLEditor.TMSSQLEditorMeta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMSSQLEditor).TypeHandle);
			}
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
			{
				object Result = new TMSSQLEditor(AComponent, ADesigner);
				return Result;
			}
		}
	}
	
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
	public partial class TMSTableEditor : TMSDataSetEditor
	{
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public partial class TMSTableEditorMeta : TMSDataSetEditor.ad
		{
			public TMSTableEditorMeta()
			{
				FInstanceTypeHandle = typeof(TMSTableEditor).TypeHandle;
				// The parent is the same as the query and stored-procedure metaclasses use, so all
				// three sit under one dataset-editor parent.
				FClassParent = TMSDataSetEditor.ad.ci;
			}
			static TMSTableEditorMeta()
			{
				cl = new TMSTableEditor.TMSTableEditorMeta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMSTableEditor).TypeHandle);
			}
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
			{
				object Result = new TMSTableEditor(AComponent, ADesigner);
				return Result;
			}
		}
	}
	
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
	public partial class TMSStoredProcEditor : TMSDataSetEditor
	{
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public partial class TMSStoredProcEditorMeta : TMSDataSetEditor.ad
		{
			public TMSStoredProcEditorMeta()
			{
				FInstanceTypeHandle = typeof(TMSStoredProcEditor).TypeHandle;
				// TMSStoredProcEditorMeta shares its parent with the query and table metaclasses.
				FClassParent = TMSDataSetEditor.ad.ci;
			}
			static TMSStoredProcEditorMeta()
			{
				cm = new TMSStoredProcEditor.TMSStoredProcEditorMeta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMSStoredProcEditor).TypeHandle);
			}
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
			{
				object Result = new TMSStoredProcEditor(AComponent, ADesigner);
				return Result;
			}
		}
	}
	
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
	public partial class TMSUpdateSQLEditor : TDAUpdateSQLEditor
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public partial class TMSUpdateSQLEditorMeta : TDAUpdateSQLEditor.__ne82910465057ada02a050037
		{
			public TMSUpdateSQLEditorMeta()
			{
				FInstanceTypeHandle = typeof(TMSUpdateSQLEditor).TypeHandle;
				// The parent is reached through the same member name, __nb235c1e93c71e7796b98d39c,
				// that the SQL, script and dump metaclasses read from their own base metaclasses.
				FClassParent = TDAUpdateSQLEditor.__ne82910465057ada02a050037.__nb235c1e93c71e7796b98d39c;
			}
			static TMSUpdateSQLEditorMeta()
			{
				cn = new TMSUpdateSQLEditor.TMSUpdateSQLEditorMeta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMSUpdateSQLEditor).TypeHandle);
			}
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
			{
				object Result = new TMSUpdateSQLEditor(AComponent, ADesigner);
				return Result;
			}
		}
	}
	
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
	public partial class TMSScriptEditor : TDASQLEditor
	{
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public partial class TMSScriptEditorMeta : TDASQLEditor.__n70c85409aa0a74fa862f86b4
		{
			public TMSScriptEditorMeta()
			{
				FInstanceTypeHandle = typeof(TMSScriptEditor).TypeHandle;
				// TMSScriptEditorMeta uses the same parent as TMSSQLEditorMeta, although
				// TMSScriptEditor is a separate editor class.
				FClassParent = TDASQLEditor.__n70c85409aa0a74fa862f86b4.__nb235c1e93c71e7796b98d39c;
			}
			static TMSScriptEditorMeta()
			{
				co = new TMSScriptEditor.TMSScriptEditorMeta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMSScriptEditor).TypeHandle);
			}
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
			{
				object Result = new TMSScriptEditor(AComponent, ADesigner);
				return Result;
			}
		}
	}
	
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.Design.MSDesign")]
	public partial class TMSDumpEditor : TDAComponentEditor
	{
		[System.Runtime.InteropServices.ComVisible(false)]
		[System.CLSCompliant(false)]
		public partial class TMSDumpEditorMeta : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6
		{
			public TMSDumpEditorMeta()
			{
				FInstanceTypeHandle = typeof(TMSDumpEditor).TypeHandle;
				// The dump editor derives directly from TDAComponentEditor, so its parent
				// metaclass comes from that class rather than from a SQL or dataset editor.
				FClassParent = TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
			}
			static TMSDumpEditorMeta()
			{
				// cp is set before TMSDumpEditor's static constructor runs, following the same
				// order as every other metaclass here.
				cp = new TMSDumpEditor.TMSDumpEditorMeta();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMSDumpEditor).TypeHandle);
			}
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
			{
				// Like every factory override here, a new editor is built on each call; no
				// instance is cached or reused.
				object Result = new TMSDumpEditor(AComponent, ADesigner);
				return Result;
			}
		}
	}
}
