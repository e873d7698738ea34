// Members of the SQL Server components' dump, loader and script that their files use but no file declares, written from their callers.
using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using System.Runtime.InteropServices;

namespace JallaRel.Sdac
{
	public partial class TMSDump
	{
		/// <summary>
		/// A field's value as a T-SQL literal: numbers and booleans bare, binary as 0x..., dates in ODBC canonical form, text
		/// quoted with its quotes doubled (N'...' for Unicode columns).
		/// </summary>
		private static void DumpFormatField(ref DumpInfo DumpInfo, TField Field, TOLEDBFieldDesc Desc, System.Text.StringBuilder sb)
		{
			object V = Field.AsVariant;
			switch (V)
			{
				case bool b: sb.Append(b ? "1" : "0"); break;
				case byte[] bytes: sb.Append("0x").Append(BitConverter.ToString(bytes).Replace("-", "")); break;
				case DateTime d: sb.Append('\'').Append(d.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture)).Append('\''); break;
				case Guid g: sb.Append('\'').Append(g.ToString("D").ToUpperInvariant()).Append('\''); break;
				case IFormattable f when !(V is Enum): sb.Append(f.ToString(null, System.Globalization.CultureInfo.InvariantCulture)); break;
				default:
					bool Wide = Desc != null && (Desc.DataType == JallaRel.Dac.Units.MemData.dtWideString || Desc.DataType == JallaRel.Dac.Units.MemData.dtWideMemo);
					sb.Append(Wide ? "N'" : "'").Append(Convert.ToString(V).Replace("'", "''")).Append('\'');
					break;
			}
		}

		/// <summary>The frame a backup's nested steps share: the query given, the query component that reads the rows, the table count.</summary>
		private struct DumpInfo
		{
			public string Query;
			public TMSQuery MSQuery;
			public int TableCount;
		}

		/// <summary>One table's frame: its key and data fields.</summary>
		private struct DumpTableInfo
		{
			public TKeyAndDataFields KeyAndDataFields;
		}

		/// <summary>One INSERT's frame: the text built and its length before the last value.</summary>
		private struct BuildInsertRecordInfo
		{
			public System.Text.StringBuilder sb;
			public int sbOldLen;
		}
	}
}

namespace JallaRel.Sdac
{
	/// <summary>The bulk-load settings of a loader (ROWS_PER_BATCH, KILOBYTES_PER_BATCH, TABLOCK, CHECK_CONSTRAINTS).</summary>
	public partial class TMSLoaderOptions
	{
		protected internal TMSLoader FOwner;
		protected internal int FRowsPerBatch, FKilobytesPerBatch;
		protected internal bool FLockTable, FCheckConstraints;

		public void Free() => TObjectHelper.Free(this);

		public void Assign(MarshalByRefObject Source)
		{
			if (Source is TMSLoaderOptions Options)
				Options.AssignTo(this);
			else
				TPersistentHelper.AssignTo(Source, this);
		}
	}

	public partial class TMSLoader
	{
		protected internal TMSLoaderOptions FOptions;
	}

	public partial class TMSParser
	{
		/// <summary>The parser class reference as the script and its macros take it.</summary>
		public static class an
		{
			public static TParser.ParserClass2 hd => ParserFactory.Instance;
		}
	}
}

namespace JallaRel.Sdac.Units
{
	/// <summary>Unit MSDump (its initialisation only).</summary>
	public sealed partial class MSDump { }

	public sealed partial class MSAccess
	{
		/// <summary>The table names of a list as one string, separated by semicolons.</summary>
		public static string TableNamesFromList(TStrings List)
		{
			var Names = new System.Collections.Generic.List<string>();
			for (int i = 0; i < List.Count; i++)
				Names.Add(List[i]);
			return string.Join(";", Names);
		}

		/// <summary>A string of table names (separated by semicolons or commas) into a list.</summary>
		public static void TableNamesToList(string Value, TStrings List)
		{
			List.Clear();
			foreach (string Name in (Value ?? "").Split(';', ','))
				if (Name.Trim() != "")
					List.Add(Name.Trim());
		}

		/// <summary>The user tables of the connection's database.</summary>
		public static void GetTablesList(TCustomMSConnection Connection, TStrings List) => Connection.GetTableNames(List, false);
	}
}
