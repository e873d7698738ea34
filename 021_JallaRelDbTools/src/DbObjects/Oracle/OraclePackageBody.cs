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
    /// <include file='Docs.xml' path='docs/type[@name="OraclePackageBody"]/*'/>
    public class OraclePackageBody : DbSourceObject, IOracleObject
	{
		#region Fields
		/// <summary>
		/// Set by the owning package; Delete, OnSave and GetPath dereference it.
		/// </summary>
		private OraclePackage package = null;
		private long		_objectId;
		private string		_status;
		private DateTime    _createDate;
		private DateTime    _modDate;
		#endregion

		#region Constructors
		/// <include file='Docs.xml' path='docs/constructors/constructor[@name="OraclePackageBody0"]/*'/>
		public OraclePackageBody(string name, string schema, IDataConnectionSupport connectionSupport) 
			: base(name,schema,connectionSupport)
		{
			ObjectType = "Package Body";
			OwnerObject = null;
			noChangeOwnerMessage = S.Get("DLGS_NOCHANGEPACKAGEOWNER");
			TypeName = "PACKAGE BODY";
			// Two words, so the source parser finds the "PACKAGE BODY" header.
			typeLexems = new string[] { "PACKAGE", "BODY" };
			symbols = OracleLexem.symbols;
			keywords = OracleLexem.keywords;
		}

		public OraclePackageBody(IDataReader reader, IDataConnectionSupport connectionSupport) : this("", "", connectionSupport)
		{
			InitializeFromReader(reader);
		}
		#endregion

		#region Primitive Properties
		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackageBody_Created"]/*'/>
		[ReadOnly(true)]
		public DateTime Created
		{
			get { return _createDate; }
			set { _createDate = value; }
		}

		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackageBody_Modified"]/*'/>
		[ReadOnly(true)]
		public DateTime Modified
		{
			get { return _modDate; }
			set {_modDate = value; }
		}

		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackageBody_ObjectId"]/*'/>
		[Browsable(false)]
		public long ObjectId
		{
			get { return _objectId ; }
		}

		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackageBody_Package"]/*'/>
		[Browsable(false)]
		public OraclePackage Package
		{
			get { return package; }
			set { package = value; }
		}

		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackageBody_Status"]/*'/>
		[ReadOnly(true)]
		public string Status
		{
			get { return _status; }
			set { _status = value; }
		}
		#endregion

		#region Object Methods

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackageBody_GetPath"]/*'/>
		public override string GetPath(SchemaType schemaType)
		{
			string packageName;

			//In the database object tree database object are grouped by type.
			//If the object is alone, the object is listed directly under the type.
			if(schemaType == SchemaType.CurrentUser)
				packageName = Package.Name;
			else
				packageName = Package.Owner + "." + Package.Name;

			// The body sits one level below its package: owner, packages group, package name, then
			// the formatted body label.
			return string.Format("{1}{0}{2}{0}{3}{0}{4}",
				SchemaObjectPath.Separator, Owner, GlossaryRes.Packages, packageName, string.Format(S.Get("COMMON_PATH_BODY"), Name));
		}

		//Generic describe object
		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackageBody_DoDescribe"]/*'/>
		protected override void DoDescribe(bool force)
		{
			//If the item has already been described, it would be unnecessary to describe it again.
			//So this test enables us to disable the caching check.
			if(force == false && described == true)
				return;

			ServiceManager.Wait.Start();
			IDataReader rdr = null;
			try
			{
				rdr = QueryHelper.ExecuteReader(ConnectionSupport, String.Format(OracleMetaDataSql.PackageBodyByName,
					OracleNameConverter.Instance.DoubleStringQuote(Owner), OracleNameConverter.Instance.DoubleStringQuote(Name)));
				if(rdr != null && rdr.Read())
				{
					InitializeFromReader(rdr);
					// Closed right away so the source query runs with no reader still open; the
					// finally only closes it if that did not happen.
					rdr.Close();
				}
				else
				{ //Not Found, because of Scheme change.
					//This exception is caught in RequestMetaData, where the die node is
					//created
					throw new NotExistedException(Name);
				}
				GetSourceFromDB();
				ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Described);
			} 
			finally
			{
				if(rdr != null && !rdr.IsClosed)
					rdr.Close();
				ServiceManager.Wait.Stop();
			}
			// Reached only when no exception was thrown, so a failed describe leaves described
			// false.
			described = true;
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackageBody_GetObjectState"]/*'/>
		public override DbObjectState GetObjectState()
		{
			IDataReader rdr = null;
			DbObjectState state = DbObjectState.NotCached;

			try
			{
				rdr = QueryHelper.ExecuteReader(ConnectionSupport, String.Format(
					"SELECT o.object_name, o.last_ddl_time, o.status FROM sys.all_objects o \r\nWHERE o.owner = '{0}' AND o.object_type = '{1}' AND LOWER(o.object_name) = '{2}'", OracleNameConverter.Instance.DoubleStringQuote(Owner),
					TypeName, OracleNameConverter.Instance.DoubleStringQuote(Name.ToLower())));
				while (rdr.Read())
				{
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

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackageBody_Equals"]/*'/>
		public override bool Equals(object obj)
		{
			if(base.Equals(obj))
			{
				if(Modified.Equals(((OraclePackageBody)obj).Modified)
					&& ((OraclePackageBody)obj).Status == Status)
				{
					return true;
				}
			}
			return false;
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackageBody_GetHashCode"]/*'/>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion

		#region Transacciones
		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackageBody_Delete"]/*'/>
		public override void Delete()
		{
			base.Delete();
			package.OnDeleteBody();
		}
		#endregion

		#region IDbObject Methods

		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackageBody_DependencyObject"]/value[b]'/>
		public override DbDependency DependencyObject
		{
			get
			{
				if(dependencyObject == null)
				{
					dependencyObject = new OracleDependency(Name, Owner, ObjectType, 
						ObjectId, ConnectionSupport, null);
				}
				return dependencyObject;
			}
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackageBody_InitializeFromReader"]/*'/>
		public override void InitializeFromReader(IDataReader reader)
		{
			// Same column layout as for a package, but column 5 is not read.
			base.InitializeFromReader(reader);
			Name = reader.GetString(0);
			Owner = reader.GetString(6);
			_objectId = reader.GetInt64(1);
			Status = reader.GetString(2);
			Object o = reader.GetValue(3);
			Created = (DateTime)o;
			o = reader.GetValue(4);
			Modified = (DateTime)o;
		}

		/// <include file='Docs.xml' path='docs/properties/property[@name="OraclePackageBody_SourceText"]/*'/>
		protected override string GetSourceText(IOptionGroup options)
		{
			bool useSchemaPrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");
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
			return string.Format("PACKAGE BODY {0} AS{1}{1}END {2};", realName, Environment.NewLine, name);
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackageBody_GetDdlText"]/*'/>
		public override string GetDdlText(IOptionGroup options)
		{
			// With no options, OR REPLACE is used only for a body that already exists in the
			// database; with options the global DDL setting decides.
			bool andReplace = (options == null && !IsNotCreated) || (options != null 
                &&	(bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "UseCreateOrReplace"));
			string textoDDL = GetSourceText(options);

			if(andReplace)
				return "CREATE OR REPLACE "+textoDDL;
			return "CREATE " + textoDDL;
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackageBody_CopyTo"]/*'/>
		public override void CopyTo(DbObject o)
		{
			base.CopyTo(o);
			OraclePackageBody p = (OraclePackageBody)o;
			p._createDate = _createDate;
			p._modDate = _modDate;
			p._objectId = _objectId;
			// The copy shares the same owning package rather than a clone of it.
			p.package = package;
			p._status = _status;
			p.IsNotCreated = IsNotCreated;
		}

		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackageBody_Clone"]/*'/>
		public override object Clone()
		{
			OraclePackageBody p = new OraclePackageBody(Name, Owner,ConnectionSupport);
			CopyTo(p);
			return p;
		}
		#endregion


		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackageBody_OnSave"]/*'/>
		public override void OnSave()
		{
			base.OnSave ();
			package.BodyName = Name;
		}

		//Retrieves the source code from the database.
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

		/// <summary>
		/// Gets the information from database for the specified group of database schema information.
		/// </summary>
		public override IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, object[] criteria)
		{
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
				sourceText = OracleSourceObject.GetSourceFromDB(reader, this, typeLexems, true);
				return;
			}
			base.CreateSchemaObjects(reader, groupName, list);
		}

		#region Create Children Methods
		/// <include file='Docs.xml' path='docs/methods/method[@name="OraclePackageBody_CreateChildren"]/*'/>
		public override void CreateChildren(IList list, IDbCommandWrapper command
			, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// Only the dependencies node is listed; a body shows no dependents.
			list.Add(DependencyObject.Dependencies);
		}
		#endregion
    }
}
