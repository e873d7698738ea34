/*
 * Wraps one X.509 certificate held as a CryptoAPI certificate context. It loads the certificate
 * from PEM text or encoded bytes, exposes its fields, and hands signing, verification, encryption
 * and hashing to ScBridge.BaseStorage. SetCertContext is where a context is installed: it frees
 * the previous context and every cached derived object, then copies the CERT_CONTEXT and CERT_INFO
 * structures that the getters read. Getters call CheckAvailable first. CheckAvailable sets Ready
 * to true, so a certificate owned by a list is loaded from that list's storage on first use. The
 * CertName, CertificateList and Ready setters keep the list, the name and the storage link in
 * step.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScBridge")]
public partial class TScCertificate : MarshalByRefObject, IDisposable, IPersistent
{
[ComVisible(false)]
[CLSCompliant(false)]
public partial class CertificateClass : ClassReference
{
/// <summary>
/// Class reference for TScCertificate; it records the instance type handle so class-level helpers
/// such as ClassName and InheritsFrom can resolve the concrete type.
/// </summary>
public CertificateClass() 
{
FInstanceTypeHandle = typeof(TScCertificate).TypeHandle;
}
static CertificateClass()
{
// Creates the shared CertificateClassRef singleton, which Assign uses to test whether a source is
// a certificate.
CertificateClassRef = new CertificateClass();
RuntimeHelpers.RunClassConstructor(typeof(TScCertificate).TypeHandle);
}
/// <summary>
/// Factory used through the class reference; the new certificate is bound to the given list but
/// holds no context yet, so Ready is false.
/// </summary>
public virtual System.Object CreateInstance(TScCertificateList ACertificateList)
{
System.Object Instance = new TScCertificate(ACertificateList);
return Instance;
}
}
[TMethod(0x04)]

internal static System.String GetCertString(TScCertificate.CertificateClass Self, [In()] System.String Cert, [In()] System.String Delimiter)
{
Int32 Beg;
Int32 End;
System.String Result = (string)("");
System.String Header = "-----BEGIN " + Delimiter + "-----";
Beg = Borland.Delphi.Units.System.Pos(Header, Cert);
if(Beg != 0)
{
// The END marker is searched from the BEGIN position, so an END that appears earlier in the text
// is ignored.
End = StrUtils.PosEx("-----END " + Delimiter + "-----", Cert, Beg);
if(End != 0)
{
Beg = (int)(Beg + Header.Length);
// When End equals Beg the body is empty and the result is "", not an exception.
Result = SysUtils.Trim((End > Beg) ? Cert.Substring(Beg - 1, End - Beg) : "");
}
}
return Result;
}
#pragma warning disable 109
/// <summary>
/// The list is told about the rename while FCertName still holds the old name, and only then is the
/// field updated. Setting the same name does nothing.
/// </summary>
internal void SetCertName([In()] System.String Value)
{
if(!System.String.Equals(FCertName,Value))
{
if(CertificateList != null)
CertificateList.RenameCertificate(this, Value);
FCertName = (string)(Value);
}
}
#pragma warning restore 109

#pragma warning disable 109
internal void SetCertList(TScCertificateList Value)
{
// Detaching clears only the Objects slot at this certificate's index in the old list's string
// list, not the entry itself.
if(!System.Object.Equals((object)FCertificateList,(object)Value))
{
if(FCertificateList != null)
{
Int32 Index;
Index = FCertificateList.IndexOf(this);
if(Index > -1)
((TStrings)FCertificateList.FList).set_Objects(Index, null);
}
// The field is cleared before Value.Add is called, so passing null leaves the certificate detached
// from any list.
FCertificateList = null;
if(Value != null)
Value.Add(this);
}
}
#pragma warning restore 109

internal void SetReady([In()] System.Boolean Value)
{
if(FReady != Value)
{
// Becoming ready means loading from the owning list's storage, which fails with an error when
// there is no list. This method never sets FReady to true itself; it stays false unless the
// storage load changes it.
if(Value)
{
if(CertificateList == null)
throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SCertNotReady")+" - "+Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNotStorage"));
CertificateList.Storage.Load(this);
}
else
FReady = false;
}
}

internal System.String GetIssuer()
{
System.String Result;
CheckAvailable();
// Issuer is formatted from the native context on every access and is not cached, unlike
// IssuerName.
Result = System.Convert.ToString(ScBridge.BaseStorage.GetIssuer(FPCertContext));
return Result;
}

internal System.String GetSubject()
{
System.String Result;
CheckAvailable();
Result = System.Convert.ToString(ScBridge.BaseStorage.GetSubject(FPCertContext));
return Result;
}

internal TScDistinguishedName GetIssuerName()
{
TScDistinguishedName Result;
CheckAvailable();
if(FIssuerRDN == null)
FIssuerRDN = new TScDistinguishedName(FCertInfo.Issuer.pbData, (int)(FCertInfo.Issuer.cbData));
Result = FIssuerRDN;
return Result;
}

internal TScDistinguishedName GetSubjectName()
{
TScDistinguishedName Result;
CheckAvailable();
if(FSubjectRDN == null)
FSubjectRDN = new TScDistinguishedName(FCertInfo.Subject.pbData, (int)(FCertInfo.Subject.cbData));
Result = FSubjectRDN;
return Result;
}

internal TDateTime GetNotAfter()
{
TDateTime Result;
_SYSTEMTIME St;
_SYSTEMTIME Lst;
_TIME_ZONE_INFORMATION Tzi;
CheckAvailable();
SysUtils.Win32Check((bool)Windows.FileTimeToSystemTime(ref FCertInfo.NotAfter, out St));
// Status 1 from GetTimeZoneInformation is TIME_ZONE_ID_STANDARD. When the machine is currently on
// standard time, the daylight bias is replaced with the standard bias, so the conversion applies
// the standard offset whatever season the certificate date falls in.
if((uint)Windows.GetTimeZoneInformation(out Tzi) == 1)
Tzi.DaylightBias = Tzi.StandardBias;
SysUtils.Win32Check((bool)Windows.SystemTimeToTzSpecificLocalTime(ref Tzi, ref St, out Lst));
// The UTC FILETIME from the certificate is returned as local time.
Result = SysUtils.SystemTimeToDateTime(Lst);
return Result;
}

internal TDateTime GetNotBefore()
{
TDateTime Result;
_SYSTEMTIME St;
_SYSTEMTIME Lst;
_TIME_ZONE_INFORMATION Tzi;
CheckAvailable();
SysUtils.Win32Check((bool)Windows.FileTimeToSystemTime(ref FCertInfo.NotBefore, out St));
// Same standard-time adjustment as GetNotAfter, applied to the start of the validity period.
if((uint)Windows.GetTimeZoneInformation(out Tzi) == 1)
Tzi.DaylightBias = Tzi.StandardBias;
SysUtils.Win32Check((bool)Windows.SystemTimeToTzSpecificLocalTime(ref Tzi, ref St, out Lst));
Result = SysUtils.SystemTimeToDateTime(Lst);
return Result;
}

internal System.String GetSerialNumber()
{
System.String Result;
System.Byte[] b = default(System.Byte[]);
RBigInteger n = default(RBigInteger);
n.__Initialize__();
CheckAvailable();
// CryptoAPI stores the serial number least-significant byte first, so the blob is copied out and
// reversed before the big integer is built from it.
Int32 Size = (int)FCertInfo.SerialNumber.cbData;
System.Byte[] Bytes_ = new System.Byte[Size < 0 ? 0 : Size];
if((Size > 0) & (b != null))
System.Array.Copy((System.Array)b, (System.Array)Bytes_, (b.Length < Size ? b.Length : Size));
b = Bytes_;
if(Size > 0)
{
Marshal.Copy(FCertInfo.SerialNumber.pbData, b, 0, Size);
ScDECUtil.ArrayReverse(ref b, 0, ((b == null) ? 0 : (System.Int32)(b.Length)));
}
// With an empty serial blob, the big integer is built from an empty array.
TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref n, b);
Result = System.Convert.ToString(TBigInteger.ToString(TBigInteger.BigIntegerFactory.ReadOnlyMode, n));
return Result;
}

internal TScOid GetSignatureAlgorithm()
{
TScOid Result;
CheckAvailable();
if(FSignatureAlgorithm == null)
FSignatureAlgorithm = new TScOid(Marshal.PtrToStringAnsi(FCertInfo.SignatureAlgorithm.pszObjId));
Result = FSignatureAlgorithm;
return Result;
}

internal System.Int32 GetVersion()
{
System.Int32 Result;
CheckAvailable();
// CERT_INFO stores the version zero-based, so a stored 2 is reported as version 3.
Result = (System.Int32)(((System.Int32)FCertInfo.dwVersion)+1);
return Result;
}

internal TScExtensionsList GetExtensions()
{
TScExtensionsList Result;
CheckAvailable();
// The extension list is built once from CERT_INFO and cached until the context is replaced.
if(FExtensions == null)
FExtensions = ScBridge.BaseStorage.GetExtensions(FCertInfo);
Result = FExtensions;
return Result;
}

internal TScKey GetKey()
{
TScKey Result;
System.Byte[] Data = default(System.Byte[]);
CheckAvailable();
// A cached key that is no longer ready, for example after a failed KeyChanged, is freed so that it
// is rebuilt from the context below.
if((FKey != null) && (!FKey.Ready))
{
object tmpObject = (object)(FKey);
SysUtils.FreeAndNil(ref tmpObject);
FKey = tmpObject as TScKey;
}
if(FKey == null)
{
Data = ScBridge.BaseStorage.GetCertKey(FPCertContext);
FKey = new TScKey(null);
// Registering this certificate as a client of the key links the two.
FKey.RegisterClient((object)this);
FKey.LoadFromBytes(Data, TScSavingFormat.sfCryptoAPI);
}
Result = FKey;
return Result;
}

/// <summary>
/// Releases the native context and frees each object derived from it. These caches point into or
/// were built from that context, so leaving them would show data from the old certificate.
/// </summary>
internal void FreeCertContext()
{
if(FPCertContext != IntPtr.Zero)
ScBridge.BaseStorage.FreeCertContext(ref FPCertContext);
object tmpObject = (object)(FIssuerRDN);
SysUtils.FreeAndNil(ref tmpObject);
FIssuerRDN = tmpObject as TScDistinguishedName;
object tmpObject1 = (object)(FSubjectRDN);
SysUtils.FreeAndNil(ref tmpObject1);
FSubjectRDN = tmpObject1 as TScDistinguishedName;
object tmpObject2 = (object)(FExtensions);
SysUtils.FreeAndNil(ref tmpObject2);
FExtensions = tmpObject2 as TScExtensionsList;
object tmpObject3 = (object)(FSignatureAlgorithm);
SysUtils.FreeAndNil(ref tmpObject3);
FSignatureAlgorithm = tmpObject3 as TScOid;
object tmpObject4 = (object)(FKey);
SysUtils.FreeAndNil(ref tmpObject4);
FKey = tmpObject4 as TScKey;
}
#pragma warning disable 109
[TMethod(0x04)]
protected internal static System.String GetType(CertificateClass Self)
{
// Type tag returned for this class.
System.String Result = (string)"crt";
return Result;
}
#pragma warning restore 109
protected internal System.Byte[] SaveToBytes()
{
// Both checks are needed: Ready can be true from a copied flag while the context pointer is zero.
if(!Ready)
throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SCertNotReady"));
if(FPCertContext == IntPtr.Zero)
throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNonCertificate"));
System.Byte[] Bytes_ = default(System.Byte[]);
System.Byte[] b = Bytes_;
CERT_CONTEXT CertContext = FCertContext;
Int32 Size = (int)CertContext.cbCertEncoded;
System.Byte[] Bytes = new System.Byte[Size < 0 ? 0 : Size];
if((Size > 0) & (b != null))
System.Array.Copy((System.Array)b, (System.Array)Bytes, (b.Length < Size ? b.Length : Size));
b = Bytes;
// Copies exactly cbCertEncoded bytes out of native memory, so the result is the certificate's
// encoded form with no PEM wrapping.
Marshal.Copy(CertContext.pbCertEncoded, b, 0, ((b == null) ? 0 : (System.Int32)(b.Length)));
Bytes_ = b;
return Bytes_;
}
protected internal void LoadFromBytes([In()] System.Byte[] Data)
{
LoadFromBytes(Data, 0, ((Data == null) ? 0 : (System.Int32)(Data.Length)));
}
protected internal void LoadFromBytes([In()] System.Byte[] Data, Int32 Offset, Int32 Count)
{
IntPtr PData = default(IntPtr);
// Clearing Ready first means a failed load leaves the certificate not ready instead of keeping
// stale state.
Ready = false;
// Offset plus Count must fit in Data; a null Data counts as length 0.
if((Data != null ? Data.Length : 0) < Offset + Count)
throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SBufferEnoughData"));
System.String Text = System.Text.Encoding.ASCII.GetString(Data, (int)Offset, (int)Count);
// The data is tried as PEM text, first with the CERTIFICATE delimiter and then with X509
// CERTIFICATE. When neither is found, the original bytes are passed on unchanged as an encoded
// certificate.
System.String TextStr = GetCertString(Borland.Delphi.Units.System.GetMetaFromObject(this) as CertificateClass, Text, "CERTIFICATE");
if(System.String.Equals(TextStr,"")) TextStr = GetCertString(Borland.Delphi.Units.System.GetMetaFromObject(this) as CertificateClass, Text, "X509 CERTIFICATE");
if(!System.String.Equals(TextStr,""))
{
// The decoded bytes replace the input range, so Offset and Count are reset to cover the whole
// decoded array.
Data = TBase64.Decode(TBase64.Base64Factory.Mime, System.Text.Encoding.ASCII.GetBytes(TextStr));
Offset = 0;
Count = ((Data == null) ? 0 : (System.Int32)(Data.Length));
}
PData = ScBridge.BaseStorage.CreateCertContext(Data, Offset, Count);
SetCertContext(PData);
}

protected internal System.Byte[] GetRawCertData()
{
System.Byte[] Result;
CheckAvailable();
Result = SaveToBytes();
return Result;
}

/// <summary>
/// Installs a new native context and takes over freeing it. A zero pointer throws, but only after
/// the old context has already been freed.
/// </summary>
protected internal void SetCertContext(IntPtr PCertContext)
{
Ready = false;
FreeCertContext();
FPCertContext = PCertContext;
if(PCertContext != IntPtr.Zero)
{
// Both structures are copied into managed fields. The pointers inside them still refer to memory
// owned by FPCertContext, which is why FreeCertContext also drops every cached object.
FCertContext = (CERT_CONTEXT)Marshal.PtrToStructure(FPCertContext, typeof(CERT_CONTEXT));
FCertInfo = (CERT_INFO)Marshal.PtrToStructure(FCertContext.pCertInfo, typeof(CERT_INFO));
FReady = true;
}
else
throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SWrongCertContext"));
}

protected internal IntPtr GetCertContext()
{
IntPtr Result;
Result = FPCertContext;
return Result;
}

protected internal virtual void CheckAvailable()
{
// Setting Ready to true triggers SetReady, which loads from storage when the certificate is not
// yet ready. The check then catches the case where the load left it unready.
Ready = true;
if(!Ready)
throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SCertNotReady"));
}

/// <summary>
/// Runs when the associated key changes, and attaches that key's private part to the native
/// context.
/// </summary>
protected internal void KeyChanged()
{
if(FKey != null)
{
try
{
// Only a private key can be attached; a public-only key raises an error.
if(!FKey.IsPrivate)
throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SCertKeyCannotBeChanged"));
ScBridge.BaseStorage.AssociateWithPrivateKey(FPCertContext, FKey.SaveToBytes(TScSavingFormat.sfCryptoAPI));
}
catch (Exception Ex)
{
object E = (Ex is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)Ex).WrappedException : Ex);
Borland.Delphi.Units.System.LastException = E;
// On any failure the key is marked not ready before rethrowing, so the next GetKey discards it and
// reloads the key from the context.
FKey.Ready = false;
throw;
}
}
}
public TScCertificate(TScCertificateList ACertificateList)
{
TPersistentHelper.Create(this);
FReady = false;
FCertificateList = ACertificateList;
}
public virtual void Dispose()
{
if(!Disposed_)
{
// The context is freed before detaching from the list. Disposed_ makes repeated calls do nothing.
FreeCertContext();
CertificateList = null;
Disposed_ = true;
}
}

public virtual void Assign(System.MarshalByRefObject Source)
{
if(ScUtils.IsClass(Source, TScCertificate.CertificateClass.CertificateClassRef))
{
Ready = false;
// The source context is duplicated rather than shared, so each certificate frees its own
// reference.
IntPtr PDupCertContext = ScBridge.BaseStorage.DuplicateCertContext(((Source as TScCertificate)).FPCertContext);
SetCertContext(PDupCertContext);
// Ready is copied from the source after SetCertContext has set it to true.
FReady = ((Source as TScCertificate)).FReady;
// A certificate that belongs to a list and has a name is written back to storage after the
// assignment.
if(CertificateList != null && !System.String.IsNullOrEmpty(CertName))
CertificateList.Storage.Save(this);
}
else
TPersistentHelper.Assign(this, Source);
}

public void ImportFrom([In()] System.String FileName)
{
TFileStream F;
F = new TFileStream(FileName, (System.UInt16)0);
try
{
ImportFrom(F);
}
finally
{
F.Free();
}
}

public void ImportFrom(TStream Stream)
{
System.Byte[] Bytes = default(System.Byte[]);
System.Byte[] b = Bytes;
Int32 Size = (int)Stream.Size;
System.Byte[] Bytes_ = new System.Byte[Size < 0 ? 0 : Size];
if((Size > 0) & (b != null))
System.Array.Copy((System.Array)b, (System.Array)Bytes_, (b.Length < Size ? b.Length : Size));
b = Bytes_;
// Reads as many bytes as the stream reports in Size and then loads them as PEM or encoded data.
Stream.Read(ref b, (int)Stream.Size);
Bytes = b;
LoadFromBytes(Bytes);
// As in Assign, a named certificate in a list is saved to storage after import.
if(CertificateList != null && !System.String.IsNullOrEmpty(CertName))
CertificateList.Storage.Save(this);
}

public void ExportTo([In()] System.String FileName, [In()] TScCertificateFormat CertFormat)
{
TFileStream F;
F = new TFileStream(FileName, (System.UInt16)65535);
try
{
ExportTo(F, CertFormat);
}
finally
{
F.Free();
}
}

public void ExportTo(TStream Stream, [In()] TScCertificateFormat CertFormat)
{
System.Byte[] Bytes = SaveToBytes();
// PEM output writes the header line, then the base64 text broken into 64-character lines, then the
// footer line. Any other format writes the raw encoded bytes.
if(CertFormat == TScCertificateFormat.cfPEM)
{
TStreamUtils.WriteLine(TStreamUtils.StreamUtilsFactory.PemIndent, Stream, Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:certheader"));
System.String Text = System.Text.Encoding.ASCII.GetString(TBase64.Encode(TBase64.Base64Factory.Mime, Bytes));
ScBridge.WriteBlockInPEMStyle(Stream, Text, 64, false);
TStreamUtils.WriteLine(TStreamUtils.StreamUtilsFactory.PemIndent, Stream, Borland.Delphi.Units.System.LoadResourceString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:certfooter"));
}
else
Stream.WriteBuffer(Bytes, ((Bytes == null) ? 0 : (System.Int32)(Bytes.Length)));
}

public System.Byte[] Sign([In()] System.Byte[] Data, [In()] [DefaultParameterValue(TScSignAlgorithm.saSHA1)] TScSignAlgorithm AlgId)
{
System.Byte[] Result;
CheckAvailable();
// Signing works on the context pointer; SHA-1 is the default algorithm.
Result = ScBridge.BaseStorage.Sign(FPCertContext, Data, AlgId);
return Result;
}

public System.Boolean VerifySign([In()] System.Byte[] Data, [In()] System.Byte[] Sign, [In()] [DefaultParameterValue(TScSignAlgorithm.saSHA1)] TScSignAlgorithm AlgId)
{
System.Boolean Result;
CheckAvailable();
// Verification is passed the copied CERT_CONTEXT structure rather than the pointer.
Result = System.Convert.ToBoolean(ScBridge.BaseStorage.VerifySign(FCertContext, Data, Sign, AlgId));
return Result;
}

public System.Byte[] Encrypt([In()] System.Byte[] buf)
{
System.Byte[] Result = default(System.Byte[]);
CheckAvailable();
System.Byte[] Value = ScBridge.BaseStorage.Encrypt(FCertContext, buf);
Result = ((System.Object)Value as System.Byte[]);
return Result;
}

public System.Byte[] Decrypt([In()] System.Byte[] buf)
{
System.Byte[] Result = default(System.Byte[]);
CheckAvailable();
System.Byte[] Value = ScBridge.BaseStorage.Decrypt(FPCertContext, buf);
Result = ((System.Object)Value as System.Byte[]);
return Result;
}

public System.Boolean Equals(TScCertificate Certificate)
{
System.Boolean Result;
CheckAvailable();
// Both certificates must be available, so either one may be loaded from its storage before the
// comparison.
Certificate.CheckAvailable();
Result = System.Convert.ToBoolean(ScBridge.BaseStorage.Equals(FCertContext, (Certificate).FCertContext));
return Result;
}

public void GetFingerprint([In()] TScHashAlgorithm HashAlg, out System.Byte[] Fingerprint)
{
CheckAvailable();
// The hash of the certificate is computed by the storage layer with the chosen algorithm.
Fingerprint = ScBridge.BaseStorage.GetCertHash(FPCertContext, HashAlg);
}

public void GetFingerprint([In()] TScHashAlgorithm HashAlg, out System.String Fingerprint)
{
System.Byte[] Bytes;
GetFingerprint(HashAlg, out Bytes);
// The text form is the hash bytes in hex, joined with a colon separator.
Fingerprint = ScUtils.BytesToHexStr(Bytes, ":");
}
/// <summary>
/// Each certificate property below calls its getter on every read. Only names, extensions, the
/// signature algorithm and the key are cached.
/// </summary>
[Browsable(false)]
public TScKey Key
{
get
{
TScKey Result;
Result = GetKey();
return Result;
}
}
[Browsable(false)]
public System.String Issuer
{
get
{
System.String Result;
Result = GetIssuer();
return Result;
}
}
[Browsable(false)]
public TScDistinguishedName IssuerName
{
get
{
TScDistinguishedName Result;
Result = GetIssuerName();
return Result;
}
}
[Browsable(false)]
public System.String Subject
{
get
{
System.String Result;
Result = GetSubject();
return Result;
}
}
[Browsable(false)]
public TScDistinguishedName SubjectName
{
get
{
TScDistinguishedName Result;
Result = GetSubjectName();
return Result;
}
}
[Browsable(false)]
public TDateTime NotAfter
{
get
{
TDateTime Result;
Result = GetNotAfter();
return Result;
}
}
[Browsable(false)]
public TDateTime NotBefore
{
get
{
TDateTime Result;
Result = GetNotBefore();
return Result;
}
}
[Browsable(false)]
public System.String SerialNumber
{
get
{
System.String Result;
Result = GetSerialNumber();
return Result;
}
}
[Browsable(false)]
public TScOid SignatureAlgorithm
{
get
{
TScOid Result;
Result = GetSignatureAlgorithm();
return Result;
}
}
[Browsable(false)]
public Int32 Version
{
get
{
Int32 Result;
Result = GetVersion();
return Result;
}
}
[Browsable(false)]
public TScExtensionsList Extensions
{
get
{
TScExtensionsList Result;
Result = GetExtensions();
return Result;
}
}

#pragma warning disable 109
/// <summary>
/// Reading Ready returns the flag as is; writing it goes through SetReady and may load from
/// storage.
/// </summary>
[Browsable(false)]
public System.Boolean Ready
{
get
{
System.Boolean Result;
Result = FReady;
return Result;
}
[param: In()] set
{
SetReady(value);
}
}
#pragma warning restore 109
#pragma warning disable 109
[Browsable(false)]
public System.String CertName
{
get
{
System.String Result;
Result = FCertName;
return Result;
}
[param: In()] set
{
SetCertName(value);
}
}
#pragma warning restore 109
#pragma warning disable 109
[Browsable(false)]
public TScCertificateList CertificateList
{
get
{
TScCertificateList Result;
Result = FCertificateList;
return Result;
}
set
{
SetCertList(value);
}
}
#pragma warning restore 109

/// <summary>
/// The IPersistent and object-helper members below forward to TPersistentHelper and TObjectHelper
/// without adding logic.
/// </summary>
protected internal virtual void AssignTo(System.MarshalByRefObject Dest)
{
TPersistentHelper.AssignTo(this, Dest);
}
void IPersistent.AssignTo(System.MarshalByRefObject Dest)
{
this.AssignTo(Dest);
}
protected internal virtual void DefineProperties(TFiler Filer)
{
TPersistentHelper.DefineProperties(this, Filer);
}
void IPersistent.DefineProperties(TFiler Filer)
{
this.DefineProperties(Filer);
}
protected internal virtual System.MarshalByRefObject GetOwner()
{
System.MarshalByRefObject Result = TPersistentHelper.GetOwner(this);
return Result;
}
System.MarshalByRefObject IPersistent.GetOwner()
{
return this.GetOwner();
}
public virtual System.String GetNamePath()
{
System.String Result;
Result = TPersistentHelper.GetNamePath(this);
return Result;
}

public virtual IDesignerNotify GetRootDesigner()
{
IDesignerNotify Result;
Result = TPersistentHelper.GetRootDesigner(this);
return Result;
}

public void Free()
{
TObjectHelper.Free(this);
}
[return: Borland.Delphi.TAliasType(typeof(ClassReference))]
public ClassReference ClassType()
{
return TObjectHelper.ClassType(this);
}
[TMethod(0x04)]
public static System.String ClassName(TScCertificate.CertificateClass Self)
{
return TObjectHelper.ClassName(Self);
}
[TMethod(0x04)]
public static System.Boolean ClassNameIs(TScCertificate.CertificateClass Self, [In()] System.String Name)
{
return TObjectHelper.ClassNameIs(Self, Name);
}
[TMethod(0x04)]
[return: Borland.Delphi.TAliasType(typeof(ClassReference))]
public static ClassReference ClassParent(TScCertificate.CertificateClass Self)
{
return TObjectHelper.ClassParent(Self);
}
[TMethod(0x04)]
public static System.Type ClassInfo(TScCertificate.CertificateClass Self)
{
return TObjectHelper.ClassInfo(Self);
}
[TMethod(0x04)]
public static System.Boolean InheritsFrom(TScCertificate.CertificateClass Self, ClassReference AClass)
{
return TObjectHelper.InheritsFrom(Self, AClass);
}
[TMethod(0x04)]
public static MemberInfo MethodAddress(TScCertificate.CertificateClass Self, [In()] System.String AName)
{
return TObjectHelper.MethodAddress(Self, AName);
}
[TMethod(0x04)]
public static System.String MethodName(TScCertificate.CertificateClass Self, MemberInfo ACode)
{
return TObjectHelper.MethodName(Self, ACode);
}
public System.Object FieldAddress([In()] System.String AName)
{
return TObjectHelper.FieldAddress(this, AName);
}
public void Dispatch(ref object Message)
{
TObjectHelper.Dispatch(this, ref Message);
}
/// <summary>
/// Runs the ScBridge static constructor first, since nearly every operation here goes through
/// ScBridge.BaseStorage.
/// </summary>
static TScCertificate()
{
RuntimeHelpers.RunClassConstructor(typeof(ScBridge).TypeHandle);
}
}
}
