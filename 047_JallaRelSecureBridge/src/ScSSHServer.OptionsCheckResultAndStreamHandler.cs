/*
 * Holds three types: the SSH server's option set, the result of a port-forwarding check, and an
 * abstract receiver of SSH channel events. The options and check result follow a persistent-object
 * pattern: AssignTo copies fields straight into another instance of the same class and hands any
 * other target to TPersistentHelper, while the other persistence and object members forward to
 * TPersistentHelper or TObjectHelper. The event handler keeps ready and disconnected flags plus a
 * manual-reset event, so a caller can block in WaitForReady until OnChannelReady fires. Each type
 * nests a class-reference type whose static constructor creates Instance2 and then forces the
 * outer type's static constructor, which in turn forces its unit's type initializer.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

using JallaRel.SecureBridge.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi;

#pragma warning disable 1591
namespace JallaRel.SecureBridge
{
	[TUnitName ("JallaRel.SecureBridge.ScSSHServer")]
	public partial class TScSSHServerOptions : MarshalByRefObject, IPersistent
	{
		/// <summary>
		/// The new value is compared ordinally with the stored one, with null counted as empty, so
		/// setting null over null or "" does nothing. The comparison uses the raw input, so " 1g"
		/// differs from a stored "1G" and is normalized again.
		/// </summary>
		internal void SetRekeyLimit (string Value)
		{
			if (string.CompareOrdinal(Value ?? "", FRekeyLimit ?? "") != 0)
			{
				// Example: " 1g " becomes "1G" before it reaches the size check.
				Value = SysUtils.UpperCase(SysUtils.Trim(Value));
				// The value is passed by ref, so whatever that call leaves in Value is stored; if
				// it throws, FRekeyLimit keeps its old value because the assignment below is never
				// reached.
				ScSSHClient.GetRekeyLimitSize(ref Value);
				FRekeyLimit = Value;
			}
		}

		/// <summary>
		/// When Dest matches the options class reference, all eight fields are assigned directly,
		/// bypassing the property setters, so RekeyLimit is taken as stored and not normalized
		/// again. Any other target is handed to TPersistentHelper.AssignTo.
		/// </summary>
		protected internal virtual void AssignTo (MarshalByRefObject Dest)
		{
			if (ScUtils.IsClass(Dest, TScSSHServerOptions.ServerOptionsClass.Instance2))
			{
				(Dest as TScSSHServerOptions).FAllowEmptyPassword = FAllowEmptyPassword;
				(Dest as TScSSHServerOptions).FBanner = FBanner;
				(Dest as TScSSHServerOptions).FClientAliveCountMax = FClientAliveCountMax;
				(Dest as TScSSHServerOptions).FClientAliveInterval = FClientAliveInterval;
				(Dest as TScSSHServerOptions).FRekeyLimit = FRekeyLimit;
				(Dest as TScSSHServerOptions).FListenAddress = FListenAddress;
				(Dest as TScSSHServerOptions).FMaxStartups = FMaxStartups;
				(Dest as TScSSHServerOptions).FTCPKeepAlive = FTCPKeepAlive;
				return;
			}
			else
			{
				TPersistentHelper.AssignTo(this, Dest);
			}
		}

		/// <summary>
		/// The explicit interface member routes to the virtual method so that an override in a
		/// subclass also runs when the object is used through IPersistent.
		/// </summary>
		void IPersistent.AssignTo (MarshalByRefObject Dest)
		{
			this.AssignTo(Dest);
		}

		/// <summary>
		/// ClientAliveCountMax starts at 3 and ClientAliveInterval at 0, matching their
		/// DefaultValue attributes. Banner, ListenAddress and RekeyLimit stay null and MaxStartups
		/// stays 0.
		/// </summary>
		public TScSSHServerOptions ()
		{
			TPersistentHelper.Create(this);
			FClientAliveCountMax = (int)3;
			FClientAliveInterval = (int)0;
			FTCPKeepAlive = false;
		}

		[Browsable (true)]
		[DefaultValue ((short)0)]
		public bool AllowEmptyPassword
		{
			get
			{
				return FAllowEmptyPassword;
			}

			set
			{
				FAllowEmptyPassword = value;
			}
		}

		[Browsable (true)]
		public string Banner
		{
			get
			{
				return FBanner;
			}

			set
			{
				FBanner = value;
			}
		}

		/// <summary>
		/// No range check is made here, so zero or negative counts are stored unchanged.
		/// </summary>
		[DefaultValue ((int)3)]
		[Browsable (true)]
		public int ClientAliveCountMax
		{
			get
			{
				return (int)FClientAliveCountMax;
			}

			set
			{
				FClientAliveCountMax = (int)value;
			}
		}

		[Browsable (true)]
		[DefaultValue ((int)0)]
		public int ClientAliveInterval
		{
			get
			{
				return (int)FClientAliveInterval;
			}

			set
			{
				FClientAliveInterval = (int)value;
			}
		}

		[Browsable (true)]
		[DefaultValue ((short)0)]
		public bool TCPKeepAlive
		{
			get
			{
				return FTCPKeepAlive;
			}

			set
			{
				FTCPKeepAlive = value;
			}
		}

		[Browsable (true)]
		public string RekeyLimit
		{
			get
			{
				return FRekeyLimit;
			}

			// Unlike the other properties, this setter goes through SetRekeyLimit, so the stored
			// text is the trimmed, upper-cased form.
			set
			{
				SetRekeyLimit(value);
			}
		}

		[Browsable (true)]
		public string ListenAddress
		{
			get
			{
				return FListenAddress;
			}

			set
			{
				FListenAddress = value;
			}
		}

		/// <summary>
		/// Stored as given, with no validation.
		/// </summary>
		[Browsable (true)]
		[DefaultValue ((int)0)]
		public int MaxStartups
		{
			get
			{
				return (int)FMaxStartups;
			}

			set
			{
				FMaxStartups = (int)value;
			}
		}

		/// <summary>
		/// Only forwards to TPersistentHelper, so no extra streamed properties are defined here.
		/// </summary>
		protected internal virtual void DefineProperties (TFiler Filer)
		{
			TPersistentHelper.DefineProperties(this, Filer);
			return;
		}

		void IPersistent.DefineProperties (TFiler Filer)
		{
			this.DefineProperties(Filer);
		}

		protected internal virtual MarshalByRefObject GetOwner ()
		{
			return TPersistentHelper.GetOwner(this);
		}

		MarshalByRefObject IPersistent.GetOwner ()
		{
			return this.GetOwner();
		}

		public virtual void Assign (MarshalByRefObject Source)
		{
			TPersistentHelper.Assign(this, Source);
		}

		public virtual string GetNamePath ()
		{
			return TPersistentHelper.GetNamePath(this);
		}

		public virtual IDesignerNotify GetRootDesigner ()
		{
			return TPersistentHelper.GetRootDesigner(this);
		}

		public void Free ()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType (typeof(ClassReference))]
		public ClassReference ClassType ()
		{
			return TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// These class-level members take the class reference as Self instead of an instance, so
		/// they can be called without creating an options object.
		/// </summary>
		[TMethodAttribute(4u)]
		public static string ClassName (ServerOptionsClass Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethodAttribute(4u)]
		public static bool ClassNameIs (ServerOptionsClass Self, string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethodAttribute(4u)]
		[return: TAliasType (typeof(ClassReference))]
		public static ClassReference ClassParent (ServerOptionsClass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethodAttribute(4u)]
		public static Type ClassInfo (ServerOptionsClass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethodAttribute(4u)]
		public static bool InheritsFrom (ServerOptionsClass Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethodAttribute(4u)]
		public static MemberInfo MethodAddress (ServerOptionsClass Self, string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethodAttribute(4u)]
		public static string MethodName (ServerOptionsClass Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress (string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch (ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Running ScSSHServer's type initializer first ensures the unit's static state is set up
		/// before any options object is used.
		/// </summary>
		static TScSSHServerOptions ()
		{
			RuntimeHelpers.RunClassConstructor(typeof(ScSSHServer).TypeHandle);
		}

		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class ServerOptionsClass : ClassReference
		{
			public ServerOptionsClass ()
			{
				FInstanceTypeHandle = typeof(TScSSHServerOptions).TypeHandle;
			}

			/// <summary>
			/// Instance2 is created before the outer static constructor is forced, and AssignTo
			/// relies on Instance2 as the class to match against.
			/// </summary>
			static ServerOptionsClass ()
			{
				Instance2 = new TScSSHServerOptions.ServerOptionsClass();
				RuntimeHelpers.RunClassConstructor(typeof(TScSSHServerOptions).TypeHandle);
			}

			/// <summary>
			/// Returns a fresh options object with the constructor defaults, not a copy of any
			/// existing one.
			/// </summary>
			public virtual object CreateInstance ()
			{
				return new TScSSHServerOptions();
			}
		}
	}

	[TUnitName ("JallaRel.SecureBridge.ScChannel")]
	public partial class TPortForwardingCheckResult : MarshalByRefObject, IPersistent
	{
		/// <summary>
		/// For a matching target, the five members Allowed, Channel, Reason_Code, Reason_Message
		/// and ChannelInfo are assigned the same values; any other target goes to
		/// TPersistentHelper.AssignTo.
		/// </summary>
		protected internal virtual void AssignTo (MarshalByRefObject Dest)
		{
			if (ScUtils.IsClass(Dest, TPortForwardingCheckResult.PortForwardingCheckResultClass.Instance2))
			{
				(Dest as TPortForwardingCheckResult).Allowed = Allowed;
				(Dest as TPortForwardingCheckResult).Channel = Channel;
				(Dest as TPortForwardingCheckResult).Reason_Code = Reason_Code;
				(Dest as TPortForwardingCheckResult).Reason_Message = Reason_Message;
				(Dest as TPortForwardingCheckResult).ChannelInfo = ChannelInfo;
				return;
			}
			else
			{
				TPersistentHelper.AssignTo(this, Dest);
			}
		}

		void IPersistent.AssignTo (MarshalByRefObject Dest)
		{
			this.AssignTo(Dest);
		}

		/// <summary>
		/// Allowed defaults to false, so a result built without an argument denies the request.
		/// Reason_Code starts at 1 and Reason_Message starts empty, whatever Allowed is.
		/// </summary>
		public TPortForwardingCheckResult ([DefaultParameterValue (false)] bool Allowed)
		{
			TPersistentHelper.Create(this);
			this.Allowed = Allowed;
			Reason_Code = (int)1;
			Reason_Message = "";
		}

		protected internal virtual void DefineProperties (TFiler Filer)
		{
			TPersistentHelper.DefineProperties(this, Filer);
			return;
		}

		void IPersistent.DefineProperties (TFiler Filer)
		{
			this.DefineProperties(Filer);
		}

		protected internal virtual MarshalByRefObject GetOwner ()
		{
			return TPersistentHelper.GetOwner(this);
		}

		MarshalByRefObject IPersistent.GetOwner ()
		{
			return this.GetOwner();
		}

		public virtual void Assign (MarshalByRefObject Source)
		{
			TPersistentHelper.Assign(this, Source);
		}

		public virtual string GetNamePath ()
		{
			return TPersistentHelper.GetNamePath(this);
		}

		public virtual IDesignerNotify GetRootDesigner ()
		{
			return TPersistentHelper.GetRootDesigner(this);
		}

		public void Free ()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType (typeof(ClassReference))]
		public ClassReference ClassType ()
		{
			return TObjectHelper.ClassType(this);
		}

		[TMethodAttribute(4u)]
		public static string ClassName (PortForwardingCheckResultClass Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethodAttribute(4u)]
		public static bool ClassNameIs (PortForwardingCheckResultClass Self, string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethodAttribute(4u)]
		[return: TAliasType (typeof(ClassReference))]
		public static ClassReference ClassParent (PortForwardingCheckResultClass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethodAttribute(4u)]
		public static Type ClassInfo (PortForwardingCheckResultClass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethodAttribute(4u)]
		public static bool InheritsFrom (PortForwardingCheckResultClass Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethodAttribute(4u)]
		public static MemberInfo MethodAddress (PortForwardingCheckResultClass Self, string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethodAttribute(4u)]
		public static string MethodName (PortForwardingCheckResultClass Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress (string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch (ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Forces ScChannel's type initializer before this type is used.
		/// </summary>
		static TPortForwardingCheckResult ()
		{
			RuntimeHelpers.RunClassConstructor(typeof(ScChannel).TypeHandle);
		}

		[ComVisible(false)]
		[CLSCompliant(false)]
		public partial class PortForwardingCheckResultClass : ClassReference
		{
			public PortForwardingCheckResultClass ()
			{
				FInstanceTypeHandle = typeof(TPortForwardingCheckResult).TypeHandle;
			}

			static PortForwardingCheckResultClass ()
			{
				Instance2 = new TPortForwardingCheckResult.PortForwardingCheckResultClass();
				RuntimeHelpers.RunClassConstructor(typeof(TPortForwardingCheckResult).TypeHandle);
			}

			/// <summary>
			/// Forwards Allowed to the constructor, so omitting it gives a denied result.
			/// </summary>
			public virtual object CreateInstance ([DefaultParameterValue (false)] bool Allowed)
			{
				return new TPortForwardingCheckResult(Allowed);
			}
		}
	}

	[TUnitName ("JallaRel.SecureBridge.ScChannel")]
	public abstract partial class TCustomStreamEventHandler : ISSHChannelEventReceiver, IDisposable
	{
		/// <summary>
		/// FReady is set only in OnChannelReady and is never cleared in this type, so Ready stays
		/// true after a later close or EOF.
		/// </summary>
		bool ISSHChannelEventReceiver.Ready
		{
			get
			{
				bool __result = FReady;
				return __result;
			}
		}

		bool ISSHChannelEventReceiver.Disconnected
		{
			get
			{
				bool __result = FDisconnected;
				return __result;
			}
		}

		/// <summary>
		/// Always yields null, so this handler supplies no receive buffer to the channel.
		/// </summary>
		TReceiveBuffer ISSHChannelEventReceiver.Buffer
		{
			get
			{
				TReceiveBuffer __result = null;
				return __result;
			}
		}

		/// <summary>
		/// The event starts unsignaled, so WaitForReady blocks until OnChannelReady runs or the
		/// timeout passes.
		/// </summary>
		public TCustomStreamEventHandler ()
		{
			FevReady = new ManualResetEvent(false);
			FReady = false;
			FDisconnected = false;
		}

		/// <summary>
		/// The Disposed_ flag makes repeated calls free the ready event only once.
		/// </summary>
		public virtual void Dispose ()
		{
			if (!Disposed_)
			{
				TObjectHelper.Free(FevReady);
				Disposed_ = true;
			}
		}

		/// <summary>
		/// Closing and EOF both mark the handler disconnected, but neither resets the ready event,
		/// so WaitForReady still returns true at once afterwards.
		/// </summary>
		public void OnChannelClosed ()
		{
			FDisconnected = true;
		}

		public void OnChannelEOF ()
		{
			FDisconnected = true;
		}

		/// <summary>
		/// Errors are ignored and change neither flag.
		/// </summary>
		public void OnChannelError (Exception Error, string msg)
		{
		}

		/// <summary>
		/// Both flags are updated before the event is signaled, so a thread woken in WaitForReady
		/// sees Disconnected false and Ready true.
		/// </summary>
		public void OnChannelReady ()
		{
			FDisconnected = false;
			FReady = true;
			FevReady.Set();
		}

		public void OnExtendedData (int dType, byte[] Data)
		{
		}

		public void OnMiscPacket (byte dType, byte[] Data, int Offset, int Length)
		{
		}

		public void OnChannelSuccess (byte Packet_Type, byte[] Data, int Offset, int Length)
		{
		}

		/// <summary>
		/// Returns true if the channel became ready within the timeout and false if the time ran
		/// out. Timeout.Infinite (-1) waits without limit and 0 only polls. Because the
		/// manual-reset event is never reset here, every call after the first OnChannelReady
		/// returns true at once.
		/// </summary>
		public bool WaitForReady (int MillisecondsTimeout)
		{
			return FevReady.WaitOne(MillisecondsTimeout, false);
		}

		/// <summary>
		/// Does nothing here; derived handlers supply any closing work.
		/// </summary>
		public virtual void Close ()
		{
		}

		public void Free ()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType (typeof(ClassReference))]
		public ClassReference ClassType ()
		{
			return TObjectHelper.ClassType(this);
		}

		[TMethodAttribute(4u)]
		public static string ClassName (CustomStreamEventHandlerClass Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethodAttribute(4u)]
		public static bool ClassNameIs (CustomStreamEventHandlerClass Self, string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethodAttribute(4u)]
		[return: TAliasType (typeof(ClassReference))]
		public static ClassReference ClassParent (CustomStreamEventHandlerClass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethodAttribute(4u)]
		public static Type ClassInfo (CustomStreamEventHandlerClass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethodAttribute(4u)]
		public static bool InheritsFrom (CustomStreamEventHandlerClass Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethodAttribute(4u)]
		public static MemberInfo MethodAddress (CustomStreamEventHandlerClass Self, string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethodAttribute(4u)]
		public static string MethodName (CustomStreamEventHandlerClass Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress (string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch (ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Forces ScChannel's type initializer, as the check-result type does.
		/// </summary>
		static TCustomStreamEventHandler ()
		{
			RuntimeHelpers.RunClassConstructor(typeof(ScChannel).TypeHandle);
		}

		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class CustomStreamEventHandlerClass : ClassReference
		{
			public CustomStreamEventHandlerClass ()
			{
				FInstanceTypeHandle = typeof(TCustomStreamEventHandler).TypeHandle;
			}

			static CustomStreamEventHandlerClass ()
			{
				Instance2 = new TCustomStreamEventHandler.CustomStreamEventHandlerClass();
				RuntimeHelpers.RunClassConstructor(typeof(TCustomStreamEventHandler).TypeHandle);
			}

			/// <summary>
			/// Returns null because the abstract handler cannot be instantiated through its class
			/// reference.
			/// </summary>
			public virtual object CreateInstance ()
			{
				return null;
			}
		}
	}
}
#pragma warning restore 1591
