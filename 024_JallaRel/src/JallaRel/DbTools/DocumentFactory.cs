/*
 * Builds or reuses editor documents for a moniker. With an empty extension, the factory splits the
 * moniker using the provider's identifier quote. It takes the object type, object name and
 * connection name from parts 0, 1 and 2. It then looks for an unpinned open document of the same
 * object type to reuse and finds the connection by name. Unless createNew is set, it describes the
 * object and initializes the document with it. Subclasses create documents through
 * InternalCreateDocument, which is the fallback whenever no document was found.
 */
using System;
using System.Collections;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	public class DocumentFactory : IDocumentFactory
	{
		/// <summary>
		/// Key into ServiceManager.Providers, used to get the provider's name converter.
		/// </summary>
		protected Guid provider;
		protected string extension;

		public DocumentFactory(Guid provider, string extension)
		{
			this.provider = provider;
			this.extension = extension;
		}

		public string Extension
		{
			get
			{
				return extension;
			}
		}

		public Guid Provider
		{
			get
			{
				return provider;
			}
		}

		public IDocument CreateDocument(string moniker, string view, bool createNew, IHierarchy hierarchy, INode item)
		{
			IDocument document = null;
			// Only the empty-extension case resolves a database object; a factory with an
			// extension goes straight to InternalCreateDocument.
			if (extension == string.Empty)
			{
				IDatabaseProvider databaseProvider = ServiceManager.Providers[Provider];
				SchemaObjectNameConverter nameConverter = (SchemaObjectNameConverter)databaseProvider.CreateObject("SchemaObjectNameConverter");
				string[] parts = DocumentHelper.SplitMoniker(moniker, nameConverter.IdentQuote);
				if (parts == null)
					return null;
				string objectType = parts[0];

				DbObjectDocument activeDocument = ServiceManager.Documents.ActiveDocument as DbObjectDocument;
				// The active document is preferred over the first match in the document list, and
				// pinned documents are never reused.
				if (activeDocument != null && !activeDocument.IsPinned && activeDocument.DbObject.ObjectType == objectType)
					document = activeDocument;
				else
				{
					foreach (IDocument doc in ServiceManager.Documents)
					{
						DbObjectDocument objectDocument = doc as DbObjectDocument;
						if (objectDocument != null && !objectDocument.IsPinned && objectDocument.DbObject.ObjectType == objectType)
						{
							document = doc;
							break;
						}
					}
				}

				IDataConnection connection = null;
				for (int i = 0; i < ((ICollection)ServiceManager.Connections).Count; i++)
				{
					// Connection names are compared case-insensitively with part 2 of the moniker;
					// if none matches, the method returns null.
					if (string.Compare(ServiceManager.Connections[i].Name, parts[2], true) == 0)
					{
						connection = ServiceManager.Connections[i];
						break;
					}
				}
				if (connection == null)
					return null;

				// With createNew, describing and initializing are skipped, and the reused or newly
				// created document is returned uninitialized.
				if (!createNew)
				{
					ServiceManager.Wait.Start();
					try
					{
						DataConnectionSupport connectionSupport = (DataConnectionSupport)connection.ConnectionSupport;
						IDbObject dbObject = connectionSupport.DescribeDatabaseObject(parts[1], false, new string[] { objectType });
						if (dbObject == null)
							return null;
						if (document == null)
							document = InternalCreateDocument(moniker, view, createNew, hierarchy, item);
						((DbObjectDocument)document).Initialize(dbObject.ConnectionSupport.Hierarchy, (DbObject)dbObject);
					}
					catch (Exception ex)
					{
						// The error is shown rather than rethrown, the wait indicator is stopped
						// in finally, and execution continues to the fallback below.
						ServiceManager.Messages.ShowError(null, ex);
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

		protected virtual IDocument InternalCreateDocument(string moniker, string view, bool createNew, IHierarchy hierarchy, INode item)
		{
			return null;
		}
	}
}
