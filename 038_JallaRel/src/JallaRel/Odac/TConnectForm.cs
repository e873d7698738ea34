/*
 * Modal login form driven by a TCustomConnectDialog. Assigning ConnectDialog copies the dialog's
 * captions, labels, retry count, server list and the connection's current credentials into the
 * controls. Clicking Connect disconnects the dialog's Connection, writes the edited values back
 * into it and tries to connect; success closes the form with mrOk. A failed attempt uses up one
 * retry, marks later attempts as retries, moves focus to the field linked to the error code and
 * rethrows. ConnectDialog must be set before Connect is clicked, because DoConnect reads
 * FConnectDialog.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Odac {
  [TUnitName("JallaRel.Odac.ConnectForm")]
  public partial class TConnectForm : TForm {
    public TPanel Panel;
    public TLabel lbUsername;
    public TLabel lbPassword;
    public TLabel lbServer;
    public TEdit edUsername;
    public TButton btConnect;
    public TButton btCancel;
    public TEdit edPassword;
    public TComboBox edServer;
    internal TCustomConnectDialog FConnectDialog;
    /// <summary>
    /// Attempts left. DoInit loads it from the dialog and each failed connect decrements it.
    /// </summary>
    internal int FRetries;
    /// <summary>
    /// False until the first failure, then passed to PerformConnect so later attempts are flagged
    /// as retries.
    /// </summary>
    internal bool FRetry;
    internal bool FOldCreateOrder;

    public void btConnectClick(object Sender) {
      DoConnect();
    }
    
    internal void SetConnectDialog(TCustomConnectDialog Value) {
      FConnectDialog = Value;
      DoInit();
    }
    
    protected internal virtual void DoInit() {
      // Resets the retry state, so reassigning the dialog starts a fresh attempt count.
      FRetry = false;
      FRetries = FConnectDialog.Retries;
      Caption = FConnectDialog.Caption;
      TCustomConnectDialog Dialog = FConnectDialog;
      lbUsername.Caption = Dialog.UsernameLabel;
      lbPassword.Caption = Dialog.PasswordLabel;
      lbServer.Caption = Dialog.ServerLabel;
      btConnect.Caption = Dialog.ConnectButton;
      btCancel.Caption = Dialog.CancelButton;
      // The server combo's item list is filled by the dialog itself.
      FConnectDialog.GetServerList(edServer.Items);
      edUsername.Text = Dialog.Connection.Username;
      edPassword.Text = Dialog.Connection.Password;
      edServer.Text = Dialog.Connection.Server;
      // When a username is already filled in but the password is empty, focus starts on the
      // password box.
      if (!string.IsNullOrEmpty(edUsername.Text) && string.IsNullOrEmpty(edPassword.Text)) {
        ActiveControl = edPassword;
      }
    }
    
    protected internal virtual void DoConnect() {
      TCustomDAConnection Connection = FConnectDialog.Connection;
      // Disconnects before the credentials change, so the connect below uses the new values.
      Connection.Disconnect();
      Connection.Password = edPassword.Text;
      Connection.Server = edServer.Text;
      Connection.Username = edUsername.Text;
      try {
        Connection.PerformConnect(FRetry);
        ModalResult = TModalResult.mrOk;
      } catch (EDAError e) {
        // With Retries 3, failures leave 2, then 1, then 0, and the third failure sets mrCancel.
        FRetries--;
        FRetry = true;
        if (FRetries == 0) {
          ModalResult = TModalResult.mrCancel;
        }
        switch (e.ErrorCode) {
        case 1005: ActiveControl = edPassword; break;
        // Focus moves to the password box unless the username box already has it.
        case 1017: if (!object.Equals(ActiveControl, edUsername)) { ActiveControl = edPassword; } break;
        case 12154: 
        case 12203: ActiveControl = edServer; break;
        }
        // The error is rethrown after focus and ModalResult are set, so the caller still sees
        // every failure.
        throw;
      }
    }
    [Browsable(true)]
    public TCustomConnectDialog ConnectDialog {
      get { TCustomConnectDialog Result = FConnectDialog; return Result; }
      set { this.SetConnectDialog(value); }
    }
    
    [Browsable(true)]
    public bool OldCreateOrder {
      get { bool Result = FOldCreateOrder; return Result; }
      set { FOldCreateOrder = value; }
    }

    static TConnectForm() {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.ConnectForm).TypeHandle);
    }

    public TConnectForm(Component AOwner) : base(AOwner) {
    }

    [TIdentifier("CreateNew")]
    public TConnectForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue(TCustomForm.TCreateMode.cmNormal)] TCustomForm.TCreateMode Mode) : base(AOwner, Dummy, Mode) {
    }
  }

}
