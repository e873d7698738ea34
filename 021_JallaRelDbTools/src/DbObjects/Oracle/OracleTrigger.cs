/*
 * Represents one Oracle trigger: it loads the definition from a data dictionary row, parses its
 * UPDATE OF column list, and writes CREATE, ALTER and RENAME statements. DoDescribe queries the
 * dictionary, fills the object through InitializeFromReader, and then sets m_ObjectExists so that
 * later non-forced describes skip the query. GetObjectState compares the stored last DDL time with
 * the server and clears that flag for any result other than unchanged. GetAlterText compares
 * against an original copy: it renames first, then either rebuilds the whole trigger through
 * GetDdlText when AlterRequired finds a definition change, or only toggles the enabled state.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Data;
using System.ComponentModel;
using JallaRel.Oracle;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	public class OracleTrigger : DbTrigger, IOracleObject, IContainerObject
	{
		/// <summary>
		/// This is Oracle's default referencing clause. ReferencingNames stores it as an empty
		/// string, so it is neither written into DDL nor counted as a difference.
		/// </summary>
		private const string cDefaultRefNames = "REFERENCING NEW AS NEW OLD AS OLD";
		/// <summary>
		/// Body for a new trigger. After whitespace is trimmed it already ends with a semicolon, so
		/// GetDdlText appends none.
		/// </summary>
		private const string cDefaultBody = "BEGIN\r\nEND;\r\n";

		private string baseObjectType = "TABLE";

		private System.DateTime created;
		private bool enabled = true;
		private System.DateTime lastModified;
		private long objectId;
		private string refNames = "";
		private string status = "VALID";
		private StringCollection updateColumns = new StringCollection();
		private string whenClause = "";

		/// <summary>
		/// Set after a successful describe and cleared by GetObjectState when the trigger is no
		/// longer unchanged on the server. A non-forced DoDescribe returns early while it is set.
		/// </summary>
		private bool m_ObjectExists;

		public OracleTrigger(string triggerName, string schema, IDataConnectionSupport connectionSupport) : base(triggerName, "", schema, connectionSupport)
		{
			this.type = this.type + " STATEMENT ";
			base.Body = cDefaultBody;
			ObjectType = "Trigger";
		}

		/// <summary>
		/// Builds a blank trigger first so every field has its default, then overwrites the fields
		/// from the current reader row.
		/// </summary>
		public OracleTrigger(IDataReader reader, IDataConnectionSupport connectionSupport) : this("", "", connectionSupport)
		{
			InitializeFromReader(reader);
		}

		#region DbObject Public Properties

		public override bool CanRename
		{
			get
			{
				// Triggers listed under all objects cannot be renamed.
				return (SchemaType != SchemaType.AllObjects);
			}
		}

		#endregion

		#region Oracle Public Properties

		/// <summary>
		/// ReadOnly and Browsable(false) only control how a property grid shows these values; they
		/// do not stop code from setting them.
		/// </summary>
		[ReadOnly(true)]
		public string BaseObjectType
		{
			get
			{
				return baseObjectType;
			}
			set
			{
				baseObjectType = value;
			}
		}

		[ReadOnly(true)]
		public DateTime Created
		{
			get
			{
				return created;
			}
			set
			{
				created = value;
			}
		}

		[ReadOnly(true)]
		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		[ReadOnly(true)]
		public DateTime Modified
		{
			get
			{
				return lastModified;
			}
			set
			{
				lastModified = value;
			}
		}

		[Browsable(false)]
		public long ObjectId
		{
			get
			{
				return objectId;
			}
		}

		[ReadOnly(true)]
		public string ReferencingNames
		{
			get
			{
				return refNames;
			}
			set
			{
				// Null also maps to the empty string, so the getter never returns null.
				if (value == null || value == cDefaultRefNames)
				{
					refNames = "";
				}
				else
				{
					refNames = value;
				}
			}
		}

		[ReadOnly(true)]
		public string Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}

		[Browsable(false)]
		public StringCollection UpdateColumns
		{
			get
			{
				return updateColumns;
			}
		}

		[ReadOnly(true)]
		public string WhenClause
		{
			get
			{
				return whenClause;
			}
			set
			{
				// The value is normalized on every set, as Body is, so AlterRequired compares
				// normalized text on both sides.
				whenClause = OracleSourceObject.NormalizeSources(value);
			}
		}

		#endregion

		#region DbTrigger Public Properties

		public override string Body
		{
			get
			{
				return base.Body;
			}
			set
			{
				base.Body = OracleSourceObject.NormalizeSources(value);
			}
		}

		public override DbDependency DependencyObject
		{
			get
			{
				// Created on first access and then reused, so it keeps the object id that was
				// loaded at that time.
				if (dependencyObject == null)
					dependencyObject = new OracleDependency(Name, Owner, ObjectType, ObjectId, ConnectionSupport, null);

				return dependencyObject;
			}
		}

		#endregion

		#region Public Methods

		public override object Clone()
		{
			// Created with a null connection and filled by CopyTo.
			OracleTrigger newTrigger = new OracleTrigger("", "", null);

			CopyTo(newTrigger);

			return newTrigger;
		}

		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);
			OracleTrigger newTrigger = (OracleTrigger)o;
			newTrigger.BaseObjectType = BaseObjectType;
			newTrigger.ReferencingNames = ReferencingNames;
			newTrigger.WhenClause = WhenClause;
			newTrigger.Enabled = Enabled;
			// objectId has no setter, so it is copied through the field.
			newTrigger.objectId = objectId;
			newTrigger.Status = Status;
			newTrigger.Created = Created;
			newTrigger.Modified = Modified;
			newTrigger.m_ObjectExists = m_ObjectExists;

			// The target keeps its own collection, and the names are copied into it rather than
			// sharing the source list.
			newTrigger.UpdateColumns.Clear();
			foreach (string columnName in UpdateColumns)
				newTrigger.UpdateColumns.Add(columnName);
		}

		public override bool Equals(object obj)
		{
			if (base.Equals(obj))
			{
				// Beyond base equality, two triggers match only with the same last DDL time and
				// status. GetHashCode stays the base one, which is consistent because this only
				// narrows equality.
				if (Modified.Equals(((OracleTrigger)obj).Modified))
				{
					return Status == ((OracleTrigger)obj).Status;
				}
			}

			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override void Rename(string newName)
		{
			base.Rename(newName);
			// Marks the object as changed locally, so it no longer equals a copy taken before the
			// rename.
			Modified = DateTime.Now;
		}

		public override void InitializeFromReader(IDataReader reader)
		{
			base.InitializeFromReader(reader);

			// The owner is read by position from the first column, and the other values are read
			// by name.
			Owner = reader.GetString(0);
			objectId = reader.GetInt64(reader.GetOrdinal("object_id"));
			Name = reader.GetString(reader.GetOrdinal("trigger_name"));
			Type = reader.GetString(reader.GetOrdinal("trigger_type"));
			string triggeringEvent = reader.GetString(reader.GetOrdinal("triggering_event")).Trim();
			// The event is upper-cased, and each ERROR becomes SERVERERROR.
			Event = triggeringEvent.ToUpper().Replace("ERROR", "SERVERERROR");
			TableOwner = reader.GetString(reader.GetOrdinal("table_owner"));
			// Servers whose version number is below 80000 are not asked for base_object_type and
			// are treated as table triggers.
			BaseObjectType = ConnectionSupport.ServerVersionNumber >= 80000 ? reader.GetString(reader.GetOrdinal("base_object_type")).Trim() : "TABLE";
			TableName = reader.GetString(reader.GetOrdinal("table_name"));
			ReferencingNames = reader.GetString(reader.GetOrdinal("referencing_names"));
			WhenClause = reader.GetString(reader.GetOrdinal("when_clause"));
			// The status column gives the enabled state, while the valid column fills Status.
			Enabled = reader.GetString(reader.GetOrdinal("status")) == "ENABLED";
			Body = reader.GetString(reader.GetOrdinal("trigger_body"));
			Status = reader.GetString(reader.GetOrdinal("valid"));
			object o = reader.GetValue(reader.GetOrdinal("created"));
			Created = (DateTime)o;  // converted to System.DateTime
			o = reader.GetValue(reader.GetOrdinal("last_ddl_time"));
			Modified = (DateTime)o;
			// The description column is scanned for the UPDATE OF column list.
			string triggeringColumns = reader.GetString(reader.GetOrdinal("description"));
			InitUpdateColumns(triggeringColumns);
		}

		/// <summary>
		/// Collects the identifiers that follow "UPDATE ... OF" in the trigger description. Parsing
		/// stops at the first keyword or symbol other than a comma after OF. For example, "UPDATE OF a, b ON t"
		/// gives a and b.
		/// </summary>
		private void InitUpdateColumns(string triggeringColumns)
		{
			// Cleared first so a reload does not keep columns from an earlier row.
			updateColumns.Clear();

			Lexer lex = new Lexer(triggeringColumns, OracleLexem.symbols, OracleLexem.keywords, LexerBehavior.Case1);
			Token tok = lex.GetNextToken();
			bool colsFound = false;
			bool updateKeywordFound = false;

			while (tok.Type != TokenType.EOF)
			{
				switch (tok.Type)
				{
					case TokenType.Identifier:
						if (colsFound)
						{
							// Double quotes are stripped here, and AppendEventClause adds them
							// back when writing DDL.
							updateColumns.Add(tok.ToString().Trim(new char[1]{'"'}));
							break;
						}
						// UPDATE and OF may come as plain words.
						goto default;
					case TokenType.Symbol:
						if (colsFound)
						{
							// After the column list starts, the first symbol token other than a
							// comma ends the scan.
							if (tok.ToString() == ",")
								break;
							return;
						}
						break;
					default:
						// A keyword such as ON ends the column list.
						if (colsFound)
							return;
						if (tok.ToString().ToUpper() == "UPDATE")
						{
							updateKeywordFound = true;
						}
						else if (updateKeywordFound && tok.ToString().ToUpper() == "OF")
						{
							colsFound = true;
						}
						break;
				}

				tok = lex.GetNextToken();
			}
		}

		protected override void DoDescribe(bool force)
		{
			// A non-forced describe skips the query once the trigger is known to exist.
			if (!force && m_ObjectExists) return;

			ServiceManager.Wait.Start();
			try
			{
				string query = string.Empty;

				Hashtable hash = new Hashtable();
				// Connect modes other than Normal use the DBA dictionary query for other schemas.
				bool forceDBAMode = ConnectionSupport != null && ((OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Normal);
				// The current-user query binds only the name, while the other queries also bind
				// the owner.
				if (SchemaType == SchemaType.CurrentUser)
				{
					query = OracleMetaDataSql.TriggerUser;
				}
				else
				{
					query = forceDBAMode ? OracleMetaDataSql.TriggerAllDba : OracleMetaDataSql.TriggerAll;
					hash["owner"] = Owner;
				}
				hash["name"] = Name;

				IDataReader reader = null;
				try
				{
					reader = QueryHelper.ExecuteReader(ConnectionSupport, query, hash);
					// Only the first row is used. If there is no row, NotExistedException is
					// raised after the reader is closed and the wait indicator stopped, and
					// m_ObjectExists is left as it was.
					if (reader.Read())
					{
						InitializeFromReader(reader);
					}
					else
						throw new NotExistedException(Name);
				}
				finally
				{
					if (reader != null && !reader.IsClosed)
					{
						reader.Close();
					}
				}

				// Reached only after a successful load.
				ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Describing);
				m_ObjectExists = true;
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		public override DbObjectState GetObjectState()
		{
			IDataReader reader = null;
			// Stays Deleted when no row matches.
			DbObjectState objectState = DbObjectState.Deleted;
			try
			{
				string sql = @"SELECT o.object_name, o.last_ddl_time, o.status FROM sys.all_objects o 
WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'";
				// The name is matched case-insensitively by lowering both sides, while the owner
				// must match exactly.
				reader = QueryHelper.ExecuteReader(ConnectionSupport,
					string.Format(sql, OracleNameConverter.Instance.DoubleStringQuote(Owner), "TRIGGER", OracleNameConverter.Instance.DoubleStringQuote(Name.ToLower())));
				while (reader.Read())
				{
					// Compares the server's last DDL time with Modified. When there are several
					// rows, the last one decides.
					objectState = (((DateTime)reader.GetValue(1)).Equals(Modified) ? DbObjectState.NotChanged : DbObjectState.Modified);
				}
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}

				// Any state but NotChanged clears the flag so the next describe reloads, and this
				// includes the Deleted default left by a failed query.
				if (objectState != DbObjectState.NotChanged)
				{
					m_ObjectExists = false;
				}
			}

			return objectState;
		}

		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			OracleTrigger originalTrigger = (OracleTrigger)originalObject;

			StringBuilder sb = new StringBuilder(1024);
			// The rename is written first, using the original full name, so the statements that
			// follow refer to the new name.
			if (!(OracleNameConverter.Instance.IsEqual(Name, originalTrigger.Name)))
			{
				sb.Append("ALTER TRIGGER " + originalTrigger.FullName);
				sb.Append(" RENAME TO ");
				sb.Append(OracleNameConverter.Instance.Validate(Name, ValidateOptions.AllowNonuppercasedIdentifiers | ValidateOptions.AllowSystemIdentifiers));
				sb.Append(";\r\n\r\n");
			}
			if (AlterRequired(originalTrigger))
			{
				// A changed definition is written as a full CREATE statement rather than an ALTER.
				sb.Append(GetDdlText(options));

				// Should disable after create
				if (!Enabled)
				{
					// A slash line ends the trigger body before the DISABLE statement, because a
					// newly created trigger is enabled.
					sb.Append("\r\n\r\n/\r\n\r\n");
					sb.Append("ALTER TRIGGER " + FullName + " DISABLE");
					sb.Append(";\r\n\r\n");
				}
			}
			else if (Enabled != originalTrigger.Enabled)
			{
				sb.Append("ALTER TRIGGER " + FullName + (Enabled ? " ENABLE" : " DISABLE") + ";");
			}

			return sb.ToString();
		}

		public override string GetDdlText(IOptionGroup options)
		{
			StringBuilder sb = new StringBuilder(256);
			// Without options, OR REPLACE is used only for a trigger that already exists. With
			// options, the global DDL setting decides, and the passed group is not read for this.
			bool opt_UseCreateOrReplace = (options == null && !IsNotCreated) || (options != null && (bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "UseCreateOrReplace"));

			sb.Append("CREATE ");
			if (opt_UseCreateOrReplace)
				sb.Append("OR REPLACE ");

			bool opt_UseSchemaNamePrefix = (options == null || (bool)options.GetValue("UseSchemaNamePrefix"));
			string name = opt_UseSchemaNamePrefix
				? FullName
				: OracleNameConverter.Instance.Validate(Name, ValidateOptions.AllowNonuppercasedIdentifiers | ValidateOptions.AllowSystemIdentifiers);
			sb.AppendFormat("TRIGGER {0}{1}  ", name, Environment.NewLine);

			string[] tarray;
			// The first word of Type picks the layout. BEFORE EACH ROW adds FOR EACH ROW after the
			// event clause, while AFTER STATEMENT adds none. A second word of EVENT writes a
			// system event on DATABASE or SCHEMA, and INSTEAD adds OF before the event clause.
			tarray = Type.Split(' ');
			if (tarray.Length > 0)
			{
				sb.AppendFormat("{0} ", tarray[0]);

				switch (tarray[0])
				{
					case "AFTER":
					case "BEFORE":
						if (tarray.Length > 1)
						{
							if (tarray[1] == "EVENT")
							{
								sb.AppendFormat("{0} ON ", Event);
								if (BaseObjectType == "DATABASE")
								{
									sb.Append("DATABASE");
								}
								else if (opt_UseSchemaNamePrefix || TableOwner != Owner)
								{
									// The schema name is put in double quotes directly here rather
									// than passed through Validate.
									sb.AppendFormat("\"{0}\".SCHEMA", TableOwner);
								}
								else
								{
									sb.Append("SCHEMA");
								}
							}
							else
							{
								AppendEventClause(sb, opt_UseSchemaNamePrefix);

								// An empty value stands for the default clause, which is left out.
								if (ReferencingNames != "")
								{
									sb.AppendFormat("{0}{1}", Environment.NewLine, ReferencingNames);
								}

								if (tarray[1] == "EACH")
								{
									sb.Append(" FOR EACH ROW");
								}
							}
						}
						break;
					case "INSTEAD":
						sb.Append("OF ");
						AppendEventClause(sb, opt_UseSchemaNamePrefix);
						break;
				}
			}

			// The WHEN condition is wrapped in parentheses on its own line.
			if (whenClause != "")
			{
				sb.AppendFormat("{0}  WHEN ({1})", Environment.NewLine, whenClause);
			}

			// An empty char array trims whitespace, so trailing line breaks do not hide a final
			// semicolon. For example, END;\r\n becomes END; with nothing added, while END becomes
			// END; and an empty body becomes a lone semicolon.
			string body = Body.TrimEnd(new char[] {});
			if (body == string.Empty || body[body.Length - 1] != ';')
			{
				body = body + ';';
			}

			return sb.Append(Environment.NewLine + body).ToString();
		}

		public override string GetRenameText(string newName)
		{
			return string.Format("ALTER TRIGGER {0} RENAME TO {1};", FullName, OracleNameConverter.Instance.Validate(newName, ValidateOptions.AllowNonuppercasedIdentifiers | ValidateOptions.AllowSystemIdentifiers));
		}

		protected override bool IsTableTrigger()
		{
			// Only triggers on tables or views count as table triggers, and the base check must
			// agree as well.
			return ((BaseObjectType == "TABLE" || BaseObjectType == "VIEW") && base.IsTableTrigger());
		}

		protected override string GetOwnerCollectionName()
		{
			// View triggers are filed under the views collection rather than the base default.
			if (BaseObjectType == "VIEW")
				return GlossaryRes.Views;

			return base.GetOwnerCollectionName();
		}

		#endregion

		#region Private Methods

		private void AppendEventClause(StringBuilder sb, bool opt_UseSchemaNamePrefix)
		{
			sb.Append(Event);

			// The OF list is written only when columns were parsed and the event includes UPDATE.
			// For example, the event INSERT OR UPDATE with columns A and B gives INSERT OR UPDATE
			// OF "A", "B" ON the table.
			if (updateColumns.Count > 0 && (Event.ToUpper().IndexOf("UPDATE") > -1))
			{
				// Oracle column needs a double quote delimiter
				sb.Append(" OF ");
				for (int i = 0; i < updateColumns.Count; i++)
				{
					if (i > 0)
						sb.Append(", ");

					sb.AppendFormat("\"{0}\"", updateColumns[i]);
				}
			}

			// The owner prefix is added when the option asks for it or when the table belongs to
			// another schema.
			string on = OracleNameConverter.Instance.Validate(tableName, ValidateOptions.AllowNonuppercasedIdentifiers | ValidateOptions.AllowSystemIdentifiers);
			if (opt_UseSchemaNamePrefix || Owner != TableOwner)
				on = OracleNameConverter.Instance.Validate(TableOwner, ValidateOptions.AllowNonuppercasedIdentifiers | ValidateOptions.AllowSystemIdentifiers) + "." + on;

			sb.AppendFormat(" ON {0}", on);
		}

		private bool AlterRequired(OracleTrigger originalTrigger)
		{
			// Enabled and Status are not part of this test, and GetAlterText handles an enabled
			// change separately.
			bool alterRequired = (
					Body != originalTrigger.Body
					|| Event != originalTrigger.Event
					|| Type != originalTrigger.Type

					|| TableOwner != originalTrigger.TableOwner
					|| TableName != originalTrigger.TableName
					|| ReferencingNames != originalTrigger.ReferencingNames
					|| WhenClause != originalTrigger.WhenClause
					|| UpdateColumns.Count != originalTrigger.UpdateColumns.Count
				);

			// When the counts are equal, the column lists are compared by membership, so
			// reordering alone does not force a rebuild.
			if (!alterRequired)
			{
				foreach (string col in UpdateColumns)
				{
					if (!originalTrigger.UpdateColumns.Contains(col))
						return true;
				}
			}

			return alterRequired;
		}

		#endregion

		#region Async Related Members

		public void CreateChildren(System.Collections.IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// The dependencies and dependents nodes of the cached dependency object become the
			// trigger's children.
			list.Add(DependencyObject.Dependencies);
			list.Add(DependencyObject.Dependents);
		}

		public void ClearChildren()
		{
		}

		#endregion
	}
}
