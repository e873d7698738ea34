namespace JallaRel.DbTools
{
  /// <summary>
  /// The kinds of completion items the completion images (CompletionHelper) and the object view name. Those that
  /// CompletionType has a bit for keep its value; the others (members of tables and views, stored routines, record
  /// and cursor types ...) are numbered above its 48 bits, each apart.
  /// </summary>
  public enum DbCompletionType : long
  {
    Any = CompletionType.None,
    Variable = CompletionType.Variable,
    Constant = CompletionType.Constant,
    Parameter = CompletionType.Parameter,
    Alias = CompletionType.Alias,
    Column = CompletionType.Column,
    Keyword = CompletionType.Keyword,
    Table = CompletionType.Table,
    View = CompletionType.View,
    Function = CompletionType.Function,
    Procedure = CompletionType.Procedure,
    Package = CompletionType.Package,
    Sequence = CompletionType.Sequence,
    Schema = CompletionType.Schema,
    Synonym = CompletionType.Synonym,
    RecordType = CompletionType.ObjectType,
    VarrayType = CompletionType.ArrayType,
    TableType = CompletionType.TableType,
    Trigger = CompletionType.Trigger,
    Database = CompletionType.Database,
    Directory = CompletionType.Directory,
    Index = CompletionType.Index,
    User = CompletionType.User,
    Cursor = CompletionType.Cursor,
    Event = CompletionType.Event,
    Field = 1L << 48,
    FromAny = 2L << 48,
    Annotation = 3L << 48,
    Statement = 4L << 48,
    Member = 5L << 48,
    MemberOfView = 6L << 48,
    PackageProcedure = 7L << 48,
    PackageFunction = 8L << 48,
    StoredProcedure = 9L << 48,
    StoredFunction = 10L << 48,
    Replace = 11L << 48,
    FromView = 12L << 48,
    TableOrView = 13L << 48,
    TableOrViewAlias = 14L << 48,
    SchemaName = 15L << 48,
    Exception = 16L << 48,
    CursorType = 17L << 48,
    RefCursorType = 18L << 48,
    Row = 19L << 48,
    Record = 20L << 48,
    LocalVariable = 21L << 48,
  }
}
