using System.Collections;
using VelneNo.Syntax;

namespace JallaRel.DbTools
{
  /// <summary>
  /// The parser's automatic outlining: a statement becomes collapsible when, past its first line, it holds a token
  /// the scheme lets outline (Sql.xml's Outline/Exclude list names those that do not). The parser starts a node,
  /// hands each token read inside it and finishes it.
  /// </summary>
  internal class OutlineInfo
  {
    private Stack nodes = new Stack();
    private Hashtable outlined = new Hashtable();

    public void Start(SqlSyntaxNode node)
    {
      nodes.Push(node);
    }

    public void AddToOutline(SqlSyntaxParser parser)
    {
      if (nodes.Count == 0)
        return;
      SqlSyntaxNode node = (SqlSyntaxNode)nodes.Peek();
      if (parser.TokenPosition.Y > node.Position.Y && SqlSyntaxScheme.Instance.AllowOutline(parser.Token))
        outlined[node] = node;
    }

    public void Finish(SqlSyntaxNode node)
    {
      if (nodes.Count > 0 && nodes.Peek() == node)
        nodes.Pop();
      if (outlined.Contains(node))
      {
        outlined.Remove(node);
        node.Options |= SyntaxNodeOptions.Collapsible;
      }
    }
  }
}
