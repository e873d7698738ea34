namespace JallaRel.DbTools.Security.Oracle
{
	using System;

	using DevExpress.XtraBars;

	using JallaRel.DbTools;
	using JallaRel.DbTools.Security;
	using JallaRel.DbTools.DbObjects;
	using JallaRel.DbTools.Grids;

	/// <summary>
	/// Security view for Oracle users, roles and profiles, with one creation button for each.
	/// </summary>
	internal class OracleSecurityManager : DbSecurityManager
	{
		#region Data members
		private const int NewUserImageKey = 1109;
		private const int NewRoleImageKey = 1110;
		private const int NewProfileImageKey = 1111;
		private const int NewObjectImageKey = 19;

		protected DevExpress.XtraBars.BarButtonItem btNewUser;
		protected DevExpress.XtraBars.BarButtonItem btNewRole;
		protected DevExpress.XtraBars.BarButtonItem btNewProfile;

		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructor
		public OracleSecurityManager()
		{
			InitializeComponent();

			HelpKeyword = HelpKeywords.SecurityManager;

			btNewUser.Caption = SR.CreateNewUser;
			btNewRole.Caption = SR.CreateNewRole;
			btNewProfile.Caption = SR.CreateNewProfile;

			// Image keys resolve to indexes through the repository, so buttons and node menus
			// share icons.
			btNewUser.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(NewUserImageKey);
			btNewRole.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(NewRoleImageKey);
			btNewProfile.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(NewProfileImageKey);

		}
		#endregion

		#region Dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Properties
		public override Guid Provider
		{
#if PROVIDER_PARTS
			get { return JallaRel.DbTools.Oracle.OracleProviderModule.Instance.Guid; }
#else
			// The Guid of the provider module (OracleProviderModule, of the other generation, is not built).
			get { return new Guid("CF3D7701-0F82-41f6-A83E-A4E9A71BD3AB"); }
#endif
		}

		#endregion

		#region Methods
		protected override System.Windows.Forms.UserControl GetEditor(INode node)
		{
			// One editor per object type is created on first use and cached in editors, so every
			// user node shares one editor.
			if (node is OracleUserNode || node is OracleRoleNode || node is OracleProfileNode)
			{
				string objectType = ((IDbObject)node.NodeObject).ObjectType;
				if (!editors.Contains(objectType))
				{
					IDbObjectEditorFactory factory =
						(IDbObjectEditorFactory)ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
					editors.Add(objectType, factory.CreateSecurityEditor(objectType, this));
					SetEditorHandlers(objectType);
				}
				return (System.Windows.Forms.UserControl)editors[objectType];
			}
			else if (node is DbCollectionNode)
			{
				string nodeObjectType = ((DbObjectCollection)node.NodeObject).DbObjectTypeName;
				// A collection of any type other than User, Role or Profile maps to an empty key
				// and shares one cached viewer.
				string collectionType = string.Empty;
				if (nodeObjectType == "User")
					collectionType = "Users";
				else if (nodeObjectType == "Role")
					collectionType = "Roles";
				else if (nodeObjectType == "Profile")
					collectionType = "Profiles";

				if (!editors.Contains(collectionType))
				{
					IDbObjectEditorFactory factory =
						(IDbObjectEditorFactory)ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
					editors.Add(collectionType, factory.CreateCollectionViewer(nodeObjectType));
					SetEditorHandlers(collectionType);
				}
				return (System.Windows.Forms.UserControl)editors[collectionType];
			}

			return base.GetEditor (node);
		}

		protected override void OnSelectedNodeChanged(INode newNode)
		{
			// The shared New button follows the selection: it creates the type of the selected
			// object or collection, and is disabled elsewhere.
			if (newNode is OracleUserNode || (newNode is DbCollectionNode
				&& ((DbObjectCollection)newNode.NodeObject).DbObjectTypeName == "User"))
			{
				btNewObject.Hint = SR.CreateNewUser;
				btNewObject.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(NewUserImageKey);
				btNewObject.Enabled = true;
			}
			else if (newNode is OracleRoleNode || (newNode is DbCollectionNode
				&& ((DbObjectCollection)newNode.NodeObject).DbObjectTypeName == "Role"))
			{
				btNewObject.Hint = SR.CreateNewRole;
				btNewObject.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(NewRoleImageKey);
				btNewObject.Enabled = true;
			}
			else if (newNode is OracleProfileNode || (newNode is DbCollectionNode
				&& ((DbObjectCollection)newNode.NodeObject).DbObjectTypeName == "Profile"))
			{
				btNewObject.Hint = SR.CreateNewProfile;
				btNewObject.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(NewProfileImageKey);
				btNewObject.Enabled = true;
			}
			else
			{
				btNewObject.Hint = string.Empty;
				btNewObject.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(NewObjectImageKey);
				btNewObject.Enabled = false;
			}

			base.OnSelectedNodeChanged (newNode);
		}

		protected override void UpdateButtons()
		{
			// The three creation buttons need a connection; the null check covers a call before
			// InitializeComponent has created them.
			base.UpdateButtons ();
			if (btNewUser != null)
				btNewUser.Enabled = btNewRole.Enabled = btNewProfile.Enabled = !(ConnectionSupport == null);

		}

		protected override void AddNewObjectInternal(DbObject dbObject, bool duplicate)
		{
			// A new user, but not a duplicate, gets CREATE SESSION so the account can log on; an
			// existing grant is not added twice.
			if (!duplicate && dbObject.ObjectType == "User")
			{
				IPrivilegeGroup privilegeGroup = (IPrivilegeGroup)dbObject;
				if (privilegeGroup.SystemPrivileges.IndexOf("CREATE SESSION") == -1)
					privilegeGroup.SystemPrivileges.Add(new Privilege("CREATE SESSION", string.Empty, false));
			}

			base.AddNewObjectInternal(dbObject, duplicate);
		}

		protected override DbUser GetDbUser()
		{
			// The user is built for the database of the current connection.
			return new OracleUser(ConnectionSupport.Database, ConnectionSupport);
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btNewUser = new DevExpress.XtraBars.BarButtonItem();
			this.btNewRole = new DevExpress.XtraBars.BarButtonItem();
			this.btNewProfile = new DevExpress.XtraBars.BarButtonItem();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pmNewObject)).BeginInit();
			this.SuspendLayout();
			//
			// barManager
			//
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
																				 this.btNewUser,
																				 this.btNewRole,
																				 this.btNewProfile});
			//
			// btNewUser
			//
			this.btNewUser.Id = 100;
			this.btNewUser.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnNewUserItemClick);
			//
			// btNewRole
			//
			this.btNewRole.Id = 101;
			this.btNewRole.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnNewRoleItemClick);
			//
			// btNewProfile
			//
			this.btNewProfile.Id = 102;
			this.btNewProfile.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnNewProfileItemClick);
			//
			// pmNewObject
			//
			this.pmNewObject.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
																									 new DevExpress.XtraBars.LinkPersistInfo(this.btNewUser),
																									 new DevExpress.XtraBars.LinkPersistInfo(this.btNewRole),
																									 new DevExpress.XtraBars.LinkPersistInfo(this.btNewProfile)});
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pmNewObject)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Event Handlers
		/// <summary>
		/// Each click handler passes the object type name that GetEditor and OnSelectedNodeChanged
		/// also match on.
		/// </summary>
		private void OnNewUserItemClick(object sender, ItemClickEventArgs e)
		{
			AddNewObject("User");
		}

		private void OnNewRoleItemClick(object sender, ItemClickEventArgs e)
		{
			AddNewObject("Role");
		}

		private void OnNewProfileItemClick(object sender, ItemClickEventArgs e)
		{
			AddNewObject("Profile");
		}
		#endregion
	}
}
