namespace JallaRel.MySql.Wizards
{
  /// <summary>The providers a migration starts from.</summary>
  internal enum ProviderKind
  {
    Odbc,
    OleDb
  }

  /// <summary>
  /// The choices of the migration wizard that its options page shows and sets: the provider to
  /// migrate from, and the scope (Project as the page stores it: true when the solution is chosen).
  /// </summary>
  internal interface IMigrationOptions
  {
    bool Project { get; set; }

    ProviderKind SourceProvider { get; set; }
  }
}
