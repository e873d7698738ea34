/*
 * Defines an abstract field-attribute node that is tied to one dataset attribute and keeps an
 * ordered list of child field attributes. Interface methods such as HasChild, HasParent, GetChild,
 * GetDataSet and FieldNo wrap inherited or internal helpers, turning bool results into WordBool
 * and handing objects back through out parameters. The constructor creates the child list and
 * Dispose frees it. A nested class-info type records type metadata and provides a factory hook.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel;
using JallaRel.Dac;
using JallaRel.Dac.DsManager.Units;

namespace JallaRel.Dac.DsManager
{
	[TUnitNameAttribute("JallaRel.Dac.DsManager.DsmClasses")]
	public abstract class TCommonFieldAttr : TCustomComponentAttr, IDsmCommonFieldAttr
	{
		internal TCommonFieldAttr GetChildAttr(int Index)
		{
			TCommonFieldAttr result;
			// The "as" cast yields null instead of throwing when the stored element is not a
			// TCommonFieldAttr.
			result = FChildList[Index] as TCommonFieldAttr;
			return result;
		}

		protected internal string DataTypeToStr(TFieldType DataType)
		{
			string result;
			result = Borland.Vcl.Units.TypInfo.GetEnumName(typeof(TFieldType), (int)DataType);
			Borland.Delphi.Units.System.__n69a0037439630d3c9fbaef53(ref result, 1, 2);
			return result;
		}

		public TCommonFieldAttr(TCustomComponentAttr Owner, TCustomComponentAttr DataSetAttr, __na21253d601aa31a4612b438b ComponentClassType, TSvcManager SvcManager, TDataSetList DataSetList)
			: base(Owner, ComponentClassType, SvcManager, DataSetList)
		{
			if (DataSetAttr == null)
			{
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\DatasetManager\\DsmClasses.pas", 6551);
			}
			// The cast throws InvalidCastException for a non-null owner that is not a
			// TDataSetAttr, and stores null when the argument is null.
			FDataSetAttr = (TDataSetAttr)DataSetAttr;
			FChildList = new TDsmObjectList();
		}

		public override void Dispose()
		{
			// The Disposed_ flag makes repeated calls harmless, so the child list is freed only
			// once and before the base cleanup.
			if (!Disposed_)
			{
				FChildList.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}

		public TDataSetAttr GetDataSetAttr()
		{
			TDataSetAttr result;
			result = FDataSetAttr;
			return result;
		}

		public void DeleteChild(int Index)
		{
			FChildList.Delete(Index);
		}

		public virtual int GetFieldType()
		{
			int result = 0;
			// If this call returns, the base version yields 0, so derived classes are expected to
			// replace it.
			Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Must be overriden", "D:\\Projects\\Delphi\\Dac\\Source\\DatasetManager\\DsmClasses.pas", 6609);
			return result;
		}

		public WordBool HasChild()
		{
			WordBool result;
            WordBool tmp;
            // True maps to WordBool -1 and false maps to 0.
            tmp = IsHasChild() ? (WordBool)(-1) : (WordBool)(0);
            result = tmp;
			return result;
		}

		public WordBool HasParent(out IDsmCommonFieldAttr Parent)
		{
			WordBool result;
			WordBool tmp;
			tmp = IsHasParent(out Parent) ? (WordBool)(-1) : (WordBool)(0);
			result = tmp;
			return result;
		}

		public int GetChildCount()
		{
			int result;
			result = FChildList.Count;
			return result;
		}

		public void GetChild(int Index, out IDsmCommonFieldAttr Child)
		{
			Child = GetChildAttr(Index);
		}

		public void GetDataSet(out IDsmDataSetAttr DataSet)
		{
			DataSet = FDataSetAttr;
		}

		public int FieldNo()
		{
			int result;
			result = IsGetFieldNo();
			return result;
		}

		[System.Runtime.CompilerServices.IndexerName("Child")]
		[System.ComponentModel.Browsable(false)]
		public TCommonFieldAttr this[int Index]
		{
			get
			{
				TCommonFieldAttr result;
				result = GetChildAttr(Index);
				return result;
			}
		}

		static TCommonFieldAttr()
		{
			// Runs the class constructor of DsmClasses before this type is first used.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.DsmClasses).TypeHandle);
		}

		[CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public class CommonFieldClassInfo : TCustomComponentAttr.r
		{
			public CommonFieldClassInfo()
				: base()
			{
				FInstanceTypeHandle = typeof(TCommonFieldAttr).TypeHandle;
				FClassParent = bx;
			}

			static CommonFieldClassInfo()
			{
				// Builds the shared ci instance, then runs TCommonFieldAttr's class constructor.
				ci = new CommonFieldClassInfo();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCommonFieldAttr).TypeHandle);
			}

			public override object CreateInstance(TCustomComponentAttr Owner, TCustomComponentAttr DataSetAttr, __na21253d601aa31a4612b438b ComponentClassType, TSvcManager SvcManager, TDataSetList DataSetList)
			{
				// Always returns null and ignores every argument.
				object result = null;
				return result;
			}
		}
	}
}
