// Stands in for the VCL field's size getter (TField.GetSize), which the InterBase array field and other fields override.
namespace Borland.Vcl
{
    public partial class TField
    {
        /// <summary>The field's size as Size reports it; by default the size set.</summary>
        protected internal virtual int GetSize() => size;
    }
}
