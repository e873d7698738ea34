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
    OmitTokenValue = 128
  }
}
