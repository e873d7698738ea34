using System;
using System.IO;
using System.Linq;
using JallaRel.DbTools;
using Xunit;

namespace Shell.Tests
{
    public class FileDocumentTests
    {
        /// <summary>The shell's document service makes a file's document by its extension: an .xml file is an XML
        /// document, any other file a text document.</summary>
        [Fact]
        public void XmlFileBecomesAnXmlDocument()
        {
            Shell.Start();
            string xml = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml"), text = Path.ChangeExtension(xml, ".txt");
            File.WriteAllText(xml, "<items><item/></items>");
            File.WriteAllText(text, "plain");
            IDocument xmlDocument = ServiceManager.Documents.CreateDocument(xml, Guid.Empty, null, false, null, null);
            IDocument textDocument = ServiceManager.Documents.CreateDocument(text, Guid.Empty, null, false, null, null);
            try
            {
                Assert.Equal("XmlTextDocument", xmlDocument.GetType().Name);
                Assert.Equal("TextDocument", textDocument.GetType().Name);
            }
            finally
            {
                ServiceManager.Documents.CloseDocuments(new[] { xmlDocument, textDocument }.ToList(), SaveChanges.No);
                File.Delete(xml);
                File.Delete(text);
            }
        }
    }
}
