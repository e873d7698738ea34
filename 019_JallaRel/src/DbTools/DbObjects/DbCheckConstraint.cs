/*
 * Models a table check constraint that belongs to a DbTable and keeps its condition as text. The
 * constructor takes the name, connection and owner from the table. GetPath nests the constraint
 * under the table's path and the constraints group, and GetDropText builds an ALTER TABLE ... DROP
 * CONSTRAINT statement. CopyTo moves the name, condition, connection and a new owner table into
 * another instance, and Equals adds the condition to the base comparison.
 */
using System;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Represents constraint which defines valid values for the column constraint.
	/// </summary>
	public abstract class DbCheckConstraint : DbObject
	{
		private string searchCondition;

		/// <summary>
		/// Initializes a new instance of the DbCheckConstraint class with the specified name and owner table.
		/// <param name="name">The name of the constraint.</param>
		/// <param name="table">DbTable object representing the owner table.</param>
		/// </summary>
		public DbCheckConstraint(string name, DbTable table) : base(name, table.Name, table.ConnectionSupport)
		{
			OwnerObject = table;
			ObjectType = "CheckConstraint";
		}

		#region Properties Getters and Setters

		/// <summary>
		/// Specifies search condition.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		public virtual string SearchCondition
		{
			get { return searchCondition; }
			set { searchCondition = value; }
		}

		#endregion

		public override string Owner
		{
			get { return OwnerObject.Name; }
		}

		#region DbObject members

		public override string GetPath(SchemaType schemaType)
		{
			// Joins the owner path, the Constraints glossary label and the name with U+0001 as
			// separator; for example, owner path P gives "P", U+0001, label, U+0001, Name.
			return string.Format("{1}{0}{2}{0}{3}", '\u0001',
				OwnerObject.GetPath(schemaType), GlossaryRes.Constraints, Name);
		}

		#region Get Text

		public override string GetDropText(IOptionGroup options)
		{
			SchemaObjectNameConverter tmpConverter = (SchemaObjectNameConverter)
				this.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
			string ownerName;
			// A null options group counts as using the schema prefix, so the owner's FullName is
			// used; otherwise the converter strips quotes from the bare owner name and brackets
			// it.
			if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
				ownerName = OwnerObject.FullName;
			else
				ownerName = tmpConverter.Validate(OwnerObject.Name, ValidateOptions.RemoveQuotes | ValidateOptions.ApplyBrackets);

			return "ALTER TABLE " + ownerName + " DROP CONSTRAINT " +
				tmpConverter.Validate(this.Name, ValidateOptions.RemoveQuotes |
				ValidateOptions.ApplyBrackets) + ";";
		}

		#endregion

		public override void CopyTo(DbObject o)
		{
			CopyTo(o, OwnerObject as DbTable);
		}

		public virtual void CopyTo(DbObject o, DbTable destTable)
		{
			// The cast throws if o is not a DbCheckConstraint, and destTable must be non-null
			// because its Name is read.
			DbCheckConstraint tmpConstraint = (DbCheckConstraint)o;
			tmpConstraint.Name = this.Name;
			tmpConstraint.Owner = destTable.Name;
			tmpConstraint.OwnerObject = destTable;
			tmpConstraint.SearchCondition = this.searchCondition;
			tmpConstraint.ConnectionSupport = this.ConnectionSupport;
		}

		public override bool Equals(object obj)
		{
			bool ret = base.Equals(obj);
			if (ret)
			{
				DbCheckConstraint constraint = obj as DbCheckConstraint;
				ret = constraint.SearchCondition == this.searchCondition;
			}
			return ret;
		}

		/// <summary>
		/// Objects equal here are also equal under base.Equals, so reusing the base hash keeps
		/// equal objects hashing alike.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}


		#endregion
	}
}
