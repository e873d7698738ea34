/*
 * Builds MySQL privilege-change SQL for a MySqlUser into a caller's StringBuilder, either as
 * GRANT/REVOKE statements or as direct DELETE, INSERT and UPDATE statements on the mysql.db,
 * tables_priv, columns_priv and procs_priv grant tables. SaveSecurityObjectPrivileges compares old
 * and new PrivilegeCollections to find the groups that changed. SaveGroupPrivileges widens that
 * set to linked groups, deletes the user's rows for those groups when old privileges exist, and
 * re-inserts every new privilege in them through RevokeOrGrantPrivilege. RevokeOrGrantPrivilege
 * batches privileges on the same object and sends each batch to GrantPrivilege/RevokePrivilege or
 * to INSERTPrivilege/INSERTColumnPrivilege. Nothing is executed here; statements are only
 * appended.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Security.MySql
{
	/// <summary>
	/// Helper class for MySqlUser class.
	/// </summary>
	public class MySqlUserHelper
	{
		/// <summary>
		/// Shared by every GetString call that decodes UTF-8; only the first 200 bytes of a field
		/// are read into it.
		/// </summary>
		private static byte[] buffer = new byte[200];
		
		/// <summary>
		/// Group names are matched against Privilege.Group by value, so ColumnsGroup matches groups
		/// named "TablesColumn".
		/// </summary>
		public const string SystemGroup = "System";
		public const string DatabasesGroup = "Databases";
		public const string TablesGroup = "Tables";
		public const string ColumnsGroup = "TablesColumn";
		public const string RoutinesGroup = "Routines";
		public const string ProceduresGroup = "Procedures";
		public const string FunctionsGroup = "Functions";

		/// <summary>
		/// Yields the same user@*host form that MySqlSecurity's user query builds with CONCAT(user,
		/// '@*', host), with quotes doubled, e.g. user bob on host % gives bob@*%.
		/// </summary>
		public static string GetMySqlUserCriteria(MySqlUser user)
		{
			string host =  MySqlNameConverter.Instance.DoubleStringQuote(user.Host);
			string name =  MySqlNameConverter.Instance.DoubleStringQuote(user.Name);
			return name + "@" + '*' + host;
		}

		public static string GetString(IDataReader reader, string fieldName, bool useUnicode)
		{
			return GetString(reader, reader.GetOrdinal(fieldName), useUnicode);
		}
		
		/// <summary>
		/// Splits at the last '@', so any earlier '@' stays in the user part: a@b@localhost becomes
		/// 'a@b'@'localhost'. A name without '@' is returned unchanged.
		/// </summary>
		public static string ValidateName(string userName)
		{
			int index = userName.LastIndexOf("@");
			if (index > -1)
			{
				userName = string.Format("'{0}'@'{1}'", MySqlNameConverter.Instance.DoubleStringQuote(userName.Substring(0, index)), MySqlNameConverter.Instance.DoubleStringQuote(userName.Substring(index + 1, userName.Length - index - 1)));
			}
			return userName;
		}

		public static string GetString(IDataReader reader, int fieldIndex, bool useUnicode)
		{
			if (useUnicode)
			{
				// Reads from field offset 0 and decodes only the byte count actually returned.
				long returnedBytes = reader.GetBytes(fieldIndex, 0, buffer, 0, buffer.Length);
				return Encoding.UTF8.GetString(buffer, 0, (int)returnedBytes);	
			}
			return reader.GetString(fieldIndex);
		}

		/// <summary>
		/// Metadata names privileges with "grant" (any case), but SQL needs "Grant Option"; all
		/// other names pass through.
		/// </summary>
		internal static string GetPrivilege(string metaDataName)
		{
			if (string.Compare(metaDataName, "grant", true) == 0)
				return "Grant Option";
			return metaDataName;
		}
		
		internal static void RevokePrivilege(StringBuilder statement, string userName, Privilege privilege)
		{
			RevokePrivilege(statement, userName, privilege, GetPrivilege(privilege.Name));
		}

		internal static void GrantPrivilege(StringBuilder statement, string userName, Privilege privilege)
		{
			GrantPrivilege(statement, userName, privilege, GetPrivilege(privilege.Name));
		}
			
		/// <summary>
		/// For the Databases group the privilege's object name is the database and the target is
		/// db.*; for other groups the owner is the database and the object name the table or
		/// routine. Each statement ends with ';' and a newline.
		/// </summary>
		internal static void RevokePrivilege(StringBuilder statement, string userName, Privilege privilege, string privilegeName)
		{
			MySqlNameConverter converter = MySqlNameConverter.Instance;
			statement.Append(string.Format("REVOKE {0} ON {1}.{2} FROM {3};",
				privilegeName,
				privilege.Group == DatabasesGroup ? converter.Validate(privilege.ObjectName, ValidateOptions.ToUpperCase | ValidateOptions.ValidateSpaces) :
				converter.Validate(privilege.ObjectOwner, ValidateOptions.ToUpperCase | ValidateOptions.ValidateSpaces),
				privilege.Group == DatabasesGroup ? "*" : converter.Validate(privilege.ObjectName),
				userName)).Append(Environment.NewLine);
		}

		/// <summary>
		/// Builds the GRANT counterpart of RevokePrivilege with the same database and target rules.
		/// </summary>
		internal static void GrantPrivilege(StringBuilder statement, string userName, Privilege privilege, string privilegeName)
		{
			MySqlNameConverter converter = MySqlNameConverter.Instance;
			statement.Append(string.Format("GRANT {0} ON {1}.{2} TO {3};", 
				privilegeName,
				privilege.Group == DatabasesGroup ? converter.Validate(privilege.ObjectName, ValidateOptions.ToUpperCase | ValidateOptions.ValidateSpaces) :
				converter.Validate(privilege.ObjectOwner, ValidateOptions.ToUpperCase | ValidateOptions.ValidateSpaces),
				privilege.Group == DatabasesGroup ? "*" : converter.Validate(privilege.ObjectName, ValidateOptions.ToUpperCase | ValidateOptions.ValidateSpaces),
				userName)).Append(Environment.NewLine);
		}

		/// <summary>
		/// Granting takes privileges, revoking takes secondaryPrivileges; when secondaryPrivileges
		/// is given, entries present in both collections are skipped as unchanged. Routine groups
		/// are left out, and the rest are emitted as grouped GRANT/REVOKE statements.
		/// </summary>
		internal static void RevokeOrGrantPrivilege(StringBuilder statement, MySqlUser user, bool grant,
			PrivilegeCollection privileges, PrivilegeCollection secondaryPrivileges)
		{
			ArrayList privilegeList = new ArrayList();
			PrivilegeCollection temp = grant ? privileges : secondaryPrivileges;
			PrivilegeCollection otherTemp = grant ? secondaryPrivileges : privileges;
			foreach (Privilege privilege in temp)
			{
				if (secondaryPrivileges != null && otherTemp.Find(privilege) != -1)
					continue;
				if (privilege.Group == RoutinesGroup || privilege.Group == FunctionsGroup || privilege.Group == ProceduresGroup)
					continue;
				privilegeList.Add(privilege);
			}
			RevokeOrGrantPrivilege(statement, user, grant, (IList)privilegeList, true, false);
		}

		internal static void SaveGroupPrivileges(StringBuilder statement, MySqlUser user, PrivilegeCollection newPrivileges, PrivilegeCollection oldPrivileges,
			StringCollection groupNames)
		{
			// Tables and TablesColumn are saved together because the deletes below clear
			// tables_priv and columns_priv as a pair; likewise any routine group pulls in all
			// three, since procs_priv is cleared for all of them. This adds to the caller's
			// collection.
			if (groupNames.Contains(ColumnsGroup) && !groupNames.Contains(TablesGroup))
				groupNames.Add(TablesGroup);
			if (groupNames.Contains(TablesGroup) && !groupNames.Contains(ColumnsGroup))
				groupNames.Add(ColumnsGroup);
			if (groupNames.Contains(RoutinesGroup) || groupNames.Contains(FunctionsGroup) || groupNames.Contains(ProceduresGroup))
			{
				if (!groupNames.Contains(RoutinesGroup))
					groupNames.Add(RoutinesGroup);
				if (!groupNames.Contains(FunctionsGroup))
					groupNames.Add(FunctionsGroup);
				if (!groupNames.Contains(ProceduresGroup))
					groupNames.Add(ProceduresGroup);
			}

			// No changed groups means no statements at all.
			if (groupNames.Count == 0)
				return;

			// Column privileges are kept in both lists: itemsToSave writes them to columns_priv,
			// columnPrivileges then marks them in tables_priv.column_priv.
			ArrayList itemsToSave = new ArrayList();
			ArrayList columnPrivileges = new ArrayList();
			foreach (Privilege privilege in newPrivileges)
			{
				string group = privilege.Group;
				if (groupNames.Contains(group))
				{
					itemsToSave.Add(privilege);
					if (group == ColumnsGroup)
						columnPrivileges.Add(privilege);
				}
			}

			string host = MySqlNameConverter.Instance.DoubleStringQuote(user.Host);
			string name = MySqlNameConverter.Instance.DoubleStringQuote(user.Name);

			// Old rows are deleted only when old privileges exist, so a user with none gets
			// inserts alone.
			if (oldPrivileges != null)
			{
				if (groupNames.Contains(DatabasesGroup))
					statement.Append(string.Format("DELETE FROM mysql.db WHERE host='{0}' AND user='{1}';", host, name) + Environment.NewLine);
				if (groupNames.Contains(TablesGroup) || groupNames.Contains(ColumnsGroup))
				{
					statement.Append(string.Format("DELETE FROM mysql.tables_priv WHERE host='{0}' AND user='{1}';", host, name) + Environment.NewLine);
					statement.Append(string.Format("DELETE FROM mysql.columns_priv WHERE host='{0}' AND user='{1}';", host, name) + Environment.NewLine);
				}
				if (groupNames.Contains(RoutinesGroup) || groupNames.Contains(FunctionsGroup) || groupNames.Contains(ProceduresGroup))
				{
					// procs_priv is cleared only on servers numbered 50003 or higher.
					if (user.ConnectionSupport.ServerVersionNumber >= 50003)
						statement.Append(string.Format("DELETE FROM mysql.procs_priv WHERE host='{0}' AND user='{1}';", host, name) + Environment.NewLine);
				}
			}

			RevokeOrGrantPrivilege(statement, user, true, itemsToSave, false, false);
			RevokeOrGrantPrivilege(statement, user, true, columnPrivileges, false, true);
		}

		/// <summary>
		/// A group is saved when any of its privileges was removed from or added to the old
		/// collection; unchanged groups produce no statements.
		/// </summary>
		internal static void SaveSecurityObjectPrivileges(StringBuilder statement, MySqlUser user, PrivilegeCollection newPrivileges, PrivilegeCollection oldPrivileges)
		{
			StringCollection groupNames = new StringCollection();

			if (oldPrivileges != null)
				foreach (Privilege privilege in oldPrivileges)
				{
					if (newPrivileges.Find(privilege) == -1 && !groupNames.Contains(privilege.Group))
						groupNames.Add(privilege.Group);
				}

			foreach (Privilege privilege in newPrivileges)
			{
				if (oldPrivileges == null || oldPrivileges.Find(privilege) == -1)
				{
					if (!groupNames.Contains(privilege.Group))
						groupNames.Add(privilege.Group);
				}
			}

			SaveGroupPrivileges(statement, user, newPrivileges, oldPrivileges, groupNames);
		}

		/// <summary>
		/// Same as the overload above but limited to the given groupNames; the widening in
		/// SaveGroupPrivileges then touches the copy, not the caller's collection.
		/// </summary>
		internal static void SaveSecurityObjectPrivileges(StringBuilder statement, MySqlUser user, PrivilegeCollection newPrivileges, PrivilegeCollection oldPrivileges,
			StringCollection groupNames)
		{
			StringCollection cloneCollection = new StringCollection();

			if (oldPrivileges != null)
				foreach (Privilege privilege in oldPrivileges)
				{
					if (groupNames.Contains(privilege.Group) && newPrivileges.Find(privilege) == -1 && !cloneCollection.Contains(privilege.Group))
						cloneCollection.Add(privilege.Group);
				}

			foreach (Privilege privilege in newPrivileges)
			{
				if (groupNames.Contains(privilege.Group))
				{
					if (oldPrivileges == null || oldPrivileges.Find(privilege) == -1)
					{
						if (!cloneCollection.Contains(privilege.Group))
							cloneCollection.Add(privilege.Group);
					}
				}
			}

			SaveGroupPrivileges(statement, user, newPrivileges, oldPrivileges, cloneCollection);
		}
		
		/// <summary>
		/// Consumes privilegeList, leaving it empty. Each pass takes the first privilege and
		/// gathers the remaining ones on the same ObjectName and ObjectOwner; they must also share
		/// Column unless columnList is set or both are column privileges with groupByColumn. With
		/// groupByColumn, Select on column c1 and Update on c2 of one table become one GRANT
		/// listing "Select (c1), Update (c2)", column names validated.
		/// </summary>
		internal static void RevokeOrGrantPrivilege(StringBuilder statement, MySqlUser user, bool grant, IList privilegeList, bool groupByColumn, bool columnList)
		{
			StringCollection columns = null;
			while (privilegeList.Count > 0)
			{
				Privilege privilege = (Privilege)privilegeList[0];
				if (columns == null)
					columns = new StringCollection();
				else
					columns.Clear();
				if (groupByColumn && privilege.Group == ColumnsGroup)
					columns.Add(privilege.Name + " (" + MySqlNameConverter.Instance.Validate(privilege.Column, ValidateOptions.ToUpperCase | ValidateOptions.ValidateSpaces) +  ")");
				else
					columns.Add(privilege.Name);
				privilegeList.RemoveAt(0);
				for (int i = 0; i < privilegeList.Count; i++)
				{
					Privilege other = (Privilege)privilegeList[i];
					bool isColumnGroup = groupByColumn && privilege.Group == ColumnsGroup && other.Group == ColumnsGroup;
					if (privilege.ObjectName == other.ObjectName && privilege.ObjectOwner == other.ObjectOwner)
					{
						if (columnList || isColumnGroup || privilege.Column == other.Column)
						{
							if (isColumnGroup)
								columns.Add(other.Name + " (" + MySqlNameConverter.Instance.Validate(other.Column, ValidateOptions.ToUpperCase | ValidateOptions.ValidateSpaces) +  ")");
							else
								columns.Add(other.Name);
							// Decrementing i keeps the loop on the element that moved into the
							// removed slot.
							privilegeList.RemoveAt(i--);
						}
					}
				}
				// groupByColumn gives one GRANT or REVOKE per batch; otherwise the batch becomes
				// grant-table rows.
				if (groupByColumn)
				{
					string privString = string.Empty;
					foreach (string priv in columns)
					{
						if (privString.Length > 0)
							privString += ", ";
						privString += GetPrivilege(priv);
					}
					if (grant)
						GrantPrivilege(statement, user.FullName, privilege, privString);
					else
						RevokePrivilege(statement, user.FullName, privilege, privString);
				}
				else if (columnList)
					INSERTColumnPrivilege(statement, user, privilege, columns);
				else
					INSERTPrivilege(statement, user, privilege, columns);
			}
		}

		/// <summary>
		/// Appends a comma to all but the last item so String.Concat yields a SET value: {"Select",
		/// "Insert"} becomes "Select,Insert". An empty array is left as is.
		/// </summary>
		internal static void FixPrivileges(ref string[] items)
		{
			int max = items.Length - 1;
			for (int i = 0; i < max; i++)
				items[i] += ",";
		}

		/// <summary>
		/// Turns a display privilege back into a grant-table column name: "Lock Tables" becomes
		/// "Lock_Tables_priv", and "Create Temporary Tables" splits into three words and becomes
		/// "Create_tmp_table_priv". A name containing "Temporary" needs at least three words.
		/// </summary>
		internal static string ValidateTable(string column)
		{
			if (column.IndexOf("Temporary") > -1)
			{
				string[] pieces = column.Split(new char[]{' '});
				pieces[1] = "tmp";
				pieces[2] = "table";
				column = string.Join("_", pieces);
			}
			else
				column = column.Replace(' ', '_');
			return column + "_priv";
		}

		internal static void INSERTPrivilege(StringBuilder statement, MySqlUser user, Privilege privilege, StringCollection privileges)
		{
			// Null or empty privilege names produce no statement.
			if (privileges == null || privileges.Count == 0)
				return;
			string host = MySqlNameConverter.Instance.DoubleStringQuote(user.Host);
			string name = MySqlNameConverter.Instance.DoubleStringQuote(user.Name);
			string privs = string.Empty;
			switch (privilege.Group)
			{
				// Writes one mysql.db row naming every database privilege column, with 'Y' for
				// names found in privileges by exact string match and 'N' for the rest; the column
				// list comes from the connection's "DatabasePrivileges" property.
				case DatabasesGroup:
					statement.Append("INSERT INTO mysql.db (host, user, db");
					privs = string.Empty;
					string[] systemPrivileges = (string[])user.ConnectionSupport.GetProperty("DatabasePrivileges");
					for (int i = 0; i < systemPrivileges.Length; i++)
					{
						statement.Append(", " + ValidateTable(systemPrivileges[i]));
						if (privileges.IndexOf(systemPrivileges[i]) > -1)
							privs += ", 'Y'";
						else
							privs += ", 'N'";
					}
					statement.Append(") values (");
					statement.Append(string.Format("'{0}', '{1}', '{2}'{3}", host, name, MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectName), privs));
					statement.Append(");" + Environment.NewLine);
					break;
				// A table-level row sets table_priv and leaves column_priv empty;
				// INSERTColumnPrivilege fills column_priv.
				case TablesGroup:
					string[] items = new string[privileges.Count];
					privileges.CopyTo(items, 0);
					FixPrivileges(ref items);
					statement.Append(string.Format(
						"INSERT INTO mysql.tables_priv(host, user, db, table_name, table_priv, column_priv) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}');", host, name,
						MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectOwner), MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectName), String.Concat(items),
						"")).Append(Environment.NewLine);
					break;
				case ColumnsGroup:
					items = new string[privileges.Count];
					privileges.CopyTo(items, 0);
					FixPrivileges(ref items);
					statement.Append(string.Format(
						"INSERT INTO mysql.columns_priv(host, user, db, table_name, column_name, column_priv) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}');", host, name,
						MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectOwner), MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectName),
						MySqlNameConverter.Instance.DoubleStringQuote(privilege.Column), String.Concat(items))).Append(Environment.NewLine);
					break;
				case RoutinesGroup:
				case FunctionsGroup:
				case ProceduresGroup:
				{
					items = new string[privileges.Count];
					privileges.CopyTo(items, 0);
					FixPrivileges(ref items);
					// Servers numbered below 50006 get no routine_type column; otherwise Functions
					// rows are typed FUNCTION and Routines and Procedures rows PROCEDURE.
					if (user.ConnectionSupport.ServerVersionNumber < 50006)
					statement.Append(string.Format(
						"INSERT INTO mysql.procs_priv(host, user, db, routine_name, proc_priv) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}');", host, name,
						MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectOwner), MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectName),
						String.Concat(items))).Append(Environment.NewLine);
					else
						statement.Append(string.Format(
							"INSERT INTO mysql.procs_priv(host, user, db, routine_name, routine_type, proc_priv) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}');", host, name,
							MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectOwner), MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectName),
							privilege.Group == FunctionsGroup ? "FUNCTION" : "PROCEDURE",
							String.Concat(items))).Append(Environment.NewLine);
					break;
				}
			}
		}

		/// <summary>
		/// If the user already holds a Tables privilege on this table in ObjectPrivileges, the
		/// existing tables_priv row gets its column_priv OR-ed with a bitmask; otherwise a new row
		/// with empty table_priv and the comma-joined column privileges is inserted.
		/// </summary>
		internal static void INSERTColumnPrivilege(StringBuilder statement, MySqlUser user, Privilege privilege, StringCollection privileges)
		{
			string[] items = new string[privileges.Count];
			privileges.CopyTo(items, 0);
			string host = MySqlNameConverter.Instance.DoubleStringQuote(user.Host);
			string name = MySqlNameConverter.Instance.DoubleStringQuote(user.Name);

			bool existTable = false;
			for (int index = 0; index < user.ObjectPrivileges.Count; index++)
				if (user.ObjectPrivileges[index].Group == TablesGroup && user.ObjectPrivileges[index].ObjectOwner == privilege.ObjectOwner && user.ObjectPrivileges[index].ObjectName == privilege.ObjectName)
				{
					existTable = true;
					break;
				}

			if (existTable)
			{
				// Bit i stands for MySqlUser.ColumnPrivileges[i]; names matching entries 0 and 2
				// give 1 + 4 = 5.
				int privValue = 0;
				for (int i = 0; i < MySqlUser.ColumnPrivileges.Length; i++)
					for (int j = 0; j < items.Length; j++)
						if (items[j] == MySqlUser.ColumnPrivileges[i])
							privValue += Convert.ToInt32(Math.Pow(2, i));
				statement.Append(string.Format("UPDATE mysql.tables_priv SET column_priv = column_priv|{0} WHERE host = '{1}' AND user='{2}' AND db = '{3}' AND table_name='{4}';",
					privValue, host, name, MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectOwner), MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectName))).Append(Environment.NewLine);
			}
			else
			{
				FixPrivileges(ref items);
				statement.Append(string.Format(
					"INSERT INTO mysql.tables_priv(host, user, db, table_name, table_priv, column_priv) VALUES ('{0}', '{1}', '{2}', '{3}', '{4}', '{5}');", host, name,
					MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectOwner), MySqlNameConverter.Instance.DoubleStringQuote(privilege.ObjectName), "",
					String.Concat(items))).Append(Environment.NewLine);
			}
		}
	}
}
