/*
 * A Windows Forms control that edits the WHERE or HAVING criterion tree of a SelectStatement as an
 * indented, single-column grid, with a DevExpress toolbar to add, compose and delete criteria and
 * to switch a compound criterion's type. SynchronizeWithControls loads the chosen clause into a
 * CriteriaTable, whose DefaultView is bound to the grid. Toolbar and mouse handlers change that
 * table, then call Refresh, which rebinds the grid, updates the buttons and raises
 * SelectStatementChanged. The shared state is the table, the expressions list built from the FROM
 * columns, menuIndex and silentMode. CriterionNode holds one row's criterion, indent level and
 * expand state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using JallaRel.XGrid;
using JallaRel.XEditors;
using JallaRel.DbTools.Utils;
using DevExpress.XtraBars;

namespace JallaRel.DbTools.QueryBuilder
{
	internal class CriteriaEditor : System.Windows.Forms.UserControl
	{
		#region
		/// <summary>
		/// Wraps the raw mouse event for TreeItemMouseDown; ColumnIndex starts at 1 and the handler
		/// sets it to 0 when the click falls inside a row's indent area.
		/// </summary>
		private class CriteriaGridMouseEventArgs : EventArgs
		{
			public MouseEventArgs MouseEvent;
			public int ColumnIndex = 1;
			public CriteriaGridMouseEventArgs() : base() {}
			public CriteriaGridMouseEventArgs(MouseEventArgs e) : base() 
			{
				this.MouseEvent = e;
			}
		}
		///////////////////////////////////
		private class CriteriaGrid : DataGrid
		{
			public event EventHandler TreeItemMouseDown;
			/// <summary>
			/// base.OnMouseDown is not called, so default DataGrid click handling does not run and
			/// selection and editing on click happen only through the TreeItemMouseDown subscriber.
			/// </summary>
			protected override void OnMouseDown(MouseEventArgs e)
			{
				CriteriaGridMouseEventArgs args = new CriteriaGridMouseEventArgs(e);
				if (TreeItemMouseDown != null) 
				{
					TreeItemMouseDown(this, args);
				}
			}
		}
		#endregion
		private CriteriaGrid criteriaGrid;
		private DataGridTableStyle TableStyle;
		private DataGridCriterionColumn CriterionColumn;
		private System.ComponentModel.IContainer components = null;		
		protected DevExpress.XtraBars.BarDockControl barDockControl3;
		protected DevExpress.XtraBars.BarDockControl barDockControl4;
		protected DevExpress.XtraBars.BarDockControl barDockControl2;
		protected DevExpress.XtraBars.BarDockControl barDockControlTop;
		protected DevExpress.XtraBars.Bar toolBar;
		private DevExpress.XtraBars.BarSubItem btMainOperationType;
		private DevExpress.XtraBars.BarButtonItem btAny;
		private DevExpress.XtraBars.BarButtonItem btNone;
		private DevExpress.XtraBars.BarButtonItem btAll;
		private DevExpress.XtraBars.BarButtonItem btNotAll;
		private DevExpress.XtraBars.BarButtonItem btAdd;
		private DevExpress.XtraBars.BarButtonItem btAddCompose;
		private DevExpress.XtraBars.BarButtonItem btDelete;
		private DevExpress.XtraBars.BarAndDockingController XBarsController;
		private DevExpress.XtraBars.BarManager XBarsManager;
		private CriteriaTable criteriaTable = new CriteriaTable();
		private CriteriaType _criteriaType = CriteriaType.Where;
		/// <summary>
		/// Holds one Expression per column of each FROM item; the same list is passed to
		/// CriterionColumn as both its first and third item set.
		/// </summary>
		private ArrayList expressions = new ArrayList();
		private SelectStatement _select;
		private SqlGenerator _sqlGenerator;
		/// <summary>
		/// Position of the chosen link in btMainOperationType, in link order: 0 All, 1 Any, 2 None,
		/// 3 NotAll; it is passed to ChangeCompoundType and AddCompoundCriterion.
		/// </summary>
		private int menuIndex = 0;
		/// <summary>
		/// Set during SynchronizeWithControls so that an edit committed there does not trigger
		/// Refresh and raise SelectStatementChanged.
		/// </summary>
		private bool silentMode = false;
		/// <summary>
		/// Static copy of Criterion.operators, built once and shared by every editor instance.
		/// </summary>
		private static ArrayList operators;

		public event EventHandler SelectStatementChanged;

		static CriteriaEditor()
		{
			operators = new ArrayList();
			operators.AddRange(Criterion.operators);
		}

		public CriteriaEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			InitializeResources();
			this.Font = JallaRel.DbTools.WinUtils.FontTahoma;
			if (!DesignMode)
			{
				XBarsController.PaintStyleName = WinUtils.GetDevExpressStyle(ServiceManager.Windows.Style);
				criteriaTable = new CriteriaTable();
				//Установка пунктов главного меню
				LinkPersistInfo info = btMainOperationType.LinksPersistInfo[0];
				btMainOperationType.Caption = info.Item.Caption;
				btMainOperationType.Description = info.Item.Description;
				menuIndex = 0;
				criteriaGrid.DataSource = criteriaTable.DefaultView;
				//Установка опций CriterionColumn
				CriterionColumn.SetItems(expressions, operators, expressions);
				CriterionColumn.DropDown += new EventHandler(CriterionColumn_DropDown);
				CriterionColumn.EndEdit += new EventHandler(CriterionColumn_EndEdit);
				criteriaGrid.TreeItemMouseDown += new EventHandler(CriteriaGrid_TreeItemMouseDown);
				this.criteriaGrid.SizeChanged += new EventHandler(CriteriaGrid_SizeChanged);
				criteriaGrid.CurrentCellChanged += new EventHandler(criteriaGrid_CurrentCellChanged);
				UpdateButtons();
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// XBarsManager is created without the components container, unlike XBarsController, so
			// it has to be disposed here on its own.
			if( disposing )
			{
				if (XBarsManager != null) 
				{
					XBarsManager.Dispose();
					XBarsManager = null;
				}

				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{ 
			this.components = new System.ComponentModel.Container();
			this.criteriaGrid = new CriteriaGrid();
			this.TableStyle = new System.Windows.Forms.DataGridTableStyle();
			this.CriterionColumn = new JallaRel.DbTools.QueryBuilder.DataGridCriterionColumn();
			this.XBarsManager = new DevExpress.XtraBars.BarManager();
			this.toolBar = new DevExpress.XtraBars.Bar();
			this.btMainOperationType = new DevExpress.XtraBars.BarSubItem();
			this.btAll = new DevExpress.XtraBars.BarButtonItem();
			this.btAny = new DevExpress.XtraBars.BarButtonItem();
			this.btNone = new DevExpress.XtraBars.BarButtonItem();
			this.btNotAll = new DevExpress.XtraBars.BarButtonItem();
			this.btAdd = new DevExpress.XtraBars.BarButtonItem();
			this.btAddCompose = new DevExpress.XtraBars.BarButtonItem();
			this.btDelete = new DevExpress.XtraBars.BarButtonItem();
			this.XBarsController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
			this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
			this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			((System.ComponentModel.ISupportInitialize)(this.criteriaGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.XBarsManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.XBarsController)).BeginInit();
			this.SuspendLayout();
			// 
			// criteriaGrid
			// 
			this.criteriaGrid.AllowNavigation = false;
			this.criteriaGrid.AllowSorting = false;
			this.criteriaGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.criteriaGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.criteriaGrid.CaptionVisible = false;
			this.criteriaGrid.ColumnHeadersVisible = false;
			this.criteriaGrid.DataMember = "";
			this.criteriaGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.criteriaGrid.Location = new System.Drawing.Point(0, 24);
			this.criteriaGrid.Name = "criteriaGrid";
			this.criteriaGrid.ReadOnly = true;
			this.criteriaGrid.RowHeadersVisible = false;
			this.criteriaGrid.Size = new System.Drawing.Size(360, 128);
			this.criteriaGrid.TabIndex = 0;
			this.criteriaGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																									 this.TableStyle});
			// 
			// TableStyle
			// 
			this.TableStyle.AllowSorting = false;
			this.TableStyle.ColumnHeadersVisible = false;
			this.TableStyle.DataGrid = this.criteriaGrid;
			this.TableStyle.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																										  this.CriterionColumn});
			this.TableStyle.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.TableStyle.MappingName = "CriteriaTable";
			this.TableStyle.RowHeadersVisible = false;
			// 
			// CriterionColumn
			// 
			this.CriterionColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.CriterionColumn.MappingName = "Criterion";
			this.CriterionColumn.Width = 75;
			// 
			// XBarsManager
			// 
			this.XBarsManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
					this.toolBar});
			this.XBarsManager.AllowCustomization = false;
			this.XBarsManager.AllowQuickCustomization = false;
			this.XBarsManager.AllowShowToolbarsPopup = false;
			this.XBarsManager.Controller = this.XBarsController;
			this.XBarsManager.DockControls.Add(this.barDockControl4);
			this.XBarsManager.DockControls.Add(this.barDockControl3);
			this.XBarsManager.DockControls.Add(this.barDockControl2);
			this.XBarsManager.DockControls.Add(this.barDockControlTop);
			this.XBarsManager.Form = this;
			this.XBarsManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
						this.btMainOperationType,
						this.btAny,
						this.btNone,
						this.btAll,
						this.btNotAll,
						this.btAdd,
						this.btAddCompose,
						this.btDelete});
			this.XBarsManager.MainMenu = this.toolBar;
			this.XBarsManager.MaxItemId = 8;
			this.XBarsManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.Fade;
			this.XBarsManager.UseAltKeyForMenu = false;
			this.XBarsManager.UseF10KeyForMenu = false;
			// 
			// XBarsController
			// 
			this.XBarsController.PaintStyleName = "Office2003";
			this.XBarsController.PropertiesBar.AllowLinkLighting = false;
			this.XBarsController.PropertiesBar.ScaleIcons = false;
			// 
			// toolBar
			// 
			this.toolBar.BarName = "ToolBar";
			this.toolBar.DockCol = 0;
			this.toolBar.DockRow = 0;
			this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
					new DevExpress.XtraBars.LinkPersistInfo(this.btMainOperationType),
					new DevExpress.XtraBars.LinkPersistInfo(this.btAdd),
					new DevExpress.XtraBars.LinkPersistInfo(this.btAddCompose),
					new DevExpress.XtraBars.LinkPersistInfo(this.btDelete)});
			this.toolBar.OptionsBar.AllowQuickCustomization = false;
			this.toolBar.OptionsBar.DrawDragBorder = false;
			this.toolBar.OptionsBar.UseWholeRow = true;
			this.toolBar.OptionsBar.DisableClose = true;
			this.toolBar.OptionsBar.DisableCustomization = true;
			// 
			// btMainOperationType
			// 
			this.btMainOperationType.Id = 0;
			this.btMainOperationType.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
					 new DevExpress.XtraBars.LinkPersistInfo(this.btAll),
					 new DevExpress.XtraBars.LinkPersistInfo(this.btAny),
					 new DevExpress.XtraBars.LinkPersistInfo(this.btNone),
					 new DevExpress.XtraBars.LinkPersistInfo(this.btNotAll)});
			this.btMainOperationType.Name = "btMainOperationType";
			// 
			// btAll
			// 
			this.btAll.Id = 3;
			this.btAll.Name = "btAll";
			this.btAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.CriteriaOperators_ItemClick);
			// 
			// btAny
			// 
			this.btAny.Id = 1;
			this.btAny.Name = "btAny";
			this.btAny.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.CriteriaOperators_ItemClick);
			// 
			// btNone
			// 
			this.btNone.Id = 2;
			this.btNone.Name = "btNone";
			this.btNone.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.CriteriaOperators_ItemClick);
			// 
			// btNotAll
			// 
			this.btNotAll.Id = 4;
			this.btNotAll.Name = "btNotAll";
			this.btNotAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.CriteriaOperators_ItemClick);
			// 
			// btAdd
			// 
			this.btAdd.Id = 5;
			this.btAdd.Name = "btAdd";
			this.btAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAdd_ItemClick);
			// 
			// btAddCompose
			// 
			this.btAddCompose.Id = 6;
			this.btAddCompose.Name = "btAddCompose";
			this.btAddCompose.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAddCompose_ItemClick);
			// 
			// btDelete
			// 
			this.btDelete.Id = 7;
			this.btDelete.Name = "btDelete";
			this.btDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btDelete_ItemClick);
			// 
			// CriteriaEditor
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
						  this.criteriaGrid,
						  this.barDockControl2,
						  this.barDockControlTop,
						  this.barDockControl3,
						  this.barDockControl4});
			this.Name = "CriteriaEditor";
			this.Size = new System.Drawing.Size(360, 150);
			((System.ComponentModel.ISupportInitialize)(this.criteriaGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.XBarsManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.XBarsController)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Loads localized captions from QueryBuilderRes; InitializeComponent sets no captions, so
		/// nothing set there is overwritten.
		/// </summary>
		private void InitializeResources()
		{
			toolBar.Text = QueryBuilderRes.CriteriaEditor_toolBarText;
			btMainOperationType.Caption = QueryBuilderRes.CriteriaEditor_btMainOperationTypeCaption;
			btAll.Caption = QueryBuilderRes.CriteriaEditor_btAllCaption;
			btAny.Caption = QueryBuilderRes.CriteriaEditor_btAnyCaption;
			btNone.Caption = QueryBuilderRes.CriteriaEditor_btNoneCaption;
			btNotAll.Caption = QueryBuilderRes.CriteriaEditor_btNotAllCaption;
			btAdd.Caption = QueryBuilderRes.CriteriaEditor_btAddCaption;
			btAddCompose.Caption = QueryBuilderRes.CriteriaEditor_btAddComposeCaption;
			btDelete.Caption = QueryBuilderRes.CriteriaEditor_btDeleteCaption;
		}

		#region Properties
		/// <summary>
		/// Read only in SynchronizeWithControls, so a change takes effect at the next
		/// synchronization.
		/// </summary>
		public CriteriaType CriteriaType
		{
			get {return _criteriaType;}
			set {_criteriaType = value;}
		}

		[Browsable(false)]
		public SelectStatement SelectStatement
		{
			get { return _select; }
			set { _select = value; }
		}

		[Browsable(false)]
		public SqlGenerator SqlGenerator
		{
			get { return _sqlGenerator; }
			set
			{
				// Also handed to the table, which keeps its own reference.
				_sqlGenerator = value;
				criteriaTable.SqlGenerator = value;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Reloads the grid from the statement: picks Where or Having, commits any open edit,
		/// rebuilds or clears the rows, rebinds the view, then restores the previous row if it
		/// still exists.
		/// </summary>
		public void SynchronizeWithControls()
		{
			Criterion sourceCriterion;
			if (_select == null) return;
			// Clearing the active control takes focus away from the cell editor before the rows
			// are replaced.
			this.ActiveControl = null;
			if (_criteriaType == CriteriaType.Where) sourceCriterion = _select.Where;
			else sourceCriterion = _select.Having;
			criteriaTable.Criterion = sourceCriterion;
			silentMode = true;
			int oldIndex = criteriaGrid.CurrentRowIndex;
			if (CriterionColumn.IsEdit())
			{
				criteriaGrid.EndEdit(CriterionColumn, CriterionColumn.EditedRow, true);
				CriterionColumn.Hide();
			}
			// With no FROM items there are no columns to offer, so the table is emptied and
			// collapsed instead of refreshed.
			if (_select.FromList.Count == 0)
			{
				criteriaTable.Clear();
				criteriaTable.CollapseData(0);
			}
			else 
			{
				UpdateExpressions();
				criteriaTable.RefreshContents();
			}
			// Only rows whose Visible column is true are shown, so rows hidden by collapsing are
			// filtered out.
			criteriaTable.DefaultView.RowFilter = "Visible = true";
			// Setting DataSource to null before assigning it again forces the grid to rebind to
			// the refreshed view.
			criteriaGrid.DataSource = null;
			criteriaGrid.DataSource = criteriaTable.DefaultView;
			// Row 0 and out-of-range indexes are left to the grid's default; for example, oldIndex
			// 4 with 3 rows is not restored.
			if (oldIndex > 0 && oldIndex < criteriaTable.Rows.Count)
				criteriaGrid.CurrentRowIndex = oldIndex;
			btAddCompose.Enabled = false;
			UpdateButtons();
			silentMode = false;
		}

		private void OnSelectStatementChanged()
		{
			if (SelectStatementChanged != null)
				SelectStatementChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Inside this class, Refresh calls reach this method rather than Control.Refresh: it
		/// rebinds the grid, recomputes the buttons and notifies listeners.
		/// </summary>
		private void Refresh()
		{
			criteriaGrid.DataSource = null;
			criteriaGrid.DataSource = criteriaTable.DefaultView;
			UpdateButtons();
			OnSelectStatementChanged();
		}

		/// <summary>
		/// For example, two FROM items with 3 and 4 columns produce 7 expressions, which are then
		/// pushed to the column editor.
		/// </summary>
		private void UpdateExpressions()
		{
			expressions.Clear();
			foreach(FromListItem fromItem in _select.FromList)
				foreach(IDbColumn column in fromItem.Table.Columns)
					expressions.Add(new Expression(fromItem, column));
			CriterionColumn.SetItems(expressions, operators, expressions);
		}

		/// <summary>
		/// Add needs at least one row and Delete at least two; a current row whose LogicalOperation
		/// is not the string "null" counts as compound, which disables AddCompose, enables the type
		/// menu and sets its caption.
		/// </summary>
		private void UpdateButtons()
		{
			bool bExpHavingEnabled = criteriaTable.Rows.Count > 0;
			bool bDeleteEnabled = criteriaTable.Rows.Count > 1;
			bool isCompound = false;
			// The RowCount check guards the indexer when the grid reports a current row but the
			// table is empty.
			if (criteriaGrid.CurrentCell.RowNumber > -1 && criteriaTable.RowCount > 0)
			{
				CriterionNode curNode = (CriterionNode)criteriaTable[criteriaGrid.CurrentCell.RowNumber];
				if(curNode.Criterion.Criteria.LogicalOperation != "null")
				{
					btMainOperationType.Caption = GetMenuItemName(curNode.Criterion);
					isCompound = true;
				}
			}
			btAdd.Enabled = bExpHavingEnabled;
			btAddCompose.Enabled = bDeleteEnabled && !isCompound;
			btDelete.Enabled = bDeleteEnabled;
			btMainOperationType.Enabled = isCompound ? bExpHavingEnabled : false;
		}

		/// <summary>
		/// Maps negation and operator to a caption: negated AND gives NotAll, AND gives All,
		/// negated OR gives None, and every other combination gives Any.
		/// </summary>
		private string GetMenuItemName(Criterion criterion)
		{
			if(criterion.Negation && criterion.Criteria.LogicalOperation == "AND")
				return QueryBuilderRes.CriteriaEditor_btNotAllCaption;
			else if(!criterion.Negation && criterion.Criteria.LogicalOperation == "AND")
				return QueryBuilderRes.CriteriaEditor_btAllCaption;
			else if(criterion.Negation && criterion.Criteria.LogicalOperation == "OR")
				return QueryBuilderRes.CriteriaEditor_btNoneCaption;
			else return QueryBuilderRes.CriteriaEditor_btAnyCaption;
		}

		/// <summary>
		/// For example, with 5 rows and row 4 deleted, 4 rows remain; rowIndex 4 is not below 4, so
		/// it is clamped to 3.
		/// </summary>
		private void DeleteCurrentRow()
		{
			if (criteriaGrid.CurrentCell.RowNumber > -1)
			{
				if (CriterionColumn.IsEdit())
				{
					criteriaGrid.EndEdit(CriterionColumn, CriterionColumn.EditedRow, true);
					CriterionColumn.Hide();
				}
				int rowIndex = criteriaGrid.CurrentRowIndex;
				criteriaTable.RemoveRow(criteriaGrid.CurrentCell.RowNumber);
				if (criteriaTable.RowCount != 0 && rowIndex >= criteriaTable.RowCount)
					rowIndex = criteriaTable.RowCount - 1;
				Refresh();
				criteriaGrid.CurrentRowIndex = rowIndex;
			}
		}
		#endregion

		#region EventHandlers (OnOperClick, UpdateButtons, OnCriteriaGridKeyUp)
		/// <summary>
		/// Applies the chosen compound type to the current row, or to row 0 when there is no
		/// current row.
		/// </summary>
		private void CriteriaOperators_ItemClick(object Sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			btMainOperationType.Caption = e.Item.Caption;
			btMainOperationType.Description = e.Item.Description;
			menuIndex = btMainOperationType.ItemLinks.IndexOf(e.Link);
			int rowIndex = criteriaGrid.CurrentCell.RowNumber > -1 ? criteriaGrid.CurrentCell.RowNumber : 0;
			criteriaTable.ChangeCompoundType(rowIndex, menuIndex);
			criteriaGrid.Invalidate();
			Refresh();
		}

		/// <summary>
		/// The grid is unbound while the table changes; AddCriterion returns the new row's index,
		/// which becomes the current row.
		/// </summary>
		private void btAdd_ItemClick(object Sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			int rowIndex = criteriaGrid.CurrentCell.RowNumber > -1 ? criteriaGrid.CurrentCell.RowNumber : 0;
			if (CriterionColumn.IsEdit())
			{
				criteriaGrid.EndEdit(CriterionColumn, CriterionColumn.EditedRow, true);
				CriterionColumn.Hide();
			}
			criteriaGrid.DataSource = null;
			rowIndex = criteriaTable.AddCriterion(rowIndex);
			Refresh();
			criteriaGrid.DataSource = criteriaTable.DefaultView;
			criteriaGrid.CurrentRowIndex = rowIndex;
		}

		private void btAddCompose_ItemClick(object Sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// menuIndex starts at 0 and is only set from IndexOf, so this guard skips a link that
			// was not found.
			if (menuIndex > -1)
			{
				if (CriterionColumn.IsEdit())
				{
					criteriaGrid.EndEdit(CriterionColumn, CriterionColumn.EditedRow, true);
					CriterionColumn.Hide();
				}
				int rowIndex = criteriaGrid.CurrentCell.RowNumber;
				// Inserts at CurrentRowIndex, then restores the previous current cell row.
				criteriaTable.AddCompoundCriterion(criteriaGrid.CurrentRowIndex, menuIndex);
				Refresh();
				criteriaGrid.CurrentRowIndex = rowIndex;
			}
		}

		private void btDelete_ItemClick(object Sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			DeleteCurrentRow();
		}

		/// <summary>
		/// Deletes only when the current row is selected and is not the last row of the table.
		/// </summary>
		private void CriteriaGrid_KeyUp(object Sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete && criteriaGrid.IsSelected(criteriaGrid.CurrentRowIndex)
				&& criteriaGrid.CurrentRowIndex < criteriaTable.Rows.Count - 1)
				DeleteCurrentRow();
		}

		/// <summary>
		/// A compound current row enables the type menu and disables AddCompose; a plain row does
		/// the reverse, with no row-count checks.
		/// </summary>
		private void criteriaGrid_CurrentCellChanged(object sender, EventArgs e)
		{
			bool isCompound = false;
			if (criteriaGrid.CurrentRowIndex > -1)
			{
				CriterionNode curNode = (CriterionNode)criteriaTable[criteriaGrid.CurrentRowIndex];
				if(curNode.Criterion.Criteria.LogicalOperation != "null")
					isCompound = true;
			}
			btAddCompose.Enabled = !isCompound;
			btMainOperationType.Enabled = isCompound;
		}

		private void CriterionColumn_EndEdit(object Sender, EventArgs e)
		{
			if (silentMode) return;
			Refresh();
		}

		/// <summary>
		/// Rebuilds the expressions when the editor opens, so the list reflects the current FROM
		/// columns.
		/// </summary>
		private void CriterionColumn_DropDown(object Sender, EventArgs e)
		{
			UpdateExpressions();
		}

		/// <summary>
		/// Example: IndentLevel 2 with IndentSize 15 gives ofset 30. A click at X up to 30 only
		/// selects the row, X from 31 to 45 also calls RowClick, and X above 45 starts editing the
		/// cell.
		/// </summary>
		private void CriteriaGrid_TreeItemMouseDown(object Sender, EventArgs e)
		{
			CriteriaGridMouseEventArgs args = (CriteriaGridMouseEventArgs)e;
			if (args.MouseEvent.Button == MouseButtons.Left)
			{
				DataGrid.HitTestInfo hti = criteriaGrid.HitTest(args.MouseEvent.X, args.MouseEvent.Y);
				if (hti.Column == 0 && hti.Row > -1)
				{
					try
					{
						CriterionNode Current = criteriaTable[hti.Row];
						int ofset = Current.IndentLevel*CriterionNode.IndentSize;
						if (args.MouseEvent.X <= ofset + CriterionNode.IndentSize)
						{
							if (CriterionColumn.IsEdit())
							{
								criteriaGrid.EndEdit(CriterionColumn, CriterionColumn.EditedRow, true);
								CriterionColumn.Hide();
							}
							args.ColumnIndex = 0;
							if (args.MouseEvent.X > ofset)
							{
								criteriaTable.RowClick(hti.Row);
							}
						}
						else 
						{
							criteriaGrid.BeginEdit(CriterionColumn, hti.Row);
						}
						criteriaGrid.CurrentRowIndex = hti.Row;
						UpdateButtons();
						criteriaGrid.Invalidate();
					}
					catch(Exception exception)
					{
						// Any exception from the table or the grid is reported through
						// ServiceManager.Messages rather than propagated.
						ServiceManager.Messages.ShowError(criteriaGrid, exception);
					}
				}			
			}
		}
		#endregion

		protected void CriteriaGrid_SizeChanged(object sender, EventArgs e)
		{
			// Keeps the single column 20 pixels narrower than the grid as the grid resizes.
			CriterionColumn.Width = criteriaGrid.Width - 20;
		}
	}

	/// <summary>
	/// One displayed row: the criterion, its indent level and expand state, and a suffix appended
	/// to its text.
	/// </summary>
	internal class CriterionNode
	{
		private CriterionNodeState _state;
		private Criterion _criterion;
		private int _indentLevel;
		private ArrayList _nestingSequence;
		private bool _lastVisible = false;
		private string _collapsibleName;

		public override string ToString()
		{
			return _criterion.ToString() + _collapsibleName;
		}

		public string CollapsibleName
		{
			get { return _collapsibleName;}
			set {_collapsibleName = value;}
		}
		public CriterionNodeState ExpandState
		{
			get { return _state;}
			set { _state = value;}
		}
		public Criterion Criterion
		{
			get { return _criterion;}
			set { _criterion = value;}
		}
		public int IndentLevel
		{
			get { return _indentLevel;}
			set { _indentLevel = value;}
		}
		/// <summary>
		/// Width in pixels of one indent level; the mouse hit test uses it to find the indent area.
		/// </summary>
		private static int _indentSize = 15;
		public static int IndentSize
		{ 
			get { return _indentSize;}
		}
	    /// <summary>
	    /// Both constructors set this to a new empty list, and it has no setter.
	    /// </summary>
	    public ArrayList NestingSequence
	    {
	       get { return _nestingSequence;}  
	    }

		public bool LastVisible
		{
			get {return _lastVisible;}
			set {_lastVisible = value;}
		}

		/// <summary>
		/// Starts with an empty Criterion, indent 0 and no children.
		/// </summary>
		public CriterionNode()
		{
			_criterion = new Criterion();
			_nestingSequence = new ArrayList();
			_state = CriterionNodeState.NoChildren;
		}

		public CriterionNode(int indentLevel, 
			CriterionNodeState state,
			Criterion criterion)
		{
			_nestingSequence = new ArrayList();
			_criterion = criterion;
			_indentLevel = indentLevel; 
			_state = state;
		}

	}
}
