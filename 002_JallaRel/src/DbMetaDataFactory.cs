using System;
using System.Data;
using System.IO;

namespace JallaRel.Common
{
  /// <summary>
  /// Base of a metadata factory: answers GetSchema collections for one server version; the
  /// collections' descriptions come from the metadata document (XML) when the assembly carries one.
  /// </summary>
  internal abstract class DbMetaDataFactory
  {
    private readonly string version;
    private readonly string dataSourceName;
    private readonly DataSet metaData = new DataSet("MetaData");

    protected DbMetaDataFactory(Stream metaDataStream, string version, string dataSourceName)
    {
      this.version = version;
      this.dataSourceName = dataSourceName;
      if (metaDataStream != null)
        using (metaDataStream)
          metaData.ReadXml(metaDataStream);
    }

    public string Version
    {
      get { return version; }
    }

    public string DataSourceName
    {
      get { return dataSourceName; }
    }

    /// <summary>The metadata document's tables (empty when the assembly carries none).</summary>
    protected DataSet MetaData
    {
      get { return metaData; }
    }

    public abstract DataTable GetSchema(ConnectionBase connection, ConnectionDriver internalConnection, string collectionName, string[] restrictions);
  }
}
