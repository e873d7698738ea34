#region Using directives

using System;

#endregion

namespace JallaRel.DbTools.Parser {
/// <summary>Describes the exceptions that may occur while initializing and using the LL1Parser object.</summary>
/// <remarks>The ParserException exceptions also may occur while loading or analyzing grammar.</remarks>
public class ParserException : SystemException {
  private int position;

  /// <summary>
  /// Position is an offset in the parsed text; the parser always passes 1 here.
  /// </summary>
  internal ParserException(int position, string message) : base(message) {
    this.position=position;
  }

  /// <summary>Position in the text in which the error occurred.</summary>
  public int Position {
    get {
      return position;
    }
  }
}
}
