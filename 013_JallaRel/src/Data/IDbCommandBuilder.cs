/*
 * Contract for building insert, update and delete commands for the data adapter set through
 * DataAdapter.
 */
using System.Data;

namespace JallaRel.Data
{
    public interface IDbCommandBuilder
    {
        IDbCommand GetInsertCommand();
        IDbCommand GetUpdateCommand();
        IDbCommand GetDeleteCommand();
        void RefreshSchema();
        IDbDataAdapterExtension DataAdapter { get; set; }
    }
}
