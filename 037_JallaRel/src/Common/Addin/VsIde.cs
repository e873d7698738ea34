using System;
using System.ComponentModel.Design;
using System.Globalization;
using EnvDTE;
using JallaRel.Common.Design;

namespace JallaRel.Common.Addin
{
  /// <summary>
  /// Visual Studio as the design-time IDE (008's IIde), as 006's BdsIde is the Borland IDE: help topics open in the
  /// IDE, and a design service is the IDE's service of the product's type with that GUID.
  /// </summary>
  internal class VsIde : IIde
  {
    private readonly _DTE dte;

    private VsIde(_DTE dte)
    {
      this.dte = dte;
    }

    public static IIde Create(_DTE dte)
    {
      return new VsIde(dte);
    }

    public void DisplayHelpTopic(string url)
    {
      dte.ItemOperations.Navigate(url, vsNavigateOptions.vsNavigateOptionsDefault);
    }

    public object GetService(string designServiceId)
    {
      foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        if (assembly.FullName.ToLower(CultureInfo.InvariantCulture).IndexOf("jallarel") >= 0)
          foreach (Type type in assembly.GetExportedTypes())
            if (String.Compare(type.GUID.ToString(), designServiceId, true, CultureInfo.InvariantCulture) == 0)
              return new Microsoft.VisualStudio.Shell.ServiceProvider((Microsoft.VisualStudio.OLE.Interop.IServiceProvider)dte).GetService(type);
      return null;
    }
  }

  /// <summary>
  /// The current project of the IDE as 008's IIdeProject, for the migration wizard. Content unknowable: the Visual
  /// Studio project adapter (006's BdsIdeProject is the Borland one) stands nowhere in the tree.
  /// </summary>
  internal static class VsIdeProject
  {
    public static void GetCurrentProject(_DTE dte, out IDesignerHost designerHost, out IIdeProject project, out string projectFileName)
    {
      throw new NotSupportedException();
    }
  }

  /// <summary>What an add-in knows of the database tools of its provider (MySqlDbToolsProviderHelper).</summary>
  internal abstract class DbToolsProviderHelper
  {
    public abstract Guid DatabaseModelGuid { get; }
  }

  /// <summary>The database tools as an add-in sees them.</summary>
  internal static class DatabaseTools
  {
    /// <summary>Whether the IDE serves the database tools' model of the provider (known only by its name).</summary>
    public static bool HasEspressoModel(IIde ide, Guid databaseModelGuid)
    {
      return ide.GetService(databaseModelGuid.ToString()) != null;
    }
  }

  /// <summary>The toolbox item of 013's DataLink component.</summary>
  [Serializable]
  internal class DataLinkToolboxItem : System.Drawing.Design.ToolboxItem
  {
    public DataLinkToolboxItem() : base(typeof(JallaRel.Data.DataLink))
    {
    }
  }
}
