// The SQL Server design package: the members its design classes must have, written from their callers and
// the DAC design base they derive from.
using JallaRel.Dac;
using JallaRel.Dac.Design;

namespace JallaRel.Sdac.Design
{
	public partial class TMSDesignNotification
	{
		public override TDAConnectionList CreateConnectionList() => new TMSConnectionList();
		/// <summary>Every SQL Server component links to its connection through Connection.</summary>
		public override string GetConnectionPropertyName() => "Connection";
	}

	public partial class TMSConnectionList
	{
		/// <summary>The list offers the SQL Server connections.</summary>
		protected internal override TCustomDAConnection.TCustomDAConnectionClass GetConnectionType() => TMSConnection.MetaTMSConnection.Instance;
	}

	public partial class TMSDesignUtilsAlias
	{
		public partial class h
		{
			public static h bl;
		}
	}
}

namespace JallaRel.SDac.Design
{
	public partial class TMSUpdateSQLEditorForm
	{
		public partial class ClassInfo
		{
			public static new ClassInfo Instance;
		}
	}
}

namespace JallaRel.SDac.Design
{
	public partial class TMSNamesEditorForm
	{
		/// <summary>The connection whose names (tables) the form edits.</summary>
		protected internal JallaRel.Sdac.TMSConnection FConnection;
		/// <summary>The table names edited, separated by semicolons.</summary>
		protected internal string FNames;

		public new partial class ClassInfo
		{
			public static new ClassInfo Instance;
		}
	}
}

namespace JallaRel.Sdac.Design.Units
{
	/// <summary>Where the registry names a server tool's folder: root, key path, value name, and the path under it to the tool.</summary>
	public struct TToolRegistryKey
	{
		public System.IntPtr Root;
		public string Path, KeyName, AdditionalPath;
	}
}

namespace JallaRel.Sdac.Design.Units
{
	public sealed partial class MSDesign
	{
		// Where SQL Server's client setup names its tools folder (machine-wide first, then the user's): Query Analyzer
		// of SQL Server 2000 (80) and Management Studio of SQL Server 2005 (90).
		static MSDesign()
		{
			QueryAnalyserKeys = ToolKeys(@"SOFTWARE\Microsoft\Microsoft SQL Server\80\Tools\ClientSetup", @"\Binn\isqlw");
			ManagementStudioKeys = ToolKeys(@"SOFTWARE\Microsoft\Microsoft SQL Server\90\Tools\ClientSetup", @"\Binn\VSShell\Common7\IDE\sqlwb");
		}

		static TToolRegistryKey[] ToolKeys(string Path, string AdditionalPath) => new[]
		{
			new TToolRegistryKey { Root = Borland.Vcl.Units.Windows.HKEY_LOCAL_MACHINE, Path = Path, KeyName = "SQLPath", AdditionalPath = AdditionalPath },
			new TToolRegistryKey { Root = Borland.Vcl.Units.Windows.HKEY_CURRENT_USER, Path = Path, KeyName = "SQLPath", AdditionalPath = AdditionalPath },
		};
	}
}

namespace JallaRel.Sdac.Design
{
	// The design rules' class reference under the names the component editors (MSDesign.cs, TMSQueryEditor.cs) spell.
	public partial class TMSDesignUtilsAlias
	{
		public static class Meta { public static h Instance => h.bl; }
		public static class MetaTMSDesignUtilsAlias { public static h Instance => h.bl; }
	}
}

namespace JallaRel.SDac.Design
{
	// The editor forms' class references under the names the component editors spell: each form's own (its nested
	// class reference, or its ancestor's kind for its type).
	public partial class TMSConnectionEditorForm
	{
		public static class Meta { public static TCREditorForm.MetaTCREditorForm Instance => MetaClass.Instance; }
		// The connection editor's class reference: builds the form of its class through its (owner, design rules) constructor.
		public class MetaClass : TDAConnectionEditorForm.MetaTDAConnectionEditorForm
		{
			public static new MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(TMSConnectionEditorForm).TypeHandle; }
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) =>
				System.Activator.CreateInstance(InstanceType(), Owner, DADesignUtilsClass);
			public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) =>
				__n44d8890f883820620ec58307(Owner, (TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f)CRDesignUtilsClass);
		}
	}
	public partial class TMSCompactConnectionEditorForm
	{
		public static new class Meta { public static TCREditorForm.MetaTCREditorForm Instance => MetaClass.Instance; }
		public new class MetaClass : TMSConnectionEditorForm.MetaClass
		{
			public static new MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(TMSCompactConnectionEditorForm).TypeHandle; }
		}
	}
	public partial class TMSSQLEditorForm { public static class Meta { public static TCREditorForm.MetaTCREditorForm Instance => (TCREditorForm.MetaTCREditorForm)Borland.Delphi.Units.System.MetaOf(typeof(TMSSQLEditorForm)); } }
	public partial class TMSQueryEditorForm { public static class MetaTMSQueryEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => (TCREditorForm.MetaTCREditorForm)Borland.Delphi.Units.System.MetaOf(typeof(TMSQueryEditorForm)); } }
	public partial class TMSStoredProcEditorForm { public static class n { public static TCREditorForm.MetaTCREditorForm br => (TCREditorForm.MetaTCREditorForm)Borland.Delphi.Units.System.MetaOf(typeof(TMSStoredProcEditorForm)); } }
}

namespace JallaRel.Sdac.Design
{
	// The class references under the names the MSDesign unit's Register spells (X.MetaX.Instance).
	public partial class TMSCompactConnectionEditor { public static class MetaTMSCompactConnectionEditor { public static Borland.Delphi.TClass Instance => typeof(TMSCompactConnectionEditor); } }
	public partial class TMSConnectDialogPropertyEditor { public static class MetaTMSConnectDialogPropertyEditor { public static Borland.Delphi.TClass Instance => typeof(TMSConnectDialogPropertyEditor); } }
	public partial class TMSConnectStringPropertyEditor { public static class MetaTMSConnectStringPropertyEditor { public static Borland.Delphi.TClass Instance => typeof(TMSConnectStringPropertyEditor); } }
	public partial class TMSConnectionEditor { public static class MetaTMSConnectionEditor { public static Borland.Delphi.TClass Instance => typeof(TMSConnectionEditor); } }
	public partial class TMSDatabaseNamePropertyEditor { public static class MetaTMSDatabaseNamePropertyEditor { public static Borland.Delphi.TClass Instance => typeof(TMSDatabaseNamePropertyEditor); } }
	public partial class TMSQueryEditor { public static class MetaTMSQueryEditor { public static Borland.Delphi.TClass Instance => typeof(TMSQueryEditor); } }
	public partial class TMSSQLEditor { public static class MetaTMSSQLEditor { public static Borland.Delphi.TClass Instance => typeof(TMSSQLEditor); } }
	public partial class TMSServerNamePropertyEditor { public static class MetaTMSServerNamePropertyEditor { public static Borland.Delphi.TClass Instance => typeof(TMSServerNamePropertyEditor); } }
	public partial class TMSServicePropertyEditor { public static class MetaTMSServicePropertyEditor { public static Borland.Delphi.TClass Instance => typeof(TMSServicePropertyEditor); } }
	public partial class TMSStoredProcEditor { public static class MetaTMSStoredProcEditor { public static Borland.Delphi.TClass Instance => typeof(TMSStoredProcEditor); } }
	public partial class TMSTableEditor { public static class MetaTMSTableEditor { public static Borland.Delphi.TClass Instance => typeof(TMSTableEditor); } }
	public partial class TMSTableNamesEditor { public static class MetaTMSTableNamesEditor { public static Borland.Delphi.TClass Instance => typeof(TMSTableNamesEditor); } }
	public partial class TMSUpdateSQLEditor { public static class MetaTMSUpdateSQLEditor { public static Borland.Delphi.TClass Instance => typeof(TMSUpdateSQLEditor); } }
	public partial class TMSScriptEditor { public static class MetaTMSScriptEditor { public static Borland.Delphi.TClass Instance => typeof(TMSScriptEditor); } }
	public partial class TMSDumpEditor { public static class MetaTMSDumpEditor { public static Borland.Delphi.TClass Instance => typeof(TMSDumpEditor); } }

	// The component editors of the update SQL, script and dump components, registered by Register: each offers its
	// component's editor form, as the query, SQL and stored procedure editors do. Their first copy, in JallaRel.Sdac.Design.cs,
	// is left out with that file: its own Windows/ShellAPI units would hide the VCL stand-in's for the whole package.
	[Borland.Delphi.TUnitName("JallaRel.Sdac.Design.MSDesign")]
	public partial class TMSUpdateSQLEditor : TDAUpdateSQLEditor
	{
		public TMSUpdateSQLEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner) { }
		protected internal override void InitVerbs()
		{
			base.InitVerbs();
			AddVerb("MSUpdateSQL E&ditor...", JallaRel.SDac.Design.TMSUpdateSQLEditorForm.MetaTMSUpdateSQLEditorForm.Instance, TMSDesignUtilsAlias.h.bl);
		}
	}
	[Borland.Delphi.TUnitName("JallaRel.Sdac.Design.MSDesign")]
	public partial class TMSScriptEditor : TDASQLEditor
	{
		public TMSScriptEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner) { }
		protected internal override void InitVerbs()
		{
			base.InitVerbs();
			AddVerb("MSScript E&ditor...", TDAScriptEditorForm.MetaTDAScriptEditorForm.Instance, TMSDesignUtilsAlias.h.bl);
		}
	}
	[Borland.Delphi.TUnitName("JallaRel.Sdac.Design.MSDesign")]
	public partial class TMSDumpEditor : TDAComponentEditor
	{
		public TMSDumpEditor(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner) { }
		protected internal override void InitVerbs()
		{
			base.InitVerbs();
			AddVerb("MSDump E&ditor...", TMSDumpEditorForm.MetaTMSDumpEditorForm.Instance, TMSDesignUtilsAlias.h.bl);
		}
	}
}

namespace JallaRel.SDac.Design
{
	// The editor forms' class references under the names Register spells.
	public partial class TMSConnectionEditorForm { public static class MetaTMSConnectionEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => MetaClass.Instance; } }
	public partial class TMSCompactConnectionEditorForm { public static class MetaTMSCompactConnectionEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => MetaClass.Instance; } }
	public partial class TMSSQLEditorForm { public static class MetaTMSSQLEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => Meta.Instance; } }
	public partial class TMSStoredProcEditorForm { public static class MetaTMSStoredProcEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => n.br; } }
	public partial class TMSUpdateSQLEditorForm { public static class MetaTMSUpdateSQLEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => (TCREditorForm.MetaTCREditorForm)Borland.Delphi.Units.System.MetaOf(typeof(TMSUpdateSQLEditorForm)); } }
}

namespace JallaRel.Sdac.Design
{
	public partial class TMSDumpEditorForm
	{
		public static class MetaTMSDumpEditorForm { public static TCREditorForm.MetaTCREditorForm Instance => MetaClass.Instance; }
		// The dump editor's class reference: builds the form of its class through its (owner, design rules) constructor.
		public class MetaClass : TCREditorForm.__n0b3227215f930821141595b5
		{
			public static new MetaClass Instance = new MetaClass();
			public MetaClass() { FInstanceTypeHandle = typeof(TMSDumpEditorForm).TypeHandle; }
		}
	}
}
