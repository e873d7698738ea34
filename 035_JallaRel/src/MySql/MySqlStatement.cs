namespace JallaRel.MySql
{
  /// <summary>
  /// MySqlStatement represents a batch statement from a MySqlScript.
  /// </summary>
  public class MySqlStatement : Common.SqlStatement
  {
    private readonly MySqlStatementType a;

    /// <summary>
    /// Internal, so statements are only created inside this assembly, each with its index, position
    /// and length in the script text.
    /// </summary>
    internal MySqlStatement(MySqlScript script
      , int statementIndex
      , int statementCount
      , int position
      , int length
      , string sql
      , Common.SqlStatementType sqlStatementType
      , MySqlStatementType mySqlStatementType)
      : base(script, statementIndex, statementCount, position, length, sql, sqlStatementType)
    {
      this.a = mySqlStatementType;
    }

    /// <summary>
    /// Returns the MySqlStatementType of the batch statement.
    /// </summary>
    public MySqlStatementType MySqlStatementType
    {
      get { return this.a; }
    }

    /// <summary>
    /// Executes the batch statement and returns a MySqlDataReader.
    /// </summary>
    /// <returns>A MySqlDataReader.</returns>
    public new MySqlDataReader Execute()
    {
      // Hides the base method. A caller holding a Common.SqlStatement reference gets the untyped
      // result. This cast throws if the base returns another reader type.
      return (MySqlDataReader)base.Execute();
    }
  }
}
