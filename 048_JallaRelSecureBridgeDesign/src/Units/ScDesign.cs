using Borland.Vcl.Units;
using Borland.Vcl.Design.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge.Design.Units
{
  //////////////////////////////////////////////////////////////////////
  // ScDesign

  public sealed class ScDesign
  {
    /// <summary>
    /// Binds design-time editors to component properties and storage components; the IDE calls this
    /// when the package loads.
    /// </summary>
    public static void Register()
    {
      DesignIntf.RegisterPropertyEditor(typeof(TScSSHCiphers), typeof(TScSSHClient), "CiphersClient", typeof(TScCollectionEditor));
      DesignIntf.RegisterPropertyEditor(typeof(TScSSHCiphers), typeof(TScSSHClient), "CiphersServer", typeof(TScCollectionEditor));
      DesignIntf.RegisterPropertyEditor(typeof(TScSSHHostKeyAlgorithms), typeof(TScSSHClient), "HostKeyAlgorithms", typeof(TScCollectionEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TScSSHClientOptions), "RekeyLimit", typeof(TScRekeyLimitEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TScSSHServerOptions), "RekeyLimit", typeof(TScRekeyLimitEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TScFileStorage), "Path", typeof(TScPathEditor));
      DesignIntf.RegisterPropertyEditor(typeof(uint), typeof(TScRegStorage), "RootKey", typeof(TScRootKeyEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TScSSHClient), "PrivateKeyName", typeof(TKeyNameEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TScSSHClient), "HostKeyName", typeof(TKeyNameEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TScSSHServer), "KeyNameRSA", typeof(TKeyNameEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TScSSHServer), "KeyNameDSA", typeof(TKeyNameEditor));
      // A null component class applies this editor to CipherSuites on any component that has one.
#if SSL_CLIENT
      DesignIntf.RegisterPropertyEditor(typeof(TScSSLCipherSuites), null, "CipherSuites", typeof(TScCollectionEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TScSSLClient), "CertName", typeof(TKeyNameEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TScSSLClient), "CACertName", typeof(TKeyNameEditor));
#endif

      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TScCryptoAPIStorage), "ProviderName", typeof(TProviderNameEditor));
      DesignIntf.RegisterPropertyEditor(typeof(string), typeof(TScCryptoAPIStorage), "CertStoreName", typeof(TCertStoreNameEditor));

      DesignIntf.RegisterComponentEditor(typeof(TScFileStorage), typeof(TScStorageEditor));
      DesignIntf.RegisterComponentEditor(typeof(TScRegStorage), typeof(TScStorageEditor));
      DesignIntf.RegisterComponentEditor(typeof(TScCryptoAPIStorage), typeof(TScStorageEditor));
    }

    /// <summary>
    /// Each row pairs a full registry root name with its short form.
    /// </summary>
    internal static readonly string[,] RootKeyNames = {
      { "HKEY_CLASSES_ROOT", "HKCR" } ,
      { "HKEY_CURRENT_USER", "HKCU" } ,
      { "HKEY_LOCAL_MACHINE", "HKLM" } ,
      { "HKEY_USERS", "HKU" } ,
      { "HKEY_PERFORMANCE_DATA", "HKPD" } ,
      { "HKEY_CURRENT_CONFIG", "HKCC" } ,
      { "HKEY_DYN_DATA", "HKDD" } };

    internal static TScSSHDesignNotification SSHNotificator;
    internal static TScStorageDesignNotification StorageNotificator;

    /// <summary>
    /// Undoes Initialization: drops the global atom and both design notifications.
    /// </summary>
    public static void Finalization()
    {
      // GlobalFindAtom returns zero when the atom is absent, so this assumes Initialization added
      // it first.
      Windows.GlobalDeleteAtom(Windows.GlobalFindAtom("104E94A1-0708-4FA9-A934-5AFE9A9FBAED"));
      DesignIntf.UnregisterDesignNotification(SSHNotificator);
      DesignIntf.UnregisterDesignNotification(StorageNotificator);
    }

    /// <summary>
    /// The exit procedure is queued before Initialization runs, so Finalization is scheduled on
    /// unload.
    /// </summary>
    static ScDesign()
    {
      Borland.Delphi.Units.System._AddExitProc(Finalization);
      Initialization();
    }

    /// <summary>
    /// Creates and registers both notifications and adds the global atom; Finalization reverses
    /// each step.
    /// </summary>
    public static void Initialization()
    {
      SSHNotificator = new TScSSHDesignNotification();
      DesignIntf.RegisterDesignNotification(SSHNotificator);
      StorageNotificator = new TScStorageDesignNotification();
      DesignIntf.RegisterDesignNotification(StorageNotificator);
      // A global atom stays in the system-wide table until deleted, so this must be paired with
      // the delete in Finalization.
      Windows.GlobalAddAtom("104E94A1-0708-4FA9-A934-5AFE9A9FBAED");
    }

  }
}
