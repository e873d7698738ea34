namespace JallaRel.PostgreSql
{
  using System.Data.Common;

  using JallaRel.Common;

  /// <summary>
  /// Provides a mechanism for enumerating all available PgSql database servers.
  /// </summary>
  public class PgSqlDataSourceEnumerator : JallaRel.Common.DbDataSourceEnumerator
  {
    /// <summary>
    /// Created on first read of Instance and reused after that.
    /// </summary>
    private static PgSqlDataSourceEnumerator instance;

    /// <summary>
    /// Initializes a new instance of the PgSqlDataSourceEnumerator class.
    /// </summary>
    public PgSqlDataSourceEnumerator()
      : base("JallaRel.PostgreSql", "PostgreSql", 5432)
    {
    }

    /// <inheritdoc/>
    public static new PgSqlDataSourceEnumerator Instance
    {
      get
      {
        if (instance == null)
          instance = new PgSqlDataSourceEnumerator();
        return instance;
      }
    }
  }
}
