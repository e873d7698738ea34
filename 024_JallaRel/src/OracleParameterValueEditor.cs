/*
 * Value editor for an Oracle parameter. Parameters with a nonzero Count, or of RefCursor or Array
 * type, are edited as a list shown in a one-column grid. Each element becomes a row holding
 * display text and a ParameterValue, while other parameters use the base editor.
 * CreateEditorControl, LoadValue and SaveValue use the same test to pick a path, so the grid
 * exists whenever LoadValue takes the list path. The ColumnChanging handler parses edits to the
 * text column into the row's ParameterValue.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.Common;
using JallaRel.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Controls;
using JallaRel.XData;

internal class OracleParameterValueEditor : ValueEditorBase
{
	private System.ComponentModel.Container components;
	private System.Data.DataTable dataTable;
	private System.Data.DataColumn textDataColumn;
	private System.Data.DataColumn valueDataColumn;
	private System.Windows.Forms.DataGrid dataGrid;

	public OracleParameterValueEditor()
	{
		InitializeComponent();
		InitializeDynamicComponent();

		// By default rows can be neither added nor deleted; CreateEditorControl lifts this for
		// RefCursor and Array.
		this.dataTable.DefaultView.AllowDelete = false;
		this.dataTable.DefaultView.AllowNew = false;
	}

	protected override void Dispose(bool disposing)
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	protected override Control CreateEditorControl()
	{
		OracleParameter param = (OracleParameter)this.ParameterBase;
		OracleDbType type = param.OracleDbType;
		if (param.Count > 0 || type == OracleDbType.RefCursor || type == OracleDbType.Array)
		{
			if (type == OracleDbType.RefCursor || type == OracleDbType.Array)
			{
				this.dataTable.DefaultView.AllowDelete = true;
				this.dataTable.DefaultView.AllowNew = true;
			}
			this.dataGrid = new DataGrid();
			dataGrid.CaptionVisible = false;
			dataGrid.ColumnHeadersVisible = false;
			dataGrid.BorderStyle = BorderStyle.None;
			DataGridTableStyle style = new DataGridTableStyle();
			// "Table" matches the table name set in InitializeComponent. Only the text column is
			// mapped, so the value column stays hidden.
			style.MappingName = "Table";
			style.GridColumnStyles.Add(new DataGridTextBoxColumn());
			style.GridColumnStyles[0].MappingName = this.textDataColumn.ColumnName;
			this.dataGrid.TableStyles.Add(style);

			return this.dataGrid;
		}

		return base.CreateEditorControl();
	}

	protected override void LoadValue()
	{
		OracleParameter param = (OracleParameter)ParameterBase;
		OracleDbType type = ((OracleParameter)ParameterBase).OracleDbType;
		if (param.Count > 0 || type == OracleDbType.RefCursor || type == OracleDbType.Array)
		{
			for (int i = 0; i < param.Count; i++)
			{
				ParameterValue v;
				// A null parameter value still yields Count rows, each holding a ParameterValue
				// with a null value.
				if (param.Value != null)
				{
					v = new ParameterValue(param.OracleDbType, param[i]);
					if (v.Value == DBNull.Value)
						v.Value = null;
				}
				else
				{
					v = new ParameterValue(param.OracleDbType, null);
				}
				System.Data.DataRow row = this.dataTable.NewRow();
				// A null value appears as DBNull in the text column.
				if (v.Value == null) row[this.textDataColumn] = DBNull.Value; else row[this.textDataColumn] = v.Text;
				row[this.valueDataColumn] = v;
				this.dataTable.Rows.Add(row);
			}
			// The handler is attached after the rows are filled, so loading them does not trigger
			// parsing.
			this.dataTable.ColumnChanging += new System.Data.DataColumnChangeEventHandler(this.DataTable_ColumnChanging);
			this.dataGrid.DataSource = this.dataTable.DefaultView;

		}
		else
			base.LoadValue();
	}

	protected override void SaveValue()
	{
		OracleParameter param = (OracleParameter)ParameterBase;
		OracleDbType type = ((OracleParameter)ParameterBase).OracleDbType;
		if (param.Count > 0 || type == OracleDbType.RefCursor || type == OracleDbType.Array)
		{
			if (param.Value == null)
			{
				// If the parameter was null and every row is still null, the parameter is left
				// untouched.
				bool flag = true;
				foreach (System.Data.DataRow row in this.dataTable.Rows)
				{
					if (((ParameterValue)row[this.valueDataColumn]).Value != null)
					{
						flag = false;
						break;
					}
				}
				if (flag)
					return;
			}

			// Otherwise the value is cleared, Count is set to the row count and each element is
			// copied. For example, three rows give Count 3 and elements 0 to 2.
			param.Value = null;
			param.Count = this.dataTable.Rows.Count;
			for (int i = 0; i < this.dataTable.Rows.Count; i++)
				param[i] = ((ParameterValue)this.dataTable.Rows[i][this.valueDataColumn]).Value;
		}
		else
			base.SaveValue();
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		if (this.dataGrid != null)
			this.dataGrid.TableStyles[0].GridColumnStyles[0].Width = this.dataGrid.Width - 39;
	}

	private void DataTable_ColumnChanging(object sender, System.Data.DataColumnChangeEventArgs e)
	{
		if (e.Column == this.textDataColumn)
		{
			ParameterValue v;
			// Rows added in the grid have no ParameterValue yet, so a Varchar2 one with empty text
			// is created and stored in the row.
			if (Convert.IsDBNull(e.Row[valueDataColumn]))
			{
				v = new ParameterValue(OracleDbType.Varchar2, "");
				e.Row[this.valueDataColumn] = v;
			}
			else
				v = (ParameterValue)e.Row[this.valueDataColumn];

			try
			{
				if (e.ProposedValue == System.DBNull.Value)
					v.Value = null;
				else
					v.Text = (string)e.ProposedValue;
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(this, ex);
				// If parsing fails, the error is shown and the edit reverts to the value's current
				// text.
				e.ProposedValue = v.Text;
			}
		}
	}
	
	#region Component Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.dataTable = new System.Data.DataTable();
		this.textDataColumn = new System.Data.DataColumn();
		this.valueDataColumn = new System.Data.DataColumn();
		((System.ComponentModel.ISupportInitialize)(this.dataTable)).BeginInit();
		this.SuspendLayout();
		// 
		// dataTable
		// 
		this.dataTable.Columns.AddRange(new System.Data.DataColumn[] {
																		 this.textDataColumn,
																		 this.valueDataColumn});
		this.dataTable.TableName = "Table";
		// 
		// valueDataColumn
		// 
		this.valueDataColumn.DataType = typeof(object);
		// 
		// OracleParameterValueEditorForm
		// 
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
		this.ClientSize = new System.Drawing.Size(473, 201);
		this.Name = "OracleParameterValueEditorForm";
		this.Resize += new System.EventHandler(this._resize);
		((System.ComponentModel.ISupportInitialize)(this.dataTable)).EndInit();
		this.ResumeLayout(false);

	}
	#endregion

	private void InitializeDynamicComponent()
	{
		this.textDataColumn.ColumnName = ResourceStrings.Text;
		this.valueDataColumn.ColumnName = ResourceStrings.Value;
	}

	private void _resize(object sender, System.EventArgs e)
	{
		if (this.dataGrid != null)
			this.dataGrid.TableStyles[0].GridColumnStyles[0].Width = this.dataGrid.Width - 39;
	}

}
