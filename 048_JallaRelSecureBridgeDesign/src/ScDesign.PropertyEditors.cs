namespace JallaRel.SecureBridge.Design {
  using Borland.Delphi;
  using Borland.Vcl.Design;
  using Borland.Vcl;
  using Borland.Studio.Vcl.Design;
  using JallaRel.SecureBridge;
  
  /// <summary>
  /// The TKeyNameEditor class. 
  /// </summary>
  [global::Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
  public class TKeyNameEditor : TStringProperty {
    /// <summary>
    /// The GetAttributes method. 
    /// </summary>
    /// <returns>
    /// The TPropertyAttributes type value. 
    /// </returns>
    public override TPropertyAttributes GetAttributes() {
      // Without paMultiSelect, the property is hidden when several components are selected.
      return TPropertyAttributes.paValueList;
    }
    /// <summary>
    /// The GetValues method. 
    /// </summary>
    /// <param name="Proc">
    /// The TGetStrProc type value. 
    /// </param>
    public override void GetValues(TGetStrProc Proc) {
      int i;
      TStrings ListStoredKeys = new TStringList();
      TScSSHClient SSHClient = null;
      TScSSHServer SSHServer = null;
#if SSL_CLIENT
      TScSSLClient SSLClient = null;
#endif
      try {
        // Only the first selected component is consulted. A component with no storage assigned
        // yields an empty drop-down.
        if ((GetComponent(0) is TScSSHClient) ) {
          SSHClient = (GetComponent(0) as TScSSHClient);
          if ((SSHClient.KeyStorage != null) ) {
            SSHClient.KeyStorage.Keys.GetKeyNames(ListStoredKeys);
          }
        }
        else if ((GetComponent(0) is TScSSHServer) ) {
          SSHServer = (GetComponent(0) as TScSSHServer);
          if ((SSHServer.Storage != null) ) {
            SSHServer.Storage.Keys.GetKeyNames(ListStoredKeys);
          }
        }
#if SSL_CLIENT
        else if ((GetComponent(0) is TScSSLClient) ) {
          SSLClient = (GetComponent(0) as TScSSLClient);
          if ((SSLClient.Storage != null) ) {
            // An SSL client lists certificate names rather than key names.
            SSLClient.Storage.Certificates.GetCertificateNames(ListStoredKeys);
          }
        }
#endif
        for (i = 0; i <= (ListStoredKeys.Count - 1); i++) {
          Proc(ListStoredKeys[i]);
        }
      }
      finally {
        // The list is freed in finally, so it is released even if a storage call or Proc throws.
        ListStoredKeys.Free();
      }
    }
    /// <summary>
    /// The TKeyNameEditor constructor. 
    /// </summary>
    /// <param name="ADesigner">
    /// The IDesigner type value. 
    /// </param>
    /// <param name="APropCount">
    /// The integer type value. 
    /// </param>
    public TKeyNameEditor(IDesigner ADesigner, int APropCount) : 
            base(ADesigner, APropCount) {
    }
    /// <summary>
    /// This forces the unit's class constructor to run before the editor is used, so the unit's
    /// static data is initialized first.
    /// </summary>
    static TKeyNameEditor() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScDesign).TypeHandle);
    }
  }
  
  /// <summary>
  /// The TScRekeyLimitEditor class. 
  /// </summary>
  [global::Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
  public class TScRekeyLimitEditor : TStringProperty {
    /// <summary>
    /// The GetAttributes method. 
    /// </summary>
    /// <returns>
    /// The TPropertyAttributes type value. 
    /// </returns>
    public override TPropertyAttributes GetAttributes() {
      // paMultiSelect keeps the drop-down available when several components are selected.
      return (TPropertyAttributes.paValueList | TPropertyAttributes.paMultiSelect);
    }
    /// <summary>
    /// The GetValues method. 
    /// </summary>
    /// <param name="Proc">
    /// The TGetStrProc type value. 
    /// </param>
    public override void GetValues(TGetStrProc Proc) {
      int i;
      i = 0;
      // Exactly four entries are offered, so this bound must match the length of ListReKeyLimit.
      do {
        Proc(JallaRel.SecureBridge.Units.ScBridge.ListReKeyLimit[i]);
        i++;
      } while (!(i == 4));
    }
    /// <summary>
    /// The TScRekeyLimitEditor constructor. 
    /// </summary>
    /// <param name="ADesigner">
    /// The IDesigner type value. 
    /// </param>
    /// <param name="APropCount">
    /// The integer type value. 
    /// </param>
    public TScRekeyLimitEditor(IDesigner ADesigner, int APropCount) : 
            base(ADesigner, APropCount) {
    }
    static TScRekeyLimitEditor() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScDesign).TypeHandle);
    }
  }
  
  /// <summary>
  /// The TScPathEditor class. 
  /// </summary>
  [global::Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
  public class TScPathEditor : TStringProperty {
    /// <summary>
    /// The GetAttributes method. 
    /// </summary>
    /// <returns>
    /// The TPropertyAttributes type value. 
    /// </returns>
    public override TPropertyAttributes GetAttributes() {
      return (base.GetAttributes() | TPropertyAttributes.paDialog);
    }
    /// <summary>
    /// The Edit method. 
    /// </summary>
    public override void Edit() {
      string s;
      if ( !((GetComponent(0) is TScFileStorage)) ) {
        // This check exists only in debug builds; in other builds execution continues to the cast
        // below.
        System.Diagnostics.Debug.Assert(false, "Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScDesign.pas", 495);
      }
      s = (GetComponent(0) as TScFileStorage).Path;
      // The emptiness test comes first, so s[0] is never read on an empty path.
      if (((string.Compare(s, "") != 0) && (s[0] == '.'))) {
        // A path starting with '.' is taken as relative to the project output folder, so the
        // dialog opens there. If the user confirms, the combined absolute path is what gets
        // stored.
        if ((string.Compare(JallaRel.SecureBridge.Units.ScBridge.CurrentProjectOutputDir, "") != 0)) {
          s = (Borland.Vcl.Units.SysUtils.IncludeTrailingBackslash(JallaRel.SecureBridge.Units.ScBridge.CurrentProjectOutputDir) + 
              s);
        }
      }
      // Path changes only when the dialog returns true. The options let the user create a missing
      // folder after a prompt.
      if (Borland.Vcl.Units.FileCtrl.SelectDirectory(ref s, (TSelectDirOpts.sdAllowCreate | TSelectDirOpts.sdPerformCreate | TSelectDirOpts.sdPrompt), 0)) {
        (GetComponent(0) as TScFileStorage).Path = s;
      }
    }
    /// <summary>
    /// The TScPathEditor constructor. 
    /// </summary>
    /// <param name="ADesigner">
    /// The IDesigner type value. 
    /// </param>
    /// <param name="APropCount">
    /// The integer type value. 
    /// </param>
    public TScPathEditor(IDesigner ADesigner, int APropCount) : 
            base(ADesigner, APropCount) {
    }
    static TScPathEditor() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScDesign).TypeHandle);
    }
  }
  
  /// <summary>
  /// The TScRootKeyEditor class. 
  /// </summary>
  [global::Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
  public class TScRootKeyEditor : TInt64Property {
    /// <summary>
    /// Registry root key handles start at this value. A handle minus HKEY_MIN is its row in
    /// RootKeyNames, so 0x80000002 maps to row 2.
    /// </summary>
    private const uint HKEY_MIN = 0x80000000u;
    /// <summary>
    /// This is the number of rows in RootKeyNames that the loops walk. It must not exceed that
    /// table's length.
    /// </summary>
    private const uint ROOT_KEY_COUNT = 7;
    /// <summary>
    /// The GetAttributes method. 
    /// </summary>
    /// <returns>
    /// The TPropertyAttributes type value. 
    /// </returns>
    public override TPropertyAttributes GetAttributes() {
      return (base.GetAttributes() | TPropertyAttributes.paValueList);
    }
    /// <summary>
    /// The GetValues method. 
    /// </summary>
    /// <param name="Proc">
    /// The TGetStrProc type value. 
    /// </param>
    public override void GetValues(TGetStrProc Proc) {
      uint i;
      i = HKEY_MIN;
      do {
        // Column 0 holds the name shown in the drop-down list.
        Proc(Units.ScDesign.RootKeyNames[((int)(i - HKEY_MIN)), 0]);
        i++;
      } while (!(i == (HKEY_MIN + ROOT_KEY_COUNT)));
    }
    /// <summary>
    /// The GetValue method. 
    /// </summary>
    /// <returns>
    /// The string type value. 
    /// </returns>
    public override string GetValue() {
      // A stored value below HKEY_MIN, or past the last row, gives an index outside RootKeyNames,
      // and the lookup fails.
      return Units.ScDesign.RootKeyNames[((int)(base.GetInt64Value() - HKEY_MIN)), 0];
    }
    /// <summary>
    /// The SetValue method. 
    /// </summary>
    /// <param name="Value">
    /// The string type value. 
    /// </param>
    public override void SetValue(string Value) {
      // If Value matches no row, the loop ends without setting anything and the previous value
      // stays.
      uint i;
      i = HKEY_MIN;
      do {
        // Either column may match, so both the listed name and the alternate form in column 1 are
        // accepted.
        if ((string.Compare(Value, Units.ScDesign.RootKeyNames[((int)(i - HKEY_MIN)), 0]) == 0)  || (string.Compare(Value, Units.ScDesign.RootKeyNames[((int)(i - HKEY_MIN)), 1]) == 0) ) {
          // The cast keeps the bit pattern, so 0x80000000 is passed on as -2147483648.
          base.SetOrdValue(((int)(i)));
          break;
        }
        i++;
      } while (!(i == (HKEY_MIN + ROOT_KEY_COUNT)));
    }
    /// <summary>
    /// The TScRootKeyEditor constructor. 
    /// </summary>
    /// <param name="ADesigner">
    /// The IDesigner type value. 
    /// </param>
    /// <param name="APropCount">
    /// The integer type value. 
    /// </param>
    public TScRootKeyEditor(IDesigner ADesigner, int APropCount) : 
            base(ADesigner, APropCount) {
    }
    /// <summary>
    /// This runs the unit's class constructor first, so shared data such as RootKeyNames is set up
    /// before any member of this editor reads it.
    /// </summary>
    static TScRootKeyEditor() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScDesign).TypeHandle);
    }
  }
  
  /// <summary>
  /// The TProviderNameEditor class. 
  /// </summary>
  [global::Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
  public class TProviderNameEditor : TStringProperty {
    /// <summary>
    /// The GetAttributes method. 
    /// </summary>
    /// <returns>
    /// The TPropertyAttributes type value. 
    /// </returns>
    public override TPropertyAttributes GetAttributes() {
      return (TPropertyAttributes.paValueList | TPropertyAttributes.paMultiSelect);
    }
    /// <summary>
    /// The GetValues method. 
    /// </summary>
    /// <param name="Proc">
    /// The TGetStrProc type value. 
    /// </param>
    public override void GetValues(TGetStrProc Proc) {
      int i;
      if ( !((GetComponent(0) is TScCryptoAPIStorage)) ) {
        System.Diagnostics.Debug.Assert(false, "Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScDesign.pas", 552);
      }
      TStrings ListProviders = new TStringList();
      try {
        (GetComponent(0) as TScCryptoAPIStorage).GetProviderNames(ListProviders);
        for (i = 0; i <= (ListProviders.Count - 1); i++) {
          Proc(ListProviders[i]);
        }
      }
      finally {
        // The list is freed in finally, so it is released even if GetProviderNames or Proc throws.
        ListProviders.Free();
      }
    }
    /// <summary>
    /// The TProviderNameEditor constructor. 
    /// </summary>
    /// <param name="ADesigner">
    /// The IDesigner type value. 
    /// </param>
    /// <param name="APropCount">
    /// The integer type value. 
    /// </param>
    public TProviderNameEditor(IDesigner ADesigner, int APropCount) : 
            base(ADesigner, APropCount) {
    }
    static TProviderNameEditor() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScDesign).TypeHandle);
    }
  }
  
  /// <summary>
  /// The TCertStoreNameEditor class. 
  /// </summary>
  [global::Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScDesign")]
  public class TCertStoreNameEditor : TStringProperty {
    /// <summary>
    /// The GetAttributes method. 
    /// </summary>
    /// <returns>
    /// The TPropertyAttributes type value. 
    /// </returns>
    public override TPropertyAttributes GetAttributes() {
      TPropertyAttributes result;
      if ( !((GetComponent(0) is TScCryptoAPIStorage)) ) {
        System.Diagnostics.Debug.Assert(false, "Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScDesign.pas", 569);
      }
      // Only the current-user and local-system store types get a drop-down. Other types fall back
      // to plain string editing.
      if ((((GetComponent(0) as TScCryptoAPIStorage).CertProviderType == TScCertProviderType.cptCurrentUserStore) 
                  || ((GetComponent(0) as TScCryptoAPIStorage).CertProviderType == TScCertProviderType.cptLocalSystemStore))) {
        result = (TPropertyAttributes.paValueList | TPropertyAttributes.paMultiSelect);
      }
      else {
        result = base.GetAttributes();
      }
      return result;
    }
    /// <summary>
    /// The GetValues method. 
    /// </summary>
    /// <param name="Proc">
    /// The TGetStrProc type value. 
    /// </param>
    public override void GetValues(TGetStrProc Proc) {
      int i;
      if ( !((GetComponent(0) is TScCryptoAPIStorage)) ) {
        System.Diagnostics.Debug.Assert(false, "Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScDesign.pas", 582);
      }
      // For any other store type, no values are offered.
      if ((((GetComponent(0) as TScCryptoAPIStorage).CertProviderType == TScCertProviderType.cptCurrentUserStore) 
                  || ((GetComponent(0) as TScCryptoAPIStorage).CertProviderType == TScCertProviderType.cptLocalSystemStore))) {
        // Four system store names are listed, so this bound must match ListSystemStoreNames.
        for (i = 0; i <= 3; i++) {
          Proc(JallaRel.SecureBridge.Units.ScCryptoAPIStorage.ListSystemStoreNames[i]);
        }
      }
    }
    /// <summary>
    /// The TCertStoreNameEditor constructor. 
    /// </summary>
    /// <param name="ADesigner">
    /// The IDesigner type value. 
    /// </param>
    /// <param name="APropCount">
    /// The integer type value. 
    /// </param>
    public TCertStoreNameEditor(IDesigner ADesigner, int APropCount) : 
            base(ADesigner, APropCount) {
    }
    static TCertStoreNameEditor() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.ScDesign).TypeHandle);
    }
  }
}
