/*
 * Holds session settings and pooling settings for a connection component. Each setting is kept in
 * a field and, when the owning TOraSession already has an FIConnection, is also pushed to that
 * object through SetProp under a numeric property id, so the stored value and the live connection
 * stay in step. Public properties route through the internal Set methods. Settings that change how
 * the connection is made (Direct, UseOCI7, PoolType, ProxyUsername, ProxyPassword) call Disconnect
 * on the owner before the new value is stored. AssignTo copies one options object onto another
 * through those same setters.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.Dac;
using C = JallaRel.Odac.Units.OraCall;

namespace JallaRel.Odac
{
	[TUnitName("JallaRel.Odac.Ora")]
	public partial class TOraSessionOptions : TDAConnectionOptions
	{
		/// <summary>
		/// Runs the Units.Ora class constructor first, so that unit-level state is initialized
		/// before any option value is read or written.
		/// </summary>
		static TOraSessionOptions()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Units.Ora).TypeHandle);
		}

		internal bool FUseOCI7;
		internal bool FDirect;
		internal bool FEnableIntegers;
		internal bool FIsDateLanguageStored;
		internal bool FIsDateFormatStored;
		internal bool FEnableNumbers;
		internal TCharLength FCharLength;
		internal string FCharset;
		internal bool FUseUnicode;
		internal string FDateFormat;
		internal string FDateLanguage;
		internal TOptimizerMode FOptimizerMode;
		internal int FConnectionTimeout;
		internal bool FStatementCache;
		internal int FStatementCacheSize;
		internal string FClientIdentifier;

		internal TCharLength GetCharLength()
		{
			return FCharLength;
		}

		/// <summary>
		/// Stores the field even with no FIConnection, so a connection created later can read it;
		/// the enum is narrowed through byte before being widened to ushort for property 1009.
		/// </summary>
		internal void SetCharLength(TCharLength Value)
		{
			FCharLength = Value;
			if (((TOraSession)FOwner).FIConnection != null)
			{
				ushort tmp = (byte)Value;
				((TOraSession)FOwner).FIConnection.SetProp(1009, tmp);
			}
		}

		/// <summary>
		/// Trims first, so the field and the connection both receive the trimmed text. If SetProp
		/// rejects the value, the field is reloaded from property 1015 of the connection before the
		/// exception is rethrown, so FCharset keeps matching the connection.
		/// </summary>
		internal void SetCharset(string Value)
		{
			FCharset = SysUtils.Trim(Value);
			object Old = null;
			if (((TOraSession)FOwner).FIConnection != null)
			{
				try
				{
					((TOraSession)FOwner).FIConnection.SetProp(1015, FCharset);
				}
				catch (Exception)
				{
					((TOraSession)FOwner).FIConnection.GetProp(1015, ref Old);
					FCharset = Convert.ToString(Old);
					throw;
				}
			}
		}

		internal void SetUseUnicode(bool Value)
		{
			FUseUnicode = Value;
			if (((TOraSession)FOwner).FIConnection != null)
			{
				((TOraSession)FOwner).FIConnection.SetProp(1023, Value);
			}
		}

		/// <summary>
		/// FIsDateLanguageStored comes from the __n5c13c701d68c16d38d30a747 result for Value
		/// against the literal; stored_DateLanguage and AssignTo both read this flag.
		/// </summary>
		internal void SetDateLanguage(string Value)
		{
			FDateLanguage = Value;
			FIsDateLanguageStored = Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Value, "") != 0;
			if (((TOraSession)FOwner).FIConnection != null)
			{
				((TOraSession)FOwner).FIConnection.SetProp(1016, Value);
			}
		}

		/// <summary>
		/// Same pattern as SetDateLanguage, with FIsDateFormatStored and property 1006.
		/// </summary>
		internal void SetDateFormat(string Value)
		{
			FDateFormat = Value;
			FIsDateFormatStored = Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Value, "") != 0;
			if (((TOraSession)FOwner).FIConnection != null)
			{
				((TOraSession)FOwner).FIConnection.SetProp(1006, Value);
			}
		}

		/// <summary>
		/// Acts only on a real change. Every dataset of the owner (indexes 0 to DataSetCount-1, so
		/// none when the count is 0) gets FieldDefs.Updated cleared, marking its field definitions
		/// out of date under the new setting.
		/// </summary>
		internal void SetEnableIntegers(bool Value)
		{
			if (FEnableIntegers != Value)
			{
				FEnableIntegers = Value;
				if (((TOraSession)FOwner).FIConnection != null)
				{
					((TOraSession)FOwner).FIConnection.SetProp(1011, Value);
				}
				for (int I = 0, _stop1 = FOwner.DataSetCount - 1; I <= _stop1; I++)
				{
					FOwner.get_DataSets(I).FieldDefs.Updated = false;
				}
			}
		}

		/// <summary>
		/// Mirrors SetEnableIntegers with property 1022, including clearing FieldDefs.Updated on
		/// each dataset.
		/// </summary>
		internal void SetEnableNumbers(bool Value)
		{
			if (FEnableNumbers != Value)
			{
				FEnableNumbers = Value;
				if (((TOraSession)FOwner).FIConnection != null)
				{
					((TOraSession)FOwner).FIConnection.SetProp(1022, Value);
				}
				for (int I = 0, _stop1 = FOwner.DataSetCount - 1; I <= _stop1; I++)
				{
					FOwner.get_DataSets(I).FieldDefs.Updated = false;
				}
			}
		}

		internal bool GetConvertEOL()
		{
			return FOwner.ConvertEOL;
		}

		/// <summary>
		/// Has no field of its own; the value lives on the owner connection.
		/// </summary>
		internal void SetConvertEOL(bool Value)
		{
			FOwner.ConvertEOL = Value;
		}

		/// <summary>
		/// Stored as the inverse of KeepDesignConnected, so NeverConnect = true sets
		/// KeepDesignConnected = false.
		/// </summary>
		internal void SetNeverConnect(bool Value)
		{
			KeepDesignConnected = !Value;
		}

		internal bool GetNeverConnect()
		{
			return !KeepDesignConnected;
		}

		/// <summary>
		/// Disconnects before the switch. In Direct mode the call style is left alone; otherwise it
		/// becomes OCI73, or C.OCICallStyle when turning UseOCI7 off.
		/// </summary>
		internal void SetUseOCI7(bool Value)
		{
			if (Value != FUseOCI7)
			{
				FOwner.Disconnect();
				FUseOCI7 = Value;
				if (!FDirect)
				{
					if (FUseOCI7)
					{
						((TOraSession)FOwner).OCICallStyle = TOCICallStyle.OCI73;
					}
					else
					{
						((TOraSession)FOwner).OCICallStyle = C.OCICallStyle;
					}
				}
			}
		}

		/// <summary>
		/// Net is an alias for Direct and has no field of its own.
		/// </summary>
		internal bool GetNet()
		{
			return Direct;
		}

		internal void SetNet(bool Value)
		{
			Direct = Value;
		}

		/// <summary>
		/// Runs even when Value equals FDirect if FDirect disagrees with C.PossibleOCICallStyles.
		/// Example: Value false, FDirect false and PossibleOCICallStyles exactly OCI80 still
		/// disconnects, pushes 1043 and stores false. Another: FDirect true while the set is not
		/// exactly OCI80 also takes the branch.
		/// </summary>
		internal void SetDirect(bool Value)
		{
			if ((Value != FDirect) || 
				((C.PossibleOCICallStyles != TOCICallStyleSet.OCI80) && FDirect || 
				(C.PossibleOCICallStyles == TOCICallStyleSet.OCI80) && !FDirect))
			{
				FOwner.Disconnect();
				if ((FOwner is TOraSession) && (((TOraSession)FOwner).FIConnection != null))
				{
					((TOraSession)FOwner).FIConnection.SetProp(1043, Value);
				}
				FDirect = Value;
			}
		}

		internal void SetOptimizerMode(TOptimizerMode Value)
		{
			if (Value != FOptimizerMode)
			{
				FOptimizerMode = Value;
				if ((FOwner is TOraSession) && (((TOraSession)FOwner).FIConnection != null))
				{
					((TOraSession)FOwner).FIConnection.SetProp(1045, Value);
				}
			}
		}

		/// <summary>
		/// Pushes to the connection before storing the field, so if SetProp throws,
		/// ConnectionTimeout keeps its old value.
		/// </summary>
		internal void SetConnectionTimeout(int Value)
		{
			if (Value != FConnectionTimeout)
			{
				if ((FOwner is TOraSession) && (((TOraSession)FOwner).FIConnection != null))
				{
					((TOraSession)FOwner).FIConnection.SetProp(1031, Value);
				}
				FConnectionTimeout = Value;
			}
		}

		/// <summary>
		/// Same push-then-store order as SetConnectionTimeout; a failed SetProp leaves
		/// FStatementCache unchanged.
		/// </summary>
		internal void SetStatementCache(bool Value)
		{
			if (Value != FStatementCache)
			{
				if ((FOwner is TOraSession) && (((TOraSession)FOwner).FIConnection != null))
				{
					((TOraSession)FOwner).FIConnection.SetProp(1033, Value);
				}
				FStatementCache = Value;
			}
		}

		/// <summary>
		/// Same push-then-store order; a failed SetProp leaves FStatementCacheSize unchanged.
		/// </summary>
		internal void SetStatementCacheSize(int Value)
		{
			if (Value != FStatementCacheSize)
			{
				if ((FOwner is TOraSession) && (((TOraSession)FOwner).FIConnection != null))
				{
					((TOraSession)FOwner).FIConnection.SetProp(1034, Value);
				}
				FStatementCacheSize = Value;
			}
		}

		/// <summary>
		/// Updates and pushes property 1044 only when __n5c13c701d68c16d38d30a747 of Value and the
		/// current identifier is nonzero.
		/// </summary>
		internal void SetClientIdentifier([In] string Value)
		{
			if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(Value, FClientIdentifier) != 0)
			{
				FClientIdentifier = Value;
				if ((FOwner is TOraSession) && (((TOraSession)FOwner).FIConnection != null))
				{
					((TOraSession)FOwner).FIConnection.SetProp(1044, Value);
				}
			}
		}

		/// <summary>
		/// Writes through the destination's setters, so a destination with a live FIConnection
		/// receives each SetProp, and copying UseOCI7 can disconnect it. Date format and language
		/// are copied only when their stored flag is set; otherwise the literal is passed and the
		/// destination's setter recomputes its own flag from it. base.AssignTo runs last for the
		/// inherited options.
		/// </summary>
		protected override void AssignTo(MarshalByRefObject Dest)
		{
			if (Dest is TOraSessionOptions)
			{
				((TOraSessionOptions)Dest).CharLength = CharLength;
				((TOraSessionOptions)Dest).Charset = Charset;
				((TOraSessionOptions)Dest).UseUnicode = UseUnicode;
				((TOraSessionOptions)Dest).ConvertEOL = ConvertEOL;
				if (FIsDateFormatStored)
				{
					((TOraSessionOptions)Dest).DateFormat =FDateFormat;
				}
				else
				{
					((TOraSessionOptions)Dest).DateFormat = "";
				}
				if (FIsDateLanguageStored)
				{
					((TOraSessionOptions)Dest).DateLanguage = FDateLanguage;
				}
				else
				{
					((TOraSessionOptions)Dest).DateLanguage = "";
				}
				((TOraSessionOptions)Dest).EnableIntegers = EnableIntegers;
				((TOraSessionOptions)Dest).EnableNumbers = EnableNumbers;
				((TOraSessionOptions)Dest).NeverConnect = NeverConnect;
				((TOraSessionOptions)Dest).UseOCI7 = UseOCI7;
				((TOraSessionOptions)Dest).StatementCache = StatementCache;
				((TOraSessionOptions)Dest).StatementCacheSize = StatementCacheSize;
				((TOraSessionOptions)Dest).OptimizerMode = OptimizerMode;
				((TOraSessionOptions)Dest).ClientIdentifier = ClientIdentifier;
			}
			base.AssignTo(Dest);
		}

		/// <summary>
		/// These defaults must match the DefaultValue attributes below (MinValue, true, omDefault,
		/// 20, stBinary). Otherwise the designer treats a fresh instance as changed.
		/// </summary>
		public TOraSessionOptions(TCustomDAConnection Owner) 
			: base(Owner)
		{
			DefaultSortType = TSortType.stBinary;
			FCharLength = TCharLength.MinValue;
			FEnableIntegers = true;
			FOptimizerMode = TOptimizerMode.omDefault;
			FStatementCacheSize = 20;
		}

		[Browsable(true), DefaultValue(TCharLength.MinValue)]
		public TCharLength CharLength
		{
			get
			{
				TCharLength result = GetCharLength();
				return result;
			}
			set
			{
				SetCharLength(value);
			}
		}

		[Browsable(true)]
		public string Charset
		{
			get
			{
				string result = FCharset;
				return result;
			}
			set
			{
				SetCharset(value);
			}
		}

		[Browsable(true), DefaultValue(false)]
		public bool UseUnicode
		{
			get
			{
				bool result = FUseUnicode;
				return result;
			}
			set
			{
				SetUseUnicode(value);
			}
		}

		[Browsable(true), DefaultValue(false)]
		public bool ConvertEOL
		{
			get
			{
				bool result = GetConvertEOL();
				return result;
			}
			set
			{
				SetConvertEOL(value);
			}
		}

		public string DateFormat
		{
			get
			{
				string result = GetDateFormat();
				return result;
			}
			set
			{
				SetDateFormat(value);
			}
		}

		/// <summary>
		/// Reports whether DateFormat should be persisted, based on the flag SetDateFormat
		/// computes.
		/// </summary>
		public bool stored_DateFormat()
		{
			bool result = FIsDateFormatStored;
			return result;
		}

		public string DateLanguage
		{
			get
			{
				string result = GetDateLanguage();
				return result;
			}
			set
			{
				SetDateLanguage(value);
			}
		}

		public bool stored_DateLanguage()
		{
			bool result = FIsDateLanguageStored;
			return result;
		}

		[Browsable(true), DefaultValue(true)]
		public bool EnableIntegers
		{
			get
			{
				bool result = FEnableIntegers;
				return result;
			}
			set
			{
				SetEnableIntegers(value);
			}
		}

		[Browsable(true), DefaultValue(false)]
		public bool EnableNumbers
		{
			get
			{
				bool result = FEnableNumbers;
				return result;
			}
			set
			{
				SetEnableNumbers(value);
			}
		}

		public bool NeverConnect
		{
			get
			{
				bool result = GetNeverConnect();
				return result;
			}
			set
			{
				SetNeverConnect(value);
			}
		}

		/// <summary>
		/// Always false, so NeverConnect is never persisted; its state is carried by
		/// KeepDesignConnected instead.
		/// </summary>
		public bool stored_NeverConnect()
		{
			bool result = false;
			return result;
		}

		[Browsable(true), DefaultValue(false)]
		public bool UseOCI7
		{
			get
			{
				bool result = FUseOCI7;
				return result;
			}
			set
			{
				SetUseOCI7(value);
			}
		}

		[Browsable(true), DefaultValue(TOptimizerMode.omDefault)]
		public TOptimizerMode OptimizerMode
		{
			get
			{
				TOptimizerMode result = FOptimizerMode;
				return result;
			}
			set
			{
				SetOptimizerMode(value);
			}
		}

		[Browsable(true), DefaultValue(0)]
		public int ConnectionTimeout
		{
			get
			{
				int result = FConnectionTimeout;
				return result;
			}
			set
			{
				SetConnectionTimeout(value);
			}
		}

		[Browsable(true), DefaultValue(false)]
		public bool StatementCache
		{
			get
			{
				bool result = FStatementCache;
				return result;
			}
			set
			{
				SetStatementCache(value);
			}
		}

		[Browsable(true), DefaultValue(20)]
		public int StatementCacheSize
		{
			get
			{
				int result = FStatementCacheSize;
				return result;
			}
			set
			{
				SetStatementCacheSize(value);
			}
		}

		[Browsable(true)]
		public string ClientIdentifier
		{
			get
			{
				string result = FClientIdentifier;
				return result;
			}
			[param: In]
			set
			{
				SetClientIdentifier(value);
			}
		}

		public bool Net
		{
			get
			{
				bool result = GetNet();
				return result;
			}
			set
			{
				SetNet(value);
			}
		}

		/// <summary>
		/// Always false, so Net is never persisted; Direct carries the same value.
		/// </summary>
		public bool stored_Net()
		{
			bool result = false;
			return result;
		}

		[Browsable(true), DefaultValue(false)]
		public bool Direct
		{
			get
			{
				bool result = FDirect;
				return result;
			}
			set
			{
				SetDirect(value);
			}
		}

		/// <summary>
		/// Redeclares the base property only to attach Browsable and DefaultValue; get and set pass
		/// straight through to the base.
		/// </summary>
		[Browsable(true), DefaultValue(false)]
		public new bool DisconnectedMode
		{
			get
			{
				bool result = base.DisconnectedMode;
				return result;
			}
			set
			{
				base.DisconnectedMode = value;
			}
		}

		/// <summary>
		/// Default true here pairs with NeverConnect, which reads as false until this is turned
		/// off.
		/// </summary>
		[Browsable(true), DefaultValue(true)]
		public new bool KeepDesignConnected
		{
			get
			{
				bool result = base.KeepDesignConnected;
				return result;
			}
			set
			{
				base.KeepDesignConnected = value;
			}
		}

		[Browsable(true), DefaultValue(false)]
		public new bool LocalFailover
		{
			get
			{
				bool result = base.LocalFailover;
				return result;
			}
			set
			{
				base.LocalFailover = value;
			}
		}

		[Browsable(true), DefaultValue(TSortType.stBinary)]
		public new TSortType DefaultSortType
		{
			get
			{
				TSortType result = base.DefaultSortType;
				return result;
			}
			set
			{
				base.DefaultSortType = value;
			}
		}

		[Browsable(true), DefaultValue(false)]
		public new bool EnableBCD
		{
			get
			{
				bool result = base.EnableBCD;
				return result;
			}
			set
			{
				base.EnableBCD = value;
			}
		}

		[Browsable(true), DefaultValue(false)]
		public new bool EnableFMTBCD
		{
			get
			{
				bool result = base.EnableFMTBCD;
				return result;
			}
			set
			{
				base.EnableFMTBCD = value;
			}
		}
	}

	/// <summary>
	/// Pooling settings; any change to pool type or proxy credentials drops the owner's current
	/// connection before it takes effect.
	/// </summary>
	[TUnitName("JallaRel.Odac.Ora")]
	public class TOraPoolingOptions : TPoolingOptions
	{
		internal TOraPoolingType FPoolingType;
		internal string FProxyUsername;
		internal string FProxyPassword;

		/// <summary>
		/// When there is no owner, the value is only stored; otherwise the owner is disconnected
		/// first.
		/// </summary>
		internal void SetPoolingType(TOraPoolingType Value)
		{
			if (FPoolingType != Value)
			{
				if (FOwner != null)
				{
					FOwner.Disconnect();
				}
				FPoolingType = Value;
			}
		}

		/// <summary>
		/// Change detection uses a nonzero __n5c13c701d68c16d38d30a747 result on the old and new
		/// values; an unchanged value leaves the connection open.
		/// </summary>
		internal void SetProxyUsername(string Value)
		{
			if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FProxyUsername, Value) != 0)
			{
				if (FOwner != null)
				{
					FOwner.Disconnect();
				}
				FProxyUsername = Value;
			}
		}

		/// <summary>
		/// Same rule as SetProxyUsername, applied to the password field.
		/// </summary>
		internal void SetProxyPassword(string Value)
		{
			if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(FProxyPassword, Value) != 0)
			{
				if (FOwner != null)
				{
					FOwner.Disconnect();
				}
				FProxyPassword = Value;
			}
		}

		public TOraPoolingOptions(TCustomDAConnection Owner) 
			: base(Owner)
		{
			// Matches the DefaultValue attribute on PoolType.
			FPoolingType = TOraPoolingType.optLocal;
		}

		[Browsable(true), DefaultValue(TOraPoolingType.optLocal)]
		public TOraPoolingType PoolType
		{
			get
			{
				TOraPoolingType result = FPoolingType;
				return result;
			}
			set
			{
				SetPoolingType(value);
			}
		}

		[Browsable(true)]
		public string ProxyUsername
		{
			get
			{
				string result = FProxyUsername;
				return result;
			}
			set
			{
				SetProxyUsername(value);
			}
		}

		[Browsable(true)]
		public string ProxyPassword
		{
			get
			{
				string result = FProxyPassword;
				return result;
			}
			set
			{
				SetProxyPassword(value);
			}
		}

		/// <summary>
		/// Same unit initialization as the session options class, done before pooling options are
		/// used.
		/// </summary>
		static TOraPoolingOptions()
		{
			RuntimeHelpers.RunClassConstructor(typeof(Units.Ora).TypeHandle);
		}
	}
}
