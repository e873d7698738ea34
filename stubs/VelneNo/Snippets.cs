// Stand-in for the code-snippet model of the VelneNo syntax-editor library (not to be had here): the snippet
// header, code, literal declarations and snippet types that the project's code templates (023) implement.
using System.Collections;

namespace VelneNo.Syntax
{
    public enum SnippetType { Expansion, SurroundsWith, Refactoring }

    public interface ICodeSnippetHeader
    {
        string Title { get; set; }
        string Shortcut { get; set; }
        string Description { get; set; }
    }
    public interface ICodeSnippetCode { string Code { get; set; } }
    public interface ICodeSnippets : IList { }
    public interface ICodeSnippetMembers : IList { ICodeSnippetMember Parent { get; } }
    public interface ICodeSnippetMember
    {
        string Name { get; set; }
        ICodeSnippets Snippets { get; }
        ICodeSnippetMembers Parent { get; set; }
        string EditPath { get; }
    }
    public interface ICodeSnippetImports : IList { }
    public interface ICodeSnippetReferences : IList { }

    /// <summary>A literal of a snippet: its id, the text it stands for by default, and whether it is edited.</summary>
    public interface ICodeSnippetLiteral
    {
        string ID { get; set; }
        string Default { get; set; }
        string ToolTip { get; set; }
        string Function { get; set; }
        bool Editable { get; set; }
    }
    public interface ICodeSnippetLiterals : IList { new ICodeSnippetLiteral this[int index] { get; } }
    public interface ICodeSnippetObjects : IList { }
    public class CodeSnippetObjects : ArrayList, ICodeSnippetObjects { }
    public interface ICodeSnippetDeclaration
    {
        ICodeSnippetLiterals Literals { get; }
        ICodeSnippetObjects Objects { get; }
    }
    /// <summary>The declarations of a snippet; the first one holds its literals.</summary>
    public interface ICodeSnippetDeclarations : IList
    {
        new ICodeSnippetDeclaration this[int index] { get; }
        ICodeSnippetDeclaration AddDeclaration();
    }
    public class CodeSnippetLiterals : ArrayList, ICodeSnippetLiterals
    {
        public new ICodeSnippetLiteral this[int index] { get { return (ICodeSnippetLiteral)base[index]; } }
    }
    public class CodeSnippetDeclaration : ICodeSnippetDeclaration
    {
        public ICodeSnippetLiterals Literals { get; } = new CodeSnippetLiterals();
        public ICodeSnippetObjects Objects { get; } = new CodeSnippetObjects();
    }
    public class CodeSnippetDeclarations : ArrayList, ICodeSnippetDeclarations
    {
        public new ICodeSnippetDeclaration this[int index] { get { return (ICodeSnippetDeclaration)base[index]; } }
        public ICodeSnippetDeclaration AddDeclaration() { CodeSnippetDeclaration d = new CodeSnippetDeclaration(); Add(d); return d; }
    }

    public class CodeSnippetType { public SnippetType SnippetType { get; set; } }
    public interface ICodeSnippetTypes : IList { }
    public class CodeSnippetTypes : ArrayList, ICodeSnippetTypes { }
}
