/*
 * A form contract: create an IDataConnection for a provider Guid, or modify one passed by
 * reference and return a bool.
 */
using System;
using System.Windows.Forms;

using JallaRel.DbTools;

namespace Devart.SytaTor
{
    public interface IDataConnectionEditorForm
    {
        IDataConnection CreateConnection(Guid targetProvider);
        bool ModifyConnection(ref IDataConnection connection);
    }
}
