/*
 * Lists a table's constraints in a DevExpress grid bound to dtConstraints. Each row holds the
 * name, the type text and the constraint object itself. RefreshConstraints rebuilds the rows from
 * LocalTable. AddConstraint, ModifyConstraint and DropConstraint open an editor form from the
 * connection's "ObjectEditorFactory" or call the table's delete methods, update the table model,
 * and patch the grid row. They then have the owning DbTableEditor refresh its columns and raise
 * OnDbObjectChanged. Key, mouse and double-click handlers route to these actions, and subclasses
 * supply the type text through GetConstraintRow.
 */
namespace JallaRel.DbTools.DbObjects
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;

	using DevExpress.XtraGrid;
	using DevExpress.XtraGrid.Views.Base;
	using DevExpress.XtraGrid.Views.Grid;

	public abstract class DbTableConstraintsEditorPage : EditorPage
	{
		#region Constructor

		public DbTableConstraintsEditorPage(DbObjectEditor editor) : base(editor)
		{
			InitializeComponent();
			UpdateLanguage();
			// These names are set after UpdateLanguage, so only the object column gets the fixed
			// name "DbConstraint". The name and type columns keep their localized names.
			dtConstraints.TableName = "Constraints";
			colConstraint.ColumnName = "DbConstraint";
		}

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

		#endregion

		#region Properties

		public override string Id
		{
			get {return "Constraints";}
		}
		
		public override bool HasSelectedObject
		{
			get {return true;}
		}

		public override object SelectedObject
		{
			get
			{
				// Returns the constraint object from column 2 of the focused row, or null when no
				// row is focused.
				if (dgConstraintsView.FocusedRowHandle != GridControl.InvalidRowHandle)
				{
					DataRow row = dgConstraintsView.GetDataRow(dgConstraintsView.FocusedRowHandle);
					return row != null ? row[2] : null;
				}
				return null;
			}
		}

		private DbTable LocalTable
		{
			get {return (DbTable)base.LocalObject;}
		}

		#endregion

		#region Methods

		public override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls(localObject);
			dgConstraints.PerformLayout();
			RefreshConstraints();
		}

		public void RefreshConstraints()
		{
			dtConstraints.Clear();

			// The primary key is added as an extra first row only when it is not also in
			// Constraints, so it is never listed twice.
			if (LocalTable.PrimaryKey != null &&
				LocalTable.Constraints.IndexOf(LocalTable.PrimaryKey) == -1)
				dtConstraints.Rows.Add(GetConstraintRow(LocalTable.PrimaryKey));

			for (int i = 0; i < LocalTable.Constraints.Count; i++)
				dtConstraints.Rows.Add(GetConstraintRow(LocalTable.Constraints[i]));

			dtConstraints.AcceptChanges();
			// Auto width is turned off while PopulateColumns rebuilds the view columns and fixed
			// widths are applied, then turned back on so those widths scale to the grid.
			dgConstraintsView.OptionsView.ColumnAutoWidth = false;
			dgConstraintsView.PopulateColumns(dtConstraints);
			// With all three data columns present, name and type get 224 and 168 pixels. The
			// object column is removed from the view only, so row[2] still reads it from the
			// table. Moving columns is disabled.
			if (dgConstraintsView.Columns.Count > 2)
			{
				dgConstraintsView.Columns[0].Width = 224;
				dgConstraintsView.Columns[1].Width = 168;
				dgConstraintsView.Columns.RemoveAt(2);
				for (int i = 0; i < dgConstraintsView.Columns.Count; i++)
					dgConstraintsView.Columns[i].OptionsColumn.AllowMove = false;
			}
			dgConstraintsView.OptionsView.ColumnAutoWidth = true;
			if (dtConstraints.Rows.Count > 0)
				dgConstraintsView.FocusedRowHandle = 0;
		}

		public void AddConstraint(string type)
		{
			// A null result for the requested type means there is nothing to edit, and the call
			// does nothing.
			DbObject constraint = LocalTable.CreateConstraint(type);
			if (constraint == null)
				return;
			constraint.IsNotCreated = true;
			IDbObjectEditorFactory factory = (IDbObjectEditorFactory)LocalTable.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
			IDbObjectEditorForm form = factory.CreateEditorForm(constraint.ObjectType, null);
			form.Initialize(constraint);
			// The new constraint joins the table only on OK, so a cancelled dialog leaves the
			// table unchanged. A primary unique key also becomes PrimaryKey, and every one of its
			// columns is made non-nullable.
			if (form.ShowDialog() == DialogResult.OK)
			{
				LocalTable.Constraints.Add(constraint);
				if (constraint is DbUniqueKey && ((DbUniqueKey)constraint).IsPrimary)
				{
					LocalTable.PrimaryKey = (DbUniqueKey)constraint;
					foreach (DbColumn column in ((DbIndex)LocalTable.PrimaryKey).Columns)
						column.Nullable = false;
				}
				DataRow newRow = dtConstraints.NewRow();
				newRow.ItemArray = GetConstraintRow(constraint);
				dtConstraints.Rows.Add(newRow);
				
				dtConstraints.AcceptChanges();
				dgConstraints.Refresh();
				// Focusing the last row selects the new constraint because the designer turns off
				// sorting, so view order follows table order.
				dgConstraintsView.FocusedRowHandle = dtConstraints.Rows.Count - 1;
				((DbTableEditor)editor).RefreshColumns();
				OnDbObjectChanged();
			}
		}

		/// <summary>
		/// Row layout is name, type and object. The type is empty here, and every reader takes the
		/// object from index 2.
		/// </summary>
		protected virtual object[] GetConstraintRow(DbObject constraint)
		{
			return new object[] {constraint.Name, string.Empty, constraint};
		}
		
		public void ModifyConstraint()
		{
			if (dgConstraintsView.FocusedRowHandle != GridControl.InvalidRowHandle)
			{
				DataRow row = dgConstraintsView.GetDataRow(dgConstraintsView.FocusedRowHandle);
				DbObject constraint = (DbObject)row[2];
				IDbObjectEditorFactory factory = (IDbObjectEditorFactory)LocalTable.ConnectionSupport.Factory.CreateObject("ObjectEditorFactory");
				IDbObjectEditorForm form = factory.CreateEditorForm(constraint.ObjectType, null);
				form.Initialize(constraint);
				if (form.ShowDialog() == DialogResult.OK)
				{
					// After a successful edit the row is rebuilt from the constraint, and column
					// uniqueness is recomputed because key columns may have changed.
					row.ItemArray = GetConstraintRow(constraint);
					dtConstraints.AcceptChanges();
					dgConstraints.Refresh();
					LocalTable.UpdateColumnsUnique(false);
					((DbTableEditor)editor).RefreshColumns();
					OnDbObjectChanged();
				}
			}
		}
		
		public void DropConstraint()
		{
			if (dgConstraintsView.FocusedRowHandle != GridControl.InvalidRowHandle)
			{
				// Converts the view's row handle to the DataTable index that is then used for both
				// the lookup and RemoveAt.
				int index = dgConstraintsView.GetDataSourceRowIndex(dgConstraintsView.FocusedRowHandle);
				DbObject constraint = (DbObject)dtConstraints.Rows[index][2];
				// A primary key is removed through DeletePrimaryKey and also refreshes the
				// editor's indexes. Any other constraint goes through DeleteConstraint.
				if (constraint is DbUniqueKey && ((DbUniqueKey)constraint).IsPrimary)
				{
					LocalTable.DeletePrimaryKey();
					((DbTableEditor)editor).RefreshIndexes();
				}
				else
					LocalTable.DeleteConstraint(constraint);
				dtConstraints.Rows.RemoveAt(index);
				LocalTable.UpdateColumnsUnique(false);
				dtConstraints.AcceptChanges();
				dgConstraints.Refresh();
				((DbTableEditor)editor).RefreshColumns();
				OnDbObjectChanged();
			}
		}

		protected override void OnResize(EventArgs e)
		{
			// Skips resizing until InitializeComponent has created the data table.
			if (dtConstraints != null)
			{
				// Below 400 pixels the grid stays 400 wide and leaves room for the page's
				// horizontal scrollbar. For example, Width 300 gives a 400-wide grid whose height
				// is reduced by the scrollbar height, while Width 600 gives a 600-wide grid of
				// full height.
				bool isEditing = Width < 400;
				int w = isEditing ? 400 : Width;
				dgConstraints.Width = w;
				dgConstraints.Height = Height - dgConstraints.Top - (isEditing ? SystemInformation.HorizontalScrollBarHeight : 0);
			}
			base.OnResize(e);
		}

		#endregion

		#region Windows Forms Designer generated code
		
		private void InitializeComponent()
		{
			this.colConstraintName = new System.Data.DataColumn();
			this.colConstraintType = new System.Data.DataColumn();
			this.colConstraint = new System.Data.DataColumn();
			this.dtConstraints = new System.Data.DataTable();
			this.dgConstraints = new DevExpress.XtraGrid.GridControl();
			this.dgConstraintsView = new DevExpress.XtraGrid.Views.Grid.GridView();
			((System.ComponentModel.ISupportInitialize)(this.dgConstraints)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dtConstraints)).BeginInit();
			this.SuspendLayout();
			// 
			// dtConstraints
			// 
			this.dtConstraints.Columns.AddRange(new System.Data.DataColumn[] {
									this.colConstraintName,
									this.colConstraintType,
									this.colConstraint});
			this.dtConstraints.TableName = "Constraints";
			// 
			// colConstraint
			// 
			this.colConstraint.DataType = typeof(object);
			// 
			// dgConstraints
			// 
			this.dgConstraints.DataMember = "";
			this.dgConstraints.DataSource = this.dtConstraints;
			this.dgConstraints.Location = new System.Drawing.Point(0, 0);
			this.dgConstraints.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.dgConstraints.LookAndFeel.UseDefaultLookAndFeel = false;
			this.dgConstraints.MainView = this.dgConstraintsView;
			this.dgConstraints.Name = "dgConstraints";
			this.dgConstraints.Size = new System.Drawing.Size(744, 394);
			this.dgConstraints.TabIndex = 0;
			this.dgConstraints.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GridConstraintsKeyDown);
			this.dgConstraints.KeyUp += new System.Windows.Forms.KeyEventHandler(this.GridConstraintsKeyUp);
			this.dgConstraints.DoubleClick += new System.EventHandler(this.GridMouseDoubleClick);
			this.dgConstraints.MouseUp += new System.Windows.Forms.MouseEventHandler(this.GridConstraintsMouseUp);
			// 
			// dgConstraintsView
			// 
			this.dgConstraintsView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
			this.dgConstraintsView.GridControl = this.dgConstraints;
			this.dgConstraintsView.Name = "dgConstraintsView";
			this.dgConstraintsView.OptionsBehavior.Editable = false;
			this.dgConstraintsView.OptionsCustomization.AllowFilter = false;
			this.dgConstraintsView.OptionsCustomization.AllowGroup = false;
			this.dgConstraintsView.OptionsCustomization.AllowSort = false;
			this.dgConstraintsView.OptionsMenu.EnableColumnMenu = false;
			this.dgConstraintsView.OptionsMenu.EnableFooterMenu = false;
			this.dgConstraintsView.OptionsMenu.EnableGroupPanelMenu = false;
			this.dgConstraintsView.OptionsNavigation.AutoFocusNewRow = true;
			this.dgConstraintsView.OptionsNavigation.UseTabKey = false;
			this.dgConstraintsView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.dgConstraintsView.OptionsView.ColumnAutoWidth = true;
			this.dgConstraintsView.OptionsView.ShowGroupPanel = false;
			this.dgConstraintsView.OptionsView.RowAutoHeight = true;
			this.dgConstraintsView.OptionsView.ShowIndicator = false;
			this.dgConstraintsView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.GridFocusedRowChanged);
			// 
			// DbTableConstraintsEditorPage
			// 
			this.Controls.Add(this.dgConstraints);
			this.AutoScroll = true;
			this.Name = "pgConstraints";
			this.Size = new System.Drawing.Size(400, 270);
			((System.ComponentModel.ISupportInitialize)(this.dgConstraints)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dtConstraints)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		protected DevExpress.XtraGrid.GridControl		dgConstraints;
		protected DevExpress.XtraGrid.Views.Grid.GridView	dgConstraintsView;

		protected System.Data.DataTable	dtConstraints;
		protected System.Data.DataColumn colConstraintName;
		protected System.Data.DataColumn colConstraintType;
		protected System.Data.DataColumn colConstraint;

		/// <summary>
		/// Set on each mouse-up so that only a left-button double-click opens the editor.
		/// </summary>
		private bool isLeftMouse;
		private System.ComponentModel.IContainer components;

		private void UpdateLanguage()
		{
			colConstraintName.ColumnName = ResourceStrings.TableConstraintsConstraintNameColumnName();
			colConstraintType.ColumnName = ResourceStrings.TableConstraintsConstraintTypeColumnName();
		}

		private void GridConstraintsKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					ModifyConstraint();
					break;
				case Keys.Delete:
					DropConstraint();
					break;
				case Keys.Insert:
					// Insert creates a primary key while the table has none, otherwise a foreign
					// key.
					if (LocalTable.PrimaryKey == null)
						AddConstraint("Primary");
					else
						AddConstraint("ForeignKey");
					break;
			}
		}

		private void GridConstraintsKeyUp(object sender, KeyEventArgs e)
		{
			// The context-menu key without modifiers opens the popup at the grid's top-left
			// corner, while a right click uses the cursor position.
			if (e.KeyCode == Keys.Apps && e.Modifiers == 0)
				((DbTableEditor)editor).ShowPopupMenu(this, dgConstraints.PointToScreen(Point.Empty));
		}

		private void GridConstraintsMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				((DbTableEditor)editor).ShowPopupMenu(this, Cursor.Position);
			isLeftMouse = e.Button == MouseButtons.Left;
		}

		private void GridMouseDoubleClick(object sender, EventArgs e)
		{
			if (isLeftMouse)
			{
				// The hit test makes a double-click on headers or empty space do nothing.
				DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo info = dgConstraintsView.CalcHitInfo(dgConstraints.PointToClient(MousePosition));
				if (info.InRow)
					ModifyConstraint();
			}
		}

		private void GridFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			((DbTableEditor)editor).SelectGridObject("Constraints");
		}
	}
}
