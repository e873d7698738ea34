/*
 * Coordinates Oracle transactions over one or more OCI connections. A single connection without a
 * transaction id uses plain local commit and rollback, with SET TRANSACTION options and
 * DBMS_TRANSACTION id checks on the first connection. Otherwise each connection has a
 * TTransactionLink branch, and commit runs OCI two-phase prepare and commit. An unmanaged XID
 * buffer holds the global id and branch qualifiers. FreeTransaction must follow every distributed
 * commit, rollback or detach, so that finished branch handles are released and the links return to
 * tsInactive.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Odac.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;

namespace JallaRel.Odac
{
	[TUnitName("JallaRel.Odac.OraClasses")]
	public partial class TOCITransaction : TCRTransaction
	{
		internal string FLocalTransactionId;
		internal string FTransactionName;
		internal string FRollbackSegment;
		internal TTransactionLink[] FTransactionLinks;
		internal int FInactiveTimeOut;
		internal int FResumeTimeOut;
		/// <summary>
		/// Unmanaged 140-byte XID buffer, allocated on first WriteTransactionId and freed in
		/// Destroy.
		/// </summary>
		internal IntPtr FXID;
		internal byte[] FTransactionId;
		internal bool FResume;

		/// <summary>
		/// Fills the XA-style XID layout: format id at offset 0, global id length at 4, branch
		/// qualifier length at 8, then data from offset 12 with the qualifier following the global
		/// id in the same 128-byte area.
		/// </summary>
		protected internal void WriteTransactionId()
		{
			int I;
			int TransactionLen;
			TransactionLen = FTransactionId != null ? FTransactionId.Length : 0;
			// Each id part may hold at most 64 bytes.
			if (TransactionLen > 64)
				throw ExceptionHelper.CreateFmt(
					Borland.Delphi.Units.System.GetMetaFromHandle(typeof(System.Exception).TypeHandle),
					Borland.Delphi.Units.System.LoadResString(typeof(OraConsts),
						"JallaRel.Odac.OraConsts:STransactionIdTooLong"), new object[]
					{
						"TransactionId"
					});

			if (FXID == IntPtr.Zero)
				FXID = Marshal.AllocHGlobal(140);

			Marshal.WriteInt32(FXID, 0, 0);
			Marshal.WriteInt32(FXID, 4, TransactionLen);
			for (I = 0; I <= TransactionLen - 1; I++)
				Marshal.WriteByte(FXID, 12 + I,
					FTransactionId[I]);
		}

		/// <summary>
		/// Relies on FXID already being allocated by WriteTransactionId. With a 10-byte transaction
		/// id and a 5-byte qualifier, the qualifier lands at offsets 22 through 26.
		/// </summary>
		protected internal void WriteBranchQualifier(TTransactionLink TransactionLink)
		{
			int I;
			int TransactionLen;
			int IdLen;
			IdLen = TransactionLink.BranchQualifier != null ? TransactionLink.BranchQualifier.Length : 0;
			if (IdLen > 64)
				throw ExceptionHelper.CreateFmt(
					Borland.Delphi.Units.System.GetMetaFromHandle(typeof(System.Exception).TypeHandle),
					Borland.Delphi.Units.System.LoadResString(typeof(OraConsts),
						"JallaRel.Odac.OraConsts:STransactionIdTooLong"), new object[]
					{
						"BranchQualifier"
					});

			Marshal.WriteInt32(FXID, 8, IdLen);
			TransactionLen = FTransactionId != null ? FTransactionId.Length : 0;
			for (I = 0; I <= IdLen - 1; I++)
				Marshal.WriteByte(FXID, 12 + TransactionLen + I,
					TransactionLink.BranchQualifier[I]);
		}

		/// <summary>
		/// Detaches the transaction handle from each finished branch's service context before
		/// freeing that handle, then resets the link to tsInactive. FTransactionLinks must be at
		/// least as long as FConnections.
		/// </summary>
		protected internal void FreeTransaction()
		{
			int i;
			for (i = 0; i <= FConnections.Count - 1; i++)
				if (FTransactionLinks[i].State == TOraTransactionState.tsFinished)
				{
					Check(OraCall.OCIAttrSet1.Invoke(((TOCIConnection)FConnections[i]).GetSvcCtx(),
						(uint)OraCall.OCI_HTYPE_SVCCTX, IntPtr.Zero,
						0, OraCall.OCI_ATTR_TRANS, OraCall.hOCIError));

					Check(OraCall.OCIHandleFree.Invoke(FTransactionLinks[i].OCITrans,
						(uint)OraCall.OCI_HTYPE_TRANS));

					FTransactionLinks[i].State = TOraTransactionState.tsInactive;
				}

			FActive = false;
		}

		/// <summary>
		/// Builds, for example, "begin  :result := sys.dbms_transaction.local_transaction_id(true);
		/// end;" on the first connection's shared command. Passing true asks the server to start a
		/// transaction if none exists. Without it the result is empty when no transaction is open.
		/// </summary>
		protected internal string LocalTransactionId([DefaultParameterValue(false)] bool CreateTransaction)
		{
			string result;
			TOCICommand locCommand;
			TOraParamDesc resultParam;
			var conn = (TOCIConnection)FConnections[0];
			conn.CheckCommand();
			locCommand = conn.FCommand;
			var SQLStr = "  :result := sys.dbms_transaction.local_transaction_id";
			if (CreateTransaction)
				SQLStr = SQLStr + "(true)";

			SQLStr = SQLStr + "; ";
			locCommand.SetSQL("begin" + SQLStr + "end;");
			resultParam = locCommand.GetParam(0);
			resultParam.SetDataType(1);
			resultParam.SetParamType(TParamDirection.pdOutput);
			resultParam.SetSize(4000);
			locCommand.Execute(1);
			result = locCommand.GetParam(0).GetItemAsString(1);
			return result;
		}

		protected internal void StartTransactionLocal()
		{
			// Commits any open work first, so the SET TRANSACTION statements begin a new
			// transaction.
			CommitLocal();
			TOCICommand locCommand;
			string strCmd;
			var conn = (TOCIConnection)FConnections[0];
			conn.CheckCommand();
			locCommand = conn.FCommand;
			if (!string.IsNullOrEmpty(FRollbackSegment))
			{
				strCmd = "SET TRANSACTION USE ROLLBACK SEGMENT " + FRollbackSegment;
				if (!string.IsNullOrEmpty(FTransactionName))
					strCmd = strCmd + " NAME '" + FTransactionName.Replace("'", "''") + "'";

				locCommand.SetSQL("begin " + strCmd + "; end;");
				locCommand.Execute(1);
			}

			if (FReadOnly)
			{
				strCmd = "SET TRANSACTION READ ONLY";
				if (!string.IsNullOrEmpty(FTransactionName))
					strCmd = strCmd + " NAME '" + FTransactionName.Replace("'", "''") + "'";

				locCommand.SetSQL("begin " + strCmd + "; end;");
				locCommand.Execute(1);
			}
			else if (FIsolationLevel == TCRIsolationLevel.ilIsolated)
			{
				strCmd = "SET TRANSACTION ISOLATION LEVEL SERIALIZABLE";
				if (!string.IsNullOrEmpty(FTransactionName))
					strCmd = strCmd + " NAME '" + FTransactionName.Replace("'", "''") + "'";

				locCommand.SetSQL("begin " + strCmd + "; end;");
				locCommand.Execute(1);
			}
			else if (FIsolationLevel != TCRIsolationLevel.ilReadCommitted)
			{
				JallaRel.Odac.Units.OraError.RaiseError(
					Borland.Delphi.Units.System.LoadResString(typeof(DAConsts),
						"JallaRel.Dac.DAConsts:SUnsupportedIsolationLevel"));
			}

			// The name alone is sent only when neither of the earlier statements already carried
			// it.
			if (!FReadOnly && FIsolationLevel == TCRIsolationLevel.ilReadCommitted &&
			    string.IsNullOrEmpty(FRollbackSegment) &&
			    !string.IsNullOrEmpty(FTransactionName))
			{
				locCommand.SetSQL("begin SET TRANSACTION NAME '" + FTransactionName.Replace("'", "''") + "'; end;");
				locCommand.Execute(1);
			}

			// Creating the id makes sure a server transaction exists even when no SET TRANSACTION
			// was issued.
			FLocalTransactionId = LocalTransactionId(true);
			FActive = true;
		}

		protected internal void CommitLocal()
		{
			var conn = (TOCIConnection) FConnections[0];
            // Pairs with Release in the finally block, so the connection is freed even when the
            // commit call raises.
            conn.BusyWait();
		    try
		    {
                // State is cleared before the commit call, so a failed commit still leaves the
                // object inactive.
                FLocalTransactionId = "";
                FActive = false;
                if (conn.FOCICallStyle == TOCICallStyle.OCI73)
                    Check(OraCall.ocom.Invoke((IntPtr) conn.LDA));
                else if (conn.FOCICallStyle == TOCICallStyle.OCI80)
                    Check(OraCall.OCITransCommit.Invoke(conn.hSvcCtx, conn.hOCIError, 0));
                else
                    OraCall.CheckOCI();
		    }
		    finally
		    {
                conn.Release();
		    }
		}

		/// <summary>
		/// Mirrors CommitLocal, dispatching on the connection's OCI call style, but without
		/// BusyWait and Release.
		/// </summary>
		protected internal void RollbackLocal()
		{
			var conn = (TOCIConnection)FConnections[0];
			FLocalTransactionId = "";
			FActive = false;
			if (conn.FOCICallStyle == TOCICallStyle.OCI73)
				Check(OraCall.orol.Invoke((IntPtr)conn.LDA));
			else if (conn.FOCICallStyle == TOCICallStyle.OCI80)
				Check(OraCall.OCITransRollback.Invoke(conn.hSvcCtx, conn.hOCIError, 0));
			else
				OraCall.CheckOCI();
		}

		public TOCITransaction()
		{
		}

		public override void Destroy()
		{
			if (!Disposed_)
			{
				if (FXID != IntPtr.Zero)
					Marshal.FreeHGlobal(FXID);

				base.Destroy();
				Disposed_ = true;
			}
		}

		/// <summary>
		/// With one connection, errors go through that connection's handler together with
		/// Component. With several connections, the transaction's own OraError is used.
		/// </summary>
		public void Check(int Status)
		{
			if (Status != OraCall.OCI_SUCCESS)
			{
				if (FConnections.Count == 1)
				{
					var conn = (TOCIConnection) FConnections[0];
					conn.OraError(conn.FOCICallStyle, ref Status, true, Component);
				}
				else
				{
					OraError(ref Status, true);
				}
			}
		}

		public void OraError(ref int ErrorCode, bool UseCallback)
		{
			int Error;
			string errorMsg = null;
			Error = OraCall.GetOraError(ErrorCode, ref errorMsg, OraCall.hOCIError);
			// A status of 1 is ignored unless the retrieved error is 24344.
			if ((ErrorCode != 1) || (Error == 24344))
			{
				ErrorCode = Error;
				try
				{
					// The error is thrown and caught at once so that the exception object can be
					// handed to FOnError. If the handler leaves Handled true, the error is
					// rethrown. Otherwise Abort raises a silent abort instead.
					throw new EOraError(ErrorCode, errorMsg, null);
				}
				catch (EOraError E)
				{
					var Handled = true;
					if (UseCallback && FOnError != null)
						FOnError.Invoke(E, ref Handled);
					if (Handled)
						throw;

					SysUtils.Abort();
				}
			}
		}

		public void SetTransactionId(byte[] TransactionId)
		{
			FTransactionId = (byte[])
			                 Borland.Delphi.Units.System.Copy(TransactionId, typeof(byte).TypeHandle, 0,
				                 TransactionId != null ? TransactionId.Length : 0);
		}

		/// <summary>
		/// Grows the link array to Index + 1 and keeps the existing entries. For example, length 1
		/// with Index 2 becomes length 3, with entry 0 copied. The qualifier bytes are then stored
		/// as a copy.
		/// </summary>
		public void SetBranchQualifier(int Index, byte[] BranchQualifier)
		{
			if ((FTransactionLinks != null ? FTransactionLinks.Length : 0) <= Index)
			{
				var newLength = Index + 1;
				var result = new TTransactionLink[newLength < 0 ? 0 : newLength];
				if (newLength > 0 && FTransactionLinks != null)
				{
					int copyCount;
					if ((copyCount = FTransactionLinks.Length) > newLength)
						copyCount = newLength;
					if (copyCount > 0)
						Array.Copy(FTransactionLinks, result, copyCount);
				}
				FTransactionLinks = result;
			}

			FTransactionLinks[Index].BranchQualifier = (byte[])
			                                           Borland.Delphi.Units.System.Copy(BranchQualifier, typeof(byte).TypeHandle, 0,
				                                           BranchQualifier != null ? BranchQualifier.Length : 0);
		}

		/// <summary>
		/// Each known code sets one field. Unknown codes are passed to the base class, whose result
		/// is returned.
		/// </summary>
		public override bool SetProp(int Prop, [In] [Variant] object Value)
		{
			var result = true;

			switch (Prop) {
				case 1028:
					FInactiveTimeOut = Convert.ToInt32(Value);
					break;

				case 1029:
					FResumeTimeOut = Convert.ToInt32(Value);
					break;

				case 1030:
					FTransactionName = Convert.ToString(Value);
					break;

				case 1040:
					FResume = Convert.ToBoolean(Value);
					break;

				case 1041:
					FRollbackSegment = Convert.ToString(Value);
					break;

				default:
					result = base.SetProp(Prop, Value);
					break;
			}

			return result;
		}

		public override bool GetProp(int Prop, [Variant] ref object Value)
		{
			var result = base.GetProp(Prop, ref Value);
			return result;
		}

		/// <summary>
		/// When inactive, activation happens only if the server already reports a local id. When
		/// active with a known id, the id is queried again, and a different id (for example after a
		/// commit made elsewhere) marks the object inactive. When active with an empty id, nothing
		/// changes.
		/// </summary>
		public override bool DetectInTransaction(bool CanActivate)
		{
			bool result;
			string LTranId;
			if (!FActive)
			{
				if (CanActivate)
				{
					FLocalTransactionId = LocalTransactionId(false);
					FActive = !string.IsNullOrEmpty(FLocalTransactionId);
				}
			}
			else if (!string.IsNullOrEmpty(FLocalTransactionId))
			{
				LTranId = LocalTransactionId(false);
				FActive = LTranId == FLocalTransactionId;
				if (!FActive)
					FLocalTransactionId = "";
			}

			result = FActive;
			return result;
		}

		public override void Commit()
		{
			// The plain local path is used only for one connection with no global transaction id.
			if ((FConnections.Count == 1) && (FTransactionId == null))
			{
				CommitLocal();
			}
			else
			{
				CheckActive();
				if (FConnections.Count > 1)
				{
					int I;
					int Res;
					for (I = 0; I <= FConnections.Count - 1; I++)
						if (FTransactionLinks[I].State == TOraTransactionState.tsActive)
						{
							// Phase one: a success result marks the branch prepared, and success
							// with info marks it finished so phase two skips it. Any other result
							// rolls back every branch and then raises through Check.
							Res = OraCall.OCITransPrepare.Invoke(
								((TOCIConnection) FConnections[I]).GetSvcCtx(), OraCall.hOCIError, 0);
							switch (Res)
							{
								case OraCall.OCI_SUCCESS:
									FTransactionLinks[I].State = TOraTransactionState.tsPrepared;
									break;

								case OraCall.OCI_SUCCESS_WITH_INFO:
									FTransactionLinks[I].State = TOraTransactionState.tsFinished;
									break;

								default:
									Rollback();
									Check(Res);
									break;
							}
						}

					for (I = 0; I <= FConnections.Count - 1; I++)
						if (FTransactionLinks[I].State == TOraTransactionState.tsPrepared)
						{
							// Phase two commits only the prepared branches, with the two-phase
							// flag.
							Check(OraCall.OCITransCommit.Invoke(
								((TOCIConnection) FConnections[I]).GetSvcCtx(),
								OraCall.hOCIError, OraCall.OCI_TRANS_TWOPHASE));

							FTransactionLinks[I].State = TOraTransactionState.tsFinished;
						}
				}
				else if (FTransactionLinks[0].State == TOraTransactionState.tsActive)
				{
					// A single connection with a transaction id uses a one-phase commit.
					Check(OraCall.OCITransCommit.Invoke(((TOCIConnection) FConnections[0]).GetSvcCtx(),
						OraCall.hOCIError, 0));

					FTransactionLinks[0].State = TOraTransactionState.tsFinished;
				}

				FreeTransaction();
			}
		}

		public override void Rollback()
		{
			if ((FConnections.Count == 1) && (FTransactionId == null))
			{
				RollbackLocal();
			}
			else
			{
				int I;
				TOraTransactionState S;
				CheckActive();
				for (I = 0; I <= FConnections.Count - 1; I++)
				{
					S = FTransactionLinks[I].State;
					// Only states from tsActive up to, but not including, tsFinished are rolled
					// back.
					if ((S < TOraTransactionState.tsActive) || (S >= TOraTransactionState.tsFinished))
						continue;

					Check(OraCall.OCITransRollback.Invoke(((TOCIConnection) FConnections[I]).GetSvcCtx(),
						OraCall.hOCIError, 0));

					FTransactionLinks[I].State = TOraTransactionState.tsFinished;
				}

				FreeTransaction();
			}
		}

		public override void Savepoint([In] string Name)
		{
			int I;
			TOCIConnection LConn;
			TOCICommand LCommand;
			// The same savepoint is set on every connection. The name is inserted into the SQL
			// unquoted.
			for (I = 0; I <= FConnections.Count - 1; I++)
			{
				LConn = (TOCIConnection) FConnections[I];
				LConn.CheckCommand();
				LCommand = LConn.FCommand;
				LCommand.SetSQL("SAVEPOINT " + Name);
				LCommand.Execute(1);
			}
		}

		public override void RollbackToSavepoint([In] string Name)
		{
			int I;
			TOCIConnection LConn;
			TOCICommand LCommand;
			for (I = 0; I <= FConnections.Count - 1; I++)
			{
				LConn = (TOCIConnection) FConnections[I];
				LConn.CheckCommand();
				LCommand = LConn.FCommand;
				LCommand.SetSQL("ROLLBACK TO SAVEPOINT " + Name);
				LCommand.Execute(1);
			}
		}

		/// <summary>
		/// Active branches are detached rather than ended. They are marked finished so that
		/// FreeTransaction releases their handles.
		/// </summary>
		public void Detach()
		{
			int I;
			CheckActive();
			for (I = 0; I <= FConnections.Count - 1; I++)
				if (FTransactionLinks[I].State == TOraTransactionState.tsActive)
				{
					Check(OraCall.OCITransDetach.Invoke(((TOCIConnection) FConnections[I]).GetSvcCtx(),
						OraCall.hOCIError, 0));

					FTransactionLinks[I].State = TOraTransactionState.tsFinished;
				}

			FreeTransaction();
		}

		/// <summary>
		/// Runs the OraClasses class constructor first, so that unit's initialization happens
		/// before this type is used.
		/// </summary>
		static TOCITransaction()
		{
			RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
		}
	}
}
