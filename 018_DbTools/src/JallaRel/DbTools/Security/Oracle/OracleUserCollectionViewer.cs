/*
 * Shows Oracle users as rows of the inherited dtDbObjects table, adding seven columns for account
 * status, default and temporary tablespace, profile, password-expired and locked flags, and
 * creation value. InitializeComponent creates and types the columns, InitializeResource gives them
 * localized captions, and the constructor then renames them to the names held in the static column
 * fields. GetDbObjectRow turns one OracleUser into the row values, in the same order as the
 * columns.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.Security.Oracle
{
	internal class OracleUserCollectionViewer : DbObjectCollectionViewer
	{
		private DataColumn accountStatus;
		private DataColumn defaultTablespace;
		private DataColumn temporaryTablespace;
		private DataColumn profile;
		private DataColumn passwordExpired;
		private DataColumn accountLocked;
		private DataColumn created;
		private System.ComponentModel.IContainer components = null;
		
		/// <summary>
		/// These protected static names are assigned as ColumnName in the constructor; because they
		/// are static and not readonly, changing one affects every viewer built afterwards.
		/// </summary>
		protected static string columnAccountStatus        = "AccountStatus";
		protected static string columnDefaultTablespace    = "DefaultTablespace";
		protected static string columnTemporaryTablespace  = "TemporaryTablespace";
		protected static string columnProfile              = "Profile";
		protected static string columnPasswordExpired      = "PasswordExpired";
		protected static string columnAccountLocked        = "AccountLocked";
		protected static string columnCreated              = "Created";
		
#region Constructor & Constrct UI

		/// <summary>
		/// コンストラクタ。初期化を行います。
		/// </summary>
		public OracleUserCollectionViewer() : base()
		{
			// ビジュアル コンポーネント デザイナ サポートに必要です。
			InitializeComponent();

 			this.helpKeyword = JallaRel.DbTools.HelpKeywords.UsersPage;
			
			InitializeResource();
			
			// The names are set only after InitializeComponent has added the columns to
			// dtDbObjects, so until this point the columns carry the table's default names.
			accountStatus.ColumnName        = columnAccountStatus;
			defaultTablespace.ColumnName    = columnDefaultTablespace;
			temporaryTablespace.ColumnName  = columnTemporaryTablespace;
			profile.ColumnName              = columnProfile;
			passwordExpired.ColumnName      = columnPasswordExpired;
			accountLocked.ColumnName        = columnAccountLocked;
			created.ColumnName              = columnCreated;
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{ 
			this.components = new System.ComponentModel.Container();
			this.accountStatus = new System.Data.DataColumn();
			this.defaultTablespace = new System.Data.DataColumn();
			this.temporaryTablespace = new System.Data.DataColumn();
			this.profile = new System.Data.DataColumn();
			this.passwordExpired = new System.Data.DataColumn();
			this.accountLocked = new System.Data.DataColumn();
			this.created = new System.Data.DataColumn();
			((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).BeginInit();
			this.SuspendLayout();
			// 
			// dtDbObjects
			// 
			this.dtDbObjects.Columns.AddRange(new System.Data.DataColumn[] {
																			this.accountStatus,
																			this.defaultTablespace,
																			this.temporaryTablespace,
																			this.profile,
																			this.passwordExpired,
																			this.accountLocked,
																			this.created});
			// 
			// accountStatus
			// 
			this.accountStatus.DataType = typeof(System.String);
			this.accountStatus.DefaultValue = "";
			// 
			// defaultTablespace
			// 
			this.defaultTablespace.DataType = typeof(System.String);
			this.defaultTablespace.DefaultValue = "";
			// 
			// temporaryTablespace
			// 
			this.temporaryTablespace.DataType = typeof(System.String);
			this.temporaryTablespace.DefaultValue = "";
			// 
			// profile
			// 
			this.profile.DataType = typeof(System.String);
			this.profile.DefaultValue = "";
			// 
			// passwordExpired
			// 
			this.passwordExpired.DataType = typeof(System.Boolean);
			this.passwordExpired.DefaultValue = false;
			// 
			// accountLocked
			// 
			this.accountLocked.DataType = typeof(System.Boolean);
			this.accountLocked.DefaultValue = false;
			// 
			// created
			// 
			this.created.DataType = typeof(System.String);
			this.created.DefaultValue = "";
			((System.ComponentModel.ISupportInitialize)(this.dtDbObjects)).EndInit();
			this.ResumeLayout(false);

		}
#endregion Constructor & Constrct UI
#region Method
		private void InitializeResource()
		{
			accountStatus.Caption        = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleUserCollectionViewer_colAccountStatusCaption;
			defaultTablespace.Caption    = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleUserCollectionViewer_colDefaultTablespaceCaption;
			temporaryTablespace.Caption  = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleUserCollectionViewer_colTemporaryTablespaceCaption;
			profile.Caption              = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleUserCollectionViewer_colProfileCaption;
			passwordExpired.Caption      = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleUserCollectionViewer_colPasswordExpiredCaption;
			accountLocked.Caption        = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleUserCollectionViewer_colAccountLockedCaption;
			created.Caption              = JallaRel.DbTools.Oracle.OracleObjectEditorsRes.OracleUserCollectionViewer_colCreatedCaption;
		}

		/// <summary>
		/// Returns null for anything that is not an OracleUser. For a user, the two leading values
		/// are the name and the user object itself. The remaining seven must stay in the AddRange
		/// order of InitializeComponent (status, default tablespace, temporary tablespace, profile,
		/// password expired, locked, created); reordering either side would put values under the
		/// wrong captions or clash with the String and Boolean column types.
		/// </summary>
		protected override object[] GetDbObjectRow(DbObject dbObject)
		{
			if(dbObject is OracleUser)
			{
				OracleUser user = (OracleUser)dbObject;
				return new object[]{
									user.Name, 
									user, // Tag
									user.AccountStatus, 
									user.DefaultTablespace, 
									user.TemporaryTablespace, 
									user.Profile, 
									user.PasswordExpired, 
									user.AccountLocked, 
									user.Created
								   }; 
			}
			return null;
		}
#endregion Method
	}
}
