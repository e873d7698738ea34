using System.Globalization;

public partial class MySqlConnection
{
  /// <summary>
  /// Stops the statement that runs on the other connection (to the same server): this session kills that
  /// session's query, which then ends with an interrupted-query error.
  /// </summary>
  public void Cancel(MySqlConnection connection)
  {
    int thread = connection.GetOpenDriver().Engine.GetThreadId();
    new MySqlCommand("KILL QUERY " + thread.ToString(CultureInfo.InvariantCulture), this).ExecuteNonQuery();
  }

  /// <summary>
  /// Ends the other connection's session on the server (KILL): a statement it runs ends with it.
  /// </summary>
  public void Kill(MySqlConnection connection)
  {
    int thread = connection.GetOpenDriver().Engine.GetThreadId();
    new MySqlCommand("KILL " + thread.ToString(CultureInfo.InvariantCulture), this).ExecuteNonQuery();
  }
}
