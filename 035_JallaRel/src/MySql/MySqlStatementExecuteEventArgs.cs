namespace JallaRel.MySql
{
  /// <summary>
  /// MySqlStatementExecutedEventArgs contains the event data for 
  /// the StatementExecuted event of MySqlScript.
  /// </summary>
  public class MySqlStatementExecuteEventArgs : Common.DbStatementExecuteEventArgs
  {
    /// <summary>
    /// Readonly MySQL-specific statement type, fixed at construction; the base carries the generic
    /// SqlStatementType.
    /// </summary>
    private readonly MySqlStatementType a;

    /// <summary>
    ///  Initializes a new instance of MySqlStatementExecutedEventArgs with
    ///  statementIndex, statementCount, statementPosition, statementLength,
    ///  sqlStatementType, sql statement and
    ///  mySqlStatementType of the statement that has just been executed.
    /// </summary>
    /// <param name="sql"></param>
    /// <param name="statementIndex"></param>
    /// <param name="statementCount"></param>
    /// <param name="statementPosition"></param>
    /// <param name="statementLength"></param>
    /// <param name="sqlStatementType"></param>
    /// <param name="mySqlStatementType"></param>
    internal MySqlStatementExecuteEventArgs(string sql
      , int statementIndex
      , int statementCount
      , int statementPosition
      , int statementLength
      , Common.SqlStatementType sqlStatementType
      , MySqlStatementType mySqlStatementType)
      : base(sql, statementIndex, statementCount, statementPosition, statementLength, sqlStatementType)
    {
      this.a = mySqlStatementType;
    }

    /// <summary>
    /// Contains a reader of the executed batch statement.
    /// </summary>
    public MySqlDataReader Reader
    {
      get
      {
        // The reader lives in the inherited field. The cast throws InvalidCastException if that
        // field holds another reader type; null passes through.
        return (MySqlDataReader)base.wh;
      }
      set
      {
        // Writes the inherited field, so the getter returns exactly what was set here.
        base.wh = value;
      }
    }

    /// <summary>
    /// Contains the MySqlStatementType type of the executed statement.
    /// </summary>
    public MySqlStatementType MySqlStatementType
    {
      get { return this.a; }
    }
  }
}
