/*
 * Options page that turns the public fields of an OptionGroup into rows of a DataTable bound to a
 * DevExpress grid, one row per field. The grid is filtered by the category picked in an
 * owner-drawn list, and the Categories bitmask decides which categories that list offers. Toggling
 * a row's Active cell with Space or a click commits the row, and the RowChanged handler writes the
 * value back into the current option group. Rows linked to a sub-field get an ellipsis button that
 * opens a typed editor dialog. LoadOptions must run before any toggle, because the write-back goes
 * through currentOptionGroup. The small grid classes at the end make every refresh pass false for
 * useRowsKeeper, and make the horizontal scroll bar left-to-right.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

internal class DdlOptionsControl : BaseOptionsControl
{
	private Container components = null;

	protected ListBox categoryList;
	protected DataTable optionsTable;
	private  DataColumn activeDataColumn;
	protected DataColumn optionDataColumn;
	private DevExpress.XtraGrid.Columns.GridColumn activeGridColumn;
	protected DevExpress.XtraGrid.Columns.GridColumn optionGridColumn;
	private System.Data.DataColumn categoryDataColumn;
	protected System.Data.DataColumn fieldNameDataColumn;
	protected System.Data.DataColumn subFieldNameDataColumn;
	/// <summary>
	/// Indexed by position in the category list, not by category value. The constructor fills five
	/// slots, so the sixth list position draws with no image.
	/// </summary>
	private Image[] images = new Image[6];
	protected CustomGridControl gridControl;
	protected CustomGridView gridView;
	private DevExpress.XtraGrid.Columns.GridColumn categoryGridColumn;
	protected DevExpress.XtraGrid.Columns.GridColumn fieldNameGridColumn;
	protected DevExpress.XtraGrid.Columns.GridColumn subFieldNameGridColumn;
	private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit textRepositoryItem;
	private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit buttonRepositoryItem;
	/// <summary>
	/// Bitmask of DdlCategory flags that FillCategories turns into list entries.
	/// </summary>
	protected DdlCategory selectedCategory = (DdlCategory)0;
	protected OptionGroup currentOptionGroup;

	public DdlOptionsControl()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();

		// Images load only at runtime when a repository exists; otherwise every slot stays null
		// and DrawItem draws only the caption text.
		if (!ServiceManager.DesignMode && ServiceManager.ImageRepository != null)
		{
			images[0] = ServiceManager.ImageRepository.GetImage(119);
			images[1] = ServiceManager.ImageRepository.GetImage(2);
			images[2] = ServiceManager.ImageRepository.GetImage(30);
			images[3] = ServiceManager.ImageRepository.GetImage(1100);
			images[4] = ServiceManager.ImageRepository.GetImage(1302);
		}

		// The focused cell copies the focused row's look, so it does not stand out from the rest
		// of its row.
		gridView.Appearance.FocusedCell.Assign(gridView.Appearance.FocusedRow);
		gridView.Appearance.FocusedCell.Options.UseBackColor = true;
		gridView.Appearance.FocusedCell.Options.UseForeColor = true;
		gridView.Appearance.FocusedCell.Options.UseTextOptions = true;

		// Grid columns bind by FieldName, so these names must match those strings exactly.
		// "Category" is also used by the filter expression, and "FieldName" by fillChanges.
		optionDataColumn.ColumnName = "Option";
		activeDataColumn.ColumnName = "Active";
		categoryDataColumn.ColumnName = "Category";
		fieldNameDataColumn.ColumnName = "FieldName";
		subFieldNameDataColumn.ColumnName = "SubFieldName";

		// The Option column takes the width left over: 260 - 20 - 22 = 218 with the designer
		// sizes. It is computed before the button column is widened below.
		optionGridColumn.Width = gridControl.Width - activeGridColumn.Width - subFieldNameGridColumn.Width;

		optionGridColumn.SortOrder = ColumnSortOrder.Ascending;

		// The button column is the ellipsis button's width plus 25 pixels of padding.
		int imageWidth = buttonRepositoryItem.Buttons[0].Width;
		subFieldNameGridColumn.Width = imageWidth + 25;
	}

	#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.categoryList = new System.Windows.Forms.ListBox();
		this.optionsTable = new System.Data.DataTable();
		this.activeDataColumn = new System.Data.DataColumn();
		this.optionDataColumn = new System.Data.DataColumn();
		this.categoryDataColumn = new System.Data.DataColumn();
		this.fieldNameDataColumn = new System.Data.DataColumn();
		this.subFieldNameDataColumn = new System.Data.DataColumn();
		this.gridControl = new JallaRel.DbTools.Controls.CustomGridControl();
		this.gridView = new JallaRel.DbTools.Controls.CustomGridView();
		this.activeGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
		this.optionGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
		this.categoryGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
		this.fieldNameGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
		this.subFieldNameGridColumn = new DevExpress.XtraGrid.Columns.GridColumn();
		this.textRepositoryItem = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
		this.buttonRepositoryItem = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
		((System.ComponentModel.ISupportInitialize)(this.optionsTable)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
		this.SuspendLayout();
		// 
		// categoryList
		// 
		this.categoryList.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
		this.categoryList.IntegralHeight = false;
		this.categoryList.ItemHeight = 40;
		this.categoryList.Location = new System.Drawing.Point(8, 8);
		this.categoryList.Name = "lbxCategory";
		this.categoryList.Size = new System.Drawing.Size(117, 236);
		this.categoryList.TabIndex = 0;
		this.categoryList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left)));
		this.categoryList.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.categoryList_DrawItem);
		this.categoryList.SelectedIndexChanged += new System.EventHandler(this.categoryList_SelectedIndexChanged);

		// 
		// optionsTable
		// 
		this.optionsTable.Columns.AddRange(new System.Data.DataColumn[] {
																		 this.activeDataColumn,
																		 this.optionDataColumn,
																		 this.categoryDataColumn,
																		 this.fieldNameDataColumn,
																		 this.subFieldNameDataColumn});
		this.optionsTable.TableName = "dtOptions";
		this.optionsTable.RowChanged += new System.Data.DataRowChangeEventHandler(this.optionsTable_RowChanged);
		// 
		// activeDataColumn
		// 
		this.activeDataColumn.ColumnMapping = System.Data.MappingType.Attribute;
		this.activeDataColumn.DataType = typeof(bool);
		// 
		// fieldNameDataColumn
		// 
		this.fieldNameDataColumn.ReadOnly = true;
		// 
		// subFieldNameDataColumn
		// 
		this.subFieldNameDataColumn.DataType = typeof(string);
		// 
		// textRepositoryItem
		// 
		this.textRepositoryItem.Name = "riText";
		this.textRepositoryItem.ReadOnly = true;
		// 
		// buttonRepositoryItem
		// 
		this.buttonRepositoryItem.Name = "riBtn";
		this.buttonRepositoryItem.ReadOnly = true;
		this.buttonRepositoryItem.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis));
		this.buttonRepositoryItem.Buttons[0].ImageAlignment = DevExpress.Utils.HorzAlignment.Center;
		// 
		// gridControl
		// 
		this.gridControl.CurrentPageOffset = 0;
		this.gridControl.DataSource = this.optionsTable;
		this.gridControl.EditImmediatelly = false;
		this.gridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
		this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {this.textRepositoryItem});
		this.gridControl.EmbeddedNavigator.Name = "";
		this.gridControl.Location = new System.Drawing.Point(130, 8);
		this.gridControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
		this.gridControl.LookAndFeel.UseDefaultLookAndFeel = false;
		this.gridControl.LookAndFeel.UseWindowsXPTheme = true;
		this.gridControl.MainView = this.gridView;
		this.gridControl.Name = "gridControl";
		this.gridControl.PopupMenu = null;
		this.gridControl.Size = new System.Drawing.Size(260, 236);
		this.gridControl.TabIndex = 1;
		this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {this.gridView});
		// 
		// gridView
		// 
		this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
		this.gridView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
																						this.activeGridColumn,
																						this.optionGridColumn,
																						this.categoryGridColumn,
																						this.fieldNameGridColumn,
																						this.subFieldNameGridColumn});
		this.gridView.GridControl = this.gridControl;
		this.gridView.KeepSelection = false;
		this.gridView.Name = "gridView";
		this.gridView.OptionsNavigation.UseTabKey = false;
		this.gridView.OptionsSelection.MultiSelect = true;
		this.gridView.OptionsSelection.UseIndicatorForSelection = false;
		this.gridView.OptionsView.ShowColumnHeaders = false;
		this.gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
		this.gridView.OptionsView.ShowGroupPanel = false;
		this.gridView.OptionsView.ShowIndicator = false;
		this.gridView.OptionsView.ShowVertLines = false;
		this.gridView.OptionsView.RowAutoHeight = true;
		this.gridView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
		this.gridView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.gridView_MouseUp);
		this.gridView.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.gridView_KeyPress);
		this.gridView.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gridView_CustomRowCellEdit);
		// 
		// activeGridColumn
		// 
		this.activeGridColumn.FieldName = "Active";
		this.activeGridColumn.Name = "gcActive";
		this.activeGridColumn.OptionsColumn.AllowEdit = false;
		this.activeGridColumn.OptionsColumn.FixedWidth = true;
		this.activeGridColumn.Visible = true;
		this.activeGridColumn.VisibleIndex = 0;
		this.activeGridColumn.Width = 20;
		// 
		// optionGridColumn
		// 
		this.optionGridColumn.FieldName = "Option";
		this.optionGridColumn.Name = "gcOption";
		this.optionGridColumn.OptionsColumn.AllowEdit = false;
		this.optionGridColumn.OptionsColumn.AllowFocus = false;
		this.optionGridColumn.OptionsColumn.ReadOnly = true;
		this.optionGridColumn.Visible = true;
		this.optionGridColumn.VisibleIndex = 1;
		this.optionGridColumn.ColumnEdit = this.textRepositoryItem;
		// 
		// categoryGridColumn
		// 
		this.categoryGridColumn.FieldName = "Category";
		this.categoryGridColumn.Name = "gcCategory";
		// 
		// fieldNameGridColumn
		// 
		this.fieldNameGridColumn.FieldName = "FieldName";
		this.fieldNameGridColumn.Name = "gcFieldName";
		// 
		// subFieldNameGridColumn
		// 
		this.subFieldNameGridColumn.Name = "gcSubFieldName";
		this.subFieldNameGridColumn.OptionsColumn.FixedWidth = true;
		this.subFieldNameGridColumn.Width = 22;
		this.subFieldNameGridColumn.VisibleIndex = 2;
		this.subFieldNameGridColumn.Visible = false;
		this.subFieldNameGridColumn.OptionsColumn.AllowFocus = false;
		this.subFieldNameGridColumn.AppearanceCell.Options.UseTextOptions = true;
		this.subFieldNameGridColumn.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
		// 
		// DdlOptionsControl
		// 
		this.Controls.Add(this.gridControl);
		this.Controls.Add(this.categoryList);
		this.Location = new System.Drawing.Point(0, 72);
		this.Name = "DdlOptionsControl";
		this.Size = new System.Drawing.Size(400, 246);
		((System.ComponentModel.ISupportInitialize)(this.optionsTable)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
		this.ResumeLayout(false);

	}
	#endregion

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if(disposing)
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	public DdlCategory SelectedCategory
	{
		get
		{
			// Unboxing requires a selected item. Setting this selects the matching list entry,
			// which raises SelectedIndexChanged and refilters the grid.
			return (DdlCategory)categoryList.SelectedItem;
		}
		set
		{
			categoryList.SelectedItem = value;
		}
	}

	/// <summary>
	/// Read only by FillCategories, so set it before LoadToControls.
	/// </summary>
	public DdlCategory Categories
	{
		get
		{
			return selectedCategory;
		}
		set
		{
			selectedCategory = value;
		}
	}

	public override void LoadToControls()
	{
		FillCategories();
	}

	/// <summary>
	/// Each non-sub public field becomes a row. Sub-fields get no row of their own; they are edited
	/// through the button of the row that names them.
	/// </summary>
	public void LoadOptions(OptionGroup pGroup)
	{
		currentOptionGroup = pGroup;

		optionsTable.Clear();

		System.Reflection.FieldInfo[] arFields = pGroup.GetType().GetFields();

		foreach (System.Reflection.FieldInfo field in arFields)
		{
			string name, category, nameValue;
			bool isSub;

			if (field.IsPublic)
			{
				pGroup.GetOptionInfo(field, out name, out category, out nameValue, out isSub); 

				if(!isSub)
				{
					// When nameValue is set, {0} in the caption is replaced by that linked field's
					// current value. For example, "Wrap at {0}" with a linked value of 80 gives
					// "Wrap at 80".
					if (nameValue != string.Empty)
						name = string.Format(name, currentOptionGroup.GetValue(nameValue));

					// Values follow the table's column order: Active, Option, Category, FieldName,
					// SubFieldName. Active is typed bool, so the field's value must convert to
					// bool.
					optionsTable.Rows.Add(new object[] {field.GetValue(pGroup), name, category, field.Name, nameValue});
				}
			}
		}
	}

	/// <summary>
	/// Adds every flagged category in a fixed order. Selecting index 0 raises SelectedIndexChanged,
	/// which applies the first category's filter. With only Global set, Global is at position 0 and
	/// draws with images[0].
	/// </summary>
	protected void FillCategories()
	{
		categoryList.Items.Clear();
		if ((selectedCategory & DdlCategory.General) > 0)
			categoryList.Items.Add(DdlCategory.General);
		if ((selectedCategory & DdlCategory.Tables) > 0)
			categoryList.Items.Add(DdlCategory.Tables);
		if ((selectedCategory & DdlCategory.Partitions) > 0)
			categoryList.Items.Add(DdlCategory.Partitions);
		if ((selectedCategory & DdlCategory.Users) > 0)
			categoryList.Items.Add(DdlCategory.Users);
		if ((selectedCategory & DdlCategory.Global) > 0)
			categoryList.Items.Add(DdlCategory.Global);
		if ((selectedCategory & DdlCategory.Data) > 0)
			categoryList.Items.Add(DdlCategory.Data);
		categoryList.SelectedIndex = 0;
	}

	/// <summary>
	/// Looks for the first category whose caption has '&amp;' followed by the typed character,
	/// ignoring case. It selects and focuses that entry, but still returns the base result.
	/// </summary>
	protected override bool ProcessMnemonic(char charCode)
	{
		for(int i = 0; i < categoryList.Items.Count; i++)
		{
			string s = getCategoryString((DdlCategory)categoryList.Items[i]);
			int n = s.IndexOf('&');
			if(n >= 0 && s.Length > n + 1 && char.ToLower(s[n + 1]) == char.ToLower(charCode))
			{
				categoryList.SelectedIndex = i;
				categoryList.Focus();
				break;
			}
		}
		return base.ProcessMnemonic (charCode);
	}

	private void optionsTable_RowChanged(object sender, System.Data.DataRowChangeEventArgs e)
	{
		// Every committed row change, including a toggle, is written back to the option group
		// unless loading is set.
		if(!loading)
			fillChanges(e.Row);
	}

	private void fillChanges(System.Data.DataRow row)
	{
		// Relies on FieldName holding the reflected field name that SetValue expects.
		currentOptionGroup.SetValue((string)row["FieldName"], row[activeDataColumn]);
	}

	// Обработка события DrawItem listbox`а со списком категорий
	private void categoryList_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
	{
		// Nothing is drawn for a position past the last image slot, which limits drawing to six
		// entries.
		if (e.Index < 0 || images == null || e.Index > images.Length - 1) return;

		Pen pen = null;
		SolidBrush textBrush = null;

		// A selected entry gets a highlight-coloured border and a darker fill than an unselected
		// one.
		if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
		{
			pen = new Pen(SystemColors.Highlight);
			textBrush = new SolidBrush(SystemColors.ControlLight);				
		}
		else
		{
			pen = new Pen(categoryList.BackColor);
			textBrush = new SolidBrush(SystemColors.ControlLightLight);
		}
		Image image = images[e.Index];
		Rectangle bounds = new Rectangle(e.Bounds.X + 1, e.Bounds.Y + 1, e.Bounds.Width - 2, 
			e.Bounds.Height - 2);
		e.Graphics.FillRectangle(textBrush, bounds);
		e.Graphics.DrawRectangle(pen, bounds);

		//Левый отступ
		int x = 5;
		Rectangle imageBound = new Rectangle();
		//общее расстояние от левого края до текста
		int nResultSize = x * 2 - bounds.X;
		if (image != null)
		{//рисуем картинку
			// Centres the image vertically. On a 40-pixel item at Y 0, a 32-pixel image is placed
			// at 0 + 20 - 16 = 4.
			imageBound = new Rectangle(x, e.Bounds.Y + e.Bounds.Height / 2 
				- image.Height / 2, image.Width, image.Height);
			e.Graphics.DrawImageUnscaled(image, imageBound);
			nResultSize += imageBound.Width;
		}

		string text = getCategoryString((DdlCategory)categoryList.Items[e.Index]);
		
		// Forces a hotkey prefix, so that with HotkeyPrefix.Show the first letter is underlined
		// when the caption has none.
		if (text.IndexOf('&') < 0) 
			text = "&" + text;

		//рисуем текст
		SizeF TextSize = e.Graphics.MeasureString(text, e.Font);

		// The fill brush is reused to draw the text.
		textBrush.Color = SystemColors.ControlText;
		bounds.X = nResultSize;
		bounds.Width -= nResultSize;

		StringFormat fmt = new StringFormat();
		fmt.Alignment = StringAlignment.Near;
		fmt.LineAlignment = StringAlignment.Center;
		fmt.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
		e.Graphics.DrawString(text, e.Font, textBrush, bounds, fmt);
	}

	// сохранение текущей категории
	protected void categoryList_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if (categoryList.SelectedIndex < 0 || images == null || categoryList.SelectedIndex > images.Length - 1) return;

		string category = null;

		// These literals are compared with the Category values stored by LoadOptions; any category
		// not listed falls back to "General".
		switch ((DdlCategory)categoryList.SelectedItem)
		{
			case DdlCategory.Tables:
				category = "Tables/Views";
				break;
			case DdlCategory.Partitions:
				category = "Partitioning";
				break;
			case DdlCategory.Users:
				category = "Users";
				break;
			case DdlCategory.Global:
				category = "Global";
				break;
			case DdlCategory.Data:
				category = "Data";
				break;
			default:
				category = "General";
				break;
		}

		// Replaces any earlier filter; it works even though the Category column is not shown.
		categoryGridColumn.FilterInfo = new ColumnFilterInfo(string.Format("[Category] = '{0}'", category));

		int handle = -1;
		bool enabled = false;
		// The button column is shown only if at least one visible row of the filtered category has
		// a linked sub-field.
		while((handle = gridView.GetNextVisibleRow(handle)) != GridControl.InvalidRowHandle)
		{
			if(IsDescribedRow(handle))
			{
				enabled = true;
				break;
			}
		}
		subFieldNameGridColumn.Visible = enabled;
	}

	// обработка указанных ниже функций и клавиш
	private void gridView_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
	{
		// Пробел
		if (e.KeyChar == ' ')
			selectBoolean();
	}

	private void gridView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
	{
		// Acts only when the view is idle and no modifier key is held, so Ctrl or Shift clicks
		// just change the multi-selection. The else belongs to the inner if: a click anywhere in a
		// row other than a described button cell toggles the focused row.
		if (gridView.IsDefaultState && (int)Control.ModifierKeys == 0)
		{
			DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo info = gridView.CalcHitInfo(e.X, e.Y);
			if (info.InRow)
				if (info.Column == subFieldNameGridColumn && 
					IsDescribedRow(info.RowHandle))
				{
					SetSubField((DataRow)gridView.GetDataRow(info.RowHandle));
				}
				else
					selectBoolean();
		}
	}

	protected bool IsDescribedRow(int rowHandle)
	{
		// True for data rows, not group rows, whose SubFieldName is non-empty.
		return gridView.IsDataRow(rowHandle) && !MiscUtils.IsEmpty((string)gridView.GetDataRow(rowHandle)[subFieldNameDataColumn]);
	}

	private string getCategoryString(DdlCategory category)
	{
		switch (category)
		{
			case DdlCategory.Tables:
				return ButtonCaptions.TablesViews();
			case DdlCategory.Partitions:
				return ButtonCaptions.Partitioning();
			case DdlCategory.Users:
				return ButtonCaptions.Users();
			case DdlCategory.Global:
				return ButtonCaptions.Global();
			case DdlCategory.Data:
				return ButtonCaptions.Data();
			default:
				return ButtonCaptions.General();
		}
	}

	private void selectBoolean()
	{
		// The Active column does not allow editing, so this is the only way it toggles.
		// UpdateCurrentRow commits the new value, which raises RowChanged and so writes it through
		// fillChanges.
		gridView.SetFocusedRowCellValue(activeGridColumn, !(bool)gridView.GetFocusedRowCellValue(activeGridColumn));
		gridView.UpdateCurrentRow();
	}

	private void SetSubField(DataRow row)
	{
		// The sub-field must carry a ValueEditorAttribute. Its editor type needs a constructor
		// that takes the current value and a description.
		System.Reflection.FieldInfo fi = currentOptionGroup.GetType().GetField((string)row[subFieldNameDataColumn]);

		//Get a list of custom attributes associated with the field.
		object[] attributes = fi.GetCustomAttributes(typeof(ValueEditorAttribute), true);
								
		//Get the editor type
		Type typeEditor = ((ValueEditorAttribute)attributes[0]).EditorType;

		//Create the editor with the current value and the description
		OptionValueEditor editor = (OptionValueEditor)Activator.CreateInstance(typeEditor, new object[] {fi.GetValue(currentOptionGroup), currentOptionGroup.GetLocalizedDescription(null, fi)});

		if (editor.ShowDialog(this) == DialogResult.OK)
		{
			// Writes straight into the field, then rebuilds the caption from its format. For
			// example, "Wrap at {0}" with a result of 100 becomes "Wrap at 100".
			fi.SetValue(currentOptionGroup, editor.Result);

			row[optionDataColumn] = string.Format(currentOptionGroup.GetLocalizedDescription((string)row[fieldNameDataColumn], null), editor.Result);
			// Rows auto-size their height, so the layout is refreshed to fit the new caption.
			gridView.LayoutChanged();
		}
	}

	// обработка события CustomRowCellEdits
	private void gridView_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e)
	{
		// Only described rows get the ellipsis editor in the sub-field column; other cells keep
		// their default editor.
		if (e.Column == subFieldNameGridColumn && IsDescribedRow(e.RowHandle))
		{
			e.RepositoryItem = buttonRepositoryItem;
		}
	}
}

/// <summary>
/// Ignores the caller's useRowsKeeper and always passes false to the base refresh.
/// </summary>
internal class CustomDataController: DevExpress.XtraGrid.ViewDataController
{
	protected override void DoRefresh(bool useRowsKeeper)
	{
		base.DoRefresh (false);
	}


	protected override void DoRefreshCore(bool useRowsKeeper)
	{
		base.DoRefreshCore (false);
	}
}

internal class DataGridScrollInfo: DevExpress.XtraGrid.Scrolling.ScrollInfo
{
	public DataGridScrollInfo(DevExpress.XtraGrid.Views.Base.BaseView view) : base(view) {}
	
	/// <summary>
	/// Creates the horizontal bar as a DataGridHScroll and forces it to left-to-right.
	/// </summary>
	protected override DevExpress.XtraGrid.Scrolling.HCrkScrollBar CreateHScroll()
	{
		DataGridHScroll result = new DataGridHScroll();
		result.RightToLeft = RightToLeft.No;
		return result;
	}

}

internal class SingleRecordDataController: DevExpress.XtraGrid.CardViewDataController
{
	public SingleRecordDataController(DevExpress.XtraGrid.Views.Base.ColumnView view) : base(view) {}

	protected override void DoRefresh(bool useRowsKeeper)
	{
		base.DoRefresh (false);
	}


	protected override void DoRefreshCore(bool useRowsKeeper)
	{
		base.DoRefreshCore (false);
	}
}
