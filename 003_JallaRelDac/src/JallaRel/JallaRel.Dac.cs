/*
 * Two option objects belong to an owner passed to their constructors: one to a connection, one to
 * a dataset. Each keeps its own backing fields, and most setters both store the value and push it
 * into the owner's internals (FIConnection, FICommand, FIRecordSet or Data) when those already
 * exist. Several setters impose an order on the owner: some call CheckInactive first,
 * DisconnectedMode disconnects and AutoPrepare unprepares before the flag changes, and
 * LocalMasterDetail rebuilds the SQL. AssignTo copies options through these same properties, so
 * the destination's side effects run too. Each class forwards the VCL persistence and object
 * members to Borland helpers, and its MetaClass creates instances after the DBAccess static
 * initialisation has run.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
namespace JallaRel
{
	namespace Dac
	{
		[TUnitName("JallaRel.Dac.DBAccess")]
		public partial class TDAConnectionOptions : MarshalByRefObject, Borland.Vcl.IPersistent
		{
			/// <summary>
			/// Routes the interface call to the virtual AssignTo, so a subclass override also
			/// applies when the object is reached through IPersistent.
			/// </summary>
			void Borland.Vcl.IPersistent.AssignTo(MarshalByRefObject Dest)
			{
				this.AssignTo(Dest);
			}
			/// <summary>
			/// An unchanged value does nothing and leaves the connection alone. A real change first
			/// calls the owner's Disconnect, then stores the flag. The value is forwarded only when
			/// the internal connection object already exists; otherwise only the field records it.
			/// </summary>
			protected internal virtual void SetDisconnectedMode(bool Value)
			{
				
				if (Value != this.DisconnectedMode)
				{
					FOwner.Disconnect();
					FDisconnectedMode = Value;
					if (FOwner.FIConnection != null)
						FOwner.FIConnection.SetProp(31, Value);
				}
			}
			
			/// <summary>
			/// Assigning the current value returns without touching the internal connection; a new
			/// value is stored and forwarded only when FIConnection is non-null.
			/// </summary>
			void SetDefaultSortType(TSortType Value)
			{
				
				if (Value != FDefaultSortType)
				{
					FDefaultSortType = Value;
					if (FOwner.FIConnection != null)
						FOwner.FIConnection.SetProp(48, Value);
				}
			}
			
			/// <summary>
			/// There is no equality check here, unlike DisconnectedMode: every assignment, even of
			/// the current value, is re-sent to the internal connection when one exists.
			/// </summary>
			void SetEnableBCD(bool Value)
			{
				
				this.FEnableBCD = Value;
				if (FOwner.FIConnection != null)
					FOwner.FIConnection.SetProp(41, Value);
			}
			
			void SetEnableFMTBCD(bool Value)
			{
				
				this.FEnableFMTBCD = Value;
				if (FOwner.FIConnection != null)
					FOwner.FIConnection.SetProp(42, Value);
			}
			
			/// <summary>
			/// Copies through the properties rather than the fields, so the destination's setters
			/// run. For example, copying DisconnectedMode true onto a destination holding false
			/// calls the destination owner's Disconnect. Any other destination type falls back to
			/// the VCL helper's default AssignTo.
			/// </summary>
			protected internal virtual void AssignTo(MarshalByRefObject Dest)
			{
				
				if (Dest is TDAConnectionOptions)
				{
					TDAConnectionOptions Options = (TDAConnectionOptions) Dest;
					Options.KeepDesignConnected = this.KeepDesignConnected;
					Options.DisconnectedMode = this.DisconnectedMode;
					Options.LocalFailover = this.LocalFailover;
					Options.EnableBCD = this.EnableBCD;
					Options.EnableFMTBCD = this.EnableFMTBCD;
				}
				else
					TPersistentHelper.AssignTo(this, Dest);
			}
			
			protected internal bool EnableBCD
			{
				get
				{
					
					return FEnableBCD;
				}
				set
				{
					SetEnableBCD(value);
				}
			}
			
			protected internal bool EnableFMTBCD
			{
				get
				{
					
					return FEnableFMTBCD;
				}
				set
				{
					SetEnableFMTBCD(value);
				}
			}
			
			
			
			/// <summary>
			/// FOwner is assigned before anything else because the setters dereference it without a
			/// null check, so Owner must be non-null. KeepDesignConnected writes only its field, so
			/// construction pushes nothing to the connection.
			/// </summary>
			public TDAConnectionOptions(TCustomDAConnection Owner)
			{
				
				TPersistentHelper.Create(this);
				FOwner = Owner;
				KeepDesignConnected = true;
			}
			
			[Browsable(false)]
			public bool DisconnectedMode
			{
				get
				{
					
					return FDisconnectedMode;
				}
				set
				{
					SetDisconnectedMode(value);
				}
			}
			
			[Browsable(false)]
			public bool KeepDesignConnected
			{
				get
				{
					
					return FKeepDesignConnected;
				}
				set
				{
					
					FKeepDesignConnected = value;
				}
			}
			
			/// <summary>
			/// Controls local failover
			/// </summary>
			[Browsable(false)]
			public bool LocalFailover
			{
				get
				{
					
					return FLocalFailover;
				}
				set
				{
					
					FLocalFailover = value;
				}
			}
			
			[Browsable(false)]
			public TSortType DefaultSortType
			{
				get
				{
					
					return FDefaultSortType;
				}
				set
				{
					SetDefaultSortType(value);
				}
			}
			
			/// <summary>
			/// Persistence members all delegate to the VCL persistent helper with this instance,
			/// keeping the default streaming and naming behaviour.
			/// </summary>
			protected internal virtual void DefineProperties(TFiler Filer)
			{
				
				TPersistentHelper.DefineProperties(this, Filer);
			}
			
			void Borland.Vcl.IPersistent.DefineProperties(TFiler Filer)
			{
				this.DefineProperties(Filer);
			}
			
			protected internal virtual MarshalByRefObject GetOwner()
			{
				
				return TPersistentHelper.GetOwner(this);
			}
			
			MarshalByRefObject Borland.Vcl.IPersistent.GetOwner()
			{
				return this.GetOwner();
			}
			
			public virtual void Assign(MarshalByRefObject Source)
			{
				
				TPersistentHelper.Assign(this, Source);
			}
			
			public virtual string GetNamePath()
			{
				
				return TPersistentHelper.GetNamePath(this);
			}
			
			public virtual Borland.Vcl.IDesignerNotify GetRootDesigner()
			{
				
				return TPersistentHelper.GetRootDesigner(this);
			}
			
			/// <summary>
			/// Free and the object queries below delegate to the VCL object helper, which operates
			/// on this instance.
			/// </summary>
			public void Free()
			{
				
				TObjectHelper.Free(this);
			}
			
			[return: TAliasType(typeof(TClass))]
			public TClass ClassType()
			{
				
				return TObjectHelper.ClassType(this);
			}
			
			/// <summary>
			/// Class-level queries take the MetaClass instance as an explicit Self rather than an
			/// object, and delegate to the VCL object helper.
			/// </summary>
			[TMethod(4u)]
			public static string ClassName(MetaClass Self)
			{
				return TObjectHelper.ClassName(Self);
			}
			
			[TMethod(4u)]
			public static bool ClassNameIs(MetaClass Self, [In] string Name)
			{
				return TObjectHelper.ClassNameIs(Self, Name);
			}
			
			[TMethod(4u)]
			[return: TAliasType(typeof(TClass))]
			public static TClass ClassParent(MetaClass Self)
			{
				return TObjectHelper.ClassParent(Self);
			}
			
			[TMethod(4u)]
			public static Type ClassInfo(MetaClass Self)
			{
				return TObjectHelper.ClassInfo(Self);
			}
			
			[TMethod(4u)]
			public static bool InheritsFrom(MetaClass Self, TClass AClass)
			{
				return TObjectHelper.InheritsFrom(Self, AClass);
			}
			
			[TMethod(4u)]
			public static MemberInfo MethodAddress(MetaClass Self, [In] string AName)
			{
				return TObjectHelper.MethodAddress(Self, AName);
			}
			
			[TMethod(4u)]
			public static string MethodName(MetaClass Self, MemberInfo ACode)
			{
				return TObjectHelper.MethodName(Self, ACode);
			}
			
			public Object FieldAddress([In] string AName)
			{
				return TObjectHelper.FieldAddress(this, AName);
			}
			
			public void Dispatch(ref Object Message)
			{
				TObjectHelper.Dispatch(this, ref Message);
			}
			
			/// <summary>
			/// Forces the DBAccess class constructor to run before this type is first used, so
			/// whatever it initialises is ready for any options instance.
			/// </summary>
			static TDAConnectionOptions()
			{
				RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
			}
			
			[CLSCompliant(false)]
			[ComVisible(false)]
			public partial class MetaClass : TClass
			{
				/// <summary>
				/// Records the instance type handle, so TClass-based code can tell which type this
				/// metaclass creates.
				/// </summary>
				public MetaClass()
				{
					this.FInstanceTypeHandle = typeof(TDAConnectionOptions).TypeHandle;
				}
				/// <summary>
				/// Builds the singleton Instance and then runs the outer type's static constructor.
				/// Touching the metaclass therefore also triggers the DBAccess initialisation
				/// chain.
				/// </summary>
				static MetaClass()
				{
					Instance = new MetaClass();
					RuntimeHelpers.RunClassConstructor(typeof(TDAConnectionOptions).TypeHandle);
				}
				
				/// <summary>
				/// Factory used through the metaclass; it is the same as calling the constructor
				/// with Owner, and carries the same non-null requirement.
				/// </summary>
				public virtual object Create(TCustomDAConnection Owner)
				{
					
					return new TDAConnectionOptions(Owner);
				}
			}
		}
		[TUnitName("JallaRel.Dac.DBAccess")]
		public partial class TDADataSetOptions : MarshalByRefObject, Borland.Vcl.IPersistent
		{
			/// <summary>
			/// Routes the interface call to the virtual AssignTo so that overrides are honoured.
			/// </summary>
			void Borland.Vcl.IPersistent.AssignTo(MarshalByRefObject Dest)
			{
				this.AssignTo(Dest);
			}
			/// <summary>
			/// On a change, the value is mirrored into the owner's FLocalConstraints and FieldDefs
			/// is marked stale. An active dataset rebuilds FieldDefs at once; an inactive one is
			/// left stale. For example, setting false on an open dataset triggers FieldDefs.Update
			/// immediately.
			/// </summary>
			void SetRequiredFields(bool Value)
			{
				
				if (this.FRequiredFields != Value)
				{
					FRequiredFields = Value;
					FOwner.FLocalConstraints = this.FRequiredFields;
					FOwner.FieldDefs.Updated = false;
					if (FOwner.Active)
						FOwner.FieldDefs.Update();
				}
			}
			
			/// <summary>
			/// There is no change check: both this field and the owner's copy are written on every
			/// assignment, keeping the two equal.
			/// </summary>
			void SetNumberRange(bool Value)
			{
				
				this.FNumberRange = Value;
				FOwner.FNumberRange = this.FNumberRange;
			}
			
			/// <summary>
			/// The value is pushed to the owner's Data only when Data exists; otherwise only the
			/// field holds it.
			/// </summary>
			void SetTrimFixedChar(bool Value)
			{
				
				this.FTrimFixedChar = Value;
				if (FOwner.Data != null)
					FOwner.Data.TrimFixedChar = this.FTrimFixedChar;
			}
			
			void SetTrimVarChar(bool Value)
			{
				
				this.FTrimVarChar = Value;
				if (FOwner.Data != null)
					FOwner.Data.TrimVarChar = Value;
			}
			
			/// <summary>
			/// CheckInactive runs before anything is written. When FIRecordSet exists it must be a
			/// TCRRecordSet, because the as-cast otherwise yields null. FieldDefs is marked stale
			/// even when no record set exists.
			/// </summary>
			void SetLongStrings(bool Value)
			{
				
				FOwner.CheckInactive();
				this.FLongStrings = Value;
				if (FOwner.FIRecordSet != null)
					(FOwner.FIRecordSet as TCRRecordSet).SetProp(25, this.FLongStrings);
				FOwner.FieldDefs.Updated = false;
			}
			
			/// <summary>
			/// A change calls the owner's UnPrepare before storing the flag, so turning AutoPrepare
			/// either on or off drops any prepared state. Assigning the same value does nothing.
			/// </summary>
			void SetAutoPrepare(bool Value)
			{
				
				if (this.FAutoPrepare != Value)
				{
					FOwner.UnPrepare();
					this.FAutoPrepare = Value;
				}
			}
			
			/// <summary>
			/// Has the same inactive requirement and TCRRecordSet precondition as LongStrings, and
			/// no equality check, so even assigning false again re-sends the value.
			/// </summary>
			void SetFlatBuffers([In] bool Value)
			{
				
				FOwner.CheckInactive();
				FFlatBuffers = Value;
				if (FOwner.FIRecordSet != null)
					(FOwner.FIRecordSet as TCRRecordSet).SetProp(27, Value);
			}
			
			/// <summary>
			/// The value is not range-checked. CheckRefreshDetailTimer must leave
			/// FDetailRefreshTimer non-null, since its Interval is set right after. For example,
			/// 500 gives a 500 ms timer interval.
			/// </summary>
			void SetDetailDelay(int Value)
			{
				
				FDetailDelay = Value;
				FOwner.CheckRefreshDetailTimer();
				FOwner.FDetailRefreshTimer.Interval = ((int) Value);
			}
			
			/// <summary>
			/// Turning it on installs the owner's LocalDetailFilter as the record set's
			/// master-detail filter, and turning it off clears it. Either way this requires an
			/// inactive dataset and applies only to an existing record set.
			/// </summary>
			void SetLocalMasterDetail(bool Value)
			{
				
				if (Value != FLocalMasterDetail)
				{
					FOwner.CheckInactive();
					this.FLocalMasterDetail = Value;
					if (FOwner.FIRecordSet != null)
						if (this.FLocalMasterDetail)
							FOwner.FIRecordSet.set_FilterMDFunc(new TFilterFunc(FOwner.LocalDetailFilter));
						else
							FOwner.FIRecordSet.set_FilterMDFunc(null);
					// The SQL is rebuilt either way, so switching local filtering off brings the
					// master-detail condition back into the query.
					FOwner.AssembleSQL();
				}
			}
			
			/// <summary>
			/// The value lives on the owner, not in this object, so this option is only a view of
			/// FCacheCalcFields.
			/// </summary>
			bool GetCacheCalcFields()
			{
				bool result = default;
				
				result = FOwner.FCacheCalcFields;
				return result;
			}
			
			/// <summary>
			/// The comparison goes through the property and so reads the owner's field. An inactive
			/// dataset is required only when the value actually changes.
			/// </summary>
			void SetCacheCalcFields(bool Value)
			{
				
				if (Value != this.CacheCalcFields)
				{
					FOwner.CheckInactive();
					FOwner.FCacheCalcFields = Value;
				}
			}
			
			/// <summary>
			/// Has no inactive check and no equality check; the value is forwarded to the command
			/// only when FICommand exists.
			/// </summary>
			void SetQuoteNames(bool Value)
			{
				
				this.FQuoteNames = Value;
				if (FOwner.FICommand != null)
					FOwner.FICommand.SetProp(34, Value);
			}
			
			/// <summary>
			/// Unlike the connection-level EnableBCD, this version ignores unchanged values and
			/// demands an inactive dataset before storing and forwarding.
			/// </summary>
			void SetEnableBCD(bool Value)
			{
				
				if (this.FEnableBCD != Value)
				{
					FOwner.CheckInactive();
					this.FEnableBCD = Value;
					if (FOwner.FICommand != null)
						FOwner.FICommand.SetProp(41, Value);
				}
			}
			
			void SetEnableFMTBCD(bool Value)
			{
				
				if (this.FEnableFMTBCD != Value)
				{
					FOwner.CheckInactive();
					this.FEnableFMTBCD = Value;
					if (FOwner.FICommand != null)
						FOwner.FICommand.SetProp(42, Value);
				}
			}
			
			/// <summary>
			/// Assigns via the destination's setters, so the destination owner must be inactive for
			/// LongStrings and FlatBuffers, and for LocalMasterDetail, CacheCalcFields, EnableBCD
			/// and EnableFMTBCD when they differ. DetailDelay touches the destination's timer, and
			/// a changed AutoPrepare unprepares its owner. Options not listed here keep the
			/// destination's values.
			/// </summary>
			protected internal virtual void AssignTo(MarshalByRefObject Dest)
			{
				
				if (Dest is TDADataSetOptions)
				{
					TDADataSetOptions Options = (TDADataSetOptions) Dest;
					Options.RequiredFields = this.RequiredFields;
					Options.StrictUpdate = this.StrictUpdate;
					Options.NumberRange = this.NumberRange;
					Options.QueryRecCount = this.QueryRecCount;
					Options.AutoPrepare = this.AutoPrepare;
					Options.ReturnParams = this.ReturnParams;
					Options.TrimFixedChar = this.TrimFixedChar;
					Options.TrimVarChar = this.TrimVarChar;
					Options.LongStrings = this.LongStrings;
					Options.FlatBuffers = this.FlatBuffers;
					Options.DetailDelay = this.DetailDelay;
					Options.SetFieldsReadOnly = this.SetFieldsReadOnly;
					Options.QuoteNames = this.QuoteNames;
					Options.LocalMasterDetail = this.LocalMasterDetail;
					Options.CacheCalcFields = this.CacheCalcFields;
					Options.FullRefresh = this.FullRefresh;
					Options.UpdateAllFields = this.UpdateAllFields;
					Options.EnableBCD = this.EnableBCD;
					Options.EnableFMTBCD = this.EnableFMTBCD;
				}
				else
					TPersistentHelper.AssignTo(this, Dest);
			}
			
			/// <summary>
			/// A plain stored flag with no effect on the owner when it is set.
			/// </summary>
			protected internal bool FullRefresh
			{
				get
				{
					
					return FFullRefresh;
				}
				set
				{
					
					FFullRefresh = value;
				}
			}
			
			protected internal bool TrimVarChar
			{
				get
				{
					
					return FTrimVarChar;
				}
				set
				{
					SetTrimVarChar(value);
				}
			}
			
			protected internal bool PrepareUpdateSQL
			{
				get
				{
					
					return FPrepareUpdateSQL;
				}
				set
				{
					
					FPrepareUpdateSQL = value;
				}
			}
			
			protected internal bool EnableBCD
			{
				get
				{
					
					return FEnableBCD;
				}
				set
				{
					SetEnableBCD(value);
				}
			}
			
			protected internal bool EnableFMTBCD
			{
				get
				{
					
					return FEnableFMTBCD;
				}
				set
				{
					SetEnableFMTBCD(value);
				}
			}
			
			/// <summary>
			/// FOwner is set first because most setters below dereference it. LongStrings and
			/// FlatBuffers go through CheckInactive, so the owner must be inactive during
			/// construction. DetailDelay 0 and UpdateBatchSize 1 are written straight to fields, so
			/// no refresh timer is touched here.
			/// </summary>
			public TDADataSetOptions(TCustomDADataSet Owner)
			{
				
				TPersistentHelper.Create(this);
				FOwner = Owner;
				this.RequiredFields = true;
				this.StrictUpdate = true;
				this.TrimFixedChar = true;
				this.LongStrings = true;
				this.FlatBuffers = false;
				this.RemoveOnRefresh = true;
				FDetailDelay = 0;
				FUpdateBatchSize = 1;
			}
			
			[Browsable(false)]
			public bool SetFieldsReadOnly
			{
				get
				{
					
					return FSetFieldsReadOnly;
				}
				set
				{
					
					FSetFieldsReadOnly = value;
				}
			}
			
			[Browsable(false)]
			public bool RequiredFields
			{
				get
				{
					
					return FRequiredFields;
				}
				set
				{
					SetRequiredFields(value);
				}
			}
			
			[Browsable(false)]
			public bool StrictUpdate
			{
				get
				{
					
					return FStrictUpdate;
				}
				set
				{
					
					FStrictUpdate = value;
				}
			}
			
			[Browsable(false)]
			public bool NumberRange
			{
				get
				{
					
					return FNumberRange;
				}
				set
				{
					SetNumberRange(value);
				}
			}
			
			[Browsable(false)]
			public bool QueryRecCount
			{
				get
				{
					
					return FQueryRecCount;
				}
				set
				{
					
					FQueryRecCount = value;
				}
			}
			
			[Browsable(false)]
			public bool AutoPrepare
			{
				get
				{
					
					return FAutoPrepare;
				}
				set
				{
					SetAutoPrepare(value);
				}
			}
			
			[Browsable(false)]
			public bool ReturnParams
			{
				get
				{
					
					return FReturnParams;
				}
				set
				{
					
					FReturnParams = value;
				}
			}
			
			[Browsable(false)]
			public bool TrimFixedChar
			{
				get
				{
					
					return FTrimFixedChar;
				}
				set
				{
					SetTrimFixedChar(value);
				}
			}
			
			[Browsable(false)]
			public bool LongStrings
			{
				get
				{
					
					return FLongStrings;
				}
				set
				{
					SetLongStrings(value);
				}
			}
			
			[Browsable(false)]
			public bool FlatBuffers
			{
				get
				{
					
					return FFlatBuffers;
				}
				[param: In]
				set
				{
					SetFlatBuffers(value);
				}
			}
			
			[Browsable(false)]
			public bool RemoveOnRefresh
			{
				get
				{
					
					return FRemoveOnRefresh;
				}
				set
				{
					
					FRemoveOnRefresh = value;
				}
			}
			
			[Browsable(false)]
			public bool QuoteNames
			{
				get
				{
					
					return FQuoteNames;
				}
				set
				{
					SetQuoteNames(value);
				}
			}
			
			/// <summary>
			/// Defines delay in milliseconds between upadte of grid's dataset and refreshing of detail dataset.
			/// </summary>
			[Browsable(false)]
			public int DetailDelay
			{
				get
				{
					
					return FDetailDelay;
				}
				set
				{
					SetDetailDelay(value);
				}
			}
			
			/// <summary>
			/// LocalMasterDetail allows to filter detail dataset locally without SQL query execution.
			/// </summary>
			[Browsable(false)]
			public bool LocalMasterDetail
			{
				get
				{
					
					return FLocalMasterDetail;
				}
				set
				{
					SetLocalMasterDetail(value);
				}
			}
			
			/// <summary>
			/// Reads and writes the owner's FCacheCalcFields through the helper methods above, so
			/// two views of the same owner stay in agreement.
			/// </summary>
			[Browsable(false)]
			public bool CacheCalcFields
			{
				get
				{
					
					return GetCacheCalcFields();
				}
				set
				{
					SetCacheCalcFields(value);
				}
			}
			
			[Browsable(false)]
			public bool FieldsOrigin
			{
				get
				{
					
					return FFieldsOrigin;
				}
				set
				{
					
					FFieldsOrigin = value;
				}
			}
			
			[Browsable(false)]
			public bool DefaultValues
			{
				get
				{
					
					return FDefaultValues;
				}
				set
				{
					
					FDefaultValues = value;
				}
			}
			
			[Browsable(false)]
			public int UpdateBatchSize
			{
				get
				{
					
					return FUpdateBatchSize;
				}
				set
				{
					
					FUpdateBatchSize = value;
				}
			}
			
			[Browsable(false)]
			public bool UpdateAllFields
			{
				get
				{
					
					return FUpdateAllFields;
				}
				set
				{
					
					FUpdateAllFields = value;
				}
			}
			
			/// <summary>
			/// Persistence members delegate to the VCL persistent helper, just as in the connection
			/// options.
			/// </summary>
			protected internal virtual void DefineProperties(TFiler Filer)
			{
				
				TPersistentHelper.DefineProperties(this, Filer);
			}
			
			void Borland.Vcl.IPersistent.DefineProperties(TFiler Filer)
			{
				this.DefineProperties(Filer);
			}
			
			protected internal virtual MarshalByRefObject GetOwner()
			{
				
				return TPersistentHelper.GetOwner(this);
			}
			
			MarshalByRefObject Borland.Vcl.IPersistent.GetOwner()
			{
				return this.GetOwner();
			}
			
			public virtual void Assign(MarshalByRefObject Source)
			{
				
				TPersistentHelper.Assign(this, Source);
			}
			
			public virtual string GetNamePath()
			{
				
				return TPersistentHelper.GetNamePath(this);
			}
			
			public virtual Borland.Vcl.IDesignerNotify GetRootDesigner()
			{
				
				return TPersistentHelper.GetRootDesigner(this);
			}
			
			/// <summary>
			/// Free and the object queries delegate to the VCL object helper with this instance or
			/// the metaclass.
			/// </summary>
			public void Free()
			{
				
				TObjectHelper.Free(this);
			}
			
			[return: TAliasType(typeof(TClass))]
			public TClass ClassType()
			{
				
				return TObjectHelper.ClassType(this);
			}
			
			[TMethod(4u)]
			public static string ClassName(MetaClass Self)
			{
				return TObjectHelper.ClassName(Self);
			}
			
			[TMethod(4u)]
			public static bool ClassNameIs(MetaClass Self, [In] string Name)
			{
				return TObjectHelper.ClassNameIs(Self, Name);
			}
			
			[TMethod(4u)]
			[return: TAliasType(typeof(TClass))]
			public static TClass ClassParent(MetaClass Self)
			{
				return TObjectHelper.ClassParent(Self);
			}
			
			[TMethod(4u)]
			public static Type ClassInfo(MetaClass Self)
			{
				return TObjectHelper.ClassInfo(Self);
			}
			
			[TMethod(4u)]
			public static bool InheritsFrom(MetaClass Self, TClass AClass)
			{
				return TObjectHelper.InheritsFrom(Self, AClass);
			}
			
			[TMethod(4u)]
			public static MemberInfo MethodAddress(MetaClass Self, [In] string AName)
			{
				return TObjectHelper.MethodAddress(Self, AName);
			}
			
			[TMethod(4u)]
			public static string MethodName(MetaClass Self, MemberInfo ACode)
			{
				return TObjectHelper.MethodName(Self, ACode);
			}
			
			public Object FieldAddress([In] string AName)
			{
				return TObjectHelper.FieldAddress(this, AName);
			}
			
			public void Dispatch(ref Object Message)
			{
				TObjectHelper.Dispatch(this, ref Message);
			}
			
			/// <summary>
			/// Runs the DBAccess class constructor before this type is first used.
			/// </summary>
			static TDADataSetOptions()
			{
				RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
			}
			
			[CLSCompliant(false)]
			[ComVisible(false)]
			public partial class MetaClass : TClass
			{
				public MetaClass()
				{
					this.FInstanceTypeHandle = typeof(TDADataSetOptions).TypeHandle;
				}
				/// <summary>
				/// Creates the singleton Instance and then triggers the outer type's static
				/// constructor, which in turn initialises DBAccess.
				/// </summary>
				static MetaClass()
				{
					Instance = new MetaClass();
					RuntimeHelpers.RunClassConstructor(typeof(TDADataSetOptions).TypeHandle);
				}
				
				/// <summary>
				/// Factory that passes Owner to the constructor. The owner must be non-null and
				/// inactive because the constructor runs setters that call CheckInactive.
				/// </summary>
				public virtual object Create(TCustomDADataSet Owner)
				{
					
					return new TDADataSetOptions(Owner);
				}
			}
		}
	}
}
