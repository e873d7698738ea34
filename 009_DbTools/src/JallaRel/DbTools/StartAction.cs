namespace JallaRel.DbTools
{
  /// <summary>
  /// The numeric values may be stored in settings, so keep them stable.
  /// </summary>
  internal enum StartAction
  {
    /// <summary>
    /// Show the IDE start page with a list of recent documents.
    /// </summary>
    ShowStartupPage = 0,

    /// <summary>
    /// Reopen the last project.
    /// </summary>
    LoadLastProject = 1,

    /// <summary>
    /// Create an new empty document.
    /// </summary>
    CreateNewSqlDoc = 2,

    /// <summary>
    /// Show the IDE environment with a blank screen.
    /// </summary>
    ShowEmptyEnvironment = 3,
  }
}
