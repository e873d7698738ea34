using System;
using System.Data.Common;
using System.Runtime.Serialization;

namespace JallaRel.PostgreSql
{
	/// <summary>
	/// A server error or notice: its severity, SQLSTATE code, message, detail, hint, position in the
	/// statement and where the server raised it.
	/// </summary>
	[Serializable]
	public sealed class PgSqlError
	{
		private readonly Severity severity;
		private readonly string code;
		private readonly string message;
		private readonly string detailMessage;
		private readonly string hint;
		private readonly int position;
		private readonly string where;
		private readonly string fileName;
		private readonly int lineNumber;
		private readonly string routine;

		internal PgSqlError(Severity severity, string message)
			: this(severity, string.Empty, message, string.Empty, string.Empty, 0, string.Empty, string.Empty, 0, string.Empty)
		{
		}

		internal PgSqlError(Severity severity, string code, string message, string detailMessage, string hint,
			int position, string where, string fileName, int lineNumber, string routine)
		{
			this.severity = severity;
			this.code = code;
			this.message = message;
			this.detailMessage = detailMessage;
			this.hint = hint;
			this.position = position;
			this.where = where;
			this.fileName = fileName;
			this.lineNumber = lineNumber;
			this.routine = routine;
		}

		public Severity Severity { get { return severity; } }
		public string Code { get { return code; } }
		public string Message { get { return message; } }
		public string DetailMessage { get { return detailMessage; } }
		public string Hint { get { return hint; } }
		public int Position { get { return position; } }
		public string Where { get { return where; } }
		public string FileName { get { return fileName; } }
		public int LineNumber { get { return lineNumber; } }
		public string Routine { get { return routine; } }

		public override string ToString()
		{
			return message;
		}
	}

	public sealed partial class PgSqlErrorCollection
	{
		internal void Add(PgSqlError error)
		{
			AddError(error);
		}
	}

	/// <summary>The exception of the provider; Error holds the server's error when there is one.</summary>
	[Serializable]
	public sealed class PgSqlException : DbException
	{
		private readonly PgSqlError error;

		public PgSqlException(string message) : this(message, (Exception)null)
		{
		}

		public PgSqlException(string message, Exception innerException)
			: base(message, innerException)
		{
			error = new PgSqlError(Severity.Error, message);
		}

		internal PgSqlException(PgSqlError error)
			: base(error.Message)
		{
			this.error = error;
		}

		private PgSqlException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public PgSqlError Error
		{
			get { return error; }
		}

		/// <summary>The SQLSTATE code of the server's error; empty for an error of the client.</summary>
		public string Code
		{
			get { return error == null ? string.Empty : error.Code; }
		}
	}
}
