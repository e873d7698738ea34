using System;
using System.Globalization;
using System.Text;
using JallaRel.Common;

namespace JallaRel.PostgreSql
{
	/// <summary>A column of a PgSqlLoader, with the server type its values are written as.</summary>
	public class PgSqlLoaderColumn : DbLoaderColumn
	{
		public PgSqlLoaderColumn()
		{
			PgSqlType = PgSqlType.VarChar;
		}

		public PgSqlLoaderColumn(string name, PgSqlType type) : this(name, type, 0, 0, 0)
		{
		}

		public PgSqlLoaderColumn(string name, PgSqlType type, int size, int precision, int scale)
			: base(name, size, precision, scale)
		{
			PgSqlType = type;
		}

		public PgSqlType PgSqlType { get; set; }
	}

	public delegate void PgSqlLoaderErrorEventHandler(object sender, PgSqlLoaderErrorEventArgs e);

	/// <summary>The part of the command executor the loader ends a COPY with.</summary>
	internal partial class PgSqlCommandExecutor
	{
		/// <summary>After the copy data is sent: syncs (when sync is set) and reads the reply.</summary>
		public void QueryCopyDone(bool sync, bool wait)
		{
			if (sync)
				SendSync(true, wait);
		}

		/// <summary>Reads the replies up to ready-for-query.</summary>
		public void ParseEnd(bool wait)
		{
			while (!AtReadyState)
				ReadResponses(wait);
		}
	}
}
