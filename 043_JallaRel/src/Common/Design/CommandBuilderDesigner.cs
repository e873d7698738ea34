/*
 * When the data adapter this command builder points to is removed from the designer, the builder's
 * DataAdapter is reset to null.
 */
using System.Data;
using System.ComponentModel.Design;

namespace JallaRel.Common.Design
{
  public class CommandBuilderDesigner : CRComponentDesigner
  {
    protected override void ComponentRemoved(object sender, ComponentEventArgs ce)
    {
      if (ce.Component is IDbDataAdapter && ((IDbCommandBuilder) Component).DataAdapter == ce.Component)
        ((IDbCommandBuilder) Component).DataAdapter = null;
    }
  }
}
