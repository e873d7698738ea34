#region Using directives

using System;

#endregion

using JallaRel.Common;

namespace JallaRel.DbTools.Parser {
/// <summary>
/// The Terminal class describes a terminal in the LL1 grammar.
/// This class is a part of the grammar description.
/// </summary>
public class Terminal {
  /// <summary>
  /// Ids 0 and 2 to 4 are reserved for the basic token classes; grammar keywords and symbols get
  /// ids from 5 upward.
  /// </summary>
  public const int CharId = 0;
  /// <summary>
  /// Identifier of the lexer token of the identifier type.
  /// </summary>
  public const int IdentifierId = 2;
  /// <summary>
  /// Identifier of the lexer token of the number type.
  /// </summary>
  public const int NumberId = 3;
  /// <summary>
  /// Identifier of the lexer token of the string type.
  /// </summary>
  public const int StringId = 4;

  private int id;
  private TokenType tokenType;

  public Terminal(int terminalId, TokenType tokenType) {
    id = terminalId;
    this.tokenType = tokenType;
  }

  /// <summary>
  /// A token with Id 0 carries no grammar id, so it maps to its basic class id; any other type
  /// falls through and returns 0.
  /// </summary>
  public static int GetTerminalId(Token token) {
    if (token.Id == 0) {
      if (token.Type == TokenType.Identifier) return Terminal.IdentifierId;
      else if (token.Type == TokenType.Char) return Terminal.CharId;
      else if (token.Type == TokenType.Number) return Terminal.NumberId;
      else if (token.Type == TokenType.String) return Terminal.StringId;
    }
    return token.Id;
  }

  public bool Compare(ref Token token) {
    // Basic terminals match by token type only, every other terminal by exact token Id.
    switch (id) {
    case CharId: return (token.Type == TokenType.Char);
    case IdentifierId: return token.Type == TokenType.Identifier;
    case NumberId: return token.Type == TokenType.Number;
    case StringId: return token.Type == TokenType.String;
    default:
      return (id == token.Id);
    }
  }

  public int Id {
    get {
      return id;
    }
  }

  public TokenType TokenType {
    get {
      return tokenType;
    }
  }
}
}
