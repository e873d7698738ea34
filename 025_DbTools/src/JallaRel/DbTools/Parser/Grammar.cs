#region Using directives

using System;
using System.Collections;
using System.IO;

using JallaRel.Common;

using JallaRel.DbTools.Parser;
using JallaRel.DbTools.CommonRes;

#endregion

namespace JallaRel.DbTools.Parser {
/// <summary>
/// Represents the LL1-grammar description.
/// </summary>
/// <remarks>
/// The class gets grammar code from a file or a stream which contains the grammar description in special notation
/// with two special symbols: ':' denotes operator 'is derived from'
/// and '|' denotes alternative operator 'or'.
/// </remarks>
public class Grammar {

  /// <summary>
  /// Ids 1 to 4 tag grammar punctuation; maxTokenId starts after them so grammar terminals never
  /// collide.
  /// </summary>
  private const int DelimiterId =1;  // = ';'
  private const int Delimiter1Id=2; // = '\|'
  private const int Delimiter2Id=3; // = '|'
  private const int EqualId   = 4;  // = ':'
  private const int Concatenation = 5; 
  private int maxTokenId = 5; // = Concatenation
  private Hashtable keywordsHashtable = new Hashtable();
  private Hashtable symbolsHashtable = new Hashtable();
  private NonterminalCollection nonterminalsList = new NonterminalCollection();
  private TerminalCollection terminalsList = new TerminalCollection();
  private Nonterminal rootSymbol;

  /// <summary>
  /// Shared static lexer, so concurrent grammar loads would overwrite each other's text.
  /// </summary>
  private static Lexer lexer;
  
  static Grammar() {
    Hashtable symbolHash = new Hashtable();
    Hashtable special = new Hashtable();
    special.Add("\\|", Grammar.Delimiter1Id);
    special.Add("|", Grammar.Delimiter2Id);
    special.Add(":", Grammar.EqualId);
    special.Add(";", Grammar.DelimiterId);
    
    lexer = new Lexer("", special, symbolHash, LexerBehavior.ExtractKeyword | LexerBehavior.SkipComments | LexerBehavior.SkipWhitespaces);
    lexer.CommentBegin = "/*";
    lexer.CommentEnd = "*/";
    lexer.InlineComments = new string[] {"//"};
    lexer.StringQuote = "'\"";
  }
  
  /// <summary>
  /// Initializes a new instance of the Grammar class specified by the fileName.
  /// </summary>
  /// <param name="fileName">The name of the file to analyze.</param>
  public Grammar(string fileName) {
    Load(fileName);
  }
  /// <summary>
  /// Initializes a new instance of the Grammar class specified by the Stream.
  /// </summary>
  /// <param name="stream">The file stream to load.</param>
  public Grammar(Stream stream) {
    Load(stream);
  }

  /// <summary>
  /// Contains the list in which reserved keywords are stored
  /// after the lexical analysis.
  /// </summary>
  public Hashtable LexerKeywords {
    get {return this.keywordsHashtable;}
  }
  /// <summary>
  /// Contains the list in which all non-alphanumeric
  /// tokens are stored after the lexical analysis.
  /// </summary>
  public Hashtable LexerSymbols {
    get {return this.symbolsHashtable;}
  }

  /// <summary>
  /// Contains a collection of Nonterminals in the grammar.
  /// </summary>
  public NonterminalCollection Nonterminals {
    get {return this.nonterminalsList;}
  }

  /// <summary>
  /// Contains a nonterminal, the expression derivation of which is the root of parse tree.
  /// </summary>
  public Nonterminal Root {
    get {return this.rootSymbol;}
  }

  /// <summary>
  /// Contains a collection of Terminals in the grammar.
  /// </summary>
  public TerminalCollection Terminals {
    get {return this.terminalsList;}
  }

  /// <summary>
  /// Removes all loaded grammar rules.
  /// </summary>
  public void Clear() {
    maxTokenId = 5;
    keywordsHashtable.Clear();
    symbolsHashtable.Clear();
    nonterminalsList.Clear();
    terminalsList.Clear();
  }

  /// <summary>
  /// Loads grammar from a file.
  /// </summary>
  /// <param name="fileName">The file name.</param>
  public void Load(string fileName) {
    if (!File.Exists(fileName))
      throw new FileNotFoundException(string.Format(ErrorsRes.Grammar_FileNotFound, fileName));
      
    FileStream fileReader = new FileStream(fileName, FileMode.Open, FileAccess.Read);
    try {
        Load(fileReader);
    }
    finally {
        fileReader.Close();
    }
  }

  /// <summary>
  /// Loads grammar from a stream.
  /// </summary>
  public void Load(Stream stream) {
    StreamReader fileReader = new StreamReader(stream);
    string text = fileReader.ReadToEnd();
    // Clearing happens only after the whole stream is read, so a read failure keeps the previous
    // grammar.
    Clear();
    Parse(text);
    // Basic terminals go in after parsing so user terminals take ids from 5 upward first.
    AddBasicTerminals();
    // Reachable terminals are computed last, once all rules and basic rules exist.
    JoinSymbols();
  }

  private void Parse(string gram) {
    lexer.Text=gram;
    Token token = lexer.GetNextToken();
    ArrayList list = null;
    Nonterminal lastNT = null;
    while (token.Type!=TokenType.Eof) {
      // One token of lookahead tells a rule head (name followed by ':') from a reference in a rule
      // body.
      Token nextToken = lexer.GetNextToken();
      switch (token.Type) {
        case TokenType.Identifier:
          string str = token.Value as string;
          Nonterminal nt=this.nonterminalsList.Add(str, lastNT);
          if (nextToken.Id == Grammar.EqualId) {
            lastNT = nt;
          }
          else {
            if (list != null) {
              list.Add(nt);
            }
          }
          break;
        case TokenType.Symbol:
          // ':' and '|' each open a new alternative for the current nonterminal; ';' and others
          // are ignored.
          if (token.Id!=Grammar.EqualId && token.Id!=Grammar.Delimiter2Id)
            break;
          list = new ArrayList();
          lastNT.RulesList.Add(list);
          break;
        case TokenType.String:
          string symbol=token.Value as string;
          bool isString=false;
          // A terminal written in quotes counts as a string, which lets '_' appear in keywords.
          if (lexer.StringQuote.IndexOf(gram[token.StartPosition]) >= 0)
            isString=true;
          list.Add(CreateTerminal(symbol,isString));
          break;
      }
      token=nextToken;
    }
    for (int i=0; i<this.nonterminalsList.Count; i++) {
      // The first nonterminal in the file becomes the root, including one first seen as a
      // reference.
      this.rootSymbol = (Nonterminal)this.nonterminalsList[i];
      if (this.rootSymbol!=null && this.rootSymbol.GetType()==typeof(Nonterminal))
        break;
    }
  }

  private Terminal CreateTerminal(string str, bool isString) {
    // Removing of backslash '\' escape symbol.
    int Pos;
    // After a removal the loop still advances, so the character right after a backslash is kept
    // even if it is another backslash.
    for (Pos = 0; Pos < str.Length; Pos++) {
      if (str[Pos] == '\\') {
        str = str.Remove(Pos, 1);
      }
    }
    // Terminals made of letters and digits are keywords, anything else is a symbol; ids come from
    // one shared counter.
    bool keyword=true;
    for (Pos = 0; Pos < str.Length; Pos++) {
      if (!char.IsLetterOrDigit(str[Pos])) {
        if (!isString || str[Pos] != '_' ) {
          keyword = false;
          break;
        }
      }
    }
    Hashtable hashTable;
    int terminalType;
    if (keyword) {
      hashTable = this.keywordsHashtable;
      terminalType = (int)TokenType.Keyword;
    }
    else {
      hashTable = this.symbolsHashtable;
      terminalType = (int)TokenType.Symbol;
    }
    int terminalId;
    if (!hashTable.ContainsKey(str)) {
      // Example: with maxTokenId 5, the first new terminal gets id 5 and the counter becomes 6.
      hashTable.Add(str, maxTokenId++);
      terminalId = (int)hashTable[str];
      Terminal terminal = new Terminal(terminalId, (TokenType)terminalType);
      this.terminalsList.Add(terminal);
    }
    else {
      terminalId = (int)hashTable[str];
    }
    return this.terminalsList[terminalId];
  }

  private void AddBasicTerminals() {
    Terminal charterm = new Terminal(Terminal.CharId, TokenType.Char);
    Terminal identterm = new Terminal(Terminal.IdentifierId, TokenType.Identifier);
    Terminal numberterm = new Terminal(Terminal.NumberId, TokenType.Number);
    Terminal stringterm = new Terminal(Terminal.StringId, TokenType.String);
    terminalsList.Add(charterm);
    terminalsList.Add(identterm);
    terminalsList.Add(numberterm);
    terminalsList.Add(stringterm);
    // Lowercase names "char", "identifier", "number" and "string" get a rule matching the basic
    // token class.
    Nonterminal nt = nonterminalsList["char"];
    if (nt!=null) {
      ArrayList rule = new ArrayList();
      rule.Add(charterm);
      nt.RulesList.Add(rule);
    }
    nt = nonterminalsList["identifier"];
    if (nt!=null) {
      ArrayList rule = new ArrayList();
      rule.Add(identterm);
      nt.RulesList.Add(rule);
    }
    nt = nonterminalsList["number"];
    if (nt!=null) {
      ArrayList rule = new ArrayList();
      rule.Add(numberterm);
      nt.RulesList.Add(rule);
    }
    nt = nonterminalsList["string"];
    if (nt!=null) {
      ArrayList rule = new ArrayList();
      rule.Add(stringterm);
      nt.RulesList.Add(rule);
    }
  }

  private void JoinSymbols() {
    for (int i=0; i<this.nonterminalsList.Count; i++) {
      // Only nonterminals not yet joined are processed; recursion fills others on the way.
      if (this.nonterminalsList[i].ReachableTerminals.Count==0) {
        bool childHasEmptyRules;
        JoinSymbol(this.nonterminalsList[i], out childHasEmptyRules);
      }
    }
  }

  // This method recursively joins all rules for a specific nonterminal.
  private void JoinSymbol(Nonterminal nonTerminal, out bool hasEmptyRules) { // nonTerminal: current
    hasEmptyRules=false;
    // A nonterminal already holding terminals is skipped, which stops infinite recursion on
    // cycles.
    bool NTwasEmpty = (nonTerminal.ReachableTerminals.Count==0);
    for (int i=0; i<nonTerminal.RulesList.Count; i++) {
      ArrayList rule = nonTerminal.RulesList[i] as ArrayList;
      if (rule.Count>0) {
        if (NTwasEmpty) {
          int s = 0;
          bool hasEmpty=true;
          bool ntHasEmptyRules=false;
          do {
            Terminal terminal = rule[s] as Terminal;
            if (terminal!=null) { // If rule symbol is a terminal, then add it.
              nonTerminal.AddReachableTerminal(terminal.Id);
              hasEmpty=false;
              break;
            }
            Nonterminal nt= (Nonterminal)rule[s];
            // Direct self-reference is skipped to avoid recursion on left-recursive rules.
            if (nt!=nonTerminal) {
              JoinSymbol(nt, out ntHasEmptyRules);
              if (!ntHasEmptyRules) // addTerminals
                hasEmpty=false;
              IDictionaryEnumerator enumerator = nt.ReachableTerminals.GetEnumerator();
              while(enumerator.MoveNext()) {
                int terminalId = (int)((DictionaryEntry)enumerator.Current).Key;
                nonTerminal.AddReachableTerminal(terminalId);
              }
            }
            s++;
          } while (ntHasEmptyRules && s<rule.Count);
          if (hasEmpty) {
            nonTerminal.HasEmptyRules=true;
            hasEmptyRules=true;
          }
        }
      }
      else {
        hasEmptyRules=true; // Empty rule exists.
      }
    }
  }
}
}
