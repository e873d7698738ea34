using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

namespace JallaRel.Common
{
	/// <summary>
	/// A SQL script: its text is cut into statements by the provider's TryReadStatement, and Execute
	/// runs them one after another on the connection.
	/// </summary>
	public abstract class DbScript : Component
	{
		internal readonly Lexer lexer;
		private IDbConnection connection;
		private string scriptText = string.Empty;
		private SqlStatementCollection statements;

		internal DbScript(Lexer lexer)
		{
			this.lexer = lexer;
			if (lexer.TextReader != null)
				scriptText = lexer.Text;
		}

		public IDbConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		public virtual string ScriptText
		{
			get { return scriptText; }
			set
			{
				scriptText = value ?? string.Empty;
				lexer.Text = scriptText;
				statements = null;
			}
		}

		/// <summary>Reads the next statement; false at the end of the text.</summary>
		protected abstract bool TryReadStatement(out SqlStatement sqlStatement);

		protected SqlStatement CreateSqlStatement(int start, int length, int lineNumber, int linePosition, string text, SqlStatementType type)
		{
			return new SqlStatement(this, start, length, lineNumber, linePosition, text, type);
		}

		/// <summary>The statements of the script, read once per text.</summary>
		public SqlStatementCollection Statements
		{
			get
			{
				if (statements == null)
				{
					lexer.Text = scriptText;
					SqlStatementCollection read = new SqlStatementCollection();
					SqlStatement statement;
					while (TryReadStatement(out statement))
						read.Add(statement);
					statements = read;
				}
				return statements;
			}
		}

		/// <summary>Runs every statement of the script in order.</summary>
		public void Execute()
		{
			if (connection == null)
				throw new InvalidOperationException(ErrorMessages.GetString("ConnectionNotSet"));
			foreach (SqlStatement statement in Statements)
				statement.Execute();
		}
	}

	/// <summary>One statement of a script: its text and where it stands in the script.</summary>
	public sealed class SqlStatement
	{
		private readonly DbScript script;
		private readonly int start;
		private readonly int length;
		private readonly int lineNumber;
		private readonly int linePosition;
		private readonly string text;
		private readonly SqlStatementType statementType;

		internal SqlStatement(DbScript script, int start, int length, int lineNumber, int linePosition, string text, SqlStatementType statementType)
		{
			this.script = script;
			this.start = start;
			this.length = length;
			this.lineNumber = lineNumber;
			this.linePosition = linePosition;
			this.text = text;
			this.statementType = statementType;
		}

		public string Text
		{
			get { return text ?? script.ScriptText.Substring(start, length).Trim(); }
		}

		public int StartPosition { get { return start; } }
		public int Length { get { return length; } }
		public int LineNumber { get { return lineNumber; } }
		public int LinePosition { get { return linePosition; } }
		public SqlStatementType StatementType { get { return statementType; } }

		public int Execute()
		{
			using (IDbCommand command = script.Connection.CreateCommand())
			{
				command.CommandText = Text;
				return command.ExecuteNonQuery();
			}
		}

		public override string ToString()
		{
			return Text;
		}
	}

	public sealed class SqlStatementCollection : ReadOnlyCollectionBase
	{
		internal void Add(SqlStatement statement)
		{
			InnerList.Add(statement);
		}

		public SqlStatement this[int index]
		{
			get { return (SqlStatement)InnerList[index]; }
		}
	}
}
