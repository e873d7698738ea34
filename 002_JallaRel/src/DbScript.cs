using System;
using System.ComponentModel;
using System.Data;
using System.IO;

/// <summary>
/// A SQL script run statement by statement on a connection. The text (ConnectionString, as the
/// script classes name it) is cut into statements by the provider's TryReadChunk; Execute runs
/// them in order.
/// </summary>
public abstract class DbScript : Component
{
  private IDbConnection connection;
  private string text;
  private readonly Tokenizer reader;
  private SqlStatementCollection statements;
  internal uint ahg;

  internal DbScript(Tokenizer reader)
  {
    this.reader = reader;
  }

  public IDbConnection Connection
  {
    get { return connection; }
    set { connection = value; }
  }

  /// <summary>The script's text.</summary>
  public virtual string ConnectionString
  {
    get { return text; }
    set
    {
      text = value;
      ahg++;
      statements = null;
      reader.SetSourceText(value ?? string.Empty);
    }
  }

  public string ScriptText
  {
    get { return ConnectionString; }
    set { ConnectionString = value; }
  }

  internal Tokenizer ScriptReader
  {
    get { return reader; }
  }

  /// <summary>Reads the next statement; false at the end of the text.</summary>
  protected abstract bool TryReadChunk(out SqlStatement statement);

  /// <summary>The statements of the text, read once per text.</summary>
  public SqlStatementCollection Statements
  {
    get
    {
      if (statements == null)
      {
        SqlStatementCollection read = new SqlStatementCollection();
        reader.Reset();
        SqlStatement statement;
        while (TryReadChunk(out statement))
          read.Add(statement);
        statements = read;
      }
      return statements;
    }
  }

  /// <summary>Occurs when a statement of the script fails; a handler that sets Ignore goes on with the next one.</summary>
  public event JallaRel.Data.ScriptErrorEventHandler Error;

  /// <summary>Occurs before each statement of the script runs, with its text and its offset in the script.</summary>
  public event JallaRel.Data.ScriptProgressEventHandler Progress;

  /// <summary>Reads the script's text from a reader.</summary>
  public void Open(TextReader reader)
  {
    ScriptText = reader.ReadToEnd();
  }

  /// <summary>Runs every statement of the script in order.</summary>
  public void Execute()
  {
    if (connection == null)
      throw new InvalidOperationException(ResourceText.GetString("ConnectionNotInit"));
    foreach (SqlStatement statement in Statements)
    {
      string sql = statement.CommandText.Trim();
      if (sql.EndsWith(";"))
        sql = sql.Substring(0, sql.Length - 1);
      if (sql.Length == 0)
        continue;
      if (Progress != null)
        Progress(this, new JallaRel.Data.ScriptProgressEventArgs(sql, JallaRel.Common.SqlStatementType.Unknown, statement.StartIndex));
      using (IDbCommand command = connection.CreateCommand())
      {
        command.CommandText = sql;
        try
        {
          command.ExecuteNonQuery();
        }
        catch (Exception e)
        {
          JallaRel.Data.ScriptErrorEventArgs args = new JallaRel.Data.ScriptErrorEventArgs(e, sql);
          args.LineNumber = statement.StartLine;
          if (Error != null)
            Error(this, args);
          if (!args.Ignore)
            throw;
        }
      }
    }
  }

  /// <summary>The connection the statements run on.</summary>
  internal IDbConnection ᜀ()
  {
    return connection;
  }

  /// <summary>A statement's text, cut from the script.</summary>
  internal string ᜁ(SqlStatement statement)
  {
    return text.Substring(statement.StartIndex, statement.EndIndex - statement.StartIndex);
  }
}

public partial class SqlStatement
{
  internal SqlStatement(DbScript script, int start, int length, int startLine, int endLine, string text)
  {
    this.script = script;
    startIndex = start;
    endIndex = start + length;
    this.startLine = startLine;
    this.endLine = endLine;
    this.text = text;
    scriptVersion = script.ahg;
  }
}
