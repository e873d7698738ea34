using System;
using System.Runtime.InteropServices;

namespace JallaRel.Dac
{
	// Records and COM contracts of the DBMonitorIntf, MTSCall and DBAccess units that CLDAC.pas.cs names and
	// no file declares.

	/// <summary>A message sent to the external SQL monitor (DBMonitorIntf).</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct TMonitorMessage
	{
		public uint MessageID;
		public byte EventType;
		public byte TracePoint;
		public uint ObjectID;
		public uint OwnerID;
		[MarshalAs(UnmanagedType.LPStr)] public string ObjectName;
		[MarshalAs(UnmanagedType.LPStr)] public string OwnerName;
		[MarshalAs(UnmanagedType.LPStr)] public string Description;
	}

	/// <summary>A statement parameter as the SQL monitor shows it (all texts).</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct TSQLParam
	{
		[MarshalAs(UnmanagedType.LPStr)] public string Name;
		[MarshalAs(UnmanagedType.LPStr)] public string DataType;
		[MarshalAs(UnmanagedType.LPStr)] public string ParamType;
		[MarshalAs(UnmanagedType.LPStr)] public string Value;
	}

	/// <summary>XACTOPT of the distributed transaction coordinator: timeout and description.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	public struct CRXACTOPT
	{
		public uint ulTimeout;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)] public string szDescription;
	}

	/// <summary>XACTTRANSINFO of the distributed transaction coordinator.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CRXACTTRANSINFO
	{
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)] public byte[] uow;
		public int isoLevel;
		public uint isoFlags;
		public uint grfTCSupported;
		public uint grfRMSupported;
		public uint grfTCSupportedRetaining;
		public uint grfRMSupportedRetaining;
	}

	/// <summary>ITransactionDispenser of the distributed transaction coordinator.</summary>
	[Borland.Delphi.TUnitName("JallaRel.Dac.MTSCall")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("3a6ad9e1-23b9-11cf-ad60-00aa00a74ccd")]
	[ComImport]
	public interface ICRTransactionDispenserSC
	{
		void GetOptionsObject(out ICRTransactionOptionsSC ppOptions);
		void BeginTransaction([MarshalAs(UnmanagedType.IUnknown)] object punkOuter, int isoLevel, uint isoFlags,
			ref ICRTransactionOptions pOptions, out ICRTransaction ppTransaction);
	}

	/// <summary>SERVICE_STATUS of the Windows service manager (DBAccess asks it for the local servers).</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct TServiceStatusInfo
	{
		public uint dwServiceType;
		public uint dwCurrentState;
		public uint dwControlsAccepted;
		public uint dwWin32ExitCode;
		public uint dwServiceSpecificExitCode;
		public uint dwCheckPoint;
		public uint dwWaitHint;
	}
}
