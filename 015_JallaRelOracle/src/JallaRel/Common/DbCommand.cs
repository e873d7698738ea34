/*
 * Defines an abstract command base whose reader, parameter, connection, parameter-collection and
 * transaction members forward to five protected abstract members: ExecuteDbDataReader,
 * CreateDbParameter, DbConnection, DbParameterCollection and DbTransaction. This holds for both
 * the public members and the explicit IDbCommand ones. A subclass implements those once, and the
 * typed public API and the IDbCommand interface reach the same implementation. Reader calls that
 * take no behavior pass CommandBehavior.Default. The interface setters cast their argument to the
 * subclass-specific types, so they accept only instances of those types or null.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;

namespace JallaRel.Common
{
	public abstract class DbCommand : Component, IDbCommand
	{
		public abstract void Cancel();
		
		protected abstract vl CreateDbParameter();
		
		protected abstract dr ExecuteDbDataReader(CommandBehavior behavior);
		
		public abstract int ExecuteNonQuery();
		
		public abstract object ExecuteScalar();

		protected DbCommand()
		{
		}

		public vl CreateParameter()
		{
			return CreateDbParameter();
		}

		/// <summary>
		/// Paged overload taking startRecord and maxRecords; unless a subclass overrides it, any
		/// call throws NotSupportedException.
		/// </summary>
		protected virtual dr ExecuteDbDataReader(CommandBehavior behavior, int startRecord, int maxRecords)
		{
			throw new NotSupportedException();
		}

		public dr ExecuteReader()
		{
			return ExecuteDbDataReader(CommandBehavior.Default);
		}

		public dr ExecuteReader(CommandBehavior behavior)
		{
			return ExecuteDbDataReader(behavior);
		}

		/// <summary>
		/// Explicit IDbCommand members route to the same protected methods as the public ones, so
		/// callers through the interface get the same results as callers on the class.
		/// </summary>
		IDbDataParameter System.Data.IDbCommand.CreateParameter()
		{
			return CreateDbParameter();
		}

		IDataReader System.Data.IDbCommand.ExecuteReader()
		{
			return ExecuteDbDataReader(CommandBehavior.Default);
		}

		IDataReader System.Data.IDbCommand.ExecuteReader(CommandBehavior behavior)
		{
			return ExecuteDbDataReader(behavior);
		}

		public abstract void Prepare();

		[DefaultValue((string)null), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), CategoryAttribute("Data"), ae6("DbCommand_Connection")]
		public fx Connection
		{
			get
			{
				return DbConnection;
			}
			set
			{
				DbConnection = value;
			}
		}

		public abstract string CommandText
		{
			get;
			set;
		}

		public abstract int CommandTimeout
		{
			get;
			set;
		}

		public abstract CommandType CommandType
		{
			get;
			set;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), CategoryAttribute("Data"), Browsable(false), ae6("DbCommand_Parameters")]
		public aas Parameters
		{
			get
			{
				return DbParameterCollection;
			}
		}

		IDbConnection System.Data.IDbCommand.Connection
		{
			get
			{
				return DbConnection;
			}
			set
			{
				// An IDbConnection that is not an fx fails this cast with InvalidCastException
				// before DbConnection is touched; null passes through.
				DbConnection = (fx)value;
			}
		}

		IDataParameterCollection System.Data.IDbCommand.Parameters
		{
			get
			{
				return DbParameterCollection;
			}
		}

		IDbTransaction System.Data.IDbCommand.Transaction
		{
			get
			{
				return DbTransaction;
			}
			set
			{
				DbTransaction = (od)value;
			}
		}

		protected abstract fx DbConnection
		{
			get;
			set;
		}

		protected abstract aas DbParameterCollection
		{
			get;
		}

		protected abstract od DbTransaction
		{
			get;
			set;
		}

		public abstract bool DesignTimeVisible
		{
			get;
			set;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DefaultValue((string)null), Browsable(false), ae6("DbCommand_Transaction")]
		public od Transaction
		{
			get
			{
				return DbTransaction;
			}
			set
			{
				DbTransaction = value;
			}
		}

		public abstract UpdateRowSource UpdatedRowSource
		{
			get;
			set;
		}
	}
}
