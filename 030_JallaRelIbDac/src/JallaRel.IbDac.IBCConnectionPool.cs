/*
 * Hands out pooled connections. GetConnection creates the one shared manager on first use and then
 * asks it for a connection. The manager builds TIBCLocalConnectionPool instances, and each pool
 * opens new TGDSConnection objects configured from its TIBCConnectionParameters. Clear empties the
 * shared manager if one exists.
 */
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{
	[TUnitName("JallaRel.IbDac.IBCConnectionPool")]
	public partial class TIBCConnectionPoolManager : TCRConnectionPoolManager
	{
		protected override TCRConnectionPool CreateCRConnectionPool([In] TCRConnectionParameters ConnectionParameters)
		{
			TCRConnectionPool result;
			result = new TIBCLocalConnectionPool(this, ConnectionParameters);
			return result;
		}

		public static void Clear()
		{
			// Before the first GetConnection call there is no manager, so Clear does nothing.
			if (IBCConnectionPool.ConnectionPoolManager != null) {
				IBCConnectionPool.ConnectionPoolManager.InternalClear();
			}
		}

		public static TCRConnection GetConnection([In] TCRConnectionParameters ConnectionParameters)
		{
			TCRConnection result;
			// The lock covers only the null check and creation, so two first callers cannot each
			// build a manager; the connection request itself runs outside the lock.
			IBCConnectionPool.LockPoolManagerCreate.Enter();
			try {
				if (IBCConnectionPool.ConnectionPoolManager == null) {
					IBCConnectionPool.ConnectionPoolManager = new TIBCConnectionPoolManager();
				}
			}
			finally {
				IBCConnectionPool.LockPoolManagerCreate.Leave();
			}
			result = IBCConnectionPool.ConnectionPoolManager.InternalGetConnection(ConnectionParameters);
			return result;
		}

	}  // TIBCConnectionPoolManager

	[TUnitName("JallaRel.IbDac.IBCConnectionPool")]
	public partial class TIBCLocalConnectionPool : TCRLocalConnectionPool
	{
		protected override TCRConnection CreateNewConnector()
		{
			TCRConnection result;
			result = new TGDSConnection();
			try {
				MemData.StartWait();
				try {
					// These casts require the pool's parameters to be TIBCConnectionParameters;
					// any other type throws InvalidCastException, which the outer catch handles
					// like a failed Connect.
					result.SetProp(50, ((TIBCConnectionParameters)ConnectionParameters).Charset);
					result.SetProp(57, ((TIBCConnectionParameters)ConnectionParameters).SQLDialect);
					result.SetProp(54, ((TIBCConnectionParameters)ConnectionParameters).UseUnicode);
					result.SetProp(55, ((TIBCConnectionParameters)ConnectionParameters).Role);
					((TGDSConnection)result).SetParams(((TIBCConnectionParameters)ConnectionParameters).DBParams);
					result.SetUsername(ConnectionParameters.Username);
					result.SetPassword(ConnectionParameters.Password);
					((TGDSConnection)result).SetDatabase(((TIBCConnectionParameters)ConnectionParameters).Database);
					result.Connect(string.Empty);
				}
				finally {
					MemData.StopWait();
				}
			}
			catch {
				// Any failure frees the half-built connection and rethrows, so a caller never
				// receives an unconnected object.
				result.Free();
				throw;
			}
			return result;
		}

		public TIBCLocalConnectionPool([In] TCRConnectionPoolManager Manager, [In] TCRConnectionParameters ConnectionParameters) : base(Manager, ConnectionParameters)
		{
		}

	}  // TIBCLocalConnectionPool

}  // namespace JallaRel.IbDac
