namespace JallaRel.SecureBridge
{
    using System;

    using JallaRel.SecureBridge.Units;
    using Borland.Delphi;
    using Borland.Vcl;

    /// <summary>
    /// The TScUserList class stores a list of server users.
    /// </summary>
    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public class TScUserList : TScObjList
    {
        /// <summary>
        /// Users are loaded lazily. The list holds each name from the start, but the TScUser object
        /// is created and read from Storage the first time its index is requested. Later calls
        /// return the cached object.
        /// </summary>
        protected internal TScUser GetUser(int Index)
        {
            TScUser Result;
            Result = this.FList.get_Objects(Index) as TScUser;
            if (Result == null)
            {
                Result = new TScUser(this);
                Result.FUserName = this.FList[Index];
                // The new object is cached before Storage.Load runs, so the name already resolves
                // to this object while it is being loaded.
                this.FList.set_Objects(Index, Result);
                this.Storage.Load(Result);
            }
            return Result;
        }
        
        /// <summary>
        /// Copies Value into the existing user at Index through Assign. The stored object is not
        /// replaced, so references to it stay valid. The getter loads the user first if needed.
        /// </summary>
        protected internal void SetUser(int Index, TScUser Value)
        {
            this[Index].Assign(Value);
        }
        
        /// <summary>
        /// Handles two cases. If User is not in this list, it is saved and added under NewName. If
        /// it is already listed, its stored record is renamed in place. In both cases CheckUserName
        /// runs first, so an empty or duplicate NewName throws before Storage is touched.
        /// </summary>
        protected internal void RenameUser(TScUser User, [System.Runtime.InteropServices.InAttribute] string NewName)
        {
            int I;
            this.CheckUserName(NewName);
            I = this.FList.IndexOfObject(User);
            if (I < 0)
            {
                if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(User.UserName, NewName) != 0)
                {
                    User.FUserName = NewName;
                }
                // Save comes before AddObject. If the store throws, the list is left without an
                // entry that has no stored record.
                this.Storage.Save(User);
                this.FList.AddObject(NewName, User);
            }
            else
            {
                // The Storage rename runs before the list entry changes. If it throws, the list
                // keeps the old name and still matches the store.
                this.Storage.Rename(User, NewName);
                this.FList[I] = NewName;
            }
        }
        
        /// <summary>
        /// The type string comes from the prototype of TScUser.SecureUserClass, not from any
        /// instance held in the list.
        /// </summary>
        protected internal override string GetType()
        {
            return TScUser.GetType(TScUser.SecureUserClass.Prototype);
        }
        
        /// <summary>
        /// This method is <c>public</c>.
        /// </summary>
        public void Add(TScUser User)
        {
            // Validation comes first, so a missing or duplicate name throws before the user is
            // detached, saved or listed.
            this.CheckUserName(User.UserName);
            // This detaches the user from any list it belonged to before. Only after Storage.Save
            // succeeds does it take this list as its owner through FUserList.
            User.UserList = null;
            this.Storage.Save(User);
            User.FUserList = this;
            // The list key is the user's own UserName, so FindUser and IndexOf only agree if the
            // name is not changed other than through RenameUser.
            this.FList.AddObject(User.UserName, User);
        }
        
        /// <summary>
        /// This method is <c>public</c>.
        /// </summary>
        public void CheckUserName([System.Runtime.InteropServices.InAttribute] string UserName)
        {
            // Rejects a missing name with SUserNameMissing. A name that FindUser already resolves
            // is rejected with SDuplicateUserName, formatted with the name.
            if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(UserName, @"") == 0)
            {
                throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SUserNameMissing"));
            }
            if (this.FindUser(UserName) != null)
            {
                throw EScError.CreateFmt(EScError.EScErrorFactory.General, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SDuplicateUserName"), new object [] {UserName});
            }
        }
        
        /// <summary>
        /// This method is <c>public</c>.
        /// </summary>
        public override void Clear()
        {
            // Removes from the end, so no remaining index shifts while the list shrinks. GetUser
            // is called for each entry, so an unloaded user is loaded from Storage before it is
            // deleted there. Each removed user is freed, so references held elsewhere become
            // unusable. On an empty list nothing happens.
            while (this.FList.Count > 0)
            {
                TScUser U;
                U = this.GetUser(this.FList.Count - 1);
                this.Remove(U);
                U.Free();
            }
        }
        
        /// <summary>
        /// This method is <c>public</c>.
        /// </summary>
        public TScUser FindUser([System.Runtime.InteropServices.InAttribute] string UserName)
        {
            TScUser Result;
            int I;
            // The lookup goes by name through FList.IndexOf. A hit goes through GetUser, so
            // finding a user can trigger a Storage load.
            I = this.FList.IndexOf(UserName);
            if (I >= 0)
            {
                Result = this.GetUser(I);
            }
            else
            {
                Result = null;
            }
            return Result;
        }
        
        /// <summary>
        /// This method is <c>public</c>.
        /// </summary>
        public TScUser UserByName([System.Runtime.InteropServices.InAttribute] string UserName)
        {
            TScUser Result;
            Result = this.FindUser(UserName);
            if (Result == null)
            {
                throw EScError.CreateFmt(EScError.EScErrorFactory.General, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SUserNotFound"), new object [] {UserName});
            }
            return Result;
        }
        
        /// <summary>
        /// This method is <c>public</c>.
        /// </summary>
        public void GetUserNames(TStrings List)
        {
            this.GetNames(List);
        }
        
        /// <summary>
        /// This method is <c>public</c>.
        /// </summary>
        public int IndexOf(TScUser User)
        {
            return this.FList.IndexOfObject(User);
        }
        
        /// <summary>
        /// This method is <c>public</c>.
        /// </summary>
        public void Remove(TScUser User)
        {
            int I;
            I = this.FList.IndexOfObject(User);
            if (I > -1)
            {
                this.Storage.Delete(User);
                this.FList.Delete(I);
            }
            User.FUserList = null;
        }
        
        /// <value>
        /// TScUser value.
        /// </value>
        [System.Runtime.CompilerServices.IndexerNameAttribute("Users")]
        [System.ComponentModel.Browsable(false)]
        public TScUser this[int Index]
        {
            get
            {
                return this.GetUser(Index);
            }
            set
            {
                this.SetUser(Index, value);
            }
        }
        /// <summary>
        /// Running the ScBridge class constructor first makes sure that unit's initialization has
        /// happened before this type is used. The same pattern repeats in each type below.
        /// </summary>
        static TScUserList()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (ScBridge).TypeHandle);
        }
        public TScUserList(TScStorage AStorage)
            : base(AStorage)
        {
        }
    }
    
    /// <summary>
    /// Holds, for each RSA key component, its byte length and its offset inside a key blob,
    /// together with the total private and public blob sizes. The layout is Auto, so the field
    /// order in memory is not fixed and the struct must not be copied as raw bytes.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public struct SizeAndPosBlobRSA
    {
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint exponentLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint modulusLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint prime1Len;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint prime2Len;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint exponent1Len;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint exponent2Len;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint coefficientLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint privateExponentLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint exponentPos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint modulusPos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint prime1Pos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint prime2Pos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint exponent1Pos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint exponent2Pos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint coefficientPos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint privateExponentPos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint privByteLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint pubByteLen;
        static SizeAndPosBlobRSA()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (ScBridge).TypeHandle);
        }
    }
    
    /// <summary>
    /// Holds the DSA counterpart to SizeAndPosBlobRSA. It stores the lengths and blob offsets of p,
    /// q, g, x, y and the generation counter and seed, with separate offsets for the private (x)
    /// and public (y) forms.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public struct SizeAndPosBlobDSA
    {
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint pLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint qLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint gLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint xLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint yLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint pgenCounterLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint seedLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint pPos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint qPos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint gPos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint xyPos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint xPgenCounterPos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint yPgenCounterPos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint xSeedPos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint ySeedPos;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint privByteLen;
        
        /// <summary>
        /// This field is <c>public</c>.
        /// </summary>
        public uint pubByteLen;
        static SizeAndPosBlobDSA()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (ScBridge).TypeHandle);
        }
    }
    
    internal partial class TKeyBlobWriter
    {
        /// <summary>
        /// This method is <c>public static</c>.
        /// </summary>
        [TMethod(MethodKind.mkClassProcedure)]
        public static void SetBytes(TKeyBlobWriterClass Self, ref byte[] target, int location, int len, [System.Runtime.InteropServices.InAttribute] byte[] data, bool reverse)
        {
            int ii, padStart, jj;
            // Copies the data bytes to target starting at location, then pads the rest of the
            // len-byte field with zeros. For example, with location 4, len 6 and 4 data bytes,
            // target[4..7] gets the data and target[8..9] are zeroed.
            if (data != null)
            {
                System.Buffer.BlockCopy(data, 0, target, location, data.Length);
            }
            // Only the bytes just copied are reversed, before padding, so the zero fill always
            // stays at the high-index end of the field whatever the byte order.
            if (reverse)
            {
                ScDECUtil.ArrayReverse(ref target, location, data != null ? data.Length : 0);
            }
            int stop;
            // This is the number of padding bytes. When data is as long as len or longer, it is
            // zero or negative and no bytes are zeroed.
            ii = len - (data != null ? data.Length : 0);
            padStart = location + (data != null ? data.Length : 0);
            int start = padStart;
            // stop is the last index to zero, inclusive. It is raised by one below so the do-while
            // can test with != and still write target[stop].
            stop = ii - 1 + padStart;
            jj = start;
            if (stop >= jj)
            {
                ++stop;
                do
                {
                    target[jj] = 0;
                    ++jj;
                }
                while (jj != stop);
            }
        }
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        [return: TAliasType(typeof (ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        public static string ClassName(TKeyBlobWriterClass Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        public static bool ClassNameIs(TKeyBlobWriterClass Self, [System.Runtime.InteropServices.InAttribute] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        [return: TAliasType(typeof (ClassReference))]
        public static ClassReference ClassParent(TKeyBlobWriterClass Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        public static System.Type ClassInfo(TKeyBlobWriterClass Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        public static bool InheritsFrom(TKeyBlobWriterClass Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        public static System.Reflection.MemberInfo MethodAddress(TKeyBlobWriterClass Self, [System.Runtime.InteropServices.InAttribute] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        public static string MethodName(TKeyBlobWriterClass Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        public object FieldAddress([System.Runtime.InteropServices.InAttribute] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        static TKeyBlobWriter()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (ScBridge).TypeHandle);
        }
    }
    
    /// <summary>
    /// Adds a Data slot for the caller's own object. This class never reads or frees Data.
    /// </summary>
    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public class TScSSHClientInfo : TScSSHConnectionInfo
    {
        /// <summary>
        /// This field is <c>protected internal</c>.
        /// </summary>
        protected internal object FData;
        
        /// <summary>
        /// Allows the developer to assign additional data to the connection info object.
        /// </summary>
        /// <value>
        /// TObject value.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public object Data
        {
            get
            {
                return this.FData;
            }
            set
            {
                this.FData = value;
            }
        }
        static TScSSHClientInfo()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (ScBridge).TypeHandle);
        }
        public TScSSHClientInfo()
            : base()
        {
        }
    }
    
    /// <summary>
    /// This class stores information about an accepted connection.
    /// </summary>
    [TUnitName("JallaRel.SecureBridge.ScBridge")]
    public partial class TScSSHConnectionInfo : System.IDisposable
    {
        /// <summary>
        /// This field is <c>protected internal</c>.
        /// </summary>
        protected internal string FVersion;
        
        /// <summary>
        /// This field is <c>protected internal</c>.
        /// </summary>
        protected internal string FUser;
        
        /// <summary>
        /// This field is <c>protected internal</c>.
        /// </summary>
        protected internal System.Net.IPEndPoint FSockAddr;
        
        /// <summary>
        /// This field is <c>protected internal</c>.
        /// </summary>
        protected internal TScAsymmetricAlgorithm FHostKeyAlgorithm;
        
        /// <summary>
        /// This field is <c>protected internal</c>.
        /// </summary>
        protected internal TScSymmetricAlgorithm FCipherClient;
        
        /// <summary>
        /// This field is <c>protected internal</c>.
        /// </summary>
        protected internal TScSymmetricAlgorithm FCipherServer;
        
        /// <summary>
        /// This field is <c>protected internal</c>.
        /// </summary>
        protected internal TScHashAlgorithm FMACClient;
        
        /// <summary>
        /// This field is <c>protected internal</c>.
        /// </summary>
        protected internal TScHashAlgorithm FMACServer;
        
        /// <summary>
        /// This field is <c>protected internal</c>.
        /// </summary>
        protected internal bool Disposed_;
        
        /// <summary>
        /// This method is <c>protected internal</c>.
        /// </summary>
        protected internal void SetCiphersClient(TScSSHCiphers Value)
        {
            if (!object.Equals(this.FCiphersClient, Value))
            {
                this.FCiphersClient.Assign(Value);
            }
        }
        
        /// <summary>
        /// This method is <c>protected internal</c>.
        /// </summary>
        protected internal void SetCiphersServer(TScSSHCiphers Value)
        {
            if (!object.Equals(this.FCiphersServer, Value))
            {
                this.FCiphersServer.Assign(Value);
            }
        }
        public TScSSHConnectionInfo()
            : base()
        {
            // Both cipher lists are created here and owned by this object. They are created with
            // no owner, and Dispose frees them.
            this.FCiphersClient = new TScSSHCiphers(null, TScSSHCipherItem.CipherItemTypeInfo.st);
            this.FCiphersServer = new TScSSHCiphers(null, TScSSHCipherItem.CipherItemTypeInfo.st);
        }
        /// <summary>
        /// The Disposed_ flag makes repeated Dispose calls harmless. The cipher lists are freed
        /// only once. The algorithm fields are not freed here.
        /// </summary>
        public virtual void Dispose()
        {
            if (!this.Disposed_)
            {
                this.FCiphersClient.Free();
                this.FCiphersServer.Free();
                this.Disposed_ = true;
            }
        }
        
        /// <value>
        /// string value.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public string Version
        {
            get
            {
                return this.FVersion;
            }
        }
        
        /// <summary>
        /// User name
        /// </summary>
        /// <value>
        /// string value.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public string User
        {
            get
            {
                return this.FUser;
            }
        }
        
        /// <summary>
        /// IP address and TCP port of a remote peer.
        /// </summary>
        /// <value>
        /// IPEndPoint value.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public System.Net.IPEndPoint SockAddr
        {
            get
            {
                return this.FSockAddr;
            }
        }
        
        /// <summary>
        /// The current host key signing algorithm.
        /// </summary>
        /// <value>
        /// TScAsymmetricAlgorithm value.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public TScAsymmetricAlgorithm HostKeyAlgorithm
        {
            get
            {
                return this.FHostKeyAlgorithm;
            }
        }
        
        /// <summary>
        /// The list of encryption and data integrity algorithms supported by client.
        /// </summary>
        /// <value>
        /// TScSSHCiphers value.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public TScSSHCiphers CiphersClient
        {
            get
            {
                return this.FCiphersClient;
            }
        }
        
        /// <summary>
        /// The list of encryption and data integrity algorithms supported by server.
        /// </summary>
        /// <value>
        /// TScSSHCiphers value.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public TScSSHCiphers CiphersServer
        {
            get
            {
                return this.FCiphersServer;
            }
        }
        
        /// <summary>
        /// The data encryption algorithm used by client.
        /// </summary>
        /// <value>
        /// TScSymmetricAlgorithm value.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public TScSymmetricAlgorithm CipherClient
        {
            get
            {
                return this.FCipherClient;
            }
        }
        
        /// <summary>
        /// The data encryption algorithm used by server.
        /// </summary>
        /// <value>
        /// TScSymmetricAlgorithm value.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public TScSymmetricAlgorithm CipherServer
        {
            get
            {
                return this.FCipherServer;
            }
        }
        
        /// <summary>
        /// The data integrity checking algorithm used by client.
        /// </summary>
        /// <value>
        /// TScHashAlgorithm value.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public TScHashAlgorithm MACClient
        {
            get
            {
                return this.FMACClient;
            }
        }
        
        /// <summary>
        /// The data integrity checking algorithm used by server.
        /// </summary>
        /// <value>
        /// TScHashAlgorithm value.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        public TScHashAlgorithm MACServer
        {
            get
            {
                return this.FMACServer;
            }
        }
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        [return: TAliasType(typeof (ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        public static string ClassName(ConnectionInfoHandle Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        public static bool ClassNameIs(ConnectionInfoHandle Self, [System.Runtime.InteropServices.InAttribute] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        [return: TAliasType(typeof (ClassReference))]
        public static ClassReference ClassParent(ConnectionInfoHandle Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        public static System.Type ClassInfo(ConnectionInfoHandle Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        public static bool InheritsFrom(ConnectionInfoHandle Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        public static System.Reflection.MemberInfo MethodAddress(ConnectionInfoHandle Self, [System.Runtime.InteropServices.InAttribute] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        [TMethod(MethodKind.mkClassProcedure)]
        public static string MethodName(ConnectionInfoHandle Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        public object FieldAddress([System.Runtime.InteropServices.InAttribute] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        static TScSSHConnectionInfo()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (ScBridge).TypeHandle);
        }
    }
}
