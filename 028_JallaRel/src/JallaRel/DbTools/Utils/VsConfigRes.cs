/*
 * Shared keys and identifiers: two string keys, a set of fixed Guids, a command id, a default-name
 * placeholder and four negative integer ids. The Guids are static readonly because a Guid cannot
 * be a const. They are parsed once, when the class is first used.
 */
using System;

namespace JallaRel.DbTools.Utils
{
	public class VsConfigRes
	{
		public static readonly string VsServiceProvider						= "VsServiceProvider";
		public static readonly string LastDebugDocumentMoniker				= "LastDebugDocumentMoniker";
		public static readonly Guid GuidWindowHandle						= new Guid("2A69E870-D835-4d97-9C0E-E45C0F09C863");
		public static readonly Guid GuidControl								= new Guid("601E39AB-065B-4b6a-8F72-F268BE02BB2A");
		public static readonly Guid GuidParser								= new Guid("C0414359-4197-4f96-B7A4-3BF14B733267");
		public static readonly Guid GuidColorizer							= new Guid("4D5C3021-D45E-4b66-B754-F8BD71B2E1C6");
		public static readonly Guid GuidCompletionProvider					= new Guid("1D139553-F40E-4feb-B19D-74778CFCEEAD");
		public static readonly Guid GuidLangProperties						= new Guid("CB35EC5A-9FB2-4cb6-BB0B-A21451569A37");
		public static readonly Guid GuidXmlLangService						= new Guid("f6819a78-a205-47b5-be1c-675b3c7f0b8e");
		public static readonly Guid PaneGuidDebug							= new Guid("FC076020-078A-11D1-A7DF-00A0C9110051");
		public static readonly Guid GuidCmdUIProject						= new Guid("115C9714-2545-4144-9D1A-ED01FE7ECCB0");
		/// <summary>
		/// Stored as an unsigned 256.
		/// </summary>
		public static readonly uint CmdIdGetItemIdFromNode					= 0x100;

		/// <summary>
		/// This const and the ints below are compiled into each caller, so a change only takes
		/// effect once the callers are rebuilt.
		/// </summary>
		public const string NextDefaultName									= "<name>";
		/// <summary>
		/// The ids run -4010, -4011, -4012, then jump to -4015.
		/// </summary>
		public const int HPropProviderId									= -4010;
		public const int HPropHierarchy										= -4011;
		public const int HPropNode											= -4012;
		public const int HPropDocument										= -4015;
	}
}
