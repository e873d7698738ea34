#region Using directives

using System.Collections;

#endregion

namespace JallaRel.DbTools.Parser {
/// <summary>
/// The Nonterminal class describes a nonterminal in the LL1 grammar.
/// This class is a part of the grammar description.
/// </summary>
public class Nonterminal {
  /// <summary>
  /// Each entry is an ArrayList of Terminal and Nonterminal objects; an empty list is an empty
  /// alternative.
  /// </summary>
  protected ArrayList rulesList;
  /// <summary>
  /// Used as a set: key and value are the same terminal id.
  /// </summary>
  protected Hashtable reachableTerminals;
  protected string name;
  protected bool hasEmptyRules;

  internal Nonterminal() : base() {
    rulesList = new ArrayList();
    reachableTerminals = new Hashtable();
  }

  internal Nonterminal(string name) : this() {
    this.name=name;
  }

  /// <summary>
  /// Duplicate ids are ignored, so this is safe to call repeatedly during joining.
  /// </summary>
  internal void AddReachableTerminal(int Id) {
    if (!reachableTerminals.ContainsKey(Id))
      reachableTerminals.Add(Id, Id);
  }

  public Hashtable ReachableTerminals {
    get {
      return this.reachableTerminals;
    }
  }

  /// <summary>
  /// Gets or sets whether there are empty rules ({}) in one or more rules of the nonterminal.
  /// </summary>
  public bool HasEmptyRules {
    get {
      return hasEmptyRules;
    }
    set {
      hasEmptyRules = value;
    }
  }

  public string Name {
    get {
      return this.name;
    }
    set {
      name = value;
    }
  }
  public ArrayList RulesList {
    get {
      return this.rulesList;
    }
  }

}
}
