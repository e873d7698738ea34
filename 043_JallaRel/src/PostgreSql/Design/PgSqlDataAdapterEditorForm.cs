/*
 * Adapts the shared data-adapter editor dialog to PostgreSQL by overriding factory methods that
 * create the adapter, commands, command editor and select frames. Stored-procedure parameters are
 * filled in through PgSqlCommandBuilder.DeriveParameters. The constructor lays out the form first
 * and then binds a PgSqlCommandBuilder to the inherited localDataAdapter.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Data;

using JallaRel.Common.Design;
using JallaRel.PostgreSql;

namespace JallaRel.PostgreSql.Design
{
  public class PgSqlDataAdapterEditorForm : DataAdapterEditorForm
  {
    private System.ComponentModel.Container components = null;

    public PgSqlDataAdapterEditorForm()
    {
      InitializeComponent();

      commandBuilder = new PgSqlCommandBuilder();
      // The cast throws InvalidCastException unless localDataAdapter holds a PgSqlDataAdapter.
      commandBuilder.DataAdapter = (PgSqlDataAdapter)localDataAdapter;
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        // Nothing in this class assigns components, so it may still be null here.
        if (components != null) components.Dispose();
      }
      base.Dispose( disposing );
    }

    protected override IDbDataAdapter CreateDataAdapter()
    {
      return new PgSqlDataAdapter();
    }

    protected override IDbCommand CreateCommand()
    {
      return new PgSqlCommand();
    }

    protected override void DescribeStoredProc(IDbCommand command)
    {
      PgSqlCommandBuilder.DeriveParameters((PgSqlCommand)command);
    }

    protected override CommandEditorForm CreateCommandEditorForm()
    {
      return new PgSqlCommandEditorForm();
    }

    protected override void CreateFrames()
    {
      // InitializeComponent sets properties on these frames, so they must exist before it runs.
      selectCommandTextFrame = new PgSqlCommandTextFrame();
      selectParametersFrame = new PgSqlParametersFrame();
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.tpSelectParameters.SuspendLayout();
      //
      // selectCommandTextFrame
      //
      this.selectCommandTextFrame.Name = "selectCommandTextFrame";
      //
      // selectParametersFrame
      //
      this.selectParametersFrame.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.selectParametersFrame.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.selectParametersFrame.Name = "selectParametersFrame";
      //
      // btCancel
      //
      this.btCancel.Visible = true;
      //
      // btOK
      //
      this.btOK.Visible = true;
      //
      // PqSqlDataAdapterEditorForm
      //
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.ClientSize = new System.Drawing.Size(504, 305);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
																  this.btCancel,
																  this.btOK});
      this.Name = "PqSqlDataAdapterEditorForm";
      this.Text = "PqSqlDataAdapter Editor";
      this.tpSelectParameters.ResumeLayout(false);
      this.ResumeLayout(false);
    }

  }
}
