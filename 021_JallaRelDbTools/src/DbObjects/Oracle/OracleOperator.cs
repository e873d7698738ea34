/*
 * Represents an Oracle operator as a schema object with a status and timestamps, and exposes its
 * dependency graph as children. The dependency object is built on first access and then reused.
 * CreateChildren adds its dependencies and dependents collections to the caller's list.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	public class OracleOperator : DbObject, IOracleObject, IContainerObject
	{
		string status = "VALID";
		DateTime created;
		DateTime modified;

		public OracleOperator(string name, string owner, IDataConnectionSupport connectionSupport) : base(name, owner, connectionSupport)
		{
			ObjectType = "Operator";
		}

		#region Public Properties

		[ReadOnly(true)]
		public DateTime Created
		{
			set{created = value;}
			get {return created;}
		}


		[Browsable(true)]
		public DateTime Modified
		{
			set{modified = value;}
			get {return modified;}
		}
		

		[Browsable(false)]
		public long ObjectId
		{
			// Always -1, and this value is passed to the dependency object when it is built.
			get{return -1;}
		}


		[Browsable(true)]
		public string Status
		{
			set{status = value;}
			get {return status;}
		}


		public override DbDependency DependencyObject
		{
			get
			{
				if (dependencyObject == null)
					dependencyObject = new OracleDependency(Name, Owner, ObjectType, ObjectId, ConnectionSupport, null);
				return dependencyObject;
			}
		}
		#endregion

		/// <summary>
		/// Adds exactly two entries and ignores every argument except list; ClearChildren has an
		/// empty body.
		/// </summary>
		public void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			list.Add(DependencyObject.Dependencies);
			list.Add(DependencyObject.Dependents);
		}

		public void ClearChildren()
		{
		}
		
	}
}
