/*
 * Describes a column's data type by its name. Two instances are equal under == when both are null
 * or their Name strings match, and the type converts implicitly to that name. Subclasses supply
 * the name list and the blob, float, integer and string flags, and IsNumeric is derived from the
 * integer and float flags.
 */
using System;

namespace JallaRel.DbTools.DbObjects
{
	public abstract class DbColumnType
	{
		protected string name;
		private DbColumn column;

		public static implicit operator string(DbColumnType columnType)
		{
			return columnType.Name;
		}
		public static bool operator == (DbColumnType columnType1, DbColumnType columnType2)
		{
			if(((object)columnType1 == null) && ((object)columnType2 == null))
			{
				return true;
			}
			// A null and a non-null operand are never equal; otherwise the comparison is ordinal
			// string equality of Name.
			return ((object)columnType1 != null) && ((object)columnType2 != null) && (columnType1.Name == columnType2.Name);
		}
		public static bool operator != (DbColumnType columnType1, DbColumnType columnType2)
		{
			return !(columnType1 == columnType2); 
		}

		public abstract string[] GetNames();

		#region Properties

		public virtual string Name
		{
			get {return name;}
			set {name = value;}
		}

		public DbColumn Column
		{
			get {return column;}
			set {column = value;}
		}

		public bool IsNumeric
		{
			get {return IsInteger || IsFloat;}
		}

		public abstract bool IsBlob { get; }

		public abstract bool IsFloat { get; }

		public abstract bool IsInteger { get; }

		public abstract bool IsString { get; }

		#endregion

		#region Overloads

		public override bool Equals(object obj)
		{
			return base.Equals (obj) && this == (DbColumnType)obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		public override string ToString()
		{
			// Returns the backing field directly, so an override of the Name property does not
			// change this text.
			return name;
		}

		#endregion
	}
}
