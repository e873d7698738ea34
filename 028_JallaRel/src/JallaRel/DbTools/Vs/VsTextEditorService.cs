/*
 * Creates editor panes by type name: plain text, SQL and XML editors, each in a normal or an
 * in-place form, with any other name passed to the base service.
 */
using JallaRel.DbTools.Utils;
using VsCoreEditorPane = VsTextEditor;

namespace JallaRel.DbTools.Vs
{
    /// <summary>
    /// Provides editors for the service manager.
    /// </summary>
    internal sealed class VsTextEditorService : TextEditorService
    {
        #region Editator Registration
        public override object CreateEditor(string editorType)
        {
            // Names are matched exactly and case-sensitively. The first constructor argument is
            // true only for the Inplace variants. SQL panes are bound to VsLanguageService's GUID
            // and XML panes to the configured XML language service GUID, while text panes get no
            // language service.
            if (editorType == "TextEditor")
            {
                VsCoreEditorPane editor = new VsCoreEditorPane(false, VsCoreEditorPane.EditorType.Text);
                return editor;
            }
            else if (editorType == "InplaceTextEditor")
            {
                VsCoreEditorPane editor = new VsCoreEditorPane(true, VsCoreEditorPane.EditorType.Text);
                return editor;
            }
            else if (editorType == "SqlEditor")
            {
                VsCoreEditorPane editor = new VsCoreEditorPane(false, VsCoreEditorPane.EditorType.Sql);
                editor.SetLanguageServiceId(typeof(VsLanguageService).GUID);
                return editor;
            }
            else if (editorType == "InplaceSqlEditor")
            {
                VsCoreEditorPane editor = new VsCoreEditorPane(true, VsCoreEditorPane.EditorType.Sql);
                editor.SetLanguageServiceId(typeof(VsLanguageService).GUID);
                return editor;
            }
            else if (editorType == "XmlEditor")
            {
                VsCoreEditorPane editor = new VsCoreEditorPane(false, VsCoreEditorPane.EditorType.Xml);
                editor.SetLanguageServiceId(VsConfigRes.GuidXmlLangService);
                return editor;
            }
            else if (editorType == "InplaceXmlEditor")
            {
                VsCoreEditorPane editor = new VsCoreEditorPane(true, VsCoreEditorPane.EditorType.Xml);
                editor.SetLanguageServiceId(VsConfigRes.GuidXmlLangService);
                return editor;
            }

            // Unknown names fall through to the base implementation.
            return base.CreateEditor(editorType);
        }
        #endregion
    }
}
