/*
 * Edits one Oracle table column, extending the generic Oracle column editor with a user-defined
 * (ADT) type option, a REF flag and a schema selector for the type's owner. Checking the ADT box
 * enables the schema list. Picking a schema stores it as the column's DataTypeOwner and swaps the
 * type list from the sorted built-in names to that schema's type names, which are queried once and
 * cached per schema. The overridden base hooks (LoadToControls, UpdateControls, UpdateUnique,
 * OnColumnTypeChanged) decide which controls stay enabled, depending on whether the column or
 * table already exists, clustering, object tables, LOB types and primary-key state. The
 * manualChange counter suppresses the schema handler while code fills the combos itself.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools;
using ServiceManager = JallaRel.DbTools.ServiceManager;
using JallaRel.DbTools.DbEditors;

	class OracleColumnTableEditorForm : OracleColumnEditorForm {
		private CheckBox chkAdt;
		private CheckBox chkRef;
		private ComboBox cbSchema;
		private System.Windows.Forms.Label lbSchema;
		/// <summary>
		/// Maps a schema name to an object array of the type names read from that schema; it is
		/// created on first use through AdtLists.
		/// </summary>
		private Hashtable htAdtLists;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public OracleColumnTableEditorForm() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeResources();
			HelpKeyword = OracleHelpKeywords.ColumnEditorKeyword;
		}
    protected override void Dispose(bool disposing)
    {
      if (disposing)
        if (components != null) {
          components.Dispose();
        }
      base.Dispose(disposing);
    }
    public override bool ReadOnly {
      set {
        // Only a change of the flag reacts, so setting the same value twice leaves the ADT, REF
        // and schema controls as they are.
        if (readOnly != value) {
          base.ReadOnly = value;
          this.chkAdt.Enabled = !value;
          this.chkRef.Enabled = !value;
          this.lbSchema.Enabled = !value;
          this.cbSchema.Enabled = !value;
        }
      }
    }
    private Hashtable AdtLists {
      get {
        if (htAdtLists == null) {
          htAdtLists = new Hashtable();
        }
        return htAdtLists;
      }
    }
		protected override void LoadToControls() {
			base.LoadToControls();
      // A non-empty type owner marks a user-defined type; checking the box raises
      // chkAdt_CheckedChanged, which enables and fills the schema list.
      if (GetOracleColumn().DataTypeOwner != null && GetOracleColumn().DataTypeOwner != "") {
        this.chkAdt.Checked = true;
      }
      chkRef.Checked = GetOracleColumn().Reference;
      UpdateControls();
		}
    protected override bool CanLength() {
      // Length and precision apply only while DataTypeOwner is empty; once it names a schema, both
      // are turned off regardless of the base rule.
      return base.CanLength() && MiscUtils.IsEmpty(GetOracleColumn().DataTypeOwner);
    }
    protected override bool CanPrecision() {
      return base.CanPrecision() && MiscUtils.IsEmpty(GetOracleColumn().DataTypeOwner);
    }
    protected override void OnColumnTypeChanged(DbColumnType newColumnType) {
      base.OnColumnTypeChanged(newColumnType);
      // A disabled default value is emptied so that a value written for the previous type is not
      // kept.
      if (!lbDefaultValue.Enabled) {
        edDefaultValue.Text = "";
      }
      // A user change of type resets scale to 0 unless the new type is a timestamp or
      // day-to-second interval; while loading, the stored scale is kept.
      if (!IsTimeStampOrDaySecond() && !loading) {
        udScale.Value = 0;
      }
      // IsRef is true when the new name appears in the column's own list of built-in type names;
      // for those, the REF box is unchecked and disabled.
      bool isRef = IsRef(newColumnType.Name);
      if (isRef) {
        this.chkRef.Enabled = false;
        this.chkRef.Checked = false;
      } else {
        this.chkRef.Enabled = !ReadOnly;
      }
      // Switching to a built-in type after the user chose a schema (index above 0) resets the
      // schema to the None entry at index 0.
      if (!loading && cbSchema.SelectedIndex > 0) {
        if (isRef) {
          cbSchema.SelectedIndex = 0;
        }
      }
      UpdatePrimaryKeyState();
    }
    protected override void UpdateUnique() {
      base.UpdateUnique();
      // Uniqueness can be set only on columns not yet created, and for those the LOB and time-zone
      // timestamp rule still applies.
      if (!DbObject.IsNotCreated) {
        this.chkUnique.Enabled = false;
      } else {
        EnableNotLobDataTypeCheckBox(GetOracleColumn().DataType, this.chkUnique);
      }
      // A column of an object table whose owner is still new keeps the box enabled, even if the
      // column itself exists.
      if ((DbObject.OwnerObject as OracleObjectTable) != null && GetOracleColumn().OwnerObject.IsNotCreated) {
        this.chkUnique.Enabled = true;
      }
      // ADT columns are never unique, so this step runs last and clears and disables the box,
      // overriding the steps above.
      if (this.chkAdt.Checked) {
        this.chkUnique.Checked = 
          this.chkUnique.Enabled = false;
      }
    }
    protected void UpdatePrimaryKeyState() {
      // The primary key is blocked when the form is read-only, for ADT columns, or when the owning
      // table exists and already has a created primary key; otherwise only the LOB and time-zone
      // rule applies.
      if (ReadOnly || chkAdt.Checked || (!DbObject.OwnerObject.IsNotCreated && GetOracleColumn().OwnerObject is DbTable && ((DbTable)GetOracleColumn().OwnerObject).PrimaryKey != null && !((DbTable)GetOracleColumn().OwnerObject).PrimaryKey.IsNotCreated)) {
        chkPrimary.Enabled = false;
      } else {
        EnableNotLobDataTypeCheckBox(GetOracleColumn().DataType, chkPrimary);
      }
    }
		protected override void UpdateControls() {
			base.UpdateControls();
			// The rest runs only while the form is loading; later calls stop after the base
			// update.
			if (!loading)
				return;
			
			// The base enable states are copied into locals, adjusted by the rules below, and
			// written back to each label and its editor together at the end.
			bool columnName = lbColumnName.Enabled;
			bool columnType = lbColumnType.Enabled;
			bool tablLength = lbLength.Enabled;
			bool tablPrecision = lbPrecision.Enabled;
			bool tablScale = lbScale.Enabled;
			// The version is compared as a number, so for example 81700 passes and 73400 does not;
			// on such servers the ADT box is offered only for new columns.
			if (GetOracleColumn().ConnectionSupport.ServerVersionNumber >= 80000) {
          this.chkAdt.Enabled = DbObject.IsNotCreated && !ReadOnly;
          if (!DbObject.IsNotCreated) {
            // An existing column in an existing or ownerless table keeps type, size and key
            // options only for built-in types and when the form is not read-only; the REF flag can
            // no longer change.
            if (DbObject.OwnerObject == null || !DbObject.OwnerObject.IsNotCreated) {
              bool enabled = !ReadOnly && MiscUtils.IsEmpty(GetOracleColumn().DataTypeOwner);
              columnType = enabled;
              
              tablLength &= enabled;
              tablPrecision &= enabled;
              tablScale &= enabled;
              lbDefaultValue.Enabled &= enabled;
              edDefaultValue.Enabled = lbDefaultValue.Enabled;
              chkPrimary.Enabled &= enabled;
              chkNullable.Enabled &= enabled && CanCheckNullable();
              chkUnique.Enabled &= enabled;
              
              this.chkRef.Enabled = false;
            }
          }
				}
				// The primary-key state is recomputed after the adjustments above.
				UpdatePrimaryKeyState();
      // Columns of an object table have their name, type and size locked.
      if (GetOracleColumn().OwnerObject is OracleObjectTable) {
        columnName = false;
        columnType = false;
        tablLength = false;
        tablPrecision = false;
        tablScale = false;
      }
      // Clustered columns cannot change type or size; existing ones also lose default and
      // nullability edits, and ADT and REF are unavailable.
      if (!MiscUtils.IsEmpty(GetOracleColumn().ClusterName)) {
        tablLength = false;
        tablPrecision = false;
        columnType = false;
        tablScale = false;
        if (!GetOracleColumn().IsNotCreated) {
          lbDefaultValue.Enabled = 
          edDefaultValue.Enabled = false;
          chkNullable.Enabled = false;
        }
        chkRef.Enabled = chkAdt.Enabled = false;
      }
      lbColumnName.Enabled = columnName;
      edColumnName.Enabled = columnName;
      lbColumnType.Enabled = columnType;
      cbColumnType.Enabled = columnType;
      lbLength.Enabled = tablLength;
      udLength.Enabled = tablLength;
      lbPrecision.Enabled = tablPrecision;
      udPrecision.Enabled = tablPrecision;
      lbScale.Enabled = tablScale;
      udScale.Enabled = tablScale;
		}
    protected override bool CanCheckNullable() {
      // An existing LOB column cannot have its nullability toggled; a new column follows only the
      // base rule.
      return base.CanCheckNullable() && (DbObject.IsNotCreated || !GetOracleColumn().DataType.IsBlob);
    }
    private bool IsRef(string dataTypeName) {
      string[] dtNames = GetOracleColumn().DataType.GetNames();
      return Array.IndexOf(dtNames, dataTypeName) != -1;
    }
    private void FillSchemaNames() {
      this.cbSchema.Items.Clear();
      this.cbSchema.Items.AddRange(GetOracleColumn().ConnectionSupport.GetDatabaseNames(false));
      // None is inserted at index 0 when the list is not empty and does not already start with it,
      // so real schemas begin at index 1.
      if (this.cbSchema.Items.Count > 0 && (string)this.cbSchema.Items[0] != GlossaryRes.None) {
        this.cbSchema.Items.Insert(0, GlossaryRes.None);
      }
      // On a user action, REF and primary key are cleared and the column's owner is selected,
      // falling back to None when the owner is unset or not listed; for example, an owner found at
      // index 3 selects 3.
      if (!loading) {
        chkRef.Checked = false;
        int schemaIndex = JallaRel.Common.Utils.IsEmpty(GetOracleColumn().DataTypeOwner) ? -1 : this.cbSchema.Items.IndexOf(GetOracleColumn().DataTypeOwner);
        this.cbSchema.SelectedIndex = schemaIndex == -1 ? 0 : schemaIndex;
        chkPrimary.Checked = false;
      } else {
        // While loading, the stored REF flag and owner are restored as they are.
        chkRef.Checked = GetOracleColumn().Reference;
        this.cbSchema.SelectedIndex = cbSchema.Items.IndexOf(GetOracleColumn().DataTypeOwner);
      }
    }
    private void EnableNotLobDataTypeCheckBox(DbColumnType type, CheckBox checkBox) {
    	// The box is disabled for LOB types and TIMESTAMP WITH TIME ZONE, and a disabled box is
    	// also unchecked.
    	checkBox.Enabled = !GetOracleColumn().DataType.IsBlob && GetOracleColumn().DataType.Name != "TIMESTAMP WITH TIME ZONE";
    	if (!checkBox.Enabled)
        checkBox.Checked = false;
    }
    private void FillAdtNames(string schemaName) {
      // A schema that is already cached is not queried again.
      if (AdtLists.Contains(schemaName))
        return;
      Wait.Start();
      IDataReader reader = null;
      try {
        try {
          reader = QueryHelper.ExecuteReader(GetOracleColumn().ConnectionSupport, String.Format(OracleMetaDataSql.AdtNames, OracleNameConverter.Instance.DoubleStringQuote(schemaName)));
          if (reader != null) {
            ArrayList adtNames = new ArrayList();
            while (reader.Read()) {
              adtNames.Add(reader.GetString(0));
            }
            // Only a completed read is cached; after an error or a null reader, the schema is
            // queried again next time.
            AdtLists.Add(schemaName, adtNames.ToArray());
          }
        } catch (Exception ex) {
          // Errors are shown to the user and not rethrown; the finally block still closes the
          // reader and stops the wait indicator.
          Messages.ShowError(this, ex);
        }
      } finally {
        if (reader != null) {
          reader.Close();
        }
        Wait.Stop();
      }
    }
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
      this.chkAdt = new System.Windows.Forms.CheckBox();
      this.chkRef = new System.Windows.Forms.CheckBox();
      this.cbSchema = new System.Windows.Forms.ComboBox();
      this.lbSchema = new System.Windows.Forms.Label();
      this.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.udPrecision.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.udScale.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).BeginInit();
      // 
      // udPrecision
      // 
      this.udPrecision.EditValue = new decimal(new int[] {
																													 0,
																													 0,
																													 0,
																													 0});
      this.udPrecision.Location = new System.Drawing.Point(224, 168);
      this.udPrecision.Name = "udPrecision";
      this.udPrecision.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      this.udPrecision.Size = new System.Drawing.Size(84, 20);
      this.udPrecision.TabIndex = 14;
      // 
      // udScale
      // 
      this.udScale.EditValue = new decimal(new int[] {
                                                       0,
                                                       0,
                                                       0,
                                                       0});
      this.udScale.Location = new System.Drawing.Point(316, 168);
      this.udScale.Name = "udScale";
      this.udScale.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      this.udScale.Size = new System.Drawing.Size(84, 20);
      this.udScale.TabIndex = 16;
      // 
      // udLength
      // 
      this.udLength.EditValue = 0;
      this.udLength.Location = new System.Drawing.Point(224, 120);
      this.udLength.Name = "udLength";
      this.udLength.Properties.Style.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      this.udLength.Size = new System.Drawing.Size(176, 20);
      this.udLength.TabIndex = 12;
      // 
      // btHelp
      // 
      this.btHelp.Location = new System.Drawing.Point(325, 304);
      this.btHelp.Visible = true;
      // 
      // btCancel
      // 
      this.btCancel.Location = new System.Drawing.Point(245, 304);
      this.btCancel.Visible = true;
      // 
      // btOK
      // 
      this.btOK.Location = new System.Drawing.Point(165, 304);
      this.btOK.Visible = true;
      // 
      // chkAdt
      // 
      this.chkAdt.Enabled = false;
      this.chkAdt.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkAdt.Location = new System.Drawing.Point(328, 27);
      this.chkAdt.Name = "chkAdt";
      this.chkAdt.Size = new System.Drawing.Size(80, 16);
      this.chkAdt.TabIndex = 2;
      this.chkAdt.CheckedChanged += new System.EventHandler(this.chkAdt_CheckedChanged);
      // 
      // chkRef
      // 
      this.chkRef.Enabled = false;
      this.chkRef.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkRef.Location = new System.Drawing.Point(124, 112);
      this.chkRef.Name = "chkRef";
      this.chkRef.Size = new System.Drawing.Size(50, 16);
      this.chkRef.TabIndex = 10;
      this.chkRef.CheckedChanged += new System.EventHandler(this.chkRef_CheckedChanged);
      // 
      // cbSchema
      // 
      this.cbSchema.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbSchema.Enabled = false;
      this.cbSchema.Location = new System.Drawing.Point(224, 72);
      this.cbSchema.Name = "cbSchema";
      this.cbSchema.Size = new System.Drawing.Size(176, 21);
      this.cbSchema.TabIndex = 4;
      this.cbSchema.SelectedIndexChanged += new System.EventHandler(this.cbSchema_SelectedIndexChanged);
      this.cbSchema.DropDown += new System.EventHandler(this.cbSchema_DropDown);
      // 
      // lbSchema
      // 
      this.lbSchema.AutoSize = true;
      this.lbSchema.Enabled = false;
      this.lbSchema.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbSchema.Location = new System.Drawing.Point(224, 56);
      this.lbSchema.Name = "lbSchema";
      this.lbSchema.Size = new System.Drawing.Size(43, 14);
      this.lbSchema.TabIndex = 3;
      // 
      // lbColumnName
      // 
      this.lbColumnName.Visible = true;
      // 
      // edColumnName
      // 
      this.edColumnName.Size = new System.Drawing.Size(304, 21);
      this.edColumnName.Visible = true;
      // 
      // lbColumnType
      // 
      this.lbColumnType.Location = new System.Drawing.Point(8, 56);
      this.lbColumnType.TabIndex = 5;
      this.lbColumnType.Visible = true;
      // 
      // cbColumnType
      // 
      this.cbColumnType.DropDownWidth = 160;
      this.cbColumnType.ItemHeight = 13;
      this.cbColumnType.Location = new System.Drawing.Point(8, 72);
      this.cbColumnType.Size = new System.Drawing.Size(208, 21);
      this.cbColumnType.TabIndex = 6;
      this.cbColumnType.Visible = true;
      this.cbColumnType.DropDown += new System.EventHandler(this.cbColumnType_DropDown);
      // 
      // lbLength
      // 
      this.lbLength.Location = new System.Drawing.Point(224, 104);
      this.lbLength.TabIndex = 11;
      this.lbLength.Visible = true;
      // 
      // lbPrecision
      // 
      this.lbPrecision.Location = new System.Drawing.Point(224, 152);
      this.lbPrecision.TabIndex = 13;
      this.lbPrecision.Visible = true;
      // 
      // chkNullable
      // 
      this.chkNullable.Location = new System.Drawing.Point(8, 112);
      this.chkNullable.TabIndex = 7;
      this.chkNullable.Visible = true;
      // 
      // chkUnique
      // 
      this.chkUnique.Location = new System.Drawing.Point(8, 136);
      this.chkUnique.TabIndex = 8;
      this.chkUnique.Visible = true;
      // 
      // lbDefaultValue
      // 
      this.lbDefaultValue.Location = new System.Drawing.Point(8, 200);
      this.lbDefaultValue.TabIndex = 17;
      this.lbDefaultValue.Visible = true;
      // 
      // edDefaultValue
      // 
      this.edDefaultValue.Location = new System.Drawing.Point(8, 216);
      this.edDefaultValue.Size = new System.Drawing.Size(392, 21);
      this.edDefaultValue.TabIndex = 18;
      this.edDefaultValue.Visible = true;
      // 
      // lbComment
      // 
      this.lbComment.Location = new System.Drawing.Point(8, 249);
      this.lbComment.TabIndex = 19;
      // 
      // edComment
      // 
      this.edComment.Location = new System.Drawing.Point(8, 265);
      this.edComment.Size = new System.Drawing.Size(392, 21);
      this.edComment.TabIndex = 20;
      // 
      // lbScale
      // 
      this.lbScale.Location = new System.Drawing.Point(320, 152);
      this.lbScale.TabIndex = 15;
      this.lbScale.Visible = true;
      // 
      // chkPrimary
      // 
      this.chkPrimary.Location = new System.Drawing.Point(8, 160);
      this.chkPrimary.TabIndex = 9;
      this.chkPrimary.Visible = true;
			// 
			// OracleColumnTableEditorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(408, 337);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.btHelp,
                                                                  this.btCancel,
                                                                  this.btOK,
                                                                  this.edDefaultValue,
                                                                  this.udLength,
                                                                  this.chkUnique,
                                                                  this.chkNullable,
                                                                  this.udScale,
                                                                  this.udPrecision,
                                                                  this.cbColumnType,
                                                                  this.edColumnName,
                                                                  this.chkPrimary,
                                                                  this.chkAdt,
                                                                  this.chkRef,
                                                                  this.cbSchema,
                                                                  this.lbColumnName,
                                                                  this.lbColumnType,
                                                                  this.lbSchema,
                                                                  this.lbLength,
                                                                  this.lbPrecision,
                                                                  this.lbScale,
                                                                  this.lbDefaultValue,
                                                                  this.edComment,
                                                                  this.lbComment});
			this.Name = "OracleColumnTableEditorForm";
      ((System.ComponentModel.ISupportInitialize)(this.udPrecision.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.udScale.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.udLength.Properties)).EndInit();
			this.ResumeLayout(false);
		}
    private void InitializeResources() {
      this.chkAdt.Text = ResourceStrings.ColumnTableEditorAdtCheck();
      this.chkRef.Text = ResourceStrings.ColumnTableEditorRefCheck();
      this.lbSchema.Text = ResourceStrings.ColumnTableEditorSchemaLabel();
    }

    #endregion
    private void cbSchema_SelectedIndexChanged(object sender, System.EventArgs e) {
      // Ignored while chkAdt_CheckedChanged fills the combos itself.
      if (manualChange > 0)
        return;
      // Index 0 is None; above it, the chosen schema becomes the type owner, a built-in type name
      // is cleared, and that schema's type names are loaded.
      if (cbSchema.SelectedIndex > 0) {
        GetOracleColumn().DataTypeOwner = cbSchema.Text;
        if (IsRef(GetOracleColumn().DataType.Name)) {
          GetOracleColumn().DataType.Name = "";
        }
        FillAdtNames(cbSchema.Text);
      } else {
        GetOracleColumn().DataTypeOwner = "";
      }
      // The type list is rebuilt from the chosen schema's cached names, or from the built-in names
      // sorted alphabetically when None or nothing is selected.
      cbColumnType.Items.Clear();
      if (cbSchema.SelectedIndex > 0) {
        if (this.AdtLists[cbSchema.Text] != null)
          cbColumnType.Items.AddRange((object[])this.AdtLists[cbSchema.Text]);
      } else {
        string[] tmp = GetOracleColumn().DataType.GetNames();
        Array.Sort(tmp);
        cbColumnType.Items.AddRange(tmp);
      }
      // On a user switch back to None with no built-in type set, VARCHAR2 is preselected;
      // otherwise the current type name is reselected, leaving no selection if it is not listed.
      if (!loading && cbSchema.SelectedIndex <= 0 && !IsRef(GetOracleColumn().DataType.Name)) {
        cbColumnType.SelectedIndex = cbColumnType.Items.IndexOf("VARCHAR2");
      } else {
        cbColumnType.SelectedIndex = cbColumnType.Items.IndexOf(GetOracleColumn().DataType.Name);
      }
    }

    private void chkAdt_CheckedChanged(object sender, System.EventArgs e) {
      // For new columns each change flips the schema controls' enabled state, so this relies on
      // checked and unchecked calls alternating.
      if (DbObject.IsNotCreated) {
        this.lbSchema.Enabled = !ReadOnly && !this.lbSchema.Enabled;
        this.cbSchema.Enabled = this.lbSchema.Enabled;
      }
      if (!chkAdt.Checked) {
        // If a schema was selected, clearing the selection runs cbSchema_SelectedIndexChanged,
        // which empties the type owner and restores the built-in types.
        this.cbSchema.SelectedIndex = -1;
        return;
      }
      // For an existing column in an existing table, or when owner and type name are both known,
      // the combos show only the current pair; manualChange keeps the schema handler from
      // rewriting the column.
      if (!DbObject.IsNotCreated && (DbObject.OwnerObject == null || !DbObject.OwnerObject.IsNotCreated) ||
        !JallaRel.Common.Utils.IsEmpty(GetOracleColumn().DataTypeOwner) && !JallaRel.Common.Utils.IsEmpty(GetOracleColumn().DataType.Name)) {
        manualChange++;
        this.cbSchema.Items.Clear();
        this.cbSchema.Items.Add(GetOracleColumn().DataTypeOwner);
        this.cbSchema.SelectedIndex = 0;
        this.cbColumnType.Items.Clear();
        this.cbColumnType.Items.Add(this.GetOracleColumn().DataType.Name);
        this.cbColumnType.SelectedIndex = 0;
        manualChange--;
      } else {
        FillSchemaNames();
      }
    }

    private void chkRef_CheckedChanged(object sender, System.EventArgs e) {
      // While loading, the flag comes from the column, so it is written back only on user changes.
      if (!loading)
        GetOracleColumn().Reference = chkRef.Checked;
      bool unique = true;
      // A REF column cannot be a primary key; when the primary box was checked, it is cleared and
      // the unique refresh is skipped.
      if (chkRef.Checked) {
        unique = !this.chkPrimary.Checked;
        this.chkPrimary.Checked = false;
      }
      if (unique) {
        UpdateUnique();
      }
      UpdatePrimaryKeyState();
    }

    private void cbColumnType_DropDown(object sender, System.EventArgs e) {
      // A single entry other than None is the current owner placed by chkAdt_CheckedChanged; the
      // full schema list is loaded only when a list is opened.
      if (this.cbSchema.Items.Count == 1 && this.cbSchema.Items[0].ToString() != GlossaryRes.None) {
        FillSchemaNames();
      }
    }

    private void cbSchema_DropDown(object sender, System.EventArgs e) {
      if (this.cbSchema.Items.Count == 1 && this.cbSchema.Items[0].ToString() != GlossaryRes.None) {
        FillSchemaNames();
      }
    }
	}
