public partial class MySqlConnection
{
  /// <summary>
  /// The version of this client library (the provider's assembly), as the tools' script headers name it.
  /// </summary>
  public string ClientVersion
  {
    get { return typeof(MySqlConnection).Assembly.GetName().Version.ToString(); }
  }
}
