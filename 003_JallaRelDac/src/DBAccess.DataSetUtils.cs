/*
 * Reopens a dataset for a moment so that it fetches only one row, then puts back its Debug,
 * FetchAll, FetchRows and Active settings. QuickOpen and Restore share a nesting counter and the
 * saved settings. Only the outermost QuickOpen saves state and reopens, only the Restore that
 * brings the counter back to zero restores it, and nested calls must name the same dataset.
 * DATransaction forces the class constructors of the units it depends on to run in a fixed order
 * before its own initialization.
 */
using System;
using System.Runtime.InteropServices;
using JallaRel.Dac.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi;
using Borland.Delphi.Units;

namespace JallaRel.Dac
{

	[TUnitName("JallaRel.Dac.DBAccess")]
	public partial class TDADataSetUtils
	{
	/// <summary>
	/// Number of QuickOpen calls not yet matched by a Restore.
	/// </summary>
	protected internal int FCount;
	/// <summary>
	/// The dataset being worked on; it is null when no QuickOpen is outstanding.
	/// </summary>
	protected internal TCustomDADataSet FDataSet = null;
	protected internal bool FOldActive;
	protected internal bool FOldDebug;
	protected internal bool FOldFetchAll;
	protected internal int FOldFetchRows;

	public virtual void QuickOpen(TCustomDADataSet DataSet, [DefaultParameterValue(false)] bool Refresh)
	{
		// The counter rises before any check, so every call needs a matching Restore, even one
		// that raised an assertion.
		FCount++;
		if (FCount > 1)
		{
			// A nested call must pass the dataset that the outer call saved.
			if (!object.Equals(FDataSet, DataSet))
				Borland.Delphi.Units.System.AssertError("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 10692);
		}
		else
		{
			if (FDataSet != null)
				Borland.Delphi.Units.System.AssertError("TDADataSetUtils.QuickOpen - twice call", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 10696);
			FDataSet = DataSet;
			FOldActive = DataSet.Active;
			FOldDebug = DataSet.Debug;
			FOldFetchAll = DataSet.FetchAll;
			FOldFetchRows = DataSet.FetchRows;
			// An already open dataset is left alone unless Refresh is set. Otherwise Debug and
			// FetchAll are switched off, and the dataset is closed before FetchRows drops to 1 and
			// it runs again.
			if (!DataSet.Active || Refresh)
			{
				DataSet.Debug = false;
				DataSet.FetchAll = false;
				DataSet.Close();
				DataSet.FetchRows = 1;
				DataSet.Execute();
			}
		}
	}

	public virtual void Restore([DefaultParameterValue(true)] bool RestoreActive)
	{
		if (FDataSet == null)
			Borland.Delphi.Units.System.AssertError("TDADataSetUtils.Restore without QuickOpen", "D:\\Projects\\Delphi\\Dac\\Source\\DBAccess.pas", 10715);
		FCount--;
		// Example: QuickOpen runs a closed dataset whose FetchRows is 25 with a value of 1. Here 1
		// differs from 25, so the dataset is closed, FetchRows goes back to 25, and Active returns
		// to false. An open dataset quick-opened without Refresh keeps its FetchRows and stays
		// open.
		if (FCount <= 0)
		{
			FDataSet.Debug = FOldDebug;
			FDataSet.FetchAll = FOldFetchAll;
			if (RestoreActive)
			{
				if (FDataSet.FetchRows != FOldFetchRows)
				{
					FDataSet.Active = false;
					FDataSet.FetchRows = FOldFetchRows;
				}
				FDataSet.Active = FOldActive;
			}
			// Clearing the reference lets a later QuickOpen start as a new outer call.
			FDataSet = null;
		}
	}

	public void QuickOpenAndRestore(TCustomDADataSet DataSet, [DefaultParameterValue(false)] bool Refresh)
	{
		try 
		{
			QuickOpen(DataSet, Refresh);
		}
		finally
		{
			// Restore runs even if QuickOpen throws, which keeps the counter balanced.
			Restore(true);
		}
	}


	public void Free()
	{
		TObjectHelper.Free(this);
	}

	[return: TAliasType(typeof(_TClass))]
	public _TClass ClassType()
	{
		return TObjectHelper.ClassType(this);
	}

	[TMethod(4)]
	public static string ClassName(MetaClass Self)
	{
		return TObjectHelper.ClassName((_TClass)(Self));
	}

	[TMethod(4)]
	public static bool ClassNameIs(MetaClass Self, [In] string Name)
	{
		return TObjectHelper.ClassNameIs((_TClass)(Self), Name);
	}

	[TMethod(4)]
	[return: TAliasType(typeof(_TClass))]
	public static _TClass ClassParent(MetaClass Self)
	{
		return TObjectHelper.ClassParent((_TClass)(Self));
	}

	[TMethod(4)]
	public static System.Type ClassInfo(MetaClass Self)
	{
		return TObjectHelper.ClassInfo((_TClass)(Self));
	}

	[TMethod(4)]
	public static bool InheritsFrom(MetaClass Self, _TClass AClass)
	{
		return TObjectHelper.InheritsFrom((_TClass)(Self), AClass);
	}

	[TMethod(4)]
	public static System.Reflection.MemberInfo MethodAddress(MetaClass Self, [In] string AName)
	{
		return TObjectHelper.MethodAddress((_TClass)(Self), AName);
	}

	[TMethod(4)]
	public static string MethodName(MetaClass Self, System.Reflection.MemberInfo ACode)
	{
		return TObjectHelper.MethodName((_TClass)(Self), ACode);
	}

	public object FieldAddress([In] string AName)
	{
		return TObjectHelper.FieldAddress(this, AName);
	}

	public void Dispatch(ref object Message)
	{
		TObjectHelper.Dispatch(this, ref Message);
	}

	static TDADataSetUtils()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DBAccess).TypeHandle);
	}
}
}

namespace JallaRel.Dac.Units
{
	using JallaRel.Dac;
	using Borland.Vcl;

	public sealed class DATransaction
	{
	
		static DATransaction()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DATransaction).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRAccess).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DASQLMonitor).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DAConsts).TypeHandle);
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
			// Runs only after every unit listed above has been initialized.
			UnitInitialization();
		}

		public static void UnitInitialization()
		{
		}
	}
}
