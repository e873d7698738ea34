using System;
using System.IO;
using JallaRel.DbTools;
using Moq;
using Xunit;

namespace MySqlProvider.Tests
{
    public class SyntaxTests
    {
        /// <summary>The SQL editor of the text editor module (026), as its module creates it.</summary>
        static ITextEditor CreateSqlEditor()
        {
            ServiceManager.RemoveAllServices();
            var module = new TextEditorModule();
            var modules = new Mock<IModuleManager>();
            modules.Setup(m => m.LoadModule(module.Info.Id)).Returns(module);
            ServiceManager.AddService(typeof(IModuleManager), modules.Object);
            ServiceManager.AddService(typeof(IOptionService), new Mock<IOptionService>().Object);
            ServiceManager.AddService(typeof(IImageRepository), new Mock<IImageRepository>().Object);
            ServiceManager.AddService(typeof(ICommandBarService), new Mock<ICommandBarService>().Object);
            ServiceManager.AddService(typeof(IStatusBarService), new Mock<IStatusBarService>().Object);
            ServiceManager.RegisterService(typeof(ITextEditorService), module.Info.Id);
            return (ITextEditor)ServiceManager.TextEditors.CreateEditor("SqlEditor");
        }

        /// <summary>A code template of this part (CodeTemplate) for a .snippet file with the given language and code.</summary>
        static ICodeTemplate Template(string language, string code, string header = "<SnippetTypes><SnippetType>Expansion</SnippetType></SnippetTypes>")
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".snippet");
            File.WriteAllText(path, "<?xml version=\"1.0\"?>\r\n<CodeSnippets><CodeSnippet Format=\"1.0.0\">" +
                "<Header><Title>All rows</Title><Shortcut>sa</Shortcut>" + header + "</Header>" +
                "<Snippet><Declarations><Literal><ID>table</ID><Default>emp</Default></Literal></Declarations>" +
                "<Code Language=\"" + language + "\"><![CDATA[" + code + "]]></Code></Snippet></CodeSnippet></CodeSnippets>");
            Type type = Type.GetType("JallaRel.DbTools.CodeTemplates.CodeTemplate, JallaRel.DbTools.MySql", true);
            return (ICodeTemplate)Activator.CreateInstance(type, path);
        }

        [Fact]
        public void CodeTemplateIsReadAndTheSqlEditorInsertsItsCode()
        {
            ITextEditor editor = CreateSqlEditor();
            ICodeTemplate template = Template("SQL (JallaRel)", "SELECT * FROM $table$");
            template.Load(true);
            Assert.Equal("All rows", template.Title);
            Assert.Equal("sa", template.Shortcut);

            editor.InsertCodeSnippet(template);
            Assert.Equal("SELECT * FROM $table$", editor.Text);
        }

        [Fact]
        public void TemplateWithTwoSnippetTypesAndBothIconsIsRead()
        {
            ICodeTemplate template = Template("SQL (JallaRel)", "SELECT 1",
                "<SnippetTypes><SnippetType>Expansion</SnippetType><SnippetType>SurroundsWith</SnippetType></SnippetTypes>" +
                "<Icon><Large>3</Large><Small>4</Small></Icon>");
            template.Load(true);
            template.Load(false);

            Assert.True(template.IsValid);
            Assert.Equal(3, template.LargeIconIndex);
            Assert.Equal(4, template.SmallIconIndex);
            // The header read again by the full load lists each type once.
            Assert.Equal(2, ((System.Collections.ICollection)template.GetType().GetProperty("CodeTypes").GetValue(template)).Count);
        }

        [Fact]
        public void TemplateOfAnotherLanguageIsInvalidAndTheEditorRefusesIt()
        {
            ITextEditor editor = CreateSqlEditor();
            editor.Text = "select 1";
            ICodeTemplate template = Template("CSharp", "SELECT 2");

            Assert.Throws<DbToolsException>(() => editor.InsertCodeSnippet(template));
            Assert.False(template.IsValid);
            Assert.Equal("select 1", editor.Text);
        }
    }
}
