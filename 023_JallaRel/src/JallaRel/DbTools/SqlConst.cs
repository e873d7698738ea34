namespace JallaRel.DbTools
{
  /// <summary>
  /// The token ids the completion's caret scan (CodeCompletionInfo) names: the lexer's identifier and whitespace kinds
  /// and the ids SqlKeywords gives the brackets, the comma and the dot.
  /// </summary>
  internal class SqlConst
  {
    public const int Identifier = 1;
    public const int Space = 5;
    public const int LeftBracket = 100;
    public const int RightBracket = 101;
    public const int Comma = 103;
    public const int Dot = 104;
  }
}
