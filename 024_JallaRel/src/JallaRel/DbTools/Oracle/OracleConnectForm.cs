/*
 * Asks for the user name, password and server of an Oracle connection, starting from the
 * connection string of the given IDataConnectionSupport, and offers the data sources that
 * OracleConnection.GetDataSources reports. On Connect, any changed fields are written into the
 * builder, its string becomes the display connection string, and InternalOpen is tried; success
 * closes the dialog with OK. Each Oracle failure uses up one of three tries and moves focus to the
 * field the error code points at. Closing without OK restores the original connection string.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Oracle;
using JallaRel.Oracle;

namespace JallaRel.DbTools.Oracle
{
	internal class OracleConnectForm : SizeableDialog
	{
		private Button btCancel;
		private Button btConnect;
		private GroupBox groupBox;
		private Label lbUsername;
		private Label lbPassword;
		private Label lbServer;
		private TextBox edUsername;
		private TextBox edPassword;
		private ComboBox edServer;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private IDataConnectionSupport _dataConnectionSupport;
		/// <summary>
		/// Counts down on each OracleException; at 0, DialogResult becomes Cancel, which closes the
		/// dialog after the error message is shown.
		/// </summary>
		private int _triesCount = 3;
		private OracleConnectionStringBuilder _connectionStringBuilder = new OracleConnectionStringBuilder();
		/// <summary>
		/// The connection string as it was when the dialog opened, put back on any close without
		/// OK.
		/// </summary>
		private string _connectionString;

		public OracleConnectForm(IDataConnectionSupport dataConnectionSupport)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			InitializeText();

			_connectionString = dataConnectionSupport.ConnectionString;
			_dataConnectionSupport = dataConnectionSupport;
			_connectionStringBuilder.ConnectionString = _connectionString;

			edUsername.Text		= _connectionStringBuilder.UserId;
			edServer.Text		= _connectionStringBuilder.Server;

			// Focus goes to the first empty field. The password box is never filled before this
			// check, so a known user name sends focus to the password.
			if (edUsername.Text == "")
				ActiveControl	= edUsername;
			else if (edPassword.Text == "")
				ActiveControl	= edPassword;

			try
			{
				// If listing the data sources fails, the drop-down is left empty, but a server
				// name can still be typed.
				string[] lsSIDs = OracleConnection.GetDataSources();
				for (int i = 0; i < lsSIDs.Length; i++)
				{
					edServer.Items.Add(lsSIDs[i]);
				}
			}
			catch
			{
				edServer.Items.Clear();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region [ protected ]

		protected override void OnHelpRequested(HelpEventArgs e)
		{
			ServiceManager.Help.ShowHelpFromF1Keyword(HelpKeywords.ConnectionPrompt);
			e.Handled		= true;
			base.OnHelpRequested(e);
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btCancel		= new System.Windows.Forms.Button();
			this.btConnect		= new System.Windows.Forms.Button();
			this.lbServer		= new System.Windows.Forms.Label();
			this.lbUsername		= new System.Windows.Forms.Label();
			this.groupBox		= new System.Windows.Forms.GroupBox();
			this.edUsername		= new System.Windows.Forms.TextBox();
			this.lbPassword		= new System.Windows.Forms.Label();
			this.edPassword		= new System.Windows.Forms.TextBox();
			this.edServer		= new System.Windows.Forms.ComboBox();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// edPassword
			// 
			this.edPassword.Location = new System.Drawing.Point(88, 56);
			this.edPassword.Name	= "edPassword";
			this.edPassword.PasswordChar = '*';
			this.edPassword.Size = new System.Drawing.Size(113, 20);
			this.edPassword.TabIndex = 1;
			this.edPassword.Text = "";
			// 
			// edServer
			// 
			this.edServer.Location = new System.Drawing.Point(88, 88);
			this.edServer.Name			= "edServer";
			this.edServer.Size			= new System.Drawing.Size(113, 21);
			this.edServer.TabIndex		= 2;
			// 
			// lbServer
			// 
			this.lbServer.Location		= new System.Drawing.Point(10, 92);
			this.lbServer.Name			= "lbServer";
			this.lbServer.Size			= new System.Drawing.Size(64, 16);
			this.lbServer.TabIndex		= 2;
			// 
			// lbUsername
			// 
			this.lbUsername.Location	= new System.Drawing.Point(10, 28);
			this.lbUsername.Name		= "lbUsername";
			this.lbUsername.Size		= new System.Drawing.Size(64, 16);
			this.lbUsername.TabIndex	= 0;
			// 
			// groupBox
			// 
			this.groupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.edUsername,
						this.edServer,
						this.edPassword,
						this.lbServer,
						this.lbPassword,
						this.lbUsername});
			this.groupBox.FlatStyle 	= System.Windows.Forms.FlatStyle.System;
			this.groupBox.Location		= new System.Drawing.Point(12, 0);
			this.groupBox.Name			= "groupBox";
			this.groupBox.Size			= new System.Drawing.Size(216, 128);
			this.groupBox.TabIndex		= 0;
			this.groupBox.TabStop		= false;
			// 
			// edUsername
			// 
			this.edUsername.Location	= new System.Drawing.Point(88, 24);
			this.edUsername.Name		= "edUsername";
			this.edUsername.Size		= new System.Drawing.Size(113, 20);
			this.edUsername.TabIndex	= 0;
			this.edUsername.Text		= "";
			// 
			// lbPassword
			// 
			this.lbPassword.Location	= new System.Drawing.Point(10, 60);
			this.lbPassword.Name		= "lbPassword";
			this.lbPassword.Size		= new System.Drawing.Size(64, 16);
			this.lbPassword.TabIndex	= 1;
			// 
			// btCancel
			// 
			this.btCancel.DialogResult	= System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle		= System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location		= new System.Drawing.Point(124, 138);
			this.btCancel.Name			= "btCancel";
			this.btCancel.TabIndex		= 2;
			// 
			// btConnect
			// 
			this.btConnect.FlatStyle	= System.Windows.Forms.FlatStyle.System;
			this.btConnect.Location		= new System.Drawing.Point(40, 138);
			this.btConnect.Name			= "btConnect";
			this.btConnect.TabIndex		= 1;
			this.btConnect.Click		+= new EventHandler(btConnect_Click);
			// 
			// OracleConnectForm
			// 
			this.AcceptButton			= this.btConnect;
			this.AutoScaleBaseSize		= new System.Drawing.Size(5, 13);
			this.CancelButton			= this.btCancel;
			this.ClientSize				= new System.Drawing.Size(239, 171);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
						this.groupBox,
						this.btCancel,
						this.btConnect});
			this.FormBorderStyle		= System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox			= false;
			this.MinimizeBox			= false;
			this.Name					= "OracleConnectForm";
			this.ShowInTaskbar			= false;
			this.StartPosition			= System.Windows.Forms.FormStartPosition.CenterParent;
			this.Closed					+= new EventHandler(OracleConnectForm_Closed);
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void InitializeText()
		{
			lbServer.Text		= OracleRes.OracleConnectForm_lbServerText;
			lbUsername.Text		= OracleRes.OracleConnectForm_lbUsernameText;
			lbPassword.Text		= OracleRes.OracleConnectForm_lbPasswordText;
			btCancel.Text		= OracleRes.OracleConnectForm_btCancelText;
			btConnect.Text		= OracleRes.OracleConnectForm_btConnectText;
			Text				= OracleRes.OracleConnectForm_Text;
		}

		#region [ Event ]
		private void btConnect_Click(object sender, EventArgs e)
		{
			ServiceManager.Wait.Start(); 
			try
			{
				// Only values that differ from the builder's current ones are assigned.
				if (_connectionStringBuilder.UserId != edUsername.Text)
					_connectionStringBuilder.UserId	= edUsername.Text;

				if (_connectionStringBuilder.Password != edPassword.Text)
					_connectionStringBuilder.Password	= edPassword.Text;

				if (_connectionStringBuilder.Server != edServer.Text)
					_connectionStringBuilder.Server = edServer.Text;

				_dataConnectionSupport.DataConnection.DisplayConnectionString = 
					_connectionStringBuilder.ConnectionString;
				_dataConnectionSupport.InternalOpen();		
				DialogResult	= DialogResult.OK;
			}
			catch (InvalidOperationException)
			{
				// Shown as an empty-connection-string warning; this case does not use up a try.
				ServiceManager.Messages.ShowWarning(null, SR.ConnectionEditorForm_EmptyConnectionString);
			}
			catch (ApplicationException ex)
			{
				if (ex.InnerException is OracleException)
				{
					_triesCount--;
					if (_triesCount == 0)
						DialogResult = DialogResult.Cancel;
					// Codes 1005 and 1017 move focus to the password box, except that 1017 leaves
					// it on the user name box if that box has focus; 12154 and 12203 move it to
					// the server box, and any other code leaves focus where it is.
					switch (((OracleException) ex.InnerException).Code)
					{
						case 1005: ActiveControl = edPassword;
							break;
						case 1017: if (ActiveControl != edUsername)
									   ActiveControl = edPassword;
							break;
						case 12154:
						case 12203: ActiveControl = edServer;
							break;
					}
				}

				ServiceManager.Messages.ShowError(this, ex);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void OracleConnectForm_Closed(object sender, EventArgs e)
		{
			// Any close without OK, including the one forced when the tries run out, rolls back
			// the display string that the Connect click set.
			if (DialogResult != DialogResult.OK)
				_dataConnectionSupport.DataConnection.DisplayConnectionString = _connectionString;
		}
		#endregion
	}

}
