/*
 * Models a MySQL stored procedure or function: it reads the routine's row from mysql.proc, parses
 * the stored parameter list into DbParameter entries, and produces CREATE, ALTER and DROP text for
 * it. DoDescribe runs the lookup query and passes the row to InitializeFromReader, which fills the
 * fields, the parameters and the body, and resets the cached source text. GetSourceText then
 * rebuilds the header from those fields and appends the stored body. MySqlFunction only fixes the
 * function flag and clones itself as a function.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Security.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;
using JallaRel.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
	public class MySqlProcedure : DbStoredProcedure, IMySqlSequrityContext
	{	
		SqlSecurity security;
		string comment = "";
		bool isDeterministic;
		DateTime created;
		DateTime modified;

		string definer = "CURRENT_USER";

		string body = "";

		/// <summary>
		/// Sets up an empty routine by name; the MySQL symbol and keyword tables are assigned here
		/// for later lexing of source text.
		/// </summary>
		public MySqlProcedure(string procedureName, string owner,
			bool isFunction, IDataConnectionSupport connectionSupport)
			: base(procedureName, owner, isFunction, connectionSupport)
		{
			OwnerObject = null;
			symbols = MySqlLexem.symbols;
			keywords = MySqlLexem.keywords;
		}

		/// <summary>
		/// Builds the routine from a mysql.proc row; the name is passed as "" and then read from
		/// the row.
		/// </summary>
		public MySqlProcedure(IDataReader reader, string owner, bool isFunction,
			IDataConnectionSupport connectionSupport)
			: base("", owner, isFunction, connectionSupport)
		{
			InitializeFromReader(reader);
		}

		[System.ComponentModel.ReadOnly(true)]
		public SqlSecurity Security
		{
			get { return security; }
			set { security = value; }
		}
		
		[System.ComponentModel.ReadOnly(true)]
		public string Definer
		{
			get { return definer; }
			set { definer = value; }
		}
		
		[System.ComponentModel.ReadOnly(true)]
		public string Comment
		{
			get { return comment; }
			set 
			{
				if (value == null) comment = ""; else
					comment = value; 
			}
		}

		public bool IsDeterministic { get { return isDeterministic; } }
		public DateTime Created { get { return created; } }
		public DateTime Modified { get { return modified; } }
		/// <summary>
		/// True when the lower-cased body contains "call cr_debug.trace" at an index above zero;
		/// GetSourceText uses this to route the text through the syntax parser.
		/// </summary>
		public bool ContainsDebugInfo
		{
			get { return body.ToLower().IndexOf("call cr_debug.trace") > 0; }
		}

		[System.ComponentModel.Browsable(false)]
		public bool Debuggable 
		{
			// False only when the owner, with quotes removed, equals "cr_debug" ignoring case.
			get { return (String.Compare(MySqlNameConverter.Instance.ClearQuotes(Owner), "cr_debug", true) != 0 ); }
		}

		[System.ComponentModel.Browsable(false)]
		public override bool CanRename
		{
			get { return true; }
		}

		/// <summary>
		/// Copies private state, including the body and the described flag, so a copy can build the
		/// same DDL without describing again; o must be a MySqlProcedure or the cast throws.
		/// </summary>
		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);
			MySqlProcedure p = (MySqlProcedure)o;
			p.security = security;
			p.comment = comment;
			p.isDeterministic = isDeterministic;
			p.created = created;
			p.modified = modified;
			p.body = body;
			p.described = described;
			p.definer = definer;
		}

		protected override void DoDescribe(bool force)
		{
			// Without force, a routine already filled from a reader is not queried again.
			if (!force && described)
				return;
			ServiceManager.Wait.Start();
			try
			{
				IDataReader reader = null;
				try
				{
					String query = String.Format("SELECT * FROM mysql.proc WHERE " +
						"LOWER(db) = LOWER('{0}') AND " +
						"name = '{1}' and " +
						"type = '{2}'",
						MySqlNameConverter.Instance.DoubleStringQuote(Owner), 
						MySqlNameConverter.Instance.DoubleStringQuote(Name), TypeName);
					reader = QueryHelper.ExecuteReader(ConnectionSupport, query);
					// Parameters are cleared before reading so a repeated describe does not keep
					// stale entries, including when param_list is NULL.
					Parameters.Clear();
					if (reader.Read())
						InitializeFromReader(reader);
					else
						throw new NotExistedException(Name);
				}
				finally
				{
					if (reader != null && !reader.IsClosed)
						reader.Close();
				}
				// Marked complete only after the row was read; a missing routine throws
				// NotExistedException before this point.
				ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Complete);
			}
			finally { ServiceManager.Wait.Stop(); }
		}

		/// <summary>
		/// Returns the first "paramN" not taken, comparing names in lower case and starting at 1.
		/// The scan restarts after each hit, so order does not matter: existing "Param2" and
		/// "param1" give "param3". Each item in command.Parameters must be a MySqlParameter.
		/// </summary>
		public string GetDefaultParamName(IDbCommand command)
		{
			int index = 1;
			bool find;
			String result = "param";
			do
			{
				find = false;
				foreach (MySqlParameter parameter in command.Parameters)
				{
					if (parameter.ParameterName.ToLower() == result + index)
					{
						find = true;
						index++;
						break;
					}
				}
			} while (find);
			return result + index;
		}

		public override string GetExecutableName()
		{
			return String.Format("{0}:{1}", 
			                     FullName, 
			                     (IsFunction) ? "func" : "proc");
		}

		/// <summary>
		/// Reads mysql.proc columns by position: 1 name, 6 deterministic, 7 security type, 8
		/// parameter list, 9 return type, 10 body, 11 definer, 12 and 13 timestamps, 15 comment.
		/// </summary>
		public override void InitializeFromReader(IDataReader reader)
		{
			Name = reader.GetString(1);
			isDeterministic = (reader.GetString(6) == "YES");
			if (reader.GetString(7) == "INVOKER")
				security = SqlSecurity.Invoker;
			else
				security = SqlSecurity.Definer;
			// The definer column is read only when the server supports the DEFINER clause;
			// otherwise "CURRENT_USER" stays.
			if (ConnectionSupport.IsSupported("SupportsProcedureDefinerClause"))
				Definer = reader.GetString(11);
			Object value = reader.GetValue(8);
			Byte[] data;
			if (value != DBNull.Value)
			{
				data = (Byte[])value;
				ParseParamList(Encoding.Default.GetString(data), Parameters, ConnectionSupport);
			}

			// Functions get an extra "(Result)" parameter with ReturnValue direction;
			// GetSourceText emits it as RETURNS instead of listing it.
			if (IsFunction)
			{
				DbParameter resultParam = new DbParameter("(Result)", ConnectionSupport);
				resultParam.Direction = ParameterDirection.ReturnValue;
				resultParam.DataType = reader.GetString(9);
				Parameters.Add(resultParam);
			}

			value = reader.GetValue(10);
			if (value != DBNull.Value)
			{
				data = (Byte[])value;
				// The body is decoded as UTF-8 only when the connection's Unicode property is
				// true; the parameter list above always uses Encoding.Default.
				Encoding encoding = ((bool)ConnectionSupport.GetProperty(ConfigRes.Unicode) == true) ? 
					Encoding.UTF8 : Encoding.Default;
				body = encoding.GetString(data, 0, data.Length);
			}
			created = reader.GetDateTime(12);
			modified = reader.GetDateTime(13);
			comment = reader.GetString(15);
			// Clearing sourceText makes GetSourceText rebuild the text from the fields just read.
			sourceText = "";
			described = true;
		}

		/// <summary>
		/// Splits a MySQL parameter list into DbParameter items, replacing the list's contents.
		/// Trace for "IN a INT, OUT b DECIMAL(10,2)": a is Input with type "INT"; b is Output, and
		/// its type grows "DECIMAL", "DECIMAL(", and so on until "DECIMAL(10,2)". The comma inside
		/// the parentheses does not end b because the depth is 1.
		/// </summary>
		public static void ParseParamList(string paramString, IList paramList, IDataConnectionSupport connectionSupport)
		{
			paramList.Clear();
			Lexer lexer = new Lexer(paramString, SqlLexem.Symbols, SqlLexem.Keywords,
				LexerBehavior.SkipComments | LexerBehavior.AddKeywords);
			lexer.IdentQuote = MySqlNameConverter.Instance.IdentQuote.ToString();
			Token token;

			//() skip parenteces. If we don't skip them, we get error while 
			//parsing default calls such as schema.table(1)
			int parenteceDepth = 0;
			string tokenStr = string.Empty;
			bool addedResultPrefix = false;
			do
			{
				token = lexer.GetNextToken();
				if (token.Type == TokenType.Ident)
				{
					DbParameter param = new DbParameter("", connectionSupport);
					string baseStr = token.ToString().ToUpper();
					addedResultPrefix = false;
					// When the first identifier is IN, OUT or INOUT, it sets the direction and the
					// next token is the name; otherwise the identifier itself is the name and the
					// direction keeps its default.
					if (baseStr == "IN")
						param.Direction = ParameterDirection.Input;
					else
						if (baseStr == "OUT")
							param.Direction = ParameterDirection.Output;
						else
							if (baseStr == "INOUT")
								param.Direction = ParameterDirection.InputOutput;
							else
								addedResultPrefix = true;
					if (!addedResultPrefix)
						token = lexer.GetNextToken();
					param.Name = token.ToString();
					do
					{
						token = lexer.GetNextToken();
						if (token.ToString() == "(")
							parenteceDepth++;
						else
							if (token.ToString() == ")")
								parenteceDepth--;
						if (parenteceDepth == 0 && token.ToString() == ",")
							break;

						tokenStr = token.ToString();
						if (tokenStr != String.Empty)
						{
							if (token.Type == TokenType.Ident)
							{
								tokenStr = tokenStr.ToUpper();
								// Identifier tokens are upper-cased and separated by a space;
								// symbols such as "(" and "," are appended directly, giving
								// "DECIMAL(10,2)" rather than spaced text.
								if (param.DataType != null && param.DataType != String.Empty)
									param.DataType += " ";
							}
							param.DataType += tokenStr;
						}
					} while (parenteceDepth != 0 || token.Type != TokenType.EOF && token.ToString() != ",");
					paramList.Add(param);
				}
				else
					if (token.Type == TokenType.EOF)
						break;
			} while (token.Type != TokenType.EOF);
		}

		/// <summary>
		/// Returns NotModified when a matching mysql.proc row exists, otherwise Deleted.
		/// </summary>
		public override DbObjectState GetObjectState()
		{
			IDataReader reader = null;
			DbObjectState result = DbObjectState.Deleted;
			try
			{
				String query = String.Format("SELECT * FROM mysql.proc WHERE " +
					"LOWER(db) = LOWER('{0}') AND " +
					"name = '{1}' and " +
					"type = '{2}'",
					MySqlNameConverter.Instance.DoubleStringQuote(Owner), MySqlNameConverter.Instance.DoubleStringQuote(Name), TypeName);
				reader = QueryHelper.ExecuteReader(ConnectionSupport, query);
				if (reader.Read())
					return DbObjectState.NotModified;
			}
			finally
			{
				if (reader != null) reader.Close();
				if (result != DbObjectState.NotModified) described = false;
			}
			return result;
		}

		/// <summary>
		/// Emits one ALTER for a changed security and one for a changed comment, joined by ";\r\n".
		/// A changed name or body instead becomes DROP of the old full name plus full CREATE text.
		/// When nothing differs, the result is "".
		/// </summary>
		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			MySqlProcedure oldSource = (MySqlProcedure)originalObject;
			System.Text.StringBuilder sb = new StringBuilder(256);
			String alterPrefix = "ALTER " + base.TypeName + " " + oldSource.FullName;
			int position = 0;

			if (oldSource.Security != Security)
			{
				sb.Append(alterPrefix);
				sb.Append(" SQL SECURITY ");
				sb.Append(Security.ToString().ToUpper());
				position++;
			}
			if (oldSource.Comment != Comment)
			{
				if (position > 0)
					sb.Append(";\r\n");
				sb.Append(alterPrefix);
				sb.Append(" COMMENT '");
				sb.Append(MySqlNameConverter.Instance.DoubleStringQuote(Comment));
				sb.Append("'");
				position++;
			}
			if ((oldSource.Name != this.Name) || oldSource.body != body)
			{
				if (position > 0)
					sb.Append(";\r\n");
				sb.Append("DROP ");
				sb.Append(TypeName);
				sb.Append(' ');
				sb.Append(oldSource.FullName);
				sb.Append(";\r\n");
				sb.Append(GetDdlText(options));
			}
			return sb.ToString();
		}

		public override string GetDdlText(IOptionGroup options)
		{
			return "CREATE " + GetSourceText(options);
		}

		/// <summary>
		/// Consumes a DEFINER clause, either "= CURRENT_USER" or "= user @ host" with each side a
		/// string or identifier, and leaves token on the first token after it. Any other shape
		/// throws DbToolsException.
		/// </summary>
		protected override void CheckHeaderAttributes(Lexer lexer, ref Token token)
		{
			if (token.ToString().ToUpper() == "DEFINER")
			{
				token = lexer.GetNextToken();
				if (token.ToString() != "=")
					throw new DbToolsException(string.Format(ErrorsRes.DbObjectSource_InvalidSymbol, token, token.StartPosition));
				token = lexer.GetNextToken();
				// DEFINER = CURRENT_USER is one token; otherwise a user, an "@" and a host are
				// expected.
				if (token.ToString().ToUpper() == "CURRENT_USER")
				{
					token = lexer.GetNextToken();
					return;
				}
				if (token.Type != TokenType.String && token.Type != TokenType.Ident)
					throw new DbToolsException(string.Format(ErrorsRes.DbObjectSource_InvalidSymbol, token, token.StartPosition));
				token = lexer.GetNextToken();
				if (token.ToString() != "@")
					throw new DbToolsException(string.Format(ErrorsRes.DbObjectSource_InvalidSymbol, token, token.StartPosition));
				token = lexer.GetNextToken();
				if (token.Type != TokenType.String && token.Type != TokenType.Ident)
					throw new DbToolsException(string.Format(ErrorsRes.DbObjectSource_InvalidSymbol, token, token.StartPosition));
				token = lexer.GetNextToken();
			}
		}

		protected override string GetSourceText(IOptionGroup options)
		{
			// A non-empty cached sourceText wins over rebuilding.
			if (sourceText != "")
				return sourceText;
			System.Text.StringBuilder sb = new StringBuilder(256);
			// The DEFINER line is written only with server support, DEFINER security and a
			// non-empty definer.
			if (ConnectionSupport.IsSupported("SupportsProcedureDefinerClause") && security == SqlSecurity.Definer && Definer != null && Definer != "")
				sb.Append(String.Format("DEFINER = {0} \r\n", MySqlUserHelper.ValidateName(Definer)));
			sb.Append(TypeName);
			sb.Append(" ");
			sb.Append(FullName);
			sb.Append("(");
			DbParameter resultParam = null;
			bool firstParam = false;
			foreach (DbParameter param in Parameters)
			{
				if (param.Direction != ParameterDirection.ReturnValue)
				{
					if (firstParam)
						sb.Append(", ");
					// Direction keywords appear only for procedures; any direction other than
					// Input or InputOutput is written as OUT.
					if (!IsFunction)
					{
						if (param.Direction == ParameterDirection.Input)
							sb.Append("IN ");
						else
							if (param.Direction == ParameterDirection.InputOutput)
								sb.Append("INOUT ");
							else
								sb.Append("OUT ");
					}
					sb.Append(MySqlNameConverter.Instance.Validate(param.Name, ValidateOptions.QuoteAll));
					sb.Append(" ");
					sb.Append(param.DataType.ToString());
					firstParam = true;
				}
				else
					resultParam = param;
			}
			sb.Append(")\r\n");

			if (IsFunction)
			{
				sb.Append("  RETURNS ");
				if (resultParam != null)
					sb.Append(resultParam.DataType.ToString());
				else
					sb.Append("<type>");
				sb.Append("\r\n");
			}

			if (isDeterministic)
				sb.Append("  DETERMINISTIC\r\n");
			if (security != SqlSecurity.Definer)
			{
				sb.Append("  SQL SECURITY ");
				sb.Append(security.ToString().ToUpper());
				sb.Append("\r\n");
			}
			if (comment != "")
			{
				sb.Append("  COMMENT '");
				sb.Append(MySqlNameConverter.Instance.DoubleStringQuote(Comment));
				sb.Append("'");
				sb.Append("\r\n");
			}
			if (body != "")
			{
				sb.Append(body);
			}
			else
				sb.Append("BEGIN\r\n\r\nEND");

			String result = sb.ToString();
			if (ContainsDebugInfo)
			{
				ICodeSyntaxParser parser = (ICodeSyntaxParser)ConnectionSupport.Factory.CreateObject("SyntaxParser");
				try
				{
					result = parser.GetCompiledSource(sb.ToString(), false);
				}
				catch (ArgumentException e)
				{
					// The ArgumentException message is used as a format string filled with the
					// object kind and full name.
					throw new DbToolsException(String.Format(e.Message, 
						IsFunction ? GlossaryRes.Function : GlossaryRes.Procedure, FullName));
				}
			}
			return result;
		}


		/// <summary>
		/// Copies the parameters already parsed from mysql.proc instead of running a query.
		/// </summary>
		protected override void CreateParameters(IList list, IDbCommandWrapper command, SchemaType schemaType,
			IAsyncOperation asyncOperation)
		{
			foreach (object item in Parameters)
				list.Add(item);
		}

		public override void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType,
			IAsyncOperation asyncOperation)
		{
			// force is always passed on as false, so the parameter list is not reloaded here.
			base.CreateChildren(list, command, false, schemaType, asyncOperation);
		}

		public override void ClearChildren()
		{
		}

		public override System.Object Clone()
		{
			MySqlProcedure proc = new MySqlProcedure(Name, Owner, IsFunction, ConnectionSupport);
			CopyTo(proc);
			return proc;
		}

	}

	/// <summary>
	/// A MySqlProcedure created with the function flag set, so it uses the function TypeName and
	/// adds the "(Result)" parameter.
	/// </summary>
	public class MySqlFunction : MySqlProcedure
	{
		public MySqlFunction(string functionName, string owner,
			IDataConnectionSupport connectionSupport)
			: base(functionName, owner, true, connectionSupport)
		{
		}

		public MySqlFunction(IDataReader reader, string owner,
			IDataConnectionSupport connectionSupport)
			: base("", owner, true, connectionSupport)
		{
		}

		public override System.Object Clone()
		{
			MySqlFunction func = new MySqlFunction(Name, Owner, ConnectionSupport);
			CopyTo(func);
			return func;
		}
	}
}
