/*
 * Adapts the Oracle data table and data adapter classes to the provider-neutral wrapper interfaces
 * through explicit interface members that forward to the inherited Oracle members. Callers holding
 * only IDbDataTableWrapper or IDbDataAdapterWrapper can therefore reach the Oracle
 * implementations, and the interface setters cast incoming commands down to OracleCommand. The
 * table wrapper adds a fetch-state check based on the inherited reader. The adapter wrapper adds a
 * constructor that builds its select command as a wrapper, and a public Fill overload that takes
 * an existing reader.
 */
using System.Data;
using JallaRel.Oracle;
using System.Data.Common;

namespace JallaRel.DbTools.Data.Oracle
{
    /// <summary>
    /// Explicit implementations keep these interface members off the public surface. Inside them,
    /// an unqualified call such as Prepare() binds to the inherited member, because an explicit
    /// member cannot be called by its simple name, so these forwards do not recurse.
    /// </summary>
    internal class OracleDataTableWrapper : OracleDataTable, IDbDataTableWrapper
    {
        public OracleDataTableWrapper() : base()
        {
        }

        #region IDbDataTableWrapper Members

        /// <summary>
        /// Reports finished both when no reader is attached, as for a table that was never opened,
        /// and when the attached reader has been closed.
        /// </summary>
        public bool IsFetchFinished
        {
            get
            {
                return reader == null || reader.IsClosed;
            }
        }

        /// <summary>
        /// Both directions cast: reading throws InvalidCastException if the current select command
        /// is not an IDbCommandWrapper, and writing throws if the value is not an OracleCommand. A
        /// null value passes either cast.
        /// </summary>
        IDbCommandWrapper IDbDataTableWrapper.SelectCommand
        {
            get
            {
                return (IDbCommandWrapper)SelectCommand;
            }
            set
            {
                base.d((OracleCommand)value);
            }
        }

        void IDbDataTableWrapper.Prepare()
        {
            Prepare();
        }

        void IDbDataTableWrapper.Open(IDataReader reader)
        {
            Open(reader);
        }

        int IDbDataTableWrapper.Fill()
        {
            return Fill();
        }

        int IDbDataTableWrapper.FillPage(int startRecord, int maxRecords)
        {
            return FillPage(startRecord, maxRecords);
        }

        bool IDbDataTableWrapper.QueryRecordCount
        {
            get
            {
                return QueryRecordCount;
            }
            set
            {
                QueryRecordCount = value;
            }
        }

        int IDbDataTableWrapper.RecordCount
        {
            get
            {
                return RecordCount;
            }
        }

        string IDbDataTableWrapper.TableName
        {
            get
            {
                return TableName;
            }
            set
            {
                TableName = value;
            }
        }

        PropertyCollection IDbDataTableWrapper.ExtendedProperties
        {
            get
            {
                return ExtendedProperties;
            }
        }
        #endregion
    }

    internal class OracleDataAdapterWrapper : OracleDataAdapter, IDbDataAdapterWrapper
    {
        public OracleDataAdapterWrapper() : base()
        {
        }

        /// <summary>
        /// Only the select command is built here, as an OracleCommandWrapper on the given text and
        /// connection; the insert, update and delete commands stay as the base constructor left
        /// them.
        /// </summary>
        public OracleDataAdapterWrapper(string selectCommandText, OracleConnection selectConnection) : base()
        {
            SelectCommand = new OracleCommandWrapper(selectCommandText, selectConnection);
        }

        #region IDbDataAdapterWrapper Members

        MissingMappingAction IDataAdapter.MissingMappingAction
        {
            get
            {
                return MissingMappingAction;
            }
            set
            {
                MissingMappingAction = value;
            }
        }

        MissingSchemaAction IDataAdapter.MissingSchemaAction
        {
            get
            {
                return MissingSchemaAction;
            }
            set
            {
                MissingSchemaAction = value;
            }
        }

        ITableMappingCollection IDataAdapter.TableMappings
        {
            get
            {
                return TableMappings;
            }
        }

        /// <summary>
        /// Each command setter below casts to OracleCommand, so assigning a command from another
        /// provider throws InvalidCastException, while null is accepted.
        /// </summary>
        IDbCommand IDbDataAdapter.DeleteCommand
        {
            get
            {
                return DeleteCommand;
            }
            set
            {
                DeleteCommand = (OracleCommand)value;
            }
        }

        IDbCommand IDbDataAdapter.InsertCommand
        {
            get
            {
                return InsertCommand;
            }
            set
            {
                InsertCommand = (OracleCommand)value;
            }
        }

        IDbCommand IDbDataAdapter.SelectCommand
        {
            get
            {
                return SelectCommand;
            }
            set
            {
                SelectCommand = (OracleCommand)value;
            }
        }

        IDbCommand IDbDataAdapter.UpdateCommand
        {
            get
            {
                return UpdateCommand;
            }
            set
            {
                UpdateCommand = (OracleCommand)value;
            }
        }

        int IDataAdapter.Fill(DataSet dataSet)
        {
            return Fill(dataSet);
        }

        DataTable[] IDataAdapter.FillSchema(DataSet dataSet, SchemaType schemaType)
        {
            return FillSchema(dataSet, schemaType);
        }

        IDataParameter[] IDataAdapter.GetFillParameters()
        {
            return GetFillParameters();
        }

        int IDataAdapter.Update(DataSet dataSet)
        {
            return Update(dataSet);
        }

        /// <summary>
        /// Fills the named source table of the data set from a reader the caller already holds,
        /// passing zero for both the start record and the record limit of the five-argument Fill.
        /// </summary>
        public void Fill(DataSet dataSet, string srcTable, IDataReader reader)
        {
            Fill(dataSet, srcTable, reader, 0, 0);
        }
        #endregion
    }
}
