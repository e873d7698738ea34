/*
 * Edits a MySQL foreign key, adding a database picker that sets the owner whose tables are listed
 * as reference targets. The query text overrides and the two reader handlers are supplied to the
 * base form. AddReferenceConstraints fills cbConstraint with unique indexes and records each
 * index's columns in tabIndexes. LoadToControls and the constraint selection handler then look up
 * that table to choose an index and copy its columns into RefColumns. Changing the database clears
 * the table lists and refills them for the new owner.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.MySql;
using JallaRel.DbTools.Utils;
using System;
using System.Collections;
using System.Data;
using System.Resources;
using System.Windows.Forms;

#pragma warning disable 1591

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlForeignKeyEditorForm : DbForeignKeyEditorForm
	{
		ComboBox cbDatabase;
		Label lbDatabase;
		/// <summary>
		/// Maps each unique index name to an ArrayList of its column names, in the order the SHOW
		/// INDEX rows arrive; AddReferenceConstraints clears and rebuilds it.
		/// </summary>
		Hashtable tabIndexes = new Hashtable();

		public MySqlForeignKeyEditorForm() : base()
		{
			InitializeComponent();
			LoadLanguageResources();

			tpGeneral.Tag = HelpKeywords.ForeignKeyEditorGeneral;
			tpAdvanced.Tag = HelpKeywords.ForeignKeyEditorAdvanced;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		MySqlForeignKey LocalConstraint
		{
			get { return (MySqlForeignKey) localObject; }
		}

		protected override string ReferencedTableCommandText
		{
			get
			{
				if (LocalObject.ConnectionSupport.IsSupported("SupportsInformationSchema"))
				{
					// Views are left out by the WHERE clause itself, so AddReferencedTable adds
					// every row; the owner is embedded as a quoted string literal.
					return string.Format("SELECT t.table_name FROM information_schema.tables AS t WHERE t.table_schema = '{0}' AND (t.table_type IN ('BASE TABLE', 'SYSTEM VIEW', 'TEMPORARY') OR t.table_type <> 'VIEW' AND t.create_options IS NOT NULL) ORDER BY t.table_name", MySqlNameConverter.Instance.DoubleStringQuote(LocalConstraint.ReferenceOwner));
				}
				else
				{
					// SHOW TABLE STATUS returns every table-like object, so AddReferencedTable
					// keeps only rows that MySqlDatabase.IsTable accepts.
					return string.Format("SHOW TABLE STATUS FROM {0}", MySqlNameConverter.Instance.Validate(LocalConstraint.ReferenceOwner, ValidateOptions.AutoQuote));
				}
			}
		}

		protected override string ReferenceConstraintCommandText
		{
			get
			{
				// Returns an empty string when there is no constraint object.
				if (LocalConstraint != null)
					return string.Format("SHOW INDEX FROM {0}", LocalConstraint.FullReferenceName);
				else
					return "";
			}
		}

		protected override void LoadToControls()
		{
			base.LoadToControls();
			cbDatabase.Items.AddRange(localObject.ConnectionSupport.GetDatabaseNames(false));
			// Selecting the item raises cbDatabase_SelectedIndexChanged, which returns early while
			// the loading flag is set.
			cbDatabase.SelectedItem = LocalConstraint.ReferenceOwner;

			int i, j;
			ArrayList cols;
			bool containsAll;

			// Selects the first unique index whose columns contain every current referenced
			// column. If there are no referenced columns, containsAll stays false and nothing is
			// selected.
			for (i = 0; i < cbConstraint.Items.Count; i++)
			{
				cols = (ArrayList) tabIndexes[cbConstraint.Items[i]];
				containsAll = false;
				for (j = 0; j < LocalConstraint.RefColumns.Count; j++)
				{
					// Example: with RefColumns [a, b], an index with columns [a] fails at b, while
					// one with [b, a] is selected.
					containsAll = cols.IndexOf(LocalConstraint.RefColumns[j]) > -1;
					if (!containsAll) break;
				}
				if (containsAll)
				{
					cbConstraint.SelectedIndex = i;
					break;
				}
			}

			UpdateControls();
		}
	
		protected override void AddReferencedTable(IDataReader reader)
		{
			if (LocalObject.ConnectionSupport.IsSupported("SupportsInformationSchema") || MySqlDatabase.IsTable(LocalObject.ConnectionSupport, reader))
			{
				cbReferencedTable.Items.Add(reader.GetString(0));
			}
		}

		protected override void AddReferenceConstraints(IDataReader reader)
		{
			string constraintName;
			int index;
			bool uniqueIndex;

			this.tabIndexes.Clear();

			while (reader.Read())
			{
				// SHOW INDEX output has the key name in column 2, Non_unique in column 1 and the
				// column name in column 4; a multi-column index gives one row per column.
				constraintName = reader.GetString(2);
				index = -1;
				// Looks the name up so an index spanning several rows is listed only once; e.g. u
				// on (x, y) adds "u" on the x row, and the y row only appends y, giving [x, y].
				for (int i = 0; i < this.cbConstraint.Items.Count; i++)
				{
					if ((string) this.cbConstraint.Items[i] == constraintName)
					{
						index = i;
						break;
					}
				}

				// Non_unique equal to 0 marks a unique index; other indexes are ignored entirely.
				uniqueIndex = Convert.ToInt32(reader.GetValue(1)) == 0;

				if (uniqueIndex && index == -1)
				{
					this.cbConstraint.Items.Add(constraintName);
				}

				if (uniqueIndex)
				{
					if (!this.tabIndexes.ContainsKey(constraintName))
					{
						this.tabIndexes[constraintName] = new ArrayList();
					}
					((ArrayList) this.tabIndexes[constraintName]).Add(reader.GetString(4));
				}
			}
		}

		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(MySqlForeignKeyEditorForm));
			this.cbDatabase = new ComboBox();
			this.lbDatabase = new Label();
			this.tabControl.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.tpAdvanced.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbDeleteRule
			// 
			this.cbDeleteRule.ItemHeight = 13;
			this.cbDeleteRule.Items.AddRange(new object[] {
                                                              "RESTRICT"});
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
			this.cbUpdateRule.Items.AddRange(new object[] {
                                                              "RESTRICT"});
			this.cbUpdateRule.Visible = true;
			// 
			// lbDeleteRule
			// 
			this.lbDeleteRule.Visible = true;
			// 
			// lbUpdateRule
			// 
			this.lbUpdateRule.Visible = true;
			// 
			// lbReferencedTable
			// 
			this.lbReferencedTable.Location = new System.Drawing.Point(8, 200);
			this.lbReferencedTable.TabIndex = 5;
			// 
			// cbReferencedTable
			// 
			this.cbReferencedTable.Location = new System.Drawing.Point(8, 216);
			this.cbReferencedTable.TabIndex = 6;
			// 
			// lbDatabase
			// 
			this.lbDatabase.AutoSize = true;
			this.lbDatabase.Location = new System.Drawing.Point(8, 160);
			this.lbDatabase.Name = "lbDatabase";
			this.lbDatabase.Size = new System.Drawing.Size(85, 14);
			this.lbDatabase.TabIndex = 3;
			// 
			// cbDatabase
			// 
			this.cbDatabase.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDatabase.Location = new System.Drawing.Point(8, 176);
			this.cbDatabase.Name = "cbDatabase";
			this.cbDatabase.Size = new System.Drawing.Size(152, 21);
			this.cbDatabase.TabIndex = 4;
			this.cbDatabase.Visible = true;
			this.cbDatabase.SelectedIndexChanged += new System.EventHandler(cbDatabase_SelectedIndexChanged);
			// 
			// cbConstraint
			// 
			this.lbConstraint.Location = new System.Drawing.Point(8, 240);
			this.lbConstraint.TabIndex = 7;
			this.cbConstraint.Location = new System.Drawing.Point(8, 256);
			this.cbConstraint.TabIndex = 8;
			this.cbConstraint.SelectedIndexChanged += new System.EventHandler(this.cbReferenceConstraint_SelectedIndexChanged);
			// 
			// tabControl
			// 
			this.tabControl.Size = new System.Drawing.Size(352, 304);
			this.tabControl.Visible = true;
			// 
			// tpGeneral
			// 
			this.tpGeneral.Size = new System.Drawing.Size(352, 279);
			this.tpGeneral.AutoScroll = true;
			this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                    this.cbDatabase,
                                                                                    this.lbDatabase});
			// 
			// tpAdvanced
			// 
			this.tpAdvanced.Size = new System.Drawing.Size(352, 279);
			// 
			// lbConstraintColumns
			// 
			this.lbConstraintColumns.TabIndex = 9;
			// 
			// lbxConstraintColumns
			// 
			this.lbxConstraintColumns.Size = new System.Drawing.Size(150, 102);
			this.lbxConstraintColumns.TabIndex = 10;
			// 
			// btHelp
			// 
			this.btHelp.Location = new System.Drawing.Point(269, 312);
			this.btHelp.Visible = true;
			// 
			// btCancel
			// 
			this.btCancel.Location = new System.Drawing.Point(189, 312);
			this.btCancel.Visible = true;
			// 
			// btOK
			// 
			this.btOK.Location = new System.Drawing.Point(109, 312);
			this.btOK.Visible = true;
			// 
			// MySqlForeignKeyEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(354, 343);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.btHelp,
                                                                          this.btCancel,
                                                                          this.btOK,
                                                                          this.tabControl});
			this.Name = "MySqlForeignKeyEditorForm";
			this.tabControl.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.tpAdvanced.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void LoadLanguageResources()
		{
			lbDatabase.Text = MySqlObjectEditorsRes.MySqlForeignKeyEditorForm_lbDatabaseText;
			Text = MySqlObjectEditorsRes.MySqlForeignKeyEditorForm_Text;
		}

		private void cbReferenceConstraint_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Replaces the referenced columns with all columns of the chosen index, in index
			// order, and highlights the first in the list box.
			LocalConstraint.RefColumns.Clear();
			this.lbxConstraintColumns.Items.Clear();
			ArrayList cols = (ArrayList) this.tabIndexes[cbConstraint.SelectedItem];
			for (int i = 0; i < cols.Count; i++)
			{
				this.lbxConstraintColumns.Items.Add(cols[i]);
			}
			if (this.lbxConstraintColumns.Items.Count > 0)
			{
				this.lbxConstraintColumns.SelectedIndex = 0;
			}
			LocalConstraint.RefColumns.AddRange(this.lbxConstraintColumns.Items);
			UpdateControls();
		}

		private void cbDatabase_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (loading || cbDatabase.SelectedItem == null)
				return;
			((MySqlForeignKey) this.LocalConstraint).ReferenceOwner = cbDatabase.SelectedItem.ToString();
			this.cbReferencedTable.Items.Clear();
			ClearLists();
			this.FillTables();
		}
	}
}
