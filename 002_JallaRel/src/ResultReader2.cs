/*
 * Prepares a statement on the server and hands out a row reader over its results. ReadResponse
 * must run first: it sends the prepare packet, reads the statement id and counts, reads column
 * metadata and sets streamState to Open. Bind and Fetch refuse to run until then, and Fetch
 * returns the reader that ReadResponse built. Reset tells the server to close the statement,
 * clears the counts and the reader, and sets streamState back to Closed. The connection's reader
 * state moves to Executing during that work and back to Open afterwards.
 */
using System;
using System.Data.Common;

internal partial class ResultReader2 : Command
{
    internal const int DefaultLimit = 100;
    MySqlRowReader streaming;
    int statementID;
    int fieldCount;
    int totalPackets;
    ColumnDefinition[] dataPackets;
    bool fetched = false;
    long maxLength;

    internal ResultReader2(MySqlConnectionHandle reader) : base(reader) 
    {
        streamState = DownloadState.Closed;
    }
    
    #region non-interface methods
    protected override void Reset()
    {
        MySqlConnectionHandle entry = (MySqlConnectionHandle)reader;
        // On a closed connection Reset returns at once, leaving the statement id, counts and
        // reader as they were.
        if (entry.ReaderState == ConnectionStatus.Closed) return;

        entry.SetReaderState(ConnectionStatus.Executing);
        entry.SetStreaming(false);
        entry.InitIO();

        // A close packet is sent only for a statement that was prepared; it carries the 4-byte
        // statement id.
        if (streamState != DownloadState.Closed)
        {
            entry.Send(ServerCommand.CloseStatement);
            PacketBuffer writer = entry.Packet;
            writer.WriteInt32(statementID);
            writer.Flush();

            streamState = DownloadState.Closed;
            statementID = 0;
        }

        fieldCount = 0;
        totalPackets = 0;

        if (streaming != null)
        {
            streaming.Dispose();
            streaming = null;
        }

        dataPackets = null;
        param = null;
        entry.SetReaderState(ConnectionStatus.Open);
    }

    public void ReadResponse(byte[] packet, int length)
    {
        MySqlConnectionHandle entry = (MySqlConnectionHandle)reader;

        entry.DisableBuffering();

        entry.Send(ServerCommand.Prepare, packet, length, true);
        PacketBuffer stmt = entry.Packet;
        // The first byte of the reply is its marker: a 255 there is a failed prepare, raised as
        // error 2013; otherwise the marker is skipped.
        if (stmt.PeekByte() == 255)
            throw new MySqlException(2013);
        stmt.ReadByte();

        // The reply fields come in a fixed order: a 3-byte statement id, then two 2-byte counts.
        statementID = stmt.ReadInt3();
        fieldCount = stmt.ReadInt2();
        totalPackets = stmt.ReadInt2();

        streaming = null;
        // The version check is a string comparison, so it holds only while both sides share the
        // same zero-padded format.
        if (totalPackets != 0 && (String.Compare(MySqlTypeHelper.FormatVersionNumber(entry.ServerVersion), "04.01.02") >= 0))
        {
            ReadMetadata();
        }

        // With no columns, streaming stays null, and Fetch later returns null.
        if (fieldCount != 0)
        {
            if ((entry.Status & 2) == 0)
                entry.Status |= 1;

            if (stmt.PeekInt8() > stmt.Remaining)
                entry.LastFQuery = stmt.ReadInt8();

            MySqlRowReader c = new MySqlRowReader(entry, null, 7, false);
            c.Open(false);
            
            dataPackets = entry.ReadMetaData(c, fieldCount);
            streaming = new MySqlRowReader(entry, dataPackets, fieldCount, false);
        }

        entry.SetReaderState(ConnectionStatus.Open);
        streamState = DownloadState.Open;
    }

    public void ReadMetadata()
    {
        MySqlRowReader entry = new MySqlRowReader((MySqlConnectionHandle)reader, null, 5, false);
        entry.Open(false);
    }

    private void PrepareResult()
    {
        MySqlConnectionHandle entry = (MySqlConnectionHandle)reader;
        // A fetch state is required, otherwise error 2014 is raised.
        if (entry.ReaderState != ConnectionStatus.Fetching)
            throw new MySqlException(2014);

        streaming.Open(true);
        entry.ActiveStreaming = streaming.NextResult();
    }
    #endregion

    #region Command overrides
    public override void Bind(ColumnDefinition[] packets, byte[] buffer, int[] paramSizes, int[] tellSizes)
    {
        // Binding needs a prepared statement (2029) with a nonzero count (2032).
        if (streamState == DownloadState.Closed)
            throw new MySqlException(2029);

        if (totalPackets == 0)
            throw new MySqlException(2032);

        fetched = true;
        base.Bind(packets, buffer, paramSizes, tellSizes);
    }

    public override RowReader Fetch(bool read)
    {
        // Only an Open statement can be fetched; a Closed one raises 2029.
        if (streamState != DownloadState.Open)
            throw new MySqlException(2029);

        reader.DisableBuffering();
        ReadAhead();

        // The reader is opened and advanced only when the caller asks to read.
        if (read && streaming != null)
        {
            PrepareResult();
        }

        // With no reader, the connection goes back to Open and null is returned.
        if (streaming == null)
            reader.SetReaderState(ConnectionStatus.Open);
        return streaming;
    }

    public override void Seek2(long newPosition)
    {
        throw new NotSupportedException("Seek() not supported.");
    }

    public override long Length
    {
        get { return maxLength; }
    }

    public override int FieldCount
    {
        get { return totalPackets; }
    }

    public override object ParamResult
    {
        get
        {
            throw new NotSupportedException("ParamResult not supported.");
        }
    }

    public int StatementId
    {
        get { return statementID; }
    }
    #endregion
}
