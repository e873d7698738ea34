using System;

namespace JallaRel.DbTools.Wizards
{
  /// <summary>
  /// Describes a wizard that hands out pages relative to the current one, reports the state of the
  /// sequence for each page, runs or aborts its work, loads and saves templates, and signals
  /// progress.
  /// </summary>
  public interface IWizard : IDisposable
  {
    string Caption { get; }
    string Name { get; }
    bool NeedShowWizard { get; }

    IWizardPage GetNextPage(IWizardPage currentPage);
    IWizardPage GetPrevPage(IWizardPage currentPage);
    UISequenceState GetUISequenceState(IWizardPage currentPage);
    void Execute();
    void Abort();
    void LoadTemplate(string fileName);
    void SaveTemplate(string fileName);

    event WizardProgressEventHandler Progress;
  }
}
