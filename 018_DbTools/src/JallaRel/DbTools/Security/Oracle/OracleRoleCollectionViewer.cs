/*
 * Shows Oracle roles in the inherited object table with one extra string column, Authentication.
 * The constructor names and captions that column after InitializeComponent has created it and
 * added it to dtDbObjects. GetDbObjectRow fills each row for a role.
 */
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.Oracle;
using JallaRel.XGrid;
using JallaRel.XUtils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace JallaRel.DbTools.Security.Oracle
{
	/// <summary>
	/// Summary description for OracleRoleCollectionViewer.
	/// </summary>
	internal class OracleRoleCollectionViewer : DbObjectCollectionViewer
	{
		private System.Data.DataColumn _colAuthentication;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Fixed column name for the table; the header text shown comes from the localized caption.
		/// </summary>
		protected static string columnAuthentication = "Authentication";

		public OracleRoleCollectionViewer()
		{
			InitializeComponent();
			InitLocalizedComponent();
			helpKeyword = HelpKeywords.RolesPage;
			_colAuthentication.ColumnName = columnAuthentication;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._colAuthentication = new System.Data.DataColumn();
			((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).BeginInit();
			this.SuspendLayout();
			// 
			// dtDbObjects
			// 
			this.dtDbObjects.Columns.AddRange(new System.Data.DataColumn[] {
                                                                             this._colAuthentication});
			// 
			// _colAuthentication
			// 
			this._colAuthentication.DataType = typeof(string);
			this._colAuthentication.DefaultValue = string.Empty;
			// 
			// OracleRoleCollectionViewer
			// 
			((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		#region Localized Support Methods

		private void InitLocalizedComponent()
		{
			_colAuthentication.Caption = OracleObjectEditorsRes.OracleRoleCollectionViewer_colAuthenticationCaption;
		}

		#endregion

		/// <summary>
		/// Only OracleRole objects get a row, three items: the name, the object, then
		/// PasswordRequired, which fills the Authentication column. Any other object yields null.
		/// </summary>
		protected override object[] GetDbObjectRow(DbObject dbObject)
		{
			if(dbObject is OracleRole)
				return new object[3] {dbObject.Name, dbObject, ((OracleRole) dbObject).PasswordRequired};
			return null;
		}
	}
}
