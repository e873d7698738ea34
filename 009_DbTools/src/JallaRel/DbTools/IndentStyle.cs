namespace JallaRel.DbTools
{
  /// <summary>
  /// Block copies the previous line's indent; Smart uses language rules.
  /// </summary>
  internal enum IndentStyle
  {
    /// <summary>None</summary>
    None = 0,
    /// <summary>Previous line</summary>
    Block = 1,
    /// <summary>Language specific</summary>
    Smart = 2
  }
}
