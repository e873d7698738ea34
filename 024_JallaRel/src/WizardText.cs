/// <summary>
/// Anchor of the wizard texts that the Oracle DDL options look up first (WizardText.resx); keys not there fall back
/// to the option group's own texts.
/// </summary>
internal class WizardText
{
}
