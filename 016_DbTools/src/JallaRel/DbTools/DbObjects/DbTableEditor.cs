using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Base of the table editors: the general page lists the working copy's columns in a grid
	/// (one row per column, the column object in the last cell) above the table's comment; the
	/// indexes and constraints tabs hold the pages a provider's editor registers for them.
	/// </summary>
	public class DbTableEditor : DbObjectEditor
	{
		protected const int ColumnObjectIndex = 6;

		protected Crownwood.DotNetMagic.Controls.TabPage tpIndexes;
		protected Crownwood.DotNetMagic.Controls.TabPage tpConstraints;
		protected Label lbColumns;
		protected GridControl dgColumns;
		protected GridView dgColumnsView;
		protected DataSet dataSet;
		protected DataTable dtColumns;
		protected Label lbComment;
		protected TextBox edComment;
		protected ContextMenuStrip popupMenu;
		/// <summary>Room left of the comment box for a provider's own controls.</summary>
		protected int identForComment;
		/// <summary>The grid's data columns (name and type are always shown; an editor may hide these).</summary>
		protected DataColumn colNullable, colDefault, colPrimary, colComment;
		/// <summary>Whether applying refuses an object without columns, and the message it gives then.</summary>
		protected bool checkColumnsQuantity = true;
		protected string noColumnsText = ErrorsRes.DbObjectEditor_EmptyColumns;
		/// <summary>The name of the editor's popup menu (the cluster and materialized-view editors give their own).</summary>
		protected string tableMenuName = string.Empty;
		/// <summary>The column last copied from the grid (a copy of it, not bound to the table).</summary>
		protected DbColumn clippedColumn;

		public DbTableEditor()
		{
			InitializeComponent();
			lbColumns.Text = ResourceStrings.TableColumnsLabelText();
			lbComment.Text = ResourceStrings.TableCommentLabelText();
			tpIndexes.Title = ResourceStrings.TableIndexesTabTitle();
			tpConstraints.Title = ResourceStrings.TableConstraintsTabTitle();
			dtColumns = dataSet.Tables["Columns"];
			DataTable columns = dtColumns;
			columns.Columns[0].Caption = ResourceStrings.TableNameColumnName();
			columns.Columns[1].Caption = ResourceStrings.TableTypeColumnName();
			columns.Columns[2].Caption = ResourceStrings.TableNullableColumnName();
			columns.Columns[3].Caption = ResourceStrings.TableDefaultColumnName();
			columns.Columns[4].Caption = ResourceStrings.TablePrimaryColumnName();
			columns.Columns[5].Caption = ResourceStrings.TableCommentColumnName();
			colNullable = columns.Columns[2];
			colDefault = columns.Columns[3];
			colPrimary = columns.Columns[4];
			colComment = columns.Columns[5];
		}

		private static DbTableEditor currentInstance;

		/// <summary>
		/// Routes the table commands (columns, indexes) to the table editor that last had the focus.
		/// </summary>
		public static void SetupUI(ICommandTarget commandTarget)
		{
			string group = ConfigRes.GroupDocument;
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdDeleteColumn, group,
				new CommandHandler(OnDeleteColumn), new CommandHandler(OnDeleteColumnUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdMoveUpColumn, group,
				new CommandHandler(OnMoveColumn), new CommandHandler(OnMoveColumnUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdMoveDownColumn, group,
				new CommandHandler(OnMoveColumn), new CommandHandler(OnMoveColumnUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdNewIndex, group,
				new CommandHandler(OnIndexCommand), new CommandHandler(OnIndexCommandUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdEditIndex, group,
				new CommandHandler(OnIndexCommand), new CommandHandler(OnIndexCommandUpdate));
			commandTarget.RegisterCommandHandlers(ConfigRes.CmdDeleteIndex, group,
				new CommandHandler(OnIndexCommand), new CommandHandler(OnIndexCommandUpdate));
		}

		/// <summary>The table editor that last had the focus; null when none is open.</summary>
		protected static DbTableEditor CurrentInstance
		{
			get { return currentInstance; }
		}

		private DbTable LocalTable
		{
			get { return (DbTable)localObject; }
		}

		/// <summary>Whether the working copy has a primary key.</summary>
		protected bool HasPrimaryKey
		{
			get { return localObject != null && LocalTable.PrimaryKey != null; }
		}

		/// <summary>The column of the focused grid row; null when no row is focused.</summary>
		protected DbColumn FocusedColumn
		{
			get
			{
				DataRow row = dgColumnsView.GetDataRow(dgColumnsView.FocusedRowHandle);
				return row == null ? null : row[ColumnObjectIndex] as DbColumn;
			}
		}

		protected override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls(localObject);
			bool wasLoading = loading;
			loading = true;
			edComment.Text = LocalTable.Comment;
			loading = wasLoading;
			RefreshColumns();
		}

		/// <summary>Fills the grid again from the working copy's columns, keeping the focused row.</summary>
		public virtual void RefreshColumns()
		{
			int focused = dgColumnsView.FocusedRowHandle;
			DataTable columns = dataSet.Tables["Columns"];
			columns.Clear();
			foreach (DbColumn column in LocalTable.Columns)
				columns.Rows.Add(GetColumnRow(column));
			// The grid shows every data column (a provider's editor may add its own) but the column object.
			if (dgColumnsView.Columns.Count != columns.Columns.Count)
			{
				dgColumnsView.PopulateColumns(columns);
				dgColumnsView.Columns[columns.Columns[ColumnObjectIndex].ColumnName].Visible = false;
			}
			if (focused >= 0 && focused < columns.Rows.Count)
				dgColumnsView.FocusedRowHandle = focused;
		}

		/// <summary>Tells the indexes page to show the working copy's indexes again.</summary>
		public void RefreshIndexes()
		{
			DbTableIndexesEditorPage page = editorPages[tpIndexes] as DbTableIndexesEditorPage;
			if (page != null)
				page.RefreshIndexes();
		}

		protected virtual object[] GetColumnRow(DbColumn column)
		{
			return new object[] { column.Name, column.DataType == null ? string.Empty : column.DataType.ToString(),
				column.Nullable, column.DefaultValue, column.IsPrimary, column.Comment, column };
		}

		/// <summary>Shows the editor's popup menu at a screen point over the control.</summary>
		public void ShowPopupMenu(Control control, Point screenPoint)
		{
			popupMenu.AccessibleName = tableMenuName;
			popupMenu.Show(control, control.PointToClient(screenPoint));
		}

		/// <summary>Makes the page with the id (e.g. "Indexes") the source of the selected object.</summary>
		public void SelectGridObject(string pageId)
		{
			foreach (object page in editorPages.Values)
				if (page is EditorPage && ((EditorPage)page).Id == pageId)
					activeEditorPage = (EditorPage)page;
			UpdateSelectedObject();
		}

		protected virtual bool CanInsertColumn()
		{
			return !readOnlyColumns;
		}

		/// <summary>Whether a column may be added at the end (the Oracle editors narrow it).</summary>
		protected virtual bool CanAddColumn()
		{
			return !readOnlyColumns;
		}

		protected virtual bool CanMoveColumn(bool down)
		{
			int row = dgColumnsView.FocusedRowHandle;
			int count = dataSet.Tables["Columns"].Rows.Count;
			return !readOnlyColumns && row >= 0 && (down ? row < count - 1 : row > 0);
		}

		protected virtual bool CanDropColumn()
		{
			return !readOnlyColumns && FocusedColumn != null;
		}

		protected virtual bool CanAddIndex
		{
			get { return !readOnlyColumns; }
		}

		/// <summary>Runs before a column of the working copy is dropped or moved (pages that follow the columns load first).</summary>
		protected virtual void BeforeColumnChange()
		{
		}

		/// <summary>Keeps a copy of the focused column for a later paste.</summary>
		public virtual void Copy()
		{
			if (FocusedColumn != null)
				clippedColumn = (DbColumn)FocusedColumn.Clone();
		}

		protected virtual void AddIndex()
		{
			((DbTableIndexesEditorPage)editorPages[tpIndexes]).AddIndex();
		}

		protected virtual void ModifyIndex()
		{
			((DbTableIndexesEditorPage)editorPages[tpIndexes]).ModifyIndex();
		}

		/// <summary>Lays out the grid and the comment box in the general page.</summary>
		protected virtual void SetControlsSizeAndLocation()
		{
			int width = Math.Max(tpGeneral.Width, MinWidth) - 16;
			dgColumns.Width = width;
			edComment.Width = width - identForComment;
			edComment.Left = 8 + identForComment;
			edComment.Top = Math.Max(tpGeneral.Height, 250) - edComment.Height - 8;
			lbComment.Top = edComment.Top - 18;
			dgColumns.Height = lbComment.Top - dgColumns.Top - 8;
		}

		protected override void BeforeApplyChanges()
		{
			base.BeforeApplyChanges();
			if (checkColumnsQuantity && LocalTable.Columns.Count == 0)
				throw new DbToolsException(noColumnsText);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (dgColumns != null)
				SetControlsSizeAndLocation();
		}

		protected override void OnEnter(EventArgs e)
		{
			currentInstance = this;
			base.OnEnter(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (currentInstance == this)
				currentInstance = null;
			base.Dispose(disposing);
		}

		/// <summary>Drops the focused column from the working copy.</summary>
		protected void DropColumn()
		{
			BeforeColumnChange();
			DataRow row = dgColumnsView.GetDataRow(dgColumnsView.FocusedRowHandle);
			LocalTable.Columns.Remove(FocusedColumn);
			// Deleting the grid row tells the row handlers (an Oracle table's ColumnDeleted) which column went.
			row.Delete();
			RefreshColumns();
			OnDbObjectChanged();
		}

		/// <summary>Moves the focused column one place up or down in the working copy.</summary>
		protected void MoveColumn(bool down)
		{
			BeforeColumnChange();
			int index = dgColumnsView.FocusedRowHandle;
			LocalTable.Columns.Move(index, down ? index + 1 : index - 1);
			RefreshColumns();
			dgColumnsView.FocusedRowHandle = down ? index + 1 : index - 1;
			OnDbObjectChanged();
		}

		private static void OnDeleteColumn(ICommand command, ref CommandStatus status)
		{
			currentInstance.DropColumn();
		}

		private static void OnDeleteColumnUpdate(ICommand command, ref CommandStatus status)
		{
			command.Enabled = currentInstance != null && currentInstance.CanDropColumn();
		}

		private static void OnMoveColumn(ICommand command, ref CommandStatus status)
		{
			currentInstance.MoveColumn(command.Name == ConfigRes.CmdMoveDownColumn);
		}

		private static void OnMoveColumnUpdate(ICommand command, ref CommandStatus status)
		{
			command.Enabled = currentInstance != null && currentInstance.CanMoveColumn(command.Name == ConfigRes.CmdMoveDownColumn);
		}

		private static void OnIndexCommand(ICommand command, ref CommandStatus status)
		{
			DbTableIndexesEditorPage page = (DbTableIndexesEditorPage)currentInstance.editorPages[currentInstance.tpIndexes];
			if (command.Name == ConfigRes.CmdNewIndex)
				currentInstance.AddIndex();
			else if (command.Name == ConfigRes.CmdEditIndex)
				currentInstance.ModifyIndex();
			else
				page.DropIndex();
		}

		private static void OnIndexCommandUpdate(ICommand command, ref CommandStatus status)
		{
			command.Enabled = currentInstance != null && currentInstance.tabControl.SelectedTab == currentInstance.tpIndexes
				&& currentInstance.editorPages[currentInstance.tpIndexes] is DbTableIndexesEditorPage
				&& (command.Name != ConfigRes.CmdNewIndex || currentInstance.CanAddIndex);
		}

		/// <summary>
		/// Brings up the constraints tab and adds a constraint of the type (as the table's
		/// CreateConstraint names it) there.
		/// </summary>
		public void AddConstraint(string type)
		{
			tabControl.SelectedTab = tpConstraints;
			LoadEditorPage(tpConstraints);
			DbTableConstraintsEditorPage page = editorPages[tpConstraints] as DbTableConstraintsEditorPage;
			if (page != null)
				page.AddConstraint(type);
		}

		private bool readOnlyColumns
		{
			get { return localObject == null || !LocalTable.Editable; }
		}

		private void OnCommentChanged(object sender, EventArgs e)
		{
			if (!loading)
			{
				LocalTable.Comment = edComment.Text;
				OnDbObjectChanged();
			}
		}

		private void InitializeComponent()
		{
			this.tpIndexes = new Crownwood.DotNetMagic.Controls.TabPage();
			this.tpConstraints = new Crownwood.DotNetMagic.Controls.TabPage();
			this.lbColumns = new Label();
			this.dgColumns = new GridControl();
			this.dgColumnsView = new GridView();
			this.dataSet = new DataSet();
			this.lbComment = new Label();
			this.edComment = new TextBox();
			this.popupMenu = new ContextMenuStrip();
			DataTable columns = new DataTable("Columns");
			columns.Columns.Add("Name", typeof(string));
			columns.Columns.Add("Type", typeof(string));
			columns.Columns.Add("Nullable", typeof(bool));
			columns.Columns.Add("Default", typeof(string));
			columns.Columns.Add("Primary", typeof(bool));
			columns.Columns.Add("Comment", typeof(string));
			columns.Columns.Add("Column", typeof(object));
			this.dataSet.Tables.Add(columns);
			this.lbColumns.AutoSize = true;
			this.lbColumns.Location = new Point(16, 68);
			this.lbColumns.Name = "lbColumns";
			this.dgColumns.Location = new Point(8, 88);
			this.dgColumns.Name = "dgColumns";
			this.dgColumns.Size = new Size(MinWidth - 16, 150);
			this.dgColumns.MainView = this.dgColumnsView;
			this.dgColumns.DataSource = columns;
			this.lbComment.AutoSize = true;
			this.lbComment.Location = new Point(16, 246);
			this.lbComment.Name = "lbComment";
			this.edComment.Location = new Point(8, 264);
			this.edComment.Name = "edComment";
			this.edComment.Size = new Size(MinWidth - 16, 21);
			this.edComment.TextChanged += new EventHandler(OnCommentChanged);
			this.tpGeneral.Controls.AddRange(new Control[] { this.lbColumns, this.dgColumns, this.lbComment, this.edComment });
			this.tpIndexes.Name = "tpIndexes";
			this.tpConstraints.Name = "tpConstraints";
			this.tabControl.TabPages.Add(this.tpIndexes);
			this.tabControl.TabPages.Add(this.tpConstraints);
			this.Name = "DbTableEditor";
		}
	}
}
