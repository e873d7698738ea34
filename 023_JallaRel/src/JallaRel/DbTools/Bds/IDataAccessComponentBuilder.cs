/*
 * Declares a builder that reports whether the current designer is a VCL designer and serializes a
 * named database object into a data object.
 */
using System.Runtime.CompilerServices;

using System.Data.Common;
using System.Windows.Forms;

namespace JallaRel.DbTools.Bds
{
    internal interface IDataAccessComponentBuilder
    {
        bool IsCurrentDesignerVclDesigner { get; }
        void Serialize(string connectionString, string objectType, string objectName, ref IDataObject dataObject);
    }
}
