/*
 * Defines two dataset components. TMyTable adds no logic of its own: each property and event
 * forwards to the matching member of TCustomMyTable. TCustomMyStoredProc runs a stored procedure
 * whose call text is built on demand. Setting StoredProcName clears SQL.Text, and an empty
 * SQL.Text is the signal for PrepareSQL to rebuild the call and its parameter list. PrepareSQL is
 * reached from Prepare, from opening a cursor and from execution when the dataset is not yet
 * prepared. Execute surrounds the base execution with SQL monitor notifications and then records
 * the number of affected rows.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;




namespace JallaRel.MyDac
{
/// <summary>
/// Every property below reads and writes the same-named inherited member. Browsable(true) and
/// DefaultValue are designer metadata only. DefaultValue tells designers and serializers which
/// value counts as unchanged; it does not assign that value.
/// </summary>
[TUnitName("JallaRel.MyDac.MyAccess")]
public class TMyTable : TCustomMyTable
{
	[Browsable(true)]
	public string TableName
	{
		get
		{
			string result = default;
			result = base.TableName;
			return result;
		}
		
		[param: In]
		set
		{
			base.TableName = ((string)(value));
		}
		
	}
	
	[Browsable(true)]
	public string OrderFields
	{
		get
		{
			string result = default;
			result = base.OrderFields;
			return result;
		}
		
		set
		{
			base.OrderFields = ((string)(value));
		}
		
	}
	
	/// <summary>
	/// The -1 default is only metadata. Because the constructor only calls base, the actual
	/// starting value is whatever TCustomMyTable sets.
	/// </summary>
	[Browsable(true)]
	[DefaultValue(-1)]
	public int Limit
	{
		get
		{
			int result = default;
			result = base.Limit;
			return result;
		}
		
		[param: In]
		set
		{
			base.Limit = ((int)(value));
		}
		
	}
	
	[DefaultValue(0)]
	[Browsable(true)]
	public int Offset
	{
		get
		{
			int result = default;
			result = base.Offset;
			return result;
		}
		
		[param: In]
		set
		{
			base.Offset = ((int)(value));
		}
		
	}
	
	[Browsable(true)]
	public string MasterFields
	{
		get
		{
			string result = default;
			result = base.MasterFields;
			return result;
		}
		
		set
		{
			base.MasterFields = ((string)(value));
		}
		
	}
	
	[Browsable(true)]
	public string DetailFields
	{
		get
		{
			string result = default;
			result = base.DetailFields;
			return result;
		}
		
		set
		{
			base.DetailFields = ((string)(value));
		}
		
	}
	
	[Browsable(true)]
	public TDataSource MasterSource
	{
		get
		{
			TDataSource result = default;
			result = base.MasterSource;
			return result;
		}
		
		set
		{
			base.MasterSource = ((TDataSource)(value));
		}
		
	}
	
	[Browsable(true)]
	[DefaultValue((short)0)]
	public bool ReadOnly
	{
		get
		{
			bool result = default;
			result = base.ReadOnly;
			return result;
		}
		
		set
		{
			base.ReadOnly = ((bool)(value));
		}
		
	}
	
	[Browsable(true)]
	public TCustomMyConnection Connection
	{
		get
		{
			TCustomMyConnection result = default;
			result = base.Connection;
			return result;
		}
		
		set
		{
			base.Connection = ((TCustomMyConnection)(value));
		}
		
	}
	
	[DefaultValue((short)0)]
	[Browsable(true)]
	public bool Debug
	{
		get
		{
			bool result = default;
			result = base.Debug;
			return result;
		}
		
		set
		{
			base.Debug = ((bool)(value));
		}
		
	}
	
	[DefaultValue(25)]
	[Browsable(true)]
	public int FetchRows
	{
		get
		{
			int result = default;
			result = base.FetchRows;
			return result;
		}
		
		set
		{
			base.FetchRows = ((int)(value));
		}
		
	}
	
	[DefaultValue((short)0)]
	[Browsable(true)]
	public bool UniDirectional
	{
		get
		{
			bool result = default;
			result = base.UniDirectional;
			return result;
		}
		
		set
		{
			base.UniDirectional = ((bool)(value));
		}
		
	}
	
	[Browsable(true)]
	[DefaultValue((short)0)]
	public bool CachedUpdates
	{
		get
		{
			bool result = default;
			result = base.CachedUpdates;
			return result;
		}
		
		set
		{
			base.CachedUpdates = ((bool)(value));
		}
		
	}
	
	/// <summary>
	/// Handlers are exposed as get_/set_ method pairs rather than C# properties. Each pair is
	/// marked Synchronized, so on the runtime these instance methods lock the instance and calls on
	/// one object are serialized. Every pair below follows this pattern and only reads or writes
	/// the inherited handler.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public JallaRel.Dac.TUpdateErrorEvent get_OnUpdateError()
	{
		JallaRel.Dac.TUpdateErrorEvent result = default;
		result = base.OnUpdateError;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_OnUpdateError(JallaRel.Dac.TUpdateErrorEvent Value)
	{
		base.OnUpdateError = ((JallaRel.Dac.TUpdateErrorEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public JallaRel.Dac.TUpdateRecordEvent get_OnUpdateRecord()
	{
		JallaRel.Dac.TUpdateRecordEvent result = default;
		result = base.OnUpdateRecord;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_OnUpdateRecord(JallaRel.Dac.TUpdateRecordEvent Value)
	{
		base.OnUpdateRecord = ((JallaRel.Dac.TUpdateRecordEvent)(Value));
	}
	
	[Browsable(true)]
	public TMyUpdateSQL UpdateObject
	{
		get
		{
			TMyUpdateSQL result = default;
			// The inherited value is cast to TMyUpdateSQL. If the base holds an update object of
			// another type, this getter throws InvalidCastException.
			result = (TMyUpdateSQL)base.UpdateObject;
			return result;
		}
		
		set
		{
			// The setter's parameter type means only a TMyUpdateSQL, or null, can be stored
			// through this property.
			base.UpdateObject = ((TMyUpdateSQL)(value));
		}
		
	}
	
	[Browsable(true)]
	[DefaultValue((short)0)]
	public JallaRel.Dac.TRefreshOptions RefreshOptions
	{
		get
		{
			JallaRel.Dac.TRefreshOptions result = default;
			result = base.RefreshOptions;
			return result;
		}
		
		set
		{
			base.RefreshOptions = ((JallaRel.Dac.TRefreshOptions)(value));
		}
		
	}
	
	[Browsable(true)]
	[DefaultValue((short)0)]
	public bool Active
	{
		get
		{
			bool result = default;
			result = base.Active;
			return result;
		}
		
		set
		{
			base.Active = ((bool)(value));
		}
		
	}
	
	[DefaultValue((short)(-1))]
	[Browsable(true)]
	public bool AutoCalcFields
	{
		get
		{
			bool result = default;
			result = base.AutoCalcFields;
			return result;
		}
		
		set
		{
			base.AutoCalcFields = ((bool)(value));
		}
		
	}
	
	[Browsable(true)]
	[DefaultValue((short)0)]
	public bool Filtered
	{
		get
		{
			bool result = default;
			result = base.Filtered;
			return result;
		}
		
		set
		{
			base.Filtered = ((bool)(value));
		}
		
	}
	
	[Browsable(true)]
	public string Filter
	{
		get
		{
			string result = default;
			result = base.Filter;
			return result;
		}
		
		[param: In]
		set
		{
			base.Filter = ((string)(value));
		}
		
	}
	
	[DefaultValue((short)0)]
	[Browsable(true)]
	public Borland.Vcl.TFilterOptions FilterOptions
	{
		get
		{
			Borland.Vcl.TFilterOptions result = default;
			result = base.FilterOptions;
			return result;
		}
		
		set
		{
			base.FilterOptions = ((Borland.Vcl.TFilterOptions)(value));
		}
		
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_BeforeOpen()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.BeforeOpen;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_BeforeOpen(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.BeforeOpen = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_AfterOpen()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.AfterOpen;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_AfterOpen(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.AfterOpen = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_BeforeClose()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.BeforeClose;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_BeforeClose(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.BeforeClose = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_AfterClose()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.AfterClose;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_AfterClose(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.AfterClose = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_BeforeInsert()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.BeforeInsert;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_BeforeInsert(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.BeforeInsert = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_AfterInsert()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.AfterInsert;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_AfterInsert(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.AfterInsert = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_BeforeEdit()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.BeforeEdit;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_BeforeEdit(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.BeforeEdit = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_AfterEdit()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.AfterEdit;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_AfterEdit(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.AfterEdit = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_BeforePost()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.BeforePost;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_BeforePost(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.BeforePost = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_AfterPost()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.AfterPost;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_AfterPost(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.AfterPost = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_BeforeCancel()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.BeforeCancel;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_BeforeCancel(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.BeforeCancel = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_AfterCancel()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.AfterCancel;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_AfterCancel(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.AfterCancel = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_BeforeDelete()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.BeforeDelete;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_BeforeDelete(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.BeforeDelete = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_AfterDelete()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.AfterDelete;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_AfterDelete(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.AfterDelete = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_BeforeScroll()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.BeforeScroll;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_BeforeScroll(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.BeforeScroll = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_AfterScroll()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.AfterScroll;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_AfterScroll(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.AfterScroll = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_OnCalcFields()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.OnCalcFields;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_OnCalcFields(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.OnCalcFields = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetErrorEvent get_OnDeleteError()
	{
		Borland.Vcl.TDataSetErrorEvent result = default;
		result = base.OnDeleteError;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_OnDeleteError(Borland.Vcl.TDataSetErrorEvent Value)
	{
		base.OnDeleteError = ((Borland.Vcl.TDataSetErrorEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetErrorEvent get_OnEditError()
	{
		Borland.Vcl.TDataSetErrorEvent result = default;
		result = base.OnEditError;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_OnEditError(Borland.Vcl.TDataSetErrorEvent Value)
	{
		base.OnEditError = ((Borland.Vcl.TDataSetErrorEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TFilterRecordEvent get_OnFilterRecord()
	{
		Borland.Vcl.TFilterRecordEvent result = default;
		result = base.OnFilterRecord;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_OnFilterRecord([In] Borland.Vcl.TFilterRecordEvent Value)
	{
		base.OnFilterRecord = ((Borland.Vcl.TFilterRecordEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_OnNewRecord()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.OnNewRecord;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_OnNewRecord(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.OnNewRecord = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetErrorEvent get_OnPostError()
	{
		Borland.Vcl.TDataSetErrorEvent result = default;
		result = base.OnPostError;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_OnPostError(Borland.Vcl.TDataSetErrorEvent Value)
	{
		base.OnPostError = ((Borland.Vcl.TDataSetErrorEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_AfterRefresh()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.AfterRefresh;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_AfterRefresh(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.AfterRefresh = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public Borland.Vcl.TDataSetNotifyEvent get_BeforeRefresh()
	{
		Borland.Vcl.TDataSetNotifyEvent result = default;
		result = base.BeforeRefresh;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_BeforeRefresh(Borland.Vcl.TDataSetNotifyEvent Value)
	{
		base.BeforeRefresh = ((Borland.Vcl.TDataSetNotifyEvent)(Value));
	}
	
	[Browsable(true)]
	public TMyTableOptions Options
	{
		get
		{
			TMyTableOptions result = default;
			result = base.Options;
			return result;
		}
		
		set
		{
			base.Options = ((TMyTableOptions)(value));
		}
		
	}
	
	[Browsable(true)]
	public string FilterSQL
	{
		get
		{
			string result = default;
			result = base.FilterSQL;
			return result;
		}
		
		set
		{
			base.FilterSQL = ((string)(value));
		}
		
	}
	
	/// <summary>
	/// Unlike its neighbours, this property reads the FFetchAll field directly and writes through
	/// SetFetchAll. Any effects a change has therefore live in SetFetchAll rather than in an
	/// inherited property.
	/// </summary>
	[Browsable(true)]
	public bool FetchAll
	{
		get
		{
			bool result = default;
			result = FFetchAll;
			return result;
		}
		
		set
		{
			this.SetFetchAll(value);
		}
		
	}
	
	[Browsable(true)]
	public string IndexFieldNames
	{
		get
		{
			string result = default;
			result = base.IndexFieldNames;
			return result;
		}
		
		set
		{
			base.IndexFieldNames = ((string)(value));
		}
		
	}
	
	/// <summary>
	/// There is no setter: callers change the returned collection in place rather than replacing
	/// it.
	/// </summary>
	[Browsable(true)]
	public Borland.Vcl.TIndexDefs IndexDefs
	{
		get
		{
			Borland.Vcl.TIndexDefs result = default;
			result = base.IndexDefs;
			return result;
		}
	}
	
	[DefaultValue(0)]
	[Browsable(true)]
	public int CommandTimeout
	{
		get
		{
			int result = default;
			result = base.CommandTimeout;
			return result;
		}
		
		[param: In]
		set
		{
			base.CommandTimeout = ((int)(value));
		}
		
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public JallaRel.Dac.TBeforeFetchEvent get_BeforeFetch()
	{
		JallaRel.Dac.TBeforeFetchEvent result = default;
		result = base.BeforeFetch;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_BeforeFetch(JallaRel.Dac.TBeforeFetchEvent Value)
	{
		base.BeforeFetch = ((JallaRel.Dac.TBeforeFetchEvent)(Value));
	}
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public JallaRel.Dac.TAfterFetchEvent get_AfterFetch()
	{
		JallaRel.Dac.TAfterFetchEvent result = default;
		result = base.AfterFetch;
		return result;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void set_AfterFetch(JallaRel.Dac.TAfterFetchEvent Value)
	{
		base.AfterFetch = ((JallaRel.Dac.TAfterFetchEvent)(Value));
	}
	
	/// <summary>
	/// Runs the MyAccess class constructor before TMyTable is first used, so that static
	/// initialization has completed first.
	/// </summary>
	static TMyTable()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyAccess).TypeHandle);
	}
	
	/// <summary>
	/// Passes the owner to the base constructor and keeps no state of its own.
	/// </summary>
	public TMyTable(System.ComponentModel.Component Owner) : base(Owner)
	{
	}
	
}
}

namespace JallaRel.MyDac
{






/// <summary>
/// Keeps the procedure name in FStoredProcName and generates SQL.Text and Params from it. The
/// generated text is reused until a name change clears it.
/// </summary>
[TUnitName("JallaRel.MyDac.MyAccess")]
public class TCustomMyStoredProc : TCustomMyDataSet
{
	/// <summary>
	/// Holds the name after trimming. The StoredProcName getter returns it as stored, so " P "
	/// comes back as "P".
	/// </summary>
	protected internal string FStoredProcName;
	
	/// <summary>
	/// Null or empty command text is ignored and the current procedure name stays. Any other text
	/// goes through the StoredProcName setter, so it clears SQL just as a direct name change does.
	/// </summary>
	protected internal override void PSSetCommandText([In] string CommandText)
	{
		if (!string.IsNullOrEmpty(CommandText))
		{
			StoredProcName = ((string)(CommandText));
		}
		
	}
	
	protected internal void SetStoredProcName([In] string Value)
	{
		// Null and empty are both compared as "", so switching between them is not a change. The
		// comparison uses the untrimmed Value against the trimmed stored name. For example, " P "
		// against a stored "P" counts as a change: SQL is cleared and "P" is stored again.
		if (!string.Equals(Value ?? "", FStoredProcName ?? ""))
		{
			// Clearing the text is what makes the next PrepareSQL build a new call. PrepareSQL
			// does nothing while SQL.Text is non-empty, so without this step the previous
			// procedure's call would remain.
			this.SQL.Text = "";
			FStoredProcName = ((string)(Borland.Vcl.Units.SysUtils.Trim(Value)));
			// The call is built at once only with a connected connection and a non-blank name.
			// Otherwise generation waits for Prepare, opening or execution. A name of only spaces
			// trims to empty and skips this step.
			if ((Connection != null) && Connection.Connected && !string.IsNullOrEmpty(FStoredProcName))
			{
				PrepareSQL();
			}
			
		}
		
	}
	
	protected override void AssignTo(System.MarshalByRefObject Dest)
	{
		// The base copies its own state first; the stored-procedure specifics follow only when the
		// destination is also a TCustomMyStoredProc.
		base.AssignTo(Dest);
		if (Dest is TCustomMyStoredProc)
		{
			(Dest as TCustomMyStoredProc).StoredProcName = ((string)(FStoredProcName));
			int I = default;
			int LastIndex = default;
			TDAParam P = default;
			LastIndex = Params.Count - 1;
			for (I = 0; I <= LastIndex; I++)
			{
				// Parameters are matched by name. A source parameter that is missing in the
				// destination, or whose DataType differs, is skipped without error, and the
				// destination keeps its own value.
				P = (Dest as TCustomMyStoredProc).FindParam(Params.get_Items(I).Name);
				if ((P != null) && (P.DataType == Params.get_Items(I).DataType))
				{
					P.Assign(Params.get_Items(I));
				}
				
			}
			
		}
		
	}
	
	protected override void CreateIRecordSet()
	{
		base.CreateIRecordSet();
		if (FIRecordSet == null)
		{
			System.Diagnostics.Debug.Assert(false);
		}
		
		// This runs after base.CreateIRecordSet, so the property is applied to the record set that
		// call leaves in FIRecordSet.
		FIRecordSet.SetProp(1012, true);
	}
	
	protected override bool SQLAutoGenerated()
	{
		// This always returns true, so inherited logic that checks it treats the SQL as generated
		// from StoredProcName rather than written by the user.
		bool result = default;
		result = true;
		return result;
	}
	
	protected override void BeforeOpenCursor(bool InfoQuery)
	{
		// This runs on every open. When SQL.Text is already filled, PrepareSQL returns without
		// work, so repeated opens reuse the built call. InfoQuery is passed on unchanged.
		PrepareSQL();
		base.BeforeOpenCursor(InfoQuery);
	}
	
	protected override void BeforeExecute()
	{
		// Skipped when already prepared; otherwise the call text is built before
		// base.BeforeExecute runs.
		if (!Prepared)
		{
			PrepareSQL();
		}
		
		base.BeforeExecute();
	}

	public void ExecProc()
	{
		// ExecProc is just another name for Execute, with the same monitoring and row count.
		Execute();
	}
	
	public override void Prepare()
	{
		// The text is generated before base.Prepare so there is SQL to prepare. If no name is set,
		// PrepareSQL raises an error and base.Prepare is never reached.
		PrepareSQL();
		base.Prepare();
	}
	
	public void PrepareSQL()
	{
		JallaRel.Dac.TDAParams LParams = default;
		string SQL = default;
		// The whole body is skipped when SQL.Text holds anything. User-supplied text, or text
		// built earlier, is therefore kept until SetStoredProcName clears it.
		if (string.IsNullOrEmpty(this.SQL.Text))
		{
			if (string.IsNullOrEmpty(StoredProcName))
			{
				// DatabaseError raises an exception with the resource message, so the connection
				// below is never started without a procedure name.
				Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.Dac.Units.DAConsts), JallaRel.Dac.Units.DAConsts.SStoredProcNotDefined), null);
			}
			
			// EndConnection sits in the outer finally, so BeginConnection is always paired with
			// it, even when CreateProcCall or the assignments throw.
			BeginConnection(true);
			try
			{
				LParams = new JallaRel.Dac.TDAParams();
				try
				{
					// CreateProcCall returns the call text and fills LParams with the procedure's
					// parameters. Options.QuoteNames is passed so the call can quote names.
					SQL = JallaRel.MyDac.Units.MyAccess.CreateProcCall(Connection, LParams, StoredProcName, Options.QuoteNames);
					// Values already in Params are copied into the new list before it replaces
					// Params. Values set before preparing are thus kept rather than lost with the
					// old list.
					LParams.AssignValues(Params);
					this.SQL.Text = SQL;
					Params.Assign(LParams);
				}
				finally
				{
					// LParams is temporary and is freed whether or not generation succeeded.
					LParams.Free();
				}
				
			}
			finally
			{
				EndConnection();
			}
			
		}
		
	}
	
	public override void Execute()
	{
		if (FICommand == null)
		{
			System.Diagnostics.Debug.Assert(false);
		}
		
		bool OldLockDebug = default;
		uint Handle = default;
		if (!FLockDebug)
		{
			// The start notification is sent only when FLockDebug is not set and either the
			// connection has a registered SQL monitor or Debug is on. The true argument marks the
			// start, and Handle comes back by reference for the matching end call.
			if (TCustomDASQLMonitor.HasMonitor(TDBAccessUtils.SQLMonitorClass(TDBAccessUtils.TDBAccessUtilsClass.Instance, UsedConnection()) as TCustomDASQLMonitor.Meta) || Debug)
			{
				TCustomDASQLMonitor.SQLExecute(TDBAccessUtils.SQLMonitorClass(TDBAccessUtils.TDBAccessUtilsClass.Instance, UsedConnection()) as TCustomDASQLMonitor.Meta, this, FinalSQL, Params, "", ref Handle, true);
			}
			
		}
		
		// FLockDebug is saved, held true for the whole base.Execute, and restored in finally even
		// if that call throws. If it throws, the row count below is not read and no end
		// notification is sent.
		OldLockDebug = FLockDebug;
		try
		{
			FLockDebug = true;
			base.Execute();
		}
		finally
		{
			FLockDebug = OldLockDebug;
		}
		
		object Affected = null;
		// Command property 13 is read as an object and converted with Convert.ToInt32; a null
		// value becomes 0.
		FICommand.GetProp(13, ref Affected);
		FRowsAffected = Convert.ToInt32(Affected);
		// The restored flag decides this end notification. It passes false and reuses the Handle
		// from the start call so the two can be paired.
		if (!FLockDebug)
		{
			if (TCustomDASQLMonitor.HasMonitor(TDBAccessUtils.SQLMonitorClass(TDBAccessUtils.TDBAccessUtilsClass.Instance, UsedConnection()) as TCustomDASQLMonitor.Meta) || Debug)
			{
				TCustomDASQLMonitor.SQLExecute(TDBAccessUtils.SQLMonitorClass(TDBAccessUtils.TDBAccessUtilsClass.Instance, UsedConnection()) as TCustomDASQLMonitor.Meta, this, FinalSQL, Params, "", ref Handle, false);
			}
			
		}
		
	}
	
	/// <summary>
	/// The setter routes through SetStoredProcName, so any assignment can clear SQL and regenerate
	/// parameters.
	/// </summary>
	[Browsable(false)]
	public string StoredProcName
	{
		get
		{
			string result = default;
			result = FStoredProcName;
			return result;
		}
		
		[param: In]
		set
		{
			SetStoredProcName(value);
		}
		
	}
	
	static TCustomMyStoredProc()
	{
		// As in TMyTable, this makes the MyAccess class constructor run before this class is first
		// used.
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyAccess).TypeHandle);
	}
	
	/// <summary>
	/// Passes the owner to the base constructor; FStoredProcName starts as null, which compares
	/// equal to an empty name.
	/// </summary>
	public TCustomMyStoredProc(System.ComponentModel.Component Owner) : base(Owner)
	{
	}
	
}
}
