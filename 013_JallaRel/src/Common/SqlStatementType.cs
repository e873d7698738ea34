namespace JallaRel.Common
{
    /// <summary>
    /// Lists the kinds of statement a script statement can be classified as, with Unknown as the
    /// default.
    /// </summary>
    public enum SqlStatementType
    {
        Unknown,
        Select,
        Insert,
        Update,
        Delete,
        Batch,
        Alter,
        Create,
        Drop,
        Execute,
        Commit,
        Rollback,
        With,
        Extended,
        // The PostgreSQL script's name for a statement it does not classify.
        Unspecified = Unknown
    }
}
