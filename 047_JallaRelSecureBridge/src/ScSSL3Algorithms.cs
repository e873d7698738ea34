/*
 * Implements SSL 3.0 key-handling primitives: a keyed hash for handshake verification and the
 * derivation of the master secret and per-direction record-protection state. TSsl3HandshakeMac
 * takes data through HashCore into a caller-supplied hash object, then HashFinal wraps that
 * running hash in the SSL3 two-pass pad construction. TSsl3CipherSuites uses TSsl3DeriveBytes
 * twice: once to turn a premaster secret into a 48-byte master secret, and once to expand the
 * master secret into MAC secrets, bulk keys and IVs. Those values then become an encryptor, a
 * decryptor and two record MAC objects inside a TCipherSuite.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge{
  /// <remarks>
  /// Delphi class name: TSsl3HandshakeMac
  /// </remarks>
  [TUnitName("JallaRel.SecureBridge.ScSSL3Algorithms")]
  public class TSsl3HandshakeMac : TKeyedHashAlgorithm {
    /// <summary>
    /// Hash object supplied by the caller and used for both passes of the MAC; it is stored as
    /// given, so its state is shared with whoever else holds it.
    /// </summary>
    internal THashAlgorithm FHashAlgorithm;
    /// <summary>
    /// Inner pad: 48 bytes for MD5, 40 for SHA-1, each set to 0x36 by the constructor.
    /// </summary>
    internal byte[] FPadding_36;
    /// <summary>
    /// Outer pad, sized like FPadding_36, with each byte set to 0x5C.
    /// </summary>
    internal byte[] FPadding_5C;
    /// <summary>
    /// The MAC output is the final hash of the outer pass, so its size is the wrapped hash's size.
    /// </summary>
    protected internal override int GetHashSize(){
      return FHashAlgorithm.HashSize;
    }
    
    /// <summary>
    /// Message bytes go straight into the running inner hash, and nothing is buffered here. The
    /// input array is also passed as the output buffer at the same offset, so no separate copy is
    /// made.
    /// </summary>
    protected internal override void HashCore([In] byte[] rgb, int ibStart, int cbSize){
      byte[] vArg2 = rgb;
      FHashAlgorithm.TransformBlock(rgb, ibStart, cbSize, 
        ref vArg2, ibStart);
    }
    
    /// <summary>
    /// Computes outer = H(key || pad_5C || inner), where inner = H(data || key || pad_36) and data
    /// is everything fed through HashCore since the last reset. The hash object is reinitialized
    /// between the passes, so the outer pass starts from an empty state.
    /// </summary>
    protected internal override byte[] HashFinal(){
      byte[] result;
      THashAlgorithm vArg1 = FHashAlgorithm;
      var vArg2 = FKeyValue;
      var vArg3 = 0;
      var vArg4 = FKeyValue;
      // The key is appended after the message data, not before it as in HMAC; this is the SSL3
      // handshake ordering.
      vArg1.TransformBlock(vArg2, vArg3, vArg4 != null ? vArg4.Length : 0, 
        ref FKeyValue, 0);
      THashAlgorithm vArg5 = FHashAlgorithm;
      byte[] vArg6 = FPadding_36;
      var vArg7 = 0;
      var vArg8 = FPadding_36;
      // Finishing with the inner pad closes the inner pass; Hash then yields the inner digest.
      vArg5.TransformFinalBlock(vArg6, vArg7, vArg8 != null ? vArg8.Length : 0);
      var acl1 = FHashAlgorithm;
      result = acl1.Hash;
      // Clears the inner pass so that the outer pass hashes only key, pad and inner digest.
      FHashAlgorithm.Initialize();
      THashAlgorithm vArg9 = FHashAlgorithm;
      var vArg10 = FKeyValue;
      var vArg11 = 0;
      var vArg12 = FKeyValue;
      vArg9.TransformBlock(vArg10, vArg11, vArg12 != null ? vArg12.Length : 0, 
        ref FKeyValue, 0);
      THashAlgorithm vArg13 = FHashAlgorithm;
      byte[] vArg14 = FPadding_5C;
      var vArg15 = 0;
      var vArg16 = FPadding_5C;
      vArg13.TransformBlock(vArg14, vArg15, vArg16 != null ? vArg16.Length : 0, 
        ref FPadding_5C, 0);
      // The inner digest is the last block of the outer pass; the Hash read after it is the value
      // returned.
      FHashAlgorithm.TransformFinalBlock(result, 0, result != null ? result.Length : 0);
      var acl2 = FHashAlgorithm;
      result = acl2.Hash;
      return result;
    }
    
    /// <summary>
    /// An empty or null key is rejected with an EScError before any state is built. The pad length
    /// depends on HashAlg, and any algorithm other than MD5 or SHA-1 fails the assertion and leaves
    /// vLen at 0, which gives empty pads.
    /// </summary>
    public TSsl3HandshakeMac(TScHashAlgorithm HashAlg, THashAlgorithm Hash, [In] byte[] rgbKey){
      if ((rgbKey != null ? rgbKey.Length : 0) == 0) {
        throw new EScError(Borland.Delphi.Units.System.LoadResourceString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SArgumentNull"));
      }
      int vTemp0;
      int vI;
      int vLast_I;
      int vLen;
      {
        if (HashAlg == TScHashAlgorithm.haMD5) {
          vLen = 48;
        } else if (HashAlg == TScHashAlgorithm.haSHA1) {
          vLen = 40;
        } else {
          vLen = 0;
          Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSL3Algorithms.pas", 
            301);
        }
      }
      {
        // Resizes FPadding_36 to vLen bytes, keeping any existing bytes up to that length; the
        // loop below then overwrites every byte.
        var vArg1 = FPadding_36;
        var vArg2 = vLen;
        if (vLen < 0)
          vArg2 = 0;
        byte[] cl1 = new byte[vArg2];
        byte[] vCopyFrom;
        int vCopyLen;
        vCopyFrom = vArg1;
        if ((vLen > 0) && (vCopyFrom != null)) {
          vCopyLen = vCopyFrom.Length;
          if (vCopyLen > vLen)
            vCopyLen = vLen;
          if (vCopyLen > 0) {
            Array.Copy(vCopyFrom, cl1, vCopyLen);
          }
        }
        FPadding_36 = cl1;
        // Same resize for the outer pad, so both pads always have equal length.
        var vArg3 = FPadding_5C;
        var vArg4 = vLen;
        if (vLen < 0)
          vArg4 = 0;
        byte[] cl2 = new byte[vArg4];
        byte[] vCopyFrom_2;
        int vCopyLen_2;
        vCopyFrom_2 = vArg3;
        if ((vLen > 0) && (vCopyFrom_2 != null)) {
          vCopyLen_2 = vCopyFrom_2.Length;
          if (vCopyLen_2 > vLen)
            vCopyLen_2 = vLen;
          if (vCopyLen_2 > 0) {
            Array.Copy(vCopyFrom_2, cl2, vCopyLen_2);
          }
        }
        FPadding_5C = cl2;
      }
      // Fills indices 0 through vLen-1. With vLen = 48 the bounds are 0 to 47, so vLast_I becomes
      // 48 and the loop stops after 48 writes; with vLen = 0 the guard skips the loop.
      vI = 0;
      vLast_I = vLen - 1;
      vTemp0 = vI;
      if (vLast_I >= vTemp0) {
        vLast_I = vLast_I + 1;
        do {
          FPadding_36[vI] = (byte) 54;
          FPadding_5C[vI] = (byte) 92;
          vI = vI + 1;
        } while (vI != vLast_I);
      }
      FHashAlgorithm = Hash;
      // FKeyValue is resized to the key length and the key is then block-copied over it, so the
      // stored key is exactly rgbKey's bytes.
      var vArg5 = FKeyValue;
      int vArg6;
      if (rgbKey != null)
        vArg6 = rgbKey.Length;
      else
        vArg6 = 0;
      int vArg7;
      vArg7 = vArg6;
      if (vArg6 < 0)
        vArg7 = 0;
      byte[] cl3 = new byte[vArg7];
      byte[] vCopyFrom_3;
      int vCopyLen_3;
      vCopyFrom_3 = vArg5;
      if ((vArg6 > 0) && (vCopyFrom_3 != null)) {
        vCopyLen_3 = vCopyFrom_3.Length;
        if (vCopyLen_3 > vArg6)
          vCopyLen_3 = vArg6;
        if (vCopyLen_3 > 0) {
          Array.Copy(vCopyFrom_3, cl3, vCopyLen_3);
        }
      }
      FKeyValue = cl3;
      Buffer.BlockCopy(rgbKey, 0, FKeyValue, 0, rgbKey != null ? rgbKey.Length : 0);
    }
    
    /// <summary>
    /// Resets the wrapped hash and the base-class State so a fresh MAC can start; HashFinal itself
    /// leaves the hash holding the outer pass.
    /// </summary>
    public override void Initialize(){
      FHashAlgorithm.Initialize();
      State = 0;
    }
  }


  /// <remarks>
  /// Delphi class name: TSsl3CipherSuites
  /// </remarks>
  [TUnitName("JallaRel.SecureBridge.ScSSL3Algorithms")]
  public partial class TSsl3CipherSuites {
    /// <summary>
    /// Builds the record-layer state for one connection end from the master secret and both hello
    /// randoms, which must be the same ones the peer uses. Definition supplies the sizes and
    /// algorithms, and Entity chooses which half of the key block this side writes with.
    /// </summary>
    [TMethod(4u)]
    public static TCipherSuite InitializeCipherSuite(ObjectInstance Self, [In] byte[] Master, [In] byte[] ClientRnd, 
      [In] byte[] ServerRnd, [In] TCipherDefinition Definition, [In] TConnectionEnd Entity){
      TCipherSuite result;
      // Bytes are drawn from one stream in a fixed order, and each GetBytes continues where the
      // previous call stopped. Changing the order or a size moves every later value.
      TSsl3DeriveBytes all1 = new TSsl3DeriveBytes(Master, ClientRnd, ServerRnd, false);
      TSymmetricAlgorithm vCryptAlg;
      TMD5CryptoServiceProvider vMD5;
      byte[] LocalMAC;
      byte[] RemoteMAC;
      byte[] LocalKey;
      byte[] RemoteKey;
      byte[] LocalIV;
      byte[] RemoteIV;
      try {
        LocalMAC = all1.GetBytes(Definition.HashSize);
        RemoteMAC = all1.GetBytes(Definition.HashSize);
        LocalKey = all1.GetBytes(Definition.BulkKeySize);
        RemoteKey = all1.GetBytes(Definition.BulkKeySize);
        LocalIV = all1.GetBytes(Definition.BulkIVSize);
        RemoteIV = all1.GetBytes(Definition.BulkIVSize);
      } finally {
        // The derivation object is released even if a GetBytes call fails.
        all1.Free();
      }
      // Export suites replace the short keys and IVs with MD5 outputs. The client write key
      // becomes MD5(key || client random || server random), and the server key uses MD5(key ||
      // server random || client random). The client IV is MD5(client random || server random) and
      // the server IV is MD5(server random || client random).
      if (Definition.Exportable) {
        vMD5 = new TMD5CryptoServiceProvider();
        try {
          vMD5.TransformBlock(LocalKey, 0, LocalKey != null ? LocalKey.Length : 0, ref LocalKey, 
            0);
          var vArg1 = ClientRnd;
          vMD5.TransformBlock(ClientRnd, 0, ClientRnd != null ? ClientRnd.Length : 0, ref vArg1, 
            0);
          vMD5.TransformFinalBlock(ServerRnd, 0, ServerRnd != null ? ServerRnd.Length : 0);
          // The derived key is resized to BulkExpandedSize bytes and then overwritten with the
          // first BulkExpandedSize bytes of the MD5 digest.
          var vArg2 = LocalKey;
          var vArg3 = Definition.BulkExpandedSize;
          if (Definition.BulkExpandedSize < 0)
            vArg3 = 0;
          byte[] cl1 = new byte[vArg3];
          byte[] vCopyFrom;
          int vCopyLen;
          vCopyFrom = vArg2;
          if ((Definition.BulkExpandedSize > 0) && (vCopyFrom != null)) {
            vCopyLen = vCopyFrom.Length;
            if (vCopyLen > Definition.BulkExpandedSize)
              vCopyLen = Definition.BulkExpandedSize;
            if (vCopyLen > 0) {
              Array.Copy(vCopyFrom, cl1, vCopyLen);
            }
          }
          LocalKey = cl1;
          Buffer.BlockCopy(vMD5.Hash, 0, LocalKey, 0, LocalKey != null ? LocalKey.Length : 0);
          // Resets MD5 so the server key digest does not include the previous inputs.
          vMD5.Initialize();
          vMD5.TransformBlock(RemoteKey, 0, RemoteKey != null ? RemoteKey.Length : 0, ref RemoteKey, 
            0);
          var vArg4 = ServerRnd;
          vMD5.TransformBlock(ServerRnd, 0, ServerRnd != null ? ServerRnd.Length : 0, ref vArg4, 
            0);
          vMD5.TransformFinalBlock(ClientRnd, 0, ClientRnd != null ? ClientRnd.Length : 0);
          var vArg5 = RemoteKey;
          var vArg6 = Definition.BulkExpandedSize;
          if (Definition.BulkExpandedSize < 0)
            vArg6 = 0;
          byte[] cl2 = new byte[vArg6];
          byte[] vCopyFrom_2;
          int vCopyLen_2;
          vCopyFrom_2 = vArg5;
          if ((Definition.BulkExpandedSize > 0) && (vCopyFrom_2 != null)) {
            vCopyLen_2 = vCopyFrom_2.Length;
            if (vCopyLen_2 > Definition.BulkExpandedSize)
              vCopyLen_2 = Definition.BulkExpandedSize;
            if (vCopyLen_2 > 0) {
              Array.Copy(vCopyFrom_2, cl2, vCopyLen_2);
            }
          }
          RemoteKey = cl2;
          Buffer.BlockCopy(vMD5.Hash, 0, RemoteKey, 0, RemoteKey != null ? RemoteKey.Length : 0);
          // IV digests contain only the randoms: the derived IV bytes are hashed but then
          // discarded in favour of these.
          vMD5.Initialize();
          var vArg7 = ClientRnd;
          vMD5.TransformBlock(ClientRnd, 0, ClientRnd != null ? ClientRnd.Length : 0, ref vArg7, 
            0);
          vMD5.TransformFinalBlock(ServerRnd, 0, ServerRnd != null ? ServerRnd.Length : 0);
          // The IV arrays are resized to BulkIVSize and filled from the front of the digest, the
          // same way as the keys.
          var vArg8 = LocalIV;
          var vArg9 = Definition.BulkIVSize;
          if (Definition.BulkIVSize < 0)
            vArg9 = 0;
          byte[] cl3 = new byte[vArg9];
          byte[] vCopyFrom_3;
          int vCopyLen_3;
          vCopyFrom_3 = vArg8;
          if ((Definition.BulkIVSize > 0) && (vCopyFrom_3 != null)) {
            vCopyLen_3 = vCopyFrom_3.Length;
            if (vCopyLen_3 > Definition.BulkIVSize)
              vCopyLen_3 = Definition.BulkIVSize;
            if (vCopyLen_3 > 0) {
              Array.Copy(vCopyFrom_3, cl3, vCopyLen_3);
            }
          }
          LocalIV = cl3;
          Buffer.BlockCopy(vMD5.Hash, 0, LocalIV, 0, LocalIV != null ? LocalIV.Length : 0);
          vMD5.Initialize();
          var vArg10 = ServerRnd;
          vMD5.TransformBlock(ServerRnd, 0, ServerRnd != null ? ServerRnd.Length : 0, ref vArg10, 
            0);
          vMD5.TransformFinalBlock(ClientRnd, 0, ClientRnd != null ? ClientRnd.Length : 0);
          var vArg11 = RemoteIV;
          var vArg12 = Definition.BulkIVSize;
          if (Definition.BulkIVSize < 0)
            vArg12 = 0;
          byte[] cl4 = new byte[vArg12];
          byte[] vCopyFrom_4;
          int vCopyLen_4;
          vCopyFrom_4 = vArg11;
          if ((Definition.BulkIVSize > 0) && (vCopyFrom_4 != null)) {
            vCopyLen_4 = vCopyFrom_4.Length;
            if (vCopyLen_4 > Definition.BulkIVSize)
              vCopyLen_4 = Definition.BulkIVSize;
            if (vCopyLen_4 > 0) {
              Array.Copy(vCopyFrom_4, cl4, vCopyLen_4);
            }
          }
          RemoteIV = cl4;
          Buffer.BlockCopy(vMD5.Hash, 0, RemoteIV, 0, RemoteIV != null ? RemoteIV.Length : 0);
        } finally {
          // MD5 is released whether or not an export step fails.
          vMD5.Free();
        }
      }
      // The key block lists the client values first. On the server side the local and remote
      // values are swapped so that each end writes with its own secrets.
      if (Entity == TConnectionEnd.ceServer) {
        byte[] vSwap = LocalMAC;
        LocalMAC = RemoteMAC;
        RemoteMAC = vSwap;
        vSwap = LocalKey;
        LocalKey = RemoteKey;
        RemoteKey = vSwap;
        vSwap = LocalIV;
        LocalIV = RemoteIV;
        RemoteIV = vSwap;
      }
      {
        // If anything fails while the cipher objects are created, the partly built suite is freed
        // and the exception is rethrown.
        result = new TCipherSuite();
        try {
          // CBC is set only when the suite has an IV; padding is disabled. The block size is taken
          // from BulkIVSize, so the IV length and the block size must match.
          vCryptAlg = Definition.BulkCipherAlgorithm.Create(null) as TSymmetricAlgorithm;
          try {
            if (Definition.BulkIVSize > 0)
              vCryptAlg.Mode = TCipherMode.cmCBC;
            vCryptAlg.Padding = TPaddingMode.pmNone;
            vCryptAlg.BlockSize = Definition.BulkIVSize;
            result.Encryptor = vCryptAlg.CreateEncryptor(LocalKey, LocalIV);
          } catch (Exception vException_1) {
            var vException = vException_1 is RuntimeWrappedException ? ((RuntimeWrappedException)vException_1).WrappedException : vException_1;
            Borland.Delphi.Units.System.LastException = vException;
            vCryptAlg.Free();
            throw;
          }
          // A second algorithm instance is created, so encryption and decryption use separate
          // objects keyed with this side's write and read secrets.
          vCryptAlg = Definition.BulkCipherAlgorithm.Create(null) as TSymmetricAlgorithm;
          try {
            if (Definition.BulkIVSize > 0)
              vCryptAlg.Mode = TCipherMode.cmCBC;
            vCryptAlg.Padding = TPaddingMode.pmNone;
            vCryptAlg.BlockSize = Definition.BulkIVSize;
            result.Decryptor = vCryptAlg.CreateDecryptor(RemoteKey, RemoteIV);
          } catch (Exception vException_2) {
            var vException = vException_2 is RuntimeWrappedException ? ((RuntimeWrappedException)vException_2).WrappedException : vException_2;
            Borland.Delphi.Units.System.LastException = vException;
            vCryptAlg.Free();
            throw;
          }
          // Outgoing records are MACed with LocalMAC and incoming records are checked with
          // RemoteMAC, matching the swap made for the server side.
          result.LocalHasher = new TSsl3RecordMAC(Definition.HashAlgorithmType, LocalMAC);
          result.RemoteHasher = new TSsl3RecordMAC(Definition.HashAlgorithmType, RemoteMAC);
          // The local secret arrays are zeroed once the cipher and MAC objects have been built
          // from them.
          ScDECUtil.ArrayClear(ref LocalMAC, 0, LocalMAC != null ? LocalMAC.Length : 0);
          ScDECUtil.ArrayClear(ref RemoteMAC, 0, RemoteMAC != null ? RemoteMAC.Length : 0);
          ScDECUtil.ArrayClear(ref LocalKey, 0, LocalKey != null ? LocalKey.Length : 0);
          ScDECUtil.ArrayClear(ref RemoteKey, 0, RemoteKey != null ? RemoteKey.Length : 0);
          ScDECUtil.ArrayClear(ref LocalIV, 0, LocalIV != null ? LocalIV.Length : 0);
          ScDECUtil.ArrayClear(ref RemoteIV, 0, RemoteIV != null ? RemoteIV.Length : 0);
        } catch (Exception vException_3) {
          var vException = vException_3 is RuntimeWrappedException ? ((RuntimeWrappedException)vException_3).WrappedException : vException_3;
          Borland.Delphi.Units.System.LastException = vException;
          result.Free();
          throw;
        }
      }
      return result;
    }
    
    /// <summary>
    /// Returns 48 bytes derived from the premaster secret and the client and server randoms. The
    /// randoms must be in the same order as on the peer, or the two sides will derive different
    /// secrets.
    /// </summary>
    [TMethod(4u)]
    public static byte[] GenerateMasterSecret(ObjectInstance Self, [In] byte[] Premaster, [In] byte[] ClientRandom, 
      [In] byte[] ServerRandom){
      byte[] result;
      // The final constructor argument is true here and false in InitializeCipherSuite, which
      // selects a different derivation in TSsl3DeriveBytes.
      TSsl3DeriveBytes aco1 = new TSsl3DeriveBytes(Premaster, ClientRandom, ServerRandom, true);
      try {
        result = aco1.GetBytes(48);
      } finally {
        // Released even if GetBytes throws.
        aco1.Free();
      }
      return result;
    }
    
    /// <summary>
    /// This member and those below forward to TObjectHelper, passing either this instance or the
    /// Self argument.
    /// </summary>
    public void Free(){
      TObjectHelper.Free(this);
    }
    
    [return: TAliasType(typeof(ClassReference))]
    public ClassReference ClassType(){
      return TObjectHelper.ClassType(this);
    }
    
    [TMethod(4u)]
    public static string ClassName(ObjectInstance Self){
      return TObjectHelper.ClassName(Self);
    }
    
    [TMethod(4u)]
    public static bool ClassNameIs(ObjectInstance Self, [In] string Name){
      return TObjectHelper.ClassNameIs(Self, Name);
    }
    
    [TMethod(4u)]
    [return: TAliasType(typeof(ClassReference))]
    public static ClassReference ClassParent(ObjectInstance Self){
      return TObjectHelper.ClassParent(Self);
    }
    
    [TMethod(4u)]
    public static Type ClassInfo(ObjectInstance Self){
      return TObjectHelper.ClassInfo(Self);
    }
    
    [TMethod(4u)]
    public static bool InheritsFrom(ObjectInstance Self, ClassReference AClass){
      return TObjectHelper.InheritsFrom(Self, AClass);
    }
    
    [TMethod(4u)]
    public static MemberInfo MethodAddress(ObjectInstance Self, [In] string AName){
      return TObjectHelper.MethodAddress(Self, AName);
    }
    
    [TMethod(4u)]
    public static string MethodName(ObjectInstance Self, MemberInfo ACode){
      return TObjectHelper.MethodName(Self, ACode);
    }
    
    public object FieldAddress([In] string AName){
      return TObjectHelper.FieldAddress(this, AName);
    }
    
    public void Dispatch(ref object Message){
      TObjectHelper.Dispatch(this, ref Message);
    }
    
    public TSsl3CipherSuites(){
    }
  }
}
