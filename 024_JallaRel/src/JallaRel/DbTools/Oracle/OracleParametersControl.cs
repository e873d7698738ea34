/*
 * Parameter editing panel for Oracle commands, built on the shared parameters control with an
 * added length box, an object type name combo and an all-types check box. When a parameter is
 * selected or its database type changes, the overrides enable or disable inputs by type and
 * direction and copy length and type name into the selected OracleParameter. The loadingParam flag
 * is raised while controls are filled from a parameter so that the change and leave handlers do
 * not write back. Type names for the combo are read from sys.all_types on the first drop-down and
 * kept until the all-types box is toggled.
 */
namespace JallaRel.DbTools.Oracle {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Data;
    using System.Text;
    using System.Windows.Forms;
    using JallaRel.Oracle;
    using JallaRel.DbTools.Utils;
    using System.Runtime.CompilerServices;

    internal class OracleParametersControl : ParametersControl {
        private Label lbLength;
        private DevExpress.XtraEditors.TextEdit edLength;
        private CheckBox cbAllTypes;
        private ComboBox cbObjectTypeName;
        private Label lbObjectTypeName;
        private IContainer components;
        /// <summary>
        /// Set after a failed type-name query; from then on, drop-downs stop querying.
        /// </summary>
        private bool noTypes;

        public OracleParametersControl() {
            this.InitializeComponent();
            this.InitializeResources();
            WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
            this.supportsDefaultValues = true;
        }

        // Methods
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        // Properties
        public OracleParameter SelectedParameter {
            get {
                return (OracleParameter) base.SelectedParameter;
            }
        }

        // Methods
        public override bool CheckParametersValid() {
            OracleDbType dbType;
            OracleParameter param;
            // Stops at the first object, array or table parameter whose type name is empty, shows
            // a warning naming that parameter and reports the list as invalid.
            for (int i = 0; i < base.Parameters.Count; i++) {
                param = (OracleParameter) base.Parameters[i];
                dbType = param.OracleDbType;
                if (this.IsObjectType(dbType) && (param.ObjectTypeName == string.Empty)) {
                    ServiceManager.Messages.ShowWarning(this, string.Format(OracleSR.ObjectTypeNameNotSpecified, param.ParameterName));
                    return false;
                }
            }
            return true;
        }

        public override void FillControls() {
            // The length box is cleared here only when the parameter list is empty.
            if (base.Parameters.Count == 0) {
                this.edLength.Text = "";
            }
            // Clearing the combo under loadingParam keeps its change handler from writing an empty
            // type name or marking the panel modified.
            this.loadingParam = true;
            try {
                this.cbObjectTypeName.Text = "";
            }
            finally {
                this.loadingParam = false;
            }
            base.FillControls();
        }

        protected override IDataParameter CreateParameter() {
            return new OracleParameter();
        }

        protected override void EnableControls(bool enable) {
            this.lbLength.Enabled = enable;
            this.edLength.Enabled = enable;
            // The type-name controls start disabled whatever enable says; selecting an object,
            // array or table parameter turns them back on.
            this.lbObjectTypeName.Enabled = false;
            this.cbObjectTypeName.Enabled = false;
            this.cbAllTypes.Enabled = false;
            base.EnableControls(enable);
        }

        protected override void SelectedParameterChanged(int index) {
            base.SelectedParameterChanged(index);
            this.loadingParam = true;
            try {
                // Size 0 shows as an empty length box, and Size 3 shows "3". A nonzero Size also
                // disables the value box, because sized values are edited in the Oracle value
                // editor form.
                int size = ((OracleParameter) this[index]).Size;
                this.edLength.Text = ((size == 0) ? "" : size.ToString());
                this.edValue.Enabled = this.edValue.Enabled && (((OracleParameter) this[index]).Size == 0);
                OracleDbType dbType = ((OracleParameter) this[index]).OracleDbType;
                // Only object, array and table parameters show and edit a type name.
                if (this.IsObjectType(dbType)) {
                    this.cbObjectTypeName.Text = ((OracleParameter) this[index]).ObjectTypeName;
                    this.cbObjectTypeName.Enabled = true;
                    this.cbAllTypes.Enabled = true;
                }
                else {
                    this.cbObjectTypeName.Text = "";
                    this.cbObjectTypeName.Enabled = false;
                    this.cbAllTypes.Enabled = false;
                }
            }
            finally {
                this.loadingParam = false;
            }
        }

        protected override Array GetDbTypeValues() {
            return Enum.GetValues(typeof(OracleDbType));
        }

        protected override Enum GetDbType(int paramIndex) {
            return ((OracleParameter) base.Parameters[paramIndex]).OracleDbType;
        }

        protected override void SetDbType(int paramIndex, Enum dbType) {
            ((OracleParameter) base.Parameters[paramIndex]).OracleDbType = (OracleDbType) dbType;
        }
        
        protected override void ParameterDbTypeChanged(Enum dbType) {
            OracleDbType type = (OracleDbType) dbType;
            
            bool isOutput = false;
            bool isReturn = false;

            // With no direction selected, both flags stay false and the parameter is treated as
            // input.
            if (this.cbDirection.SelectedIndex > -1) {
                ParameterDirection direction = (ParameterDirection)this.cbDirection.Items[this.cbDirection.SelectedIndex];
                isReturn = direction == ParameterDirection.ReturnValue;
                isOutput = direction == ParameterDirection.Output;
            }
            
            // flag marks the composite types (array, object, ref and table), none of which takes a
            // length.
            bool flag = (((type == OracleDbType.Array) || (type == OracleDbType.Object)) || ((type == OracleDbType.Ref) || (type == OracleDbType.Table)));
            
            // Length is also disabled for Long, LongRaw and return values.
            this.edLength.Enabled = ((!flag && (type != OracleDbType.Long)) && (type != OracleDbType.LongRaw)) && !isReturn;
            
            this.lbLength.Enabled = this.edLength.Enabled;
            // A disabled length forces Size to 0. An enabled one reads the box back, except while
            // loading, so a stale box never overwrites the parameter being shown.
            if(!this.edLength.Enabled) {
                this.SelectedParameter.Size = 0;
            } else if (!this.loadingParam) {
                SelectedParameter.Size = base.ValidateInput(this.edLength);
            }
            // Redisplays after the Size change, because DisplayValue switches to an element list
            // when Size is above 0.
            this.DisplayValue(base.SelectedParameter);
            // flag2 marks the binary and cursor types.
            bool flag2 = (type == OracleDbType.BFile) || (type == OracleDbType.Blob) || (type == OracleDbType.LongRaw) || (type == OracleDbType.Raw) || (type == OracleDbType.Cursor);
            // The value button needs a type that is neither composite nor binary, plus either an
            // executed command or an input parameter.
            this.btValue.Enabled = !flag2 && !flag && (this.AfterExecute || (!isReturn && !isOutput));
            // The chained assignment sets all three type-name controls to the IsObjectType result
            // and branches on it. Non-object types have their type name cleared, even while
            // loading.
            if (this.lbObjectTypeName.Enabled = this.cbAllTypes.Enabled = this.cbObjectTypeName.Enabled = this.IsObjectType(type)) {
                if (!this.loadingParam) {
                    SelectedParameter.ObjectTypeName = cbObjectTypeName.Text;
                }
            }
            else {
                SelectedParameter.ObjectTypeName = "";
            }
            // Free-text value entry is limited to scalar input parameters with Size 0. The null
            // box stays usable if either way of entering a value is enabled.
            this.edValue.Enabled = ((!flag && !flag2) && (!isReturn && !isOutput) && SelectedParameter.Size == 0);
            this.lbValue.Enabled = this.edValue.Enabled;
            this.cbNull.Enabled = this.edValue.Enabled || this.btValue.Enabled;
            // Cursors are forced to Output, and their direction is then locked.
            if (type == OracleDbType.Cursor) {
                this.cbDirection.SelectedIndex = this.cbDirection.Items.IndexOf(ParameterDirection.Output);
            }
            this.cbDirection.Enabled = !(type == OracleDbType.Cursor);
            this.lbDirection.Enabled = this.cbDirection.Enabled;
            // The size controls apply only to input Char, VarChar, NChar, NVarChar and Raw
            // parameters.
            this.lbSize.Enabled = ((!isReturn && !isOutput) && (((type == OracleDbType.Char) || (type == OracleDbType.VarChar)) || ((type == OracleDbType.NChar) || (type == OracleDbType.NVarChar)) || (type == OracleDbType.Raw)));
            this.edSize.Enabled = this.lbSize.Enabled;
        }

        protected override Form CreateParamValueEditor() {
            OracleDbType dbType = SelectedParameter.OracleDbType;
            // Sized parameters, arrays and tables use the Oracle value editor form; all other
            // parameters use the base editor.
            if ((SelectedParameter.Size > 0) || (dbType == OracleDbType.Array) || (dbType == OracleDbType.Table)) {
                return new OracleParameterValueEditorForm();
            }
            return base.CreateParamValueEditor();
        }

        protected override void DisplayValue(IDbDataParameter parameter) {
            OracleParameter param = (OracleParameter) parameter;
            // With Size above 0, the value is listed element by element through GetValue. For
            // example, Size 2 holding 5 and null gives "5; (null); ".
            if ((param.Value != null) && (param.Size > 0)) {
                StringBuilder builder = new StringBuilder(0x100);
                for (int i = 0; i < param.Size; i++) {
                    object p = param.GetValue(i);
                    if (JallaRel.Common.Utils.IsNull(p)) {
                        builder.Append("(null)");
                    }
                    else {
                        builder.Append(p.ToString());
                    }
                    builder.Append("; ");
                }
                this.edValue.Text = builder.ToString();
            }
            else if ((((param.OracleDbType == OracleDbType.Object) || (param.OracleDbType == OracleDbType.Table)) || ((param.OracleDbType == OracleDbType.Array) || (param.OracleDbType == OracleDbType.Cursor)))) {
                // Composite and cursor values with no element list show the generic object text.
                this.edValue.Text = SR.Object;
            } else {
                base.DisplayValue(parameter);
            }
        }

        /// <summary>
        /// Object, Array and Table are the types that need an object type name.
        /// </summary>
        private bool IsObjectType(OracleDbType dbType) {
            return (((dbType == OracleDbType.Object) || (dbType == OracleDbType.Array)) || (dbType == OracleDbType.Table));
        }

        /// <summary>
        /// Adds the Oracle-only controls to the inherited group box and moves several inherited
        /// controls to make room for them. The length box is masked to at most ten digits.
        /// </summary>
        private void InitializeComponent() {
            this.lbLength = new Label();
            this.edLength = new DevExpress.XtraEditors.TextEdit();
            this.lbObjectTypeName = new Label();
            this.cbAllTypes = new CheckBox();
            this.cbObjectTypeName = new ComboBox();
            this.groupBox.SuspendLayout();
            base.SuspendLayout();
            this.groupBox.Controls.AddRange(new Control[] { this.cbObjectTypeName, this.cbAllTypes, this.edLength, this.lbLength, this.lbObjectTypeName });
            this.lbSize.Anchor = AnchorStyles.Left | AnchorStyles.Top;
            this.lbSize.Location = new Point(8, 130);
            this.edSize.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
            this.edSize.Location = new Point(8, 146);
            this.edSize.Size = new Size(136, 0x15);
            this.cbNull.Location = new Point(8, 0x67);
            this.lbValue.Location = new Point(8, 0x3e);
            this.edValue.Location = new Point(8, 0x4e);
            this.btValue.Location = new Point(240, 0x4e);
            this.lbLength.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.lbLength.AutoSize = true;
            this.lbLength.Location = new Point(0x98, 130);
            this.lbLength.Name = "lbLength";
            this.lbLength.Size = new Size(0x45, 14);
            this.lbLength.TabIndex = 11;
            this.edLength.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.edLength.Location = new Point(0x98, 146);
            this.edLength.Name = "edLength";
            this.edLength.Size = new Size(110, 0x15);
            this.edLength.TabIndex = 12;
            this.edLength.Text = "";
            this.edLength.Properties.Mask.EditMask = "\\d{0,10}";
            this.edLength.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
this.edLength.Properties.Mask.ShowPlaceHolders = false;
            this.edLength.TextChanged += new EventHandler(this.edLength_TextChanged);
            this.edLength.Leave += new EventHandler(this.edLength_Leave);
            this.lbObjectTypeName.AutoSize = true;
            this.lbObjectTypeName.Location = new Point(8, 0xae);
            this.lbObjectTypeName.Name = "lbObjectTypeName";
            this.lbObjectTypeName.Size = new Size(0x61, 14);
            this.lbObjectTypeName.TabIndex = 0x11;
            this.cbAllTypes.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.cbAllTypes.FlatStyle = FlatStyle.System;
            this.cbAllTypes.Location = new Point(0x98, 190);
            this.cbAllTypes.Name = "cbAllTypes";
            this.cbAllTypes.TabIndex = 0x12;
            this.cbAllTypes.CheckedChanged += new EventHandler(this.cbAllTypes_CheckedChanged);
            this.cbObjectTypeName.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.cbObjectTypeName.Location = new Point(8, 190);
            this.cbObjectTypeName.Name = "cbObjectTypeName";
            this.cbObjectTypeName.Size = new Size(136, 0x15);
            this.cbObjectTypeName.TabIndex = 0x13;
            this.cbObjectTypeName.DropDown += new EventHandler(this.cbObjectTypeName_DropDown);
            this.cbObjectTypeName.SelectedIndexChanged += new EventHandler(this.cbObjectTypeName_SelectedIndexChanged);
            this.cbObjectTypeName.Leave += new EventHandler(this.cbObjectTypeName_Leave);
            base.Name = "OracleParametersControl";
            this.groupBox.ResumeLayout(false);
            base.ResumeLayout(false);
        }
        
        private void InitializeResources() {
            this.lbLength.Text = OracleRes.OracleParametersControl_lbLengthText;
            this.lbObjectTypeName.Text = OracleRes.OracleParametersControl_lbObjectTypeNameText;
            this.cbAllTypes.Text = OracleRes.OracleParametersControl_cbAllTypesText;
        }

        private void edLength_Leave(object sender, EventArgs e) {
            // Skipped while loading and when editing is cancelled.
            if (!(loadingParam || CancelEdit)) {
                try {
                    // The length is validated and stored as Size, then the type rules run again so
                    // the value and editor controls match the new Size.
                    SelectedParameter.Size = this.ValidateInput(sender as Control);
                    this.ParameterDbTypeChanged(SelectedParameter.OracleDbType);
                }
                catch (OutOfMemoryException) {
                    ServiceManager.Messages.ShowError(this, string.Format(JallaRel.DbTools.SR.InvalidLargeValue, ((Control)sender).Text));
                    if (Parent is Form) {
                        ((Form)Parent).DialogResult = DialogResult.None;
                    }
                    ((Control)sender).Select();
                }
                // The null box is checked only when it is enabled and the parameter's value is
                // null.
                this.cbNull.Checked = (this.cbNull.Enabled && JallaRel.Common.Utils.IsNull(SelectedParameter.Value));
            }
        }

        
        private void edLength_TextChanged(object sender, EventArgs e) {
            if (loadingParam) {
                return;
            }
            // Typing marks the panel modified, except during loading.
            this.modified = true;
        }

        private void cbAllTypes_CheckedChanged(object sender, EventArgs e) {
            // Clearing the list makes the next drop-down query again with the new owner scope.
            this.cbObjectTypeName.Items.Clear();
        }

        private void cbObjectTypeName_DropDown(object sender, EventArgs e) {
            // The list is loaded once, and later drop-downs reuse it.
            if (this.noTypes || (this.cbObjectTypeName.Items.Count > 0)) {
                return;
            }
            try {
                if (connection != null) {
                    connection.Open();
                    OracleConnection conn = (OracleConnection)connection;
                    string sql;
                    // A missing user ID also forces the all-owners query.
                    bool all = this.cbAllTypes.Checked || conn.UserID == null;
                    if (all) {
                        // Types from all owners are listed as owner.type_name, sorted.
                        sql = "SELECT owner||'.'|| type_name FROM sys.all_types ORDER BY 1";
                    }
                    else {
                        // Only the current user's types are listed, bound through :usr to the
                        // upper-cased user ID.
                        sql = "SELECT type_name FROM sys.all_types WHERE owner = :usr ORDER BY 1";
                    }
                    using (OracleCommand command = new OracleCommand(sql, conn)) {
                        if(!all)
                            command.Parameters.Add("usr", conn.UserID.ToUpper());
                        // The query text is written to the SQL log before it runs.
                        QueryHelper.OutputTextToSqlLog(SqlType.OracleSql, command.CommandText);
                        using(OracleDataReader reader = command.ExecuteReader()) {
                            while (reader.Read()) {
                                this.cbObjectTypeName.Items.Add(reader[0]);
                            }
                        }
                    }
                }
            }
            catch {
                // Any failure marks the types as unavailable, so the query is not retried.
                noTypes = true;
            }
        }

        private void cbObjectTypeName_Leave(object sender, EventArgs e) {
            if (loadingParam) {
                return;
            }
            // Leaving the combo stores its text only when the combo is enabled.
            if (this.cbObjectTypeName.Enabled) {
                SelectedParameter.ObjectTypeName = this.cbObjectTypeName.Text;
            }
        }

        private void cbObjectTypeName_SelectedIndexChanged(object sender, EventArgs e) {
            if (loadingParam) {
                return;
            }
            if (this.cbObjectTypeName.Enabled) {
                SelectedParameter.ObjectTypeName = this.cbObjectTypeName.Text;
            }
            // Outside loading, every selection change marks the panel modified, even when the
            // combo is disabled.
            this.modified = true;
        }
    }
}
