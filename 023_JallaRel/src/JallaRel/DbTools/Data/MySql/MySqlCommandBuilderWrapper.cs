/*
 * Adapts the MySQL command builder to IDbCommandBuilderWrapper through explicit interface members,
 * each forwarding to the base builder, so callers can build insert, update and delete commands
 * without knowing the provider type.
 */
using System.Data;

namespace JallaRel.DbTools.Data.MySql
{
  public class MySqlCommandBuilderWrapper : global::MySqlCommandBuilder, IDbCommandBuilderWrapper
  {
    #region Constructors

    public MySqlCommandBuilderWrapper() : base()
    {
    }

    #endregion Constructors

    #region Properties

    IDbDataAdapterWrapper IDbCommandBuilderWrapper.DataAdapter
    {
      get
      {
        return this.DataAdapter as IDbDataAdapterWrapper;
      }
	  set
	  {
        // An adapter of any other type is stored as null through the as cast.
        base.DataAdapter = value as JallaRel.MySql.MySqlDataAdapter;
	  }
	}

	#endregion Properties

    #region IDbCommandBuilderWrapper Members

    IDbCommand IDbCommandBuilderWrapper.GetInsertCommand()
	{
      return base.GetInsertCommand();
    }
    IDbCommand IDbCommandBuilderWrapper.GetUpdateCommand()
    {
      return base.GetUpdateCommand();
    }
    IDbCommand IDbCommandBuilderWrapper.GetDeleteCommand()
    {
      return base.GetDeleteCommand();
    }

    void IDbCommandBuilderWrapper.RefreshSchema()
    {
      this.RefreshSchema();
    }

    #endregion

  }
}
