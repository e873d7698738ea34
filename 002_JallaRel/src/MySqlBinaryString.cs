using System.Text;

/// <summary>
/// A value's bytes as the server sent them (a SHOW CREATE text), read as text in the encoding set
/// on it: the schema dump sets UTF-8 for a Unicode connection.
/// </summary>
public class MySqlBinaryString
{
  private readonly byte[] bytes;
  private Encoding encoding = Encoding.Default;

  public MySqlBinaryString(byte[] bytes)
  {
    this.bytes = bytes;
  }

  public void SetEncoding(Encoding encoding)
  {
    this.encoding = encoding;
  }

  public override string ToString()
  {
    return encoding.GetString(bytes);
  }
}
