/*
 * Turns the index model into a unique key that may be the table's primary key, with Unique set to
 * true at construction. It reuses the DbIndex column handling and adds the IsPrimary flag to
 * copying, equality and drop text. Delete clears the table's PrimaryKey when it points to this
 * key, drops the constraint, removes the same-named index from the table and recomputes column
 * flags.
 */
using System;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Represents unique key.
	/// </summary>
	public abstract class DbUniqueKey : DbIndex
	{
		protected bool isPrimary = false;


		/// <summary>
		/// Initializes a new instance of the DbUniqueKey class with the specified name, isPrimary flag and owner table.
		/// <param name="name">The name of the uniqueKey.</param>
		/// <param name="isPrimary">Specifies whether the key is the primary key.</param>
		/// <param name="table">DbTable object representing the owner table.</param>
		/// </summary>
		public DbUniqueKey(string name, bool isPrimary, DbTable table) : base(name, table)
		{
			this.isPrimary = isPrimary;
			this.Unique = true;
			ObjectType = "UniqueKey";
		}

		#region Properties Getters and Setters

		/// <summary>
		/// Specifies whether the key is the primary key.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public virtual bool IsPrimary
		{
			get { return isPrimary; }
			set { isPrimary = value; }
		}

		#endregion

		public override void CopyTo(DbObject o, DbTable destTable)
		{
			base.CopyTo (o, destTable);
			DbUniqueKey tmpConstraint = (DbUniqueKey)o;
			// The base copy handles the columns, owner and uniqueness; only the primary flag is
			// added here.
			tmpConstraint.IsPrimary = IsPrimary;
		}



		#region IDbObject members

		public override void Delete()
		{
			// Runs only for a key that exists in the database. GetIndexName defaults to the key's
			// name, so an index of that name in Indexes is removed too, and
			// UpdateColumnsUnique(true) then clears IsPrimary on all columns.
			if (!IsNotCreated)
			{
				DbTable table = OwnerObject as DbTable;
				if (table.PrimaryKey == this)
					table.PrimaryKey = null;
				table.ConnectionSupport.ExecuteNonQuery(GetDropText(null));
				table.DeleteIndex(GetIndexName());
				table.UpdateColumnsUnique(true);
				IsNotCreated = true;
			}
			base.Delete ();
		}

		public override string GetPath(SchemaType schemaType)
		{
			return string.Format("{1}{0}{2}{0}{3}", '\u0001', OwnerObject.GetPath(schemaType),
				GlossaryRes.Constraints, Name);
		}

		public override bool Equals(object obj)
		{
			bool ret = base.Equals(obj);
			if (ret)
			{
				DbUniqueKey key = obj as DbUniqueKey;
				ret = key.IsPrimary == IsPrimary;
			}
			return ret;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region Get Text

		public override string GetDropText(IOptionGroup options)
		{
			SchemaObjectNameConverter tmpConverter = (SchemaObjectNameConverter)this.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");

			string constName;
			// A primary key is dropped by kind, giving "ALTER TABLE owner DROP PRIMARY KEY ;" with
			// a space before the semicolon; other keys are dropped by their bracketed name.
			if (isPrimary)
				constName = "PRIMARY KEY ";
			else
				constName = "CONSTRAINT " + tmpConverter.Validate(Name,
					ValidateOptions.RemoveQuotes | ValidateOptions.ApplyBrackets);

			string ownerName;
			if (options == null || (bool)options.GetValue("UseSchemaNamePrefix"))
				ownerName = OwnerObject.FullName;
			else
				ownerName = tmpConverter.Validate(OwnerObject.Name, ValidateOptions.RemoveQuotes | ValidateOptions.ApplyBrackets);

			return "ALTER TABLE " + ownerName + " DROP " +
				constName + ";";
		}

		#endregion

		#endregion

		/// <summary>
		/// Name of the index that Delete removes together with this key; it defaults to the key's
		/// name.
		/// </summary>
		protected virtual string GetIndexName()
		{
			return Name;
		}

		protected override bool IsEquals(object obj)
		{
			// Equal only when both the Unique flag and the IsPrimary flag match; obj must be a
			// DbUniqueKey for the cast to succeed.
			return base.IsEquals (obj) &&
				((DbUniqueKey)obj).IsPrimary == IsPrimary;
		}
	}
}
