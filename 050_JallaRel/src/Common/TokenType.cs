namespace JallaRel.Common
{
  /// <summary>
  /// No explicit values, so each member's number follows declaration order.
  /// </summary>
  internal enum TokenType
  {
    Char,
    Symbol,
    Keyword,
    Identifier,
    Number,
    String,
    Blank,
    Comment,
    Begin,
    End,
    Undefined,
    // The names the PostgreSQL provider's lexer (042) gives its kinds.
    EOF,
    Special,
    Delimiter,
    Digit = Number,
    Space = Blank
  }
}
