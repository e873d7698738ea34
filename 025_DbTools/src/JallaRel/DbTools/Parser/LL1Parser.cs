#region Using directives

using System;
using System.Collections;

using JallaRel.Common;

using JallaRel.DbTools.CommonRes;

#endregion

namespace JallaRel.DbTools.Parser {
/// <summary>
/// The LL1Parser class is used for LL1 syntax parsing of a text. 
/// It analyzes the source text, using the grammar specification provided by the Grammar property.
/// Grammars define the language syntax, describing language elements
/// by terminal symbols (tokens returned with the lexical analyzer) and nonterminal
/// symbols (nonterminals constructed from terminal symbols or other nonterminals). 
/// It is assumed that the grammar is well-defined and also is a LL1-grammar.
/// </summary>
public abstract class LL1Parser {
  protected ErrorInfo errorInfo;
  protected string inputString;
  private int position;
  /// <summary>
  /// Current recursion depth of AnalyzeNonterminal, checked against MAXNESTING to stop runaway left
  /// recursion.
  /// </summary>
  private int parents=0;
  protected ParsingNode rootNode = null;
  protected string originalString;
  /// <summary>
  /// Memo of nodes already built per symbol and token position, so backtracking reuses earlier
  /// results.
  /// </summary>
  private ParsingNodeTable back;
  protected TokenCollection tokens;

  public abstract Grammar Grammar {
    get;
  }
  
  protected abstract JallaRel.Common.Lexer Lexer {
    get;
  }
  
  /// <summary>
  /// Type Preserved marks "no current token yet"; AnalyzeNonterminal then fetches the next one
  /// itself.
  /// </summary>
  Token epsilonToken = new Token(TokenType.Preserved, 0,0,0,0,0,0);
  const int MAXNESTING = 2000;

  public LL1Parser() : base() {
    tokens = new TokenCollection();
    // originalString is still null here, so the root node only reads text after a parse sets its
    // positions and Text explicitly.
    rootNode = new ParsingNode(null, tokens, this.originalString);
    errorInfo = new ErrorInfo();
    back=new ParsingNodeTable();
  }

  internal ErrorInfo ErrorInformation {
    get {
      return errorInfo;
    }
  }

  // Analyzes an element of the grammar description.
  private bool analyzeSymbol(object symbol, Token token, ref int position, ParsingNode parentitem, ref bool returnempty) {
    
    ParsingNode childitem = new ParsingNode(parentitem, tokens, this.originalString);

    // A node that has already been built for this symbol and position is reused.
    if (back.TryGetNode(ref position, symbol, ref childitem)) {
      parentitem.AddChildItem(childitem);
      return true;
    }
    bool res = false;
    parentitem.StartPosition = position;
    // symbol may be one of: Nonterminal/Terminal
    // 1) symbol is a Nonterminal, then analyze it:
    if (symbol.GetType() == typeof(Nonterminal)) {
      Nonterminal nt = (Nonterminal)symbol;
      int terminalId=Terminal.GetTerminalId(token);
      // Skips the nonterminal early when the lookahead cannot start it, unless some alternative is
      // empty; Id 0 means unknown and is never filtered.
      if (terminalId!=0 && !nt.ReachableTerminals.Contains(terminalId) ) {
        bool b=false;
        if (nt.HasEmptyRules) 
          b=true;
        else {
          for (int i=0; i < nt.RulesList.Count; i++) {
            if (((ArrayList)nt.RulesList[i]).Count==0) {
              b=true;
              break;
            }
          }
        }
        if (!b)
          return false;
      }
      res = AnalyzeNonterminal(nt, token, ref position, childitem, ref returnempty); 
      // A match that consumed nothing adds no node, so empty derivations leave no trace in the
      // tree.
      if (res && !returnempty) {
        // Adding the enclosing nonterminal in the parse tree.
        parentitem.AddChildItem(childitem);
        childitem.StartPosition = parentitem.StartPosition;
        childitem.Name = nt.Name;
        parentitem=childitem;
      }
    }
    // if symbol is a Terminal, then compare:
    else if (symbol.GetType() == typeof(Terminal)) {
      Terminal terminal = symbol as Terminal;
      res = terminal.Compare(ref token);
      if (res) {
        // Adding the terminal symbol in the parse tree.
        ParsingNode terminalnode = childitem;
        terminalnode.StartPosition = parentitem.StartPosition;
        parentitem.AddChildItem(terminalnode);
        terminalnode.Token = token;
        terminalnode.Name = token.Value as string;
        parentitem = terminalnode;
      }
    }
    // Only non-empty matches are memoised and stamped with symbol and end token index.
    if (res && !returnempty) {
      back.AddNode(parentitem);
      parentitem.Symbol = symbol;
      parentitem.EndPosition = position;
    }
    return res;
  }

  /// <summary>
  /// Tokens are lexed on demand and cached; Eof is returned but never stored, so the list holds
  /// only real tokens.
  /// </summary>
  private Token getToken(int position) {
    Token token;
    if (position < tokens.Count) {
      token=tokens[position];
    } 
    else {
      token = this.Lexer.GetNextToken();
      if (token.Type != TokenType.Eof)
        tokens.Add(token);
    }
    return token;
  }


  protected bool AnalyzeNonterminal(Nonterminal nonterminal, Token token, ref int position,
    ParsingNode parentitem, ref bool returnempty) {
    // Every return path from here must decrement parents, or later parses inherit a false depth.
    parents++;
    if (parents > MAXNESTING) {
      throw new ParserException(1, string.Format(ErrorsRes.LL1Parser_NestingOverflow, parents.ToString()));
    }

    int savedposition = position;
    Token savedtoken = token;

    // for true all rules for the nonterminal, token must begin with it
    // in this cycle we test the token what has to begin every rule
    for (int i=0; i < nonterminal.RulesList.Count; i++) {
      
      ArrayList rule = (ArrayList)nonterminal.RulesList[i];
      bool ok = true;
      bool prevsymbolempty = false;
      // Each alternative restarts from the same position and token, and the node is cleared of the
      // previous attempt.
      position = savedposition;
      token = savedtoken;
      parentitem.Clear();
      returnempty=true;
      if (rule.Count==0) {
        // Empty rule.
        returnempty=true;
        parents--;
        return true;
      }
      int currentsymbolposition=position;

      // try one rule by cycle
      for (int s=0; s < rule.Count; s++) {
        // With no current token, the next one is pulled from position+1; an empty previous symbol
        // keeps position where it was.
        if (token.Type == TokenType.Preserved) {
          bool abres=false;
          int olderpos = position;
          if (!prevsymbolempty) {
            currentsymbolposition=position;
          }
          if (!prevsymbolempty)
            position++;
          prevsymbolempty=false;
          Token savedTokenValue = getToken(position);
            // At end of input a remaining nonterminal can still succeed if it derives empty.
            if (savedTokenValue.Type == TokenType.Eof) {
              Nonterminal childNode = rule[s] as Nonterminal;
              if (childNode != null) {
                bool childHasEmptyRule = false;
                if (childNode.HasEmptyRules) {
                  childHasEmptyRule = true;
                }
                else {
                  for (int j = 0; j < childNode.RulesList.Count; j++) {
                    if (((System.Collections.ArrayList)childNode.RulesList[j]).Count == 0) {
                      childHasEmptyRule = true;
                    }
                  }
                }

                // A trailing nullable symbol at end of input accepts the rule at once.
                if (childHasEmptyRule && s == rule.Count - 1) {
                  return true;
                }

                else
                  abres = childHasEmptyRule;
              }
              else {
                abres = false;
              }
            }
            else {
              abres = this.analyzeSymbol(rule[s], savedTokenValue, ref position, parentitem, ref prevsymbolempty);
            }

          if (abres) {
            if (prevsymbolempty) {
              if (s == rule.Count - 1) {
                position = olderpos;
                if (returnempty) {
                  // The rule is empty only if no symbol moved past the starting position.
                  returnempty = (savedposition == currentsymbolposition);
                  position = olderpos = currentsymbolposition;
                }
              }

              else {
                returnempty = true;
              }
            }
            else {
              returnempty = false;
            }
          }
          else {
            ok = false;
            break;
          }
        }
        else {
          prevsymbolempty=false;
          if (analyzeSymbol(rule[s], token, ref position, parentitem, ref prevsymbolempty)) {
            // After the first symbol consumes the passed-in token, later symbols fetch their own.
            token = epsilonToken;
            ok = true;
            if (!prevsymbolempty)
              returnempty=false;
          }
          else {
            ok = false;
            break;
          }
        }
      }
      // if rule is right then return true
      if (ok) {
        parents--;
        return true;
      }
    }
    // there was not nor one rule matching the token
    // symbol 'nonterminal' cound not be analyzed right
    parentitem.Clear();
    parents--;
    returnempty = false;
    // Failure restores the caller's position so the next alternative starts at the same token.
    if (position!=savedposition)
      position=savedposition;
    return (false);
  }

  /// <summary>
  /// Clears the analysis results of earlier text parsing.
  /// </summary>
  public void ClearResults() {
    back.Clear();
    tokens.Clear();
    rootNode.Clear();
    errorInfo.ClearError();
    inputString=null;
    originalString=null;
    parents=0;
  }

  /// <summary>
  /// Parses the specified text using the grammar provided by the Grammar property.
  /// Results of the analysis are held by the root node.
  /// </summary>
  /// <param name="inputText">A code for analysis.</param>
  public bool Parse(string inputText) {
    ClearResults();
    bool res;
    int savedPos=-1;
    // Start position -1 makes the first fetch read token 0.
    this.position = inputText.Length-1;
    // If the grammar has not been loaded.
    if (this.Grammar.Nonterminals.Count==0) {
      return false;
    }
    inputString = inputText;
    originalString=inputString;
    // Lexing runs on upper-cased text, while node text is sliced from originalString with the same
    // offsets.
    inputString = inputString.ToUpper();
    Lexer.Text = inputString;
    bool empty=false;
    res = AnalyzeNonterminal(this.Grammar.Root, epsilonToken, ref savedPos, rootNode, ref empty);
    if (savedPos<0)
      throw new ParserException(1, ErrorsRes.LL1Parser_UnableToParse);

    // savedPos is the index of the last consumed token.
    rootNode.EndPosition = tokens[savedPos].EndPosition;
    if (!res) {
      string error=null;
      if (savedPos>0 && savedPos<tokens.Count)
        error=string.Format(ErrorsRes.LL1Parser_ErrorNear, tokens[savedPos].Value.ToString());
      throw new ParserException(1, error+"\n" + ErrorsRes.LL1Parser_UnableToParse);
    }
    // Checking whether there is uncompleted code.
    savedPos=tokens[savedPos].EndPosition;
    if (savedPos< originalString.Length) {
      string leftstring=originalString.Substring(savedPos, originalString.Length-savedPos);
      JallaRel.Common.Lexer lexer = new JallaRel.Common.Lexer(leftstring, LexerBehavior.SkipComments | LexerBehavior.SkipWhitespaces);
      Token token = lexer.GetNextToken();
      if (token.Type != TokenType.Eof) {
        throw new ParserException(1, String.Format(ErrorsRes.LL1Parser_ErrorNear, leftstring));
      }
    }
    // Analysis of parse tree (e.g. for TSQL).
    AnalyzeParsingTree();
    return res;
  }

  protected void ClearParsingResults() {
    rootNode.Clear();
    errorInfo.ClearError();
  }

  /// <summary>
  /// Runs only after a successful full parse; subclasses inspect rootNode here.
  /// </summary>
  protected virtual void AnalyzeParsingTree() {}

}
}
