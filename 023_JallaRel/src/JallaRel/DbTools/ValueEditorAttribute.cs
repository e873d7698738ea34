/*
 * Marks a property with the Type of editor to use for its value. Each property can have at most
 * one, overriding properties inherit it, and EditorType returns it.
 */
using System;

namespace JallaRel.DbTools
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ValueEditorAttribute : Attribute
    {
        Type? editorType;

        public ValueEditorAttribute(Type editorType)
        {
            this.editorType = editorType;
        }

        public Type EditorType
        {
            get
            {
                return editorType!;
            }
        }
    }
} // namespace JallaRel.DbTools
