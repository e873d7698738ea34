/*
 * Supplies the PostgreSQL parts of the shared command designer: a PgSqlCommandEditorForm for
 * editing, and stored-procedure parameter discovery through PgSqlCommandBuilder.DeriveParameters.
 */
using JallaRel.Common.Design;
using JallaRel.PostgreSql;

namespace JallaRel.PostgreSql.Design
{
  public class PgSqlCommandDesigner : CommandDesigner
  {
    protected override CommandEditorForm CreateCommandEditorForm()
    {
      return new PgSqlCommandEditorForm();
    }

    protected override void DescribeStoredProc(System.ComponentModel.Component command)
    {
      // The cast throws InvalidCastException if the designed component is not a PgSqlCommand.
      PgSqlCommandBuilder.DeriveParameters((PgSqlCommand)command);
    }
  }
}
