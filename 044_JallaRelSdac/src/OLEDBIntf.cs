// The OLE DB COM interfaces and records the SQL Server components call (Microsoft's OLE DB API: oledb.h, sqloledb.h),
// with their documented IIDs and method order; only the members the callers use are spelt out in full, the earlier
// slots of each vtable keep their place.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Sdac
{
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A8B-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IDBInitialize
	{
		[PreserveSig] int Initialize();
		[PreserveSig] int Uninitialize();
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A5D-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IDBCreateSession
	{
		[PreserveSig] int CreateSession([MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppDBSession);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A8A-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IDBProperties
	{
		[PreserveSig] int GetProperties(uint cPropertyIDSets, IntPtr rgPropertyIDSets, out uint pcPropertySets, out IntPtr prgPropertySets);
		[PreserveSig] int GetPropertyInfo(uint cPropertyIDSets, IntPtr rgPropertyIDSets, out uint pcPropertyInfoSets, out IntPtr prgPropertyInfoSets, out IntPtr ppDescBuffer);
		[PreserveSig] int SetProperties(uint cPropertySets, IntPtr rgPropertySets);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A7A-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IDBDataSourceAdmin
	{
		[PreserveSig] int CreateDataSource(uint cPropertySets, IntPtr rgPropertySets, [MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppDBSession);
		[PreserveSig] int DestroyDataSource();
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A69-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IOpenRowset
	{
		[PreserveSig] int OpenRowset([MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, IntPtr pTableID, IntPtr pIndexID, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, uint cPropertySets, IntPtr rgPropertySets, [MarshalAs(UnmanagedType.IUnknown)] ref object ppRowset);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A1D-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IDBCreateCommand
	{
		[PreserveSig] int CreateCommand([MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppCommand);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A63-2A1C-11CE-ADE5-00AA0044773D")]
	public interface ICommand
	{
		[PreserveSig] int Cancel();
		[PreserveSig] int Execute([MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, IntPtr pParams, out int pcRowsAffected, [MarshalAs(UnmanagedType.IUnknown)] out object ppRowset);
		[PreserveSig] int GetDBSession([In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppSession);
	}

	/// <summary>ICommandText extends ICommand: its vtable repeats ICommand's three slots first.</summary>
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A27-2A1C-11CE-ADE5-00AA0044773D")]
	public interface ICommandText : ICommand
	{
		[PreserveSig] new int Cancel();
		[PreserveSig] new int Execute([MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, IntPtr pParams, out int pcRowsAffected, [MarshalAs(UnmanagedType.IUnknown)] out object ppRowset);
		[PreserveSig] new int GetDBSession([In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppSession);
		[PreserveSig] int GetCommandText(out Guid pguidDialect, [MarshalAs(UnmanagedType.LPWStr)] out string ppwszCommand);
		[PreserveSig] int SetCommandText([In, MarshalAs(UnmanagedType.LPStruct)] Guid rguidDialect, [MarshalAs(UnmanagedType.LPWStr)] string pwszCommand);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A26-2A1C-11CE-ADE5-00AA0044773D")]
	public interface ICommandPrepare
	{
		[PreserveSig] int Prepare(uint cExpectedRuns);
		[PreserveSig] int Unprepare();
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A79-2A1C-11CE-ADE5-00AA0044773D")]
	public interface ICommandProperties
	{
		[PreserveSig] int GetProperties(uint cPropertyIDSets, IntPtr rgPropertyIDSets, out uint pcPropertySets, out IntPtr prgPropertySets);
		[PreserveSig] int SetProperties(uint cPropertySets, IntPtr rgPropertySets);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A64-2A1C-11CE-ADE5-00AA0044773D")]
	public interface ICommandWithParameters
	{
		[PreserveSig] int GetParameterInfo(out IntPtr pcParams, out IntPtr prgParamInfo, out IntPtr ppNamesBuffer);
		[PreserveSig] int MapParameterNames(IntPtr cParamNames, IntPtr rgParamNames, IntPtr rgParamOrdinals);
		[PreserveSig] int SetParameterInfo(uint cParams, IntPtr rgParamOrdinals, IntPtr rgParamBindInfo);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A90-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IMultipleResults
	{
		[PreserveSig] int GetResult([MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, int lResultFlag, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, out int pcRowsAffected, [MarshalAs(UnmanagedType.IUnknown)] out object ppRowset);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A7C-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IRowset
	{
		[PreserveSig] int AddRefRows(uint cRows, IntPtr rghRows, IntPtr rgRefCounts, IntPtr rgRowStatus);
		[PreserveSig] int GetData(IntPtr hRow, IntPtr hAccessor, IntPtr pData);
		[PreserveSig] int GetNextRows(IntPtr hReserved, IntPtr lRowsOffset, IntPtr cRows, out IntPtr pcRowsObtained, ref IntPtr prghRows);
		[PreserveSig] int ReleaseRows(IntPtr cRows, IntPtr rghRows, IntPtr rgRowOptions, IntPtr rgRefCounts, IntPtr rgRowStatus);
		[PreserveSig] int RestartPosition(IntPtr hReserved);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A8C-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IAccessor
	{
		[PreserveSig] int AddRefAccessor(IntPtr hAccessor, IntPtr pcRefCount);
		[PreserveSig] int CreateAccessor(uint dwAccessorFlags, uint cBindings, IntPtr rgBindings, uint cbRowSize, ref long phAccessor, IntPtr rgStatus);
		[PreserveSig] int GetBindings(IntPtr hAccessor, out uint pdwAccessorFlags, out uint pcBindings, out IntPtr prgBindings);
		[PreserveSig] int ReleaseAccessor(long hAccessor, IntPtr pcRefCount);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A7B-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IDBSchemaRowset
	{
		[PreserveSig] int GetRowset([MarshalAs(UnmanagedType.IUnknown)] object pUnkOuter, [In, MarshalAs(UnmanagedType.LPStruct)] Guid rguidSchema, uint cRestrictions, IntPtr rgRestrictions, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, uint cPropertySets, IntPtr rgPropertySets, [MarshalAs(UnmanagedType.IUnknown)] out object ppRowset);
		[PreserveSig] int GetSchemas(out uint pcSchemas, out IntPtr prgSchemas, out IntPtr prgRestrictionSupport);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("1CF2B120-547D-101B-8E65-08002B2BD119")]
	public interface IErrorInfo
	{
		[PreserveSig] int GetGUID(out Guid pGUID);
		[PreserveSig] int GetSource([MarshalAs(UnmanagedType.BStr)] out string pBstrSource);
		[PreserveSig] int GetDescription([MarshalAs(UnmanagedType.BStr)] out string pBstrDescription);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A67-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IErrorRecords
	{
		[PreserveSig] int AddErrorRecord(IntPtr pErrorInfo, uint dwLookupID, IntPtr pdispparams, [MarshalAs(UnmanagedType.IUnknown)] object punkCustomError, uint dwDynamicErrorID);
		[PreserveSig] int GetBasicErrorInfo(uint ulRecordNum, out ERRORINFO pErrorInfo);
		[PreserveSig] int GetCustomErrorObject(uint ulRecordNum, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid, [MarshalAs(UnmanagedType.IUnknown)] out object ppObject);
		[PreserveSig] int GetErrorInfo(uint ulRecordNum, uint lcid, out IErrorInfo ppErrorInfo);
		[PreserveSig] int GetErrorParameters(uint ulRecordNum, IntPtr pdispparams);
		[PreserveSig] int GetRecordCount(out uint pcRecords);
	}

	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("5CF4CA13-EF21-11D0-97E7-00C04FC2AD98")]
	public interface IRowsetFastLoad
	{
		[PreserveSig] int InsertRow(long hAccessor, IntPtr pData);
		[PreserveSig] int Commit(Borland.Delphi.LongBool fDone);
	}

	/// <summary>ERRORINFO of oledb.h: one error record's basic information.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ERRORINFO
	{
		public int hrError;
		public uint dwMinor;
		public Guid clsid;
		public Guid iid;
		public int dispid;
	}

	/// <summary>SSERRORINFO of sqloledb.h: SQL Server's own part of an error record.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct SSERRORINFO
	{
		[MarshalAs(UnmanagedType.LPWStr)] public string pwszMessage;
		[MarshalAs(UnmanagedType.LPWStr)] public string pwszServer;
		[MarshalAs(UnmanagedType.LPWStr)] public string pwszProcedure;
		public int lNative;
		public byte bState;
		public byte bClass;
		public ushort wLineNumber;
	}

	/// <summary>DBTIMESTAMP of oledb.h (fraction in nanoseconds).</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DBTIMESTAMP
	{
		public short year;
		public ushort month, day, hour, minute, second;
		public uint fraction;
	}

	/// <summary>DB_NUMERIC of oledb.h: precision, scale, sign (1 positive) and a 16-byte little-endian magnitude.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DB_NUMERIC
	{
		public byte precision, scale, sign;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public byte[] val;
		/// <summary>Gives a default-made value its magnitude array.</summary>
		public void ec() { if (val == null) val = new byte[16]; }
	}
}
