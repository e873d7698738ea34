#region Using directives

using System;
using System.Collections;

#endregion

namespace JallaRel.DbTools.Parser {

/// <summary>
/// Contains a list of parsing nodes.
/// </summary>
public class ParsingNodeCollection : System.Collections.CollectionBase {

  /// <summary>
  /// Adds a specified node to the list.
  /// </summary>
  public void Add(ParsingNode childitem)
  {
    this.List.Add(childitem);
  }

  public void Remove(Object ParsingNode)
  {
    this.List.Remove(ParsingNode);
  }

  public bool Contains(ParsingNode item) {
    return List.Contains(item);
  }

  public ParsingNode this[int index]  
  {
    get  
    {
      return (ParsingNode)this.List[index];
    }
  }

  /// <summary>
  /// Returns the first child whose Symbol equals the key, or null; a null key throws since Equals
  /// is called on it.
  /// </summary>
  public ParsingNode this[object symbol]  
  {
    get  
    {
      // Linear scan, so lookup cost grows with the number of children.
      for (int i=0; i<List.Count; i++)
        if (symbol.Equals(this[i].Symbol)) return this[i];
      return null;
    }
  }

}
}
