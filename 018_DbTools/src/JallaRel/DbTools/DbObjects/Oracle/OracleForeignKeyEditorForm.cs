/*
 * An Oracle-specific foreign key editor dialog built on the shared foreign key editor. It replaces
 * the base referenced-table combo with an owner/table name control. It builds catalog queries
 * against sys.all_constraints and sys.all_cons_columns from the selected owner, table and
 * constraint. Once the key exists in the database, it locks the fields that define it. The base
 * class calls back into the overridden query texts, column reader and referenced-table combo, and
 * an owner change writes through to the local constraint and clears the lists.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
		internal class OracleForeignKeyEditorForm : DbForeignKeyEditorForm
		{
				private OracleConstraintOptionsControl ocOptions;
				private OracleObjectNameControl nameControl;

				public OracleForeignKeyEditorForm()
				{
						InitializeComponent();
						UpdateResources();
						tpGeneral.Tag = HelpKeywords.ForeignKeyEditorGeneral;
						tpAdvanced.Tag = HelpKeywords.ForeignKeyEditorAdvanced;

						InitializeBounds();
						// Raised above the base controls that share its area; the base update-rule
						// and referenced-table pairs are hidden, and the base class reaches
						// nameControl.cbName through ComboBoxReferencedTable instead.
						nameControl.BringToFront();
						lbUpdateRule.Visible = false;
						cbUpdateRule.Visible = false;
						lbReferencedTable.Visible = false;
						cbReferencedTable.Visible = false;
				}

				protected override void Dispose(bool disposing)
				{
						base.Dispose(disposing);
				}

				private OracleForeignKey LocalConstraint
				{
						get
						{
								return (OracleForeignKey)localObject;
						}
				}

				/// <summary>
				/// Doubles single quotes so a name containing ' stays inside the SQL string
				/// literal; null is returned as is, and String.Format renders it as empty.
				/// </summary>
				private static string EscapeLiteral(string value)
				{
						return value == null ? value : value.Replace("'", "''");
				}

				protected override string ReferenceConstraintCommandText
				{
						get
						{
								// Only primary key (P) and unique (U) constraints of the chosen
								// owner and table are listed, since those are what an Oracle
								// foreign key can reference.
								return String.Format(@"SELECT constraint_name FROM sys.all_constraints 
WHERE (constraint_type = 'P' OR constraint_type = 'U') AND owner = '{0}' AND table_name = '{1}'",
										EscapeLiteral(nameControl.cbOwner.Text), EscapeLiteral(nameControl.cbName.Text));
						}
				}

				protected override string ReferenceConstraintColumnsCommandText
				{
						get
						{
								// Ordering by position returns the columns in the constraint's own
								// key order.
								return String.Format(@"SELECT column_name FROM sys.all_cons_columns col 
WHERE owner = '{0}' AND table_name = '{1}' AND constraint_name = '{2}' ORDER BY col.position",
										EscapeLiteral(nameControl.cbOwner.Text), EscapeLiteral(nameControl.cbName.Text), EscapeLiteral(cbConstraint.Text));
						}
				}

				protected override ComboBox ComboBoxReferencedTable
				{
						get
						{
								return nameControl.cbName;
						}
				}

				protected override void LoadToControls()
				{
						base.LoadToControls();

						nameControl.ConnectionSupport = LocalConstraint.ConnectionSupport;

						// If the stored owner is not among the items, IndexOf gives -1 and the
						// selection is cleared.
						if (LocalConstraint.ReferenceOwner != null)
								nameControl.cbOwner.SelectedIndex =
										nameControl.cbOwner.Items.IndexOf(LocalConstraint.ReferenceOwner);

						if (LocalConstraint.ReferencedTable != null)
								nameControl.SetDefaultObjectName(LocalConstraint.ReferencedTable);

						ocOptions.Constraint = LocalConstraint;
						ocOptions.IsNotCreated = DbObject.IsNotCreated;

						if (LocalConstraint.ReferencedConstraint != null)
								cbConstraint.SelectedIndex =
										cbConstraint.Items.IndexOf(LocalConstraint.ReferencedConstraint);

						// When the key already exists, everything that defines it is locked:
						// referenced constraint, columns, referenced table and delete rule.
						cbConstraint.Enabled = DbObject.IsNotCreated;
						lbConstraint.Enabled = cbConstraint.Enabled;

						icColumns.ReadOnly = !DbObject.IsNotCreated;

						nameControl.ReadOnly = !DbObject.IsNotCreated;

						cbDeleteRule.Enabled = DbObject.IsNotCreated;
						lbDeleteRule.Enabled = cbDeleteRule.Enabled;

						lbxConstraintColumns.Enabled = DbObject.IsNotCreated;
						lbConstraintColumns.Enabled = lbxConstraintColumns.Enabled;

						UpdateControls();
				}

				private void InitializeBounds()
				{
						// Owner label and combo sit at the top, with the name pair 40 pixels
						// below, both 152 wide; the selection handlers are wired here rather than
						// in the designer.
						nameControl.lbOwner.Location = new Point(0, 0);
						nameControl.cbOwner.Location = new Point(0, 16);
						nameControl.cbOwner.Width = 152;

						nameControl.lbName.Location = new Point(0, 40);
						nameControl.cbName.Location = new Point(0, 56);
						nameControl.cbName.Width = nameControl.cbOwner.Width;

						this.nameControl.cbOwner.SelectedIndexChanged += new EventHandler(cbOwner_SelectedIndexChanged);
						this.nameControl.cbName.SelectedIndexChanged += new EventHandler(this.cbReferencedTable_SelectedIndexChanged);
				}

				protected override void AddConstraintColumn(IDataReader reader)
				{
						// Column 0 is column_name from ReferenceConstraintColumnsCommandText.
						lbxConstraintColumns.Items.Add(reader.GetString(0));
				}

				protected override bool ConfirmApplyChanges()
				{
						// Only a rename, compared by Oracle name rules, runs CheckConstraintExists
						// for the new name before the base confirmation.
						if (!OracleNameConverter.Instance.IsEqual(DbObject.Name, localObject.Name))
								OracleCheckConstraintEditorForm.CheckConstraintExists(localObject.ConnectionSupport, localObject.Owner, localObject.Name);

						return base.ConfirmApplyChanges();
				}

				#region Windows Forms Designer generated code
				/// <summary>
				/// Required method for Designer support - do not modify
				/// the contents of this method with the code editor.
				/// </summary>
				private void InitializeComponent()
				{
						System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OracleForeignKeyEditorForm));
						this.nameControl = new JallaRel.DbTools.DbObjects.Oracle.OracleObjectNameControl();
						this.ocOptions = new JallaRel.DbTools.DbObjects.Oracle.OracleConstraintOptionsControl();
						this.tabControl.SuspendLayout();
						this.tpGeneral.SuspendLayout();
						this.tpAdvanced.SuspendLayout();
						this.SuspendLayout();
						// 
						// cbDeleteRule
						// 
						this.cbDeleteRule.ItemHeight = 13;
						this.cbDeleteRule.Visible = true;
						// 
						// icColumns
						// 
						this.icColumns.Size = new System.Drawing.Size(336, 112);
						this.icColumns.Visible = true;
						// 
						// cbUpdateRule
						// 
						this.cbUpdateRule.ItemHeight = 13;
						this.cbUpdateRule.Location = new System.Drawing.Point(80, 192);
						this.cbUpdateRule.Visible = true;
						// 
						// lbDeleteRule
						// 
						this.lbDeleteRule.Visible = true;
						// 
						// lbUpdateRule
						// 
						this.lbUpdateRule.Location = new System.Drawing.Point(8, 196);
						this.lbUpdateRule.Visible = true;
						// 
						// tabControl
						// 
						this.tabControl.Size = new System.Drawing.Size(352, 314);
						this.tabControl.Visible = true;
						// 
						// tpGeneral
						// 
						this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
																									this.nameControl});
						this.tpGeneral.Size = new System.Drawing.Size(352, 289);
						this.tpGeneral.Selected = true;
						// 
						// tpAdvanced
						// 
						this.tpAdvanced.Controls.AddRange(new System.Windows.Forms.Control[] {
																									 this.ocOptions});
						this.tpAdvanced.Size = new System.Drawing.Size(352, 289);
						// 
						// lbConstraint
						// 
						this.lbConstraint.Visible = true;
						// 
						// lbxConstraintColumns
						// 
						this.lbxConstraintColumns.Size = new System.Drawing.Size(150, 102);
						this.lbxConstraintColumns.Visible = true;
						// 
						// nameControl
						// 
						this.nameControl.Location = new System.Drawing.Point(8, 160);
						this.nameControl.Name = "nameControl";
						this.nameControl.ObjectType = "TABLES";
						this.nameControl.ReadOnly = false;
						this.nameControl.ShowDataTypes = false;
						this.nameControl.Size = new System.Drawing.Size(152, 82);
						this.nameControl.TabIndex = 3;
						// 
						// ocOptions
						// 
						this.ocOptions.Constraint = null;
						this.ocOptions.Location = new System.Drawing.Point(0, 56);
						this.ocOptions.Name = "ocOptions";
						this.ocOptions.Size = new System.Drawing.Size(280, 72);
						this.ocOptions.TabIndex = 4;
						// 
						// OracleForeignKeyEditorForm
						// 
						this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
						this.ClientSize = new System.Drawing.Size(354, 351);
						this.Controls.AddRange(new System.Windows.Forms.Control[] {
																							 this.btHelp,
																							 this.btCancel,
																							 this.btOK,
																							 this.tabControl});
						this.Name = "OracleForeignKeyEditorForm";
						this.tabControl.ResumeLayout(false);
						this.tpGeneral.ResumeLayout(false);
						this.tpAdvanced.ResumeLayout(false);
						this.ResumeLayout(false);

				}
				#endregion

				private void UpdateResources()
				{
						this.nameControl.lbName.Text = OracleObjectEditorsRes.OracleForeignKeyEditorForm_nameControllbNameText;
						this.nameControl.lbOwner.Text = OracleObjectEditorsRes.OracleForeignKeyEditorForm_nameControllbOwnerText;

						this.Text = OracleObjectEditorsRes.OracleForeignKeyEditorForm_Text;
				}

				private void cbOwner_SelectedIndexChanged(object sender, EventArgs e)
				{
						// Skipped while the base loading flag is set, so selections made in
						// LoadToControls neither write back nor clear the lists.
						if (loading) return;
						LocalConstraint.ReferenceOwner = nameControl.cbOwner.Text;
						ClearLists();
				}

				protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
				{
						base.SetBoundsCore(x, y, width, height, specified);

						// nameControl is still null when bounds are set before InitializeComponent
						// has run.
						if (nameControl != null)
						{
								// The owner, table and constraint combos all follow the width of
								// icColumns' available list.
								nameControl.Width = icColumns.lbxAvailable.Width;
								nameControl.cbName.Width = nameControl.Width;
								nameControl.cbOwner.Width = nameControl.Width;
								cbConstraint.Width = nameControl.Width;
						}
				}

	}
}
