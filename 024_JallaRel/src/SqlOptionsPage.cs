/*
 * Registers an options page hosting OracleProviderOptionsPage through VsDialogPage.
 */
using System.Runtime.InteropServices;
using JallaRel.DbTools;

[Guid("4C94397B-D3B9-4a49-8568-D6B9925C341C")]
[OptionsPageControl(typeof(OracleProviderOptionsPage))]
class SqlOptionsPage : VsDialogPage
{
}
