/*
 * Holds transaction settings and passes them to the internal transaction object (FITransaction)
 * through numbered SetProp calls. The stored settings are the name, rollback segment, timeouts,
 * resume flag, transaction id and per-session branch qualifiers. When a local internal object
 * exists, the setters write through to it at once, and SetITransaction replays every stored value
 * when a new internal object is attached, so settings made before it exists still take effect. The
 * isolation level is mapped onto the base isolation level plus ReadOnly. AddSession and
 * RemoveSession keep FBranchQualifiers in step with FConnections by index. Global transactions
 * refuse resume and detach.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Odac;

namespace JallaRel.Odac {
	[TUnitName("JallaRel.Odac.OraTransaction")]
	public partial class TOraTransaction : TDATransaction {
		/// <summary>
		/// Ids that tell SetProp on the internal transaction which setting to change.
		/// </summary>
		private const int PropInactiveTimeOut = 1028;
		private const int PropResumeTimeOut = 1029;
		private const int PropTransactionName = 1030;
		private const int PropResume = 1040;
		private const int PropRollbackSegment = 1041;

		internal string FTransactionName;
		internal string FRollbackSegment;
		internal int FInactiveTimeOut;
		internal int FResumeTimeOut;
		/// <summary>
		/// Passed through CopyBytes on both set and get.
		/// </summary>
		internal byte[] FTransactionId;
		/// <summary>
		/// One entry per connection, at the same index as in FConnections; entries may be null.
		/// </summary>
		internal byte[][] FBranchQualifiers;
		internal bool FResume;
		/// <summary>
		/// Hands the array to the runtime routine with start 0 and a count equal to its length, or
		/// 0 when Value is null, so null input is accepted.
		/// </summary>
		private static byte[] CopyBytes(byte[] Value) {
			return (byte[])Borland.Delphi.Units.System.__n3a8482493ccbe8810db9bb43(Value, typeof(byte).TypeHandle, 0,
				(Value == null) ? 0 : Value.Length);
		}
		internal TOraSession GetSession(int Index) {
			TOraSession result = default;
			result = get_Connections(Index) as TOraSession;
			return result;
		}
		internal int GetSessionsCount() {
			int result = default;
			result = ConnectionsCount;
			return result;
		}
		internal TOraSession GetDefaultSession() {
			TOraSession result = default;
			result = DefaultConnection as TOraSession;
			return result;
		}
		internal void SetDefaultSession(TOraSession Value) {
			DefaultConnection = Value;
		}
		internal TOraIsolationLevel GetIsolationLevel() {
			TOraIsolationLevel result = default;
			// ReadOnly takes precedence over the base level. For example,
			// SetIsolationLevel(ilReadOnly) stores ilReadCommitted with ReadOnly true, and this
			// getter then returns ilReadOnly.
			if (ReadOnly) {
				result = TOraIsolationLevel.ilReadOnly;
			} else {
				switch (base.IsolationLevel) {
					case TCRIsolationLevel.ilReadCommitted:
						result = TOraIsolationLevel.ilReadCommitted;
						break;
					case TCRIsolationLevel.ilIsolated:
						result = TOraIsolationLevel.ilSerializable;
						break;
					// Any other base level is reported as an assertion failure; if execution
					// continues, read committed is returned.
					default:
						Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", 
							"D:\\Projects\\Delphi\\Odac\\Source\\OraTransaction.pas", 171);
						result = TOraIsolationLevel.ilReadCommitted;
						break;
				}
			}
			return result;
		}
		internal void SetIsolationLevel(TOraIsolationLevel Value) {
			TCRIsolationLevel AIsolationLevel = default;
			// CheckInactive runs before anything is changed.
			CheckInactive();
			switch (Value) {
				case TOraIsolationLevel.ilReadCommitted:
					AIsolationLevel = TCRIsolationLevel.ilReadCommitted;
					break;
				case TOraIsolationLevel.ilSerializable:
					AIsolationLevel = TCRIsolationLevel.ilIsolated;
					break;
				case TOraIsolationLevel.ilReadOnly:
					AIsolationLevel = TCRIsolationLevel.ilReadCommitted;
					break;
				default:
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", 
						"D:\\Projects\\Delphi\\Odac\\Source\\OraTransaction.pas", 187);
					AIsolationLevel = TCRIsolationLevel.ilReadCommitted;
					break;
			}
			base.IsolationLevel = AIsolationLevel;
			// ReadOnly is set only from Value, so switching from read-only to serializable clears
			// it.
			ReadOnly = Value == TOraIsolationLevel.ilReadOnly;
		}
		internal void SetTransactionName([In()] string Value) {
			CheckInactive();
			// Writes through only for a local transaction with an internal object; in every case
			// the field keeps the value so that SetITransaction can replay it.
			if (FITransaction != null && TransactionType == TTransactionType.ttLocal) {
				FITransaction.SetProp(PropTransactionName, Value);
			} 
			FTransactionName = Value;
		}
		internal void SetRollbackSegment([In()] string Value) {
			CheckInactive();
			if (FITransaction != null && TransactionType == TTransactionType.ttLocal) {
				FITransaction.SetProp(PropRollbackSegment, Value);
			} 
			FRollbackSegment = Value;
		}
		internal byte[] GetTransactionId() {
			return CopyBytes(FTransactionId);
		}
		internal void SetTransactionId(byte[] Value) {
			CheckInactive();
			// The id goes to TOCITransaction unchanged, while the field stores the result of
			// CopyBytes.
			if (FITransaction != null && TransactionType == TTransactionType.ttLocal) {
				((FITransaction as TOCITransaction)).SetTransactionId(Value);
			} 
			FTransactionId = CopyBytes(Value);
		}
		internal byte[] GetBranchQualifier(int Index) {
			// Index is not checked here: an index outside the array raises an index exception, and
			// a null array raises a null reference exception.
			return CopyBytes(FBranchQualifiers[Index]);
		}
		internal TGlobalCoordinator GetGlobalCoordinator() {
			TGlobalCoordinator result = default;
			// A plain cast, so the two enums match by numeric value.
			result = (TGlobalCoordinator)TransactionType;
			return result;
		}
		internal void SetGlobalCoordinator(TGlobalCoordinator Value) {
			TransactionType = (TTransactionType)Value;
		}
		internal void SetInactiveTimeOut(int Value) {
			CheckInactive();
			if (FITransaction != null && TransactionType == TTransactionType.ttLocal) {
				FITransaction.SetProp(PropInactiveTimeOut, Value);
			} 
			FInactiveTimeOut = Value;
		}
		internal void SetResumeTimeOut(int Value) {
			// Writes through when local and always stores the value.
			if (FITransaction != null && TransactionType == TTransactionType.ttLocal) {
				FITransaction.SetProp(PropResumeTimeOut, Value);
			} 
			FResumeTimeOut = Value;
		}
		[return: TAliasType(typeof(TCRTransaction.__n06d4a1f28db97cde30976b5c))]
		protected override TCRTransaction.MetaTCRTransaction GetITransactionClass() {
			TCRTransaction.MetaTCRTransaction result = default;
			// Local transactions use the class obtained from TOCITransaction; other types keep the
			// base choice.
			if (FTransactionType == TTransactionType.ttLocal) {
				result = JallaRel.Odac.TOCITransaction.cz.mz;
			} else {
				result = base.GetITransactionClass();
			}
			return result;
		}
		protected override void SetITransaction(TCRTransaction Value) {
			int i = default;
			base.SetITransaction(Value);
			// Replays every stored setting onto a newly attached local internal transaction, in a
			// fixed order ending with the id and the qualifiers.
			if (FITransaction != null && FTransactionType == TTransactionType.ttLocal) {
				FITransaction.SetProp(PropTransactionName, FTransactionName);
				FITransaction.SetProp(PropRollbackSegment, FRollbackSegment);
				FITransaction.SetProp(PropResume, FResume);
				FITransaction.SetProp(PropInactiveTimeOut, FInactiveTimeOut);
				FITransaction.SetProp(PropResumeTimeOut, FResumeTimeOut);
				(FITransaction as TOCITransaction).SetTransactionId(FTransactionId);
				for (i = 0; i < FConnections.Count; i++) {
					// Connections with no stored qualifier get null. For example, with 3
					// connections and 2 qualifiers, index 2 receives null.
					if (i < ((FBranchQualifiers == null)? 0 : FBranchQualifiers.Length)) {
						(FITransaction as TOCITransaction).SetBranchQualifier(i, FBranchQualifiers[i]);
					} else {
						(FITransaction as TOCITransaction).SetBranchQualifier(i, null);
					}
				}
			} 
		}
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		protected override TClass SQLMonitorClass() {
			__na21253d601aa31a4612b438b result = default;
			result = new __na21253d601aa31a4612b438b(typeof(TOraSQLMonitor));
			return result;
		}
		protected override bool DetectInTransaction([DefaultParameterValue(false)]
		bool CanActivate) {
			bool result = default;
			bool Prev = default;
			if (FITransaction != null) {
				// The previous state is read before detection; if it was in a transaction and
				// detection now says no, UnPrepareTransaction runs. With no internal object the
				// result is false.
				Prev = FITransaction.GetInTransaction();
				result = FITransaction.DetectInTransaction(CanActivate);
				if (Prev && !result) {
					UnPrepareTransaction();
				}
			} else {
				result = false;
			}
			return result;
		}

		public TOraTransaction(System.ComponentModel.Component Owner)
			: base(Owner) {
			// New transactions commit by default when closed.
			DefaultCloseAction = TCRTransactionAction.taCommit;
		}
		public void AddSession(TOraSession Session, byte[] BranchQualifier) {
			// The inactive check applies only to local transactions, so a global one can gain
			// sessions while active.
			if (TransactionType == TTransactionType.ttLocal) {
				CheckInactive();
			}
			// A session already in the list is ignored, and its qualifier is left unchanged.
			if (FConnections.IndexOf(Session) == -1) {
				DoAddConnection(Session);
				// The array is grown to the connection count and the new qualifier goes in the
				// last slot. For example, adding a third session gives length 3 with the qualifier
				// at index 2.
				Array.Resize(ref FBranchQualifiers, FConnections.Count);
				FBranchQualifiers[FBranchQualifiers.Length - 1] = CopyBytes(BranchQualifier);
				if (FITransaction != null && TransactionType == TTransactionType.ttLocal) {
					(FITransaction as TOCITransaction).SetBranchQualifier(FBranchQualifiers.Length - 
						1, BranchQualifier);
				} 
			} 
		}
		public void AddSession(TOraSession Session) {
			AddSession(Session, null);
		}
		public void RemoveSession(TOraSession Session) {
			if (TransactionType == TTransactionType.ttLocal) {
				CheckInactive();
			}
			// The index is taken before removal so the matching qualifier slot can be found.
			int Index = FConnections.IndexOf(Session);
			if (Index != -1) {
				DoRemoveConnection(Session);
				if (FBranchQualifiers != null && Index < FBranchQualifiers.Length) {
					// Shifts the qualifiers after Index left by one, then the resize drops the
					// last slot. For example, removing index 0 from length 3 moves entries 1 and 2
					// to 0 and 1, and the length becomes 2.
					Array.Copy(FBranchQualifiers, Index + 1, FBranchQualifiers, Index,
						FBranchQualifiers.Length - Index - 1);
				}
				Array.Resize(ref FBranchQualifiers, FConnections.Count);
			} 
		}
		public void ClearSessions() {
			if (TransactionType == TTransactionType.ttLocal) {
				CheckInactive();
			}
			DoClearConnections();
		}
		public override void StartTransaction() {
			StartTransaction(false);
		}
		public void StartTransaction(bool Resume) {
			// Resume is refused for global transactions with the OraConsts detach message.
			if ((FTransactionType == TTransactionType.ttGlobal) && Resume) {
				throw new System.Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(
					typeof(JallaRel.Odac.Units.OraConsts), "JallaRel.Odac.OraConsts:SDetachNotSupportedWithMTS"));
			} 
			if (FTransactionType == TTransactionType.ttLocal) {
				// Stores the resume flag so SetITransaction can replay it, and writes it through
				// when an internal object exists, before the base start runs.
				FResume = Resume;
				if (FITransaction != null) {
					FITransaction.SetProp(PropResume, Resume);
				} 
			} 
			base.StartTransaction();
		}
		public void Detach() {
			int i = default;
			// Detach is only allowed for local transactions.
			if (FTransactionType == TTransactionType.ttGlobal) {
				throw new System.Exception(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(
					typeof(JallaRel.Odac.Units.OraConsts), "JallaRel.Odac.OraConsts:SDetachNotSupportedWithMTS"));
			} 
			// Ensures an internal transaction exists before it is cast and detached.
			CheckITransaction();
			(FITransaction as TOCITransaction).Detach();
			// After the detach, every connection gets its autocommit restored and is disconnected
			// internally.
			for (i = 0; i <= FConnections.Count - 1; i++) {
				TDBAccessUtils.RestoreAutoCommit(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c,
					(TCustomDAConnection)((TDAList)FConnections).get_Items(i));
				TDBAccessUtils.InternalDisconnect(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c,
					(TCustomDAConnection)((TDAList)FConnections).get_Items(i));
			}
		}
		/// <summary>
		/// Resume is StartTransaction with the resume flag set.
		/// </summary>
		public void Resume() {
			StartTransaction(true);
		}
		public void Savepoint([In()] string Savepoint) {
			DoSavepoint(Savepoint);
		}
		public void RollbackToSavepoint([In()] string Savepoint) {
			DoRollbackToSavepoint(Savepoint);
		}

		[Browsable(false)]
		public bool Active {
			get {
				bool result = default;
				result = base.Active;
				return result;
			}
		}
		[IndexerName("Sessions")]
		[Browsable(false)]
		public TOraSession this[int Index] {
			get {
				TOraSession result = default;
				result = GetSession(Index);
				return result;
			}
		}
		[Browsable(false)]
		public int SessionsCount {
			get {
				int result = default;
				result = GetSessionsCount();
				return result;
			}
		}
		[Browsable(false)]
		public string RollbackSegment {
			get {
				string result = default;
				result = FRollbackSegment;
				return result;
			}
			[param: In()]
			set {
				SetRollbackSegment(value);
			}
		}
		[Browsable(false)]
		public byte[] TransactionId {
			get {
				byte[] result = default;
				result = GetTransactionId();
				return result;
			}
			set {
				SetTransactionId(value);
			}
		}
		[SpecialName]
		public byte[] get_BranchQualifiers(int Index) {
			byte[] result = default;
			result = GetBranchQualifier(Index);
			return result;
		}
		[Browsable(true)]
		public string TransactionName {
			get {
				string result = default;
				result = FTransactionName;
				return result;
			}
			[param: In()]
			set {
				SetTransactionName(value);
			}
		}
		[Browsable(true)]
		[DefaultValue((short)0)]
		public TOraIsolationLevel IsolationLevel {
			get {
				TOraIsolationLevel result = default;
				result = GetIsolationLevel();
				return result;
			}
			set {
				SetIsolationLevel(value);
			}
		}
		[Browsable(true)]
		public TOraSession DefaultSession {
			get {
				TOraSession result = default;
				result = GetDefaultSession();
				return result;
			}
			set {
				SetDefaultSession(value);
			}
		}
		[DefaultValue((short)0)]
		[Browsable(true)]
		public TGlobalCoordinator GlobalCoordinator {
			get {
				TGlobalCoordinator result = default;
				result = GetGlobalCoordinator();
				return result;
			}
			set {
				SetGlobalCoordinator(value);
			}
		}
		[Browsable(true)]
		[DefaultValue(0)]
		public int InactiveTimeOut {
			get {
				int result = default;
				result = FInactiveTimeOut;
				return result;
			}
			set {
				SetInactiveTimeOut(value);
			}
		}
		[DefaultValue(0)]
		[Browsable(true)]
		public int ResumeTimeOut {
			get {
				int result = default;
				result = FResumeTimeOut;
				return result;
			}
			set {
				SetResumeTimeOut(value);
			}
		}
		[Browsable(true)]
		[DefaultValue((short)0)]
		public TCRTransactionAction DefaultCloseAction {
			get {
				TCRTransactionAction result = default;
				result = base.DefaultCloseAction;
				return result;
			}
			set {
				base.DefaultCloseAction = value;
			}
		}
		/// <summary>
		/// Synchronized locks on the instance, so getting and setting OnError do not overlap.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TDATransactionErrorEvent get_OnError() {
			TDATransactionErrorEvent result = default;
			result = base.OnError;
			return result;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnError(TDATransactionErrorEvent Value) {
			base.OnError = Value;
		}
		/// <summary>
		/// Runs the OraTransaction unit's class constructor before this type is first used.
		/// </summary>
		static TOraTransaction() {
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraTransaction).TypeHandle);
		}
	}

}
