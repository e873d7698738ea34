/*
 * A document bound to a data connection, exposing its provider identifier and connection support.
 */
using System;

namespace JallaRel.DbTools
{
    public interface IConnectedDocument : IDocument
    {
        bool AllowChangeConnection { get;}
        IDataConnectionSupport ConnectionSupport { get ; set;}

        Guid Provider { get ; }

    }
}
