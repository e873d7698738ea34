using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.CodeTemplates;
using JallaRel.DbTools.Utils;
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

        // A folder deleted and a new folder added after it: the index saved then no longer names the deleted folder.
        [Fact]
        public void IndexSavedAfterANewFolderKeepsTheEarlierDeletion()
        {
            ServiceManager.RemoveService(typeof(IGlobalsService));
            ServiceManager.AddService(typeof(IGlobalsService), new GlobalsService());
            ServiceManager.Globals[ConfigRes.MarshalControl] = new Control();
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "Old"));
            File.WriteAllText(Path.Combine(root, "Old", "a.snippet"), "<?xml version=\"1.0\"?><CodeSnippets><CodeSnippet Format=\"1.0.0\"><Header>" +
                "<Title>A</Title><Shortcut>a</Shortcut></Header><Snippet><Code Language=\"SQL (JallaRel)\">SELECT 1</Code></Snippet></CodeSnippet></CodeSnippets>");
            var templates = new CodeTemplateHierarchy(null, root, null);
            templates.NodeDeleted += delegate { };

            templates.DeleteNode((INode)((System.Collections.IList)templates.RootTemplateCollection)[0]);
            // The Code Templates window's New Folder button.
            templates.RootTemplateCollection.GetType().GetMethod("CreateNewFolder").Invoke(templates.RootTemplateCollection, null);
            templates.Save();

            Assert.Empty(new CodeTemplateHierarchy(null, root, null).RootTemplateCollection);
            Directory.Delete(root, true);
        }
    }
}
