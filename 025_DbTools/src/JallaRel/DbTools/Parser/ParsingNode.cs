#region Using directives

using System;

using JallaRel.Common;
using JallaRel.DbTools.Parser;
using JallaRel.DbTools.Utils;

#endregion

namespace JallaRel.DbTools.Parser {
/// <summary>
/// The ParsingNode class holds a value of a grammar element from the parsed string
/// and also provides a list of tokens in this element. 
/// </summary>
public class ParsingNode{

  /// <summary>
  /// Child nodes are owned by this node; Copy shares the source list rather than duplicating it.
  /// </summary>
  private ParsingNodeCollection childItemList=new ParsingNodeCollection();
  private ParsingNode parentItem = null;
  private int startPosition = 0;
  private int endPosition = 0;
  private string text = "";
  private string name = "";
  private object symbol=null;
  
  /// <summary>
  /// Token.Empty until the parser assigns the matched token to a terminal node.
  /// </summary>
  Token token = Token.Empty;
  string originalString;
  TokenCollection tokens;

  public ParsingNode(ParsingNode parent, TokenCollection tokens, string originalString) {
    this.tokens = tokens;
    this.originalString = originalString;
    parentItem = parent;
    this.childItemList = new ParsingNodeCollection();
  }

  internal Token Token {
    get { return this.token; }
    set { this.token = value; }
  }

  /// <summary>
  /// Copies the content of the node from the specified object.
  /// </summary>
  public void Copy(ParsingNode source) {
    // The child list is shared by reference after this, so clearing either node empties both.
    this.symbol=source.Symbol;
    this.startPosition=source.StartPosition;
    this.endPosition=source.EndPosition;
    this.text=source.Text;
    this.name=source.Name;
    this.childItemList=source.ChildItemList;
  }
  
  /// <summary>
  /// Adds a new node to the list of child nodes.
  /// </summary>
  /// <param name="childitem">New node to add to the list.</param>
  public void AddChildItem(ParsingNode childitem) {
    this.childItemList.Add(childitem);
  }

  public ParsingNodeCollection ChildItemList {
    get {
      return childItemList;
    }
  }

  /// <summary>
  /// The symbol (nonterminal or terminal) of the node.
  /// </summary>
  public object Symbol {
    get {
      return symbol;
    }
    set {
      symbol=value;
    }
  }

  public int StartPosition {
    get {
      return this.startPosition;
    }
    set {
      this.startPosition = value;
    }
  }

  public int EndPosition {
    get {
      return this.endPosition;
    }
    set {
      this.endPosition = value;
    }
  }

  public string Text {
    get {
      // Text is computed lazily once and cached; an empty or cleared value triggers recomputation
      // from the token range.
      if (MiscUtils.IsEmpty(this.text)) {
        // StartPosition and EndPosition are token indexes, not character offsets; TokenCollection
        // clamps indexes past the end to the last token.
        int start = tokens[StartPosition].StartPosition;
        int end = tokens[EndPosition].EndPosition;
        this.text = originalString.Substring(start, end-start);
      }
      return this.text;
    }
    set {
      this.text = value;
    }
  }

  /// <summary>
  /// The name of the enclosing nonterminal or 
  /// lexer symbol (token type value for terminals).
  /// </summary>
  public string Name {
    get {
      return name;
    }
    set {
      name = value;
    }
  }

  public ParsingNode ParentItem {
    get {
      return this.parentItem;
    }
  }

  /// <summary>
  /// Also overwrites the cached Text with the unescaped substring, while the returned value has
  /// grave accents removed.
  /// </summary>
  internal string ExtractText(string inputString, TokenCollection tokens) {
    int start = tokens[this.StartPosition].StartPosition;
    int end = tokens[this.EndPosition].EndPosition;
    text = inputString.Substring(start, end-start);
    // remove grave accent '`' escape symbol.
    return text.Replace("`","");
  }

  /// <summary>
  /// Clears the results of the node analyzing.
  /// </summary>
  public void Clear() {
    // Leaves the parent link, token list and source string untouched so the node can be refilled.
    this.childItemList.Clear();
    this.symbol=null;
    this.startPosition=0;
    this.endPosition=0;
    this.text="";
    this.name="";
  }

}
}
