/*
 * Lazily creates one shared CryptoServiceContext, hands out its handle, and installs
 * TScCryptoAPIStorage's instance as ScBridge.BaseStorage. The static constructor fills the store
 * name list, clears CSPError and passes Finalization to a runtime routine. It then runs
 * InitializeStorage, which creates CSPLock; ContainerHandle depends on that lock. CryptoProvider,
 * CSPError and CSPLock are static state shared by every caller.
 */
using System.Security.Cryptography;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using System.Security.Cryptography.X509Certificates;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.SecureBridge.Units
{
    public sealed partial class ScCryptoAPIStorage
    {
        /// <summary>
        /// The system certificate store names MY, Root, Trust and CA, assigned in the static
        /// constructor.
        /// </summary>
        public static string[] ListSystemStoreNames;
        internal static CryptoServiceContext CryptoProvider;
        internal static string CSPError;
        internal static TCriticalSection CSPLock;

        static ScCryptoAPIStorage()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(ScCryptoAPIStorage).TypeHandle);
            ListSystemStoreNames = new string[] { "MY", "Root", "Trust", "CA" };
            CSPError = "";
            Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(new _FinalizeHandler(Finalization));
            InitializeStorage(); 
        }

        internal static uint ContainerHandle()
        {
            // CSPLock serializes the check and the creation, so concurrent first callers build at
            // most one provider.
            ScUtils.Lock(CSPLock);
            try
            {
                if ( CryptoProvider == null )
                {
                    // Creation is tried only while CSPError holds no message. After a failure the
                    // stored message is thrown as EScError on every later call, and creation is
                    // not retried.
                    if ( Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747( CSPError , "" ) == 0 )
                        try
                        {
                            CryptoProvider = new CryptoServiceContext("{5DBA170A-13B6-4D3C-AE88-A29A1CDD350E}", "", 1, true);
                        }
                        catch (System.Exception e)
                        {
                            // The exception's message is kept in CSPError and LastException is
                            // cleared. The failure therefore surfaces through the EScError check
                            // below rather than escaping here.
                            Borland.Delphi.Units.System.LastException = e;
                            var E = e;
                            CSPError = E.Message;
                            Borland.Delphi.Units.System.LastException = null;
                        }

                    if ( Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747( CSPError , "" ) != 0 )
					   throw new EScError( CSPError );
                }
            }
            finally
            {
                ScUtils.Unlock(CSPLock);
            }

            return CryptoProvider.Handle;
        }

        public static void Finalization()
        {
            // Frees the provider first and the lock second.
            CryptoProvider.Free();
            ((TSynchroObject)(CSPLock)).Free();
        }

        public static void InitializeStorage()
        {
            CSPLock = new TCriticalSection();
            CryptoProvider = null;
            // From here on, ScBridge exposes the Meta.Instance of TScCryptoAPIStorage as its base
            // storage.
            ScBridge.BaseStorage = TScCryptoAPIStorage.Meta.Instance;
        }
    }
}
