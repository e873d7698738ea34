/*
 * Maps the library's algorithm enums to cipher and hash objects, key and block sizes, and protocol
 * names, and maps names back to enums. CreateCipher has two overloads. The one without an IV
 * builds Triple DES or Blowfish in ECB mode for SSH1 and in CBC mode otherwise. The IV overload
 * adds AES-128 and CAST-128 for protocols other than SSH1 and sends SSH1 requests to the overload
 * without an IV. GetKeySize and GetBlockSize give the byte sizes a caller needs when preparing Key
 * and IV. The name conversions come in pairs that read the same resource strings or literals, so
 * each pair round-trips, and any value or name outside a method's table raises EScError.
 */
using System;

namespace JallaRel.SecureBridge
{
    [Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScAlgorithmSupport")]
    public partial class CipherFactory
    {
        [Borland.Delphi.TMethodAttribute(4u)]
        public static TSymmetricAlgorithm CreateCipher(CipherFactory.CipherFactoryActivator Self, SSHProtocol Protocol, TScSymmetricAlgorithm Algorithm, [System.Runtime.InteropServices.In] byte[] Key)
        {
            TSymmetricAlgorithm cipher;
            // On the SSH1 path every cipher runs in ECB mode and gets no IV, and only Triple DES
            // and Blowfish are accepted.
            if (Protocol == SSHProtocol.SSH1)
            {
                switch (Algorithm)
                {
                    case TScSymmetricAlgorithm.saTripleDES:
                        cipher = new TTripleDESCryptoServiceProvider(null);
                        // Key is assigned before Mode in each branch. GetKeySize reports 24 bytes
                        // for Triple DES and 16 for Blowfish.
                        cipher.Key = Key;
                        cipher.Mode = TCipherMode.cmECB;
                        break;
                    case TScSymmetricAlgorithm.saBlowfish:
                        cipher = new TBlowfish(null);
                        cipher.Key = Key;
                        cipher.Mode = TCipherMode.cmECB;
                        break;
                    // AES-128 and CAST-128 are rejected here, although the IV overload accepts
                    // them for other protocols.
                    default:
                        EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                        string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmI");
                        object[] args = new object[1];
                        args[0] = (int)Algorithm;
                        throw EScError.CreateFmt(errorCode, message, args);
                }
            }
            else
            {
                // Any protocol other than SSH1 gets CBC mode, but this overload sets no IV on the
                // cipher.
                switch (Algorithm)
                {
                    case TScSymmetricAlgorithm.saTripleDES:
                        cipher = new TTripleDESCryptoServiceProvider(null);
                        cipher.Key = Key;
                        cipher.Mode = TCipherMode.cmCBC;
                        break;
                    case TScSymmetricAlgorithm.saBlowfish:
                        cipher = new TBlowfish(null);
                        cipher.Key = Key;
                        cipher.Mode = TCipherMode.cmCBC;
                        break;
                    default:
                        EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                        string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmI");
                        object[] args = new object[1];
                        args[0] = (int)Algorithm;
                        throw EScError.CreateFmt(errorCode, message, args);
                }
            }
            return cipher;
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static TSymmetricAlgorithm CreateCipher(CipherFactory.CipherFactoryActivator Self, SSHProtocol Protocol, TScSymmetricAlgorithm Algorithm, [System.Runtime.InteropServices.In] byte[] Key, [System.Runtime.InteropServices.In] byte[] IV)
        {
            TSymmetricAlgorithm cipher;
            if (Protocol == SSHProtocol.SSH1)
            {
                // For SSH1 the IV argument is not used, and the call returns an ECB cipher from
                // the overload above. As a result, AES-128 or CAST-128 with SSH1 raises the
                // unknown-algorithm error.
                cipher = CreateCipher(Self, Protocol, Algorithm, Key);
            }
            else
            {
                // The switch only picks the object. Key, IV and CBC mode are applied once after
                // it, so a new case needs only its constructor line.
                switch (Algorithm)
                {
                    case TScSymmetricAlgorithm.saTripleDES:
                        cipher = new TTripleDESCryptoServiceProvider(null);
                        break;
                    case TScSymmetricAlgorithm.saBlowfish:
                        cipher = new TBlowfish(null);
                        break;
                    case TScSymmetricAlgorithm.saAES128:
                        cipher = new TRijndaelManaged(null);
                        break;
                    case TScSymmetricAlgorithm.saCast128:
                        cipher = new TCast128(null);
                        break;
                    default:
                        EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                        string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmI");
                        object[] args = new object[1];
                        args[0] = (int)Algorithm;
                        throw EScError.CreateFmt(errorCode, message, args);
                }
                // For CBC the IV is one block long, so GetBlockSize gives its size. For example,
                // AES-128 takes a 16-byte key and a 16-byte IV, while Triple DES takes a 24-byte
                // key and an 8-byte IV.
                cipher.Key = Key;
                cipher.IV = IV;
                cipher.Mode = TCipherMode.cmCBC;
            }
            return cipher;
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static THashAlgorithm CreateHash(CipherFactory.CipherFactoryActivator Self, TScHashAlgorithm Algorithm)
        {
            THashAlgorithm hash;
            // Only SHA-1 and MD5 are supported, and each call returns a new, unkeyed hash object.
            switch (Algorithm)
            {
                case TScHashAlgorithm.haSHA1:
                    hash = new TSHA1CryptoServiceProvider();
                    break;
                case TScHashAlgorithm.haMD5:
                    hash = new TMD5CryptoServiceProvider();
                    break;
                default:
                    EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                    string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmI");
                    object[] args = new object[1];
                    args[0] = (int)Algorithm;
                    throw EScError.CreateFmt(errorCode, message, args);
            }
            return hash;
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static int GetKeySize(CipherFactory.CipherFactoryActivator Self, TScSymmetricAlgorithm Algorithm)
        {
            int size;
            // Sizes are in bytes: 24 for Triple DES, which is three 8-byte DES keys, and 16 for
            // Blowfish, AES-128 and CAST-128.
            switch (Algorithm)
            {
                case TScSymmetricAlgorithm.saTripleDES:
                    size = 24;
                    break;
                case TScSymmetricAlgorithm.saBlowfish:
                case TScSymmetricAlgorithm.saAES128:
                case TScSymmetricAlgorithm.saCast128:
                    size = 16;
                    break;
                default:
                    EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                    string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmI");
                    object[] args = new object[1];
                    args[0] = (int)Algorithm;
                    throw EScError.CreateFmt(errorCode, message, args);
            }
            return size;
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static int GetBlockSize(CipherFactory.CipherFactoryActivator Self, TScSymmetricAlgorithm Algorithm)
        {
            int size;
            // Block sizes are in bytes: the three 64-bit block ciphers return 8 and AES-128
            // returns 16.
            switch (Algorithm)
            {
                case TScSymmetricAlgorithm.saTripleDES:
                case TScSymmetricAlgorithm.saBlowfish:
                case TScSymmetricAlgorithm.saCast128:
                    size = 8;
                    break;
                case TScSymmetricAlgorithm.saAES128:
                    size = 16;
                    break;
                default:
                    EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                    string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmI");
                    object[] args = new object[1];
                    args[0] = (int)Algorithm;
                    throw EScError.CreateFmt(errorCode, message, args);
            }
            return size;
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static string AlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator Self, TScSymmetricAlgorithm Algorithm)
        {
            string key;
            // The switch picks a resource key rather than the name itself. The string is loaded
            // once after the switch, so the returned name is whatever the ScConsts resource holds.
            switch (Algorithm)
            {
                case TScSymmetricAlgorithm.saTripleDES:
                    key = "JallaRel.SecureBridge.ScConsts:STripleDES";
                    break;
                case TScSymmetricAlgorithm.saBlowfish:
                    key = "JallaRel.SecureBridge.ScConsts:SBlowfish";
                    break;
                case TScSymmetricAlgorithm.saAES128:
                    key = "JallaRel.SecureBridge.ScConsts:SAES128";
                    break;
                case TScSymmetricAlgorithm.saCast128:
                    key = "JallaRel.SecureBridge.ScConsts:SCast128";
                    break;
                default:
                    EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                    string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmI");
                    object[] args = new object[1];
                    args[0] = (int)Algorithm;
                    throw EScError.CreateFmt(errorCode, message, args);
            }
            return Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), key);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static TScSymmetricAlgorithm SSH2NameToAlgorithm(CipherFactory.CipherFactoryActivator Self, [System.Runtime.InteropServices.In] string Name)
        {
            TScSymmetricAlgorithm algorithm;
            // Each branch loads the same resource key that AlgorithmToSSH2Name uses, so converting
            // an algorithm to a name and back gives the original value. Names are tried in order,
            // and the first comparison that returns 0 wins.
            if (Borland.Delphi.Units.System.CompareStrings(Name, Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:STripleDES")) == 0)
            {
                algorithm = TScSymmetricAlgorithm.saTripleDES;
            }
            else if (Borland.Delphi.Units.System.CompareStrings(Name, Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SBlowfish")) == 0)
            {
                algorithm = TScSymmetricAlgorithm.saBlowfish;
            }
            else if (Borland.Delphi.Units.System.CompareStrings(Name, Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SAES128")) == 0)
            {
                algorithm = TScSymmetricAlgorithm.saAES128;
            }
            else if (Borland.Delphi.Units.System.CompareStrings(Name, Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SCast128")) == 0)
            {
                algorithm = TScSymmetricAlgorithm.saCast128;
            }
            else
            {
                // An unmatched name is reported as text through the string-form unknown-algorithm
                // message, whereas the enum-based methods pass an int.
                EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmS");
                object[] args = new object[1];
                args[0] = Name;
                throw EScError.CreateFmt(errorCode, message, args);
            }
            return algorithm;
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static string PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator Self, TScAsymmetricAlgorithm Algorithm)
        {
            string name;
            // Public-key names come from the DSA and RSA header resources, which
            // SSH2NameToPublicKeyAlgorithm below also reads.
            switch (Algorithm)
            {
                case TScAsymmetricAlgorithm.aaDSA:
                    name = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:DSA_TYPE_HEADER");
                    break;
                case TScAsymmetricAlgorithm.aaRSA:
                    name = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:RSA_TYPE_HEADER");
                    break;
                default:
                    EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                    string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmI");
                    object[] args = new object[1];
                    args[0] = (int)Algorithm;
                    throw EScError.CreateFmt(errorCode, message, args);
            }
            return name;
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static TScAsymmetricAlgorithm SSH2NameToPublicKeyAlgorithm(CipherFactory.CipherFactoryActivator Self, [System.Runtime.InteropServices.In] string Name)
        {
            TScAsymmetricAlgorithm algorithm;
            // This is the inverse of PublicKeyAlgorithmToSSH2Name; any name other than the two
            // header strings raises an error that carries the name.
            if (Borland.Delphi.Units.System.CompareStrings(Name, Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:DSA_TYPE_HEADER")) == 0)
            {
                algorithm = TScAsymmetricAlgorithm.aaDSA;
            }
            else if (Borland.Delphi.Units.System.CompareStrings(Name, Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:RSA_TYPE_HEADER")) == 0)
            {
                algorithm = TScAsymmetricAlgorithm.aaRSA;
            }
            else
            {
                EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmS");
                object[] args = new object[1];
                args[0] = Name;
                throw EScError.CreateFmt(errorCode, message, args);
            }
            return algorithm;
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static string PublicKeyAlgorithmToName(CipherFactory.CipherFactoryActivator Self, TScAsymmetricAlgorithm Algorithm)
        {
            string name;
            switch (Algorithm)
            {
                // These plain names are literals rather than resources, and
                // NameToPublicKeyAlgorithm compares against the same literals. For example, aaRSA
                // gives "RSA" and "RSA" gives back aaRSA.
                case TScAsymmetricAlgorithm.aaDSA:
                    name = "DSA";
                    break;
                case TScAsymmetricAlgorithm.aaRSA:
                    name = "RSA";
                    break;
                default:
                    EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                    string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmI");
                    object[] args = new object[1];
                    args[0] = (int)Algorithm;
                    throw EScError.CreateFmt(errorCode, message, args);
            }
            return name;
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static TScAsymmetricAlgorithm NameToPublicKeyAlgorithm(CipherFactory.CipherFactoryActivator Self, [System.Runtime.InteropServices.In] string Name)
        {
            TScAsymmetricAlgorithm algorithm;
            // The comparison goes through CompareStrings, and only a result of 0 counts as a
            // match.
            if (Borland.Delphi.Units.System.CompareStrings(Name, "DSA") == 0)
            {
                algorithm = TScAsymmetricAlgorithm.aaDSA;
            }
            else if (Borland.Delphi.Units.System.CompareStrings(Name, "RSA") == 0)
            {
                algorithm = TScAsymmetricAlgorithm.aaRSA;
            }
            else
            {
                EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmS");
                object[] args = new object[1];
                args[0] = Name;
                throw EScError.CreateFmt(errorCode, message, args);
            }
            return algorithm;
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static TScHashAlgorithm SSH2NameToMacAlgorithm(CipherFactory.CipherFactoryActivator Self, [System.Runtime.InteropServices.In] string Name)
        {
            TScHashAlgorithm algorithm;
            // Only one MAC name is recognised, and it maps to the SHA-1 value of TScHashAlgorithm
            // rather than to a MACAlgorithm value.
            if (Borland.Delphi.Units.System.CompareStrings(Name, Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:Shmac_sha1")) == 0)
            {
                algorithm = TScHashAlgorithm.haSHA1;
            }
            else
            {
                EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmS");
                object[] args = new object[1];
                args[0] = Name;
                throw EScError.CreateFmt(errorCode, message, args);
            }
            return algorithm;
        }

        public void Free()
        {
            // Free and the class-reference members below delegate to TObjectHelper; the static
            // ones cast the Self activator to ClassReference.
            Borland.Delphi.TObjectHelper.Free(this);
        }

        [return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.ClassReference))]
        public Borland.Delphi.ClassReference ClassType()
        {
            return Borland.Delphi.TObjectHelper.ClassType(this);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static string ClassName(CipherFactory.CipherFactoryActivator Self)
        {
            return Borland.Delphi.TObjectHelper.ClassName((Borland.Delphi.ClassReference)Self);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static bool ClassNameIs(CipherFactory.CipherFactoryActivator Self, [System.Runtime.InteropServices.In] string Name)
        {
            return Borland.Delphi.TObjectHelper.ClassNameIs((Borland.Delphi.ClassReference)Self, Name);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        [return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.ClassReference))]
        public static Borland.Delphi.ClassReference ClassParent(CipherFactory.CipherFactoryActivator Self)
        {
            return Borland.Delphi.TObjectHelper.ClassParent((Borland.Delphi.ClassReference)Self);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static System.Type ClassInfo(CipherFactory.CipherFactoryActivator Self)
        {
            return Borland.Delphi.TObjectHelper.ClassInfo((Borland.Delphi.ClassReference)Self);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static bool InheritsFrom(CipherFactory.CipherFactoryActivator Self, Borland.Delphi.ClassReference AClass)
        {
            return Borland.Delphi.TObjectHelper.InheritsFrom((Borland.Delphi.ClassReference)Self, AClass);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static System.Reflection.MemberInfo MethodAddress(CipherFactory.CipherFactoryActivator Self, [System.Runtime.InteropServices.In] string AName)
        {
            return Borland.Delphi.TObjectHelper.MethodAddress((Borland.Delphi.ClassReference)Self, AName);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static string MethodName(CipherFactory.CipherFactoryActivator Self, System.Reflection.MemberInfo ACode)
        {
            return Borland.Delphi.TObjectHelper.MethodName((Borland.Delphi.ClassReference)Self, ACode);
        }

        public object FieldAddress([System.Runtime.InteropServices.In] string AName)
        {
            return Borland.Delphi.TObjectHelper.FieldAddress(this, AName);
        }

        public void Dispatch(ref object Message)
        {
            Borland.Delphi.TObjectHelper.Dispatch(this, ref Message);
        }

        static CipherFactory()
        {
            // Runs the ScAlgorithmSupport type initializer before any CipherFactory member is
            // used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScAlgorithmSupport).TypeHandle);
        }

    }
}
