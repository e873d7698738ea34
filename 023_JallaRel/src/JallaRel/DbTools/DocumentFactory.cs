/*
 * Creates documents for one provider and file extension; the empty extension means database object
 * documents, which CreateDocument resolves against an open connection before returning them. For
 * those, the moniker is split into object type, object name and connection name. An unpinned open
 * document of the same object type is reused when one exists, and the object is described from the
 * database and loaded into it. A brand-new document is built by the virtual
 * InternalCreateDocument, which returns null in the base so that subclasses override it.
 */
using System;
using System.Windows.Forms;

using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
  /// <summary>
  /// Base document factory.
  /// </summary>
  public class DocumentFactory : IDocumentFactory
  {
    protected Guid provider;
    protected string extension;

    public DocumentFactory(Guid provider, string extension)
    {
      this.provider = provider;
      this.extension = extension;
    }

    #region Properties
    public string Extension
    {
      get { return extension; }
    }

    public Guid Provider
    {
      get { return provider; }
    }
    #endregion

    #region Methods
    public IDocument CreateDocument(string moniker, string view, bool createNew, IHierarchy hierarchy, INode item)
    {
      IDocument document = null;

      // Only object monikers go through the lookup below; any other extension goes straight to
      // InternalCreateDocument at the end.
      if (extension == string.Empty)
      {
        IDatabaseProvider databaseProvider = ServiceManager.Providers[Provider];
        SchemaObjectNameConverter converter =
          (SchemaObjectNameConverter)databaseProvider.CreateObject("SchemaObjectNameConverter");
        // The provider's identifier quote is passed so quoted names keep their separators; as used
        // below, parts[0] is the object type, parts[1] the object name and parts[2] the connection
        // name.
        string[] parts = DocumentUtils.SplitMoniker(moniker, converter.IdentQuote);
        if (parts == null)
          return null;

        string objectType = parts[0];

        // The active document is preferred over other open ones. Pinned documents are never taken
        // over, because the chosen document is re-initialized with the new object.
        DbObjectDocument activeDocument = ServiceManager.Documents.ActiveDocument as DbObjectDocument;
        if (activeDocument != null && !activeDocument.IsPinned && activeDocument.DbObject.ObjectType == objectType)
        {
          document = activeDocument;
        }
        else
        {
          foreach (IDocument openDocument in ServiceManager.Documents)
          {
            DbObjectDocument objectDocument = openDocument as DbObjectDocument;
            if (objectDocument != null && !objectDocument.IsPinned && objectDocument.DbObject.ObjectType == objectType)
            {
              document = openDocument;
              break;
            }
          }
        }

        IDataConnection connection = null;
        // Connection names are matched case-insensitively and the first match wins; a moniker
        // naming no open connection yields null.
        for (int i = 0; i < ServiceManager.Connections.Count; i++)
        {
          if (string.Compare(ServiceManager.Connections[i].Name, parts[2], true) == 0)
          {
            connection = ServiceManager.Connections[i];
            break;
          }
        }

        if (connection == null)
          return null;

        // With createNew set the database is not queried, so a reused document is returned without
        // being re-initialized.
        if (!createNew)
        {
          ServiceManager.Wait.Start();
          try
          {
            try
            {
              DataConnectionSupport connectionSupport = (DataConnectionSupport)connection.ConnectionSupport;
              IDbObject dbObject = connectionSupport.DescribeDatabaseObject(parts[1], false, new string[] { objectType });
              // An object the server cannot describe gives null even when a document was found for
              // reuse; the finally block still stops the wait indicator.
              if (dbObject == null)
                return null;

              if (document == null)
                document = InternalCreateDocument(moniker, view, createNew, hierarchy, item);

              ((DbObjectDocument)document).Initialize(dbObject.ConnectionSupport.Hierarchy, (DbObject)dbObject);
            }
            catch (Exception ex)
            {
              // Errors are shown and swallowed, so control reaches the fallback creation below and
              // a document may still be returned.
              ServiceManager.Messages.ShowError(null, ex);
            }
          }
          finally
          {
            ServiceManager.Wait.Stop();
          }
        }
      }

      if (document == null)
        document = InternalCreateDocument(moniker, view, createNew, hierarchy, item);

      return document;
    }

    /// <summary>
    /// The view is taken by ref only to match the interface; it is passed on by value and the
    /// caller's variable is never changed.
    /// </summary>
    IDocument IDocumentFactory.CreateDocument(string moniker, ref string view, bool createNew, IHierarchy hierarchy, INode item)
    {
      return CreateDocument(moniker, view, createNew, hierarchy, item);
    }

    /// <summary>
    /// Returns null here, so a factory that does not override it yields documents only by reusing
    /// open ones.
    /// </summary>
    protected virtual IDocument InternalCreateDocument(string moniker, string view, bool createNew, IHierarchy hierarchy, INode item)
    {
      return null;
    }
    #endregion
  }
}
