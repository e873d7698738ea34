using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text;

namespace JallaRel.Common
{
	/// <summary>Which generated statements get the refreshing of the changed row appended.</summary>
	[Flags]
	public enum RefreshMode
	{
		None = 0,
		Insert = 1,
		Update = 2,
		All = Insert | Update
	}

	/// <summary>What the design-time editors set and ask of a command builder.</summary>
	public interface IDbCommandBuilder
	{
		IDbDataAdapter DataAdapter { get; set; }
		string UpdatingTable { get; set; }
		string KeyFields { get; set; }
		bool Quoted { get; set; }
		IDbCommand GetInsertCommand(string[] fields);
		IDbCommand GetUpdateCommand(string[] fields);
		IDbCommand GetDeleteCommand();
		void RefreshSchema();
	}

	/// <summary>
	/// The command builder base of the provider: System's statement generation, narrowed to the
	/// updating table, fields and key fields set, and refresh statements that read the changed row
	/// back.
	/// </summary>
	public abstract class DbCommandBuilder : System.Data.Common.DbCommandBuilder, IDbCommandBuilder
	{
		protected DataRow[] schemaRows;
		protected string[] updatingFieldsList;
		protected string[] refreshingFieldsList;
		private string[] keyFieldsList;
		private string updatingTable = string.Empty;
		private bool quoted;
		private RefreshMode refreshMode = RefreshMode.None;

		public bool Quoted
		{
			get { return quoted; }
			set { quoted = value; }
		}

		public RefreshMode RefreshMode
		{
			get { return refreshMode; }
			set { refreshMode = value; }
		}

		public string KeyFields
		{
			get { return keyFieldsList == null ? string.Empty : string.Join(";", keyFieldsList); }
			set { keyFieldsList = Utils.IsEmpty(value) ? null : Utils.SplitItems(value, QuoteSymbols); RefreshSchema(); }
		}

		public string UpdatingTable
		{
			get { return updatingTable; }
			set { updatingTable = value ?? string.Empty; RefreshSchema(); }
		}

		public virtual string UpdatingFields
		{
			get { return updatingFieldsList == null ? string.Empty : string.Join(";", updatingFieldsList); }
			set { updatingFieldsList = Utils.IsEmpty(value) ? null : Utils.SplitItems(value, QuoteSymbols); RefreshSchema(); }
		}

		public virtual string RefreshingFields
		{
			get { return refreshingFieldsList == null ? string.Empty : string.Join(";", refreshingFieldsList); }
			set { refreshingFieldsList = Utils.IsEmpty(value) ? null : Utils.SplitItems(value, QuoteSymbols); }
		}

		protected virtual char[] QuoteSymbols
		{
			get { return new char[] { '"' }; }
		}

		protected virtual bool IsQuoteSymbol(string value, bool isQuotePrefix)
		{
			return value == (isQuotePrefix ? QuotePrefix : QuoteSuffix);
		}

		public override void RefreshSchema()
		{
			schemaRows = null;
			base.RefreshSchema();
		}

		/// <summary>Reads the schema of the adapter's select command into schemaRows (again when refresh is set).</summary>
		protected void BuildSchema(bool refresh)
		{
			if (schemaRows != null && !refresh)
				return;
			DbCommand select = DataAdapter == null ? null : DataAdapter.SelectCommand;
			if (select == null)
				return;
			schemaRows = GetSchemaTable(select).Select();
		}

		private static bool InList(string[] list, string name)
		{
			if (list == null)
				return false;
			foreach (string item in list)
				if (string.Compare(item.Trim().Trim('"'), name, StringComparison.OrdinalIgnoreCase) == 0)
					return true;
			return false;
		}

		/// <summary>
		/// The schema of the select command as the statements are made from it: columns outside the
		/// updating table or fields are read-only, the key fields (when set) are the key.
		/// </summary>
		protected override DataTable GetSchemaTable(DbCommand sourceCommand)
		{
			DataTable schema;
			using (IDataReader reader = sourceCommand.ExecuteReader(CommandBehavior.KeyInfo | CommandBehavior.SchemaOnly))
				schema = reader.GetSchemaTable();
			foreach (DataRow row in schema.Rows)
			{
				string column = Convert.ToString(row["BaseColumnName"]);
				if (updatingTable.Length > 0 && string.Compare(Convert.ToString(row["BaseTableName"]), updatingTable.Trim('"'), StringComparison.OrdinalIgnoreCase) != 0)
					row["IsReadOnly"] = true;
				if (updatingFieldsList != null && !InList(updatingFieldsList, column))
					row["IsReadOnly"] = true;
				if (keyFieldsList != null)
					row["IsKey"] = InList(keyFieldsList, column);
			}
			return schema;
		}

		protected virtual void AddRefreshSql(IDbCommand command, string[] fields, bool useColumnsForParameterNames, StatementType statementType)
		{
		}

		protected virtual void AddRefreshSql(IDbCommand command, bool useColumnsForParameterNames, StatementType statementType)
		{
			AddRefreshSql(command, null, useColumnsForParameterNames, statementType);
		}

		protected virtual void AddRefreshSql(IDbCommand command, StatementType statementType)
		{
			AddRefreshSql(command, null, false, statementType);
		}

		public DbCommand GetInsertCommand(string[] fields, bool useColumnsForParameterNames)
		{
			UpdatingFields = fields == null ? null : string.Join(";", fields);
			return GetInsertCommand(useColumnsForParameterNames);
		}

		public DbCommand GetUpdateCommand(string[] fields, bool useColumnsForParameterNames)
		{
			UpdatingFields = fields == null ? null : string.Join(";", fields);
			return GetUpdateCommand(useColumnsForParameterNames);
		}

		IDbDataAdapter IDbCommandBuilder.DataAdapter
		{
			get { return DataAdapter; }
			set { DataAdapter = (DbDataAdapter)value; }
		}

		IDbCommand IDbCommandBuilder.GetInsertCommand(string[] fields)
		{
			return GetInsertCommand(fields, false);
		}

		IDbCommand IDbCommandBuilder.GetUpdateCommand(string[] fields)
		{
			return GetUpdateCommand(fields, false);
		}

		IDbCommand IDbCommandBuilder.GetDeleteCommand()
		{
			return GetDeleteCommand();
		}

		public DbCommand GetRefreshCommand()
		{
			return GetRefreshCommand(null, false);
		}

		public DbCommand GetRefreshCommand(bool useColumnsForParameterNames)
		{
			return GetRefreshCommand(null, useColumnsForParameterNames);
		}

		/// <summary>SELECT of the fields (all columns when none) of the updating table's row with the key's values.</summary>
		public DbCommand GetRefreshCommand(string[] fields, bool useColumnsForParameterNames)
		{
			BuildSchema(true);
			if (schemaRows == null || schemaRows.Length == 0)
				return null;
			StringBuilder select = new StringBuilder("SELECT ");
			StringBuilder where = new StringBuilder();
			DbCommand command = DataAdapter.SelectCommand.Connection.CreateCommand();
			int count = 0, ordinal = 0;
			string table = null;
			foreach (DataRow row in schemaRows)
			{
				string column = Convert.ToString(row["BaseColumnName"]);
				if (column.Length == 0)
					continue;
				table = table ?? QuoteIdentifier(Convert.ToString(row["BaseSchemaName"])) + "." + QuoteIdentifier(Convert.ToString(row["BaseTableName"]));
				if (fields == null || InList(fields, column))
					select.Append(count++ > 0 ? ", " : string.Empty).Append(QuoteIdentifier(column));
				if (row["IsKey"] is bool && (bool)row["IsKey"])
				{
					DbParameter parameter = command.CreateParameter();
					parameter.ParameterName = useColumnsForParameterNames ? column : GetParameterName(++ordinal);
					parameter.SourceColumn = Convert.ToString(row["ColumnName"]);
					parameter.SourceVersion = DataRowVersion.Current;
					command.Parameters.Add(parameter);
					where.Append(where.Length > 0 ? " AND " : " WHERE ").Append(QuoteIdentifier(column)).Append(" = ")
						.Append(useColumnsForParameterNames ? ":" + column : GetParameterPlaceholder(ordinal));
				}
			}
			if (table == null || where.Length == 0)
				return null;
			command.CommandText = select.Append(" FROM ").Append(table).Append(where).ToString();
			return command;
		}
	}
}
