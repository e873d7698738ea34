/*
 * Lets a designer toolbox item place a data object on a form. AddReference adds the assembly of
 * the object to the form designer's references, plus a companion data assembly where there is one.
 * AddConnectionOnForm makes the object share a matching connection component already on the design
 * surface, or adds the object's own connection. AddReference reads the protected obj field, which
 * must be non-null when it is called. AddConnectionOnForm takes its object as a parameter that
 * hides that field.
 */
namespace JallaRel.DbTools
{
  using System;
  using System.Data;
  using System.Reflection;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using JallaRel.DbTools.Utils;

  internal class IDbToolBoxItem : System.Drawing.Design.ToolboxItem
  {
    protected object obj;

    protected IDataConnectionSupport dataConnectionSupport;

    public IDbToolBoxItem(IDataConnectionSupport dataConnectionSupport)
    {
      this.dataConnectionSupport = dataConnectionSupport;
    }

    protected bool AddReference()
    {
      Assembly dbAssembly = obj.GetType().Assembly;
      // If the object's own assembly cannot be referenced the method stops with false; whether the
      // companion data assembly is added later has no effect on the result.
      bool result = ServiceManager.FormDesigner.AddReference(dbAssembly);
      if (!result)
        return false;

      // For an "jallarel." assembly, the referenced "jallarel.data" assembly is also added, but only
      // if it is already loaded in the current AppDomain.
      if (dbAssembly.FullName.ToLower().IndexOf("jallarel.") == 0)
      {
        string dataAssemblyName = null;
        AssemblyName[] anames = dbAssembly.GetReferencedAssemblies();
        foreach (AssemblyName aName in anames)
        {
          if (aName.FullName.ToLower().StartsWith("jallarel.data,"))
          {
            dataAssemblyName = aName.FullName;
            break;
          }
        }
        if (!MiscUtils.IsEmpty(dataAssemblyName))
        {
          dbAssembly = null;
          Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
          foreach (Assembly a in assemblies)
          {
            // Unlike the lowercase prefix tests above, this match needs the exact full name,
            // including version and case.
            if (string.Compare(a.FullName, dataAssemblyName) == 0)
            {
              dbAssembly = a;
              break;
            }
          }
          if (dbAssembly != null)
          {
            ServiceManager.FormDesigner.AddReference(dbAssembly);
          }
        }
      }
      return result;
    }

    protected void AddConnectionOnForm(IDesignerHost host, object obj)
    {
      if (obj == null)
        return;

      IDbConnection connection = null;
      PropertyInfo connectionProperty = null;
      if (obj is IDbCommand)
      {
        connection = ((IDbCommand)obj).Connection;
      }
      else
      {
        connectionProperty = obj.GetType().GetProperty("Connection");
        if (connectionProperty != null)
        {
          // The reflected Connection property must hold an IDbConnection, or the cast throws.
          connection = (IDbConnection)connectionProperty.GetValue(obj, null);
        }
      }
      if (connection == null)
        return;
      IDbConnection c = null;
      Type type = connection.GetType();
      AdoNetProviderSupport cSupport = (AdoNetProviderSupport)dataConnectionSupport.Factory.CreateObject("DirectSupport");
      // Connections of this provider family are matched by login equivalence against this item's
      // connection support; any other provider needs an identical connection string.
      bool isJallaRelProvider = type.FullName.IndexOf(cSupport.NamespascePrefix) == 0;
      foreach (IComponent comp in host.Container.Components)
      {
        if (comp.GetType() == type)
        {
          c = (IDbConnection)comp;
          if (isJallaRelProvider)
          {
            if (dataConnectionSupport.LoginEquivalentTo(c.ConnectionString))
              break;
          }
          else
          {
            if (c.ConnectionString == connection.ConnectionString)
              break;
          }
          // Resetting the candidate means c is non-null after the loop only when a matching
          // component caused the break.
          c = null;
        }
      }
      if (c != null)
      {
        if (obj is IDbCommand)
          ((IDbCommand)obj).Connection = c;
        else
          connectionProperty.SetValue(obj, c, null);
      }
      else
      {
        // With no match, the object's own connection becomes a component of the design container.
        host.Container.Add((IComponent)connection);
      }
    }
  }
}
