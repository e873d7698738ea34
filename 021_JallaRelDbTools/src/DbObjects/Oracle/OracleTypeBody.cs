/*
 * Models the body of an Oracle object type and keeps it linked to its OracleObjectType through the
 * Type property. State comes from a reader row via InitializeFromReader, either at construction or
 * in DoDescribe, and CreateDefinition loads the TYPE BODY source text. GetObjectState compares
 * last_ddl_time with Modified to decide whether the cached data is still current. OnSave and
 * Delete report back to the linked type by setting or clearing its body name, so Type must be set
 * before either is called.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Collections;

using JallaRel.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	///<summary>
	///OracleTypeBody provides access to DB Object type body of the connected instance of Oracle DBMS. <br></br>
	///For details about the type, refer to Oracle Documentation.
	///</summary>
	public class OracleTypeBody: DbSourceObject, IOracleObject, IContainerObject
	{
		#region Oracle Object Type constructors
		/// <summary>
		/// typeLexems holds the two words "TYPE" and "BODY", matching the two-word header of body
		/// source.
		/// </summary>
		public OracleTypeBody(string name, string schema, IDataConnectionSupport connectionSupport): base(name, schema, connectionSupport)
		{
			ObjectType = "Type Body";

			OwnerObject = null;
			noChangeOwnerMessage = Strings.NoObjectTypeOwnerChange;
			
			TypeName = "TYPE BODY";
			typeLexems = new string[] { "TYPE", "BODY" };
			
			symbols = OracleLexem.symbols;
			keywords = OracleLexem.keywords;
		}

		public OracleTypeBody(IDataReader reader, IDataConnectionSupport connectionSupport): this("", "", connectionSupport)
		{
			InitializeFromReader(reader);
		}
		#endregion

		#region Oracle Object Type privates
		/// <summary>
		/// Set by OracleObjectType when it builds or loads the body, or by CopyTo; GetPath with
		/// CustomUser, OnSave and Delete all dereference it.
		/// </summary>
		private OracleObjectType typeField;
		private long objectId;
		/// <summary>
		/// Unlike the type's status there is no default, so it stays null until a row is read.
		/// </summary>
		private string statusField;
		private DateTime createdField;
		private DateTime modifiedField;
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

		[Browsable(false)]
		public OracleObjectType Type
		{
			get
			{
				return typeField;
			}
			set
			{
				typeField = value;
			}
		}

		public override DbDependency DependencyObject
		{
			get
			{
				if (dependencyObject == null)
				{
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
				objectName = typeField.Owner + "." + typeField.Name;
			else
				objectName = Name;
			return String.Format("{1}{0}{2}{0}{3}{0}{4}{0}{5}", '\u0001', Owner, 
				GlossaryRes.UserTypes, GlossaryRes.ObjectTypes, objectName, string.Format(Glossary.ObjectBody, Name));
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Base equality plus equal Modified and Status; a difference makes OracleObjectType
		/// refresh its cached body from the new row.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (base.Equals(obj))
				if (this.Modified.Equals(((OracleTypeBody)obj).Modified))
					return ((OracleTypeBody)obj).Status == this.Status;
			return false;
		}

		#region Check state
		public override DbObjectState GetObjectState()
		{
			IDataReader reader = null;
			DbObjectState rc = DbObjectState.NotExisted;
			try 
			{
				// Filters on TypeName, "TYPE BODY", with the name matched in lower case.
				reader = QueryHelper.ExecuteReader(ConnectionSupport, String.Format(@"SELECT o.object_name, o.last_ddl_time, o.status FROM sys.all_objects o 
WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'",
					OracleNameConverter.Instance.DoubleStringQuote(Owner), TypeName, OracleNameConverter.Instance.DoubleStringQuote(Name.ToLower())));
				
				// The last row decides; Fresh only when last_ddl_time equals Modified, and no rows
				// leaves NotExisted.
				while (reader.Read())
					rc = ((DateTime)reader.GetValue(1)).Equals(Modified) ? DbObjectState.Fresh : DbObjectState.Changed;
				
			}
			finally
			{
				if (reader != null)
					reader.Close();
				// Any non-Fresh result forces the next DoDescribe to query again.
				if (rc != DbObjectState.Fresh)
					described = false;
			}
				
			return rc;
		}


		#endregion

		/// <summary>
		/// Unlike the type's describe, this does not update the manager's cache state.
		/// </summary>
		protected override void DoDescribe(bool force)
		{
			if (!force && described)
				return;

            ServiceManager.Wait.Start();
            IDataReader reader = null;
			try 
			{
				reader = QueryHelper.ExecuteReader(ConnectionSupport, String.Format(OracleMetaDataSql.TypeBodyByName,
					OracleNameConverter.Instance.DoubleStringQuote(Owner), OracleNameConverter.Instance.DoubleStringQuote(Name)));
				// No row raises NotExistedException; finally still closes the reader and stops the
				// wait.
				if (reader != null && reader.Read())
				{
					InitializeFromReader(reader);
					reader.Close();
				}
				else
					throw new NotExistedException(Name);

				CreateDefinition();
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
					reader.Close();
                ServiceManager.Wait.Stop();
            }

            // Past the finally, so reached only when no exception was thrown.
            described = true;
		}
		/// <summary>
		/// Row layout: 0 name, 1 object id, 2 status, 3 created, 4 last DDL time, 5 owner; owner
		/// sits one column earlier than in the type's row.
		/// </summary>
		public override void InitializeFromReader(IDataReader reader)
		{
			base.InitializeFromReader(reader);

			Name = reader.GetString(0);
			Owner = reader.GetString(5);
			objectId =  reader.GetInt64(1);
			Status = reader.GetString(2);
			object dateTimeField = reader.GetValue(3);
			Created = (DateTime)dateTimeField;
			dateTimeField = reader.GetValue(4);
			Modified = (DateTime)dateTimeField;
		}
		#endregion

		#region Provide additional DDL support
		public override string GetDdlText(IOptionGroup options)
		{
			// With null options, a body not yet created gets plain CREATE and an existing one
			// CREATE OR REPLACE; with options the global UseCreateOrReplace setting decides.
			if ((options == null && !IsNotCreated) || (options != null && (bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal , "UseCreateOrReplace")))
				return "CREATE OR REPLACE " + this.GetSourceText(options);
			else
				return "CREATE " + this.GetSourceText(options); 
		}

		protected override string GetSourceText(IOptionGroup options)
		{
			// The owner prefix is kept when options is null or UseSchemaNamePrefix is true.
			bool showOwner = (options == null || (bool)options.GetValue("UseSchemaNamePrefix"));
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

			string validName = showOwner ? this.FullName : OracleNameConverter.Instance.Validate(Name, ValidateOptions.Default);
			// Empty stub: header line, blank line, then END;.
			return string.Format("TYPE BODY {0} AS{1}{1}END;", validName, Environment.NewLine);
		}
		#endregion

		#region IEquatable Interface implementation

		public override object Clone()
		{
			OracleTypeBody newBody = new OracleTypeBody(this.Name, this.Owner, ConnectionSupport);
			CopyTo(newBody);

			return newBody;
		}

		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);

			OracleTypeBody body = (OracleTypeBody)o;

			body.createdField = createdField;
			body.modifiedField = modifiedField;
			body.objectId = objectId;
			body.statusField = statusField;
			// The reference is shared, so the copy and the original point to the same type object.
			body.typeField = typeField;
			body.IsNotCreated = IsNotCreated;
			body.sourceText = this.sourceText;
		}
		#endregion

		#region Methods supporting extended client side related objects and relationships updates
		/// <summary>
		/// Called after DB Object has been successfully saved
		/// </summary>
		public override void OnSave()
		{
			// Records this body's name on the type, so the type's Body getter finds the body from
			// now on.
			base.OnSave();
			typeField.BodyName = Name;
		}

		public override void Delete()
		{
			// After the base delete, clears the type's body link so it stops loading this body.
			base.Delete();
			typeField.OnDeleteBody();
		}

		#endregion

		public override void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// Only dependencies are listed as children, while the type also lists dependents.
			list.Add(DependencyObject.Dependencies);
		}
		#region Private methods
		#region Service methods for Columns
		/// <summary>
		/// Reads the TYPE BODY source for this owner and name into sourceText.
		/// </summary>
		private void CreateDefinition()
		{
			string sql = OracleSchema.GetSourceSql(ConnectionSupport, SchemaType, TypeName, OracleNameConverter.Instance.DoubleStringQuote(Owner),
				new object[] { OracleNameConverter.Instance.DoubleStringQuote(Name) });
			IDataReader rdr = base.GetSchemaInfo(sql, null, null);
			
			sourceText = OracleSourceObject.GetSourceFromDB(rdr, this, typeLexems, false);
		}
		#endregion
		#endregion

		#region ISchemaBase Interface implementation
		/// <summary>
		/// The Text group returns the TYPE BODY source query for the given criteria; other groups
		/// go to the base.
		/// </summary>
		public override IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, object[] criteria)
		{
			if (groupName == ConfigRes.Text)
				return base.GetSchemaInfo(OracleSchema.GetSourceSql(ConnectionSupport, schemaType, TypeName,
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
	}
}
