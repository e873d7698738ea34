/*
 * Models an Oracle package specification as a node in the database object tree. It loads the
 * package row and source text from the data dictionary, checks whether its cached copy is stale
 * against the last DDL time, and builds CREATE DDL text. DoDescribe runs the package query, fills
 * fields through InitializeFromReader, loads the source, and then marks the object Described in
 * the object manager's cache. The body is found lazily, through the Body property or
 * CreateChildren, by InitBody: it builds a query with PackageBodiesWithInfoCondition and passes
 * the row to InitBodyFromReader, which takes the body instance from the object manager and links
 * it back to this package. BodyName and the held body instance are kept in step, and OnDeleteBody
 * clears both.
 */
#region Using directives

using System;
using System.Data;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;

#endregion

namespace JallaRel.DbTools.DbObjects.Oracle
{
    /// <include file='Docs.xml' path='docs/type[@name="OraclePackage"]/*'/>
    public class OraclePackage : DbSourceObject, IOracleObject
	{
		#region Fields
		/// <summary>
		/// Set only from reader column 1 or by CopyTo, and passed to OracleDependency when the
		/// dependency object is first built.
		/// </summary>
		private long		_objectId;
		/// <summary>
		/// Stays "VALID" until a reader row overwrites it; Equals compares it, so a status change
		/// makes a reloaded package unequal.
		/// </summary>
		private string		_status = "VALID";
		private DateTime    _createDate;
		/// <summary>
		/// Holds the row's last modification time; GetObjectState compares it with last_ddl_time to
		/// decide whether the object is Current or Dirty.
		/// </summary>
		private DateTime    _modDate;
		/// <summary>
		/// Holds the body's name: null before any load, and empty when the package has no body; the
		/// Body getter checks this value to decide whether to query.
		/// </summary>
		private string      _body = null;
		/// <summary>
		/// The held body instance, set by InitBodyFromReader or NewPackageBody and cleared by
		/// InitBody (when no row is found) and by OnDeleteBody.
		/// </summary>
		private OraclePackageBody _bodyObject = null;
		/// <summary>
		/// Procedures and functions of the package, filled on demand through the delegate given in
		/// the constructor.
		/// </summary>
		private DbObjectCollection procAndFunc;
		#endregion

		#region Constructors
		/// <include file='Docs.xml' path='docs/constructors/constructor[@name="OraclePackage0"]/*'/>
		public OraclePackage(string name,string schema,IDataConnectionSupport connectionSupport) : base(name,schema, connectionSupport)
		{
			// Only the delegate is stored here; CreateProceduresAndFunctions runs later, when the
			// collection builds its children.
			procAndFunc = new DbObjectCollection(GlossaryRes.Procedures,new CreateObjectsDelegate(this.CreateProceduresAndFunctions));
			noChangeOwnerMessage = S.Get("DLGS_NOCHANGEPACKAGEOWNER");
			TypeName = "PACKAGE";
			// These lexems are passed to OracleSourceObject when source is read and when the owner
			// is removed from the source.
			typeLexems = new string[] { TypeName };
			symbols = OracleLexem.symbols;
			keywords = OracleLexem.keywords;
			ObjectType = "Package";  // Used in cache
		}

		/// <summary>
		/// Chains with an empty name and schema, then fills everything from the current row, so the
		/// reader must already be on a row with the column layout InitializeFromReader expects.
		/// </summary>
		public OraclePackage(IDataReader reader, IDataConnectionSupport connectionSupport) 
			: this("", "", connectionSupport)
		{
			InitializeFromReader(reader);
		}
		#endregion


		#region Primitive Properties

		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackage_BodyName"]/*'/>

		[ReadOnly(true)]
		public string BodyName //body is a special word...
		{
			get { return _body; }
			set
			{
				_body = value;
			}
		}

		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackage_Created"]/*'/>
		[ReadOnly(true)]
		public DateTime Created
		{
			get { return _createDate; }
			set { _createDate = value; }
		}


		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackage_Modified"]/*'/>
		[ReadOnly(true)]
		public DateTime Modified
		{
			get { return _modDate; }
			set {_modDate = value; }
		}

		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackage_ObjectId"]/*'/>
		[Browsable(false)]
		public long ObjectId
		{
			get { return _objectId ; }
		}

		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackage_Status"]/*'/>
		[ReadOnly(true)]
		public string Status
		{
			get { return _status; }
			set { _status = value; }
		}
		#endregion

		#region Children Properties
		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackage_Body"]/*'/>
		[Browsable(false)]
		public OraclePackageBody Body
		{
			get
			{
				// Queries only when a body name is known and no instance is held yet; later reads
				// return the held instance without querying.
				if((!MiscUtils.IsEmpty(BodyName) && _bodyObject == null))
				{
					//Initializing body, child of OraclePackage
					InitBody(false, null, null);
				}
				return _bodyObject;
			}
		}


		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackage_ProcAndFunc"]/*'/>
		[Browsable(false)]
		public DbObjectCollection ProcAndFunc
		{
			get { return procAndFunc; }
		}
		#endregion

		#region Object Methods

		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackage_DependencyObject"]/value[b]'/>
		public override DbDependency DependencyObject
		{
			get
			{
				if(dependencyObject == null)
				{
					// Built once, with the Name, Owner and ObjectId values at that moment, then
					// reused on every later read.
					dependencyObject = new OracleDependency(Name, Owner, ObjectType, 
						ObjectId, ConnectionSupport, null);
				}
				return dependencyObject;
			}
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_GetPath"]/*'/>
		public override string GetPath(SchemaType schemaType)
		{
			string packageName;

			//In the database object tree database object are grouped by type.
			//If the object is alone, the object is listed directly under the type.
			if(schemaType == SchemaType.CurrentUser)
				packageName = Name;
			else
				packageName = Owner + "." + Name;

			// With Owner "HR" and Name "PKG", this gives HR, the Packages glossary text and PKG
			// joined by the separator; for another schema type the last part is "HR.PKG".
			return string.Format("{1}{0}{2}{0}{3}",
				SchemaObjectPath.Separator, Owner, GlossaryRes.Packages, packageName);
		}

		//Generic describe object
		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_DoDescribe"]/*'/>
		protected override void DoDescribe(bool force)
		{
			//If the item has already been described, it would be unnecessary to describe it again.
			//So this test enables us to disable the caching check.
			if(force == false && described == true)
				return;

			// The wait indicator is stopped in the outer finally, so it is balanced even when
			// NotExistedException is thrown.
			ServiceManager.Wait.Start();
			IDataReader rdr = null;
			try
			{
				string query = string.Empty;
				if(SchemaType == SchemaType.CurrentUser)
				{
					query = string.Format(OracleMetaDataSql.GetPackageCurrentUser,
						OracleNameConverter.Instance.DoubleStringQuote(Name));
				}
				else
				{
					query = string.Format(OracleMetaDataSql.GetPackageCustomUser,
						OracleNameConverter.Instance.DoubleStringQuote(Owner), OracleNameConverter.Instance.DoubleStringQuote(Name));
				}
				try
				{
					rdr = QueryHelper.ExecuteReader(ConnectionSupport, query);
					// Only the first row is used; no row means the package no longer exists under
					// this name.
					if(rdr.Read())
					{
						InitializeFromReader(rdr);
					}
					else
					{   //Not Found, because of Scheme change.
						//This exception is caught in RequestMetaData, where the die node is
						//created
						throw new NotExistedException(Name);
					}
				}
				finally
				{
					// The inner finally closes this reader before the source query opens another
					// one.
					if(rdr != null && !rdr.IsClosed)
						rdr.Close();
				}

				// Runs after InitializeFromReader, because the source query uses the Owner and
				// Name that it has just set.
				GetSourceFromDB();

				ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Described);

				// Set only after every step succeeds, so a thrown exception leaves the flag
				// unchanged and the next call describes again.
				described = true;
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_GetObjectState"]/*'/>
		public override DbObjectState GetObjectState()
		{
			IDataReader rdr = null;
			DbObjectState state = DbObjectState.NotCached;

			try
			{
				// The name is lowered before quoting and compared with LOWER(object_name), so the
				// match ignores case.
				rdr = QueryHelper.ExecuteReader(ConnectionSupport, String.Format(
					"SELECT o.object_name, o.last_ddl_time, o.status FROM sys.all_objects o \r\nWHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'", OracleNameConverter.Instance.DoubleStringQuote(Owner),
					"PACKAGE", OracleNameConverter.Instance.DoubleStringQuote(Name.ToLower())));
				// If several rows come back, the last one decides; with no row the state stays
				// NotCached.
				while (rdr.Read())
				{
					// Example: if Modified is 10:00 and last_ddl_time is 10:00, the result is
					// Current; if last_ddl_time is 10:05, it is Dirty.
					state = ((DateTime)rdr.GetValue(1)).Equals(Modified) ? DbObjectState.Current : DbObjectState.Dirty;
				}
			}
			finally
			{
				if (rdr != null)
					rdr.Close();
				
				//If the object was described, but the item is dirty, set described to false,
				//so that the referring node is updated after the next refresh before the user
				//tries to do any operation.
				if (state != DbObjectState.Current)
					described = false;
			}

			return state;
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_Equals"]/*'/>
		public override bool Equals(object obj)
		{
			if(base.Equals(obj))
			{
				// After base.Equals succeeds, obj is cast to OraclePackage, and the modification
				// time and status must also match.
				if(Modified.Equals(((OraclePackage)obj).Modified)
					&& ((OraclePackage)obj).Status == Status)
				{
					return true;
				}
			}
			return false;
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_GetHashCode"]/*'/>
		public override int GetHashCode()
		{
			// Objects equal under Equals are also equal under base.Equals, so reusing the base
			// hash matches the extra checks.
			return base.GetHashCode();
		}
		#endregion

		#region Private helpers

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_CreateProceduresAndFunctions"]/*'/>
		protected void CreateProceduresAndFunctions(IList list,
			IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			IDataReader reader = null;
			try
			{
				string query = "";

				if(schemaType == SchemaType.CurrentUser)
					query = string.Format(OracleMetaDataSql.GetPackageProcAndFuncCurrentUser, OracleNameConverter.Instance.DoubleStringQuote(Name));
				else
					query = string.Format(OracleMetaDataSql.GetPackageProcAndFunc
						, OracleNameConverter.Instance.DoubleStringQuote(Owner), OracleNameConverter.Instance.DoubleStringQuote(Name));

				// Runs on the given command, so the collection's caller controls the connection
				// and command used.
				reader = QueryHelper.ExecuteReader(ConnectionSupport, command, query);
						
				// Cancellation is checked once before reading and again for each row; rows already
				// added stay in the list when OperationAbortedException is thrown.
				if(asyncOperation != null && asyncOperation.CancelRequested)
					throw new OperationAbortedException();
				if(reader != null)
				{
					while(reader.Read())
					{
						if(asyncOperation != null && asyncOperation.CancelRequested)
							throw new OperationAbortedException();
						// Each row becomes an OracleProcedure whose parent is this package.
						OracleProcedure p = new OracleProcedure(reader, this, false, ConnectionSupport);
						list.Add(p);
					}
				}
			}
			finally
			{
				if(reader != null)
					reader.Close();
			}
		}
		#endregion

		#region IDbObject Methods

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_InitializeFromReader"]/*'/>
		public override void InitializeFromReader(IDataReader reader)
		{
			// Column layout: 0 name, 1 object id, 2 status, 3 created, 4 modified, 5 body name
			// (may be null), 6 owner; columns 3 and 4 must hold DateTime values for the casts.
			base.InitializeFromReader(reader);
			Name = reader.GetString(0);
			Owner = reader.GetString(6);
			_objectId = reader.GetInt64(1);
			Status = reader.GetString(2);
			Object o = reader.GetValue(3);
			Created = (DateTime)o;
			o = reader.GetValue(4);
			Modified = (DateTime)o;
			// The body column is null for a package without a body (outer join).
			BodyName = reader.IsDBNull(5) ? string.Empty : reader.GetString(5);
		}

		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackage_SourceText"]/*'/>
		protected override string GetSourceText(IOptionGroup options)
		{
			// Null options means the schema prefix is used; otherwise the option value must be a
			// boolean.
			bool useSchemaPrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");
			// Source that has been loaded takes priority; only when it is empty is a bare "PACKAGE
			// name AS ... END name;" skeleton built.
			if(sourceText != "")
			{
				if(!useSchemaPrefix)
				{
					return OracleSourceObject.RemoveOwnerFromSource(sourceText, typeLexems);
				}
				return sourceText;
			}
			string name = OracleNameConverter.Instance.Validate(Name);
			string realName = useSchemaPrefix ? FullName : name;
			return string.Format("PACKAGE {0} AS{1}{1}END {2};", realName, Environment.NewLine, name);
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_GetDdlText"]/*'/>
		public override string GetDdlText(IOptionGroup options)
		{
			// Null options always give CREATE OR REPLACE; otherwise the global DDL option from
			// ServiceManager decides, not the passed options.
			bool andReplace = (options == null) ||
				(bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "UseCreateOrReplace");

			// The passed options still decide whether the schema prefix appears in the text.
			string textoDDL = GetSourceText(options);

			if (andReplace)
				return "CREATE OR REPLACE " + textoDDL;
			return "CREATE " + textoDDL;
		}


		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_CopyTo"]/*'/>
		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);
			// The target must be an OraclePackage, or the cast throws.
			OraclePackage p = (OraclePackage)o;
			// The body instance is not copied, only its name, so the copy finds its own body
			// lazily through the Body getter.
			p._body = _body;
			p._createDate = _createDate;
			p._modDate = _modDate;
			p._objectId = _objectId;
			p._status = _status;
			p.Owner = this.Owner;
			p.Name = this.Name;
			p.described = described;
			// Each procedure is cloned, so the copy's list and this one share no entries.
			p.procAndFunc.Clear();
			foreach(OracleProcedure p2 in procAndFunc)
				p.procAndFunc.Add((OracleProcedure)p2.Clone());
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_Clone"]/*'/>
		public override object Clone()
		{
			// Owner is passed as the schema, and CopyTo then overwrites the rest.
			OraclePackage p = new OraclePackage(this.Name, this.Owner, ConnectionSupport);
			CopyTo(p);
			return p;
		}
		#endregion

		#region Create Children Methods
		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_CreateChildren"]/*'/>
		public override void CreateChildren(IList list, IDbCommandWrapper command
			, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// Queries the body first, so the list order is body (if any), dependencies,
			// dependents, then procedures and functions.
			InitBody(force, command, asyncOperation);
			if(_bodyObject != null)
			{
				list.Add(_bodyObject);
			}
			list.Add(DependencyObject.Dependencies);
			list.Add(DependencyObject.Dependents);
			procAndFunc.CreateChildren(list, command, force, schemaType,asyncOperation);
		}
		#endregion

		//Creates a package body and registers it in the object manager.
		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_NewPackageBody"]/*'/>
		public OraclePackageBody NewPackageBody()
		{
			// Any cached object with the same type and full name is removed first, so the manager
			// then holds this new instance.
			_bodyObject = new OraclePackageBody(this.Name, 
				this.Owner, ConnectionSupport);
			DbObjectManager mng = ConnectionSupport.DbObjectManager as DbObjectManager;
			IDbObject o = mng.GetObject(mng.GetObjectId(_bodyObject.GetType(),
				_bodyObject.FullName, null));
			if(o != null)
			{
				mng.RemoveObject(o);
			}
			mng.AddObject(_bodyObject);
			// This back-link is what the body's GetPath, Delete and OnSave use to reach the
			// package.
			_bodyObject.Package = this;
			return _bodyObject;
		}

		//Notifies the deletion of the package body
		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_OnDeleteBody"]/*'/>
		public void OnDeleteBody()
		{
			// With BodyName empty, the Body getter then returns null without querying.
			BodyName = "";
			this._bodyObject = null;
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackage_OnSave"]/*'/>
		public override void OnSave()
		{
			base.OnSave ();
			// Emptied after save; the entries come back only when the collection fills itself
			// again.
			procAndFunc.Clear();
		}

		private void InitBody(bool force, IDbCommandWrapper command, IAsyncOperation asyncOperation)
		{
			IDataReader rdr = null ;
			try
			{
				SchemaType sType = SchemaType;
				// A single criterion, the quoted package name, which AnalyzeCriteria turns into a
				// clause and a field name.
				string [] criteria = {OracleNameConverter.Instance.DoubleStringQuote(Name)};
				// The false flag picks the body-metadata queries, which do not carry source text.
				rdr = GetSchemaInfo(PackageBodiesWithInfoCondition(sType, criteria, false), command, asyncOperation);

				// Only the first row is used; no row means no body, so both the name and the
				// instance are cleared.
				if(rdr != null && rdr.Read())
				{
					InitBodyFromReader(rdr, null, asyncOperation, false);
				} 
				else 
				{ 
					//Body null
					_bodyObject = null;
					BodyName = "";
				}
			}
			finally
			{
				if(rdr != null && ! rdr.IsClosed) 
					rdr.Close();
			}
		}

		/// <summary>
		/// Reads the package source with the non-complex flag (false), unlike CreateSchemaObjects,
		/// which passes true.
		/// </summary>
		private void GetSourceFromDB()
		{
            IDataConnectionSupport conn = ConnectionSupport;
            SchemaType schemaType = SchemaType;
            string typeName = TypeName;
            string owner = OracleNameConverter.Instance.DoubleStringQuote(Owner);
			string sql = OracleSchema.GetSourceSql(conn, schemaType, typeName, owner, new object[] { OracleNameConverter.Instance.DoubleStringQuote(Name) });
			IDataReader reader = GetSchemaInfo(sql, null, null);
			sourceText = OracleSourceObject.GetSourceFromDB(reader, this, typeLexems, false);
		}

		private string PackageBodiesWithInfoCondition(SchemaType schemaType, object [] criteria, bool withTextCondition)
		{
			string fieldName,fieldValue;
			string criteriaClause = DbObject.AnalyzeCriteria(criteria, out fieldName, 	OracleNameConverter.Instance);
			// Any connect mode other than Normal counts as DBA, and it affects only the with-text
			// query for a schema other than the current user.
			bool userIsDBA = ((OracleConnectMode)ConnectionSupport.GetProperty("ConnectMode") != OracleConnectMode.Normal);

			// True is used for the "Package Body" group, which loads the source; InitBody passes
			// false.
			if(withTextCondition)
			{
				if(schemaType == SchemaType.CurrentUser)
					return string.Format(OracleMetaDataSql.PackageBodiesWithTextCurrentUser, criteriaClause, fieldName);
				return string.Format(userIsDBA ? OracleMetaDataSql.PackageBodiesWithTextDba : OracleMetaDataSql.PackageBodiesWithText, 
					OracleNameConverter.Instance.DoubleStringQuote(Owner), criteriaClause, fieldName);
			}
			else
			{
				if(schemaType == SchemaType.CurrentUser)
					return string.Format(OracleMetaDataSql.GetPackageBodiesCurrentUser, criteriaClause, fieldName);
				return string.Format(OracleMetaDataSql.GetPackageBodies, OracleNameConverter.Instance.DoubleStringQuote(Owner), criteriaClause, fieldName);
			}
		}

		private void InitBodyFromReader(IDataReader reader, IList list, IAsyncOperation asyncOperation, bool getSourceFromDB)
		{
			if(asyncOperation != null && asyncOperation.CancelRequested)
				throw new OperationAbortedException();
			// Reset first, so a row that belongs to another package leaves no body and an empty
			// BodyName.
			_bodyObject = null;
			BodyName = "";
			int package = reader.GetOrdinal("package");

			// An exact, case-sensitive comparison with this package's Name.
			if(reader.GetString(package) == Name)
			{
				DbObjectManager m = (DbObjectManager)ConnectionSupport.DbObjectManager;
				OraclePackageBody b = new OraclePackageBody(reader, ConnectionSupport);
				// The manager returns the cached instance for this full name and type, or one
				// built from the reader; b is only used for the comparison.
				_bodyObject = (OraclePackageBody)m.GetObject(b.FullName, b.GetType(), reader, ConnectionSupport);
				// When the cached body differs in identity, modification time or status, it is
				// refreshed from this row and marked Described.
				if(!b.Equals(_bodyObject))
				{
					_bodyObject.InitializeFromReader(reader);
					m.SetObjectCacheState(_bodyObject, CacheItemState.Described);
				}
				BodyName = _bodyObject.Name;
				_bodyObject.Package = this;
				if(list != null)
				{
					list.Add(_bodyObject);
				}
				// When true, the body reads its source from this same reader, taking the rows that
				// follow.
				if(getSourceFromDB)
				{
					_bodyObject.CreateSchemaObjects(reader, ConfigRes.Text, null);
				} 
				else
				{
					// Without loading source, the reader moves one row forward.
					reader.Read();
				}
			}
		}

		/// <summary>
		/// Order matters to callers that walk the groups: text first, then the body.
		/// </summary>
		private static readonly string [] GroupNames = {ConfigRes.Text, "Package Body"};

		/// <summary>
		/// Gets the groups of database schema information.
		/// </summary>
		public override string[] GetSchemaInfoGroups()
		{
			return GroupNames;
		}

		/// <summary>
		/// Gets the information from database for the specified group of database schema information.
		/// </summary>
		public override IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, object[] criteria)
		{
			// The Text group builds the source query for the given criteria; every other group
			// goes to the base class.
			if(groupName == ConfigRes.Text)
				return GetSchemaInfo(OracleSchema.GetSourceSql(ConnectionSupport, schemaType, TypeName, OracleNameConverter.Instance.DoubleStringQuote(Owner), criteria), null, null);
			return base.GetSchemaInfo(groupName, schemaType, criteria);
		}


		/// <summary>
		/// Creates database schema objects for the specified group of database schema information.
		/// </summary>
		public override void CreateSchemaObjects(IDataReader reader, string groupName, IList list)
		{
			if(groupName == ConfigRes.Text)
			{
				// Passes true where GetSourceFromDB passes false; both store the result in
				// sourceText.
				sourceText = OracleSourceObject.GetSourceFromDB(reader, this, typeLexems, true);
				return;
			}
			base.CreateSchemaObjects(reader, groupName, list);
		}

		protected override string GetObjectsQuery(string groupName, SchemaType schemaType, object[] criteria)
		{
            // Only the "Package Body" group has a query here; every other group, Text included,
            // gets null.
            if (groupName == "Package Body")
			{
				return PackageBodiesWithInfoCondition(schemaType, criteria, true);
			}
			return null;
		}

        /// <summary>
        /// Only the "Package Body" group is handled, adding the body to the list and loading its
        /// source; other groups are ignored.
        /// </summary>
        protected override void CreateSchemaObjects(string groupName, IDataReader reader, IList list, JallaRel.DbTools.IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
		{
			if(groupName == "Package Body")
			{
				InitBodyFromReader(reader, list, asyncOperation, true);
			}
		}
    }
}
