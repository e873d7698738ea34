/*
 * Base class for property editors that open a modal form. Subclasses build the form for the edited
 * instance and read the result back in GetValue. Only an OK result notifies the context of a
 * change and replaces the value. Otherwise the incoming value is returned.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace JallaRel.Common.Design
{
  public abstract class ModalEditor : UITypeEditor
  {
    protected System.Windows.Forms.Form form;
    /// <summary>
    /// Stored before CreateForm is called, so subclasses can get services while building the form.
    /// </summary>
    protected IServiceProvider provider;
    protected abstract Form CreateForm(object instance);
    protected abstract object GetValue();

    public ModalEditor()
    {
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      if (context != null && context.Instance != null)
        return UITypeEditorEditStyle.Modal;

      return base.GetEditStyle(context);
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) 
    {
      if (context != null && context.Instance != null && provider != null) 
      {
        this.provider = provider;
        form = CreateForm(context.Instance);

        if (form.ShowDialog() == DialogResult.OK)
        {
          context.OnComponentChanged();
          value = GetValue();
        }
      }
      return value;
    }
  }
}
