/*
 * Dialog that asks for MySQL connection details for a data connection support, and it must be
 * opened through ShowDialog(IDataConnectionSupport). That method records the current connection
 * string and fills the fields from it. Connect writes the changed fields back through a connection
 * string builder, sets the connection's display string and opens the connection; success closes
 * the dialog with OK. Server errors move focus to the password or host field according to the
 * error code, and after three such errors the dialog cancels itself. Any close other than OK
 * restores the original display string.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using JallaRel.MySql;

namespace JallaRel.DbTools.MySql
{
  /// <summary>
  /// Connection prompt dialog.
  /// </summary>
  public class MySqlConnectForm : Form, IDataConnectionPromptDialog
  {
    private Button btConnect;
    private Button btCancel;
    private GroupBox groupBox;
    private Label lbPassword;
    private TextBox edPassword;
    private Container components;
    private IDataConnectionSupport connectionSupport;
    private TextBox edHost;
    private Label lbHost;
    private Label lbUser;
    private TextBox edUser;
    private Label lbPort;
    private DevExpress.XtraEditors.SpinEdit edPort;
    private TextBox edDatabase;
    private Label lbDatabase;
    private string oldConnectionString;
    /// <summary>
    /// Counts down on each server error; at zero DialogResult becomes Cancel, which closes the
    /// modal dialog.
    /// </summary>
    private int attemptsLeft = 3;
    /// <summary>
    /// Parsed from the saved connection string in ShowDialog, so keys the form does not show stay
    /// in the string that Connect writes.
    /// </summary>
    private MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();

    public MySqlConnectForm()
    {
      InitializeComponent();
      LocalizeComponent();
      // Focus starts on the password because ShowDialog fills every field except that one.
      ActiveControl = edPassword;
      Font = WinUtils.FontTahoma;
      WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    protected override void OnHelpRequested(HelpEventArgs e)
    {
      ServiceManager.Help.ShowHelpFromF1Keyword(HelpKeywords.ConnectionPrompt);
      // Marking the event handled stops parent controls from handling the help request as well.
      e.Handled = true;
      base.OnHelpRequested(e);
    }

    private void HandleConnectError(MySqlException exception)
    {
      attemptsLeft--;
      if (attemptsLeft == 0)
        DialogResult = DialogResult.Cancel;

      // Code 1045 sends focus to the password field and codes 2003 and 2005 to the host field; any
      // other code leaves focus where it is.
      switch (exception.Code)
      {
        case 1045:
          ActiveControl = edPassword;
          break;
        case 2003:
        case 2005:
          ActiveControl = edHost;
          break;
      }
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// The port editor takes whole numbers from 1 to 65535, is masked to at most five digits and
    /// starts at 3306. Cancel closes the dialog through its DialogResult, and Connect through its
    /// click handler.
    /// </summary>
    private void InitializeComponent()
    {
      this.groupBox = new System.Windows.Forms.GroupBox();
      this.edDatabase = new System.Windows.Forms.TextBox();
      this.lbDatabase = new System.Windows.Forms.Label();
      this.edPort = new DevExpress.XtraEditors.SpinEdit();
      this.lbPort = new System.Windows.Forms.Label();
      this.edHost = new System.Windows.Forms.TextBox();
      this.lbHost = new System.Windows.Forms.Label();
      this.edPassword = new System.Windows.Forms.TextBox();
      this.lbPassword = new System.Windows.Forms.Label();
      this.edUser = new System.Windows.Forms.TextBox();
      this.lbUser = new System.Windows.Forms.Label();
      this.btConnect = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.groupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.edPort.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // groupBox
      // 
      this.groupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
        this.edDatabase,
        this.lbDatabase,
        this.edPort,
        this.lbPort,
        this.edHost,
        this.lbHost,
        this.edPassword,
        this.lbPassword,
        this.edUser,
        this.lbUser});
      this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.groupBox.Location = new System.Drawing.Point(8, 0);
      this.groupBox.Name = "groupBox";
      this.groupBox.Size = new System.Drawing.Size(224, 160);
      this.groupBox.TabIndex = 0;
      // 
      // edDatabase
      // 
      this.edDatabase.Location = new System.Drawing.Point(88, 128);
      this.edDatabase.Name = "edDatabase";
      this.edDatabase.Size = new System.Drawing.Size(124, 21);
      this.edDatabase.TabIndex = 7;
      this.edDatabase.Text = "";
      // 
      // lbDatabase
      // 
      this.lbDatabase.AutoSize = true;
      this.lbDatabase.Location = new System.Drawing.Point(8, 132);
      this.lbDatabase.Name = "lbDatabase";
      this.lbDatabase.Size = new System.Drawing.Size(51, 14);
      this.lbDatabase.TabIndex = 6;
      // 
      // edPort
      // 
      this.edPort.Location = new System.Drawing.Point(88, 100);
      this.edPort.EditValue = new decimal(new int[] {
        3306,
        0,
        0,
        0});
      this.edPort.Name = "edPort";
      this.edPort.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
      this.edPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
        new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edPort.Properties.IsFloatValue = false;
      this.edPort.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.edPort.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
      this.edPort.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edPort.Properties.Mask.EditMask = "\\d{1,5}";
      this.edPort.Properties.MaxValue = new decimal(new int[] {
        65535,
        0,
        0,
        0});
      this.edPort.Properties.MinValue = new decimal(new int[] {
        1,
        0,
        0,
        0});
      this.edPort.Size = new System.Drawing.Size(124, 21);
      this.edPort.TabIndex = 5;
      // 
      // lbPort
      // 
      this.lbPort.AutoSize = true;
      this.lbPort.Location = new System.Drawing.Point(8, 104);
      this.lbPort.Name = "lbPort";
      this.lbPort.Size = new System.Drawing.Size(24, 14);
      this.lbPort.TabIndex = 3;
      // 
      // edHost
      // 
      this.edHost.Location = new System.Drawing.Point(88, 72);
      this.edHost.Name = "edHost";
      this.edHost.Size = new System.Drawing.Size(124, 21);
      this.edHost.TabIndex = 2;
      this.edHost.Text = "";
      // 
      // lbHost
      // 
      this.lbHost.AutoSize = true;
      this.lbHost.Location = new System.Drawing.Point(8, 76);
      this.lbHost.Name = "lbHost";
      this.lbHost.Size = new System.Drawing.Size(27, 14);
      this.lbHost.TabIndex = 2;
      // 
      // edPassword
      // 
      this.edPassword.Location = new System.Drawing.Point(88, 44);
      this.edPassword.Name = "edPassword";
      this.edPassword.PasswordChar = '*';
      this.edPassword.Size = new System.Drawing.Size(124, 21);
      this.edPassword.TabIndex = 1;
      this.edPassword.Text = "";
      // 
      // lbPassword
      // 
      this.lbPassword.AutoSize = true;
      this.lbPassword.Location = new System.Drawing.Point(8, 48);
      this.lbPassword.Name = "lbPassword";
      this.lbPassword.Size = new System.Drawing.Size(51, 14);
      this.lbPassword.TabIndex = 1;
      // 
      // edUser
      // 
      this.edUser.Location = new System.Drawing.Point(88, 16);
      this.edUser.Name = "edUser";
      this.edUser.Size = new System.Drawing.Size(124, 21);
      this.edUser.TabIndex = 0;
      this.edUser.Text = "";
      // 
      // lbUser
      // 
      this.lbUser.AutoSize = true;
      this.lbUser.Location = new System.Drawing.Point(8, 20);
      this.lbUser.Name = "lbUser";
      this.lbUser.Size = new System.Drawing.Size(27, 14);
      this.lbUser.TabIndex = 0;
      // 
      // btConnect
      // 
      this.btConnect.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btConnect.Location = new System.Drawing.Point(43, 168);
      this.btConnect.Name = "btConnect";
      this.btConnect.Size = new System.Drawing.Size(75, 25);
      this.btConnect.TabIndex = 1;
      this.btConnect.Click += new System.EventHandler(this.btConnect_Click);
      // 
      // btCancel
      // 
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btCancel.Location = new System.Drawing.Point(123, 168);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 25);
      this.btCancel.TabIndex = 2;
      // 
      // MySqlConnectForm
      // 
      this.AcceptButton = this.btConnect;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(239, 199);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
        this.groupBox,
        this.btCancel,
        this.btConnect});
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.HelpButton = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "MySqlConnectForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Closed += new System.EventHandler(this.MySqlConnectForm_Closed);
      this.groupBox.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.edPort.Properties)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion

    private void LocalizeComponent()
    {
      lbDatabase.Text = MySqlRes.MySqlConnectForm_lbDatabaseText;
      lbPort.Text = MySqlRes.MySqlConnectForm_lbPortText;
      lbHost.Text = MySqlRes.MySqlConnectForm_lbHostText;
      lbPassword.Text = MySqlRes.MySqlConnectForm_lbPasswordText;
      lbUser.Text = MySqlRes.MySqlConnectForm_lbUserText;
      btConnect.Text = MySqlRes.MySqlConnectForm_btConnectText;
      btCancel.Text = MySqlRes.MySqlConnectForm_btCancelText;
      Text = MySqlRes.MySqlConnectForm_Text;
    }

    private void btConnect_Click(object sender, EventArgs e)
    {
      ServiceManager.Wait.Start();
      try
      {
        try
        {
          // Each field is written only when it differs from the builder's current value.
          if (builder.UserId != edUser.Text)
            builder.UserId = edUser.Text;

          if (builder.Password != edPassword.Text)
            builder.Password = edPassword.Text;

          if (builder.Host != edHost.Text)
            builder.Host = edHost.Text;

          // An empty or non-numeric port throws here and is reported by the last catch, and no
          // connection is opened.
          int port = Convert.ToInt32(edPort.Text);
          if (builder.Port != port)
          {
            // 3306, the editor's starting value, is removed from the string instead of being
            // written out; any other port is stored.
            if (port == 3306)
              builder.Remove("Port");
            else
              builder.Port = port;
          }

          if (builder.Database != edDatabase.Text)
            builder.Database = edDatabase.Text;

          IDataConnection dataConnection = connectionSupport.DataConnection;
          // The connection's display string changes before the open, and the Closed handler rolls
          // it back unless the dialog ends with OK.
          dataConnection.DisplayConnectionString = builder.ConnectionString;
          connectionSupport.InternalOpen();
          DialogResult = DialogResult.OK;
        }
        catch (InvalidOperationException)
        {
          ServiceManager.Messages.ShowWarning(null, SR.ConnectionEditorForm_EmptyConnectionString);
        }
        catch (MySqlException ex)
        {
          HandleConnectError(ex);
          ServiceManager.Messages.ShowError(this, ex);
        }
        catch (ApplicationException ex)
        {
          // Errors wrapped by the connection layer still count against the attempt limit when the
          // inner exception is a MySqlException.
          if (ex.InnerException is MySqlException)
            HandleConnectError((MySqlException)ex.InnerException);
          ServiceManager.Messages.ShowError(this, ex);
        }
        catch (Exception ex)
        {
          ServiceManager.Messages.ShowError(this, ex);
        }
      }
      finally
      {
        ServiceManager.Wait.Stop();
      }
    }

    /// <summary>
    /// Restores the saved string after Cancel, after the attempts run out, or when the window is
    /// closed, so a failed edit leaves the connection as it was.
    /// </summary>
    private void MySqlConnectForm_Closed(object sender, EventArgs e)
    {
      if (DialogResult != DialogResult.OK)
      {
        IDataConnection dataConnection = connectionSupport.DataConnection;
        dataConnection.DisplayConnectionString = oldConnectionString;
      }
    }

    public DialogResult ShowDialog(IDataConnectionSupport connectionSupport)
    {
      oldConnectionString = connectionSupport.ConnectionString;
      this.connectionSupport = connectionSupport;
      builder.ConnectionString = oldConnectionString;
      edUser.Text = builder.UserId;
      edHost.Text = builder.Host;
      edPort.Text = builder.Port.ToString();
      edDatabase.Text = builder.Database;
      return base.ShowDialog();
    }
  }
}
