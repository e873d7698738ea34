/*
 * Specializes the shared command editor dialog for PostgreSQL. It plugs in the PostgreSQL command
 * text and parameter frames, and fills a stored procedure's parameters through
 * PgSqlCommandBuilder.
 */
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.Common.Design;


namespace JallaRel.PostgreSql.Design
{
	public class PgSqlCommandEditorForm : CommandEditorForm
	{
		private System.ComponentModel.Container components = null;

		public PgSqlCommandEditorForm()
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

		protected override void CreateFrames()
		{
			commandTextFrame = new PgSqlCommandTextFrame();
			parametersFrame = new PgSqlParametersFrame();
		}

		protected override void DescribeStoredProc(IDbCommand command)
		{
			// The cast requires a PgSqlCommand, so any other IDbCommand throws
			// InvalidCastException before parameters are derived.
			PgSqlCommandBuilder.DeriveParameters((PgSqlCommand)command);
		}

		private void InitializeComponent()
		{
			this.tabControl.SuspendLayout();
			this.SuspendLayout();

			this.tabControl.ItemSize = new System.Drawing.Size(42, 18);
			this.tabControl.Visible = true;
			
			this.commandTextFrame.Name = "commandTextFrame";

			this.parametersFrame.Name = "parametersFrame";

			this.btCancel.Visible = true;
			this.btOK.Visible = true;
			
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(504, 305);
			this.Controls.AddRange(new Control[] { this.btCancel,
													this.btOK,
													this.tabControl});

			this.Name = "PgSqlCommandEditorForm";
			this.Text = "PqSqlCommand Editor";

			this.tabControl.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
