/*
 * Wraps an OLE DB command: it gets command interfaces from the connection's session, sets the
 * command text and the rowset, notification and stream properties, describes and binds parameters,
 * runs the command either directly or through a background thread that polls asynchronous status,
 * and reads output parameter values back. Interface references are counted by QueryInterfaces and
 * ReleaseInterfaces. Prepare holds one reference until Unprepare, and Execute holds one until
 * EndExecute. Parameter accessor memory is built by CreateAndFillParamAccs just before execution
 * and freed by RequestAndFreeParamAccs once no rowset or multiple-results object remains; only
 * then are output values copied into the parameters. Further result sets come from GetNextResult,
 * and one may be fetched ahead into FIUnknownNext.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using Math = System.Math;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Sdac.Units;

namespace JallaRel.Sdac
{
	[TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public partial class TOLEDBCommand : TCRCommand
	{
		/// <summary>
		/// Number of unmatched QueryInterfaces calls. The interfaces are created when the count
		/// goes from 0 to 1 and cleared when it goes from 1 to 0.
		/// </summary>
		protected internal int FQueryIntCnt;
		protected internal bool FIsSProc;
		/// <summary>
		/// Set in Prepare when the command is a stored procedure and OLEDBAccess.__UseRPCCallStyle
		/// is on. While it is set, parameter info is sent again before each execution and
		/// ICommandPrepare.Unprepare is skipped.
		/// </summary>
		protected internal bool FRPCCall;
		protected internal bool FPrepared;
		protected internal TOLEDBConnection FConnection;
		/// <summary>
		/// Guards FICommandText between BreakExec, which may run on another thread, and
		/// ReleaseInterfaces, which clears it.
		/// </summary>
		protected internal TCriticalSection FBreakExecCS;
		/// <summary>
		/// Set by BreakExec after Cancel. GetNextResult clears it and reports one cancellation
		/// error through the connection.
		/// </summary>
		protected internal bool FWaitForBreak;
		protected internal bool FLastExecWarning;
		protected internal int FCommandTimeout;
		protected internal TStream FOutputStream;
		protected internal TOLEDBStream FOLEDBStream;
		protected internal TOLEDBOutputEncoding FOutputEncoding;
		protected internal bool FNotification;
		protected internal bool FDelayedSubsciption;
		protected internal string FNotificationMessage;
		protected internal string FNotificationService;
		protected internal int FNotificationTimeout;
		protected internal bool FNonBlocking;
		protected internal ISSAsynchStatus FISSAsynchStatus;
		protected internal ICommandText FICommandText;
		protected internal ICommandPrepare FICommandPrepare;
		protected internal ICommandProperties FICommandProperties;
		/// <summary>
		/// When true, Execute asks the provider for a result object and keeps it in FIUnknown, or
		/// in FIMultipleResults when FRequestMultipleResults is also set.
		/// </summary>
		protected internal bool FRequestIUnknown;
		protected internal bool FRequestMultipleResults;
		protected internal object FIUnknown;
		/// <summary>
		/// A result fetched ahead by RequestParamsIfPossible. InternalExecute hands it out before
		/// it calls GetNextResult again.
		/// </summary>
		protected internal object FIUnknownNext;
		protected internal IMultipleResults FIMultipleResults;
		protected internal TCursorState FCursorState;
		protected internal TParamsAccessorData FParamsAccessorData;
		/// <summary>
		/// True from a successful CreateAndFillParamAccs until RequestAndFreeParamAccs. A second
		/// CreateAndFillParamAccs while it is set raises an assertion.
		/// </summary>
		protected internal bool FParamsAccessorDataAvaible;
		protected internal bool FCanReadParams;
		/// <summary>
		/// Handles collected by OLEDBAccess.SaveParamValue while binding values.
		/// RequestParamsIfPossible frees them at the start of every call.
		/// </summary>
		protected internal IntPtr[] FParamsGC;
		protected internal int FRowsAffected;
		/// <summary>
		/// Rows-affected count that belongs with FIUnknownNext. It is moved into FRowsAffected when
		/// that result is handed out.
		/// </summary>
		protected internal int FRowsAffectedNext;
		protected internal TReadParamsProc FReadParams;
		/// <summary>
		/// While set, RequestParamsIfPossible does not fetch another result ahead.
		/// </summary>
		protected internal bool FNextResultRequested;

		/// <summary>
		/// Passes the parameter count to FillParamBindings.
		/// </summary>
		private struct TBindFrame
		{
			public int ParamCnt;
		}

		/// <summary>
		/// Lets ExecuteCommandText tell InternalExecute whether execution finished or is still
		/// running asynchronously.
		/// </summary>
		private struct TExecuteFrame
		{
			public bool AsynchComplete;
		}

		/// <summary>
		/// The arguments of CreateProcCall, passed by reference to DescribeParams and
		/// FillParamsFromMetaInfo. The flags steer how OLE DB types are turned into internal types.
		/// </summary>
		private struct TProcCallFrame
		{
			public string Name;
			public bool WideStrings;
			public bool EnableBcd;
			public bool EnableFmtBcd;
		}

		/// <summary>
		/// MasterDatabase makes SplitProcName fall back to master. ParamsMetaInfo is the schema
		/// recordset that FillParamsFromMetaInfo reads.
		/// </summary>
		private struct TDescribeFrame
		{
			public bool MasterDatabase;
			public TOLEDBRecordSet ParamsMetaInfo;
		}

		/// <summary>
		/// A zero status returns at once. Every other status, including positive informational
		/// codes, is passed to the connection's Check together with this command's Component and
		/// the optional analyze callback.
		/// </summary>
		protected internal virtual void Check([In, HRESULT] int Status, TAnalyzeMethod AnalyzeMethod = null)
		{
			if (FConnection == null)
				throw new EAssertionFailed("Assertion failure");

			if (Status != 0)
			{
				FConnection.Check(Status, Component, AnalyzeMethod, IntPtr.Zero);
			}
		}

		/// <summary>
		/// Only the first of nested calls creates a command object through the session's
		/// IDBCreateCommand. Later calls only raise the count. Example: Prepare takes the count
		/// from 0 to 1 and queries ICommandPrepare. Execute then takes it from 1 to 2 and reuses
		/// those interfaces, so FICommandPrepare stays set even though Execute passes false.
		/// </summary>
		protected internal void QueryInterfaces([In] bool QueryPrepare)
		{
			IDBCreateCommand DBCreateCommand;

			if (0 == FQueryIntCnt)
			{
				if (FConnection == null)
				{
					throw new EAssertionFailed("Assertion failure");
				}
				OLEDBAccess.QueryIntf(FConnection.FISessionProperties, typeof(IDBCreateCommand).TypeHandle, out object tmp);
				DBCreateCommand = (IDBCreateCommand)tmp;
				Check(DBCreateCommand.CreateCommand(null, OLEDBC.IID_ICommandText, out object Unk), null);
				FICommandText = (ICommandText)Unk;
				// ICommandPrepare is queried only when the caller needs it, as Prepare does. An
				// unprepared Execute leaves it null.
				if (QueryPrepare)
				{
					OLEDBAccess.QueryIntf(FICommandText, typeof(ICommandPrepare).TypeHandle, out object tmp1);
					FICommandPrepare = (ICommandPrepare)tmp1;

				}
				else
					FICommandPrepare = null;

				OLEDBAccess.QueryIntf(FICommandText, typeof(ICommandProperties).TypeHandle, out object tmp2);
				FICommandProperties = (ICommandProperties)tmp2;
			}
			// The count is raised only after creation succeeds. If any query or CreateCommand
			// throws, the exception leaves before this line and the count is unchanged.
			FQueryIntCnt++;
		}

		/// <summary>
		/// Does nothing when the count is already zero. Only the release that matches the first
		/// QueryInterfaces drops the interfaces.
		/// </summary>
		protected internal void ReleaseInterfaces()
		{
			if (FQueryIntCnt != 0)
			{
				if (FQueryIntCnt == 1)
				{
					// The command text interface is cleared inside the critical section so that a
					// concurrent BreakExec never calls Cancel on it while it is being dropped.
					FBreakExecCS.Acquire();
					try
					{
						FICommandText = null;
					}
					finally
					{
						FBreakExecCS.Release();
					}
					FICommandPrepare = null;
					FICommandProperties = null;
				}
				FQueryIntCnt--;
			}
		}

		/// <summary>
		/// Requires the command interfaces from QueryInterfaces. It sends FSQL as the command text
		/// and then applies up to three property sets, each built, applied and freed on its own.
		/// </summary>
		protected internal void SetCommandProp()
		{
			TOLEDBPropertiesSet PropertiesSet;

			if (FICommandText == null)
			{
				throw new EAssertionFailed("Assertion failure");
			}
			Check(FICommandText.SetCommandText(OLEDBC.DBGUID_DEFAULT, FSQL), null);
			PropertiesSet = new TOLEDBPropertiesSet(FConnection, OLEDBC.DBPROPSET_ROWSET);
			try
			{
				// The command timeout is not set for the prCompact provider.
				if (FConnection.FProvider != TOLEDBProvider.prCompact)
				{
					PropertiesSet.AddPropInt(
						(uint)OLEDBC.DBPROP_COMMANDTIMEOUT, FCommandTimeout);
				}

				// Nonblocking mode is only used when no result object is requested. The provider
				// id is compared as a GUID string with CLSID_SQLNCLI, and any other provider
				// raises a plain Exception before property 201 is added.
				if (FNonBlocking && !FRequestIUnknown)
				{
					if (SysUtils.GUIDToString(PropertiesSet.FConnection.FProviderId) != SysUtils.GUIDToString(OLEDBC.CLSID_SQLNCLI))
						throw new Exception("Provider must be SQL Native Client for nonblocking execute");
					PropertiesSet.AddPropInt(201, 1);
				}
					

				PropertiesSet.SetProperties(FICommandProperties);
			}
			finally
			{
				PropertiesSet.Free();
			}

			// The notification properties are only sent when notifications are on and the
			// subscription is not delayed. The service value is formatted, so a service name "Q1"
			// is sent as "service=Q1".
			if (FNotification && !FDelayedSubsciption)
			{
				PropertiesSet = new TOLEDBPropertiesSet(FConnection, OLEDBC.DBPROPSET_SQLSERVERROWSET);
				try
				{
					PropertiesSet.AddPropStr(
						18, FNotificationMessage, true);
					PropertiesSet.AddPropUInt(
						17, (uint)FNotificationTimeout);
					PropertiesSet.AddPropStr(
						19, SysUtils.Format("service=%s", new object[] { FNotificationService }), true);

					PropertiesSet.SetProperties(FICommandProperties);
				}
				finally
				{
					PropertiesSet.Free();
				}
			}

			// The stream properties are only added when SetOutputStream has installed a wrapper.
			// Property 287 gets the encoding name; an encoding other than the three listed raises
			// an assertion.
			if (GetUseOutputStream())
			{
				PropertiesSet = new TOLEDBPropertiesSet(FConnection, OLEDBC.DBPROPSET_STREAM);
				try
				{
					switch (FOutputEncoding)
					{
						case TOLEDBOutputEncoding.oeANSI:
							PropertiesSet.AddPropStr(
								287, OLEDBAccess.GetCurrentAnsiCodePage(), false);
							break;
						case TOLEDBOutputEncoding.oeUTF8:
							PropertiesSet.AddPropStr(
								287, "UTF-8", false);
							break;
						case TOLEDBOutputEncoding.oeUnicode:
							PropertiesSet.AddPropStr(
								287, "Unicode", false);
							break;
						default:
							throw new EAssertionFailed("Assertion failure");
					}
					PropertiesSet.AddPropIntf(
						286, FOLEDBStream, true);

					PropertiesSet.SetProperties(FICommandProperties);
				}
				finally
				{
					PropertiesSet.Free();
				}
			}
		}

		/// <summary>
		/// Describes every parameter to the provider by ordinal. Each one gets a source type name,
		/// a size and direction flags, and the arrays are passed pinned in a single
		/// SetParameterInfo call.
		/// </summary>
		protected internal void SetParameterInfo()
		{
			uint[] PaNames;
			DBPARAMBINDINFO[] PBInfo;
			int I, ParamCount;
			TParamDesc Param;
			ICommandWithParameters CommandWithParams;
			int Status;
			GCHandle GCHPaNames = new GCHandle();
			GCHandle GCHPBInfo = new GCHandle();
			IntPtr PtrPaNames;
			IntPtr PtrPBInfo;
			OLEDBAccess.QueryIntf(FICommandText, typeof(ICommandWithParameters).TypeHandle, out object tmp);
			CommandWithParams = (ICommandWithParameters)tmp;

			// A call with count zero first discards any parameter info set earlier. Calling this
			// again, as RPC execution does, therefore replaces the previous description instead of
			// adding to it.
			CommandWithParams.SetParameterInfo(0, IntPtr.Zero,IntPtr.Zero);

			ParamCount = FParams.Count;
			if (0 != ParamCount)
			{
				// Ordinals are 1-based: the parameter at index 0 is sent as ordinal 1.
				PaNames = new uint[ParamCount];
				PBInfo = new DBPARAMBINDINFO[ParamCount];

				for (I = 0; I <= ParamCount - 1; I++)
				{
					Param = FParams[I];
					PaNames[I] = (uint)(I + 1);
					// Only the low 12 bits of the data type choose the source type. Type 0 is
					// resolved from the variant type of the current value, and variant types not
					// listed fall back to sql_variant. Example: type 0 holding a value of variant
					// type 3 maps to dstInt.
					switch ((ushort)(Param.GetDataType() & 0x0FFF))
					{
						case 0:
							switch ((ushort)Variants.VarType(Param.Value))
							{
								case 2:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstSmallint;
									break;
								case 3:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstInt;
									break;
								case 4:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstReal;
									break;
								case 5:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstFloat;
									break;
								case 6:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstMoney;
									break;
								case 7:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstDateTime;
									break;
								case 8:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstNVarChar;
									break;
								case 11:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstBit;
									break;
								case 16:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstTinyInt;
									break;
								case 18:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstInt;
									break;
								case 20:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstBigint;
									break;
								case 17:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstSmallint;
									break;
								case 19:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstBigint;
									break;
								case 0:
								default:
									PBInfo[I].pwszDataSourceType = OLEDBAccess.dstSql_variant;
									break;
							}
							break;
						case 1:
						case 20:
							// For codes 1/20 and 25/26 the Max form of the type is chosen when
							// IsOutputLOB reports a large output parameter for the current server
							// and provider versions.
							if (OLEDBAccess.IsOutputLOB(Param, FConnection.DBMSPrimaryVer, FConnection.ProviderPrimaryVer))
								PBInfo[I].pwszDataSourceType = OLEDBAccess.dstVarCharMax;
							else
								PBInfo[I].pwszDataSourceType = OLEDBAccess.dstVarChar;
							break;
						case 25:
						case 26:
							if (OLEDBAccess.IsOutputLOB(Param, FConnection.DBMSPrimaryVer, FConnection.ProviderPrimaryVer))
								PBInfo[I].pwszDataSourceType = OLEDBAccess.dstNVarCharMax;
							else
								PBInfo[I].pwszDataSourceType = OLEDBAccess.dstNVarChar;
							break;
						case 2:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstTinyInt;
							break;
						case 3:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstSmallint;
							break;
						case 4:
						case 9:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstInt;
							break;
						case 11:
						case 24:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstBigint;
							break;
						case 5:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstFloat;
							break;
						case 6:
						case 7:
						case 8:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstDateTime;
							break;
						case 10:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstBit;
							break;
						case 12:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstMoney;
							break;
						case 13:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstImage;
							break;
						case 14:
						case 30:
						case 100:
							// Codes 14, 30 and 100 map to NVarChar when the value has variant type
							// 8 or is a Unicode TBlob, and to VarChar otherwise.
							if (Variants.VarType(Param.Value) == 8 ||
								((object)Param.Value != null && Param.Value is TBlob && (Param.Value as TBlob).IsUnicode))
								PBInfo[I].pwszDataSourceType = OLEDBAccess.dstNVarChar;
							else
								PBInfo[I].pwszDataSourceType = OLEDBAccess.dstVarChar;
							break;
						case 19:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstSql_variant;
							break;
						case 21:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstBinary;
							break;
						case 22:
						case 23:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstVarBinary;
							break;
						case 27:
						case 28:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstMoney;
							break;
						case 29:
							PBInfo[I].pwszDataSourceType = OLEDBAccess.dstGuid;
							break;
						default:
							// Any other code raises an assertion that names the parameter and its
							// index and shows the full data type in hex.
							throw new EAssertionFailed(SysUtils.Format("Unknown datatype for param %s[%d] = %X",
								new object[] { Param.GetName(), I, Param.GetDataType() }));
					}
					// The size is chosen from the full data type, not the masked one. Sizes that
					// are not positive get a default: codes 1 and 20–23 use 8000, and codes 25 and
					// 26 use 4000. Example: code 25 with size 0 sends 4000, and with size 50 sends
					// 50. Every other code sends 268435455 whatever its size.
					switch (Param.GetDataType())
					{
						case 1:
						case 20:
						case 21:
						case 22:
						case 23:
							if (Param.GetSize() > 0)
								PBInfo[I].ulParamSize = (uint)Param.GetSize();
							else
								PBInfo[I].ulParamSize = 8000;
							break;
						case 25:
						case 26:
							if (Param.GetSize() > 0)
								PBInfo[I].ulParamSize = (uint)Param.GetSize();
							else
								PBInfo[I].ulParamSize = 4000;
							break;
						default:
							PBInfo[I].ulParamSize = 268435455;
							break;
					}
					// pdUnknown is sent with the same flags as pdInputOutput. A direction not
					// listed here leaves dwFlags at the struct default of zero.
					switch (Param.GetParamType())
					{
						case TParamDirection.pdInput:
							PBInfo[I].dwFlags = 65;
							break;
						case TParamDirection.pdOutput:
						case TParamDirection.pdResult:
							PBInfo[I].dwFlags = 66;
							break;
						case TParamDirection.pdUnknown:
						case TParamDirection.pdInputOutput:
							PBInfo[I].dwFlags = 67;
							break;
					}
					// No names are passed, so the provider matches parameters only by ordinal.
					PBInfo[I].pwszName = IntPtr.Zero;
				}
				try
				{
					// Both arrays are pinned so the native call sees fixed addresses. The
					// IsAllocated checks in finally also cover a failure between the two Alloc
					// calls.
					GCHPaNames = GCHandle.Alloc(PaNames, GCHandleType.Pinned);
					PtrPaNames = Marshal.UnsafeAddrOfPinnedArrayElement(PaNames, 0);
					GCHPBInfo = GCHandle.Alloc(PBInfo, GCHandleType.Pinned);
					PtrPBInfo = Marshal.UnsafeAddrOfPinnedArrayElement(PBInfo, 0);
					Status = CommandWithParams.SetParameterInfo((uint)ParamCount, PtrPaNames, PtrPBInfo);
				}
				finally
				{
					if (GCHPaNames.IsAllocated)
						GCHPaNames.Free();
					if (GCHPBInfo.IsAllocated)
						GCHPBInfo.Free();
				}
				// Status 265922 is accepted without Check. Any other non-zero status goes to
				// Check.
				if (Status != 265922)
					Check(Status, null);
			}
		}

		/// <summary>
		/// A non-null stream is wrapped in a new TOLEDBStream. Null frees and drops the current
		/// wrapper, which turns output-stream mode off, because GetUseOutputStream only tests
		/// whether a wrapper exists.
		/// </summary>
		protected internal void SetOutputStream(TStream Stream)
		{
			if (Stream != null)
			{
				FOLEDBStream = new TOLEDBStream(Stream, null);
			}
			else if (FOLEDBStream != null)
			{
				FOLEDBStream.Free();
				FOLEDBStream = null;
			}
		}

		protected internal bool GetUseOutputStream()
		{
			return (FOLEDBStream != null);
		}

		/// <summary>
		/// Builds the parameter accessor for one execution: it lays out the bindings, allocates a
		/// zeroed data buffer of the computed size, writes each parameter value into it and creates
		/// the accessor. Output values in this buffer are read back later by
		/// RequestAndFreeParamAccs.
		/// </summary>
		protected internal void CreateAndFillParamAccs()
		{
			TBindFrame s;
			int I;
			uint BindMemorySize;
			IntPtr PtrTmp;
			GCHandle GCHBinds = new GCHandle();
			if (FICommandText == null)
			{
				throw new EAssertionFailed("FICommandText must be setted to CreateAndFillParamAccs");
			}
			if (FParamsAccessorDataAvaible)
			{
				throw new EAssertionFailed("procedure CreateAndFillParamAccs already called");
			}
			s.ParamCnt = FParams.Count;
			// A buffer of four bytes per parameter, passed as the last argument of CreateAccessor.
			// It is freed in finally whether or not the accessor was created.
			IntPtr PaGC = Marshal.AllocHGlobal(s.ParamCnt * 4);
			// Parameters count as unreadable until RequestAndFreeParamAccs has copied their values
			// back.
			FCanReadParams = false;
			try
			{
				{
					FParamsAccessorData.ExecuteParams.HACCESSOR = 0;
					FParamsAccessorData.ExecuteParams.pData = IntPtr.Zero;
					// One parameter set is sent per execution.
					FParamsAccessorData.ExecuteParams.cParamSets = 1;
					Array.Resize(ref FParamsAccessorData.rgBindings, s.ParamCnt);
					// FillParamBindings must run before the allocation because it computes
					// BindMemorySize from the bindings it fills.
					FillParamBindings(ref s, this, out BindMemorySize);
					FParamsAccessorData.ExecuteParams.pData = Marshal.AllocHGlobal((int)BindMemorySize);
					// The buffer starts zeroed, so any bytes that SaveParamValue does not write
					// read as zero.
					MemUtils.FillChar(FParamsAccessorData.ExecuteParams.pData, (int)BindMemorySize, 0);
					for (I = 0; I <= s.ParamCnt - 1; I++)
					{
						OLEDBAccess.SaveParamValue(FParams[I],
							FParamsAccessorData.rgBindings[I], ref FParamsAccessorData, ref FParamsGC,
							FConnection.DBMSPrimaryVer, FConnection.ProviderPrimaryVer);
					}

					OLEDBAccess.QueryIntf(FICommandText, typeof(IAccessor).TypeHandle, out object tmp);
					FParamsAccessorData.Accessor = (IAccessor)tmp;
					// The bindings array is pinned only for the CreateAccessor call. The handle is
					// freed in finally.
					GCHBinds = GCHandle.Alloc(FParamsAccessorData.rgBindings, GCHandleType.Pinned);
					PtrTmp = Marshal.UnsafeAddrOfPinnedArrayElement(FParamsAccessorData.rgBindings, 0);
					Check(FParamsAccessorData.Accessor.CreateAccessor(OLEDBC.DBACCESSOR_PARAMETERDATA,
						(uint)s.ParamCnt, PtrTmp, BindMemorySize, ref FParamsAccessorData.ExecuteParams.HACCESSOR, PaGC), null);

					FParamsAccessorDataAvaible = true;
				}
			}
			catch (Exception E)
			{
				
				// On any failure, the data buffer and every per-binding pObject allocation are
				// freed, the bindings are emptied and the flag is cleared, so a later call can
				// start over. The exception is then rethrown.
				if (FParamsAccessorData.ExecuteParams.pData != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(FParamsAccessorData.ExecuteParams.pData);
				}

				FParamsAccessorData.ExecuteParams.pData = IntPtr.Zero;

				if (FParamsAccessorData.rgBindings != null && (FParamsAccessorData.rgBindings.Length != 0))
				{
					for (I = 0; I <= s.ParamCnt - 1; I++)
					{
						if (FParamsAccessorData.rgBindings[I].pObject != IntPtr.Zero)
						{
							Marshal.FreeHGlobal(FParamsAccessorData.rgBindings[I].pObject);
						}
					}
					FParamsAccessorData.rgBindings = new DBBINDING[0];
				}

				FParamsAccessorDataAvaible = false;

				throw;
			}
			finally
			{
				Marshal.FreeHGlobal(PaGC);
				if (GCHBinds.IsAllocated)
					GCHBinds.Free();
			}
		}

		/// <summary>
		/// Called after execution and on teardown. It always frees the value handles, but touches
		/// the results only when no rowset is open.
		/// </summary>
		protected internal void RequestParamsIfPossible()
		{
			int I;
			for (I = 0; I <= (FParamsGC != null ? FParamsGC.Length : 0) - 1; I++)
				MemUtils.FreeGCHandle(FParamsGC[I]);

			FParamsGC = new IntPtr[0];

			if (FIUnknown == null)
			{
				// Fetches the next result ahead at most once. If there is none, GetNextResult
				// releases FIMultipleResults, and the check below can then read the parameters in
				// the same call. Example: a procedure returns one rowset and then output values;
				// after the rowset is cleared, the fetch finds nothing and the outputs are read at
				// once.
				if (FIMultipleResults != null && !FNextResultRequested)
				{
					GetNextResult(out FIUnknownNext, out FRowsAffectedNext);
					FNextResultRequested = true;
				}
				if (FIMultipleResults == null && FParams != null && FParams.Count > 0)
					RequestAndFreeParamAccs(this);
			}
		}

		/// <summary>
		/// Calls GetResult until it returns a result set or a status other than S_OK. DB_S_NORESULT
		/// is not passed to Check. When no result set comes back, RowsAffected ends up as the
		/// FRowsAffected field. Example: FRowsAffected is 5, GetResult reports 3 rows and no set,
		/// then DB_S_NORESULT, so the output is 5.
		/// </summary>
		protected internal void GetNextResult(out object ResultSet, out int RowsAffected)
		{
			int OldRowsAffected;
			int Status;
			ResultSet = null;
			RowsAffected = 0;
			try
			{
				do
				{
					OldRowsAffected = FRowsAffected;
					Status = FIMultipleResults.GetResult(null,
						0, OLEDBC.IID_IUnknown, out RowsAffected, out ResultSet);

					// S_OK and DB_S_NORESULT are not checked here. Any other status goes to Check
					// together with the Analyze callback.
					if (Status != (uint)OLEDBC.DB_S_NORESULT)
						Check(Status, new TAnalyzeMethod(Analyze));
					FConnection.OLEDBError(0, Component, null, IntPtr.Zero);

					// When a result set arrives, its own rows-affected count is returned and the
					// loop stops.
					if (ResultSet != null)
					{
						OldRowsAffected = RowsAffected;
						break;
					}

					// A cancel made through BreakExec is reported once as an error through the
					// connection. The flag is cleared first, so a later pass does not report it
					// again.
					if (FWaitForBreak)
					{
						FWaitForBreak = false;
						FConnection.OLEDBError(-2147217842, Component, null, IntPtr.Zero);
					}
				} while (Status == OLEDBC.S_OK);
				RowsAffected = OldRowsAffected;
			}
			finally
			{
				// Whenever no result set was obtained, including after an exception, the
				// multiple-results object is released. This is what lets RequestParamsIfPossible
				// read output parameters afterwards.
				if (ResultSet == null)
					ClearIMultipleResults();
			}
		}

		public TOLEDBCommand()
		{
			FQueryIntCnt = 0;
			FRequestIUnknown = false;
			FParamsAccessorDataAvaible = false;
			// -1 marks the row count as unknown. GetProp 13 reports it as 0.
			FRowsAffected = -1;
			FCursorState = TCursorState.csInactive;
			FBreakExecCS = new TCriticalSection();
		}

		/// <summary>
		/// Tears down in a fixed order: it stops a pending nonblocking execution, drops the
		/// asynchronous and result objects, frees parameter memory and unprepares, which releases
		/// Prepare's interface reference. Any interface reference still counted after that raises
		/// an assertion. Disposed_ makes repeated calls do nothing.
		/// </summary>
		public override void Destroy()
		{
			if (!Disposed_)
			{
				if (FNonBlocking && (FExecutor != null))
					BreakExec();

				FISSAsynchStatus = null;

				ClearIMultipleResults();
				FIUnknownNext = null;
				RequestParamsIfPossible();
				Unprepare();
				if (FQueryIntCnt != 0)
				{
					throw new EAssertionFailed(SysUtils.Format("TOLEDBCommand.Destroy - interfaces not released (%d)",
						new object[] { FQueryIntCnt }));
				}
				FBreakExecCS.Free();
				base.Destroy();
				Disposed_ = true;
			}
		}

		/// <summary>
		/// Takes an interface reference together with ICommandPrepare and keeps it until Unprepare.
		/// If any step fails, the reference is released and the exception rethrown, so the count
		/// stays balanced and FPrepared stays false.
		/// </summary>
		public override void Prepare()
		{
			if (!GetPrepared())
			{
				QueryInterfaces(true);
				try
				{
					FRPCCall = FIsSProc && OLEDBAccess.__UseRPCCallStyle;
					SetCommandProp();
					// Parameter info is sent at prepare time for RPC calls, and for every command
					// unless OLEDBAccess.ParamsInfoOldBehavior is set.
					if (FRPCCall || (!OLEDBAccess.ParamsInfoOldBehavior))
						SetParameterInfo();
					Check(FICommandPrepare.Prepare(0), null);

					base.Prepare();
					FPrepared = true;
				}
				catch (Exception E)
				{
					ReleaseInterfaces();
					throw;
				}
			}
		}

		/// <summary>
		/// Drops the open rowset and frees parameter memory before unpreparing.
		/// ICommandPrepare.Unprepare is skipped for RPC calls.
		/// </summary>
		public override void Unprepare()
		{
			ICommandPrepare ARelease;
			if (GetPrepared())
			{
				FIUnknown = null;
				RequestParamsIfPossible();
				if (FICommandPrepare != null && !FRPCCall)
					Check(FICommandPrepare.Unprepare(), null);

				base.Unprepare();
				FPrepared = false;
				FRPCCall = false;
				// The prepare interface is kept in a local because ReleaseInterfaces may clear the
				// field. The local's COM wrapper is then released explicitly.
				ARelease = FICommandPrepare;
				ReleaseInterfaces();
				if (ARelease != null)
					Marshal.ReleaseComObject(ARelease);
			}
		}

		public override bool GetPrepared()
		{
			return FPrepared;
		}

		/// <summary>
		/// Builds an ODBC call escape in FSQL and returns it. When NeedDescribe is true, the
		/// parameters are first loaded from the procedure-parameters schema. Example: parameters
		/// RETURN_VALUE (pdResult) and A (input) for procedure N give "{:RETURN_VALUE = CALL
		/// &lt;normalized N&gt; (:A)}".
		/// </summary>
		public string CreateProcCall(string Name, [In] bool NeedDescribe,
			[In] bool WideStrings, [In] bool EnableBcd, [In] bool EnableFmtBcd)
		{
			TProcCallFrame s;
			s.Name = Name;
			s.WideStrings = WideStrings;
			s.EnableBcd = EnableBcd;
			s.EnableFmtBcd = EnableFmtBcd;
			string Result;
			int I;
			bool IsFirst;
			string OriginalDatabase;
			string ParamName;
			string FindName;

			if (FConnection == null)
			{
				Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.SConnectionNotDefined), null);
			}

			FConnection.Connect("");
			if (NeedDescribe)
			{
				DescribeParams(ref s, this, false, out OriginalDatabase);
				// If nothing was found and the name carries no database part, names starting with
				// sp_ or xp_, compared case-insensitively on the first three characters, are
				// described again against master.
				if ((FParams.Count == 0) && string.IsNullOrEmpty(OriginalDatabase))
				{
					FindName = s.Name == null ? "" : s.Name.Substring(0, Math.Min(3, s.Name.Length));
					FindName = SysUtils.LowerCase(FindName);
					if (FindName == "sp_" ||
						FindName == "xp_")
						DescribeParams(ref s, this, true, out OriginalDatabase);
				}
			}
			// Pos is 1-based and returns 0 when no ';' is found. Everything from the ';' onward is
			// kept unchanged after the normalized name. Example: "dbo.P;2" becomes "CALL " plus
			// the normalized "dbo.P" followed by ";2", with no trailing space.
			I = Borland.Delphi.Units.System.Pos(";", s.Name);
			if (I==0)
			{
				ParamName = "CALL "+OLEDBAccess.OLEDBTableInfo().NormalizeName(s.Name, '"', '"', false)+" ";
			}
			else
			{
				ParamName = s.Name;
				FindName = s.Name.Substring(I - 1, Math.Min(1024, s.Name.Length - I + 1));
				ParamName = ParamName.Remove(I - 1, Math.Min(1024, ParamName.Length - I + 1));
				ParamName = "CALL "+OLEDBAccess.OLEDBTableInfo().NormalizeName(ParamName, '"', '"', false) + FindName;
		}

			// IsFirst becomes true once the opening parenthesis has been written. Unnamed
			// parameters become "?" and named ones ":name". A pdResult parameter is put in front
			// as "x = " and never goes inside the parentheses.
			IsFirst = false;
			for (I = 0; I <= FParams.Count - 1; I++)
			{
				FindName = FParams[I].GetName();
				if (string.IsNullOrEmpty(FindName))
					FindName = "?";
				else
					FindName = ":"+FindName;

				if (FParams[I].GetParamType() == TParamDirection.pdResult)
					ParamName = FindName + " = " + ParamName;
				else if (IsFirst)
					ParamName = ParamName + ", " + FindName;
				else
				{
					IsFirst = true;
					ParamName = ParamName + "(" + FindName;
				}
			}
			if (IsFirst)
			{
				ParamName = ParamName + ")";
			}
			FSQL = "{"+ParamName+"}";
			Result = FSQL;
			return Result;
		}

		/// <summary>
		/// Does nothing unless the cursor is inactive or prepared. It takes an interface reference
		/// that EndExecute releases: straight away for a synchronous run, or from
		/// DoExecuteTerminate when a nonblocking run finishes on the executor thread.
		/// </summary>
		public override void Execute(int Iters = 1)
		{
			if (FCursorState == TCursorState.csInactive || FCursorState == TCursorState.csPrepared)
			{
				FExecuting = true;
				SetCursorState(TCursorState.csExecuting);
				QueryInterfaces(false);
				try
				{
					InternalExecute(this);
				}
				catch (Exception E)
				{
					// After a failure, EndExecute runs here unless an asynchronous wait is
					// pending. The exception is always rethrown.
					if (!FNonBlocking || FRequestIUnknown || FISSAsynchStatus == null)
						EndExecute(E);
					throw;
				}

				// When execution is still running asynchronously, a thread wrapper is started that
				// runs WaitAsynchCompletion and frees itself on termination. Only one executor may
				// exist at a time.
				if (FNonBlocking && FISSAsynchStatus != null)
				{
					if (FExecutor != null)
					{
						throw new EAssertionFailed("Assertion failure");
					}

					FExecutor = new TOLEDBThreadWrapper(TExecuteThread.MetaTExecuteThread.Instance, true);
					FExecutor.OnException += DoExecuteException;
					FExecutor.OnTerminate += DoExecuteTerminate;
					(FExecutor.FThread as TExecuteThread).FRunMethod = WaitAsynchCompletion;
					FExecutor.FreeOnTerminate = true;

					FExecutor.Resume();
				}

				// The same condition as in the catch: a synchronous run ends here, while an
				// asynchronous one ends in DoExecuteTerminate.
				if (!FNonBlocking || FRequestIUnknown || FISSAsynchStatus == null)
					EndExecute(null);
			}
		}

		public void DoExecuteTerminate(object Sender)
		{
			// Passes on any exception captured by the thread, then clears FExecutor so a later
			// Execute may create a new one.
			EndExecute(FExecutor.FException);
			FExecutor = null;
		}

		public void DoExecuteException(object Sender, Exception E, ref bool Fail)
		{
			// Only EOLEDBError is passed to the connection's DoCommandError, which may change
			// Fail. Other exceptions are left as they are.
			if (E is EOLEDBError)
			{
				FConnection.DoCommandError(E as EOLEDBError, ref Fail);
			}
		}

		/// <summary>
		/// Runs on the executor thread. It waits in 100 ms slices so that a Terminate from
		/// BreakExec is seen between waits. S_OK ends the wait, DB_S_ASYNCHRONOUS keeps waiting,
		/// and any other status goes to the connection's Check.
		/// </summary>
		public void WaitAsynchCompletion()
		{
			if (FISSAsynchStatus != null)
			{
				try
				{
					int status;
					bool AsynchComplete = false;
					while (!((FExecutor.FThread) as TExecuteThread).Terminated)
					{
						status = FISSAsynchStatus.WaitForAsynchCompletion(100);
						switch (status)
						{
							case OLEDBC.S_OK:
								AsynchComplete = true;
								break;
							case OLEDBC.DB_S_ASYNCHRONOUS:
								break;
							default:
								FConnection.Check(status, null, null, IntPtr.Zero);
								break;
						}
						if (AsynchComplete)
							break;
					} 
					// When the loop ended because the thread was terminated, the pending execution
					// is aborted. The asynchronous status is cleared in every case.
					if (!AsynchComplete)
						FISSAsynchStatus.Abort(0, 0);
				}
				finally
				{
					ClearISSAsynchStatus();
				}
			}
		}

		/// <summary>
		/// Frees parameter memory first, reading outputs when no result object remains, and then
		/// releases Execute's interface reference. The cursor becomes executed only if a rowset is
		/// still open. FExecuting is reset even if the after-execute callback throws.
		/// </summary>
		public void EndExecute(Exception E)
		{
			try
			{
				RequestParamsIfPossible();
				ReleaseInterfaces();

				if (FIUnknown == null)
				{
					FCursorState = TCursorState.csInactive;
				}
				else
				{
					FCursorState = TCursorState.csExecuted;
				}
				if (FAfterExecute != null)
					FAfterExecute((E == null));
			}
			finally
			{
				FExecuting = false;
			}
		}

		public override void SetConnection(TCRConnection Value)
		{
			// Runs only when the connection changes. FConnection becomes null if the value is not
			// a TOLEDBConnection.
			if (!Object.Equals(Value, FConnection))
			{
				base.SetConnection(Value);
				FConnection = (Value as TOLEDBConnection);
			}
		}

		public override TCursorState GetCursorState()
		{
			return FCursorState;
		}

		public override void SetCursorState(TCursorState Value)
		{
			FCursorState = Value;
		}

		public override bool GetProp(int Prop, [Borland.Vcl.Variant] ref object Value)
		{
			bool Result = true;
			switch (Prop)
			{
				case 11:
					Value = false;
					break;
				case 13:
					// The unknown marker -1 is reported as 0.
					if (FRowsAffected == -1)
						Value = (sbyte)0;
					else
						Value = FRowsAffected;
					break;
				case 1027:
					Value = FIsSProc;
					break;
				case 1029:
					Value = FCanReadParams;
					break;
				case 1037:
					Value = FNonBlocking;
					break;
				case 1055:
					Value = FDelayedSubsciption;
					break;
				default:
					Result = base.GetProp(Prop, ref Value);
					break;
			}
			return Result;
		}

		/// <summary>
		/// Most properties are only stored here. They take effect at the next SetCommandProp, which
		/// runs in Prepare or in an Execute of an unprepared command, so they must be set before
		/// preparing. Property 11 is accepted and ignored.
		/// </summary>
		public override bool SetProp(int Prop, [In, Borland.Vcl.Variant] object Value)
		{
			bool Result = true;
			switch (Prop)
			{
				case 11:
					break;
				case 1015:
					FCommandTimeout = Convert.ToInt32(Value);
					break;
				case 1027:
					FIsSProc = Convert.ToBoolean(Value);
					break;
				case 1029:
					FCanReadParams = Convert.ToBoolean(Value);
					break;
				case 1033:
					FNotification = Convert.ToBoolean(Value);
					break;
				case 1034:
					FNotificationMessage = Convert.ToString(Value);
					break;
				case 1035:
					FNotificationService = Convert.ToString(Value);
					break;
				case 1036:
					FNotificationTimeout = Convert.ToInt32(Value);
					break;
				case 1037:
					FNonBlocking = Convert.ToBoolean(Value);
					break;
				case 1041:
					SetOutputStream(Value as TStream);
					break;
				case 1042:
					// The encoding is converted from a byte and also passed to an existing stream
					// wrapper.
					FOutputEncoding = (TOLEDBOutputEncoding)Convert.ToByte(Value);
					if (FOLEDBStream != null)
						FOLEDBStream.OutputEncoding = FOutputEncoding;
					break;
				default:
					Result = base.SetProp(Prop, Value);
					break;
			}
			return Result;
		}

		/// <summary>
		/// In nonblocking mode with an executor, the thread is terminated and WaitAsynchCompletion
		/// then aborts the execution. Otherwise Cancel is sent under the critical section if a
		/// command exists, and FWaitForBreak is set in either case.
		/// </summary>
		public void BreakExec()
		{
			if (FNonBlocking && (FExecutor != null))
				FExecutor.Terminate();
			else
			{
				FBreakExecCS.Acquire();
				try
				{
					if (FICommandText != null)
					{
						Check(((ICommand)FICommandText).Cancel(), null);
					}
					FWaitForBreak = true;
				}
				finally
				{
					FBreakExecCS.Release();
				}
			}
		}

		public bool IUnknownIsNull()
		{
			return (FIUnknown == null);
		}

		public bool IUnknownNextIsNull()
		{
			return (FIUnknownNext == null);
		}

		public bool IMultipleResultsIsNull()
		{
			return (FIMultipleResults == null);
		}

		public void ClearIUnknown()
		{
			FIUnknown = null;
		}

		public void ClearIUnknownNext()
		{
			FIUnknownNext = null;
		}

		/// <summary>
		/// The COM wrapper is released explicitly, not left to the garbage collector.
		/// </summary>
		public void ClearIMultipleResults()
		{
			if (FIMultipleResults != null)
				Marshal.ReleaseComObject(FIMultipleResults);
			FIMultipleResults = null;
		}

		public void ClearISSAsynchStatus()
		{
			FISSAsynchStatus = null;
		}

		public override TParamDesc.TParamDescClass GetParamDescType()
		{
			return TOLEDBParamDesc.MetaTOLEDBParamDesc.Instance;
		}

		/// <summary>
		/// Always creates a TOLEDBParamDesc, so GetParam's cast succeeds for parameters added here.
		/// </summary>
		public override TParamDesc AddParam()
		{
			TParamDesc Result = new TOLEDBParamDesc();
			FParams.Add(Result);
			return Result;
		}

		public TOLEDBParamDesc GetParam(int Index)
		{
			return (FParams[Index] as TOLEDBParamDesc);
		}

		[Browsable(false)]
		public new TParamDescs Params
		{
			get
			{
				return base.Params;
			}
			set
			{
				base.FParams = value;
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TReadParamsProc get_ReadParams()
		{
			return FReadParams;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_ReadParams(TReadParamsProc Value)
		{
			FReadParams = Value;
		}

		[Browsable(false)]
		public event TReadParamsProc ReadParams
		{
			// Adding a handler replaces the single stored one; handlers are not chained.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.set_ReadParams(value);
			}
			remove
			{
			}
		}

		[Browsable(false)]
		public new bool Executing
		{
			get
			{
				return base.Executing();
			}
			// The setter writes the base field directly and skips any base-class logic.
			set
			{
				base.FExecuting = value;
			}
		}
		/// <summary>
		/// Forces OLEDBAccess's static constructor to run before any member of this class uses it.
		/// </summary>
		static TOLEDBCommand()
		{
			RuntimeHelpers.RunClassConstructor(typeof(OLEDBAccess).TypeHandle);
		}

		/// <summary>
		/// The pObject of every binding is zeroed first. Array.Resize keeps old elements, so
		/// without this step the cleanup in CreateAndFillParamAccs could free pointers left from an
		/// earlier execution. BindMemorySize starts at zero and grows as each binding is filled
		/// with its 1-based ordinal.
		/// </summary>
		static void FillParamBindings([In] ref TBindFrame s, [In] TOLEDBCommand Self, out uint BindMemorySize)
		{
			DBBINDING[] rgBindings = Self.FParamsAccessorData.rgBindings;
			if (rgBindings == null || rgBindings.Length == 0)
			{
				throw new EAssertionFailed("Assertion failure");
			}
			int I;
			for (I = 0; I <= s.ParamCnt - 1; I++)
				Self.FParamsAccessorData.rgBindings[I].pObject = IntPtr.Zero;
			BindMemorySize = 0;
			for (I = 0; I <= s.ParamCnt - 1; I++)
			{
				OLEDBAccess.FillBindingForParam(I + 1, Self.FParams[I] as TOLEDBParamDesc,
					Self.FConnection, ref Self.FParamsAccessorData.rgBindings[I], ref BindMemorySize, true, false);
			}
		}

		/// <summary>
		/// Asserts that no rowset is open. When no multiple-results object exists, the command is
		/// executed. When one already exists, no execution happens and the call only moves to the
		/// next result.
		/// </summary>
		static void InternalExecute([In] TOLEDBCommand Self)
		{
			if (Self.FIUnknown != null)
				throw new EAssertionFailed("Assertion failure");

			Self.FLastExecWarning = false;
			TExecuteFrame s = new TExecuteFrame();
			if (Self.FIMultipleResults == null)
			{
				object w = ExecuteCommandText(ref s, Self);
				// A result object is only expected when one was requested, when running
				// nonblocking, or when output goes to a stream.
				if (!Self.FRequestIUnknown && !Self.FNonBlocking && !Self.GetUseOutputStream() && w != null)
					throw new EAssertionFailed("Assertion failure");
				if (Self.FRequestIUnknown && w != null)
				{
					if (Self.FRequestMultipleResults)
					{
						OLEDBAccess.QueryIntf(w, typeof(IMultipleResults).TypeHandle, out object tmp);
						Self.FIMultipleResults = (IMultipleResults)tmp;
					}
					else
						Self.FIUnknown = w;

					w = null;
				}
				// An unfinished nonblocking execution must have returned an object. Its
				// ISSAsynchStatus is kept so that WaitAsynchCompletion can poll it.
				if (!Self.FRequestIUnknown && Self.FNonBlocking && !s.AsynchComplete)
				{
					if (w == null)
					{
						throw new EAssertionFailed("Assertion failure");
					}
					
					OLEDBAccess.QueryIntf(w, typeof(ISSAsynchStatus).TypeHandle, out object tmp);
					Self.FISSAsynchStatus = (ISSAsynchStatus)tmp;
				}
			}
			// Hands out the result fetched ahead, if any, together with its row count. Otherwise
			// it fetches the next result now.
			if (Self.FRequestIUnknown && Self.FIMultipleResults != null)
			{
				if (Self.FIUnknownNext == null)
				{
					Self.GetNextResult(out Self.FIUnknown, out Self.FRowsAffected);
				}
				else
				{
					Self.FIUnknown = Self.FIUnknownNext;
					Self.FIUnknownNext = null;
					Self.FRowsAffected = Self.FRowsAffectedNext;
				}
			}
		}

		/// <summary>
		/// Runs the command and returns the provider's result object. Prepared commands already
		/// received their properties in Prepare, so SetCommandProp runs here only for unprepared
		/// ones.
		/// </summary>
		static object ExecuteCommandText([In] ref TExecuteFrame s, [In] TOLEDBCommand Self)
		{
			object Result = null;
			int Status;
			Guid IID;
			IntPtr PParams;
			if (!Self.GetPrepared())
			{
				Self.SetCommandProp();
			}
			// A result object is requested when one is wanted or when running nonblocking.
			// Output-stream mode asks for a sequential stream. Otherwise IID_NULL asks for no
			// result object.
			if (Self.FRequestIUnknown || (Self.FNonBlocking && !Self.FRequestIUnknown))
				IID = OLEDBC.IID_IUnknown;
			else if (Self.GetUseOutputStream())
				IID = OLEDBC.IID_ISequentialStream;
			else
				IID = OLEDBC.IID_NULL;

			Self.FWaitForBreak = false;
			try
			{
				if (Self.FRPCCall)
				{
					// RPC-style calls describe their parameters again before every execution.
					Self.SetParameterInfo();
				}

				if (Self.FParams.Count == 0)
					Status = ((ICommand)Self.FICommandText).Execute(null, IID, IntPtr.Zero,
						out Self.FRowsAffected, out Result);
				else
				{
					Self.CreateAndFillParamAccs();
					// The DBPARAMS struct is copied into unmanaged memory only for the duration of
					// the Execute call.
					PParams = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DBPARAMS)));
					try
					{
						Marshal.StructureToPtr(Self.FParamsAccessorData.ExecuteParams, PParams, false);
						Status = ((ICommand)Self.FICommandText).Execute(null, IID, PParams,
							out Self.FRowsAffected, out Result);
					}
					finally
					{
						Marshal.FreeHGlobal(PParams);
					}
				}
				s.AsynchComplete = true;
				// In nonblocking mode, DB_S_ASYNCHRONOUS marks the run as unfinished and skips
				// Check. Any other status goes to Check with Analyze.
				if (Self.FNonBlocking && Status == (uint)OLEDBC.DB_S_ASYNCHRONOUS)
				{
					s.AsynchComplete = false;
				}
				else
					Self.Check(Status, new TAnalyzeMethod(Self.Analyze));
			}
			catch (Exception E)
			{
				// Error code -2147217871 also unprepares the command. In every failure case the
				// result state is cleared before the exception is rethrown.
				if (E is EOLEDBError && (E as EOLEDBError).ErrorCode == -2147217871)
					Self.Unprepare();
				Result = null;
				Self.FIUnknown = null;
				Self.ClearIMultipleResults();
				Self.FISSAsynchStatus = null;
				throw;
			}
			return Result;
		}

		/// <summary>
		/// Queries the procedure-parameters schema rowset, restricted by database, owner and
		/// procedure name, and fills FParams from it. A name starting with '#' and longer than one
		/// character is looked up in tempdb.
		/// </summary>
		static void DescribeParams([In] ref TProcCallFrame s, [In] TOLEDBCommand Self, [In] bool MasterDatabase,
			out string OriginalDatabase)
		{
			TDescribeFrame ts = new TDescribeFrame();
			ts.MasterDatabase = MasterDatabase;
			string Database;
			string Owner;
			string ProcName;
			SplitProcName(Self, ref ts, out OriginalDatabase, ref s, out Database, out Owner, out ProcName);
			object[] Params = { null, null, null };
			if (ProcName != null && ProcName.Length > 1 && ProcName[0] == '#')
				Params[0] = "tempdb";
			else
				Params[0] = Database;
			Params[1] = Owner;
			Params[2] = ProcName;
			IRowset tmp;
			tmp = (Self.FConnection.GetSchemaRowset(OLEDBC.DBSCHEMA_PROCEDURE_PARAMETERS, Params));

			ts.ParamsMetaInfo = null;
			try
			{
				ts.ParamsMetaInfo = new TOLEDBRecordSet();
				ts.ParamsMetaInfo.SetConnection(Self.FConnection);
				ts.ParamsMetaInfo.SetProp(22, true);
				ts.ParamsMetaInfo.SetIRowset(tmp, false);
				ts.ParamsMetaInfo.Open();
				FillParamsFromMetaInfo(ref s, Self, ref ts);
			}
			finally
			{
				// The schema recordset is closed, unprepared and freed even when reading fails.
				if (ts.ParamsMetaInfo != null)
				{
					ts.ParamsMetaInfo.Close();
					ts.ParamsMetaInfo.UnPrepare();
					ts.ParamsMetaInfo.Free();
				}
			}
		}

		/// <summary>
		/// Replaces FParams with one entry per schema row. Column offsets are looked up by name
		/// once, then each row is decoded from a single reused record buffer.
		/// </summary>
		static void FillParamsFromMetaInfo([In] ref TProcCallFrame s, [In] TOLEDBCommand Self, [In] ref TDescribeFrame ts)
		{
			int FParamNameOffs;
			int FTypeNameOffs;
			int FParamTypeOffs;
			int FHasDefaultOffs;
			int FParamDefaultOffs;
			int FDataTypeOffs;
			int FOctetLenOffs;
			int FMaxLenOffs;
			string ParamName;
			string ADataType;
			ushort RealDataType = 0;
			IntPtr Buf = IntPtr.Zero;
			TParamDesc Param;
			int DataTypeOd;
			TParamDirection ParamType;
			bool IsLongData;
			Self.FParams.Clear();
			FParamNameOffs = GetFieldOffset(ref ts, "PARAMETER_NAME");
			FTypeNameOffs = GetFieldOffset(ref ts, "TYPE_NAME");
			FParamTypeOffs = GetFieldOffset(ref ts, "PARAMETER_TYPE");
			FHasDefaultOffs = GetFieldOffset(ref ts, "PARAMETER_HASDEFAULT");
			FParamDefaultOffs = GetFieldOffset(ref ts, "PARAMETER_DEFAULT");
			FDataTypeOffs = GetFieldOffset(ref ts, "DATA_TYPE");
			FOctetLenOffs = GetFieldOffset(ref ts, "CHARACTER_OCTET_LENGTH");
			FMaxLenOffs = GetFieldOffset(ref ts, "CHARACTER_MAXIMUM_LENGTH");
			ts.ParamsMetaInfo.AllocRecBuf(ref Buf);

			try
			{
				for (; ; )
				{
					ts.ParamsMetaInfo.GetNextRecord(Buf);
					if (ts.ParamsMetaInfo.Eof)
						break;

					// A parameter counts as long data when its octet length is at least
					// Int32.MaxValue - 1.
					IsLongData = Marshal.ReadInt32(Buf, FOctetLenOffs) >= Int32.MaxValue - 1;
					DataTypeOd = Marshal.ReadInt32(Buf, FDataTypeOffs);

					if (OLEDBAccess.ConvertOLEDBTypeToInternalFormat((ushort)DataTypeOd,
						IsLongData, s.EnableBcd, s.EnableFmtBcd, s.WideStrings, s.WideStrings,
						true, ref RealDataType, Self.FConnection.DBMSPrimaryVer))
					{
						ParamType = OLEDBAccess.ConvertOLEDBParamTypeToCR(
							(ushort)Marshal.ReadInt32(Buf, FParamTypeOffs));
						Param = new TOLEDBParamDesc();
						Param.SetParamType(ParamType);
						Self.FParams.Add(Param);
						ADataType = Marshal.PtrToStringUni(IntPtr.Add((IntPtr)Buf, FTypeNameOffs));
						// Internal type 21 is changed to 22 when the server type name is
						// "varbinary".
						if (RealDataType == 21 && ADataType == "varbinary")
							RealDataType = 22;
						Param.SetDataType(RealDataType);
						ParamName = OLEDBAccess.GetParamNameWODog
							(Marshal.PtrToStringUni(IntPtr.Add((IntPtr)Buf, FParamNameOffs)));
						Param.SetName(ParamName);
						// When the schema marks a default, the default text is stored as the
						// parameter's value.
						if (Marshal.ReadInt16(Buf, FHasDefaultOffs) != 0)
						{
							string DefVal = Marshal.PtrToStringUni(IntPtr.Add((IntPtr)Buf, FParamDefaultOffs));
							Param.SetValue(DefVal);
						}
						// Large-data output and input/output parameters are changed to input.
						if (OLEDBAccess.IsLargeDataTypeUsed(Param))
						{
							if (ParamType == TParamDirection.pdOutput || ParamType == TParamDirection.pdInputOutput)
							{
								Param.SetParamType(TParamDirection.pdInput);
							}
						}
						Param.SetSize(Marshal.ReadInt32(Buf, FMaxLenOffs));
					}
					else
					{
						// A type that cannot be converted is reported with its type name and OLE
						// DB code.
						ADataType = Marshal.PtrToStringUni(IntPtr.Add((IntPtr)Buf, FTypeNameOffs));
						Db.DatabaseErrorFmt("Unknown field type \"%s\" (OLE DB code = %Xh)",
							new object[2] { ADataType, DataTypeOd }, null);
					}
				}
			}
			finally
			{
				if (Buf != IntPtr.Zero)
				{
					ts.ParamsMetaInfo.FreeRecBuf(Buf);
				}
			}
		}

		/// <summary>
		/// Searches the fields in order for an exact, case-sensitive name match. A missing field
		/// raises an assertion.
		/// </summary>
		static int GetFieldOffset([In] ref TDescribeFrame ts, [In] string Name)
		{
			int I;
			int J;
			J = ts.ParamsMetaInfo.Fields.Count;
			for (I = 0; I <= J - 1; I++)
			{
				if (ts.ParamsMetaInfo.Fields[I].Name == Name)
				{
					return ts.ParamsMetaInfo.Fields[I].Offset;
				}
			}
			throw new EAssertionFailed("Unknown field name " + Name);
		}

		/// <summary>
		/// Chooses the database in this order: a database part in the name, then the connection's
		/// database, or master when MasterDatabase is set.
		/// </summary>
		static void SplitProcName([In] TOLEDBCommand Self, [In] ref TDescribeFrame ts, out string OriginalDatabase,
			[In] ref TProcCallFrame s, out string Database, out string Owner, out string ProcName)
		{
			OLEDBAccess.UnbracketIfPossible(s.Name, out OriginalDatabase, out Owner, out ProcName);
			if (!string.IsNullOrEmpty(OriginalDatabase))
				Database = OriginalDatabase;
			else if (!ts.MasterDatabase)
				Database = Self.FConnection.FDatabase;
			else
				Database = "master";
		}

		/// <summary>
		/// Requires that no rowset or multiple-results object remains. When accessor data exists,
		/// it releases the accessor, copies output values out of the data buffer before freeing it,
		/// and then frees every per-binding allocation, even after a failure. It then marks the
		/// parameters readable and calls the ReadParams handler.
		/// </summary>
		static void RequestAndFreeParamAccs([In] TOLEDBCommand Self)
		{
			if (Self.FIUnknown != null)
				throw new EAssertionFailed("Before RequestAndFreeParamAccs interface FIUnknown must be released");

			if (Self.FIMultipleResults != null)
				throw new EAssertionFailed("Before RequestAndFreeParamAccs interface FIMultipleResults must be released");

			if (Self.FParamsAccessorDataAvaible)
			{
				int I;
				int ParamCount = Self.FParams.Count;
				try
				{
					if (Self.FConnection != null)
					{
						if (Self.FParamsAccessorData.ExecuteParams.HACCESSOR != 0)
						{
							Self.Check(Self.FParamsAccessorData.Accessor.ReleaseAccessor(
								Self.FParamsAccessorData.ExecuteParams.HACCESSOR, IntPtr.Zero), null);
						}
						Self.FParamsAccessorData.ExecuteParams.HACCESSOR = 0;
						Self.FParamsAccessorData.Accessor = null;

						// Values are read only while a connection is assigned, and before the
						// buffer they live in is freed.
						for (I = 0; I <= ParamCount - 1; I++)
							ReadParamValue(Self, Self.FParams[I], ref Self.FParamsAccessorData.rgBindings[I]);
					}
					if (Self.FParamsAccessorData.ExecuteParams.pData != IntPtr.Zero)
					{
						Marshal.FreeHGlobal(Self.FParamsAccessorData.ExecuteParams.pData);
					}

					Self.FParamsAccessorData.ExecuteParams.pData = IntPtr.Zero;
				}
				finally
				{
					if ((Self.FParamsAccessorData.rgBindings != null) && Self.FParamsAccessorData.rgBindings.Length != 0)
					{
						for (I = 0; I <= ParamCount - 1; I++)
						{
							if (Self.FParamsAccessorData.rgBindings[I].pObject != IntPtr.Zero)
							{
								Marshal.FreeHGlobal(Self.FParamsAccessorData.rgBindings[I].pObject);
							}
						}
						Self.FParamsAccessorData.rgBindings = new DBBINDING[0];
					}
					Self.FParamsAccessorDataAvaible = false;
				}
				Self.FCanReadParams = true;
				if (Self.FReadParams != null && Self.FConnection != null)
					Self.FReadParams();
			}
		}

		/// <summary>
		/// Copies one parameter's value out of the shared data buffer, using the binding's value,
		/// length and status offsets.
		/// </summary>
		static void ReadParamValue([In] TOLEDBCommand Self, TParamDesc ParamDesc, ref DBBINDING pBind)
		{
			byte[] TmpArray;
			DB_NUMERIC DBNumeric;
			IntPtr PtrValue;
			IntPtr PtrLength;
			IntPtr PtrStatus;
			uint Status;
			DBTIMESTAMP DBTimeStamp;
			Borland.Delphi.TDateTime DateTime;
			uint BinLen;
			TSharedObject Obj;
			double dtmp;
			long temp;
			Borland.Delphi.Currency Money;
			TParamDirection ParamType = ParamDesc.GetParamType();
			// Only pdUnknown and directions whose enum value lies from pdOutput to pdResult are
			// read. Input parameters keep their values.
			if (ParamType != TParamDirection.pdUnknown && (ParamType < TParamDirection.pdOutput || ParamType > TParamDirection.pdResult))
				return;

			if (ParamDesc.GetParamType() == TParamDirection.pdUnknown)
			{
				ushort TmpSubType = (ushort)ParamDesc.GetDataType();
				// A pdUnknown parameter with type code 13, 14, 30 or 100 is skipped.
				if (TmpSubType >= 13 &&
					(TmpSubType < 15 || TmpSubType == 30 || TmpSubType == 100))
				{
					return;
				}
			}
				PtrValue = (IntPtr)((ulong)(((long)Self.FParamsAccessorData.ExecuteParams.pData)
					+ pBind.obValue));
			PtrLength = (IntPtr)((ulong)(((long)Self.FParamsAccessorData.ExecuteParams.pData)
				+ pBind.obLength));
			PtrStatus = (IntPtr)((ulong)(((long)Self.FParamsAccessorData.ExecuteParams.pData)
				+ pBind.obStatus));
			Status = (uint)Marshal.ReadInt32(PtrStatus);
			// For output large objects the parameter's object is saved and restored around
			// SetNull.
			if (OLEDBAccess.IsOutputLOB(ParamDesc, Self.FConnection.DBMSPrimaryVer,
				Self.FConnection.ProviderPrimaryVer))
			{
				Obj = ParamDesc.GetObject();
				try
				{
					ParamDesc.SetNull((Status == OLEDBC.DBSTATUS_S_ISNULL ||
						Status == 8));
				}
				finally
				{
					ParamDesc.SetObject(Obj);
				}
			}
			else
			{
				ParamDesc.SetNull((Status == OLEDBC.DBSTATUS_S_ISNULL ||
					Status == 8));
			}
			if (ParamDesc.GetNull())
			{
				// A null value also rewrites the binding status, so the status in the buffer reads
				// as null from then on.
				Marshal.WriteInt32(PtrStatus, (int)OLEDBC.DBSTATUS_S_ISNULL);
				return;
			}

			switch (ParamDesc.GetDataType())
			{
				case 0:
					ParamDesc.SetValue(MemUtils.GetOleVariant(PtrValue));
					break;
				case 1:
					ParamDesc.SetValue(Marshal.PtrToStringAnsi(PtrValue));
					break;
				case 2:
					ParamDesc.SetValue(Marshal.ReadByte(PtrValue));
					break;
				case 3:
					ParamDesc.SetValue((short)Marshal.ReadInt16(PtrValue));
					break;
				case 4:
					ParamDesc.SetValue((int)Marshal.ReadInt32(PtrValue));
					break;
				case 5:
					ParamDesc.SetValue(BitConverter.Int64BitsToDouble(Marshal.ReadInt64(PtrValue)));
					break;
				case 6:
					ParamDesc.SetValue((Borland.Delphi.TDateTime)BitConverter.Int64BitsToDouble(Marshal.ReadInt64(PtrValue)));
					break;
				case 7:
				case 8:
					DBTimeStamp = (DBTIMESTAMP)Marshal.PtrToStructure(PtrValue, typeof(DBTIMESTAMP));
					// The timestamp fraction is divided by 1,000,000 to get milliseconds. Example:
					// a fraction of 123456789 gives 123 ms.
					DateTime = DateUtils.EncodeDateTime((ushort)DBTimeStamp.year,
						(ushort)DBTimeStamp.month, (ushort)DBTimeStamp.day, (ushort)DBTimeStamp.hour,
						(ushort)DBTimeStamp.minute, (ushort)DBTimeStamp.second,
						(ushort)(DBTimeStamp.fraction / 1000000));
					ParamDesc.SetValue(DateTime);
					break;
				case 9:
					ParamDesc.SetValue((ushort)Marshal.ReadInt16(PtrValue));
					break;
				case 10:
					ParamDesc.SetValue((Marshal.ReadInt16(PtrValue) != 0));
					break;
				case 11:
					ParamDesc.SetValue((long)Marshal.ReadInt64(PtrValue));
					break;
				case 12:
					ParamDesc.SetValue(BitConverter.Int64BitsToDouble(Marshal.ReadInt64(PtrValue)));
					break;
				case 14:
				case 30:
					Obj = ParamDesc.GetObject();
					if (Obj == null)
						throw new EAssertionFailed("Assertion failure");
					(Obj as TBlob).Clear();
					OLEDBAccess.ConvertStreamToBlob(PtrValue, 0, Obj as TBlob, false);
					break;
				case 19:
					ParamDesc.SetValue(MemUtils.GetOleVariant(PtrValue));
					break;
				case 21:
				case 22:
					// Exactly the reported number of bytes is copied. A zero length leaves the
					// parameter value unchanged.
					BinLen = (uint)Marshal.ReadInt32(PtrLength);
					if (BinLen > 0)
					{
						TmpArray = new byte[BinLen];
						Marshal.Copy(PtrValue, TmpArray, 0, (int)BinLen);
						ParamDesc.Value = TmpArray;
					}
					break;
				case 25:
					ParamDesc.SetValue(Marshal.PtrToStringUni(PtrValue));
					break;
				case 27:
					// The 64-bit value is scaled down by 10000. Example: 123450000 becomes 12345.
					temp = Marshal.ReadInt64(PtrValue);
					dtmp = (Double)temp;
					dtmp = dtmp / 10000.0;
					Money = (Borland.Delphi.Currency)dtmp;
					ParamDesc.SetValue(Money);
					break;
				case 28:
					// Providers other than Compact deliver this type as an ANSI string. Compact
					// delivers a DB_NUMERIC that is converted to an FMTBcd variant.
					if (Self.FConnection.FProvider != TOLEDBProvider.prCompact)
					{
						ParamDesc.SetValue(Marshal.PtrToStringAnsi(PtrValue));
					}
					else
					{
						DBNumeric = (DB_NUMERIC)Marshal.PtrToStructure(PtrValue, typeof(DB_NUMERIC));
						DBNumeric.ec();
						ParamDesc.SetValue(FMTBcd.VarFMTBcdCreate(OLEDBAccess.DBNumericToBCD(DBNumeric)));
					}
					break;
				case 29:
					ParamDesc.SetValue(SysUtils.GUIDToString
						((System.Guid)Marshal.PtrToStructure(PtrValue, typeof(System.Guid))));
					break;
				default:
					// Any other data type raises an assertion that names the parameter.
					throw new EAssertionFailed(SysUtils.Format(
						"ParamDesc - %s, Unknown DataType = %d", new object[] { ParamDesc.GetName(),
						ParamDesc.GetDataType() }));
			}
		}


	}
}
