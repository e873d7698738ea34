using JallaRel.Dac;

namespace JallaRel.IbDac
{
	/// <summary>The state TIBCTransaction (JallaRel.IbDac.IBC.TIBCTransaction.cs) keeps: its connections, its client-library transaction and settings.</summary>
	public partial class TIBCTransaction
	{
		internal TIBCConnections FConnections;
		internal TIBCConnection FDefaultConnection;
		internal TGDSTransaction FITransaction;
		internal TIBCIsolationLevel FIsolationLevel;
		internal TIBCTransactionAction FDefaultCloseAction;
		internal TIBCTransactionErrorEvent FOnError;
		/// <summary>How many times the transaction was started implicitly and not yet closed.</summary>
		internal int FTrStartCount;
		/// <summary>The start count a lost connection left, to restart as many after the failover.</summary>
		internal int FFailOverSatus;
		internal bool FDisconnectedMode, FExplicitlyStarted, FInProcessError, FStreamedActive, FDesignCreate;
		protected internal bool Disposed_;

		/// <summary>The connection the transaction works through: its default one, else its first.</summary>
		protected internal TIBCConnection UsedConnection() =>
			FDefaultConnection ?? (FConnections != null && FConnections.Count > 0 ? FConnections[0] : null);
	}
}
