/*
 * Reader contract adding end-of-data and has-rows flags to IDataReader.
 */
using System.Data;

namespace JallaRel.Data
{
    public interface IDbDataReader : IDataReader
    {
        bool EndOfData { get; }
        bool HasRows { get; }
    }
}
