/*
 * Base class for form-designer toolbox items that place data components on a form, plus a concrete
 * item that creates a connection. A subclass stores the created object in obj, then calls
 * AddReference so the designer references that object's assembly and, for assemblies named
 * "jallarel.*", also the loaded "jallarel.data" assembly they reference. AddConnectionOnForm
 * reuses a matching connection already in the designer container instead of adding a second one.
 * ConnectionToolBoxItem builds a connection from the configured connection string and adds it to
 * the container only once the reference has been added.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
  internal class IDbToolBoxItem : ToolboxItem
  {
    /// <summary>
    /// Must be set before AddReference is called, because AddReference reads obj.GetType() without
    /// a null check.
    /// </summary>
    protected object obj;
    protected IDataConnectionSupport dataConnectionSupport;

    public IDbToolBoxItem(IDataConnectionSupport dataConnectionSupport)
      : base()
    {
      this.dataConnectionSupport = dataConnectionSupport;
    }

    /// <summary>
    /// Returns only the result of the first reference call; the outcome of the optional
    /// "jallarel.data" reference does not change it.
    /// </summary>
    protected bool AddReference()
    {
      Assembly asm = obj.GetType().Assembly;
      bool result = ServiceManager.FormDesigner.AddReference(asm);
      if (!result)
      {
        return false;
      }

      // Lowercasing makes the prefix test case-insensitive, and an index of 0 means the name
      // starts with "jallarel.".
      if (asm.FullName.ToLower().IndexOf("jallarel.") == 0)
      {
        String jallaRelDataAssemblyFullName = null;
        AssemblyName[] referencedAssemblies = asm.GetReferencedAssemblies();
        foreach (AssemblyName referencedAssembly in referencedAssemblies)
        {
          // The trailing comma requires the simple name to be exactly "JallaRel.Data", so
          // "JallaRel.Data, Version=..." matches while "JallaRel.DataX, ..." does not.
          if (referencedAssembly.FullName.ToLower().StartsWith("jallarel.data,"))
          {
            jallaRelDataAssemblyFullName = referencedAssembly.FullName;
            break;
          }
        }

        if (!MiscUtils.IsEmpty(jallaRelDataAssemblyFullName))
        {
          // asm is cleared so that it stays null unless an assembly with that exact full name is
          // already loaded; nothing new is loaded here.
          asm = null;
          Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
          foreach (Assembly assembly in assemblies)
          {
            if (String.Compare(assembly.FullName, jallaRelDataAssemblyFullName) == 0)
            {
              asm = assembly;
              break;
            }
          }
          if (asm != null)
            ServiceManager.FormDesigner.AddReference(asm);
        }
      }

      return result;
    }

    /// <summary>
    /// pi is set only on the reflection path, so the SetValue branch below runs only for objects
    /// that are not IDbCommand.
    /// </summary>
    protected void AddConnectionOnForm(IDesignerHost host, object obj)
    {
      if (obj != null)
      {
        IDbConnection newConnection = null;
        PropertyInfo pi = null;

        if (obj is IDbCommand)
          newConnection = ((IDbCommand)obj).Connection;
        else
        {
          pi = obj.GetType().GetProperty("Connection");
          if (pi != null)
            newConnection = (IDbConnection)pi.GetValue(obj, null);
        }

        if (newConnection != null)
        {
          IDbConnection existingConnection = null;
          Type connType = newConnection.GetType();
          AdoNetProviderSupport ads = (AdoNetProviderSupport)dataConnectionSupport.Factory.CreateObject("DirectSupport");
          // A connection type whose full name starts with the provider's namespace prefix is
          // matched by login equivalence; any other type needs an identical connection string.
          bool directProvider = (connType.FullName.IndexOf(ads.NamespascePrefix) == 0);

          foreach (IComponent comp in host.Container.Components)
          {
            // Only components of exactly the same runtime type are compared; derived types are
            // skipped.
            if (comp.GetType() == connType)
            {
              existingConnection = (IDbConnection)comp;
              if (directProvider)
              {
                if (dataConnectionSupport.LoginEquivalentTo(existingConnection.ConnectionString))
                  break;
              }
              else
              {
                if (existingConnection.ConnectionString == newConnection.ConnectionString)
                  break;
              }
              // The reset keeps a same-type component that did not match from being reused once
              // the loop ends.
              existingConnection = null;
            }
          }

          if (existingConnection == null)
          {
            host.Container.Add((IComponent)newConnection);
          }
          else
          {
            if (obj is IDbCommand)
              ((IDbCommand)obj).Connection = existingConnection;
            else
              pi.SetValue(obj, existingConnection, null);
          }
        }
      }
    }
  }

  internal class ConnectionToolBoxItem : IDbToolBoxItem
  {
    public ConnectionToolBoxItem(IDataConnectionSupport dataConnectionSupport)
      : base(dataConnectionSupport)
    {
    }

    protected override IComponent[] CreateComponentsCore(IDesignerHost host)
    {
      // A failure while creating the connection is traced and reported instead of being
      // propagated.
      try
      {
        AdoNetProviderSupport adoSupport = (AdoNetProviderSupport)dataConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
        obj = adoSupport.CreateConnection(dataConnectionSupport.ConnectionString);
      }
      catch (Exception E)
      {
        Tracer.WriteException(E);
        ServiceManager.Messages.ShowError(null, E);
      }

      // When obj is null or the reference is not added, an empty array is returned and nothing is
      // placed on the form.
      if (obj != null && AddReference())
      {
        host.Container.Add((IComponent)obj);
        return new IComponent[] { (IComponent)obj };
      }
      return new IComponent[0];
    }
  }
}
