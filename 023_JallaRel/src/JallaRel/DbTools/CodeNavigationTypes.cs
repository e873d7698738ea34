namespace JallaRel.DbTools
{
  /// <summary>The navigation bar's two lists (CodeNavigationBar): the script's routines and the locals of the one at the caret.</summary>
  internal enum CodeNavigationBarControlIndex
  {
    Members = 0,
    Locals = 1,
  }

  /// <summary>The node types the navigation bar climbs through: a routine is an object node, a nested one a member node.</summary>
  internal class CodeType
  {
    public const int Methods = SqlNodeType.Object;
    public const int Function = SqlNodeType.Member;
    public const int Procedure = SqlNodeType.Member;
  }

  /// <summary>The completion kinds the navigation bar asks the script's provider for: its routines, and unnamed blocks.</summary>
  internal class DbMemberType
  {
    public const long Global = CompletionType.Function | CompletionType.Procedure | CompletionType.Trigger | CompletionType.Event;
    public const long Block = CompletionType.Root;
  }
}
