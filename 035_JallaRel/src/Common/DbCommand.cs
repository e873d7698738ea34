/*
 * Abstract base for provider commands. Subclasses implement the protected core members: parameter
 * creation, reader execution, and storage for the connection, parameter collection and
 * transaction. The public typed members and the explicit IDbCommand members both forward to those
 * core members, so a call through either surface reaches the same implementation. The interface
 * surface widens results to System.Data interfaces and casts incoming values back to this
 * namespace's types.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Security.Permissions;

namespace JallaRel.Common
{
	public abstract class DbCommand : System.ComponentModel.Component, IDbCommand
	{
		#region Abstract Members

		public abstract void Cancel();

		protected abstract DbParameter CreateParameterCore();

		protected abstract DbDataReader ExecuteDbDataReader(CommandBehavior behavior);

		public abstract int ExecuteNonQuery();

		public abstract object ExecuteScalar();

		public abstract void Prepare();

		public abstract string CommandText { get; set; }

		public abstract int CommandTimeout { get; set; }

		public abstract CommandType CommandType { get; set; }

		protected abstract DbConnection DbConnection { get; set; }

		protected abstract DbParameterCollection DbParameterCollection { get; }

		protected abstract DbTransaction DbTransaction { get; set; }

		public abstract bool DesignTimeVisible { get; set; }

		public abstract UpdateRowSource UpdatedRowSource { get; set; }

		#endregion
		public DbParameter CreateParameter()
		{
			return CreateParameterCore();
		}

		/// <summary>
		/// The base body throws NotSupportedException, so this call works only on a subclass that
		/// overrides it.
		/// </summary>
		protected virtual DbDataReader ExecuteReaderRange(CommandBehavior behavior, int recordsAffected, int effectedRecords)
		{
			throw new NotSupportedException();
		}

		public DbDataReader ExecuteReader()
		{
			// The parameterless overload fixes CommandBehavior.Default, so a subclass implements
			// only the single ExecuteDbDataReader entry point.
			return ExecuteDbDataReader(CommandBehavior.Default);
		}

		public DbDataReader ExecuteReader(CommandBehavior behavior)
		{
			return ExecuteDbDataReader(behavior);
		}

		IDbDataParameter IDbCommand.CreateParameter()
		{
			return CreateParameterCore();
		}

		IDataReader IDbCommand.ExecuteReader()
		{
			return ExecuteDbDataReader(CommandBehavior.Default);
		}

		IDataReader IDbCommand.ExecuteReader(CommandBehavior behavior)
		{
			return ExecuteDbDataReader(behavior);
		}

		#region Miscellaneous
		[DefaultValue(null)]
		[Browsable(false)]
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DescriptionKey("DbCommand_Connection")]
		public DbConnection Connection
		{
			get { return DbConnection; }
			set { DbConnection = value; }
		}

		[Browsable(false)]
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DescriptionKey("DbCommand_Parameters")]
		public DbParameterCollection Parameters
		{
			// There is no setter, so callers work with the collection the subclass supplies rather
			// than replacing it.
			get { return DbParameterCollection; }
		}

		IDbConnection IDbCommand.Connection
		{
			get { return DbConnection; }
			// The cast lets null through, but any IDbConnection that is not a
			// JallaRel.Common.DbConnection throws InvalidCastException, such as a
			// System.Data.Common connection assigned through this interface.
			set { DbConnection = (DbConnection)value; }
		}

		IDataParameterCollection IDbCommand.Parameters
		{
			get { return DbParameterCollection; }
		}

		IDbTransaction IDbCommand.Transaction
		{
			get { return DbTransaction; }
			// The same cast rule as the connection setter applies: null passes, and a transaction
			// of any other type throws InvalidCastException.
			set { DbTransaction = (DbTransaction)value; }
		}

		[DefaultValue(null)]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DescriptionKey("DbCommand_Transaction")]
		public DbTransaction Transaction
		{
			get { return DbTransaction; }
			set { DbTransaction = value; }
		}
		#endregion
    }
}
