using System;
using System.Xml;

namespace JallaRel.DbTools.Wizards
{
  /// <summary>
  /// Describes one page of a wizard. The page supplies its caption, description and help keyword,
  /// says whether the user may go on, exchanges state with the wizard and with XML templates, and
  /// signals changes.
  /// </summary>
  public interface IWizardPage
  {
    string Caption { get; }
    string Description { get; }
    bool CanContinue { get; }
    string HelpKeyword { get; }

    void LoadState(IWizard wizard);
    void SaveState(IWizard wizard);
    void LoadFromXml(XmlTextReader reader);
    void SaveToXml(XmlTextWriter writer);

    event EventHandler CanContinueChanged;
    event EventHandler ImmediateChanges;
  }
}
