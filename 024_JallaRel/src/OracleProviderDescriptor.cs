/// <summary>
/// Restore wizard that sets the Oracle module's GUID and a new OracleDumpSession, and disallows
/// database selection.
/// </summary>
internal class OracleProviderDescriptor : RestoreWizard
{
    public OracleProviderDescriptor()
    {
        this.k = typeof(JallaRel.DbTools.Oracle.OracleProviderModule).GUID;
        l = new OracleDumpSession();
    }

    public override bool AllowDatabaseSelection
    {
        get
        {
            return false;
        }
    }
}
