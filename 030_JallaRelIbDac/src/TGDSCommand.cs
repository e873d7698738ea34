/*
 * Wraps one server-side DSQL statement for the InterBase/Firebird client library. Prepare
 * allocates the statement and reads its type into FSQLType. BindParams copies the parameter list
 * into the input and output XSQLDA areas. InternalExecute or Execute runs the statement,
 * ExecuteNext fetches rows, and ReadOutParams converts output values back. Finish frees the server
 * statement and returns the command to csInactive. Every step shares the unmanaged
 * statement-handle cell, the status vector that Check turns into exceptions, and FState.
 * CreateProcCall builds stored-procedure calls, and InitProcParams describes their parameters.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;
namespace JallaRel.IbDac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
	public partial class TGDSCommand : JallaRel.Dac.TCRCommand
	{
		// statement types returned by isc_info_sql_stmt_type
		private const System.UInt16 StmtSelect = 1;
		private const System.UInt16 StmtInsert = 2;
		private const System.UInt16 StmtUpdate = 3;
		private const System.UInt16 StmtDelete = 4;
		private const System.UInt16 StmtDDL = 5;
		/// <summary>
		/// These three types exist here so that Prepare can refuse them with SWrongSQLType.
		/// </summary>
		private const System.UInt16 StmtGetSegment = 6;
		private const System.UInt16 StmtPutSegment = 7;
		private const System.UInt16 StmtExecProcedure = 8;
		private const System.UInt16 StmtStartTransaction = 9;
		private const System.UInt16 StmtSelectForUpdate = 12;

		// info items
		private const byte isc_info_sql_stmt_type = 21;
		private const byte isc_info_sql_get_plan = 22;
		private const byte isc_info_sql_records = 23;

		// SQL variable types
		private const short SQLVarying = 448;
		/// <summary>
		/// BindParams always writes these values plus one; in the InterBase API an odd sqltype
		/// marks a nullable variable whose sqlind the server reads.
		/// </summary>
		private const short SQLText = 452;
		private const short SQLDouble = 480;
		private const short SQLFloat = 482;
		private const short SQLLong = 496;
		private const short SQLShort = 500;
		private const short SQLTimestamp = 510;
		private const short SQLBlob = 520;
		private const short SQLArray = 540;
		private const short SQLQuad = 550;
		private const short SQLTypeTime = 560;
		private const short SQLTypeDate = 570;
		private const short SQLInt64 = 580;
		private const short SQLBoolean = 590;

		// parameter data types
		private const System.UInt16 dtUnknown = 0;
		/// <summary>
		/// These mirror the DataType codes of the parameter descriptors. A code not listed here
		/// falls through BindParams' switch, and only sqlind and sqldata get set for it.
		/// </summary>
		private const System.UInt16 dtString = 1;
		private const System.UInt16 dtSmallint = 3;
		private const System.UInt16 dtInteger = 4;
		private const System.UInt16 dtFloat = 5;
		private const System.UInt16 dtDate = 6;
		private const System.UInt16 dtTime = 7;
		private const System.UInt16 dtDateTime = 8;
		private const System.UInt16 dtWord = 9;
		private const System.UInt16 dtBoolean = 10;
		private const System.UInt16 dtLargeint = 11;
		private const System.UInt16 dtCurrency = 12;
		private const System.UInt16 dtBlob = 13;
		private const System.UInt16 dtArray = 17;
		private const System.UInt16 dtBytes = 21;
		private const System.UInt16 dtVarBytes = 22;
		private const System.UInt16 dtWideString = 25;
		private const System.UInt16 dtBCD = 27;
		private const System.UInt16 dtFMTBCD = 28;
		private const System.UInt16 dtFixedChar = 102;
		private const System.UInt16 dtFixedWideChar = 103;

		/// <summary>
		/// Carries the QuoteNames choice from CreateProcCall into each NormalizeRoutineName call,
		/// passed by reference.
		/// </summary>
		private struct TProcCallFrame
		{
			internal bool QuoteNames;
		}

		/// <summary>
		/// The getter returns base.Params and the setter assigns FParams. BindParams and
		/// ReadOutParams go through this property, while InternalExecute and CreateProcCall read
		/// FParams directly.
		/// </summary>
		protected internal JallaRel.Dac.TParamDescs Params { get { JallaRel.Dac.TParamDescs result; result = base. Params; return result; } set { FParams = value; }
		}
		//private
		internal System.UInt16 FSQLType;
		/// <summary>
		/// Set only through SetProp 86 and cleared by CreateProcCall. For procedure calls,
		/// GetRowsAffected uses it to pick which record counter to read.
		/// </summary>
		internal System.UInt16 FParsedSQLType;
		internal Int32 FIntegerPrecision;
		internal Int32 FFloatPrecision;
		internal bool FScanParams;
		internal bool FQueryRowsAffected;
		internal bool FHardAutoCommit;
		internal bool FCacheBlobs;
		internal bool FStreamedBlobs;
		internal bool FCacheArrays;
		internal JallaRel.Dac.TCursorState FState;
		/// <summary>
		/// Points to an unmanaged cell that holds the statement handle, not to the handle itself.
		/// The client calls take this address so they can write the handle, and GetStmtHandle reads
		/// through it.
		/// </summary>
		internal IntPtr FStmtHandle;
		/// <summary>
		/// Null-terminated ANSI cursor name built in the constructor and passed to
		/// isc_dsql_set_cursor_name for select-for-update statements.
		/// </summary>
		internal IntPtr FCursor;
		internal IntPtr FStatusVector;
		/// <summary>
		/// Allocated lazily by GetGCHandle and freed in Destroy when non-zero.
		/// </summary>
		internal IntPtr FGCHandle;
		/// <summary>
		/// Input and output descriptor areas. CheckSQLDA recreates them when the loaded client
		/// version calls for the other variable layout.
		/// </summary>
		internal TSQLDA FInXSQLDA;
		internal TSQLDA FOutXSQLDA;
		//protected
		protected internal TGDSConnection FConnection;
		protected internal TGDSTransaction FTransaction;
		protected internal bool Executing { get { bool result; result = FExecuting; return result; } set { FExecuting = value; }
		}
		protected internal IntPtr GCHandle { get { IntPtr result;
			result = GetGCHandle(); return result; }
		}

		//private
		internal IntPtr GetGCHandle()
		{
			// The handle is allocated once and then reused for the command's lifetime.
			if(FGCHandle == IntPtr.Zero)
			{
				FGCHandle = MemUtils.AllocGCHandle(this, false);
			}

			return FGCHandle;
		}

		internal void CheckSQLDA([Optional, DefaultParameterValue(0)] Int32 InVarsCount,
		[Optional, DefaultParameterValue(0)] Int32 OutVarsCount)
		{
			// The area is rebuilt when it is missing or when its layout disagrees with the client:
			// versions below 7.0 need vtGDS, and 7.0 and above need vtGDS7. Otherwise the existing
			// area is kept and only resized.
			if((FInXSQLDA == null) || (IBCCall.GDSVersion < 7.0 && FInXSQLDA.FXSQLVARType == TXSQLVARType.vtGDS7) || (IBCCall.GDSVersion >= 7.0 && FInXSQLDA.FXSQLVARType == TXSQLVARType.vtGDS))
			{
				FInXSQLDA?.Free();
				if(IBCCall.GDSVersion >= 7.0)
					FInXSQLDA = new TSQLDA(TXSQLVARType.vtGDS7);
				else
					FInXSQLDA = new TSQLDA(TXSQLVARType.vtGDS);
			}

			// Sized to the requested count. With the defaults of 0, InitProcParams starts with
			// empty areas and grows them after describing.
			FInXSQLDA.AllocSQLDA(InVarsCount);

			if((FOutXSQLDA == null) || (IBCCall.GDSVersion < 7.0 && FOutXSQLDA.FXSQLVARType == TXSQLVARType.vtGDS7) || (IBCCall.GDSVersion >= 7.0 && FOutXSQLDA.FXSQLVARType == TXSQLVARType.vtGDS))
			{
				FOutXSQLDA?.Free();
				if(IBCCall.GDSVersion >= 7.0)
					FOutXSQLDA = new TSQLDA(TXSQLVARType.vtGDS7);
				else
					FOutXSQLDA = new TSQLDA(TXSQLVARType.vtGDS);
			}

			FOutXSQLDA.AllocSQLDA(OutVarsCount);
		}
		/// <summary>
		/// Asks the server for the access plan of a prepared statement. An unprepared command, or a
		/// statement type outside the listed five, yields an empty string.
		/// </summary>
		internal string GetPlan()
		{
			Int32 i;
			string result = "";
			if(GetPrepared())
			{
				if(FSQLType == StmtSelect || FSQLType == StmtUpdate || FSQLType == StmtDelete || FSQLType == StmtExecProcedure || FSQLType == StmtSelectForUpdate)
				{
					// The request is the plan item followed by isc_info_end. The reply is a tag
					// byte, a 16-bit length, then that many ANSI characters starting at offset 3.
					IntPtr inBuf = Marshal.AllocHGlobal(2);
					IntPtr outBuf = Marshal.AllocHGlobal(16384);
					try
					{
						Marshal.WriteByte(inBuf, isc_info_sql_get_plan);
						Marshal.WriteByte(inBuf, 1, IBCConsts.isc_info_end);
						this.Check(IBCCall.isc_dsql_sql_info(FStatusVector, FStmtHandle, 2, inBuf,16384, outBuf));
						// Any other leading tag leaves the result empty.
						if(Marshal.ReadByte(outBuf) == isc_info_sql_get_plan)
						{
							i = Marshal.ReadInt16(outBuf, 1);
							result = Marshal.PtrToStringAnsi(IntPtr.Add(outBuf, 3), i);
							result = SysUtils.Trim(result);
						}
					}finally
					{
						Marshal.FreeHGlobal(inBuf);
						Marshal.FreeHGlobal(outBuf);
					}
				}

			}

			return result;
		}

		//protected
		protected internal virtual void CheckDatabase()
		{
			// Raises instead of returning a flag, so callers simply stop before any client call
			// that needs the database handle.
			if(FConnection == null)
				IBCError.RaiseError(IBCConsts.SConnectionNotAssigned);
			if(!FConnection.GetConnected())
				IBCError.RaiseError(IBCConsts.SConnectionClosed);
		}

		protected internal void CheckTransaction()
		{
			if(FTransaction == null)
				IBCError.RaiseError(IBCConsts.STransactionNotAssigned);
			if(!FTransaction.GetInTransaction())
				IBCError.RaiseError(IBCConsts.SNotInTransaction);
		}

		/// <summary>
		/// A positive status code becomes an exception built from the status vector; zero and
		/// negative codes pass without effect.
		/// </summary>
		protected internal virtual void Check(Int32 Status)
		{
			if(Status > 0)
				FConnection.IBCError(ref FStatusVector, true, base.Component);
		}

		protected internal void CheckActive()
		{
			if(GetCursorState() == JallaRel.Dac.TCursorState.csInactive)
				IBCError.RaiseError(IBCConsts.SCursorNotOpened);
		}

		//public
		public TGDSCommand()
		{
			// Sets up the unmanaged buffers every later call relies on: the status vector, a
			// statement-handle cell and a per-instance cursor name.
			FAutoCommit = false;
			FCacheBlobs = true;
			FCacheArrays = true;
			FSQLType = 0;
			FParsedSQLType = 0;
			FIntegerPrecision = IBCClasses.IntegerPrecision;
			FFloatPrecision = IBCClasses.FloatPrecision;
			// Status vector of 20 ISC_STATUS entries, pointer-sized as the client API calls expect.
			FStatusVector = Marshal.AllocHGlobal(20 * IntPtr.Size);
			FState = JallaRel.Dac.TCursorState.csInactive;
			// This pointer-sized cell receives the handle from the client API. It is zeroed so
			// GetStmtHandle reports no statement until Prepare allocates one.
			FStmtHandle = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(IntPtr)));
			Marshal.WriteIntPtr(FStmtHandle, IntPtr.Zero);
			Int32 Len = 0;
			Guid GUID;
			SysUtils.CreateGUID(out GUID);
			// A fresh GUID makes the name unique per command: "IBC" plus 32 characters taken from
			// the GUID text gives 35 characters.
			string orga = GenerateCursorName(GUID);
			if(orga != null)
				Len = orga.Length;
			// The extra byte holds the terminating zero written next; the copy then fills the
			// first Len bytes.
			FCursor = Marshal.AllocHGlobal(Len + 1);
			Marshal.WriteByte(FCursor, Len, 0);
			MemUtils.CopyBufferAnsi(orga, FCursor, (System.UInt32)(Len));
			// On by default, so GetRowsAffected queries the server unless SetProp 85 turns it off.
			FQueryRowsAffected = true;
		}

		/// <summary>
		/// Guarded by Disposed_, so a second call does nothing. An open cursor is finished first
		/// because Finish still needs FStmtHandle and FStatusVector, which are freed only
		/// afterwards.
		/// </summary>
		public override void Destroy()
		{
			if(!Disposed_)
			{
				if(GetCursorState() != JallaRel.Dac.TCursorState.csInactive)
				{
					Finish();
				}
				if(FGCHandle != IntPtr.Zero)
				{
					MemUtils.FreeGCHandle(FGCHandle);
				}
				FInXSQLDA?.Free();
				FOutXSQLDA?.Free();
				Marshal.FreeHGlobal(FStmtHandle);
				Marshal.FreeHGlobal(FStatusVector);
				Marshal.FreeHGlobal(FCursor);
				base.Destroy();

				Disposed_ = true;
			}
		}

		/// <summary>
		/// Prepares on demand, binds parameters, writes blob and array input, runs the statement
		/// with the client call that suits its type, then commits when autocommit applies. A
		/// statement this method prepared itself is finished again in finally, so a one-off call
		/// leaves no server statement behind.
		/// </summary>
		public void InternalExecute()
		{
			TIBCParamDesc Param;
			Int32 i;
			TIBCBlob Blob;
			bool bPrepared = GetPrepared();
			bool AutoCommit = false;
			if(!bPrepared)
			{
				Prepare();
			}
			try
			{
				BindParams();
				// This runs after BindParams, which pointed each blob's and array's sqldata at its
				// ID buffer.
				for(i = 0; i <= ((Dac.TDAList)(FParams)).Count - 1; i++)
				{
					Param = ((FParams)[i]) as TIBCParamDesc;
					switch(Param.DataType)
					{
						case dtBlob:
							Blob = Param.GetAsIbBlob();
							// Cached is forced on, so in the following test only the null and
							// direction checks decide whether the blob is written.
							Blob.Cached = true;
							Blob.Streamed = FStreamedBlobs;
							// Directions at or below pdInput count as inputs; outputs are read
							// back in ReadOutParams instead.
							if(Blob.Cached && (!Param.GetNull()) && Param.ParamType <= JallaRel.Dac.TParamDirection.pdInput)
								Blob.WriteBlob();
							break;
						case dtArray:
							if(Param.ParamType <= JallaRel.Dac.TParamDirection.pdInput && (!Param.GetNull()) && Param.GetAsArray().Cached)
								Param.GetAsArray().WriteArray();
							break;
					}
				}

				// Selects never autocommit. Any other statement commits only if both the command
				// and the connection have AutoCommit set.
				if(FSQLType == StmtSelect || FSQLType == StmtSelectForUpdate || (!FAutoCommit) || (!FConnection.AutoCommit))
					AutoCommit = false;
				else
					AutoCommit = true;

				// On failure the old state is restored, so a failed run of a prepared statement
				// leaves it prepared rather than executing.
				JallaRel.Dac.TCursorState OldState = GetCursorState();
				SetCursorState(JallaRel.Dac.TCursorState.csExecuting);

				Int32 retval;
				switch(FSQLType)
				{
					case StmtSelect:
						// The output area is passed as zero because rows arrive later through
						// isc_dsql_fetch in ExecuteNext.
						retval = IBCCall.isc_dsql_execute2(FStatusVector, FTransaction.FTransactionHandle, FStmtHandle, (System.UInt16)FConnection.FSQLDialect, FInXSQLDA.FXSQLDA, IntPtr.Zero);
						break;
					case StmtSelectForUpdate:
						retval = IBCCall.isc_dsql_execute2(FStatusVector, FTransaction.FTransactionHandle, FStmtHandle, (System.UInt16)FConnection.FSQLDialect, FInXSQLDA.FXSQLDA, IntPtr.Zero);
						// Naming the open cursor lets positioned statements refer to it by the
						// generated name in FCursor.
						Check(IBCCall.isc_dsql_set_cursor_name(FStatusVector, FStmtHandle, FCursor, 0));
						break;
					case StmtExecProcedure:
						// EXECUTE PROCEDURE returns its single output row directly into
						// FOutXSQLDA, which Execute then hands to ReadOutParams.
						retval = IBCCall.isc_dsql_execute2(FStatusVector, FTransaction.FTransactionHandle, FStmtHandle, (System.UInt16)FConnection.FSQLDialect, FInXSQLDA.FXSQLDA, FOutXSQLDA.FXSQLDA);
						break;
					default:
						// DML and DDL statements take no output area.
						retval = IBCCall.isc_dsql_execute(FStatusVector, FTransaction.FTransactionHandle, FStmtHandle, (System.UInt16)FConnection.FSQLDialect, FInXSQLDA.FXSQLDA);
						break;
				}

				// A commit happens only after a successful call. If Check below throws, the
				// finally block sees AutoCommit as false.
				AutoCommit = (retval == 0 && AutoCommit);
				if(retval != 0)
					SetCursorState(OldState);
				else
					SetCursorState(JallaRel.Dac.TCursorState.csExecuted);

				Check(retval);

			}finally
			{
				// The statement is freed before any commit is attempted.
				if(!bPrepared)
				{
					Finish();
				}
				if(AutoCommit)
				{
					// FHardAutoCommit, set by SetProp 82, chooses a full commit; otherwise
					// CommitRetaining is used.
					if(FHardAutoCommit)
						FTransaction.Commit();
					else
						FTransaction.CommitRetaining();
				}
			}

		}

		/// <summary>
		/// Fetches one row of an executed select or procedure into FOutXSQLDA and converts the
		/// output params. It returns false on status 100, the end-of-cursor code, and true after a
		/// row. A call made while the state is csExecuting does nothing and returns false.
		/// </summary>
		public bool ExecuteNext()
		{
			bool result = false;
			if(GetCursorState() != JallaRel.Dac.TCursorState.csExecuting)
			{
				FExecuting = true;
				try
				{
					// Only an executed cursor can be fetched; a cursor that is prepared but not
					// executed raises SCursorNotOpened.
					if(GetCursorState() != JallaRel.Dac.TCursorState.csExecuted)
						IBCError.RaiseError(IBCConsts.SCursorNotOpened);
					SetCursorState(JallaRel.Dac.TCursorState.csExecuting);

					var sqlType = FSQLType;
					if((sqlType == StmtSelect) || (sqlType == StmtExecProcedure) || (sqlType == StmtSelectForUpdate))
					{
						Int32 retval = IBCCall.isc_dsql_fetch(FStatusVector, FStmtHandle, (System.UInt16)FConnection.FSQLDialect, FOutXSQLDA.FXSQLDA);
						if(retval == 100)
						{
							result = false;
						}
						else
						{
							// An error status marks the cursor inactive before Check throws, so
							// later fetches raise SCursorNotOpened.
							if(retval == 0)
								SetCursorState(JallaRel.Dac.TCursorState.csExecuted);
							else
								SetCursorState(JallaRel.Dac.TCursorState.csInactive);
							Check(retval);
							result = true;
						}
					}
					else
						IBCError.RaiseError(IBCConsts.SCantExecuteNonSelectStatement);
				}
				catch
				{
					// Same failure path as Execute: clear the flag and report false to the
					// AfterExecute handler before rethrowing.
					FExecuting = false;
					if(FAfterExecute != null)
						FAfterExecute.Invoke(false);
					throw;
				}
				// ReadOutParams runs on the end-of-data return as well as after a fetched row.
				ReadOutParams();
				FExecuting = false;
				if(FAfterExecute != null)
					FAfterExecute.Invoke(true);
			}
			return result;
		}

		/// <summary>
		/// Drops the server statement when a handle exists and the connection is open. The finally
		/// block always resets the handle cell, the statement type and the state, so the command
		/// returns to csInactive even if the free call fails. That failure is raised only
		/// afterwards, through Check.
		/// </summary>
		public void Finish()
		{
			Int32 retval = 0;
			try
			{
				// With a closed connection no client call is made, and the handle is only cleared.
				if(GetStmtHandle() != IntPtr.Zero && FConnection.GetConnected())
					retval = IBCCall.isc_dsql_free_statement(FStatusVector, FStmtHandle, 2);
			}finally
			{
				Marshal.WriteIntPtr(FStmtHandle, IntPtr.Zero);
				FSQLType = 0;
				SetCursorState(JallaRel.Dac.TCursorState.csInactive);
			}

			Check(retval);
		}

		/// <summary>
		/// Creates the driver-specific descriptor, so BindParams and ReadOutParams can cast every
		/// entry to TIBCParamDesc.
		/// </summary>
		public override JallaRel.Dac.TParamDesc AddParam()
		{
			JallaRel.Dac.TParamDesc result = new TIBCParamDesc();
			((JallaRel.Dac.TDAList)(FParams)).Add(result);
			return result;
		}

		/// <summary>
		/// Fills the input and output XSQLDA from the parameter list. The first VarsCount entries
		/// go to the input area and the rest to the output area, so the list must hold every input
		/// before any output. For each entry it sets type, length, scale, null indicator and data
		/// pointer, converting strings to UTF-8 and dates to server formats where needed.
		/// </summary>
		public void BindParams()
		{

			byte[] RawBuffer = null;
			Borland.Vcl.TBcd TempBcd = default;
			bool DescribedParams = false;
			int VarsCount = 0;
			TempBcd.__Initialize__();
			for(int i = 0; i <= ((Dac.TDAList)(Params)).Count - 1; i++)
			{
				// Counts inputs. An output entry lacking a size or a scale makes the method
				// describe the output columns from the server.
				if(Params[i].GetParamType() < JallaRel.Dac.TParamDirection.pdOutput)
				{
					VarsCount++;
				}
				else
				{

					if(!DescribedParams)
					{
						var dataType = Params[i].GetDataType();
						// For example, an output dtString with Size 0, or a dtFMTBCD with Scale 0,
						// cannot be bound blind; the size or scale is later taken from the
						// described sqllen or sqlscale.
						if(((dataType == dtUnknown || dataType == dtString || dataType == dtBytes || dataType == dtVarBytes || dataType == dtWideString || dataType == dtFixedChar) && (((Params[i] as TIBCParamDesc).Size) == 0)) || (Params[i].GetDataType() == dtFMTBCD && ((Params[i] as TIBCParamDesc).Scale) == 0))
						{
							DescribedParams = true;
						}
					}
				}
			}

			// The output count is everything after the inputs; for example, 5 params with 3 inputs
			// give areas of 3 and 2.
			CheckSQLDA(VarsCount, ((Dac.TDAList)(Params)).Count - VarsCount);

			if(DescribedParams)
			{
				this.Check(IBCCall.isc_dsql_describe(FStatusVector, FStmtHandle, (System.UInt16)this.FConnection.FSQLDialect, FOutXSQLDA.FXSQLDA));
				// More server columns than output params is an error here; the area is not
				// resized.
				if(FOutXSQLDA.GetSqld() > FOutXSQLDA.GetSqln())
				{
					IBCError.RaiseError(IBCConsts.SNotEnoughOutParameters);
				}
				for(int i = 0; i <= FOutXSQLDA.GetSqln() - 1; i++)
				{
					// Only untyped outputs get a full DescribeParam. Typed outputs keep their type
					// but still read sqllen and sqlscale in the loop below.
					if(Params[VarsCount + i].GetDataType() == dtUnknown)
					{
						this.DescribeParam(Params[VarsCount + i].GetName(), (Params[VarsCount + i] as TIBCParamDesc), FOutXSQLDA[i]);
					}
				}
			}

			TIBCParamDesc paramDesc;
			TSQLVARAccessor sqlVar;
			for(int i = 0; i <= ((Dac.TDAList)(Params)).Count - 1; i++)
			{
				paramDesc = Params[i] as TIBCParamDesc;
				// The indicator is synced before its pointer goes into sqlind, so the null state
				// matches the current value.
				paramDesc.SyncIndicator();
				if(i < VarsCount)
				{
					sqlVar = FInXSQLDA[i];
				}
				else
				{
					// Output entries index the output area from 0, offset by the input count.
					sqlVar = FOutXSQLDA[i - VarsCount];
				}


				sqlVar.sqlind = paramDesc.IndicatorPtr();
				// Precision is cleared for every type; only the FMTBCD branch sets one back.
				sqlVar.sqlprecision = 0;

				int strLen;
				switch(paramDesc.DataType)
				{
					case dtUnknown:
						// An untyped param is accepted only when null, and is then bound as
						// nullable text. With a value it raises SUnknownParamDataType.
						if(paramDesc.GetNull())
							sqlVar.sqltype = SQLText + 1;
						else
							throw new System.Exception(SysUtils.Format(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SUnknownParamDataType), new object[] { paramDesc.GetName() }));
						break;
					case dtString:
					case dtFixedChar:
						// Output strings are bound as varying, so the server writes a length
						// prefix that ReadOutParams reads. Inputs and fixed chars are bound as
						// plain text.
						if(paramDesc.ParamType == JallaRel.Dac.TParamDirection.pdOutput && paramDesc.DataType == dtString)
							sqlVar.sqltype = SQLVarying + 1;
						else
							sqlVar.sqltype = SQLText + 1;
						// A sizeless output takes the server's sqllen, which the describe step
						// above filled in.
						if((paramDesc.ParamType == JallaRel.Dac.TParamDirection.pdOutput) && (((paramDesc.Size) == 0)))
							paramDesc.SetSize(sqlVar.sqllen);
						// In Unicode mode the value is converted into a separate internal buffer
						// of three bytes per character, plus 2 for the varying length prefix. For
						// example, a 10-character input string gets 32 bytes.
						if(FConnection.FUseUnicode)
						{
							// The buffer is allocated only while the internal pointer still equals
							// the value buffer, that is, on the first bind.
							if(paramDesc.InternalValuePtr() == paramDesc.FValue)
							{
								if(paramDesc.ParamType <= JallaRel.Dac.TParamDirection.pdInput)
								{
									strLen = (Int32)(MemUtils.StrLen(paramDesc.ValuePtr()));
									paramDesc.FInternalSize = strLen * 3;
								}
								else
									paramDesc.FInternalSize = paramDesc.Size * 3;
								if(paramDesc.DataType == dtString)
									paramDesc.FInternalSize = paramDesc.FInternalSize + 2;
								paramDesc.FInternalValue = Marshal.AllocHGlobal(paramDesc.FInternalSize);
								MemUtils.FillChar(paramDesc.FInternalValue, paramDesc.FInternalSize, 0);
							}
							if(paramDesc.ParamType <= JallaRel.Dac.TParamDirection.pdInput)
							{
								// sqllen becomes the byte count returned by the UTF-8 conversion.
								if(paramDesc.DataType == dtString)
									sqlVar.sqllen = (System.UInt16)(IBCClasses.AnsiToUtf8(paramDesc.ValuePtr(), 0, paramDesc.FInternalValue, paramDesc.FInternalSize));
							}
							else
								sqlVar.sqllen = (System.UInt16)(paramDesc.FInternalSize);
						}
						else
							if(paramDesc.ParamType <= JallaRel.Dac.TParamDirection.pdInput)
						{
							// Without Unicode the ANSI value is bound in place, and a null value
							// pointer binds zero length.
							if(paramDesc.ValuePtr() == IntPtr.Zero)
								sqlVar.sqllen = 0;
							else
								sqlVar.sqllen = (System.UInt16)(MemUtils.StrLen(paramDesc.ValuePtr()));
						}
						else
							if(paramDesc.Size > 0)
							sqlVar.sqllen = (System.UInt16)(paramDesc.Size);
						break;
					case dtBytes:
					case dtVarBytes:
						// Only varying byte input reads its length from the value's first 16 bits;
						// fixed bytes and outputs use Size.
						if(paramDesc.DataType == dtVarBytes)
							sqlVar.sqltype = SQLVarying + 1;
						else
							sqlVar.sqltype = SQLText + 1;
						if(paramDesc.ParamType == JallaRel.Dac.TParamDirection.pdOutput && ((paramDesc.Size) == 0))
							paramDesc.SetSize(sqlVar.sqllen);
						if(paramDesc.ParamType == JallaRel.Dac.TParamDirection.pdOutput || paramDesc.DataType == dtBytes)
						{
							if(paramDesc.Size > 0)
								sqlVar.sqllen = (System.UInt16)(paramDesc.Size);
						}
						else
							if(paramDesc.ValuePtr() == IntPtr.Zero)
								sqlVar.sqllen = 0;
							else
								if(paramDesc.DataType == dtVarBytes)
								sqlVar.sqllen = (System.UInt16)(Marshal.ReadInt16(paramDesc.ValuePtr()));
						break;
					case dtWideString:
					case dtFixedWideChar:
						if(paramDesc.ParamType == JallaRel.Dac.TParamDirection.pdOutput && paramDesc.DataType == dtWideString)
							sqlVar.sqltype = SQLVarying + 1;
						else
							sqlVar.sqltype = SQLText + 1;
						if(paramDesc.ParamType == JallaRel.Dac.TParamDirection.pdOutput && ((paramDesc.Size) == 0))
						{
							// Size is counted in UTF-16 bytes. For example, sqllen 30 with 3-byte
							// characters is 10 characters, so Size becomes 20.
							if(FConnection.FCharLength > 1)
								paramDesc.SetSize((sqlVar.sqllen / FConnection.FCharLength) << 1);
							else
								paramDesc.SetSize(sqlVar.sqllen << 1);
						}
						// Same scheme as ANSI strings, except that output buffers hold Size/2
						// characters times 3 bytes, and the buffer is zeroed on every bind, not
						// only the first.
						if(FConnection.FUseUnicode)
						{
							if((paramDesc.InternalValuePtr() == paramDesc.FValue))
							{
								if(paramDesc.ParamType <= JallaRel.Dac.TParamDirection.pdInput)
								{
									strLen = (Int32)(MemUtils.StrLenW(paramDesc.ValuePtr()));
									paramDesc.FInternalSize = strLen * 3;
								}
								else
									paramDesc.FInternalSize = paramDesc.Size / 2 * 3;
								if(paramDesc.DataType == dtWideString)
									paramDesc.FInternalSize = paramDesc.FInternalSize + 2;
								paramDesc.FInternalValue = Marshal.AllocHGlobal(paramDesc.FInternalSize);
							}
							MemUtils.FillChar(paramDesc.FInternalValue, paramDesc.FInternalSize, 0);
							if((paramDesc.ParamType <= JallaRel.Dac.TParamDirection.pdInput) && paramDesc.DataType == dtWideString)
								sqlVar.sqllen = (System.UInt16)(IBCClasses.WsToUtf8(paramDesc.ValuePtr(), 0, paramDesc.FInternalValue, paramDesc.FInternalSize));
						}
						else
							if(paramDesc.ParamType <= JallaRel.Dac.TParamDirection.pdInput)
						{
							if(paramDesc.ValuePtr() == IntPtr.Zero)
								sqlVar.sqllen = 0;
							else
								sqlVar.sqllen = (System.UInt16)(MemUtils.StrLenW(paramDesc.ValuePtr()));
						}
						else
							if(paramDesc.Size > 0)
							sqlVar.sqllen = (System.UInt16)(paramDesc.Size);
						break;
					case dtDate:
					case dtTime:
					case dtDateTime:
						// Separate DATE and TIME types are used only from dialect 3; with an older
						// server dialect, every date or time is bound as an 8-byte timestamp.
						if(paramDesc.DataType == dtDate && FConnection.FDBSQLDialect >= 3)
						{
							sqlVar.sqltype = SQLTypeDate + 1;
							sqlVar.sqllen = 4;
							// Inputs are converted into the internal buffer now; outputs are
							// converted back in ReadOutParams.
							if(paramDesc.ParamType <= JallaRel.Dac.TParamDirection.pdInput)
								IBCClasses.DateTimeToSQLDate(paramDesc.GetAsDateTime(), paramDesc.InternalValuePtr());
						}else
							if(paramDesc.DataType == dtTime && FConnection.FDBSQLDialect >= 3)
						{
							sqlVar.sqltype = SQLTypeTime + 1;
							sqlVar.sqllen = 4;
							if(paramDesc.ParamType <= JallaRel.Dac.TParamDirection.pdInput)
								IBCClasses.DateTimeToSQLTime(paramDesc.GetAsDateTime(), paramDesc.InternalValuePtr());
						}
						else
						{
							sqlVar.sqltype = SQLTimestamp + 1;
							sqlVar.sqllen = 8;
							if(paramDesc.ParamType <= JallaRel.Dac.TParamDirection.pdInput)
								IBCClasses.DateTimeToSQLTimeStamp(paramDesc.GetAsDateTime(), paramDesc.InternalValuePtr());
						}
						break;
					case dtSmallint:
						sqlVar.sqltype = SQLShort + 1;
						sqlVar.sqlscale = 0;
						sqlVar.sqllen = 2;
						break;
					// dtWord is bound the same way as a 16-bit signed short.
					case dtWord:
						sqlVar.sqltype = SQLShort + 1;
						sqlVar.sqlscale = 0;
						sqlVar.sqllen = 2;
						break;
					case dtInteger:
						sqlVar.sqltype = SQLLong + 1;
						sqlVar.sqlscale = 0;
						sqlVar.sqllen = 4;
						break;
					case dtFloat:
						sqlVar.sqlscale = 0;
						sqlVar.sqltype = SQLDouble + 1;
						sqlVar.sqllen = 8;
						break;
					case dtLargeint:
						sqlVar.sqltype = SQLInt64 + 1;
						sqlVar.sqlscale = 0;
						sqlVar.sqllen = 8;
						break;
					// Currency and BCD go as scaled 64-bit integers with four decimals; with scale
					// -4, the value 12.3456 is the integer 123456.
					case dtCurrency:
					case dtBCD:
						sqlVar.sqltype = SQLInt64 + 1;
						sqlVar.sqlscale = -4;
						sqlVar.sqllen = 8;
						break;
					case dtFMTBCD:
						sqlVar.sqltype = SQLInt64 + 1;
						sqlVar.sqllen = 8;
						// An input reads the 34-byte BCD, copies its scale into sqlscale, then
						// keeps only bit 7 of byte 1 to drop the decimal places. BcdToStr then
						// yields the unscaled digits: for example, 12.345 gives sqlscale -3 and
						// the int64 12345, with the sign kept.
						if(paramDesc.ParamType <= JallaRel.Dac.TParamDirection.pdInput)
						{
							RawBuffer = new byte[34];
							Marshal.Copy(paramDesc.FValue, RawBuffer, 0, 34);
							TempBcd = Borland.Vcl.TBcd.FromBytes(RawBuffer);
							TempBcd.__nc8d204cec111633a37a5c28c();
							sqlVar.sqlscale = (short)(-1 * FMTBcd.BcdScale(TempBcd));
							RawBuffer[1] = (byte)(RawBuffer[1] & 128);
							TempBcd = Borland.Vcl.TBcd.FromBytes(RawBuffer);
							TempBcd.__nc8d204cec111633a37a5c28c();
							if(!paramDesc.GetNull())
								Marshal.WriteInt64(paramDesc.InternalValuePtr(), SysUtils.StrToInt64(FMTBcd.BcdToStr(TempBcd)));
						}
						else
							if(paramDesc.Scale == 0)
						{
							paramDesc.Scale = -1 * sqlVar.sqlscale;
							paramDesc.Precision = sqlVar.sqlprecision;
						}
						else
						{
							sqlVar.sqlscale = (short)(-1 * paramDesc.Scale);
							sqlVar.sqlprecision = (short)(paramDesc.Precision);
						}
						break;
					case dtBoolean:
						// Clients below 7.0 get a short instead of a boolean type; the length is 2
						// either way.
						if(IBCCall.GDSVersion < 7.0)
							sqlVar.sqltype = SQLShort + 1;
						else
							sqlVar.sqltype = SQLBoolean + 1;
						sqlVar.sqlscale = 0;
						sqlVar.sqllen = 2;
						break;
					case dtBlob:
						// Blobs and arrays receive the current database and transaction handles
						// for the write calls in InternalExecute and the read calls in
						// ReadOutParams. sqldata then points at their 8-byte ID.
						paramDesc.GetAsIbBlob().DbHandle = FConnection.GetDatabaseHandle();
						paramDesc.GetAsIbBlob().TrHandle = FTransaction.GetTransactionHandle();
						paramDesc.GetAsIbBlob().Streamed = FStreamedBlobs;
						paramDesc.FInternalValue = paramDesc.GetAsIbBlob().GetIDPtr();
						sqlVar.sqltype = SQLBlob + 1;
						sqlVar.sqlsubtype = (short)(paramDesc.GetAsIbBlob().SubType);
						sqlVar.sqlscale = 0;
						sqlVar.sqllen = 8;
						break;
					case dtArray:
						paramDesc.GetAsArray().DbHandle = FConnection.GetDatabaseHandle();
						paramDesc.GetAsArray().TrHandle = FTransaction.GetTransactionHandle();
						paramDesc.FInternalValue = TIBCArrayUtils.GetArrayIDPtr(TIBCArrayUtils.MetaTIBCArrayUtils.Instance, paramDesc.GetAsArray());
						sqlVar.sqltype = SQLArray + 1;
						sqlVar.sqlscale = (short)(paramDesc.GetAsArray().ItemScale);
						sqlVar.sqllen = 8;
						break;
				}

				// Set after the switch because several branches replace FInternalValue first.
				sqlVar.sqldata = paramDesc.InternalValuePtr();
			}

		}
		/// <summary>
		/// Turns one described server variable into a param's name, type, size, scale and
		/// precision, then gives the param a value buffer if it has none. Any server type not
		/// listed raises SDataTypeNotSupported.
		/// </summary>
		protected internal void DescribeParam(string Name, TIBCParamDesc Param, TSQLVARAccessor SQLVAR)
		{
			if(string.IsNullOrEmpty(Name))
			{
				Param.Name = SQLVAR.GetAliasName();
			}
			else
			{
				Param.Name = Name;
			}
			Param.Scale = 0;
			Param.Precision = 0;
			Int32 Len = SQLVAR.sqllen;
			short sqlType = SQLVAR.sqltype;
			switch(sqlType)
			{
				case SQLVarying:
				case SQLText:
					// Subtype 1 maps to byte types that keep the raw length.
					if((byte)SQLVAR.sqlsubtype == 1)
					{
						if(sqlType == SQLText)
							Param.DataType = dtBytes;
						else
							Param.DataType = dtVarBytes;
						Param.SetSize(Len);
					}
					else
						if(FConnection.FUseUnicode && (byte)SQLVAR.sqlsubtype > 1)
					{
						// sqllen counts bytes, so dividing by the charset's bytes per character
						// gives characters. Size becomes UTF-16 bytes, and sqllen is reset to 3
						// bytes per character for the UTF-8 buffer: for example, sqllen 40 with
						// 4-byte characters gives 10 characters, Size 20 and sqllen 30.
						Len = Len / FConnection.GetCharLength((byte)(SQLVAR.sqlsubtype));
						if(sqlType == SQLText)
						{
							Param.DataType = dtFixedWideChar;
							Param.SetSize(Len << 1);
						}
						else
						{
							Param.DataType = dtWideString;
							Param.SetSize(Len << 1);
						}
						SQLVAR.sqllen = (System.UInt16)(Len * 3);
					}
					else
					{
						if(sqlType == SQLText)
							Param.DataType = dtFixedChar;
						else
							Param.DataType = dtString;
						Param.SetSize(Len);
					}
					break;
				case SQLDouble:
				case SQLFloat:
					Param.DataType = dtFloat;
					break;
				case SQLLong:
				case SQLShort:
				case SQLInt64:
					Int32 Precision;
					if(sqlType == SQLLong)
					{
						Precision = IBCClasses.IntegerPrecision;
						Param.DataType = dtInteger;
					}
					else
						if(sqlType == SQLShort)
					{
						// Precision is derived from IntegerPrecision: half of it for shorts,
						// double for int64.
						Precision = IBCClasses.IntegerPrecision / 2;
						Param.DataType = dtSmallint;
					}
					else
					{
						Precision = IBCClasses.IntegerPrecision << 1;
						Param.DataType = dtLargeint;
					}
					Int32 Scale = SQLVAR.sqlscale;
					Param.Precision = Precision;
					Param.Scale = System.Math.Abs(Scale);
					// Scaled integers become decimals. Up to four places they become BCD or float
					// depending on FEnableBCD; with more places they become float in dialect 1,
					// else FMTBCD when enabled. For example, scale -2 with BCD on gives dtBCD, and
					// scale -6 in dialect 3 with FMTBCD on gives dtFMTBCD.
					if(Scale != 0)
					{
						if(Scale >= (-4))
						{
							if(FConnection.FEnableBCD)
								Param.DataType = dtBCD;
							else
								Param.DataType = dtFloat;
						}
						else
							if(FConnection.FSQLDialect == 1)
						{
							Param.DataType = dtFloat;
						}
						else
								if(FConnection.FEnableFMTBCD)
						{
							Param.DataType = dtFMTBCD;
						}
						else
							Param.DataType = dtFloat;
					}
					break;
				case SQLTypeTime:
					Param.DataType = dtTime;
					break;
				case SQLTimestamp:
					Param.DataType = dtDateTime;
					break;
				case SQLBlob:
				// Quads are described as blobs.
				case SQLQuad:
					Param.DataType = dtBlob;
					break;
				case SQLArray:
					Param.DataType = dtArray;
					break;
				case SQLBoolean:
					Param.DataType = dtBoolean;
					break;
				case SQLTypeDate:
					Param.DataType = dtDate;
					break;
				default:
					IBCError.RaiseError(DAConsts.SDataTypeNotSupported);
					break;
			}
			// Only params without a buffer get one, so existing values survive a describe.
			if((Param.ValuePtr() == IntPtr.Zero))
				Param.AllocBuffer();
		}

		public TIBCParamDesc GetParam(Int32 Index)
		{
			return (Params[Index]) as TIBCParamDesc;
		}

		protected internal void InitProcParams(bool IsQuery)
		{
			CheckSQLDA();

			if(!GetPrepared())
			{
				Prepare();
			}

			Check(IBCCall.isc_dsql_describe_bind(FStatusVector, FStmtHandle, (System.UInt16)FConnection.FSQLDialect, FInXSQLDA.FXSQLDA));
			if(FInXSQLDA.GetSqld() > FInXSQLDA.GetSqln())
			{
				FInXSQLDA.AllocSQLDA(FInXSQLDA.GetSqld());
				Check(IBCCall.isc_dsql_describe_bind(FStatusVector, FStmtHandle, (System.UInt16)FConnection.FSQLDialect, FInXSQLDA.FXSQLDA));
			}
			for(int i = 0; i <= FInXSQLDA.GetSqln() - 1; i++)
			{
				// Params must already hold at least as many entries as input variables, in the
				// same order.
				DescribeParam(Params[i].GetName(), Params[i] as TIBCParamDesc, FInXSQLDA[i]);
			}

			// Queries skip this step, so SELECT * FROM calls get no output params added.
			if(!IsQuery)
			{
				Check(IBCCall.isc_dsql_describe(FStatusVector, FStmtHandle, (System.UInt16)FConnection.FSQLDialect, FOutXSQLDA.FXSQLDA));
				if(FOutXSQLDA.GetSqld() > FOutXSQLDA.GetSqln())
				{
					FOutXSQLDA.AllocSQLDA(FOutXSQLDA.GetSqld());
					Check(IBCCall.isc_dsql_describe(FStatusVector, FStmtHandle, (System.UInt16)FConnection.FSQLDialect, FOutXSQLDA.FXSQLDA));
				}
				for(int i = 0; i <= FOutXSQLDA.GetSqln() - 1; i++)
				{
					TIBCParamDesc sqlVar = AddParam() as TIBCParamDesc;
					sqlVar.ParamType = JallaRel.Dac.TParamDirection.pdOutput;
					DescribeParam("", sqlVar, FOutXSQLDA[i]);
				}
			}
		}

		protected internal void ReadOutParams()
		{
			Borland.Vcl.TBcd O = default;
			O.__Initialize__();
			// Returns without work when no output area exists yet, for example before any bind.
			if(FOutXSQLDA == null || FOutXSQLDA.FXSQLDA == IntPtr.Zero)
				return;
			TIBCParamDesc Param;
			TSQLVARAccessor sqlVar;
			Int32 Index = 0;
			Int32 i;
			for(i = 0; i <= ((Dac.TDAList)(Params)).Count - 1; i++)
			{
				if(Params[i].GetParamType() == JallaRel.Dac.TParamDirection.pdOutput)
				{
					Param = Params[i] as TIBCParamDesc;
					sqlVar = FOutXSQLDA[Index];
					switch(sqlVar.GetSqlType())
					{
						case SQLVarying:
						case SQLText:
							// Non-Unicode text and byte data were written in place. For a varying
							// value, only the 2-byte length is read and a terminator is placed
							// after the data.
							if(!FConnection.FUseUnicode || (byte)sqlVar.GetSqlSubtype() == 1)
							{
								if(sqlVar.GetSqlType() == SQLVarying)
								{
									Param.FLen = Marshal.ReadInt16(Param.FValue);
									IBCClasses.SetStrTerminator(Param.FValue, Param.FLen + 2, FConnection.FCharLength);
								}
							}
							else
							{
								// UTF-8 text sits in the internal buffer. Fixed text uses the
								// whole sqllen; varying text has a 2-byte length first, so its
								// data starts at offset 2.
								Int32 SrcOffset;
								Int32 SrcLen;
								if(sqlVar.GetSqlType() == SQLText)
								{
									SrcOffset = 0;
									SrcLen = sqlVar.GetSqlLen();
								}
								else
								{
									SrcOffset = 2;
									SrcLen = Marshal.ReadInt16(Param.FInternalValue);
								}
								if(Param.DataType == dtString || Param.DataType == dtFixedChar)
								{
									Param.FLen = IBCClasses.Utf8ToAnsi(Param.InternalValuePtr(), SrcLen, SrcOffset, IntPtr.Add(Param.ValuePtr(), SrcOffset), Param.Size);
								}
								else
									if(Param.DataType == dtWideString || Param.DataType == dtFixedWideChar)
								{
									// Utf8ToWS returns a byte count, which is halved to give FLen
									// in characters.
									Param.FLen = IBCClasses.Utf8ToWS(Param.InternalValuePtr(), SrcLen, SrcOffset, IntPtr.Add(Param.ValuePtr(), SrcOffset), Param.Size) / 2;
								}
							}
							break;
						case SQLTimestamp:
							IBCClasses.SQLTimeStampToDateTime(Param.InternalValuePtr(), Param.ValuePtr());
							break;
						case SQLTypeTime:
							IBCClasses.SQLTimeToDateTime(Param.InternalValuePtr(), Param.ValuePtr());
							break;
						case SQLTypeDate:
							IBCClasses.SQLDateToDateTime(Param.InternalValuePtr(), Param.ValuePtr());
							break;
						case SQLInt64:
							if(Param.GetDataType() == dtFMTBCD)
							{
								// Reverses the bind step: for example, raw 12345 with sqlscale -3
								// becomes the BCD 12.345, written back as 34 bytes into FValue.
								Int32 scale = -1 * sqlVar.GetSqlScale();
								O = IBCClasses.DBDecimalToBcd(Marshal.ReadInt64(Param.InternalValuePtr()), scale);
								O.__nc8d204cec111633a37a5c28c();
								byte[] b = Borland.Vcl.TBcd.ToBytes(O);
								Marshal.Copy(b, 0, Param.FValue, 34);
							}
							break;
					}

					if(Param.DataType == dtBlob)
					{
						Param.GetAsIbBlob().Cached = FCacheBlobs;
						Param.GetAsIbBlob().Streamed = FStreamedBlobs;
						// Null or uncached blobs and arrays are not read here.
						if(Param.GetAsIbBlob().Cached && (!Param.GetNull()))
						{
							Param.GetAsIbBlob().ReadBlob();
						}
					}
					else
						if(Param.DataType == dtArray)
					{
						Param.GetAsArray().Cached = FCacheArrays;
						if(Param.GetAsArray().Cached && (!Param.GetNull()))
						{
							Param.GetAsArray().ReadArray();
						}
					}

					Index++;
				}
			}

		}
		public override JallaRel.Dac.TParamDesc.TParamDescClass GetParamDescType() { JallaRel.Dac.TParamDesc.TParamDescClass result = TIBCParamDesc.Meta.em; return result; }
		/// <summary>
		/// Acts only while Executing is set and a statement handle exists; Check raises any error
		/// the free call reports.
		/// </summary>
		public void BreakExec()
		{
			if(Executing)
			{
				if(GetStmtHandle() != IntPtr.Zero)
					Check(IBCCall.isc_dsql_free_statement(FStatusVector, FStmtHandle, 4));
			}
		}

		/// <summary>
		/// Builds two texts for a stored-procedure call: the returned text uses :name placeholders,
		/// while FSQL gets ? markers for preparing. With NeedDescribe, the input names come from
		/// RDB$PROCEDURE_PARAMETERS and the command is prepared and described; otherwise the
		/// existing pdInput params are used. For example, in dialect 1 procedure p with inputs A
		/// and B returns "EXECUTE PROCEDURE P(:A, :B)" with FSQL "EXECUTE PROCEDURE P(?, ?)".
		/// </summary>
		public string CreateProcCall(string Name, bool IsQuery, bool NeedDescribe, bool QuoteNames)
		{
			
			string result;
			TProcCallFrame frame;
			frame.QuoteNames = QuoteNames;
			if(IsQuery)
				result = "SELECT * FROM " + NormalizeRoutineName(ref frame, this, Name);
			else
				result = "EXECUTE PROCEDURE " + NormalizeRoutineName(ref frame, this, Name);
			// Cleared first, so a failure leaves no stale statement text behind.
			FSQL = "";
			string tempstr;
			object val = null;
			try
			{
				if(NeedDescribe)
				{
					// Existing params are discarded; the catalog rows and then InitProcParams
					// rebuild them.
					ClearParams();
					CheckDatabase();
					CheckTransaction();
					TGDSRecordSet metaInfo = new TGDSRecordSet();
					try
					{
						metaInfo.SetConnection(FConnection);
						metaInfo.SetTransaction(FTransaction);
						tempstr = ("SELECT RDB$PARAMETER_NAME " + "\r\n" + "FROM RDB$PROCEDURE_PARAMETERS" + "\r\n" + "WHERE RDB$PROCEDURE_NAME = ");
						// Single quotes are doubled so the name forms a valid SQL literal; for
						// example, O'X becomes 'O''X'.
						string quotedName = (Name ?? "").Replace("'", "''");
						// Later dialects compare the name exactly, while dialect 1 wraps the
						// trimmed literal in UPPER().
						if(FConnection.FSQLDialect > 1)
						{
							tempstr = tempstr + "\'" + quotedName + "\'";
						}
						else
						{
							tempstr = tempstr + " UPPER( \'" + SysUtils.Trim(quotedName) + "\')";
						}
						// Only rows with RDB$PARAMETER_TYPE 0 are read, in parameter-number order,
						// which is the order in which the ? markers are placed.
						tempstr = tempstr + "\r\n" + " AND RDB$PARAMETER_TYPE = 0 " + "\r\n" + "  ORDER BY RDB$PARAMETER_NUMBER";
						metaInfo.SetSQL(tempstr);
						metaInfo.SetProp(27, false);
						metaInfo.SetProp(25, true);
						metaInfo.Open();
						metaInfo.FetchAll();
						metaInfo.SetToBegin();
						if(metaInfo.RecordCount > 0)
						{
							IntPtr Buffer = IntPtr.Zero;
							metaInfo.AllocRecBuf(ref Buffer);
							result += "(";
							FSQL = result;
							try
							{
								metaInfo.GetNextRecord(Buffer);
								while(!metaInfo.Eof)
								{
									metaInfo.GetFieldAsVariant(1, Buffer, ref val);
									TIBCParamDesc p = AddParam() as TIBCParamDesc;
									p.ParamType = JallaRel.Dac.TParamDirection.pdInput;
									p.Name = SysUtils.Trim(System.Convert.ToString(val));
									FSQL = FSQL + "?";
									result = result + ":" + NormalizeRoutineName(ref frame, this, p.Name);
									// Fetching the next row before choosing the separator shows
									// whether this was the last parameter, which decides between a
									// comma and the closing parenthesis.
									metaInfo.GetNextRecord(Buffer);
									if(!metaInfo.Eof)
										tempstr = ", ";
									else
										tempstr = ")";
									FSQL = FSQL + tempstr;
									result = result + tempstr;
								}
							}finally
							{
								if(Buffer != IntPtr.Zero)
									metaInfo.FreeRecBuf(Buffer);
							}
						}
						else
						{
							// With no rows, the call has no parenthesis list at all.
							FSQL = result;
						}
					}finally
					{
						metaInfo.Free();
					}
					// Runs only once FSQL is complete, because it prepares FSQL and describes its
					// variables.
					InitProcParams(IsQuery);
				}
				else
				{
					tempstr = result;
					bool First = false;
					// Only pdInput entries get markers: the first opens the list and later ones
					// add a comma, so with no inputs there are no parentheses.
					for(Int32 i = 0; i <= ((Dac.TDAList)(FParams)).Count - 1; i++)
					{
						if(((FParams)[i] as TIBCParamDesc).ParamType == JallaRel.Dac.TParamDirection.pdInput)
						{
							if(!First)
							{
								tempstr += "(";
								result += "(";
							}
							else
							{
								tempstr += ", ";
								result += ", ";
							}
							tempstr += "?";
							result = result + ":" + NormalizeRoutineName(ref frame, this, ((FParams)[i] as TIBCParamDesc).Name);
							First = true;
						}
					}
					if(First)
					{
						tempstr += ")";
						result += ")";
					}
					FSQL = tempstr;
				}
			}finally
			{
				// Cleared on every path, so GetRowsAffected reports -1 for the new procedure call
				// until SetProp 86 sets it again.
				FParsedSQLType = 0;
			}
			return result;
		}

		/// <summary>
		/// Allocates a server statement, prepares FSQL and reads the statement type into FSQLType.
		/// It does nothing once the state is past csInactive. Any failure runs Finish, so the
		/// command stays inactive with a zeroed handle cell.
		/// </summary>
		public override void Prepare()
		{
			CheckDatabase();
			CheckTransaction();
			if(GetCursorState() == JallaRel.Dac.TCursorState.csInactive)
			{
				FSQLType = 0;
				// Whitespace-only SQL counts as empty.
				if(string.IsNullOrEmpty(SysUtils.Trim(FSQL)))
				{
					IBCError.RaiseError(IBCConsts.SEmptySQL);
				}
				try
				{
					Check(IBCCall.isc_dsql_alloc_statement2(FStatusVector, FConnection.FDatabaseHandle, FStmtHandle));
					Int32 retval;
					IntPtr buf = Marshal.StringToHGlobalAnsi(FSQL);
					try
					{
						Check(IBCCall.isc_dsql_prepare(FStatusVector, FTransaction.FTransactionHandle, FStmtHandle, 0, buf, (System.UInt16)FConnection.FSQLDialect, IntPtr.Zero));
					}finally
					{
						Marshal.FreeHGlobal(buf);
					}
					IntPtr Inbuf;
					IntPtr Outbuf;
					Inbuf = Marshal.AllocHGlobal(1);
					Marshal.WriteByte(Inbuf, isc_info_sql_stmt_type);
					Outbuf = Marshal.AllocHGlobal(8);
					try
					{
						Check(IBCCall.isc_dsql_sql_info(FStatusVector, FStmtHandle, 1, Inbuf, 8, Outbuf));
						if(Marshal.ReadByte(Outbuf) != isc_info_sql_stmt_type)
						{
							IBCError.RaiseError(IBCConsts.SSQLInfoError);
						}
						// The reply is a tag byte, a 16-bit length, then a value of that length.
						// Lengths 2 and 4 are read; any other length leaves FSQLType at 0.
						retval = Marshal.ReadInt16(Outbuf, 1);
						switch(retval)
						{
							case 2:
								FSQLType = (System.UInt16)(Marshal.ReadInt16(Outbuf, 3));
								break;
							case 4:
								FSQLType = (System.UInt16)(Marshal.ReadInt32(Outbuf, 3));
								break;
						}
					}finally
					{
						Marshal.FreeHGlobal(Outbuf);
						Marshal.FreeHGlobal(Inbuf);
					}
					// Segment and start-transaction statement types are refused.
					if((FSQLType == StmtPutSegment) || (FSQLType == StmtGetSegment) || (FSQLType == StmtStartTransaction))
						IBCError.RaiseError(IBCConsts.SWrongSQLType);
					// Base preparation and the csPrepared state come only after the type check
					// passes.
					base.Prepare();
					SetCursorState(JallaRel.Dac.TCursorState.csPrepared);
				}
				catch
				{
					Finish();
					throw;
				}
			}
		}

		/// <summary>
		/// Finish and the base Unprepare run only when something was prepared.
		/// </summary>
		public override void Unprepare()
		{
			if(GetCursorState() != JallaRel.Dac.TCursorState.csInactive)
			{
				Finish();
				base.Unprepare();
			}
		}

		/// <summary>
		/// Relies on the enum order: csPrepared and every state after it count as prepared.
		/// </summary>
		public override bool GetPrepared()
		{
			return GetCursorState() >= JallaRel.Dac.TCursorState.csPrepared;
		}

		/// <summary>
		/// Wraps InternalExecute with the Executing flag and the AfterExecute callback, and ignores
		/// a call made while the state is csExecuting. Output params are read only after success.
		/// </summary>
		public override void Execute(Int32 Iters = 1)
		{
			if(GetCursorState() != JallaRel.Dac.TCursorState.csExecuting)
			{
				FExecuting = true;
				try
				{
					InternalExecute();
				}
				catch
				{
					FExecuting = false;
					if(FAfterExecute != null)
						FAfterExecute.Invoke(false);
					throw;
				}
				ReadOutParams();
				FExecuting = false;
				if(FAfterExecute != null)
					FAfterExecute.Invoke(true);
			}
		}

		/// <summary>
		/// Changing the connection finishes an active statement first, because its handle belongs
		/// to the old connection.
		/// </summary>
		public override void SetConnection(JallaRel.Dac.TCRConnection Value)
		{
			if(!object.Equals(Value, FConnection))
			{
				if(GetActive())
					Finish();
				base.SetConnection(Value);
				// A connection of another type leaves FConnection null, which CheckDatabase then
				// rejects.
				FConnection = Value as TGDSConnection;
			}
		}

		public void SetTransaction(TGDSTransaction Value)
		{
			if(!object.Equals(Value, FTransaction))
			{
				if(GetActive())
					Finish();
				FTransaction = Value;
			}
		}

		public System.Int32 GetSQLType()
		{
			return FSQLType;
		}

		/// <summary>
		/// Reads through the handle cell; zero means no statement has been allocated.
		/// </summary>
		public IntPtr GetStmtHandle()
		{

			IntPtr result = IntPtr.Zero;
			if(FStmtHandle != IntPtr.Zero)
				result = Marshal.ReadIntPtr(FStmtHandle);
			return result;
		}

		public override JallaRel.Dac.TCursorState GetCursorState()
		{
			return FState;
		}

		public override void SetCursorState(JallaRel.Dac.TCursorState Value)
		{
			FState = Value;
		}

		/// <summary>
		/// Any state whose enum value is non-zero counts as active.
		/// </summary>
		protected internal bool GetActive()
		{
			return FState != 0;
		}
		/// <summary>
		/// Returns -1 when counting is off, nothing is prepared, the statement is DDL, or a
		/// procedure call has no parsed type from SetProp 86. Otherwise it asks the server for
		/// record counts and picks one counter by statement type.
		/// </summary>
		protected internal System.Int32 GetRowsAffected()
		{
			int result;

			if((!FQueryRowsAffected) || (!GetPrepared()) || (FSQLType == StmtDDL) || ((FSQLType == StmtExecProcedure) && (FParsedSQLType == 0)))
			{
				result = -(1);
			}
			else
			{
				IntPtr P;
				UInt16 SQLType;
				IntPtr InBuf = Marshal.AllocHGlobal(1);
				Marshal.WriteByte(InBuf, isc_info_sql_records);
				P = Marshal.AllocHGlobal(1024);
				try
				{
					Check(IBCCall.isc_dsql_sql_info(FStatusVector, FStmtHandle, 1, InBuf, 1024, P));
					if(Marshal.ReadByte(P) != isc_info_sql_records)
					{
						IBCError.RaiseError(IBCConsts.SSQLInfoError);
					}

					// For a procedure call, the parsed type decides which counter applies.
					if(FSQLType == StmtExecProcedure)
						SQLType = FParsedSQLType;
					else
						SQLType = FSQLType;
					switch(SQLType)
					{
						// Each counter is read at a fixed offset past the 3-byte header; any other
						// type gives -1.
						case StmtUpdate:
							result = Marshal.ReadInt32(P, 3 + 3);
							break;
						case StmtDelete:
							result = Marshal.ReadInt32(P, 3 + 10);
							break;
						case StmtInsert:
							result = Marshal.ReadInt32(P, 3 + 24);
							break;
						default:
							result = -(1);
							break;
					}
				}finally
				{
					Marshal.FreeHGlobal(P);
					Marshal.FreeHGlobal(InBuf);
				}
			}
			return result;
		}

		/// <summary>
		/// Handles this command's own property ids and passes the rest to the base class; id 11 is
		/// accepted and ignored.
		/// </summary>
		public override bool SetProp(Int32 Prop, [In()] [Borland.Vcl.Variant()]object Value)
		{
			bool result = true;
			switch(Prop)
			{
				case 11:
					break;
				case 82:
					FHardAutoCommit = System.Convert.ToBoolean(Value);
					break;
				case 84:
					FScanParams = System.Convert.ToBoolean(Value);
					break;
				case 85:
					FQueryRowsAffected = System.Convert.ToBoolean(Value);
					break;
				case 86:
					FParsedSQLType = System.Convert.ToUInt16(Value);
					break;
				case 92:
					FStreamedBlobs = System.Convert.ToBoolean(Value);
					break;
				case 93:
					FCacheBlobs = System.Convert.ToBoolean(Value);
					break;
				case 95:
					FCacheArrays = System.Convert.ToBoolean(Value);
					break;
				default:
					result = base.SetProp(Prop, Value);
					break;
			}

			return result;
		}

		// The dataset's Plan asks for prPlan (83).
		public override bool GetProp(Int32 Prop, [Borland.Vcl.Variant()] ref object Value)
		{
			bool result = true;
			switch(Prop)
			{
				case 83:
					Value = GetPlan();
					break;
				default:
					result = base.GetProp(Prop, ref Value);
					break;
			}

			return result;
		}

		/// <summary>
		/// Forces IBCClasses' static initialization before any command exists, because the
		/// constructor reads IntegerPrecision and FloatPrecision from it.
		/// </summary>
		static TGDSCommand()
		{
			RuntimeHelpers.RunClassConstructor(typeof(IBCClasses).TypeHandle);
		}

		/// <summary>
		/// Prefixes "IBC" to five slices of the upper-cased GUID text, of 8, 4, 4, 4 and 12
		/// characters, giving the 35 characters the builder's capacity allows for.
		/// </summary>
		private static string GenerateCursorName(Guid GUID)
		{
			StringBuilder name = new StringBuilder(35);
			string guidStr = SysUtils.UpperCase(SysUtils.GUIDToString(GUID));
			name.Append("IBC");
			name.Append(guidStr.Substring(0, 8));
			name.Append(guidStr.Substring(9, 4));
			name.Append(guidStr.Substring(14, 4));
			name.Append(guidStr.Substring(19, 4));
			name.Append(guidStr.Substring(24, 12));
			return name.ToString();
		}

		/// <summary>
		/// In dialect 3 the name follows the table-info rules with the frame's QuoteNames flag.
		/// With another dialect, or no connection, the trimmed name is upper-cased.
		/// </summary>
		private static string NormalizeRoutineName(ref TProcCallFrame Frame, TGDSCommand Self, string Value)
		{
			string result = SysUtils.Trim(Value);
			if(Self.FConnection != null && Self.FConnection.FSQLDialect == 3)
				result = TIBCTableInfo.Meta.ei.NormalizeName(Value, Frame.QuoteNames);
			else
				result = MemUtils.AnsiUpperCase(result);
			return result;
		}
	}
}
