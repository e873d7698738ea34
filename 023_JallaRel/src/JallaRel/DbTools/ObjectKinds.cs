/*
 * Declares execution-plan interfaces exposing generated items by index, the tree node view modes,
 * and callback delegates for find results and error display.
 */
namespace JallaRel.DbTools
{
  public delegate void DelegateAddItem(IFindObjectResult findResult);

  public interface IExecutionPlan
  {
    int Generate();
    int Count { get; }
    IPlanItem this[int index] { get; }
  }
  public interface IPlanItem
  {
    string Name { get; }
    string Content { get; }
    string Description { get; }

    long ItemId { get; }
    long ParentId { get; }
    int ImageIndex { get; }

    int Step { get; }
    void SetStep(int number, int count);
  }
  /// <summary>
  /// Kind of viewing objects in treeview
  /// </summary>
  internal enum ObjectViewNodesKind
  {
    /// <summary>
    /// GroupByType is 0, so it is the default value of this enum.
    /// </summary>
    SortAlphabetically = 0x2,
    SortByObjectType = 0x1,
    GroupByType = 0x0
  }
  #region delegates
  internal delegate void ShowErrorListDelegate(IError error, bool canContinue);
  public delegate void FindObjectDelegate();
  #endregion
}
