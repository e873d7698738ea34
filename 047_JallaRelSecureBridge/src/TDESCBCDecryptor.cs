/*
 * Pairs a DES CBC decryptor, built on the shared CBC decryptor base, with a nested factory that
 * creates one decryptor per DES provider. The factory's static initializer stores a factory
 * instance and then runs the decryptor's initializer, which in turn runs the ScDESCryptoTransform
 * unit's.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.System;

namespace JallaRel.SecureBridge {
[TUnitName("JallaRel.SecureBridge.ScDESCryptoTransform")]
public partial class TDESCBCDecryptor : TBaseCBCDecryptor 
{
    public TDESCBCDecryptor(TDESCryptoServiceProvider Cipher) : 
        base(Cipher)
    {
    }

    static TDESCBCDecryptor()
    {
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScDESCryptoTransform).TypeHandle);
    }
    
    [ComVisible(false), CLSCompliant(false)]
    public partial class DecryptorClass : TBaseCBCDecryptor.BaseCBCDecryptorFactory 
    {
        public DecryptorClass()
        {
            // Records the runtime type this factory produces.
            FInstanceTypeHandle = typeof(TDESCBCDecryptor).TypeHandle;
            FClassParent = TBaseCBCDecryptor.BaseCBCDecryptorFactory.qb;
        }

        static DecryptorClass()
        {
            vz = new TDESCBCDecryptor.DecryptorClass();
            RuntimeHelpers.RunClassConstructor(typeof(TDESCBCDecryptor).TypeHandle);
        }
        
        public virtual object CreateDecryptor(TDESCryptoServiceProvider Cipher)
        {
            // Each call returns a fresh decryptor, and the provider goes unchanged to the base
            // constructor.
            return new TDESCBCDecryptor(Cipher);
        }
    }
}
} // end of namespace JallaRel.SecureBridge
