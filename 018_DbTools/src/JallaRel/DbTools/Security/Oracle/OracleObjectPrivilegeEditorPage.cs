/*
 * Oracle variant of the object privilege page, reusing the base editor and changing only its grid
 * setup and label text. The constructor lays out the control first, then sets the users label from
 * Oracle resources.
 */
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;
using DevExpress.XtraGrid.Views.Base;

namespace JallaRel.DbTools.Security.Oracle
{
	class OracleObjectPrivilegeEditorPage : DbObjectPrivilegeEditorPage
	{
		private IContainer components = null;

		public OracleObjectPrivilegeEditorPage(DbObjectEditor editor) : base(editor)
		{
			InitializeComponent();
			InitializeText();
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
				
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// After the base builds the grid, the grant option column is shown, and every column can
		/// take focus, only when the edited object is an OracleUser; for any other object no cell
		/// can be focused.
		/// </summary>
		protected override void InitGrid()
		{
			base.InitGrid();
			
			bool enableGrantOption = LocalObject is OracleUser;
			dgPrivilegesView.Columns[columnGrantOption].Visible = enableGrantOption;
			
			for ( int i = 0; i < dgPrivilegesView.Columns.Count; ++i )
			    dgPrivilegesView.Columns[i].OptionsColumn.AllowFocus = enableGrantOption;
		}
		
		void InitializeComponent()
		{
			SuspendLayout();
			ResumeLayout(false);
		}
		
		void InitializeText()
		{
			lbUsers.Text = OracleObjectEditorsRes.OracleObjectPrivilegesEditorPage_lbUsersText;
		}
	}
}
