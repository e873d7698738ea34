/*
 * Specializes the add-in base for the MySQL provider. It supplies the settings that describe the
 * product, such as the feedback URL, registry key, menu caption, help and context keywords, and
 * exported component types. It also implements the provider-specific actions the base invokes: the
 * license dialog, help, migration wizard and About form. Finally, it maps the DataLink component
 * to its own toolbox item and hands out the shared MySQL DbTools helper.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using JallaRel.Common.Addin;
using JallaRel.Common.Design;
using JallaRel.Data;
using JallaRel.MySql.Design;
using EnvDTE;
using Resources = JallaRel.MySql.Vs.Properties.Resources;

namespace JallaRel.MySql.Addin
{
  class MySqlAddin : AddinBase
  {
    public MySqlAddin(_DTE applicationObject) : base(applicationObject)
    {
    }

    /// <summary>
    /// Builds a new settings object on every call; RunMigrationWizard calls it again only to get
    /// the product name for its message boxes.
    /// </summary>
    override internal AddinSettings CreateSettings()
    {
      AddinSettings spec = new AddinSettings();
      string edition = "Professional";
      string _fb_template = "http://vendor.example/mysqlnet/feedback/?pn=MyDirect%20.NET&pv={0}&s=2&pe={1}&pt={2}&pp={3}";
      string _fb_version = "4.70.28.0".Substring(0, "4.70.28.0".IndexOf('.', 3));
      string _fb_evaluation = "yes";
      string _fb_target = "NET2";

      // The placeholders take version, edition, evaluation flag and target in that order, giving
      // pv=4.70, pe=Professional, pt=yes and pp=NET2.
      spec.feedbackUrl = string.Format(_fb_template, _fb_version, edition, _fb_evaluation, _fb_target);

      spec.ProductName      = "MyDirect .NET";
      spec.RegKeyName       = @"Software\JallaRel\MyDirect";
      spec.MenuCaption      = "&MySQL";

      spec.HelpFileKeyword   = "MyDirect";
      spec.ContextUIGuidKeyword = "MySql";

      spec.ContextGuidKeyword    = "MySql";
      spec.ProviderVersion       = "4.70.28.0";
      // Assembly-qualified names, written as type then assembly, of the components the add-in
      // exposes.
      spec.ExportedTypes = new string[]
      {
        "JallaRel.MySql.MySqlConnection, JallaRel.MySql",
        "JallaRel.MySql.MySqlCommand, JallaRel.MySql",
        "JallaRel.MySql.MySqlDataAdapter, JallaRel.MySql",
        "JallaRel.MySql.MySqlCommandBuilder, JallaRel.MySql",
        "JallaRel.MySql.MySqlScript, JallaRel.MySql",
        "JallaRel.MySql.MySqlDataTable, JallaRel.MySql",
        "JallaRel.MySql.MySqlDataSet, JallaRel.MySql",
        "JallaRel.MySql.MySqlLoader, JallaRel.MySql",
        "JallaRel.MySql.MySqlDump, JallaRel.MySql",
        "JallaRel.MySql.MySqlMonitor, JallaRel.MySql",
        "JallaRel.MySql.Web.MySqlDataSource, JallaRel.MySql.Web",
        "JallaRel.Data.DataLink, JallaRel.Data"
      };

      return spec;
    }

    override internal void ShowLicenseDialog()
    {
      MySqlLicenseDialogLauncherService.LaunchDialog(ApplicationObject);
    }

    override internal void ShowHelpTopic()
    {
      // When the DTE returns no Help object, the topic is simply not shown.
      Microsoft.VisualStudio.VSHelp.Help help = ApplicationObject.GetObject("Help") as Microsoft.VisualStudio.VSHelp.Help;
      if (help != null)
        help.DisplayTopicFromURL("ms-help://" + "JallaRel.MySql" + "/" + "MyDirect" + "/" + "Overview.html");
    }

    override internal void RunMigrationWizard()
    {
      // Get current project
      try
      {
        System.ComponentModel.Design.IDesignerHost designerHost = null;
        IIdeProject project;
        string projectFileName;

        // Resolves the active project through the IDE; a null project means nothing is selected,
        // so the wizard is not launched.
        VsIdeProject.GetCurrentProject(ApplicationObject, out designerHost, out project, out projectFileName);
        if (project == null)
        {
          MessageBox.Show("Unable to start wizard. No project selected.", this.CreateSettings().ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return;
        }

        // activate wizard
        MySqlMigrWizardLauncherService.ActivateMigrationWizard(ApplicationObject, designerHost, project, projectFileName);
        return;
      }
      catch (Exception ex)
      {
        // Any failure while resolving the project or launching the wizard is shown to the user
        // instead of propagating into the IDE.
        MessageBox.Show(ex.Message, this.CreateSettings().ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    protected override Form CreateAboutForm()
    {
      AboutForm dlg = new AboutForm();
      // The IDE wrapper is set after construction so the About form can look up the DbTools
      // assembly version.
      dlg.SetIde(VsIde.Create(ApplicationObject));
      return dlg;
    }

    protected override ToolboxItem GetToolboxItem(Type componentType, Type serviceProviderType)
    {
      // DataLink gets its own toolbox item; every other type falls back to the base class choice.
      if (componentType == typeof(DataLink))
        return new DataLinkToolboxItem();

      return base.GetToolboxItem(componentType, serviceProviderType);
    }
    

    public override DbToolsProviderHelper GetDbToolsProviderHelper() { return MySqlDbToolsProviderHelper.Instance; }  
  }
}
