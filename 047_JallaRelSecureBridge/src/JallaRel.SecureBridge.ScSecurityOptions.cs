/*
 * Holds the settings for one secure connection end, set through the constructor or the properties
 * and copied whole into another instance by AssignTo. The two algorithm byte arrays are kept as
 * private copies through their setters, while the certificate, the callbacks and the other fields
 * are stored and copied by reference. Each of the two callbacks is exposed as an event that keeps
 * at most one handler, guarded by a lock on the instance. Persistence and class-level methods
 * forward to TPersistentHelper and TObjectHelper, and a nested metaclass supplies the type test
 * that AssignTo relies on.
 */
namespace JallaRel.SecureBridge
{
	using System;
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using Borland.Delphi;
	using Borland.Vcl;
	using JallaRel.SecureBridge.Units;


	[TUnitNameAttribute("JallaRel.SecureBridge.ScSecurityOptions")]
	public partial class TSecurityOptions : MarshalByRefObject, IPersistent
	{
		
		/// <summary>
		/// Stores a fresh array holding Value's bytes rather than Value itself, so later changes to
		/// the caller's array do not reach these options. Passing the stored array itself changes
		/// nothing, and passing null stores an empty array, unless the field is already null, in
		/// which case it stays null. The old prefix copied first is fully overwritten by the block
		/// copy, so only Value's bytes remain: an old length of 5 and a new length of 3 give a
		/// 3-byte array equal to Value.
		/// </summary>
		internal void SetAllowedCipherAlgorithms([In] byte[] Value)
		{
			if (this.FAllowedCipherAlgorithms != Value)
			{
				byte[] OldValue = this.FAllowedCipherAlgorithms;
				int Len = Value == null ? 0 : Value.Length;
				byte[] result = new byte[Len];
				int Min = 0;
				if (Len > 0 && OldValue != null)
				{
					if ((Min = OldValue.Length) > Len)
					{
						Min = Len;
					}
					if (Min > 0)
					{
						Array.Copy(OldValue, result, Min);
					}
				}
				this.FAllowedCipherAlgorithms = result;
				if (Len > 0)
				{
					Buffer.BlockCopy(Value, 0, this.FAllowedCipherAlgorithms, 0, this.FAllowedCipherAlgorithms.Length);
				}
			}
		}

		/// <summary>
		/// Follows the same rules as SetAllowedCipherAlgorithms: a fresh copy of Value, an empty
		/// array for null, and no change when Value is the stored array.
		/// </summary>
		internal void SetAllowedCompressionAlgorithms([In] byte[] Value)
		{
			if (this.FAllowedCompressionAlgorithms != Value)
			{
				byte[] OldValue = this.FAllowedCompressionAlgorithms;
				int Len = Value == null ? 0 : Value.Length;
				byte[] result = new byte[Len];
				int Min = 0;
				if (Len > 0 && OldValue != null)
				{
					if ((Min = OldValue.Length) > Len)
					{
						Min = Len;
					}
					if (Min > 0)
					{
						Array.Copy(OldValue, result, Min);
					}
				}
				this.FAllowedCompressionAlgorithms = result;
				if (Len > 0)
				{
					Buffer.BlockCopy(Value, 0, this.FAllowedCompressionAlgorithms, 0, this.FAllowedCompressionAlgorithms.Length);
				}
			}
		}
		
		protected internal virtual void AssignTo(MarshalByRefObject Dest)
		{
			// A destination that ScUtils.IsClass matches against the TSecurityOptions metaclass
			// gets the field-by-field copy; any other destination goes to the generic persistent
			// assign.
			if (ScUtils.IsClass(Dest, TSecurityOptions.SecurityOptionsClass.Instance2))
			{
				(Dest as TSecurityOptions).FProtocols = this.FProtocols;
				(Dest as TSecurityOptions).FCertificate = this.FCertificate;
				(Dest as TSecurityOptions).FEntity = this.FEntity;
				(Dest as TSecurityOptions).FVerificationType = this.FVerificationType;
				(Dest as TSecurityOptions).FVerifier = this.FVerifier;
				(Dest as TSecurityOptions).FCommonName = this.FCommonName;
				(Dest as TSecurityOptions).FFlags = this.FFlags;
				(Dest as TSecurityOptions).FRequestHandler = this.FRequestHandler;
				(Dest as TSecurityOptions).AllowedCipherAlgorithms = this.AllowedCipherAlgorithms;
				(Dest as TSecurityOptions).AllowedCompressionAlgorithms = this.AllowedCompressionAlgorithms;
				// The return skips the generic fallback. Because the algorithm arrays went through
				// Dest's setters, Dest holds its own copies, while the certificate and handlers
				// are shared.
				return;
			}
			TPersistentHelper.AssignTo(this, Dest);
		}

		void IPersistent.AssignTo(MarshalByRefObject Dest)
		{
			this.AssignTo(Dest);
		}

		public TSecurityOptions(TScSSLProtocols Protocols, TScCertificate Cert, [In] [DefaultParameterValue(TConnectionEnd.ceClient)] TConnectionEnd Entity, [In] [DefaultParameterValue(TCredentialVerification.cvAuto)] TCredentialVerification VerifyType, [In] [DefaultParameterValue(null)] TCertVerifyEventHandler Verifier, [In] [DefaultParameterValue("")] String CommonName, [In] [DefaultParameterValue(0)] [TSecurityFlags] int Flags, [In] [DefaultParameterValue(null)] TCertRequestEventHandler RequestHandler)
		{
			// The persistent base setup runs before any field is set. The algorithm arrays are not
			// set here and stay null until they are assigned.
			TPersistentHelper.Create(this);
			this.FProtocols = Protocols;
			this.FCertificate = Cert;
			this.FEntity = Entity;
			this.FVerificationType = VerifyType;
			this.FVerifier = Verifier;
			this.FCommonName = CommonName;
			this.FFlags = Flags;
			this.FRequestHandler = RequestHandler;
		}
		
		[Browsable(false)]
		public TScSSLProtocols Protocols
		{ 
			get
			{
				TScSSLProtocols result = this.FProtocols;
				return result;
			}
			set
			{
				this.FProtocols = value;
			}
		}

		[Browsable(false)]
		public TScCertificate Certificate
		{ 
			get
			{
				TScCertificate result = this.FCertificate;
				return result;
			}
			set
			{
				this.FCertificate = value;
			}
		}

		[Browsable(false)]
		public TConnectionEnd Entity
		{ 
			get
			{
				TConnectionEnd result = this.FEntity;
				return result;
			}
			set
			{
				this.FEntity = value;
			}
		}

		[Browsable(false)]
		public TCredentialVerification VerificationType
		{ 
			get
			{
				TCredentialVerification result = this.FVerificationType;
				return result;
			}
			set
			{
				this.FVerificationType = value;
			}
		}

		[Browsable(false)]
		public event TCertVerifyEventHandler Verifier
		{
			// Adding a handler replaces the stored one through set_Verifier instead of combining
			// them, so only the latest handler is kept. Remove leaves it in place, and
			// get_Verifier returns it.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.set_Verifier(value);
			}
			remove
			{
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TCertVerifyEventHandler get_Verifier()
		{
			TCertVerifyEventHandler result = this.FVerifier;
			return result;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_Verifier(TCertVerifyEventHandler Value)
		{
			this.FVerifier = Value;
		}

		[Browsable(false)]
		public event TCertRequestEventHandler RequestHandler
		{
			// Same single-handler rule as Verifier: add replaces the stored handler and remove
			// does nothing.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.set_RequestHandler(value);
			}
			remove
			{
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TCertRequestEventHandler get_RequestHandler()
		{
			TCertRequestEventHandler result = this.FRequestHandler;
			return result;
		}
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_RequestHandler(TCertRequestEventHandler Value)
		{
			this.FRequestHandler = Value;
		}

		[Browsable(false)]
		public String CommonName
		{ 
			get
			{
				String result = this.FCommonName;
				return result;
			}
			set
			{
				this.FCommonName = value;
			}
		}

		[TSecurityFlags]
		[Browsable(false)]
		public int Flags
		{ 
			[return: TSecurityFlags]
			get
			{
				int result = this.FFlags;
				return result;
			}
			[param: TSecurityFlags]
			set
			{
				this.FFlags = value;
			}
		}

		[Browsable(false)]
		public byte[] AllowedCipherAlgorithms
		{ 
			// The getter returns the stored array itself, so writes into it change these options
			// without going through the copying setter.
			get
			{
				byte[] result = this.FAllowedCipherAlgorithms;
				return result;
			}
			[param: In]
			set
			{
				this.SetAllowedCipherAlgorithms(value);
			}
		}

		[Browsable(false)]
		public byte[] AllowedCompressionAlgorithms
		{ 
			get
			{
				byte[] result = this.FAllowedCompressionAlgorithms;
				return result;
			}
			[param: In]
			set
			{
				this.SetAllowedCompressionAlgorithms(value);
			}
		}
		
		/// <summary>
		/// The explicit IPersistent members forward to these virtual methods, so interface callers
		/// reach any override in a subclass.
		/// </summary>
		protected internal virtual void DefineProperties(TFiler Filer)
		{
			TPersistentHelper.DefineProperties(this, Filer);
		}

		void IPersistent.DefineProperties(TFiler Filer)
		{
			this.DefineProperties(Filer);
		}
		
		protected internal virtual MarshalByRefObject GetOwner()
		{
			MarshalByRefObject result = TPersistentHelper.GetOwner(this);
			return result;
		}

		MarshalByRefObject IPersistent.GetOwner()
		{
			return this.GetOwner();
		}
		
		public virtual void Assign(MarshalByRefObject Source)
		{
			TPersistentHelper.Assign(this, Source);
		}

		public virtual String GetNamePath()
		{
			String result = TPersistentHelper.GetNamePath(this);
			return result;
		}

		public virtual IDesignerNotify GetRootDesigner()
		{
			IDesignerNotify result = TPersistentHelper.GetRootDesigner(this);
			return result;
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasTypeAttribute(typeof(ClassReference))]
		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// Class methods are static and take the metaclass as Self, which is cast to ClassReference
		/// for the helper.
		/// </summary>
		[TMethodAttribute(4u)]
		public static String ClassName(TSecurityOptions.SecurityOptionsClass Self)
		{
			return TObjectHelper.ClassName((ClassReference) Self);
		}

		[TMethodAttribute(4u)]
		public static bool ClassNameIs(TSecurityOptions.SecurityOptionsClass Self, [In] String Name)
		{
			return TObjectHelper.ClassNameIs((ClassReference) Self, Name);
		}

		[TMethodAttribute(4u)]
		[return: TAliasTypeAttribute(typeof(ClassReference))]
		public static ClassReference ClassParent(TSecurityOptions.SecurityOptionsClass Self)
		{
			return TObjectHelper.ClassParent((ClassReference) Self);
		}

		[TMethodAttribute(4u)]
		public static Type ClassInfo(TSecurityOptions.SecurityOptionsClass Self)
		{
			return TObjectHelper.ClassInfo((ClassReference) Self);
		}

		[TMethodAttribute(4u)]
		public static bool InheritsFrom(TSecurityOptions.SecurityOptionsClass Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom((ClassReference) Self, AClass);
		}

		[TMethodAttribute(4u)]
		public static MemberInfo MethodAddress(TSecurityOptions.SecurityOptionsClass Self, [In] String AName)
		{
			return TObjectHelper.MethodAddress((ClassReference) Self, AName);
		}

		[TMethodAttribute(4u)]
		public static String MethodName(TSecurityOptions.SecurityOptionsClass Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName((ClassReference) Self, ACode);
		}

		public object FieldAddress([In] String AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Runs the ScSecurityOptions unit's class constructor before this type is used.
		/// </summary>
		static TSecurityOptions()
		{
			RuntimeHelpers.RunClassConstructor(typeof(ScSecurityOptions).TypeHandle);
		}

		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class SecurityOptionsClass : ClassReference
		{
			
			/// <summary>
			/// The metaclass stores the TSecurityOptions type handle, and CreateInstance builds an
			/// instance with the same defaults as the constructor.
			/// </summary>
			public SecurityOptionsClass()
			{
				this.FInstanceTypeHandle = typeof(TSecurityOptions).TypeHandle;
			}

			public virtual Object CreateInstance(TScSSLProtocols Protocols, TScCertificate Cert, [In] [DefaultParameterValue(TConnectionEnd.ceClient)] TConnectionEnd Entity, [In] [DefaultParameterValue(TCredentialVerification.cvAuto)] TCredentialVerification VerifyType, [In] [DefaultParameterValue(null)] TCertVerifyEventHandler Verifier, [In] [DefaultParameterValue("")] String CommonName, [In] [DefaultParameterValue(0)] [TSecurityFlags] int Flags, [In] [DefaultParameterValue(null)] TCertRequestEventHandler RequestHandler)
			{
				object _result = new TSecurityOptions(Protocols, Cert, Entity, VerifyType, Verifier, CommonName, Flags, RequestHandler);
				return _result;
			}

			static SecurityOptionsClass()
			{
				// Publishes the shared metaclass that AssignTo tests against, then makes sure the
				// TSecurityOptions class constructor has run.
				Instance2 = new TSecurityOptions.SecurityOptionsClass();
				RuntimeHelpers.RunClassConstructor(typeof(TSecurityOptions).TypeHandle);
			}
		}
	}
}
