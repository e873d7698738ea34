/*
 * Immutable payload of OnChange naming the command and qualified table whose check reported a
 * change and the reason CheckInternal gave; only code in this assembly can create one.
 */
using System;
using System.Data;

namespace JallaRel.Common
{
	public class DbTableChangeEventArgs : EventArgs
	{
		private string _tableName;
		private IDbCommand _command;
		private string _reason;
		
		#region constructor
		internal DbTableChangeEventArgs(IDbCommand command, string tableName, string reason)
		{
			_tableName = tableName;
			_command = command;
			_reason = reason;
		}
		#endregion

		#region public properties

		public IDbCommand Command
		{
			get { return _command; }
		}
		public string TableName
		{
			get { return _tableName; }
		}

		public string Reason
		{
			get { return _reason; }
		}
		#endregion
	}
}
