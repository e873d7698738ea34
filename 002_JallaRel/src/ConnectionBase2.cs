/*
 * Wraps an ADO.NET IDbConnection, building its connection string from database, user, password and
 * host and then appending pooling options that SetOptions collected earlier. Subclasses supply the
 * resolver, metadata and command objects, and commands attach the Transaction field on each
 * execution. Failures in Connect and Disconnect come back as status 11, with the exception message
 * kept for GetErrorMessage. SetOptions has to run before Connect for its options to reach the
 * connection string.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Text;
using Borland.Data.Common;
using Borland.Data.Schema;

public abstract partial class ConnectionBase2
{
    internal IDbConnection Connection;

    /// <summary>
    /// Replaced on every StartTransaction or BeginTransaction call; Commit and Rollback act on
    /// whichever was set last.
    /// </summary>
    internal IDbTransaction Transaction;

    private string _lastErrorMessage;

    /// <summary>
    /// Keys are provider option names such as "Max Pool Size", filled by SetOptions and appended by
    /// Connect.
    /// </summary>
    protected StringDictionary ExtraOptions;

    public abstract ISQLResolver GetResolver();

    public abstract ISQLMetaData GetMetaData();

    public abstract ISQLCommand CreateCommand();

    ~ConnectionBase2()
    {
        // Any exception from disposing during finalization is swallowed.
        try
        {
            Connection.Dispose();
        }
        catch
        {
        }
    }

    private int SaveStatus(Exception E, int iRet)
    {
        _lastErrorMessage = E.Message;
        return iRet;
    }

    /// <summary>
    /// Empty items are skipped, so user "u1", host "h1", database "d1" and no password give
    /// "User=u1;Server=h1;Database=d1;".
    /// </summary>
    protected virtual void BuildConnectionString(string szDatabase, string szUser, string szPasswd, string szHostName)
    {
        string text = "";
        if (!ArgumentChecker.StringEmpty(szUser))
        {
            text = "User=" + szUser + ";";
        }
        if (!ArgumentChecker.StringEmpty(szPasswd))
        {
            text = text + "Password=" + szPasswd + ";";
        }
        if (!ArgumentChecker.StringEmpty(szHostName))
        {
            text = text + "Server=" + szHostName + ";";
        }
        if (!ArgumentChecker.StringEmpty(szDatabase))
        {
            text = text + "Database=" + szDatabase + ";";
        }
        Connection.ConnectionString = text;
    }

    public int Connect(string szDatabase, string szUser, string szPasswd, string szHostName)
    {
        try
        {
            BuildConnectionString(szDatabase, szUser, szPasswd, szHostName);
            foreach (DictionaryEntry connOption in ExtraOptions)
            {
                // Each option is appended after the built string, for example "Max Pool Size=10;".
                Connection.ConnectionString = Connection.ConnectionString + connOption.Key + "=" + connOption.Value + ";";
            }
            Connection.Open();
            return 0;
        }
        catch (Exception e)
        {
            return SaveStatus(e, 11);
        }
    }

    public int Disconnect()
    {
        try
        {
            Connection.Close();
            return 0;
        }
        catch (Exception e)
        {
            return SaveStatus(e, 11);
        }
    }

    public int FreeConnect()
    {
        return 5;
    }

    public int ChangeDatabase(string szDatabase, string szUser, string szPasswd, bool bConnected)
    {
        // Only the database name is used; user, password and the connected flag are ignored.
        Connection.ChangeDatabase(szDatabase);
        return 0;
    }

    public virtual int SetOptions(string connOptions)
    {
        if (connOptions == null)
        {
            return 0;
        }
        // "MaxPoolSize=20;Pooling=true" stores Max Pool Size=20 and Pooling=true, and a later
        // duplicate overwrites an earlier one. A trailing ';' yields an empty segment whose name
        // maps to empty, so it is skipped before the value is read.
        string[] options = connOptions.Split(';');
        foreach (string option in options)
        {
            string[] nameAndValue = option.Split('=');
            string optionName = MapOptionName(nameAndValue[0]);
            if (optionName != string.Empty)
            {
                ExtraOptions[optionName] = nameAndValue[1];
            }
        }
        return 0;
    }

    /// <summary>
    /// Matches ignoring case and returns the provider's spelling; unknown names give an empty
    /// string, which SetOptions skips.
    /// </summary>
    public virtual string MapOptionName(string connOption)
    {
        if (string.Compare(connOption, "Pooling", true) == 0)
        {
            return "Pooling";
        }
        if (string.Compare(connOption, "MaxPoolSize", true) == 0)
        {
            return "Max Pool Size";
        }
        if (string.Compare(connOption, "MinPoolSize", true) == 0)
        {
            return "Min Pool Size";
        }
        if (string.Compare(connOption, "ConnectionLifetime", true) == 0)
        {
            return "Connection Lifetime";
        }
        return string.Empty;
    }

    public void GetProperty(ConnectionProps eConnProp, out object Value)
    {
        Value = null;
    }

    public void SetProperty(ConnectionProps eConnProp, object Value)
    {
        Value = null;
    }

    public int Rollback(int ilTransID)
    {
        // Status 18 means no transaction has been started on this connection.
        if (Transaction == null)
        {
            return 18;
        }
        Transaction.Rollback();
        return 0;
    }

    public int Commit(int ilTransID)
    {
        if (Transaction == null)
        {
            return 18;
        }
        Transaction.Commit();
        return 0;
    }

    public int StartTransaction(int ilTransID, short iIsoLevel)
    {
        // The ID and isolation level are ignored, and the connection's default level is used.
        Transaction = Connection.BeginTransaction();
        return 0;
    }

    public int BeginTransaction(int ilTransID, int iIsoLevel)
    {
        Transaction = Connection.BeginTransaction();
        return 0;
    }

    public int GetErrorMessage(ref StringBuilder ErrorMessage)
    {
        ErrorMessage.Append(_lastErrorMessage);
        return 0;
    }
}
