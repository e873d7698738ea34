/*
 * Wraps one prepared statement on a MySqlProtocol2 connection. ReadPrepareResponse sends the
 * prepare command, keeps the statement id and the column and parameter counts, reads the
 * definitions and moves the statement to Ready. SetRowData then binds parameter data, and
 * GetReader returns the row reader, reading all rows at once when fetchAll is set. Release drains
 * pending results, sends a close packet for a Ready statement and clears the per-statement state.
 * ResetStatementId sets the id to -1 so that neither Release nor ReleaseStatement handles it
 * again.
 */
using System;

using JallaRel.Data.Common;


namespace JallaRel.MySql
{
    internal partial class PreparedResultReader : DbCommand
    {
        #region Fields
        private ResultSetReader reader;
        private int statementId;
        private int paramCount;
        private int columnCount;
        private ColumnMetadata[] columns;
        private bool parametersBound;
        #endregion

        #region .ctor
        internal PreparedResultReader(MySqlProtocol2 connection) : base(connection)
        {
            this.State = DbCommand.StatementState.Pending;
        }
        #endregion

        #region Methods

        protected override void Release()
        {
            MySqlProtocol2 connection = (MySqlProtocol2)this.Connection;

            // Nothing is sent or cleared when the connection is Failed or Receiving, or when the
            // id is already -1.
            if ((connection.t() == ResultState.Failed) ||
                (connection.t() == ResultState.Receiving) ||
                (this.statementId == -1))
            {
                return;
            }

            connection.ReadAllResults(true);
            // Only a Ready statement sends the VarString command code followed by its 32-bit id;
            // no reply is read for it.
            if (this.State != DbCommand.StatementState.Pending)
            {
                connection.BeginCommand(FieldType.VarString);

                PacketBuffer packets = connection.Packets;
                packets.WriteInt32(this.statementId);
                packets.FinishPacket();
                this.State = DbCommand.StatementState.Pending;
                this.ResetStatementId();
            }

            this.columnCount = 0;
            this.paramCount = 0;
            if (this.reader != null)
            {
                this.reader.Dispose();
                this.reader = null;
            }
            this.columns = null;
            this.Fields = null;

            connection.a(ResultState.Unset);
        }

        public void ResetStatementId()
        {
            this.statementId = -1;
        }

        public void ReadPrepareResponse(byte[] command, int length)
        {
            MySqlProtocol2 connection = (MySqlProtocol2)this.Connection;
            PacketBuffer packets;

            connection.r();

            // noResponse is true because the reply is read right below. A first byte of 255 raises
            // error 2013.
            connection.SendCommand(FieldType.MediumBlob, command, length, true);

            packets = connection.Packets;
            packets.ReadPacket();

            if (packets.ReadUInt8() == 255)
            {
                throw new MySqlException(2013);
            }

            // The reply holds a 32-bit statement id, then a 16-bit column count and a 16-bit
            // parameter count.
            this.statementId = packets.ReadInt32();	// statementId
            this.columnCount = packets.ReadInt16();	// numCols
            this.paramCount = packets.ReadInt16(); 	// numParams
            this.reader = null;

            // Parameter definitions are read only when there are parameters and TypeMapper.i's
            // result compares at or above 04.01.02 as a string.
            if ((this.paramCount != 0) &&
                (string.Compare(TypeMapper.i(connection.ServerVersion), "04.01.02") >= 0))
            {
                this.ReadColumnDefinitions();
            }

            if (this.columnCount != 0)
            {
                if ((connection.ServerStatus & ResultOptions.Bit1) == 0)
                {
                    connection.ServerStatus |= ResultOptions.Bit0;
                }

                if (packets.Length() > packets.Position())
                {
                    connection.InsertId = packets.ReadLengthEncodedInt();
                }

                // Column definitions are read through a header reader created with 7. The
                // resulting columns are kept in this.columns and also handed to the row reader.
                ResultSetReader headerReader = new ResultSetReader(connection, null, 7, false);
                headerReader.c();
                this.columns = connection.a(headerReader, this.columnCount);
                this.reader = new ResultSetReader(connection, this.columns, this.columnCount, false);
            }

            // The connection returns to Unset and the statement becomes Ready even without
            // columns, in which case reader stays null.
            connection.a(ResultState.Unset);
            this.State = DbCommand.StatementState.Ready;
        }

        public void ReadColumnDefinitions()
        {
            ResultSetReader definitions = new ResultSetReader((MySqlProtocol2)this.Connection, null, 5, false);
            definitions.c();
        }

        public override void SetRowData(ColumnMetadata[] fields, byte[] rowData, int[] dataOffsets, int[] dataLengths)
        {
            // Binding fails with 2029 before the statement is Ready and with 2032 when it has no
            // parameters.
            if (this.State == DbCommand.StatementState.Pending)
            {
                throw new MySqlException(2029);
            }

            if (this.paramCount == 0)
            {
                throw new MySqlException(2032);
            }

            this.parametersBound = true;
            base.SetRowData(fields, rowData, dataOffsets, dataLengths);
        }

        private void FetchAllRows()
        {
            MySqlProtocol2 connection = (MySqlProtocol2)this.Connection;
            // Requires the Sending state. After c() runs on the reader, its Position becomes
            // EndPosition and both positions go to SetRecordCounts.
            if (connection.t() != ResultState.Sending)
            {
                throw new MySqlException(2014);
            }

            this.reader.c();
            connection.SetRecordCounts(this.StartPosition, this.EndPosition = this.reader.Position());
        }

        public override ResultReader GetReader(bool fetchAll)
        {
            if (this.State != DbCommand.StatementState.Ready)
            {
                throw new MySqlException(2029);
            }

            this.Connection.r();
            this.e();
            // StartPosition is taken after e(). With fetchAll the state then becomes EndOfData or
            // Unset, depending on further results; otherwise EndPosition is reset to 0.
            this.StartPosition = this.Connection.w();
            if (fetchAll && (this.reader != null))
            {
                this.FetchAllRows();
                this.Connection.a(this.Connection.HasMoreResults() ? ResultState.EndOfData : ResultState.Unset);
            }
            else
            {
                this.EndPosition = 0;
            }

            if (this.reader == null)
            {
                this.Connection.a(ResultState.Unset);
            }
            return this.reader;
        }

        public override void Seek2(long position)
        {
            throw new System.NotSupportedException("Seek() not supported.");
        }

        public override int GetFieldCount()
        {
            // Returns the parameter count, not the column count.
            return this.paramCount;
        }

        public override object GetOutputValue()
        {
            throw new System.NotSupportedException("ParamResult not supported.");
        }

        public int GetStatementId()
        {
            return this.statementId;
        }

        #endregion
    }
}
