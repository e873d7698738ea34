using System.ComponentModel;

/// <summary>
/// This class will allow you to execute a script containing MySQL
/// commands against a database.
/// </summary>
[Designer("JallaRel.MySql.Design.MySqlScriptDesigner, JallaRel.MySql.Design")]
public class MySqlScript : DbScript
{
  /// <summary>
  /// Initializes a new instance of the <see cref="MySqlScript"/> class.
  /// </summary>
  public MySqlScript() : this((string)null, null) { }

  /// <summary>
  /// Initializes a new instance of the <see cref="MySqlScript"/> class.
  /// </summary>
  /// <param name="query">Query to be executed.</param>
  public MySqlScript(string query) : this(query, null) { }

  /// <summary>
  /// Initializes a new instance of the <see cref="MySqlScript"/> class.
  /// </summary>
  /// <param name="query">Query to be executed.</param>
  /// <param name="connection">Connection object to use.</param>
  public MySqlScript(string query, MySqlConnection connection)
    : base(new Tokenizer(query, DialectSettings.acz, DialectSettings.ada, (ParseOptions.ᜀ | ParseOptions.ᜁ | ParseOptions.ᜆ | ParseOptions.BackslashEscapes)))
  {
    Connection = connection;
    ConnectionString = query;
  }

  /// <summary>Sets the connection the script's statements run on.</summary>
  public void SetCommand(MySqlConnection connection)
  {
    Connection = connection;
  }

  protected override void Dispose(bool disposing)
  {
    base.Dispose(disposing);
  }

  /// <summary>
  ///   Gets or sets the connection that the statement executes on.
  /// </summary>
  public new MySqlConnection Connection
  {
    get
    {
      return (MySqlConnection)base.Connection;
    }
    set
    {
      base.Connection = value;
    }
  }

  /// <summary>
  ///   Gets or sets the connection string.
  /// </summary>
  public override string ConnectionString
  {
    get
    {
      return base.ConnectionString;
    }
    set
    {
      base.ConnectionString = value;
    }
  }

  protected override bool TryReadChunk(out SqlStatement statement)
  {
    if (ScriptReader.SourceReader() != null)
      ScriptReader.MarkStart();

    Token lookbackToken = ScriptReader.PeekToken();
    Token currentToken;
    bool prevWasLeftParen = false;

    do
    {
      currentToken = ScriptReader.Next();

      // A chunk ends at a Binary token, at a 1009 token unless the flag below has been set, or at
      // a zero-length 1006 token.
      if (currentToken.Kind == TokenKind.Binary ||
        (currentToken.Column == 1009 && !prevWasLeftParen) ||
        (currentToken.Column == 1006 && currentToken.Start == currentToken.End))
      {
        // Delimiters with no text since the last one yield no statement; the lookback just moves
        // past them.
        if (lookbackToken.End < currentToken.End)
        {
          string s = ScriptReader.SourceReader() != null ? ScriptReader.TextSince(currentToken) : null;
          // A lookback End of 10 and a current End of 25 give offset 10 and length 15.
          statement = new SqlStatement(this, lookbackToken.End,
            currentToken.End - lookbackToken.End, lookbackToken.Line, currentToken.Line, s);
          return true;
        }
        lookbackToken = ScriptReader.PeekToken();
      }
      else
      {
        ScriptReader.Previous();
        Token prevKeyToken = ScriptReader.PeekToken();
        // Once set, the flag stays set for the rest of this call, so later 1009 tokens no longer
        // end the statement. A 3004 token only sets it right after 3003, 3005 or 3006 and when it
        // ends where the lookback token ends.
        prevWasLeftParen = prevWasLeftParen ||
            currentToken.Column == 3001 || currentToken.Column == 3002 ||
          (prevKeyToken.Column == 3003 || prevKeyToken.Column == 3005 || prevKeyToken.Column == 3006)
            && currentToken.Column == 3004 && currentToken.End == lookbackToken.End;
      }
    }
    while (currentToken.Kind != TokenKind.Binary);

    // A Binary token with no new text means no statement is left.
    statement = null;
    return false;
  }
}
