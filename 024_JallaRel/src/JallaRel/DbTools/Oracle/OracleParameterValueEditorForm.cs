/*
 * Edits an OracleParameter's value in a dialog. A parameter with an array length above zero, or of
 * type Blob or Clob, gets a DataGrid bound to an internal table in which each row pairs a display
 * string with a ValueRef holding the native value. Every other parameter falls back to the base
 * form's editor, load and save. CreateEditorControl, LoadValue and SaveValue all apply the same
 * test, so the grid built by the first is the one the second binds and the third reads. Text typed
 * into the string column is converted into the row's ValueRef as it changes, and SaveValue copies
 * those native values back into the parameter's array.
 */
namespace JallaRel.DbTools.Oracle
{
    using JallaRel.DbTools;
    using JallaRel.Oracle;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    internal class OracleParameterValueEditorForm : ParameterValueEditorForm
    {
        private System.ComponentModel.Container components;
        private DataTable itemsTable;
        private DataColumn stringValueColumn;
        private DataColumn nativeValueColumn;
        private DataGrid itemsEditor;

        public OracleParameterValueEditorForm()
        {
            this.InitializeComponent();
            this.InitializeLabels();
            // By default the row count is fixed, so array elements cannot be added or removed;
            // CreateEditorControl lifts this only for Blob and Clob.
            this.itemsTable.DefaultView.AllowDelete = false;
            this.itemsTable.DefaultView.AllowNew = false;
        }

        protected override void Dispose(bool disposing)
        {
            if ((disposing && (this.components != null)))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override Control CreateEditorControl()
        {
            JallaRel.Oracle.OracleDbType dbType = ((JallaRel.Oracle.OracleParameter) base.parameter).GetOracleDbType();
            if ((((JallaRel.Oracle.OracleParameter) base.parameter).GetArrayLength() > 0) || ((dbType == OracleDbType.Blob) || (dbType == OracleDbType.Clob)))
            {
                if ((dbType == OracleDbType.Blob) || (dbType == OracleDbType.Clob))
                {
                    this.itemsTable.DefaultView.AllowDelete = true;
                    this.itemsTable.DefaultView.AllowNew = true;
                }
                // The table style maps to the table named "Table" and defines a single column for
                // the string value, so the grid shows only that column and the ValueRef column
                // stays hidden.
                this.itemsEditor = new DataGrid();
                this.itemsEditor.CaptionVisible = false;
                this.itemsEditor.ColumnHeadersVisible = false;
                this.itemsEditor.BorderStyle = BorderStyle.None;
                DataGridTableStyle style = new DataGridTableStyle();
                style.MappingName = "Table";
                style.GridColumnStyles.Add(new DataGridTextBoxColumn());
                style.GridColumnStyles[0].MappingName = this.stringValueColumn.ColumnName;
                this.itemsEditor.TableStyles.Add(style);
                return this.itemsEditor;
            }
            return base.CreateEditorControl();
        }

        protected override void LoadValue()
        {
            JallaRel.Oracle.OracleParameter parameter = (JallaRel.Oracle.OracleParameter) base.parameter;
            JallaRel.Oracle.OracleDbType dbType = parameter.GetOracleDbType();
            if ((parameter.GetArrayLength() > 0) || ((dbType == OracleDbType.Blob) || (dbType == OracleDbType.Clob)))
            {
                // Builds one row per array element, so a Blob or Clob parameter with array length
                // zero starts with an empty grid. When Value is null every row gets a null
                // ValueRef, and DBNull elements become null, so later code only has to test for
                // null.
                for (int i = 0; i < parameter.GetArrayLength(); i++)
                {
                    ValueRef ref2;
                    if (parameter.Value != null)
                    {
                        ref2 = new ValueRef(parameter.GetOracleDbType(), parameter.GetArrayValue(i));
                        if (ref2.NativeValue == DBNull.Value)
                        {
                            ref2.NativeValue = null;
                        }
                    }
                    else
                    {
                        ref2 = new ValueRef(parameter.GetOracleDbType(), null);
                    }
                    DataRow row = this.itemsTable.NewRow();
                    if (ref2.NativeValue == null)
                    {
                        row[this.stringValueColumn] = DBNull.Value;
                    }
                    else
                    {
                        row[this.stringValueColumn] = ref2.StringValue;
                    }
                    row[this.nativeValueColumn] = ref2;
                    this.itemsTable.Rows.Add(row);
                }
                // The handler is subscribed only after the rows are filled, so loading does not
                // run the conversion. Binding assumes CreateEditorControl has already created
                // itemsEditor for this parameter.
                this.itemsTable.ColumnChanging += new DataColumnChangeEventHandler(this.itemsTable_ColumnChanging);
                this.itemsEditor.DataSource = this.itemsTable.DefaultView;
            }
            else
            {
                base.LoadValue();
            }
        }

        protected override void SaveValue()
        {
            JallaRel.Oracle.OracleParameter parameter = (JallaRel.Oracle.OracleParameter) base.parameter;
            JallaRel.Oracle.OracleDbType dbType = parameter.GetOracleDbType();
            if ((parameter.GetArrayLength() <= 0) && ((dbType != OracleDbType.Blob) && (dbType != OracleDbType.Clob)))
            {
                base.SaveValue();
            }
            else
            {
                // A parameter that had no value and whose rows are all still null is left
                // untouched, rather than being turned into an array of nulls.
                if (parameter.Value == null)
                {
                    bool flag = true;
                    foreach (DataRow row in this.itemsTable.Rows)
                    {
                        if (((ValueRef) row[this.nativeValueColumn]).NativeValue != null)
                        {
                            flag = false;
                            break;
                        }
                    }
                    if (flag)
                    {
                        return;
                    }
                }
                // Otherwise the array is rebuilt from the grid; for rows holding 1, null and 3,
                // the length becomes 3 and elements 0 to 2 receive 1, null and 3.
                parameter.Value = null;
                parameter.SetArrayLength(this.itemsTable.Rows.Count);
                for (int i = 0; i < this.itemsTable.Rows.Count; i++)
                {
                    parameter.SetArrayValue(i, ((ValueRef) this.itemsTable.Rows[i][this.nativeValueColumn]).NativeValue);
                }
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (this.itemsEditor != null)
            {
                // Keeps the single column 39 pixels narrower than the grid, so a 400-pixel grid
                // gives a 361-pixel column; the Resize handler applies the same rule later.
                this.itemsEditor.TableStyles[0].GridColumnStyles[0].Width = this.itemsEditor.Width - 0x27;
            }
        }

        private void itemsTable_ColumnChanging(object sender, DataColumnChangeEventArgs args)
        {
            if (args.Column == this.stringValueColumn)
            {
                ValueRef ref2;
                // A row added through the grid (possible only for Blob or Clob) has no ValueRef
                // yet, so one is created as VarChar and stored in the row.
                if (Convert.IsDBNull(args.Row[this.nativeValueColumn]))
                {
                    ref2 = new ValueRef(OracleDbType.VarChar, "");
                    args.Row[this.nativeValueColumn] = ref2;
                }
                else
                {
                    ref2 = (ValueRef) args.Row[this.nativeValueColumn];
                }
                try
                {
                    if (args.ProposedValue == DBNull.Value)
                    {
                        ref2.NativeValue = null;
                    }
                    else
                    {
                        ref2.StringValue = (string) args.ProposedValue;
                    }
                }
                catch (Exception exception)
                {
                    // If conversion fails, the error is shown and the proposed text is replaced by
                    // the ValueRef's current text, so the cell keeps the last accepted value.
                    JallaRel.DbTools.ServiceManager.Messages.ShowError(this, exception);
                    args.ProposedValue = ref2.StringValue;
                }
            }
        }

        /// <summary>
        /// The table name "Table" must match the mapping name used in CreateEditorControl, and the
        /// native column is typed object so it can hold ValueRef instances.
        /// </summary>
        private void InitializeComponent()
        {
            this.itemsTable = new DataTable();
            this.stringValueColumn = new DataColumn();
            this.nativeValueColumn = new DataColumn();
            this.itemsTable.BeginInit();
            this.SuspendLayout();
            this.itemsTable.Columns.AddRange(new DataColumn[] { this.stringValueColumn, this.nativeValueColumn });
            this.itemsTable.TableName = "Table";
            this.nativeValueColumn.DataType = typeof(object);
            this.AutoScaleBaseSize = new Size(5, 14);
            this.ClientSize = new Size(0x1d9, 0xc9);
            base.Name = "OracleParameterValueEditorForm";
            this.Resize += new EventHandler(this.OracleParameterValueEditorForm_Resize);
            this.itemsTable.EndInit();
            this.ResumeLayout(false);
        }

        private void InitializeLabels()
        {
            // The string column's name also serves as the grid column's mapping name, so it must
            // be set before CreateEditorControl runs; the constructor does this.
            this.stringValueColumn.ColumnName = OracleRes.OracleParameterValueEditorForm_colStringValueColumnName;
            this.nativeValueColumn.ColumnName = OracleRes.OracleParameterValueEditorForm_colNativeValueColumnName;
        }

        private void OracleParameterValueEditorForm_Resize(object sender, EventArgs e)
        {
            if (this.itemsEditor != null)
            {
                this.itemsEditor.TableStyles[0].GridColumnStyles[0].Width = this.itemsEditor.Width - 0x27;
            }
        }
    }
}
