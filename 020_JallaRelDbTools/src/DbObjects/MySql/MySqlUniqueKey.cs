/*
 * Represents a MySQL unique or primary key on a MySqlTable, adding per-column prefix lengths to
 * the base key. The lengths are kept in a map from column name to character count. They are used
 * in equality checks and written as "column(n)" for BLOB columns in the generated PRIMARY KEY
 * clause. Alter text is empty when the source key matches by columns, lengths and name; otherwise
 * the whole clause is produced again.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;

using JallaRel.Common;
using JallaRel.Common.Core;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.MySql
{
	public class MySqlUniqueKey : DbUniqueKey
	{
		/// <summary>
		/// Maps column name (string) to prefix length (int). A column with no entry has length 0,
		/// meaning the whole value is indexed.
		/// </summary>
		private Hashtable keyLengths = new Hashtable();

		public MySqlUniqueKey(string name, MySqlTable table) : base(name, true, table)
		{ 
		}

		public override string FullName
		{
			get
			{
				string textOwner = "";
				// The owner and a dot are prefixed only when Owner is non-empty; the key name
				// itself is not validated.
				if (Owner != "")
					textOwner = MySqlNameConverter.Instance.Validate(Owner) + ".";

				return textOwner + Name;
			}
		}

		public override object Clone()
		{
			MySqlUniqueKey newUniqueKey = new MySqlUniqueKey(Name, (MySqlTable) OwnerObject);

			CopyTo(newUniqueKey);

			return newUniqueKey;
		}

		/// <summary>
		/// The destination's lengths are cleared before copying, so entries from its earlier state
		/// do not survive.
		/// </summary>
		public override void CopyTo(DbObject o, DbTable destTable)
		{
			base.CopyTo(o, destTable);
			
			MySqlUniqueKey newUniqueKey = (MySqlUniqueKey) o;
			newUniqueKey.keyLengths.Clear();
			foreach (object key in keyLengths.Keys)
				newUniqueKey.SetKeyLength((string) key, (int) keyLengths[key]);
		}

		/// <summary>
		/// Recupera el valor que especifica cuantos carac. definirán la unicidad de la llave
		/// </summary>
		/// <param name="columnName">Nombre de la columna de la llave</param>
		/// <returns>Carac. definitorios</returns>
		public int GetKeyLength(string columnName)
		{
			if (keyLengths.ContainsKey(columnName))
				return (int) keyLengths[columnName];
				
			return 0;
		}

		/// <summary>
		/// Establece la cantidad de caracteres que definirán la unicidad de la llave
		/// </summary>
		/// <param name="columnName">Nombre de la columna de la llave</param>
		/// <param name="value">Carac. definitorios</param>
		public void SetKeyLength(string columnName, int value)
		{
			keyLengths[columnName] = value;
		}

		/// <summary>
		/// For primary keys, base equality is narrowed further: both keys must list the same number
		/// of columns, and each position must hold an equal column in the same order.
		/// </summary>
		public override bool Equals(object obj)
		{
			bool result = base.Equals (obj);

			if (result && isPrimary)
			{
				if (columns.Count != ((MySqlUniqueKey) obj).columns.Count)
					result = false;
				else
					// probar que en cada índice el campo es el mismo
					for (int i = 0; i < columns.Count; i++)
						if (!columns[i].Equals(((MySqlUniqueKey)obj).columns[i]))
						{
							result = false;
							break;
						}
			}

			return result;
		}
		
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string GetAlterText(IDbObject originalObject, IOptionGroup options)
		{
			return GetSqlText((MySqlUniqueKey) originalObject);
		}

		public override string GetDdlText(IOptionGroup options)
		{
			return GetSqlText(null);
		}

		protected override void DoDescribe(bool force)
		{
		}

		/// <summary>
		/// Columns are compared by name and by position, and each column's prefix length must match
		/// too. For example, keys on (title) with lengths 10 and 20 are not equal.
		/// </summary>
		protected override bool IsEquals(object obj)
		{
			MySqlUniqueKey lSourceKey = (MySqlUniqueKey) obj;
			bool result = base.IsEquals(obj) && base.Columns.Count == lSourceKey.Columns.Count;

			if (result)
				for (int i = 0; i < base.Columns.Count; i++)
				{
					string columnName = base.Columns[i].Name;
					if (columnName != lSourceKey.Columns[i].Name ||
						this.GetKeyLength(columnName) != lSourceKey.GetKeyLength(columnName))
						return false;
				}

			return result;
		}

		protected override string GetColumnsSql(SchemaType schemaType, object[] criteria)
		{
			throw new NotImplementedException();
		}

		protected override void InternalCreateColumns(IDataReader reader, IList list, IAsyncOperation asyncOperation)
		{
			throw new NotImplementedException();
		}

		protected override string GetSqlTextByName()
		{
			return string.Empty;
		}

		private string GetSqlText(MySqlUniqueKey srcUniqueKey)
		{
			// Only an equal source key with the same name gives an empty result; in every other
			// case the full clause is produced.
			if (srcUniqueKey != null && IsEquals(srcUniqueKey) && Name == srcUniqueKey.Name)
				return string.Empty;

			StringBuilder sqlText = new StringBuilder(256);

			sqlText.Append("PRIMARY KEY (");
			for (int i = 0; i < columns.Count; i++)
			{
				if (i > 0)
					sqlText.Append(", ");
				
				sqlText.Append(MySqlNameConverter.Instance.Validate(this[i]));
				int keyLength = GetKeyLength(this[i]);
				// A prefix is written only for a non-zero length on a BLOB column. For example,
				// columns id and a blob column title with length 10 give "PRIMARY KEY (id,
				// title(10))", with each name passed through Validate.
				if (keyLength != 0 && ((DbColumn) columns[i]).DataType.IsBlob)
				{
					sqlText.Append('(');
					sqlText.Append(keyLength);
					sqlText.Append(')');
				}
			}
			sqlText.Append(')');

			return sqlText.ToString();
		}

		#region IDbChildObject Members

		public override void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// The caller's force flag is replaced with false before the call is passed to the
			// base.
			base.CreateChildren (list, command, false, schemaType, asyncOperation);
		}

		public override void ClearChildren()
		{
		}

		#endregion		
	}
}
