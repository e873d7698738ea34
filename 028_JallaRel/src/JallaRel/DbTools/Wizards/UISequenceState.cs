/*
 * Pairs the step flags for a page with the text for the next button. The flags combine as bits;
 * for example, First | RequiredInput is 33.
 */
using System;

namespace JallaRel.DbTools.Wizards
{
  public struct UISequenceState
  {
    public UISequenceStep Step;
    public string NextButtonText;
  }

  [Flags]
  public enum UISequenceStep
  {
    First = 1,
    Interior = 2,
    BeforeExecute = 4,
    Progress = 8,
    CanAbort = 16,
    RequiredInput = 32,
    Finish = 64,
    Skip = 128,
    Hold = 256,
    Final = 512,
    Restartable = 1024
  }

  public delegate void WizardProgressEventHandler(object sender, WizardProgressEventArgs e);
}
