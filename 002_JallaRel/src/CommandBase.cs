/*
 * Adapts an ADO.NET IDbCommand to the ISQLCommand contract and reports each outcome as an integer
 * status, with 0 for success. SetParameter creates parameters on demand, Prepare sets the SQL
 * text, and Execute attaches the connection's current transaction, runs a reader and hands it to
 * the subclass's CreateCursor. At most one reader is held; Prepare, Execute and Release close it
 * before going on. Caught exceptions keep their message for GetErrorMessage.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using Borland.Data.Common;

public abstract partial class CommandBase : ISQLCommand
{
    /// <summary>
    /// Disposed and set to null by Release.
    /// </summary>
    internal IDbCommand command;

    private ConnectionBase2 provider;

    /// <summary>
    /// Reader from the latest Execute; it stays open for the cursor built on it until the next
    /// Prepare, Execute or Release.
    /// </summary>
    internal IDataReader reader;

    private int iRowsAffected;

    private string _lastErrorMessage;

    protected abstract DataReaderCursor CreateCursor(IDataReader dataReader);

    /// <summary>
    /// When true, Prepare rewrites SQL through SqlTranslator and SetParameter gives new parameters
    /// generated names.
    /// </summary>
    protected bool TranslateSql;

    protected char ParameterMarker;

    protected bool MarkerPrefixed;

    protected bool IsPrepared;

    ~CommandBase()
    {
    }

    /// <summary>
    /// Keeps the message for GetErrorMessage and returns iRet unchanged as the status.
    /// </summary>
    protected int RecordError(Exception E, int iRet)
    {
        _lastErrorMessage = E.Message;
        return iRet;
    }

    public virtual int GetParameter(short paramNumber, short bindNum, ref object Value, ref bool IsNull)
    {
        // paramNumber is a zero-based index into the command's parameter collection.
        IDataParameter dataParameter = (IDataParameter)command.Parameters[paramNumber];
        Value = dataParameter.Value;
        IsNull = ArgumentChecker.OleEquivalentIsNull(Value);
        return 0;
    }

    public virtual int SetParameter(short paramNumber, short bindNum, ParameterDirection paramType, BdpType type, BdpType InType, int iLength, int iPrecision, int iScale, object Value, bool IsNull)
    {
        // Pads the collection up to paramNumber, so setting index 2 on an empty collection creates
        // three parameters, named p1, p2 and p3 under translation.
        while (command.Parameters.Count <= paramNumber)
        {
            IDbDataParameter dbDataParameter = command.CreateParameter();
            if (TranslateSql)
            {
                dbDataParameter.ParameterName = ((!MarkerPrefixed) ? "p" : (ParameterMarker + "p")) + (command.Parameters.Count + 1);
            }
            command.Parameters.Add(dbDataParameter);
        }
        IDbDataParameter parameter = (IDbDataParameter)command.Parameters[paramNumber];
        DbType dbType = SqlTranslator.ToDbType(type);
        try
        {
            // A mapping to DbType.Object leaves the parameter's type untouched; any failure
            // setting type, value or direction returns status 7.
            if (dbType != DbType.Object)
            {
                parameter.DbType = dbType;
            }
            parameter.Value = Value;
            parameter.Direction = paramType;
            return 0;
        }
        catch (Exception e)
        {
            return RecordError(e, 7);
        }
    }

    public virtual int Prepare(string szCmdText, short bindNum)
    {
        if (reader != null)
        {
            reader.Close();
            reader = null;
        }
        if (TranslateSql)
        {
            // Translation happens once here, and IsPrepared keeps Execute from parsing the text
            // again afterwards.
            szCmdText = SqlTranslator.ParseSQL(szCmdText, false, ParameterMarker);
        }
        command.CommandType = CommandType.Text;
        command.CommandText = szCmdText;
        IsPrepared = true;
        return 0;
    }

    public virtual int PrepareProc(string szCmdText, short bindNum)
    {
        return 17;
    }

    public int Execute(out ISQLCursor isqlCursor, ref short colNum)
    {
        if (reader != null)
        {
            reader.Close();
            reader = null;
        }
        isqlCursor = null;
        try
        {
            // The transaction is read on every execution, so a command follows transactions begun
            // after it was created.
            command.Transaction = provider.Transaction;
            reader = command.ExecuteReader();
            iRowsAffected = reader.RecordsAffected;
            colNum = (short)reader.FieldCount;
            isqlCursor = CreateCursor(reader);
            return 0;
        }
        catch (Exception E)
        {
            return RecordError(E, -1);
        }
        finally
        {
            // Runs whether or not execution failed; unprepared text under translation is passed
            // through ParseSQL with true.
            if (TranslateSql && !IsPrepared)
            {
                command.CommandText = SqlTranslator.ParseSQL(command.CommandText, true, ParameterMarker);
            }
        }
    }

    public int Close()
    {
        // Only clears IsPrepared; the reader and command stay until Release.
        IsPrepared = false;
        return 5;
    }

    public int Release()
    {
        if (reader != null)
        {
            reader.Close();
            reader = null;
        }
        IsPrepared = false;
        if (command != null)
        {
            command.Dispose();
            command = null;
        }
        return 0;
    }

    public virtual int GetStoredProcedureSQL(StringBuilder sbProcedure, ArrayList ParamList)
    {
        return 17;
    }

    public int GetRowsAffected(ref int RowsAffected)
    {
        RowsAffected = iRowsAffected;
        return 0;
    }

    public int GetErrorMessage(ref StringBuilder ErrorMessage)
    {
        // Appends to the caller's builder; before any error the message is null and StringBuilder
        // appends nothing.
        ErrorMessage.Append(_lastErrorMessage);
        return 0;
    }

    public virtual int SetOptions(string[] connOptions)
    {
        return 0;
    }
}
