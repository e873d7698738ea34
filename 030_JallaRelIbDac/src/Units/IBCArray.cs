/*
 * Sets up the IBCArray unit and gives one helper that picks a fixed array descriptor length from a
 * TARRAYDESCType value. The static constructor makes the class initializers of the units it lists
 * run, in order, before it calls the empty InitializeUnit.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac;
using JallaRel.IbDac.Units;
using Borland.Vcl;

namespace JallaRel.IbDac.Units
{
	public sealed class IBCArray
	{
		static IBCArray()
		{
			// This type's own initializer is already running on this thread, so this call returns
			// without running it again.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCArray).TypeHandle);
			// Each of these calls runs a dependency's static initializer if it has not run yet, so
			// all of them are initialized before InitializeUnit.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemData).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemUtils).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCCall).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBC).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCClasses).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRParser).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCParser).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCError).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DAConsts).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCConsts).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRAccess).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.MemDS).TypeHandle);
			IBCArray.InitializeUnit();
		}

		/// <summary>
		/// Only adGDS7 gives 212; any other value of the enum gives 136.
		/// </summary>
		internal static int ARRAYDESC_LENGTH(TARRAYDESCType ArrayDescType)
		{
			int Result;
			if (ArrayDescType == TARRAYDESCType.adGDS7)
			{
				Result = 212;
			}
			else
			{
				Result = 136;
			}

			return Result;
		}

		/// <summary>
		/// The body is empty, so the static constructor does nothing beyond the initializer calls
		/// above it.
		/// </summary>
		public static void InitializeUnit()
		{
		}
	}
}
