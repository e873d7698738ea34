/*
 * Models a MySQL view: it loads metadata, SQL text and column list from the server and generates
 * CREATE, RENAME and DROP statements. When the server supports information_schema, one joined
 * query over tables and views supplies name, status, check option, definition, definer and
 * security. Otherwise SHOW TABLE STATUS gives name and status, and SHOW CREATE VIEW text is cut
 * and reformatted to recover the SELECT and check option. DoAlter builds the CREATE statement for
 * both new DDL and alterations.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using JallaRel.DbTools;
using JallaRel.DbTools.Security.MySql;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.DbObjects.MySql
{
	public class MySqlView : DbView, IMySqlSequrityContext
	{
		bool cascaded;
		string definer;
		SqlSecurity security;

		/// <summary>
		/// The definer starts as "CURRENT_USER" only when the server supports the view DEFINER
		/// clause; otherwise it stays null.
		/// </summary>
		public MySqlView(string viewName, string owner, IDataConnectionSupport connectionSupport)
			: base(viewName, owner, connectionSupport)
		{
			if (ConnectionSupport.IsSupported("SupportsViewDefinerClause"))
			{
				definer = "CURRENT_USER";
			}
		}
		
		/// <summary>
		/// Fills the view from a metadata row; readText decides whether the view definition is read
		/// into Sql.
		/// </summary>
		public MySqlView(IDataReader reader, string Owner, IDataConnectionSupport connectionSupport, bool readText)
			: this("", Owner, connectionSupport)
		{
			InitializeFromReader(reader, readText);
		}
 
		[System.ComponentModel.Browsable(false)]
		public bool Cascaded
		{
			get { return cascaded; }
			set { cascaded = value; }
		}

		[System.ComponentModel.Browsable(false)]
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

		[System.ComponentModel.Browsable(false)]
		public override bool CanRename
		{
			// Renaming is offered only when the server version number is at least 50014.
			get { return ConnectionSupport.ServerVersionNumber >= 50014; }
		}

		/// <summary>
		/// Copies the MySQL-specific settings after the base state; o must be a MySqlView.
		/// </summary>
		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);
			MySqlView view = (MySqlView)o;
			view.Cascaded = Cascaded;
			view.Security = Security;
			view.Definer = Definer;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
 
		/// <summary>
		/// Equal only when the base comparison holds and check-option mode, security and definer
		/// also match; GetAlterText uses this to return "" for unchanged views.
		/// </summary>
		public override bool IsEqual(DbView view)
		{
			bool result = base.IsEqual(view);
			if (result)
			{
				MySqlView myView = (MySqlView)view;
				result = myView.Cascaded == Cascaded &&
					myView.Security == Security &&
					myView.Definer == Definer;
			}
			return result;
		}

		/// <summary>
		/// The comment column holds "view" for a usable view; any other text marks it INVALID. The
		/// result is Modified when that status differs from the stored one, NotModified when it
		/// matches, and Deleted when no row is found. The new status is stored for the next call.
		/// </summary>
		public override DbObjectState GetObjectState()
		{
			IDataReader reader = null;
			DbObjectState result = DbObjectState.Deleted;
			try
			{
				string sql = String.Empty;
				string fieldName = "TABLE_COMMENT";
				if (ConnectionSupport.IsSupported("SupportsInformationSchema"))
					sql = String.Format("SELECT * FROM information_schema.tables " +
						"WHERE LOWER(table_schema) = LOWER('{0}') AND " +
						"LOWER(table_name) = LOWER('{1}') ORDER BY table_name",
						MySqlNameConverter.Instance.DoubleStringQuote(Owner),
						MySqlNameConverter.Instance.DoubleStringQuote(Name));
				else
				{
					sql = String.Format("SHOW TABLE STATUS FROM {0} LIKE '{1}'",
								MySqlNameConverter.Instance.Validate(Owner, ValidateOptions.QuoteAll),
							MySqlNameConverter.Instance.DoubleStringQuote(Name));
					fieldName = "Comment";
				}
				reader = QueryHelper.ExecuteReader(ConnectionSupport, sql);
				if (reader.Read())
				{
					string stat = reader.GetString(reader.GetOrdinal(fieldName));
					if (String.Compare(stat, "view", true) != 0)
						stat = "INVALID";
					else
						stat = "VALID";
					if (status != stat)
						result = DbObjectState.Modified;
					else
						result = DbObjectState.NotModified;

					status = stat;
				}
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
			return result;
		}

		public override void InitializeFromReader(IDataReader reader)
		{
			InitializeFromReader(reader, false);
		}
		
		/// <summary>
		/// Column names differ by source: Name/Comment for SHOW TABLE STATUS,
		/// TABLE_NAME/TABLE_COMMENT plus view columns for information_schema.
		/// </summary>
		public void InitializeFromReader(IDataReader reader, bool readText)
		{
			base.InitializeFromReader(reader);
			if (!ConnectionSupport.IsSupported("SupportsInformationSchema"))
			{
				Name = reader.GetString(reader.GetOrdinal("Name"));
				string stat = reader.GetString(reader.GetOrdinal("Comment"));
				if (String.Compare(stat, "view", true) == 0)
					status = "VALID";
				else
					status = "INVALID";
			}
			else
			{
				Name = reader.GetString(reader.GetOrdinal("TABLE_NAME"));
				string stat = reader.GetString(reader.GetOrdinal("TABLE_COMMENT"));
				if (String.Compare(stat, "view", true) == 0)
					status = "VALID";
				else
					status = "INVALID";
				stat = reader.GetString(reader.GetOrdinal("CHECK_OPTION"));
				
				// A CHECK_OPTION of NONE disables the check option; CASCADED sets Cascaded, and
				// any other value leaves a local check.
				CheckOption = (String.Compare(stat, "NONE", true) != 0);
				Cascaded = (String.Compare(stat, "CASCADED", true) == 0);
				
				if (readText)
					Sql = reader.GetString(reader.GetOrdinal("VIEW_DEFINITION"));
				
				// Definer and security columns are read only when the server reports view-definer
				// support.
				if (ConnectionSupport.IsSupported("SupportsViewDefiner"))
				{
					Definer = reader.GetString(reader.GetOrdinal("DEFINER"));
					stat = reader.GetString(reader.GetOrdinal("SECURITY_TYPE"));
					Security = (String.Compare(stat, "INVOKER", true) == 0) ? SqlSecurity.Invoker : SqlSecurity.Definer;
				}
			}
		}

		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			MySqlView originalView = originalObject as MySqlView;
			// Changed views are rewritten with CREATE OR REPLACE, preceded by a RENAME when the
			// full name differs.
			if (!IsEqual(originalView))
				return DoAlter((MySqlView)originalObject);
			else
				return String.Empty;
		}

		/// <summary>
		/// With no original view, DoAlter writes a plain CREATE without OR REPLACE.
		/// </summary>
		public override string GetDdlText(IOptionGroup options)
		{
			return DoAlter(null);
		}
		
		public override string GetRenameText(string newName)
		{
			return String.Format("RENAME TABLE {0} TO {1}.{2};",
			                     FullName,
			                     MySqlNameConverter.Instance.Validate(Owner),
			                     MySqlNameConverter.Instance.Validate(newName, ValidateOptions.QuoteAll));
		}

		public override string GetDropText(IOptionGroup options)
		{
			return "DROP VIEW " + FullName + " CASCADE;";
		}
		
		/// <summary>
		/// Re-describes this view with force only when the given view already has its general
		/// information filled; dbObject must be a MySqlView.
		/// </summary>
		public override void DescribeAs(IDbObject dbObject)
		{
			MySqlView view = (MySqlView)dbObject;
			if (view.generalFilled)
				DoDescribe(true);
		}

		/// <summary>
		/// Reads columns with SHOW FULL COLUMNS, one MySqlColumn per row. Cancellation is checked
		/// after the query and before each row, and throws OperationAbortedException.
		/// </summary>
		protected override void CreateColumns(IList list, IDbCommandWrapper command, SchemaType schemaType,
		                                      IAsyncOperation asyncOperation)
		{
			IDataReader dr = null;
			try
			{
				String cmdText = String.Format("SHOW FULL COLUMNS FROM {0}", MySqlNameConverter.Instance.DoubleStringQuote(FullName, true));
				dr = QueryHelper.ExecuteReader(ConnectionSupport, command as IDbCommand, cmdText);
				if (asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				if (dr != null)
				{
					while (dr.Read())
					{
						if (asyncOperation != null && asyncOperation.CancelRequested)
							throw new OperationAbortedException();

						MySqlColumn col = new MySqlColumn(dr, this);
						list.Add(col);
					}
				}
			}
			finally 
			{ 
				if (dr != null && dr.IsClosed == false) dr.Close(); 
			}
		}

		// Column comments come with SHOW FULL COLUMNS (MySqlColumn); no comment query is run.
		protected override void InternalCreateComments(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
		}

		protected override void DoDescribe(bool force)
		{
			ServiceManager.Wait.Start();
			try
			{
				try
				{
					bool isSqlEmpty = false;
					// General information is fetched when forced or not yet filled. It counts as
					// filled only if SQL text was found, so an empty result is retried next time.
					if (force || generalFilled == false)
					{
						DescribeOpenGeneralInformation();
						isSqlEmpty = Sql == String.Empty;
						if (!isSqlEmpty)
							generalFilled = true;
					}
					// Columns are loaded and the cache marked complete before the empty-SQL error
					// is raised, so the column list is available even for a view without text.
					Columns.CreateChildren(null, null, force, SchemaType, null);
					ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Complete);
					if (isSqlEmpty)
						throw new DbToolsException(MySqlSR.ViewSqlIsEmpty);
				}
				catch (System.Data.Common.DbException)
				{
					// Database errors are swallowed only when general information was filled
					// earlier; otherwise they propagate.
					if (!generalFilled) throw;
				}
			}
			finally { ServiceManager.Wait.Stop(); }
		}
		
		void DescribeOpenGeneralInformation()
		{
			IDataReader reader = null;
			string sql;
			bool IsSupportsInformationSchema;
			try
			{
				IsSupportsInformationSchema = ConnectionSupport.IsSupported("SupportsInformationSchema");
				if (IsSupportsInformationSchema)
					sql = String.Format("SELECT * FROM information_schema.tables AS t LEFT JOIN information_schema.views AS v " +
						"ON (t.table_schema = v.table_schema AND t.table_name = v.table_name) " +
						"WHERE LOWER(t.table_schema) = LOWER('{0}') AND LOWER(t.table_name) = LOWER('{1}') " +
						"ORDER BY t.table_name",
						MySqlNameConverter.Instance.DoubleStringQuote(Owner),
						MySqlNameConverter.Instance.DoubleStringQuote(Name));
				else
				{
					sql = String.Format("SHOW TABLE STATUS FROM {0} LIKE '{1}'",
								MySqlNameConverter.Instance.Validate(Owner, ValidateOptions.QuoteAll),
							MySqlNameConverter.Instance.DoubleStringQuote(Name));
				}
				reader = QueryHelper.ExecuteReader(ConnectionSupport, sql);
				// Without information_schema, SHOW TABLE STATUS also lists tables, so a row that
				// is a table throws NotExistedException like a missing row.
				if (reader.Read() == false || (!IsSupportsInformationSchema && MySqlDatabase.IsTable(ConnectionSupport, reader)))
					throw new NotExistedException(Name);
				InitializeFromReader(reader, true);
			}
			finally
			{
				if (reader != null && reader.IsClosed == false)
					reader.Close();
			}
			// With information_schema the joined query already supplied the definition and check
			// option, so the SHOW CREATE VIEW step is skipped.
			if (ConnectionSupport.IsSupported("SupportsInformationSchema"))
				return;
			reader = null;

			checkOption = false;
			string viewText = String.Empty;
			try
			{
				reader = QueryHelper.ExecuteReader(ConnectionSupport, String.Format("SHOW CREATE VIEW {0}", FullName));
				while (reader.Read())
				{
					// Column 1 holds the CREATE VIEW statement; if several rows come back, the
					// last one wins.
					viewText = reader.GetString(1);
				}
			}
			finally
			{
				if (reader != null && reader.IsClosed == false)
					reader.Close();
			}

			if (viewText == "")
				return;

			//remove create view statement
			int i = viewText.ToLower().IndexOf(" as select ") + 4;
			viewText = viewText.Substring(i);

			//format string
			int j = 7;
			// Offset 7 is just past "select ", so the first column starts on a tab-indented new
			// line; each comma is then followed by a new line and a tab.
			viewText = viewText.Insert(j, "\r\n\t");
			while (true)
			{
				j = viewText.IndexOf(",", j + 1);
				if (j == -1)
					break;
				viewText = viewText.Insert(j + 1, "\r\n\t");
			}

			// Only the last " from " and " where " get line breaks. The break lands before the
			// keyword, and a new line plus tab lands after it.
			j = viewText.LastIndexOf(" from ");
			if (j >= 0)
			{
				viewText = viewText.Insert(j + 1, "\r\n");
				viewText = viewText.Insert(j + 7, "\r\n\t");
			}
			j = viewText.LastIndexOf(" where ");
			if (j >= 0)
			{
				viewText = viewText.Insert(j + 1, "\r\n");
				viewText = viewText.Insert(j + 8, "\r\n\t");
			}

			bool local = false;
			string stlimode;
			stlimode = viewText.ToLower();
			// Searches for "with check", then "with cascaded", then "with local"; only the last
			// case clears cascaded. For "... WITH LOCAL CHECK OPTION", checkOption becomes true,
			// cascaded false, and the text from that point on is removed from Sql.
			int u = stlimode.IndexOf("with check", 0);
			if (u == -1)
			{
				u = stlimode.IndexOf("with cascaded", 0);
				if (u == -1)
				{
					u = stlimode.IndexOf("with local", 0);
					local = true;
				}
			}
			if (u > -1)
			{
				checkOption = true;
				cascaded = (!local);
				viewText = viewText.Remove(u, viewText.Length - u);
			}

			Sql = viewText;
		}

		/// <summary>
		/// Builds one CREATE VIEW statement ending with ";". The local alter flag is true only when
		/// oldView is null and then suppresses OR REPLACE. The SQL is indented by a tab on every
		/// line and trailing whitespace is trimmed before the optional WITH CASCADED or WITH LOCAL
		/// CHECK OPTION.
		/// </summary>
		string DoAlter(MySqlView oldView)
		{
			bool alter = (oldView == null);
			System.Text.StringBuilder sb = new StringBuilder(256);

			string name = FullName;
			if (!alter)
			{
				string oldName = oldView.FullName;
				if (name != oldName)
					sb.Append("RENAME TABLE " + oldName + " TO " + name + ";");
			}

			if (sb.Length > 0)
				sb.Append(Environment.NewLine);
			sb.Append("CREATE ");
			if (!alter)
				sb.Append("OR REPLACE ");
			sb.Append(Environment.NewLine);
			sb.Append("\tALGORITHM = UNDEFINED");
			// DEFINER is written only for DEFINER security, and SQL SECURITY only when the server
			// supports the definer clause.
			if (ConnectionSupport.IsSupported("SupportsViewDefinerClause"))
			{
				if (security == SqlSecurity.Definer)
				{
					sb.Append(Environment.NewLine).Append("\tDEFINER = " + MySqlUserHelper.ValidateName(Definer));
				}
				sb.Append(Environment.NewLine).Append("\tSQL SECURITY " + (Security == SqlSecurity.Definer ? "DEFINER" : "INVOKER"));
			}
			sb.Append(Environment.NewLine).Append("VIEW " + name);
			sb.Append("\r\nAS\r\n");
			sb.Append(("\t" + Sql.Replace("\r\n", "\r\n\t")).TrimEnd());

			if (CheckOption == true)
			{
				sb.Append("\r\nWITH ");
				if (Cascaded)
				{
					sb.Append("CASCADED");
				}
				else
				{
					sb.Append("LOCAL");
				}
				sb.Append(" CHECK OPTION");
			}
			return sb.Append(";").ToString();
		}
		
		public override System.Object Clone()
		{
			MySqlView view = new MySqlView(Name, Owner, ConnectionSupport);
			CopyTo(view);
			return view;
		}
	}
}
