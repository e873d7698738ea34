/*
 * Edits an Oracle table whose columns come from an object type: the user picks the type's owner
 * and name in an embedded OracleObjectNameControl set to list TYPE objects, and the columns are
 * generated from that type. Inserting, adding, moving and dropping columns are all refused, since
 * the column list follows the chosen type. LoadToControls copies owner, name and the
 * id-as-primary-key flag into the controls, and the handlers write user changes back to the
 * OracleObjectTable, each skipping while loading is set. Owner, name and the primary key box can
 * be changed only while the object is not yet created.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using ServiceManager = JallaRel.DbTools.ServiceManager;
using JallaRel.DbTools.Controls;
using JallaRel.XEditors;
using JallaRel.Data;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	// ---------------------------------------------------------------------------
    // Name: OracleObjectTableEditor
    // ---------------------------------------------------------------------------
    internal class OracleObjectTableEditor : OracleTableEditor
    {
		// ---------------------------------------------------------------------------
		// Name: OracleObjectTableEditor
		// ---------------------------------------------------------------------------
		public OracleObjectTableEditor()
        {
            // InitializeComponent creates chkPrimary and gbObjectName before the lines below touch
            // them.
            InitializeComponent();
            ResStrings();
			// Under large system fonts the check box is widened by 10 pixels.
			if (WinUtils.SystemHasLargeFonts)
			{
				chkPrimary.Width += 10;
			}

			tpStorage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1); // the storage image, as the table editor's
			tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(2); // the table image
			tpGeneral.Tag = HelpKeywords.TableEditorGeneralOt;

			// SelectionChangeCommitted is raised only for a user's selection, not when code sets
			// SelectedIndex, so LoadToControls can set the name without regenerating the columns.
			objectNameControl.cbName.SelectionChangeCommitted += new EventHandler(cbName_SelectionChangeCommited);
			objectNameControl.cbOwner.SelectedIndexChanged += new EventHandler(cbOwner_SelectedIndexChanged);
			
			checkColumnsQuantity = false;
			rbClustered.Enabled = false;
		}

		// ---------------------------------------------------------------------------
		// Name: LocalObjectTable
		// ---------------------------------------------------------------------------
		OracleObjectTable LocalObjectTable
		{
			get { return (OracleObjectTable) localObject; }
		}

		// ---------------------------------------------------------------------------
		// Name: CanInsertColumn
		// ---------------------------------------------------------------------------
		protected override bool CanInsertColumn()
		{
			return false;
		}

		// ---------------------------------------------------------------------------
		// Name: CanMoveColumn
		// ---------------------------------------------------------------------------
		protected override bool CanMoveColumn(bool down)
		{
			return false;
		}			

		// ---------------------------------------------------------------------------
		// Name: CanDropColumn
		// ---------------------------------------------------------------------------
		protected override bool CanDropColumn()
		{
			return false;
		}			

		// ---------------------------------------------------------------------------
		// Name: CanAddColumn
		// ---------------------------------------------------------------------------
		protected override bool CanAddColumn()
		{
			return false;
		}

		// ---------------------------------------------------------------------------
		// Name: NewDbConnection
		// ---------------------------------------------------------------------------
		bool NewDbConnection(DbObject dbObject)
		{
			// A new connection is assumed when either side has no connection or the logins differ;
			// the name control then needs the new connection.
			return localObject == null				
				|| localObject.ConnectionSupport == null
				|| dbObject.ConnectionSupport == null
				|| !localObject.ConnectionSupport.LoginEquivalentTo(dbObject.ConnectionSupport.ConnectionString);
		}

		// ---------------------------------------------------------------------------
		// Name: LoadToControls
		// ---------------------------------------------------------------------------
		protected override void LoadToControls(DbObject dbObject)
        {
			// Evaluated before base.LoadToControls, while localObject still refers to the object
			// loaded before.
			bool newDbConnection = NewDbConnection(dbObject);
			
			// Switching to another object clears the old name selection.
			if (LocalObject != null && LocalObject != dbObject)
				objectNameControl.cbName.SelectedIndex = -1;
			
			base.LoadToControls(dbObject);
			
			OracleObjectTable table = (dbObject as OracleObjectTable);

			// Assigning ConnectionSupport empties and refills the owner list and the queries, so
			// it is done only for a changed login.
			if (newDbConnection)
				objectNameControl.ConnectionSupport = dbObject.ConnectionSupport;
			
			if (!MiscUtils.IsEmpty(table.ObjectOwner))
			{
				// IndexOf gives -1 for an owner not in the list, which leaves no owner selected.
				objectNameControl.cbOwner.SelectedIndex = objectNameControl.cbOwner.Items.IndexOf(table.ObjectOwner);
			}
			else
			{
				// For compatibility projects when the ObjectOwner wasn't set.
				objectNameControl.cbOwner.SelectedIndex = objectNameControl.cbOwner.Items.IndexOf(table.Owner);
			}

			// An empty ObjectName leaves the name list as it is.
			if (!MiscUtils.IsEmpty(table.ObjectName))
			{
				objectNameControl.SetDefaultObjectName(table.ObjectName);
            }
            // Once the object exists in the database, owner, name and the primary key box are
            // locked.
            objectNameControl.ReadOnly = !dbObject.IsNotCreated;
            chkPrimary.Enabled = dbObject.IsNotCreated;
			chkPrimary.Checked = LocalObjectTable.IdIsPrimaryKey;
		}

        public override bool ApplyChanges()
        {
            bool result = base.ApplyChanges();
            // After changes to a document that is not new are applied, the name control is locked,
            // as LoadToControls does for created objects.
            if (!document.IsNew && !objectNameControl.ReadOnly)
                objectNameControl.ReadOnly = true;
            return result;
        }
		// ---------------------------------------------------------------------------
		// Name: BeforeApplyChanges
		// ---------------------------------------------------------------------------
		protected override void BeforeApplyChanges()
		{
			base.BeforeApplyChanges();

			// Since && binds tighter than ||, this throws when the name is empty on a table that
			// is not an OracleXmlTable, or when the owner is empty on any table; the General tab
			// is shown first so the empty fields are visible.
			if (!(LocalObjectTable is OracleXmlTable)
				&& objectNameControl.cbName.Text == String.Empty || objectNameControl.cbOwner.Text == String.Empty)
			{
				tabControl.SelectedTab = tpGeneral;
				throw new DbToolsException(DbTools.OracleSR.ObjectNameControl_OwnerAndObjectNotSelected);
			}
		}

		// ---------------------------------------------------------------------------
		// Name: OnHandleCreated
		// ---------------------------------------------------------------------------
		protected override void OnHandleCreated(System.EventArgs e)
		{
			base.OnHandleCreated (e);

			// The columns label and grid move down by the group box height plus 8, and the grid
			// shrinks by as much; with the designed height of 80 that is 88 pixels.
			lbColumns.Top += gbObjectName.Height + 8;
			dgColumns.Top += gbObjectName.Height + 8; 
			dgColumns.Height -= gbObjectName.Height + 8;
		}

		// ---------------------------------------------------------------------------
		// Name: OnResize
		// ---------------------------------------------------------------------------
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			
			// The check covers resizes raised before InitializeComponent has created the group
			// box.
			if (gbObjectName != null)
			{
				// Both lists take edName's width, the group box adds edName's left offset plus 8,
				// and chkPrimary sits 8 pixels right of the box, level with the owner list.
				int w = edName.Width;
				gbObjectName.Width = w + 8 + edName.Left;
				objectNameControl.cbName.Width = w;
				objectNameControl.cbOwner.Width = w;
				chkPrimary.Left = gbObjectName.Bounds.Right + 8;
				chkPrimary.Top = gbObjectName.Top + objectNameControl.cbOwner.Top + objectNameControl.Top;
			}
		}

		// ---------------------------------------------------------------------------
		// Name: OnNameChanged
		// ---------------------------------------------------------------------------
		protected virtual void OnNameChanged()
		{
			// While loading, values come from LoadToControls and are not written back to the
			// table.
			if (!loading)
			{
				LocalObjectTable.ObjectName = objectNameControl.cbName.Text;
				// The columns are rebuilt from the newly chosen type before the grid is refreshed
				// and the change is signalled.
				LocalObjectTable.CreateObjectColumns();
				RefreshColumns();
				OnDbObjectChanged();
			}
		}

        // ---------------------------------------------------------------------------
        // Name: InitializeComponent
        // ---------------------------------------------------------------------------
        private void InitializeComponent()
        {
			this.gbObjectName = new System.Windows.Forms.GroupBox();
			this.objectNameControl = new OracleObjectNameControl();
			chkPrimary = new CheckBox();
			this.gbObjectName.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbType
			// 
			this.lbType.TabIndex = 4;
			// 
			// gbType
			// 
			this.gbType.TabIndex = 5;
			// 
			// lbColumns
			// 
			this.lbColumns.TabIndex = 8;
			// 
			// dgColumns
			// 
			this.dgColumns.TabIndex = 9;
			// 
			// tpGeneral
			// 
			this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                this.gbObjectName});
			// 
			// gbObjectName
			// 
			this.gbObjectName.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                     this.objectNameControl});
			this.gbObjectName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbObjectName.Location = new System.Drawing.Point(8, 96);
			this.gbObjectName.Name = "gbObjectName";
			this.gbObjectName.Size = new System.Drawing.Size(384, 80);
			this.gbObjectName.TabIndex = 7;
			this.gbObjectName.TabStop = false;
			// 
			// objectNameControl
			// 
			this.objectNameControl.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.objectNameControl.Location = new System.Drawing.Point(8, 16);
			this.objectNameControl.Name = "objectNameControl";
			this.objectNameControl.ObjectType = "TYPE";
			this.objectNameControl.ShowDataTypes = false;
			this.objectNameControl.Size = new System.Drawing.Size(368, 56);            
			this.objectNameControl.TabIndex = 6;
			//
			// chkPrimary
			//
			this.chkPrimary.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkPrimary.Visible = true;
			this.chkPrimary.Name = "chkPrimary";
			this.chkPrimary.Location = new System.Drawing.Point(8 + 384 +8, 96);
			this.chkPrimary.Size = new System.Drawing.Size(200, 24);
			this.chkPrimary.CheckedChanged += new System.EventHandler(this.chkPrimary_CheckedChanged);
			// 
			// OracleObjectTableEditor
			//
			this.Name = "OracleObjectTableEditor";
			this.tpGeneral.Controls.Add(this.chkPrimary);
			this.gbObjectName.ResumeLayout(false);
			this.ResumeLayout(false);
        }
        #region labels
        // ---------------------------------------------------------------------------
        // Name: ResStrings
        // ---------------------------------------------------------------------------
        void ResStrings()
        {
			chkPrimary.Text = OracleObjectEditorsRes.OracleObjectTableEditor_chkPrimaryText;
			gbObjectName.Text = OracleObjectEditorsRes.OracleObjectTableEditor_gbObjectNameText;
        }
        #endregion labels

		// ---------------------------------------------------------------------------
		// Name: cbOwner_SelectedIndexChanged
		// ---------------------------------------------------------------------------
		void cbOwner_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Skipped while loading, so LoadToControls selecting the owner does not mark the
			// object changed.
			if (!loading)
			{
				LocalObjectTable.ObjectOwner = objectNameControl.cbOwner.Text;
				OnDbObjectChanged();
			}
		}

		// ---------------------------------------------------------------------------
		// Name: cbName_SelectionChangeCommited
		// ---------------------------------------------------------------------------
		void cbName_SelectionChangeCommited(object sender, System.EventArgs e)
		{
			try
			{
				OnNameChanged();
			}
			finally
			{
				// The finally block opens and closes the name drop-down even when OnNameChanged
				// throws.
				objectNameControl.cbName.DroppedDown = true;
				objectNameControl.cbName.DroppedDown = false;
			}
		}

		// ---------------------------------------------------------------------------
		// Name: chkPrimary_CheckedChanged
		// ---------------------------------------------------------------------------
		private void chkPrimary_CheckedChanged(object sender, EventArgs e)
		{
			// Skipped while loading, so setting Checked in LoadToControls is not written back.
			if (!loading)	
				LocalObjectTable.IdIsPrimaryKey = chkPrimary.Checked;
		}

        #region user controls
		protected GroupBox gbObjectName;
		protected CheckBox chkPrimary;
		protected OracleObjectNameControl objectNameControl;
        #endregion user controls
    }
}
