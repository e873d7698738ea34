/*
 * Represents one node in a tree of database dependencies. It names a referenced object by name,
 * owner and type, and creates the real object lazily through the connection support. It also
 * exposes two lazily built child collections: what the object depends on and what uses it. Both
 * collections fill themselves by calling the abstract FillDependencies with a flag that picks the
 * direction. Each node keeps its parent so expansion can stop when the same object reappears
 * further up the chain.
 */
using System.Data;
using System.Collections;
using JallaRel.DbTools.Utils;

using System.ComponentModel;
using System;
using JallaRel.DbTools.CommonRes;

namespace JallaRel.DbTools.DbObjects
{
	public abstract class DbDependency: DbObject
	{
		string referencedType;
		DbObject dbObject;
		DbDependency parent;
		DbObjectCollection dependencies;
		DbObjectCollection dependents;
		private string status = "VALID";

		public DbDependency(string name, string owner, string type,
			IDataConnectionSupport connectionSupport, DbDependency parent): 
			base(name, owner, connectionSupport)
		{
			base.ObjectType = "Dependency";
			ReferencedType = type;
			this.parent = parent;
		}

		/// <summary>
		/// Starts with an empty name, owner and type and takes them from the reader's current row
		/// through InitializeFromReader, which subclasses override.
		/// </summary>
		public DbDependency(IDataReader reader, IDataConnectionSupport connectionSupport,
			DbDependency parent): this("", "", "", connectionSupport, parent)
		{
			InitializeFromReader(reader);
		}

		#region Properties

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
		public DbObject DbObject
		{
			get
			{
				// Built on first access; if the factory yields null, every later access tries
				// again.
				if(dbObject == null)
					dbObject = CreateDbObject();

				return dbObject;
			}
		}

        [DisplayName("Type")]
		[ReadOnly(true)]
		public string ReferencedType
		{    
			get 
			{ 
				return referencedType;
			}
			set 
			{ 
				referencedType = value;
			}
		}

		public override string GetPath(SchemaType schemaType)
		{
			// return a path of real object, not a dependency
			if(DbObject != null)
				return DbObject.GetPath(schemaType);
			return null;
		}

		[Browsable(false)]
		public DbObjectCollection Dependencies
		{
			get
			{
				if(dependencies == null)
				{
                    dependencies = new DbObjectCollection(GlossaryRes.DependsOn,
						new CreateObjectsDelegate(CreateDependencies));
					dependencies.CanGenerateDdl = false;
					dependencies.DbObjectTypeName = "Dependency";
				}
				return dependencies;
			}
		}

		[Browsable(false)]
		public DbObjectCollection Dependents
		{
			get
			{
				if(dependents == null)
				{
                    dependents = new DbObjectCollection(GlossaryRes.UsedBy,
						new CreateObjectsDelegate(CreateDependents));
					dependents.CanGenerateDdl = false;
					dependents.DbObjectTypeName = "Dependency";
				}
				return dependents;
			}
		}
		#endregion
	
		#region Methods
		public override void Delete()
		{
			// delete referenced db object
			DbObject.Delete();
			base.Delete();
		}

		public abstract void FillDependencies(IList list, 
			IDbCommandWrapper command,
			SchemaType schemaType,
			IAsyncOperation asyncOperation,	bool fillDependents);

		public void CreateDependencies(IList list, IDbCommandWrapper command,
			SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			FillDependencies(list, command, schemaType, asyncOperation, false);
		}

		public void CreateDependents(IList list, IDbCommandWrapper command, 
			SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			FillDependencies(list, command, schemaType, asyncOperation, true);
		}

		public virtual void CreateChildren(IList list, IDbCommandWrapper command, bool force, 
			SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// fill virtual properties Dependencies and Dependents
			if(!PresentInChain())
			{
				list.Add(Dependencies);
				list.Add(Dependents);
			}
		}

		public virtual void ClearChildren()
		{}

		private DbObject CreateDbObject()
		{
			return (DbObject)ConnectionSupport.CreateObjectByType(FullName, false, true, ReferencedType);
		}

		/// <summary>
		/// Walks the parent links looking for an ancestor with the same name, owner and referenced
		/// type. It also returns true after 50 ancestors, which caps the tree depth: a node with 50
		/// distinct ancestors is treated as a repeat.
		/// </summary>
		protected bool PresentInChain()
		{
			DbDependency objToCheck = this;
			const int maxLevel = 50;
			int iLevel = 0;

			while(objToCheck.parent != null)
			{
				objToCheck = objToCheck.parent;
				if(objToCheck.Name == Name && objToCheck.Owner == Owner &&
					objToCheck.ReferencedType == ReferencedType)
					return true;
				if(++iLevel >= maxLevel)
					return true;
			}
			return false;
		}
		#endregion
	} // End class DbDependency
}
