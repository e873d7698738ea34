/*
 * A grid page for the roles granted to an Oracle user or role. The candidate names are the
 * children of the hierarchy's Roles node, read into allPrivileges before the base page builds its
 * rows. A boolean Default column is added, shown only when editing an OracleUser. It is backed by
 * OracleUserRolePrivilege.DefaultOption and kept consistent with the selected and admin columns.
 * SelectedObject maps the focused row back to the matching role node's object. A change of focused
 * row asks the editor to refresh its selected object.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.Security.Oracle
{
	internal class OracleRolePrivilegeEditorPage : DbPrivilegeEditorPage
	{
		#region Fields
		private System.Data.DataColumn colDefault;
		/// <summary>
		/// One name for the extra column, used to index both data rows and grid columns.
		/// </summary>
		private static string colDefaultName = "Default";
		#endregion

		public OracleRolePrivilegeEditorPage(DbObjectEditor editor) : base(editor)
		{
			InitializeComponent();
			UpdateUI();
			// The name is assigned after InitializeComponent has added the column, so lookups by
			// "Default" find it.
			colDefault.ColumnName = colDefaultName;
		}

		#region Properties
		public override string Id { get { return "PageRolePrivileges"; } }
		public override bool HasSelectedObject { get { return true; } }
		public override object SelectedObject
		{
			get
			{
				// When no row is focused and this yields null, the base selection is returned.
				DataRow row = dgPrivilegesView.GetDataRow(dgPrivilegesView.FocusedRowHandle);
				if (row != null)
				{
					string privilege = row[columnName].ToString();
					INode rolesNode = Hierarchy.ExpandPath(GlossaryRes.Roles, false, true);
					if (rolesNode != null)
					{
						// Synchronize is paired with RestoreSyncState in finally, so the state is
						// restored even when the loop returns early or throws.
						Hierarchy.Synchronize();
						try
						{
							IList children = Hierarchy.GetChildren(rolesNode);
							foreach (INode node in children)
							{
								// Matching is by exact node text, and the first matching node
								// wins. With no match, control falls through to the base
								// selection.
								if (node.Text == privilege)
									return node.NodeObject;
							}
						}
						finally
						{
							Hierarchy.RestoreSyncState();
						}
					}
				}
				return base.SelectedObject;
			}
		}
		#endregion

		#region Methods
		public override void LoadToControls(DbObject localObject)
		{
			// The collection is reused and cleared so role names from an earlier load don't
			// linger.
			if (allPrivileges == null)
				allPrivileges = new StringCollection();
			else
				allPrivileges.Clear();
			INode rolesNode = Hierarchy.ExpandPath(GlossaryRes.Roles, false, true);
			if (rolesNode != null)
			{
				Hierarchy.Synchronize();
				try
				{
					IList children = Hierarchy.GetChildren(rolesNode);
					foreach (INode node in children)
					{
						allPrivileges.Add(node.Text);
					}
				}
				finally
				{
					Hierarchy.RestoreSyncState();
				}
			}
			base.LoadToControls(localObject);
			UpdateSelectAllState();
			// For each row: Selected is true if the role is granted or Select All is checked.
			// Admin comes from the grant. Default is set only for users. For example, a granted
			// role with AdminOption false and DefaultOption true gives true/false/true. An
			// ungranted role with Select All unchecked gives false/false/false.
			for (int i = 0; i < dtPrivileges.Rows.Count; i++)
			{
				DataRow row = dtPrivileges.Rows[i];
				Privilege privilege = (Privilege)(row[columnPrivilegeObject]);
				Privilege granted = GetPrivilegeByName(privilege.Name);
				row[columnSelectedOption] = granted != null || chkSelectAll.CheckState == CheckState.Checked;
				row[columnAdminOption] = granted != null? granted.AdminOption: false;
				if (LocalObject is OracleUser)
					row[colDefaultName] = granted != null && ((OracleUserRolePrivilege)granted).DefaultOption;
			}
			// AcceptChanges keeps these loaded values from counting as pending row edits before
			// the grid is refreshed.
			dtPrivileges.AcceptChanges();
			dgPrivileges.RefreshDataSource();
		}

		protected override void InitGrid()
		{
			base.InitGrid();
			// For users, the Default column is shown and edited with the same checkbox editor as
			// the selection column.
			dgPrivilegesView.Columns[colDefaultName].Visible = LocalObject is OracleUser;
			dgPrivilegesView.Columns[colDefaultName].ColumnEdit = chkSelectOption;
		}

		protected override void PrivilegeGroupChanged()
		{
			// Non-Oracle privilege groups leave privileges null.
			if (LocalObject is IOraclePrivilegeGroup)
				privileges = ((IOraclePrivilegeGroup)LocalObject).RolePrivileges;
			else
				privileges = null;
			dgPrivilegesView.Columns[colDefaultName].Visible = LocalObject is OracleUser;
		}

		protected override object[] GetPrivilegeRow(Privilege privilege, bool selected)
		{
			// The fifth value fills the Default column, which InitializeComponent appends last to
			// dtPrivileges. This cast requires the privilege to be an OracleUserRolePrivilege.
			if (LocalObject is OracleUser)
				return new object[5] { privilege.Name, selected, privilege.AdminOption, privilege,
										 ((OracleUserRolePrivilege)privilege).DefaultOption };
			else
				return base.GetPrivilegeRow(privilege, selected);
		}

		protected override Privilege CreatePrivilege(string name)
		{
			// For users, new grants are OracleUserRolePrivilege objects, built with an empty
			// string and false.
			if (LocalObject is OracleUser)
				return new OracleUserRolePrivilege(name, string.Empty, false);
			else
				return base.CreatePrivilege(name);
		}

		protected override void PrivilegesChanged()
		{
			base.PrivilegesChanged();
			if (LocalObject is OracleUser)
			{
				// After the base update, the focused row's Default checkbox is copied onto the
				// matching granted privilege, if one exists.
				DataRow row = dgPrivilegesView.GetDataRow(dgPrivilegesView.FocusedRowHandle);
				string name = (string)row[columnName];
				Privilege privilege = GetPrivilegeByName(name);
				if (privilege != null)
					((OracleUserRolePrivilege)privilege).DefaultOption = (bool)row[colDefaultName];
			}
		}

		protected override bool UpdateRowColumns(DataRow row, string changedColumnName)
		{
			bool result = base.UpdateRowColumns(row, changedColumnName);
			// Default follows the base result when Selected or Admin changes.
			if (changedColumnName.Equals(columnSelectedOption) ||
				changedColumnName.Equals(columnAdminOption))
			{
				row[colDefaultName] = result;
			}
			else if (changedColumnName.Equals(colDefaultName) && !result)
			{
				// Ticking Default on a row the base reports as unchanged also ticks Selected and
				// returns true. For example, ticking Default on an ungranted role grants it.
				bool value = (bool)row[colDefaultName];
				if (value)
				{
					result = true;
					row[columnSelectedOption] = true;
				}
			}
			return result;
		}
		
		protected override void UpdateColumnValue(DataRow row, bool select)
		{
			base.UpdateColumnValue(row, select);
			// Default mirrors the value applied to the row's selection.
			row[colDefaultName] = select;
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.colDefault = new System.Data.DataColumn();
			((System.ComponentModel.ISupportInitialize)(this.dtPrivileges)).BeginInit();
			this.SuspendLayout();
			// 
			// chkSelectAll
			// 
			this.chkSelectAll.Visible = false;
			// 
			// dgPrivileges
			// 
			this.dgPrivileges.Location = new System.Drawing.Point(8, 8);
			this.dgPrivileges.Size = new System.Drawing.Size(584, 384);
			this.dgPrivilegesView.FocusedRowChanged += dgPrivilegesView_FocusedRowChanged;
			// 
			// dtPrivileges
			// 
			this.dtPrivileges.Columns.AddRange(new System.Data.DataColumn[] {this.colDefault});
			// 
			// colDefault
			// 
			this.colDefault.DataType = typeof(bool);
			this.colDefault.DefaultValue = false;
			// 
			// OracleRolePrivilegeEditorPage
			// 
			this.Size = new System.Drawing.Size(600, 400);
			((System.ComponentModel.ISupportInitialize)(this.dtPrivileges)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		#region Events
		private void UpdateUI()
		{
			this.colDefault.Caption = OracleObjectEditorsRes.OracleRolePrivilegeEditorPage_colDefaultCaption;
		}

		/// <summary>
		/// Keeps the editor's selected object in step with the focused role row.
		/// </summary>
		private void dgPrivilegesView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
		{
			editor.UpdateSelectedObject();
		}
		#endregion
	}
}
