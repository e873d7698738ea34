// Stands in for the provider-support (IProviderSupport) virtuals of the VCL for .NET TDataSet and for TField's
// SetFieldType, which the data-access parts' datasets and fields override.
using System.Collections.Generic;

namespace Borland.Vcl
{
    public partial class TDataSet
    {
        protected internal virtual void PSSetCommandText(string CommandText) { }
        protected internal virtual void PSSetParams(TParams AParams) { }
        protected internal virtual string PSGetTableName() => "";
        protected internal virtual TIndexDef PSGetDefaultOrder() => null;
        /// <summary>The names of the fields flagged pfInKey, joined by ';'.</summary>
        protected internal virtual string PSGetKeyFields()
        {
            var names = new List<string>();
            for (int i = 0; i < Fields.Count; i++)
                if ((Fields[i].ProviderFlags & TProviderFlags.pfInKey) != 0) names.Add(Fields[i].FieldName);
            return string.Join(";", names);
        }
    }

    public partial class TField
    {
        /// <summary>A field of a fixed type ignores the request, as the VCL's base field does.</summary>
        public virtual void SetFieldType(TFieldType Value) { }
    }
}
