using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{
	/// <summary>
	/// A client-library transaction over one or more attachments (TGDSConnection): starts it with a transaction parameter
	/// block made from the isolation level or the Params names, commits or rolls it back (also retaining), and sets,
	/// releases and rolls back to savepoints. FTransactionHandle is the cell holding the native handle; the calls take
	/// its address.
	/// </summary>
	public partial class TGDSTransaction : TCRTransaction
	{
		/// <summary>TPB item names (with or without the isc_tpb_ prefix) and their codes.</summary>
		static readonly string[] TPBNames = { "consistency", "concurrency", "shared", "protected", "exclusive", "wait", "nowait", "read", "write",
			"lock_read", "lock_write", "verb_time", "commit_time", "ignore_limbo", "read_committed", "autocommit", "rec_version", "no_rec_version",
			"restart_requests", "no_auto_undo" };
		/// <summary>The Params each preset isolation level stands for (the order of TIBCIsolationLevel).</summary>
		static readonly string[][] LevelParams = { new[] { "concurrency", "nowait" }, new[] { "read_committed", "rec_version", "nowait" },
			new[] { "read_committed", "rec_version", "nowait", "read" }, new[] { "consistency", "write" }, new[] { "consistency", "read" } };

		internal IntPtr FTransactionHandle;
		internal IntPtr FStatusVector;
		internal TStrings FParams;
		internal TIBCIsolationLevel FIBCIsolationLevel;
		TTransactionErrorProc FOnErrorProc;
		TNotifyEvent FOnClose;

		public TGDSTransaction()
		{
			FTransactionHandle = Marshal.AllocHGlobal(IntPtr.Size);
			Marshal.WriteIntPtr(FTransactionHandle, IntPtr.Zero);
			FStatusVector = Marshal.AllocHGlobal(20 * IntPtr.Size);
			FParams = new TStringList();
		}

		public override void Destroy()
		{
			if (FTransactionHandle == IntPtr.Zero)
				return;
			Marshal.FreeHGlobal(FTransactionHandle);
			Marshal.FreeHGlobal(FStatusVector);
			FTransactionHandle = FStatusVector = IntPtr.Zero;
			FParams.Free();
		}

		public object Component { get => FComponent; set => FComponent = value; }
		public void set_OnError(TTransactionErrorProc Value) => FOnErrorProc = Value;
		public void set_OnClose(TNotifyEvent Value) => FOnClose = Value;

		public IntPtr GetTransactionHandle() => Marshal.ReadIntPtr(FTransactionHandle);
		public void SetTransactionHandle(IntPtr Value) => Marshal.WriteIntPtr(FTransactionHandle, Value);
		public override bool GetInTransaction() => GetTransactionHandle() != IntPtr.Zero;

		public TStrings GetParams() => FParams;
		public void SetParams(TStrings Value) => FParams.Assign(Value);

		public override bool SetProp(int Prop, object Value)
		{
			if (Prop != 70)
				return base.SetProp(Prop, Value);
			FIBCIsolationLevel = (TIBCIsolationLevel)Convert.ToByte(Value);
			return true;
		}

		/// <summary>The transaction parameter block: version 3, then the items of the isolation level (or of Params when custom).</summary>
		internal byte[] MakeTPB()
		{
			var tpb = new System.Collections.Generic.List<byte> { 3 /* isc_tpb_version3 */ };
			int level = (int)FIBCIsolationLevel;
			string[] names = level < LevelParams.Length ? LevelParams[level] : new string[FParams.Count];
			for (int i = 0; level >= LevelParams.Length && i < FParams.Count; i++)
				names[i] = FParams.get_Strings(i).Trim();
			foreach (string name in names)
			{
				string n = name.ToLowerInvariant();
				int code = Array.IndexOf(TPBNames, n.StartsWith("isc_tpb_") ? n.Substring(8) : n);
				if (code < 0)
					IBCError.RaiseError("Wrong transaction parameter: " + name);
				tpb.Add((byte)(code + 1));
			}
			return tpb.ToArray();
		}

		void Check(int Status)
		{
			if (Status <= 0)
				return;
			try
			{
				((TGDSConnection)FConnections[0]).IBCError(ref FStatusVector, false, FComponent);
			}
			catch (Exception E)
			{
				FOnErrorProc?.Invoke(E);
				throw;
			}
		}

		public override void StartTransaction()
		{
			CheckInactive();
			if (FConnections.Count == 0)
				IBCError.RaiseError("No connection for the transaction");
			byte[] tpb = MakeTPB();
			int tebSize = 3 * IntPtr.Size;
			IntPtr teb = Marshal.AllocHGlobal(tebSize * FConnections.Count);
			IntPtr ptpb = Marshal.AllocHGlobal(tpb.Length);
			try
			{
				Marshal.Copy(tpb, 0, ptpb, tpb.Length);
				for (int i = 0; i < FConnections.Count; i++)
				{
					Marshal.WriteIntPtr(teb, i * tebSize, ((TGDSConnection)FConnections[i]).FDatabaseHandle);
					Marshal.WriteInt32(teb, i * tebSize + IntPtr.Size, tpb.Length);
					Marshal.WriteIntPtr(teb, i * tebSize + 2 * IntPtr.Size, ptpb);
				}
				Check(IBCCall.isc_start_multiple(FStatusVector, FTransactionHandle, (short)FConnections.Count, teb));
				FActive = true;
			}
			finally
			{
				Marshal.FreeHGlobal(ptpb);
				Marshal.FreeHGlobal(teb);
			}
		}

		void Close(int Status)
		{
			Check(Status);
			FActive = false;
			FOnClose?.Invoke(this);
		}

		public override void Commit() => Close(IBCCall.isc_commit_transaction(FStatusVector, FTransactionHandle));
		public override void Rollback() => Close(IBCCall.isc_rollback_transaction(FStatusVector, FTransactionHandle));
		public override void CommitRetaining() => Check(IBCCall.isc_commit_retaining(FStatusVector, FTransactionHandle));
		public override void RollbackRetaining() => Check(IBCCall.isc_rollback_retaining(FStatusVector, FTransactionHandle));

		/// <summary>Runs a savepoint statement in this transaction on its first attachment.</summary>
		void ExecSavepoint(string SQL)
		{
			var con = (TGDSConnection)FConnections[0];
			IntPtr s = Marshal.StringToHGlobalAnsi(SQL);
			try
			{
				Check(IBCCall.isc_dsql_execute_immediate(FStatusVector, con.FDatabaseHandle, FTransactionHandle, (ushort)SQL.Length, s, (ushort)con.FSQLDialect, IntPtr.Zero));
			}
			finally
			{
				Marshal.FreeHGlobal(s);
			}
		}

		public void StartSavepoint(string Name) => ExecSavepoint("SAVEPOINT " + Name);
		public override void ReleaseSavepoint(string Name) => ExecSavepoint("RELEASE SAVEPOINT " + Name);
		public void RollbackSavepoint(string Name) => ExecSavepoint("ROLLBACK TO SAVEPOINT " + Name);
	}
}
