/*
 * Holds the SQL Server connection options of a TMSConnection and a few helper classes around them.
 * Each option setter compares against its stored field, calls the owner's CheckInactive, stores
 * the value and, if the owner already has an OLE DB connection object, forwards it with SetProp
 * under a fixed numeric id. AssignTo copies options through the same public properties, so the
 * destination runs its own setters. TMSAccessUtils gives static access to internal members of data
 * sets and connections, TMSNotificationMessage turns a query-notification XML payload into three
 * enum values and a key, and TMSUpdateSQL names the MS-specific data set and SQL classes. Every
 * static constructor first forces the MSAccess unit's class constructor to run.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Xml;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;

namespace JallaRel.Sdac
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
	public partial class TMSConnectionOptions
		: TCustomMSConnectionOptions
	{
		/// <summary>
		/// Backing fields for the options published below; the property setters write them through
		/// the matching Set methods so a live connection object is updated in the same step.
		/// </summary>
		protected internal string FLanguage;
		protected internal bool FPersistSecurityInfo;
		protected internal bool FAutoTranslate;
		protected internal string FNetworkLibrary;
		protected internal string FApplicationName;
		protected internal string FWorkstationID;
		/// <summary>
		/// Starts at 4096 from the constructor, matching the DefaultValue attribute on PacketSize.
		/// </summary>
		protected internal int FPacketSize;
		protected internal string FInitialFileName;
		protected internal bool FMultipleActiveResultSets;
		/// <summary>
		/// The constructor sets this to "", while the other string fields keep their default null.
		/// </summary>
		protected internal string FFailoverPartner;
		protected internal bool FTrustServerCertificate;
		
		/// <summary>
		/// Shared pattern for all option setters: an unchanged value returns at once; otherwise the
		/// owner's CheckInactive runs before the field changes, and the new value is pushed to the
		/// connection object only when one exists.
		/// </summary>
		protected internal void SetLanguage([System.Runtime.InteropServices.InAttribute] string Value)
		{
			// Compared by value, so setting the same text again is a no-op and CheckInactive is
			// not called; null and "" count as different values.
			if (FLanguage != Value)
			{
				((TMSConnection) FOwner).CheckInactive();
				FLanguage = Value;
				// With no connection object yet, the value stays only in the field; with one, it
				// is sent under id 1017.
				if (((TMSConnection) FOwner).IConnection() != null)
					((TMSConnection) FOwner).IConnection().SetProp(1017, FLanguage);
			}
		}

		/// <summary>
		/// Same pattern as SetLanguage, forwarding the flag under id 1030.
		/// </summary>
		protected internal void SetPersistSecurityInfo([System.Runtime.InteropServices.InAttribute] bool Value)
		{
			if (FPersistSecurityInfo != Value)
			{
				((TMSConnection) FOwner).CheckInactive();
				FPersistSecurityInfo = Value;
				if (((TMSConnection) FOwner).IConnection() != null)
					((TMSConnection) FOwner).IConnection().SetProp(1030, FPersistSecurityInfo);
			}
		}

		/// <summary>
		/// Same pattern, forwarding under id 1026; the field starts true from the constructor.
		/// </summary>
		protected internal void SetAutoTranslate([System.Runtime.InteropServices.InAttribute] bool Value)
		{
			if (FAutoTranslate != Value)
			{
				((TMSConnection) FOwner).CheckInactive();
				FAutoTranslate = Value;
				if (((TMSConnection) FOwner).IConnection() != null)
					((TMSConnection) FOwner).IConnection().SetProp(1026, FAutoTranslate);
			}
		}

		/// <summary>
		/// Same pattern, forwarding under id 1019.
		/// </summary>
		protected internal void SetNetworkLibrary([System.Runtime.InteropServices.InAttribute] string Value)
		{
			if (FNetworkLibrary != Value)
			{
				((TMSConnection) FOwner).CheckInactive();
				FNetworkLibrary = Value;
				if (((TMSConnection) FOwner).IConnection() != null)
					((TMSConnection) FOwner).IConnection().SetProp(1019, FNetworkLibrary);
			}
		}

		/// <summary>
		/// Same pattern, forwarding under id 1023.
		/// </summary>
		protected internal void SetApplicationName([System.Runtime.InteropServices.InAttribute] string Value)
		{
			if (FApplicationName != Value)
			{
				((TMSConnection) FOwner).CheckInactive();
				FApplicationName = Value;
				if (((TMSConnection) FOwner).IConnection() != null)
					((TMSConnection) FOwner).IConnection().SetProp(1023, FApplicationName);
			}
		}

		/// <summary>
		/// Same pattern, forwarding under id 1024.
		/// </summary>
		protected internal void SetWorkstationID([System.Runtime.InteropServices.InAttribute] string Value)
		{
			if (FWorkstationID != Value)
			{
				((TMSConnection) FOwner).CheckInactive();
				FWorkstationID = Value;
				if (((TMSConnection) FOwner).IConnection() != null)
					((TMSConnection) FOwner).IConnection().SetProp(1024, FWorkstationID);
			}
		}

		/// <summary>
		/// Same pattern, forwarding the integer under id 1020; no range check is made here, so any
		/// int is stored and passed on.
		/// </summary>
		protected internal void SetPacketSize([System.Runtime.InteropServices.InAttribute] int Value)
		{
			if (FPacketSize != Value)
			{
				((TMSConnection) FOwner).CheckInactive();
				FPacketSize = Value;
				if (((TMSConnection) FOwner).IConnection() != null)
					((TMSConnection) FOwner).IConnection().SetProp(1020, FPacketSize);
			}
		}

		/// <summary>
		/// Same pattern, forwarding under id 1031.
		/// </summary>
		protected internal void SetInitialFileName([System.Runtime.InteropServices.InAttribute] string Value)
		{
			if (FInitialFileName != Value)
			{
				((TMSConnection) FOwner).CheckInactive();
				FInitialFileName = Value;
				if (((TMSConnection) FOwner).IConnection() != null)
					((TCustomMSConnection) FOwner).IConnection().SetProp(1031, FInitialFileName);
			}
		}

		/// <summary>
		/// Same pattern, forwarding under id 1032.
		/// </summary>
		protected internal void SetMultipleActiveResultSets([System.Runtime.InteropServices.InAttribute] bool Value)
		{
			if (FMultipleActiveResultSets != Value)
			{
				((TMSConnection) FOwner).CheckInactive();
				FMultipleActiveResultSets = Value;
				if (((TMSConnection) FOwner).IConnection() != null)
					((TMSConnection) FOwner).IConnection().SetProp(1032, FMultipleActiveResultSets);
			}
		}

		/// <summary>
		/// Same pattern, forwarding under id 1040.
		/// </summary>
		protected internal void SetFailoverPartner([System.Runtime.InteropServices.InAttribute] string Value)
		{
			if (FFailoverPartner != Value)
			{
				((TMSConnection) FOwner).CheckInactive();
				FFailoverPartner = Value;
				if (((TMSConnection) FOwner).IConnection() != null)
					((TMSConnection) FOwner).IConnection().SetProp(1040, FFailoverPartner);
			}
		}

		/// <summary>
		/// Same pattern, forwarding under id 1043.
		/// </summary>
		protected internal void SetTrustServerCertificate([System.Runtime.InteropServices.InAttribute] bool Value)
		{
			if (FTrustServerCertificate != Value)
			{
				((TMSConnection) FOwner).CheckInactive();
				FTrustServerCertificate = Value;
				if (((TMSConnection) FOwner).IConnection() != null)
					((TMSConnection) FOwner).IConnection().SetProp(1043, FTrustServerCertificate);
			}
		}

		/// <summary>
		/// Copies every option of this class onto another options object of the same kind.
		/// </summary>
		protected override void AssignTo(System.MarshalByRefObject Dest)
		{
			// Inherited options are copied first, so base-level settings reach the destination
			// before these eleven.
			base.AssignTo(Dest);
			// A destination of another options type receives only what the base copy handled.
			if (Dest is TMSConnectionOptions)
			{
				((TMSConnectionOptions) Dest).Language = Language;
				((TMSConnectionOptions) Dest).PersistSecurityInfo = PersistSecurityInfo;
				((TMSConnectionOptions) Dest).AutoTranslate = AutoTranslate;
				((TMSConnectionOptions) Dest).NetworkLibrary = NetworkLibrary;
				((TMSConnectionOptions) Dest).ApplicationName = ApplicationName;
				((TMSConnectionOptions) Dest).WorkstationID = WorkstationID;
				((TMSConnectionOptions) Dest).PacketSize = PacketSize;
				((TMSConnectionOptions) Dest).FailoverPartner = FailoverPartner;
				((TMSConnectionOptions) Dest).InitialFileName = InitialFileName;
				((TMSConnectionOptions) Dest).MultipleActiveResultSets = MultipleActiveResultSets;
				((TMSConnectionOptions) Dest).TrustServerCertificate = TrustServerCertificate;
			}
		}

		/// <summary>
		/// The owner is stored by the base constructor and is later cast to TMSConnection by every
		/// setter, so it must be a connection of that kind.
		/// </summary>
		public TMSConnectionOptions(TMSConnection Owner)
			: base(Owner)
		{
			FAutoTranslate = true;
			FPacketSize = 4096;
			FFailoverPartner = "";
		}

		/// <summary>
		/// Republishes the inherited option with its own designer attributes; get and set go
		/// straight to the base implementation.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute((short)(-1))]
		[System.ComponentModel.BrowsableAttribute(true)]
		public bool QuotedIdentifier
		{
			get
			{
				bool Result = default(bool);
				Result = base.QuotedIdentifier;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ base.QuotedIdentifier = value; }
		}

		[System.ComponentModel.BrowsableAttribute(true)]
		public string Language
		{
			get
			{
				string Result = default(string);
				Result = FLanguage;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ SetLanguage(value); }
		}

		[System.ComponentModel.BrowsableAttribute(true)]
		[System.ComponentModel.DefaultValueAttribute((short)0)]
		public TDANumericType NumericType
		{
			get
			{
				TDANumericType Result = default(TDANumericType);
				Result = base.NumericType;
				return Result;
			}
			set{ base.NumericType = value; }
		}

		[System.ComponentModel.DefaultValueAttribute((short)0)]
		[System.ComponentModel.BrowsableAttribute(true)]
		public bool Encrypt
		{
			get
			{
				bool Result = default(bool);
				Result = base.Encrypt;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ base.Encrypt = value; }
		}

		[System.ComponentModel.BrowsableAttribute(true)]
		[System.ComponentModel.DefaultValueAttribute((short)0)]
		public bool PersistSecurityInfo
		{
			get
			{
				bool Result = default(bool);
				Result = FPersistSecurityInfo;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ SetPersistSecurityInfo(value); }
		}

		[System.ComponentModel.DefaultValueAttribute((short)(-1))]
		[System.ComponentModel.BrowsableAttribute(true)]
		public bool AutoTranslate
		{
			get
			{
				bool Result = default(bool);
				Result = FAutoTranslate;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ SetAutoTranslate(value); }
		}

		[System.ComponentModel.BrowsableAttribute(true)]
		public string NetworkLibrary
		{
			get
			{
				string Result = default(string);
				Result = FNetworkLibrary;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ SetNetworkLibrary(value); }
		}

		[System.ComponentModel.BrowsableAttribute(true)]
		public string ApplicationName
		{
			get
			{
				string Result = default(string);
				Result = FApplicationName;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ SetApplicationName(value); }
		}

		[System.ComponentModel.BrowsableAttribute(true)]
		public string WorkstationID
		{
			get
			{
				string Result = default(string);
				Result = FWorkstationID;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ SetWorkstationID(value); }
		}

		/// <summary>
		/// Reads the field; writes go through SetPacketSize, so an open connection object is
		/// updated too.
		/// </summary>
		[System.ComponentModel.BrowsableAttribute(true)]
		[System.ComponentModel.DefaultValueAttribute(4096)]
		public int PacketSize
		{
			get
			{
				int Result = default(int);
				Result = FPacketSize;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ SetPacketSize(value); }
		}

		[System.ComponentModel.BrowsableAttribute(true)]
		public string InitialFileName
		{
			get
			{
				string Result = default(string);
				Result = FInitialFileName;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ SetInitialFileName(value); }
		}

		[System.ComponentModel.BrowsableAttribute(true)]
		[System.ComponentModel.DefaultValueAttribute((short)0)]
		public bool MultipleActiveResultSets
		{
			get
			{
				bool Result = default(bool);
				Result = FMultipleActiveResultSets;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ SetMultipleActiveResultSets(value); }
		}

		[System.ComponentModel.BrowsableAttribute(true)]
		public string FailoverPartner
		{
			get
			{
				string Result = default(string);
				Result = FFailoverPartner;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ SetFailoverPartner(value); }
		}

		[System.ComponentModel.BrowsableAttribute(true)]
		[System.ComponentModel.DefaultValueAttribute((short)0)]
		public bool TrustServerCertificate
		{
			get
			{
				bool Result = default(bool);
				Result = FTrustServerCertificate;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ SetTrustServerCertificate(value); }
		}

		/// <summary>
		/// Republished from the base class; unlike the options above, setting it does not go
		/// through a local Set method.
		/// </summary>
		[System.ComponentModel.BrowsableAttribute(true)]
		[System.ComponentModel.DefaultValueAttribute((short)0)]
		public TOLEDBProvider Provider
		{
			get
			{
				TOLEDBProvider Result = default(TOLEDBProvider);
				Result = base.Provider;
				return Result;
			}
			[param: System.Runtime.InteropServices.InAttribute]
			set{ base.Provider = value; }
		}

		[System.ComponentModel.DefaultValueAttribute((short)(-1))]
		[System.ComponentModel.BrowsableAttribute(true)]
		public bool KeepDesignConnected
		{
			get
			{
				bool Result = default(bool);
				Result = base.KeepDesignConnected;
				return Result;
			}
			set{ base.KeepDesignConnected = value; }
		}

		[System.ComponentModel.BrowsableAttribute(true)]
		[System.ComponentModel.DefaultValueAttribute((short)0)]
		public bool DisconnectedMode
		{
			get
			{
				bool Result = default(bool);
				Result = base.DisconnectedMode;
				return Result;
			}
			set{ base.DisconnectedMode = value; }
		}

		[System.ComponentModel.BrowsableAttribute(true)]
		[System.ComponentModel.DefaultValueAttribute((short)0)]
		public bool LocalFailover
		{
			get
			{
				bool Result = default(bool);
				Result = base.LocalFailover;
				return Result;
			}
			set{ base.LocalFailover = value; }
		}

		/// <summary>
		/// Makes sure the MSAccess unit's class constructor has run before this type is used.
		/// </summary>
		static TMSConnectionOptions()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSAccess).TypeHandle);
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
	public partial class TMSAccessUtils
	{
		/// <summary>
		/// The Self metaclass argument is not used in the body; each helper reaches into a member
		/// of the object it is given.
		/// </summary>
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static void GetKeyAndDataFields(MetaTMSAccessUtils Self, TCustomMSDataSet Obj, out TKeyAndDataFields KeyAndDataFields, [System.Runtime.InteropServices.InAttribute] bool ForceUseAllKeyFields)
		{
			Obj.GetKeyAndDataFieldsOf(out KeyAndDataFields, ForceUseAllKeyFields);
		}

		/// <summary>
		/// Forwards to the component helper; SetChildren defaults to true when the caller omits it.
		/// </summary>
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static void SetDesigning(MetaTMSAccessUtils Self, TCustomMSDataSet Obj, bool Value, [System.Runtime.InteropServices.DefaultParameterValueAttribute(true)] bool SetChildren)
		{
			Borland.Vcl.TComponentHelper.SetDesigning(Obj, Value, SetChildren);
		}

		/// <summary>
		/// Writes the connection's login-prompt lock flag directly, with no other step.
		/// </summary>
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static void SetLockLoginPromt(MetaTMSAccessUtils Self, TCustomMSConnection Obj, bool Value)
		{
			Obj.FLockLoginPrompt = Value;
		}

		/// <summary>
		/// Returns the connection's current OLE DB connection object, which can be null when none
		/// exists yet, as the option setters above check.
		/// </summary>
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static TOLEDBConnection FIConnection(MetaTMSAccessUtils Self, TCustomMSConnection Obj)
		{
			TOLEDBConnection Result = default(TOLEDBConnection);
			Result = Obj.IConnection();
			return Result;
		}

		[Borland.Delphi.TMethodAttribute(0x4)]
		public static TOLEDBRecordSet FIRecordSet(MetaTMSAccessUtils Self, TCustomMSDataSet Obj)
		{
			TOLEDBRecordSet Result = default(TOLEDBRecordSet);
			Result = Obj.FIRecordSet;
			return Result;
		}

		[Borland.Delphi.TMethodAttribute(0x4)]
		public static TOLEDBCommand FICommand(MetaTMSAccessUtils Self, TCustomMSDataSet Obj)
		{
			TOLEDBCommand Result = default(TOLEDBCommand);
			Result = Obj.FICommand;
			return Result;
		}

		/// <summary>
		/// Dereferences the data set's command object, so it throws if that object is null.
		/// </summary>
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static string GetOLEDBSQL(MetaTMSAccessUtils Self, TCustomMSDataSet Obj)
		{
			string Result = default(string);
			Result = Obj.FICommand.SQL;
			return Result;
		}

		/// <summary>
		/// Same lookup for a TMSSQL instead of a data set.
		/// </summary>
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static string GetOLEDBSQL(MetaTMSAccessUtils Self, TMSSQL Obj)
		{
			string Result = default(string);
			Result = Obj.FICommand.SQL;
			return Result;
		}

		[Borland.Delphi.TMethodAttribute(0x4)]
		public static IDBCreateSession FIDBCreateSession(MetaTMSAccessUtils Self, TOLEDBConnection Obj)
		{
			IDBCreateSession Result = default(IDBCreateSession);
			Result = Obj.FIDBCreateSession;
			return Result;
		}

		/// <summary>
		/// Passes an error to the connection object, which may change Fail through the ref
		/// parameter.
		/// </summary>
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static void DoError(MetaTMSAccessUtils Self, TCustomMSConnection Obj, System.Exception E, ref bool Fail)
		{
			// A connection with no OLE DB connection object is rejected with
			// InvalidOperationException before any forwarding.
			if (Obj.IConnection() == null)
				throw new InvalidOperationException("Assertion failure");
			Obj.IConnection().DoCommandError(E, ref Fail);
		}
		/// <summary>
		/// This and the following members give TObject-style behavior by forwarding to
		/// Borland.Delphi.TObjectHelper.
		/// </summary>
		public void Free()
		{
			Borland.Delphi.TObjectHelper.Free(this);
		}
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.TClass))]
		public Borland.Delphi.TClass ClassType()
		{
			return Borland.Delphi.TObjectHelper.ClassType(this);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static string ClassName(MetaTMSAccessUtils Self)
		{
			return Borland.Delphi.TObjectHelper.ClassName(Self);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static bool ClassNameIs(MetaTMSAccessUtils Self, [System.Runtime.InteropServices.InAttribute] string Name)
		{
			return Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.TClass))]
		public static Borland.Delphi.TClass ClassParent(MetaTMSAccessUtils Self)
		{
			return Borland.Delphi.TObjectHelper.ClassParent(Self);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static System.Type ClassInfo(MetaTMSAccessUtils Self)
		{
			return Borland.Delphi.TObjectHelper.ClassInfo(Self);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static bool InheritsFrom(MetaTMSAccessUtils Self, Borland.Delphi.TClass AClass)
		{
			return Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static System.Reflection.MemberInfo MethodAddress(MetaTMSAccessUtils Self, [System.Runtime.InteropServices.InAttribute] string AName)
		{
			return Borland.Delphi.TObjectHelper.MethodAddress(Self, AName);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static string MethodName(MetaTMSAccessUtils Self, System.Reflection.MemberInfo ACode)
		{
			return Borland.Delphi.TObjectHelper.MethodName(Self, ACode);
		}
		public object FieldAddress([System.Runtime.InteropServices.InAttribute] string AName)
		{
			return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
		}
		public void Dispatch(ref object Message)
		{
			Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Same unit initialization guarantee as in the options class.
		/// </summary>
		static TMSAccessUtils()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSAccess).TypeHandle);
		}
	}

	partial class TMSNotificationMessage
	{
		/// <summary>
		/// Parsed results of the last ProcessMessage call; the Unknown values and an empty key mean
		/// nothing matched.
		/// </summary>
		internal TMSNotificationInfo FNotificationInfo;
		internal TMSNotificationSource FNotificationSource;
		internal TMSNotificationType FNotificationType;
		internal string FKey;
		
		public TMSNotificationMessage()
		{
			FNotificationInfo = TMSNotificationInfo.niUnknown;
			FNotificationSource = TMSNotificationSource.nsUnknown;
			FNotificationType = TMSNotificationType.ntUnknown;
			FKey = "";
		}

		/// <summary>
		/// Parses one notification payload and overwrites all four fields, so results of an earlier
		/// call never carry over.
		/// </summary>
		public void ProcessMessage(byte[] Message)
		{
			XmlTextReader R = null;
			try
			{
				// Reset first, so a payload that fails the root check leaves every field at
				// Unknown and the key empty.
				FNotificationInfo = TMSNotificationInfo.niUnknown;
				FNotificationSource = TMSNotificationSource.nsUnknown;
				FNotificationType = TMSNotificationType.ntUnknown;
				FKey = "";
				R = new XmlTextReader(new MemoryStream(Message));
				// With no resolver set, the reader does not fetch external resources referenced by
				// the payload.
				R.XmlResolver = null;
				// Only the first node is checked: it must be an element named
				// qn:querynotification, in any letter case, with at least three attributes;
				// otherwise nothing more is read.
				if ((R.Read() && R.NodeType == JallaRel.Dac.Units.MemUtils.ntElement && SysUtils.LowerCase(R.Name) == "qn:querynotification") && R.AttributeCount >= 3)
				{
					// The three attributes are looked up by name, not by position.
					R.MoveToAttribute("info");
					string S = SysUtils.LowerCase(R.Value);
					// Matching is exact after lowercasing, e.g. info="Insert" becomes "insert" and
					// maps to niInsert, while an unlisted value leaves niUnknown; multi-word
					// values such as "set options" must match spacing exactly.
					if (S == "alter")
					  FNotificationInfo = TMSNotificationInfo.niAlter;
					else
					if (S == "delete")
					  FNotificationInfo = TMSNotificationInfo.niDelete;
					else
					if (S == "drop")
					  FNotificationInfo = TMSNotificationInfo.niDrop;
					else
					if (S == "error")
					  FNotificationInfo = TMSNotificationInfo.niError;
					else
					if (S == "insert")
					  FNotificationInfo = TMSNotificationInfo.niInsert;
					else
					if (S == "invalid")
					  FNotificationInfo = TMSNotificationInfo.niInvalid;
					else
					if (S == "isolation")
					  FNotificationInfo = TMSNotificationInfo.niIsolation;
					else
					if (S == "set options")
					  FNotificationInfo = TMSNotificationInfo.niOptions;
					else
					if (S == "previous invalid")
					  FNotificationInfo = TMSNotificationInfo.niPreviousFire;
					else
					if (S == "query")
					  FNotificationInfo = TMSNotificationInfo.niQuery;
					else
					if (S == "resource")
					  FNotificationInfo = TMSNotificationInfo.niResource;
					else
					if (S == "restart")
					  FNotificationInfo = TMSNotificationInfo.niRestart;
					else
					if (S == "query template limit")
					  FNotificationInfo = TMSNotificationInfo.niTemplateLimit;
					else
					if (S == "truncate")
					  FNotificationInfo = TMSNotificationInfo.niTruncate;
					else
					if (S == "update")
					  FNotificationInfo = TMSNotificationInfo.niUpdate;
					// Same lookup-and-map scheme for the source attribute; an unlisted value
					// leaves nsUnknown.
					R.MoveToAttribute("source");
					S = SysUtils.LowerCase(R.Value);
					if (S == "client")
					  FNotificationSource = TMSNotificationSource.nsClient;
					else
					if (S == "data")
					  FNotificationSource = TMSNotificationSource.nsData;
					else
					if (S == "database")
					  FNotificationSource = TMSNotificationSource.nsDatabase;
					else
					if (S == "environment")
					  FNotificationSource = TMSNotificationSource.nsEnvironment;
					else
					if (S == "execution")
					  FNotificationSource = TMSNotificationSource.nsExecution;
					else
					if (S == "object")
					  FNotificationSource = TMSNotificationSource.nsObject;
					else
					if (S == "statement")
					  FNotificationSource = TMSNotificationSource.nsStatement;
					else
					if (S == "system")
					  FNotificationSource = TMSNotificationSource.nsSystem;
					else
					if (S == "timeout")
					  FNotificationSource = TMSNotificationSource.nsTimeout;
					// Only "change" and "subscribe" are mapped; anything else leaves ntUnknown.
					R.MoveToAttribute("type");
					S = SysUtils.LowerCase(R.Value);
					if (S == "change")
					  FNotificationType = TMSNotificationType.ntChange;
					else
					if (S == "subscribe")
					  FNotificationType = TMSNotificationType.ntSubscribe;
					// Moves from the attributes to the next node after the root's start tag.
					R.Read();
					// The key is taken only if that very next node is a qn:message element; any
					// other node there leaves the key empty.
					if (R.NodeType == JallaRel.Dac.Units.MemUtils.ntElement && SysUtils.LowerCase(R.Name) == "qn:message")
					{
						// Reads one more node and takes its Value as the key, so the key is the
						// message element's text content.
						R.Read();
						FKey = R.Value;
					}
				}
			}
			finally
			{
				// Runs on both normal exit and exceptions; R is still null if the reader was never
				// created.
				TObjectHelper.Free(R);
			}
		}

		/// <summary>
		/// Read-only view of the parsed info value; it changes only when ProcessMessage runs.
		/// </summary>
		[System.ComponentModel.BrowsableAttribute(false)]
		public TMSNotificationInfo NotificationInfo
		{
			get
			{
				TMSNotificationInfo Result = default(TMSNotificationInfo);
				Result = FNotificationInfo;
				return Result;
			}
		}

		[System.ComponentModel.BrowsableAttribute(false)]
		public TMSNotificationSource NotificationSource
		{
			get
			{
				TMSNotificationSource Result = default(TMSNotificationSource);
				Result = FNotificationSource;
				return Result;
			}
		}

		[System.ComponentModel.BrowsableAttribute(false)]
		public TMSNotificationType NotificationType
		{
			get
			{
				TMSNotificationType Result = default(TMSNotificationType);
				Result = FNotificationType;
				return Result;
			}
		}

		[System.ComponentModel.BrowsableAttribute(false)]
		public string Key
		{
			get
			{
				string Result = default(string);
				Result = FKey;
				return Result;
			}
		}
		/// <summary>
		/// TObject-style members forwarded to Borland.Delphi.TObjectHelper.
		/// </summary>
		public void Free()
		{
			Borland.Delphi.TObjectHelper.Free(this);
		}
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.TClass))]
		public Borland.Delphi.TClass ClassType()
		{
			return Borland.Delphi.TObjectHelper.ClassType(this);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static string ClassName(MetaTMSNotificationMessage Self)
		{
			return Borland.Delphi.TObjectHelper.ClassName(Self);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static bool ClassNameIs(MetaTMSNotificationMessage Self, [System.Runtime.InteropServices.InAttribute] string Name)
		{
			return Borland.Delphi.TObjectHelper.ClassNameIs(Self, Name);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.TClass))]
		public static Borland.Delphi.TClass ClassParent(MetaTMSNotificationMessage Self)
		{
			return Borland.Delphi.TObjectHelper.ClassParent(Self);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static System.Type ClassInfo(MetaTMSNotificationMessage Self)
		{
			return Borland.Delphi.TObjectHelper.ClassInfo(Self);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static bool InheritsFrom(MetaTMSNotificationMessage Self, Borland.Delphi.TClass AClass)
		{
			return Borland.Delphi.TObjectHelper.InheritsFrom(Self, AClass);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static System.Reflection.MemberInfo MethodAddress(MetaTMSNotificationMessage Self, [System.Runtime.InteropServices.InAttribute] string AName)
		{
			return Borland.Delphi.TObjectHelper.MethodAddress(Self, AName);
		}
		[Borland.Delphi.TMethodAttribute(0x4)]
		public static string MethodName(MetaTMSNotificationMessage Self, System.Reflection.MemberInfo ACode)
		{
			return Borland.Delphi.TObjectHelper.MethodName(Self, ACode);
		}
		public object FieldAddress([System.Runtime.InteropServices.InAttribute] string AName)
		{
			return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
		}
		public void Dispatch(ref object Message)
		{
			Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Same unit initialization guarantee as in the other classes here.
		/// </summary>
		static TMSNotificationMessage()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSAccess).TypeHandle);
		}
	}

	[Borland.Delphi.TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
	public partial class TMSUpdateSQL
		: JallaRel.Dac.TCustomDAUpdateSQL
	{
		/// <summary>
		/// Returns the metaclass of the MS-specific data set class, in place of the generic one
		/// from the base update-SQL component.
		/// </summary>
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(JallaRel.Dac.TCustomDADataSet.MetaTCustomDADataSet))]
		protected override JallaRel.Dac.TCustomDADataSet.MetaTCustomDADataSet DataSetClass()
		{
			JallaRel.Dac.TCustomDADataSet.MetaTCustomDADataSet Result = default(JallaRel.Dac.TCustomDADataSet.MetaTCustomDADataSet);
			Result = TCustomMSDataSet.MetaTCustomMSDataSet.Instance;
			return Result;
		}

		/// <summary>
		/// Returns the metaclass of TMSSQL as the SQL class for this component.
		/// </summary>
		[return: Borland.Delphi.TAliasTypeAttribute(typeof(JallaRel.Dac.TCustomDASQL.MetaTCustomDASQL))]
		protected override JallaRel.Dac.TCustomDASQL.MetaTCustomDASQL SQLClass()
		{
			JallaRel.Dac.TCustomDASQL.MetaTCustomDASQL Result = default(JallaRel.Dac.TCustomDASQL.MetaTCustomDASQL);
			Result = TMSSQL.MetaTMSSQL.Instance;
			return Result;
		}

		static TMSUpdateSQL()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSAccess).TypeHandle);
		}
		/// <summary>
		/// All setup is left to the base constructor.
		/// </summary>
		public TMSUpdateSQL(System.ComponentModel.Component Owner)
			: base(Owner)
		{
		}
	}
}
