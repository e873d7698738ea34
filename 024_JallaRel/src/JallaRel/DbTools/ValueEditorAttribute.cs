/*
 * Attribute naming the dialog type that edits an option field, for example OptionValueEditor on
 * InsertCommitAfter.
 */
using System;

namespace JallaRel.DbTools
{
    public class ValueEditorAttribute:Attribute
    {
        private Type editorType;
        public ValueEditorAttribute(Type editorType)
        {
            this.editorType = editorType;
        }

        public Type EditorType
        {
            get
            {
                return editorType;
            }
        }
    }
}
