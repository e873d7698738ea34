// Stands in for the Reporting Services data processing interfaces (Microsoft.ReportingServices.DataProcessing): the
// connection a report server opens through a data extension, its credential settings, and the command, parameters and
// reader through which it runs a report's query.
using System;

namespace Microsoft.ReportingServices.DataProcessing
{
    public enum CommandType
    {
        Text = 1,
        StoredProcedure = 4,
        TableDirect = 512
    }

    public enum CommandBehavior
    {
        SingleResult = 1,
        SchemaOnly = 2
    }

    public interface IDbCommand : IDisposable
    {
        string CommandText { get; set; }
        CommandType CommandType { get; set; }
        IDataParameterCollection Parameters { get; }
        IDataParameter CreateParameter();
        IDataReader ExecuteReader(CommandBehavior behavior);
    }

    public interface IDataParameter
    {
        string ParameterName { get; set; }
        object Value { get; set; }
    }

    public interface IDataParameterCollection
    {
        int Add(IDataParameter parameter);
    }

    /// <summary>The rows of a query, read forward: the report server reads the fields by position.</summary>
    public interface IDataReader : IDisposable
    {
        int FieldCount { get; }
        string GetName(int fieldIndex);
        object GetValue(int fieldIndex);
        bool Read();
    }

    public interface IDbConnection : IDisposable
    {
        string LocalizedName { get; }
        string ConnectionString { get; set; }
        void Open();
        void Close();
        IDbCommand CreateCommand();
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
