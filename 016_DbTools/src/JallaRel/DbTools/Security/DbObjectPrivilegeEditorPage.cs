/*
 * A settings page that edits the object-level privileges of a privilege group. It has three parts:
 * a tree of database objects (hierarchyControl), a checked list of the privileges that apply to
 * the selected object, and a grid of every object privilege the group holds. Checking or
 * unchecking a list item adds or removes a Privilege in LocalPrivilegeGroup.ObjectPrivileges and
 * the matching grid row together. Each grid row keeps its Privilege in a hidden column, which
 * links the row back to the model. LoadToControls must run before the page is used, because it
 * binds the hierarchy for the connection and fills the grid. Lock and Unlock events from the
 * hierarchy disable the page while it is busy, then handle any object queued by ShowPrivileges.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Security
{
	#region DbObjectPrivilegeEditorPage
	/// <summary>
	/// Subclasses supply the privilege names per object by overriding GetAvailablePrivileges; the
	/// base version returns none, so the checked list stays empty.
	/// </summary>
	public class DbObjectPrivilegeEditorPage : SecurityEditorPage
	{
		private System.Data.DataColumn dcPrivilege;
		private System.Data.DataColumn dcOwner;
		private System.Data.DataColumn dcOject;
		private System.Data.DataColumn dcGrant;
		/// <summary>
		/// Holds the Privilege instance itself, so DeletePrivilege, DeleteGridSelectedPrivilege,
		/// CheckTables and the grant-option editor can map a grid row back to its model entry.
		/// </summary>
		private System.Data.DataColumn dcPrivilegeObject;
		private JallaRel.DbTools.Controls.HierarchyControl hierarchyControl;
		protected System.Windows.Forms.CheckBox chkShowAll;
		private DevExpress.XtraEditors.CheckedListBoxControl clbAvailablePrivileges;
		private System.Windows.Forms.Label lbAvailablePrivileges;
		private System.Windows.Forms.Splitter spBottom;
		private System.Windows.Forms.Panel pnWork;
		private System.Windows.Forms.Panel pnPrivileges;
		private System.Windows.Forms.Panel pnLeft;
		private System.Windows.Forms.Panel pnRight;
		private System.Windows.Forms.Panel pnGrid;
		protected System.Windows.Forms.Label lbUsers;
		protected System.Data.DataTable dtPrivileges;
		protected JallaRel.DbTools.Controls.CustomGridControl dgPrivileges;
		protected JallaRel.DbTools.Controls.CustomGridView dgPrivilegesView;
		/// <summary>
		/// Editor for the Grant column; its CheckedChanged handler writes the edited value straight
		/// into Privilege.AdminOption.
		/// </summary>
		protected DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chkGrantOption = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.PopupMenu popMenu;
		private DevExpress.XtraBars.BarButtonItem miRevokePrivilege;
		private DevExpress.XtraBars.BarButtonItem miRevokeAll;
		private DevExpress.XtraBars.BarButtonItem miGrantAll;

		/// <summary>
		/// These names are assigned to the DataColumns in the constructor, and InitGrid and the row
		/// lookups index columns by them, so a name must match in all places.
		/// </summary>
		protected static string columnPrivilege = "Privilege";
		protected static string columnOwner = "Owner";
		protected static string columnObject = "Object";
		protected static string columnGrantOption = "Grant";
		protected static string columnPrivilegeObject = "PrivilegeObject";

		/// <summary>
		/// Set while the catch block of ChangedChkShowAllHandler flips the checkbox back, so that
		/// flip does not start another refresh.
		/// </summary>
		private bool selectingOwner = false;
		/// <summary>
		/// Object queued by ShowPrivileges to be selected in the tree; CheckActivatedObject
		/// consumes it and sets it back to null.
		/// </summary>
		private IDbObject dbObjectForSearch = null;
		/// <summary>
		/// Connection string of the last connection bound; LoadToControls compares it with the new
		/// connection to decide whether to rebuild the tree.
		/// </summary>
		private string connectionString = string.Empty;
		/// <summary>
		/// Re-entrancy guard, so only one CheckActivatedObject search runs at a time.
		/// </summary>
		private bool searching = false;
		private NodeEventHandler onNodeDeleted;
		/// <summary>
		/// Hierarchy shown in the tree; LoadToControls attaches onNodeDeleted to it and detaches
		/// that handler before replacing it.
		/// </summary>
		private IHierarchy owners = null;
		IDataConnectionSupport dataConnection = null;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Builds the layout: the tree and the "show all" box on the left, the checked list on the
		/// right, and the grid at the bottom below a splitter. Captions come later from
		/// LoadMessages, and column names from the constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.dcPrivilege = new DataColumn();
			this.dcOwner = new DataColumn();
			this.dcOject = new DataColumn();
			this.dcGrant = new DataColumn();
			this.dcPrivilegeObject = new DataColumn();
			this.hierarchyControl = new JallaRel.DbTools.Controls.HierarchyControl();
			this.barManager = new DevExpress.XtraBars.BarManager();
			this.miRevokePrivilege = new DevExpress.XtraBars.BarButtonItem();
			this.miRevokeAll = new DevExpress.XtraBars.BarButtonItem();
			this.miGrantAll = new DevExpress.XtraBars.BarButtonItem();
			this.dtPrivileges = new System.Data.DataTable();
			this.dgPrivileges = new JallaRel.DbTools.Controls.CustomGridControl();
			this.dgPrivilegesView = new JallaRel.DbTools.Controls.CustomGridView();
			this.pnWork = new System.Windows.Forms.Panel();
			this.spBottom = new System.Windows.Forms.Splitter();
			this.pnPrivileges = new System.Windows.Forms.Panel();
			this.pnLeft = new System.Windows.Forms.Panel();
			this.lbUsers = new System.Windows.Forms.Label();
			this.chkShowAll = new System.Windows.Forms.CheckBox();
			this.pnRight = new System.Windows.Forms.Panel();
			this.lbAvailablePrivileges = new System.Windows.Forms.Label();
			this.clbAvailablePrivileges = new DevExpress.XtraEditors.CheckedListBoxControl();
			this.pnGrid = new System.Windows.Forms.Panel();
			this.pnWork.SuspendLayout();
			this.pnPrivileges.SuspendLayout();
			this.pnLeft.SuspendLayout();
			this.pnRight.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgPrivileges)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgPrivilegesView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dtPrivileges)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.clbAvailablePrivileges)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			this.SuspendLayout();
			// hierarchyControl
			this.hierarchyControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.hierarchyControl.Location = new System.Drawing.Point(0, 24);
			this.hierarchyControl.Name = "hierarchyControl";
			this.hierarchyControl.Dock = DockStyle.None;
			this.hierarchyControl.Size = new System.Drawing.Size(376, 240);
			this.hierarchyControl.NavigationWait = true;
			this.hierarchyControl.ReadOnly = true;
			this.hierarchyControl.TabIndex = 3;
            this.hierarchyControl.SelectionChanged += new System.EventHandler(this.SelectionChangedHandler);
            this.hierarchyControl.Lock += new System.EventHandler(this.LockHandler);
            this.hierarchyControl.Unlock += new System.EventHandler(this.UnlockHandler);
			// dtPrivileges
			this.dtPrivileges.Columns.AddRange(new System.Data.DataColumn[] {
                                                                                this.dcPrivilege,
                                                                                this.dcOwner,
                                                                                this.dcOject,
                                                                                this.dcGrant,
                                                                                this.dcPrivilegeObject});
			this.dtPrivileges.TableName = "Privileges";
			// dcPrivilege
			this.dcPrivilege.DataType = typeof(string);
			this.dcPrivilege.DefaultValue = string.Empty;
			// dcOwner
			this.dcOwner.DataType = typeof(string);
			this.dcOwner.DefaultValue = string.Empty;
			// dcOject
			this.dcOject.DataType = typeof(string);
			this.dcOject.DefaultValue = string.Empty;
			// dcGrant
			this.dcGrant.DataType = typeof(bool);
			this.dcGrant.DefaultValue = false;
			// dcPrivilegeObject
			this.dcPrivilegeObject.DataType = typeof(object);
			this.dcGrant.DefaultValue = null;
			// dgPrivileges
			this.dgPrivileges.Dock = System.Windows.Forms.DockStyle.Fill;
			// dgPrivileges.EmbeddedNavigator
			this.dgPrivileges.EmbeddedNavigator.Name = "";
			this.dgPrivileges.MainView = this.dgPrivilegesView;
			this.dgPrivileges.Name = "dgPrivileges";
			this.dgPrivileges.TabIndex = 4;
			this.dgPrivileges.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                                                                                                         this.dgPrivilegesView});
			this.dgPrivileges.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.dgPrivileges.LookAndFeel.UseDefaultLookAndFeel = false;
            this.dgPrivileges.KeyDown += new KeyEventHandler(this.GridKeyDownHandler);
            this.dgPrivileges.KeyUp += new KeyEventHandler(this.GridKeyUpHandler);
            this.dgPrivileges.DoubleClick += new EventHandler(this.GridDoubleClickHandler);
			this.dgPrivilegesView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			// dgPrivilegesView
			this.dgPrivilegesView.GridControl = this.dgPrivileges;
			this.dgPrivilegesView.Name = "dgPrivilegesView";
			this.dgPrivilegesView.OptionsView.ShowGroupPanel = false;
			this.dgPrivilegesView.OptionsCustomization.AllowFilter = false;
			this.dgPrivilegesView.OptionsCustomization.AllowGroup = false;
            this.dgPrivilegesView.OptionsCustomization.AllowSort = false;
			this.dgPrivilegesView.OptionsMenu.EnableColumnMenu = false;
			this.dgPrivilegesView.OptionsMenu.EnableFooterMenu = false;
			this.dgPrivilegesView.OptionsMenu.EnableGroupPanelMenu = false;
			this.dgPrivilegesView.OptionsSelection.MultiSelect = false;
            this.dgPrivilegesView.MouseUp += new MouseEventHandler(this.GridMouseUpHandler);
			this.dgPrivilegesView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
			// pnWork
			this.pnWork.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                 this.spBottom,
                                                                                 this.pnPrivileges,
                                                                                 this.pnGrid});
			this.pnWork.Location = new System.Drawing.Point(8, 8);
			this.pnWork.Name = "pnWork";
			this.pnWork.Size = new System.Drawing.Size(608, 408);
			this.pnWork.TabIndex = 1;
			this.pnWork.TabStop = true;
			// spBottom
			this.spBottom.BackColor = System.Drawing.SystemColors.Control;
			this.spBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.spBottom.Location = new System.Drawing.Point(0, 269);
			this.spBottom.Name = "spBottom";
			this.spBottom.Size = new System.Drawing.Size(608, 3);
			this.spBottom.TabIndex = 124;
			this.spBottom.TabStop = false;
			this.spBottom.MinSize = 40;
			this.spBottom.MinExtra = 60;
            this.spBottom.Paint += new PaintEventHandler(this.SplitterPaintHandler);
			// pnPrivileges
			this.pnPrivileges.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                       this.pnLeft,
                                                                                       this.pnRight});
			this.pnPrivileges.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnPrivileges.Location = new System.Drawing.Point(0, 0);
			this.pnPrivileges.Name = "pnPrivileges";
			this.pnPrivileges.Size = new System.Drawing.Size(608, 272);
			this.pnPrivileges.TabIndex = 0;
			// pnLeft
			this.pnLeft.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                this.lbUsers,
                                                                                this.hierarchyControl,
                                                                                this.chkShowAll});
			this.pnLeft.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnLeft.Location = new System.Drawing.Point(0, 0);
			this.pnLeft.Name = "pnLeft";
			this.pnLeft.Size = new System.Drawing.Size(384, 272);
			this.pnLeft.TabIndex = 0;
			// lbUsers
			this.lbUsers.AutoSize = true;
			this.lbUsers.Location = new System.Drawing.Point(4, 4);
			this.lbUsers.Name = "lbUsers";
			this.lbUsers.Size = new System.Drawing.Size(0, 17);
			this.lbUsers.TabIndex = 4;
			// chkShowAll
			this.chkShowAll.Checked = false;
			this.chkShowAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.chkShowAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowAll.Location = new System.Drawing.Point(288, 0);
			this.chkShowAll.Name = "chkShowAll";
			this.chkShowAll.Size = new System.Drawing.Size(90, 23);
			this.chkShowAll.TabIndex = 2;
			this.chkShowAll.CheckedChanged += new System.EventHandler(this.ChangedChkShowAllHandler);
			// pnRight
			this.pnRight.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                  this.lbAvailablePrivileges,
                                                                                  this.clbAvailablePrivileges});
			this.pnRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnRight.Location = new System.Drawing.Point(384, 0);
			this.pnRight.Name = "pnRight";
			this.pnRight.Size = new System.Drawing.Size(224, 272);
			this.pnRight.TabIndex = 1;
			// lbAvailablePrivileges
			this.lbAvailablePrivileges.AutoSize = true;
			this.lbAvailablePrivileges.Location = new System.Drawing.Point(4, 4);
			this.lbAvailablePrivileges.Name = "lbAvailablePrivileges";
			this.lbAvailablePrivileges.Size = new System.Drawing.Size(0, 17);
			this.lbAvailablePrivileges.TabIndex = 2;
			// clbAvailablePrivileges
			this.clbAvailablePrivileges.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.clbAvailablePrivileges.Appearance.Options.UseFont = true;
			this.clbAvailablePrivileges.CheckOnClick = true;
			this.clbAvailablePrivileges.ItemHeight = 17;
			this.clbAvailablePrivileges.Location = new System.Drawing.Point(4, 24);
			this.clbAvailablePrivileges.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.clbAvailablePrivileges.LookAndFeel.UseDefaultLookAndFeel = false;	
			this.clbAvailablePrivileges.Name = "clbAvailablePrivileges";
			this.clbAvailablePrivileges.Size = new System.Drawing.Size(218, 240);
			this.clbAvailablePrivileges.TabIndex = 1;
			this.clbAvailablePrivileges.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.ItemCheckHandler);
            this.clbAvailablePrivileges.MouseUp += new MouseEventHandler(this.AvailablePrivilegesMouseUpHandler);
            this.clbAvailablePrivileges.KeyUp += new KeyEventHandler(this.AvailablePrivilegesKeyUpHandler);
			// pnGrid
			this.pnGrid.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                 this.dgPrivileges});
			this.pnGrid.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnGrid.DockPadding.Top = 4;
			this.pnGrid.Location = new System.Drawing.Point(0, 272);
			this.pnGrid.Name = "pnGrid";
			this.pnGrid.Size = new System.Drawing.Size(608, 136);
			this.pnGrid.TabIndex = 1;
			// barManager
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Form = this;
			this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.None;
			// miRevokePrivilege
			this.miRevokePrivilege.Id = -1;
			this.miRevokePrivilege.Name = "miRevokePrivilege";
            this.miRevokePrivilege.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.PopupMenuClickHandler);
			// miRevokeAll
			this.miRevokeAll.Id = -1;
			this.miRevokeAll.Name = "miRevokeAll";
            this.miRevokeAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.PopupMenuClickHandler);
			// miGrantAll
			this.miGrantAll.Id = -1;
			this.miGrantAll.Name = "miGrantAll";
            this.miGrantAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.PopupMenuClickHandler);
			// DbObjectPrivilegeEditor
			this.AutoScroll = true;
			this.Visible = true;
			this.Dock = DockStyle.Fill;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.pnWork});
			this.Name = "DbObjectPrivilegeEditor";
			this.Size = new System.Drawing.Size(624, 424);
			this.pnWork.ResumeLayout(false);
			this.pnPrivileges.ResumeLayout(false);
			this.pnLeft.ResumeLayout(false);
			this.pnRight.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgPrivileges)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgPrivilegesView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dtPrivileges)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.clbAvailablePrivileges)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Localized texts; this must run after InitializeComponent, because it writes into the
		/// controls created there.
		/// </summary>
		private void LoadMessages()
		{ 
			// chkShowAll
			this.chkShowAll.Text = global::ResourceStrings.PrivilegePageShowAllCheckBoxText();
			// columns
			this.dcPrivilege.Caption = global::ResourceStrings.PrivilegePagePrivilegeColumnCaption();
			this.dcOwner.Caption = global::ResourceStrings.PrivilegePageOwnerColumnCaption();
			this.dcOject.Caption = global::ResourceStrings.PrivilegePageObjectColumnCaption();
			this.dcGrant.Caption = global::ResourceStrings.PrivilegePageGrantColumnCaption();
			// Labels
			this.lbUsers.Text = global::ResourceStrings.PrivilegePageUsersLabelText();
			this.lbAvailablePrivileges.Text = global::ResourceStrings.PrivilegePageAvailablePrivilegesLabelText();
			//pop-up
			this.miRevokePrivilege.Caption = global::ResourceStrings.PrivilegePageRevokePrivilegeMenuCaption();
			this.miRevokeAll.Caption = global::ResourceStrings.PrivilegePageRevokeAllMenuCaption();
			this.miGrantAll.Caption = global::ResourceStrings.PrivilegePageGrantAllMenuCaption();
		}

		/// <summary>
		/// Order matters: the controls must exist before the captions and the column names are set,
		/// and InitGrid later looks the columns up by those names. The popup menu is built here so
		/// that each item gets the single link that ShowPopupMenu reads as Links[0].
		/// </summary>
		public DbObjectPrivilegeEditorPage(JallaRel.DbTools.DbObjects.DbObjectEditor editor) : base(editor)
		{
			InitializeComponent();
			LoadMessages();
			dcPrivilege.ColumnName = columnPrivilege;
			dcOwner.ColumnName = columnOwner;
			dcOject.ColumnName = columnObject;
			dcGrant.ColumnName = columnGrantOption;
			dcPrivilegeObject.ColumnName = columnPrivilegeObject;

			popMenu = new DevExpress.XtraBars.PopupMenu(barManager);
			popMenu.BeginInit();
			popMenu.AddItems(new DevExpress.XtraBars.BarItem[]{miGrantAll, miRevokePrivilege, miRevokeAll});
			popMenu.EndInit();
			
			
			// Kept in a field so the same delegate instance can later be removed from
			// owners.NodeDeleted.
			onNodeDeleted = new NodeEventHandler(this.CheckingClosedNode);
			chkGrantOption.CheckedChanged += new EventHandler(this.chkGrantOption_CheckedChanged);

			hierarchyControl.SetupUI();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// The bar manager is disposed explicitly and set to null, so a second Dispose call
				// skips it.
				if(barManager != null)
				{
					((System.ComponentModel.Component) barManager).Dispose();
					barManager = null;
				}
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Properties
		/// <summary>
		/// Reports true even when SelectedObject returns null.
		/// </summary>
		public override bool HasSelectedObject
		{
			get
			{
				return true;
			}
		}

		public override string Id
		{
			get
			{
				return "ObjectPrivileges";
			}
		}

		/// <summary>
		/// Null when no node is selected or the node's object is not an IDbObject.
		/// </summary>
		public override object SelectedObject
		{
			get
			{
				INode node = hierarchyControl.GetSelectedNode();
				if (node == null || !(node.NodeObject is IDbObject))
				{
					return null;
				}
				return node.NodeObject;
			}
		}

		#endregion

		#region Private

		/// <summary>
		/// An unchecked "show all" box always gives CurrentUser. A checked box keeps CurrentDB if
		/// the connection is set to it and otherwise widens to AllObjects; for example, a
		/// CurrentUser connection with the box checked gives AllObjects.
		/// </summary>
		private SchemaType SchemaType
		{
			get
			{
				SchemaType st = LocalObject.ConnectionSupport.SchemaType;
				if (!chkShowAll.Checked)
				{
					return SchemaType.CurrentUser;
				}
				else
					return (st == SchemaType.CurrentDB ? SchemaType.CurrentDB : SchemaType.AllObjects);
			}
		}	

		/// <summary>
		/// Values follow the dtPrivileges column order. A column privilege shows as "table.column":
		/// ObjectName "ORDERS" with Column "ID" becomes "ORDERS.ID". The Privilege itself goes in
		/// the last, hidden column.
		/// </summary>
		object[] ConvertPrivilege(Privilege p)
		{
			string objName = p.ObjectName;
			if (!MiscUtils.IsEmpty(p.Column))
				objName = string.Format("{0}.{1}", objName, p.Column);
			return new object[]{p.Name , p.ObjectOwner, objName, p.AdminOption, p};
		}

		/// <summary>
		/// For a column, the schema owner is taken from its owning object; in this class a column's
		/// own Owner is used as the table name (see CreatePrivilege).
		/// </summary>
		private string GetObjectOwner(IDbObject dbObject)
		{
			if (dbObject is JallaRel.DbTools.DbObjects.DbColumn)
			{
				return ((JallaRel.DbTools.DbObjects.DbColumn)dbObject).OwnerObject.Owner;
			}
			else
				return dbObject.Owner;
		}

		/// <summary>
		/// A direct cast, so LocalObject must implement IPrivilegeGroup or an InvalidCastException
		/// is thrown.
		/// </summary>
		private IPrivilegeGroup LocalPrivilegeGroup
		{
			get{return (IPrivilegeGroup)LocalObject;} 
		}

		#endregion

		#region Protected

		/// <summary>
		/// Binds the table and makes every column unfocusable, unsortable and read-only. Only Grant
		/// is then made editable, but it stays hidden, as does the PrivilegeObject column.
		/// </summary>
		protected virtual void InitGrid()
		{
			dgPrivileges.DataSource = dtPrivileges;
			dgPrivilegesView.OptionsBehavior.Editable = true;
			//columns
			dgPrivilegesView.PopulateColumns(dtPrivileges);
			for (int i = 0; i < dgPrivilegesView.Columns.Count; i++)
			{
				dgPrivilegesView.Columns[i].OptionsColumn.AllowFocus = false;
				dgPrivilegesView.Columns[i].OptionsColumn.AllowMove = false;
				dgPrivilegesView.Columns[i].OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
				dgPrivilegesView.Columns[i].OptionsFilter.AllowFilter = false;
				dgPrivilegesView.Columns[i].OptionsColumn.AllowEdit = false;
			}
			dgPrivilegesView.Columns[columnPrivilege].Width = 160;
			dgPrivilegesView.Columns[columnOwner].Width = 150;
			dgPrivilegesView.Columns[columnObject].Width = 150;	

			
			dgPrivilegesView.Columns[columnGrantOption].OptionsColumn.AllowEdit = true;
			dgPrivilegesView.Columns[columnGrantOption].ColumnEdit = chkGrantOption;
			dgPrivilegesView.Columns[columnGrantOption].Visible = false;
			dgPrivilegesView.Columns[columnPrivilegeObject].Visible = false;
		}

		/// <summary>
		/// The list is cleared first, so a null node leaves it empty. The privilege group returned
		/// through the out parameter is stored in Tag, and AddPrivilege and DeletePrivilege read it
		/// back when they build a Privilege. Each item starts checked if the group already holds
		/// that privilege.
		/// </summary>
		protected virtual void LoadAvailablePrivilege(INode node)
		{
			clbAvailablePrivileges.SelectedItem = null;
			clbAvailablePrivileges.Items.Clear();
			if (node == null) return;
			string group = String.Empty;
			string[] privs = node.NodeObject is IDbObject? GetAvailablePrivileges((IDbObject)node.NodeObject, out group): null;
			clbAvailablePrivileges.Tag = group;
			if (privs != null)
			{
				for (int i = 0; i < privs.Length; i++)
				{
					clbAvailablePrivileges.Items.Add(privs[i], PrivilegeDefined(LocalPrivilegeGroup, privs[i], node.NodeObject as DbObject));
				}
			}
		}

		/// <summary>
		/// Default: no privileges and an empty group.
		/// </summary>
		protected virtual string[] GetAvailablePrivileges(IDbObject dbObject, out string group)	
		{
			group = String.Empty;
			return null;
		}

		#endregion	

		/// <summary>
		/// Entries with an empty Column are table-level and must match on name, object name and
		/// owner. Column entries match Column against the node's name and ObjectName against the
		/// node's Owner. For example, column ID of table ORDERS in schema S matches Column "ID",
		/// ObjectName "ORDERS", ObjectOwner "S".
		/// </summary>
		private bool PrivilegeDefined(IPrivilegeGroup privilegeGroup, string priv, DbObject node)
		{
			string owner = GetObjectOwner(node);
			for (int i = 0; i < LocalPrivilegeGroup.ObjectPrivileges.Count; i++)
			{
				if (LocalPrivilegeGroup.ObjectPrivileges[i].Column == string.Empty)
				{
					if (LocalPrivilegeGroup.ObjectPrivileges[i].Name == priv && 
						LocalPrivilegeGroup.ObjectPrivileges[i].ObjectName == node.Name &&
						LocalPrivilegeGroup.ObjectPrivileges[i].ObjectOwner == owner)
					{
						return true;
					}
				}
				else if (LocalPrivilegeGroup.ObjectPrivileges[i].Name == priv && 
					LocalPrivilegeGroup.ObjectPrivileges[i].Column == node.Name &&
					LocalPrivilegeGroup.ObjectPrivileges[i].ObjectName == node.Owner &&
					LocalPrivilegeGroup.ObjectPrivileges[i].ObjectOwner == owner)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds the privilege in the shape PrivilegeDefined expects. A column ID of ORDERS owned
		/// by S gives ObjectOwner "S", ObjectName "ORDERS", Column "ID". Admin option starts false.
		/// </summary>
		private Privilege CreatePrivilege(string name, string group, INode node)
		{
			IDbObject nodeObject = (IDbObject)node.NodeObject;
			string schemaOwner = nodeObject is IDbColumn? nodeObject.OwnerObject.Owner: nodeObject.Owner;
			Privilege privilege = new Privilege(name, group, schemaOwner, nodeObject.Name, false);
			if (nodeObject is IDbColumn)
			{
				privilege.Column = nodeObject.Name;
				privilege.ObjectName = nodeObject.Owner;
			}
			return privilege;
		}

		/// <summary>
		/// AcceptChanges leaves the new row Unchanged, so a later Delete only marks it and keeps
		/// row indexes stable until the next AcceptChanges.
		/// </summary>
		private void AddPrivilege(string name)
		{
			Privilege privilege = CreatePrivilege(name, (string)clbAvailablePrivileges.Tag, hierarchyControl.GetSelectedNode());
			LocalPrivilegeGroup.ObjectPrivileges.Add(privilege);
			DataRow dr = dtPrivileges.NewRow();
			dr.ItemArray = ConvertPrivilege(privilege);
			dtPrivileges.Rows.Add(dr);
			dtPrivileges.AcceptChanges();
			WasChanged = true;
		}

		/// <summary>
		/// The freshly built privilege serves only as a search key for Find. If no entry matches,
		/// nothing changes and WasChanged stays untouched. Only the first grid row holding the
		/// found entry is removed.
		/// </summary>
		private void DeletePrivilege(string name)
		{
			Privilege privilege = CreatePrivilege(name, (string)clbAvailablePrivileges.Tag, hierarchyControl.GetSelectedNode()); 
			int i = LocalPrivilegeGroup.ObjectPrivileges.Find(privilege);
			if (i > -1)
			{
				for (int j = 0; j < dtPrivileges.Rows.Count; j++)
				{
                    if ((Privilege)dtPrivileges.Rows[j][columnPrivilegeObject] == LocalPrivilegeGroup.ObjectPrivileges[i])
					{
						dtPrivileges.Rows[j].Delete();
						break;
					}
				}
				LocalPrivilegeGroup.ObjectPrivileges.RemoveAt(i);
                dtPrivileges.AcceptChanges();
				WasChanged = true;
			}
		}

		private void DeleteGridSelectedPrivilege()
		{
			if (dgPrivilegesView.FocusedRowHandle != -999999)
			{
				DataRow dr = dgPrivilegesView.GetDataRow(dgPrivilegesView.FocusedRowHandle);
				Privilege privilege = (Privilege)dr[columnPrivilegeObject];
				LocalPrivilegeGroup.ObjectPrivileges.Remove(privilege);
				foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in clbAvailablePrivileges.Items)
				{
					if (privilege.Name == (string) item.Value)
					{
						// The loading flag makes ItemCheckHandler return early, so unchecking here
						// does not call DeletePrivilege for a privilege that was already removed.
						// The match is by name alone, on the list of the currently selected node.
						loading = true;
						item.CheckState = CheckState.Unchecked;
						loading = false;
						break;
					}
				}
				dr.Delete();
				dtPrivileges.AcceptChanges();
                WasChanged = true;
			}
		}

		/// <summary>
		/// Setting CheckState raises ItemCheck, and ItemCheckHandler adds each privilege, because
		/// loading is not set here.
		/// </summary>
		private void GrantAvailablePrivileges()
		{
			foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in clbAvailablePrivileges.Items)
			{
				if (item.CheckState == CheckState.Unchecked)
				{
					item.CheckState = CheckState.Checked;					
				}
			}
		}

		/// <summary>
		/// With available true (the menu was opened on the list), each checked item is unchecked
		/// and ItemCheckHandler removes it. Otherwise every object privilege of the group is
		/// dropped, the grid is cleared and the list is reloaded so all items show unchecked.
		/// WasChanged is set in both cases, even when nothing was removed.
		/// </summary>
		private void DeleteAvailablePrivileges(bool available)
		{
			if (available)
			{				
				foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in clbAvailablePrivileges.Items)
				{
					if (item.CheckState == CheckState.Checked)
					{
						item.CheckState = CheckState.Unchecked;						
					}
				}
			}
			else
			{
                LocalPrivilegeGroup.ObjectPrivileges.Clear();
				LocalPrivilegeGroup.ObjectPrivileges.Filled = true;
				dtPrivileges.Clear();
				LoadAvailablePrivilege(hierarchyControl.GetSelectedNode());			
			}
            dtPrivileges.AcceptChanges();
            WasChanged = true;
		}

		/// <summary>
		/// Opened on the list, the menu shows Grant All and Revoke All; opened on the grid, it
		/// shows Revoke Privilege and Revoke All. Grant All is enabled while some item is
		/// unchecked, for example 3 of 5 checked. PopupMenuClickHandler later reads Grant All's
		/// visibility to tell which source opened the menu.
		/// </summary>
		private void ShowPopupMenu(object sender, Point position)
		{
            bool available = (sender == clbAvailablePrivileges);
			bool selected = false;
			if (available)
			{
				selected = (clbAvailablePrivileges.CheckedIndices.Count > 0);
			}
			else if (sender == dgPrivilegesView || sender == dgPrivileges)
			{
                selected = (dtPrivileges.Rows.Count > 0);
			}


			miGrantAll.Links[0].Visible = available;
			miGrantAll.Enabled = (clbAvailablePrivileges.CheckedIndices.Count != clbAvailablePrivileges.ItemCount);

			miRevokePrivilege.Links[0].Visible = !available;
			miRevokePrivilege.Enabled = selected;

			miRevokeAll.Links[0].Visible = true;
			miRevokeAll.Enabled = selected;

			popMenu.ShowPopup(position);
		}

		/// <summary>
		/// Removes every privilege whose ObjectName and ObjectOwner match the object. Column
		/// privileges carry the table in ObjectName, so those of the table's columns are removed
		/// too. Deleted rows stay in Rows until AcceptChanges, which keeps the forward loop's
		/// indexes valid.
		/// </summary>
		private void CheckTables(IDbObject dbObject)
		{			
			for (int i = 0; i < dtPrivileges.Rows.Count; i++)
			{
				Privilege p = (Privilege)dtPrivileges.Rows[i][columnPrivilegeObject];
				bool match = (dbObject.Name.Equals(p.ObjectName) && 
					dbObject.Owner.Equals(p.ObjectOwner));

				if (match)
				{
					LocalPrivilegeGroup.ObjectPrivileges.Remove(p);
					dtPrivileges.Rows[i].Delete();
				}
			}
			dtPrivileges.AcceptChanges();
            WasChanged = true;
		}

		#region Events

		/// <summary>
		/// Height is clamped to at least 260. Wider than 400, pnWork fills the page less 16 pixels;
		/// narrower, it is fixed at 384 wide and the page scrolls. For example, Width 300 and
		/// Height 200 give a height of 260 - 16 less the scrollbar height.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			int height = (this.Height < 260? 260: this.Height);
			if (this.Width > 400)
			{
				pnWork.Width = this.Width - 16;
				pnWork.Height = height - 16;
			}
			else
			{
				pnWork.Width = 384;
				pnWork.Height = height - 16 - (this.Width + 8 < 400? SystemInformation.HorizontalScrollBarHeight: 0);
			}
			base.OnResize(e);
		}

		#region Support from Databases List
		/// <summary>
		/// With a queued object, builds its path for the hierarchy's current schema type, expands
		/// it, and selects and scrolls to the node, or reports that the object cannot be selected.
		/// The queue is cleared even if the search throws. With nothing queued, the first root node
		/// is selected if no node is selected.
		/// </summary>
		private void CheckActivatedObject()
		{			
			if (dbObjectForSearch != null)
			{
				if (searching)
					return;
				searching = true;
				try
				{
					string path = ((DbObject)dbObjectForSearch).GetPath((SchemaType)((HierarchyBase)owners).GetProperty(ConfigRes.SchemaType));
					INode node = null;
					node = ((HierarchyBase)owners).ExpandPath(path, false, true);
					if (node == null)
					{
						ServiceManager.Messages.ShowMessage(this, GlossaryRes.SecurityManager, ErrorsRes.CannotSelectObject, dbObjectForSearch.FullName);
					}
					else
					{
						hierarchyControl.SelectNode(node, false);
						hierarchyControl.SetTopNode(node);
					}
				}
				finally
				{
					searching = false;
					dbObjectForSearch = null;
				}
			}
			else
			{
				if (hierarchyControl.SelectedNodes.Length == 0)
				{
					if (hierarchyControl.Nodes.Count > 0)
						hierarchyControl.Nodes[0].Select();
				}
			}
		}

		#endregion

		#region Change Show All

		/// <summary>
		/// Switching to the current-schema view requires the connection to support it. Any failure
		/// flips the box back under the selectingOwner guard, restores the schema type and
		/// rethrows.
		/// </summary>
		private void ChangedChkShowAllHandler(object sender, System.EventArgs e)
		{
			if (loading || selectingOwner)
			{
				return;
			}

			try
			{
				if (!chkShowAll.Checked)
				{
					if ((bool)LocalObject.ConnectionSupport.GetProperty("CanShowCurrentSchema") == false)
					{
						throw new DbToolsException(ErrorsRes.NotSupportCurrentUser);
					}
				}

				// The queued object is held aside while the tree restarts, so a
				// CheckActivatedObject run from events pumped by DoEvents cannot consume it
				// against the old tree.
				IDbObject currentDbObject = dbObjectForSearch;
				dbObjectForSearch = null;

				try
				{
					((HierarchyBase)owners).SetProperty(ConfigRes.SchemaType, SchemaType);
					if (owners.IsRefreshing)
					{
						owners.StopRefresh();
					}
					// Waits until the stopped refresh has actually ended before clearing the
					// hierarchy.
					while (owners.IsRefreshing)
					{
						System.Windows.Forms.Application.DoEvents();
					}
					owners.ClearHierarchy();
					owners.StartRefresh(null);
				}
				finally
				{
					dbObjectForSearch = currentDbObject;
				}

			}
			catch 
			{
				selectingOwner = true;
				try
				{
					chkShowAll.Checked = !chkShowAll.Checked;
					((HierarchyBase)owners).SetProperty(ConfigRes.SchemaType, SchemaType);
				}
				finally
				{
					selectingOwner = false;
				}
				throw;
			}
		}
		#endregion

		#region Grid Events

		/// <summary>
		/// Copies the editor's value into the focused row at once and commits it, then mirrors it
		/// to the Privilege's AdminOption.
		/// </summary>
		protected void chkGrantOption_CheckedChanged(object sender, EventArgs e)
		{
			DataRow dr = dgPrivilegesView.GetDataRow(dgPrivilegesView.FocusedRowHandle);
			dr[dgPrivilegesView.FocusedColumn.FieldName] = dgPrivilegesView.EditingValue; 
			dr.AcceptChanges();
			Privilege p = (Privilege)dr[columnPrivilegeObject];
			p.AdminOption = (bool)dr[columnGrantOption];
            WasChanged = true;
		}

		#endregion

		#region Other Events
				
		/// <summary>
		/// Fills the splitter and draws a one-pixel dark outline inside its bounds.
		/// </summary>
		private void SplitterPaintHandler(object sender, PaintEventArgs e)
		{
			e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Control, 0, 0, spBottom.Width - 1, spBottom.Height - 1);
			Pen p = new Pen(SystemColors.ControlDark, 1.0f);
			e.Graphics.DrawRectangle(p, 0, 0, spBottom.Width - 1, spBottom.Height - 1);
		}
        
		#endregion

		#region Hierarchies Events
		/// <summary>
		/// Attached to owners.NodeDeleted; when an object node goes away, its privileges are
		/// removed from the group and the grid.
		/// </summary>
		private void CheckingClosedNode(object sender, NodeEventArgs e)
		{
			if (e.Node.NodeObject is IDbObject)
				CheckTables((IDbObject)e.Node.NodeObject);
		}

		#endregion

		#region PopUp Events

		/// <summary>
		/// Revoke All passes Grant All's visibility, which tells whether the menu was opened on the
		/// list or on the grid.
		/// </summary>
		private void PopupMenuClickHandler(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			if (e.Item == miRevokePrivilege)
			{
				DeleteGridSelectedPrivilege();
			}
			else if (e.Item == miRevokeAll)
			{
				DeleteAvailablePrivileges(miGrantAll.Links[0].Visible);
			}
			else if (e.Item == miGrantAll)
				GrantAvailablePrivileges();
		}
		#endregion

		#region Mouse Events

		/// <summary>
		/// Disables input while the hierarchy is busy; UnlockHandler restores it.
		/// </summary>
		private void LockHandler(object sender, EventArgs args)
		{
			this.Cursor = Cursors.WaitCursor;
			chkShowAll.Enabled=false;
			clbAvailablePrivileges.Enabled=false;
			dgPrivileges.Enabled=false;
		}
		
		/// <summary>
		/// Once the hierarchy is free, any object queued by ShowPrivileges is selected.
		/// </summary>
		private void UnlockHandler(object sender, EventArgs e)
		{    		
			chkShowAll.Enabled=true;
			clbAvailablePrivileges.Enabled=true;
			dgPrivileges.Enabled=true;
			this.Cursor = Cursors.Arrow;
			CheckActivatedObject();
		}
        /// <summary>
        /// Refreshes the privilege list for the new node and notifies the editor.
        /// </summary>
        private void SelectionChangedHandler(object sender, System.EventArgs e)
        {
            INode node = hierarchyControl.GetSelectedNode();
            LoadAvailablePrivilege(node);
            editor.UpdateSelectedObject();
        }

		/// <summary>
		/// e.State is the new state. The handler is skipped while loading, so programmatic check
		/// changes that set that flag do not touch the model.
		/// </summary>
		private void ItemCheckHandler(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
		{
			if (loading)
				return;
			if (e.State == System.Windows.Forms.CheckState.Checked)
				AddPrivilege((string)clbAvailablePrivileges.GetItemValue(e.Index));
			else
				DeletePrivilege((string)clbAvailablePrivileges.GetItemValue(e.Index));
		}

		private void GridKeyDownHandler(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				DeleteGridSelectedPrivilege();
			}
		}
		
		/// <summary>
		/// The context-menu key opens the menu at the grid's top-left corner.
		/// </summary>
		private void GridKeyUpHandler(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Apps)
				ShowPopupMenu(sender, dgPrivileges.PointToScreen(Point.Empty));
		}

		/// <summary>
		/// A right click opens the menu only over rows or empty grid areas; clicks on headers and
		/// other parts do nothing.
		/// </summary>
		private void GridMouseUpHandler(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
                DevExpress.XtraGrid.Views.Grid.GridView view = (DevExpress.XtraGrid.Views.Grid.GridView)sender;
				Point p = view.GridControl.PointToClient(Cursor.Position);
				DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo info = view.CalcHitInfo(p);
                bool show = (info.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.EmptyAreaAtBottom ||
					info.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.EmptyAreaAtLeft ||
					info.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.EmptyAreaAtTop ||
					info.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.EmptyArea ||
					info.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.EmptyAreaAtRight ||
					info.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.EmptyRow ||
					info.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.Row);
				if (show)
					ShowPopupMenu(sender, Cursor.Position);
			}
		}

		private void AvailablePrivilegesMouseUpHandler(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				ShowPopupMenu(sender, Cursor.Position);
			}
		}

		/// <summary>
		/// The menu opens centred under the selected list item.
		/// </summary>
		private void AvailablePrivilegesKeyUpHandler(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Apps)
			{
				Rectangle r = clbAvailablePrivileges.GetItemRectangle(clbAvailablePrivileges.SelectedIndex);
				int selectedItemX = r.Left + r.Width / 2;
				ShowPopupMenu(clbAvailablePrivileges, clbAvailablePrivileges.PointToScreen(new Point(selectedItemX, r.Bottom)));
			}
		}

		/// <summary>
		/// Double-clicking a row revokes that privilege.
		/// </summary>
		private void GridDoubleClickHandler(object sender, EventArgs e)
		{
			// Make sure the click is within a row
			if (dgPrivilegesView.CalcHitInfo(dgPrivileges.PointToClient(Control.MousePosition)).InRow)
			{
                DeleteGridSelectedPrivilege();
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Cancels any hierarchy operation still running when the page is unloaded.
		/// </summary>
		public override void Unload()
		{
			if (hierarchyControl.Locked)
			{
				hierarchyControl.CancelOperation();
			}
		}

		public override void LoadToControls(DbObject localObject)
		{
			bool initGrid = this.LocalObject == null || !this.LocalObject.GetType().Equals(LocalObject.GetType());
			base.LoadToControls (localObject);
			if (initGrid)
			{
				InitGrid();
			}
			// The tree is rebuilt when the connection object changes, or when a known login is not
			// equivalent to the new one. The old hierarchy's delete handler is removed first, and
			// the schema type is set before the hierarchy is added to the control.
			if (localObject.ConnectionSupport != dataConnection
				|| (connectionString != string.Empty && !localObject.ConnectionSupport.LoginEquivalentTo(connectionString)))
			{
				if (owners != null)
				{
					owners.NodeDeleted-= onNodeDeleted;
				}
				connectionString = localObject.ConnectionSupport.ConnectionString;
				chkShowAll.Checked = (LocalObject.ConnectionSupport.SchemaType != SchemaType.CurrentUser);
				dataConnection = LocalObject.ConnectionSupport;
				hierarchyControl.ClearHierarchies();
				owners = (IHierarchy)Hierarchy.GetProperty("DbObjectPrivilegesHierarchy");
				owners.NodeDeleted+= onNodeDeleted;
				((HierarchyBase)owners).SetProperty(ConfigRes.SchemaType, SchemaType);
				if (dataConnection != null)
				{
					hierarchyControl.AddHierarchy(owners);
				}
			}
			// The grid is rebuilt from the model on each load; the rows are committed and the
			// first row is focused.
			this.dtPrivileges.Clear();
			for (int i = 0; i < LocalPrivilegeGroup.ObjectPrivileges.Count; i++)
			{
				DataRow dr = dtPrivileges.NewRow();
				dr.ItemArray = ConvertPrivilege(LocalPrivilegeGroup.ObjectPrivileges[i]);
				dtPrivileges.Rows.Add(dr);
			}
			dtPrivileges.AcceptChanges();
			dgPrivileges.RefreshDataSource();
			dgPrivilegesView.FocusedRowHandle = 0;		
			LoadAvailablePrivilege(hierarchyControl.GetSelectedNode());
		}

		/// <summary>
		/// Queues the object. If the view is limited to the current user and the object's owner
		/// differs from the connection's Database, "show all" is turned on, which restarts the
		/// tree. Without a refresh running, the object is selected now; otherwise UnlockHandler
		/// selects it.
		/// </summary>
		public void ShowPrivileges(IDbObject dbObject) 
		{
			this.dbObjectForSearch = dbObject;
			if (!chkShowAll.Checked)
			{
				string owner = GetObjectOwner(dbObject);
				if (dbObject.ConnectionSupport.Database != owner)
				{
					chkShowAll.Checked = true;
				}
			}
			if (!owners.IsRefreshing)
			{
				this.CheckActivatedObject();
			}
			hierarchyControl.Focus();
		}
    }	
	#endregion
}
