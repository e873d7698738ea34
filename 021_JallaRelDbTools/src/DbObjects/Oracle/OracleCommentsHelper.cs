/*
 * Builds Oracle queries that read table, view and materialized view comments, and writes COMMENT
 * ON statements for them. GetObjectsQuery picks a format template from the object type, whether
 * the schema is the current user's, and which kinds of comment are wanted. DescribeComments runs
 * that query for one object and hands each row to InitializeCommentFromReader, which stores it as
 * the object's comment or a column's comment. GetCommentsAlter compares two versions of a table
 * through FilterModifiedColumns and passes only the columns whose comment changed to
 * GetCommentsDdl, which writes the statements.
 */
using System.Collections;
using System.Data;
using System.Text;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	public class OracleCommentsHelper
	{
		public static string GetObjectsQuery(IDbTable owner, SchemaType schemaType, string filtered, string filter)
		{
			// Table-level comments are always requested, while column comments are requested only
			// once the column collection has been filled.
			return GetObjectsQuery(owner, schemaType, filtered, filter, true, ((DbObjectCollection)owner.Columns).Filled);
		}

		/// <summary>
		/// Returns null for object types not listed here, and for a view when neither commentMain
		/// nor commentColumn is set. Current-user templates take only the two filter arguments,
		/// while the other templates take the quoted owner first.
		/// </summary>
		private static string GetObjectsQuery(IDbTable owner, SchemaType schemaType, string filtered, string filter, bool commentMain, bool commentColumn)
		{
			string sql = null;
			bool isUser = (schemaType == SchemaType.CurrentUser);
			// A materialized view takes this branch only when the connection supports its own
			// comment query. Otherwise it falls through to the table branch below.
			if (owner.ObjectType == "Materialized View" && owner.ConnectionSupport.IsSupported("SupportsMViewComment"))
			{
				if (isUser)
				{
					sql = string.Format(OracleMetaDataSql.MViewCommentMainUser, filtered, filter);
				}
				else
				{
					sql = string.Format(OracleMetaDataSql.MViewCommentMainCustom, OracleNameConverter.Instance.DoubleStringQuote(owner.Owner), filtered, filter);
				}
			}
			else if (owner.ObjectType == "Table" || owner.ObjectType == "Materialized View" || owner.ObjectType == "Object Table" || owner.ObjectType == "Xml Table")
			{
				if (isUser)
				{
					sql = string.Format(OracleMetaDataSql.TableCommentsUser, filtered, filter, "TABLE");
				}
				else
				{
					sql = string.Format(OracleMetaDataSql.TableCommentsCustom, OracleNameConverter.Instance.DoubleStringQuote(owner.Owner), filtered, filter, "TABLE");
				}
			}
			else if (owner.ObjectType == "View")
			{
				if (isUser)
				{
					// When both kinds of comment are wanted, the table template is reused with the
					// VIEW object type. Otherwise a view-specific template for only columns or
					// only the main comment is chosen.
					if (commentColumn)
					{
						if (commentMain)
						{
							sql = string.Format(OracleMetaDataSql.TableCommentsUser, filtered, filter, "VIEW");
						}
						else
						{
							sql = string.Format(OracleMetaDataSql.ViewCommentColumnsUser, filtered, filter);
						}
					}
					else
					{
						if (commentMain)
						{
							sql = string.Format(OracleMetaDataSql.ViewCommentMainUser, filtered, filter);
						}
					}
				}
				else
				{
					if (commentColumn)
					{
						if (commentMain)
						{
							sql = string.Format(OracleMetaDataSql.TableCommentsCustom, OracleNameConverter.Instance.DoubleStringQuote(owner.Owner), filtered, filter, "VIEW");
						}
						else
						{
							sql = string.Format(OracleMetaDataSql.ViewCommentColumnsCustom, OracleNameConverter.Instance.DoubleStringQuote(owner.Owner), filtered, filter);
						}
					}
					else
					{
						if (commentMain)
						{
							sql = string.Format(OracleMetaDataSql.ViewCommentMainCustom, OracleNameConverter.Instance.DoubleStringQuote(owner.Owner), filtered, filter);
						}
					}

				}
			}

			return sql;
		}

		public static string GetCommentsAlter(IDbTable originalTable, IDbTable modifiedTable, IOptionGroup options)
		{
			GenerateComment generateMainComment = GenerateComment.Never;
			// The main comment is written only when its text differs between the two versions.
			if (originalTable.Comment != modifiedTable.Comment)
			{
				generateMainComment = GenerateComment.Force;
			}

			// With forceGenerate false, only columns whose comment differs are kept, and the keys
			// are the modified columns.
			Hashtable hash = FilterModifiedColumns(originalTable.Columns, modifiedTable.Columns, false);
			return GetCommentsDdl(modifiedTable, generateMainComment, hash.Keys, options);
		}

		public static string GetCommentsDdl(IDbTable dbTable, GenerateComment generateMainComment, ICollection columns, IOptionGroup options)
		{
			// Null options count as including comments, while an explicit false option yields an
			// empty string.
			if (options != null && !(bool)options.GetValue("IncludeComments"))
			{
				return string.Empty;
			}

			StringBuilder sb = new StringBuilder();
			string commentTableType = "TABLE";
			if (dbTable.ObjectType == "Materialized View" && dbTable.ConnectionSupport.IsSupported("SupportsMViewComment"))
			{
				commentTableType = "MATERIALIZED VIEW";
			}

			// Statements are joined by this separator, which stays empty until the first statement
			// is written, so the output has no trailing semicolon. For example, a main comment
			// plus two column comments gives three COMMENT ON statements joined by two ";\r\n".
			string seperator = string.Empty;
			if (generateMainComment != GenerateComment.Never)
			{
				string comment = dbTable.Comment;
				// With GenerateComment.Force an empty comment still yields a statement, which
				// clears the comment in Oracle.
				if (!MiscUtils.IsEmpty(comment) || generateMainComment == GenerateComment.Force)
				{
					string tableName = dbTable.FullName;
					// When the schema prefix option is false, the bare validated name is used.
					// With null options, FullName is kept.
					if (options != null && !(bool)options.GetValue("UseSchemaNamePrefix"))
					{
						tableName = OracleNameConverter.Instance.Validate(dbTable.Name, ValidateOptions.AllowNonuppercasedIdentifiers | ValidateOptions.AllowSystemIdentifiers);
					}
					// Surrounding single quotes are trimmed and inner ones doubled for the SQL
					// literal, so 'it's' becomes it''s.
					sb.AppendFormat("COMMENT ON {0} {1} IS '{2}'", commentTableType, tableName, comment.Trim('\'').Replace("'", "''"));
					seperator = ";\r\n";
				}
			}

			// A null collection means every column with a non-empty comment. An explicit
			// collection emits every listed column, even those with empty comments.
			if (columns == null)
			{
				foreach (OracleColumn column in dbTable.Columns)
				{
					if (!MiscUtils.IsEmpty(column.Comment))
					{
						ContinueGetCommentsDdl(sb, dbTable, column, ref seperator, options);
					}
				}
			}
			else
			{
				foreach (OracleColumn column in columns)
				{
					ContinueGetCommentsDdl(sb, dbTable, column, ref seperator, options);
				}
			}

			return sb.ToString();
		}

		private static void ContinueGetCommentsDdl(StringBuilder sb, IDbTable dbTable, OracleColumn column, ref string seperator, IOptionGroup options)
		{
			string colName = column.FullName;
			// The owner prefix is added when options are null or the prefix option is set.
			if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
			{
				colName = OracleNameConverter.Instance.Validate(dbTable.Owner, ValidateOptions.AllowNonuppercasedIdentifiers | ValidateOptions.AllowSystemIdentifiers) + "." + colName;
			}
			// The separator goes before the statement, so the first statement in the builder gets
			// none.
			sb.AppendFormat("{2}COMMENT ON COLUMN {0} IS '{1}'", colName, column.Comment.Trim('\'').Replace("'", "''"), seperator);

			if (seperator == string.Empty)
			{
				seperator = ";\r\n";
			}
		}

		public static void DescribeComments(IDbTable dbTable, bool main, bool columns)
		{
			// The literal "Y" and the object name, escaped by DoubleStringQuote and wrapped in
			// single quotes, are passed as the two filter arguments.
			string sql = GetObjectsQuery(dbTable, ((DbObject)dbTable).SchemaType, "Y", "'" + OracleNameConverter.Instance.DoubleStringQuote(dbTable.Name) + "'", main, columns);

			IDataReader reader = null;
			// The wait indicator is stopped and the reader closed in the finally block, even when
			// the query throws.
			ServiceManager.Wait.Start();
			try
			{
				reader = QueryHelper.ExecuteReader(dbTable.ConnectionSupport, sql);
				if (reader != null)
				{
					while (reader.Read())
					{
						InitializeCommentFromReader(dbTable, reader);
					}
				}
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}

				ServiceManager.Wait.Stop();
			}
		}

		public static void InitializeCommentFromReader(IDbTable dbTable, IDataReader reader)
		{
			// Each row carries a column name and a comment. An empty column name marks the comment
			// of the object itself.
			string columnName = reader.GetString(reader.GetOrdinal("column_name"));
			string comments = reader.GetString(reader.GetOrdinal("comments"));

			if (MiscUtils.IsEmpty(columnName))
			{
				// Line feeds are widened to CR LF pairs before storing.
				dbTable.Comment = comments.Replace("\n", "\r\n");
			}
			else
			{
				((OracleColumn)dbTable.Columns[columnName]).Comment = comments.Replace("\n", "\r\n");
			}
		}

		/// <returns>Key: modified Column - Value: Original Column as a target</returns>
		private static Hashtable FilterModifiedColumns(IDbColumnCollection originalColumns, IDbColumnCollection modifiedColumns, bool forceGenerate)
		{
			Hashtable modifiedHash = new Hashtable();

			foreach (OracleColumn modColumn in modifiedColumns)
			{
				// Do not check compare condition for renaming columns
				string originalColumnName = modColumn.OldName;
				// A renamed column is looked up by its old name so it still matches its original.
				// Columns with no match in the original collection, such as new ones, are left
				// out.
				if (MiscUtils.IsEmpty(originalColumnName))
				{
					originalColumnName = modColumn.Name;
				}

				OracleColumn originalColumn = originalColumns[originalColumnName] as OracleColumn;
				if (originalColumn != null)
				{
					if (forceGenerate || originalColumn.Comment != modColumn.Comment)
					{
						modifiedHash.Add(modColumn, originalColumn);
					}
				}
			}

			return modifiedHash;
		}
	}
}
