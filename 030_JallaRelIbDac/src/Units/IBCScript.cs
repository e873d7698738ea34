/*
 * Declares fifteen public byte constants, ST_DML through ST_DROP_DATABASE, numbered 100 to 114
 * with no gaps. The static constructor makes the listed units' class initializers run, in order,
 * before it calls the empty InitializeUnit.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;

namespace JallaRel.IbDac.Units
{
	public sealed class IBCScript
	{
		/// <summary>
		/// These are const, so their values are copied into every assembly that compiles against
		/// them, and changing one means rebuilding those assemblies.
		/// </summary>
		public const byte ST_DML = (byte)(100);
		public const byte ST_DDL = (byte)(101);
		public const byte ST_START_SAVEPOINT = (byte)(102);
		public const byte ST_RELEASE_SAVEPOINT = (byte)(103);
		public const byte ST_ROLLBACK_SAVEPOINT = (byte)(104);
		public const byte ST_START_TRANSACTION = (byte)(105);
		public const byte ST_COMMIT_TRANSACTION = (byte)(106);
		public const byte ST_COMMIT_RET_TRANSACTION = (byte)(107);
		public const byte ST_ROLLBACK_TRANSACTION = (byte)(108);
		public const byte ST_ROLLBACK_RET_TRANSACTION = (byte)(109);
		public const byte ST_CONNECT = (byte)(110);
		public const byte ST_RECONNECT = (byte)(111);
		public const byte ST_SET = (byte)(112);
		public const byte ST_CREATE_DATABASE = (byte)(113);
		public const byte ST_DROP_DATABASE = (byte)(114);

		/// <summary>
		/// Dependencies are initialized in the order listed, and InitializeUnit runs last.
		/// </summary>
		static IBCScript()
		{
			// The type's own initializer is already in progress here, so this call returns at
			// once.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCScript).TypeHandle);
			// Each call runs that unit's static initializer if it has not already run.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DAScript).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCParser).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRParser).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBC).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCClasses).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCError).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DAConsts).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(IBCConsts).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.CRAccess).TypeHandle);
			IBCScript.InitializeUnit();
		}

		/// <summary>
		/// The body is empty, so loading this class only triggers the dependency initializers.
		/// </summary>
		public static void InitializeUnit()
		{
		}		
	}
}
