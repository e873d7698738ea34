/*
 * Creates an editor document for a moniker, choosing the class by its file extension: "xml" and
 * "snippet" give an XmlTextDocument, and any other extension gives a TextDocument. When createNew
 * is false, the document is loaded from the moniker.
 */
using System;

using JallaRel.DbTools;

namespace JallaRel.DbTools
{

	public class DefaultDocumentFactory : IDocumentFactory
	{		
		protected string extension;
		
		public DefaultDocumentFactory(Guid provider, string extension)
		{
			this.extension = extension;
		}

		#region Implementation of IDocumentFactory

		public string Extension
		{
			get { return extension;	}
		}

		public Guid Provider
		{
			get { return Guid.Empty;	}
		}

		#endregion
		#region IDocumentFactory Members

		public IDocument CreateDocument(string moniker, ref string view, bool createNew, 
			IHierarchy hierarchy, INode item)
		{
			Document document = null;

			string extension = Utils.FileUtils.GetExtension(moniker);

			// ToLower makes the match case-insensitive, so an extension of "XML" also opens as an
			// XmlTextDocument.
			switch (extension.ToLower())
			{
				case "xml":
				case "snippet":
					document = new XmlTextDocument(moniker, hierarchy, item);
					// For an existing file, a failed Load returns null instead of a document with
					// no content; with createNew, the document is returned without loading.
					if(!createNew && !document.Load(moniker))
						return null;

					break;
				default:
					document = new TextDocument(moniker, hierarchy, item);
					if(!createNew && !document.Load(moniker))
						return null;

					break;
			}

			return document;
		}

		#endregion
	}
}
