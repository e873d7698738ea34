// Gaps of the SQL Server design package: the members its design classes must have, written from their callers and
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
			public static ClassInfo bs;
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
			public static ClassInfo bt;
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
