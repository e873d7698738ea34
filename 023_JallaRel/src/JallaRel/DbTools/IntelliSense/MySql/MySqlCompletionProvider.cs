/*
 * Fills the completion cache from a MySQL server by running catalog queries. GetObjects loads the
 * database list first and then runs one query per database for tables, views and routines.
 * Routines come from information_schema or mysql.proc, depending on what the connection supports,
 * and functions in mysql.func are loaded once. Collections of tables and views get a lazy loader
 * that reads columns through SHOW FULL COLUMNS. Procedure and function collections get one that
 * parses the param_list column of mysql.proc into parameter entries.
 */
using System;
using System.Data;
using System.Collections;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using VelneNo.Syntax;

namespace JallaRel.DbTools.IntelliSense.MySql
{
	/// <summary>
	/// Provides a code completion source for any MySql compliant server.
	/// </summary>
	internal class MySqlCompletionProvider : DbCompletionProvider
	{
		/// <summary>
		/// The shared static format and converter are assigned directly, bypassing the set-once
		/// NameConverter setter.
		/// </summary>
		static MySqlCompletionProvider()
		{
			CompletionProvider.methodParameterFormat = "{1} {0} {2}";
			CompletionProvider.nameConverter = MySqlNameConverter.Instance;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MySqlCompletionProvider"/> class.
		/// </summary>
		public MySqlCompletionProvider()
		{
			nameConverter = MySqlNameConverter.Instance;
		}

        MySqlServerInformation serverInformation;

        public MySqlServerInformation ServerInformation
        {
            get
            {
                return serverInformation;
            }
            set
            {
                serverInformation = value;
            }
        }

		/// <summary>
		/// Gets the objects to cache.
		/// </summary>
		protected override void GetObjects()
		{
			// The base objects are loaded first, and a pending cancel request stops the load
			// before any MySQL query runs.
			base.GetObjects();

			CheckCancelRequest();

			try
			{
				DbListMemberCollection databases = GetCollection(16384L, "SHOW DATABASES", null, false);
				AddCollection(16384L, databases);

				// Both type codes run the same status query; the reader loop in GetCollection
				// keeps the table rows or the view rows by whether the second column is empty.
				AddCollection(128L, GetCollection(128L, "SHOW TABLE STATUS FROM {0}", databases, false));
                AddCollection(256L, GetCollection(256L, "SHOW TABLE STATUS FROM {0}", databases, false));

				// information_schema is preferred when supported; mysql.proc is the fallback, and
				// routines are skipped when neither is supported.
				if (ConnectionSupport.IsSupported("SupportsInformationSchema"))
				{
					AddCollection(2048L, GetCollection(2048L, "SELECT ROUTINE_NAME FROM information_schema.routines WHERE ROUTINE_TYPE = 'PROCEDURE' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') ORDER BY ROUTINE_NAME", databases, true));
					AddCollection(1024L, GetCollection(1024L, "SELECT ROUTINE_NAME FROM information_schema.routines WHERE ROUTINE_TYPE = 'FUNCTION' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') ORDER BY ROUTINE_NAME", databases, true));
				}
				else if (ConnectionSupport.IsSupported("SupportsStoredProcs"))
				{
					AddCollection(2048L, GetCollection(2048L, "SELECT name FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') ORDER BY name", databases, true));
					AddCollection(1024L, GetCollection(1024L, "SELECT name FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') ORDER BY name", databases, true));
				}

				AddCollection(70368744177664L, GetCollection(70368744177664L, "SELECT name FROM mysql.func ORDER BY name", null, false));
			}
			catch (OperationAbortedException)
			{
				// An abort is only traced, so whatever collections were already added stay cached;
				// any other exception is traced and rethrown.
				Tracer.WriteLine("Cache update was aborted.");
			}
			catch (Exception exception)
			{
				Tracer.WriteException(exception);
				throw;
			}
		}

		protected override long GetMemberType(string objectType)
		{
			long memberType = base.GetMemberType(objectType);
			// The "Udf" object type is handled only when the base type lookup yields 0.
			if (memberType == 0)
			{
				switch (objectType)
				{
					case "Udf": return 70368744177664L;
					default: return memberType;
				}
			}
			return memberType;
		}

		protected override bool IsNodeInvolveCodeCompletion(ref INode node, INode childNode, out long completionType)
		{
			// A MySQL database node is reported as the node of interest, with the database
			// completion type.
			if (childNode is MySqlDatabaseNode)
			{
				node = childNode;
				completionType = CompletionType.Database;

				return true;
			}

			return base.IsNodeInvolveCodeCompletion (ref node, childNode, out completionType);
		}

		protected override void MarkNodeChanged(INode collectionNode, INode node, long type)
		{
			// The base is always given null in place of the changed node.
			base.MarkNodeChanged (collectionNode, null, type);
		}

		/// <summary>
		/// Runs sqlText once per owner, or once when owners is null, and gathers the rows into a
		/// single collection. The owner is formatted into the query and its Name becomes each
		/// item's parent. Tables and views are given the column loader, and procedures and
		/// functions the parameter loader.
		/// </summary>
		private DbListMemberCollection GetCollection(long type, string sqlText, DbListMemberCollection owners, bool getDdl)
		{
			GetSubItemsDelegate subItemsDelegate = null;
			bool convertCase = false;

			switch (type)
			{
				case CompletionType.Table:
				case CompletionType.View:
					subItemsDelegate = new GetSubItemsDelegate(GetTableColumns);
					convertCase = true;
					break;
				case CompletionType.Procedure:
				case CompletionType.Function:
					subItemsDelegate = new GetSubItemsDelegate(GetProceduresParameters);
					break;
			}

			DbListMemberCollection collection = new DbListMemberCollection(subItemsDelegate);
			// Only database entries have no parent; other entries are looked up by parent name.
			collection.HasParent = type != CompletionType.Database;

			IDataReader reader = null;

			int ownersCount = (owners == null) ? 1 : owners.Count;

			for (int i = 0; i < ownersCount; i++)
			{
				CheckCancelRequest();

				try
				{
					string currentSqlText = sqlText;
					string owner = string.Empty;

					if (owners != null)
					{
						owner = ((CodeCompletion)owners[i]).DisplayText;

						// Routine queries take the owner as a string literal, so it is
						// string-quoted. The other queries take a validated name, which is also
						// quoted for tables and views.
						if (getDdl)
						{
							owner = ((MySqlNameConverter)MySqlNameConverter.Instance).DoubleStringQuote(owner);
							currentSqlText = string.Format(currentSqlText, owner);
						}
						else
						{
							string validName = ((SchemaObjectNameConverter)MySqlNameConverter.Instance).Validate(owner, ValidateOptions.MustNotBeDelimited | ValidateOptions.MustBeReal);
							if (convertCase)
								validName = ((MySqlNameConverter)MySqlNameConverter.Instance).DoubleStringQuote(validName, true);

							currentSqlText = string.Format(currentSqlText, validName);
						}

						owner = ((CodeCompletion)owners[i]).Name;
					}

					reader = ExecuteReader(currentSqlText);

					CheckCancelRequest ();

					while (reader.Read())
					{
						// A view's engine is NULL, which GetString does not read.
						if (type == CompletionType.Table && Convert.ToString(reader[1]) == string.Empty)
						{
							continue;
						}

						if (type == CompletionType.View && Convert.ToString(reader[1]) != string.Empty)
						{
							continue;
						}

						CheckCancelRequest ();

						// The raw first column is kept as the display text, while Name holds the
						// validated form used for lookups.
						string displayName = reader.GetString(0);
						
						CodeCompletion item = new CodeCompletion(owner, ((SchemaObjectNameConverter)MySqlNameConverter.Instance).Validate(displayName, ValidateOptions.MustNotBeDelimited | ValidateOptions.MustBeReal), type, null);
						item.DisplayText = displayName;
                        item.ConnectionSupport = ConnectionSupport;
						collection.Add(item);

						CheckCancelRequest ();
					}
				}
				finally
				{
					// The reader is closed after every owner, so a failed query does not leave it
					// open for the next one.
					if (reader != null && !reader.IsClosed)
						reader.Close();
					reader = null;
				}

				CheckCancelRequest ();

				collection.Sort();
			}

			return collection;
		}

		/// <summary>
		/// Loads the columns of a table or view when first needed and adds them to the parent's
		/// members in server order. An error is traced and reported through LoadError, and the
		/// members loaded so far are returned.
		/// </summary>
		private DbListMemberCollection GetTableColumns(CodeCompletion parent)
		{
			MySqlNameConverter nameConverter = MySqlNameConverter.Instance as MySqlNameConverter;
			// The database and table names are joined as "db.table" and quoted together for the
			// SHOW statement.
			string name = nameConverter.DoubleStringQuote(((SchemaObjectNameConverter)nameConverter).Validate(parent.Parent, ValidateOptions.MustNotBeDelimited | ValidateOptions.MustBeReal) + "." + parent.Name, true);
			string sqlText = string.Format("SHOW FULL COLUMNS FROM {0}", name);

			IDataReader reader = null;

			try
			{
				reader = ExecuteReader(sqlText);

				while (reader.Read())
				{
					string columnName = reader.GetString(0);

					// Each column keeps the table's display text as its parent name and a direct
					// link back to the table.
					CodeCompletion cc = new CodeCompletion(parent.DisplayText, ((SchemaObjectNameConverter)MySqlNameConverter.Instance).Validate(columnName, ValidateOptions.MustNotBeDelimited | ValidateOptions.MustNotBeParent | ValidateOptions.MustBeReal), CompletionType.Column, null);
					cc.ParentCompletion = parent;
					parent.AddMember(cc);
				}

				(parent.Members as DbListMemberCollection).Sortable = false;

			}
			catch (Exception exception)
			{
				Tracer.WriteException(exception);
				OnLoadError(new System.Threading.ThreadExceptionEventArgs(exception));
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
					reader.Close();
			}

			return parent.Members as DbListMemberCollection;
		}

		/// <summary>
		/// Reads the routine's param_list and returns a one-item collection holding a copy of the
		/// routine with its parameters. A missing row or NULL list gives an empty parameter array,
		/// and any error returns null, so GetCollection caches nothing.
		/// </summary>
		private DbListMemberCollection GetProceduresParameters(CodeCompletion parent)
		{
			IDataReader reader = null;

			ArrayList parameterList = new ArrayList();

			string sqlText = string.Format("SELECT param_list FROM mysql.proc WHERE type = '{0}' AND LOWER(db) = LOWER('{1}') AND name = '{2}'", (parent.Type == CompletionType.Function)?"FUNCTION":"PROCEDURE", MySqlNameConverter.Instance.DoubleStringQuote(parent.Parent), MySqlNameConverter.Instance.DoubleStringQuote(parent.DisplayText));

			CodeCompletion cc = new CodeCompletion(parent);

			try
			{
				reader = ExecuteReader(sqlText);
				
				if (reader.Read())
				{
					ArrayList paramList = new ArrayList();
					if (reader.GetValue(0) != DBNull.Value)
					{
						byte[] paramListBuffer = (byte[])reader.GetValue(0);

						// The stored bytes are decoded with the default encoding before
						// MySqlProcedure.ParseParamList splits them into parameters.
						MySqlProcedure.ParseParamList(System.Text.Encoding.Default.GetString(paramListBuffer), paramList, null);

						foreach (DbParameter param in paramList)
						{
							string paramDirection = string.Empty;

							switch (param.Direction)
							{
								case ParameterDirection.Input:
									paramDirection = "IN"; break;
								case ParameterDirection.Output:
									paramDirection = "OUT"; break;
                                case ParameterDirection.InputOutput:
                                    paramDirection = "IN OUT"; break;
								case ParameterDirection.ReturnValue:
									// This continue belongs to the foreach, so return-value
									// entries are left out of the list.
									continue;
							}

							DbParameterMember member = new DbParameterMember(param.Name, param.DataType, paramDirection);

							parameterList.Add(member);
						}
					}
				}
			}
			catch (Exception exception)
			{
				parameterList = null;

				Tracer.WriteException(exception);
				OnLoadError(new System.Threading.ThreadExceptionEventArgs(exception));
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
					reader.Close();
			}

			if (parameterList == null)
				return null;
			
			cc.Parameters = new ParameterMember[parameterList.Count];
			parameterList.CopyTo(cc.Parameters);
			
			DbListMemberCollection members = new DbListMemberCollection(false, true);
			members.Add(cc);

			return members;
		}

	}
}
