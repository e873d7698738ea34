/*
 * Adapts an OracleDataAdapter to the generic IDataAdapter and IDbDataAdapter interfaces through
 * explicit members that forward to the base adapter, so callers holding only those interfaces
 * reach the Oracle implementation. It also exposes a reader-based Fill for code that already has
 * an open data reader.
 */
using System.Data;
using System.Data.Common;
using JallaRel.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Data.Oracle;

class OracleCommandAdapter : OracleDataAdapter, IDbDataAdapterWrapper
{
  public OracleCommandAdapter()
    : base()
  {
  }

  public OracleCommandAdapter(string cmdText, OracleConnection connection)
  {
    SelectCommand = new OracleCommandWrapper(cmdText, connection);
  }

  #region IDataAdapter members

  MissingMappingAction System.Data.IDataAdapter.MissingMappingAction
  {
    get { return base.MissingMappingAction; }
    set { base.MissingMappingAction = value; }
  }

  MissingSchemaAction System.Data.IDataAdapter.MissingSchemaAction
  {
    get { return base.MissingSchemaAction; }
    set { base.MissingSchemaAction = value; }
  }

  ITableMappingCollection System.Data.IDataAdapter.TableMappings
  {
    get { return base.TableMappings; }
  }

  IDbCommand System.Data.IDbDataAdapter.DeleteCommand
  {
    get { return base.DeleteCommand; }
    // Only OracleCommand instances are accepted; any other IDbCommand makes the cast throw
    // InvalidCastException, while null passes through. The same holds for the other three command
    // setters.
    set { base.DeleteCommand = (OracleCommand)value; }
  }

  IDbCommand System.Data.IDbDataAdapter.InsertCommand
  {
    get { return base.InsertCommand; }
    set { base.InsertCommand = (OracleCommand)value; }
  }

  IDbCommand System.Data.IDbDataAdapter.SelectCommand
  {
    get { return base.SelectCommand; }
    set { base.SelectCommand = (OracleCommand)value; }
  }

  IDbCommand System.Data.IDbDataAdapter.UpdateCommand
  {
    get { return base.UpdateCommand; }
    set { base.UpdateCommand = (OracleCommand)value; }
  }

  int System.Data.IDataAdapter.Fill(DataSet dataSet)
  {
    return base.Fill(dataSet);
  }

  DataTable[] System.Data.IDataAdapter.FillSchema(DataSet dataSet, SchemaType schemaType)
  {
    return base.FillSchema(dataSet, schemaType);
  }

  IDataParameter[] System.Data.IDataAdapter.GetFillParameters()
  {
    return base.GetFillParameters();
  }

  int System.Data.IDataAdapter.Update(DataSet dataSet)
  {
    return base.Update(dataSet);
  }

  #endregion

  public void Fill(DataSet dataSet, string srcTable, System.Data.IDataReader reader)
  {
    // startRecord 0 and maxRecords 0 read every row of the reader from the first, filling or
    // creating the table named srcTable.
    base.Fill(dataSet, srcTable, reader, 0, 0);
  }
}
