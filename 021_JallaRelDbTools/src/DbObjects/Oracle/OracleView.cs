/*
 * Represents an Oracle view: it loads the view's definition, columns, triggers and comments from
 * the Oracle data dictionary, and builds CREATE, ALTER, DROP and rename scripts for it. Loading is
 * keyed by group names ("ViewOptions", "Column", "Trigger", "Comment"). GetObjectsQuery builds the
 * query text for a group, and CreateSchemaObjects sends the resulting reader to the matching Fill
 * method. DescribeGeneral reads the view row with its source text into viewSql.
 * DescribeAdvancedOptions then moves that text into Sql and cuts any trailing WITH CHECK / WITH
 * READ ONLY clause off into flags, which GetDdlText later uses to rebuild the clause. The
 * describing counter and the generalFilled and columnCommentsFilled flags are shared state that
 * decide whether a describe step runs again.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Text;
using JallaRel.Common;
using JallaRel.Oracle;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{

	/// <summary>
	/// Summary description for OracleView.
	/// </summary>
	public class OracleView : DbView, IOracleObject
	{
		#region Public properties

		/// <summary>
		/// Gets the unique id of the object.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public long ObjectId
		{
			// Set only from the reader's third column in InitializeFromReader, or by CopyTo during
			// cloning.
			get { return objectId; }
		}

		/// <summary>
		/// Gets or sets the constraint option for the view (if any).
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public string Constraint
		{
			get { return constraint; }
			set { constraint = value; }
		}

		/// <summary>
		/// Gets or sets the creation date of the view.
		/// </summary>
		[ReadOnly(true)]
		public DateTime Created
		{
			get { return created; }
			set { created = value; }
		}

		/// <summary>
		/// Gets or sets a boolean indicating if the view was created
		/// using the force option.
		/// </summary>
		[ReadOnly(true)]
		public bool Force
		{
			get { return force; }
			set { force = value; }
		}

		/// <summary>
		/// Gets or sets the last modification date of the view.
		/// </summary>
		[ReadOnly(true)]
		public DateTime Modified
		{
			get { return modified; }
			set { modified = value; }
		}

		/// <summary>
		/// Gets or sets the oid of the view.
		/// </summary>
		[ReadOnly(true)]
		public string OidText
		{
			get { return oidText; }
			set { oidText = value; }
		}

		/// <summary>
		/// Gets or sets a boolean indicating whether the view is read only.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public new bool ReadOnly
		{
			get { return base.ReadOnly; }
			set { base.ReadOnly = value; }
		}

		/// <summary>
		/// Gets or sets a boolean indicating whether the view has
		/// restrictions around it.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public bool Restriction
		{
			get { return restriction; }
			set { restriction = value; }
		}

		/// <summary>
		/// Gets the associated triggers.
		/// </summary>
		[Browsable(false)]
		public DbObjectCollection Triggers
		{
			get { return triggers; }
		}

		/// <summary>
		/// Gets or sets the associated type of the view.
		/// </summary>
		[ReadOnly(true)]
		public string TypeText
		{
			get { return typeText; }
			set { typeText = value; }
		}

		/// <summary>
		/// Gets or sets the user to which the view belongs.
		/// </summary>
		[ReadOnly(true)]
		public string ViewTypeOwner
		{
			get { return viewTypeOwner; }
			set { viewTypeOwner = value; }
		}

		/// <summary>
		/// Gets or sets the view type.
		/// </summary>
		[ReadOnly(true)]
		public string ViewType
		{
			get { return viewType; }
			set { viewType = value; }
		}
		#endregion

		#region Overriden properties
		/// <summary>
		/// Gets a boolean indicating whether the view can be renamed.
		/// </summary>
		public override bool CanRename
		{
			// Renaming is allowed only outside the AllObjects schema type and only when the view's
			// owner equals ConnectionSupport.Database; a view listed under another owner reports
			// false.
			get { return SchemaType != SchemaType.AllObjects && ConnectionSupport.Database == Owner; }
		}

		/// <summary>
		/// Gets or sets the source of the view object.
		/// </summary>
		public override string Sql
		{
			set
			{
				// Every assignment through this property is normalized first;
				// DescribeAdvancedOptions writes base.Sql directly, and its text has already been
				// normalized in InitializeFromReader.
				base.Sql = OracleSourceObject.NormalizeSources(value);
			}
			get { return base.Sql; }
		}

		/// <summary>
		/// Gets DbDependency object. Object is initialized on first property access.
		/// </summary>
		public override DbDependency DependencyObject
		{
			get
			{
				// Created once, from the Name, Owner and objectId current at first access; later
				// changes to them do not rebuild an existing dependency object.
				if (dependencyObject == null)
					dependencyObject = new OracleDependency(
						Name,
						Owner,
						ObjectType,
						objectId, ConnectionSupport, null);
				return dependencyObject;
			}
		}

		#endregion

		#region Internal data
		[Browsable(false)]
		long objectId;

		DbObjectCollection triggers;

		string constraint;
		/// <summary>
		/// Stay at MinValue until a reader fills them; Equals and GetObjectState compare Modified
		/// against server values.
		/// </summary>
		DateTime created = DateTime.MinValue;
		DateTime modified = DateTime.MinValue;

		string typeText;
		string oidText;
		string viewTypeOwner;
		string viewType;

		bool force;
		bool restriction;

		#region Never filled simultaneously
		/// <summary>
		/// Returned as is by GetSchemaInfoGroups; the strings must match those tested in
		/// GetObjectsQuery and CreateSchemaObjects. "Trigger" has no branch in GetObjectsQuery, and
		/// trigger rows come through the CreateTriggers delegate.
		/// </summary>
		string[] viewInfoGroups = new string[]{
				"ViewOptions", "Column", "Trigger", "Comment" };

		/// <summary>
		/// Holds the normalized source read by InitializeFromReader(reader, true) until
		/// DescribeAdvancedOptions moves it into Sql; while non-null, GetDdlText emits it raw.
		/// </summary>
		string viewSql;
		#endregion
		#endregion

		public OracleView(string viewName,
			string schema,
			IDataConnectionSupport connectionSupport)
			: base(viewName, schema, connectionSupport)
		{
			// The collection receives CreateTriggers as its loader, so trigger rows are queried
			// only when the collection asks for its children.
			triggers = new DbObjectCollection(GlossaryRes.Triggers,
				new CreateObjectsDelegate(CreateTriggers), null, true);
			triggers.DbObjectTypeName = "Trigger";
		}

		public OracleView(
			IDataReader reader,
			IDataConnectionSupport connectionSupport,
			bool readText)
			: this("", "", connectionSupport)
		{
			// The chained constructor starts with an empty name and owner; both are then
			// overwritten from reader columns 0 and 1.
			InitializeFromReader(reader, readText);
		}

		#region Object operations

		/// <summary>
		/// Clones a view.
		/// </summary>
		/// <returns>Copy of the view.</returns>
		public override object Clone()
		{
			// A fresh instance gets its own empty trigger collection from the constructor; CopyTo
			// then copies the data.
			OracleView view = new OracleView(
				Name,
				Owner,
				ConnectionSupport);
			CopyTo(view);
			return view;
		}

		/// <summary>
		/// This method is used in cloning process.
		/// </summary>
		/// <param name="o">Destination of data copying.</param>
		public override void CopyTo(DbObject o)
		{
			// objectId is private to this class, so the base copy cannot set it.
			base.CopyTo(o);
			((OracleView)o).objectId = objectId;
		}

		/// <summary>
		/// Creates a copy of the existing object, with the new name.
		/// Copies the same schema and the same connection.
		/// </summary>
		/// <param name="owner">New schema.</param>
		/// <param name="name">New view name.</param>
		/// <returns>Copy of the view.</returns>
		public override DbObject Duplicate(string owner, string name)
		{
			// Any check constraint name is made unique for the copy: quotes are stripped, "_COPY"
			// is appended, and the result is re-quoted if needed. For example, "CK_V" becomes
			// CK_V_COPY.
			OracleView newTable = (OracleView)base.Duplicate(owner, name);

			if (!MiscUtils.IsEmpty(newTable.Constraint))
			{
				OracleNameConverter c = OracleNameConverter.Instance;
				newTable.Constraint = c.Validate(c.ClearQuotes(newTable.Constraint) + "_COPY",
					ValidateOptions.QuoteIfNeeded | ValidateOptions.CheckReserved);
			}
			return newTable;
		}

		/// <summary>
		/// Copies general attributes.
		/// </summary>
		/// <param name="o">Destination of data copying.</param>
		protected override void CopyToGeneral(DbObject o)
		{
			base.CopyToGeneral(o);

			OracleView view = (OracleView)o;
			view.status = status;
			view.created = created;
			view.modified = modified;
			view.typeText = typeText;
			view.oidText = oidText;
			view.viewTypeOwner = viewTypeOwner;
			view.viewType = viewType;
			view.force = force;
			view.restriction = restriction;
			view.constraint = constraint;
		}

		public override bool IsEqual(DbView view)
		{
			bool result = false;
			OracleView destinationView = (OracleView)view;
			// Compares the definition-level properties only; Created and Modified are left out.
			// GetAlterText relies on this to decide whether a full DDL statement is needed. The
			// cast throws if the argument is not an OracleView.
			result = base.IsEqual(view) &&
				destinationView.Constraint == Constraint &&
				destinationView.Status == Status &&
				destinationView.ViewType == ViewType &&
				destinationView.ViewTypeOwner == ViewTypeOwner &&
				destinationView.Force == Force;
			return result;
		}

		public override bool Equals(object obj)
		{
			// Because base.Equals is evaluated first, the casts run only after it returns true;
			// the Modified timestamp and the Status must also match.
			if (base.Equals(obj) &&
				Modified.Equals(((OracleView)obj).Modified) &&
				Status == ((OracleView)obj).Status)
				return true;
			return false;
		}

		public override int GetHashCode()
		{
			// Equals requires base equality, so hashing on the base keeps equal objects in the
			// same bucket.
			return base.GetHashCode();
		}

		#endregion

		/// <summary>
		/// Creates trigger object associated with this view.
		/// </summary>
		/// <param name="triggerName">Trigger name.</param>
		/// <returns>Created object.</returns>
		public OracleTrigger CreateTrigger(string triggerName)
		{
			// The new INSTEAD OF trigger is marked IsNotCreated and is not added to the Triggers
			// collection; the caller decides what to do with it.
			OracleTrigger trigger = new OracleTrigger(triggerName,
				Owner,
				ConnectionSupport);
			trigger.TableName = Name;
			trigger.BaseObjectType = "VIEW";
			trigger.Type = "INSTEAD OF";
			trigger.IsNotCreated = true;
			return trigger;
		}

		#region Save

		/// <summary>
		/// Rename a view.
		/// </summary>
		/// <param name="newName">New view name.</param>
		public override void Rename(string newName)
		{
			base.Rename(newName);
			// The local clock value is what GetObjectState later compares with the server's
			// last_ddl_time.
			modified = DateTime.Now;
		}

		/// <summary>
		/// Gets drop text.
		/// </summary>
		/// <param name="options">Configuration options.</param>
		public override string GetDropText(IOptionGroup options)
		{
			// Null options mean the defaults: CASCADE CONSTRAINTS is appended and the
			// schema-qualified FullName is used, giving "DROP VIEW <FullName> CASCADE
			// CONSTRAINTS;".
			bool includeCascadeConstraints = options == null
				|| (bool)options.GetValue("IncludeCascadeConstraints");

			string viewName = (options == null || (bool)options.GetValue("UseSchemaNamePrefix")) ?
				FullName :
				OracleNameConverter.Instance.Validate(Name, ValidateOptions.QuoteIfNeeded | ValidateOptions.CheckReserved);

			return string.Format("DROP VIEW {0}{1};",
				viewName,
				includeCascadeConstraints ? " CASCADE CONSTRAINTS" : string.Empty);
		}
		#endregion

		#region Object properties loading

		/// <summary>
		/// Reads column information and constructs array of column objects.
		/// </summary>
		protected override void CreateColumns(
			IList list,
			IDbCommandWrapper command,
			SchemaType schemaType,
			IAsyncOperation asyncOperation)
		{
			SchemaType st = schemaType;
			// The name is quoted for use inside a SQL string literal and is the only criterion.
			// The rows are then handed on under the group name "Column", the key that
			// CreateSchemaObjects routes to FillColumns.
			IDataReader reader = GetSchemaInfo(
				GetColumnsQuery(st,
				new string[] { OracleNameConverter.Instance.DoubleStringQuote(Name) }),
				command,
				asyncOperation);
			InternalCreateSchemaObjects("Column", reader, list, asyncOperation, false);
		}

		/// <summary>
		/// Builds the triggers query string.
		/// </summary>
		private string GetTriggersQuery(SchemaType st, object[] criteria)
		{
			string criteriaString;
			// Each variant filters on "'<first> IS NULL OR table_name IN (<list>)'", so one query
			// text serves both unfiltered and name-filtered loads, depending on what
			// AnalyzeCriteria returns. Ordering by table_name lets FillTriggers stop at the first
			// row of another table.
			string triggerNameString = AnalyzeCriteria(
				criteria, out criteriaString,
				OracleNameConverter.Instance);

			string query = "";

			switch (st)
			{
				case SchemaType.CustomUser:
					query =
						@"SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time 
FROM sys.all_objects o, sys.all_triggers t 
WHERE o.object_type = 'TRIGGER' AND o.owner = '" + OracleNameConverter.Instance.DoubleStringQuote(Owner) + @"' AND t.owner = '" + OracleNameConverter.Instance.DoubleStringQuote(Owner) + @"' 
AND ('" + triggerNameString + @"' IS NULL OR t.table_name IN (" + criteriaString + @")) AND o.object_name = t.trigger_name 
ORDER BY t.table_name, t.trigger_name";
					break;
				// This variant reads the user_* dictionary views and prepends USER, so the column
				// layout differs from the all_* variants.
				case SchemaType.CurrentUser:
					query =
						@"SELECT user, t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time 
FROM sys.user_objects o, sys.user_triggers t 
WHERE o.object_type = 'TRIGGER' AND ('" + triggerNameString + @"' IS NULL OR t.table_name IN (" + criteriaString + @")) 
AND o.object_name = t.trigger_name 
ORDER BY t.table_name, t.trigger_name";
					break;
				case SchemaType.AllObjects:
					query =
						@"SELECT t.*, o.object_id, o.status as valid, o.created, o.last_ddl_time 
FROM sys.all_objects o, sys.all_triggers t 
WHERE o.object_type = 'TRIGGER' AND o.owner ='" + OracleNameConverter.Instance.DoubleStringQuote(Owner) + @"' AND o.owner = t.owner 
AND ('" + triggerNameString + @"' IS NULL OR t.table_name IN (" + criteriaString + @")) AND o.object_name = t.trigger_name 
ORDER BY t.table_name, t.trigger_name";
					break;
			}
			return query;
		}

		/// <summary>
		/// Reads trigger information and constructs array of trigger objects.
		/// </summary>
		private void CreateTriggers(IList list,
			IDbCommandWrapper command,
			SchemaType schemaType,
			IAsyncOperation asyncOperation)
		{
			SchemaType st = schemaType;
			IDataReader reader = GetSchemaInfo(
				GetTriggersQuery(st, new string[] { OracleNameConverter.Instance.DoubleStringQuote(Name) }),
				command,
				asyncOperation);
			InternalCreateSchemaObjects("Trigger", reader, list, asyncOperation, false);
		}

		/// <summary>
		/// Expects the reader to be positioned on a row already, since the loop is do-while. It
		/// stops at the first row whose table_name differs (case-sensitive), leaving the reader
		/// there for the caller.
		/// </summary>
		private void FillTriggers(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			DbObjectManager dbObjectManager = (DbObjectManager)ConnectionSupport.DbObjectManager;
			// This single scratch trigger is re-read for every row; it is never added to the list
			// itself.
			OracleTrigger trigger = new OracleTrigger("", Owner, ConnectionSupport);
			int tableNameIndex = reader.GetOrdinal("table_name");

			do
			{
				if (asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				string t = reader.GetString(tableNameIndex);
				if (t != Name)
					return;

				trigger.InitializeFromReader(reader);
				// The manager returns the instance cached under the full name. If it differs from
				// the freshly read data, it is re-initialized and marked Update in the cache, so
				// the list receives the shared cached object.
				OracleTrigger trig_copy = (OracleTrigger)dbObjectManager.GetObject(
					trigger.FullName, trigger.GetType(), reader, ConnectionSupport);
				if (!trigger.Equals(trig_copy))
				{
					trig_copy.InitializeFromReader(reader);
					dbObjectManager.SetObjectCacheState(trig_copy, CacheItemState.Update);
				}
				list.Add(trig_copy);

			} while (reader.Read());
		}

		public override DbObjectState GetObjectState()
		{
			IDataReader reader = null;
			DbObjectState result = DbObjectState.None;
			try
			{
				// The match is case-insensitive because both sides are lowercased. For example,
				// the name "EmpView" is sent as 'empview' and compared to LOWER(object_name).
				reader = QueryHelper.ExecuteReader(ConnectionSupport, string.Format(
					@"SELECT o.object_name, o.last_ddl_time, o.status FROM sys.all_objects o 
WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'",
					OracleNameConverter.Instance.DoubleStringQuote(Owner),
					"VIEW",
					OracleNameConverter.Instance.DoubleStringQuote(Name.ToLower())
					));
				// Each matching row overwrites the result, and zero rows leave it at None. Status
				// is refreshed from the server either way.
				while (reader.Read())
				{
					DateTime modified = (DateTime)reader.GetValue(1);
					string objectStatus = reader.GetString(2);
					result = (modified.Equals(Modified) && objectStatus == Status) ?
						DbObjectState.Alive : DbObjectState.Updated;
					Status = objectStatus;
				}
			}
			finally
			{
				if (reader != null)
					reader.Close();
				// Any result other than Alive, including None, clears the described data so the
				// next access reloads it.
				if (result != DbObjectState.Alive)
				{	// don't reset if no change
					ResetDescribe();
				}
			}

			return result;
		}
		#endregion

		#region Overriden methods

		/// <summary>
		/// Fills properties from the given data reader.
		/// </summary>
		/// <param name="reader">Data reader to initalize properties from.</param>
		public override void InitializeFromReader(IDataReader reader)
		{
			// The parameterless overload never reads the text column, so viewSql is left as it
			// was.
			InitializeFromReader(reader, false);
		}

		/// <summary>
		/// Fills properties from the given data reader.
		/// </summary>
		/// <param name="reader">Data reader to initalize properties from.</param>
		/// <param name="readText">Indicates if SQL text should be read or not</param>
		public void InitializeFromReader(IDataReader reader, bool readText)
		{
			base.InitializeFromReader(reader);
			// The positions 0–5 are fixed (owner or USER, name, object_id, status, created,
			// last_ddl_time), matching the first six columns of GetViewOptionsQuery.
			Owner = reader.GetString(0);	// owner
			Name = reader.GetString(1);	// view_name
			objectId = reader.GetInt64(2);	// object_id
			Status = reader.GetString(3);	// status
			object o = reader.GetValue(4);	// created
			// These unboxing casts throw if the value is DBNull, so the created and last-DDL
			// columns must be non-null dates.
			created = (DateTime)o;
			o = reader.GetValue(5);	// modified
			modified = (DateTime)o;

			if (readText)
			{
				// Read by column name and normalized the same way the Sql setter does, but kept in
				// viewSql rather than Sql.
				viewSql = reader.GetString(reader.GetOrdinal("text"));	// text
				viewSql = OracleSourceObject.NormalizeSources(viewSql);
			}

			// The four type and oid columns are read only when ServerVersionNumber is at least
			// 80000; "as string" turns DBNull into null.
			if (ConnectionSupport.ServerVersionNumber >= 80000)
			{
				typeText = reader.GetValue(reader.GetOrdinal("type_text")) as string;	// type_text
				oidText = reader.GetValue(reader.GetOrdinal("oid_text")) as string;	// oid_text
				viewTypeOwner = reader.GetValue(reader.GetOrdinal("view_type_owner")) as string;	// view_type_owner
				viewType = reader.GetValue(reader.GetOrdinal("view_type")) as string;	// view_type
			}
		}

		/// <summary>
		/// Gets SQL string for the ALTER statement.
		/// </summary>
		/// <param name="originalObject">The original object to compare.</param>
		/// <returns>SQL string result.</returns>
		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			// "this" holds the edited state and originalObject the original. A rename statement
			// comes first when the names differ under the name converter's comparison.
			OracleView thisView = (OracleView)originalObject;
			StringBuilder alterStatement = new StringBuilder(1024);

			if (!OracleNameConverter.Instance.IsEqual(Name, thisView.Name))
				alterStatement.Append(string.Format(
					OracleMetaDataSql.RenameObject,
					OracleNameConverter.Instance.Validate(thisView.Name, ValidateOptions.QuoteIfNeeded | ValidateOptions.CheckReserved),
					OracleNameConverter.Instance.Validate(Name, ValidateOptions.QuoteIfNeeded | ValidateOptions.CheckReserved)));

			// The clone takes the original name so that IsEqual compares everything except the
			// name. Any other difference adds the full CREATE statement after the rename;
			// otherwise only comment changes are scripted.
			OracleView viewCopy = (OracleView)Clone();
			viewCopy.Name = thisView.Name;

			if (!viewCopy.IsEqual(thisView))
			{
				if (alterStatement.Length > 0)
					alterStatement.Append(Environment.NewLine).Append(Environment.NewLine);
				alterStatement.Append(GetDdlText(options));
			}
			else
			{ // Appending comments only
				// Each added piece is separated from earlier output by a blank line and ends with
				// a semicolon.
				string commentSql = OracleCommentsHelper.GetCommentsAlter(thisView, this, options);

				if (commentSql != string.Empty)
				{
					if (alterStatement.Length > 0)
						alterStatement.Append(Environment.NewLine).Append(Environment.NewLine);

					alterStatement.Append(commentSql).Append(";");
				}
			}
			return alterStatement.ToString();
		}
		/// <summary>
		/// Gets SQL text for the view object.
		/// </summary>
		/// <returns>SQL string result.</returns>
		public override string GetDdlText(IOptionGroup options)
		{
			StringBuilder result = new StringBuilder(256);
			// With null options, OR REPLACE is used unless the object is marked not created. With
			// options, the global DDL setting UseCreateOrReplace from ServiceManager.Options
			// decides, not the passed group.
			bool createOrReplace = ((options == null && !IsNotCreated)
				|| (options != null && (bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "UseCreateOrReplace")));

			result.Append("CREATE ");
			if (createOrReplace)
				result.Append("OR REPLACE ");
			if (Force)
				result.Append("FORCE ");

			bool useSchemaName = (options == null || (bool)options.GetValue("UseSchemaNamePrefix"));

			result.AppendFormat("VIEW {0}", useSchemaName ? FullName : OracleNameConverter.Instance.Validate(Name, ValidateOptions.QuoteIfNeeded | ValidateOptions.CheckReserved));

			// For columns A and B, this produces " (", newline, "  A,", newline, "  B", newline,
			// ")".
			if (Columns.Count > 0)
			{
				result.AppendFormat(" ({0}  ", Environment.NewLine);
				for (int i = 0; i < Columns.Count; i++)
				{
					if (i > 0)
						result.AppendFormat(",{0}  ", Environment.NewLine);

					result.Append(OracleNameConverter.Instance.Validate(Columns[i].Name, ValidateOptions.QuoteIfNeeded | ValidateOptions.CheckReserved));
				}
				result.AppendFormat("{0})", Environment.NewLine);
			}

			result.AppendFormat("{0}AS{0}", Environment.NewLine);

			// A null viewSql means DescribeAdvancedOptions has already split the restriction off
			// Sql, so the clause is rebuilt from the flags here. Otherwise the raw text already
			// carries any WITH clause, and only CONSTRAINT is appended.
			if (viewSql == null)
			{
				result.AppendFormat("  {0}{1}", Sql.TrimEnd(), Environment.NewLine);
				if (restriction)
				{
					result.Append("WITH ");
					// READ ONLY takes precedence; CHECK OPTION, with its optional constraint name,
					// is emitted only when restriction is set and ReadOnly is false.
					if (ReadOnly)
						result.Append("READ ONLY");
					else
					{
						result.Append("CHECK OPTION");
						if (!MiscUtils.IsEmpty(constraint))
							result.AppendFormat(" CONSTRAINT {0}",
								OracleNameConverter.Instance.Validate(Constraint));
					}
				}
			}
			else
			{
				bool hasConstraint = !MiscUtils.IsEmpty(constraint);

				result.Append("  " + viewSql.TrimEnd());
				if (hasConstraint)
					result.AppendFormat(" CONSTRAINT {0}", OracleNameConverter.Instance.Validate(Constraint));
			}
			result.Append(";");

			AddComments(result, options);

			return result.ToString();
		}

		private void AddComments(StringBuilder statement, IOptionGroup options)
		{
			// Comment DDL is generated in Smart mode and appended after the statement, separated
			// by a blank line and ending with a semicolon.
			string commentSql = OracleCommentsHelper.GetCommentsDdl(this, GenerateComment.Smart, null, options);

			if (!MiscUtils.IsEmpty(commentSql))
			{
				if (statement.Length > 0)
					statement.Append(Environment.NewLine + Environment.NewLine);

				statement.Append(commentSql).Append(";");
			}
		}

		public override string GetRenameText(string newName)
		{
			// Uses the same RenameObject format as GetAlterText, with the current name first and
			// the new name second, both quoted if needed.
			return string.Format(
				OracleMetaDataSql.RenameObject,
				OracleNameConverter.Instance.Validate(Name, ValidateOptions.QuoteIfNeeded | ValidateOptions.CheckReserved),
				OracleNameConverter.Instance.Validate(newName, ValidateOptions.QuoteIfNeeded | ValidateOptions.CheckReserved));
		}

		#endregion

		#region GetSchemaInfo

		/// <summary>
		/// Gets the SchemaInfo query string.
		/// </summary>
		/// <param name="st"></param>
		/// <param name="criteria"></param>
		private string GetViewOptionsQuery(SchemaType st, object[] criteria)
		{
			string nameString;
			// The (+) outer join to the 'V' type constraints keeps views that have no check
			// constraint, with constraint_name null. The first six columns line up with the
			// positions InitializeFromReader reads.
			string viewNameString = AnalyzeCriteria(
				criteria,
				out nameString,
				OracleNameConverter.Instance);

			if (st == SchemaType.CurrentUser)
			{
				return @"SELECT user, o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, v.*, c.constraint_name 
FROM sys.user_objects o, sys.user_views v, 
     (SELECT table_name, constraint_name FROM sys.user_constraints 
      WHERE constraint_type = 'V') c 
WHERE o.object_type = 'VIEW' AND ('" + viewNameString + @"' IS NULL OR view_name IN (" + nameString + @")) AND o.object_name = v.view_name 
  AND v.view_name = c.table_name(+) 
ORDER BY object_name";
			}
			else
			{
				return @"SELECT o.owner, o.object_name, o.object_id, o.status, o.created, o.last_ddl_time, v.*, c.constraint_name 
FROM sys.all_objects o, sys.all_views v, 
     (SELECT table_name, constraint_name FROM sys.all_constraints 
      WHERE constraint_type = 'V' AND owner = '" + OracleNameConverter.Instance.DoubleStringQuote(Owner) + @"') c 
WHERE o.object_type = 'VIEW' AND o.owner = '" + OracleNameConverter.Instance.DoubleStringQuote(Owner) + @"' AND v.owner = '" + OracleNameConverter.Instance.DoubleStringQuote(Owner) + @"' 
  AND ('" + viewNameString + @"' IS NULL OR view_name IN (" + nameString + @")) AND o.object_name = v.view_name AND v.view_name = c.table_name(+) 
ORDER BY object_name";
			}
		}

		/// <summary>
		/// Gets the comments query string.
		/// </summary>
		private string GetCommentsQuery(string groupName, SchemaType st, object[] criteria)
		{
			string nameString = "";
			string viewNameString = AnalyzeCriteria(
				criteria,
				out nameString,
				OracleNameConverter.Instance);

			// Query building for comments is delegated entirely to the helper, with the same two
			// criteria strings the other queries use.
			return OracleCommentsHelper.GetObjectsQuery(this, st, viewNameString, nameString);
		}

		/// <summary>
		/// Gets the columns query string.
		/// </summary>
		private string GetColumnsQuery(SchemaType st, object[] criteria)
		{
			string nameString;
			string viewNameString = AnalyzeCriteria(
				criteria,
				out nameString,
				OracleNameConverter.Instance);

			// Ordering by table_name, then column_id, keeps each view's columns together and in
			// declared order for FillColumns.
			if (st == SchemaType.CurrentUser)
			{
				return @"SELECT user, t.* FROM sys.user_tab_columns t 
WHERE ('" + viewNameString + @"' IS NULL OR t.table_name IN (" + nameString + @")) 
ORDER BY t.table_name, column_id";
			}
			else
			{
				return @"SELECT t.* FROM sys.all_tab_columns t 
WHERE owner = '" + OracleNameConverter.Instance.DoubleStringQuote(Owner) + @"' AND ('" + viewNameString + @"' IS NULL OR t.table_name IN (" + nameString + @")) 
ORDER BY t.table_name, column_id";
			}
		}

		protected override string GetObjectsQuery(
			string groupName, SchemaType schemaType, object[] criteria)
		{
			// The group name selects the query builder; "Trigger" and any unknown group yield
			// null.
			if (groupName == "ViewOptions")
				return GetViewOptionsQuery(schemaType, criteria);
			else if (groupName == "Column")
				return GetColumnsQuery(schemaType, criteria);
			else if (groupName == "Comment")
				return GetCommentsQuery(groupName, schemaType, criteria);
			else
				return null;
		}

		/// <summary>
		/// Fills view options from the given data reader.
		/// </summary>
		private void FillViewOptions(IDataReader reader, IAsyncOperation asyncOperation, bool isReaderComplex)
		{
			if (asyncOperation != null && asyncOperation.CancelRequested)
				throw new OperationAbortedException();

			// The row is consumed only if view_name equals Name exactly. The reader is then
			// advanced one row, and constraint_name is read only if GetIndex finds that column.
			int viewNameIndex = reader.GetOrdinal("view_name");
			if (reader.GetString(viewNameIndex) == Name)
			{
				InitializeFromReader(reader, true);
				int constraintIndex = OracleColumn.GetIndex(reader, "constraint_name");
				if (constraintIndex > -1)
					constraint = reader.GetString(constraintIndex);
				reader.Read();
			}
		}

		/// <summary>
		/// Fills columns from the given data reader.
		/// </summary>
		private void FillColumns(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			// Each row of this view becomes a new OracleColumn owned by it; the loop stops,
			// without advancing, at the first row of another table.
			int tableNameIndex = reader.GetOrdinal("table_name");

			do
			{
				if (asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				if (reader.GetString(tableNameIndex) != Name)
					return;

				OracleColumn column = new OracleColumn(reader, this);
				list.Add(column);
			} while (reader.Read());
		}

		protected override void InternalCreateComments(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			do
			{
				if (asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();

				// Column 0 of a comment row is compared to Name; the loop breaks at the first row
				// of another object.
				if (reader.GetString(0) != Name)
					break;

				OracleCommentsHelper.InitializeCommentFromReader(this, reader);
			} while (reader.Read());
		}

		/// <summary>
		/// Performs the intermediate query execution actions (reader filling).
		/// </summary>
		/// <param name="groupName">Option group name.</param>
		protected override void CreateSchemaObjects(string groupName, IDataReader reader,
			IList list, IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
		{
			if (groupName == "ViewOptions")
			{
				FillViewOptions(reader, asyncOperation, isReaderComplex);
			}
			else if (groupName == "Column")
			{
				// Fresh column objects carry no comments yet, so the flag is cleared and
				// DescribeComments will load them again.
				columnCommentsFilled = false;
				FillColumns(reader, list, asyncOperation);
				if (refreshObjectCollection)
				{
					// Only when refreshObjectCollection is set does the loaded list replace the
					// contents of the live collection.
					Columns.Clear(true);
					Columns.AddRange(list);
				}
			}
			else if (groupName == "Trigger")
			{
				columnCommentsFilled = false;
				FillTriggers(reader, list, asyncOperation);
				if (refreshObjectCollection)
				{
					Triggers.Clear(true);
					Triggers.AddRange(list);
				}
			}
			else
				base.CreateSchemaObjects(groupName, reader, list, asyncOperation, isReaderComplex, refreshObjectCollection);
		}

		#endregion

		#region Partial copying

		/// <summary>
		/// Copies view member data to destination object.
		/// </summary>
		/// <param name="dbobject">Object to fill values to.</param>
		/// <param name="data">List of properties to copy.</param>
		public override void PartialCopyTo(DbObject dbobject, params string[] data)
		{
			// Only "General" and "Columns" are recognized, and other names are ignored. "as"
			// yields null when the target is not a DbView.
			DbView view = dbobject as DbView;
			foreach (string s in data)
			{
				switch (s)
				{
					case "General": CopyToGeneral(view); break;
					case "Columns": CopyToColumns(view); break;
				}
			}
		}

		#endregion

		#region Child objects descriptions

		/// <summary>
		/// Describes the view completely.
		/// </summary>
		/// <param name="force"><b>True</b> to fill properties even if they are already filled.</param>
		protected override void DoDescribe(bool force)
		{
			// Order matters: General reads the source and splits off the restriction, then the
			// columns load, then the comments; the object is then marked Update in the cache. The
			// finally blocks keep the describing counter and the wait indicator balanced even when
			// a step throws.
			ServiceManager.Wait.Start();
			describing++;
			try
			{
				DescribeGeneral(force);
				DescribeColumnReferences(force);
				DescribeComments(force, true, true);
				ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Update);
			}
			finally
			{
				describing--;
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Fills all properties except columns.
		/// </summary>
		/// <param name="force"><b>True</b> to fill properties even if they are already filled.</param>
		protected void DescribeGeneral(bool force)
		{
			// Returns at once when already filled, unless forced.
			if (!force && generalFilled)
				return;

			ServiceManager.Wait.Start();
			describing++;
			try
			{
				IDataReader reader = null;
				try
				{
					reader = GetSchemaInfo(
						GetObjectsQuery(
						"ViewOptions",
						SchemaType,
						new string[] { OracleNameConverter.Instance.DoubleStringQuote(Name) }),
						null, null);

					// No row means the view no longer exists on the server; NotExistedException is
					// thrown and generalFilled stays false.
					if (reader.Read())
						FillViewOptions(reader, null, false);
					else
						throw new NotExistedException(Name);
				}
				finally
				{
					if (reader != null && !reader.IsClosed)
						reader.Close();
				}

				// Must run after FillViewOptions, because it consumes the viewSql that call just
				// set.
				DescribeAdvancedOptions(force);
				generalFilled = true;
			}
			finally
			{
				describing--;
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Fills the columns.
		/// </summary>
		/// <param name="force"><b>True</b> to fill properties even if they are already filled.</param>
		protected void DescribeColumnReferences(bool force)
		{
			ServiceManager.Wait.Start();
			describing++;
			try
			{
				// The collection loads through its own loader, passing force and the current
				// schema type.
				Columns.CreateChildren(null, null, force, SchemaType, null);
			}
			finally
			{
				describing--;
				ServiceManager.Wait.Stop();
			}
		}

		protected void DescribeAdvancedOptions(bool force)
		{
			ServiceManager.Wait.Start();
			try
			{
				// All three flags are reset before parsing, so a view whose WITH clause has been
				// removed ends up with the flags false.
				checkOption = false;
				readOnly = false;
				restriction = false;
				if (viewSql != null)
				{
					base.Sql = viewSql;
					viewSql = null;
				}

				// The search runs on an uppercased copy, and the index found is used to cut the
				// original text. For example, "select * from t with check option" sets CheckOption
				// and leaves "select * from t " as Sql.
				string s = Sql.ToUpper();

				// find 'WITH CHECK ..' inplikation
				int i = s.IndexOf("WITH CHECK", 0);
				if (i == -1)
				{
					i = s.IndexOf("WITH READ", 0);
					// If neither phrase occurs, the method returns with all flags false and Sql
					// unchanged apart from the move above.
					if (i == -1 || i > Sql.Length) return;
				}

				s = Sql.Substring(i, Sql.Length - i);
				Lexer lexer = new Lexer(s, OracleLexem.symbols, OracleLexem.keywords,
					(LexerBehavior.IgnoreComments | LexerBehavior.IgnoreSpace |
					LexerBehavior.AllowNegativeNumbers));

				Token token = lexer.GetNextToken();
				while (token.Type != TokenType.EOF)
				{
					if (token.Id == 3010) // With
					{
						// The token after the matched keyword decides the kind: CHECK, or READ
						// followed by ONLY.
						token = lexer.GetNextToken();
						if (token.ToString() == "CHECK")
							CheckOption = true;
						else if (token.ToString() == "READ")
						{
							token = lexer.GetNextToken();
							if (token.ToString() == "ONLY")
								ReadOnly = true;
						}

						// A WITH not followed by CHECK or READ ONLY leaves restriction false, and
						// scanning continues with the next token.
						restriction = ReadOnly || CheckOption;
						if (restriction)
						{
							base.Sql = Sql.Substring(0, i);
							break;
						}
					}
					token = lexer.GetNextToken();
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void DescribeComments(bool force, bool describeComment, bool describeColumnComments)
		{
			// The view comment is needed when missing or forced, and column comments when not yet
			// filled or forced; if neither is needed, no query runs.
			bool isCommentRequired = describeComment && (Comment == null || force);
			bool isColumnCommentsRequired = describeColumnComments && (!columnCommentsFilled || force);

			if (!isCommentRequired && !isColumnCommentsRequired)
				return;

			describing++;
			try
			{
				OracleCommentsHelper.DescribeComments(this, isCommentRequired, isColumnCommentsRequired);
				if (isColumnCommentsRequired)
					columnCommentsFilled = true;
			}
			finally
			{
				describing--;
			}
		}

		/// <summary>
		/// Perform selected part of describing.
		/// </summary>
		/// <param name="force">Ignores already described tag.</param>
		/// <param name="data">Indexes of properties to describe.</param>
		protected override void DoPartialDescribe(bool force, params string[] data)
		{
			// General also loads the view comment and Columns also loads the column comments;
			// other names are ignored.
			foreach (string s in data)
				switch (s)
				{
					case "General":
						DescribeGeneral(force); DescribeComments(force, true, false); break;
					case "Columns":
						DescribeColumnReferences(force); DescribeComments(force, false, true); break;
				}
		}

		#endregion

		#region Unexposed methods part of which are exposed on the app level

		public override void CreateChildren(IList list, IDbCommandWrapper command,
			bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// The parameters are ignored, and the list must be non-null. Reading DependencyObject
			// here creates it on first use, and the four collections are always added in this
			// order.
			list.Add(Columns);
			list.Add(triggers);
			list.Add(DependencyObject.Dependencies);
			list.Add(DependencyObject.Dependents);
		}

		#endregion

		#region Describing

		public override void DescribeAs(IDbObject dbObject)
		{
			// Reloads, with force, only the parts that the other view has already filled, so this
			// view ends up described to the same extent.
			OracleView view = (OracleView)dbObject;
			if (view.generalFilled)
				DescribeGeneral(true);
			if (view.Columns.Filled)
				DescribeColumnReferences(true);
			DescribeComments(true, view.Comment != null, view.columnCommentsFilled);
		}
		#endregion

		public override string[] GetSchemaInfoGroups()
		{
			// The array instance itself is returned, so a caller that modifies it changes this
			// object's groups.
			return viewInfoGroups;
		}

		string IOracleObject.Status
		{
			// This explicit interface implementation is reachable only through an IOracleObject
			// reference, and it passes straight through to the base Status.
			get { return base.Status; }
			set
			{
				base.Status = value;
			}
		}
	}
}	// namespace JallaRel.DbTools.DbObjects.Oracle
