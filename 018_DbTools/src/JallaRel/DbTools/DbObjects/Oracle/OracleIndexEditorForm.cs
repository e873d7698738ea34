/*
 * Edits an Oracle index on top of the shared index editor, adding bitmap, unsorted and reverse
 * options, a storage tab and a partitioning tab. LoadToControls copies the index into the controls
 * and lays them out differently for an index owned by a cluster. It also sets refreshPartitions,
 * which OnLoad reads to remove the partition tab once the form has loaded. The checkbox handlers
 * write straight to the index and uncheck options that exclude each other. The radio buttons go
 * through SetPartitionType, which adds or removes the partition tab and rewrites the index's
 * partition clause. ConfirmApplyChanges lets the partition control veto an apply.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using ServiceManager = JallaRel.DbTools.ServiceManager;
using System.Resources;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Summary description for OraIndexEditor.
	/// 
	/// </summary>
	internal class OracleIndexEditorForm : DbIndexEditorForm
	{
		/// <summary>
		/// Set by LoadToControls when the partition tab must be removed, either for a cluster index
		/// or for an unpartitioned one; OnLoad consumes it and clears it.
		/// </summary>
		private bool			refreshPartitions = false;
		private System.Windows.Forms.GroupBox gbOptions;
		private System.Windows.Forms.CheckBox chkUnsorted;
		private System.Windows.Forms.CheckBox chkReverse;
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.GroupBox gbPartition;
		private System.Windows.Forms.RadioButton rbNotPartitioned;
		private System.Windows.Forms.RadioButton rbLocal;
		private System.Windows.Forms.RadioButton rbGlobal;
		private System.Windows.Forms.Label lbPartitioning;
		private PPPage tpStorage;
        private OracleStorageOptionsControl soStorage;
		private PPPage tpPartition;
		private OraclePartitionControl pcPartitions;
		#region private members
        private CheckBox chkBitmap;
		#endregion
		#region private properties

		private OracleIndex LocalIndex
		{
			get
			{
				return (OracleIndex) localObject;
			}
		}

		private bool ClusterIndex
		{
			get
			{
				return LocalIndex.OwnerObject is OracleCluster;
			}
		}

		#endregion
		#region public methods

		/// <summary>Standard constructor for OraIndexEditor</summary>
		public OracleIndexEditorForm()
		{
			InitializeComponent();
			InitializeResources();
            soStorage.ObjectEditor = this;
            pcPartitions.ObjectEditor = this;
			imageList.Images.Add(ImageRepository.GetImage(1), System.Drawing.Color.Fuchsia);
			imageList.Images.Add(ImageRepository.GetImage(30), System.Drawing.Color.Fuchsia);
			// Estimates the label's width at 7 pixels per character. For example, a 20-character
			// label gives 140 - 96 = 44, so the group moves 44 right and narrows by 44. Local and
			// Global move 44 left inside it, so they keep their place on the form.
			int addSpace = lbPartitioning.Text.Length * 7 - gbPartition.Left;
			if (addSpace > 0 && !WinUtils.SystemHasLargeFonts)
			{
				gbPartition.Width -= addSpace;
				gbPartition.Left += addSpace;
				rbLocal.Left -= addSpace;
				rbGlobal.Left -= addSpace;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		protected override void LoadToControls()
		{
			base.LoadToControls();
			refreshPartitions = false;
			// For a cluster index, the options, the unique box and the partitioning group are
			// hidden, and the column list takes over the freed space.
			if (ClusterIndex)
			{
				HelpKeyword = HelpKeywords.IndexEditorClusterGeneral;
				gbOptions.Enabled = gbOptions.Visible = chkUnique.Enabled = chkUnique.Visible = false;
				refreshPartitions = true;
				gbPartition.Enabled = gbPartition.Visible = lbPartitioning.Enabled = false;
				icColumns.Top -= 32;
				icColumns.Height += 80;
				//On first show for cluster index, add initial columns from index table
				if (localObject.IsNotCreated) 
				{
					LocalIndex.Columns.Clear();
					// Columns are copied from the owner only when the owner has no indexes yet, or
					// this index is already in its list.
					if (((DbTable) LocalIndex.OwnerObject).Indexes.Count == 0 || ((DbTable) LocalIndex.OwnerObject).Indexes.IndexOf(DbObject) >= 0)
						foreach (IDbObject col in ((IDbTable) LocalIndex.OwnerObject).Columns)
							LocalIndex.Columns.Add(col);
					icColumns.Index = LocalIndex;
				}
			}
			else
			{
				HelpKeyword = HelpKeywords.IndexEditorGeneral;
				//Set additional space for OraIndex
				tabControl.Height += 100;
				chkUnique.Top += 100;
				icColumns.Height += 100;
				gbOptions.Top += 100;
				ClientSize = new Size(ClientSize.Width, ClientSize.Height + 100);
				pcPartitions.PartitionClause = LocalIndex.PartitionClause;
				// Local partitioning is offered only when the owning table is itself partitioned.
				rbLocal.Enabled = ((IOraclePartitionedObject) LocalIndex.OwnerObject).Partitioned;
				if (LocalIndex.Partitioned)
				{
					// Checking a radio button fires rbPartitioned_CheckedChanged, so this also
					// runs SetPartitionType. A stored local index falls back to Global if Local is
					// disabled.
					if (LocalIndex.Local && rbLocal.Enabled)
						rbLocal.Checked = true;
					else
						rbGlobal.Checked = true;
					if (!LocalIndex.IsNotCreated)
						rbLocal.Enabled = false;
				}
				else
					refreshPartitions = true;
				// Once the index exists, its partitioning can no longer be changed.
				if (!LocalIndex.IsNotCreated)
					gbPartition.Enabled = false;
			}
            soStorage.StorageOptions = LocalIndex.StorageOptions;
			// The column list can be edited only for a new, non-cluster index.
			icColumns.ReadOnly = !DbObject.IsNotCreated || ClusterIndex;
			chkBitmap.Checked = LocalIndex.IsBitmap;
			chkReverse.Checked = LocalIndex.Reverse;
			chkUnsorted.Checked = LocalIndex.Unsorted;
			//Set control to disable after index is create
			if (!DbObject.IsNotCreated)
			{
				chkUnique.Enabled = false;
				chkBitmap.Enabled = false;
				chkUnsorted.Checked = false;
				chkUnsorted.Enabled = false;
			}
			// Servers numbered below 80000 get neither bitmap nor reverse, and
			// chkBitmap_CheckedChanged keeps reverse disabled on them.
			if (LocalIndex.ConnectionSupport.ServerVersionNumber < 80000)
			{
				chkBitmap.Enabled = false;
				chkReverse.Enabled = false;
			}
			// An existing index with no columns can still be confirmed, but its name is locked.
			if (!DbObject.IsNotCreated && LocalIndex.Columns.Count == 0)
			{
				btOK.Enabled = true;
				edIndexName.ReadOnly = true;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// The tab is removed only after the base load, because LoadToControls runs before the
			// form is shown.
			if (refreshPartitions)
			{
				refreshPartitions = false;
				ShowTabPage(tpPartition);
			}
		}

		protected override bool ConfirmApplyChanges()
		{
			string partitionError;
			// A non-empty error message stops the apply and shows the partition tab, so the base
			// confirmation is never reached.
			partitionError = pcPartitions.BeforeApplyChanges();
			if (!MiscUtils.IsEmpty(partitionError))
			{
				tabControl.SelectedTab = tpPartition;
				Messages.ShowWarning(this, partitionError);
				return false;
			}
			return base.ConfirmApplyChanges();
		}
		
		#endregion
		#region Windows Form Designer generated code

		private void ShowTabPage(PPPage page)
		{
			// Removes the page if it is present, then puts back the control that had focus before
			// the removal.
			if (!tabControl.TabPages.Contains(page)) return;
			Control activeControl = this.ActiveControl;
			tabControl.TabPages.Remove(page);
			this.ActiveControl = activeControl;
		}

		private void SetPartitionType()
		{
			// Not partitioned removes the partition tab. Any other choice makes sure the tab is
			// present before the clause is edited.
			if (rbNotPartitioned.Checked)
			{
				ShowTabPage(tpPartition);
				LocalIndex.Partitioned = false;
				return;
			}
			if (!tabControl.TabPages.Contains(tpPartition))
				tabControl.TabPages.Add(tpPartition);
			if (rbLocal.Checked)
			{
				LocalIndex.Local = true;
				// Loads the owner's partition clause from the database if the owner already
				// exists. The index clause is then synced with the table's structure if the index
				// already has partitioning, or copied from the table otherwise.
				if (!LocalIndex.OwnerObject.IsNotCreated)
					LocalIndex.OwnerObject.PartialDescribe(false, "PartitionClause");
				if (LocalIndex.Partitioned || LocalIndex.PartitionClause.PartitionType != PartitionType.ptNone)
					LocalIndex.PartitionClause.SyncronizeStructureWith(((OracleTable) LocalIndex.OwnerObject).PartitionClause);
				else
					((OracleTable) LocalIndex.OwnerObject).PartitionClause.CopyTo(LocalIndex.PartitionClause, (IOraclePartitionedObject) LocalIndex);
			}
			else
			{
				// A global index keeps no subpartitioning or template.
				LocalIndex.Local = false;
				OraclePartitionClause cl = LocalIndex.PartitionClause;
				cl.SubPartitionType = PartitionType.ptNone;
				cl.SubPartitionColumns.Clear();
				cl.Template.Clear();
				// Any scheme other than range, or hash where supported, is reset to none, so the
				// user picks the global scheme again.
				if (!(cl.PartitionType == PartitionType.ptByRange ||
					(cl.PartitionType == PartitionType.ptByHash && cl.ConnectionSupport.IsSupported("SupportsGlobalIndexHash"))))
				{
					cl.Clear();
					cl.PartitionType = PartitionType.ptNone;
				}
			}
			// Both local and global mark the index as partitioned, and the control reloads from
			// the updated clause.
			LocalIndex.Partitioned = true;
			pcPartitions.LoadToControls();
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resmgr = new System.Resources.ResourceManager(typeof(OracleIndexEditorForm));
			this.tpStorage = new PPPage();
			this.tpPartition = new PPPage();
			this.soStorage = new OracleStorageOptionsControl();
			this.pcPartitions = new OraclePartitionControl();
			this.chkBitmap = new System.Windows.Forms.CheckBox();
			this.chkUnsorted = new System.Windows.Forms.CheckBox();
			this.chkReverse = new System.Windows.Forms.CheckBox();
			this.gbOptions = new System.Windows.Forms.GroupBox();
			this.rbNotPartitioned = new System.Windows.Forms.RadioButton();
			this.rbLocal = new System.Windows.Forms.RadioButton();
			this.rbGlobal = new System.Windows.Forms.RadioButton();
			this.gbPartition = new System.Windows.Forms.GroupBox();
			this.lbPartitioning = new System.Windows.Forms.Label();
			this.tabControl.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.tpStorage.SuspendLayout();
			this.gbOptions.SuspendLayout();
			this.gbPartition.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.Office2003;
			this.tabControl.BoldSelectedPage = false;
			this.tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.ShowAlways;
			this.tabControl.ShowArrows = false;
			this.tabControl.ShowClose = false;
			this.tabControl.ShrinkPagesToFit = false;
			this.tabControl.Size = new System.Drawing.Size(430, 313);
			this.tabControl.TabPages.AddRange(new PPPage[] {
																							  this.tpStorage,
																							  this.tpPartition});
			this.tabControl.Visible = true;
			this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.TabControl.SelectTabHandler(this.tabControl_SelectionChanged);
			// 
			// tpGeneral
			// 
			this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.gbOptions,
																					this.gbPartition,
																					this.lbPartitioning});
			this.tpGeneral.Location = new System.Drawing.Point(0, 25);
			this.tpGeneral.Size = new System.Drawing.Size(430, 288);
			this.tpGeneral.Visible = true;
			// 
			// chkUnique
			// 
			this.chkUnique.Location = new System.Drawing.Point(16, 255);
			this.chkUnique.TabIndex = 8;
			this.chkUnique.Visible = true;
			this.chkUnique.CheckedChanged += new System.EventHandler(this.chkUnique_CheckedChanged);
			// 
			// lbIndexName
			// 
			this.lbIndexName.Visible = true;
			// 
			// edIndexName
			// 
			this.edIndexName.Size = new System.Drawing.Size(324, 21);
			this.edIndexName.Visible = true;
			// 
			// icColumns
			// 
			this.icColumns.Location = new System.Drawing.Point(8, 72);
			this.icColumns.Size = new System.Drawing.Size(412, 157);
			this.icColumns.Visible = true;
			this.icColumns.TabIndex = 4;
			// 
			// btHelp
			// 
			this.btHelp.Location = new System.Drawing.Point(346, 319);
			this.btHelp.Visible = true;
			// 
			// btCancel
			// 
			this.btCancel.Location = new System.Drawing.Point(266, 319);
			this.btCancel.Visible = true;
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(186, 319);
			this.btOK.Visible = true;
			// 
			// tpStorage
			// 
			this.tpStorage.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.soStorage});
			this.tpStorage.ImageIndex = 1;
			this.tpStorage.InactiveBackColor = System.Drawing.Color.Empty;
			this.tpStorage.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.tpStorage.InactiveTextColor = System.Drawing.Color.Empty;
			this.tpStorage.Location = new System.Drawing.Point(0, 25);
			this.tpStorage.Name = "tpStorage";
			this.tpStorage.SelectBackColor = System.Drawing.Color.Empty;
			this.tpStorage.Selected = false;
			this.tpStorage.SelectTextBackColor = System.Drawing.Color.Empty;
			this.tpStorage.SelectTextColor = System.Drawing.Color.Empty;
			this.tpStorage.Size = new System.Drawing.Size(430, 298);
			this.tpStorage.TabIndex = 1;
			// 
			// soStorage
			// 
			this.soStorage.Location = new System.Drawing.Point(0, 5);
			this.soStorage.Name = "soStorage";
			this.soStorage.ObjectEditor = null;
			this.soStorage.Size = new System.Drawing.Size(430, 272);
			this.soStorage.StorageOptions = null;
			this.soStorage.TabIndex = 0;
			// 
			// tpPartition
			// 
			this.tpPartition.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.pcPartitions});
			this.tpPartition.ImageIndex = 2;
			this.tpPartition.InactiveBackColor = System.Drawing.Color.Empty;
			this.tpPartition.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.tpPartition.InactiveTextColor = System.Drawing.Color.Empty;
			this.tpPartition.Location = new System.Drawing.Point(0, 25);
			this.tpPartition.Name = "tpPartition";
			this.tpPartition.SelectBackColor = System.Drawing.Color.Empty;
			this.tpPartition.Selected = false;
			this.tpPartition.SelectTextBackColor = System.Drawing.Color.Empty;
			this.tpPartition.SelectTextColor = System.Drawing.Color.Empty;
			this.tpPartition.Size = new System.Drawing.Size(430, 298);
			this.tpPartition.TabIndex = 2;
			// 
			// pcPartitions
			// 
			this.pcPartitions.Location = new System.Drawing.Point(0, 5);
			this.pcPartitions.Name = "pcPartitions";
			this.pcPartitions.ObjectEditor = null;
			this.pcPartitions.Size = new System.Drawing.Size(430, 272);
			this.pcPartitions.PartitionClause = null;
			this.pcPartitions.TabIndex = 0;
			// 
			// chkBitmap
			// 
			this.chkBitmap.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBitmap.Location = new System.Drawing.Point(116, 23);
			this.chkBitmap.Name = "chkBitmap";
			this.chkBitmap.Size = new System.Drawing.Size(98, 17);
			this.chkBitmap.TabIndex = 9;
			this.chkBitmap.CheckedChanged += new System.EventHandler(this.chkBitmap_CheckedChanged);
			// 
			// chkUnsorted
			// 
			this.chkUnsorted.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkUnsorted.Location = new System.Drawing.Point(216, 24);
			this.chkUnsorted.Name = "chkUnsorted";
			this.chkUnsorted.Size = new System.Drawing.Size(100, 16);
			this.chkUnsorted.TabIndex = 10;
			this.chkUnsorted.CheckedChanged += new System.EventHandler(this.chkUnsorted_CheckedChanged);
			// 
			// chkReverse
			// 
			this.chkReverse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkReverse.Location = new System.Drawing.Point(328, 23);
			this.chkReverse.Name = "chkReverse";
			this.chkReverse.Size = new System.Drawing.Size(80, 16);
			this.chkReverse.TabIndex = 11;
			this.chkReverse.CheckedChanged += new System.EventHandler(this.chkReverse_CheckedChanged);
			// 
			// gbOptions
			// 
			this.gbOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.chkReverse,
																					this.chkUnsorted,
																					this.chkBitmap});
			this.gbOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbOptions.Location = new System.Drawing.Point(8, 232);
			this.gbOptions.Name = "gbOptions";
			this.gbOptions.Size = new System.Drawing.Size(412, 48);
			this.gbOptions.TabIndex = 12;
			this.gbOptions.TabStop = false;
			// 
			// rbNotPartitioned
			// 
			this.rbNotPartitioned.Checked = true;
			this.rbNotPartitioned.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbNotPartitioned.Location = new System.Drawing.Point(26, 12);
			this.rbNotPartitioned.Name = "rbNotPartitioned";
			this.rbNotPartitioned.Size = new System.Drawing.Size(80, 16);
			this.rbNotPartitioned.CheckedChanged += new System.EventHandler(this.rbPartitioned_CheckedChanged);
			// 
			// rbLocal
			// 
			this.rbLocal.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbLocal.Location = new System.Drawing.Point(126, 12);
			this.rbLocal.Name = "rbLocal";
			this.rbLocal.Size = new System.Drawing.Size(80, 16);
			this.rbLocal.CheckedChanged += new System.EventHandler(this.rbPartitioned_CheckedChanged);
			// 
			// rbGlobal
			// 
			this.rbGlobal.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbGlobal.Location = new System.Drawing.Point(228, 12);
			this.rbGlobal.Name = "chkReverse";
			this.rbGlobal.Size = new System.Drawing.Size(80, 16);
			this.rbGlobal.CheckedChanged += new System.EventHandler(this.rbPartitioned_CheckedChanged);
			// 
			// gbPartition
			// 
			this.gbPartition.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.rbNotPartitioned,
																					  this.rbLocal,
																					  this.rbGlobal});
			this.gbPartition.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbPartition.Location = new System.Drawing.Point(96, 32);
			this.gbPartition.Name = "gbPartition";
			this.gbPartition.Size = new System.Drawing.Size(324, 32);
			this.gbPartition.TabIndex = 3;
			this.gbPartition.TabStop = true;
			// 
			// lbPartitioning
			// 
			this.lbPartitioning.Name = "lbPartitioning";
			this.lbPartitioning.Location = new System.Drawing.Point(8, 43);
			this.lbPartitioning.AutoSize = true;
			this.lbPartitioning.TabIndex = 2;
			// 
			// OracleIndexEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(430, 351);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btHelp,
																		  this.btCancel,
																		  this.btOK,
																		  this.tabControl});
			this.Name = "OracleIndexEditorForm";
			this.tabControl.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.tpStorage.ResumeLayout(false);
			this.gbOptions.ResumeLayout(false);
			this.gbPartition.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void InitializeResources()
		{
			tpPartition.Title = OracleObjectEditorsRes.OracleIndexEditorForm_tpPartitionsTitle;
			rbNotPartitioned.Text = OracleObjectEditorsRes.OracleIndexEditorForm_rbNotPartitionedText;
			rbLocal.Text = OracleObjectEditorsRes.OracleIndexEditorForm_rbLocalText;
			rbGlobal.Text = OracleObjectEditorsRes.OracleIndexEditorForm_rbGlobalText;
			lbPartitioning.Text = OracleObjectEditorsRes.OracleIndexEditorForm_lbPartitioningText;
			tpStorage.Title = OracleObjectEditorsRes.OracleIndexEditorForm_tpStorageTitle;
			tpStorage.ToolTip = OracleObjectEditorsRes.OracleIndexEditorForm_tpStorageToolTip;
			chkBitmap.Text = OracleObjectEditorsRes.OracleIndexEditorForm_chkBitmapText;
			chkUnsorted.Text = OracleObjectEditorsRes.OracleIndexEditorForm_chkUnsortedText;
			chkReverse.Text = OracleObjectEditorsRes.OracleIndexEditorForm_chkReverseText;
			gbOptions.Text = OracleObjectEditorsRes.OracleIndexEditorForm_gbOptionsText;
		}

		#endregion

		private void tabControl_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl tControl, PPPage oldPage, PPPage newPage)
		{
			// Chooses the help keyword from the selected tab; any tab other than general or
			// partition counts as storage.
			if (tabControl.SelectedTab == tpGeneral)
			{
				if (localObject != null && localObject.OwnerObject is OracleCluster)
					HelpKeyword = HelpKeywords.IndexEditorClusterGeneral;
				else
					HelpKeyword = HelpKeywords.IndexEditorGeneral;
			}
			else if (tabControl.SelectedTab == tpPartition)
				HelpKeyword = HelpKeywords.IndexEditorPartitioning;
			else 
				HelpKeyword = HelpKeywords.IndexEditorStorage;
		}

		private void chkUnique_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unique and bitmap exclude each other.
			if (chkUnique.Checked)
				this.chkBitmap.Checked = false;
		}

		private void chkBitmap_CheckedChanged(object sender, System.EventArgs e)
		{
			// Bitmap clears unique, unsorted and reverse. Unsorted stays enabled only for a new,
			// non-bitmap index.
			LocalIndex.IsBitmap = chkBitmap.Checked;
			if (LocalIndex.IsBitmap)
			{
				chkUnique.Checked = false;
				chkUnsorted.Checked = false;
				chkReverse.Checked = false;
			}
			chkUnsorted.Enabled = DbObject.IsNotCreated && !LocalIndex.IsBitmap;
			if (LocalIndex.ConnectionSupport.ServerVersionNumber >= 80000)
				chkReverse.Enabled = !LocalIndex.IsBitmap;
		}

		private void chkUnsorted_CheckedChanged(object sender, System.EventArgs e)
		{
			LocalIndex.Unsorted = chkUnsorted.Checked;
			// Unsorted and reverse exclude each other, and each handler clears the other box.
			if (LocalIndex.Unsorted)
				this.chkReverse.Checked = false;
		}

		private void chkReverse_CheckedChanged(object sender, System.EventArgs e)
		{
			LocalIndex.Reverse = chkReverse.Checked;
			if (LocalIndex.Reverse)
				this.chkUnsorted.Checked = false;
		}

		private void rbPartitioned_CheckedChanged(object sender, System.EventArgs e)
		{
			// CheckedChanged fires for the button being unchecked and for the one being checked.
			// Acting only on the checked one runs SetPartitionType once per switch.
			if (((RadioButton) sender).Checked)
				SetPartitionType();
		}
	}
}
