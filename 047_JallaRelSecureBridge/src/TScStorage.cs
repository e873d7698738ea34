/*
 * Holds a storage's keys, users and certificates and converts them to and from a protected byte
 * format. Each of the three lists is built on first access and refreshed from the storage, and
 * Invalidate drops all three so the next access builds them again. SaveToEncData writes a
 * four-byte ASCII tag, then Base64 of the payload followed by its SHA-1. LoadFromEncData checks
 * that layout, decrypts when asked and hands the bytes to the key or user. SSH password and key
 * checks look up the user in Users and then let an optional handler give the final answer.
 */
namespace JallaRel.SecureBridge
{
	using System;
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Text;
	using JallaRel.SecureBridge.Units;
	using Borland.Delphi;
	using Borland.Vcl;
	using Borland.Vcl.Units;
	using Math=Borland.Vcl.Units.Math;

	/// <summary>
	/// TScStorage implements a set of keys, certificates and users.
	/// </summary>
	[TUnitName("JallaRel.SecureBridge.ScBridge")]
	public abstract partial class TScStorage : Component, IDisposable, Borland.Vcl.IVclComponent, IPersistent
	{
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class StorageClass : ClassReference
		{
			/// <summary>
			/// Records TScStorage's type handle so the class reference describes this storage type.
			/// </summary>
			public StorageClass() : base()
			{
				FInstanceTypeHandle = typeof(TScStorage).TypeHandle;
			}

			/// <summary>
			/// Creates the single shared class reference and then forces TScStorage's type
			/// initializer to run, so that static setup is done before the reference is used.
			/// </summary>
			static StorageClass()
			{
				StorageClassRef = new TScStorage.StorageClass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TScStorage).TypeHandle);
			}


			/// <summary>
			/// Every certificate and crypto hook in this class reference from here down throws the
			/// SNotOverriddenMethod error, so a concrete storage class reference has to override
			/// any hook it relies on. OIdToName, NameToOId, CreateOwnedInstance and UpdateRegistry
			/// are the exceptions.
			/// </summary>
			protected internal virtual IntPtr CreateCertContext([In] byte[] Data, [In] int Offset, [In] int Count)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual IntPtr DuplicateCertContext(IntPtr CertHandle)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual void FreeCertContext(ref IntPtr CertHandle)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual bool Equals([In] CERT_CONTEXT CertContext1, [In] CERT_CONTEXT CertContext2)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual byte[] GetCertHash(IntPtr CertHandle, [In] TScHashAlgorithm HashAlg)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual string GetIssuer(IntPtr CertHandle)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual string GetSubject(IntPtr CertHandle)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual TScExtensionsList GetExtensions([In] CERT_INFO CertInfo)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual IntPtr GetCertNameInfo(IntPtr NameBlob, int Length)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			/// <summary>
			/// Reads a null-terminated ANSI string at the pointer and returns it.
			/// </summary>
			protected internal virtual string OIdToName([In] IntPtr ObjectId)
			{
				String result = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(ObjectId);
				return result;
			}

			/// <summary>
			/// Reads a null-terminated UTF-16 string at the pointer, unlike OIdToName, which reads
			/// ANSI.
			/// </summary>
			protected internal virtual string NameToOId([In] IntPtr ObjectId)
			{
				String result = System.Runtime.InteropServices.Marshal.PtrToStringUni(ObjectId);
				return result;
			}

			protected internal virtual byte[] Sign(IntPtr CertHandle, [In] byte[] Data, TScSignAlgorithm AlgId)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual bool VerifySign([In] CERT_CONTEXT CertContext, [In] byte[] Data, [In] byte[] Sign, TScSignAlgorithm AlgId)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual byte[] Encrypt([In] byte[] PublicRSAKey, [In] byte[] buf)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual byte[] Decrypt([In] byte[] PrivateRSAKey, [In] byte[] buf)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual byte[] Encrypt([In] CERT_CONTEXT CertContext, [In] byte[] buf)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual byte[] Decrypt(IntPtr CertHandle, [In] byte[] buf)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual byte[] GetCertKey(IntPtr CertHandle)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}

			protected internal virtual void AssociateWithPrivateKey(IntPtr CertHandle, [In] byte[] KeyBlob)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SNotOverriddenMethod"));
			}


			/// <summary>
			/// Returns null. No instance is created here.
			/// </summary>
			public virtual object CreateOwnedInstance(System.ComponentModel.Component AOwner)
			{
				return default(object);
			}


			/// <summary>
			/// Hands registration to the component helper, with this class reference as the class.
			/// </summary>
			protected internal virtual void UpdateRegistry(bool Register, [In] string ClassID, [In] string ProgID)
			{
				TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID);
			}
		}

		/// <summary>
		/// Forces the ScBridge unit's type initializer to run before any storage is used.
		/// </summary>
		static TScStorage()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScBridge).TypeHandle);
		}

		/// <summary>
		/// Resizes an array and keeps its leading bytes. A negative length gives an empty array, a
		/// null input gives a zero-filled array, and shrinking drops the tail. For example,
		/// resizing [1,2,3] to 5 gives [1,2,3,0,0], and resizing it to 2 gives [1,2].
		/// </summary>
		private static void SetLength(ref byte[] Arr, int NewLength)
		{
			byte[] Resized = new byte[NewLength < 0 ? 0 : NewLength];
			if (Arr != null)
			{
				Buffer.BlockCopy(Arr, 0, Resized, 0, Math.Min(Arr.Length, Resized.Length));
			}
			Arr = Resized;
		}

		/// <summary>
		/// Derives the key from the password by SHA-1 and always uses an all-zero IV. The same
		/// password and algorithm therefore always give the same cipher, which LoadFromEncData
		/// needs in order to undo SaveToEncData.
		/// </summary>
		internal TSymmetricAlgorithm CreateCipher([In] TScSymmetricAlgorithm Algorithm, [In] string Password)
		{
			TSymmetricAlgorithm result;
			byte[] Key = default(byte[]);
			byte[] IV = default(byte[]);
			byte[] Hash;
			// Key and IV sizes come from the cipher factory for the chosen algorithm.
			SetLength(ref Key, CipherFactory.GetKeySize(CipherFactory.CipherFactoryActivator.Instance, Algorithm));
			SetLength(ref IV, CipherFactory.GetBlockSize(CipherFactory.CipherFactoryActivator.Instance, Algorithm));
			ScDECUtil.ArrayClear(ref Key, 0, Key != null ? Key.Length : 0);
			ScDECUtil.ArrayClear(ref IV, 0, IV != null ? IV.Length : 0);
			// ASCII encoding turns each non-ASCII password character into '?', so passwords that
			// differ only in such characters give the same key.
			Hash = FSHA1csp.ComputeHash(Encoding.ASCII.GetBytes(Password));
			// Copies as many hash bytes as fit. A SHA-1 hash is 20 bytes, so a 16-byte key takes
			// the first 16 hash bytes. If the key were 32 bytes, bytes 20 to 31 would stay zero.
			Buffer.BlockCopy(Hash, 0, Key, 0, Math.Min(Key != null ? Key.Length : 0, Hash != null ? Hash.Length : 0));
			// The cipher is created for protocol value 1, with the derived key and the zero IV.
			result = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.Instance, (SSHProtocol)((byte)1), Algorithm, Key, IV);
			return result;
		}

		/// <summary>
		/// Drops the cached lists only when the flag actually changes, so the lists are built again
		/// under the new mode.
		/// </summary>
		protected internal void SetReadOnly([In] bool Value)
		{
			if (Value != FReadOnly)
			{
				FReadOnly = Value;
				Invalidate();
			}
		}

		/// <summary>
		/// Builds the key list on the first call and refreshes it from the storage. Later calls
		/// return the same list until Invalidate clears it.
		/// </summary>
		protected internal virtual TScKeyList GetKeys()
		{
			TScKeyList result;
			if (FKeys == null)
			{
				FKeys = new TScKeyList(this);
				FKeys.Refresh();
			}
			result = FKeys;
			return result;
		}

		protected internal virtual TScUserList GetUsers()
		{
			TScUserList result;
			if (FUsers == null)
			{
				FUsers = new TScUserList(this);
				FUsers.Refresh();
			}
			result = FUsers;
			return result;
		}

		protected internal virtual TScCertificateList GetCertificates()
		{
			TScCertificateList result;
			if (FCertificates == null)
			{
				FCertificates = new TScCertificateList(this);
				FCertificates.Refresh();
			}
			result = FCertificates;
			return result;
		}

		/// <summary>
		/// Frees each cached list and sets its field to null, so the lazy getters rebuild and
		/// refresh it on their next call.
		/// </summary>
		protected internal virtual void Invalidate()
		{
			object KeysObj = FKeys;
			SysUtils.FreeAndNil(ref KeysObj);
			FKeys = (TScKeyList)KeysObj;
			object UsersObj = FUsers;
			SysUtils.FreeAndNil(ref UsersObj);
			FUsers = (TScUserList)UsersObj;
			object CertificatesObj = FCertificates;
			SysUtils.FreeAndNil(ref CertificatesObj);
			FCertificates = (TScCertificateList)CertificatesObj;
		}

		/// <summary>
		/// Throws SChangingReadOnlyStorage when ReadOnly is set. Code that changes the storage
		/// calls this first.
		/// </summary>
		protected internal void CheckReadOnly()
		{
			if (FReadOnly)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SChangingReadOnlyStorage"));
			}
		}

		/// <summary>
		/// Here it only enforces the read-only check, so flushing a read-only storage throws.
		/// </summary>
		protected internal virtual void Flush()
		{
			CheckReadOnly();
		}

		/// <summary>
		/// Reverses SaveToEncData. Certificates are read straight from the raw bytes. Keys and
		/// users expect a four-byte tag, then Base64 of the payload followed by its SHA-1.
		/// </summary>
		protected internal virtual void LoadFromEncData(object Obj, [In] byte[] ObjData, [In] TScSymmetricAlgorithm Algorithm, [In] string Password)
		{
			// Four bytes or fewer cannot hold the tag plus any encoded data.
			if ((ObjData != null ? ObjData.Length : 0) <= 4)
			{
				throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SWrongDataFormat"));
			}
			// Certificate data has no tag, hash or encryption.
			if (ScUtils.IsClass(Obj, TScCertificate.CertificateClass.CertificateClassRef))
			{
				((TScCertificate)Obj).LoadFromBytes(ObjData);
			}
			else
			{
				// HashSize is in bits, so shifting by 3 gives bytes: 160 >> 3 = 20.
				int SHA1Size = FSHA1csp.HashSize >> 3;
				int Offset = default(int);
				TSymmetricAlgorithm cipher;
				// Decodes everything after the four-byte tag, and reads the tag separately as
				// ASCII.
				byte[] b = TBase64.Decode(TBase64.Base64Factory.Mime, ObjData, 4, ObjData.Length - 4);
				String s = Encoding.ASCII.GetString(ObjData, 0, 4);
				// The decoded data must be longer than 4 + 20 = 24 bytes, and the tag must be SBE1
				// or SBP1. Anything else is rejected as the wrong format.
				if ((b != null ? b.Length : 0) <= 4 + SHA1Size || Borland.Delphi.Units.System.CompareString(s, "SBE1") != 0 && Borland.Delphi.Units.System.CompareString(s, "SBP1") != 0)
				{
					throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SWrongDataFormat"));
				}
				// The last 20 bytes are the SHA-1 of the bytes before them. For 30 decoded bytes,
				// Offset is 10, and bytes 10 to 29 must equal SHA-1 of bytes 0 to 9. The hash
				// covers the stored bytes, which are encrypted under SBE1, so it is checked before
				// decryption.
				Offset = b.Length - SHA1Size;
				if (ArrayUtil.memcmp(ArrayUtil.ArrayUtilFactory.Instance, b, Offset, FSHA1csp.ComputeHash(b, 0, Offset), 0, SHA1Size) != 0)
				{
					throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SWrongDataFormat"));
				}
				// Trims the hash off, which leaves only the payload.
				SetLength(ref b, Offset);
				// Index 2 of the tag is 'E' for SBE1 and 'P' for SBP1. With an empty password, an
				// SBE1 payload is passed on without decryption.
				if ((Password != null ? Password.Length : 0) > 0 && s[2] == 'E')
				{
					cipher = CreateCipher(Algorithm, Password);
					// Decrypts in place: the output overwrites b from index 0.
					cipher.CreateDecryptor().TransformBlock(b, 0, b.Length, ref b, 0);
				}
				// Only keys and users are expected here. Any other object type goes to the
				// assertion failure.
				if (ScUtils.IsClass(Obj, TScKey.KeyMetaclass.Default2))
				{
					((TScKey)Obj).LoadFromBytes(b, TScSavingFormat.sfSecureBridge);
				}
				else if (ScUtils.IsClass(Obj, TScUser.SecureUserClass.Prototype))
				{
					((TScUser)Obj).LoadFromBytes(b);
				}
				else
				{
					Borland.Delphi.Units.System.AssertionFailed("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScBridge.pas", 4153);
				}
			}
		}

		/// <summary>
		/// Builds the layout that LoadFromEncData reads. A certificate is returned as its raw
		/// bytes. A key or user becomes a tag, then Base64 of the payload with its SHA-1 appended.
		/// </summary>
		protected internal virtual byte[] SaveToEncData(object Obj, [In] TScSymmetricAlgorithm Algorithm, [In] string Password)
		{
			byte[] Result = default(byte[]);
			byte[] b = default(byte[]);
			byte[] sign = default(byte[]);
			byte[] hdr = default(byte[]);
			int Offset = default(int);
			int SignLength = default(int);
			bool IsPrivate = default(bool);
			TSymmetricAlgorithm cipher;
			SetLength(ref sign, 0);
			IsPrivate = false;
			// Only a key can be private, so user payloads are never encrypted here.
			if (ScUtils.IsClass(Obj, TScKey.KeyMetaclass.Default2))
			{
				b = ((TScKey)Obj).SaveToBytes(TScSavingFormat.sfSecureBridge);
				IsPrivate = ((TScKey)Obj).IsPrivate;
			}
			else if (ScUtils.IsClass(Obj, TScUser.SecureUserClass.Prototype))
			{
				b = ((TScUser)Obj).SaveToBytes();
			}
			else if (ScUtils.IsClass(Obj, TScCertificate.CertificateClass.CertificateClassRef))
			{
				// Certificates skip the tag, hash and Base64 steps altogether.
				Result = ((TScCertificate)Obj).SaveToBytes();
				return Result;
			}
			else
			{
				Borland.Delphi.Units.System.AssertionFailed("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScBridge.pas", 4179);
			}
			// Keeps the payload length before encryption, and TransformBlock then processes
			// exactly that many bytes.
			Offset = b != null ? b.Length : 0;
			SetLength(ref hdr, 0);
			// Encrypts only when a password is given and the key is private. The tag records which
			// case applied: SBE1 for encrypted, SBP1 for plain.
			if ((Password != null ? Password.Length : 0) > 0 & IsPrivate)
			{
				cipher = CreateCipher(Algorithm, Password);
				cipher.CreateEncryptor().TransformBlock(b, 0, Offset, ref b, 0);
				hdr = Encoding.ASCII.GetBytes("SBE1");
			}
			else
			{
				hdr = Encoding.ASCII.GetBytes("SBP1");
			}
			// Hashes the bytes as they will be stored, after any encryption, to match the check in
			// LoadFromEncData.
			sign = FSHA1csp.ComputeHash(b);
			SignLength = sign != null ? sign.Length : 0;
			// Appends the 20-byte hash. A 10-byte payload becomes 30 bytes, which Base64 turns
			// into 40 characters, so the result is 4 + 40 = 44 bytes.
			SetLength(ref b, Offset + SignLength);
			Buffer.BlockCopy(sign, 0, b, Offset, SignLength);
			b = TBase64.Encode(TBase64.Base64Factory.Mime, b);
			SetLength(ref Result, (hdr != null ? hdr.Length : 0) + (b != null ? b.Length : 0));
			Buffer.BlockCopy(hdr, 0, Result, 0, hdr != null ? hdr.Length : 0);
			Buffer.BlockCopy(b, 0, Result, hdr != null ? hdr.Length : 0, b != null ? b.Length : 0);
			return Result;
		}

		/// <summary>
		/// Checks a password login. If Accept is already false, the user lookup is skipped. An
		/// unknown user is refused. A known user checks its own password. An assigned handler then
		/// runs in every case and can overturn the result either way.
		/// </summary>
		protected internal void CheckUserPass(TScSSHClientInfo ClientInfo, [In] string Password, ref bool Accept)
		{
			if (Accept)
			{
				TScUser User = Users.FindUser(ClientInfo.User);
				if (User == null)
				{
					Accept = false;
				}
				else
				{
					User.CheckUserPass(ClientInfo, Password, ref Accept);
				}
			}
			// The handler gets the current Accept value and has the last word.
			if (FOnCheckUserPass != null)
			{
				FOnCheckUserPass(this, ClientInfo, Password, ref Accept);
			}
		}

		/// <summary>
		/// Works the same way as CheckUserPass, but checks the client's public key against the
		/// stored user.
		/// </summary>
		protected internal void CheckUserKey(TScSSHClientInfo ClientInfo, TScKey Key, ref bool Accept)
		{
			if (Accept)
			{
				TScUser User = Users.FindUser(ClientInfo.User);
				if (User == null)
				{
					Accept = false;
				}
				else
				{
					User.CheckUserKey(ClientInfo, Key, ref Accept);
				}
			}
			if (FOnCheckUserKey != null)
			{
				FOnCheckUserKey(this, ClientInfo, Key, ref Accept);
			}
		}

		/// <summary>
		/// The SHA-1 provider created here is shared by CreateCipher, LoadFromEncData and
		/// SaveToEncData, and Dispose frees it.
		/// </summary>
		public TScStorage(Component AOwner) : base()
		{
			TComponentHelper.Create(this, AOwner);
			FSHA1csp = new TSHA1CryptoServiceProvider();
		}


		/// <summary>
		/// The Disposed_ flag makes repeat calls do nothing. Lists that were never built are null
		/// and are skipped.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				if (FKeys != null) FKeys.Free();
				if (FUsers != null) FUsers.Free();
				if (FCertificates != null) FCertificates.Free();
				FSHA1csp.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}

		[Browsable(false)]
		public TScKeyList Keys
		{
			get
			{
				return GetKeys();
			}
		}

		[Browsable(false)]
		public TScUserList Users
		{
			get
			{
				return GetUsers();
			}
		}

		[Browsable(false)]
		public TScCertificateList Certificates
		{
			get
			{
				return GetCertificates();
			}
		}

		/// <summary>
		/// Changing the value goes through SetReadOnly, which drops the cached lists.
		/// </summary>
		[DefaultValue(false)]
		[Browsable(true)]
		public bool ReadOnly
		{
			get
			{
				return FReadOnly;
			}

			set
			{
				SetReadOnly(value);
			}
		}

		/// <summary>
		/// Occurs when the password authentication is performed.
		/// </summary>
		///  <remarks>
		/// <para>The OnCheckUserPass event occurs if the client has requested the password
		/// authentication. Password is a client's password. To accept the client, the event
		/// handler must set the parameter Accept to true, otherwise Accept must be false.
		/// </para>
		///  <para>Also see: OnCheckUserKey.
		/// </para>
		/// </remarks>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScCheckUserPass get_OnCheckUserPass()
		{
			return FOnCheckUserPass;
		}

		/// <summary>
		/// Occurs when the password authentication is performed.
		/// </summary>
		///  <remarks>
		/// <para>The OnCheckUserPass event occurs if the client has requested the password
		/// authentication. Password is a client's password. To accept the client, the event
		/// handler must set the parameter Accept to true, otherwise Accept must be false.
		/// </para>
		///  <para>Also see: OnCheckUserKey.
		/// </para>
		/// </remarks>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnCheckUserPass(TScCheckUserPass Value)
		{
			// Stores a single handler and replaces any earlier one.
			FOnCheckUserPass = Value;
		}

		/// <summary>
		/// Occurs when the password authentication is performed.
		/// </summary>
		///  <remarks>
		/// <para>The OnCheckUserPass event occurs if the client has requested the password
		/// authentication. Password is a client's password. To accept the client, the event
		/// handler must set the parameter Accept to true, otherwise Accept must be false.
		/// </para>
		///  <para>Also see: OnCheckUserKey.
		/// </para>
		/// </remarks>
		public event TScCheckUserPass OnCheckUserPass
		{
			// Adding a handler replaces the current one rather than combining with it, so only one
			// handler is ever held.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				set_OnCheckUserPass(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				// Removal clears the handler only if the given delegate is the one stored. Any
				// other delegate leaves it in place.
				if (FOnCheckUserPass == value)
				{
					set_OnCheckUserPass(null);
				}
			}
		}

		/// <summary>
		/// Occurs when the public key authentication is performed.
		/// </summary>
		///  <remarks>
		/// <para>The OnCheckUserKey event occurs if the client has requested the public key
		/// authentication. Key is a client's public key. To accept the client, the event
		/// handler must set the parameter Accept to true, otherwise Accept must be false.
		/// </para>
		///  <para>Also see: OnCheckUserPass.
		/// </para>
		/// </remarks>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TScCheckUserKey get_OnCheckUserKey()
		{
			return FOnCheckUserKey;
		}


		/// <summary>
		/// Occurs when the public key authentication is performed.
		/// </summary>
		///  <remarks>
		/// <para>The OnCheckUserKey event occurs if the client has requested the public key
		/// authentication. Key is a client's public key. To accept the client, the event
		/// handler must set the parameter Accept to true, otherwise Accept must be false.
		/// </para>
		///  <para>Also see: OnCheckUserPass.
		/// </para>
		/// </remarks>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnCheckUserKey(TScCheckUserKey Value)
		{
			FOnCheckUserKey = Value;
		}


		/// <summary>
		/// Occurs when the public key authentication is performed.
		/// </summary>
		///  <remarks>
		/// <para>The OnCheckUserKey event occurs if the client has requested the public key
		/// authentication. Key is a client's public key. To accept the client, the event
		/// handler must set the parameter Accept to true, otherwise Accept must be false.
		/// </para>
		///  <para>Also see: OnCheckUserPass.
		/// </para>
		/// </remarks>
		public event TScCheckUserKey OnCheckUserKey
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				// Like OnCheckUserPass, adding a handler replaces the single stored handler.
				set_OnCheckUserKey(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				// Clears the handler only when the given delegate matches the stored one.
				if (FOnCheckUserKey == value)
				{
					set_OnCheckUserKey(null);
				}
			}
		}

		[return:TComponentName()]
		protected internal string GetName()
		{
			return TComponentHelper.GetName(this);
		}

		[SpecialName]
		[return:TComponentName()]
		public string get_Name()
		{
			return GetName();
		}

		protected internal virtual void SetName([In] [TComponentName()] string NewName)
		{
			TComponentHelper.SetName(this, NewName);
		}


		/// <summary>
		/// The explicit interface members forward to the virtual methods, so overrides in derived
		/// classes are reached through the interface as well.
		/// </summary>
		void Borland.Vcl.IVclComponent.SetName(string NewName)
		{
			this.SetName(NewName);
		}

		[SpecialName]
		public void set_Name([In] [TComponentName()] string NewName)
		{
			this.SetName(NewName);
		}

		public bool stored_Name()
		{
			return TComponentHelper.stored_Name(this);
		}

		[return:Variant()]
		protected internal object GetTag()
		{
			return TComponentHelper.GetTag(this);
		}

		[Browsable(true)]
		[Variant()]
		public object Tag
		{
			[return:Variant()]
			get
			{
				return GetTag();
			}

			[param:Variant()]
			set
			{
				SetTag(value);
			}
		}

		protected internal void SetTag([Variant()] object Value)
		{
			TComponentHelper.SetTag(this, Value);
		}

		protected internal void ChangeName([In] [TComponentName()] string NewName)
		{
			TComponentHelper.ChangeName(this, NewName);
		}

		protected internal virtual void DefineProperties(TFiler Filer)
		{
			TComponentHelper.DefineProperties(this, Filer);
		}


		/// <summary>
		/// Forwards to the virtual DefineProperties, so filer calls reach any override.
		/// </summary>
		void IPersistent.DefineProperties(TFiler Filer)
		{
			this.DefineProperties(Filer);
		}

		protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
		{
			TComponentHelper.GetChildren(this, Proc, Root);
		}


		void Borland.Vcl.IVclComponent.GetChildren(TGetChildProc Proc, Component Root)
		{
			this.GetChildren(Proc, Root);
		}

		protected internal virtual Component GetChildOwner()
		{
			return TComponentHelper.GetChildOwner(this);
		}


		Component Borland.Vcl.IVclComponent.GetChildOwner()
		{
			return this.GetChildOwner();
		}

		protected internal virtual Component GetChildParent()
		{
			return TComponentHelper.GetChildParent(this);
		}


		Component Borland.Vcl.IVclComponent.GetChildParent()
		{
			return this.GetChildParent();
		}

		protected internal virtual MarshalByRefObject GetOwner()
		{
			return TComponentHelper.GetOwner(this);
		}


		MarshalByRefObject IPersistent.GetOwner()
		{
			return this.GetOwner();
		}

		/// <summary>
		/// The remaining component and persistence members pass this instance to the VCL helper
		/// classes, which hold the actual behaviour.
		/// </summary>
		protected internal TComponentSite GetSiteObject()
		{
			return TComponentHelper.GetSiteObject(this);
		}

		/// <summary>
		/// Disposal events are handled by the component helper for this instance.
		/// </summary>
		protected internal void HandleDisposed(object Sender, EventArgs Args)
		{
			TComponentHelper.HandleDisposed(this, Sender, Args);
		}

		protected internal virtual void Loaded()
		{
			TComponentHelper.Loaded(this);
		}


		void Borland.Vcl.IVclComponent.Loaded()
		{
			this.Loaded();
		}

		protected internal virtual void Notification(Component AComponent, TOperation Operation)
		{
			TComponentHelper.Notification(this, AComponent, Operation);
		}


		void Borland.Vcl.IVclComponent.Notification(Component AComponent, TOperation Operation)
		{
			this.Notification(AComponent, Operation);
		}

		protected internal virtual void PaletteCreated()
		{
			TComponentHelper.PaletteCreated(this);
		}


		void Borland.Vcl.IVclComponent.PaletteCreated()
		{
			this.PaletteCreated();
		}

		protected internal virtual void ReadState(TReader Reader)
		{
			TComponentHelper.ReadState(this, Reader);
		}


		void Borland.Vcl.IVclComponent.ReadState(TReader Reader)
		{
			this.ReadState(Reader);
		}

		protected internal void SetAncestor(bool Value)
		{
			TComponentHelper.SetAncestor(this, Value);
		}

		/// <summary>
		/// SetChildren defaults to true when the caller leaves it out.
		/// </summary>
		protected internal void SetDesigning(bool Value, [DefaultParameterValue(true)] bool SetChildren)
		{
			TComponentHelper.SetDesigning(this, Value, SetChildren);
		}

		protected internal void SetInline(bool Value)
		{
			TComponentHelper.SetInline(this, Value);
		}

		protected internal void SetDesignInstance(bool Value)
		{
			TComponentHelper.SetDesignInstance(this, Value);
		}

		protected internal virtual void SetChildOrder(Component Child, int Order)
		{
			TComponentHelper.SetChildOrder(this, Child, Order);
		}


		void Borland.Vcl.IVclComponent.SetChildOrder(Component Child, int Order)
		{
			this.SetChildOrder(Child, Order);
		}

		protected internal virtual void Updating()
		{
			TComponentHelper.Updating(this);
		}


		void Borland.Vcl.IVclComponent.Updating()
		{
			this.Updating();
		}

		protected internal virtual void Updated()
		{
			TComponentHelper.Updated(this);
		}


		void Borland.Vcl.IVclComponent.Updated()
		{
			this.Updated();
		}

		protected internal virtual void ValidateRename(Component AComponent, [In] string CurName, [In] string NewName)
		{
			TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
		}


		void Borland.Vcl.IVclComponent.ValidateRename(Component AComponent, string CurName, string NewName)
		{
			this.ValidateRename(AComponent, CurName, NewName);
		}

		protected internal virtual void ValidateContainer(Component AComponent)
		{
			TComponentHelper.ValidateContainer(this, AComponent);
		}


		void Borland.Vcl.IVclComponent.ValidateContainer(Component AComponent)
		{
			this.ValidateContainer(AComponent);
		}

		protected internal virtual void ValidateInsert(Component AComponent)
		{
			TComponentHelper.ValidateInsert(this, AComponent);
		}


		void Borland.Vcl.IVclComponent.ValidateInsert(Component AComponent)
		{
			this.ValidateInsert(AComponent);
		}

		protected internal virtual void WriteState(TWriter Writer)
		{
			TComponentHelper.WriteState(this, Writer);
		}


		void Borland.Vcl.IVclComponent.WriteState(TWriter Writer)
		{
			this.WriteState(Writer);
		}

		public void DestroyComponents()
		{
			TComponentHelper.DestroyComponents(this);
		}

		public void Destroying()
		{
			TComponentHelper.Destroying(this);
		}

		public virtual bool ExecuteAction(TBasicAction Action)
		{
			return TComponentHelper.ExecuteAction(this, Action);
		}

		public Component FindComponent([In] string AName)
		{
			return TComponentHelper.FindComponent(this, AName);
		}

		public void FreeNotification(Component AComponent)
		{
			TComponentHelper.FreeNotification(this, AComponent);
		}

		public void RemoveFreeNotification(Component AComponent)
		{
			TComponentHelper.RemoveFreeNotification(this, AComponent);
		}

		public TComponentEnumerator GetEnumerator()
		{
			return TComponentHelper.GetEnumerator(this);
		}

		public virtual Component GetParentComponent()
		{
			return TComponentHelper.GetParentComponent(this);
		}

		public virtual string GetNamePath()
		{
			return TComponentHelper.GetNamePath(this);
		}

		public virtual bool HasParent()
		{
			return TComponentHelper.HasParent(this);
		}

		public void InsertComponent(Component AComponent)
		{
			TComponentHelper.InsertComponent(this, AComponent);
		}

		public void RemoveComponent(Component AComponent)
		{
			TComponentHelper.RemoveComponent(this, AComponent);
		}

		public virtual void SetParentComponent(Component Value)
		{
			TComponentHelper.SetParentComponent(this, Value);
		}

		public void SetSubComponent(bool IsSubComponent)
		{
			TComponentHelper.SetSubComponent(this, IsSubComponent);
		}

		public virtual bool UpdateAction(TBasicAction Action)
		{
			return TComponentHelper.UpdateAction(this, Action);
		}

		public bool IsImplementorOf([In] [IInterface()] object I)
		{
			return TComponentHelper.IsImplementorOf(this, I);
		}

		public bool ReferenceInterface([In] [IInterface()] object I, TOperation Operation)
		{
			return TComponentHelper.ReferenceInterface(this, I, Operation);
		}

		public static void ChangeComponentName(Component Instance, [In] string NewName)
		{
			TComponentHelper.ChangeComponentName(Instance, NewName);
		}

		public static void SetComponentParent(Component Instance, Component Parent)
		{
			TComponentHelper.SetComponentParent(Instance, Parent);
		}

		protected internal virtual void AssignTo(MarshalByRefObject Dest)
		{
			TPersistentHelper.AssignTo(this, Dest);
		}


		void IPersistent.AssignTo(MarshalByRefObject Dest)
		{
			this.AssignTo(Dest);
		}

		public virtual void Assign(MarshalByRefObject Source)
		{
			TPersistentHelper.Assign(this, Source);
		}

		public virtual IDesignerNotify GetRootDesigner()
		{
			return TPersistentHelper.GetRootDesigner(this);
		}

		/// <summary>
		/// Freeing goes through the object helper rather than calling Dispose directly.
		/// </summary>
		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return:TAliasType(typeof(ClassReference))]
		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// These static class-level methods take the class reference as Self, in place of an
		/// instance.
		/// </summary>
		[TMethod(4U)]
		public static string ClassName(StorageClass Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4U)]
		public static bool ClassNameIs(StorageClass Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4U)]
		[return:TAliasType(typeof(ClassReference))]
		public static ClassReference ClassParent(StorageClass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4U)]
		public static Type ClassInfo(StorageClass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4U)]
		public static bool InheritsFrom(StorageClass Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4U)]
		public static MemberInfo MethodAddress(StorageClass Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4U)]
		public static string MethodName(StorageClass Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		/// <summary>
		/// Field lookup by name is done by the object helper for this instance.
		/// </summary>
		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}
	}
}
