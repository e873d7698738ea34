/*
 * Wraps an ICommandTarget as a COM IOleCommandTarget. Exec and QueryStatus pass their arguments
 * unchanged, plus the wrapped target and null, to the command service from ServiceManager.Commands
 * and return its result code.
 */
using System;

using Microsoft.VisualStudio.OLE.Interop;
using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools.Vs
{
	public class CommandTargetBridge:IOleCommandTarget
	{
		/// <summary>
		/// Set once in the constructor; every forwarded call targets it.
		/// </summary>
		private ICommandTarget _CommandTarget;

		public CommandTargetBridge(ICommandTarget commandTarget)
		{
			this._CommandTarget = commandTarget;
		}

		public ICommandTarget CommandTarget
		{
			get { return _CommandTarget; }
		}

		#region IOleCommandTarget Members

		public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			return ((IVsCommandService)ServiceManager.Commands).Exec(
					ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut,
					this._CommandTarget, null);
		}

		public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			return ((IVsCommandService)ServiceManager.Commands).QueryStatus(
					ref pguidCmdGroup, cCmds, prgCmds, pCmdText,
					this._CommandTarget, null);
		}

		#endregion
	}
}
