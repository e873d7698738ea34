#region Using directives

using System;
using System.Collections;

#endregion

using JallaRel.Common;

namespace JallaRel.DbTools.Parser {

/// <summary>
/// The TokenCollection class is used in the LL1Parser class, it contains
/// the list of tokens returned with the lexical analyzer.
/// </summary>
public class TokenCollection : CollectionBase {

  /// <summary>
  /// Initializes a new instance of the TokenCollection class.
  /// </summary>
  public TokenCollection() {
  }

	public void Add(Token token) {
		List.Add(token);
  }

  public void Remove(Token token) {
    List.Remove(token);
  }

  /// <summary>
  /// Gets or sets a token at the specified index.
  /// </summary>
  public Token this[int index] {
    get {
      // Indexes at or past the end return the last token, letting callers read one step ahead
      // safely; an empty collection throws here.
      if (index >= List.Count)
        return (Token)List[List.Count-1];
        else
        return (Token)List[index];
    }
    set {
      Token token = (Token)value;
      List[index] = token;
    }
  }
}
}
