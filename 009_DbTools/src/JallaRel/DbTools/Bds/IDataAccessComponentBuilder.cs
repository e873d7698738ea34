/*
 * Contract that reports whether the current designer is a VCL designer and serializes a named
 * database object.
 */
using Borland.Studio.ToolsAPI;
using System.Windows.Forms;

namespace JallaRel.DbTools.Bds
{
  interface IDataAccessComponentBuilder
  {
    bool IsCurrentDesignerVclDesigner { get; }
    void Serialize(string connectionString, string objectType, string objectName,
      ref IDataObject dataObject);
  }
}
