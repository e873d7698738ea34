// Stands in for Reporting Services' ExtensionLocalizedNameAttribute (Microsoft.ReportingServices.Diagnostics): names the
// static property that gives an extension's display name.
using System;

namespace Microsoft.ReportingServices.Diagnostics
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExtensionLocalizedNameAttribute : Attribute
    {
        public ExtensionLocalizedNameAttribute(Type type, string propertyName)
        {
            Type = type;
            PropertyName = propertyName;
        }

        public Type Type { get; private set; }
        public string PropertyName { get; private set; }
    }
}
