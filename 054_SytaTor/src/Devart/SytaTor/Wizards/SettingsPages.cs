/*
 * Declares three WizardPage subclasses that each only pass their IWizard to the base constructor
 * and add no members of their own.
 */
namespace Devart.SytaTor.Wizards
{
    public class SettingsSelectionPage : WizardPage
    {
        public SettingsSelectionPage(IWizard wizard) : base(wizard)
        {
        }
    }

    public class MainSettingsPage : WizardPage
    {
        public MainSettingsPage(IWizard wizard) : base(wizard)
        {
        }
    }

    public class SaveSettingsPage : WizardPage
    {
        public SaveSettingsPage(IWizard wizard) : base(wizard)
        {
        }
    }
}
