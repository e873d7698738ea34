/*
 * SetupUI is an empty static method, so calling it has no effect.
 */
using JallaRel.Common;
using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools.Vs
{
	internal sealed class VsUICommands
	{
		public static void SetupUI()
		{
		}
	}
}
