// TVirtualSocket, the socket base the secure socket derives from and the certificate events name, and the
// certificate request event's arguments; the part declares neither. Written from their callers.
using System;
using Borland.Delphi;

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScVirtualSocket")]
	public abstract partial class TVirtualSocket : IDisposable
	{
		public virtual void Dispose()
		{
		}
	}

	/// <summary>The handler sets the certificate the client sends on the server's request.</summary>
	[TUnitName("JallaRel.SecureBridge.ScVirtualSocket")]
	public partial class TRequestEventArgs
	{
		public TScCertificate Certificate;
	}
}
