/*
 * Modal editor for a data adapter's table mappings. It opens the mappings form on the edited
 * component and, after OK, returns that component's TableMappings collection as the new value.
 */
using System.Data;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace JallaRel.Common.Design
{
  public class DataTableMapppingCollectionEditor : ModalEditor
  {
    protected override Form CreateForm(object instance)
    {
      DataTableMappingsEditorForm mappingForm = new DataTableMappingsEditorForm((IDesignerHost) provider.GetService(typeof(IDesignerHost)));
      mappingForm.Component = (System.ComponentModel.Component) instance;
      return mappingForm;
    }

    protected override object GetValue()
    {
      return ((IDbDataAdapter) ((DataTableMappingsEditorForm) form).Component).TableMappings;
    }
  }
}
