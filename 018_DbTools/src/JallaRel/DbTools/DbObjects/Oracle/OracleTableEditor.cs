/*
 * Edits a table definition in one of three layouts (normal, index-organized or clustered), chosen
 * with the radio buttons in the type group box. A radio change reaches OnTableModeChanged. It adds
 * or removes the storage, partition, IOT-properties and cluster tabs, clears cluster names when
 * leaving clustered mode, refreshes storage defaults and shows or hides the grid's Clustered
 * column. LoadToControls rebuilds the same tab set from a freshly loaded object.
 * EnsureActivePageValid moves the selection to General when the selected tab is about to
 * disappear. Static command handlers registered by SetupUI act on CurrentInstance to add, modify
 * or drop constraints, and row events on the Columns table are relayed as ColumnDeleted and
 * ColumnChanged events.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Resources;
using System.Runtime.CompilerServices;

using JallaRel.XEditors;
using JallaRel.XGrid;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.DbEditors;

using DevExpress.XtraGrid.Columns;


namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Builds on DbTableEditor's grid, tab and command handling and adds the table-mode logic.
	/// </summary>
	internal class OracleTableEditor : DbTableEditor
	{
		/// <summary>
		/// Runs once for the type before its first use: gets the module from the provider
		/// registered under the Oracle provider GUID and registers this editor's commands on it.
		/// </summary>
		static OracleTableEditor()
		{
			IModule module = (IModule)ServiceManager.Providers[ConfigRes.OracleProviderGuid].CreateObject("Factory");
			SetupUI((ICommandTarget)module, module.Info.CommandGroup);
		}

		/// <summary>
		/// Base table commands are registered first, then click/update handler pairs. Primary and
		/// foreign key, delete and modify go to the shared document group; check constraint and
		/// unique key go to the caller's group.
		/// </summary>
		public static void SetupUI(ICommandTarget commandTarget, string commandGroup)
		{
			DbTableEditor.SetupUI(commandTarget);
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditConstraint, ConfigRes.GroupDocument, new CommandHandler(OracleTableEditor.ModifyPrimaryKeyClick), new CommandHandler(OracleTableEditor.ModifyPrimaryKeyUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdNewForeignKey, ConfigRes.GroupDocument, new CommandHandler(OracleTableEditor.NewForeignKeyClick), new CommandHandler(OracleTableEditor.SimpleEditorUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdNewPrimaryKey, ConfigRes.GroupDocument, new CommandHandler(OracleTableEditor.NewPrimaryKeyClick), new CommandHandler(OracleTableEditor.NewPrimaryKeyUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdDeleteConstraint, ConfigRes.GroupDocument, new CommandHandler(OracleTableEditor.DeletePrimaryKeyClick), new CommandHandler(OracleTableEditor.DeletePrimaryKeyUpdate));
			commandTarget.RegisterCommandHandlers(OracleConfigRes.CmdNewCheckConstraint, commandGroup, new CommandHandler(OracleTableEditor.NewCheckConstraintClick), new CommandHandler(OracleTableEditor.SimpleEditorUpdate));
			commandTarget.RegisterCommandHandlers(OracleConfigRes.CmdNewUniqueKey, commandGroup, new CommandHandler(OracleTableEditor.NewUniqueKeyClick), new CommandHandler(OracleTableEditor.SimpleEditorUpdate));
		}

		/// <summary>
		/// Extra bool column appended to the columns table by InitializeComponent; GetColumnRow
		/// fills it with whether the column has a cluster name.
		/// </summary>
		protected DataColumn colClustered;
		/// <summary>
		/// Grid column bound to colClustered, looked up on first use by UpdateClusterColumnField
		/// and then cached.
		/// </summary>
		private GridColumn clusterColumn;
		/// <summary>
		/// Column of the row being deleted, captured in RowDeleting because a deleted DataRow's
		/// current values can no longer be read in RowDeleted; reset to null after the event is
		/// raised.
		/// </summary>
		private DbColumn deletingRow;
		/// <summary>
		/// Backing delegates for the ColumnDeleted and ColumnChanged events.
		/// </summary>
		private ColumnChangedEventHandler onColumnDeleted;
		private ColumnChangedEventHandler onColumnChanged;

		protected JallaRel.XEditors.EditorPage tpStorage;
		protected Label lbType;
		protected RadioButton rbNormal;
		protected RadioButton rbIOT;
		protected RadioButton rbClustered;
		protected GroupBox gbType;
		protected JallaRel.XEditors.EditorPage tpIotProperties;
		private JallaRel.XEditors.EditorPage tpCluster;
		protected JallaRel.XEditors.EditorPage tpPartition;

		private IContainer components = null;

        #region Класс OracleTableEditor
        /// <summary>
        /// Minimum width of the type group box used by OnResize; 315 equals the designer width of
        /// edName and cbOwner, and large fonts add 20.
        /// </summary>
        private int wantWidthForNameType = 315;

		public OracleTableEditor()
		{
			InitializeComponent();

			CreateStrings();

			// Large system fonts enlarge the radios and group box so captions fit, e.g. gbType
			// goes from 220x30 to 240x34.
			if (WinUtils.SystemHasLargeFonts)
			{
				gbType.Height += 4;
				rbNormal.Height = rbIOT.Height = rbClustered.Height = rbNormal.Height + 3;

				rbIOT.Width += 30;
				rbClustered.Width += 10;
				gbType.Width += 20;

				wantWidthForNameType += 20;
			}

			// RowDeleting must capture the column before RowDeleted fires, since the pair together
			// raises ColumnDeleted.
			dataSet.Tables["Columns"].RowDeleting += new DataRowChangeEventHandler(DataSetColumns_RowDeleting);
			dataSet.Tables["Columns"].RowChanged += new DataRowChangeEventHandler(DataSetColumns_RowChanged);
			dataSet.Tables["Columns"].RowDeleted += new DataRowChangeEventHandler(DataSetColumns_RowDeleted);

			// Ties each tab to the page type created for it; OnTableModeChanged and others fetch
			// pages back through these tab keys.
			editorPages.Add(tpConstraints, typeof(OracleTableConstraintsEditorPage));
			editorPages.Add(tpIndexes, typeof(OracleTableIndexesEditorPage));
			editorPages.Add(tpStorage, typeof(OracleTableStorageEditorPage));
			editorPages.Add(tpPartition, typeof(OracleTablePartitionClauseEditorPage));
			editorPages.Add(tpIotProperties, typeof(OracleTableIotPropertiesEditorPage));
			editorPages.Add(tpCluster, typeof(OracleTableClustersEditorPage));

			tpGeneral.Tag = HelpKeywords.TableEditorGeneral;
			tpStorage.Tag = HelpKeywords.TableEditorStorage;
			tpIndexes.Tag = HelpKeywords.TableEditorIndexes;
			tpConstraints.Tag = HelpKeywords.TableEditorConstraints;
			tpIotProperties.Tag = HelpKeywords.TableEditorIotProperties;
			tpCluster.Tag = HelpKeywords.TableEditorCluster;
			tpPartition.Tag = HelpKeywords.TableEditorPartitions;

			tpIotProperties.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
			tpStorage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1);
			tpCluster.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
			tpPartition.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(30);

			// The tag carries the mode that rb_CheckedChanged hands to OnTableModeChanged.
			rbNormal.Tag = TableMode.Normal;
			rbIOT.Tag = TableMode.IndexOrganized;
			rbClustered.Tag = TableMode.Clustered;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Edited object cast to OracleTable; the cast throws if localObject is another kind of
		/// DbObject.
		/// </summary>
		private OracleTable LocalTable
		{
			get
			{
				return (OracleTable)localObject;
			}
		}

		/// <summary>
		/// Falls back to Normal while no object is loaded.
		/// </summary>
		private TableMode TableMode
		{
			get
			{
				if (LocalTable != null)
				{
					return LocalTable.TableMode;
				}
				return TableMode.Normal;
			}
		}

		/// <summary>
		/// Local index partitions are aligned with the table first, so the generated DDL reflects
		/// the current partitioning.
		/// </summary>
		public override string GetCurrentDdlText()
		{
			SynchronizeIndexPartitionClause();
			return base.GetCurrentDdlText();
		}

		/// <summary>
		/// Undoes the old mode's tab changes, then applies the new mode's. Example, Clustered to
		/// IndexOrganized: the cluster tab goes, storage and partition return, cluster names are
		/// cleared on the table and each cluster column, the mode is stored, storage defaults are
		/// recomputed and reloaded, and the IOT tab is added. Picking the current mode returns at
		/// once.
		/// </summary>
		protected virtual void OnTableModeChanged(TableMode newMode)
		{
			if (LocalTable.TableMode == newMode)
			{
				return;
			}
			// leftIndexOrganized is set when leaving index-organized mode, so storage defaults get
			// recomputed for the plain layout and reloaded into the storage page.
			bool leftIndexOrganized = false;
			switch (LocalTable.TableMode)
			{
				case TableMode.IndexOrganized:
				{
					RemoveTab(tpIotProperties);
					leftIndexOrganized = true;
					break;
				}
				case TableMode.Clustered:
				{
					RemoveTab(tpCluster);
					AddTab(tpStorage);
					AddTab(tpPartition);
					LocalTable.ClusterName = (string.Empty);
					foreach (OracleColumn oracleColumn in LocalTable.CluColumns)
					{
						oracleColumn.ClusterName = (string.Empty);
					}
					UpdateClusterColumnField(newMode);
					break;
				}
			}
			LocalTable.TableMode = newMode;
			// A clustered table is never partitioned; otherwise the flag follows whether a
			// partition type is set, so leaving Clustered with a Range clause sets it back to
			// true.
			LocalTable.Partitioned = (newMode != TableMode.Clustered && LocalTable.PartitionClause.PartitionType != PartitionType.None);
			OracleTableStorageEditorPage oracleTableStorageEditorPage = editorPages[tpStorage] as OracleTableStorageEditorPage;
			// The storage page is refreshed only if it was created and is enabled.
			if (tpStorage.IsPageCreated && tpStorage.Enabled && oracleTableStorageEditorPage != null)
			{
				oracleTableStorageEditorPage.UpdateControls();
			}
			if (leftIndexOrganized)
			{
				LocalTable.StorageOptions.UpdateDefaults(false);
				if (oracleTableStorageEditorPage != null)
				{
					oracleTableStorageEditorPage.LoadToControls(localObject);
				}
			}
			switch (newMode)
			{
				case TableMode.IndexOrganized:
				{
					AddTab(tpIotProperties);
					LocalTable.StorageOptions.UpdateDefaults(false);
					if (oracleTableStorageEditorPage != null)
					{
						oracleTableStorageEditorPage.LoadToControls(localObject);
					}
					break;
				}
				case TableMode.Clustered:
				{
					AddTab(tpCluster);
					RemoveTab(tpStorage);
					RemoveTab(tpPartition);
					// With the cluster page created it prepares the cluster and checks column
					// compatibility; without it, the cluster owner just defaults to the table
					// owner.
					OracleTableClustersEditorPage oracleTableClustersEditorPage = editorPages[tpCluster] as OracleTableClustersEditorPage;
					if (oracleTableClustersEditorPage != null)
					{
						oracleTableClustersEditorPage.PrepareForCluster();
						oracleTableClustersEditorPage.CheckClusterColumnsCompatible();
					}
					else
					{
						LocalTable.ClusterOwner = LocalTable.Owner;
					}
					UpdateClusterColumnField(TableMode.Clustered);
					break;
				}
			}
			OnDbObjectChanged();
			UpdateStoragePageCaptionStr();
		}

		/// <summary>Takes a page out of the tab control (the pages that don't apply to the object).</summary>
		protected void RemoveTab(Crownwood.DotNetMagic.Controls.TabPage page)
		{
			if (tabControl.TabPages.Contains(page))
				tabControl.TabPages.Remove(page);
		}

		/// <summary>
		/// Re-inserts a page at a mode-specific position; a page already shown is left alone.
		/// Cluster goes to index 1, storage right after Indexes, partition two from the end while
		/// IOT properties is shown. Pages without a rule, or with a computed index of -1, are
		/// appended. E.g. with General, Constraints, Indexes shown, Storage goes to 2 + 1 = 3.
		/// </summary>
		protected virtual void AddTab(Crownwood.DotNetMagic.Controls.TabPage page)
		{
			if (tabControl.TabPages.Contains(page))
			{
				return;
			}
			int insertIndex = -1;
			if (page == tpCluster)
			{
				insertIndex = 1;
			}
			if (page == tpPartition && tabControl.TabPages.Contains(tpIotProperties))
			{
				insertIndex = tabControl.TabPages.Count - 2;
			}
			if (page == tpStorage)
			{
				insertIndex = tabControl.TabPages.IndexOf(tpIndexes) + 1;
			}
			if (page == tpConstraints)
			{
				insertIndex = tabControl.TabPages.IndexOf(tpCluster);
				if (insertIndex == -1)
				{
					insertIndex = tabControl.TabPages.IndexOf(tpGeneral) + 1;
				}
			}
			if (page == tpIndexes)
			{
				insertIndex = tabControl.TabPages.IndexOf(tpConstraints) + 1;
				if (insertIndex == -1)
				{
					insertIndex = tabControl.TabPages.IndexOf(tpGeneral) + 1;
				}
			}
			if (insertIndex >= 0)
			{
				tabControl.TabPages.Insert(insertIndex, page);
				return;
			}
			tabControl.TabPages.Add(page);
		}

		/// <summary>
		/// Tab visibility is rebuilt from the loaded object's mode, not from the previous state.
		/// Type, owner and cluster settings stay editable only while the object is not created. The
		/// partition tab shows for a new object on a connection supporting partitioning, or for any
		/// table already partitioned.
		/// </summary>
		protected override void LoadToControls(DbObject dbObject)
		{
			base.LoadToControls(dbObject);

			rbIOT.Enabled = LocalTable.ConnectionSupport.IsSupported("SupportsIot");
			tpCluster.Enabled = cbOwner.Enabled = (gbType.Enabled = dbObject.IsNotCreated);
			
			if (LocalTable.TableMode == TableMode.IndexOrganized)
			{
				AddTab(tpStorage);
				AddTab(tpIotProperties);
			}
			else
			{
				RemoveTab(tpIotProperties);
			}
			if (LocalTable.TableMode == TableMode.Clustered)
			{
				AddTab(tpCluster);
				RemoveTab(tpStorage);
			}
			else
			{
				RemoveTab(tpCluster);
				AddTab(tpStorage);
			}
			if ((dbObject.IsNotCreated && dbObject.ConnectionSupport.IsSupported("SupportsPartitioning")) || LocalTable.Partitioned)
			{
				AddTab(tpPartition);
			}
			else
			{
				RemoveTab(tpPartition);
			}
			// A new object must not open with focus on a non-default mode button.
			if (dbObject.IsNotCreated)
			{
				if (tpGeneral.StartFocus == rbIOT || tpGeneral.StartFocus == rbClustered)
				{
					tpGeneral.StartFocus = rbNormal;
				}
			}
			// Focus moves to the checked radio only when it already sits on another radio in the
			// group, so loading does not pull focus from elsewhere.
			rbIOT.Checked = (LocalTable.TableMode == TableMode.IndexOrganized);
			rbClustered.Checked = (LocalTable.TableMode == TableMode.Clustered);
			rbNormal.Checked = (LocalTable.TableMode == TableMode.Normal);
			if (rbIOT.Checked)
			{
				if (rbClustered.Focused || rbNormal.Focused)
				{
					rbIOT.Focus();
				}
			}
			if (rbClustered.Checked)
			{
				if (rbIOT.Focused || rbNormal.Focused)
				{
					rbClustered.Focus();
				}
			}
			if (rbNormal.Checked)
			{
				if (rbIOT.Focused || rbClustered.Focused)
				{
					rbNormal.Focus();
				}
			}
			UpdateStoragePageCaptionStr();
		}

		/// <summary>
		/// When the new object's mode would hide the selected tab, General is selected and false is
		/// returned. Normal hides cluster and IOT properties; IndexOrganized hides cluster;
		/// Clustered hides partition, storage and IOT properties.
		/// </summary>
		protected override bool EnsureActivePageValid(DbObject newDbObject)
		{
			if (!base.EnsureActivePageValid(newDbObject))
			{
				return false;
			}
			OracleTable oracleTable = newDbObject as OracleTable;
			// The first object loaded has no earlier mode to compare with.
			if (LocalTable == null || oracleTable.TableMode == LocalTable.TableMode)
			{
				return true;
			}
			bool selectedTabHidden = false;
			switch (oracleTable.TableMode)
			{
				case TableMode.Normal:
				{
					if (tabControl.SelectedTab == tpCluster || tabControl.SelectedTab == tpIotProperties)
					{
						selectedTabHidden = true;
					}
					break;
				}
				case TableMode.IndexOrganized:
				{
					if (tabControl.SelectedTab == tpCluster)
					{
						selectedTabHidden = true;
					}
					break;
				}
				case TableMode.Clustered:
				{
					if (tabControl.SelectedTab == tpPartition || tabControl.SelectedTab == tpStorage || tabControl.SelectedTab == tpIotProperties)
					{
						selectedTabHidden = true;
					}
					break;
				}
			}
			if (selectedTabHidden)
			{
				tabControl.SelectedTab = tpGeneral;
			}
			return !selectedTabHidden;
		}

		/// <summary>
		/// Appends one cell for colClustered, the last column: true when the column has a non-empty
		/// cluster name.
		/// </summary>
		protected override object[] GetColumnRow(DbColumn column)
		{
			object[] columnRow = base.GetColumnRow(column);
			object[] row = new object[columnRow.Length + 1];
			columnRow.CopyTo(row, 0);
			row[row.Length - 1] = !MiscUtils.IsEmpty(((OracleColumn)column).ClusterName);
			return row;
		}

		public override void RefreshColumns()
		{
			// Reapplies the Clustered grid column's visibility for the current mode after the grid
			// is rebuilt.
			base.RefreshColumns();
			UpdateClusterColumnField(LocalTable.TableMode);
		}

		/// <summary>
		/// Moves the label and grid down 28 pixels and shortens the grid by the same amount,
		/// keeping its bottom edge, to make room for the type group box.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			lbColumns.Top += 28;
			dgColumns.Top += 28;
			dgColumns.Height -= 28;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (gbType != null)
			{
				// The group box takes the name box width but never less than wantWidthForNameType;
				// Clustered is right-aligned with an 8-pixel margin and IOT is centred minus 8.
				// E.g. width 315 and rbClustered 80 wide gives Left 315 - 80 - 8 = 227.
				int width = edName.Width > wantWidthForNameType ? edName.Width : wantWidthForNameType;
				gbType.Width = width;
				rbClustered.Left = gbType.Width - rbClustered.Width - 8;
				rbIOT.Left = gbType.Width / 2 - rbIOT.Width / 2 - 8;
			}
		}

		protected override void SetControlsSizeAndLocation()
		{
			base.SetControlsSizeAndLocation();

			// With a comment indent in effect, the grid and comment box are widened to end flush
			// with the group box's right edge.
			if (identForComment > 0 && gbType != null && dgColumns.Right < gbType.Right)
			{
				dgColumns.Width = gbType.Right - dgColumns.Left;
				edComment.Width = dgColumns.Width;
			}
		}

		protected override bool CanDropColumn()
		{
			// The base editor must allow the drop, and for a new document it alone decides. An
			// existing table falls through to the per-column check below.
			bool result = base.CanDropColumn();
			if (result && !document.IsNew && LocalTable.Columns.Count > 0)
			{
				// Cell 6 of the focused row holds the column object. It may be dropped if it is
				// not yet created, or if the connection supports dropping columns and it is not a
				// cluster column.
				OracleColumn column = (dataSet.Tables["Columns"].Rows[dgColumnsView.FocusedRowHandle][6] as OracleColumn);
				result = (column.IsNotCreated || (column.ConnectionSupport.IsSupported("SupportDropColumn") && LocalTable.CluColumns.IndexOf(column) == -1));
			}
			return result;
		}

		/// <summary>
		/// An empty owner selects General, focuses the owner box and aborts with an exception. A
		/// new index-organized table without a primary key also aborts, except in the materialized
		/// view editor. Local index partitions are then synchronized before the base step.
		/// </summary>
		protected override void BeforeApplyChanges()
		{
			if (cbOwner.Text == ("")) // для не выбранной или не существующей БД
			{
				tabControl.SelectedTab = tpGeneral;
				cbOwner.Focus();
				throw new DbToolsException(ErrorsRes.DbTableEditor_EmptyDatabase);
			}
			if (LocalTable.IsNotCreated && LocalTable.IndexOrganized && (LocalTable.PrimaryKey == null && this is OracleMaterializedViewEditor == false))
			{
				throw new DbToolsException(OracleSR.OracleTableEditor_NoPkForIOT);
			}
			SynchronizeIndexPartitionClause();
			base.BeforeApplyChanges();
		}

		/// <summary>
		/// Once applied, the owner is locked; the name box is re-enabled except in the materialized
		/// view editor.
		/// </summary>
		public override bool ApplyChanges()
		{
			bool result = base.ApplyChanges();
			if ((this is OracleMaterializedViewEditor) == false)
				edName.Enabled = true;
			cbOwner.Enabled = false;
			return result;
		}

		/// <summary>
		/// Clustered mode shows the column 50 pixels wide; every other mode hides it. The lookup
		/// relies on colClustered's name set in CreateStrings.
		/// </summary>
		public virtual void UpdateClusterColumnField(TableMode mode)
		{
			if (clusterColumn == null)
			{
				clusterColumn = dgColumnsView.Columns[colClustered.ColumnName];
			}
			if (mode == TableMode.Clustered)
			{
				clusterColumn.Width = 50;
				clusterColumn.Visible = true;
				return;
			}
			clusterColumn.Visible = false;
		}

		/// <summary>
		/// A created table's mode is fixed, so the type group is disabled; clustered tables also
		/// lock the cluster page.
		/// </summary>
		protected override void AfterApplyChanges()
		{
			base.AfterApplyChanges();

			gbType.Enabled = false;
			switch (LocalTable.TableMode)
			{
				case TableMode.IndexOrganized:
				{
					break;
				}
				case TableMode.Clustered:
				{
					tpCluster.Enabled = false;
					break;
				}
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
		/// Before a column edit, OnTabPageChanged is called for the page that depends on the
		/// columns: partition for partitioned normal or IOT tables, cluster for clustered ones.
		/// </summary>
		protected override void BeforeColumnChange()
		{
			base.BeforeColumnChange();
			switch (LocalTable.TableMode)
			{
				case TableMode.Normal:
				case TableMode.IndexOrganized:
				{					
					if (LocalTable.Partitioned)
					{
						OnTabPageChanged(tpPartition);
					}
					break;
				}
				case TableMode.Clustered:
				{					
					OnTabPageChanged(tpCluster);
					break;
				}
			}
		}

		public override void OnDbObjectChanged()
		{
			base.OnDbObjectChanged();

			UpdateStoragePageCaptionStr();
		}

		#region partition
		/// <summary>
		/// Acts only once the partition page exists. Each partitioned local index copies the
		/// table's partition structure, or loses its local flag when the table is not partitioned.
		/// </summary>
		private void SynchronizeIndexPartitionClause()
		{
			//если таблица не партиционирована, но разделы локального индекса есть,
			//синхронизируем локальные индексы
			if (editorPages[tpPartition] is Control)
			{
				foreach (OracleIndex index in LocalTable.Indexes)
				{
					if (index.Partitioned && index.Local)
					{
						if (LocalTable.Partitioned)
						{
							index.PartitionClause.SyncronizeStructureWith(LocalTable.PartitionClause);
						}
						else
						{
							index.Local = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// The caption shows whether the table is partitioned; nothing happens while the storage
		/// tab is hidden, as in clustered mode.
		/// </summary>
		private void UpdateStoragePageCaptionStr()
		{
			if (tabControl.TabPages.Contains(tpStorage))
			{
				if (LocalTable.Partitioned)
				{
					tpStorage.Caption = OracleSR.PartitionedTableStorageTitle;
					return;
				}
				tpStorage.Caption = OracleObjectEditorsRes.OracleTableEditor_tpStorageTitle;
			}
		}
		#endregion

		/// <summary>
		/// The copied column drops its cluster name, so pasting it does not carry cluster
		/// membership.
		/// </summary>
		public override void Copy()
		{
			base.Copy();
			OracleColumn column = (OracleColumn)clippedColumn;
			column.ClusterName = "";
		}

		#region Class OracleTableEditor : Windows Form Designer generated code

		/// <summary>
		/// Adds the storage and partition tabs, the type radios and the bool Clustered data column
		/// to the base layout; every radio's CheckedChanged goes to rb_CheckedChanged.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(OracleTableEditor));
			this.tpStorage = new JallaRel.XEditors.EditorPage();
			this.tpCluster = new JallaRel.XEditors.EditorPage();
			this.tpPartition = new JallaRel.XEditors.EditorPage();
			this.lbType = new Label();
			this.rbNormal = new RadioButton();
			this.rbIOT = new RadioButton();
			this.rbClustered = new RadioButton();
			this.gbType = new GroupBox();
			this.tpIotProperties = new JallaRel.XEditors.EditorPage();
			this.colClustered = new DataColumn();
			((ISupportInitialize)(this.dgColumns)).BeginInit();
			((ISupportInitialize)(this.dataSet)).BeginInit();
			((ISupportInitialize)(this.dtColumns)).BeginInit();
			this.tpIndexes.SuspendLayout();
			this.tpConstraints.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tpCluster.SuspendLayout();
			this.tpPartition.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.tpStorage.SuspendLayout();
			this.tpIotProperties.SuspendLayout();
			this.SuspendLayout();
			// dgColumns
			this.dgColumns.AccessibleName = "DataGrid";
			this.dgColumns.AccessibleRole = System.Windows.Forms.AccessibleRole.Table;
			this.dgColumns.Size = new System.Drawing.Size(640, 298);
			this.dgColumns.TabIndex = 8;
			// lbColumns
			this.lbColumns.TabIndex = 7;
			// tpIndexes
			this.tpIndexes.Size = new System.Drawing.Size(640, 386);
			// tpConstraints
			this.tpConstraints.Size = new System.Drawing.Size(640, 386);
			// tabControl
			this.tabControl.Size = new System.Drawing.Size(640, 416);
			this.tabControl.TabPages.AddRange(new JallaRel.XEditors.EditorPage[] {
                this.tpStorage,
                this.tpPartition});
			this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tabControl_SelectionChanged);
			// tpGeneral
			this.tpGeneral.Size = new System.Drawing.Size(640, 386);
			this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
                        this.lbType,
                        this.gbType});
			// edName
			this.edName.Size = new System.Drawing.Size(315, 21);
			// cbOwner
			this.cbOwner.Size = new System.Drawing.Size(315, 21);
			// tpStorage
			this.tpStorage.ImageIndex = 3;
			this.tpStorage.CaptionBackColor = System.Drawing.Color.Empty;
			this.tpStorage.CaptionForeColor = System.Drawing.Color.Empty;
			this.tpStorage.CaptionBorderColor = System.Drawing.Color.Empty;
			this.tpStorage.Location = new System.Drawing.Point(0, 30);
			this.tpStorage.Name = "tpStorage";
			this.tpStorage.SelectedCaptionBackColor = System.Drawing.Color.Empty;
			this.tpStorage.SelectedCaptionForeColor = System.Drawing.Color.Empty;
			this.tpStorage.ShowCaption = false;
			this.tpStorage.SelectedCaptionBorderColor = System.Drawing.Color.Empty;
			this.tpStorage.Size = new System.Drawing.Size(640, 386);
			this.tpStorage.TabIndex = 3;
			this.tpStorage.Selected = false;
			// lbType
			this.lbType.AutoSize = true;
			this.lbType.Location = new System.Drawing.Point(16, 68);
			this.lbType.Name = "lbType";
			this.lbType.Size = new System.Drawing.Size(51, 14);
			this.lbType.TabIndex = 5;
			// gbType
			this.gbType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbType.Location = new System.Drawing.Point(96, 56);
			this.gbType.Name = "gbType";
			this.gbType.Size = new System.Drawing.Size(220, 30);
			this.gbType.TabIndex = 6;
			this.gbType.Text = "";
			this.gbType.Controls.Add(this.rbNormal);
			this.gbType.Controls.Add(this.rbIOT);
			this.gbType.Controls.Add(this.rbClustered);
			// rbNormal
			this.rbNormal.Checked = true;
			this.rbNormal.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbNormal.Location = new System.Drawing.Point(8, 12);
			this.rbNormal.Name = "rbNormal";
			this.rbNormal.Size = new System.Drawing.Size(80, 14);
			this.rbNormal.TabIndex = 0;
			this.rbNormal.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			// rbIOT
			this.rbIOT.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbIOT.Location = new System.Drawing.Point(90, 12);
			this.rbIOT.Name = "rbIOT";
			this.rbIOT.Size = new System.Drawing.Size(100, 14);
			this.rbIOT.TabIndex = 1;
			this.rbIOT.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			// rbClustered
			this.rbClustered.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.rbClustered.Location = new System.Drawing.Point(224, 12);
			this.rbClustered.Name = "rbClustered";
			this.rbClustered.Size = new System.Drawing.Size(80, 14);
			this.rbClustered.TabIndex = 2;
			this.rbClustered.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			// tpIotProperties
			this.tpIotProperties.AutoScroll = true;
			this.tpIotProperties.CaptionBackColor = System.Drawing.Color.Empty;
			this.tpIotProperties.CaptionForeColor = System.Drawing.Color.Empty;
			this.tpIotProperties.CaptionBorderColor = System.Drawing.Color.Empty;
			this.tpIotProperties.Location = new System.Drawing.Point(1, 30);
			this.tpIotProperties.Name = "tpIotProperties";
			this.tpIotProperties.SelectedCaptionBackColor = System.Drawing.Color.Empty;
			this.tpIotProperties.SelectedCaptionForeColor = System.Drawing.Color.Empty;
			this.tpIotProperties.SelectedCaptionBorderColor = System.Drawing.Color.Empty;
			this.tpIotProperties.Size = new System.Drawing.Size(398, 269);
			this.tpIotProperties.TabIndex = 4;
			// tpCluster
			this.tpCluster.CaptionBackColor = System.Drawing.Color.Empty;
			this.tpCluster.CaptionForeColor = System.Drawing.Color.Empty;
			this.tpCluster.CaptionBorderColor = System.Drawing.Color.Empty;
			this.tpCluster.Location = new System.Drawing.Point(0, 30);
			this.tpCluster.Name = "tpCluster";
			this.tpCluster.SelectedCaptionBackColor = System.Drawing.Color.Empty;
			this.tpCluster.SelectedCaptionForeColor = System.Drawing.Color.Empty;
			this.tpCluster.SelectedCaptionBorderColor = System.Drawing.Color.Empty;
			this.tpCluster.Size = new System.Drawing.Size(640, 386);
			this.tpCluster.TabIndex = 4;
			// colClustered
			this.colClustered.DataType = typeof(bool);
			// tpPartition
			this.tpPartition.AutoScroll = true;
			this.tpPartition.Location = new System.Drawing.Point(0, 30);
			this.tpPartition.Name = "tpPartition";
			this.tpPartition.Size = new System.Drawing.Size(640, 386);
			this.tpPartition.TabIndex = 5;
			// OracleTableEditor
			this.TabIndex = 0;
			this.Controls.Add(this.tabControl);
			this.Name = "OracleTableEditor";
			this.Size = new System.Drawing.Size(640, 416);
			this.dtColumns.Columns.Add(this.colClustered);
			((ISupportInitialize)(this.dgColumns)).EndInit();
			((ISupportInitialize)(this.dataSet)).EndInit();
			((ISupportInitialize)(this.dtColumns)).EndInit();
			this.tpIndexes.ResumeLayout(false);
			this.tpConstraints.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.tpCluster.ResumeLayout(false);
			this.tpPartition.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.tpStorage.ResumeLayout(false);
			this.tpIotProperties.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Besides captions, this sets colClustered's name, which UpdateClusterColumnField later
		/// uses as the grid column key, so it runs right after InitializeComponent.
		/// </summary>
		private void CreateStrings()
		{
			tpPartition.Caption = OracleObjectEditorsRes.OracleTableEditor_tpPartitionTitle;
			colClustered.ColumnName = OracleObjectEditorsRes.OracleTableEditor_colClusteredColumnName;
			rbClustered.Text = OracleObjectEditorsRes.OracleTableEditor_rbClusteredText;
			tpCluster.Caption = OracleObjectEditorsRes.OracleTableEditor_tpClusterTitle;
			lbType.Text = OracleObjectEditorsRes.OracleTableEditor_lbTypeText;
			rbNormal.Text = OracleObjectEditorsRes.OracleTableEditor_rbNormalText;
			rbIOT.Text = OracleObjectEditorsRes.OracleTableEditor_rbIOTText;
			tpIotProperties.Caption = OracleObjectEditorsRes.OracleTableEditor_tpIotPropertiesTitle;
			tpIotProperties.CaptionTip = OracleObjectEditorsRes.OracleTableEditor_tpIotPropertiesToolTip;
			tpStorage.Caption = OracleObjectEditorsRes.OracleTableEditor_tpStorageTitle;
			tpStorage.CaptionTip = OracleObjectEditorsRes.OracleTableEditor_tpStorageToolTip;
		}

		/// <summary>
		/// Selecting the IOT tab runs the base tab change for the constraints tab, then makes the
		/// IOT page active and refreshes columns and its controls.
		/// </summary>
		private void tabControl_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
		{
			if (tabControl.SelectedTab == tpIotProperties)
			{
				base.OnTabPageChanged(tpConstraints);
				activeEditorPage = (editorPages[tpIotProperties] as EditorPage);
				RefreshColumns();
				activeEditorPage.UpdateControls();
			}
		}
		#endregion
		/// <summary>
		/// Constraints are disabled in the cluster and materialized view editors.
		/// </summary>
		private static bool AllowConstraints
		{
			get
			{
				return !(CurrentInstance is OracleClusterEditor) && !(CurrentInstance is OracleMaterializedViewEditor);
			}
		}

		/// <summary>
		/// Click handlers pass a constraint kind name to AddConstraint on CurrentInstance.
		/// </summary>
		private static void NewCheckConstraintClick(ICommand sender, ref CommandStatus status)
		{
			((OracleTableEditor)(CurrentInstance)).AddConstraint("CheckConstraint");
		}

		private static void NewPrimaryKeyClick(ICommand sender, ref CommandStatus status)
		{
			((OracleTableEditor)(CurrentInstance)).AddConstraint("Primary");
		}

		/// <summary>
		/// Enabled only while the table has no primary key, and hidden where constraints are not
		/// allowed.
		/// </summary>
		private static void NewPrimaryKeyUpdate(ICommand sender, ref CommandStatus status)
		{
			OracleTableEditor editor = CurrentInstance as OracleTableEditor;
			sender.Enabled = editor != null && !editor.HasPrimaryKey && AllowConstraints;
			sender.Visible = AllowConstraints;
		}

		private static void NewForeignKeyClick(ICommand sender, ref CommandStatus status)
		{
			((OracleTableEditor)(CurrentInstance)).AddConstraint("ForeignKey");
		}

		private static void NewUniqueKeyClick(ICommand sender, ref CommandStatus status)
		{
			((OracleTableEditor)(CurrentInstance)).AddConstraint("UniqueKey");
		}

		/// <summary>
		/// Enabled when the current editor is of this type and allows constraints; hidden only in
		/// the cluster editor.
		/// </summary>
		private static void SimpleEditorUpdate(ICommand sender, ref CommandStatus status)
		{
			OracleTableEditor editor = CurrentInstance as OracleTableEditor;
			sender.Enabled = editor != null && AllowConstraints;
			sender.Visible = !(editor is OracleClusterEditor);
		}

		/// <summary>
		/// Drop and modify act only when the active page is a constraints page; otherwise the click
		/// does nothing.
		/// </summary>
		private static void DeletePrimaryKeyClick(ICommand sender, ref CommandStatus status)
		{
			OracleTableEditor editor = (OracleTableEditor)(CurrentInstance);
			DbTableConstraintsEditorPage editorPage = editor.activeEditorPage as DbTableConstraintsEditorPage;
			if (editorPage != null)
			{
				editorPage.DropConstraint();
			}
		}

		/// <summary>
		/// Enabled only on the constraints tab with a constraint selected.
		/// </summary>
		private static void DeletePrimaryKeyUpdate(ICommand sender, ref CommandStatus status)
		{
			OracleTableEditor editor = (OracleTableEditor)(CurrentInstance);
			sender.Enabled = (editor != null && editor.tabControl.SelectedTab == editor.tpConstraints && editor.activeEditorPage.SelectedObject != null);
			sender.Visible = !(editor is OracleClusterEditor);
		}

		private static void ModifyPrimaryKeyClick(ICommand sender, ref CommandStatus status)
		{
			OracleTableEditor editor = (OracleTableEditor)(CurrentInstance);
			DbTableConstraintsEditorPage editorPage = editor.activeEditorPage as DbTableConstraintsEditorPage;
			if (editorPage != null)
			{
				editorPage.ModifyConstraint();
			}
		}

		private static void ModifyPrimaryKeyUpdate(ICommand sender, ref CommandStatus status)
		{
			OracleTableEditor editor = (OracleTableEditor)(CurrentInstance);
			sender.Enabled = (editor != null && editor.tabControl.SelectedTab == editor.tpConstraints && editor.activeEditorPage.SelectedObject != null);
			sender.Visible = !(editor is OracleClusterEditor);
		}

		/// <summary>
		/// Changes made while loading are ignored. Unchecking a radio also raises CheckedChanged,
		/// so only the newly checked one triggers a mode change.
		/// </summary>
		private void rb_CheckedChanged(object sender, EventArgs e)
		{
			if (loading)
			{
				return;
			}
			RadioButton radio = sender as RadioButton;
			if (radio != null && radio.Checked)
			{
				this.OnTableModeChanged((TableMode)radio.Tag);
			}
		}

		/// <summary>
		/// Cell 6 holds the DbColumn behind the row.
		/// </summary>
		private void DataSetColumns_RowDeleting(object sender, DataRowChangeEventArgs e)
		{
			deletingRow = (e.Row[6] as DbColumn);
		}

		private void DataSetColumns_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
			OnColumnDeleted(deletingRow);
			deletingRow = null;
		}

		/// <summary>
		/// Only edits and additions made outside loading are relayed; other actions such as commits
		/// are skipped.
		/// </summary>
		private void DataSetColumns_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (!this.loading)
			{
				if (e.Action == DataRowAction.Change || e.Action == DataRowAction.Add)
				{
					OnColumnChanged(e.Row[6] as DbColumn);
				}
			}
		}

		#region Column delete/change event processing

		/// <summary>
		/// Add and remove lock the instance through MethodImplOptions.Synchronized.
		/// </summary>
		public event ColumnChangedEventHandler ColumnDeleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onColumnDeleted += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onColumnDeleted -= value;
			}
		}

		public event ColumnChangedEventHandler ColumnChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.onColumnChanged += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.onColumnChanged -= value;
			}
		}

		protected void OnColumnDeleted(DbColumn column)
		{
			// The include column of an index-organized table may not point at a column that no
			// longer exists, so it is reset to "not specified" (empty) before listeners are told.
			if (this.LocalTable.IndexOrganized && column.Name == this.LocalTable.IncludeColumn)
			{
				this.LocalTable.IncludeColumn = string.Empty;
			}
			if (this.onColumnDeleted != null)
			{
				this.onColumnDeleted(column);
			}
		}

		/// <summary>
		/// Raised from DataSetColumns_RowChanged for row edits and additions.
		/// </summary>
		protected void OnColumnChanged(DbColumn column)
		{
			if (this.onColumnChanged != null)
			{
				this.onColumnChanged(column);
			}
		}

		#endregion
	}
}
