namespace JallaRel.DbTools
{
  public delegate void DelegateAddItem(IFindObjectResult findResult);

  /// <summary>
  /// One found object (FindObjectResult), as the find-object results window lists and opens it.
  /// </summary>
  public interface IFindObjectResult
  {
    string Name { get; }
    string Owner { get; }
    string OwnerObject { get; }
    string ObjectType { get; }
    int Location { get; }
    string MatchData { get; }
    int ImageIndex { get; }
    bool Drop();
    void Navigate();
    void Edit();
  }

  /// <summary>
  /// The find-object results window, which the object-find providers fill and the results read.
  /// </summary>
  public interface IFindObjectResultsControl
  {
    IFindObjectResult this[int index] { get; }
    int ResultCount { get; }
    string SearchMode { get; set; }
    string DataMask { get; set; }
    string DataMaskConverted { get; set; }
    void AddResult(IFindObjectResult findResult);
    void Clear();
  }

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
    /// Values are distinct codes rather than combinable flags; GroupByType is zero.
    /// </summary>
    SortAlphabetically = 0x2,
    SortByObjectType = 0x1,
    GroupByType = 0x0
  }
  #region delegates
  /// <summary>
  /// canContinue tells whether work may proceed after the error is shown.
  /// </summary>
  internal delegate void ShowErrorListDelegate(IError error, bool canContinue);
  public delegate void FindObjectDelegate();
  #endregion
}
