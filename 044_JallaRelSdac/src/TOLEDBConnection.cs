/*
 * Opens and runs a SQL Server or SQL Server Compact connection through OLE DB COM interfaces.
 * Connect creates the provider object, pushes the stored settings into initialization property
 * sets and calls Initialize; for Compact, an E_FAIL from Initialize leads to creating the database
 * file and trying once more. It then opens a session, applies session properties and obtains the
 * local-transaction interface, and Disconnect uninitializes and releases all of these. Settings
 * live in fields filled by the constructor and SetProp, and most reach the provider only at
 * connect time. Every HRESULT goes through Check, which routes failures to OLEDBError; that method
 * builds an exception from the provider's error records, or passes informational messages to
 * OnInfoMessage.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Text;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using static JallaRel.Sdac.Units.OLEDBAccess;
using OLEDBC = JallaRel.Sdac.Units.OLEDBC;
using OLEDBIntf = JallaRel.Sdac.Units.OLEDBIntf;
using MemUtils = JallaRel.Dac.Units.MemUtils;
using Variants = Borland.Vcl.Units.Variants;
using Windows = Borland.Vcl.Units.Windows;
using SysUtils = Borland.Vcl.Units.SysUtils;
using ActiveX = Borland.Vcl.Units.ActiveX;
using Db = Borland.Vcl.Units.Db;

namespace JallaRel.Sdac
{
	[TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public partial class TOLEDBConnection : TCRConnection
	{
		/// <summary>
		/// Named HRESULT and flag values compared against or passed to the COM and OLE DB calls
		/// below.
		/// </summary>
		private const int CLSCTX_INPROC_SERVER = 1;
		private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);
		private const int E_FAIL = unchecked((int)0x80004005);
		private const int CO_E_NOTINITIALIZED = unchecked((int)0x800401F0);
		private const int DB_S_ERRORSOCCURRED = 0x00040EDA;
		private const int ISOLATIONLEVEL_READCOMMITTED = 0x00001000;
		private const int ISOLATIONLEVEL_SERIALIZABLE = 0x00100000;

		/// <summary>
		/// Holds the session property set in one slot, so that SetSessionProperties can pass it by
		/// ref to SetCompactSessionProperties.
		/// </summary>
		private struct SessionPropertiesLocals
		{
			public TOLEDBPropertiesSet OLEDBProperties;
		}

		/// <summary>
		/// COM interfaces obtained in Connect or SetIDBCreateSession, released and set to null by
		/// ReleaseInterfaces.
		/// </summary>
		protected internal IDBInitialize FIDBInitialize;
		protected internal IDBProperties FIDBProperties;
		protected internal IDBCreateSession FIDBCreateSession;
		protected internal ISessionProperties FISessionProperties;
		protected internal ITransactionLocal FITransactionLocal;
		/// <summary>
		/// Obtained only by Enlist and used by UnEnlist to leave the distributed transaction.
		/// </summary>
		protected internal ITransactionJoin FITransactionJoin;
		/// <summary>
		/// Created lazily by ExecSQL and reused for every statement it runs; freed in Destroy.
		/// </summary>
		protected internal TCRCommand FCommand;
		protected internal string FDatabase;
		protected internal TIsolationLevel FIsolationLevel;
		protected internal TMSAuthentication FAuthentication;
		protected internal TOLEDBProvider FProvider;
		protected internal int FConnectionTimeout;
		protected internal bool FQuotedIdentifier;
		protected internal string FLanguage;
		protected internal bool FAutoTranslate;
		protected internal bool FEncrypt;
		protected internal bool FPersistSecurityInfo;
		protected internal string FNetworkLibrary;
		protected internal int FPacketSize;
		protected internal string FApplicationName;
		protected internal string FWorkstationID;
		protected internal string FInitialFileName;
		protected internal string FFailoverPartner;
		protected internal bool FMultipleActiveResultSets;
		protected internal bool FTrustServerCertificate;
		protected internal string FOldPassword;
		protected internal int FMaxDatabaseSize;
		protected internal int FMaxBufferSize;
		protected internal string FTempFileDirectory;
		protected internal int FTempFileMaxSize;
		protected internal int FDefaultLockEscalation;
		protected internal int FDefaultLockTimeout;
		protected internal int FAutoShrinkThreshold;
		protected internal int FFlushInterval;
		protected internal TCompactCommitMode FTransactionCommitMode;
		protected internal int FLockTimeout;
		protected internal int FLockEscalation;
		protected internal TMSInitMode FInitMode;
		protected internal string FDBMSName;
		protected internal string FDBMSVer;
		protected internal int FDBMSPrimaryVer;
		protected internal string FProviderFriendlyName;
		protected internal string FProviderVer;
		protected internal int FProviderPrimaryVer;
		/// <summary>
		/// Set by CreateProviderInstance to the class that was actually created;
		/// SetConnectionProperties compares it against the Native Client class.
		/// </summary>
		protected internal Guid FProviderId;
		/// <summary>
		/// Both objects are freed and set to null on Disconnect.
		/// </summary>
		protected internal TFieldDescs FColumnsRowsetFieldDescs;
		protected internal TOLEDBRecordSet FColumnsMetaInfo;
		protected internal int FFldCatalogNameIdx;
		protected internal int FFldSchemaNameIdx;
		protected internal int FFldTableNameIdx;
		protected internal int FFldColumnNameIdx;
		protected internal int FFldFieldNameIdx;
		protected internal int FFldActualFieldNameIdx;
		protected internal int FFldPrecisionIdx;
		protected internal int FFldScaleIdx;
		protected internal int FFldGuidIdx;
		protected internal int FFldColumnNumberIdx;
		protected internal int FFldIsAutoIncIdx;
		protected internal int FFldTypeIdx;
		protected internal int FFldFlagsIdx;
		protected internal int FFldColumnSizeIdx;
		protected internal int FFldComputeModeIdx;
		protected internal int FFldXMLSchemaCollCatalogNameIdx;
		protected internal int FFldXMLSchemaCollSchemaNameIdx;
		protected internal int FFldXMLSchemaCollNameIdx;
		protected internal int FFldAssemblyTypenameIdx;
		protected internal int FFldUDTNameIdx;
		protected internal int FFldUDTSchemanameIdx;
		protected internal int FFldUDTCatalognameIdx;
		/// <summary>
		/// Single handler slot behind the OnInfoMessage event; OLEDBError calls it when it is given
		/// status 0 and a handler is set.
		/// </summary>
		protected internal TMSInfoMessageProc FOnInfoMessage;

		/// <summary>
		/// Tries each class id in order and stops at the first one whose CoCreateInstance result is
		/// anything other than REGDB_E_CLASSNOTREG. For example, with Native Client then SQLOLEDB,
		/// an unregistered Native Client falls through to SQLOLEDB. The returned HRESULT is that of
		/// the last attempt.
		/// </summary>
		[return: Borland.Vcl.HRESULT]
		private static int CreateProviderInstance([In] TOLEDBConnection Self, [In] params Guid[] clsid)
		{
			int result = 0;
			// With no ids, the method returns 0 and leaves FIDBInitialize and FProviderId
			// untouched.
			int Count = clsid != null ? clsid.Length : 0;
			for (int i = 0; i < Count; i++)
			{
				int HR = ActiveX.CoCreateInstance(
					clsid[i],
					null,
					CLSCTX_INPROC_SERVER,
					OLEDBC.IID_IDBInitialize,
					out object Instance);
				// Overwritten on every attempt, so after the loop it holds whatever the last
				// attempt returned.
				Self.FIDBInitialize = Instance as IDBInitialize;
				result = HR;
				// A registered provider that fails in another way still ends the loop, and its
				// failure code is returned for Connect to check.
				if (result != REGDB_E_CLASSNOTREG)
				{
					Self.FProviderId = clsid[i];
					break;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Compact init settings go in two property sets applied one after the other: the standard
		/// init set carrying the database file and open mode, and the Compact-specific set.
		/// </summary>
		private static void SetCompactConnectionProperties([In] TOLEDBConnection Self)
		{
			TOLEDBPropertiesSet Properties = default;
			TOLEDBPropertiesSet PropertiesSSCE = default;
			Properties = new TOLEDBPropertiesSet(Self, OLEDBC.DBPROPSET_DBINIT);
			try
			{
				Properties.AddPropStr(59, Self.FDatabase, true);
				// Read-write mode adds no property; each other mode adds property 63 with its own
				// value.
				if (Self.FInitMode != TMSInitMode.imReadWrite)
				{
					switch (Self.FInitMode)
					{
						case TMSInitMode.imReadOnly:
							Properties.AddPropInt(63, 1);
							break;
						case TMSInitMode.imReadWrite:
							Properties.AddPropInt(63, 3);
							break;
						case TMSInitMode.imExclusive:
							Properties.AddPropInt(63, 12);
							break;
						case TMSInitMode.imShareRead:
							Properties.AddPropInt(63, 4);
							break;
						default:
							System.Diagnostics.Debug.Assert(false);
                            break;
					}
				}
				// A failure here is tagged with a database-file message before it is rethrown.
				try
				{
					Properties.SetProperties(Self.FIDBProperties);
				}
				catch (Exception E)
				{
					Exception D = E;
					string Msg = "Wrong Database file";
					object[] Args = new object[] { };
					AddInfoToErr(ref D, Msg, Args);
					throw D;
				}
			}
			finally
			{
				Properties.Free();
			}
			PropertiesSSCE = new TOLEDBPropertiesSet(Self, OLEDBC.DBPROPSET_SSCE_DBINIT);
			try
			{
				// Each Compact setting is sent only when it differs from the value the constructor
				// assigns (128, 640, 128, 100, 2000, 60, 10). If a constructor default changes,
				// the matching comparison here has to change with it.
				if (!string.IsNullOrEmpty(Self.FPassword)) PropertiesSSCE.AddPropStr(0x1FB, Self.FPassword, false);
				if (Self.FMaxDatabaseSize != 128) PropertiesSSCE.AddPropInt(0x20B, Self.FMaxDatabaseSize);
				if (Self.FMaxBufferSize != 640) PropertiesSSCE.AddPropInt(0x1FA, Self.FMaxBufferSize);
				if (!string.IsNullOrEmpty(Self.FTempFileDirectory)) PropertiesSSCE.AddPropStr(0x1FE, Self.FTempFileDirectory, false);
				if (Self.FTempFileMaxSize != 128) PropertiesSSCE.AddPropInt(0x20E, Self.FTempFileMaxSize);
				if (Self.FDefaultLockEscalation != 100) PropertiesSSCE.AddPropInt(0x1FD, Self.FDefaultLockEscalation);
				if (Self.FDefaultLockTimeout != 2000) PropertiesSSCE.AddPropInt(0x1FF, Self.FDefaultLockTimeout);
				if (Self.FAutoShrinkThreshold != 60) PropertiesSSCE.AddPropInt(0x202, Self.FAutoShrinkThreshold);
				if (Self.FFlushInterval != 10) PropertiesSSCE.AddPropInt(0x206, Self.FFlushInterval);
				PropertiesSSCE.SetProperties(Self.FIDBProperties);
			}
			finally
			{
				PropertiesSSCE.Free();
			}
		}
		
		/// <summary>
		/// Compact sessions get the Compact session set. Every other provider gets only the
		/// isolation level, converted to its OLE DB value.
		/// </summary>
		private static void SetSessionProperties([In] TOLEDBConnection Self)
		{
			SessionPropertiesLocals V = default;
			if (Self.FProvider == TOLEDBProvider.prCompact)
				SetCompactSessionProperties(Self, ref V);
			else
			{
				V.OLEDBProperties = new TOLEDBPropertiesSet(Self, OLEDBC.DBPROPSET_SESSION);
				try
				{
					V.OLEDBProperties.AddPropInt(190, ConvertIsolationLevelToOLEDBIsoLevel(Self.FIsolationLevel));
					V.OLEDBProperties.SetProperties(Self.FISessionProperties);
				}
				finally
				{
					V.OLEDBProperties.Free();
				}
			}
		}
		
		/// <summary>
		/// Lock timeout and escalation are sent only when they differ from their constructor
		/// defaults of 2000 and 100. The commit mode is always sent, as 0 for asynchronous and 1
		/// for synchronous.
		/// </summary>
		private static void SetCompactSessionProperties([In] TOLEDBConnection Self, [In] ref SessionPropertiesLocals V1)
		{
			V1.OLEDBProperties = new TOLEDBPropertiesSet(Self, OLEDBC.DBPROPSET_SSCE_SESSION);
			try
			{
				if (Self.FLockTimeout != 2000) V1.OLEDBProperties.AddPropInt(0x201, Self.FLockTimeout);
				if (Self.FLockEscalation != 100) V1.OLEDBProperties.AddPropInt(0x20C, Self.FLockEscalation);
				switch (Self.FTransactionCommitMode)
				{
					case TCompactCommitMode.cmAsynchCommit:
						V1.OLEDBProperties.AddPropInt(0x200, 0);
						break;
					case TCompactCommitMode.cmSynchCommit:
						V1.OLEDBProperties.AddPropInt(0x200, 1);
						break;
					default:
						System.Diagnostics.Debug.Assert(false);
                        break;
				}
				V1.OLEDBProperties.SetProperties(Self.FISessionProperties);
			}
			finally
			{
				V1.OLEDBProperties.Free();
			}
		}
		
		/// <summary>
		/// Called after Initialize. For non-Compact providers it sets one boolean data source
		/// property, 237, to true; Compact gets nothing here.
		/// </summary>
		private static void SetDataSourceProperties([In] TOLEDBConnection Self)
		{
			TOLEDBPropertiesSet Properties = default;
			if (Self.FProvider != TOLEDBProvider.prCompact)
			{
				Properties = new TOLEDBPropertiesSet(Self, OLEDBC.DBPROPSET_DATASOURCE);
				try
				{
					Properties.AddPropBool(237, true, false);
					Properties.SetProperties(Self.FIDBProperties);
				}
				finally
				{
					Properties.Free();
				}
			}
		}
		
		/// <summary>
		/// Copies the native structure at Err into a managed value; the caller still owns and frees
		/// the native memory.
		/// </summary>
		private static SSERRORINFO GetSSErrorInfo(IntPtr Err)
		{
			return (SSERRORINFO)Marshal.PtrToStructure(Err, typeof(SSERRORINFO));
		}
		
		/// <summary>
		/// Releases every interface that is held, then clears the fields so that later null checks
		/// see the connection as closed.
		/// </summary>
		protected internal void ReleaseInterfaces()
		{
			if (FISessionProperties != null)
			    Marshal.ReleaseComObject(FISessionProperties);
			if (FITransactionLocal != null)
			    Marshal.ReleaseComObject(FITransactionLocal);
			if (FIDBInitialize != null)
			    Marshal.ReleaseComObject(FIDBInitialize);
			if (FIDBProperties != null)
			    Marshal.ReleaseComObject(FIDBProperties);
			if (FIDBCreateSession != null)
			    Marshal.ReleaseComObject(FIDBCreateSession);
			FISessionProperties = null;
			FITransactionLocal = null;
			FIDBInitialize = null;
			FIDBProperties = null;
			FIDBCreateSession = null;
		}

		/// <summary>
		/// Returns a schema rowset for the given schema GUID through IDBSchemaRowset on the current
		/// session. The restrictions are marshalled into an unmanaged array of OLE VARIANTs for the
		/// call.
		/// </summary>
		protected internal IRowset GetSchemaRowset([In] Guid Schema, object[] rgRestrictions)
		{
			const int varOleStr = 8;
			IRowset result = default;
			int Count = rgRestrictions != null ? rgRestrictions.Length : 0;
			for (int i = 0; i < Count; i++)
			{
				// Empty string restrictions are replaced with Null in the caller's own array, so
				// they do not restrict. For example, ["", "dbo"] becomes [Null, "dbo"].
				if (Variants.VarType(rgRestrictions[i]) == varOleStr && string.IsNullOrEmpty(Convert.ToString(rgRestrictions[i])))
				{
					rgRestrictions[i] = Variants.Null();
				}
			}
			ISessionProperties SessionProps = this.SessionProperties;
			QueryIntf(SessionProps, typeof(IDBSchemaRowset).TypeHandle, out object SchemaRowsetObj);
			IDBSchemaRowset IDBSchemaLocal = SchemaRowsetObj as IDBSchemaRowset;
			object ppRowSet = null;
			// Each VARIANT slot is 16 bytes, so three restrictions take 48 bytes. Zero
			// restrictions allocate an empty block and pass a count of 0.
			int mSize = 16 * Count;
			IntPtr mRestrict = Marshal.AllocHGlobal(mSize);
			try
			{
				// Zero-filling makes each slot an empty variant, so the cleanup loop can clear
				// every slot even if marshalling stopped partway.
				MemUtils.FillChar(mRestrict, mSize, 0);
				for (int i = 0; i < Count; i++)
				{
					MemUtils.SetOleVariant(new IntPtr((int)mRestrict + 16 * i), rgRestrictions[i]);
				}
				Check(IDBSchemaLocal.GetRowset(
					null,
					Schema,
					(uint)Count,
					mRestrict,
					OLEDBC.IID_IRowset,
					0,
					IntPtr.Zero,
					out ppRowSet), Component, null, IntPtr.Zero);
			}
			finally
			{
				// Clears each variant to release any strings copied into it, then frees the block.
				// This runs whether or not GetRowset succeeded.
				for (int i = 0; i < Count; i++)
				{
					MemUtils.OleVarClear(new IntPtr((int)mRestrict + 16 * i));
				}
				Marshal.FreeHGlobal(mRestrict);
			}
			result = ppRowSet as IRowset;
			ppRowSet = null;
			return result;
		}
		
		/// <summary>
		/// Builds the provider init properties from the stored settings. Compact is handled by
		/// SetCompactConnectionProperties. All other providers get a standard init set, a SQL
		/// Server init set, and then separate sets for encryption, network library and packet size.
		/// </summary>
		protected internal void SetConnectionProperties()
		{
			if (FProvider == TOLEDBProvider.prCompact)
			    SetCompactConnectionProperties(this);
			else
			{
				TOLEDBPropertiesSet Properties = new TOLEDBPropertiesSet(this, OLEDBC.DBPROPSET_DBINIT);
				try
				{
					// An empty server name is sent as "(local)".
					if (!string.IsNullOrEmpty(FServer))
						Properties.AddPropStr(59, FServer, false);
					else Properties.AddPropStr(59, "(local)", false);
					Properties.AddPropStr(233, FDatabase, false);
					Properties.AddPropInt(66, FConnectionTimeout);
					switch (FAuthentication)
					{
						case TMSAuthentication.auWindows:
							Properties.AddPropStr(7, "", false);
							break;
						// Server authentication with both user name and password empty logs in as
						// "sa" with no password property. Otherwise both values are sent as they
						// are, even if one of them is empty.
						case TMSAuthentication.auServer:
							if (string.IsNullOrEmpty(FUsername) && string.IsNullOrEmpty(FPassword))
								Properties.AddPropStr(12, "sa", false);
							else
							{
								Properties.AddPropStr(12, FUsername, false);
								Properties.AddPropStr(9, FPassword, false);
							}
							break;
					}
					// The persist-security flag is sent only when it is true.
					if (FPersistSecurityInfo)
					    Properties.AddPropBool(11, FPersistSecurityInfo, false);
					Properties.AddPropSmallInt(64, 4);
					Properties.AddPropInt(60, 0);
					Properties.SetProperties(FIDBProperties);
				}
				finally
				{
					Properties.Free();
				}
				TOLEDBPropertiesSet PropertiesSQLSrv = new TOLEDBPropertiesSet(this, OLEDBC.DBPROPSET_SQLSERVERDBINIT);
				try
				{
					if (!string.IsNullOrEmpty(FWorkstationID))
						PropertiesSQLSrv.AddPropStr(0xB, FWorkstationID, false);
					if (!string.IsNullOrEmpty(FApplicationName))
						PropertiesSQLSrv.AddPropStr(0xA, FApplicationName, false);
					else
					{
						// With no application name set, the file name of the running executable is
						// sent instead. GetModuleFileName with a null module handle returns the
						// process image path, written into a 360-character buffer.
						StringBuilder ModuleName = new StringBuilder(360);
						string FileName;
						try
						{
							uint mSize = 360;
							Windows.GetModuleFileName(IntPtr.Zero, ModuleName, mSize);
							FileName = SysUtils.ExtractFileName(ModuleName.ToString());
						}
						finally
						{
							TObjectHelper.Free(ModuleName);
						}
						PropertiesSQLSrv.AddPropStr(0xA, FileName, false);
					}
					if (!string.IsNullOrEmpty(FLanguage))
						PropertiesSQLSrv.AddPropStr(4, FLanguage, true);
					PropertiesSQLSrv.AddPropBool(8, FAutoTranslate, true);
					// The MARS, trust-certificate and old-password options are sent only when
					// FProviderId matches Native Client. With any other provider, a non-empty old
					// password raises an exception before the set is applied.
					if (SysUtils.GUIDToString(FProviderId) == SysUtils.GUIDToString(OLEDBC.CLSID_SQLNCLI))
					{
						if (FMultipleActiveResultSets)
						    PropertiesSQLSrv.AddPropBool(0x10, FMultipleActiveResultSets, false);
						if (FTrustServerCertificate)
						    PropertiesSQLSrv.AddPropBool(0x15, FTrustServerCertificate, false);
						if (!string.IsNullOrEmpty(FOldPassword))
						    PropertiesSQLSrv.AddPropStr(0x13, FOldPassword, false);
					}
					else if (!string.IsNullOrEmpty(FOldPassword))
						throw new Exception("Provider must be SQL Native Client for changing password");
					if (!string.IsNullOrEmpty(FInitialFileName))
						PropertiesSQLSrv.AddPropStr(0xC, FInitialFileName, false);
					if (!string.IsNullOrEmpty(FFailoverPartner))
						PropertiesSQLSrv.AddPropStr(0x12, FFailoverPartner, false);
					PropertiesSQLSrv.SetProperties(FIDBProperties);
				}
				finally
				{
					PropertiesSQLSrv.Free();
				}
				// Encryption, network library and packet size each go in their own property set.
				// That way a rejected value raises an error tagged with the name of that setting.
				if (FEncrypt)
				{
					TOLEDBPropertiesSet PropertiesEncrypt = new TOLEDBPropertiesSet(this, OLEDBC.DBPROPSET_SQLSERVERDBINIT);
					try
					{
						PropertiesEncrypt.AddPropBool(13, FEncrypt, false);
						try
						{
							PropertiesEncrypt.SetProperties(FIDBProperties);
						}
						catch (Exception G)
						{
							Exception E = G;
							string Msg = "Wrong Encrypt value";
							object[] Args = new object[] { };
							AddInfoToErr(ref E, Msg, Args);
							throw E;
						}
					}
					finally
					{
						PropertiesEncrypt.Free();
					}
				}
				if (!string.IsNullOrEmpty(FNetworkLibrary))
				{
					TOLEDBPropertiesSet PropertiesNetworkLibrary = new TOLEDBPropertiesSet(this, OLEDBC.DBPROPSET_SQLSERVERDBINIT);
					try
					{
						PropertiesNetworkLibrary.AddPropStr(0x6, FNetworkLibrary, true);
						try
						{
							PropertiesNetworkLibrary.SetProperties(FIDBProperties);
						}
						catch (Exception H)
						{
							Exception E = H;
							string Msg = "Wrong NetworkLibrary value";
							object[] Args = new object[] { };
							AddInfoToErr(ref E, Msg, Args);
							throw E;
						}
					}
					finally
					{
						PropertiesNetworkLibrary.Free();
					}
				}
				{
					// The packet size is always sent, using the constructor default of 4096 when
					// it has not been changed.
					TOLEDBPropertiesSet PropertiesPacketSize = new TOLEDBPropertiesSet(this, OLEDBC.DBPROPSET_SQLSERVERDBINIT);
					try
					{
						PropertiesPacketSize.AddPropInt(0x9, FPacketSize);
						try
						{
							PropertiesPacketSize.SetProperties(FIDBProperties);
						}
						catch (Exception I)
						{
							Exception E = I;
							string Msg = "Wrong PacketSize value";
							object[] Args = new object[] { };
							AddInfoToErr(ref E, Msg, Args);
							throw E;
						}
					}
					finally
					{
						PropertiesPacketSize.Free();
					}
				}
			}
		}
		
		/// <summary>
		/// The flag is always stored. When connected, the matching SET statement runs at once
		/// through ExecSQL. Before connecting, Connect applies the value afterwards, and only when
		/// it is false.
		/// </summary>
		protected internal void SetQuotedIdentifier([In] bool Value)
		{
			FQuotedIdentifier = Value;
			if (FConnected)
			{
				if (Value)
				    ExecSQL("SET QUOTED_IDENTIFIER ON");
				else
				    ExecSQL("SET QUOTED_IDENTIFIER OFF");
			}
		}
		
		/// <summary>
		/// Empties Dest, then adds a new TOLEDBFieldDesc for each Source entry, copying layout,
		/// type and flag members. Source entries are cast to TOLEDBFieldDesc, so other types would
		/// leave SourceField null.
		/// </summary>
		protected internal static void AssignFieldDescs(TOLEDBConnectionClass Self, TFieldDescs Source, TFieldDescs Dest)
		{
			Dest.Clear();
			for (int i = 0; i < Source.Count; i++)
			{
				TOLEDBFieldDesc SourceField = Source[i] as TOLEDBFieldDesc;
				TOLEDBFieldDesc DestField = new TOLEDBFieldDesc();
				Dest.Add(DestField);
				DestField.Name = SourceField.Name;
				DestField.ActualName = SourceField.ActualName;
				DestField.DataType = SourceField.DataType;
				DestField.SubDataType = SourceField.SubDataType;
				DestField.Length = SourceField.Length;
				DestField.Scale = SourceField.Scale;
				DestField.FieldNo = SourceField.FieldNo;
				DestField.ActualFieldNo = SourceField.ActualFieldNo;
				DestField.Size = SourceField.Size;
				DestField.Offset = SourceField.Offset;
				DestField.DataOffset = SourceField.DataOffset;
				DestField.Required = SourceField.Required;
				DestField.ReadOnly = SourceField.ReadOnly;
				DestField.IsKey = SourceField.IsKey;
				DestField.Fixed = SourceField.Fixed;
				DestField.Hidden = SourceField.Hidden;
			}
		}
		
		/// <summary>
		/// Defers to the base handler. OLEDBError depends on it to clear Fail when an error should
		/// not be raised.
		/// </summary>
		protected override void DoError(Exception E, ref bool Fail)
		{
			base.DoError(E, ref Fail);
		}
		
		/// <summary>
		/// Creates a new Compact database file through IDBDataSourceAdmin. It fills one standard
		/// init property and ten Compact init properties in unmanaged DBPROP arrays, then passes
		/// both sets to CreateDataSource.
		/// </summary>
		protected internal unsafe void CreateCompactDatabase()
		{
			object Unknown = null;
			IntPtr DBPropSets = IntPtr.Zero;
			IntPtr DBProp1 = IntPtr.Zero;
			IntPtr DBProps = IntPtr.Zero;
			const ushort varInteger = 3;
			const ushort varBoolean = 11;
			try
			{
				int HR = ActiveX.CoCreateInstance(
					OLEDBC.CLSID_SQLSERVERCE_3_0,
					null,
					CLSCTX_INPROC_SERVER,
					OLEDBC.IID_IDBDataSourceAdmin,
					out object AdminObj);
				IDBDataSourceAdmin DBDataSourceAdmin = AdminObj as IDBDataSourceAdmin;
				// The creation HRESULT is checked only after the cast, so a failed creation raises
				// before the null admin object is used.
				Check(HR, Component, null, IntPtr.Zero);
				// Holds the single 52-byte DBPROP with the database file path.
				DBProps = Marshal.AllocHGlobal(52);
				MemUtils.FillChar(DBProps, 52, 0);
				PDBProp DBProp = (PDBProp)DBProps;
				DBProp.dwPropertyID = 59;
				DBProp.dwOptions = 0;
				DBProp.vValue = FDatabase;
				// Ten consecutive 52-byte DBPROP slots, 520 bytes in all. Each property is written
				// at offset 52 times its index: 0, 52, 104 and so on, up to 468 for the tenth.
				DBProp1 = Marshal.AllocHGlobal(520);
				MemUtils.FillChar(DBProp1, 520, 0);
				DBProp = (PDBProp)DBProp1;
				DBProp.dwPropertyID = 508;
				DBProp.dwOptions = 0;
				// Numeric and boolean settings are coerced to the variant types the provider
				// expects, using varInteger (3) and varBoolean (11).
				DBProp.vValue = Variants.VarAsType(FEncrypt, varBoolean);
				DBProp = (PDBProp)new IntPtr((int)DBProp1 + 52);
				DBProp.dwPropertyID = 507;
				DBProp.dwOptions = 0;
				DBProp.vValue = FPassword;
				DBProp = (PDBProp)new IntPtr((int)DBProp1 + 104);
				DBProp.dwPropertyID = 523;
				DBProp.dwOptions = 0;
				DBProp.vValue = Variants.VarAsType(FMaxDatabaseSize, varInteger);
				DBProp = (PDBProp)new IntPtr((int)DBProp1 + 156);
				DBProp.dwPropertyID = 506;
				DBProp.dwOptions = 0;
				DBProp.vValue = Variants.VarAsType(FMaxBufferSize, varInteger);
				DBProp = (PDBProp)new IntPtr((int)DBProp1 + 208);
				DBProp.dwPropertyID = 510;
				DBProp.dwOptions = 0;
				DBProp.vValue = FTempFileDirectory;
				DBProp = (PDBProp)new IntPtr((int)DBProp1 + 260);
				DBProp.dwPropertyID = 526;
				DBProp.dwOptions = 0;
				DBProp.vValue = Variants.VarAsType(FTempFileMaxSize, varInteger);
				DBProp = (PDBProp)new IntPtr((int)DBProp1 + 312);
				DBProp.dwPropertyID = 509;
				DBProp.dwOptions = 0;
				DBProp.vValue = Variants.VarAsType(FDefaultLockEscalation, varInteger);
				DBProp = (PDBProp)new IntPtr((int)DBProp1 + 364);
				DBProp.dwPropertyID = 511;
				DBProp.dwOptions = 0;
				DBProp.vValue = Variants.VarAsType(FDefaultLockTimeout, varInteger);
				DBProp = (PDBProp)new IntPtr((int)DBProp1 + 416);
				DBProp.dwPropertyID = 514;
				DBProp.dwOptions = 0;
				DBProp.vValue = Variants.VarAsType(FAutoShrinkThreshold, varInteger);
				DBProp = (PDBProp)new IntPtr((int)DBProp1 + 468);
				DBProp.dwPropertyID = 518;
				DBProp.dwOptions = 0;
				DBProp.vValue = Variants.VarAsType(FFlushInterval, varInteger);
				// Two DBPROPSET headers: the first points at the one standard property, the second
				// at the ten Compact properties. Their counts must match the slots filled above.
				DBPropSets = Marshal.AllocHGlobal(2 * Marshal.SizeOf(typeof(DBPROPSET)));
				MemUtils.FillChar(DBPropSets, 2 * Marshal.SizeOf(typeof(DBPROPSET)), 0);
				PDBPropSet DBPropSet = (PDBPropSet)DBPropSets;
				DBPropSet.guidPropertySet = OLEDBC.DBPROPSET_DBINIT;
				DBPropSet.rgProperties = DBProps;
				DBPropSet.cProperties = 1;
				DBPropSet = (PDBPropSet)new IntPtr((int)DBPropSets + Marshal.SizeOf(typeof(DBPROPSET)));
				DBPropSet.guidPropertySet = OLEDBC.DBPROPSET_SSCE_DBINIT;
				DBPropSet.rgProperties = DBProp1;
				DBPropSet.cProperties = 10;
				// The object CreateDataSource returns is not used; it is dropped in the finally
				// block along with the three unmanaged buffers.
				Check(DBDataSourceAdmin.CreateDataSource(
					2, DBPropSets, null, OLEDBC.IID_IUnknown, out Unknown), Component, null, IntPtr.Zero);
			}
			finally
			{
				Unknown = null;
				if (DBPropSets != IntPtr.Zero)
				    Marshal.FreeHGlobal(DBPropSets);
				if (DBProp1 != IntPtr.Zero)
				    Marshal.FreeHGlobal(DBProp1);
				if (DBProps != IntPtr.Zero)
				    Marshal.FreeHGlobal(DBProps);
			}
		}
		
		/// <summary>
		/// Reads the isolation level from the internal transaction and maps read-committed and
		/// isolated to their OLE DB levels. Any other value asserts in debug builds and passes 0.
		/// It then joins the session to the given distributed transaction through ITransactionJoin.
		/// </summary>
		protected override void Enlist(ICRTransactionSC MTSTransaction)
		{
			object IsolationLevelValue = null;
			(FInternalTransaction as TOLEDBTransaction).GetProp(33, ref IsolationLevelValue);
			int ISoLevel;
			switch ((TCRIsolationLevel)Convert.ToByte(IsolationLevelValue))
			{
				case TCRIsolationLevel.ilReadCommitted:
					ISoLevel = ISOLATIONLEVEL_READCOMMITTED;
					break;
				case TCRIsolationLevel.ilIsolated:
					ISoLevel = ISOLATIONLEVEL_SERIALIZABLE;
					break;
				default:
					System.Diagnostics.Debug.Assert(false);
					ISoLevel = 0;
					break;
			}
			uint grfFlags = 0;
			ITransactionOptions pOtherOptions = null;
			QueryIntf(FISessionProperties, typeof(ITransactionJoin).TypeHandle, out object TransactionJoinObj);
			FITransactionJoin = TransactionJoinObj as ITransactionJoin;
			Check(FITransactionJoin.JoinTransaction(
				MTSTransaction,
				ISoLevel,
				grfFlags,
				pOtherOptions), Component, null, IntPtr.Zero);
		}
		
		/// <summary>
		/// Calls JoinTransaction with a null transaction, which OLE DB treats as leaving the
		/// distributed transaction. This needs FITransactionJoin from an earlier Enlist.
		/// </summary>
		protected override void UnEnlist(ICRTransactionSC MTSTransaction)
		{
			if (FITransactionJoin == null)
			    System.Diagnostics.Debug.Assert(false);
			Check(FITransactionJoin.JoinTransaction(
				null,
				0,
				0,
				null), Component, null, IntPtr.Zero);
		}
		
		/// <summary>
		/// Defaults for a SQL Server connection with server authentication. The Compact values here
		/// are the same ones the property setters compare against before sending a setting.
		/// </summary>
		public TOLEDBConnection()
		{
			FIsolationLevel = TIsolationLevel.ilReadCommitted;
			FCommand = null;
			FAuthentication = TMSAuthentication.auServer;
			FProvider = TOLEDBProvider.prSQL;
			FDatabase = "";
			FQuotedIdentifier = true;
			FPacketSize = 4096;
			FAutoTranslate = true;
			FConnectionTimeout = 15;
			FOldPassword = "";
			FFailoverPartner = "";
			FMaxDatabaseSize = 128;
			FMaxBufferSize = 640;
			FTempFileDirectory = "";
			FTempFileMaxSize = 128;
			FDefaultLockEscalation = 100;
			FDefaultLockTimeout = 2000;
			FAutoShrinkThreshold = 60;
			FFlushInterval = 10;
			FTransactionCommitMode = TCompactCommitMode.cmAsynchCommit;
			FLockTimeout = 2000;
			FLockEscalation = 100;
			FInitMode = TMSInitMode.imReadWrite;
		}
		
		/// <summary>
		/// Runs only once. Disconnect releases the COM interfaces before the shared command and the
		/// base object are freed.
		/// </summary>
		public override void Destroy()
		{
			if (!Disposed_)
			{
				Disconnect();
				FCommand.Free();
				base.Destroy();
				Disposed_ = true;
			}
		}
		
		/// <summary>
		/// Treats 0 and DB_S_ERRORSOCCURRED as success. Every other status, positive ones included,
		/// goes to OLEDBError, which either raises or hands the error to the user handler.
		/// </summary>
		public virtual void Check([In][Borland.Vcl.HRESULT] int Status, object Component, /* = null */ [DefaultParameterValue(null)] TAnalyzeMethod AnalyzeMethod, /* = nil */ [In] IntPtr Arg = default)
		{
			switch (Status)
			{
				case 0:
					break;
				case DB_S_ERRORSOCCURRED:
					break;
				default:
					OLEDBError(Status, Component, AnalyzeMethod, Arg);
					break;
			}
		}
		
		/// <summary>
		/// Turns an HRESULT and the thread's OLE DB error records into an exception. A nonzero code
		/// raises unless the OnError handler clears Fail. A zero code with an info handler set
		/// builds the same object from the records and passes it to OnInfoMessage instead.
		/// </summary>
		public void OLEDBError([In][Borland.Vcl.HRESULT] int ErrorCode, object Component, /* = null */ [DefaultParameterValue(null)] TAnalyzeMethod AnalyzeMethod, /* = nil */ [In] IntPtr Arg = default)
		{
			IErrorRecords ErrorInfo = null;
			ISQLServerErrorInfo SQLErrorInfo = null;
			string OleErrorStr = null;
			SSERRORINFO FirstInfo = default;
			if (ErrorCode != 0 || FOnInfoMessage != null)
			{
				uint i;
				System.Exception E = null;
				IErrorInfo ComErrorInfo;
				IntPtr pErrorInfo;
				IntPtr pStringsBuffer;
				SSERRORINFO SSInfo;
				string ErrorStr = "";
				uint NumErrors = 0;
				object CustomErrorObject;
				string Str;
				// GetErrorInfo returns 0 only when an error object is pending for the thread; it
				// also supplies the generic description used if no SQL Server records exist.
				if (OLEDBIntf.GetErrorInfo(0, out ComErrorInfo) == 0)
				{
					ComErrorInfo.GetDescription(out OleErrorStr);
					ErrorInfo = (IErrorRecords)ComErrorInfo;
					if (ErrorInfo != null)
					    ErrorInfo.GetRecordCount(out NumErrors);
					if (NumErrors > 0)
					{
						// i is unsigned, so decrementing past 0 wraps to uint.MaxValue; that value
						// ends the loop after record 0.
						for (i = NumErrors - 1; i != uint.MaxValue; i--)
						{
							if (ErrorInfo.GetCustomErrorObject(i, OLEDBC.IID_ISQLServerErrorInfo, out CustomErrorObject) == 0)
							    SQLErrorInfo = CustomErrorObject as ISQLServerErrorInfo;
							CustomErrorObject = null;
							if (SQLErrorInfo != null && 
								SQLErrorInfo.GetErrorInfo(out pErrorInfo, out pStringsBuffer) == 0 && 
								pErrorInfo != IntPtr.Zero)
							{
								SSInfo = (SSERRORINFO)Marshal.PtrToStructure(pErrorInfo, typeof(SSERRORINFO));
								// Walking backwards means the highest-index record becomes
								// FirstInfo, and each earlier record is prepended. For records A,
								// B, C the result is "A\r\nB\r\nC", with C's details in FirstInfo.
								if (string.IsNullOrEmpty(ErrorStr))
								{
									FirstInfo = SSInfo;
									ErrorStr = SSInfo.pwszMessage;
								}
								else ErrorStr = SSInfo.pwszMessage + "\r\n" + ErrorStr;
								FreeCoMem(pStringsBuffer);
								FreeCoMem(pErrorInfo);
							}
						}
						// An EMSError is built only if at least one record carried SQL Server
						// error info.
						if (!string.IsNullOrEmpty(ErrorStr))
						    E = new EMSError(FirstInfo, ErrorCode, ErrorStr);
					}
				}
				// Without SQL Server records, status 0 ends quietly. A nonzero status gets the OLE
				// description, or a formatted hex code message when there is none.
				if (E == null)
				{
					if (ErrorCode == 0)
					    return;
					if (string.IsNullOrEmpty(OleErrorStr))
					{
						string Fmt = "OLE DB error occured. Code %Xh";
						object[] FmtArgs = new object[1];
						FmtArgs[0] = ErrorCode;
						OleErrorStr = SysUtils.Format(Fmt, FmtArgs);
					}
					if (ErrorCode == CO_E_NOTINITIALIZED)
					    OleErrorStr += ".\r\nCoInitialize has not been called.";
					E = new EOLEDBError(ErrorCode, OleErrorStr);
				}
				// An optional analyzer can add context for the code and Arg; an empty result adds
				// nothing.
				if (AnalyzeMethod != null)
				{
					Str = AnalyzeMethod(ErrorCode, Arg);
					if (!string.IsNullOrEmpty(Str))
					{
						string Value = Str;
						object[] Args = new object[0];
						AddInfoToErr(ref E, Value, Args);
					}
				}
				(E as EOLEDBError).Component = Component;
				(E as EOLEDBError).FOLEDBErrorCode = ErrorCode;
				// Second pass, in forward order: each record adds one entry to the exception's
				// error list. Records with SQL Server info add an EMSError, and the others add a
				// generic EOLEDBError with the outer code and message.
				if (NumErrors > 0)
				{
					for (i = 0; i < NumErrors; i++)
					{
						if (ErrorInfo.GetCustomErrorObject(i, OLEDBC.IID_ISQLServerErrorInfo, out CustomErrorObject) == 0)
						{
							SQLErrorInfo = CustomErrorObject as ISQLServerErrorInfo;
							if (SQLErrorInfo != null && 
								SQLErrorInfo.GetErrorInfo(out pErrorInfo, out pStringsBuffer) == 0 && 
								pErrorInfo != IntPtr.Zero)
							{
								SSInfo = GetSSErrorInfo(pErrorInfo);
								(E as EOLEDBError).FErrors.FList.Add(new EMSError(SSInfo, 0, SSInfo.pwszMessage));
								FreeCoMem(pStringsBuffer);
								FreeCoMem(pErrorInfo);
							}
							else (E as EOLEDBError).FErrors.FList.Add(new EOLEDBError(ErrorCode, OleErrorStr));
						}
						// The most recently added entry then takes the record's own HRESULT and
						// interface id from its basic error info.
						EOLEDBError LastError = (E as EOLEDBError)[(E as EOLEDBError).ErrorCount - 1];
						ERRORINFO BasicInfo;
						if (ErrorInfo.GetBasicErrorInfo(i, out BasicInfo) == 0)
						{
							LastError.FOLEDBErrorCode = BasicInfo.hrError;
							LastError.Fiid = BasicInfo.iid;
						}
					}
				}
				// Informational path: the handler receives the exception object, which is freed
				// afterwards even if the handler throws.
				if (ErrorCode == 0 && FOnInfoMessage != null)
				{
					if (E == null)
						System.Diagnostics.Debug.Assert(false);
					try
					{
						FOnInfoMessage((EMSError)E);
					}
					finally
					{
						TObjectHelper.Free(E);
					}
				}
				else
				{
					// Fail starts true, so the error is raised unless DoError clears it. A cleared
					// Fail leads to SysUtils.Abort, and E is freed only in that case.
					bool Fail = true;
					try
					{
						if (FOnError != null)
						    DoError(E, ref Fail);
						if (Fail)
						    throw E;
						SysUtils.Abort();
					}
					finally
					{
						if (!Fail)
						    TObjectHelper.Free(E);
					}
				}
			}
		}
		
		/// <summary>
		/// Does nothing when already connected. The order of steps matters: the provider object,
		/// properties, Initialize, data source properties, session, session properties, transaction
		/// interface, connection info, then the base connect. A failure releases whatever was
		/// acquired and rethrows.
		/// </summary>
		public override void Connect([In] string ConnectString)
		{
			if (!FConnected)
			{
				try
				{
					int HR = 0;
					switch (FProvider)
					{
						case TOLEDBProvider.prAuto:
							HR = CreateProviderInstance(this, new Guid[] { OLEDBC.CLSID_SQLNCLI, OLEDBC.CLSID_SQLOLEDB });
							break;
						case TOLEDBProvider.prSQL:
							HR = CreateProviderInstance(this, new Guid[] { OLEDBC.CLSID_SQLOLEDB });
							break;
						case TOLEDBProvider.prNativeClient:
							HR = CreateProviderInstance(this, new Guid[] { OLEDBC.CLSID_SQLNCLI });
							break;
						case TOLEDBProvider.prCompact:
							HR = CreateProviderInstance(this, new Guid[] { OLEDBC.CLSID_SQLSERVERCE_3_0 });
							break;
						default:
							Db.DatabaseError("Wrong provider name", (System.ComponentModel.Component)null);
							break;
					}
					// A missing provider class gives a plain database error; any other failed
					// creation goes through Check.
					if (HR == REGDB_E_CLASSNOTREG)
					    Db.DatabaseError("Required provider is not installed", (System.ComponentModel.Component)null);
					else Check(HR, Component, null, IntPtr.Zero);
					QueryIntf(FIDBInitialize, typeof(IDBProperties).TypeHandle, out object PropertiesObj);
					FIDBProperties = PropertiesObj as IDBProperties;
					SetConnectionProperties();
					HR = FIDBInitialize.Initialize();
					// For Compact, an E_FAIL from Initialize is taken to mean the file is missing:
					// the database is created and Initialize is called once more. A second failure
					// is raised by the Check that follows.
					if (HR == E_FAIL && FProvider == TOLEDBProvider.prCompact)
					{
						CreateCompactDatabase();
						HR = FIDBInitialize.Initialize();
					}
					Check(HR, Component, null, IntPtr.Zero);
					// Data source properties can be set only after Initialize has succeeded.
					SetDataSourceProperties(this);
					QueryIntf(FIDBInitialize, typeof(IDBCreateSession).TypeHandle, out object CreateSessionObj);
					FIDBCreateSession = CreateSessionObj as IDBCreateSession;
					Check(FIDBCreateSession.CreateSession(null, OLEDBC.IID_ISessionProperties, out object SessionObj), Component, null, IntPtr.Zero);
					FISessionProperties = SessionObj as ISessionProperties;
					SetSessionProperties(this);
					QueryIntf(FISessionProperties, typeof(ITransactionLocal).TypeHandle, out object TransactionObj);
					FITransactionLocal = TransactionObj as ITransactionLocal;
					GetConnectionProperties();
					base.Connect(ConnectString);
					FConnected = true;
					// Only a false setting sends a statement, and it must come after FConnected is
					// set, because SetQuotedIdentifier runs SQL only when connected.
					if (!FQuotedIdentifier)
					    SetQuotedIdentifier(FQuotedIdentifier);
				}
				catch (EFailOver)
				{
				}
				catch (Exception)
				{
					// EFailOver is swallowed without releasing or rethrowing. Every other
					// exception releases the partly built interface set before it propagates.
					ReleaseInterfaces();
					throw;
				}
			}
		}
		
		/// <summary>
		/// Uninitializes the data source before releasing the interfaces, then frees the cached
		/// column metadata so the next connection rebuilds it.
		/// </summary>
		public override void Disconnect()
		{
			if (FConnected)
			{
				if (FIDBInitialize != null)
				    FIDBInitialize.Uninitialize();
				ReleaseInterfaces();
				FConnected = false;
				// FreeAndNil needs an object reference, so each field is passed through a local
				// and the resulting null is written back.
				object MetaInfo = FColumnsMetaInfo;
				SysUtils.FreeAndNil(ref MetaInfo);
				FColumnsMetaInfo = MetaInfo as TOLEDBRecordSet;
				object FieldDescs = FColumnsRowsetFieldDescs;
				SysUtils.FreeAndNil(ref FieldDescs);
				FColumnsRowsetFieldDescs = FieldDescs as TFieldDescs;
			}
		}
		
		/// <summary>
		/// Copies the connection settings listed below from Source. Interfaces, connected state and
		/// the other Compact options are not copied.
		/// </summary>
		public void Assign(TOLEDBConnection Source)
		{
			FConnectionTimeout = Source.FConnectionTimeout;
			FServer = Source.FServer;
			FUsername = Source.FUsername;
			FPassword = Source.FPassword;
			FDatabase = Source.FDatabase;
			FIsolationLevel = Source.FIsolationLevel;
			FAuthentication = Source.FAuthentication;
			FProvider = Source.FProvider;
			FQuotedIdentifier = Source.FQuotedIdentifier;
			FLanguage = Source.FLanguage;
			FEncrypt = Source.FEncrypt;
			FPersistSecurityInfo = Source.FPersistSecurityInfo;
			FAutoTranslate = Source.FAutoTranslate;
			FNetworkLibrary = Source.FNetworkLibrary;
			FApplicationName = Source.FApplicationName;
			FWorkstationID = Source.FWorkstationID;
			FPacketSize = Source.FPacketSize;
			FMaxDatabaseSize = Source.FMaxDatabaseSize;
		}
		
		/// <summary>
		/// Adopts an existing session factory instead of creating a provider. Init, data source and
		/// session properties are all skipped. The connection is marked connected once a session
		/// and transaction interface are obtained.
		/// </summary>
		public void SetIDBCreateSession(IDBCreateSession CreateSession)
		{
			if (FConnected)
			    System.Diagnostics.Debug.Assert(false);
			try
			{
				FIDBCreateSession = CreateSession;
				Check(FIDBCreateSession.CreateSession(null, OLEDBC.IID_ISessionProperties, out object SessionObj), Component, null, IntPtr.Zero);
				FISessionProperties = SessionObj as ISessionProperties;
				QueryIntf(FISessionProperties, typeof(ITransactionLocal).TypeHandle, out object TransactionObj);
				FITransactionLocal = TransactionObj as ITransactionLocal;
				FConnected = true;
				if (!FQuotedIdentifier)
				    SetQuotedIdentifier(FQuotedIdentifier);
			}
			catch (Exception)
			{
				ReleaseInterfaces();
				throw;
			}
		}
		
		public override void 
		StartTransaction()
		{
			if (FITransactionLocal != null)
			{
				// Four-byte buffer for the transaction level the provider writes back; it is freed
				// right after the call and its value is not read.
				IntPtr PullId = Marshal.AllocHGlobal(4);
				try
				{
					Check(FITransactionLocal.StartTransaction(
						ConvertIsolationLevelToOLEDBIsoLevel(FIsolationLevel),
						0,
						null,
						PullId), Component, null, IntPtr.Zero);
				}
				finally
				{
					Marshal.FreeHGlobal(PullId);
				}
			}
		}
		
		/// <summary>
		/// Commit and Rollback do nothing when no local-transaction interface is held, for example
		/// before Connect.
		/// </summary>
		public override void 
		Commit()
		{
			if (FITransactionLocal != null)
			    Check((FITransactionLocal as ITransaction).Commit((LongBool)0, 2, 0), Component, null, IntPtr.Zero);
		}
		
		public override void 
		Rollback()
		{
			if (FITransactionLocal != null)
			    Check((FITransactionLocal as ITransaction).Abort(IntPtr.Zero, (LongBool)0, (LongBool)0), Component, null, IntPtr.Zero);
		}
		
		/// <summary>
		/// Runs a statement on one shared command, created on first use and bound to this
		/// connection.
		/// </summary>
		public void ExecSQL([In] string Text)
		{
			TCRCommand Command = null;
			if (FCommand == null)
			{
			    FCommand = new TOLEDBCommand();
			    (FCommand as TOLEDBCommand).FConnection = this;
			}
			Command = FCommand;
			Command.SetSQL(Text);
			try
			{
				Command.Execute(1);
			}
			finally
			{
				// The cursor state is reset even when Execute throws, so the shared command can be
				// reused by the next call.
				FCommand.SetCursorState(TCursorState.csInactive);
			}
		}
		
		/// <summary>
		/// Property ids are offsets from 1000; for example, 1039 becomes case 39 and sets
		/// FMaxDatabaseSize. Database and quoted-identifier changes go through their setters, which
		/// may act on a live connection. Unknown ids go to the base class.
		/// </summary>
		public override bool SetProp(int Prop, [In][Variant] object Value)
		{
			bool result = default;
			result = true;
			switch (Prop - 1000)
			{
				case 0:
					SetDatabase(Convert.ToString(Value));
					break;
				case 1:
					FIsolationLevel = (TIsolationLevel)Convert.ToByte(Value);
					break;
				case 2:
					FAuthentication = (TMSAuthentication)Convert.ToByte(Value);
					break;
				case 14:
					FConnectionTimeout = Convert.ToInt32(Value);
					break;
				case 16:
					SetQuotedIdentifier(Convert.ToBoolean(Value));
					break;
				case 17:
					FLanguage = Convert.ToString(Value);
					break;
				case 18:
					FEncrypt = Convert.ToBoolean(Value);
					break;
				case 19:
					FNetworkLibrary = Convert.ToString(Value);
					break;
				case 20:
					FPacketSize = Convert.ToInt32(Value);
					break;
				case 23:
					FApplicationName = Convert.ToString(Value);
					break;
				case 24:
					FWorkstationID = Convert.ToString(Value);
					break;
				case 26:
					FAutoTranslate = Convert.ToBoolean(Value);
					break;
				case 28:
					FProvider = (TOLEDBProvider)Convert.ToByte(Value);
					break;
				case 30:
					FPersistSecurityInfo = Convert.ToBoolean(Value);
					break;
				case 31:
					FInitialFileName = Convert.ToString(Value);
					break;
				case 32:
					FMultipleActiveResultSets = Convert.ToBoolean(Value);
					break;
				case 38:
					FOldPassword = Convert.ToString(Value);
					break;
				case 39:
					FMaxDatabaseSize = Convert.ToInt32(Value);
					break;
				case 40:
					FFailoverPartner = Convert.ToString(Value);
					break;
				case 43:
					FTrustServerCertificate = Convert.ToBoolean(Value);
					break;
				case 44:
					FTempFileDirectory = Convert.ToString(Value);
					break;
				case 45:
					FTempFileMaxSize = Convert.ToInt32(Value);
					break;
				case 46:
					FDefaultLockEscalation = Convert.ToInt32(Value);
					break;
				case 47:
					FDefaultLockTimeout = Convert.ToInt32(Value);
					break;
				case 48:
					FAutoShrinkThreshold = Convert.ToInt32(Value);
					break;
				case 49:
					FMaxBufferSize = Convert.ToInt32(Value);
					break;
				case 50:
					FFlushInterval = Convert.ToInt32(Value);
					break;
				case 51:
					FTransactionCommitMode = (TCompactCommitMode)Convert.ToByte(Value);
					break;
				case 52:
					FLockTimeout = Convert.ToInt32(Value);
					break;
				case 53:
					FLockEscalation = Convert.ToInt32(Value);
					break;
				case 54:
					FInitMode = (TMSInitMode)Convert.ToByte(Value);
					break;
				default:
					result = base.SetProp(Prop, Value);
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Only database, isolation level, authentication, connection timeout and maximum database
		/// size are answered here; other ids go to the base class.
		/// </summary>
		public override bool GetProp(int Prop, [Variant] ref object Value)
		{
			bool result = default;
			result = true;
			switch (Prop)
			{
				case 1000:
					Value = FDatabase;
					break;
				case 1001:
					Value = (int)FIsolationLevel;
					break;
				case 1002:
					Value = (int)FAuthentication;
					break;
				case 1014:
					Value = FConnectionTimeout;
					break;
				case 1039:
					Value = FMaxDatabaseSize;
					break;
				default:
					result = base.GetProp(Prop, ref Value);
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Rejects an empty name while connected. When the properties interface exists, the
		/// normalized name is pushed to the provider first, so FDatabase is left unchanged if the
		/// provider rejects it.
		/// </summary>
		public void SetDatabase([In] string Value)
		{
			if (FConnected && string.IsNullOrEmpty(Value))
				Db.DatabaseError("Changing database name to default value is not allowed", (System.ComponentModel.Component)null);
			if (FIDBProperties != null)
			{
				TOLEDBPropertiesSet Properties = new TOLEDBPropertiesSet(this, OLEDBC.DBPROPSET_DATASOURCE);
				try
				{
					Properties.AddPropStr(37, OLEDBTableInfo().NormalizeName(Value, false), false);
					Properties.SetProperties(FIDBProperties);
				}
				finally
				{
					Properties.Free();
				}
			}
			FDatabase = Value;
		}
		
		/// <summary>
		/// A connection with no data source interface is invalid. Otherwise a comment-only batch is
		/// sent as a round trip, and any exception marks the connection invalid.
		/// </summary>
		public override bool CheckIsValid()
		{
			bool result = default;
			FIsValid = (FIDBInitialize != null);
			if (FIsValid)
			{
				try
				{
					ExecSQL("/* Check connection */");
				}
				catch (Exception)
				{
					FIsValid = false;
				}
			}
			result = FIsValid;
			return result;
		}

		[Browsable(false)]
		public ISessionProperties SessionProperties
		{
			get { return FISessionProperties; }
		}
		
		[Browsable(false)]
		public IDBProperties DBProperties
		{
			get { return FIDBProperties; }
		}
		
		[Browsable(false)]
		public string DBMSName
		{
			get { return FDBMSName; }
		}
		
		[Browsable(false)]
		public string DBMSVer
		{
			get { return FDBMSVer; }
		}
		
		[Browsable(false)]
		public int DBMSPrimaryVer
		{
			get { return FDBMSPrimaryVer; }
		}
		
		[Browsable(false)]
		public string ProviderFriendlyName
		{
			get { return FProviderFriendlyName; }
		}
		
		[Browsable(false)]
		public string ProviderVer
		{
			get { return FProviderVer; }
		}
		
		[Browsable(false)]
		public int ProviderPrimaryVer
		{
			get { return FProviderPrimaryVer; }
		}
		
		/// <summary>
		/// Both accessors lock on this instance, so reads and writes of the handler are serialized.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TMSInfoMessageProc get_OnInfoMessage()
		{
			TMSInfoMessageProc result = default;
			result = FOnInfoMessage;
			return result;
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnInfoMessage(TMSInfoMessageProc Value)
		{
			FOnInfoMessage = Value;
		}
		
		/// <summary>
		/// Holds a single handler: add replaces any existing one rather than combining. Remove
		/// clears the slot only when given the handler that is currently stored.
		/// </summary>
		[Browsable(false)]
		public event TMSInfoMessageProc OnInfoMessage
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { set_OnInfoMessage(value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { if (FOnInfoMessage == value) set_OnInfoMessage(null); }
		}
	}
}
