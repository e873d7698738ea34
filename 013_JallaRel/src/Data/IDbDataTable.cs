/*
 * Contract for a self-filling table that holds a connection plus select, insert, update and delete
 * commands, loads rows through Fill, FillPage or the asynchronous BeginFill and EndFill pair, and
 * writes changes back with Update. StartRecord, MaxRecords, FetchAll and QueryRecordCount shape
 * what is read, and IsFetchFinished together with the RowFetched and FetchFinished events report
 * fetch progress. Open, Read and Close give reader-style access, and the Updating properties name
 * the table and fields used when changes are saved.
 */
using System;
using System.Data;

namespace JallaRel.Data
{
    /// <summary>
    /// Delegates reusing the System.Data.Common row update event argument types.
    /// </summary>
    public delegate void DbRowUpdatedEventHandler(object sender, System.Data.Common.RowUpdatedEventArgs e);
    public delegate void DbRowUpdatingEventHandler(object sender, System.Data.Common.RowUpdatingEventArgs e);

    public interface IDbDataTable
    {
        int Fill();
        int FillPage(int startRecord, int maxRecords);
        void Prepare();
        void Open(IDataReader reader);
        void Open();
        bool Read();
        /// <summary>
        /// Follows the Begin and End asynchronous pattern, so the IAsyncResult returned here is
        /// what EndFill takes.
        /// </summary>
        IAsyncResult BeginFill(AsyncCallback callback, object stateObject);
        void EndFill(IAsyncResult result);
        void SuspendFill();
        void SuspendFill(bool wait);
        void CancelFetch();
        void Close();
        void RefreshRow(DataRow row);
        int Update();
        DataTable Clone();

        IDbConnectionExtension Connection { get; set; }
        bool Active { get; set; }
        int StartRecord { get; set; }
        int MaxRecords { get; set; }
        bool CachedUpdates { get; set; }
        bool FetchAll { get; set; }
        bool NonBlocking { get; set; }
        bool IsFetchFinished { get; }
        bool QueryRecordCount { get; set; }
        int RecordCount { get; }
        IDbCommandExtension SelectCommand { get; set; }
        IDbCommandExtension InsertCommand { get; set; }
        IDbCommandExtension UpdateCommand { get; set; }
        IDbCommandExtension DeleteCommand { get; set; }
        string TableName { get; set; }
        string UpdatingKeyFields { get; set; }
        string UpdatingFields { get; set; }
        string UpdatingTable { get; set; }
        bool Quoted { get; set; }
        bool ReturnProviderSpecificTypes { get; set; }
        System.Data.PropertyCollection ExtendedProperties { get; }
        System.Data.DataRowCollection Rows { get; }
        System.Data.DataColumnCollection Columns { get; }
        System.Data.ConstraintCollection Constraints { get; }
        IDbDataSet DataSet { get; }

        event DbRowUpdatingEventHandler RowUpdating;
        event DbRowUpdatedEventHandler RowUpdated;
        event FillErrorEventHandler FillError;
        event EventHandler RowFetched;
        event EventHandler FetchFinished;
        event DataRowChangeEventHandler RowDeleted;
        event DataRowChangeEventHandler RowChanged;
    }
}
