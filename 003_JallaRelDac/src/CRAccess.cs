/*
 * Keeps three kinds of data-access metadata: table name/alias entries, parameter descriptors, and
 * an abstract cursor base. TCRTablesInfo owns an array of TCRTableInfo items and two
 * case-insensitive string lists sorted by name and by alias, which map a name back to an item.
 * Whenever an item's name or alias changes, the item tells its owner, which rebuilds the matching
 * list unless an update block is open. TParamDescs owns and frees its TParamDesc entries and finds
 * them by name. Each TParamDesc keeps a variant value with a null flag that is derived from that
 * value.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Vcl;
using JallaRel.Dac.Units;
using Borland.Delphi;
using Borland.Delphi.Units;
namespace JallaRel.Dac
{
	[TUnitName("JallaRel.Dac.CRAccess")]
	public partial class TCRTableInfo 
	{
		#region Delphi Approximation
		/// <summary>
		/// Owning collection. It may be null, in which case name and alias changes notify no one.
		/// </summary>
		protected internal TCRTablesInfo FOwner;
		/// <summary>
		/// Position of this item in the owner's array. It is -1 from construction until InternalAdd
		/// sets it, and IndexByName uses it to turn a sorted-list hit back into an array index.
		/// </summary>
		protected internal int FIndex;
		protected internal string FTableName;
		protected internal string FTableAlias;
		protected internal bool FIsView;
		/// <summary>
		/// Storing the name first matters: the owner rebuilds its sorted name list from each item's
		/// current TableName, so the new value must already be in place when TableNameChanged runs.
		/// </summary>
		protected internal void SetTableName(string Value )
		{
			FTableName = Value;
			if (( FOwner != null ))
			{
				FOwner.TableNameChanged();
			}
		}
		
		/// <summary>
		/// Same order as SetTableName: store first, then ask the owner to rebuild its alias list.
		/// </summary>
		protected internal void SetTableAlias(string Value )
		{
			FTableAlias = Value;
			if (( FOwner != null ))
			{
				FOwner.TableAliasChanged();
			}
		}
		
		/// <summary>
		/// By default the full name is the plain table name. It is virtual so a descendant can
		/// compose it differently.
		/// </summary>
		protected internal virtual string GetTableNameFull()
		{
			return FTableName;
		}
		
		/// <summary>
		/// The base setter stores nothing, so assigning TableNameFull (as Normalize does) only has
		/// an effect in a descendant that overrides this.
		/// </summary>
		protected internal virtual void SetTableNameFull(string Value )
		{
		}
		
		#endregion
		#region Host contructor
		public TCRTableInfo(TCRTablesInfo Owner) 
		{
			FOwner = Owner;
			FIndex = -1;
		}
		#endregion
		#region Consts
		#endregion
		#region Properties
		[Browsable(false)]
		public string TableName
		{
			get
			{
				return FTableName;
			}
			set
			{
				this.SetTableName(value);
			}
		}
		
		[Browsable(false)]
		public string TableAlias
		{
			get
			{
				return FTableAlias;
			}
			set
			{
				this.SetTableAlias(value);
			}
		}
		
		[Browsable(false)]
		public string TableNameFull
		{
			get
			{
				return GetTableNameFull();
			}
			set
			{
				this.SetTableNameFull(value);
			}
		}
		
		/// <summary>
		/// Unlike TableName and TableAlias, setting IsView or Index does not notify the owner or
		/// touch its lookup lists.
		/// </summary>
		[Browsable(false)]
		public bool IsView
		{
			get
			{
				return FIsView;
			}
			set
			{
				FIsView = value;
			}
		}
		
		[Browsable(false)]
		public int Index
		{
			get
			{
				return FIndex;
			}
			set
			{
				FIndex = value;
			}
		}
		#endregion
		#region Methods
		/// <summary>
		/// Wraps Value in LeftQ and RightQ unless the class reference's IsQuoted says it is already
		/// quoted, so quoting twice does not nest. Example: Value Emp with '[' and ']' gives [Emp],
		/// and passing [Emp] again returns it unchanged if IsQuoted accepts it.
		/// </summary>
		[TMethod(MethodKind.Static)]
		public static string Quote(TCRTableInfo.TCRTableInfoClass Self, [In] string Value, [In] char LeftQ, [In] char RightQ)
		{
			string __Result = default(string);
			if ((!Self.IsQuoted(Value)))
			{
				__Result = string.Concat(@System.Char.ToString(LeftQ), Value, @System.Char.ToString(RightQ));
			}
			else
			{
				__Result = Value;
			}
			return __Result;
		}
		
		/// <summary>
		/// When IsQuoted reports true, the first and last characters are dropped: a 5-character
		/// value yields its 3 inner characters. Otherwise Value comes back as given.
		/// </summary>
		[TMethod(MethodKind.Static)]
		public static string UnQuote(TCRTableInfo.TCRTableInfoClass Self, [In] string Value)
		{
			string __Result = default(string);
			if (Self.IsQuoted(Value))
			{
				__Result = Value.Substring(1, ((Value != null ) ? (Value.Length ) : ( 0)) - 2);
			}
			else
			{
				__Result = Value;
			}
			return __Result;
		}
		
		#endregion
		#region TObject
		/// <summary>
		/// Each member of this region forwards to TObjectHelper, passing either this instance or
		/// the class reference given as Self.
		/// </summary>
		public void Free()
		{
			TObjectHelper.Free(this);
		}
		
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public __na21253d601aa31a4612b438b ClassType()
		{
			return TObjectHelper.ClassType(this);
		}
		
		[TMethod(MethodKind.Static)]
		public static string ClassName(TCRTableInfo.TCRTableInfoClass Self)
		{
			return TObjectHelper.ClassName((__na21253d601aa31a4612b438b)Self);
		}
		
		[TMethod(MethodKind.Static)]
		public static bool ClassNameIs(TCRTableInfo.TCRTableInfoClass Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs((__na21253d601aa31a4612b438b)Self, Name);
		}
		
		[TMethod(MethodKind.Static)]
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public static __na21253d601aa31a4612b438b ClassParent(TCRTableInfo.TCRTableInfoClass Self)
		{
			return TObjectHelper.ClassParent((__na21253d601aa31a4612b438b)Self);
		}
		
		[TMethod(MethodKind.Static)]
		public static Type ClassInfo(TCRTableInfo.TCRTableInfoClass Self)
		{
			return TObjectHelper.ClassInfo((__na21253d601aa31a4612b438b)Self);
		}
		
		[TMethod(MethodKind.Static)]
		public static bool InheritsFrom(TCRTableInfo.TCRTableInfoClass Self, __na21253d601aa31a4612b438b AClass)
		{
			return TObjectHelper.InheritsFrom((__na21253d601aa31a4612b438b)Self, AClass);
		}
		
		[TMethod(MethodKind.Static)]
		public static System.Reflection.MemberInfo MethodAddress(TCRTableInfo.TCRTableInfoClass Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress((__na21253d601aa31a4612b438b)Self, AName);
		}
		
		[TMethod(MethodKind.Static)]
		public static string MethodName(TCRTableInfo.TCRTableInfoClass Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName((__na21253d601aa31a4612b438b)Self, ACode);
		}
		
		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}
		
		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}
		#endregion
	}
	
	[TUnitName("JallaRel.Dac.CRAccess")]
	public partial class TCRTablesInfo : System.IDisposable 
	{
		#region Delphi Approximation
		/// <summary>
		/// Items in insertion order. Each item's Index equals its slot here.
		/// </summary>
		protected internal TCRTableInfo[] FList;
		/// <summary>
		/// Nesting depth of BeginUpdate/EndUpdate. While it is nonzero the sorted lists are not
		/// rebuilt and name lookups scan FList directly.
		/// </summary>
		protected internal int FUpdateCount;
		/// <summary>
		/// Name-sorted view holding each name with its item as the attached object. It is only
		/// current while FUpdateCount is 0.
		/// </summary>
		protected internal TStringList FTableNameList;
		protected internal TStringList FTableAliasList;
		/// <summary>
		/// Set by Normalize and reset by Clear. While set, lookup keys are normalized the same way
		/// the stored names were.
		/// </summary>
		protected internal bool FIsNormalized;
		protected internal bool Disposed_;
		/// <summary>
		/// Valid range is 0..Count-1. Anything else throws an Exception built from the list-index
		/// error text.
		/// </summary>
		internal TCRTableInfo GetItem(int Index)
		{
			TCRTableInfo __Result = default(TCRTableInfo);
			if (Index < 0 || Index >= this.Count )
			{
				throw new Exception(Borland.Vcl.Units.SysUtils.Format(Borland.Vcl.Units.RTLConsts.SListIndexError, new object[] { Index }));
			}
			__Result = FList[Index];
			return __Result;
		}
		
		/// <summary>
		/// Out-of-range indexes and assigning the object already stored are ignored silently,
		/// unlike GetItem, which throws.
		/// </summary>
		internal void SetItem(int Index, [In] TCRTableInfo Value)
		{
			if (Index >= 0 && Index < (int)Count && !System.Object.Equals(Value, FList[Index]))
			{
				FList[Index] = Value;
			}
		}
		
		/// <summary>
		/// Grows the array by exactly one slot per call and records the slot in the item. The
		/// sorted lists are not rebuilt here; the item appears in them once its name or alias is
		/// set, or on the next Changed.
		/// </summary>
		protected internal void InternalAdd(TCRTableInfo TableInfo)
		{
			int Index = default(int);
			Index = (int)Count;
			Array.Resize(ref this.FList, Index + 1);
			FList[Index] = TableInfo;
			TableInfo.Index = Index;
		}
		
		/// <summary>
		/// Rebuilds both lookup lists. Each half does nothing while an update block is open.
		/// </summary>
		protected internal void Changed()
		{
			TableNameChanged();
			TableAliasChanged();
		}
		
		/// <summary>
		/// Rebuilds the whole name list from scratch and re-sorts it, so every single name change
		/// costs a full pass over all items.
		/// </summary>
		protected internal void TableNameChanged()
		{
			int I = default(int);
			if (FUpdateCount == 0)
			{
				FTableNameList.Clear();
				for (I = 0; I <= ((int)Count - 1); I ++)
				{
					FTableNameList.AddObject(FList[I].TableName, FList[I]);
				}
				FTableNameList.Sort();
			}
		}
		
		protected internal void TableAliasChanged()
		{
			int I = default(int);
			if (FUpdateCount == 0)
			{
				FTableAliasList.Clear();
				for (I = 0; I <= ((int)Count - 1); I ++)
				{
					FTableAliasList.AddObject(FList[I].TableAlias, FList[I]);
				}
				FTableAliasList.Sort();
			}
		}
		
		/// <summary>
		/// A null array counts as empty, so Count is 0 before the first Add.
		/// </summary>
		protected internal int GetCount()
		{
			return (FList != null ) ? (FList.Length )  : ( 0);
		}
		
		#endregion
		#region Host contructor
		/// <summary>
		/// Both lists ignore case, so lookups through them match the case-insensitive AnsiSameText
		/// scan used during updates.
		/// </summary>
		public TCRTablesInfo(TCRTableInfo.TCRTableInfoClass TableInfoClass )
		{
			FTableInfoClass = TableInfoClass;
			FTableNameList = new TStringList();
			FTableAliasList = new TStringList();
			FTableNameList.CaseSensitive = false;
			FTableAliasList.CaseSensitive = false;
			FUpdateCount = 0;
		}
		#endregion
		#region Destructor
		/// <summary>
		/// Disposed_ keeps a second call from freeing the lists again. Clear runs first because it
		/// still uses the lists through Changed.
		/// </summary>
		public virtual void Dispose()
		{
			if (! Disposed_)
			{
				Clear();
				FTableNameList.Free();
				FTableAliasList.Free();
				Disposed_ = true;
			}
		}
		#endregion
		#region Consts
		#endregion
		#region Properties
		[IndexerName("Items")]
		[Browsable(false)]
		public TCRTableInfo this[int Index]
		{
			get
			{
				TCRTableInfo __Result = default(TCRTableInfo);
				__Result = GetItem(Index);
				return __Result;
			}
			[param: In]
			set
			{
				this.SetItem(Index, value);
			}
		}
		
		[Browsable(false)]
		public int Count
		{
			get
			{
				return GetCount();
			}

		}
		
		[Browsable(false)]
		public TCRTableInfo.TCRTableInfoClass TableInfoClass
		{
			get
			{
				return FTableInfoClass;
			}

		}
		#endregion
		#region Methods
		/// <summary>
		/// The item is built through the class reference with this collection as owner, so
		/// descendant item types can be produced. Its name and alias start unset.
		/// </summary>
		public TCRTableInfo Add()
		{
			TCRTableInfo __Result = default(TCRTableInfo);
			__Result = (TCRTableInfo)(TableInfoClass.Create(this) as TCRTableInfo);
			InternalAdd(__Result);
			return __Result;
		}
		
		/// <summary>
		/// Frees every item before shrinking the array, then empties the lookup lists and drops the
		/// normalized state. An already empty collection is left untouched.
		/// </summary>
		public void Clear()
		{
			int I = default(int);
			if ((Count > 0))
			{
				for (I = 0; I <= ((int)Count - 1); I ++)
				{
					FList[I].Free();
				}
				Array.Resize(ref this.FList, 0);
				Changed();
				FIsNormalized = false;
			}
		}
		
		/// <summary>
		/// Calls may nest. Only the EndUpdate that brings the count back to 0 causes a real
		/// rebuild.
		/// </summary>
		public virtual void BeginUpdate()
		{
			FUpdateCount ++;
		}
		
		/// <summary>
		/// Changed runs on every EndUpdate, but it only rebuilds once the count is 0. Example:
		/// Begin, Begin, End leaves count 1 and no rebuild; the next End brings it to 0 and
		/// rebuilds both lists.
		/// </summary>
		public virtual void EndUpdate()
		{
			FUpdateCount --;
			Changed();
		}
		
		/// <summary>
		/// Wrapped in an update block so the two setter notifications per item do not each rebuild
		/// a list. EndUpdate in finally rebuilds once, even if NormalizeName throws part way.
		/// </summary>
		public void Normalize()
		{
			int I = default(int);
			BeginUpdate();
			try
			{
				for (I = 0; I <= ((int)Count - 1); I ++)
				{
					FList[I].TableName = TableInfoClass.NormalizeName(FList[I].TableName, false);
					FList[I].TableAlias = TableInfoClass.NormalizeName(FList[I].TableAlias, false);
					FList[I].TableNameFull = TableInfoClass.NormalizeName(FList[I].TableNameFull, false);
				}
				// Set only after every item is normalized, so an exception in the loop leaves
				// lookups comparing keys unnormalized.
				FIsNormalized = true;
			}
			finally
			{
				EndUpdate();
			}
		}
		
		/// <summary>
		/// Returns null rather than throwing when the name is absent.
		/// </summary>
		public TCRTableInfo FindByName(string TableName)
		{
			TCRTableInfo __Result = default(TCRTableInfo);
			int I = default(int);
			I = IndexByName(TableName);
			if (I == -1)
			{
				__Result = null;
			}
			else
			{
				__Result = FList[I];
			}
			return __Result;
		}
		
		/// <summary>
		/// Linear scan using Object.Equals. When nothing matches the loop ends at Count, which
		/// becomes -1; an empty collection also gives -1.
		/// </summary>
		public int IndexOf(TCRTableInfo TableInfo)
		{
			int __Result = default(int);
			for (__Result = 0; ( __Result < (int)Count && ! Object.Equals(FList[__Result], TableInfo) ); ++ __Result)
			{
			}
			if (__Result == (int)Count)
			{
				__Result =  -1;
			}
			return __Result;
		}
		
		/// <summary>
		/// The position in the sorted list is not the array index, so the hit is mapped back
		/// through the stored item's Index. Example: items Orders (0) and Emp (1) sort as Emp,
		/// Orders; IndexByName("emp") hits position 0, whose item has Index 1, so 1 is returned.
		/// </summary>
		public int IndexByName(string TableName)
		{
			int __Result = default(int);
			int I = default(int);
			if (FIsNormalized)
			{
				TableName = TableInfoClass.NormalizeName(TableName, false);
			}
			if (FUpdateCount == 0)
			{
				__Result = FTableNameList.IndexOf(TableName);
				if ((__Result != -1))
				{
					__Result = (FTableNameList.get_Objects(__Result) as TCRTableInfo).Index;
				}
			}
			else
			{
				// The sorted list may be stale inside an update block, so the live array is
				// scanned, returning the lowest matching index or -1.
				__Result =  -1;
				for (I = 0; I <= ((int)Count - 1); I ++)
				{
					if (MemUtils.AnsiSameText(FList[I].TableName, TableName))
					{
						__Result = I;
						break;
					}
				}
			}
			return __Result;
		}
		
		/// <summary>
		/// Same lookup as IndexByName but over aliases, including the mapping from sorted position
		/// back to the item's Index.
		/// </summary>
		public int IndexByAlias(string TableAlias)
		{
			int __Result = default(int);
			int I = default(int);
			if (FIsNormalized)
			{
				TableAlias = TableInfoClass.NormalizeName(TableAlias, false);
			}
			if (FUpdateCount == 0)
			{
				__Result = FTableAliasList.IndexOf(TableAlias);
				if ((__Result != -1))
				{
					__Result = (FTableAliasList.get_Objects(__Result) as TCRTableInfo).Index;
				}
			}
			else
			{
				__Result =  -1;
				for (I = 0; I <= ((int)Count - 1); I ++)
				{
					if (MemUtils.AnsiSameText(FList[I].TableAlias, TableAlias))
					{
						__Result = I;
						break;
					}
				}
			}
			return __Result;
		}
		#endregion
		#region TObject
		public void Free()
		{
			TObjectHelper.Free(this);
		}
		
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public __na21253d601aa31a4612b438b ClassType()
		{
			return TObjectHelper.ClassType(this);
		}
		
		[TMethod(MethodKind.Static)]
		public static string ClassName(TCRTablesInfo.co Self)
		{
			return TObjectHelper.ClassName((__na21253d601aa31a4612b438b)Self);
		}
		
		[TMethod(MethodKind.Static)]
		public static bool ClassNameIs(TCRTablesInfo.co Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs((__na21253d601aa31a4612b438b)Self, Name);
		}
		
		[TMethod(MethodKind.Static)]
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public static __na21253d601aa31a4612b438b ClassParent(TCRTablesInfo.co Self)
		{
			return TObjectHelper.ClassParent((__na21253d601aa31a4612b438b)Self);
		}
		
		[TMethod(MethodKind.Static)]
		public static Type ClassInfo(TCRTablesInfo.co Self)
		{
			return TObjectHelper.ClassInfo((__na21253d601aa31a4612b438b)Self);
		}
		
		[TMethod(MethodKind.Static)]
		public static bool InheritsFrom(TCRTablesInfo.co Self, __na21253d601aa31a4612b438b AClass)
		{
			return TObjectHelper.InheritsFrom((__na21253d601aa31a4612b438b)Self, AClass);
		}
		
		[TMethod(MethodKind.Static)]
		public static System.Reflection.MemberInfo MethodAddress(TCRTablesInfo.co Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress((__na21253d601aa31a4612b438b)Self, AName);
		}
		
		[TMethod(MethodKind.Static)]
		public static string MethodName(TCRTablesInfo.co Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName((__na21253d601aa31a4612b438b)Self, ACode);
		}
		
		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}
		
		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}
		#endregion
	}
	
	[TUnitName("JallaRel.Dac.CRAccess")]
	public partial class TParamDescs : TDAList 
	{
		#region Consts
		#endregion
		#region Properties
		/// <summary>
		/// The as cast yields null for an entry that is not a TParamDesc instead of throwing.
		/// </summary>
		internal TParamDesc GetItems(int Index)
		{
			return base[(int)Index] as TParamDesc;
		}
		
		[IndexerName("Items")]
		[Browsable(false)]
		public new TParamDesc this[int Index]
		{
			get
			{
				TParamDesc __Result = default(TParamDesc);
				__Result = GetItems(Index);
				return __Result;
			}
		}
		
		#endregion
		#region Methods
		/// <summary>
		/// Clearing first frees the owned descriptors before the base list is disposed. Disposed_
		/// makes repeat calls do nothing.
		/// </summary>
		public override void Dispose()
		{
			if (! Disposed_)
			{
				Clear();
				base.Dispose();
				Disposed_ = true;
			}
		}
		
		/// <summary>
		/// The list owns its descriptors: each non-null entry is freed before the base list drops
		/// its references, so callers must not keep using them after Clear.
		/// </summary>
		public override void Clear()
		{
			int I = default(int);
			for (I = 0; I <= ((int)Count - 1); I ++)
			{
				if (this[I] != null )
				{
					this[I].Free();
				}
			}
			base.Clear();
		}
		
		/// <summary>
		/// Returns the first entry whose name matches ignoring case, skipping null slots, or null
		/// when none match.
		/// </summary>
		public TParamDesc FindParam(string Name)
		{
			TParamDesc __Result = default(TParamDesc);
			int I = default(int);
			__Result =  null;
			for (I = 0; I <= ((int)Count - 1); I ++)
			{
				if (this[I] != null && MemUtils.AnsiCompareText(this[I].FName, Name) == 0)
				{
					__Result = this[I];
					break;
				}
			}
			return __Result;
		}
		
		/// <summary>
		/// Calls _Assert when FindParam finds nothing, then returns FindParam's result.
		/// </summary>
		public TParamDesc ParamByName(string Name)
		{
			TParamDesc __Result = default(TParamDesc);
			__Result = FindParam(Name);
			if (__Result == null)
			{
				Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\CRAccess.pas", 2249);
			}
			return __Result;
		}
		#endregion
	}
	
	[TUnitName("JallaRel.Dac.CRAccess")]
	public partial class TParamDesc : System.IDisposable 
	{
		#region Delphi Approximation
		protected internal string FName;
		protected internal ushort FDataType;
		protected internal ushort FSubDataType;
		protected internal TParamDirection FParamType;
		protected internal int FSize;
		/// <summary>
		/// Variant payload. It is either a plain value or a TSharedObject, and GetObject and
		/// SetNull treat the two differently.
		/// </summary>
		protected internal object FData;
		/// <summary>
		/// Kept in step with FData by SetValue, but set directly by SetNull and left alone by
		/// SetObject.
		/// </summary>
		protected internal bool FIsNull;
		protected internal bool FIsBound;
		protected internal bool FConvertEOL;
		protected internal bool FNational;
		protected internal bool Disposed_;
		
		protected internal string Name
		{
			get
			{
				return FName;
			}
			set
			{
				FName = value;
			}
		}
		
		protected internal ushort DataType
		{
			get
			{
				return FDataType;
			}
			set
			{
				FDataType = value;
			}
		}
		
		protected internal TParamDirection ParamType
		{
			get
			{
				return FParamType;
			}
			set
			{
				FParamType = value;
			}
		}
		
		protected internal int Size
		{
			get
			{
				return FSize;
			}
			set
			{
				FSize = value;
			}
		}
		#endregion
		#region Host contructor
		/// <summary>
		/// A new descriptor starts with data type 0 and counts as bound.
		/// </summary>
		public TParamDesc()
		{
			FDataType = 0;
			FIsBound = true;
		}
		#endregion
		#region Destructor
		public virtual void Dispose()
		{
			if (! Disposed_)
			{
				Destroy();
				Disposed_ = true;
			}
		}
		#endregion
		#region Consts
		#endregion
		#region Properties
		[Variant]
		[Browsable(false)]
		public object Value
		{
			// The getter reads FData directly and the setter goes through the virtual SetValue, so
			// an override of GetValue does not change what Value returns.
			[return: Variant]
			get
			{
				return FData;
			}
			[param: In]
			[param: Variant]
			set
			{
				this.SetValue(value);
			}
		}
		#endregion
		#region Methods
		public void Clear()
		{
			FDataType = 0;
		}
		
		public string GetName()
		{
			return FName;
		}
		
		public void SetName(string Value)
		{
			FName = Value;
		}
		
		public ushort GetDataType()
		{
			return FDataType;
		}
		
		public virtual void SetDataType(ushort Value)
		{
			FDataType = Value;
		}
		
		public ushort GetSubDataType()
		{
			return FSubDataType;
		}
		
		public virtual void SetSubDataType(ushort Value)
		{
			FSubDataType = Value;
		}
		
		public TParamDirection GetParamType()
		{
			return FParamType;
		}

		public void SetParamType(TParamDirection Value)
		{
			FParamType = Value;
		}
		
		public int GetSize()
		{
			return FSize;
		}
		
		public virtual void SetSize(int Value)
		{
			FSize = Value;
		}
		
		[return: Variant]
		public virtual object GetValue()
		{
			return FData;
		}
		
		/// <summary>
		/// Null is derived from the variant: an Empty or Null value sets FIsNull true, and anything
		/// else sets it false. Example: 5 gives false; Unassigned gives true.
		/// </summary>
		public virtual void SetValue([In] [Variant] object Value)
		{
			FData = Value;
			if (!Borland.Vcl.Units.Variants.VarIsEmpty(FData) && ! Borland.Vcl.Units.Variants.VarIsNull(FData))
			{
				FIsNull = false;
			}
			else
			{
				FIsNull = true;
			}
		}
		
		/// <summary>
		/// Empty or Null data yields null. Otherwise the data is expected to be a TSharedObject,
		/// and _Assert is called before the cast when it is not.
		/// </summary>
		public virtual TSharedObject GetObject()
		{
			TSharedObject __Result = default(TSharedObject);
			if (Borland.Vcl.Units.Variants.VarIsEmpty(FData) || Borland.Vcl.Units.Variants.VarIsNull(FData))
			{
				__Result = null;
			}
			else
			{
				if (!(FData is TSharedObject))
				{
					Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Dac\\Source\\CRAccess.pas", 2154);
				}
				__Result = FData as TSharedObject;
			}
			return __Result;
		}
		
		/// <summary>
		/// Stores the object without updating FIsNull, so the null flag keeps whatever it was
		/// before.
		/// </summary>
		public virtual void SetObject(TSharedObject Value)
		{
			FData = Value;
		}
		
		public virtual bool GetNull()
		{
			return FIsNull;
		}
		
		/// <summary>
		/// Scalar data is discarded even when Value is false, while a TSharedObject payload is
		/// kept, so an object-holding parameter keeps its object across null changes.
		/// </summary>
		public virtual void SetNull([In] bool Value)
		{
			FIsNull = Value;
			if (!(FData is TSharedObject))
			{
				FData =  Borland.Vcl.Units.Variants.Unassigned();
			}
		}
		
		public bool GetIsBound()
		{
			return FIsBound;
		}
		
		public virtual void SetIsBound(bool Value)
		{
			FIsBound = Value;
		}
		
		public virtual bool GetNational()
		{
			return FNational;
		}
		
		public virtual void SetNational(bool Value)
		{
			FNational = Value;
		}
		
		public void SetConvertEOL([In] bool Value)
		{
			FConvertEOL = Value;
		}
		#endregion
		#region TObject
		public void Free()
		{
			TObjectHelper.Free(this);
		}
		
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public __na21253d601aa31a4612b438b ClassType()
		{
			return TObjectHelper.ClassType(this);
		}
		
		[TMethod(MethodKind.Static)]
		public static string ClassName(TParamDesc.cq Self)
		{
			return TObjectHelper.ClassName((__na21253d601aa31a4612b438b)Self);
		}
		
		[TMethod(MethodKind.Static)]
		public static bool ClassNameIs(TParamDesc.cq Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs((__na21253d601aa31a4612b438b)Self, Name);
		}
		
		[TMethod(MethodKind.Static)]
		[return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
		public static __na21253d601aa31a4612b438b ClassParent(TParamDesc.cq Self)
		{
			return TObjectHelper.ClassParent((__na21253d601aa31a4612b438b)Self);
		}
		
		[TMethod(MethodKind.Static)]
		public static Type ClassInfo(TParamDesc.cq Self)
		{
			return TObjectHelper.ClassInfo((__na21253d601aa31a4612b438b)Self);
		}
		
		[TMethod(MethodKind.Static)]
		public static bool InheritsFrom(TParamDesc.cq Self, __na21253d601aa31a4612b438b AClass)
		{
			return TObjectHelper.InheritsFrom((__na21253d601aa31a4612b438b)Self, AClass);
		}
		
		[TMethod(MethodKind.Static)]
		public static System.Reflection.MemberInfo MethodAddress(TParamDesc.cq Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress((__na21253d601aa31a4612b438b)Self, AName);
		}
		
		[TMethod(MethodKind.Static)]
		public static string MethodName(TParamDesc.cq Self, System.Reflection.MemberInfo ACode)
		{
			return TObjectHelper.MethodName((__na21253d601aa31a4612b438b)Self, ACode);
		}
		
		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}
		
		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}
		#endregion
	}
	
	[TUnitName("JallaRel.Dac.CRAccess")]
	public abstract partial class TCRCursor : TSharedObject 
	{
		#region Consts
		#endregion
		#region Methods
		/// <summary>
		/// Each concrete cursor decides here whether more rows can be fetched.
		/// </summary>
		public abstract bool CanFetch();
		#endregion
	}
}
