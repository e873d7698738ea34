namespace JallaRel.DbTools
{
  /// <summary>
  /// The kind of routine the debugger runs: the parser passes it to the debug schema's ENTER_MODULE when it compiles a
  /// routine for debugging (a procedure is a Sub), the target session reads it back.
  /// </summary>
  public enum UnitType
  {
    Sub,
    Function,
    Trigger,
    Procedure = Sub,
  }
}
