/*
 * Tells the owning syntax tree, through OnNodeRemoved, about every node leaving this list, before
 * each base removal runs.
 */
using System.Collections.Generic;

namespace JallaRel.DbTools
{
 public class SqlSyntaxNodes: VelneNo.Syntax.SyntaxNodes
 {
  SqlSyntaxTree _tree;
  public SqlSyntaxNodes(SqlSyntaxTree syntaxTree)
  {
   _tree = syntaxTree;
  }

  public override void Clear()
  {
   foreach (var node in this)  
    _tree.OnNodeRemoved((SqlSyntaxNode)node);
   base.Clear();
  }

  public override void Remove(object obj)
  {
   _tree.OnNodeRemoved((SqlSyntaxNode)obj);
   base.Remove(obj);
  }

  public override void RemoveAt(int index)
  {
   _tree.OnNodeRemoved((SqlSyntaxNode)this[index]);
   base.RemoveAt(index);
  }

  /// <summary>
  /// Notifications come first because the nodes from index to index+count-1 must still be readable
  /// through the indexer.
  /// </summary>
  public override void RemoveRange(int index, int count)
  {
   for (int i = index; i < index+count; i ++)
    _tree.OnNodeRemoved((SqlSyntaxNode)this[i]);
   base.RemoveRange(index, count);
  }

 }

}
