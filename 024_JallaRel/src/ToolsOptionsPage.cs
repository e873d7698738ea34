/*
 * Registers an options page hosting DdlOptionPage through VsDialogPage.
 */
using System.Runtime.InteropServices;
using JallaRel.DbTools;

[Guid("1D04FCDC-B099-4162-9C1C-B22757430846")]
[OptionsPageControl(typeof(DdlOptionPage))]
class ToolsOptionsPage : VsDialogPage
{
}
