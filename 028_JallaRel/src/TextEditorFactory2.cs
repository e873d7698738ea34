/*
 * Maps an editor type name to a VsCoreEditorPane setup and hands any other name to the base
 * TextEditorService. Names are matched exactly, case included; the Inplace variants pass true as
 * the first constructor argument, SQL editors get the VsLanguageService GUID and XML editors
 * VsConfigRes.GuidXmlLangService as LanguageId, while plain text editors set none.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Utils;

using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Shell;

sealed internal class TextEditorFactory2 : TextEditorService
{
    public override object CreateEditor(string editorType)
    {
        if (editorType == "TextEditor")
        {
            VsCoreEditorPane p = new VsCoreEditorPane(false,
                VsCoreEditorPane.EditorKind.PlainText);
            return p;
        }
        else if (editorType == "InplaceTextEditor")
        {
            VsCoreEditorPane p = new VsCoreEditorPane(true,
                VsCoreEditorPane.EditorKind.PlainText);
            return p;
        }
        else if (editorType == "SqlEditor")
        {
            VsCoreEditorPane p = new VsCoreEditorPane(false,
                VsCoreEditorPane.EditorKind.Sql2);
            // LanguageId is assigned after construction, so the pane is created with the Sql2 kind
            // first and bound to the language service afterwards.
            p.LanguageId = typeof(VsLanguageService).GUID;
            return p;
        }
        else if (editorType == "InplaceSqlEditor")
        {
            VsCoreEditorPane p = new VsCoreEditorPane(true,
                VsCoreEditorPane.EditorKind.Sql2);
            p.LanguageId = typeof(VsLanguageService).GUID;
            return p;
        }
        else if (editorType == "XmlEditor")
        {
            VsCoreEditorPane p = new VsCoreEditorPane(false,
                VsCoreEditorPane.EditorKind.Xml2);
            p.LanguageId = VsConfigRes.GuidXmlLangService;
            return p;
        }
        else if (editorType == "InplaceXmlEditor")
        {
            VsCoreEditorPane p = new VsCoreEditorPane(true,
                VsCoreEditorPane.EditorKind.Xml2);
            p.LanguageId = VsConfigRes.GuidXmlLangService;
            return p;
        }

        // An unmatched name, null included, falls through to the base implementation.
        return base.CreateEditor(editorType);
    }
}
