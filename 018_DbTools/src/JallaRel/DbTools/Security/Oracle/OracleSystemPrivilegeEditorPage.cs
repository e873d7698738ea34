/*
 * A privilege grid for Oracle system privileges, whose full list comes from the OracleSecurity
 * object stored as a hierarchy property. When the object edited is a role, SYSDBA, SYSOPER and
 * UNLIMITED TABLESPACE are excluded.
 */
using System.Windows.Forms;

using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.Security.Oracle
{
	internal class OracleSystemPrivilegeEditorPage : DbPrivilegeEditorPage
	{
		public OracleSystemPrivilegeEditorPage(DbObjectEditor editor) : base(editor)
		{
		}

		#region Methods
		public override string Id { get { return "PageSystemPrivileges"; } }

		public override void LoadToControls(DbObject localObject)
		{
			allPrivileges = ((OracleSecurity)Hierarchy.GetProperty(ConfigRes.SecurityObject)).AllSystemPrivileges;
			base.LoadToControls(localObject);
		}

		protected override bool PrivilegeExists(string privilege)
		{
			// && binds tighter than ||, so any privilege passes for non-roles. For a role, only
			// names other than the three listed pass: "CREATE SESSION" passes, "SYSDBA" doesn't.
			return !(LocalObject is OracleRole) ||
				privilege != "SYSDBA" &&
				privilege != "SYSOPER" &&
				privilege != "UNLIMITED TABLESPACE";
		}
		#endregion
	}
}
