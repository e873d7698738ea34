/*
 * Supplies the privilege list and a group key for a MySQL object's privilege page. Tables and
 * views share the table list, which is chosen by server version. Procedures use the routine list,
 * grouped by server version and by whether the routine is a function. Columns have their own list.
 * Databases take theirs from the security object stored in Hierarchy. Any other object gets null
 * and an empty group.
 */
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Controls.Grids;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;

namespace JallaRel.DbTools.Security.MySql
{
	internal class MySqlObjectPrivilegeEditorPage : DbObjectPrivilegeEditorPage
	{
		private System.ComponentModel.IContainer components = null;

		public MySqlObjectPrivilegeEditorPage(DbObjectEditor editor)
			: base(editor)
		{
			InitializeComponent();
			ApplyLanguage();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Loading

		public override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls (localObject);
		}

		#endregion

		/// <summary>
		/// The type tests run in order and the first match returns.
		/// </summary>
		protected override string [] GetAvailablePrivileges(IDbObject dbObject, out string group)
		{
			if(dbObject is MySqlTable || dbObject is MySqlView)
			{
				group = "Tables";
				return MySqlUser.GetTablePrivileges(
					dbObject.ConnectionSupport.ServerVersionNumber);
			}
			if(dbObject is MySqlProcedure)
			{
				// For example, version number 50005 groups under "Routines", while 50006 gives
				// "Functions" or "Procedures" according to IsFunction.
				if(dbObject.ConnectionSupport.ServerVersionNumber < 50006)
					group = "Routines";
				else
					group = ((MySqlProcedure)dbObject).IsFunction ? "Functions" : "Procedures";
				return MySqlUser.RoutinePrivileges;
			}
			if(dbObject is MySqlColumn)
			{
				group = "TablesColumn";
				return MySqlUser.ColumnPrivileges;
			}
            if (dbObject is MySqlDatabase)
            {
                group = "Databases";
                // The database list is read from the security object stored under
                // ConfigRes.SecurityObject, not from MySqlUser.
                return ((MySqlSecurity)Hierarchy.GetProperty(Utils.ConfigRes.SecurityObject)).DatabasePrivileges;
            }
			// Callers receive null for object types not listed above.
			group = string.Empty;
			return null;
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);

		}

		#endregion

		#region Initializing

		private void ApplyLanguage()
		{
			// lbUsers is inherited from the base page.
			lbUsers.Text = MySqlObjectEditorsRes.MySqlObjectPrivilegesEditorPage_lbUsersText;
		}

		#endregion
	}
}
