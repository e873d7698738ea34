/*
 * Reads or writes editor text in one format chosen at construction. Plain text goes straight
 * through the line list. RTF, HTML and XML go through a matching exporter or importer that works
 * on the owner editor. Each call creates a fresh exporter or importer, so nothing carries over
 * between calls.
 */
using System;
using System.IO;
using System.Xml;
using VelneNo.Common;
using VelneNo.Syntax;

namespace VelneNo.Editor
{
	public class FmtFiler
	{
		ISyntaxEdit owner;
		ISyntaxStrings lines;
		ExportFormat format;

		public FmtFiler(ISyntaxEdit owner, ISyntaxStrings lines, ExportFormat format)
		{
			this.owner = owner;
			this.lines = lines;
			this.format = format;
		}

		public bool Write(TextWriter writer)
		{
			FmtExporter exporter = null;
			
			switch (format)
			{
				case ExportFormat.Text:
					foreach (StrItem strItem in lines)
						writer.WriteLine(strItem.String);
					break;
				case ExportFormat.Rtf:
					exporter = new RtfExporter();
					break;
				case ExportFormat.Html:
					exporter = new HtmlExporter();
					break;
				case ExportFormat.Xml:
					exporter = new XmlExporter();
					break;
			}

			// Formatted export needs the owner editor: with a null owner an exporter is still
			// created but nothing is written, and the call returns true.
			if (exporter != null && owner != null)
				exporter.Write(owner, lines, writer);

			return (exporter != null); 
		}

		public bool Read(TextReader reader)
		{

			FmtImporter importer = null;
			switch (format)
			{
				case ExportFormat.Text:
					((IImport)lines).LoadStream(reader);
					break;
				case ExportFormat.Rtf:
					importer = new RtfImporter();
					break;
				case ExportFormat.Html:
					importer = new HtmlImporter();
					break;
				case ExportFormat.Xml:
					importer = new XmlImporter();
					break;
			}

			if (importer != null && owner != null)
				importer.Read(owner, reader, null);


			return (importer != null); 
		}

	}
}
