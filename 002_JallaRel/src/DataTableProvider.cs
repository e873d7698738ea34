using System;
using System.Data;
using System.IO;

/// <summary>
/// One GetSchema request: the collection and its restriction values.
/// </summary>
internal sealed class CollectionRequest
{
  public readonly string CollectionName;
  public readonly string[] Restrictions;

  public CollectionRequest(string collectionName, string[] restrictions)
  {
    CollectionName = collectionName;
    Restrictions = restrictions;
  }
}

/// <summary>
/// Base of a schema provider: answers GetSchema collections for one server version; the
/// collections' descriptions come from the metadata document (XML) when the assembly carries one.
/// </summary>
internal abstract class DataTableProvider
{
  private readonly string version;
  private readonly string dataSourceName;
  private readonly DataSet metaData = new DataSet("MetaData");

  protected DataTableProvider(Stream metaDataStream, string version, string dataSourceName)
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

  public abstract DataTable GetDataTable(ConnectionBase connection, CollectionRequest request, string collectionName, string[] restrictions);
}
