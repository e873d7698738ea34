using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using JallaRel.Dac;
using MemData = JallaRel.Dac.Units.MemData;

namespace JallaRel.Sdac.Units
{
	/// <summary>Unit OLEDBAccess: its routines and settings, written from their callers.</summary>
	public sealed partial class OLEDBAccess
	{
		/// <summary>The cursor types that live on the server (a bit per TMSCursorType).</summary>
		public static TMSCursorTypes ServerCursorTypes = TMSCursorTypes.ctKeyset | TMSCursorTypes.ctDynamic;
		public static bool __UseRPCCallStyle = true;
		public static bool ParamsInfoOldBehavior;

		// The type names SetParameterInfo gives the provider.
		public const string dstSmallint = "smallint", dstInt = "int", dstReal = "real", dstFloat = "float", dstMoney = "money",
			dstDateTime = "datetime", dstNVarChar = "nvarchar", dstBit = "bit", dstTinyInt = "tinyint", dstBigint = "bigint",
			dstSql_variant = "sql_variant", dstVarCharMax = "varchar(max)", dstVarChar = "varchar", dstNVarCharMax = "nvarchar(max)",
			dstImage = "image", dstBinary = "binary", dstVarBinary = "varbinary", dstGuid = "uniqueidentifier";

		/// <summary>The table-info class reference whose quotes and name rules are SQL Server's.</summary>
		public static TOLEDBTableInfo.MetaClass OLEDBTableInfo() => TOLEDBTableInfo.MetaClass.Instance;

		/// <summary>Asks a COM object for another of its interfaces; null when it has none.</summary>
		public static void QueryIntf(object Source, RuntimeTypeHandle Intf, out object Result)
		{
			Result = Source != null && Type.GetTypeFromHandle(Intf).IsInstanceOfType(Source) ? Source : null;
		}

		/// <summary>Appends a context line to an error's message (a Delphi exception keeps its class).</summary>
		public static void AddInfoToErr(ref Exception E, string Msg, object[] Args)
		{
			string Info = Args != null && Args.Length > 0 ? Borland.Vcl.Units.SysUtils.Format(Msg, Args) : Msg;
			// Exception.Message has no setter: the message field is written in place, so E keeps its class and data.
			typeof(Exception).GetField("_message", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				?.SetValue(E, E.Message + "\r\n" + Info);
		}

		public static void FreeCoMem(IntPtr P) { if (P != IntPtr.Zero) Marshal.FreeCoTaskMem(P); }

		/// <summary>The OLE DB isolation level (ISOLATIONLEVEL_*) of a TIsolationLevel.</summary>
		public static int ConvertIsolationLevelToOLEDBIsoLevel(TIsolationLevel Value)
		{
			switch (Value)
			{
				case TIsolationLevel.ilReadUnCommitted: return 0x100;
				case TIsolationLevel.ilRepeatableRead: return 0x10000;
				case TIsolationLevel.ilIsolated: return 0x100000;
				case TIsolationLevel.ilSnapshot: return 0x1000000;
				default: return 0x1000;
			}
		}

		/// <summary>A parameter name without its leading '@'.</summary>
		public static string GetParamNameWODog(string Name) => Name != null && Name.StartsWith("@") ? Name.Substring(1) : Name;

		/// <summary>"catalog.schema.table" with the parts given; the catalog is left out when it is the connection's own.</summary>
		public static string GenerateTableName(string CatalogName, string SchemaName, string TableName, string DefaultCatalogName)
		{
			string Result = TableName;
			if (!string.IsNullOrEmpty(SchemaName))
				Result = SchemaName + "." + Result;
			if (!string.IsNullOrEmpty(CatalogName) && !string.Equals(CatalogName, DefaultCatalogName, StringComparison.OrdinalIgnoreCase))
				Result = CatalogName + "." + (string.IsNullOrEmpty(SchemaName) ? "." : "") + Result;
			return OLEDBTableInfo().NormalizeName(Result, false);
		}

		/// <summary>A name without the brackets it does not need.</summary>
		public static string UnbracketIfPossible(string Name)
		{
			string[] Parts = Name.Split('.');
			for (int i = 0; i < Parts.Length; i++)
				Parts[i] = OLEDBTableInfo().NormalizeName(Parts[i], false);
			return string.Join(".", Parts);
		}

		/// <summary>Splits "database.owner.name" (brackets taken off each part).</summary>
		public static void UnbracketIfPossible(string Name, out string Database, out string Owner, out string ObjName)
		{
			string[] Parts = UnbracketIfPossible(Name).Split('.');
			int n = Parts.Length;
			ObjName = Unquote(Parts[n - 1]);
			Owner = n > 1 ? Unquote(Parts[n - 2]) : "";
			Database = n > 2 ? Unquote(Parts[n - 3]) : "";
		}

		static string Unquote(string s) => OLEDBTableInfo().IsQuoted(s) ? s.Substring(1, s.Length - 2) : s;

		public static string GetProviderName(TOLEDBProvider Provider)
		{
			switch (Provider)
			{
				case TOLEDBProvider.prSQL: return "SQLOLEDB.1";
				case TOLEDBProvider.prNativeClient: return "SQLNCLI.1";
				case TOLEDBProvider.prCompact: return "Microsoft.SQLSERVER.MOBILE.OLEDB.3.0";
				default: return "";
			}
		}

		public static TOLEDBProvider GetProvider(string ProviderName)
		{
			foreach (TOLEDBProvider p in new[] { TOLEDBProvider.prSQL, TOLEDBProvider.prNativeClient, TOLEDBProvider.prCompact })
			{
				string Name = GetProviderName(p);
				if (string.Equals(ProviderName, Name, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(ProviderName, Name.Substring(0, Name.LastIndexOf('.')), StringComparison.OrdinalIgnoreCase))
					return p;
			}
			return TOLEDBProvider.prAuto;
		}

		public static string GetCurrentAnsiCodePage() => System.Text.Encoding.Default.WebName;

		[DllImport("oleaut32.dll", EntryPoint = "VariantClear")]
		static extern int VariantClear_(IntPtr pvarg);
		/// <summary>Frees what a VARIANT in unmanaged memory holds (a string, an interface) and empties it.</summary>
		public static void VariantClear(IntPtr pvarg)
		{
			try { VariantClear_(pvarg); }
			catch (DllNotFoundException) { Marshal.WriteInt16(pvarg, 0); }
		}

		static bool IsLob(ushort DataType) => DataType == MemData.dtBlob || DataType == MemData.dtMemo || DataType == MemData.dtWideMemo;

		/// <summary>A LOB output parameter (providers from version 9 bind them as streams).</summary>
		public static bool IsOutputLOB(TParamDesc Param, int DBMSPrimaryVer, int ProviderPrimaryVer) =>
			IsLob(Param.GetDataType()) && Param.GetParamType() != TParamDirection.pdInput && DBMSPrimaryVer >= 9 && ProviderPrimaryVer >= 9;

		/// <summary>A parameter of a (max) or LOB type.</summary>
		public static bool IsLargeDataTypeUsed(TParamDesc Param) => IsLob(Param.GetDataType()) || Param.GetSize() >= int.MaxValue - 1;

		/// <summary>The parameter direction of an OLE DB DBPARAMTYPE (1 input, 2 in/out, 3 output, 4 return value).</summary>
		public static TParamDirection ConvertOLEDBParamTypeToCR(ushort ParamType)
		{
			switch (ParamType)
			{
				case 1: return TParamDirection.pdInput;
				case 2: return TParamDirection.pdInputOutput;
				case 3: return TParamDirection.pdOutput;
				case 4: return TParamDirection.pdResult;
				default: return TParamDirection.pdUnknown;
			}
		}

		/// <summary>The internal data type of an OLE DB type (DBTYPE_*); false for a type it has none for.</summary>
		public static bool ConvertOLEDBTypeToInternalFormat(ushort OLEDBType, bool IsLong, bool EnableBCD, bool EnableFMTBCD,
			bool WideStrings, bool WideMemos, bool IsParam, ref ushort InternalType, int DBMSPrimaryVer)
		{
			switch (OLEDBType)
			{
				case 2: InternalType = MemData.dtInt16; break;
				case 3: InternalType = MemData.dtInt32; break;
				case 4: case 5: InternalType = MemData.dtFloat; break;
				case 6: InternalType = EnableBCD ? MemData.dtBCD : MemData.dtCurrency; break;
				case 7: case 133: case 135: InternalType = MemData.dtDateTime; break;
				case 11: InternalType = MemData.dtBoolean; break;
				case 12: InternalType = MemData.dtVariant; break;
				case 16: case 17: InternalType = MemData.dtInt8; break;
				case 18: InternalType = MemData.dtWord; break;
				case 20: InternalType = MemData.dtInt64; break;
				case 72: InternalType = MemData.dtGuid; break;
				case 128: InternalType = IsLong ? MemData.dtBlob : MemData.dtBytes; break;
				case 129: InternalType = IsLong ? MemData.dtMemo : MemData.dtString; break;
				case 130: InternalType = IsLong ? (WideMemos ? MemData.dtWideMemo : MemData.dtMemo) : (WideStrings ? MemData.dtWideString : MemData.dtString); break;
				case 14: case 131: InternalType = EnableFMTBCD ? MemData.dtFMTBCD : EnableBCD ? MemData.dtBCD : MemData.dtFloat; break;
				case 141: InternalType = WideMemos ? MemData.dtWideMemo : MemData.dtMemo; break;
				default: return false;
			}
			return true;
		}

		/// <summary>The OLE DB type and buffer size a parameter is bound with, as ReadParamValue reads it back.</summary>
		static void BindType(TParamDesc Param, out ushort wType, out int Size)
		{
			int Len = Math.Max(Param.GetSize(), Param.GetValue() is string s ? s.Length : Param.GetValue() is byte[] b ? b.Length : 0);
			switch (Param.GetDataType())
			{
				case MemData.dtString: case MemData.dtFMTBCD: wType = 129; Size = Len + 1; break;
				case MemData.dtInt8: wType = 17; Size = 1; break;
				case MemData.dtInt16: wType = 2; Size = 2; break;
				case MemData.dtInt32: wType = 3; Size = 4; break;
				case MemData.dtFloat: case MemData.dtCurrency: wType = 5; Size = 8; break;
				case MemData.dtDate: wType = 7; Size = 8; break;
				case MemData.dtTime: case MemData.dtDateTime: wType = 135; Size = Marshal.SizeOf(typeof(DBTIMESTAMP)); break;
				case MemData.dtWord: wType = 18; Size = 2; break;
				case MemData.dtBoolean: wType = 11; Size = 2; break;
				case MemData.dtInt64: wType = 20; Size = 8; break;
				case MemData.dtBCD: wType = 6; Size = 8; break;
				case MemData.dtBytes: case MemData.dtVarBytes: case MemData.dtBlob: wType = 128; Size = Math.Max(Len, 1); break;
				case MemData.dtMemo: wType = 129; Size = Len + 1; break;
				case MemData.dtWideString: case MemData.dtWideMemo: wType = 130; Size = (Len + 1) * 2; break;
				case MemData.dtGuid: wType = 72; Size = 16; break;
				default: wType = 12; Size = IntPtr.Size == 8 ? 24 : 16; break;
			}
		}

		/// <summary>
		/// One parameter's binding: status, length and value follow each other in the buffer (8-byte aligned), the value
		/// typed by the parameter's data type; BindMemorySize grows by what the binding takes.
		/// </summary>
		public static void FillBindingForParam(int Ordinal, TOLEDBParamDesc Param, TOLEDBConnection Connection, ref DBBINDING Binding,
			ref uint BindMemorySize, bool ValueAvaliable, bool IsWide)
		{
			BindType(Param, out ushort wType, out int Size);
			Binding.iOrdinal = Ordinal;
			Binding.obStatus = BindMemorySize;
			Binding.obLength = (BindMemorySize + 4);
			Binding.obValue = (BindMemorySize + 8);
			Binding.wType = wType;
			Binding.cbMaxLen = Size;
			Binding.dwPart = 7;
			Binding.dwMemOwner = 0;
			TParamDirection Dir = Param.GetParamType();
			Binding.eParamIO = Dir == TParamDirection.pdInput ? 1u : Dir == TParamDirection.pdOutput || Dir == TParamDirection.pdResult ? 2u : 3u;
			BindMemorySize += (uint)(8 + (Size + 7) / 8 * 8);
		}

		/// <summary>Writes a parameter's status, length and value into the bound buffer.</summary>
		public static void SaveParamValue(TParamDesc Param, DBBINDING Binding, ref TParamsAccessorData Data, ref IntPtr[] ParamsGC,
			int DBMSPrimaryVer, int ProviderPrimaryVer)
		{
			IntPtr pData = Data.ExecuteParams.pData;
			IntPtr pValue = pData + (int)Binding.obValue;
			object Value = Param.GetValue();
			bool IsNull = Param.GetNull() || Value == null || Value is DBNull || Param.GetParamType() == TParamDirection.pdOutput || Param.GetParamType() == TParamDirection.pdResult;
			Marshal.WriteInt32(pData + (int)Binding.obStatus, IsNull ? (int)OLEDBC.DBSTATUS_S_ISNULL : 0);
			if (IsNull)
				return;
			int Length = 0;
			switch (Binding.wType)
			{
				case 129: { byte[] b = System.Text.Encoding.Default.GetBytes(Convert.ToString(Value)); Marshal.Copy(b, 0, pValue, b.Length); Marshal.WriteByte(pValue, b.Length, 0); Length = b.Length; break; }
				case 130: { string s = Convert.ToString(Value); Marshal.Copy(s.ToCharArray(), 0, pValue, s.Length); Marshal.WriteInt16(pValue, s.Length * 2, 0); Length = s.Length * 2; break; }
				case 128: { byte[] b = Value as byte[] ?? new byte[0]; Marshal.Copy(b, 0, pValue, b.Length); Length = b.Length; break; }
				case 17: Marshal.WriteByte(pValue, Convert.ToByte(Value)); break;
				case 2: Marshal.WriteInt16(pValue, Convert.ToInt16(Value)); break;
				case 18: Marshal.WriteInt16(pValue, unchecked((short)Convert.ToUInt16(Value))); break;
				case 3: Marshal.WriteInt32(pValue, Convert.ToInt32(Value)); break;
				case 20: Marshal.WriteInt64(pValue, Convert.ToInt64(Value)); break;
				case 5: Marshal.WriteInt64(pValue, BitConverter.DoubleToInt64Bits(Convert.ToDouble(Value))); break;
				case 7: Marshal.WriteInt64(pValue, BitConverter.DoubleToInt64Bits(Convert.ToDateTime(Value).ToOADate())); break;
				case 6: Marshal.WriteInt64(pValue, decimal.ToOACurrency(Convert.ToDecimal(Value))); break;
				case 11: Marshal.WriteInt16(pValue, Convert.ToBoolean(Value) ? (short)-1 : (short)0); break;
				case 72: Marshal.StructureToPtr(Value is Guid g ? g : new Guid(Convert.ToString(Value)), pValue, false); break;
				case 135:
				{
					DateTime d = Convert.ToDateTime(Value);
					Marshal.StructureToPtr(new DBTIMESTAMP { year = (short)d.Year, month = (ushort)d.Month, day = (ushort)d.Day, hour = (ushort)d.Hour,
						minute = (ushort)d.Minute, second = (ushort)d.Second, fraction = (uint)d.Millisecond * 1000000 }, pValue, false);
					break;
				}
				default: Marshal.GetNativeVariantForObject(Value, pValue); break;
			}
			Marshal.WriteInt32(pData + (int)Binding.obLength, Length);
		}

		/// <summary>Reads an ISequentialStream (its pointer at Ptr) into a blob.</summary>
		public static void ConvertStreamToBlob(IntPtr Ptr, int Size, TBlob Blob, bool IsWide)
		{
			IntPtr pStream = Marshal.ReadIntPtr(Ptr);
			if (pStream == IntPtr.Zero)
				return;
			var Stream = (ISequentialStream)Marshal.GetObjectForIUnknown(pStream);
			IntPtr Buf = Marshal.AllocHGlobal(4096), pRead = Marshal.AllocHGlobal(4);
			try
			{
				var Data = new System.IO.MemoryStream();
				for (;;)
				{
					Marshal.WriteInt32(pRead, 0);
					Stream.Read(Buf, 4096, pRead);
					int Read = Marshal.ReadInt32(pRead);
					if (Read <= 0) break;
					byte[] b = new byte[Read];
					Marshal.Copy(Buf, b, 0, Read);
					Data.Write(b, 0, Read);
				}
				byte[] All = Data.ToArray();
				GCHandle h = GCHandle.Alloc(All, GCHandleType.Pinned);
				try { Blob.Write(0, (uint)All.Length, h.AddrOfPinnedObject()); } finally { h.Free(); }
			}
			finally
			{
				Marshal.FreeHGlobal(Buf);
				Marshal.FreeHGlobal(pRead);
				Marshal.ReleaseComObject(Stream);
			}
		}

		/// <summary>A DB_NUMERIC (little-endian 16-byte magnitude, scale, sign 1 positive) as a TBcd.</summary>
		public static TBcd DBNumericToBCD(DB_NUMERIC Value)
		{
			decimal d = 0;
			for (int i = 15; i >= 0; i--)
				d = d * 256 + Value.val[i];
			for (int i = 0; i < Value.scale; i++)
				d /= 10;
			return new TBcd(Value.sign == 1 ? d : -d);
		}
	}

	/// <summary>Unit OLEDBIntf: the OLE DB entry points the components call.</summary>
	public sealed partial class OLEDBIntf
	{
		[DllImport("oleaut32.dll")]
		static extern int GetErrorInfo(uint dwReserved, out IntPtr pperrinfo);

		/// <summary>The thread's last COM error object (oleaut32's GetErrorInfo); S_FALSE with none.</summary>
		public static int GetErrorInfo(uint dwReserved, out IErrorInfo ErrorInfo)
		{
			ErrorInfo = null;
			int hr;
			try { hr = GetErrorInfo(dwReserved, out IntPtr p); if (hr == 0 && p != IntPtr.Zero) { ErrorInfo = (IErrorInfo)Marshal.GetObjectForIUnknown(p); Marshal.Release(p); } }
			catch (DllNotFoundException) { return 1; }
			catch (EntryPointNotFoundException) { return 1; }
			return ErrorInfo == null ? 1 : hr;
		}
	}
}

namespace JallaRel.Sdac.Units
{
	/// <summary>Unit CRThread: the thread wrappers alive, so none is lost before it ends.</summary>
	public sealed partial class CRThread
	{
		public static readonly Borland.Vcl.TThreadList ThreadList = new Borland.Vcl.TThreadList();
	}
}
