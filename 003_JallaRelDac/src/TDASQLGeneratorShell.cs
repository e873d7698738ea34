using System;

namespace JallaRel.Dac
{
	// The SQL generator's shell (CRConnectionPool.pas.cs) is IDisposable; its body with its own Dispose
	// (JallaRel.Dac.DBAccess.3.cs) builds only with TCustomDADataSet's body. This file goes when it joins.
	public partial class TDASQLGenerator
	{
		public virtual void Dispose() { }
	}
}
