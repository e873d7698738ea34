/*
 * Bulk-loads rows into a SQL Server table through the OLE DB fast-load rowset interface. Prepare
 * opens a session and a fast-load rowset on TableName, passing the identity, null and batch
 * options as provider properties. It then builds one input binding per loader column and an
 * accessor over a zeroed row buffer. Finish commits, releases the accessor and buffer, and clears
 * the interface references before Reset. The OnPutData and OnGetColumnData handlers are stored
 * here and forwarded through adapter methods registered on the base loader, and connections using
 * the Compact provider are rejected both when assigned and in Prepare.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using System.ComponentModel;
using System.ComponentModel.Design;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Sdac.Units;

namespace JallaRel.Sdac
{
	[TUnitName("JallaRel.Sdac.MSLoader")]
	public partial class TMSLoader : TDALoader
	{

		/// <summary>
		/// Session rowset factory created in Prepare and cleared in Finish; Destroy requires it to
		/// be null.
		/// </summary>
		internal IOpenRowset FIOpenRowset;

		/// <summary>
		/// Fast-load rowset opened on TableName in Prepare; Commit does nothing while this is null.
		/// </summary>
		internal IRowsetFastLoad FIRowsetFastLoad;

		/// <summary>
		/// Holds the per-column bindings, the accessor and its handle, and the row buffer whose
		/// size Prepare computes.
		/// </summary>
		internal TParamsAccessorData FParamsAccessorData;

		/// <summary>
		/// User handler; the base loader sees DAPutDataEvent instead, and only while this is
		/// non-null.
		/// </summary>
		internal TMSPutDataEvent FOnPutData;

		internal TMSGetColumnDataEvent FOnGetColumnData;

		/// <summary>
		/// Sent as a boolean provider property in Prepare, so a change takes effect only at the
		/// next Prepare.
		/// </summary>
		internal bool FKeepIdentity;

		internal bool FKeepNulls;

		internal TParamDescs FParamDescs;


		/// <summary>
		/// Forwards with Sender cast to TMSLoader; the cast yields null if Sender is another loader
		/// type.
		/// </summary>
		internal void DAPutDataEvent(TDALoader Sender)
		{
			if (this.FOnPutData != null)
				FOnPutData(Sender as TMSLoader);
		}


		/// <summary>
		/// Column is cast to TMSColumn before forwarding, and Value and IsEOF are passed through by
		/// reference so the user handler sets them.
		/// </summary>
		internal void DAGetColumnDataEvent(object Sender, TDAColumn Column, int Row, ref object Value, ref bool IsEOF)
		{
			if (this.FOnGetColumnData != null)
				this.FOnGetColumnData(Sender, Column as TMSColumn, Row, ref Value, ref IsEOF);
		}


		/// <summary>
		/// Joins with ", " only after the first item, e.g. "" plus "TABLOCK" gives "TABLOCK", then
		/// adding "CHECK_CONSTRAINTS" gives "TABLOCK, CHECK_CONSTRAINTS".
		/// </summary>
		private static void AddOption(ref string OptionStr, string Value)
		{
			if (!string.IsNullOrEmpty(OptionStr))
				OptionStr = OptionStr + ", ";
			OptionStr = OptionStr + Value;
		}


		/// <summary>
		/// A null connection passes; only a Compact provider throws.
		/// </summary>
		internal void CheckCompact(TMSConnection Value)
		{
			if (Value != null)
			{
				if (Value.Options.Provider == TOLEDBProvider.prCompact)
					throw new Exception("TMSLoader does not support SQL Server Compact Edition");
			}
		}


		protected internal TMSConnection GetConnection()
		{
			return base.Connection as TMSConnection;
		}


		protected internal void SetConnection(TMSConnection Value)
		{
			// Checked before assignment, so a rejected connection is never stored.
			CheckCompact(Value);
			base.Connection = Value;
		}


		protected internal void SetOnPutData([In] TMSPutDataEvent Value)
		{
			this.FOnPutData = Value;
			// Registering null when no handler is set detaches the adapter from the base loader.
			if (this.FOnPutData != null)
				base.set_OnPutData(this.DAPutDataEvent);
			else
				base.set_OnPutData(null);
		}


		protected internal void SetOnGetColumnData([In] TMSGetColumnDataEvent Value)
		{
			this.FOnGetColumnData = Value;
			if (Value != null)
				base.set_OnGetColumnData(this.DAGetColumnDataEvent);
			else
				base.set_OnGetColumnData(null);
		}


		protected internal void SetKeepIdentity([In] bool Value)
		{
			this.FKeepIdentity = Value;
		}


		protected internal void SetKeepNulls([In] bool Value)
		{
			this.FKeepNulls = Value;
		}


		protected internal void SetOptions(TMSLoaderOptions Value)
		{
			// Copies into the existing options object rather than replacing it, so the instance
			// created in the constructor stays the one freed in Destroy.
			Options.Assign(Value);
		}

		protected override void Prepare()
		{
			base.Prepare();
			this.CheckCompact(Connection);
			int I;
			TOLEDBParamDesc ParamDesc = null;
			TOLEDBConnection Conn = TMSAccessUtils.FIConnection(TMSAccessUtils.ce.iu, Connection);
			IntPtr PColIDs;
			TDBIDAccessor IDsAccessor;
			uint Index;
			GCHandle Bindings = default(GCHandle);
			IntPtr PBindings;
			IntPtr PStatus;
			TOLEDBPropertiesSet PropSets;
			string PropVal;
			object oObj;
			object oTemp;

			// Opens a new session and asks it for the rowset factory; the result code goes through
			// Conn.Check.
			Conn.Check(TMSAccessUtils.FIDBCreateSession(TMSAccessUtils.ce.iu, Conn).CreateSession(null, OLEDBC.IID_IOpenRowset, out oObj), this, null, IntPtr.Zero);
			FIOpenRowset = oObj as IOpenRowset;

			// Unmanaged block for one column ID that names the table; it is accessed through
			// TDBIDAccessor and freed in the finally below.
			PColIDs = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(DBID)));
			IDsAccessor = new TDBIDAccessor(PColIDs);
			PropSets = new TOLEDBPropertiesSet(Conn, OLEDBC.DBPROPSET_SQLSERVERROWSET);
			try
			{
				IDsAccessor.eKind = OLEDBC.DBKIND_NAME;
				// Room for TableName as UTF-16 plus a two-byte terminator, e.g. "Orders" (6 chars)
				// needs 14 bytes.
				IDsAccessor.pwszName = Marshal.AllocHGlobal((TableName.Length << 1) + 2);
				MemUtils.CopyBuffer(Marshal.StringToHGlobalUni(TableName), IDsAccessor.pwszName, (uint)((TableName.Length << 1) + 2));
				// KeepIdentity and KeepNulls go into the SQL Server rowset property set as boolean
				// properties.
				PropSets.AddPropBool(11u, FKeepIdentity, false);
				PropSets.AddPropBool(10u, FKeepNulls, false);
				// The option string property is added only when at least one option is set, e.g.
				// RowsPerBatch 1000 with LockTable gives "ROWS_PER_BATCH = 1000, TABLOCK".
				if ((FOptions.FRowsPerBatch > 0) || (FOptions.FKilobytesPerBatch > 0) || FOptions.FLockTable || FOptions.FCheckConstraints)
				{
					PropVal = "";
					if (FOptions.FRowsPerBatch > 0)
						AddOption(ref PropVal, "ROWS_PER_BATCH = " + SysUtils.IntToStr(FOptions.FRowsPerBatch));
					if (FOptions.FKilobytesPerBatch > 0)
						AddOption(ref PropVal, "KILOBYTES_PER_BATCH = " + SysUtils.IntToStr(FOptions.FKilobytesPerBatch));
					if (FOptions.FLockTable)
						AddOption(ref PropVal, "TABLOCK");
					if (FOptions.FCheckConstraints)
						AddOption(ref PropVal, "CHECK_CONSTRAINTS");
					PropSets.AddPropStr(9u, PropVal, false);
				}
				// Opens the named table and requests the fast-load interface, passing the single
				// property set.
				Conn.Check(FIOpenRowset.OpenRowset(null, PColIDs, IntPtr.Zero, OLEDBC.IID_IRowsetFastLoad, 1u, (IntPtr)PropSets.InitPropSet, ref oObj), this, null, IntPtr.Zero);
				FIRowsetFastLoad = oObj as IRowsetFastLoad;
			}
			finally
			{
				// Property set, name buffer and ID block are released whether or not the rowset
				// opened.
				PropSets.Free();
				Marshal.FreeHGlobal(IDsAccessor.pwszName);
				Marshal.FreeHGlobal(PColIDs);
				IDsAccessor.Free();
			}

			// Four bytes per column for the binding status output of CreateAccessor, freed in the
			// finally.
			PStatus = Marshal.AllocHGlobal(Columns.Count << 2);
			try
			{
				// Cleared first so the catch block can tell whether a row buffer was allocated.
				FParamsAccessorData.ExecuteParams.HACCESSOR = 0u;
				FParamsAccessorData.ExecuteParams.pData = IntPtr.Zero;
				FParamsAccessorData.ExecuteParams.cParamSets = 1u;
				// One binding per column, with pObject cleared so the catch block frees only
				// pointers that were actually set.
				Array.Resize(ref FParamsAccessorData.rgBindings, Columns.Count);
				for (I = 0; I <= Columns.Count - 1; I++)
					FParamsAccessorData.rgBindings[I].pObject = IntPtr.Zero;
				// FillBindingForParam advances Index past each column's slot, so afterwards it is
				// the total row buffer size.
				Index = 0;
				FParamDescs = new TParamDescs();
				for (I = 0; I <= Columns.Count - 1; I++)
				{
					// The descriptor is added in finally, so even a column that fails is kept in
					// FParamDescs and freed with them in Finish.
					ParamDesc = new TOLEDBParamDesc();
					try
					{
						ParamDesc.SetName(Columns[I].Name);
						ParamDesc.SetDataType(MSAccess.GetDataType((Columns[I] as TMSColumn).FieldType));
						ParamDesc.SetParamType(TParamDirection.pdInput);
						// Parameter ordinals are 1-based while the bindings array is 0-based.
						OLEDBAccess.FillBindingForParam(I + 1, ParamDesc, Conn, ref FParamsAccessorData.rgBindings[I], ref Index, false, (Columns[I] as TMSColumn).FIsWide);
						FParamsAccessorData.rgBindings[I].eParamIO = 0;
						// Size comes from the maximum length that FillBindingForParam chose for
						// the binding.
						ParamDesc.SetSize((int)FParamsAccessorData.rgBindings[I].cbMaxLen);
					}
					finally
					{
						FParamDescs.Add(ParamDesc);
					}
				}
				// Row buffer of Index bytes, zero-filled before any data is put.
				FParamsAccessorData.ExecuteParams.pData = Marshal.AllocHGlobal((int)Index);
				MemUtils.FillChar(FParamsAccessorData.ExecuteParams.pData, (int)Index, 0);
				OLEDBAccess.QueryIntf(FIRowsetFastLoad, typeof(IAccessor).TypeHandle, out oTemp);
				FParamsAccessorData.Accessor = oTemp as IAccessor;
				// Pinned so the raw pointer to the bindings array stays valid during
				// CreateAccessor; it is unpinned in the finally.
				Bindings = GCHandle.Alloc(FParamsAccessorData.rgBindings, GCHandleType.Pinned);
				PBindings = Marshal.UnsafeAddrOfPinnedArrayElement(FParamsAccessorData.rgBindings, 0);
				// The accessor handle lands in ExecuteParams.HACCESSOR, with Index passed as the
				// row size.
				Conn.Check(FParamsAccessorData.Accessor.CreateAccessor(2u, (uint)Columns.Count, PBindings, Index, ref FParamsAccessorData.ExecuteParams.HACCESSOR, PStatus), this, null, IntPtr.Zero);
			}
			catch
			{
				// On failure, frees the row buffer and any binding objects, empties the bindings
				// and rethrows.
				if (FParamsAccessorData.ExecuteParams.pData != IntPtr.Zero)
					Marshal.FreeHGlobal(FParamsAccessorData.ExecuteParams.pData);
				FParamsAccessorData.ExecuteParams.pData = IntPtr.Zero;
				if ((FParamsAccessorData.rgBindings != null ? FParamsAccessorData.rgBindings.Length : 0) != 0)
				{
					for (I = 0; I <= Columns.Count - 1; I++)
						if (FParamsAccessorData.rgBindings[I].pObject != IntPtr.Zero)
							Marshal.FreeHGlobal(FParamsAccessorData.rgBindings[I].pObject);
					FParamsAccessorData.rgBindings = new DBBINDING[0];
				}
				throw;
			}
			finally
			{
				Marshal.FreeHGlobal(PStatus);
				// An unallocated GCHandle converts to zero, so Free runs only when the array was
				// pinned.
				if ((IntPtr)Bindings != IntPtr.Zero)
					Bindings.Free();
			}
		}


		/// <summary>
		/// Done is passed to the rowset's Commit and defaults to true.
		/// </summary>
		protected internal void Commit(bool Done = true)
		{
			if (FIRowsetFastLoad != null)
				TMSAccessUtils.FIConnection(TMSAccessUtils.ce.iu, Connection).Check(FIRowsetFastLoad.Commit(Done), this, null, IntPtr.Zero);
		}

		/// <summary>
		/// Runs the base Finish, then commits, frees the descriptors and releases the accessor only
		/// if a row buffer exists. The finally block clears all state and calls Reset even when
		/// those steps throw, so Destroy's checks pass afterwards.
		/// </summary>
		protected override void Finish()
		{
			base.Finish();
			try
			{
				Commit();
				FParamDescs.Free();
				if (FParamsAccessorData.ExecuteParams.pData != IntPtr.Zero)
					TMSAccessUtils.FIConnection(TMSAccessUtils.ce.iu, Connection).Check(FParamsAccessorData.Accessor.ReleaseAccessor(FParamsAccessorData.ExecuteParams.HACCESSOR, IntPtr.Zero), this, null, IntPtr.Zero);
			}
			finally
			{
				FParamsAccessorData.ExecuteParams.HACCESSOR = 0u;
				FParamsAccessorData.Accessor = null;
				if (FParamsAccessorData.ExecuteParams.pData != IntPtr.Zero)
					Marshal.FreeHGlobal(FParamsAccessorData.ExecuteParams.pData);
				FParamsAccessorData.ExecuteParams.pData = IntPtr.Zero;
				FIOpenRowset = null;
				FIRowsetFastLoad = null;
				this.Reset();
			}
		}

		/// <summary>
		/// Copies name and type from a field descriptor; the 0x8000 bit of SubDataType sets
		/// FIsWide. Length becomes Size for string, binary, blob and variant kinds, and Precision
		/// (with Scale) for float, currency and BCD kinds; other types leave both unchanged.
		/// </summary>
		protected override void FillColumn(TDAColumn Column, TFieldDesc FieldDesc)
		{
			TMSColumn LColumn;
			LColumn = Column as TMSColumn;
			LColumn.Name = FieldDesc.Name;
			LColumn.FIsWide = ((ushort)(FieldDesc.SubDataType & 32768) != 0) ? true : false;
			LColumn.FieldType = MSAccess.GetFieldType(FieldDesc.DataType);
			switch (LColumn.FieldType)
			{
				case TFieldType.ftUnknown:
				case TFieldType.ftString:
				case TFieldType.ftBytes:
				case TFieldType.ftVarBytes:
				case TFieldType.ftBlob:
				case TFieldType.ftMemo:
				case TFieldType.ftFixedChar:
				case TFieldType.ftWideString:
				case TFieldType.ftVariant:
				case TFieldType.ftWideMemo:
				{
					LColumn.Size = FieldDesc.Length;
					break;
				}

				case TFieldType.ftFloat:
				case TFieldType.ftCurrency:
				case TFieldType.ftBCD:
				case TFieldType.ftFMTBcd:
				{
					LColumn.Precision = FieldDesc.Length;
					LColumn.Scale = FieldDesc.Scale;
					break;
				}
			}
		}

		public TMSLoader(Component Owner)
			: base(Owner)
		{
			// The loader owns these options and frees them in Destroy.
			FOptions = new TMSLoaderOptions(this);
			FKeepIdentity = false;
			FKeepNulls = false;
			FSkipReadOnlyFieldDescs = false;
		}

		/// <summary>
		/// Requires Finish to have cleared both interfaces; the Disposed_ flag makes repeated calls
		/// no-ops.
		/// </summary>
		public override void Destroy()
		{
			if (!Disposed_)
			{
				if (FIOpenRowset != null)
					throw new EAssertionFailed("Assertion failure");
				if (FIRowsetFastLoad != null)
					throw new EAssertionFailed("Assertion failure");
				FOptions.Free();
				base.Destroy();
				Disposed_ = true;
			}
		}

		[Browsable(true)]
		public TMSConnection Connection
		{
			get
			{
				return GetConnection();
			}
			set
			{
				SetConnection(value);
			}
		}

		[Browsable(true)]
		public string TableName
		{
			get
			{
				return base.TableName;
			}
			set
			{
				base.TableName = value;
			}
		}

		public new TDAColumns Columns
		{
			get
			{
				return base.Columns;
			}
			set
			{
				base.Columns = value;
			}
		}

		public new bool stored_Columns()
		{
			return base.stored_Columns();
		}
		
		[DefaultValue((short)0)]
		[Browsable(true)]
		public bool KeepIdentity
		{
			get
			{
				return this.FKeepIdentity;
			}
			set
			{
				SetKeepIdentity(value);
			}
		}
		
		[DefaultValue((short)0)]
		[Browsable(true)]
		public bool KeepNulls
		{
			get
			{
				return this.FKeepNulls;
			}
			set
			{
				SetKeepNulls(value);
			}
		}
		
		[Browsable(true)]
		public TMSLoaderOptions Options
		{
			get
			{
				return FOptions;
			}
			set
			{
				SetOptions(value);
			}
		}
		
		public TMSPutDataEvent OnPutData
		{
			// Synchronized accessors lock on the loader instance.
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return this.FOnPutData;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				SetOnPutData(value);
			}
		}
		
		public TMSGetColumnDataEvent OnGetColumnData
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return this.FOnGetColumnData;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				SetOnGetColumnData(value);
			}
		}
		
		public TLoaderProgressEvent OnProgress
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return base.get_OnProgress();
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				base.set_OnProgress(value);
			}
		}
	}

	[TUnitName("JallaRel.Sdac.MSLoader")]
	public partial class TDBIDAccessor
	{

		/// <summary>
		/// Points to a block the caller allocates and frees; this class only reads and writes
		/// fields in it.
		/// </summary>
		protected internal IntPtr FPDBID;

		/// <summary>
		/// Reads the 32-bit value at byte offset 16 of the block.
		/// </summary>
		protected internal uint GeteKind()
		{
			int Pos = 16;
			uint Result =(uint)Marshal.ReadInt32(FPDBID, Pos);
			return Result;
		}

		protected internal void SeteKind(uint Value)
		{
			int Pos = 16;
			Marshal.WriteInt32(FPDBID, Pos, (int)Value);
		}

		/// <summary>
		/// Reads a pointer-sized value at byte offset 20 of the block.
		/// </summary>
		protected internal IntPtr GetpwszName()
		{
			int Pos = 20;
			IntPtr Result =Marshal.ReadIntPtr(FPDBID, Pos);
			return Result;
		}

		protected internal void SetpwszName(IntPtr Value)
		{
			int Pos = 20;
			Marshal.WriteIntPtr(FPDBID, Pos, Value);
		}

		protected internal void SetPDBID(IntPtr Value)
		{
			FPDBID = Value;
		}

		public TDBIDAccessor(IntPtr APDBID)
		{
			this.FPDBID = APDBID;
		}

		[Browsable(false)]
		public uint eKind
		{
			get
			{
				return GeteKind();
			}
			set
			{
				SeteKind(value);
			}
		}

		[Browsable(false)]
		public IntPtr pwszName
		{
			get
			{
				return GetpwszName();
			}
			set
			{
				SetpwszName(value);
			}
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}
	}
}
