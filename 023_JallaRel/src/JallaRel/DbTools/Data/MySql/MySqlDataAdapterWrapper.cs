/*
 * Exposes the MySQL data adapter through IDbDataAdapterWrapper so generic data code can fill and
 * update DataSets through interfaces alone. The explicit IDataAdapter and IDbDataAdapter members
 * forward to the base adapter. Commands set through the interface are kept only if they are MySQL
 * commands.
 */
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

namespace JallaRel.DbTools.Data.MySql
{
	internal class MySqlDataAdapterWrapper : JallaRel.MySql.MySqlDataAdapter, IDbDataAdapterWrapper
	{
    #region Constructors

    public MySqlDataAdapterWrapper() : base()
    {
    }

    public MySqlDataAdapterWrapper(string selectCommandText, global::MySqlConnection selectConnection)
      : base()
    {
      this.SelectCommand = new MySqlCommandWrapper(selectCommandText, selectConnection);
    }

    #endregion

    #region Properties

    MissingMappingAction IDataAdapter.MissingMappingAction
    {
      get
      {
        return base.MissingMappingAction;
      }
      set
      {
        base.MissingMappingAction = value;
      }
    }

    MissingSchemaAction IDataAdapter.MissingSchemaAction
    {
      get
      {
        return base.MissingSchemaAction;
      }
      set
      {
        base.MissingSchemaAction = value;
      }
    }

    ITableMappingCollection IDataAdapter.TableMappings
    {
      get
      {
        return (ITableMappingCollection)base.TableMappings;
      }
    }

    IDbCommand IDbDataAdapter.DeleteCommand
    {
      get
      {
        return base.DeleteCommand as IDbCommand;
      }
      set
      {
        // Any command that is not a MySqlCommand, including another provider's command, is stored
        // as null rather than throwing; the same holds for the other three command setters.
        base.DeleteCommand = value as global::MySqlCommand;
      }
    }

    IDbCommand IDbDataAdapter.InsertCommand
    {
      get
      {
        return base.InsertCommand as IDbCommand;
      }
      set
      {
        base.InsertCommand = value as global::MySqlCommand;
      }
    }
    IDbCommand IDbDataAdapter.SelectCommand
    {
      get
      {
        return base.SelectCommand as IDbCommand;
      }
      set
      {
        base.SelectCommand = value as global::MySqlCommand;
      }
    }

    IDbCommand IDbDataAdapter.UpdateCommand
    {
      get
      {
        return base.UpdateCommand as IDbCommand;
      }
      set
      {
        base.UpdateCommand = value as global::MySqlCommand;
      }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Fill, FillSchema, GetFillParameters and Update pass straight through, so they use whatever
    /// SelectCommand and table mappings the base adapter holds.
    /// </summary>
    int IDataAdapter.Fill(DataSet dataSet)
    {
      return base.Fill(dataSet);
    }

    DataTable[] IDataAdapter.FillSchema(DataSet dataSet, System.Data.SchemaType schemaType)
    {
      return base.FillSchema(dataSet, schemaType);
    }

    IDataParameter[] IDataAdapter.GetFillParameters()
    {
      return base.GetFillParameters();
    }

    int IDataAdapter.Update(DataSet dataSet)
    {
      return base.Update(dataSet);
    }

    /// <summary>
    /// Makes the reader overload public: a start record of 0 and a max record count of 0 load every
    /// row of the reader into the srcTable table of dataSet.
    /// </summary>
    new public void Fill(DataSet dataSet, string srcTable, IDataReader reader)
    {
      base.Fill(dataSet, srcTable, reader, 0, 0);
    }
    #endregion
  }
}
