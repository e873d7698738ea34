/*
 * Adapts an IDocumentContext to the Visual Studio IDebugDocument2 interface, naming documents
 * through the session manager and not implementing a class id.
 */
using System;
using JallaRel.DbTools;
using Microsoft.VisualStudio.Debugger.Interop;

namespace JallaRel.DbTools.Vs
{
	public class VsDebugDocument : IDebugDocument2, IDisposable
	{
		private IDocumentContext documentContext;

		public VsDebugDocument(IDocumentContext context)
		{
			documentContext = context;
		}

		#region IDebugDocument2 Members

		public int GetDocumentClassId(out Guid pclsid)
		{
			pclsid = Guid.Empty;
			return VsDebugConstants.E_NOTIMPL;
		}

		public int GetName(enum_GETNAME_TYPE gnType, out string pbstrFileName)
		{
			// Ignores gnType; the name is whatever StoreLastDebugDocument returns for the
			// context's moniker, and 0 reports success.
			pbstrFileName = VsDebugSessionManager.StoreLastDebugDocument(documentContext.Document);
			return 0;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			documentContext = null;
		}

		#endregion
	}
}
