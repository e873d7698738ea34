/*
 * Carries one watched table's identity and its mutable check state to a
 * DbDependencyCheckEventHandler; command, connection, schema and table name are fixed at
 * construction.
 */
using System.Data;

namespace JallaRel.Common
{
	public class DbDependencyCheckEventArgs
	{
		readonly IDbCommand _command;
		readonly IDbConnection _connection;
		readonly DataTable _schema;
		readonly string _tableName;

		/// <summary>
		/// Hash, Reason and CheckCommand mirror the mutable fields of a dependency unit and, unlike
		/// the four fields above, have setters.
		/// </summary>
		string _hash;
		string _reason = null;
		IDbCommand _checkCommand = null;

		public DbDependencyCheckEventArgs(IDbCommand command, IDbConnection connection, DataTable schema, string tableName, string hash, string reason, IDbCommand checkCommand)
		{
			_command = command;
			_connection = connection;
			_schema = schema;
			_tableName = tableName;
			_hash = hash;
			_reason = reason;
			_checkCommand = checkCommand;
		}

		public IDbCommand Command
		{
			get { return _command; }
		}

		public IDbConnection Connection
		{
			get { return _connection; }
		}

		public DataTable Schema
		{
			get { return _schema; }
		}

		public string TableName
		{
			get { return _tableName; }
		}

		public string Hash
		{
			get { return _hash; }
			set { _hash = value; }
		}

		public string Reason
		{
			get { return _reason; }
			set { _reason = value; }
		}

		public IDbCommand CheckCommand
		{
			get { return _checkCommand; }
			set { _checkCommand = value; }
		}
	}
}
