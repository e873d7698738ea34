/*
 * Registers an options page hosting OracleAdvancedOptionsControl through VsDialogPage.
 */
using System.Runtime.InteropServices;
using JallaRel.DbTools;

[OptionsPageControl(typeof(OracleAdvancedOptionsControl))]
[Guid("C5516760-3E60-4a07-AD1F-F799DDEDFB2E")]
class GeneralOptionsPage : VsDialogPage
{
}
