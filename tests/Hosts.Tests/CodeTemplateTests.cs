using System.IO;
using JallaRel.DbTools;
using JallaRel.DbTools.CodeTemplates;
using Moq;
using Xunit;

namespace Hosts.Tests
{
    /// <summary>
    /// The code templates of a provider: the snippet folder is scanned once into SnippetsIndex.xml, read back
    /// from there, and a template is found by the words of its shortcut.
    /// </summary>
    public class CodeTemplateTests
    {
        [Fact]
        public void SnippetIndexIsSavedReadBackAndSearchedByShortcut()
        {
            ServiceManager.RemoveService(typeof(IGlobalsService));
            ServiceManager.AddService(typeof(IGlobalsService), new Mock<IGlobalsService>().Object);
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string snippet = Path.Combine(root, "Queries", "selectall.snippet");
            Directory.CreateDirectory(Path.GetDirectoryName(snippet));
            File.WriteAllText(snippet, "<?xml version=\"1.0\"?><CodeSnippets><CodeSnippet Format=\"1.0.0\"><Header>" +
                "<Title>Select all</Title><Shortcut>sel all</Shortcut></Header><Snippet>" +
                "<Code Language=\"SQL (JallaRel)\">SELECT * FROM t</Code></Snippet></CodeSnippet></CodeSnippets>");

            new CodeTemplateHierarchy(null, root, null);
            Assert.True(File.Exists(Path.Combine(root, "SnippetsIndex.xml")));

            // With the file gone, only the index can still name the template.
            File.Delete(snippet);
            var templates = new CodeTemplateHierarchy(null, root, null);
            int matched;
            object found = templates.FindTemplates(new[] { "where", "sel", "all" }, out matched);
            Assert.Equal("Select all", ((ICodeTemplate)found).Title);
            Assert.Equal(2, matched);
            Directory.Delete(root, true);
        }

        [Fact]
        public void TemplateReadBackFromTheIndexLoadsFromItsSnippetFile()
        {
            ServiceManager.RemoveService(typeof(IGlobalsService));
            ServiceManager.AddService(typeof(IGlobalsService), new Mock<IGlobalsService>().Object);
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string snippet = Path.Combine(root, "Queries", "selectall.snippet");
            Directory.CreateDirectory(Path.GetDirectoryName(snippet));
            File.WriteAllText(snippet, "<?xml version=\"1.0\"?><CodeSnippets><CodeSnippet Format=\"1.0.0\"><Header>" +
                "<Title>Select all</Title><Shortcut>sel</Shortcut></Header><Snippet>" +
                "<Code Language=\"SQL (JallaRel)\">SELECT * FROM t</Code></Snippet></CodeSnippet></CodeSnippets>");
            new CodeTemplateHierarchy(null, root, null);

            int matched;
            var template = (ICodeTemplate)new CodeTemplateHierarchy(null, root, null).FindTemplates(new[] { "sel" }, out matched);
            template.Load(false);

            Assert.True(template.IsValid);
            Directory.Delete(root, true);
        }
    }
}
