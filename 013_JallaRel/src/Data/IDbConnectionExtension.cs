/*
 * Connection contract extending IDbConnection with an Error event, typed by the delegate declared
 * below, and a StateChange event.
 */
using System.Data;

namespace JallaRel.Data
{
    public interface IDbConnectionExtension : IDbConnection
    {
        event DbConnectionErrorEventHandler Error;
        event StateChangeEventHandler StateChange;
    }

    public delegate void DbConnectionErrorEventHandler(object sender, DbConnectionErrorEventArgs e);
}
