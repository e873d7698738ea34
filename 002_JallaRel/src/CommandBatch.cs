using System;
using System.Collections;
using System.Data;
using System.Text;
using JallaRel.MySql;

/// <summary>
/// The statements of one command run, read one at a time from the command text (split on ';'
/// outside quotes and comments). Parameters stand in the text as ":name" or '?'. Sent as text,
/// a statement carries its parameter values as literals; prepared, they become '?' and the names
/// are handed back in order for binding.
/// </summary>
internal class CommandBatch
{
  private readonly MySqlCommand command;
  private readonly string sql;
  private readonly bool prepare;
  private readonly ArrayList statements = new ArrayList();
  private readonly string message;
  private int next;
  private int position;

  private struct Piece
  {
    public int Start;
    public int End;
  }

  public CommandBatch(MySqlCommand command, bool prepare, int bufferReadSize, int rowsToSkip, out bool hasSetStatement)
  {
    this.command = command;
    this.prepare = prepare;
    sql = command.CommandType == CommandType.StoredProcedure ? command.GetCommandText(command.CommandText) : command.CommandText;
    Split();
    hasSetStatement = statements.Count > 0 && FirstWord((Piece)statements[0]) == "SET";
  }

  /// <summary>A cancel request: MakeWork stops the statement running on the command's connection.</summary>
  public CommandBatch(MySqlCommand command, string message)
  {
    this.command = command;
    this.message = message;
  }

  /// <summary>The text of the run; CurrentSql cuts the current statement from it.</summary>
  public string Handle
  {
    get { return sql; }
  }

  public MySqlCommand Command
  {
    get { return command; }
  }

  public int StatementCount
  {
    get { return statements.Count; }
  }

  /// <summary>
  /// Sends the cancel request over a second session, so the statement running on the command's
  /// own session stops with an interrupted-query error.
  /// </summary>
  public void MakeWork()
  {
    MySqlConnection connection = command.Connection;
    int thread = connection.GetOpenDriver().Engine.GetThreadId();
    MySqlConnection killer = (MySqlConnection)connection.Clone();
    try
    {
      killer.Open();
      MySqlCommand kill = new MySqlCommand(message + " " + thread.ToString(System.Globalization.CultureInfo.InvariantCulture), killer);
      kill.ExecuteNonQuery();
    }
    finally
    {
      killer.Close();
    }
  }

  private void Split()
  {
    int start = 0;
    int i = 0;
    bool routine = StartsRoutine(sql);
    while (i < sql.Length)
    {
      char c = sql[i];
      if (c == '\'' || c == '"' || c == '`')
        i = SkipQuoted(i, c);
      else if (c == '#' || (c == '-' && i + 2 < sql.Length && sql[i + 1] == '-' && char.IsWhiteSpace(sql[i + 2])))
        i = SkipTo(i, "\n");
      else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
        i = SkipTo(i + 2, "*/");
      else if (c == ';' && !routine)
      {
        Add(start, i);
        start = i + 1;
        i++;
        routine = StartsRoutine(sql.Substring(start));
      }
      else
        i++;
    }
    Add(start, sql.Length);
  }

  // A routine body (CREATE PROCEDURE ... BEGIN ... END) keeps its inner ';' and is one statement.
  private static bool StartsRoutine(string text)
  {
    string upper = text.TrimStart().ToUpperInvariant();
    return upper.StartsWith("CREATE") && System.Text.RegularExpressions.Regex.IsMatch(upper, @"\sBEGIN\b") &&
      (upper.IndexOf("PROCEDURE") > 0 || upper.IndexOf("FUNCTION") > 0 || upper.IndexOf("TRIGGER") > 0 || upper.IndexOf("EVENT") > 0);
  }

  private void Add(int start, int end)
  {
    if (sql.Substring(start, end - start).Trim().Length == 0)
      return;
    Piece piece = new Piece();
    piece.Start = start;
    piece.End = end;
    statements.Add(piece);
  }

  private int SkipQuoted(int i, char quote)
  {
    i++;
    while (i < sql.Length)
    {
      if (sql[i] == '\\' && quote != '`')
        i += 2;
      else if (sql[i] == quote)
      {
        if (i + 1 < sql.Length && sql[i + 1] == quote)
          i += 2;
        else
          return i + 1;
      }
      else
        i++;
    }
    return i;
  }

  private int SkipTo(int i, string end)
  {
    int found = sql.IndexOf(end, i, StringComparison.Ordinal);
    return found < 0 ? sql.Length : found + end.Length;
  }

  private string FirstWord(Piece piece)
  {
    string text = sql.Substring(piece.Start, piece.End - piece.Start).TrimStart();
    int end = 0;
    while (end < text.Length && char.IsLetter(text[end]))
      end++;
    return text.Substring(0, end).ToUpperInvariant();
  }

  /// <summary>Offset in the text just past the statement last read.</summary>
  public int GetPosition()
  {
    return position;
  }

  /// <summary>Starts reading the statements again from the first.</summary>
  public void ClearBuffer()
  {
    next = 0;
    position = 0;
  }

  /// <summary>
  /// The next statement as bytes (null after the last), the number of its parameters and their
  /// names in order; skipNext tells that it may return several results (a CALL).
  /// </summary>
  public byte[] GetQueryStatement(out int parameters, out ArrayList paramNames, out bool skipNext)
  {
    parameters = 0;
    paramNames = new ArrayList();
    skipNext = false;
    if (next >= statements.Count)
      return null;
    Piece piece = (Piece)statements[next++];
    position = piece.End < sql.Length ? piece.End + 1 : piece.End;
    skipNext = FirstWord(piece) == "CALL";
    string text = Substitute(piece, paramNames);
    parameters = paramNames.Count;
    return command.Encoding.GetBytes(text);
  }

  // Replaces ":name" and '?' outside quotes and comments by the values (text) or by '?' (prepared).
  private string Substitute(Piece piece, ArrayList names)
  {
    StringBuilder result = new StringBuilder();
    int i = piece.Start;
    int copied = i;
    int positional = 0;
    while (i < piece.End)
    {
      char c = sql[i];
      if (c == '\'' || c == '"' || c == '`')
        i = Math.Min(SkipQuoted(i, c), piece.End);
      else if (c == '#' || (c == '-' && i + 2 < piece.End && sql[i + 1] == '-' && char.IsWhiteSpace(sql[i + 2])))
        i = Math.Min(SkipTo(i, "\n"), piece.End);
      else if (c == '/' && i + 1 < piece.End && sql[i + 1] == '*')
        i = Math.Min(SkipTo(i + 2, "*/"), piece.End);
      else if ((c == ':' && i + 1 < piece.End && IsNameChar(sql[i + 1]) && (i == 0 || sql[i - 1] != ':')) || c == '?')
      {
        int end = i + 1;
        while (c == ':' && end < piece.End && IsNameChar(sql[end]))
          end++;
        string name = c == '?' ? null : sql.Substring(i + 1, end - i - 1);
        MySqlParameter parameter = Find(name, positional);
        if (c == '?')
          positional++;
        result.Append(sql, copied, i - copied);
        names.Add(parameter.ParameterName);
        result.Append(prepare ? "?" : parameter.ToSqlLiteral());
        i = copied = end;
      }
      else
        i++;
    }
    result.Append(sql, copied, piece.End - copied);
    return result.ToString();
  }

  private static bool IsNameChar(char c)
  {
    return char.IsLetterOrDigit(c) || c == '_' || c == '$';
  }

  private MySqlParameter Find(string name, int positional)
  {
    ParameterCollection parameters = command.Parameters;
    if (name == null)
    {
      if (positional >= parameters.Count)
        throw new InvalidOperationException(ResourceText.GetString("NotAllParametersBound"));
      return parameters[positional];
    }
    int index = parameters.IndexOf(name);
    if (index < 0)
      throw new InvalidOperationException(ResourceText.Format("ParameterNotFound") + ": " + name);
    return parameters[index];
  }
}
