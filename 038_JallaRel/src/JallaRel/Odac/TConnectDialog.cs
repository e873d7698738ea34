/*
 * Connect dialog for a TOraSession connection. It casts the base Connection to TOraSession and
 * exposes ReadAliases as the inverse of the base UseServerHistory flag. It also overrides the base
 * dialog's hooks to supply the server-enumerator class, a key path, a server store name and the
 * form class. Assigning an enumerator seeds it from the session's Direct option and HomeName, so
 * attach the session before setting the enumerator if those values should apply. Most public
 * properties only re-expose base members with Browsable and DefaultValue attributes.
 */
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Odac {
  [TUnitName("JallaRel.Odac.OdacVcl")]
  public partial class TConnectDialog : TCustomConnectDialog {
    internal TOraSession GetSession() {
      // The 'as' cast gives null when Connection is missing or of another type, and every Session
      // null check below relies on that.
      TOraSession Result = Connection as TOraSession; return Result;
    }
    
    internal bool GetReadAliases() {
      // ReadAliases true means UseServerHistory false, and the reverse.
      bool Result = !base.UseServerHistory; return Result;
    }
    
    internal void SetReadAliases(bool Value) {
      base.UseServerHistory = !Value;
    }
    
    [return: TAliasType(typeof(TCRServerEnumerator.CRServerEnumeratorFactory))]
    protected override TCRServerEnumerator.MetaClass GetServerEnumeratorClass() {
      // The base dialog creates its server enumerator from this class reference.
      TCRServerEnumerator.MetaClass Result = TOraServerEnumerator.Meta.nr; return Result;
    }
    
    protected override void SetServerEnumerator(TCRServerEnumerator Value) {
      // The base call runs first so FServerEnumerator already holds Value; a null Value skips all
      // property setup.
      base.SetServerEnumerator(Value);
      if (FServerEnumerator != null) {
        if (Session != null) { 
          // Both properties follow the session as it is at assignment time; a later change to
          // Direct or HomeName does not reach an enumerator that is already set.
          FServerEnumerator.SetProp(1043, Session.Options.Direct);
          FServerEnumerator.SetProp(1042, Session.HomeName);
        } else {
          // Without a session, both properties are overwritten with false and an empty string, so
          // nothing carries over from an earlier session.
          FServerEnumerator.SetProp(1043, false);
          FServerEnumerator.SetProp(1042, "");
        }
        // Property 104 is cleared on every assignment, with or without a session.
        FServerEnumerator.SetProp(104, "");
      }
    }
    
    protected override string GetKeyPath() {
      string Result = "\\SOFTWARE\\JallaRel\\ODAC\\"; return Result;
    }
    
    protected override string GetServerStoreName() {
      string Result;
      // The name is chosen at call time: a session with Direct true gives NServer, while Direct
      // false or no session gives Server.
      if (Session != null && Session.Options.Direct) {
        Result = "NServer";
      } else {
        Result = "Server";
      }
      return Result;
    }
    
    [return: TAliasType(typeof(DelphiClassType))]
    protected override TClass DefDialogClass() {
      // This form class is returned to the base dialog as its default dialog class.
      DelphiClassType Result = TConnectForm.ConnectFormFactory.pj; return Result;
    }

    public TConnectDialog(Component Owner) : base(Owner) {
    }
    [Browsable(false)]
    public TOraSession Session {
      get { TOraSession Result = GetSession(); return Result; }
    }
    
    [Browsable(true)]
    [DefaultValue((short)0)]
    public bool ReadAliases {
      get { bool Result = GetReadAliases(); return Result; }
      set { this.SetReadAliases(value); }
    }
    
    [Browsable(true)]
    [DefaultValue((short)3)]
    public ushort Retries {
      get { ushort Result = base.Retries; return Result; }
      set { base.Retries = value; }
    }
    
    [Browsable(true)]
    [DefaultValue((short)0)]
    public bool SavePassword {
      get { bool Result = base.SavePassword; return Result; }
      set { base.SavePassword = value; }
    }
    
    [Browsable(true)]
    [DefaultValue((short)-1)]
    public bool StoreLogInfo {
      get { bool Result = base.StoreLogInfo; return Result; }
      set { base.StoreLogInfo = value; }
    }
    
    [Browsable(true)]
    public string DialogClass {
      get { string Result = base.DialogClass; return Result; }
      set { base.DialogClass = value; }
    }
    
    [Browsable(true)]
    public string Caption {
      get { string Result = base.Caption; return Result; }
      set { base.Caption = value; }
    }
    
    [Browsable(true)]
    public string UsernameLabel {
      get { string Result = base.UsernameLabel; return Result; }
      set { base.UsernameLabel = value; }
    }
    
    [Browsable(true)]
    public string PasswordLabel {
      get { string Result = base.PasswordLabel; return Result; }
      set { base.PasswordLabel = value; }
    }
    
    [Browsable(true)]
    public string ServerLabel {
      get { string Result = base.ServerLabel; return Result; }
      set { base.ServerLabel = value; }
    }
    
    [Browsable(true)]
    public string ConnectButton {
      get { string Result = base.ConnectButton; return Result; }
      set { base.ConnectButton = value; }
    }
    
    [Browsable(true)]
    public string CancelButton {
      get { string Result = base.CancelButton; return Result; }
      set { base.CancelButton = value; }
    }
    
    [Browsable(true)]
    [DefaultValue((short)1)]
    public TLabelSet LabelSet {
      get { TLabelSet Result = base.LabelSet; return Result; }
      set { base.LabelSet = value; }
    }

    static TConnectDialog() {
      // Forces the OdacVcl unit's class constructor to run before this type is first used.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OdacVcl).TypeHandle);
    }
  }

}
