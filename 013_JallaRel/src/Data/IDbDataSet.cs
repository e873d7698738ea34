/*
 * Minimal data set contract exposing its table collection and a Clear method.
 */
using System.Data;

namespace JallaRel.Data
{
    public interface IDbDataSet
    {
        void Clear();
        DataTableCollection Tables { get; }
    }
}
