/*
 * Adapts a MySqlCommand to the IDbCommand and IDbCommandWrapper interfaces by implementing them
 * explicitly, with most members forwarding straight to the base command. The only state of its own
 * is m_isExecuting. Each execute method sets it before calling the base and clears it in a finally
 * block, so IsExecuting reads true only while one of those calls is on the stack. Cloning through
 * ICloneable builds a second command on the same connection, with copied text, the same parameter
 * check setting and cloned parameters.
 */
using System;
using System.Data;
using System.Data.Common;
using JallaRel.MySql;

namespace JallaRel.DbTools.Data.MySql
{
  public class MySqlCommandWrapper : MySqlCommand, IDbCommandWrapper, ICloneable
  {
    public MySqlCommandWrapper(string commandText, MySqlConnection connection)
      : base(commandText, connection)
    {
    }

#region ICloneable methods

    /// <summary>
    /// The clone shares the connection object but not the parameters: each parameter is cloned, so
    /// editing a parameter value on the copy leaves the source command unchanged. Every parameter
    /// must implement ICloneable, or the cast throws.
    /// </summary>
    object ICloneable.Clone()
    {
      MySqlCommandWrapper result = new MySqlCommandWrapper(this.CommandText, base.Connection);
      result.ParameterCheck = base.ParameterCheck;
      // Emptied first so the copy ends with exactly the cloned parameters, in the same order as in
      // the source.
      result.Parameters.Clear();
      for (int i = 0; i < Parameters.Count; ++i)
        result.Parameters.Add(((ICloneable) Parameters[i]).Clone());
      return result;
    }

#endregion ICloneable methods

#region IDbCommand

    #region IDbCommand properties

    string IDbCommand.CommandText
    {
      get
      {
        return base.CommandText;
      }
      set
      {
        base.CommandText = value;
      }
    }

    int IDbCommand.CommandTimeout
    {
      get
      {
        return base.CommandTimeout;
      }
      set
      {
        base.CommandTimeout = value;
      }
    }

    CommandType IDbCommand.CommandType
    {
      get
      {
        return base.CommandType;
      }
      set
      {
        base.CommandType = value;
      }
    }

    IDbConnection IDbCommand.Connection
    {
      get
      {
        return base.Connection;
      }
      // Only a MySqlConnection or null gets through the cast; any other IDbConnection makes it
      // throw InvalidCastException.
      set
      {
        base.Connection = (MySqlConnection) value;
      }
    }

    IDataParameterCollection IDbCommand.Parameters
    {
      get { return base.Parameters; }
    }

    IDbTransaction IDbCommand.Transaction
    {
      get
      {
        return base.Transaction;
      }
      // As with Connection, a transaction of another provider type fails the cast.
      set
      {
        base.Transaction = (MySqlTransaction) value;
      }
    }

    UpdateRowSource IDbCommand.UpdatedRowSource
    {
      get
      {
        return base.UpdatedRowSource;
      }
      set
      {
        base.UpdatedRowSource = value;
      }
    }

    #endregion IDbCommand properties

    #region IDbCommand methods

    void IDbCommand.Cancel()
    {
      base.Cancel();
    }

    IDbDataParameter IDbCommand.CreateParameter()
    {
      return (IDbDataParameter) base.CreateParameter();
    }    

    int IDbCommand.ExecuteNonQuery()
    {
      // The flag is set for the length of the call only,
      // and for readers it is cleared once the reader is returned, not when reading ends.
      m_isExecuting = true;
      try
      {
        return base.ExecuteNonQuery();
      }
      finally
      {
        m_isExecuting = false;
      }
    }

    IDataReader IDbCommand.ExecuteReader(CommandBehavior behavior)
    {
      m_isExecuting = true;
      try
      {
        return base.ExecuteReader(behavior);
      }
      finally
      {
        m_isExecuting = false;
      }
    }

    IDataReader IDbCommand.ExecuteReader()
    {
      m_isExecuting = true;
      try
      {
        return base.ExecuteReader();
      }
      finally
      {
        m_isExecuting = false;
      }
    }

    object IDbCommand.ExecuteScalar()
    {
      m_isExecuting = true;
      try
      {
        return base.ExecuteScalar();
      }
      finally
      {
        m_isExecuting = false;
      }
    }

    void IDbCommand.Prepare()
    {
      base.Prepare();
    }

    #endregion IDbCommand methods

#endregion IDbCommand

#region IDbCommandWrapper

    bool IDbCommandWrapper.FetchAll
    {
      get
      {
        return base.FetchAll;
      }
      set
      {
        base.FetchAll = value;
      }
    }

    /// <summary>
    /// There is no setter, so only the execute methods change this value.
    /// </summary>
    bool IDbCommandWrapper.IsExecuting
    {
      get
      {
        return m_isExecuting;
      }
    }

    bool IDbCommandWrapper.ParameterCheck
    {
      get
      {
        return base.ParameterCheck;
      }
      set
      {
        base.ParameterCheck = value;
      }
    }

    void IDbCommandWrapper.CreateParameters()
    {
      base.CreateParameters();
    }

    /// <summary>
    /// Passes the paging window straight to the base command. The flag is handled as in the other
    /// execute methods, so it drops back to false as soon as the reader is returned.
    /// </summary>
    IDataReader IDbCommandWrapper.ExecutePageReader(CommandBehavior behavior, int startRecord, int maxRecords)
    {
      m_isExecuting = true;
      try
      {
        return base.ExecutePageReader(behavior, startRecord, maxRecords);
      }
      finally
      {
        m_isExecuting = false;
      }
    } 

    #region IDbCommandWrapper private variables

    private bool m_isExecuting = false;

    #endregion IDbCommandWrapper private variables

#endregion IDbCommandWrapper 
  }
}
