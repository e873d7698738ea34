/*
 * Exposes the Oracle data table through the IDbDataTableWrapper interface. Each explicit member
 * forwards to the inherited member of the same name, so callers that only know the interface can
 * prepare, open, fill and page the table.
 */
using System.Data;
using JallaRel.DbTools;

internal class OracleDataTableWrapper : JallaRel.Oracle.OracleDataTable, IDbDataTableWrapper
{
    public OracleDataTableWrapper() { }

    /// <summary>
    /// Fetching counts as finished when no reader has been opened or when the inherited reader has
    /// been closed.
    /// </summary>
    public bool IsFetchFinished
    {
        get { return reader == null || reader.IsClosed; }
    }

    #region Explicit implementations

    IDbCommandWrapper IDbDataTableWrapper.SelectCommand
    {
        get { return this.SelectCommand; }
        // The value is cast to the Oracle command type, so any other IDbCommandWrapper
        // implementation throws InvalidCastException here.
        set { this.SelectCommand = (JallaRel.Oracle.OracleCommand)value; }
    }

    void IDbDataTableWrapper.Prepare()
    {
        Prepare();
    }

    void IDbDataTableWrapper.Open(IDataReader reader)
    {
        Open(reader);
    }

    int IDbDataTableWrapper.Fill()
    {
        return Fill();
    }

    int IDbDataTableWrapper.FillPage(int pageIndex, int pageSize)
    {
        return FillPage(pageIndex, pageSize);
    }

    bool IDbDataTableWrapper.QueryRecordCount
    {
        get { return QueryRecordCount; }
        set { QueryRecordCount = value; }
    }

    int IDbDataTableWrapper.RecordCount
    {
        get { return RecordCount; }
    }

    string IDbDataTableWrapper.TableName
    {
        get { return TableName; }
        set { TableName = value; }
    }

    System.Data.PropertyCollection IDbDataTableWrapper.ExtendedProperties
    {
        // base is written explicitly so the call reaches the inherited
        // DataTable.ExtendedProperties and not this explicit member.
        get { return base.ExtendedProperties; }
    }

    #endregion // Explicit implementations
}
