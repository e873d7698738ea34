/*
 * Shows a grid where each row is one privilege, with a check box for whether the edited object
 * holds it and one for its admin option, and keeps those ticks in step with the object's privilege
 * collection. LoadToControls fills the table from allPrivileges and then sets each row's check
 * boxes from the collection chosen by PrivilegeGroupChanged. Editing a check cell runs
 * chkSelectOption_CheckedChanged, which applies the column rules in UpdateRowColumns and then
 * adds, removes or updates the matching Privilege in PrivilegesChanged. The select-all box changes
 * every row and the collection at once, and UpdateSelectAllState sets the box back from the
 * collection's size. Derived pages can change which names appear and how rows and privileges are
 * built through the virtual methods.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using DevExpress.Utils;

namespace JallaRel.DbTools.Security
{
    #region Designer Help File

    /// <exclude/>
    public class DbPrivilegeEditorPage : SecurityEditorPage
    {
        /// <summary>
        /// Holds one row per shown privilege: its name, its Selected and Admin flags, and the
        /// Privilege object itself in the hidden last column.
        /// </summary>
        protected System.Data.DataTable dtPrivileges;
        private System.Data.DataColumn colName;
        private System.Data.DataColumn colSelected;
        private System.Data.DataColumn colAdmin;
        private System.Data.DataColumn colObject;
        /// <summary>
        /// The collection that is being edited, taken from LocalObject by PrivilegeGroupChanged;
        /// rows are ticked or cleared to match it.
        /// </summary>
        protected PrivilegeCollection privileges;
        /// <summary>
        /// Every privilege name that can be offered as a row; UpdateSelectAllState compares its
        /// count with the size of privileges.
        /// </summary>
        protected System.Collections.Specialized.StringCollection allPrivileges;
        /// <summary>
        /// The constructor gives the table columns these names, so both the row indexers and the
        /// grid column lookups in InitGrid depend on them.
        /// </summary>
        protected static string columnName = "Name";
        protected static string columnSelectedOption = "Selected";
        protected static string columnAdminOption = "Admin";
        protected static string columnPrivilegeObject = "PrivilegeObject";
        protected JallaRel.DbTools.Controls.CustomGridControl dgPrivileges;
        protected JallaRel.DbTools.Controls.CustomGridView dgPrivilegesView;
        protected System.Windows.Forms.CheckBox chkSelectAll;
        /// <summary>
        /// One repository check editor is shared by the Selected and Admin columns, so its single
        /// CheckedChanged handler serves both.
        /// </summary>
        protected DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit chkSelectOption = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();

        private System.ComponentModel.IContainer components = null;

        #region Implementation

        public DbPrivilegeEditorPage(DbObjectEditor editor) : base(editor)
        {
            InitializeComponent();

            InitLabelsResources();

            // изменить названия колонок
            colName.ColumnName = columnName;
            colSelected.ColumnName = columnSelectedOption;
            colAdmin.ColumnName = columnAdminOption;
            colObject.ColumnName = columnPrivilegeObject;

            // Applies each click on a check cell at once, instead of waiting for the grid to post
            // the edit.
            chkSelectOption.CheckedChanged += new EventHandler(chkSelectOption_CheckedChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.colName = new System.Data.DataColumn();
            this.colSelected = new System.Data.DataColumn();
            this.colAdmin = new System.Data.DataColumn();
            this.colObject = new System.Data.DataColumn();
            this.dtPrivileges = new System.Data.DataTable();
            this.dgPrivileges = new JallaRel.DbTools.Controls.CustomGridControl();
            this.dgPrivilegesView = new JallaRel.DbTools.Controls.CustomGridView();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgPrivileges)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgPrivilegesView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtPrivileges)).BeginInit();
            this.SuspendLayout();
            //
            // chkSelectAll
            //
            this.chkSelectAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSelectAll.Location = new System.Drawing.Point(8, 8);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.TabIndex = 5;
            this.chkSelectAll.Size = new System.Drawing.Size(104, 21);
            this.chkSelectAll.CheckedChanged += new System.EventHandler(this.chkSelectAll_CheckedChanged);
            //
            // dgPrivileges
            //
            this.dgPrivileges.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.dgPrivileges.Location = new System.Drawing.Point(8, 32);
            // 
            // dgPrivileges.EmbeddedNavigator
            // 
            this.dgPrivileges.Size = new System.Drawing.Size(584, 360);
            this.dgPrivileges.EmbeddedNavigator.Name = "";
            this.dgPrivileges.MainView = this.dgPrivilegesView;
            this.dgPrivileges.Name = "dgPrivileges";
            this.dgPrivileges.TabIndex = 4;
            this.dgPrivileges.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.dgPrivileges.LookAndFeel.UseDefaultLookAndFeel = false;
            this.dgPrivileges.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
									this.dgPrivilegesView});
            //
            // dgPrivilegesView
            //
            this.dgPrivilegesView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.dgPrivilegesView.GridControl = this.dgPrivileges;
            this.dgPrivilegesView.Name = "dgPrivilegesView";
            this.dgPrivilegesView.OptionsView.ShowGroupPanel = false;
            this.dgPrivilegesView.OptionsCustomization.AllowFilter = false;
            this.dgPrivilegesView.OptionsCustomization.AllowGroup = false;
            this.dgPrivilegesView.OptionsCustomization.AllowSort = false;
            this.dgPrivilegesView.OptionsMenu.EnableColumnMenu = false;
            this.dgPrivilegesView.OptionsMenu.EnableFooterMenu = false;
            this.dgPrivilegesView.OptionsMenu.EnableGroupPanelMenu = false;
            this.dgPrivilegesView.OptionsSelection.MultiSelect = false;
            this.dgPrivilegesView.OptionsSelection.InvertSelection = true;
            this.dgPrivilegesView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            //
            // dtPrivileges
            //
            this.dtPrivileges.Columns.AddRange(new System.Data.DataColumn[] {
									this.colName,
									this.colSelected,
									this.colAdmin,
									this.colObject});
            this.dtPrivileges.TableName = "Privileges";
            //
            // colName
            //
            this.colName.DataType = typeof(String);
            this.colName.DefaultValue = String.Empty;
            //
            // colSelected
            //
            this.colSelected.DataType = typeof(Boolean);
            this.colSelected.DefaultValue = false;
            //
            // colAdmin
            //
            this.colAdmin.DataType = typeof(Boolean);
            this.colAdmin.DefaultValue = false;
            //
            // colObject
            //
            this.colObject.DataType = typeof(object);
            this.colObject.DefaultValue = null;
            //
            // DbPrivilegeEditorPage
            //
            this.AutoScroll = true;
            this.Controls.Add(this.chkSelectAll);
            this.Controls.Add(this.dgPrivileges);
            this.Name = "DbPrivilegeEditor";
            this.Size = new System.Drawing.Size(600, 400);
            this.Visible = true;
            ((System.ComponentModel.ISupportInitialize)(this.dgPrivileges)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgPrivilegesView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtPrivileges)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

 
        /// <summary>
        /// Handle of the focused grid row, saved before the table is refilled so focus can be put
        /// back afterwards.
        /// </summary>
        private int currentRow = -1;
        public override void LoadToControls(DbObject localObject)
        {
            // The grid columns are built only on the first load or when the object's type changes,
            // since a derived page may show different rows for a different type.
            if (LocalObject == null || !LocalObject.GetType().Equals(localObject.GetType()))
            {
                InitGrid();
            }
            base.LoadToControls(localObject);

            dgPrivilegesView.BeginDataUpdate();
            try
            {
                // Saved before the table is cleared, because clearing the rows loses the focused
                // row.
                currentRow = dgPrivilegesView.FocusedRowHandle;

                dtPrivileges.Rows.Clear();
                for (int i = 0; i < allPrivileges.Count; i++)
                {
                    string pr = allPrivileges[i];
                    if (PrivilegeExists(pr))
                    {
                        Privilege p = CreatePrivilege(pr);
                        DataRow r = dtPrivileges.NewRow();
                        // The row is first added as unselected; the loop after
                        // PrivilegeGroupChanged sets the real Selected and Admin values.
                        r.ItemArray = GetPrivilegeRow(p, false);
                        dtPrivileges.Rows.Add(r);
                    }
                }

                // Must run before the loop below, because that loop looks rows up in the
                // privileges collection this call assigns.
                PrivilegeGroupChanged();

                UpdateSelectAllState();

                for (int i = 0; i < dtPrivileges.Rows.Count; i++)
                {
                    Privilege p = (Privilege)dtPrivileges.Rows[i][columnPrivilegeObject];
                    Privilege ps = GetPrivilegeByName(p.Name);
                    // A row is ticked when the collection holds a privilege of that name, or when
                    // the select-all box is fully checked.
                    dtPrivileges.Rows[i][columnSelectedOption] = ps != null || chkSelectAll.CheckState == CheckState.Checked;
                    dtPrivileges.Rows[i][columnAdminOption] = ps != null && ps.AdminOption;
                }

                // Marks the freshly loaded values as unchanged, so only later user edits count as
                // row changes.
                dtPrivileges.AcceptChanges();

                // The saved handle is reused only if it still points to a data row; for example, a
                // handle of 5 is dropped when the reload gives only 3 rows.
                if (dgPrivilegesView.IsValidRowHandle(currentRow) && dgPrivilegesView.IsDataRow(currentRow))
                {
                    dgPrivilegesView.FocusedRowHandle = currentRow;
                }
            }
            finally
            {
                dgPrivilegesView.EndDataUpdate();
            }
        }

        private void InitLabelsResources()
        {
            colName.Caption = ResourceStrings.PrivilegeNameColumnCaption();
            colSelected.Caption = ResourceStrings.PrivilegeSelectedColumnCaption();
            colAdmin.Caption = ResourceStrings.PrivilegeAdminColumnCaption();
            chkSelectAll.Text = ResourceStrings.PrivilegePageSelectAllCheckBoxText();
        }

        protected virtual bool PrivilegeExists(string privilege)
        {
            return true;
        }

        protected virtual Privilege CreatePrivilege(string name)
        {
            return new Privilege(name, string.Empty, false);
        }

        protected virtual object[] GetPrivilegeRow(Privilege privilege, bool selected)
        {
            return new object[] { privilege.Name, selected, privilege.AdminOption, privilege };
        }


        /// <summary>
        /// Writes the editor's current value into the focused row and column, fixes the other flag
        /// through UpdateRowColumns, and then brings the privilege collection up to date.
        /// </summary>
        protected void chkSelectOption_CheckedChanged(object sender, EventArgs e)
        {
            DataRow row = dgPrivilegesView.GetDataRow(dgPrivilegesView.FocusedRowHandle);
            row[dgPrivilegesView.FocusedColumn.FieldName] = dgPrivilegesView.EditingValue;
            UpdateRowColumns(row, dgPrivilegesView.FocusedColumn.FieldName);

            row.AcceptChanges();

            PrivilegesChanged();

            WasChanged = true;
        }

        /// <summary>
        /// Derived pages override this to edit a different collection on LocalObject.
        /// </summary>
        protected virtual void PrivilegeGroupChanged()
        {
            privileges = ((IPrivilegeGroup)LocalObject).SystemPrivileges;
        }

        /// <summary>
        /// Brings the collection in line with the focused row: a newly ticked name gets a created
        /// Privilege and the list is re-sorted, an unticked name is removed, and a privilege that
        /// is kept takes the row's Admin flag.
        /// </summary>
        protected virtual void PrivilegesChanged()
        {
            DataRow row = dgPrivilegesView.GetDataRow(dgPrivilegesView.FocusedRowHandle);
            if (row == null)
            {
                return;
            }
            string privilege = (string)row[columnName];
            bool selected = (bool)row[columnSelectedOption];
            Privilege p = GetPrivilegeByName(privilege);
            if (selected)
            {
                if (p == null)
                {
                    p = CreatePrivilege(privilege);
                    privileges.Add(p);
                    privileges.Sort();
                }
            }
            else
            {
                // удалить право из списка разрешенных
                if (p != null)
                {
                    privileges.Remove(p);
                    p = null;
                }
            }

            if (p != null)
            {
                p.AdminOption = (bool)row[columnAdminOption];
            }

            // Raising loading keeps the CheckState change made by UpdateSelectAllState from firing
            // chkSelectAll_CheckedChanged, which would tick or clear every row.
            loading = true;

            UpdateSelectAllState();

            loading = false;
        }

        /// <summary>
        /// Linear search with ordinal, case-sensitive string comparison; returns null when no
        /// privilege has that name.
        /// </summary>
        protected Privilege GetPrivilegeByName(string name)
        {
            for (int i = 0; i < privileges.Count; i++)
            {
                Privilege p = privileges[i];
                if (p.Name.Equals(name))
                {
                    return p;
                }
            }
            return null;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Fits the select-all box to the width of its localized text, plus 20 pixels for the
            // check glyph.
            Graphics gr = Graphics.FromHwnd(this.Handle);
            chkSelectAll.Width = (int)gr.MeasureString(chkSelectAll.Text, chkSelectAll.Font).Width + 20;
            gr.Dispose();
            gr = null;
        }

        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Skips changes made by code, such as UpdateSelectAllState, so only a user click
            // spreads to every row.
            if (loading)
            {
                return;
            }

            bool selectAll = chkSelectAll.CheckState == CheckState.Checked;
            for (int i = 0; i < dtPrivileges.Rows.Count; i++)
            {
                dtPrivileges.Rows[i][columnSelectedOption] = selectAll;
            }

            if (selectAll)
            {
                // Creates a privilege for each name in allPrivileges that is not yet in the
                // collection, then sorts once at the end.
                for (int i = 0; i < allPrivileges.Count; i++)
                {
                    string name = allPrivileges[i];
                    Privilege p = GetPrivilegeByName(name);
                    if (p == null)
                    {
                        p = CreatePrivilege(name);
                        privileges.Add(p);
                    }
                }
                privileges.Sort();
            }
            else
            {
                for (int i = 0; i < dtPrivileges.Rows.Count; i++)
                {
                    UpdateColumnValue(dtPrivileges.Rows[i], false);
                }
                // Clear may reset the collection's Filled flag, so its value is saved and put
                // back.
                bool recycled = privileges.Filled;
                privileges.Clear();
                privileges.Filled = recycled;
            }
            WasChanged = true;

            // Accepts the bulk change, then redraws the grid from the changed table.
            dtPrivileges.AcceptChanges();

            dgPrivileges.RefreshDataSource();
        }

        /// <summary>
        /// Unchecked when no privilege is held, checked when the count equals allPrivileges.Count,
        /// otherwise indeterminate; for example, 3 of 10 gives indeterminate. Only the counts are
        /// compared, not the names.
        /// </summary>
        protected void UpdateSelectAllState()
        {
            if (privileges == null)
                return;

            if (privileges.Count == 0)
            {
                chkSelectAll.CheckState = CheckState.Unchecked;
                return;
            }

            if (privileges.Count == allPrivileges.Count)
            {
                chkSelectAll.CheckState = CheckState.Checked;
                return;
            }

            chkSelectAll.CheckState = CheckState.Indeterminate;
        }

        protected virtual void InitGrid()
        {
            dgPrivileges.DataSource = dtPrivileges;
            dgPrivilegesView.OptionsBehavior.Editable = true;

            // Creates one grid column per table column, which is why the lines after it can look
            // columns up by the static names.
            dgPrivilegesView.PopulateColumns(dtPrivileges);
            for (int i = 0; i < dgPrivilegesView.Columns.Count; i++)
            {
                dgPrivilegesView.Columns[i].OptionsColumn.AllowFocus = true;
                dgPrivilegesView.Columns[i].OptionsColumn.AllowMove = false;
                dgPrivilegesView.Columns[i].OptionsColumn.AllowSort = DefaultBoolean.False;
                dgPrivilegesView.Columns[i].OptionsFilter.AllowFilter = false;
                dgPrivilegesView.Columns[i].OptionsColumn.AllowEdit = true;
                dgPrivilegesView.Columns[i].OptionsColumn.AllowSize = true;
            }

            dgPrivilegesView.Columns[columnName].Width = 182;
            // The name is for display only; only the two check columns can be edited.
            dgPrivilegesView.Columns[columnName].OptionsColumn.AllowEdit = false;
            dgPrivilegesView.Columns[columnSelectedOption].Width = 82;
            dgPrivilegesView.Columns[columnSelectedOption].ColumnEdit = chkSelectOption;
            dgPrivilegesView.Columns[columnAdminOption].Width = 82;
            dgPrivilegesView.Columns[columnAdminOption].ColumnEdit = chkSelectOption;
            dgPrivilegesView.Columns[columnPrivilegeObject].Visible = false;
        }

        /// <summary>
        /// Enforces that admin needs the privilege itself: clearing Selected clears Admin, and
        /// ticking Admin on an unticked row ticks Selected too. Returns the row's resulting
        /// Selected value. For example, a row with Selected false where Admin is set to true ends
        /// with both true and returns true.
        /// </summary>
        protected virtual bool UpdateRowColumns(DataRow row, string changedColumnName)
        {
            bool selected = (bool)row[columnSelectedOption];
            if (changedColumnName.Equals(columnSelectedOption))
            {
                if (!selected)
                {
                    row[columnAdminOption] = false;
                }
            }
            else if (changedColumnName.Equals(columnAdminOption) && !selected)
            {
                bool admin = (bool)row[columnAdminOption];
                if (admin)
                {
                    row[columnSelectedOption] = selected = true;
                }
            }
            return selected;
        }

        /// <summary>
        /// Called with false for every row when select-all is cleared; only the Admin column is set
        /// here, since that handler sets Selected itself.
        /// </summary>
        protected virtual void UpdateColumnValue(DataRow row, bool select)
        {
            row[columnAdminOption] = select;
        }

        #endregion
    }
}
