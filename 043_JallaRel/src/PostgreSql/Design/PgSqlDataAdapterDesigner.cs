using JallaRel.Common.Design;

namespace JallaRel.PostgreSql.Design
{
  /// <summary>The designer of PgSqlDataAdapter: the shared adapter designer with the PostgreSQL editor form.</summary>
  public class PgSqlDataAdapterDesigner : DataAdapterDesigner
  {
    protected override DataAdapterEditorForm CreateDataAdapterEditorForm()
    {
      return new PgSqlDataAdapterEditorForm();
    }
  }
}
