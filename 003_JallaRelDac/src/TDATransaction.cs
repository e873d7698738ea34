using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Units;

namespace JallaRel.Dac
{
	/// <summary>
	/// The transaction component (DBAccess): runs one server transaction (a TCRTransaction of the connection's
	/// family) over the DA connections it lists. No file of the tree holds its body; written from its callers
	/// (TCustomDAConnection, TCustomDASQL and the client families' transactions).
	/// </summary>
	public partial class TDATransaction
	{
		protected internal TCRTransaction FITransaction;
		protected internal bool FShareTransaction;
		protected internal TDAConnections FConnections = new TDAConnections();
		public int ConnectionsCount => FConnections.Count;
		public TCustomDAConnection get_Connections(int Index) => (TCustomDAConnection)FConnections[Index];
		protected internal TCustomDAConnection FDefaultConnection;
		protected internal TCRIsolationLevel FIsolationLevel;
		protected internal TCRTransactionAction FDefaultCloseAction;
		protected internal TDATransactionErrorEvent FOnError;

		public virtual TCRIsolationLevel IsolationLevel { get => FIsolationLevel; set => FIsolationLevel = value; }
		public virtual TCRTransactionAction DefaultCloseAction { get => FDefaultCloseAction; set => FDefaultCloseAction = value; }
		public virtual TDATransactionErrorEvent OnError { get => FOnError; set => FOnError = value; }

		/// <summary>The connection the transaction runs on unless others are added.</summary>
		public TCustomDAConnection DefaultConnection
		{
			get => FDefaultConnection;
			set
			{
				FDefaultConnection = value;
				if (value != null) InternalAddConnection(value);
			}
		}

		/// <summary>True while the server transaction runs.</summary>
		public virtual bool Active => FITransaction != null && FITransaction.GetInTransaction();

		protected internal virtual TClass SQLMonitorClass() => null;
		protected internal virtual TCRTransaction.MetaTCRTransaction GetITransactionClass() => TCRTransaction.MetaTCRTransaction.Instance;
		protected internal virtual void SetITransaction(TCRTransaction Value) => FITransaction = Value;

		protected internal void InternalAddConnection(TCustomDAConnection Connection)
		{
			if (FConnections.IndexOf(Connection) < 0) FConnections.Add(Connection);
		}

		protected internal void InternalRemoveConnection(TCustomDAConnection Connection)
		{
			FConnections.Remove(Connection);
			if (FDefaultConnection == Connection) FDefaultConnection = null;
		}

		/// <summary>Creates the server transaction on the first use and lists the server connections in it.</summary>
		protected internal virtual void CheckITransaction()
		{
			if (FITransaction == null) SetITransaction(GetITransactionClass().Create());
			FITransaction.FIsolationLevel = FIsolationLevel;
			for (int i = 0; i < FConnections.Count; i++)
			{
				var Connection = (TCustomDAConnection)FConnections[i];
				if (Connection.FIConnection != null) FITransaction.AddConnection(Connection.FIConnection);
			}
		}

		protected internal void FreeITransaction()
		{
			FITransaction?.Free();
			SetITransaction(null);
		}

		public virtual void StartTransaction()
		{
			if (FConnections.Count == 0) throw new EDAError(0, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), DAConsts.SNoConnectionsInTransaction));
			CheckITransaction();
			FITransaction.StartTransaction();
		}

		public virtual void Commit()
		{
			FITransaction?.Commit();
		}

		public virtual void Rollback()
		{
			FITransaction?.Rollback();
		}

		protected internal virtual void DoCommitRetaining() => FITransaction?.CommitRetaining();
		protected internal virtual void DoRollbackRetaining() => FITransaction?.RollbackRetaining();
		protected internal virtual void DoSavepoint(string Name) => FITransaction?.Savepoint(Name);
		protected internal virtual void DoReleaseSavepoint(string Name) => FITransaction?.ReleaseSavepoint(Name);
		protected internal virtual void DoRollbackToSavepoint(string Name) => FITransaction?.RollbackToSavepoint(Name);

		/// <summary>Ends a running transaction with the default close action (Force: even when it fails).</summary>
		protected internal virtual void CloseTransaction(bool Force)
		{
			if (!Active) return;
			try
			{
				if (FDefaultCloseAction == TCRTransactionAction.taCommit) Commit(); else Rollback();
			}
			catch
			{
				if (!Force) throw;
			}
		}

		/// <summary>True when the server says a transaction runs (CanActivate: take it over as this one).</summary>
		protected internal virtual bool DetectInTransaction(bool CanActivate = false)
		{
			if (FITransaction == null) return false;
			return FITransaction.DetectInTransaction(CanActivate);
		}

		/// <summary>Forgets the server transaction's state after the connection was lost.</summary>
		protected internal virtual void Reset() => FITransaction?.Reset();

		/// <summary>Starts the transaction again after a failover when it ran before.</summary>
		protected internal virtual void Restore()
		{
			if (FITransaction != null && FITransaction.CanRestoreAfterFailover() && !Active) FITransaction.StartTransaction();
		}
	}
}
