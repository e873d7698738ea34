/*
 * Option enumerations for the export wizard: files to overwrite, table selection, incremental
 * type, flag parameters and export mode.
 */
using System;
using System.Windows.Forms;
using JallaRel.XBars;
using JallaRel.XEditors;
using JallaRel.DbTools;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Base;
using JallaRel.Oracle;
using JallaRel.XUtils;

namespace JallaRel.DbTools.Wizards.Export
{
	[Flags]
	public enum OverwriteFiles
	{
		None = 0,
		Dump = 1,
		Config = 2,
		Index = 4,
		/// <summary>
		/// All is 0x7, exactly Dump | Config | Index.
		/// </summary>
		All = 0x0007
	}
	public enum TableModes
	{
		TableAll,
		TableManual,
		TableSelect
	}

	public enum IncrementType
	{
		None,
		System,
		Restore
	}

	[Flags]
	public enum Parameters
	{
		None = 0,
		Rows = 1,
		Constraints = 2,
		Indexes = 4,
		Triggers = 8,
		Grants = 16,
		Compress = 32,
		Consistent = 64,
		Direct = 128,
		Reuse = 256,
		/// <summary>
		/// No member uses 512, so Reuse (256) is followed directly by Ignore (1024).
		/// </summary>
		Ignore = 1024,
		Commit = 2048,
		Show = 4096
	}

	public enum Modes
	{
		/// <summary>
		/// Modes starts at 1, so default(Modes), which is 0, has no name.
		/// </summary>
		Table = 1,
		User = 2,
		Full = 3,
		Space = 4
	}
}
