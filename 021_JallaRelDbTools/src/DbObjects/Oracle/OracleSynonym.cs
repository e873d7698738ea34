/*
 * Represents a private or public Oracle synonym whose metadata row is read by fixed column
 * positions. DoDescribe reloads it by owner and name and marks it described in the object cache.
 * GetObjectState compares the server's last DDL time with Modified and clears the describe flag
 * when the synonym is not unchanged, so the next describe queries again. DDL builds CREATE [OR
 * REPLACE] [PUBLIC] SYNONYM ... FOR target[@link], and alter text reuses it unchanged. Equality
 * adds the Modified timestamp to the base comparison, and the only children are dependents.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.ComponentModel;
using JallaRel.DbTools;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Data.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	public class OracleSynonym : DbObject, IOracleObject, IContainerObject
	{
		private long objectId = 0;
        private string status = "VALID";
		private string objectName = "";
		private string objectOwner = "";
		private string dbLink = "";
        private DateTime created;
        private DateTime modified;
		/// <summary>
		/// Derived from the owner being "PUBLIC" when loaded from a row.
		/// </summary>
		private bool publicSyn;
        /// <summary>
        /// Set after a successful DoDescribe; cleared by GetObjectState when the synonym changed or
        /// disappeared.
        /// </summary>
        private bool partialDescribed = false;

		public OracleSynonym(string name, string schema, IDataConnectionSupport connectionSupport ) : 
			base(name, schema, connectionSupport)
		{
			ObjectType = "Synonym";
		}


		public OracleSynonym(IDataReader reader, IDataConnectionSupport connectionSupport ) : this("", "", connectionSupport)
		{
			InitializeFromReader(reader);
		}

        #region Synonym attributes

        [ReadOnly(true)]
        public DateTime Created
        {
            get { return created; }
            set { created = value;}
        }

        [ReadOnly(true)]
        public string DbLink
        {
            get { return dbLink;  }

            // Null is stored as an empty string so the DDL check against "" stays valid.
            set
            {
                if (value == null)
                    dbLink = "";
                else
                    dbLink = value;
            }
        }

        [ReadOnly(true)]
        public DateTime Modified
        {
            get { return modified; }
            set	{ modified = value;	}
        }
		
		[Browsable(false)]
		public long ObjectId
		{
			get { return objectId; }
		}

        [ReadOnly(true)]
        public string Status
        {
            get { return status; }
            set { status = value; }
        }
		
		[ReadOnly(true)]
		public string ObjectName
		{
			get { return objectName; }
			set { objectName = value;	}
		}
		
		[ReadOnly(true)]
		public string ObjectOwner
		{
			get { return objectOwner; }
			// Null is stored as an empty string, which GetDdlText reads as having no target owner.
			set { if (value == null)
					objectOwner = "";
				else
					objectOwner = value; }
		}
		
		[Browsable(false)]
		public bool Public
		{
			get { return publicSyn; }
			set	{ publicSyn = value; }
		}

        #endregion

        /// <summary>
        /// Created on first access with the object id and cached in the inherited field.
        /// </summary>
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

        public override string GetPath(SchemaType schemaType)
        {
            string name;
            // Unlike the cluster, the custom-user name is joined with a plain dot and no
            // converter.
            if (schemaType == SchemaType.CustomUser)
                name = Owner + "." + Name;
            else
                name = Name;

            return string.Format("{1}{0}{2}{0}{3}", '\u0001', Owner, GlossaryRes.Synonyms, name);
        }

        public override object Clone()
		{
			OracleSynonym syn = new OracleSynonym(Name, Owner, ConnectionSupport);
			CopyTo(syn);
			return syn;
		}

		/// <summary>
		/// The target must be an OracleSynonym or the cast throws; Public is copied through its
		/// property.
		/// </summary>
		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);

            OracleSynonym syn = (OracleSynonym)o;
			syn.created = this.created;
			syn.dbLink = this.dbLink;
			syn.modified = this.modified;
			syn.objectName = this.objectName;
			syn.objectOwner = this.objectOwner;
			syn.objectId = this.objectId;
			syn.status = this.status;
			syn.Public = this.Public;
			syn.partialDescribed = this.partialDescribed;
		}

		/// <summary>
		/// Base equality must hold first, so the cast only runs on matching objects; then the
		/// Modified timestamps must also match.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (base.Equals(obj) == true)
				return this.Modified.Equals(((OracleSynonym)obj).Modified);
			else
				return false;
		}

		public override int GetHashCode()
		{
			// Uses only the base hash, which stays consistent since equal synonyms are always
			// base-equal.
			return base.GetHashCode();
		}

		#region GetDropText
		
		public override string GetDropText(IOptionGroup options)
		{
            SchemaObjectNameConverter nameConverter = (SchemaObjectNameConverter)ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
            string fullName;
            if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
                fullName = FullName;
            else
                fullName = nameConverter.Validate(Name, Utils.ValidateOptions.AlwaysSafe);

            // A public synonym is always dropped by its bare validated name, without a schema
            // prefix; a private one honours the prefix option.
            return "DROP " + (Public ? "PUBLIC SYNONYM " + OracleNameConverter.Instance.Validate(Name, Utils.ValidateOptions.AlwaysSafe) : "SYNONYM " + fullName ) + ";";
		}

		#endregion

		#region Synonym describes
				
        protected override void DoDescribe(bool force)
        {
            // Skipped when already described unless forced.
            if (!force && (partialDescribed))
                return;

            ServiceManager.Wait.Start();

            IDataReader reader = null;
            try
            {
                reader = QueryHelper.ExecuteReader(ConnectionSupport, string.Format(OracleMetaDataSql.SynonymByName, OracleNameConverter.Instance.DoubleStringQuote(Owner), OracleNameConverter.Instance.DoubleStringQuote(Name)));
                // A missing row throws NotExistedException, and the object is neither cached as
                // described nor flagged.
                if ((reader != null) && reader.Read())
                {
                    this.InitializeFromReader(reader);
                }
                else
                    throw new NotExistedException(Name);

                ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Described);
                partialDescribed = true;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                ServiceManager.Wait.Stop();
            }
		}

		public override DbObjectState GetObjectState()
		{
			string stateQuery = String.Format(@"SELECT o.object_name, o.last_ddl_time, o.status FROM sys.all_objects o 
WHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'", OracleNameConverter.Instance.DoubleStringQuote(Owner), "SYNONYM", OracleNameConverter.Instance.DoubleStringQuote(Name.ToLower()));
			
            IDataReader reader = null;
			DbObjectState state = DbObjectState.NotExisting;
			try
			{
                reader = QueryHelper.ExecuteReader(ConnectionSupport, stateQuery);
				// Every matching row overwrites the state, so the last row decides; no row leaves
				// NotExisting. An equal last_ddl_time gives Existing, a different one gives
				// Modified.
				while(reader.Read())
				{
					state = ((DateTime)reader.GetValue(1)).Equals(this.Modified) ? DbObjectState.Existing : DbObjectState.Modified;
				}
			}
			finally
			{
				if (reader != null)
					reader.Close();
				
                // Runs even when the query throws, in which case the state is still NotExisting
                // and the flag is cleared.
                if (state != DbObjectState.Existing)
					partialDescribed = false;	// We have lost the Describe for sure
			}

			return state;
		}

		#endregion
		
		#region InitializeFromReader
		
		public override void InitializeFromReader(IDataReader reader)
		{
			base.InitializeFromReader(reader );
			
			// Column order is name, object id, status, created, modified, target owner, target
			// name, db link and owner at index 8.
			Name = reader.GetString(0);
			Owner = reader.GetString(8);
			objectId = reader.GetInt64(1);
            Status = reader.GetString(2);
			object value = reader.GetValue(3);
			Created = (System.DateTime) value;
			value = reader.GetValue(4);
			Modified = (System.DateTime) value;
			ObjectOwner = reader.GetString(5);
			ObjectName = reader.GetString(6);
			DbLink = reader.GetString(7);
			
            // Must run after Owner is read from column 8.
            Public = Owner == "PUBLIC";
		}

		#endregion

        #region GetDDL

        /// <summary>
        /// The original object is ignored; the full create statement serves as the alter text.
        /// </summary>
        public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
        {
            return GetDdlText(options);
        }

        public override string GetDdlText(IOptionGroup options)
		{
			StringBuilder ddl = new StringBuilder(256);

            // Without options, OR REPLACE is used only for an already-created synonym on server
            // version 90000 or later. With options, the global DDL option decides, not the passed
            // option group.
            bool useCreateOrReplace = (options == null && (!this.IsNotCreated && ConnectionSupport.ServerVersionNumber >= 90000)) || (options != null && (bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "UseCreateOrReplace"));
            ddl.Append("CREATE ");
            if (useCreateOrReplace)
                ddl.Append("OR REPLACE ");
            if (publicSyn)
				ddl.Append("PUBLIC ");
			ddl.Append("SYNONYM ");

            bool useSchemaPrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");
            // Public synonyms never get the schema prefix.
            if (useSchemaPrefix && !publicSyn)	// Public synonyms are not include in an own schema
				ddl.Append(FullName);
			else
				ddl.Append(OracleNameConverter.Instance.Validate(Name, Utils.ValidateOptions.AlwaysSafe));

            string target = OracleNameConverter.Instance.Validate(objectName, Utils.ValidateOptions.AlwaysSafe);
            // The target owner is added when the prefix is on or the owners differ. For example,
            // synonym S owned by A pointing to B.T, with the prefix off and OR REPLACE off, gives
            // "CREATE SYNONYM S", a newline, "  FOR B.T;" as the converter renders the names.
            if (objectOwner != string.Empty)
            {
                if (useSchemaPrefix || Owner != objectOwner)
                    target = OracleNameConverter.Instance.Validate(objectOwner, Utils.ValidateOptions.AlwaysSafe) + "." + target;
            }
            ddl.AppendFormat("{0}  FOR {1}", Environment.NewLine, target);
            if (dbLink != "")
				ddl.AppendFormat("@{0}", dbLink);
			
			return ddl.Append(";").ToString();
		}
		#endregion

        #region CreateChildren
        /// <summary>
        /// Only dependents are listed; the other arguments are not used.
        /// </summary>
        public void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType,
            IAsyncOperation asyncOperation)
        {
            list.Add(DependencyObject.Dependents);
        }
        #endregion
        #region IContainerObject Members

        /// <summary>
        /// Has nothing to clear; the only child list comes from the dependency object.
        /// </summary>
        public void ClearChildren()
        {
        }

        #endregion
    }
}
