/*
 * Base class for database schema objects. It keeps the name, owner, connection support and
 * describe state, and declares virtual hooks for DDL, alter, drop and rename text that return
 * empty strings here, so subclasses supply the SQL. Rename and Delete send SQL through the
 * connection support only when a subclass returned text, then update the object manager and the
 * owning collection. Describe and PartialDescribe call subclass hooks, and when the object no
 * longer exists they mark it Invalid and rethrow. Schema listing runs through GetObjectsQuery,
 * GetSchemaInfo and CreateSchemaObjects, which subclasses fill in.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	public abstract class DbObject : ICloneable, IDbObject, IComparable
	{
		private string name = string.Empty;
		private IDataConnectionSupport connectionSupport;
		private string owner = string.Empty;
		private string objectType = string.Empty;
		private DbObjectState objectState = DbObjectState.Current;
		private DbObjectCollection collection;
		private bool isNotCreated;
		private DbObject ownerObject;
		protected DbDependency dependencyObject;

		public DbObject(string name, string owner, IDataConnectionSupport connectionSupport)
		{
			this.name = name;
			this.owner = owner;
			this.connectionSupport = connectionSupport;
		}

		[Browsable(false)]
		public virtual bool CanRename
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		public virtual string ObjectType
		{
			get
			{
				return objectType;
			}
			set
			{
				objectType = value;
			}
		}

		[Browsable(false)]
		public DbObjectCollection Collection
		{
			get
			{
				return collection;
			}
			set
			{
				collection = value;
			}
		}

		[Browsable(false)]
		public IDataConnectionSupport ConnectionSupport
		{
			get
			{
				return connectionSupport;
			}
			set
			{
				connectionSupport = value;
			}
		}

		[Browsable(false)]
		public virtual SchemaType SchemaType
		{
			get
			{
				// When the connection's schema type is Unknown, the object counts as ExtraSchema
				// if its owner (or its owner object's owner) differs from the connection's
				// database; otherwise Unknown is returned as is.
				SchemaType schemaType = ConnectionSupport.SchemaType;
				if(schemaType == SchemaType.Unknown)
				{
					if(OwnerObject == null)
					{
						if(Owner != ConnectionSupport.Database)
							schemaType = SchemaType.ExtraSchema;
					}
					else
					{
						if(OwnerObject.Owner != ConnectionSupport.Database)
							schemaType = SchemaType.ExtraSchema;
					}
				}

				return schemaType;
			}
		}

		[Browsable(false)]
		public virtual bool IsNotCreated
		{
			get
			{
				return isNotCreated;
			}
			set
			{
				if(isNotCreated != value)
					isNotCreated = value;
			}
		}

		[ReadOnly(true)]
		public virtual string Owner
		{
			get
			{
				return owner;
			}
			set
			{
				if(value == null)
					owner = "";
				else
					owner = value;
			}
		}

		[Browsable(false)]
		public DbObject OwnerObject
		{
			get
			{
				return ownerObject;
			}
			set
			{
				ownerObject = value;
			}
		}

		[Browsable(false)]
		public DbObjectState ObjectState
		{
			get
			{
				return objectState;
			}
		}

		[Browsable(false)]
		public virtual DbDependency DependencyObject
		{
			get
			{
				return null;
			}
		}

		public string GetPath()
		{
			return GetPath(ConnectionSupport.SchemaType);
		}

		public virtual string GetPath(SchemaType schemaType)
		{
			return string.Empty;
		}

		public string GetAlternativePath()
		{
			return GetAlternativePath(ConnectionSupport.SchemaType);
		}

		public virtual string GetAlternativePath(SchemaType schemaType)
		{
			return string.Empty;
		}

		public virtual void CopyTo(DbObject o)
		{
			o.Name = Name;
			// When an owner object exists, its name becomes the copy's owner, so a child object's
			// owner is its parent's name.
			if(OwnerObject != null)
				o.Owner = OwnerObject.Name;
			else
				o.Owner = Owner;
			o.OwnerObject = OwnerObject;
			o.ConnectionSupport = ConnectionSupport;
			o.IsNotCreated = IsNotCreated;
			// State and type are written straight to the fields, because ObjectState has no setter
			// and this bypasses any ObjectType override.
			o.objectState = objectState;
			o.objectType = objectType;
		}

		public virtual DbObjectState GetObjectState()
		{
			return DbObjectState.Current;
		}

		public virtual string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			return string.Empty;
		}

		public string GetAlterText(DbObject originalObject)
		{
			return GetAlterText(originalObject, null);
		}

		public virtual string GetDdlText(IOptionGroup options)
		{
			return string.Empty;
		}

		public virtual void InitializeFromReader(IDataReader reader)
		{
			objectState = DbObjectState.Current;
		}

		/// <summary>
		/// The SQL runs before Name changes, so GetRenameText still sees the old name. The object
		/// manager is then given the new full name, built with the current owner.
		/// </summary>
		public virtual void Rename(string newName)
		{
			if(Name != newName)
			{
				string sqlText = GetRenameText(newName);
				if(sqlText != string.Empty)
					ConnectionSupport.ExecuteNonQuery(sqlText);
				Name = newName;
				ConnectionSupport.DbObjectManager.RenameObject(this, GetFullName(newName));
			}
		}

		public virtual DbObject Duplicate(string owner, string name)
		{
			DbObject dbNewObject = (DbObject)Clone();
			dbNewObject.Owner = owner;
			dbNewObject.Name = name;

			return dbNewObject;
		}

		/// <summary>
		/// Objects marked IsNotCreated exist only locally, so no drop SQL is sent for them. Virtual
		/// collections are not edited, and the object manager is notified in either case.
		/// </summary>
		public virtual void Delete()
		{
			if(!IsNotCreated)
			{
				string sqlText = GetDropText(null);
				if(sqlText != string.Empty)
					ConnectionSupport.ExecuteNonQuery(sqlText);
			}
			if(collection != null && !collection.Virtual)
				collection.Remove(this);
			ConnectionSupport.DbObjectManager.RemoveObject(this);
		}

		/// <summary>
		/// Only a request that includes the General group resets the state to Current; other groups
		/// leave it unchanged. A Modified object is refreshed even when force is false.
		/// </summary>
		public void PartialDescribe(bool force, params string[] data)
		{
			try
			{
				DoPartialDescribe(force || objectState == DbObjectState.Modified, data);
				foreach(string s in data)
					if(s == "General")
					{
						objectState = DbObjectState.Current;
						break;
					}
			}
			catch(NotExistedException)
			{
				objectState = DbObjectState.Invalid;
				throw;
			}
		}

		public virtual void PartialCopyTo(DbObject dbObject, params string[] data)
		{
			CopyTo(dbObject);
		}

		public virtual string GetDropText(IOptionGroup options)
		{
			return string.Empty;
		}

		public virtual string GetRenameText(string newName)
		{
			return string.Empty;
		}

		protected virtual void DoPartialDescribe(bool force, params string[] data)
		{
			Describe(force);
		}

		protected virtual void DoDescribe(bool force)
		{
		}

		/// <summary>
		/// Builds owner.name with each part passed through the name converter; an empty owner gives
		/// just the converted name. The name is a parameter rather than Name, so Rename can compute
		/// the new full name.
		/// </summary>
		protected string GetFullName(string name)
		{
			SchemaObjectNameConverter nameConverter = (SchemaObjectNameConverter)connectionSupport.Factory.CreateObject("SchemaObjectNameConverter");

			string fullName = "";
			if(Owner != null && Owner != "")
				fullName = nameConverter.Validate(Owner, ValidateOptions.BeginNonAlpha | ValidateOptions.QuoteNonML) + ".";
			return fullName + 
				nameConverter.Validate(name, 
				ValidateOptions.BeginNonAlpha | ValidateOptions.QuoteNonML);
		}

		/// <summary>
		/// Turns the criteria into a comma-separated list of single-quoted names, escaped by
		/// DoubleStringQuote, for use as an SQL list filter. Names come from IDbObject.Name when
		/// the first item is an IDbObject, and items are cast to string otherwise. For example, two
		/// strings A and B give the filter 'A','B' and return "Y"; null or empty criteria give the
		/// filter '' and return an empty string.
		/// </summary>
		protected static string AnalyzeCriteria(object[] criteria, out string filter, SchemaObjectNameConverter nameConverter)
		{
			filter = string.Empty;
			if(criteria != null && criteria.Length > 0)
			{
				bool byNames = criteria[0] is IDbObject;
				if(criteria.Length > 0)
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					for(int i = 0; i < criteria.Length; i++)
					{
						string name = nameConverter.DoubleStringQuote(byNames ? ((IDbObject)criteria[i]).Name : (string)(criteria[i]));
						sb.Append("'" + name + "'");
						if(i < criteria.Length - 1)
							sb.Append(',');
					}
					filter = sb.ToString();
				}
			}

			if(filter.Length == 0)
				filter = "''";

			return (filter != "''") ? "Y" : "";
		}

		/// <summary>
		/// Returns null for empty SQL. If the query or the cancellation check throws, the finally
		/// block closes any reader already opened; on success the caller owns the open reader.
		/// </summary>
		protected IDataReader GetSchemaInfo(string sqlText, IDbCommandWrapper command, IAsyncOperation asyncOperation)
		{
			IDataReader reader = null;
			if(sqlText != "")
			{
				bool errors = true;
				
				try
				{
					reader = QueryHelper.ExecuteReader(ConnectionSupport, 
						command, sqlText);

					if(asyncOperation != null && asyncOperation.CancelRequested)
						throw new OperationAbortedException();

					errors = false;
				}
				finally
				{
					if(errors && reader != null)
					{
						if(!reader.IsClosed)
							reader.Close();
						reader = null;
					}
				}
			}

			return reader;
		}

		protected void InternalCreateSchemaObjects(string groupName, IDataReader reader, IList list,
			IAsyncOperation asyncOperation, bool IsReaderComplex)
		{
			InternalCreateSchemaObjects(groupName, reader, list, asyncOperation, IsReaderComplex, false);
		}

		/// <summary>
		/// A complex reader is assumed to be positioned by the caller and is left open. A simple
		/// reader is advanced to its first row here, skipped entirely if it has no rows, and closed
		/// afterwards.
		/// </summary>
		private void InternalCreateSchemaObjects(string groupName, IDataReader reader, IList list,
			IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
		{
			if(reader != null)
			{
				try
				{
					if(isReaderComplex || reader.Read())
						CreateSchemaObjects(groupName, reader, list, asyncOperation, isReaderComplex,
							refreshObjectCollection);
				}
				finally
				{
					if(!isReaderComplex && reader != null && !reader.IsClosed)
						reader.Close();
				}
			}
		}

		protected virtual string GetObjectsQuery(string groupName, SchemaType schemaType, 
			object[] criteria)
		{
			return null;
		}

		protected virtual void CreateSchemaObjects(string groupName, IDataReader reader, IList list,
			IAsyncOperation asyncOperation, bool isReaderComplex, bool refreshObjectCollection)
		{
		}

		[ReadOnly(true)]
		[ParenthesizePropertyName(true)]
		public virtual string Name
		{
			get
			{
				return name;
			}
			set
			{
				if(value == null)
					name = "";
				else
					name = value;
			}
		}

		[Browsable(false)]
		public virtual string FullName
		{
			get
			{
				return GetFullName(Name);
			}
		}

		IDbObject IDbObject.OwnerObject
		{
			get
			{
				return ownerObject;
			}
		}

		public void CheckObjectValid()
		{
			objectState = GetObjectState();
			// An object that is not yet created counts as valid whatever its state.
			bool valid = IsNotCreated || objectState != DbObjectState.Invalid;
			
			if(!valid)
				throw new NotExistedException(Name);
		}

		/// <summary>
		/// A Modified object is always re-read even when force is false; success resets the state
		/// to Current.
		/// </summary>
		public void Describe(bool force)
		{
			try
			{
				DoDescribe(force || objectState == DbObjectState.Modified);
				objectState = DbObjectState.Current;
			}
			catch(NotExistedException)
			{
				objectState = DbObjectState.Invalid;
				throw;
			}
		}

		public virtual void DescribeAs(IDbObject dbObject)
		{
			Describe(false);
		}	

		public virtual string[] GetSchemaInfoGroups()
		{
			return null;
		}

		public virtual IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, 
			object[] criteria)
		{
			string query = GetObjectsQuery(groupName, schemaType, criteria);
			if(query == null || query == "")
				return null;

			return GetSchemaInfo(query, null, null);
		}
		
		public virtual void CreateSchemaObjects(IDataReader reader, string groupName, 
			IList list)
		{
			// The supplied reader is treated as complex, so it stays open for the caller, and the
			// refresh flag is passed as true.
			InternalCreateSchemaObjects(groupName, reader, list, null, true, true);
		}
		
		public virtual object Clone()
		{
			return null;
		}

		#region IComparable Members
		public virtual int CompareTo(object obj)
		{
			return string.Compare(ToString(), obj.ToString());
		}
		#endregion

		/// <summary>
		/// Two objects are equal when they are the same reference, or when they have the same
		/// runtime type and the same FullName. The new keyword hides object.Equals for calls made
		/// through DbObject.
		/// </summary>
		static public new bool Equals(object objA, object objB)
		{
			return (objA == objB) ||
				(objA != null && objB != null &&
				objA.GetType() == objB.GetType() &&
				((DbObject)objA).FullName == ((DbObject)objB).FullName);
		}

		public override bool Equals(object obj)
		{
			return Equals(this, obj);
		}	

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		
		public override string ToString()
		{
			return Name;
		}

	} // End class DbObject

}
