using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using System.Text;
using JallaRel.Common;

namespace JallaRel.PostgreSql
{
	/// <summary>
	/// A statement on a PostgreSQL connection. Named parameters (:name or @name) become the
	/// server's positional $1, $2 ...; the statement is parsed, described, bound with the values in
	/// the formats of the types the server gives the parameters, and run.
	/// </summary>
	[ToolboxItem(false)]
	[Designer("JallaRel.PostgreSql.Design.PgSqlCommandDesigner, JallaRel.PostgreSql.Design")]
	[DesignerSerializer("JallaRel.PostgreSql.Design.PgSqlCommandCodeDomSerializer, JallaRel.PostgreSql.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public class PgSqlCommand : DbCommandBase, ICloneable
	{
		private string commandText = string.Empty;
		private PgSqlConnection connection;
		private PgSqlTransaction transaction;
		private CommandType commandType = CommandType.Text;
		private int commandTimeout = 30;
		private bool designTimeVisible = true;
		private UpdateRowSource updatedRowSource = UpdateRowSource.Both;
		private readonly PgSqlParameterCollection parameters;

		public PgSqlCommand() : this(null, null)
		{
		}

		public PgSqlCommand(string commandText) : this(commandText, null)
		{
		}

		public PgSqlCommand(string commandText, PgSqlConnection connection)
		{
			parameters = new PgSqlParameterCollection(this);
			CommandText = commandText;
			this.connection = connection;
		}

		public override string CommandText
		{
			get { return commandText; }
			set { commandText = value ?? string.Empty; ChangeCommand(); }
		}

		public override int CommandTimeout
		{
			get { return commandTimeout; }
			set { commandTimeout = value; }
		}

		public override CommandType CommandType
		{
			get { return commandType; }
			set { commandType = value; }
		}

		/// <summary>True when Parameters are set by hand; DeriveParameters then leaves them.</summary>
		public bool ParameterCheck { get; set; }

		/// <summary>Fills Parameters with the arguments of the function CommandText names (from pg_proc).</summary>
		internal void DescribeParameters()
		{
			PgSqlCommand describe = new PgSqlCommand(
				"select p.proargtypes, p.proargnames from pg_proc p where p.proname = :name order by p.oid limit 1", connection);
			describe.Parameters.AddWithValue("name", commandText.Trim());
			using (PgSqlDataReader reader = describe.ExecuteReader())
			{
				if (!reader.Read())
					throw new InvalidOperationException(ErrorMessages.GetString("ProcedureNotFound", commandText));
				int[] types = reader.GetValues(0);
				string[] names = reader.IsDBNull(1) ? new string[0] : reader.GetString(1).Trim('{', '}').Split(',');
				for (int i = 0; i < types.Length; i++)
				{
					PgSqlParameter parameter = new PgSqlParameter(i < names.Length && names[i].Length > 0 ? names[i] : "p" + (i + 1), DBNull.Value);
					if (PgSqlTypeMapper.IsKnownTypeCode(types[i]))
						parameter.PgSqlType = PgSqlTypeMapper.GetSqlType(types[i]);
					parameters.Add(parameter);
				}
			}
		}

		public new PgSqlConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		protected override DbConnection DbConnection
		{
			get { return connection; }
			set { connection = (PgSqlConnection)value; }
		}

		public new PgSqlParameterCollection Parameters
		{
			get { return parameters; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return parameters; }
		}

		public new PgSqlTransaction Transaction
		{
			get { return transaction; }
			set { transaction = value; }
		}

		/// <summary>The provider's transactions are not System.Data.Common ones; they are kept on the connection.</summary>
		protected override DbTransaction DbTransaction
		{
			get { return null; }
			set { }
		}

		public override bool DesignTimeVisible
		{
			get { return designTimeVisible; }
			set { designTimeVisible = value; }
		}

		public override UpdateRowSource UpdatedRowSource
		{
			get { return updatedRowSource; }
			set { updatedRowSource = value; }
		}

		public new PgSqlParameter CreateParameter()
		{
			return new PgSqlParameter();
		}

		protected override DbParameter CreateDbParameter()
		{
			return CreateParameter();
		}

		public override void Cancel()
		{
		}

		public override void Prepare()
		{
		}

		public object Clone()
		{
			PgSqlCommand clone = new PgSqlCommand(commandText, connection);
			clone.commandType = commandType;
			clone.commandTimeout = commandTimeout;
			foreach (PgSqlParameter parameter in parameters)
				clone.Parameters.Add((PgSqlParameter)((ICloneable)parameter).Clone());
			return clone;
		}

		/// <summary>
		/// The text sent to the server: a procedure call for StoredProcedure, a SELECT of the whole
		/// table for TableDirect; named parameters replaced by $n. values gets the value of each $n.
		/// </summary>
		internal string GetServerText(ArrayList values)
		{
			string text = commandText;
			if (commandType == CommandType.TableDirect)
				text = "SELECT * FROM " + text;
			else if (commandType == CommandType.StoredProcedure)
			{
				StringBuilder call = new StringBuilder("SELECT * FROM " + text + "(");
				int index = 0;
				foreach (PgSqlParameter parameter in parameters)
					if (parameter.Direction == ParameterDirection.Input || parameter.Direction == ParameterDirection.InputOutput)
						call.Append(index++ > 0 ? ", :" : ":").Append(parameter.ParameterName.TrimStart(':', '@'));
				text = call.Append(")").ToString();
			}
			return BindNames(text, values);
		}

		// Finds :name and @name outside quotes and comments (not "::" casts) and numbers them.
		private string BindNames(string text, ArrayList values)
		{
			StringBuilder result = new StringBuilder(text.Length);
			ArrayList names = new ArrayList();
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				int end = i + 1;
				if (c == '\'' || c == '"')
				{
					while (end < text.Length && text[end] != c) end++;
					end = Math.Min(end + 1, text.Length);
				}
				else if (c == '-' && end < text.Length && text[end] == '-')
				{
					while (end < text.Length && text[end] != '\n') end++;
				}
				else if (c == '/' && end < text.Length && text[end] == '*')
				{
					end = text.IndexOf("*/", end + 1);
					end = end < 0 ? text.Length : end + 2;
				}
				else if (c == ':' && end < text.Length && text[end] == ':')
					end++;
				else if ((c == ':' || c == '@') && end < text.Length && (char.IsLetter(text[end]) || text[end] == '_'))
				{
					while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_')) end++;
					string name = text.Substring(i + 1, end - i - 1);
					int number = IndexOfName(names, name);
					if (number < 0)
					{
						int index = parameters.IndexOf(name);
						if (index < 0)
							throw new PgSqlException(ErrorMessages.GetString("ParameterNotFound", name));
						names.Add(name);
						values.Add(parameters[index].Value);
						number = names.Count - 1;
					}
					result.Append('$').Append(number + 1);
					i = end;
					continue;
				}
				result.Append(text, i, end - i);
				i = end;
			}
			return result.ToString();
		}

		private static int IndexOfName(ArrayList names, string name)
		{
			for (int i = 0; i < names.Count; i++)
				if (string.Compare((string)names[i], name, StringComparison.OrdinalIgnoreCase) == 0)
					return i;
			return -1;
		}

		private PgSqlConnectionContext GetContext()
		{
			if (connection == null)
				throw new InvalidOperationException(ErrorMessages.GetString("ConnectionNotSet"));
			return connection.GetInnerConnection();
		}

		public new PgSqlDataReader ExecuteReader()
		{
			return ExecuteReader(CommandBehavior.Default);
		}

		public new PgSqlDataReader ExecuteReader(CommandBehavior behavior)
		{
			PgSqlConnectionContext context = GetContext();
			ArrayList values = new ArrayList();
			string text = GetServerText(values);
			try
			{
				return context.ExecuteReader(this, text, values.ToArray(), commandTimeout, behavior);
			}
			catch (Exception exception)
			{
				context.OnExceptionCaught(exception);
				PgSqlException server = exception as PgSqlException;
				if (server != null)
					connection.OnError(this, server.Error);
				throw;
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return ExecuteReader(behavior);
		}

		public override int ExecuteNonQuery()
		{
			if (parameters.Count == 0 && commandType == CommandType.Text)
			{
				PgSqlConnectionContext context = GetContext();
				try
				{
					return context.ExecuteNonQuery(commandText, commandTimeout);
				}
				catch (Exception exception)
				{
					context.OnExceptionCaught(exception);
					PgSqlException server = exception as PgSqlException;
					if (server != null)
						connection.OnError(this, server.Error);
					throw;
				}
			}
			using (PgSqlDataReader reader = ExecuteReader())
			{
				reader.Close();
				return reader.RecordsAffected;
			}
		}

		public override object ExecuteScalar()
		{
			using (PgSqlDataReader reader = ExecuteReader())
			{
				if (reader.FieldCount > 0 && reader.Read())
					return reader.GetValue(0);
				return null;
			}
		}
	}
}
