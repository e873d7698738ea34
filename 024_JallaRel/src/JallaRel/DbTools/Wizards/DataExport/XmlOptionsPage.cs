/*
 * Wizard page for the XML format's style options, built on ExportOptionsControl. The styles are
 * created once from the wizard's export view on the first LoadState. SaveState syncs border
 * styles, and template reading and writing are handed to the styles collection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using DevExpress.XtraGrid;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.DataExport
{
public class XmlOptionsPage : ExportOptionsControl, IWizardPage
{
  private EventHandler canContinueChanged;
  private EventHandler immediateChanges;

  #region Interface IWizardPage

  public event EventHandler CanContinueChanged
  {
    add { canContinueChanged += value; }
    remove { canContinueChanged -= value; }
  }

  public event EventHandler ImmediateChanges
  {
    add { immediateChanges += value; }
    remove { immediateChanges -= value; }
  }

  public string Caption
  {
    get { return WizardStrings.sRes_XmlOptionsPage_Caption(); }
  }

  public string Description
  {
    get { return WizardStrings.sRes_XmlOptionsPage_Description(); }
  }

  public string HelpKeyword
  {
    get { return CommonHelpKeywords.ExportXmlOptionsPage; }
  }

  public bool CanContinue { get { return true; } }

  public void LoadState(IWizard wizard)
  {
    // Only a DataExportWizard supplies the export view the styles are built from.
    if (!(wizard is DataExportWizard))
      return;

    // Styles are built only once, so going back to this page keeps earlier edits, and the export
    // view from the first visit is the one used.
    if (styles == null)
    {
      styles = new ExportStyles(((DataExportWizard)wizard).ExportView);
      edStyles.Items.AddRange(styles.GetNames());
      edStyles.SelectedIndex = 0;
    }
  }

  /// <summary>
  /// Needs LoadState to have run first, as it does in GetNextPage and LoadTemplate.
  /// </summary>
  public void SaveState(IWizard wizard)
  {
    styles.SyncBorderStyles();
  }

  public void LoadFromXml(XmlTextReader reader)
  {
    styles.LoadFromXml(reader);
    // Selecting index 0 again and calling UpdateStyle refreshes the controls after the loaded
    // values replace the old styles.
    edStyles.SelectedIndex = 0;
    UpdateStyle();
  }

  public void SaveToXml(XmlTextWriter writer)
  {
    styles.WriteXml(writer);
  }

  protected virtual void OnCanContinueChanged(EventArgs e)
  {
    if (canContinueChanged != null)
      canContinueChanged(this, e);
  }

  protected virtual void OnImmediateChanges(EventArgs e)
  {
    if (immediateChanges != null)
      immediateChanges(this, e);
  }

  #endregion
}
}
