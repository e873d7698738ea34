/*
 * Edits an Oracle foreign key, using an owner-and-table picker in place of the base form's
 * referenced-table combo, and hiding the update-rule controls. The base form receives Oracle
 * dictionary queries that list the chosen table's primary and unique constraints and their
 * columns, plus the combo to treat as the referenced table. After loading, most fields can be
 * edited only while the key has not been created. A rename is checked for an available name before
 * the base form applies changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using ServiceManager = JallaRel.DbTools.ServiceManager;
using System.Data;

	class OracleForeignKeyEditorForm : JallaRel.DbTools.DbObjects.DbForeignKeyEditorForm {
		private OracleObjectNameControl nameControl;
		private CheckoutConstraintOptionsControl ocOptions;

		public OracleForeignKeyEditorForm() {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      InitializeResources();
      // 
      // this.tabControl
      //
      tpGeneral.Tag = OracleHelpKeywords.ForeignKeyGeneralKeyword;
      tpAdvanced.Tag = OracleHelpKeywords.ForeignKeyAdvancedKeyword;
      InitializeComponentControls();

      nameControl.BringToFront();
      // The base update-rule and referenced-table controls are hidden; the picker, brought to the
      // front, takes the table's place.
      lbUpdateRule.Visible = false;
      cbUpdateRule.Visible = false;
      lbReferencedTable.Visible = false;
      cbReferencedTable.Visible = false;
		}
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }
    private OracleForeignKey Key {
      get {
        // localObject must hold an OracleForeignKey, otherwise the cast throws.
        return (OracleForeignKey)localObject;
      }
    }
    protected override string ReferenceConstraintCommandText {
      get {
        // Constraint types P and U are primary and unique keys of the table picked in nameControl;
        // owner and table both pass through DoubleStringQuote.
        return String.Format("SELECT constraint_name FROM sys.all_constraints \r\nWHERE (constraint_type = 'P' OR constraint_type = 'U') AND owner = '{0}' AND table_name = '{1}'", OracleNameConverter.Instance.DoubleStringQuote(nameControl.OwnerComboBox.Text), OracleNameConverter.Instance.DoubleStringQuote(nameControl.NameComboBox.Text));
      }
    }
    protected override string ReferenceConstraintColumnsCommandText {
      get {
        // Rows come back ordered by their position within the constraint.
        return String.Format("SELECT column_name FROM sys.all_cons_columns col \r\nWHERE owner = '{0}' AND table_name = '{1}' AND constraint_name = '{2}' ORDER BY col.position", 
          OracleNameConverter.Instance.DoubleStringQuote(nameControl.OwnerComboBox.Text), 
          OracleNameConverter.Instance.DoubleStringQuote(nameControl.NameComboBox.Text), 
          OracleNameConverter.Instance.DoubleStringQuote(cbConstraint.Text));
      }
    }
    protected override ComboBox ComboBoxReferencedTable {
  		// Points the base form's referenced-table logic at the picker's name combo instead of the
  		// hidden cbReferencedTable.
  		get {return nameControl.NameComboBox;}
    }
    protected override void LoadToControls() {
			base.LoadToControls();
			// The picker gets the key's connection before its owner and table are selected.
			nameControl.UpdateConnection(Key.ConnectionSupport);
			if (Key.ReferenceOwner != null) {
				nameControl.OwnerComboBox.SelectedIndex = nameControl.OwnerComboBox.Items.IndexOf(Key.ReferenceOwner);
			}
			if (Key.ReferencedTable != null) {
				nameControl.SelectObjectName(Key.ReferencedTable);
			}
      ocOptions.Constraint = Key;
      // Deferrable options can change only for a key not yet created; for an existing key, the
      // constraint, columns, picker and delete rule are locked too.
      ocOptions.SetDeferrableEnabled(DbObject.IsNotCreated);
      if (Key.ReferencedConstraint != null) {
        cbConstraint.SelectedIndex = cbConstraint.Items.IndexOf(Key.ReferencedConstraint);
      }
      cbConstraint.Enabled = DbObject.IsNotCreated;
      lbConstraint.Enabled = cbConstraint.Enabled;
      icColumns.ReadOnly = !DbObject.IsNotCreated;
      nameControl.SetBusy(!DbObject.IsNotCreated);
      cbDeleteRule.Enabled = DbObject.IsNotCreated;
      lbDeleteRule.Enabled = cbDeleteRule.Enabled;
      lbxConstraintColumns.Enabled = DbObject.IsNotCreated;
      lbConstraintColumns.Enabled = lbxConstraintColumns.Enabled;
      UpdateControls();
		}
    private void InitializeComponentControls() {
      nameControl.OwnerLabel.Location = new Point(0, 0);
      nameControl.OwnerComboBox.Location = new Point(0, 16);
      nameControl.OwnerComboBox.Width = 152;
      nameControl.NameLabel.Location = new Point(0, 40);
      nameControl.NameComboBox.Location = new Point(0, 56);
      // Both combos share one width; owner changes go to the local handler, table changes to the
      // base form's handler.
      nameControl.NameComboBox.Width = nameControl.OwnerComboBox.Width;
      nameControl.OwnerComboBox.SelectedIndexChanged += new EventHandler(cbOwner_SelectedIndexChanged);
      nameControl.NameComboBox.SelectedIndexChanged += new EventHandler(base.cbReferencedTable_SelectedIndexChanged);
    }
    protected override void AddConstraintColumn(IDataReader reader) {
      lbxConstraintColumns.Items.Add(reader.GetString(0));
    }
    protected override bool ConfirmApplyChanges() {
      // Only a name that differs under the Oracle name comparison triggers the availability check,
      // which runs before the base confirmation.
      if (!OracleNameConverter.Instance.IsEqual(DbObject.Name, Key.Name)) {
        OracleCheckConstraintEditorForm.EnsureConstraintNameAvailable(Key.ConnectionSupport, OracleNameConverter.Instance.DoubleStringQuote(Key.Owner), OracleNameConverter.Instance.DoubleStringQuote(Key.Name));
      }
      return base.ConfirmApplyChanges();
    }
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) {
      base.SetBoundsCore (x, y, width, height, specified);
      // The guard covers calls made before InitializeComponent has created nameControl; after
      // that, the picker and constraint combo follow the width of the available-columns list.
      if (nameControl != null) {
        nameControl.Width = icColumns.lbxAvailable.Width;
        nameControl.NameComboBox.Width = nameControl.Width;
        nameControl.OwnerComboBox.Width = nameControl.Width;
        cbConstraint.Width = nameControl.Width;
      }
    }

    #region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OracleForeignKeyEditorForm));
      this.nameControl = new OracleObjectNameControl();
      this.ocOptions = new CheckoutConstraintOptionsControl();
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
      this.tpGeneral.Visible = true;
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
      this.nameControl.SetObjectType("TABLES");
      this.nameControl.SetBusy(false);
      this.nameControl.SetShowTypes(false);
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
    private void InitializeResources() {
      this.nameControl.OwnerLabel.Text = ResourceStrings.ForeignKeyEditorOwnerLabel();
      this.nameControl.NameLabel.Text = ResourceStrings.ForeignKeyEditorNameLabel();
      this.Text = ResourceStrings.ForeignKeyEditorTitle();
    }
    #endregion

    private void cbOwner_SelectedIndexChanged(object sender, EventArgs e) {
      // Changes raised while loading are not stored; a user's new owner is saved to the key and
      // ClearLists is called.
      if (!loading) {
        Key.ReferenceOwner = nameControl.OwnerComboBox.Text;
        ClearLists();
      }
    }
	}
