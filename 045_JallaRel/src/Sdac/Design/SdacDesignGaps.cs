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
