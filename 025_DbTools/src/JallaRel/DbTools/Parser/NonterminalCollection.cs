#region Using directives

using System.Collections;

#endregion

namespace JallaRel.DbTools.Parser {
/// <summary>
/// The NonterminalCollection class encapsulates generic functionality
/// for a collection of Nonterminal objects.
/// This class is a part of the grammar description.
/// </summary>
public class NonterminalCollection : CollectionBase {

  /// <summary>
  /// Initializes a new instance of the NonterminalCollection class.
  /// </summary>
  public NonterminalCollection() {
  }

  /// <summary>
  /// Returns the existing nonterminal of that name if present, so repeated references to one name
  /// share one object; parentNonT is not used.
  /// </summary>
  public Nonterminal Add(string token, Nonterminal parentNonT) {
    Nonterminal nt = this[token];
    if (nt == null) {
      nt = new Nonterminal(token);
      List.Add(nt);
    }
    return nt;
  }

  public void Add(Nonterminal nonterminal) {
    List.Add(nonterminal);
  }

  public void Remove(Nonterminal nonterminal) {
    List.Remove(nonterminal);
  }

  public Nonterminal this[string token] {
    get {
      Nonterminal nt=null;
      for (int i=0; i<this.Count; i++) {
        nt = (Nonterminal)List[i];
        // Names compare case-sensitively and ordinally by culture rules of string.Compare.
        if (string.Compare(nt.Name, token)==0)
          return nt;
      }
      return null;
    }
  }

  /// <summary>
  /// Gets or sets an element at the specified index.
  /// </summary>
  public Nonterminal this[int index] {
    get {
      return (Nonterminal)List[index];
    }
    set {
      List[index] = value;
    }
  }

}
}
