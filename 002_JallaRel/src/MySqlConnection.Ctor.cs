using System;

public partial class MySqlConnection
{
  public MySqlConnection()
  {
  }

  /// <summary>True while the session talks UTF-8 with the server.</summary>
  internal bool UseUTF8
  {
    get { return IsServerUTF8; }
  }
}
