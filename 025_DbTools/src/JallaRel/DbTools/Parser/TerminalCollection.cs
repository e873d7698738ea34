#region Using directives

using System.Collections;

#endregion

namespace JallaRel.DbTools.Parser {
/// <summary>
/// The TerminalCollection class encapsulates generic functionality for a collection of Terminal objects.
/// This class is a part of the grammar description.
/// </summary>
public class TerminalCollection : CollectionBase {

  /// <summary>
  /// Initializes a new instance of the TerminalCollection class.
  /// </summary>
  public TerminalCollection() {
  }

  public void Add(Terminal terminal) {
    List.Add(terminal);
  }

  public void Remove(Terminal terminal) {
    List.Remove(terminal);
  }

  /// <summary>
  /// Gets the terminal with the specified identifier.
  /// </summary>
  public Terminal this[int Id] {
    get {
      // If several terminals share an Id, the first added wins.
      for (int i=0; i<List.Count; i++) {
        Terminal t = (Terminal)List[i];
        if (t.Id == Id) return t;
      }
      return null;
    }
  }

}
}
