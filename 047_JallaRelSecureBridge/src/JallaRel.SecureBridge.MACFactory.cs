/*
 * Builds message authentication code transforms for a MACAlgorithm value and reports their output
 * size. Only HMACSHA1 is handled, and every other value raises an EScError that carries the enum's
 * integer value. CreateMAC chains three objects: a SHA-1 provider goes into a THMAC keyed with Key
 * and Rand, and the THMAC is wrapped in a HashTransformAdapter so callers receive a HashTransform.
 * GetSize switches on the same value as CreateMAC, so the two must be kept in step. The remaining
 * members forward to TObjectHelper, and the static constructor runs the ScAlgorithmSupport unit's
 * type initializer first.
 */
using System;

namespace JallaRel.SecureBridge
{
    [Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScAlgorithmSupport")]
    public partial class MACFactory
    {
        [Borland.Delphi.TMethodAttribute(4u)]
        public static HashTransform CreateMAC(MACFactory.MacFactoryActivator Self, MACAlgorithm Algorithm, [System.Runtime.InteropServices.In] byte[] Key, TScRandom Rand)
        {
            TSHA1CryptoServiceProvider sha1;
            THMAC hmac;
            HashTransform transform;
            // Any enum value other than HMACSHA1 falls to the error branch, so adding an algorithm
            // means extending both this method and GetSize.
            if (Algorithm == MACAlgorithm.HMACSHA1)
            {
                sha1 = new TSHA1CryptoServiceProvider();
                // The key and the random source pass unchanged to THMAC, which wraps the SHA-1
                // provider created on the line above.
                hmac = new THMAC(sha1, Key, Rand);
                transform = new HashTransformAdapter(hmac);
            }
            else
            {
                // The unknown algorithm is reported by its integer value, which is formatted into
                // the resource message; for example, an undefined value 7 appears as 7.
                EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmI");
                object[] args = new object[1];
                args[0] = (int)Algorithm;
                throw EScError.CreateFmt(errorCode, message, args);
            }
            return transform;
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static int GetSize(MACFactory.MacFactoryActivator Self, MACAlgorithm Algorithm)
        {
            int size;
            if (Algorithm == MACAlgorithm.HMACSHA1)
            {
                // 20 bytes is the SHA-1 digest length, which is also the length of an HMAC-SHA1
                // output.
                size = 20;
            }
            else
            {
                EScError.EScErrorFactory errorCode = EScError.EScErrorFactory.General;
                string message = Borland.Delphi.Units.System.LoadResourceString(typeof(Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SUnknownAlgorithmI");
                object[] args = new object[1];
                args[0] = (int)Algorithm;
                throw EScError.CreateFmt(errorCode, message, args);
            }
            return size;
        }

        public void Free()
        {
            // Free and the class-reference helpers below delegate to TObjectHelper. They pass
            // either this instance or the Self activator cast to ClassReference.
            Borland.Delphi.TObjectHelper.Free(this);
        }

        [return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.ClassReference))]
        public Borland.Delphi.ClassReference ClassType()
        {
            return Borland.Delphi.TObjectHelper.ClassType(this);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static string ClassName(MACFactory.MacFactoryActivator Self)
        {
            return Borland.Delphi.TObjectHelper.ClassName((Borland.Delphi.ClassReference)Self);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static bool ClassNameIs(MACFactory.MacFactoryActivator Self, [System.Runtime.InteropServices.In] string Name)
        {
            return Borland.Delphi.TObjectHelper.ClassNameIs((Borland.Delphi.ClassReference)Self, Name);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        [return: Borland.Delphi.TAliasTypeAttribute(typeof(Borland.Delphi.ClassReference))]
        public static Borland.Delphi.ClassReference ClassParent(MACFactory.MacFactoryActivator Self)
        {
            return Borland.Delphi.TObjectHelper.ClassParent((Borland.Delphi.ClassReference)Self);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static System.Type ClassInfo(MACFactory.MacFactoryActivator Self)
        {
            return Borland.Delphi.TObjectHelper.ClassInfo((Borland.Delphi.ClassReference)Self);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static bool InheritsFrom(MACFactory.MacFactoryActivator Self, Borland.Delphi.ClassReference AClass)
        {
            return Borland.Delphi.TObjectHelper.InheritsFrom((Borland.Delphi.ClassReference)Self, AClass);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static System.Reflection.MemberInfo MethodAddress(MACFactory.MacFactoryActivator Self, [System.Runtime.InteropServices.In] string AName)
        {
            return Borland.Delphi.TObjectHelper.MethodAddress((Borland.Delphi.ClassReference)Self, AName);
        }

        [Borland.Delphi.TMethodAttribute(4u)]
        public static string MethodName(MACFactory.MacFactoryActivator Self, System.Reflection.MemberInfo ACode)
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

        static MACFactory()
        {
            // Forces the type initializer of Units.ScAlgorithmSupport to run before any MACFactory
            // member is used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScAlgorithmSupport).TypeHandle);
        }

    }
}
