using System;
using System.Collections;
using System.Drawing.Design;
using System.Windows.Forms;
using EnvDTE;

namespace JallaRel.Common.Addin
{
  /// <summary>
  /// The Visual Studio add-in framework, written from what its add-ins (MySqlAddin) override and use: the IDE's DTE,
  /// the product's settings, and the add-in's commands (About, Help, License, MigrationWizard, Feedback), added to
  /// the IDE as named commands of the add-in and run through Exec. Where the framework placed them (the menu its
  /// settings name, the toolbar images, the toolbox items of the exported types) stands nowhere in the tree.
  /// </summary>
  internal abstract class AddinBase
  {
    private static readonly string[] commandNames = { "About", "Help", "License", "MigrationWizard", "Feedback" };
    private readonly _DTE applicationObject;
    private AddinSettings settings;
    private string progId;

    protected AddinBase(_DTE applicationObject)
    {
      this.applicationObject = applicationObject;
    }

    internal _DTE ApplicationObject
    {
      get { return applicationObject; }
    }

    internal AddinSettings Settings
    {
      get { return settings ?? (settings = CreateSettings()); }
    }

    internal abstract AddinSettings CreateSettings();
    internal abstract void ShowLicenseDialog();
    internal abstract void ShowHelpTopic();
    internal abstract void RunMigrationWizard();
    protected abstract Form CreateAboutForm();
    public abstract DbToolsProviderHelper GetDbToolsProviderHelper();

    protected virtual ToolboxItem GetToolboxItem(Type componentType, Type serviceProviderType)
    {
      return new ToolboxItem(componentType);
    }

    /// <summary>Adds the add-in's commands to the IDE, named after the add-in (its ProgID).</summary>
    internal void Connect(AddIn addIn)
    {
      progId = addIn.ProgID;
      object[] contextGuids = new object[0];
      foreach (string name in commandNames)
        applicationObject.Commands.AddNamedCommand(addIn, name, name, name, true, 0, ref contextGuids,
          (int)(vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled));
    }

    /// <summary>The command's short name when the full name is one of this add-in's commands, otherwise null.</summary>
    internal string FindCommand(string fullName)
    {
      string prefix = progId + ".";
      if (progId == null || !fullName.StartsWith(prefix))
        return null;
      string name = fullName.Substring(prefix.Length);
      return Array.IndexOf(commandNames, name) >= 0 ? name : null;
    }

    internal bool Exec(string fullName)
    {
      switch (FindCommand(fullName))
      {
        case "About":
          using (Form about = CreateAboutForm())
            about.ShowDialog();
          return true;
        case "Help":
          ShowHelpTopic();
          return true;
        case "License":
          ShowLicenseDialog();
          return true;
        case "MigrationWizard":
          RunMigrationWizard();
          return true;
        case "Feedback":
          applicationObject.ItemOperations.Navigate(Settings.feedbackUrl, vsNavigateOptions.vsNavigateOptionsNewWindow);
          return true;
      }
      return false;
    }
  }

  /// <summary>The product's settings an add-in gives its framework (MySqlAddin.CreateSettings fills them).</summary>
  internal class AddinSettings
  {
    public string feedbackUrl;
    public string ProductName;
    public string RegKeyName;
    public string MenuCaption;
    public string HelpFileKeyword;
    public string ContextUIGuidKeyword;
    public string ContextGuidKeyword;
    public string ProviderVersion;
    public string[] ExportedTypes;
  }
}
