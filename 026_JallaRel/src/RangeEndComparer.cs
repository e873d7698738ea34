using System;
using System.Collections;
using System.Drawing;
using VelneNo.Syntax;

/// <summary>
/// Compares a syntax node's range end with a Point; nodes ending before the point compare as less, and
/// the last node not ending before it is remembered.
/// </summary>
internal class RangeEndComparer : IComparer {
  private int lastIndex=-1;
  public int Compare(object x, object y) {
    ISyntaxNode syntaxNode = x as ISyntaxNode;
    Point nodeEnd = syntaxNode.Range.EndPoint;
    Point position = (Point)y;
    int result = (nodeEnd.Y < position.Y)
      || (nodeEnd.Y == position.Y && nodeEnd.X < position.X) ?
      -1 :
      ((nodeEnd.Y != position.Y) ?
      (nodeEnd.Y - position.Y) :
      (nodeEnd.X - position.X)
      );
    if(result>=0)
      lastIndex=syntaxNode.Index;
    return result;
  }
  public int GetLastIndex() { return this.lastIndex; }
}
