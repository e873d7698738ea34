/*
 * Keeps objects read from a storage in a list indexed by name, and defines the certificate list, a
 * distinguished-name parser and certificate extensions built on top of it. TScObjList pairs each
 * name with an object in FList, and Refresh fills it from Storage.GetNames for the kind string
 * that the subclass's GetType returns. TScCertificateList creates certificate objects for those
 * names on first access, and its Add, Remove and Rename calls update the storage before they
 * change FList. TScDistinguishedName reads an encoded name blob into ordered ObjectID/Value pairs.
 * Every static constructor here first forces ScBridge's static constructor to run, so that type is
 * set up before any of these types is used.
 */
namespace JallaRel.SecureBridge
{
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System;
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.SecureBridge.Units;
    
    
    [TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
    public abstract partial class TScObjList : IDisposable
    {
        
        /// <summary>
        /// Holds each stored name together with its object, which may be empty or of another type
        /// until a subclass creates the real object. The list owns these objects, and ClearList
        /// frees them.
        /// </summary>
        protected internal TStringList FList;
        
        /// <summary>
        /// Set once Dispose has run, so a second Dispose call does nothing.
        /// </summary>
        protected internal bool Disposed_;
        
        /// <summary>
        /// Subclasses return the kind of object they hold, and Refresh passes it to the storage to
        /// pick which names to list.
        /// </summary>
        protected internal abstract string GetType();
        
        protected internal int GetCount()
        {
            return this.FList.Count;
        }
        
        /// <summary>
        /// Works from the last entry back, freeing the object before deleting its entry, so no
        /// index shifts while it loops. On an empty list it does nothing.
        /// </summary>
        protected internal void ClearList()
        {
            while ((this.FList.Count > 0))
            {
                TObjectHelper.Free(this.FList.get_Objects((this.FList.Count - 1)));
                this.FList.Delete((this.FList.Count - 1));
            }
        }
        
        protected internal void GetNames(TStrings List)
        {
            // The update bracket is closed in the finally block, so the target is not left
            // suspended if adding names throws.
            List.BeginUpdate();
            try
            {
                // Replaces the target's contents rather than appending to them; names are copied
                // in list order.
                List.Clear();
                int I;
                for (I = 0; (I <= (this.FList.Count - 1)); I = (I + 1))
                {
                    List.Add(this.FList.get_Strings(I));
                }
            }
            finally
            {
                List.EndUpdate();
            }
        }
        
        public TScObjList(TScStorage AStorage)
        {
            // A null storage is rejected before FList is created, so a constructed list always has
            // both its storage and its list.
            if ((AStorage == null))
            {
                throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNotStorage"));
            }
            this.FStorage = AStorage;
            this.FList = new TStringList();
        }
        
        /// <summary>
        /// Destroys this instance and cleans up all allocated resources.
        /// </summary>
        public virtual void Dispose()
        {
            // Frees the held objects first and then the list itself.
            if ((!this.Disposed_))
            {
                this.ClearList();
                this.FList.Free();
                this.Disposed_ = true;
            }
        }
        
        public virtual void Clear()
        {
        }
        
        public virtual void Refresh()
        {
            // Frees the current objects first, then copies every name/object pair the storage
            // reports for GetType(). The objects move into FList, whose ClearList frees them
            // later, while the temporary list is freed in the finally block.
            this.ClearList();
            TStringList List = new TStringList();
            try
            {
                this.Storage.GetNames(this.GetType(), List);
                int I;
                for (I = 0; (I <= (List.Count - 1)); I = (I + 1))
                {
                    this.FList.AddObject(List.get_Strings(I), List.get_Objects(I));
                }
            }
            finally
            {
                List.Free();
            }
        }
        
        public virtual void Flush()
        {
            this.Storage.Flush();
        }
        
        [BrowsableAttribute(false)]
        public int Count
        {
            get
            {
                return this.GetCount();
            }
        }
        
        [BrowsableAttribute(false)]
        public TScStorage Storage
        {
            get
            {
                return this.FStorage;
            }
        }

        /// <summary>
        /// Destroys this instance and cleans up all allocated resources.
        /// </summary>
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
        /// These static members take a class reference rather than an instance and forward it to
        /// TObjectHelper, as the instance members ClassType, FieldAddress and Dispatch do with
        /// this.
        /// </summary>
        [TMethodAttribute(4u)]
        public static string ClassName(ObjListFactory Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        
        [TMethodAttribute(4u)]
        public static bool ClassNameIs(ObjListFactory Self, [In()] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        
        [TMethodAttribute(4u)]
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public static ClassReference ClassParent(ObjListFactory Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        
        [TMethodAttribute(4u)]
        public static System.Type ClassInfo(ObjListFactory Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        
        [TMethodAttribute(4u)]
        public static bool InheritsFrom(ObjListFactory Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        
        [TMethodAttribute(4u)]
        public static MemberInfo MethodAddress(ObjListFactory Self, [In()] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        
        [TMethodAttribute(4u)]
        public static string MethodName(ObjListFactory Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        
        public object FieldAddress([In()] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        
        /// <summary>
        /// Forces the ScBridge type's static constructor to run before this class is first used.
        /// </summary>
        static TScObjList()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
        }
    }
    
    [StructLayout(LayoutKind.Auto)]
    [TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
    public struct TScDSAData
    {
        
        public byte[] PrivateKey;
        
        public byte[] Generator;
        
        public byte[] Prime;
        
        public byte[] SubPrime;
        
        public byte[] PublicKey;
        
        static TScDSAData()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
        }
    }
    
    [StructLayout(LayoutKind.Auto)]
    [TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
    public struct TScRSAData
    {
        
        public byte[] PrivateExponent;
        
        public byte[] InverseQ;
        
        public byte[] Prime1;
        
        public byte[] Prime2;
        
        public byte[] PublicExponent;
        
        public byte[] PublicModulus;
        
        static TScRSAData()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
        }
    }
    
    [TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
    public class TScCertificateList : TScObjList
    {
        
        /// <summary>
        /// Creates certificate objects lazily. If the slot holds no TScCertificate, the `as` cast
        /// gives null and a new certificate named after the list entry replaces the slot. If it
        /// does hold one, its back-reference is pointed at this list.
        /// </summary>
        protected internal TScCertificate GetCertificate(int Index)
        {
            TScCertificate result = (this.FList.get_Objects(Index) as TScCertificate);
            if ((result == null))
            {
                result = new TScCertificate(this);
                result.FCertName = this.FList.get_Strings(Index);
                this.FList.set_Objects(Index, result);
            }
            else
            {
                result.FCertificateList = this;
            }
            return result;
        }
        
        /// <summary>
        /// Copies Value into the certificate that already sits at Index (created first if needed)
        /// instead of replacing the slot, so the entry keeps its object and its listed name.
        /// </summary>
        protected internal void SetCertificate(int Index, TScCertificate Value)
        {
            this[Index].Assign(Value);
        }
        
        protected internal void RenameCertificate(TScCertificate Cert, [In()] string NewName)
        {
            // Runs before anything is changed. An empty name, or any name already listed, throws,
            // so renaming a certificate to the name it already has also throws.
            this.CheckCertificateName(NewName);
            int Index = this.FList.IndexOfObject(Cert);
            // The certificate is not in this list yet. If it is ready it is saved first, and only
            // then is it added under NewName. It takes NewName before the save, so it is stored
            // under the name it is listed by.
            if ((Index < 0))
            {
                if (Cert.Ready)
                {
                    if (Cert.CertName != NewName)
                    {
                        Cert.FCertName = NewName;
                    }
                    this.Storage.Save(Cert);
                }
                this.FList.AddObject(NewName, Cert);
            }
            else
            {
                // For a certificate that is already listed, the storage is renamed only if the
                // certificate is ready, and the listed name always changes. A throwing Rename
                // leaves the old listed name in place.
                if (Cert.Ready)
                {
                    this.Storage.Rename(Cert, NewName);
                }
                this.FList.set_Strings(Index, NewName);
            }
        }
        
        /// <summary>
        /// Gives the storage the kind string of the certificate class, so Refresh lists only
        /// certificate names.
        /// </summary>
        protected internal override string GetType()
        {
            return TScCertificate.GetType(TScCertificate.CertificateClass.CertificateClassRef);
        }
        
        /// <summary>
        /// Adds Cert to the list.
        /// </summary>
        /// <remarks>
        /// Cert.CertName must be a unique name.
        /// </remarks>
        public void Add(TScCertificate Cert)
        {
            // An empty or duplicate name throws here, before anything is saved or listed.
            this.CheckCertificateName(Cert.CertName);
            Cert.Ready = true;
            Cert.CertificateList = null;
            // The list entry and back-reference are set only after Save returns, so a failing Save
            // leaves the certificate out of this list.
            this.Storage.Save(Cert);
            Cert.FCertificateList = this;
            this.FList.AddObject(Cert.CertName, Cert);
        }
        
        /// <summary>
        /// Checks that CertName is unique in the list. If not, an
        /// exception is raised.
        /// </summary>
        public void CheckCertificateName([In()] string CertName)
        {
            if (string.IsNullOrEmpty(CertName))
            {
                throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SCertNameMissing"));
            }
            if ((this.FindCertificate(CertName) != null))
            {
                throw EScError.CreateFmt(EScError.EScErrorFactory.General, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SDuplicateCertName"), new object[] {
                            CertName});
            }
        }
        
        /// <summary>
        /// Removes and frees all certificates in the list.
        /// </summary>
        public override void Clear()
        {
            // Unlike ClearList, which only frees the in-memory objects, this deletes each
            // certificate from the storage too, then frees it. It takes the last entry through
            // GetCertificate, so a slot without an object still yields a certificate to delete.
            while ((this.FList.Count > 0))
            {
                TScCertificate Cert = this.GetCertificate((this.FList.Count - 1));
                this.Remove(Cert);
                Cert.Free();
            }
        }
        
        /// <summary>
        /// Returns a certificate with a name that matches CertName.
        /// If there is no such certificate in the list, nil is returned.
        /// </summary>
        public TScCertificate FindCertificate([In()] string CertName)
        {
            // Finding a name also creates and stores its certificate object through
            // GetCertificate, so this lookup can change FList.
            int Index = this.FList.IndexOf(CertName);
            TScCertificate result;
            if ((Index >= 0))
            {
                result = this.GetCertificate(Index);
            }
            else
            {
                result = null;
            }
            return result;
        }
        
        /// <summary>
        /// Returns a certificate with a name that matches CertName.
        /// If there is no such certificate in the list, an exception is raised.
        /// </summary>
        public TScCertificate CertificateByName([In()] string CertName)
        {
            // Same lookup as FindCertificate, but a missing name raises an error that carries
            // CertName instead of returning null.
            TScCertificate Result = this.FindCertificate(CertName);
            if ((Result == null))
            {
                throw EScError.CreateFmt(EScError.EScErrorFactory.General, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SCertNotFound"), new object[] {
                            CertName});
            }
            return Result;
        }
        
        public void GetCertificateNames(TStrings List)
        {
            this.GetNames(List);
        }
        
        public int IndexOf(TScCertificate Cert)
        {
            return this.FList.IndexOfObject(Cert);
        }
        
        /// <summary>
        /// Removes an certificate from the list.
        /// </summary>
        /// <remarks>
        /// The certificate is deleted from the storage.
        /// </remarks>
        public void Remove(TScCertificate Cert)
        {
            // The storage entry is deleted before the list entry, so a throwing Delete leaves the
            // list unchanged.
            int Index = this.FList.IndexOfObject(Cert);
            if ((Index > -1))
            {
                this.Storage.Delete(Cert);
                this.FList.Delete(Index);
            }
            // The back-reference is cleared even when Cert was not in this list; the storage is
            // touched only for a listed certificate.
            Cert.FCertificateList = null;
        }
        
        [IndexerName("Certificates")]
        [BrowsableAttribute(false)]
        public TScCertificate this[int Index]
        {
            get
            {
                return this.GetCertificate(Index);
            }
            set
            {
                this.SetCertificate(Index, value);
            }
        }
        
        static TScCertificateList()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
        }
        
        public TScCertificateList(TScStorage AStorage) : 
                base(AStorage)
        {
        }
    }
    
    [TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
    public partial class TScDistinguishedName : IDisposable
    {
        
        /// <summary>
        /// Holds NameValuePair items in the order they appear in the encoded name.
        /// </summary>
        internal TObjectList FList;
        
        protected internal bool Disposed_;
        
        internal unsafe void Initialize([In()] CERT_NAME_INFO NameInfo)
        {
            // An empty name is rejected here. This also keeps cRDN - 1 in the loop bound from
            // wrapping around to a huge unsigned value when cRDN is zero.
            if ((NameInfo.cRDN <= 0))
            {
                throw new EScError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNoDistinguishedName"));
            }
            uint I;
            for (I = 0; (I <= (NameInfo.cRDN - 1)); I = (I + 1))
            {
                CERT_RDN CertRDN = ((CERT_RDN)(Marshal.PtrToStructure(((IntPtr)(((long)(NameInfo.rgRDN))+((long)((uint)(((int)(I)) * sizeof(CERT_RDN)))))), typeof(CERT_RDN))));
                uint J;
                // cRDNAttr is also unsigned, so the bound is compared without subtracting one; an
                // RDN with no attributes adds nothing to the list.
                for (J = 0; (J < CertRDN.cRDNAttr); J = (J + 1))
                {
                    CERT_RDN_ATTR Attr = ((CERT_RDN_ATTR)(Marshal.PtrToStructure(((IntPtr)(((long)(CertRDN.rgRDNAttr))+((long)((uint)(((int)(J)) * sizeof(CERT_RDN_ATTR)))))), typeof(CERT_RDN_ATTR))));
                    NameValuePair N;
                    // cbData counts bytes, and the value is read as UTF-16 with two bytes per
                    // character. A 10-byte value therefore gives 10 >> 1 = 5 characters.
                    // PtrToStringUni copies the text into a managed string.
                    N = new NameValuePair(JallaRel.SecureBridge.Units.ScBridge.BaseStorage.OIdToName(Attr.pszObjId), Marshal.PtrToStringUni(Attr.Value.pbData, ((int)((Attr.Value.cbData >> 1)))));
                    this.FList.Add(N);
                }
            }
        }
        
        internal string GetNames(int Index)
        {
            // Returns the attribute's ObjectID, which Initialize filled with the OIdToName result
            // rather than the raw identifier.
            return ((this.FList.get_Items(Index) as NameValuePair)).ObjectID;
        }
        
        internal string GetValues([In()] string Name)
        {
            // IndexOf searches from the end, so when an attribute occurs more than once, the last
            // occurrence's value is returned. A missing name throws instead of returning an empty
            // value.
            int Index = this.IndexOf(Name);
            string result;
            if ((Index >= 0))
            {
                result = ((this.FList.get_Items(Index) as NameValuePair)).Value;
            }
            else
            {
                throw EScError.CreateFmt(EScError.EScErrorFactory.General, Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SDistinguishedNameNotFound"), new object[] {
                            Name});
            }
            return result;
        }
        
        internal string GetValueFromIndex(int Index)
        {
            return ((this.FList.get_Items(Index) as NameValuePair)).Value;
        }
        
        internal int GetCount()
        {
            return this.FList.Count;
        }
        
        /// <summary>
        /// Joins all pairs as ObjectID=Value separated by ", ". For example, pairs (CN, a) and (O,
        /// b) give "CN=a, O=b". An empty list gives an empty string.
        /// </summary>
        internal string GetName()
        {
            int I;
            string S = "";
            for (I = 0; (I <= (this.FList.Count - 1)); I = (I + 1))
            {
                if ((I > 0))
                {
                    S = (S + ", ");
                }
                S = S + (((this.FList.get_Items(I) as NameValuePair)).ObjectID) + "=" + (((this.FList.get_Items(I) as NameValuePair)).Value);
            }
            return S;
        }
        
        /// <summary>
        /// Returns the position that TObjectList.Add gives the new pair.
        /// </summary>
        protected internal int Add([In()] string ObjectID, [In()] string Value)
        {
            NameValuePair tO = new NameValuePair(ObjectID, Value);
            return this.FList.Add(tO);
        }
        
        /// <summary>
        /// Clears all container entries.
        /// </summary>
        protected internal void Clear()
        {
            this.FList.Clear();
        }
        
        /// <summary>
        /// Checks if a container entry exists.
        /// </summary>
        /// <returns>
        /// Returns true if the entry exists, false otherwise.
        /// </returns>
        protected internal bool Contains([In()] string ObjectID)
        {
            return (this.IndexOf(ObjectID) >= 0);
        }
        
        /// <summary>
        /// Compares ordinally, which is case-sensitive, and scans from the last item down, so it
        /// returns the highest index with a matching ObjectID, or -1.
        /// </summary>
        protected internal int IndexOf([In()] string ObjectID)
        {
            int I;
            for (I = (this.FList.Count - 1); (I >= 0); I = (I - 1))
            {
                if ((string.CompareOrdinal(((this.FList.get_Items(I) as NameValuePair)).ObjectID, ObjectID) == 0))
                {
                    return I;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Inserts a name/value pair into the object container.
        /// </summary>
        protected internal void Insert([In()] int Index, [In()] string ObjectID, string Value)
        {
            NameValuePair tO = new NameValuePair(ObjectID, Value);
            this.FList.Insert(Index, tO);
        }
        
        /// <summary>
        /// Removes a name/value pair from the container.
        /// </summary>
        protected internal void Remove([In()] string ObjectID)
        {
            // Removes only the last matching pair, and does nothing when ObjectID is absent.
            int Index = this.IndexOf(ObjectID);
            if ((Index >= 0))
            {
                this.FList.Delete(Index);
            }
        }
        
        /// <summary>
        /// Removes a name/value pair from the container.
        /// </summary>
        protected internal void RemoveAt([In()] int Index)
        {
            this.FList.Delete(Index);
        }
        
        /// <summary>
        /// The list is created before parsing, so Dispose can free it even if parsing fails
        /// partway.
        /// </summary>
        public TScDistinguishedName(IntPtr NameBlob, int Length)
        {
            this.FList = new TObjectList();
            // GetCertNameInfo decodes the blob into native memory. That memory is released with
            // FreeHGlobal in the finally block, even when Initialize throws, and only after all
            // strings have been copied out.
            IntPtr NameInfo = JallaRel.SecureBridge.Units.ScBridge.BaseStorage.GetCertNameInfo(NameBlob, Length);
            try
            {
                CERT_NAME_INFO NameInfoS = ((CERT_NAME_INFO)(Marshal.PtrToStructure(NameInfo, typeof(CERT_NAME_INFO))));
                this.Initialize(NameInfoS);
            }
            finally
            {
                Marshal.FreeHGlobal(NameInfo);
            }
        }
        
        /// <summary>
        /// Destroys this instance and cleans up all allocated resources.
        /// </summary>
        public virtual void Dispose()
        {
            if ((!this.Disposed_))
            {
                this.FList.Free();
                this.Disposed_ = true;
            }
        }
        
        [BrowsableAttribute(false)]
        public string Name
        {
            get
            {
                return this.GetName();
            }
        }
        
        [IndexerName("Names")]
        [BrowsableAttribute(false)]
        public string this[int Index]
        {
            get
            {
                return this.GetNames(Index);
            }
        }
        
        public string get_Values([In()] string Name)
        {
            return this.GetValues(Name);
        }
        
        public string get_ValueFromIndex(int Index)
        {
            return this.GetValueFromIndex(Index);
        }
        
        [BrowsableAttribute(false)]
        public int Count
        {
            get
            {
                return this.GetCount();
            }
        }

        /// <summary>
        /// Destroys this instance and cleans up all allocated resources.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        
        [TMethodAttribute(4u)]
        public static string ClassName(DistinguishedNameFactory Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        
        [TMethodAttribute(4u)]
        public static bool ClassNameIs(DistinguishedNameFactory Self, [In()] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        
        [TMethodAttribute(4u)]
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public static ClassReference ClassParent(DistinguishedNameFactory Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        
        [TMethodAttribute(4u)]
        public static System.Type ClassInfo(DistinguishedNameFactory Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        
        [TMethodAttribute(4u)]
        public static bool InheritsFrom(DistinguishedNameFactory Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        
        [TMethodAttribute(4u)]
        public static MemberInfo MethodAddress(DistinguishedNameFactory Self, [In()] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        
        [TMethodAttribute(4u)]
        public static string MethodName(DistinguishedNameFactory Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        
        public object FieldAddress([In()] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        
        static TScDistinguishedName()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
        }
    }
    
    internal partial class NameValuePair
    {
        
        /// <summary>
        /// Holds the attribute name produced by OIdToName when parsed, or whatever the caller
        /// passed to Add or Insert.
        /// </summary>
        public string ObjectID;
        
        public string Value;
        
        public NameValuePair([In()] string AObjectID, [In()] string AValue)
        {
            this.ObjectID = AObjectID;
            this.Value = AValue;
        }

        /// <summary>
        /// Destroys this instance and cleans up all allocated resources.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        
        [TMethodAttribute(4u)]
        public static string ClassName(NameValueVmt Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        
        [TMethodAttribute(4u)]
        public static bool ClassNameIs(NameValueVmt Self, [In()] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        
        [TMethodAttribute(4u)]
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public static ClassReference ClassParent(NameValueVmt Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        
        [TMethodAttribute(4u)]
        public static System.Type ClassInfo(NameValueVmt Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        
        [TMethodAttribute(4u)]
        public static bool InheritsFrom(NameValueVmt Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        
        [TMethodAttribute(4u)]
        public static MemberInfo MethodAddress(NameValueVmt Self, [In()] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        
        [TMethodAttribute(4u)]
        public static string MethodName(NameValueVmt Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        
        public object FieldAddress([In()] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        
        static NameValuePair()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
        }
    }
    
    [TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
    public class TScExtensionsList : TObjectList
    {
        
        /// <summary>
        /// A hard cast, so an item that is not a TScCertExtension throws InvalidCastException
        /// instead of returning null.
        /// </summary>
        protected internal TScCertExtension GetExtensions(int Index)
        {
            return ((TScCertExtension)(base.get_Items(Index)));
        }
        
        protected internal void SetExtensions(int Index, TScCertExtension Item)
        {
            base.set_Items(Index, Item);
        }
        
        [IndexerName("Extensions")]
        [BrowsableAttribute(false)]
        public TScCertExtension this[int Index]
        {
            get
            {
                return this.GetExtensions(Index);
            }
            set
            {
                this.SetExtensions(Index, value);
            }
        }
        
        static TScExtensionsList()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
        }
        
        public TScExtensionsList()
        {
        }
        
        /// <summary>
        /// AOwnsObjects is passed to TObjectList unchanged; the parameterless constructor uses the
        /// base default.
        /// </summary>
        public TScExtensionsList(bool AOwnsObjects) : 
                base(AOwnsObjects)
        {
        }
    }
    
    [TUnitNameAttribute("JallaRel.SecureBridge.ScBridge")]
    public partial class TScCertExtension : IDisposable
    {
        
        /// <summary>
        /// Created from the Oid string in the constructor and freed in Dispose.
        /// </summary>
        protected internal TScOid FOid;
        
        protected internal bool FCritical;
        
        protected internal byte[] FRawData;
        
        protected internal bool Disposed_;
        
        public TScCertExtension([In()] string Oid, [In()] bool Critical, [In()] byte[] EncodedData)
        {
            this.FOid = new TScOid(Oid);
            this.FCritical = Critical;
            // A null EncodedData gives an empty RawData array instead of null.
            int Size_ = ((EncodedData != null) ? EncodedData.Length : 0);
            this.FRawData = new byte[Size_];
            if ((Size_ > 0))
            {
                // The bytes are copied, so later changes to the caller's array do not reach this
                // extension. RawData, however, returns this internal array itself, so writing to
                // it does change the extension.
                Buffer.BlockCopy(EncodedData, 0, this.FRawData, 0, Size_);
            }
        }
        
        /// <summary>
        /// Destroys this instance and cleans up all allocated resources.
        /// </summary>
        public virtual void Dispose()
        {
            // Frees only the OID object; RawData is an ordinary managed array and needs no
            // release.
            if ((!this.Disposed_))
            {
                this.FOid.Free();
                this.Disposed_ = true;
            }
        }
        
        [BrowsableAttribute(false)]
        public TScOid Oid
        {
            get
            {
                return this.FOid;
            }
        }
        
        [BrowsableAttribute(false)]
        public bool Critical
        {
            get
            {
                return this.FCritical;
            }
        }
        
        [BrowsableAttribute(false)]
        public byte[] RawData
        {
            get
            {
                return this.FRawData;
            }
        }

        /// <summary>
        /// Destroys this instance and cleans up all allocated resources.
        /// </summary>
        public void Free()
        {
            TObjectHelper.Free(this);
        }
        
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public ClassReference ClassType()
        {
            return TObjectHelper.ClassType(this);
        }
        
        [TMethodAttribute(4u)]
        public static string ClassName(CertExtensionFactory Self)
        {
            return TObjectHelper.ClassName(Self);
        }
        
        [TMethodAttribute(4u)]
        public static bool ClassNameIs(CertExtensionFactory Self, [In()] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);
        }
        
        [TMethodAttribute(4u)]
        [return: TAliasTypeAttribute(typeof(ClassReference))]
        public static ClassReference ClassParent(CertExtensionFactory Self)
        {
            return TObjectHelper.ClassParent(Self);
        }
        
        [TMethodAttribute(4u)]
        public static System.Type ClassInfo(CertExtensionFactory Self)
        {
            return TObjectHelper.ClassInfo(Self);
        }
        
        [TMethodAttribute(4u)]
        public static bool InheritsFrom(CertExtensionFactory Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);
        }
        
        [TMethodAttribute(4u)]
        public static MemberInfo MethodAddress(CertExtensionFactory Self, [In()] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);
        }
        
        [TMethodAttribute(4u)]
        public static string MethodName(CertExtensionFactory Self, MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);
        }
        
        public object FieldAddress([In()] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);
        }
        
        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);
        }
        
        static TScCertExtension()
        {
            RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
        }
    }
}
