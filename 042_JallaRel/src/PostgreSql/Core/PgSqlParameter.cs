using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;

namespace JallaRel.PostgreSql
{
	/// <summary>
	/// A named value of a command. The value is sent in the format of the type the server gives the
	/// parameter; PgSqlType (set or inferred from DbType) records the type meant.
	/// </summary>
	public sealed class PgSqlParameter : DbParameter, ICloneable
	{
		private string parameterName = string.Empty;
		private object value;
		private PgSqlType pgSqlType = PgSqlType.VarChar;
		private bool typeSet;
		private ParameterDirection direction = ParameterDirection.Input;
		private bool isNullable;
		private int size;
		private string sourceColumn = string.Empty;
		private bool sourceColumnNullMapping;
		private DataRowVersion sourceVersion = DataRowVersion.Current;
		internal PgSqlParameterCollection Parent;

		public PgSqlParameter()
		{
		}

		public PgSqlParameter(string parameterName, object value)
		{
			this.parameterName = parameterName ?? string.Empty;
			this.value = value;
		}

		public PgSqlParameter(string parameterName, PgSqlType type) : this(parameterName, type, 0, string.Empty)
		{
		}

		public PgSqlParameter(string parameterName, PgSqlType type, int size) : this(parameterName, type, size, string.Empty)
		{
		}

		public PgSqlParameter(string parameterName, PgSqlType type, int size, string sourceColumn)
		{
			this.parameterName = parameterName ?? string.Empty;
			PgSqlType = type;
			this.size = size;
			this.sourceColumn = sourceColumn ?? string.Empty;
		}

		public override string ParameterName
		{
			get { return parameterName; }
			set { parameterName = value ?? string.Empty; }
		}

		public override object Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public PgSqlType PgSqlType
		{
			get { return pgSqlType; }
			set { pgSqlType = value; typeSet = true; }
		}

		/// <summary>The composite type of a Row parameter.</summary>
		public PgSqlRowType RowType { get; set; }

		public void ResetPgSqlType()
		{
			pgSqlType = PgSqlType.VarChar;
			typeSet = false;
		}

		public override DbType DbType
		{
			get
			{
				switch (pgSqlType)
				{
					case PgSqlType.Boolean: return DbType.Boolean;
					case PgSqlType.ByteA: return DbType.Binary;
					case PgSqlType.BigInt: return DbType.Int64;
					case PgSqlType.SmallInt: return DbType.Int16;
					case PgSqlType.Int: return DbType.Int32;
					case PgSqlType.Real: return DbType.Single;
					case PgSqlType.Double: return DbType.Double;
					case PgSqlType.Money: return DbType.Currency;
					case PgSqlType.Numeric: return DbType.Decimal;
					case PgSqlType.Date: return DbType.Date;
					case PgSqlType.Time: return DbType.Time;
					case PgSqlType.TimeStamp: case PgSqlType.TimeStampTZ: return DbType.DateTime;
					case PgSqlType.Uuid: return DbType.Guid;
					default: return DbType.String;
				}
			}
			set
			{
				switch (value)
				{
					case DbType.Boolean: PgSqlType = PgSqlType.Boolean; break;
					case DbType.Binary: PgSqlType = PgSqlType.ByteA; break;
					case DbType.Int64: PgSqlType = PgSqlType.BigInt; break;
					case DbType.Int16: case DbType.Byte: case DbType.SByte: PgSqlType = PgSqlType.SmallInt; break;
					case DbType.Int32: case DbType.UInt16: PgSqlType = PgSqlType.Int; break;
					case DbType.Single: PgSqlType = PgSqlType.Real; break;
					case DbType.Double: PgSqlType = PgSqlType.Double; break;
					case DbType.Currency: PgSqlType = PgSqlType.Money; break;
					case DbType.Decimal: case DbType.VarNumeric: case DbType.UInt32: case DbType.UInt64: PgSqlType = PgSqlType.Numeric; break;
					case DbType.Date: PgSqlType = PgSqlType.Date; break;
					case DbType.Time: PgSqlType = PgSqlType.Time; break;
					case DbType.DateTime: case DbType.DateTime2: PgSqlType = PgSqlType.TimeStamp; break;
					case DbType.DateTimeOffset: PgSqlType = PgSqlType.TimeStampTZ; break;
					case DbType.Guid: PgSqlType = PgSqlType.Uuid; break;
					default: PgSqlType = PgSqlType.VarChar; break;
				}
			}
		}

		public override void ResetDbType()
		{
			ResetPgSqlType();
		}

		public override ParameterDirection Direction
		{
			get { return direction; }
			set { direction = value; }
		}

		public override bool IsNullable
		{
			get { return isNullable; }
			set { isNullable = value; }
		}

		public override int Size
		{
			get { return size; }
			set { size = value; }
		}

		public override string SourceColumn
		{
			get { return sourceColumn; }
			set { sourceColumn = value ?? string.Empty; }
		}

		public override bool SourceColumnNullMapping
		{
			get { return sourceColumnNullMapping; }
			set { sourceColumnNullMapping = value; }
		}

		public override DataRowVersion SourceVersion
		{
			get { return sourceVersion; }
			set { sourceVersion = value; }
		}

		object ICloneable.Clone()
		{
			PgSqlParameter clone = (PgSqlParameter)MemberwiseClone();
			clone.Parent = null;
			return clone;
		}

		public override string ToString()
		{
			return parameterName;
		}
	}

	/// <summary>Fills data sets from PostgreSQL commands and writes the changes back.</summary>
	[ToolboxItem(false)]
	[Designer("JallaRel.PostgreSql.Design.PgSqlDataAdapterDesigner, JallaRel.PostgreSql.Design")]
	public class PgSqlDataAdapter : DbDataAdapter
	{
		public PgSqlDataAdapter()
		{
		}

		public PgSqlDataAdapter(PgSqlCommand selectCommand)
		{
			SelectCommand = selectCommand;
		}

		public PgSqlDataAdapter(string selectCommandText, PgSqlConnection selectConnection)
			: this(new PgSqlCommand(selectCommandText, selectConnection))
		{
		}

		public PgSqlDataAdapter(string selectCommandText, string selectConnectionString)
			: this(selectCommandText, new PgSqlConnection(selectConnectionString))
		{
		}

		public new PgSqlCommand SelectCommand
		{
			get { return (PgSqlCommand)base.SelectCommand; }
			set { base.SelectCommand = value; }
		}

		public new PgSqlCommand InsertCommand
		{
			get { return (PgSqlCommand)base.InsertCommand; }
			set { base.InsertCommand = value; }
		}

		public new PgSqlCommand UpdateCommand
		{
			get { return (PgSqlCommand)base.UpdateCommand; }
			set { base.UpdateCommand = value; }
		}

		public new PgSqlCommand DeleteCommand
		{
			get { return (PgSqlCommand)base.DeleteCommand; }
			set { base.DeleteCommand = value; }
		}

		public event PgSqlRowUpdatingEventHandler RowUpdating;

		public event PgSqlRowUpdatedEventHandler RowUpdated;

		protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
		{
			return new PgSqlRowUpdatingEventArgs(dataRow, command, statementType, tableMapping);
		}

		protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
		{
			return new PgSqlRowUpdatedEventArgs(dataRow, command, statementType, tableMapping);
		}

		protected override void OnRowUpdating(RowUpdatingEventArgs value)
		{
			if (RowUpdating != null)
				RowUpdating(this, (PgSqlRowUpdatingEventArgs)value);
		}

		protected override void OnRowUpdated(RowUpdatedEventArgs value)
		{
			if (RowUpdated != null)
				RowUpdated(this, (PgSqlRowUpdatedEventArgs)value);
		}
	}

	public sealed class PgSqlRowUpdatingEventArgs : RowUpdatingEventArgs
	{
		public PgSqlRowUpdatingEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
			: base(row, command, statementType, tableMapping)
		{
		}

		public new PgSqlCommand Command
		{
			get { return (PgSqlCommand)base.Command; }
			set { base.Command = value; }
		}
	}

	public sealed class PgSqlRowUpdatedEventArgs : RowUpdatedEventArgs
	{
		public PgSqlRowUpdatedEventArgs(DataRow row, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
			: base(row, command, statementType, tableMapping)
		{
		}
	}

	public delegate void PgSqlRowUpdatingEventHandler(object sender, PgSqlRowUpdatingEventArgs e);

	public delegate void PgSqlRowUpdatedEventHandler(object sender, PgSqlRowUpdatedEventArgs e);
}
