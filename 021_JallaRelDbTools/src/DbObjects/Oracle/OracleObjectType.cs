/*
 * Models one Oracle object type in a schema browser, together with its optional type body.
 * Metadata comes from a single reader row through InitializeFromReader, either at construction or
 * in DoDescribe, and DoDescribe also loads the source text through CreateDefinition. The body
 * loads lazily: Body calls UpdateBody, which runs the body query and hands the row to
 * CreateBodyFromReaderWithText. That method reuses or creates the cached OracleTypeBody in the
 * DbObjectManager and links it back through its Type property. GetObjectState compares
 * last_ddl_time with Modified and clears described on any mismatch, so the next DoDescribe queries
 * again.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections;
using System.Text;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	///<summary>
	/// OracleObjectType provides access to DB Object type of the connected instance of Oracle DBMS. <br></br>
	/// For details about the Object type, refer to the Oracle Documentation.
	/// </summary>
	public class OracleObjectType: DbSourceObject, IOracleObject
	{
		#region Oracle Object Type fields

		/// <summary>
		/// Set only from column 1 in InitializeFromReader or by CopyTo, because the property has no
		/// setter.
		/// </summary>
		private long objectId;
		private DateTime createdField;
		private DateTime modifiedField;
		/// <summary>
		/// Cached body; null means not loaded yet or no body exists, and Body reloads it only while
		/// BodyName is non-empty.
		/// </summary>
		private OracleTypeBody bodyField = null;
		/// <summary>
		/// Body name read from column 5; OnDeleteBody and an unmatched UpdateBody reset it to
		/// String.Empty, which stops Body from querying again.
		/// </summary>
		private string bodyName;
		/// <summary>
		/// Holds "VALID" until a reader row supplies the real status.
		/// </summary>
		private string statusField = "VALID";

		#endregion

		#region Oracle Object Type constructors

		/// <summary>
		/// Sets the lexer data used when the source is parsed; typeLexems holds the single word
		/// "TYPE" that heads the source header.
		/// </summary>
		public OracleObjectType(string name, string schema, IDataConnectionSupport connectionSupport)
			: base(name, schema, connectionSupport)
		{
			noChangeOwnerMessage = Strings.NoObjectTypeOwnerChange;

			TypeName = "TYPE";
			typeLexems = new string[] { TypeName };

			symbols = OracleLexem.symbols;
			keywords = OracleLexem.keywords;

			ObjectType = "Object Type";
		}

		/// <summary>
		/// Starts with empty name and schema, which the row then fills; the row must follow the
		/// column layout read by InitializeFromReader.
		/// </summary>
		public OracleObjectType(IDataReader reader, IDataConnectionSupport connectionSupport): this("", "", connectionSupport)
		{
			InitializeFromReader(reader);
		}

		#endregion

		#region Oracle Object Type properties
		[ReadOnly(true)]
		public DateTime Created
		{
			get
			{
				return createdField;
			}
			set
			{
				createdField = value;
			}
		}

		[ReadOnly(true)]
		public DateTime Modified
		{
			get
			{
				return modifiedField;
			}
			set
			{
				modifiedField = value;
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
		public string Status
		{
			get
			{
				return statusField;
			}
			set
			{
				statusField = value;
			}
		}

		[ReadOnly(true)]
		public string BodyName
		{
			get
			{
				return bodyName;
			}
			set
			{
				bodyName = value;
			}
		}

		[Browsable(false)]
		public OracleTypeBody Body
		{
			get
			{
				// Lazy load: queries only when a body name is known and nothing is cached yet, so
				// a body built by NewTypeBody is returned without a query.
				if (!MiscUtils.IsEmpty(BodyName))
				{
					if (bodyField == null)
						UpdateBody(false, null, null);
				}
				return bodyField;				
			}
		}

		public override DbDependency DependencyObject
		{
			get
			{
				if (dependencyObject == null)
				{
					// Created on first access from the current ObjectId and reused after that.
					dependencyObject = new OracleDependency(Name, Owner, ObjectType, ObjectId, ConnectionSupport, null);
				}
				return dependencyObject;
			}
		}

		#endregion

		#region Oracle Object Type methods
		public override string GetPath(SchemaType schemaType)
		{
			string objectName;
			if (schemaType == SchemaType.CustomUser)
				objectName = Owner + "." + Name;
			else
				objectName = Name;
			return String.Format("{1}{0}{2}{0}{3}{0}{4}", '\u0001', Owner, GlossaryRes.UserTypes, GlossaryRes.ObjectTypes, objectName);
		}


		protected override void DoDescribe(bool force)
		{
			// Without force, an already described object keeps its loaded data.
			if (!force && described)
				return;

            // Stop sits in finally, so every Start is paired even when an exception is thrown.
            ServiceManager.Wait.Start();
            IDataReader reader = null;

			try 
			{
				reader = QueryHelper.ExecuteReader(ConnectionSupport, String.Format(OracleMetaDataSql.ObjectTypeByName,
					OracleNameConverter.Instance.DoubleStringQuote(Owner), OracleNameConverter.Instance.DoubleStringQuote(Name)));
				// No row means the type is gone, so NotExistedException is thrown; finally still
				// closes the reader and stops the wait.
				if (reader != null && reader.Read())
				{
					InitializeFromReader(reader);
					// Closed before CreateDefinition opens its own reader.
					reader.Close();
				}
				else
					throw new NotExistedException(Name);
					
				CreateDefinition();

				ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.ValidWithChildren);

				// Reached only when the read, definition load and cache update all succeeded.
				described = true;
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
					reader.Close();
                ServiceManager.Wait.Stop();
			}
		}

		#region Check State

		public override DbObjectState GetObjectState()
		{
			IDataReader reader = null;
			DbObjectState rc = DbObjectState.NotExisted;
			try 
			{
				// Matches the name in lower case on both sides and filters on object type TYPE.
				reader = QueryHelper.ExecuteReader(ConnectionSupport, String.Format(@"SELECT o.object_name, o.last_ddl_time, o.status FROM sys.all_objects o 
WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'",
					OracleNameConverter.Instance.DoubleStringQuote(Owner), "TYPE", OracleNameConverter.Instance.DoubleStringQuote(Name.ToLower())));
				
				// Each row overwrites rc, so the last row decides; with no rows the result stays
				// NotExisted.
				while (reader.Read())
					rc = ((DateTime)reader.GetValue(1)).Equals(Modified) ? DbObjectState.Fresh : DbObjectState.Changed;
				
			}
			finally
			{
				if (reader != null)
					reader.Close();
				// Any state other than Fresh, including one left by a failed query, forces the
				// next DoDescribe to reload.
				if (rc != DbObjectState.Fresh)
					described = false;
			}
				
			return rc;
		}
		#endregion

		#region Check that object has been existed and either return it or create it
		/// <summary>
		/// Row layout: 0 name, 1 object id, 2 status, 3 created, 4 last DDL time, 5 body name, 6
		/// owner; both date columns must hold DateTime values for the casts.
		/// </summary>
		public override void InitializeFromReader(IDataReader reader)
		{
			base.InitializeFromReader(reader);

			Name = reader.GetString(0);
			Owner = reader.GetString(6);
			objectId = reader.GetInt64(1);
			Status = reader.GetString(2);
			object dateTimeField = reader.GetValue(3);
			Created = (DateTime)dateTimeField;
			dateTimeField = reader.GetValue(4);
			Modified = (DateTime)dateTimeField;
			BodyName = reader.GetString(5);
		}
		#endregion

		#region Provide additional DDL support
		
		public override string GetDdlText(IOptionGroup options)
		{
            // The choice reads the global option from ServiceManager.Options, not from the options
            // argument; a null argument always gives CREATE OR REPLACE.
            if(options == null || (bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal , "UseCreateOrReplace"))
				return "CREATE OR REPLACE " + this.GetSourceText(options);
			else
				return "CREATE " + this.GetSourceText(options); 
		}

		protected override string GetSourceText(IOptionGroup options)
		{
			// The owner prefix is kept when options is null or UseSchemaNamePrefix is true.
			bool showOwner = (options == null || (bool)options.GetValue("UseSchemaNamePrefix"));
			// Loaded source is returned as is, or with the owner stripped by
			// RemoveOwnerFromSource.
			if (this.sourceText != "")
			{
				if (!showOwner)
				{
					// delete schema's name
					return OracleSourceObject.RemoveOwnerFromSource(this.sourceText, typeLexems);
				}
				else
					return this.sourceText;
			}
			
			// Without source a stub is built, named FullName or the validated bare name.
			string validName = showOwner ? FullName : OracleNameConverter.Instance.Validate(Name, ValidateOptions.Default);

			string objBodyName = string.Empty;
			// When the owner is not the connected database and Created was filled, the stub body
			// holds the NamesCanNotBeRetreived message instead of attributes.
			if (Owner != ConnectionSupport.Database && this.createdField != DateTime.MinValue)
				objBodyName = Strings.NamesCanNotBeRetreived;
			return string.Format("TYPE {0} AS OBJECT ({1}{2}{1});", validName, Environment.NewLine, objBodyName);
			
		}

		#endregion

		#region IEquatable Interface implementation

		/// <summary>
		/// Copies scalar state and source text but not bodyField; the copy loads its own body
		/// through BodyName.
		/// </summary>
		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);

			OracleObjectType type = (OracleObjectType)o;

			type.objectId = objectId;
			type.createdField = createdField;
			type.modifiedField = modifiedField;
			type.statusField = statusField;
			type.sourceText = this.sourceText;

			type.BodyName = this.BodyName;

			type.described = described;
		}

		public override object Clone()
		{
			OracleObjectType newType = new OracleObjectType(Name, Owner, ConnectionSupport);
			CopyTo(newType);

			return newType;
		}

		/// <summary>
		/// Equal only when the base comparison holds and Modified and Status match;
		/// CreateBodyFromReaderWithText relies on this rule to spot stale cached bodies.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (base.Equals(obj))
				if (this.Modified.Equals(((OracleObjectType)obj).Modified))
					return ((OracleObjectType)obj).Status == this.Status;
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion

		#region Provide support for additional clientside modifications as deleting and creating relationships
		/// <summary>
		/// Called when the body is deleted; clearing BodyName as well keeps the Body getter from
		/// reloading it.
		/// </summary>
		public void OnDeleteBody()
		{
			bodyField = null;
			BodyName = String.Empty;
		}

		/// <summary>
		/// Replaces any cached body with the same id by a fresh one, registers it and links it
		/// back; BodyName is left unchanged here.
		/// </summary>
		public OracleTypeBody NewTypeBody()
		{
			bodyField = new OracleTypeBody(Name, Owner, ConnectionSupport);
			DbObjectManager objManager = ConnectionSupport.DbObjectManager as DbObjectManager;
			IDbObject checkedBody = objManager.GetObject(objManager.GetObjectId(bodyField.GetType(), bodyField.FullName, null));
			if (checkedBody != null)
				objManager.RemoveObject(checkedBody);
			objManager.AddObject(bodyField);
			bodyField.Type = this;
			return bodyField;
		}
		#endregion

		/// <summary>
		/// Adds the body first when one exists, then the dependencies and dependents collections.
		/// </summary>
		public override void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			this.UpdateBody(force, command, asyncOperation);
			if (bodyField != null)
				list.Add(bodyField);
			list.Add(DependencyObject.Dependencies);
			list.Add(DependencyObject.Dependents);
		}
		#endregion

		#region Private methods
		private void UpdateBody(bool force, IDbCommandWrapper command, IAsyncOperation asyncOperation)
		{
			IDataReader reader = null;
			try 
			{
				// Uses the object's own SchemaType and the query variants without source text.
				reader = GetSchemaInfo(MakeObjectQuery(SchemaType, new object[] { OracleNameConverter.Instance.DoubleStringQuote(Name) }, false), command, asyncOperation);

				// With no matching row the body link is cleared.
				if (reader != null && reader.Read())
					CreateBodyFromReaderWithText(reader, null, asyncOperation, false);
				else  
				{
					this.bodyField = null;
					BodyName = String.Empty;
				}
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
					reader.Close();
			}
		}
		#region Service methods for Columns
		/// <summary>
		/// Reads the TYPE source for this owner and name into sourceText.
		/// </summary>
		private void CreateDefinition()
		{
			string sql = OracleSchema.GetSourceSql(ConnectionSupport, SchemaType, TypeName, OracleNameConverter.Instance.DoubleStringQuote(Owner),
				new object[] { OracleNameConverter.Instance.DoubleStringQuote(Name) });
			IDataReader rdr = base.GetSchemaInfo(sql, null, null);
			
			sourceText = OracleSourceObject.GetSourceFromDB(rdr, this, typeLexems, false);
			
		}

		/// <summary>
		/// Picks one of five templates: with source text for schema-info groups (current user, DBA
		/// mode when ConnectMode is not Default, or custom user) or without it (current or custom
		/// user).
		/// </summary>
		private string MakeObjectQuery(SchemaType search, object[] criteria, bool usedByGetSchemaInfo)
		{
			string typeCriteria;
			string allUserCriteria = DbObject.AnalyzeCriteria(criteria, out typeCriteria, OracleNameConverter.Instance);

			if (usedByGetSchemaInfo)
			{
				if (search == SchemaType.Native)
					return String.Format(OracleMetaDataSql.TypeBodiesWithTextCurrentUser, allUserCriteria, typeCriteria);
				else if (((OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode")) != OracleConnectMode.Default)
					return String.Format(OracleMetaDataSql.TypeBodiesWithTextCustomUserDba,
					OracleNameConverter.Instance.DoubleStringQuote(Owner), allUserCriteria, typeCriteria);
				else
					return String.Format(OracleMetaDataSql.TypeBodiesWithTextCustomUser,
					OracleNameConverter.Instance.DoubleStringQuote(Owner), allUserCriteria, typeCriteria);
			}
			else if (search == SchemaType.Native)
				return String.Format(OracleMetaDataSql.GetTypeBodiesCurrentUser, allUserCriteria, typeCriteria);
			else
				return String.Format(OracleMetaDataSql.GetTypeBodiesCustomUser,
					OracleNameConverter.Instance.DoubleStringQuote(Owner), allUserCriteria, typeCriteria);
		}

		/// <summary>
		/// Shared by UpdateBody and the schema-group path; honours a cancel request before doing
		/// any work.
		/// </summary>
		private void CreateBodyFromReaderWithText(IDataReader reader, IList list, IAsyncOperation asyncOperation, bool createSchemaObjects)
		{
			if (asyncOperation != null && asyncOperation.CancelRequested)
				throw new OperationAbortedException();
			// Cleared first, so a row for a different type leaves no body.
			this.bodyField = null;
			BodyName = String.Empty;

			int index = reader.GetOrdinal("object_name");
			// The exact, case-sensitive match on object_name ties the row to this type.
			if (reader.GetString(index) != Name)
				return;

			DbObjectManager objManager = (DbObjectManager)ConnectionSupport.DbObjectManager;
			OracleTypeBody newBody = new OracleTypeBody(reader, ConnectionSupport);
			// Fetched from the manager by full name and type; the reader and connection are passed
			// so the manager can build the body if none is cached.
			bodyField = (OracleTypeBody)objManager.GetObject(newBody.FullName, newBody.GetType(), new object[] { reader, ConnectionSupport });

			
			// newBody serves only as a comparison; a cached body that differs is refreshed from
			// the current row and marked ValidWithChildren.
			if (!newBody.Equals(bodyField))
			{
				bodyField.InitializeFromReader(reader);
				objManager.SetObjectCacheState(bodyField, CacheItemState.ValidWithChildren);
			}

			BodyName = bodyField.Name;
			this.bodyField.Type = this;

			if (list != null)
				list.Add(this.bodyField);

			// In the schema-group path the body reads its source text from the same reader;
			// otherwise the reader is advanced by one row.
			if (createSchemaObjects)
				this.bodyField.CreateSchemaObjects(reader, ConfigRes.Text, null);
			else
				reader.Read();
		}
		#endregion
		#endregion

		#region ISchemaBase Interface implementation

		/// <summary>
		/// The "Type Body" literal must match the checks in GetObjectsQuery and
		/// CreateSchemaObjects.
		/// </summary>
		private static string[] groupArray = new string[] {ConfigRes.Text, "Type Body"};

		public override string[] GetSchemaInfoGroups()
		{
			return groupArray;
		}

		/// <summary>
		/// The Text group returns the TYPE source query for the given criteria; other groups go to
		/// the base.
		/// </summary>
		public override IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, object[] criteria)
		{
			if (groupName == ConfigRes.Text)
				return
                    base.GetSchemaInfo(OracleSchema.GetSourceSql(ConnectionSupport, schemaType, TypeName,
					OracleNameConverter.Instance.DoubleStringQuote(Owner), criteria), null, null);
			else
				return base.GetSchemaInfo(groupName, schemaType, criteria);
		}

		public override void CreateSchemaObjects(IDataReader reader, string groupName, IList list)
		{
			if (groupName == ConfigRes.Text)
				sourceText = OracleSourceObject.GetSourceFromDB(reader, this, this.typeLexems, true);
			else
				base.CreateSchemaObjects(reader, groupName, list);
		}
		#endregion

		#region ISchemaCreateEventsBase Interface implementation

		/// <summary>
		/// Only the "Type Body" group has a query here, using the variants with source text; any
		/// other group gets null.
		/// </summary>
		protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
		{
			if (groupName == "Type Body")
				return MakeObjectQuery(schemaType, criteria, true);
			return null;
		}


		protected override void CreateSchemaObjects(string groupName, IDataReader reader, IList list, IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
		{
			if (groupName == "Type Body")
				CreateBodyFromReaderWithText(reader, list, asyncOperation, true);
		}
		#endregion
	}
}
