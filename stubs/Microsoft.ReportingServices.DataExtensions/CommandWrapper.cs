// Stands in for Reporting Services' CommandWrapper, ParameterWrapper, ParameterCollectionWrapper and DataReaderWrapper
// (Microsoft.ReportingServices.DataExtensions): the report server's command, parameters and reader over the ADO.NET ones
// of a wrapped connection.
using Microsoft.ReportingServices.DataProcessing;

namespace Microsoft.ReportingServices.DataExtensions
{
    public class CommandWrapper : IDbCommand
    {
        private readonly System.Data.IDbCommand underlyingCommand;
        private readonly ParameterCollectionWrapper parameters;

        public CommandWrapper(System.Data.IDbCommand underlyingCommand)
        {
            this.underlyingCommand = underlyingCommand;
            parameters = new ParameterCollectionWrapper(underlyingCommand.Parameters);
        }

        public string CommandText
        {
            get { return underlyingCommand.CommandText; }
            set { underlyingCommand.CommandText = value; }
        }

        public CommandType CommandType
        {
            get { return (CommandType)underlyingCommand.CommandType; }
            set { underlyingCommand.CommandType = (System.Data.CommandType)value; }
        }

        public IDataParameterCollection Parameters
        {
            get { return parameters; }
        }

        public IDataParameter CreateParameter()
        {
            return new ParameterWrapper(underlyingCommand.CreateParameter());
        }

        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new DataReaderWrapper(underlyingCommand.ExecuteReader((System.Data.CommandBehavior)behavior));
        }

        public void Dispose()
        {
            underlyingCommand.Dispose();
        }
    }

    public class ParameterWrapper : IDataParameter
    {
        private readonly System.Data.IDataParameter underlyingParameter;

        public ParameterWrapper(System.Data.IDataParameter underlyingParameter)
        {
            this.underlyingParameter = underlyingParameter;
        }

        public System.Data.IDataParameter UnderlyingParameter
        {
            get { return underlyingParameter; }
        }

        public string ParameterName
        {
            get { return underlyingParameter.ParameterName; }
            set { underlyingParameter.ParameterName = value; }
        }

        public object Value
        {
            get { return underlyingParameter.Value; }
            set { underlyingParameter.Value = value; }
        }
    }

    public class ParameterCollectionWrapper : IDataParameterCollection
    {
        private readonly System.Data.IDataParameterCollection underlyingCollection;

        public ParameterCollectionWrapper(System.Data.IDataParameterCollection underlyingCollection)
        {
            this.underlyingCollection = underlyingCollection;
        }

        public int Add(IDataParameter parameter)
        {
            return underlyingCollection.Add(((ParameterWrapper)parameter).UnderlyingParameter);
        }
    }

    public class DataReaderWrapper : IDataReader
    {
        private readonly System.Data.IDataReader underlyingReader;

        public DataReaderWrapper(System.Data.IDataReader underlyingReader)
        {
            this.underlyingReader = underlyingReader;
        }

        public int FieldCount
        {
            get { return underlyingReader.FieldCount; }
        }

        public string GetName(int fieldIndex)
        {
            return underlyingReader.GetName(fieldIndex);
        }

        public object GetValue(int fieldIndex)
        {
            return underlyingReader.GetValue(fieldIndex);
        }

        public bool Read()
        {
            return underlyingReader.Read();
        }

        public void Dispose()
        {
            underlyingReader.Dispose();
        }
    }
}
