/*
 * Represents one Oracle trigger as a tree node. It loads the trigger's definition from the sys
 * trigger and object views, rebuilds CREATE and ALTER DDL from the loaded fields, and switches the
 * trigger between enabled and disabled from a context menu. Describe picks a query by the
 * connection's SchemaType and hands the first row to LoadFromReader. LoadFromReader parses type,
 * event, referencing clause, update columns and timestamps into private fields.
 * GenerateCreateScript reads those same fields back, so the values LoadFromReader stores must
 * match what the script builder expects. Rename and the menu toggle run DDL at once and change
 * in-memory state only after it succeeds.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Collections.Specialized;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleTrigger : ProgrammableDbObject
	{
		/// <summary>
		/// Compared with "DATABASE" when scripting an event trigger; any other value scripts the
		/// trigger against a schema.
		/// </summary>
		string _BaseObjectType;
		DateTime _CreationDate;
		bool _EnabledStatus;
		DateTime _ModifiedDate;
		/// <summary>
		/// Held empty when the dictionary reports only the default clause, so GenerateCreateScript
		/// writes no REFERENCING line.
		/// </summary>
		string _ReferencingNames;
		string _ValidString;
		/// <summary>
		/// Filled from the description text by SetUpdateColumns and scripted as an "OF col, ..."
		/// list only for events that contain UPDATE.
		/// </summary>
		StringCollection _UpdateColumns;
		string _WhenClause;
		/// <summary>
		/// Default clause that ReferencingNames stores as empty.
		/// </summary>
		private const string NoReferencingClause = "REFERENCING NEW AS NEW OLD AS OLD";

		/// <summary>
		/// A new trigger starts with this minimal block, so GenerateCreateScript has a non-empty
		/// body whose last character it can check.
		/// </summary>
		const string DefaultBody = "BEGIN\r\nEND;\r\n";

		public OracleTrigger(string name, string owner, IDataConnectionSupport support) : base(name, string.Empty, owner, support)
		{
			_BaseObjectType = "TABLE";
			_EnabledStatus = true;
			_ReferencingNames = string.Empty;
			_ValidString = "VALID";
			_UpdateColumns = new StringCollection();
			_WhenClause = string.Empty;
			_Type += " STATEMENT ";

			base.SetBody(DefaultBody);
			_icon = ResourceStrings.TriggerIcon;
			_objTypeName = ResourceStrings.Trigger;
			_SubGroupIndex = 9;
		}

		/// <summary>
		/// Runs the defaulting constructor first, then overwrites every loaded field from the row;
		/// the reader must already be positioned on a row.
		/// </summary>
		public OracleTrigger(IDataReader reader, IDataConnectionSupport support) : this("","",support)
		{
			LoadFromReader(reader);
		}

		[ReadOnly(true)]
		public string BaseObjectType
		{
			get { return _BaseObjectType; }
			set { _BaseObjectType = value; }
		}

		[ReadOnly(true)]
		public DateTime Created
		{
			get { return _CreationDate; }
			set { _CreationDate = value; }
		}

		[ReadOnly(true)]
		public bool Enabled
		{
			get { return _EnabledStatus; }
			set { _EnabledStatus = value; }
		}

		[ReadOnly(true)]
		public DateTime Modified
		{
			get 
			{ 
				// An untouched trigger has equal creation and DDL times, e.g. both 10:00; it then
				// reports DateTime.MinValue so no modification date is shown.
				if (DateTime.Compare(_ModifiedDate, _CreationDate) == 0)
				{
					return DateTime.MinValue;
				}
				return _ModifiedDate; 
			}
			set { _ModifiedDate = value; }
		}

		[ReadOnly(true)]
		public string ReferencingNames
		{
			get { return _ReferencingNames; }
			// Null and the default clause both become empty; "REFERENCING NEW AS N OLD AS O" is
			// kept as given.
			set { _ReferencingNames = (value == null  || value == NoReferencingClause) ? string.Empty : value; }
		}

		[ReadOnly(true)]
		public string Status
		{
			get { return _ValidString; }
			set { _ValidString = value; }
		}

		[Browsable(false)]
		public StringCollection UpdateColumns
		{
			get { return _UpdateColumns; }
		}

		[ReadOnly(true)]
		public string WhenClause
		{
			get { return _WhenClause; }
			set { _WhenClause = DbScriptHelper.TrimText(value); }
		}

		public override string Body
		{
			get
			{
				return base.GetBody();
			}
			set
			{
				base.SetBody(DbScriptHelper.TrimText(value));
			}
		}

		public override object Clone()
		{
			// The clone starts with no connection support, and CopyTo2 then copies this trigger's
			// state into it.
			OracleTrigger newObject = new OracleTrigger(string.Empty, string.Empty, null);
			this.CopyTo2(newObject);
			return newObject;
		}

		public override void CopyTo(DbObject obj)
		{
			base.CopyTo(obj);

			OracleTrigger dest = (OracleTrigger)obj;
			dest.BaseObjectType = this.BaseObjectType;
			dest.ReferencingNames = this.ReferencingNames;
			dest.WhenClause = this.WhenClause;
			dest.Enabled = this.Enabled;
			dest.Status = this.Status;
			dest.Created = this.Created;
			// This copies the getter's value, so an unmodified trigger's copy stores MinValue, and
			// that still reads back as MinValue.
			dest.Modified = this.Modified;

			// Cleared first so copying twice onto the same target does not duplicate columns.
			dest.UpdateColumns.Clear();
			foreach(string s in _UpdateColumns)
			{
				dest.UpdateColumns.Add(s);
			}
		}

		public override ChildFactory CreateDesigner()
		{
			return new TriggerDesigner();
		}

		protected override void LoadFromReader(IDataReader reader)
		{
			// Column 0 must hold the owner; the current-user query selects user first because
			// user_triggers has no owner column.
			Owner = reader.GetString(0);
			Name = reader.GetString(reader.GetOrdinal("trigger_name"));
			SetTriggerType(reader.GetString(reader.GetOrdinal("trigger_type")));
			SetEvent(reader.GetString(reader.GetOrdinal("triggering_event")));
			SetSchemaName(reader.GetString(reader.GetOrdinal("table_owner")));

			// base_object_type is read only when the server version number is at least 80000;
			// otherwise the trigger is treated as on a table.
			if (((OracleDataConnectionSupport)ConnectionSupport).ServerVersionNumber >= 80000)
			{
				BaseObjectType = reader.GetString(reader.GetOrdinal("base_object_type")).Trim();
			}
			else
			{
				BaseObjectType = "TABLE";
			}
			SetBaseNodeName(reader.GetString(reader.GetOrdinal("table_name")));
			ReferencingNames = reader.GetString(reader.GetOrdinal("referencing_names"));
			WhenClause = reader.GetString(reader.GetOrdinal("when_clause"));
			// Only the exact text "ENABLED" gives true; "DISABLED" or any other text gives false.
			Enabled = reader.GetString(reader.GetOrdinal("status")) == "ENABLED";
			SetBody(reader.GetString(reader.GetOrdinal("trigger_body")));
			
			// Comes from all_objects.status, aliased as valid in Describe's queries.
			Status = reader.GetString(reader.GetOrdinal("valid"));

			object dt = reader.GetValue(reader.GetOrdinal("created"));
			// The direct casts need non-null dates in created and last_ddl_time; a null would
			// throw here.
			Created = (DateTime)dt;
			dt = reader.GetValue(reader.GetOrdinal("last_ddl_time"));
			Modified = (DateTime)dt;

			string description = reader.GetString(reader.GetOrdinal("description"));
			SetUpdateColumns(description);
			// An INVALID trigger gets overlay 130; any other status clears the overlay with -1.
			if (Status == "INVALID")
			{
				OverlayIndex = 130;
			}
			else
			{
				OverlayIndex = -1;
			}
		}

		/// <summary>
		/// Scans the description for the UPDATE OF column list. The word UPDATE arms the `of` flag,
		/// and a later OF word starts collecting. While collecting, each Delim token is added with
		/// its double quotes trimmed, and the next Word token ends the scan. Tokens of any other
		/// type are skipped. Example: UPDATE, OF, Delim "A", Delim "B", then the word ON gives A
		/// and B. With no UPDATE ... OF pair the list stays empty.
		/// </summary>
		private void SetUpdateColumns(string description)
		{
			_UpdateColumns.Clear();
			SqlTokenizer scan = new SqlTokenizer(description, SqlSyntax.OpenIdentifierDelimiters, SqlSyntax.CloseIdentifierDelimiters, SqlTokenizerOptions.StringDelimiter | SqlTokenizerOptions.FormatString | SqlTokenizerOptions.StringEscape | SqlTokenizerOptions.SkipComments);
			SqlToken token = scan.NextToken(); 
			bool process = false;
			bool of = false;
			while (token.Type != SqlTokenType.End)
			{
				switch (token.Type)
				{
					case SqlTokenType.Delim:
						if (process)
						{
							_UpdateColumns.Add(token.Value.Trim('"'));
						}
						break;
					case SqlTokenType.Word:
						if (process)
						{
							return;
						}
						if (token.Value.ToUpper() == "UPDATE")
						{
							of = true;
						} 
						else if ((of) && (token.Value.ToUpper() == "OF"))
						{
							process = true;
						}
						break;
				}
				token = scan.NextToken();
			}
		}


		/// <summary>
		/// The wait indicator wraps the whole load. CurrentUser reads user_triggers with user as
		/// owner. Every other schema type reads all_triggers filtered by :owner. If no row comes
		/// back, the fields keep their old values, but the change event still fires.
		/// </summary>
		public override void Describe()
		{
			ServiceManager.Wait.Start();
			try
			{
				CommandAccessor cmd = (CommandAccessor)ConnectionSupport.CreateCommand(string.Empty);
				switch (((OracleDataConnectionSupport)ConnectionSupport).SchemaType)
				{
					case SchemaType.CurrentUser:
						cmd.CommandText = @"SELECT user, t.*, o.status as valid, o.created, o.last_ddl_time FROM sys.user_triggers t, " +
							@" (SELECT status, created, last_ddl_time, object_name from sys.all_objects WHERE OBJECT_TYPE = 'TRIGGER' AND owner = user AND object_name = :name) o WHERE t.trigger_name = :name";
						break;
					default:
						cmd.CommandText = @"SELECT t.*, o.status as valid, o.created, o.last_ddl_time FROM sys.all_triggers t, " +
							@"(SELECT status, created, last_ddl_time, object_name from sys.all_objects WHERE OBJECT_TYPE = 'TRIGGER' AND owner = :owner AND object_name = :name) o WHERE t.owner = :owner AND t.trigger_name = :name";
						((OracleParameter)cmd.Parameters["owner"]).Value = Owner;
						break;
				}
				((OracleParameter)cmd.Parameters["name"]).Value = Name;
				
				IDataReader reader = null;
				try
				{
					reader = cmd.ExecuteReader();
					if (reader.Read())
					{
						LoadFromReader(reader);
					}
				}
				finally
				{
					// Closing in finally releases the reader even when LoadFromReader throws on a
					// bad row.
					if (reader != null && !reader.IsClosed)
					{
						reader.Close();
					}
				}
				ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Matches the name case-insensitively by lowercasing both sides, while the owner must
		/// match exactly; any returned row means the trigger exists.
		/// </summary>
		public override bool ExistsInDatabase()
		{	
			IDataReader reader = null;
			bool exists = false;
			try
			{
				CommandAccessor cmd = (CommandAccessor)ConnectionSupport.CreateCommand(string.Empty);
				cmd.CommandText = "SELECT object_name FROM sys.all_objects o WHERE o.owner = :owner AND o.object_type = 'TRIGGER' AND LOWER(o.object_name) = :name";
				((OracleParameter)cmd.Parameters["owner"]).Value = Owner;
				((OracleParameter)cmd.Parameters["name"]).Value = Name.ToLower();
				reader = cmd.ExecuteReader();
				while(reader.Read())
				{
					exists = true;
				}
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
				}
			}
			return exists;
		}

		/// <summary>
		/// A rename, judged by IdentifierQuoter's comparison, is the only change scripted
		/// separately. The RENAME statement is ended with ";" and a blank line, then the full DDL
		/// from GetDdl follows.
		/// </summary>
		public override string GenerateAlterScript(DbObject original)
		{
			OracleTrigger origTrigger = (OracleTrigger)original;
			StringBuilder sb = new StringBuilder(1024);
			int changes = 0;
			if (!IdentifierQuoter.Instance.IdentifiersEqual(this.Name, origTrigger.Name))
			{
				sb.Append("ALTER TRIGGER " + origTrigger.FullName);
				sb.Append(" RENAME TO ");
				sb.Append(IdentifierQuoter.Instance.FormatName(this.Name));
				changes += 1;
			}

			if (changes > 0)
			{
				sb.Append(";\r\n\r\n");
			}
			sb.Append(this.GetDdl());
			return sb.ToString();
		}

		/// <summary>
		/// OR REPLACE is added only for a trigger that already exists. The first word of the
		/// trigger type is written as-is and picks the layout. "BEFORE EACH ROW" gives an event
		/// declaration, optional REFERENCING and FOR EACH ROW. "AFTER EVENT" gives "event ON
		/// DATABASE" or "ON \"schema\".SCHEMA". "INSTEAD OF" writes INSTEAD, then OF and the event
		/// declaration. Any other first word is written alone.
		/// </summary>
		public virtual string GenerateCreateScript()
		{
			StringBuilder sb = new StringBuilder(256);
			sb.Append("CREATE ");
			if (!(this.IsNotCreated))
			{
				sb.Append("OR REPLACE ");
			}

			sb.AppendFormat("TRIGGER {0}{1}  ", FullName, Environment.NewLine);

			string[] typeTokens = GetTriggerType().Split(' ');
			if (typeTokens.Length > 0)
			{
				sb.AppendFormat("{0} ", typeTokens[0]);
				switch(typeTokens[0])
				{
					case "AFTER":
					case "BEFORE":
						if (typeTokens.Length > 1)
						{
							if (typeTokens[1] == "EVENT")
							{
								sb.AppendFormat("{0} ON ", GetEvent());
								if (_BaseObjectType  == "DATABASE")
								{
									sb.Append("DATABASE");
								}
								else
								{
									sb.AppendFormat("\"{0}\".SCHEMA", GetSchemaName());	
								}
								// Leaves the switch, so event triggers never get a REFERENCING or
								// FOR EACH ROW clause.
								break;
							}
							else
							{
								AppendBaseEventDeclaration(sb);
								if (_ReferencingNames != string.Empty)
								{
									sb.AppendFormat("{0}{1}", Environment.NewLine, _ReferencingNames);
								}
								if (typeTokens[1] == "EACH")
								{
									sb.Append(" FOR EACH ROW");
								}
							}
						}
						break;
					case "INSTEAD":
						sb.Append("OF ");
						AppendBaseEventDeclaration(sb);
						break;
				}
			}

			if (_WhenClause != string.Empty)
			{
				sb.AppendFormat("{0}  WHEN ({1})", Environment.NewLine, _WhenClause);
			}

			// The body must have at least one non-whitespace character, because its last character
			// is read; "BEGIN NULL; END" becomes "BEGIN NULL; END;".
			string triggerBody = Body.TrimEnd();
			if (triggerBody[triggerBody.Length - 1] != ';')
			{
				// End with ';'
				triggerBody += ";";
			}

			sb.AppendFormat("{0}{1}", Environment.NewLine, triggerBody);
			return sb.ToString();
		}

		/// <summary>
		/// Example: event "INSERT OR UPDATE" with columns A and B gives INSERT OR UPDATE OF "A",
		/// "B" ON "S"."T". Without UPDATE in the event, or with no columns, the OF list is left
		/// out.
		/// </summary>
		private void AppendBaseEventDeclaration(StringBuilder sb)
		{
			sb.Append(GetEvent());
			if (this._UpdateColumns.Count > 0 && GetEvent().ToUpper().IndexOf("UPDATE") > -1)
			{
				sb.Append(" OF ");
				for (int i = 0; i < _UpdateColumns.Count; i++)
				{
					if (i > 0)
					{
						sb.Append(", ");
					}
					sb.AppendFormat("\"{0}\"", _UpdateColumns[i]);
				}
			}
			sb.AppendFormat(" ON \"{0}\".\"{1}\"", GetSchemaName(), _BaseNodeName);
		}

		/// <summary>
		/// Sends the opposite of the current state as DDL. Enabled flips, and listeners are told,
		/// only if the statement succeeds. A failure is shown to the user and the state stays as it
		/// was.
		/// </summary>
		private void onMenuItemClick(Object sender, EventArgs e)
		{
			string sql;
			if (this.Enabled)
			{
				sql = string.Format("ALTER TRIGGER {0} {1}", FullName, "DISABLE");
			}
			else
			{
				sql = string.Format("ALTER TRIGGER {0} {1}", FullName, "ENABLE");
			}

			ServiceManager.Wait.Start();
			try
			{
				try
				{
					ConnectionSupport.ExecuteNonQuery(sql);
					this.Enabled = !this.Enabled;
					ServiceManager.DbObjectEvents.OnDbObjectChanged(this);
					ServiceManager.Output.OutputString(string.Format(UiStrings.TriggerStatusChangedMessage, FullName));
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Uses an exact, case-sensitive name check. FullName is read while Name still holds the
		/// old value, and Name changes only after the ALTER succeeds; a failure propagates with
		/// Name unchanged.
		/// </summary>
		public override void Rename(string newName)
		{
			if (this.Name != newName)
			{
				string sql = string.Format("ALTER TRIGGER {0} RENAME TO {1}", FullName, IdentifierQuoter.Instance.FormatName(newName));
				ConnectionSupport.ExecuteNonQuery(sql);
				this.Name = newName;
			}
		}

		[Browsable(false)]
		public override string Text
		{
			get 
			{
				// Only in AllObjects mode is the node text prefixed with the owner, since triggers
				// of several owners appear together there.
				if (((OracleDataConnectionSupport)ConnectionSupport).SchemaType == SchemaType.AllObjects)
				{
					return Owner + "." + base.Name;
				}
				return base.Name;
			}
		}

		public override bool IsCurrentUserScope()
		{
			// True for both CurrentUser and CustomUser.
			return ((OracleDataConnectionSupport)this.ConnectionSupport).SchemaType != SchemaType.AllObjects;	
		}

		public override ContextMenuItem[] GetContextMenuItems()
		{	
			ContextMenuItem[] parentItems = base.GetContextMenuItems();
			int parentSize = parentItems.Length;

			// The parent items are shifted to start at index 1, so the Enable/Disable item always
			// comes first; its label follows the current state, while both labels use the same
			// handler.
			ContextMenuItem[] menuItems = new ContextMenuItem[parentSize + 1];

			parentItems.CopyTo(menuItems, 1);

			if (_EnabledStatus) 
			{
				menuItems[0] = new ContextMenuItem(UiStrings.Disable, new EventHandler(this.onMenuItemClick));
			}
			else 
			{
				menuItems[0] = new ContextMenuItem(UiStrings.Enable, new EventHandler(this.onMenuItemClick));
			}
			return menuItems;
		}
	}
}
