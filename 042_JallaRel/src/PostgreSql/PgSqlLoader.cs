using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Net;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using JallaRel.PostgreSql;
using JallaRel.Common;


namespace JallaRel.PostgreSql
{
	[DesignerSerializer("JallaRel.PostgreSql.Design.PgSqlLoaderSerializer, JallaRel.PostgreSql.Design",
        "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]

	/// <summary>
	/// Bulk copies data from your application to a PostgreSQL table.
	/// </summary>
    /// <remarks>
    /// <para>
    /// The <see cref="PgSqlLoader"/> class enables 
    /// developers to bulk copy data from their application 
    /// to a <see cref="PgSqlLoader.TableName"/> in PostgreSQL. 
    /// The bulk copy is communicated through the 
    /// <see cref="PgSqlLoader.Connection"/> property which 
    /// represents an open and available 
    /// <see cref="PgSqlConnection"/>.
    /// </para>
    /// <para>
    /// To bulk copy data into PostgreSQL call the
    /// <see cref="PgSqlLoader.Open"/> method, set the column values one by one
    /// and call the <see cref="PgSqlLoader.NextRow"/> method to send the loaded row
    /// to the server. Repeat calls to the <see cref="PgSqlLoader.SetValue"/> and  <see cref="PgSqlLoader.NextRow"/>
    /// for each column in the row and then call the <see cref="PgSqlLoader.Close"/>
    /// to Close the <see cref="PgSqlLoader"/> instance.
    /// </para>
    /// </remarks>
    /// <example>
    /// This example Open a new <see cref="PgSqlLoader"/>, 
    /// and send 3 rows to the <c>Application</c> table.
    /// <code>
    /// using PgSqlLoader loader = new PgSqlLoader();
    /// 
    /// loader.Connection = conn;
    /// loader.TableName = "Application";
    /// 
    /// loader.Open();
    /// 
    /// loader.SetValue(0, 1);
    /// loader.SetValue(1, "Name 1");
    /// loader.NextRow();
    /// 
    /// loader.SetValue(0, 2);
    /// loader.SetValue(1, "Name 2");
    /// loader.NextRow();
    /// 
    /// loader.SetValue(0, 3);
    /// loader.SetValue(1, "Name 3");
    /// loader.NextRow();
    /// 
    /// loader.Close();
    /// </code>
    /// </example>

    [Designer("JallaRel.PostgreSql.Design.PgSqlLoaderDesigner, JallaRel.PostgreSql.Design")]
    [ResourceDescription("DbLoader_Description")]
    public sealed class PgSqlLoader : DbLoader
    {
        internal const string DateFormat = "yyyy-MM-dd";
        internal const string TimeFormat = "HH:mm:ss";
        internal const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
        internal const string CompactDateTimeFormat = "yyyyMMddHHmmss";

        MemoryStream loaderBuffer;
        object[] rowBuffer;

        PgSqlCommand cmd;
        PgSqlDataReader r;

        /// <summary>
        /// Initializes a new <see cref="PgSqlLoader"/> instance.
        /// </summary>
        /// <remarks>
        /// The initial properties of the instance are set to the default value
        /// as not specified in the constructor.
        /// </remarks>
        public PgSqlLoader() : this(String.Empty)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="PgSqlLoader"/> instance with the specified TableName.
        /// </summary>
        /// <param name="tableName">Name of the <c>PgSql</c> destination table.</param>
        /// <remarks>
        /// This constructor is an easy way to create a 
        /// <see cref="PgSqlLoader"/> object. The 
        /// <see cref="PgSqlLoader.TableName"/> is set to the value 
        /// passed in the <paramref name="tableName"/> argument.
        /// </remarks>
        /// 
        public PgSqlLoader(string tableName) : this(tableName, null)
        {
        }

        /// <summary>
        /// Initializes a new <see cref="PgSqlLoader"/> instance with the specified TableName and PgSqlConnection.
        /// </summary>
        /// <param name="tableName">Name of the <c>PgSql</c> destination table.</param>
        /// <param name="connection">A <see cref="PgSqlConnection"/> that represents the connection to a PostgreSQL Server.</param>
        /// <remarks>
        /// This constructor is an easy way to create a 
        /// <see cref="PgSqlLoader"/> object. The 
        /// <see cref="PgSqlLoader.TableName"/> is set to the value 
        /// passed in the <paramref name="tableName"/> argument.
        /// The <see cref="PgSqlLoader.Connection"/> property is set 
        /// to the <see cref="PgSqlConnection"/> value in the 
        /// <paramref name="connection"/> argument.
        /// </remarks>
        public PgSqlLoader(string tableName, PgSqlConnection connection)
        {
            TableName = tableName;
            Connection = connection;
        }

        /// <summary>
        /// Release the resources allocated by this <see cref="PgSqlLoader"/> instance.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                { 
                    Close();
                }
                catch
                { 
                }
            }
                
            base.Dispose(disposing);
        }

		/// <summary>
		/// PostgreSQL connection to be used.
		/// </summary>
        [DefaultValue(null),
        ResourceDescription("PgSqlLoader_Connection"), Category("Data"),
        MergableProperty(false),
        Editor("JallaRel.PostgreSql.Design.PgSqlConnectionEditor, JallaRel.PostgreSql.Design",
        "System.Drawing.Design.UITypeEditor, System.Drawing")]
        public PgSqlConnection Connection
		{
			get
            {
                return(PgSqlConnection)base.Connection; 
            }
			set
            {
                base.Connection = value;
            }
		}

		/// <summary>
		/// Name of the PosgreSQL destination table in the database.
		/// </summary>
        [Editor("JallaRel.PostgreSql.Design.PgSqlLoaderTableNameEditor, JallaRel.PostgreSql.Design",
        "System.Drawing.Design.UITypeEditor, System.Drawing"),
        ResourceDescription("PgSqlLoader_TableName"),
        RefreshProperties(RefreshProperties.Repaint), Category("Data")]
        public string TableName
        {
            get
            {
                return base.TableName;
            }
            set
            {
                base.TableName = value;
            }
        }

        private bool ShouldSerializeColumns()
        {
            return Columns != null && Columns.Count > 0;
        }

        private void ResetColumns()
        {
            if (Columns != null)
                Columns.Clear();
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        ResourceDescription("PgSqlLoader_Columns"), Category("Data"), MergableProperty(false)]
        public new PgSqlLoaderColumnCollection Columns
        {
            get
            {
                return (PgSqlLoaderColumnCollection)base.Columns;
            }
        }

		/// <override/>
        public override void Open()
        {
            if (isOpened)
                return;

            CheckTableName();
            CheckConnection();

            if (Columns.Count == 0)
                CreateColumns();

            if (rowBuffer == null)
                rowBuffer = new object[Columns.Count];

            if (loaderBuffer == null)
                loaderBuffer = new MemoryStream(loaderBufferSize);

            if (cmd == null)
                cmd = Connection.CreateCommand();

            StringBuilder sb = new StringBuilder();

            sb.Append("COPY ");
            sb.Append(TableName);
            sb.Append(" (");

            for (int i = 0; i < Columns.Count; i++)
            {
                sb.Append(Columns[i].Name);
                sb.Append(", ");
            }

            sb.Remove(sb.Length - 2, 2);
            sb.Append(") FROM STDIN");
            sb.Append(" WITH NULL as 'NULL'");

            cmd.CommandText = sb.ToString();
            cmd.Prepare();

            r = cmd.ExecuteReader();

            isOpened = true;
        }

        /// <override/>
        public override void Close()
        {
            bool wasOpened = isOpened;
            try
            { 
                CheckOpen();
                isOpened = false;

                if (r == null || r.IsClosed)
                    return;
            
                try
                {
                    if (Connection.ProtocolVersion == ProtocolVersion.Ver30)
                    {
                        loaderBuffer.WriteByte((byte)'c');
                        
                        int len = 4;
                        byte[] len_byte = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(len));
                        loaderBuffer.Write(len_byte, 0, 4);
                    }
                    else
                    {
                        loaderBuffer.WriteByte((byte)'\\');
                        loaderBuffer.WriteByte((byte)'.');
                        loaderBuffer.WriteByte((byte)'\n');
                    }

                    SendBuffer();

                    if (Connection.ProtocolVersion == ProtocolVersion.Ver30)
                    {
                        r.QueryExecutor.QueryCopyDone(true, false);
                    }

                    r.QueryExecutor.ParseEnd(false);
                }
                catch (Exception e)
                {
                    CloseProlog();

                    if (Connection.GetInnerConnection().CatchException(e))
                        throw e;

                    PgSqlLoaderErrorEventArgs loaderEventArgs = new PgSqlLoaderErrorEventArgs(e as PgSqlException);

                    // The user needs to know about the error, so raise the Error event
                    PgSqlLoaderErrorEventHandler del =(PgSqlLoaderErrorEventHandler)Events[errorEventKey];
                    if (del != null) 
						del(this, loaderEventArgs);

                    // If the user doesn't want to throw a exception, we don't have anything to do
                    if (!loaderEventArgs.Ignore)
                        throw e;
                }
                finally
                {
                    r.Close();
                }
            }
            catch (InvalidOperationException) when (!wasOpened)
            { 
                // Closing a loader that is not open does nothing; errors of ending the copy reach the caller.
            }
        }

        private void CloseProlog()
        {
            isOpened = false;
            loaderBuffer.Close();
            loaderBuffer = null;
            rowBuffer = null;

            cmd.Dispose();
            cmd = null;
        }
        
        protected override JallaRel.Common.DbLoaderColumnCollection NewColumnCollection()
        {
            return new PgSqlLoaderColumnCollection();
        }

        protected override string QuoteIfNeed(string str)
        {
            return PgSqlTypeConverter.QuoteIfNeed(str);
        }

        protected override string QuoteTableName(string typeName)
        {
            return PgSqlTypeConverter.ConvertToPgDbTypeTypeName(typeName);
        }

        protected override DbLoaderColumn CreateColumn(string columnName, Type type)
        {
            return new PgSqlLoaderColumn(QuoteIfNeed(columnName), PgSqlTypeConverter.ToPgSqlType(type));
        }

		/// <override/>
        public override void CreateColumns()
        {
            CheckTableName();
            CheckConnection();

            Columns.Clear();

            PgSqlCommand cmd = new PgSqlCommand();

            try
            {
                cmd.CommandText = TableName;
                cmd.CommandType = CommandType.TableDirect;
                cmd.Connection = Connection;

                PgSqlDataReader r = cmd.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo);
                DataTable dt = r.GetSchemaTable();

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    PgSqlLoaderColumn column = new PgSqlLoaderColumn();

                    column.PgSqlType = (PgSqlType)dt.Rows[i]["ProviderType"];
                    column.Name = (string)dt.Rows[i]["ColumnName"];
                    column.Size = (int)dt.Rows[i]["ColumnSize"];
                    column.Precision = (int)(short)dt.Rows[i]["NumericPrecision"];
                    column.Scale = (int)(short)dt.Rows[i]["NumericScale"];

                    Columns.Add(column);
                }

                r.Close();
            }
            finally
            {
                cmd.Dispose();
            }
        }

		/// <override/>
        public override void SetValue(int i, object value)
        {
            CheckOpen();

            if (i >= Columns.Count)
                throw new IndexOutOfRangeException("Column with index " + i + " does not exist.");

            rowBuffer[i] = value;
        }

		/// <override/>
        public override void NextRow()
        {
            CheckOpen();

            MemoryStream rowStream = new MemoryStream();

            if (Connection.ProtocolVersion == ProtocolVersion.Ver30)
            {
                rowStream.WriteByte((byte)'d');
                rowStream.Position += 4;
            }

            for (int i = 0; i < Columns.Count; i++)
            {
                string strValue = PgSqlTypeConverter.ToText(Connection.GetInnerConnection().GetProtocol().Encoding, Columns[i].PgSqlType, rowBuffer[i], false);
                if (strValue == null)
                    strValue = "NULL";

                byte[] seg;
                if (Connection.Unicode)
                    seg = Encoding.UTF8.GetBytes(strValue);
                else
                    seg = Encoding.Default.GetBytes(strValue);

                rowStream.Write(seg, 0, seg.Length);

                if (i != Columns.Count - 1)
                    rowStream.WriteByte((byte)'\t');
            }

            rowStream.WriteByte((byte)'\n');

            if (Connection.ProtocolVersion == ProtocolVersion.Ver30)
            {
                int len = (int)rowStream.Length - 1;
                byte[] len_byte = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(len));
                long pos = rowStream.Position;

                rowStream.Position = 1;
                rowStream.Write(len_byte, 0, 4);
                rowStream.Position = pos;
            }

            if (rowStream.Length > loaderBufferSize - loaderBuffer.Position)
                SendBuffer();


            loaderBuffer.Write(rowStream.GetBuffer(), 0, (int)rowStream.Length);
        }

        internal void SendBuffer()
        {
            cmd.Connection.GetInnerConnection().GetProtocol().Write(loaderBuffer.ToArray()); 
            cmd.Connection.GetInnerConnection().GetProtocol().Flush();

            loaderBuffer.Position = 0;
            loaderBuffer.SetLength(0);
        }

        [ResourceDescription("")]
        public new event PgSqlLoaderErrorEventHandler Error
        {
            add
            {
                Events.AddHandler(errorEventKey, value);
            }
            remove
            {
                Events.RemoveHandler(errorEventKey, value);
            }
        }
    }
}
