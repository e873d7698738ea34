/*
 * Base dialog for creating a database object: the user picks a database in the location tree and
 * an object type in the list, and is offered an unused default name. The constructor opens the
 * connection, lets a subclass fill the parallel type arrays in InitObjectTypes, and loads the
 * database nodes and the type list. Each node selection restarts a timer whose tick queries taken
 * names and stores each type's default in its list item Tag. Choosing a type copies that Tag into
 * the name box until the user types something else. Create checks uniqueness, normalizes the name,
 * then asks the subclass whether to close with OK.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System.Data;
using System.ComponentModel;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using DevExpress.XtraBars;

namespace JallaRel.DbTools
{
	internal class NewObjectForm : JallaRel.DbTools.Controls.SizeableDialog
	{
		protected System.Windows.Forms.Label lbLocation;
		protected JallaRel.DbTools.Controls.CustomTreeView tvLocation;
		protected System.Windows.Forms.ListView lvObjectType;
		protected System.Windows.Forms.ColumnHeader chObject;
		protected System.Windows.Forms.Label lbType;
		protected System.Windows.Forms.Label lbName;
		protected System.Windows.Forms.TextBox edName;
		protected System.Windows.Forms.Button btCreate;
		protected System.Windows.Forms.Button btCancel;
		protected System.Windows.Forms.ImageList imageList;
		/// <summary>
		/// When true, ValidateName leaves the typed name exactly as entered.
		/// </summary>
		protected bool requiresNoNameValidation = false;
    private IContainer components;
    private PopupMenu popupMenu;
    private BarButtonItem miRefresh;
    private BarAndDockingController barAndDockingController1;
    private BarManager barManager1;
	
		/// <summary>
		/// Parallel arrays filled by InitObjectTypes: entry i of each describes the type at list
		/// index i, so imageConsts and defaultPrefixes need at least as many entries as
		/// objectTypes.
		/// </summary>
		protected string[] objectTypes;
		protected int[] imageConsts;
		protected string[] defaultPrefixes;
		protected IDataConnectionSupport connectionSupport;
		/// <summary>
		/// Database whose names feed the default-name queries; empty when no database node is
		/// selected.
		/// </summary>
		protected string selectedDatabase;
    protected System.Windows.Forms.Button btHelp;
	  /// <summary>
	  /// True from the full constructor until the first timer tick, keeping the name box and Create
	  /// button disabled.
	  /// </summary>
	  private bool firstEntry = false;
    /// <summary>
    /// Acts as a one-shot delay: each node selection restarts it, and the tick disables it before
    /// reloading names.
    /// </summary>
    protected System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
    /// <summary>
    /// Cleared once the name box holds text other than the selected type's default; after that,
    /// node and type changes no longer overwrite the name.
    /// </summary>
    private bool applyDefaultName = true;

		public NewObjectForm()
		{
			this.InitializeComponent();
			this.InitializeStrValues();

			btCreate.Text = SR.CreateButton;

			((Crownwood.DotNetMagic.Controls.TreeControl)tvLocation).Nodes[0].ImageIndex = 0;

      barAndDockingController1.PaintStyleName = WinUtils.GetDevExpressStyle(ServiceManager.Windows.Style);
      barManager1.Images = ServiceManager.ImageRepository.Images;
      popupMenu.Manager = barManager1;
      miRefresh.Manager = barManager1;
      miRefresh.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(207);

      popupMenu.ItemLinks.Add(miRefresh);
        
      timer.Interval = 300;
      timer.Tick += tick;

		}

		/// <summary>
		/// With a null connectionSupport nothing is loaded. A null database falls back to the
		/// connection's database, and an empty type selects the first object type; otherwise type
		/// must equal an entry exactly, case included, to be preselected.
		/// </summary>
		public NewObjectForm(IDataConnectionSupport connectionSupport, string type, string database)
			: this()
		{
      this.firstEntry = true;

			this.HelpKeyword = HelpKeywords.NewObject;

			ServiceManager.Wait.Start();
			try 
			{
				if (connectionSupport != null) 
				{
					this.connectionSupport = connectionSupport;
					connectionSupport.Open();

					this.InitObjectTypes();

					if (database == null)
						database = ((DataConnectionSupport)connectionSupport).Database;
					this.Text = this.Text + " - " + connectionSupport.DataConnection.Name;

					this.ActiveControl = edName;
					// As the first image added, this gets index 0, the index the root node uses.
					imageList.Images.Add(ServiceManager.ImageRepository.GetImage(18), Color.Fuchsia);
					this.LoadNodes(true, database);

					if (type == "")
						type = this.objectTypes[0];

					int imageIndex;
					// Items are added in objectTypes order, so item i matches objectTypes[i] and,
					// later, the default name at index i.
					for(int i = 0; i < this.objectTypes.Length; i++)
					{
						imageIndex = imageList.Images.Add(ServiceManager.ImageRepository.GetImage(imageConsts[i]), Color.Fuchsia);
						lvObjectType.Items.Add(this.objectTypes[i], imageIndex);
						if (type == this.objectTypes[i])
						{
							lvObjectType.Items[i].Selected = true;
							lvObjectType.Items[i].Focused = true;
						}
					}

					if (tvLocation.SelectedNode.Text != this.selectedDatabase)
						this.LoadDefaultNames();
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) 
			{
        // The bar manager is created outside the components container, so it has to be disposed
        // here on its own.
        if (barManager1 != null)
        {
          barManager1.Dispose();
          barManager1 = null;
        }

        if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected virtual void InitObjectTypes()
		{
		}

		protected virtual void InitRootNode(Crownwood.DotNetMagic.Controls.Node root)
		{
		}

		/// <summary>
		/// Returns the lowest free number for prefix. Open DbObjectDocuments are checked for
		/// prefix+1, counting only those whose owner is empty or equals selectedDatabase, or any
		/// owner when selectedDatabase is empty. If neither that check nor the exists flag marks 1
		/// as taken, 1 is returned without consulting objectNames. Otherwise numbers from 2 upward
		/// are tried against objectNames (exact match, so names and prefix must both be lower-case)
		/// and against all open documents regardless of owner, ignoring case.
		/// </summary>
		protected static int EvaluatePrefixIndex(bool exists, IDataConnectionSupport connectionSupport, string selectedDatabase, string prefix, ArrayList objectNames)
		{
			int i;
			int defaultNameIndex = 1;

			if (!exists)
				GC.Collect();

			IDocument doc;
			DbObjectDocument dbDoc;
			IDbObject dbObject;
			for (i = 0; i < ServiceManager.Documents.Count; i++) 
			{
				doc = ServiceManager.Documents[i];
				dbDoc = doc as DbObjectDocument;
				if (dbDoc != null) 
				{
					dbObject = dbDoc.DbObject;
          if (dbObject.Owner.Equals(string.Empty) || selectedDatabase.Equals(string.Empty) || dbObject.Owner.Equals(selectedDatabase))
            if (string.Compare(dbObject.Name, prefix + defaultNameIndex, true) == 0) 
            {
              exists = true;
              break;
            }
				}
			}

			// Example: with objectNames {view1, view3} and exists true, 2 is absent from the list,
			// so if no open document is named view2 the loop ends and 2 is returned.
			if (exists)
			{
				do 
				{
					exists = false;
					defaultNameIndex++;
					for (i = 0; i < objectNames.Count; i++) 
					{
						if ((string)objectNames[i] == (prefix + defaultNameIndex)) 
						{
							exists = true;
							break;
						}
					}

					if (!exists) 
					{
						for (i = 0; i < ServiceManager.Documents.Count; i++) 
						{
							doc = ServiceManager.Documents[i];
							dbDoc = doc as DbObjectDocument;
							if (dbDoc != null) 
							{
								dbObject = dbDoc.DbObject;
								if (string.Compare(dbObject.Name, prefix + defaultNameIndex, true) == 0) 
								{
									exists = true;
									break;
								}
							}
						}
					}
				}
				while (exists);
			}

			return defaultNameIndex;
		}

		/// <summary>
		/// Runs sqlText, whose first column must be an object name, and keeps the lower-cased names
		/// that start with the prefix and are longer than it. Example: prefix View with rows VIEW1
		/// and view3 keeps view1 and view3 and sets exists because view1 matches;
		/// EvaluatePrefixIndex then returns 2, giving View2 in the caller's original casing.
		/// </summary>
		public static string GetDefaultObjectName(string sqlText, IDataConnectionSupport connectionSupport, string selectedDatabase, string prefix)
		{
			string lowerPrefix = prefix.ToLower();
			ServiceManager.Wait.Start();
			try
			{
				bool exists = false;
				int defaultNameIndex = 1;
				ArrayList objectNames = new ArrayList();
				IDataReader reader = null;
				try 
				{
					reader = QueryHelper.ExecuteReader(connectionSupport, sqlText);

					while (reader.Read()) 
					{

						string name = reader.GetString(0).ToLower();
						if (name.Length > lowerPrefix.Length && string.Compare(name, 0, lowerPrefix, 0, lowerPrefix.Length, true) == 0) 
						{
							exists = exists || name == lowerPrefix + defaultNameIndex;
							objectNames.Add(name);
						}
					}
				}
				finally 
				{
					// The reader is closed even if reading throws, and before the open documents
					// are scanned.
					if (reader != null && !reader.IsClosed)
						reader.Close(); 					
					reader = null;
				}

				defaultNameIndex = EvaluatePrefixIndex(exists, connectionSupport, selectedDatabase, lowerPrefix, objectNames);

				return prefix + defaultNameIndex;
			} 
			finally 
			{
				ServiceManager.Wait.Stop();
			}
		}

		/// <summary>
		/// Returns one name per object type, in objectTypes order. The SQL is built for
		/// selectedDatabase while database is passed as the owner filter; the private overload
		/// passes selectedDatabase for both.
		/// </summary>
		protected virtual ArrayList LoadDefaultNames(string database)
		{
			ArrayList names = new ArrayList(this.objectTypes.Length);
			for (int i = 0; i < this.objectTypes.Length; i++) 
			{
        string prefix = this.defaultPrefixes[i];
        names.Add(GetDefaultObjectName(GetSql(this.objectTypes[i], selectedDatabase, prefix), connectionSupport, database, prefix));
			}
			return names;
		}
			
		private void LoadDefaultNames()
		{
			ArrayList names = null;
			// When the root node is selected, so that selectedDatabase equals its text, no queries
			// run and every Tag becomes empty. Otherwise names[i] goes to item i, relying on the
			// list order matching objectTypes.
			if (this.selectedDatabase != this.tvLocation.Nodes[0].Text)
				names = this.LoadDefaultNames(this.selectedDatabase);
			for (int i = 0; i < this.lvObjectType.Items.Count; i++) 
			{
				if (names != null)
					this.lvObjectType.Items[i].Tag = names[i];
				else
					this.lvObjectType.Items[i].Tag = "";
			}
		}

		protected virtual void UpdateControlsState()
		{
      // Name entry needs a chosen type, a database node rather than the root (the only node
      // without a parent), and firstEntry cleared; Create also needs non-empty text.
      this.lbName.Enabled = this.lvObjectType.SelectedItems.Count > 0 && this.tvLocation.SelectedNode.Parent != null && !this.firstEntry;
			this.edName.Enabled = this.lbName.Enabled;
			this.btCreate.Enabled = this.lbName.Enabled && this.edName.Text != "";
		}

		/// <summary>
		/// Returns false if GetSqlUnique's query yields any row, showing a warning, or if it
		/// throws, showing the error; true only when it returns no rows. A type and a node must be
		/// selected.
		/// </summary>
		private bool ValidateObjectExists()
		{
			ServiceManager.Wait.Start();
			IDataReader dr = null;
			try 
			{
				string name = this.edName.Text.ToLower();
				string sql = this.GetSqlUnique(this.lvObjectType.SelectedItems[0].Text, this.tvLocation.SelectedNode.Text, name);
				dr = QueryHelper.ExecuteReader(this.connectionSupport, sql);
				while (dr.Read())
				{
					ServiceManager.Messages.ShowWarning(this, SR.ObjectExists, this.lvObjectType.SelectedItems[0].Text, this.edName.Text);
					return false; 
				}
				return true; 
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
				return false;
			}
			finally
			{
				if (dr != null)
					dr.Close();
				ServiceManager.Wait.Stop();
			}
		}

		protected virtual string GetSql(string objectType, string databaseName, string prefix)
		{
			return null;
		}

		protected virtual string GetSqlUnique(string objectType, string databaseName, string objectName)
		{
			return null;
		}

		protected virtual bool CanCreateNewObject()
		{
			return true;
		}

		/// <summary>
		/// Unless requiresNoNameValidation is set, an unquoted name goes through the converter's
		/// Validate and any quotes are then removed; writing the result back to the box raises
		/// TextChanged.
		/// </summary>
		protected virtual void ValidateName()
		{
			SchemaObjectNameConverter nameConverter = (SchemaObjectNameConverter)connectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
			string validName = this.edName.Text;
      
			if (!this.requiresNoNameValidation) 
			{
				if (!nameConverter.IsQuoted(validName))
					validName = nameConverter.Validate(validName, ValidateOptions.ReturnIfDoublePart|ValidateOptions.GetMaxLenEachPart|ValidateOptions.ReturnIfUpperCase);
				if (nameConverter.IsQuoted(validName)) 
					validName = nameConverter.ClearQuotes(validName);
			} 
      
			this.edName.Text = validName;
		}

		public virtual void CreateNewObject()
		{
		}

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.btCreate = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.lbLocation = new System.Windows.Forms.Label();
      this.tvLocation = new JallaRel.DbTools.Controls.CustomTreeView();
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.lvObjectType = new System.Windows.Forms.ListView();
      this.chObject = new System.Windows.Forms.ColumnHeader();
      this.lbType = new System.Windows.Forms.Label();
      this.lbName = new System.Windows.Forms.Label();
      this.edName = new System.Windows.Forms.TextBox();
      this.btHelp = new System.Windows.Forms.Button();
      this.popupMenu = new DevExpress.XtraBars.PopupMenu();
      this.miRefresh = new DevExpress.XtraBars.BarButtonItem();
      this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
      this.barManager1 = new DevExpress.XtraBars.BarManager();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
      this.SuspendLayout();
      // 
      // edName
      // 
      this.edName.Location = new System.Drawing.Point(64, 240);
      this.edName.Name = "edName";
      this.edName.Size = new System.Drawing.Size(348, 21);
      this.edName.TabIndex = 6;
      this.edName.Text = "";
      this.edName.TextChanged += new System.EventHandler(this.edName_TextChanged);
      // 
      // btCreate
      // 
      this.btCreate.FlatStyle = FlatStyle.System;
      this.btCreate.Location = new System.Drawing.Point(176, 280);
      this.btCreate.Name = "btCreate";
      this.btCreate.Size = new System.Drawing.Size(75, 25);
      this.btCreate.TabIndex = 7;
      this.btCreate.Click += new System.EventHandler(this.btCreate_Click);
      // 
      // btCancel
      // 
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.FlatStyle = FlatStyle.System;
      this.btCancel.Location = new System.Drawing.Point(256, 280);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 25);
      this.btCancel.TabIndex = 8;
      // 
      // lbLocation
      // 
      this.lbLocation.AutoSize = true;
      this.lbLocation.Location = new System.Drawing.Point(8, 8);
      this.lbLocation.Name = "lbLocation";
      this.lbLocation.Size = new System.Drawing.Size(50, 14);
      this.lbLocation.TabIndex = 1;
      // 
      // tvLocation
      // 
      this.tvLocation.ImageList = this.imageList;
      this.tvLocation.Location = new System.Drawing.Point(8, 28);
      this.tvLocation.Name = "tvLocation";
      this.tvLocation.Nodes.AddRange(new Crownwood.DotNetMagic.Controls.Node[]{new Crownwood.DotNetMagic.Controls.Node("")});
      this.tvLocation.Size = new System.Drawing.Size(200, 196);
      this.tvLocation.TabIndex = 2;
      this.tvLocation.AfterSelect += new Crownwood.DotNetMagic.Controls.NodeEventHandler(this.tvLocation_AfterSelect);
      this.tvLocation.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tvLocation_MouseUp);
      this.tvLocation.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvLocation_KeyDown);
      this.tvLocation.VisibleChanged += new System.EventHandler(this.tvLocation_VisibleChanged);
      // 
      // imageList
      // 
      this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
      this.imageList.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList.TransparentColor = System.Drawing.Color.Magenta;
      // 
      // lvObjectType
      // 
      this.lvObjectType.Columns.AddRange(new System.Windows.Forms.ColumnHeader[]{this.chObject});
      this.lvObjectType.HeaderStyle = ColumnHeaderStyle.None;
      this.lvObjectType.HideSelection = false;
      this.lvObjectType.Location = new System.Drawing.Point(212, 28);
      this.lvObjectType.MultiSelect = false;
      this.lvObjectType.Name = "lvObjectType";
      this.lvObjectType.Size = new System.Drawing.Size(200, 196);
      this.lvObjectType.SmallImageList = this.imageList;
      this.lvObjectType.TabIndex = 4;
      this.lvObjectType.View = System.Windows.Forms.View.Details;
      this.lvObjectType.SelectedIndexChanged += new System.EventHandler(this.lvObjectType_SelectedIndexChanged);
      this.lvObjectType.DoubleClick += new System.EventHandler(this.lvObjectType_DoubleClick);
      // 
      // chObject
      // 
      this.chObject.Width = 176;
      // 
      // lbType
      // 
      this.lbType.AutoSize = true;
      this.lbType.Location = new System.Drawing.Point(212, 8);
      this.lbType.Name = "lbType";
      this.lbType.Size = new System.Drawing.Size(33, 14);
      this.lbType.TabIndex = 3;
      // 
      // lbName
      // 
      this.lbName.AutoSize = true;
      this.lbName.Location = new System.Drawing.Point(8, 244);
      this.lbName.Name = "lbName";
      this.lbName.Size = new System.Drawing.Size(37, 14);
      this.lbName.TabIndex = 5;
      // 
      // btHelp
      // 
      this.btHelp.FlatStyle = FlatStyle.System;
      this.btHelp.Location = new System.Drawing.Point(336, 280);
      this.btHelp.Name = "btHelp";
      this.btHelp.Size = new System.Drawing.Size(75, 25);
      this.btHelp.TabIndex = 9;
      this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
      // 
      // popupMenu
      // 
      this.popupMenu.Manager = null;
      this.popupMenu.Name = "popupMenu";
      // 
      // miRefresh
      // 
      this.miRefresh.Id = -1;
      this.miRefresh.Name = "miRefresh";
      this.miRefresh.ItemClick += new ItemClickEventHandler(miRefresh_ItemClick);
      // 
      // barAndDockingController1
      // 
      this.barAndDockingController1.PropertiesBar.AllowLinkLighting = false;
      this.barAndDockingController1.PropertiesBar.ScaleIcons = false;
      this.barAndDockingController1.LookAndFeel.UseDefaultLookAndFeel = false;
      this.barAndDockingController1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      // 
      // barManager1
      // 
      this.barManager1.AllowQuickCustomization = false;
      this.barManager1.AllowCustomization = false;
      this.barManager1.AllowShowToolbarsPopup = false;
      this.barManager1.Controller = this.barAndDockingController1;
      this.barManager1.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
      this.barManager1.Form = this;
      // 
      // NewObjectForm
      // 
      this.AutoScroll = false;
      this.AcceptButton = this.btCreate;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(420, 315);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.btHelp,
                                                                  this.edName,
                                                                  this.lvObjectType,
                                                                  this.tvLocation,
                                                                  this.btCancel,
                                                                  this.btCreate,
                                                                  this.lbName,
                                                                  this.lbType,
                                                                  this.lbLocation});
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "NewObjectForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    private void InitializeStrValues()
    {
      this.btCancel.Text = CommonRes.CommonRes.NewObjectForm_btCancelText;
      this.lbLocation.Text = CommonRes.CommonRes.NewObjectForm_lbLocationText;
      this.chObject.Text = CommonRes.CommonRes.NewObjectForm_chObjectText;
      this.lbType.Text = CommonRes.CommonRes.NewObjectForm_lbTypeText;
      this.lbName.Text = CommonRes.CommonRes.NewObjectForm_lbNameText;
      this.btHelp.Text = CommonRes.CommonRes.NewObjectForm_btHelpText;
      this.miRefresh.Caption = CommonRes.CommonRes.NewObjectForm_miRefreshCaption;
			
      this.Text = CommonRes.CommonRes.NewObjectForm_Text;
    }

    #region Event Handler
    /// <summary>
    /// Stopping and then starting the timer restarts its 300 ms count, so several quick selections
    /// cause only one reload of default names.
    /// </summary>
    private void tvLocation_AfterSelect(Crownwood.DotNetMagic.Controls.TreeControl sender, Crownwood.DotNetMagic.Controls.NodeEventArgs args)
    {
      UpdateControlsState();

      this.selectedDatabase = tvLocation.SelectedNode.Text;

      if (this.applyDefaultName)
      {
        timer.Enabled = false;
        timer.Enabled = true;
      }
    }

    private void lvObjectType_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      UpdateControlsState();

      // Copying the Tag keeps applyDefaultName set, because TextChanged then finds the text equal
      // to that same Tag.
      if (this.applyDefaultName && lvObjectType.SelectedItems.Count > 0)
        edName.Text = ((string)lvObjectType.SelectedItems[0].Tag);

    }

    private void lvObjectType_DoubleClick(object sender, System.EventArgs e)
    {
      if (this.btCreate.Enabled)
        btCreate_Click(null, EventArgs.Empty);
    }

    private void edName_TextChanged(object sender, System.EventArgs e) 
    {
      // This assumes a type is selected. Any text other than the selected type's default stops
      // default names from being applied; a default not loaded yet (no Tag) shows as the empty box.
      if (this.edName.Text != ((string)this.lvObjectType.SelectedItems[0].Tag ?? ""))
        this.applyDefaultName = false;

      UpdateControlsState();
    }

    /// <summary>
    /// Order matters: uniqueness is checked on the text as typed, then ValidateName rewrites it,
    /// then CanCreateNewObject decides; DialogResult.None keeps the dialog open.
    /// </summary>
    private void btCreate_Click(object sender, System.EventArgs e) 
    {
      if (ValidateObjectExists())
      {
        ValidateName();
      	this.DialogResult = CanCreateNewObject() ? DialogResult.OK : DialogResult.None;
      }
    }

    private void btHelp_Click(object sender, System.EventArgs e)
    {
      ShowHelp();
    }

    /// <summary>
    /// Disabling first makes each restart fire only once. Errors from the name queries are shown
    /// instead of escaping the timer event.
    /// </summary>
    private void tick(object sender, EventArgs e)
    {
      timer.Enabled = false;
      try 
      {
        if (this.applyDefaultName)
        {
          this.LoadDefaultNames();
          if (this.lvObjectType.SelectedItems.Count > 0)
            ((TextBox)this.edName).Text = ((string)this.lvObjectType.SelectedItems[0].Tag);
        }
      } 
      catch (Exception ex) 
      {
        ServiceManager.Messages.ShowError(this, ex);
      }

      // The first tick lifts the initial lock on the name controls, whether or not the names
      // loaded.
      if (this.firstEntry)
      {
        this.firstEntry = false;
        UpdateControlsState();
      }
    }

    private void miRefresh_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Unlike the first load, a refresh does not fall back to the first database when the current
      // one is not found.
      this.LoadNodes(false, selectedDatabase);
    }

		/// <summary>
		/// A right-click selects the node under the cursor before the refresh menu opens; clicks on
		/// empty space open nothing.
		/// </summary>
		private void tvLocation_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				Crownwood.DotNetMagic.Controls.Node node = this.tvLocation.GetNodeAt(e.X, e.Y);
				if (node != null) 
				{
					this.tvLocation.SelectedNode = node;
					((PopupMenu)this.popupMenu).ShowPopup(tvLocation.PointToScreen(new Point(e.X, e.Y)));
				}
			}
		}

    private void tvLocation_KeyDown(object sender, KeyEventArgs e)
    {
      // Ctrl+R and F5 run the same reload as the Refresh menu item.
      if ((e.Control && e.KeyCode == Keys.R) || e.KeyCode == Keys.F5)
        this.LoadNodes(false, selectedDatabase);
    }

    /// <summary>
    /// Rebuilds the database nodes under the root. selectedDatabase is reset to empty and set only
    /// when a node's text equals database; on first load it falls back to the first database, and
    /// if still nothing is selected the root is. The finally block ends tree updating and the wait
    /// indicator even if listing fails.
    /// </summary>
    private void LoadNodes(bool setsDefaultIndex, string database)
    {
      ServiceManager.Wait.Start();
      tvLocation.BeginUpdate();
      try 
      {
        Crownwood.DotNetMagic.Controls.Node root = this.tvLocation.Nodes[0];
        InitRootNode(root);
        root.Nodes.Clear();
				
        int imageIndex = imageList.Images.Add(ServiceManager.ImageRepository.GetImage(1), Color.Fuchsia);

        selectedDatabase = "";
        Crownwood.DotNetMagic.Controls.Node node;
        string[] databaseNames = ((DataConnectionSupport)this.connectionSupport).GetDatabaseNames(!setsDefaultIndex);
        for (int i = 0; i < databaseNames.Length; i++) 
        {
          node = root.Nodes.Add(new Crownwood.DotNetMagic.Controls.Node(databaseNames[i]));
          node.ImageIndex = imageIndex;
          node.SelectedImageIndex = imageIndex;
          if (node.Text == database) 
          {
            this.tvLocation.SelectedNode = node;
            selectedDatabase = database;
          }
        }

        if (setsDefaultIndex && selectedDatabase == "" && root.FirstNode != null) 
        {
          selectedDatabase = root.FirstNode.Text;
					this.tvLocation.SelectedNode = root.FirstNode;
        }
				
        if (this.tvLocation.SelectedNode == null)
          this.tvLocation.SelectedNode = root;
      }
      finally
      {
        tvLocation.ExpandAll();
        tvLocation.EndUpdate();
        ServiceManager.Wait.Stop();
      }
    }

    private void tvLocation_VisibleChanged(object sender, EventArgs e)
    {
      if (this.tvLocation.Visible) 
      {
        // Setting the width to 8 and back forces the tree through two resizes each time it becomes
        // visible.
        int savedWidth = this.tvLocation.Width;
        this.tvLocation.Width = 8;
        this.tvLocation.Width = savedWidth;
      }
    }
    #endregion
  }
}
