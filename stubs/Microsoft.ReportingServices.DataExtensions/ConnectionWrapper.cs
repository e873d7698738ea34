// Stands in for Reporting Services' ConnectionWrapper (Microsoft.ReportingServices.DataExtensions): a report server
// connection that passes its work to an ADO.NET connection.
using Microsoft.ReportingServices.DataProcessing;

namespace Microsoft.ReportingServices.DataExtensions
{
    public abstract class ConnectionWrapper : IDbConnection
    {
        private readonly System.Data.IDbConnection underlyingConnection;

        protected ConnectionWrapper(System.Data.IDbConnection underlyingConnection)
        {
            this.underlyingConnection = underlyingConnection;
        }

        public System.Data.IDbConnection UnderlyingConnection
        {
            get { return underlyingConnection; }
        }

        public abstract string LocalizedName { get; }

        public string ConnectionString
        {
            get { return underlyingConnection.ConnectionString; }
            set { underlyingConnection.ConnectionString = value; }
        }

        public void Open()
        {
            underlyingConnection.Open();
        }

        public void Close()
        {
            underlyingConnection.Close();
        }

        public IDbCommand CreateCommand()
        {
            return new CommandWrapper(underlyingConnection.CreateCommand());
        }

        public void Dispose()
        {
            underlyingConnection.Dispose();
        }
    }
}
