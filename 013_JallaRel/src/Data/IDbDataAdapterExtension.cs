/*
 * Adds to IDbDataAdapter a Fill that reads rows from a supplied reader.
 */
using System.Data;

namespace JallaRel.Data
{
    public interface IDbDataAdapterExtension : IDbDataAdapter
    {
        void Fill(DataSet dataSet, string srcTable, IDataReader reader);
    }
}
