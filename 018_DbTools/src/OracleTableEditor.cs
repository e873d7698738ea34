/*
 * Edits an Oracle table, extending the generic table editor with a choice of table mode (normal,
 * index-organized or clustered) that decides which tab pages are shown. Each type radio carries
 * its TableMode in Tag, and its CheckedChanged handler calls OnTableModeChanged, which removes the
 * old mode's tabs, resets storage defaults or cluster names, adds the new mode's tabs and toggles
 * the cluster column in the grid. LoadToControls builds the same tab set from a loaded table.
 * Column row events on the Columns table are relayed to the columnRemoved and columnChanged
 * subscribers, reading the column object from row value 6. The static constructor registers
 * command handlers that act on DbTableEditor.CurrentInstance. Before apply, the owner and primary
 * key are checked and local partitioned indexes are synchronised with the table's partitioning.
 */
using System;
using System.Data;
using System.Resources;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

using TabPage = Crownwood.DotNetMagic.Controls.TabPage;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;

internal class OracleTableEditor : DbTableEditor
{
	#region auto generated event handler

	/// <summary>
	/// Raised after a row leaves the Columns table, with the column captured during RowDeleting;
	/// being private, it is reached only through AddColumnRemoved and RemoveColumnRemoved.
	/// </summary>
	private event ColumnChangedEventHandler columnRemoved;
	/// <summary>
	/// Raised for added or changed column rows, and only while loading is false.
	/// </summary>
	private event ColumnChangedEventHandler columnChanged;

	public void AddColumnRemoved(ColumnChangedEventHandler handler)
	{
		columnRemoved += handler;
	}

	public void RemoveColumnRemoved(ColumnChangedEventHandler handler)
	{
		columnRemoved -= handler;
	}

	public void AddColumnChanged(ColumnChangedEventHandler handler)
	{
		columnChanged += handler;
	}

	public void RemoveColumnChanged(ColumnChangedEventHandler handler)
	{
		columnChanged -= handler;
	}

	#endregion

	protected TabPage StoragePage;
	protected Label TypeLabel;
	protected RadioButton NormalRadio;
	protected RadioButton IotRadio;
	protected RadioButton ClusteredRadio;
	protected GroupBox TypeGroup;
	protected TabPage IotPropertiesPage;
	private TabPage ClusterPage;
	protected TabPage PartitionPage;
	/// <summary>
	/// Boolean column that InitializeComponent appends last to dtColumns; GetColumnRow fills it
	/// with whether the column has a cluster name.
	/// </summary>
	protected DataColumn ClusterColumn;
	/// <summary>
	/// Grid column bound to ClusterColumn, looked up on first use in UpdateClusterColumnField and
	/// cached here.
	/// </summary>
	private DevExpress.XtraGrid.Columns.GridColumn colText;

	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;
	/// <summary>
	/// Holds the deleted column between RowDeleting and RowDeleted, because a DataRow's values can
	/// no longer be read once it is deleted.
	/// </summary>
	private DbColumn currentColumn;
	/// <summary>
	/// Minimum width that OnResize gives TypeGroup; it grows by 20 on large-font systems so the
	/// widened group keeps its width.
	/// </summary>
	int lbTypeLeft = 315;

	/// <summary>
	/// Runs once, before the type is first used: it gets the module from the Oracle provider and
	/// registers the commands under that module's command group.
	/// </summary>
	static OracleTableEditor()
	{
		IModule module = (IModule)ServiceManager.Providers[ConfigRes.OracleProviderGuid].CreateObject("Factory");
		RegisterCommands(module, module.Info.CommandGroup);
	}

	/// <summary>
	/// In each pair, the first handler acts on the current editor and the second sets the command's
	/// Enabled and Visible flags. Constraint edit and delete and new foreign and primary keys use
	/// the document group; check and unique constraints use the given group.
	/// </summary>
	public static void RegisterCommands(ICommandTarget commandTarget, string commandGroup)
	{
		SetupUI(commandTarget);

		commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditConstraint, ConfigRes.GroupDocument,
			new CommandHandler(UpdateEditConstraintCommand), new CommandHandler(UpdateDocumentConstraintCommand));

		commandTarget.RegisterCommandHandlers(ConfigRes.CmdNewForeignKey, ConfigRes.GroupDocument,
			new CommandHandler(UpdateNewForeignKeyCommand), new CommandHandler(UpdateDbTableDocumentPropertyCommand));

		commandTarget.RegisterCommandHandlers(ConfigRes.CmdNewPrimaryKey, ConfigRes.GroupDocument,
			new CommandHandler(UpdateNewPrimaryKeyCommand), new CommandHandler(UpdateDbTablePrimaryKeyPropertyCommand));

		commandTarget.RegisterCommandHandlers(ConfigRes.CmdDeleteConstraint, ConfigRes.GroupDocument,
			new CommandHandler(UpdateDeleteConstraintCommand), new CommandHandler(UpdateDocumentConstraintCommand));

		commandTarget.RegisterCommandHandlers(OracleCommands.CmdNewCheckCnstrnt, commandGroup,
			new CommandHandler(UpdateNewCheckCnstrntCommand), new CommandHandler(UpdateDbTableDocumentPropertyCommand));

		commandTarget.RegisterCommandHandlers(OracleCommands.CmdNewUniqueKey, commandGroup,
			new CommandHandler(UpdateNewUniqueKeyCommand), new CommandHandler(UpdateDbTableDocumentPropertyCommand));
	}

	public OracleTableEditor()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
		InitializeResources();

		// Large fonts need taller radios and a wider group, or the radio texts would be clipped.
		if (WinUtils.SystemHasLargeFonts)
		{
			TypeGroup.Height += 4;
			NormalRadio.Height = IotRadio.Height = ClusteredRadio.Height = NormalRadio.Height + 3;
			IotRadio.Width += 30;
			ClusteredRadio.Width += 10;
			TypeGroup.Width += 20;
			lbTypeLeft += 20;
		}

		// Deleting captures the column before the row is gone, Deleted relays it, and Changed
		// relays edits and additions.
		dataSet.Tables["Columns"].RowDeleting += new DataRowChangeEventHandler(OnColumnRowDeleting);
		dataSet.Tables["Columns"].RowChanged += new DataRowChangeEventHandler(OnColumnsRowChanged);
		dataSet.Tables["Columns"].RowDeleted += new DataRowChangeEventHandler(OnColumnRowDeleted);

		// Each tab maps to its page editor type, and each Tag holds the help keyword for that tab.
		editorPages.Add(tpConstraints, typeof(TableConstraintsEditorPage));
		editorPages.Add(tpIndexes, typeof(IndexesEditorPage));
		editorPages.Add(StoragePage, typeof(StorageEditorPage));
		editorPages.Add(PartitionPage, typeof(PartitionClausePage));
		editorPages.Add(IotPropertiesPage, typeof(IotEditorPage));
		editorPages.Add(ClusterPage, typeof(ClusterEditorPage));
		tpGeneral.Tag = OracleHelpKeywords.TableGeneralKeyword;
		StoragePage.Tag = OracleHelpKeywords.TableStorageKeyword;
		tpIndexes.Tag = OracleHelpKeywords.TableIndexesKeyword;
		tpConstraints.Tag = OracleHelpKeywords.TableConstraintsKeyword;
		IotPropertiesPage.Tag = OracleHelpKeywords.TableIotPropertiesKeyword;
		ClusterPage.Tag = OracleHelpKeywords.TableClusterKeyword;
		PartitionPage.Tag = OracleHelpKeywords.TablePartitionsKeyword;

		IotPropertiesPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
		StoragePage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1);
		ClusterPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
		PartitionPage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(30);

		// RadioButton_CheckedChanged casts these Tags back to TableMode, so every type radio needs
		// one.
		NormalRadio.Tag = TableMode.Normal;
		IotRadio.Tag = TableMode.IndexOrganized;
		ClusteredRadio.Tag = TableMode.Clustered;
	}

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Direct cast, so localObject must be an OracleTable or null.
	/// </summary>
	private OracleTable OracleTable
	{
		get { return (OracleTable)localObject; }
	}


	/// <summary>
	/// Falls back to Normal while no table is loaded.
	/// </summary>
	private TableMode TableMode
	{
		get
		{
            if (OracleTable != null)
			    return OracleTable.TableMode;
		    return TableMode.Normal;
		}
	}


	/// <summary>
	/// Index partitions are synchronised first so the generated DDL shows local indexes with the
	/// table's partition structure.
	/// </summary>
	public override string GetCurrentDdlText()
	{
		SyncronizeIndexPartitions();
        return base.GetCurrentDdlText();            
    }

	/// <summary>
	/// Tears down the old mode, stores the new one, then builds the new mode's tabs; calling it
	/// with the current mode does nothing.
	/// </summary>
	protected virtual void OnTableModeChanged(TableMode newMode)
	{
		if (OracleTable.TableMode == newMode) return;

		bool resetStorage = false;
		StorageEditorPage storageEditor;
		ClusterEditorPage clusterEditor;
		TableMode oldMode = OracleTable.TableMode;
		switch (oldMode)
		{
			case TableMode.IndexOrganized:
				RemoveTab(IotPropertiesPage);
				// Storage defaults depend on the mode, so they are recomputed once the new mode is
				// stored.
				resetStorage = true;

				break;
			case TableMode.Clustered:
				RemoveTab(ClusterPage);
				AddTab(StoragePage);
				AddTab(PartitionPage);

				// Leaving clustered mode unbinds the table and every cluster column from the
				// cluster, then hides the grid's cluster column unless the new mode is clustered.
				OracleTable.ClusterName = string.Empty;
				foreach (OracleColumn col in OracleTable.CluColumns)
				{
					col.ClusterName = string.Empty;
				}
				UpdateClusterColumnField(newMode);
				break;
		}

		OracleTable.TableMode = newMode;
		// The partition clause is kept across modes. For example, a range-partitioned table
		// switched to clustered gets Partitioned false, and switched back to normal gets true
		// again.
		OracleTable.Partitioned = (newMode != TableMode.Clustered && OracleTable.PartitionClause.PartitionType != PartitionType.None);

		// The cast yields null while the entry still holds the Type registered in the constructor,
		// so each use of storageEditor is guarded.
		storageEditor = editorPages[StoragePage] as StorageEditorPage;
		if (StoragePage.Visible && StoragePage.Enabled && storageEditor != null)
		{
			storageEditor.UpdateControls();
		}
	
		// Set only when leaving index-organized mode: defaults are recomputed and reloaded into
		// the storage page if it exists.
		if (resetStorage)
		{
			OracleTable.StorageOptions.UpdateDefaults(false);
			if (storageEditor != null)
			{
				storageEditor.LoadToControls(localObject);
			}
		}

		switch (newMode)
		{
			// Entering index-organized mode also recomputes storage defaults so the storage page
			// matches the new mode.
			case TableMode.IndexOrganized:
				AddTab(IotPropertiesPage);
				OracleTable.StorageOptions.UpdateDefaults(false);
				if (storageEditor != null)
				{
					storageEditor.LoadToControls(localObject);
				}
				break;
			// Clustered tables take storage from the cluster, so the storage and partition tabs
			// are removed. Without a cluster editor, the cluster owner defaults to the table
			// owner.
			case TableMode.Clustered:
				AddTab(ClusterPage);
				base.RemoveTab(StoragePage);
				base.RemoveTab(PartitionPage);
				clusterEditor = editorPages[ClusterPage] as ClusterEditorPage;
				if (clusterEditor != null)
				{
					clusterEditor.UpdateClusterCombo();
					clusterEditor.UpdateClusterControls();
				}
				else
				{
					OracleTable.ClusterOwner = OracleTable.Owner;
				}

				UpdateClusterColumnField(TableMode.Clustered);
				break;
		}

		// Notifies the change, and the storage tab title is updated for the new partitioned state.
		OnDbObjectChanged();
		UpdatePartitionsControls();
	}

	/// <summary>
	/// Inserts a tab at its fixed place and does nothing if it is already present. The cluster tab
	/// goes to index 1; the partition tab goes two from the end when the index-organized tab is
	/// shown (with 5 tabs, index 3); storage goes after indexes; constraints take the cluster tab's
	/// place or go after General. Any other page is appended.
	/// </summary>
	protected virtual void AddTab(TabPage page)
	{
		if (tabControl.TabPages.Contains(page)) return;
		int index = -1;
		if (page == ClusterPage)
			index = 1;

		if (page == PartitionPage && tabControl.TabPages.Contains(IotPropertiesPage))
			index = tabControl.TabPages.Count - 2;

		if (page == StoragePage)
			index = tabControl.TabPages.IndexOf(tpIndexes) + 1;

		if (page == tpConstraints)
		{
			index = tabControl.TabPages.IndexOf(ClusterPage);
			if (index == -1) index = tabControl.TabPages.IndexOf(tpGeneral) + 1;
		}
		if (page == tpIndexes)
		{
			index = tabControl.TabPages.IndexOf(tpConstraints) + 1;
			if (index == -1) index = tabControl.TabPages.IndexOf(tpGeneral) + 1;
		}

		if (index >= 0)
		{
			tabControl.TabPages.Insert(index, page);
		}
		else
		{
			tabControl.TabPages.Add(page);
		}
	}

	/// <summary>
	/// Builds the tab set from the loaded table: storage is hidden only for clustered tables, and
	/// type, owner and cluster settings stay editable only until the object is created.
	/// </summary>
	protected override void LoadToControls(DbObject dbObject)
	{
		base.LoadToControls(dbObject);

		IotRadio.Enabled = OracleTable.ConnectionSupport.IsSupported("SupportsIot");
		ClusterPage.Enabled = cbOwner.Enabled = TypeGroup.Enabled = dbObject.IsNotCreated;

		if (OracleTable.TableMode == TableMode.IndexOrganized)
		{
			AddTab(StoragePage);
			AddTab(IotPropertiesPage);
		}
		else
		{
			RemoveTab(IotPropertiesPage);
		}

		if (OracleTable.TableMode == TableMode.Clustered)
		{
			AddTab(ClusterPage);
			RemoveTab(StoragePage);
		}
		else
		{
			RemoveTab(ClusterPage);
			AddTab(StoragePage);
		}

		// The partition tab is offered for new objects on connections that support partitioning,
		// and always for a table that is already partitioned.
		if ((dbObject.IsNotCreated && dbObject.ConnectionSupport.IsSupported("SupportsPartitioning")) ||
			OracleTable.Partitioned)
		{
			AddTab(PartitionPage);
		}
		else
		{
			RemoveTab(PartitionPage);
		}

		if (dbObject.IsNotCreated)
		{
			// A new object's start focus on the index-organized or clustered radio is moved to
			// NormalRadio.
			if (tpGeneral.StartFocus == IotRadio || tpGeneral.StartFocus == ClusteredRadio)
				tpGeneral.StartFocus = NormalRadio;
		}

		// Setting Checked raises CheckedChanged; RadioButton_CheckedChanged acts only while
		// loading is false.
		IotRadio.Checked = OracleTable.TableMode == TableMode.IndexOrganized;
		ClusteredRadio.Checked = OracleTable.TableMode == TableMode.Clustered;
		NormalRadio.Checked = OracleTable.TableMode == TableMode.Normal;

		// When a sibling radio holds focus, focus moves to the checked radio so that focus and
		// selection agree.
		if (IotRadio.Checked)
		{
			if (ClusteredRadio.Focused || NormalRadio.Focused)
				IotRadio.Focus();
		}

		if (ClusteredRadio.Checked)
		{
			if (IotRadio.Focused || NormalRadio.Focused)
				ClusteredRadio.Focus();
		}

		if (NormalRadio.Checked)
		{
			if (IotRadio.Focused || ClusteredRadio.Focused)
				NormalRadio.Focus();
		}

		UpdatePartitionsControls();
	}

	/// <summary>
	/// When the next table has a different mode, the selected tab may not exist for it. Normal
	/// drops the cluster and index-organized tabs, index-organized drops cluster, and clustered
	/// drops partition, storage and index-organized. In that case General is selected and false is
	/// returned.
	/// </summary>
	protected override bool EnsureActivePageValid(DbObject newDbObject)
	{
		if (!base.EnsureActivePageValid(newDbObject)) return false;

		OracleTable newTable = newDbObject as OracleTable;
		if (newTable.TableMode == OracleTable.TableMode)
			return true;
		bool reset = false;
		if (newTable.TableMode == TableMode.Normal)
		{
			if (tabControl.SelectedTab == ClusterPage || tabControl.SelectedTab == IotPropertiesPage)
			{
				reset = true;
			}
		}
		else if (newTable.TableMode == TableMode.IndexOrganized)
		{
			if (tabControl.SelectedTab == ClusterPage)
			{
				reset = true;
			}
		}
		else if (tabControl.SelectedTab == PartitionPage ||
			tabControl.SelectedTab == StoragePage ||
			tabControl.SelectedTab == IotPropertiesPage)
		{
			reset = true;
		}

		if (reset)
			tabControl.SelectedTab = tpGeneral;
		return !reset;
	}

	/// <summary>
	/// Adds one trailing value for ClusterColumn, which is last in dtColumns, so a base row of n
	/// values becomes n+1. The value is true when the column has a non-empty cluster name.
	/// </summary>
	protected override object[] GetColumnRow(DbColumn column)
	{
		object[] row = base.GetColumnRow(column);
		object[] newRow = new object[row.Length + 1];
		row.CopyTo(newRow, 0);

		newRow[newRow.Length - 1] = !MiscUtils.IsEmpty(((OracleColumn)column).ClusterName);

		return newRow;
	}

	/// <summary>
	/// Refreshing the grid is followed by setting the cluster column's visibility to match the
	/// current mode.
	/// </summary>
	public override void RefreshColumns()
	{
		base.RefreshColumns();
		UpdateClusterColumnField(OracleTable.TableMode);
	}

	/// <summary>
	/// Moves the columns label and grid down by 28 pixels and shortens the grid by the same amount,
	/// leaving room for the type row on the General tab.
	/// </summary>
	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);

        lbColumns.Top += 28;
        dgColumns.Top += 28;
        dgColumns.Height -= 28;
	}

	/// <summary>
	/// The group width is the larger of edName's width and lbTypeLeft. With both at 315, the
	/// clustered radio sits at 315-80-8=227 and the index-organized radio at 157-50-8=99.
	/// </summary>
	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		if (TypeGroup != null)
		{
			int maxItemWidth = edName.Width > lbTypeLeft ? edName.Width : lbTypeLeft;
			TypeGroup.Width = maxItemWidth;
			ClusteredRadio.Left = TypeGroup.Width - ClusteredRadio.Width - 8;
			IotRadio.Left = TypeGroup.Width / 2 - IotRadio.Width / 2 - 8;
		}
	}

	/// <summary>
	/// When the comment is indented and the grid ends short of the type group, the grid and comment
	/// are widened to the group's right edge.
	/// </summary>
	protected override void SetControlsSizeAndLocation()
	{
		base.SetControlsSizeAndLocation();
		if (identForComment > 0 && TypeGroup != null && dgColumns.Right < TypeGroup.Right)
		{
			dgColumns.Width = TypeGroup.Right - dgColumns.Left;
			edComment.Width = dgColumns.Width;
		}
	}

	protected override bool CanDropColumn()
	{
		// The base rule must allow the drop, and for a new document it alone decides. Otherwise the focused column can be dropped
		// only if it is not yet created, or if the connection supports dropping and the column is
		// not a cluster column.
		bool result = base.CanDropColumn();
		if (result && !document.IsNew && OracleTable.Columns.Count > 0)
		{
			// Row value 6 holds the column object, the same slot that the row event handlers read.
			OracleColumn col = dataSet.Tables["Columns"].Rows[dgColumnsView.FocusedRowHandle][6] as OracleColumn;
			result = col.IsNotCreated || (col.ConnectionSupport.IsSupported("SupportDropColumn") &&
				OracleTable.CluColumns.IndexOf(col) == -1);
		}

		return result;
	}

	/// <summary>
	/// Validation throws to stop the apply. For an empty owner, the General tab is selected and the
	/// owner box focused first so the user lands on the field.
	/// </summary>
	protected override void BeforeApplyChanges()
	{
		if (cbOwner.Text == "")
		{
			tabControl.SelectedTab = tpGeneral;
			cbOwner.Focus();
			throw new DbToolsException(ErrorsRes.DbTableEditor_EmptyDatabase);
		}
		// A new index-organized table needs a primary key, except in the materialized view editor.
		if (OracleTable.IsNotCreated && OracleTable.IndexOrganized && OracleTable.PrimaryKey == null &&
			!(this is OracleMaterializedViewEditor))
		{
			throw new DbToolsException(EditorMessages.DbTableEditorNoPrimaryKey());
		}

        //Syncronize partition index partitioning with table partitioning
        SyncronizeIndexPartitions();
		base.BeforeApplyChanges();
	}

	/// <summary>
	/// Whether or not the apply was performed, the name becomes editable (except for materialized
	/// views) and the owner is locked.
	/// </summary>
	public override bool ApplyChanges()
	{
		bool isApplyPerformed = base.ApplyChanges();

		if (!(this is OracleMaterializedViewEditor))
		{
			edName.Enabled = true;
		}
		cbOwner.Enabled = false;

		return isApplyPerformed;
	}

	/// <summary>
	/// colText is found by ClusterColumn's name, which InitializeResources sets, so the first call
	/// must come after that method has run.
	/// </summary>
	public virtual void UpdateClusterColumnField(TableMode mode)
	{
		if (colText == null)
		{
			colText = dgColumnsView.Columns[ClusterColumn.ColumnName];
		}
		if (mode == TableMode.Clustered)
		{
			colText.Width = 50;
			colText.Visible = true;
		}
		else
		{
			colText.Visible = false;
		}
	}

	/// <summary>
	/// Once applied, the table type can't change, and a clustered table's cluster settings are
	/// locked.
	/// </summary>
	protected override void AfterApplyChanges()
	{
		base.AfterApplyChanges();
		TypeGroup.Enabled = false;

		switch (OracleTable.TableMode)
		{
			case TableMode.Clustered:
				ClusterPage.Enabled = false;
				break;
		}
	}

	/// <summary>
	/// Columns can be reordered only in a new document.
	/// </summary>
	protected override bool CanMoveColumn(bool down)
	{
		return document.IsNew && base.CanMoveColumn(down);
	}

	/// <summary>
	/// For a partitioned normal or index-organized table the partition page is passed to
	/// OnTabPageChanged; for a clustered table the cluster page is passed; an unpartitioned table
	/// gets neither.
	/// </summary>
	protected override void BeforeColumnChange()
	{
		base.BeforeColumnChange();
		if (OracleTable.TableMode == TableMode.Normal || OracleTable.TableMode == TableMode.IndexOrganized)
		{
			if (OracleTable.Partitioned == false)
				return;
			base.OnTabPageChanged(PartitionPage);
		}
		else if (OracleTable.TableMode == TableMode.Clustered)
			base.OnTabPageChanged(ClusterPage);
	}

	public override void OnDbObjectChanged()
	{
		base.OnDbObjectChanged();
		UpdatePartitionsControls();
	}

	/// <summary>
	/// Runs only once the partition page editor exists as a Control. Each local partitioned index
	/// copies the table's partition structure, or stops being local when the table isn't
	/// partitioned.
	/// </summary>
	private void SyncronizeIndexPartitions()
	{
		if (editorPages[PartitionPage] is Control)
		{
			foreach (OracleIndex index in OracleTable.Indexes)
			{
				if (index.Partitioned && index.Local)
				{
					if (OracleTable.Partitioned)
						index.PartitionClause.SyncronizeStructureWith(OracleTable.PartitionClause);
					else
						index.Local = false;
				}
			}
		}
	}

	/// <summary>
	/// Changes the storage tab's title only while that tab is shown, marking partitioned storage.
	/// </summary>
	private void UpdatePartitionsControls()
	{
		if (tabControl.TabPages.Contains(StoragePage))
		{
			StoragePage.Title = OracleTable.Partitioned ? EditorMessages.TableEditorPartitionedStorageTabTitle() : ResourceStrings.TableEditorStorageTabTitle();
		}
	}

	/// <summary>
	/// The copied column drops its cluster name so that a pasted column is not bound to the
	/// cluster.
	/// </summary>
	public override void Copy()
	{
		base.Copy();
		OracleColumn col = (OracleColumn)clippedColumn;
		col.ClusterName = "";
	}



    #region Designer generated code

	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		ResourceManager resources = new ResourceManager(typeof(OracleTableEditor));
		this.StoragePage = new TabPage();
		this.ClusterPage = new TabPage();
		this.PartitionPage = new TabPage();
		this.TypeLabel = new Label();
		this.NormalRadio = new RadioButton();
		this.IotRadio = new RadioButton();
		this.ClusteredRadio = new RadioButton();
		this.TypeGroup = new GroupBox();
		this.IotPropertiesPage = new TabPage();
		this.ClusterColumn = new DataColumn();
		((System.ComponentModel.ISupportInitialize)(this.dgColumns)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.dataSet)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.dtColumns)).BeginInit();
		this.tpIndexes.SuspendLayout();
		this.tpConstraints.SuspendLayout();
		this.tabControl.SuspendLayout();
		this.ClusterPage.SuspendLayout();
		this.PartitionPage.SuspendLayout();
		this.tpGeneral.SuspendLayout();
		this.StoragePage.SuspendLayout();
		this.IotPropertiesPage.SuspendLayout();
		this.SuspendLayout();
		// 
		// lbColumns
		// 
		this.lbColumns.TabIndex = 7;
		// 
		// dgColumns
		// 
		this.dgColumns.TabIndex = 8;
		this.dgColumns.AccessibleName = "DataGrid";
		this.dgColumns.AccessibleRole = AccessibleRole.Table;
		this.dgColumns.Size = new System.Drawing.Size(640, 298);
		// 
		// tpIndexes
		// 
        tpIndexes.Size = new System.Drawing.Size(640, 386);
		// 
		// tpConstraints
		// 
		this.tpConstraints.Size = new System.Drawing.Size(640, 386);
		// 
		// tabControl
		// 
		this.tabControl.Size = new System.Drawing.Size(640, 416);
		this.tabControl.TabPages.AddRange(new TabPage[] {
															this.StoragePage, this.PartitionPage});
		this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.TabControlSelectionChanged);
		// 
		// tpGeneral
		// 
		this.tpGeneral.Size = new System.Drawing.Size(640, 386);
		this.tpGeneral.Controls.AddRange(new Control[] {
														   this.TypeLabel,
														   this.TypeGroup});
		// 
		// edName
		// 
		this.edName.Size = new System.Drawing.Size(315, 21);
		// 
		// cbOwner
		// 
		this.cbOwner.Size = new System.Drawing.Size(315, 21);
		// 
		// StoragePage
		// 
		this.StoragePage.ImageIndex = 3;
		this.StoragePage.InactiveBackColor = System.Drawing.Color.Empty;
		this.StoragePage.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.StoragePage.InactiveTextColor = System.Drawing.Color.Empty;
		this.StoragePage.Location = new System.Drawing.Point(0, 30);
		this.StoragePage.Name = "tpStorage";
		this.StoragePage.SelectBackColor = System.Drawing.Color.Empty;
		this.StoragePage.Selected = false;
		this.StoragePage.SelectTextBackColor = System.Drawing.Color.Empty;
		this.StoragePage.SelectTextColor = System.Drawing.Color.Empty;
		this.StoragePage.Size = new System.Drawing.Size(640, 386);
		this.StoragePage.TabIndex = 3;
		this.StoragePage.Visible = false;
		// 
		// TypeLabel
		// 
		this.TypeLabel.Location = new System.Drawing.Point(16, 68);
		this.TypeLabel.Size = new System.Drawing.Size(51, 14);
		this.TypeLabel.Name = "lbType";
		this.TypeLabel.AutoSize = true;
		this.TypeLabel.TabIndex = 5;
		// 
		// TypeGroup
		// 
		this.TypeGroup.Location = new System.Drawing.Point(96, 56);
		this.TypeGroup.Size = new System.Drawing.Size(220, 30);
		this.TypeGroup.Name = "gbType";
		this.TypeGroup.FlatStyle = FlatStyle.System;
		this.TypeGroup.TabIndex = 6;
		this.TypeGroup.Text = "";
		this.TypeGroup.Controls.AddRange(new Control[] {
													   this.NormalRadio,
													   this.IotRadio,
													   this.ClusteredRadio});
		// 
		// NormalRadio
		// 
		this.NormalRadio.Location = new System.Drawing.Point(8, 12);
		this.NormalRadio.Size = new System.Drawing.Size(80, 14);
		this.NormalRadio.Name = "rbNormal";
		this.NormalRadio.FlatStyle = FlatStyle.System;
		this.NormalRadio.TabIndex = 0;
		this.NormalRadio.Checked = true;
		this.NormalRadio.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
		// 
		// IotRadio
		// 
		this.IotRadio.Location = new System.Drawing.Point(90, 12);
		this.IotRadio.Size = new System.Drawing.Size(100, 14);
		this.IotRadio.Name = "rbIOT";
		this.IotRadio.FlatStyle = FlatStyle.System;
		this.IotRadio.TabIndex = 1;
		this.IotRadio.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
		// 
		// ClusteredRadio
		// 
		this.ClusteredRadio.Location = new System.Drawing.Point(224, 12);
		this.ClusteredRadio.Size = new System.Drawing.Size(80, 14);
		this.ClusteredRadio.Name = "rbClustered";
		this.ClusteredRadio.FlatStyle = FlatStyle.System;
		this.ClusteredRadio.TabIndex = 2;
		this.ClusteredRadio.CheckedChanged += new EventHandler(RadioButton_CheckedChanged);
		// 
		// IotPropertiesPage
		// 
		this.IotPropertiesPage.InactiveBackColor = System.Drawing.Color.Empty;
		this.IotPropertiesPage.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.IotPropertiesPage.InactiveTextColor = System.Drawing.Color.Empty;
		this.IotPropertiesPage.Location = new System.Drawing.Point(1, 30);
		this.IotPropertiesPage.Name = "tpIotProperties";
		this.IotPropertiesPage.SelectBackColor = System.Drawing.Color.Empty;
		this.IotPropertiesPage.SelectTextBackColor = System.Drawing.Color.Empty;
		this.IotPropertiesPage.SelectTextColor = System.Drawing.Color.Empty;
		this.IotPropertiesPage.Size = new System.Drawing.Size(398, 269);
		this.IotPropertiesPage.TabIndex = 4;
		this.IotPropertiesPage.AutoScroll = true;
		// 
		// ClusterPage
		// 
		this.ClusterPage.Name = "tpCluster";
		this.ClusterPage.Location = new System.Drawing.Point(0, 30);
		this.ClusterPage.InactiveBackColor = System.Drawing.Color.Empty;
		this.ClusterPage.InactiveTextBackColor = System.Drawing.Color.Empty;
		this.ClusterPage.InactiveTextColor = System.Drawing.Color.Empty;
		this.ClusterPage.SelectBackColor = System.Drawing.Color.Empty;
		this.ClusterPage.SelectTextBackColor = System.Drawing.Color.Empty;
		this.ClusterPage.SelectTextColor = System.Drawing.Color.Empty;
		this.ClusterPage.Size = new System.Drawing.Size(640, 386);
		this.ClusterPage.TabIndex = 4;
		// 
		// OracleTableEditor
		// 
		this.TabIndex = 0;
		this.dtColumns.Columns.Add(this.ClusterColumn);
		this.ClusterColumn.DataType = typeof(System.Boolean);
		// 
		// PartitionPage
		// 
		this.PartitionPage.AutoScroll = true;
		this.PartitionPage.Name = "tpPartition";
		this.PartitionPage.Location = new System.Drawing.Point(0, 30);
		this.PartitionPage.Size = new System.Drawing.Size(640, 386);
		this.PartitionPage.TabIndex = 5;
		this.Controls.AddRange(new Control[] {
												 this.tabControl});
		// 
		// OracleTableEditor
		// 
		this.Name = "OracleTableEditor";
		this.Size = new System.Drawing.Size(640, 416);
		((System.ComponentModel.ISupportInitialize)(this.dgColumns)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.dataSet)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.dtColumns)).EndInit();
		this.tpIndexes.ResumeLayout(false);
		this.tpConstraints.ResumeLayout(false);
		this.tabControl.ResumeLayout(false);
		this.tpGeneral.ResumeLayout(false);
		this.StoragePage.ResumeLayout(false);
		this.ClusterPage.ResumeLayout(false);
		this.PartitionPage.ResumeLayout(false);
		this.IotPropertiesPage.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	/// <summary>
	/// Sets ClusterColumn.ColumnName along with the texts, so it must run before any
	/// UpdateClusterColumnField call.
	/// </summary>
	private void InitializeResources()
	{
		PartitionPage.Title = ResourceStrings.TableEditorPartitionTabTitle();

		ClusterColumn.ColumnName = ResourceStrings.TableEditorClusteredColumn();
		ClusteredRadio.Text = ResourceStrings.TableEditorClusteredRadio();
		ClusterPage.Title = ResourceStrings.TableEditorClusterTabTitle();
		TypeLabel.Text = ResourceStrings.TableEditorTypeLabel();
		NormalRadio.Text = ResourceStrings.TableEditorNormalRadio();
		IotRadio.Text = ResourceStrings.TableEditorIotRadio();
		IotPropertiesPage.Title = ResourceStrings.TableEditorIotPropertiesTabTitle();
		IotPropertiesPage.ToolTip = ResourceStrings.TableEditorIotPropertiesTabToolTip();
		StoragePage.Title = ResourceStrings.TableEditorStorageTabTitle();
		StoragePage.ToolTip = ResourceStrings.TableEditorStorageTabToolTip();
	}
	#endregion

	/// <summary>
	/// When the index-organized tab is selected, the base is notified with the constraints page,
	/// that tab's editor becomes active, and columns are refreshed before its controls update. The
	/// direct cast requires the entry to be a page object by then.
	/// </summary>
	private void TabControlSelectionChanged(TabControl sender, TabPage oldPage, TabPage newPage)
	{
		if (tabControl.SelectedTab == IotPropertiesPage)
		{
			base.OnTabPageChanged(tpConstraints);
			activeEditorPage = (EditorPage)editorPages[IotPropertiesPage];
			RefreshColumns();
			activeEditorPage.UpdateControls();
		}
	}

	#region Command handlers

	/// <summary>
	/// Opens the selected constraint for editing only when the active page is a constraints page;
	/// otherwise nothing happens.
	/// </summary>
	private static void UpdateEditConstraintCommand(ICommand command, ref CommandStatus state)
	{
		OracleTableEditor currentEditor = (OracleTableEditor)DbTableEditor.CurrentInstance;
		if (currentEditor.activeEditorPage is DbTableConstraintsEditorPage)
			(currentEditor.activeEditorPage as DbTableConstraintsEditorPage).ModifyConstraint();
	}

	/// <summary>
	/// Enabled only on the constraints tab with a selected object; hidden in the cluster editor.
	/// </summary>
	private static void UpdateDocumentConstraintCommand(ICommand command, ref CommandStatus state)
	{
		OracleTableEditor currentEditor = (OracleTableEditor)DbTableEditor.CurrentInstance;
		command.Enabled = currentEditor != null &&
			currentEditor.tabControl.SelectedTab == currentEditor.tpConstraints &&
			currentEditor.activeEditorPage.SelectedObject != null;
		command.Visible = !(currentEditor is OracleClusterEditor);
	}

	/// <summary>
	/// Drops the selected constraint only when the active page is a constraints page.
	/// </summary>
	private static void UpdateDeleteConstraintCommand(ICommand command, ref CommandStatus state)
	{
		OracleTableEditor currentEditor = (OracleTableEditor)DbTableEditor.CurrentInstance;
		if (currentEditor.activeEditorPage is DbTableConstraintsEditorPage)
			(currentEditor.activeEditorPage as DbTableConstraintsEditorPage).DropConstraint();
	}

	/// <summary>
	/// Enabled for Oracle table editors other than the cluster and materialized view editors;
	/// hidden in the cluster editor.
	/// </summary>
	private static void UpdateDbTableDocumentPropertyCommand(ICommand command, ref CommandStatus state)
	{
		OracleTableEditor currentEditor = DbTableEditor.CurrentInstance as OracleTableEditor;
		command.Enabled = currentEditor != null && IsCurrentEditorCreated();
		command.Visible = !(currentEditor is OracleClusterEditor);
	}

	/// <summary>
	/// Enabled only while the table has no primary key, and shown only outside the cluster and
	/// materialized view editors.
	/// </summary>
	private static void UpdateDbTablePrimaryKeyPropertyCommand(ICommand command, ref CommandStatus state)
	{
		OracleTableEditor currentEditor = DbTableEditor.CurrentInstance as OracleTableEditor;
		command.Enabled = currentEditor != null && !currentEditor.HasPrimaryKey && IsCurrentEditorCreated();
		command.Visible = IsCurrentEditorCreated();
	}

	/// <summary>
	/// The constraint kind is passed as a string key; the direct cast requires an Oracle table
	/// editor to be current.
	/// </summary>
	private static void UpdateNewForeignKeyCommand(ICommand command, ref CommandStatus state)
	{
		((OracleTableEditor)DbTableEditor.CurrentInstance).AddConstraint("ForeignKey");
	}

	private static void UpdateNewUniqueKeyCommand(ICommand command, ref CommandStatus state)
	{
		((OracleTableEditor)DbTableEditor.CurrentInstance).AddConstraint("UniqueKey");
	}

	private static void UpdateNewPrimaryKeyCommand(ICommand command, ref CommandStatus state)
	{
		((OracleTableEditor)DbTableEditor.CurrentInstance).AddConstraint("Primary");
	}

	private static void UpdateNewCheckCnstrntCommand(ICommand command, ref CommandStatus state)
	{
		((OracleTableEditor)DbTableEditor.CurrentInstance).AddConstraint("CheckConstraint");
	}

	#endregion

	/// <summary>
	/// Unchecking a sibling also raises this event, but only the newly checked radio changes the
	/// mode.
	/// </summary>
	private void RadioButton_CheckedChanged(object sender, EventArgs e)
	{
		if (!loading)
		{
			RadioButton rb = sender as RadioButton;
			if (rb != null && rb.Checked)
				OnTableModeChanged((TableMode)rb.Tag);
		}
	}

	private void OnColumnRowDeleting(object sender, DataRowChangeEventArgs e)
	{
		// Reads the column while the row is still readable; OnColumnRowDeleted relays it.
		currentColumn = e.Row[6] as DbColumn;
	}

	private void OnColumnRowDeleted(object sender, DataRowChangeEventArgs e)
	{
		// The field is cleared after relaying so that a stale column is not reused.
		RaiseColumnRemoved(currentColumn);
		currentColumn = null;
	}

	private void OnColumnsRowChanged(object sender, DataRowChangeEventArgs e)
	{
		if (!loading)
		{
			// Only Change and Add are relayed; other actions, such as commit or rollback, are
			// ignored.
			if (e.Action == DataRowAction.Change || e.Action == DataRowAction.Add)
			{
				DbColumn column = e.Row[6] as DbColumn;
				RaiseColumnChanged(column);
			}
		}
	}

	protected void RaiseColumnRemoved(DbColumn column)
	{
		// If the removed column was the index-organized include column, the setting is reset to
		// the "none selected" text before subscribers are told.
		if (OracleTable.IndexOrganized && column.Name == OracleTable.IncludeColumn)
		{
			OracleTable.IncludeColumn = EditorMessages.OracleTableDesignerNoneSelected();
		}
		if (columnRemoved != null)
			columnRemoved(column);
	}

	protected void RaiseColumnChanged(DbColumn column)
	{
		if (columnChanged != null)
			columnChanged(column);
	}

	/// <summary>
	/// True unless the current editor is a cluster or materialized view editor.
	/// </summary>
	static bool IsCurrentEditorCreated()
	{
		return !(DbTableEditor.CurrentInstance is OracleClusterEditor) &&
			!(DbTableEditor.CurrentInstance is OracleMaterializedViewEditor);
	}
}
