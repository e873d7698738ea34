/*
 * Registers DDEX view and object support for the UniDirect provider, each passing the base class a
 * fixed resource name and this assembly to locate its support data.
 */
using System.Data.Common;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Data;
using JallaRel.Common;

namespace JallaRel.UniDirect.DDEX
{
    internal class UniDataViewSupport : DataViewSupport
    {
        public UniDataViewSupport() : base(
            "JallaRel.UniDirect.Vs.UniDataViewSupport", 
            typeof(UniDataViewSupport).Assembly)
        {
        }

        /// <summary>
        /// Returns the base stream unchanged, so the culture handling is whatever DataViewSupport
        /// itself does.
        /// </summary>
        public override System.IO.Stream GetSupportStream(System.Globalization.CultureInfo culture)
        {
            System.IO.Stream stream = base.GetSupportStream(culture);
            return stream;
        }
    }

    internal class UniDataObjectSupport : DataObjectSupport
    {
        public UniDataObjectSupport() : base(
            "JallaRel.UniDirect.Vs.UniDataObjectSupport", 
            typeof(UniDataObjectSupport).Assembly)
        {
        }
    }
}
