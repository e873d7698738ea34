/*
 * Declares three empty option page classes; each gets a fixed COM GUID and, through
 * OptionsPageControl, the control type it shows, with all behavior inherited from VsDialogPage.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JallaRel.DbTools.Oracle;
using System.Drawing.Design;
using JallaRel.DbTools.Utils;
using Microsoft.Win32;


namespace JallaRel.DbTools.Oracle
{
	[Guid("C5516760-3E60-4a07-AD1F-F799DDEDFB2E")]
	[OptionsPageControl(typeof(OracleDbExplorerOptionsControl))]
	internal class OracleDbExplorerOptionsControlPage : VsDialogPage
	{

	}

	[Guid("1D04FCDC-B099-4162-9C1C-B22757430846")]
	[OptionsPageControl(typeof(OracleDdlOptions))]
	internal class OracleDdlOptionsPage : VsDialogPage
	{

	}

	[Guid("4C94397B-D3B9-4a49-8568-D6B9925C341C")]
	[OptionsPageControl(typeof(OracleOptionsControl))]
	internal class OracleOptionsControlPage : VsDialogPage
	{

	}
}
