/*
 * Adapts the shared parameters frame to PgSqlParameter. It offers PgSqlType values as the type
 * choices and reads and writes each parameter's PgSqlType by its index in Command.Parameters.
 * Whenever the chosen type changes, it enables or disables the size and direction controls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using JallaRel.Common.Design;
using JallaRel.PostgreSql;


namespace JallaRel.PostgreSql.Design
{
	public class PgSqlParametersFrame : ParametersFrame
	{
		private System.ComponentModel.Container components = null;

		public PgSqlParametersFrame()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		protected override Array GetDbTypeValues()
		{
			// The names are sorted alphabetically and parsed back, so the choices appear in name
			// order rather than in numeric value order; for example, Bit comes before VarChar
			// whatever their values are.
			string[] values = Enum.GetNames(typeof(PgSqlType));
			Array.Sort(values);
			
			int i;
			
			PgSqlType[] result = new PgSqlType[values.Length];
			for(i = 0; i < values.Length; i++)
				result[i] = (PgSqlType)Enum.Parse(typeof(PgSqlType), values[i]);

			return result;
		}

		protected override Enum GetDbType(int paramIndex)
		{
			return ((PgSqlParameter)Command.Parameters[paramIndex]).PgSqlType;
		}

		protected override void SetDbType(int paramIndex, Enum dbType)
		{
			((PgSqlParameter)Command.Parameters[paramIndex]).PgSqlType = (PgSqlType)dbType;
		}

		protected override void ParameterDbTypeChanged(Enum dbType)
		{
			// Direction stays disabled for every type.
			lbDirection.Enabled = false;
			cbDirection.Enabled = false;

			PgSqlType type = (PgSqlType)dbType;
			 
			// Size is editable only for the character and bit-string types listed here, so
			// choosing Text enables it and any other type disables it.
			lbSize.Enabled = 
				(type == PgSqlType.BpChar ||
				 type == PgSqlType.VarChar ||
				 type == PgSqlType.Text ||
				 type == PgSqlType.VarBit ||
				 type == PgSqlType.Bit);

			edSize.Enabled = lbSize.Enabled;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();

			this.lvParamName.Visible = true;
			this.cbSourceColumn.Visible = true;
			this.lbSize.Visible = true;
			this.edSize.Visible = true;
			this.cbNull.Visible = true;
			this.lbValue.Visible = true;
			this.lbDirection.Visible = true;
			this.edValue.Visible = true;
			this.cbDirection.Enabled = false;
			this.cbDirection.ItemHeight = 13;
			this.cbDirection.Size = new System.Drawing.Size(110, 21);
			this.cbDirection.Visible = true;

			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(481, 228);

			this.Controls.AddRange(new Control[] {this.lvParamName});
        
			this.Name = "PgSqlParametersFrame";

			this.ResumeLayout(false);
		}
	}
}
