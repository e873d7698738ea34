using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using Borland.Data.Common;
using Borland.Data.Schema;
using JallaRel.MySql;

public abstract partial class ConnectionBase2
{
    protected ConnectionBase2()
    {
        ExtraOptions = new StringDictionary();
    }

    /// <summary>The ADO.NET connection the driver works through.</summary>
    internal IDbConnection conn_
    {
        get { return Connection; }
        set { Connection = value; }
    }

    /// <summary>The connection-string keyword of a host property name; empty for none.</summary>
    public virtual string GetDisplayName(string naturalName)
    {
        return MapOptionName(naturalName);
    }
}

public abstract partial class CommandBase
{
    /// <summary>True when one Execute may return several results.</summary>
    protected bool multiQueryMode_;

    protected CommandBase(ConnectionBase2 provider)
    {
        this.provider = provider;
    }

    /// <summary>The ADO.NET command the driver works through.</summary>
    internal IDbCommand cmd_
    {
        get { return command; }
        set { command = value; }
    }
}

public partial class DataReaderCursor
{
    public DataReaderCursor(IDataReader reader)
    {
        this.reader = reader;
        nRowsAffected = reader.RecordsAffected;
    }
}

namespace JallaRel.Bdp.MySql
{
    /// <summary>
    /// The BDP metadata of a MySQL connection: tables and columns through the connection's
    /// GetSchema collections.
    /// </summary>
    internal class MySqlBdpMetaData : SchemaMetaData
    {
        private readonly MySqlConnection3 connection;

        public MySqlBdpMetaData(MySqlConnection3 connection)
        {
            this.connection = connection;
        }

        protected override string GetQuoteString()
        {
            return "`";
        }

        private MySqlConnection Connection
        {
            get { return (MySqlConnection)connection.conn_; }
        }

        public override DataTable GetTables(string database_, TableType table_type_)
        {
            return Connection.GetSchema("Tables", new string[] { string.IsNullOrEmpty(database_) ? null : database_ });
        }

        public override DataTable GetColumns(string database_, string table_, ColumnType column_type_)
        {
            string owner, table;
            SplitQualifiedName(table_, out owner, out table);
            return Connection.GetSchema("Columns", new string[] { owner == "%" ? (string.IsNullOrEmpty(database_) ? null : database_) : owner, table });
        }
    }
}

/// <summary>
/// The BDP resolver of a MySQL connection (the host asks it for nothing here).
/// </summary>
internal class SqlResolver : ISQLResolver
{
    private readonly ConnectionBase2 connection;

    public SqlResolver(ConnectionBase2 connection)
    {
        this.connection = connection;
    }
}

