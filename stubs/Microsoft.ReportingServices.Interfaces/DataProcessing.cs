// Stands in for the Reporting Services data processing interfaces (Microsoft.ReportingServices.DataProcessing): the
// connection a report server opens through a data extension, its credential settings, and a command's type.
using System;

namespace Microsoft.ReportingServices.DataProcessing
{
    public enum CommandType
    {
        Text = 1,
        StoredProcedure = 4,
        TableDirect = 512
    }

    public interface IDbCommand
    {
        CommandType CommandType { get; set; }
    }

    public interface IDbConnection : IDisposable
    {
        string LocalizedName { get; }
        string ConnectionString { get; set; }
        void Open();
        void Close();
    }

    /// <summary>The credentials the report server gives a connection before it opens it.</summary>
    public interface IDbConnectionExtension : IDbConnection
    {
        string Impersonate { set; }
        bool IntegratedSecurity { get; set; }
        string UserName { set; }
        string Password { set; }
    }
}
