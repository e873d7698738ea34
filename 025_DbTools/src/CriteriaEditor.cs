/*
 * A WinForms user control that edits the WHERE or HAVING criteria of a SelectStatement as a tree.
 * The tree is shown in a one-column DataGrid bound to a CriteriaTable view, with a DevExpress
 * toolbar above it. Callers set the generator, statement and clause mode, then call ApplyCriteria
 * to load the root criterion into the table and rebind the grid. Grid clicks, toolbar items and
 * the column's BindingComplete event change the table and then go through ApplyChanges, which
 * rebinds, recomputes button states and raises the registered change handlers. The _isRefreshing
 * flag keeps BindingComplete from raising those handlers while ApplyCriteria rebinds.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using JallaRel.DbTools;
using JallaRel.DbTools.QueryBuilder;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Controls;

internal class CriteriaEditor : UserControl
{
	public CriteriaEditor()
	{
		InitializeComponent();
		SetBItemsText();

		this.Font = WinUtils.FontTahoma;

		if (!this.DesignMode)
		{
			s_PaintStyle.PaintStyleName = WinUtils.GetDevExpressStyle(ServiceManager.Windows.Style);

			_criteriaTable = new CriteriaTable();

			// LinksPersistInfo[0] is btAll in InitializeComponent's submenu order, so the default
			// caption is the "all" one, and _currentLogicalOperator 0 matches that link index.
			btMainOperationType.Caption = btMainOperationType.LinksPersistInfo[0].Item.Caption;
			btMainOperationType.Description = btMainOperationType.LinksPersistInfo[0].Item.Description;
			_currentLogicalOperator = 0;

			this.criteriaGrid.DataSource = _criteriaTable.DefaultView;
			
			// The same available-columns list is passed as both source and target; it stays empty
			// until SetExpressionColumns fills it from the statement's FROM list.
			expColumn.SetExpressionColumns(_expressionAvailableSource, _expressionsList, _expressionAvailableSource);
			expColumn.ExpressionEditorRequired += new EventHandler(expColumn_ExpressionEditorRequired);

			expColumn.BindingComplete += new EventHandler(CriteriaEditor_BindingComplete);

			// CriteriaGrid routes every mouse down through this handler instead of the DataGrid's
			// own handling.
			criteriaGrid.AddMouseDownHandler(new EventHandler(criteriaGrid_MouseDown));
			criteriaGrid.SizeChanged += new EventHandler(OnGridResize);
			criteriaGrid.CurrentCellChanged += new EventHandler(criteriaGrid_CurrentCellChanged); 

			SetButtonsState();
		}
	}


	#region Change events
	/// <summary>
	/// Handlers called when the criteria have been changed.
	/// </summary>
	private EventHandler _contentsDirty;

	/// <summary>
	/// Registered handlers run through OnContentsDirty after every ApplyChanges.
	/// </summary>
	public void AddChanged(EventHandler value)
	{
		_contentsDirty += value;
	}

	public void RemoveChanged(EventHandler value)
	{
		_contentsDirty -= value;
	}
	#endregion

	#region Private fields

	private SqlGenerator _sqlGenerator;
	private SelectStatement _currentSelectStatement;
	private SelectionToggle _mode;
	/// <summary>
	/// True only while ApplyCriteria reloads the table, so CriteriaEditor_BindingComplete does not
	/// report that reload as a user change.
	/// </summary>
	private bool _isRefreshing = false;

	/// <summary>
	/// Static, so all editors share one operator list, filled once from Criterion.operators in the
	/// static constructor.
	/// </summary>
	private static ArrayList _expressionsList;
	
	/// <summary>
	/// Refilled in place by SetExpressionColumns, so the list reference already handed to expColumn
	/// stays valid.
	/// </summary>
	private ArrayList _expressionAvailableSource = new ArrayList();

	/// <summary>
	/// Represents index of field logical operator changed in control
	/// </summary>
	private int _currentLogicalOperator;


	#endregion

	#region Designer fields

	private System.ComponentModel.IContainer components;
	private CriteriaGrid criteriaGrid;
	private System.Windows.Forms.DataGridTableStyle criteriaTableStyle;
	private CriterionComboColumn expColumn;
	private DevExpress.XtraBars.BarDockControl barDockControlTop;
	private DevExpress.XtraBars.BarDockControl barDockControlBottom;
	private DevExpress.XtraBars.BarDockControl barDockControlLeft;
	private DevExpress.XtraBars.BarDockControl barDockControlRight;
	private DevExpress.XtraBars.Bar barMenu;
	private DevExpress.XtraBars.BarSubItem btMainOperationType;
	private DevExpress.XtraBars.BarButtonItem btAny;
	private DevExpress.XtraBars.BarButtonItem btNone;
	private DevExpress.XtraBars.BarButtonItem btAll;
	private DevExpress.XtraBars.BarButtonItem btNotAll;
	private DevExpress.XtraBars.BarButtonItem btAdd;
	private DevExpress.XtraBars.BarButtonItem btAddCompose;
	private DevExpress.XtraBars.BarButtonItem btDelete;
	private DevExpress.XtraBars.BarAndDockingController s_PaintStyle;
	private DevExpress.XtraBars.BarManager bmManager;

	#endregion

	#region Static constructor

	static CriteriaEditor()
	{
		_expressionsList = new ArrayList();
		_expressionsList.AddRange(Criterion.operators);
	}

	#endregion

	#region Dispose() method

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		// bmManager is created without the components container, so it is disposed here
		// explicitly; s_PaintStyle goes with components.
		if( disposing )
		{
			if (bmManager != null)
			{
				bmManager.Dispose();
				bmManager = null;
			}

			if (components != null) 
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	private CriteriaTable _criteriaTable = new CriteriaTable();
	#endregion

	#region Component Designer generated code

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.criteriaGrid = new CriteriaGrid();
		this.criteriaTableStyle = new System.Windows.Forms.DataGridTableStyle();
		this.expColumn = new CriterionComboColumn();
		this.bmManager = new DevExpress.XtraBars.BarManager();
		this.barMenu = new DevExpress.XtraBars.Bar();
		this.btMainOperationType = new DevExpress.XtraBars.BarSubItem();
		this.btAll = new DevExpress.XtraBars.BarButtonItem();
		this.btAny = new DevExpress.XtraBars.BarButtonItem();
		this.btNone = new DevExpress.XtraBars.BarButtonItem();
		this.btNotAll = new DevExpress.XtraBars.BarButtonItem();
		this.btAdd = new DevExpress.XtraBars.BarButtonItem();
		this.btAddCompose = new DevExpress.XtraBars.BarButtonItem();
		this.btDelete = new DevExpress.XtraBars.BarButtonItem();
		this.s_PaintStyle = new DevExpress.XtraBars.BarAndDockingController(this.components);
		this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
		this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
		((System.ComponentModel.ISupportInitialize)(this.criteriaGrid)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.bmManager)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.s_PaintStyle)).BeginInit();
		this.SuspendLayout();
		// 
		// criteriaGrid
		// 
		this.criteriaGrid.AllowNavigation = false;
		this.criteriaGrid.AllowSorting = false;
		this.criteriaGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
			| System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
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
			this.criteriaTableStyle});
		// 
		// criteriaTableStyle
		// 
		this.criteriaTableStyle.AllowSorting = false;
		this.criteriaTableStyle.ColumnHeadersVisible = false;
		this.criteriaTableStyle.DataGrid = this.criteriaGrid;
		this.criteriaTableStyle.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
			this.expColumn});
		this.criteriaTableStyle.HeaderForeColor = System.Drawing.SystemColors.ControlText;
		this.criteriaTableStyle.MappingName = "CriteriaTable";
		this.criteriaTableStyle.RowHeadersVisible = false;
		// 
		// expColumn
		// 
		this.expColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
		this.expColumn.MappingName = "Criterion";
		this.expColumn.Width = 75;
		// 
		// bmManager
		// 
		this.bmManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
			this.barMenu});
		this.bmManager.AllowCustomization = false;
		this.bmManager.AllowQuickCustomization = false;
		this.bmManager.AllowShowToolbarsPopup = false;
		this.bmManager.Controller = this.s_PaintStyle;
		this.bmManager.DockControls.Add(this.barDockControlTop);
		this.bmManager.DockControls.Add(this.barDockControlBottom);
		this.bmManager.DockControls.Add(this.barDockControlLeft);
		this.bmManager.DockControls.Add(this.barDockControlRight);
		this.bmManager.Form = this;
		this.bmManager.UseAltKeyForMenu = false;
		this.bmManager.UseF10KeyForMenu = false;
		this.bmManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
			this.btMainOperationType,
			this.btAny,
			this.btNone,
			this.btAll,
			this.btNotAll,
			this.btAdd,
			this.btAddCompose,
			this.btDelete});
		this.bmManager.MainMenu = this.barMenu;
		this.bmManager.MaxItemId = 8;
		this.bmManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.None;
		// 
		// s_PaintStyle
		// 
		this.s_PaintStyle.PaintStyleName = "Office2003";
		this.s_PaintStyle.PropertiesBar.AllowLinkLighting = false;
		this.s_PaintStyle.PropertiesBar.ScaleIcons = false;
		// 
		// barMenu
		// 
		this.barMenu.BarName = "ToolBar";
		this.barMenu.DockCol = 0;
		this.barMenu.DockRow = 0;
		this.barMenu.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
		this.barMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.btMainOperationType),
			new DevExpress.XtraBars.LinkPersistInfo(this.btAdd),
			new DevExpress.XtraBars.LinkPersistInfo(this.btAddCompose),
			new DevExpress.XtraBars.LinkPersistInfo(this.btDelete)});
		this.barMenu.OptionsBar.AllowQuickCustomization = false;
		this.barMenu.OptionsBar.DrawDragBorder = false;
		this.barMenu.OptionsBar.UseWholeRow = true;
		this.barMenu.OptionsBar.DisableClose = true;
		this.barMenu.OptionsBar.DisableCustomization = true;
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
		this.btAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btMainOperationType_ItemClick);
		// 
		// btAny
		// 
		this.btAny.Id = 1;
		this.btAny.Name = "btAny";
		this.btAny.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btMainOperationType_ItemClick);
		// 
		// btNone
		// 
		this.btNone.Id = 2;
		this.btNone.Name = "btNone";
		this.btNone.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btMainOperationType_ItemClick);
		// 
		// btNotAll
		// 
		this.btNotAll.Id = 4;
		this.btNotAll.Name = "btNotAll";
		this.btNotAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btMainOperationType_ItemClick);
		// 
		// btAdd
		// 
		this.btAdd.Id = 5;
		this.btAdd.Name = "btAdd";
		this.btAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemAdd);
		// 
		// btAddCompose
		// 
		this.btAddCompose.Id = 6;
		this.btAddCompose.Name = "btAddCompose";
		this.btAddCompose.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemAddOne);
		// 
		// btDelete
		// 
		this.btDelete.Id = 7;
		this.btDelete.Name = "btDelete";
		this.btDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarItemDelete);
		// 
		// CriteriaEditor
		// 
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
			this.criteriaGrid,
			this.barDockControlLeft,
			this.barDockControlRight,
			this.barDockControlBottom,
			this.barDockControlTop});
		this.Name = "CriteriaEditor";
		this.Size = new System.Drawing.Size(360, 150);
		((System.ComponentModel.ISupportInitialize)(this.criteriaGrid)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.bmManager)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.s_PaintStyle)).EndInit();
		this.ResumeLayout(false);
	}

	#endregion

	#region Events
	/// <summary>
	/// criteriaGrid_MouseDown sets Action to 0 when a click lands in a node's image area.
	/// </summary>
	private class GridMouseArgs: EventArgs
	{
		public int Action = 1; //No action was done
		public MouseEventArgs Mouse;
		public GridMouseArgs()
		{
		}

		public GridMouseArgs(MouseEventArgs mouseEvents)
		{
			Mouse = mouseEvents;
		}
	}
	private class CriteriaGrid : DataGrid
	{
		#region Private fields & events
		private EventHandler mouseDown;
		public void AddMouseDownHandler(EventHandler value)
		{
			mouseDown += value;
		}
		public void RemoveMouseDownHandler(EventHandler value)
		{
			mouseDown -= value;
		}
		#endregion

		/// <summary>
		/// base.OnMouseDown is not called, so the DataGrid's default click handling does not run;
		/// criteriaGrid_MouseDown selects rows and starts edits itself.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
				GridMouseArgs mde = new  GridMouseArgs(e);
				if(mouseDown != null)
					mouseDown( this, mde );
		}
	}

	/// <summary>
	/// Column 0 holds an indented node image of width ImageWidth at x = BeginNumber * ImageWidth.
	/// Example: BeginNumber 2 and ImageWidth 16 give x = 32. A click at X = 40 toggles expansion, a
	/// click at X = 20 or exactly 32 only selects the row, and a click at X = 60 starts editing.
	/// </summary>
	void criteriaGrid_MouseDown(object sender, EventArgs e)
	{
		// Only CriteriaGrid.OnMouseDown raises this handler, and it always passes GridMouseArgs.
		GridMouseArgs mde = e as GridMouseArgs;
		if (mde.Mouse.Button == MouseButtons.Left)
		{
			DataGrid.HitTestInfo hitTest = this.criteriaGrid.HitTest(mde.Mouse.X, mde.Mouse.Y);
			if (hitTest.Column == 0 && hitTest.Row >= 0)
			{
				try
				{
					CriteriaNode checkJoin = _criteriaTable.GetNode(hitTest.Row);
					int x = checkJoin.BeginNumber * CriteriaNode.ImageWidth;
					if (mde.Mouse.X <= x + CriteriaNode.ImageWidth)
					{
						// Any open edit is committed and closed before the tree shape can change
						// under it.
						if (this.expColumn.IsEditing)
						{
							criteriaGrid.EndEdit(this.expColumn, this.expColumn.Row, true);
							this.expColumn.CancelEditing();
						}

						mde.Action = 0;
						if (mde.Mouse.X > x)
						{
							_criteriaTable.ToggleExpanded(hitTest.Row);
						}
					}
					else
					{
						criteriaGrid.BeginEdit(this.expColumn, hitTest.Row);
					}
					this.criteriaGrid.CurrentRowIndex = hitTest.Row;
					
					SetButtonsState();
					this.criteriaGrid.Invalidate();
				}
				catch (Exception ex)
				{
					// Failures from the table are shown to the user instead of escaping the mouse
					// event.
					ServiceManager.Messages.ShowError(this.criteriaGrid, ex);
				}
			}
		}
	}
	
	/// <summary>
	/// A compound row (an operator other than the string "null") enables the operator menu and
	/// disables compose; a plain row or no current row does the reverse. Unlike SetButtonsState,
	/// this ignores row counts.
	/// </summary>
	private void criteriaGrid_CurrentCellChanged(object sender, EventArgs e)
	{
		bool hasLogicalOperator = false;

		if (criteriaGrid.CurrentRowIndex > -1)
		{
			CriteriaNode currNode = _criteriaTable.GetNode(criteriaGrid.CurrentRowIndex);
			if (currNode.Criterion.Criteria.LogicalOperation != "null")
			{
				hasLogicalOperator = true;
			}

		}
		btAddCompose.Enabled = !hasLogicalOperator;
		btMainOperationType.Enabled = hasLogicalOperator;
	}

	/// <summary>
	/// Fires after the column finishes binding an edited value; every such edit becomes a content
	/// change except during a refresh.
	/// </summary>
	private void CriteriaEditor_BindingComplete(object sender, EventArgs e)
	{
		if (_isRefreshing)
			return;

		ApplyChanges();
	}

	private void expColumn_ExpressionEditorRequired(object sender, EventArgs e)
	{
		SetExpressionColumns();
	}

	private void criteriaGrid_KeyUp(object sender, KeyEventArgs e)
	{ 
		// Delete acts only on a selected row that is not the table's last row.
		if ( e.KeyCode == Keys.Delete && criteriaGrid.IsSelected(criteriaGrid.CurrentRowIndex) && criteriaGrid.CurrentRowIndex < _criteriaTable.Rows.Count - 1)
		{
			BarItemDelete();
		}
	}

	protected void OnGridResize(object sender, EventArgs e)
	{
		// Example: a 360-pixel grid gives a 340-pixel column.
		expColumn.Width = criteriaGrid.Width - 20;
	}

	#endregion

	#region Public accessors

	#region ClauseType
	public SelectionToggle GetClauseType()
	{
		return _mode;
	}

	/// <summary>
	/// Off makes ApplyCriteria load the Where criterion; any other value loads Having.
	/// </summary>
	public void SetClauseType(SelectionToggle value)
	{
		_mode = value;
	}
	#endregion
	#endregion

	public SelectStatement GetStatement()
	{
		return _currentSelectStatement;
	}

	public void SetStatement(SelectStatement value)
	{
		_currentSelectStatement = value;
	}

	public SqlGenerator GetGenerator()
	{
		return _sqlGenerator;
	}

	public void SetGenerator(SqlGenerator value)
	{
		_sqlGenerator = value;
		// The table gets the generator too, so both use the same one.
		_criteriaTable.Generator = value;
	}


	public void ApplyCriteria()
	{
		if (_currentSelectStatement == null)
			return;
		
		// Takes focus away from the grid before the table is reloaded.
		this.ActiveControl = null;
		// Need to update criteria grid

		// First retrieve all criteria from current select statement
		if (_mode == SelectionToggle.Off)
		{
			// The same table serves both clauses; _mode alone chooses which root is loaded.
			_criteriaTable.RootCriterion = _currentSelectStatement.Where;
		}
		else
		{
			_criteriaTable.RootCriterion = _currentSelectStatement.Having;
		}

		_isRefreshing = true;

		int currPos = criteriaGrid.CurrentRowIndex;
		if (expColumn.IsEditing)
		{
			criteriaGrid.EndEdit(this.expColumn, this.expColumn.Row, true);
			this.expColumn.CancelEditing();
		}
		// With no FROM items there are no columns to offer, so the table is only cleared.
		if (_currentSelectStatement.FromList.Count == 0)
		{
			_criteriaTable.Clear();
			_criteriaTable.ShowRowsFrom(0);
		}
		else
		{
			// The expression sources must be refreshed before Rebuild so the rebuilt rows can use
			// the current columns.
			SetExpressionColumns();
			_criteriaTable.Rebuild();
			
		}

		// The filter hides rows of collapsed nodes; DataSource is set to null first so the grid
		// rereads the view.
		_criteriaTable.DefaultView.RowFilter = "Visible = true";
		criteriaGrid.DataSource = null;
		criteriaGrid.DataSource = _criteriaTable.DefaultView;
	   
		// Example: if row 3 was current and the table now has 5 rows, row 3 is selected again;
		// with 2 rows, the grid keeps its default row. Row 0 is never restored explicitly.
		if (currPos > 0 && currPos < _criteriaTable.Rows.Count)
		{
			criteriaGrid.CurrentRowIndex = currPos;
		}
		btAddCompose.Enabled = false;
		
		SetButtonsState();
		_isRefreshing = false;
	}

	/// <summary>
	/// Sets Expression column source
	/// </summary>
	private void SetExpressionColumns()
	{
		// Needs a non-null statement and adds one Expression per column of each FROM item. For
		// example, tables with 3 and 4 columns give 7 entries.
		_expressionAvailableSource.Clear();
		foreach (FromListItem fromListItem in _currentSelectStatement.FromList)
		{
			foreach (IDbColumn column in fromListItem.Table.Columns)
			{
				_expressionAvailableSource.Add(new Expression(fromListItem, column));
			}
		}
		
		expColumn.SetExpressionColumns(_expressionAvailableSource, _expressionsList, _expressionAvailableSource);
	}
	#region ApplyChanges() method
	private void ApplyChanges()
	{
		// The rebind comes before SetButtonsState so that the button states read the refreshed
		// current cell.
		criteriaGrid.DataSource = null;
		criteriaGrid.DataSource = _criteriaTable.DefaultView;

		SetButtonsState();

		OnContentsDirty();
	}
	#endregion

	#region OnContentsDirty() method

	private void OnContentsDirty()
	{
		if (_contentsDirty != null)
			_contentsDirty(this, EventArgs.Empty);
	}
	#endregion


	#region SetButtonsState() method
	private void SetButtonsState()
	{
		// The counts use all table rows, including hidden ones. Add needs one row; compose and
		// delete need two.
		bool bRowsExist = _criteriaTable.Rows.Count > 0;
		bool bMoreThanOneRowExists = _criteriaTable.Rows.Count > 1;
		bool isCompose = false;

		if (criteriaGrid.CurrentCell.RowNumber > -1 && _criteriaTable.VisibleCount > 0)
		{

			CriteriaNode currNode = _criteriaTable.GetNode(criteriaGrid.CurrentCell.RowNumber);
			// For a compound row, the operator caption is also synced to that row's operator and
			// negation.
			if (currNode.Criterion.Criteria.LogicalOperation != "null")
			{
				btMainOperationType.Caption = GetCriterionCaption(currNode.Criterion);
				isCompose = true;
			}
		}
		btAdd.Enabled = bRowsExist;
		btAddCompose.Enabled = bMoreThanOneRowExists && !isCompose;
		btDelete.Enabled = bMoreThanOneRowExists;
		btMainOperationType.Enabled = isCompose && bRowsExist;
		
	}
	#endregion

	/// <summary>
	/// Returns name of operation type
	/// </summary>
	/// <param name="criterion">Compound criterion</param>
	/// <returns>Names of criterion</returns>
	private string GetCriterionCaption(Criterion criterion)
	{
		// AND with negation gives "not all", plain AND gives "all", OR with negation gives "none".
		// Anything else, including plain OR, gives "any".
		if (criterion.Negation == true && criterion.Criteria.LogicalOperation == "AND")
		{
			return EditorStrings.CriteriaNotAllCaption;
		} 
		
		if (criterion.Negation == false && criterion.Criteria.LogicalOperation == "AND")
		{
			return EditorStrings.CriteriaAllCaption;
		} 
		
		if (criterion.Negation == true && criterion.Criteria.LogicalOperation == "OR")
		{
			return EditorStrings.CriteriaNoneCaption;
		}
		
		return EditorStrings.CriteriaAnyCaption;
	}

	/// <summary>
	/// Sets captions and condition items for BarItems for localization purpose
	/// </summary>
	private void SetBItemsText()
	{
		// Runs before the constructor copies btAll's caption, so the main caption set here is
		// replaced outside design mode.
		barMenu.Text = EditorStrings.CriteriaToolBarText;
		btMainOperationType.Caption = EditorStrings.CriteriaMainOperationTypeCaption;
		btAll.Caption = EditorStrings.CriteriaAllCaption;
		btAny.Caption = EditorStrings.CriteriaAnyCaption;
		btNone.Caption = EditorStrings.CriteriaNoneCaption;
		btNotAll.Caption = EditorStrings.CriteriaNotAllCaption;
		btAdd.Caption = EditorStrings.CriteriaAddCaption;
		btAddCompose.Caption = EditorStrings.CriteriaAddComposeCaption;
		btDelete.Caption = EditorStrings.CriteriaDeleteCaption;
	}
	#region Bar events hangling

	/// <summary>
	/// Handles ItemClick of main opperation type
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void btMainOperationType_ItemClick(Object sender, ItemClickEventArgs e)
	{
		// The link index is 0 all, 1 any, 2 none, 3 not all, by submenu order; the index is stored
		// for BarItemAddOne too. With no current cell, row 0 gets the operator.
		btMainOperationType.Caption = e.Item.Caption;
		btMainOperationType.Description = e.Item.Description;
		_currentLogicalOperator = btMainOperationType.ItemLinks.IndexOf(e.Link);
		int currentCell;
		if (criteriaGrid.CurrentCell.RowNumber > -1)
		{
			currentCell = criteriaGrid.CurrentCell.RowNumber;
		} else
		{
			currentCell = 0;
		}
		_criteriaTable.SetRowOperator(currentCell, _currentLogicalOperator);
		criteriaGrid.Invalidate();
		ApplyChanges();
	}

	/// <summary>
	/// Handler for Adding sub-compaound
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void BarItemAdd(Object sender, ItemClickEventArgs e)
	{
		// The grid is unbound while AddChildRow changes the table. AddChildRow returns the index
		// of the new row, which is selected after rebinding.
		int currentCell;
		if (criteriaGrid.CurrentCell.RowNumber > -1)
		{
			currentCell = criteriaGrid.CurrentCell.RowNumber;
		} else
		{
			currentCell = 0;
		}
		if (expColumn.IsEditing)
		{
			criteriaGrid.EndEdit(this.expColumn, this.expColumn.Row, true);
			this.expColumn.CancelEditing();
		}
		criteriaGrid.DataSource = null;
		currentCell = _criteriaTable.AddChildRow(currentCell);
		ApplyChanges();
		criteriaGrid.DataSource = _criteriaTable.DefaultView;
		criteriaGrid.CurrentRowIndex = currentCell;
	}

	/// <summary>
	/// Handler for Adding one criterion
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void BarItemAddOne(Object sender, ItemClickEventArgs e)
	{
		// IndexOf gives -1 for an unknown link, which blocks the split.
		if (_currentLogicalOperator > -1)
		{
			if (expColumn.IsEditing)
			{
				criteriaGrid.EndEdit(this.expColumn, this.expColumn.Row, true);
				this.expColumn.CancelEditing();
			}
			int currentCell = criteriaGrid.CurrentCell.RowNumber;

			_criteriaTable.SplitRow(criteriaGrid.CurrentRowIndex, _currentLogicalOperator);
			ApplyChanges();
			criteriaGrid.CurrentRowIndex = currentCell;
		}
	}

	private void BarItemDelete(Object sender, ItemClickEventArgs e)
	{
		BarItemDelete();
	}
	private void BarItemDelete()
	{
		if (criteriaGrid.CurrentCell.RowNumber > -1)
		{
			if(expColumn.IsEditing)
			{
				criteriaGrid.EndEdit(this.expColumn, this.expColumn.Row, true);
				this.expColumn.CancelEditing();
			}

			int currentCell = criteriaGrid.CurrentRowIndex;
			
			_criteriaTable.RemoveRow(criteriaGrid.CurrentCell.RowNumber);

			// The cursor is kept inside the remaining visible rows. Example: deleting row 3 of 4
			// leaves 3 visible rows, so row 2 becomes current.
			if (_criteriaTable.VisibleCount != 0 && currentCell >= _criteriaTable.VisibleCount)
			{
				currentCell = _criteriaTable.VisibleCount - 1;
			}
			ApplyChanges();
			criteriaGrid.CurrentRowIndex = currentCell;
		}
	}
	#endregion
}
