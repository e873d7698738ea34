/*
 * Shows Oracle profiles as rows of the inherited object table, with six extra string columns for
 * the profile limits. InitializeComponent creates the columns and adds them to dtDbObjects. The
 * constructor then gives them fixed column names and localized captions. GetDbObjectRow turns each
 * profile into one row array whose order must follow those columns.
 */
using System.Data;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.XUtils;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;

namespace JallaRel.DbTools.Security.Oracle
{
	internal class OracleProfileCollectionViewer : DbObjectCollectionViewer
	{
		private System.ComponentModel.Container components = null;
		protected static string columnFailedLoginAttempts	= "Login Attempts";
		protected static string columnPasswordLifeTime		= "Password LifeTime";
		protected static string columnPasswordLockTime		= "Lock Time";
		protected static string columnConnectTime			= "Connect Time";
		protected static string columnIdleTime				= "Idle Time";
		protected static string columnSessionsPerUser		= "Sessions Per User";

		private System.Data.DataColumn _colLoginAttempts;
		private System.Data.DataColumn _colPasswordLifeTime;
		private System.Data.DataColumn _colPasswordLockTime;
		private System.Data.DataColumn _colConnectTime;
		private System.Data.DataColumn _colIdleTime;
		private System.Data.DataColumn _colSessionsPerUser;

		/// <summary>
		/// InitializeComponent must run first: it creates the column objects that the following
		/// lines name and caption, and those lines would throw on null fields otherwise.
		/// </summary>
		public OracleProfileCollectionViewer()
		{
			InitializeComponent();
			InitLocalizedComponent();
			helpKeyword = HelpKeywords.ProfilesPage;
			// The designer code sets no ColumnName, so the names come from the static strings
			// here; changing a string renames the table column.
			_colLoginAttempts.ColumnName = columnFailedLoginAttempts;
			_colPasswordLifeTime.ColumnName = columnPasswordLifeTime;
			_colPasswordLockTime.ColumnName = columnPasswordLockTime;
			_colConnectTime.ColumnName = columnConnectTime;
			_colIdleTime.ColumnName = columnIdleTime;
			_colSessionsPerUser.ColumnName = columnSessionsPerUser;
		}
		#region Cleanup resources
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

		#endregion
		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._colLoginAttempts = new System.Data.DataColumn();
			this._colPasswordLifeTime = new System.Data.DataColumn();
			this._colPasswordLockTime = new System.Data.DataColumn();
			this._colConnectTime = new System.Data.DataColumn();
			this._colIdleTime = new System.Data.DataColumn();
			this._colSessionsPerUser = new System.Data.DataColumn();
			((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).BeginInit();
			this.SuspendLayout();
			// 
			// dtDbObjects
			// 
			this.dtDbObjects.Columns.AddRange(new System.Data.DataColumn[] {
                                                                             this._colLoginAttempts,
                                                                             this._colPasswordLifeTime,
                                                                             this._colPasswordLockTime,
                                                                             this._colConnectTime,
                                                                             this._colIdleTime,
                                                                             this._colSessionsPerUser});
			// 
			// _colLoginAttempts
			// 
			this._colLoginAttempts.DataType = typeof(string);
			this._colLoginAttempts.DefaultValue = string.Empty;
			// 
			// _colPasswordLifeTime
			// 
			this._colPasswordLifeTime.DataType = typeof(string);
			this._colPasswordLifeTime.DefaultValue = string.Empty;
			// 
			// _colPasswordLockTime
			// 
			this._colPasswordLockTime.DataType = typeof(string);
			this._colPasswordLockTime.DefaultValue = string.Empty;
			// 
			// _colConnectTime
			// 
			this._colConnectTime.DataType = typeof(string);
			this._colConnectTime.DefaultValue = string.Empty;
			// 
			// _colIdleTime
			// 
			this._colIdleTime.DataType = typeof(string);
			this._colIdleTime.DefaultValue = string.Empty;
			// 
			// _colSessionsPerUser
			// 
			this._colSessionsPerUser.DataType = typeof(string);
			this._colSessionsPerUser.DefaultValue = string.Empty;
			// 
			// OracleProfileCollectionViewer
			// 
			((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#region DbObject added/updated support methods

		#region Localized Support Methods

		/// <summary>
		/// Captions are the localized header texts; ColumnName stays fixed whatever the language.
		/// </summary>
		private void InitLocalizedComponent()
		{
			_colLoginAttempts.Caption = OracleObjectEditorsRes.OracleProfileCollectionViewer_colFailedLoginAttemptsCaption;
			_colPasswordLifeTime.Caption = OracleObjectEditorsRes.OracleProfileCollectionViewer_colPasswordLifeTimeCaption;
			_colPasswordLockTime.Caption = OracleObjectEditorsRes.OracleProfileCollectionViewer_colPasswordLockTimeCaption;
			_colConnectTime.Caption = OracleObjectEditorsRes.OracleProfileCollectionViewer_colConnectTimeCaption;
			_colIdleTime.Caption = OracleObjectEditorsRes.OracleProfileCollectionViewer_colIdleTimeCaption;
			_colSessionsPerUser.Caption = OracleObjectEditorsRes.OracleProfileCollectionViewer_colSessionsPerUserCaption;
		}

		#endregion

		/// <summary>
		/// Non-profiles give null. For a profile the eight items are the name, the object itself,
		/// then the six limits in the same order as the AddRange in InitializeComponent. Reordering
		/// the columns therefore means reordering this array to match, or limits land under the
		/// wrong header.
		/// </summary>
		protected override object[] GetDbObjectRow(DbObject dbObject)
		{
			if(dbObject is OracleProfile)
			{
				OracleProfile profile = (OracleProfile)dbObject;
				return new object[8]{
										dbObject.Name,
										dbObject,
										profile.FailedLoginAttempts,
										profile.PasswordLifeTime,
										profile.PasswordLockTime,
										profile.ConnectTime,
										profile.IdleTime,
										profile.SessionsPerUser
									};
			}
			else
				return null;
		}
		#endregion
	}
}
