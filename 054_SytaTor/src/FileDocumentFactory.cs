/*
 * Builds an editor document for a file path: null when an existing file is asked for but absent,
 * an XML text document for the xml and snippet extensions, and a plain text document otherwise,
 * with an empty view defaulting to Text.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Devart.SytaTor;
using Devart.SytaTor.Utils;

[Guid("87A1D022-9A78-4341-A418-5832CAFB12AD")]
internal sealed class FileDocumentFactory : IDocumentFactory
{
	public FileDocumentFactory()
	{
	}

	public IDocument CreateDocument(string moniker, ref string view, bool createNew, JallaRel.DbTools.IHierarchy hierarchy, JallaRel.DbTools.INode item)
	{
		if ((!createNew) && (!File.Exists(moniker)))
			return null;

		IDocument doc = null;
		string ext = FileUtils.GetExtension(moniker).ToLower();
		switch (ext)
		{
			case "xml":
			case "snippet":
			{
				if (string.IsNullOrEmpty(view))
					view = "Text";

				doc = new XmlTextDocument(moniker, hierarchy, item, createNew);
				break;
			}
			default:
			{
				if (string.IsNullOrEmpty(view))
					view = "Text";

				doc = new TextDocument(moniker, hierarchy, item);
				break;
			}
		}
		// Only a document that implements IPersistFileFormat is loaded; if loading fails, the
		// document is disposed and the exception is rethrown.
		if ((!createNew) && (doc is IPersistFileFormat))
		{
			try
			{
				doc.Load(moniker);
			}
			catch
			{
				IDisposable disposable = doc as IDisposable;
				if(disposable != null)
					disposable.Dispose();
				throw;
			}
		}

		return doc as IDocument;
	}
}
