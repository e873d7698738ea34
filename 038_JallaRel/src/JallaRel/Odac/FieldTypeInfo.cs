/*
 * A value type that wraps a single TFieldType so it can be stored alone.
 */
namespace JallaRel.Odac
{
    using Borland.Vcl;

    internal struct FieldTypeInfo
    {
        public TFieldType DataType;
    }
}
