/*
 * Edits an Oracle cluster by reusing the table editor and trimming it. The constructor drops the
 * index, constraint and partition tabs, and the AddTab override keeps them out and puts the
 * cluster tab second. Adding or editing an index goes through ModifyCluster, which switches to the
 * cluster options page and opens its index editor. Columns can be added or dropped only before the
 * cluster exists, and a hash cluster loses its index just before changes are applied.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

internal class OracleClusterEditor : OracleTableEditor
{
	private OracleCluster Cluster						{ get { return localObject as OracleCluster; } }
	private Crownwood.DotNetMagic.Controls.TabPage tpCluster;

	public OracleClusterEditor()
	{
		InitializeComponent();
		InitializeResources();

		// InitializeComponent has already appended the cluster tab, so it is removed and added
		// again through the AddTab override, which inserts it at position 1, right after General.
		RemoveTab(tpCluster);
		AddTab(tpCluster);
		RemoveTab(tpIndexes);
		RemoveTab(tpConstraints);
		RemoveTab(PartitionPage);
		tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(34);
		tpGeneral.Tag = OracleHelpKeywords.ClusterGeneralKeyword;
		tpCluster.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
		tpCluster.Tag = OracleHelpKeywords.ClusterAdvancedKeyword;
		editorPages.Add(tpCluster, typeof(ClusterOptionsPage));
		noColumnsText = EditorMessages.NoCreateColumn();
		tableMenuName = EditorMessages.DatabaseCreateCluster();
		identForComment = 0;
		objectCreated = EditorMessages.ClusterCreated();
		objectAltered = EditorMessages.ClusterAltered();
	}

	/// <summary>
	/// Allows at most one index, and none for a hash cluster; editing needs that one index to
	/// exist.
	/// </summary>
	protected override bool CanAddIndex	{ get	{ return base.CanAddIndex && !Cluster.IsHash && Cluster.Indexes.Count == 0; } }
	protected override bool CanEditIndex	{ get	{ return Cluster.Indexes.Count > 0; } }

	protected override bool CanAddColumn()
	{
		return localObject.IsNotCreated && base.CanAddColumn();
	}
	protected override bool CanDropColumn()
	{
		return localObject.IsNotCreated && base.CanDropColumn();
	}
	protected override void ModifyIndex()		{ ModifyCluster(false);		}
	protected override void AddIndex()	{ ModifyCluster(true);		}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		// The label and grid move up 28 pixels and the grid grows by the same amount, so its
		// bottom edge stays where it was.
		lbColumns.Top -= 28;
		dgColumns.Top -= 28;
		dgColumns.Height += 28;
	}

	public override void RefreshColumns()
	{
		base.RefreshColumns();
		// Runs after the base rebuild so these four grid columns stay hidden whatever the base
		// refresh shows.
		dgColumnsView.Columns[colComment.ColumnName].Visible = false;
		dgColumnsView.Columns[colPrimary.ColumnName].Visible = false;
		dgColumnsView.Columns[colNullable.ColumnName].Visible = false;
		dgColumnsView.Columns[colDefault.ColumnName].Visible = false;
	}

	protected override void AddTab(Crownwood.DotNetMagic.Controls.TabPage page)
	{
		if (page == PartitionPage || page == tpIndexes || page == tpConstraints)
			return;
		if (page == tpCluster) 
			tabControl.TabPages.Insert(1, page);
		else
			base.AddTab(page);
	}

	protected override void BeforeApplyChanges()
	{
		base.BeforeApplyChanges();
		// A hash cluster keeps no index, so any index added before switching to hash is dropped
		// here before the changes are applied.
		if (Cluster.IsHash)
			Cluster.Indexes.Clear();
	}

	private void ModifyCluster(bool isNew)
	{
		// Switches to the cluster tab first, then has its options page open the index editor: for
		// a new index when isNew is true, otherwise for the existing one.
		OnTabPageChanged(tpCluster);
		((ClusterOptionsPage)editorPages[tpCluster]).ShowIndexEditor(isNew);
	}

	#region Component Designer generated code

	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.tpCluster = new Crownwood.DotNetMagic.Controls.TabPage();
		this.tpCluster.SuspendLayout();
		this.tabControl.SuspendLayout();
		// 
		// gbType
		// 
		this.TypeGroup.Visible = false;
		this.TypeGroup.Enabled = false;
		this.TypeLabel.Visible = false;
		// 
		// tpCluster
		// 
		this.tabControl.TabPages.Add(this.tpCluster);
		this.tpCluster.Size = new System.Drawing.Size(398, 269);
		this.tpCluster.TabIndex = 4;
		// 
		// lbComment
		//
		this.lbComment.Visible = false;
		this.edComment.Visible = false;
		// 
		// OracleClusterEditor
		//
		this.Name = "OracleClusterEditor";
		this.tabControl.ResumeLayout(false);
		this.tpCluster.ResumeLayout(false);
		this.ResumeLayout(false);
	}

	#endregion

	private void InitializeResources()
	{
		lbColumns.Text = ResourceStrings.ClusterEditorColumnsLabel();
		tpCluster.ToolTip = ResourceStrings.ClusterEditorAdvancedTabToolTip();
		tpCluster.Title = ResourceStrings.ClusterEditorAdvancedTabTitle();
	}
}
