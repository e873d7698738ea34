namespace JallaRel.Common
{
  #region Using directives

  using System;

  #endregion

  /// <summary>
  /// Each value is a separate bit, so options combine with |. For example, OmitBlank | OmitComment
  /// is 3.
  /// </summary>
  [Flags]
  internal enum LexerBehavior
  {
    OmitBlank = 1,
    OmitComment = 2,
    QuotedString = 4,
    QuotedIdent = 8,
    UpperedIdent = 16,
    LoweredIdent = 32,
    HandleEscaping = 64,
    OmitTokenValue = 128,
    // The names the PostgreSQL provider's lexer (042) uses; KeepText keeps the text read from a reader.
    SkipWhiteSpace = OmitBlank,
    SkipComments = OmitComment,
    KeepText = 256
  }
}
