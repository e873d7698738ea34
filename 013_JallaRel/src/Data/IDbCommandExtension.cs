/*
 * Command contract extending IDbCommand with parameter creation, paged reading by start record and
 * count, and execution-state flags.
 */
using System.Data;

namespace JallaRel.Data
{
    public interface IDbCommandExtension : IDbCommand
    {
        void CreateParameters();

        IDataReader ExecutePageReader(CommandBehavior behavior, int startRecord, int maxRecords);

        bool FetchAll { get; set; }
        bool IsExecuting { get; }
        bool ParameterCheck { get; set; }
    }
}
