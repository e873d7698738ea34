/*
 * Declares the managed view of a COM data-source reference consumer: a tree of opaque IntPtr node
 * ids that a caller walks with GetFirstChildNode and GetNextSiblingNode, asking each node for its
 * __DSREFTYPE, name, owner, moniker or a property keyed by Guid. GMEM holds global-memory
 * allocation flag values.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using Microsoft.VisualStudio.OLE.Interop;
using FILETIME = Microsoft.VisualStudio.OLE.Interop.FILETIME;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.DbObjects
{
	public enum GMEM
	{
		/// <summary>
		/// GHND is 0x42, the OR of GMEM_MOVEABLE (0x02) and GMEM_ZEROINIT (0x40); GPTR equals
		/// GMEM_ZEROINIT because GMEM_FIXED is zero.
		/// </summary>
		GHND = 0x0042,
		GMEM_FIXED = 0x0000,
		GMEM_MOVEABLE = 0x0002,
		GMEM_ZEROINIT = 0x0040,
		GPTR = 0x0040,
	}

	/// <summary>
	/// Calls go through the vtable in declaration order, so inserting or reordering methods would
	/// bind them to the wrong native slots.
	/// </summary>
	[Guid("AB36DE42-2BF4-11CE-AB3C-00AA004404FB")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IDSRefConsumer
	{
		uint GetVersion();

		[return: ComAliasName("Microsoft.VisualStudio.OLE.Interop.FILETIME")]
		FILETIME GetTimestamp();

		IntPtr GetFirstChildNode([In] IntPtr drnidCurr);

		IntPtr GetNextSiblingNode([In] IntPtr drnidCurr);

		__DSREFTYPE GetType([In] IntPtr drnidCurr);

		Guid GetExtendedType([In] IntPtr drnidCurr);

		[return: MarshalAs(UnmanagedType.BStr)]
		string GetName([In] IntPtr drnidCurr);

		[return: MarshalAs(UnmanagedType.Interface)]
		IMoniker GetMoniker([In] IntPtr drnidCurr);

		[return: MarshalAs(UnmanagedType.BStr)]
		string GetOwner([In] IntPtr drnidCurr);

		[return: MarshalAs(UnmanagedType.Struct)]
		object GetProperty([In] IntPtr drnidCurr, [In] ref Guid guidProp);
	}

	public enum __DSREFTYPE
	{
		DSREFTYPE_COLLECTION = 1,
		DSREFTYPE_DATABASE = 2048,
		DSREFTYPE_DATASOURCEROOT = 16,
		DSREFTYPE_EXTENDED = 16384,
		DSREFTYPE_FIELD = 256,
		DSREFTYPE_FUNCTION = 16777216,
		DSREFTYPE_HASFIRSTCHILD = 65536,
		DSREFTYPE_HASMONIKER = 524288,
		DSREFTYPE_HASNAME = 262144,
		DSREFTYPE_HASNEXTSIBLING = 131072,
		DSREFTYPE_HASOWNER = 0x200000,
		DSREFTYPE_HASPROP = 0x400000,
		DSREFTYPE_INDEX = 0x10000000,
		DSREFTYPE_MIXED = 4,
		DSREFTYPE_MULTIPLE = 2,
		/// <summary>
		/// DSREFTYPE_NODE is the OR of the node-kind bits FIELD through SCHEMADIAGRAM (0xFF00),
		/// VIEW and SYNONYM (0x900000), and FUNCTION through USERDEFINEDTYPE (0x3F000000); the HAS*
		/// bits, VIEWINDEX, VIEWTRIGGER and the low collection bits fall outside it.
		/// </summary>
		DSREFTYPE_NODE = 0x3f90ff00,
		DSREFTYPE_NULL = 0,
		DSREFTYPE_PACKAGE = 0x2000000,
		DSREFTYPE_PACKAGEBODY = 0x4000000,
		DSREFTYPE_QUERY = 1024,
		DSREFTYPE_RELATIONSHIP = 0x8000000,
		DSREFTYPE_SCHEMADIAGRAM = 32768,
		DSREFTYPE_STOREDPROCEDURE = 8192,
		DSREFTYPE_SYNONYM = 0x800000,
		DSREFTYPE_TABLE = 512,
		DSREFTYPE_TRIGGER = 4096,
		DSREFTYPE_USERDEFINEDTYPE = 0x20000000,
		DSREFTYPE_VIEW = 0x100000,
		DSREFTYPE_VIEWINDEX = -2147483648,
		DSREFTYPE_VIEWTRIGGER = 0x40000000,
	}
}
