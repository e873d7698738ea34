/*
 * Runs the static constructors of several unit classes when this class is first used. It also
 * declares two plain structs: one pairs a table with one of its rows, and one holds key field
 * names, key values and a key count.
 */
using System.Data;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using JallaRel.Dac;

namespace JallaRel.Dac.Units
{
	public sealed class DataAdapter
	{
		static DataAdapter()
		{
			// Each type's static constructor runs at most once, so a type that is already
			// initialized is skipped here.
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
			RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
			EnsureInitialized();
		}

		/// <summary>
		/// The body is empty on purpose, because calling it is enough to make the runtime run the
		/// static constructor above first.
		/// </summary>
		public static void EnsureInitialized()
		{
		}
	}
}

namespace JallaRel.Dac
{
	[StructLayout(LayoutKind.Auto)]
	internal struct TableRow
	{
		public DataTable dataTable;
		public DataRow dataRow;
	}

	[StructLayout(LayoutKind.Auto)]
	internal struct KeyDescriptor
	{
		public string KeyFields;
		public object KeyValues;
		public int KeyCount;
	}
}
