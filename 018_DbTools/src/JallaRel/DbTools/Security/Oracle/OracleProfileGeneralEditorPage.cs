/*
 * A WinForms editor page for the general settings of an Oracle profile: its name and nine resource
 * limits, each limit in a combo box that lists the profile's default and unlimited values but
 * still accepts typed text. The constructor builds the controls, fills the lists and captions, and
 * only then wires the TextChanged handlers. LoadToControls copies the profile into the controls
 * and creates the name converter. Each handler then writes one control's text back to the same
 * LocalObject and sets WasChanged, doing nothing while the inherited loading flag is true.
 * OnResize stretches every editor to follow the parent's width.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using SchemaObjectNameConverter = JallaRel.DbTools.Utils.SchemaObjectNameConverter;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.Security.Oracle
{
	/// <summary>
	/// Summary description for OracleProfileGeneralEditor.
	/// </summary>
	internal class OracleProfileGeneralEditorPage : SecurityEditorPage
	{
		private System.Windows.Forms.Label lbCpuPerSession;
		private System.Windows.Forms.ComboBox cbCpuPerSession;
		private System.Windows.Forms.ComboBox cbCpuPerCall;
		private System.Windows.Forms.Label lbCpuPerCall;
		private System.Windows.Forms.ComboBox cbConnectTime;
		private System.Windows.Forms.Label lbConnectTime;
		private System.Windows.Forms.ComboBox cbIdleTime;
		private System.Windows.Forms.Label lbIdleTime;
		private System.Windows.Forms.ComboBox cbPrivateSga;
		private System.Windows.Forms.Label lbPrivateSga;
		private System.Windows.Forms.ComboBox cbLogicalReadsPerCall;
		private System.Windows.Forms.Label lbLogicalReadsPerCall;
		private System.Windows.Forms.ComboBox cbLogicalReadsPerSession;
		private System.Windows.Forms.Label lbLogicalReadsPerSession;
		private System.Windows.Forms.ComboBox cbSessionsPerUser;
		private System.Windows.Forms.Label lbSessionsPerUser;
		private System.Windows.Forms.ComboBox cbCompositeLimit;
		private System.Windows.Forms.Label lbCompositeLimit;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.TextBox edName;
		/// <summary>
		/// Stays null until LoadToControls has run for an OracleProfile; edName_TextChanged tests
		/// it before validating.
		/// </summary>
		private SchemaObjectNameConverter nameConverter;
        private System.ComponentModel.Container components = null;
		
		public OracleProfileGeneralEditorPage(DbObjectEditor editor)
			: base(editor)
		{
			InitializeComponent();

			Init();

			SetCaptions();

			// Handlers are attached after InitializeComponent, Init and SetCaptions, so text set
			// during construction is never copied into LocalObject.
			edName.TextChanged += new System.EventHandler(edName_TextChanged);
			cbCpuPerSession.TextChanged += new System.EventHandler(cbCpuPerSession_TextChanged);
			cbCpuPerCall.TextChanged += new System.EventHandler(cbCpuPerCall_TextChanged);
			cbConnectTime.TextChanged += new System.EventHandler(cbConnectTime_TextChanged);
			cbIdleTime.TextChanged += new System.EventHandler(cbIdleTime_TextChanged);
			cbSessionsPerUser.TextChanged += new System.EventHandler(cbSessionsPerUser_TextChanged);
			cbLogicalReadsPerSession.TextChanged += new System.EventHandler(cbLogicalReadsPerSession_TextChanged);
			cbLogicalReadsPerCall.TextChanged += new System.EventHandler(cbLogicalReadsPerCall_TextChanged);
			cbPrivateSga.TextChanged += new System.EventHandler(cbPrivateSga_TextChanged);
			cbCompositeLimit.TextChanged += new System.EventHandler(cbCompositeLimit_TextChanged);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            // components is never assigned in this class, so in practice only base disposal runs.
            if (disposing  && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        #region Component Designer generated code
        /// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbCpuPerSession = new System.Windows.Forms.Label();
			this.cbCpuPerSession = new System.Windows.Forms.ComboBox();
			this.cbCpuPerCall = new System.Windows.Forms.ComboBox();
			this.lbCpuPerCall = new System.Windows.Forms.Label();
			this.cbConnectTime = new System.Windows.Forms.ComboBox();
			this.lbConnectTime = new System.Windows.Forms.Label();
			this.cbIdleTime = new System.Windows.Forms.ComboBox();
			this.lbIdleTime = new System.Windows.Forms.Label();
			this.cbPrivateSga = new System.Windows.Forms.ComboBox();
			this.lbPrivateSga = new System.Windows.Forms.Label();
			this.cbLogicalReadsPerCall = new System.Windows.Forms.ComboBox();
			this.lbLogicalReadsPerCall = new System.Windows.Forms.Label();
			this.cbLogicalReadsPerSession = new System.Windows.Forms.ComboBox();
			this.lbLogicalReadsPerSession = new System.Windows.Forms.Label();
			this.cbSessionsPerUser = new System.Windows.Forms.ComboBox();
			this.lbSessionsPerUser = new System.Windows.Forms.Label();
			this.cbCompositeLimit = new System.Windows.Forms.ComboBox();
			this.lbCompositeLimit = new System.Windows.Forms.Label();
			this.lbName = new System.Windows.Forms.Label();
			this.edName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lbCpuPerSession
			// 
			this.lbCpuPerSession.AutoSize = true;
			this.lbCpuPerSession.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCpuPerSession.Location = new System.Drawing.Point(16, 44);
			this.lbCpuPerSession.Name = "lbCpuPerSession";
			this.lbCpuPerSession.Size = new System.Drawing.Size(130, 16);
			this.lbCpuPerSession.TabIndex = 2;
			// 
			// cbCpuPerSession
			// 
			this.cbCpuPerSession.Location = new System.Drawing.Point(150, 40);
			this.cbCpuPerSession.Name = "cbCpuPerSession";
			this.cbCpuPerSession.Size = new System.Drawing.Size(168, 21);
			this.cbCpuPerSession.TabIndex = 4;
			// 
			// cbCpuPerCall
			// 
			this.cbCpuPerCall.Location = new System.Drawing.Point(150, 72);
			this.cbCpuPerCall.Name = "cbCpuPerCall";
			this.cbCpuPerCall.Size = new System.Drawing.Size(168, 21);
			this.cbCpuPerCall.TabIndex = 6;
			// 
			// lbCpuPerCall
			// 
			this.lbCpuPerCall.AutoSize = true;
			this.lbCpuPerCall.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCpuPerCall.Location = new System.Drawing.Point(16, 76);
			this.lbCpuPerCall.Name = "lbCpuPerCall";
			this.lbCpuPerCall.Size = new System.Drawing.Size(109, 16);
			this.lbCpuPerCall.TabIndex = 5;
			// 
			// cbConnectTime
			// 
			this.cbConnectTime.Location = new System.Drawing.Point(150, 104);
			this.cbConnectTime.Name = "cbConnectTime";
			this.cbConnectTime.Size = new System.Drawing.Size(168, 21);
			this.cbConnectTime.TabIndex = 8;
			// 
			// lbConnectTime
			// 
			this.lbConnectTime.AutoSize = true;
			this.lbConnectTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbConnectTime.Location = new System.Drawing.Point(16, 108);
			this.lbConnectTime.Name = "lbConnectTime";
			this.lbConnectTime.Size = new System.Drawing.Size(107, 16);
			this.lbConnectTime.TabIndex = 7;
			// 
			// cbIdleTime
			// 
			this.cbIdleTime.Location = new System.Drawing.Point(150, 136);
			this.cbIdleTime.Name = "cbIdleTime";
			this.cbIdleTime.Size = new System.Drawing.Size(168, 21);
			this.cbIdleTime.TabIndex = 10;
			// 
			// lbIdleTime
			// 
			this.lbIdleTime.AutoSize = true;
			this.lbIdleTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbIdleTime.Location = new System.Drawing.Point(16, 140);
			this.lbIdleTime.Name = "lbIdleTime";
			this.lbIdleTime.Size = new System.Drawing.Size(83, 16);
			this.lbIdleTime.TabIndex = 9;
			// 
			// cbPrivateSga
			// 
			this.cbPrivateSga.Location = new System.Drawing.Point(150, 264);
			this.cbPrivateSga.Name = "cbPrivateSga";
			this.cbPrivateSga.Size = new System.Drawing.Size(168, 21);
			this.cbPrivateSga.TabIndex = 18;
			// 
			// lbPrivateSga
			// 
			this.lbPrivateSga.AutoSize = true;
			this.lbPrivateSga.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbPrivateSga.Location = new System.Drawing.Point(16, 268);
			this.lbPrivateSga.Name = "lbPrivateSga";
			this.lbPrivateSga.Size = new System.Drawing.Size(108, 16);
			this.lbPrivateSga.TabIndex = 17;
			// 
			// cbLogicalReadsPerCall
			// 
			this.cbLogicalReadsPerCall.Location = new System.Drawing.Point(150, 232);
			this.cbLogicalReadsPerCall.Name = "cbLogicalReadsPerCall";
			this.cbLogicalReadsPerCall.Size = new System.Drawing.Size(168, 21);
			this.cbLogicalReadsPerCall.TabIndex = 16;
			// 
			// lbLogicalReadsPerCall
			// 
			this.lbLogicalReadsPerCall.AutoSize = true;
			this.lbLogicalReadsPerCall.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbLogicalReadsPerCall.Location = new System.Drawing.Point(16, 236);
			this.lbLogicalReadsPerCall.Name = "lbLogicalReadsPerCall";
			this.lbLogicalReadsPerCall.Size = new System.Drawing.Size(63, 16);
			this.lbLogicalReadsPerCall.TabIndex = 15;
			// 
			// cbLogicalReadsPerSession
			// 
			this.cbLogicalReadsPerSession.Location = new System.Drawing.Point(150, 200);
			this.cbLogicalReadsPerSession.Name = "cbLogicalReadsPerSession";
			this.cbLogicalReadsPerSession.Size = new System.Drawing.Size(168, 21);
			this.cbLogicalReadsPerSession.TabIndex = 14;
			// 
			// lbLogicalReadsPerSession
			// 
			this.lbLogicalReadsPerSession.AutoSize = true;
			this.lbLogicalReadsPerSession.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbLogicalReadsPerSession.Location = new System.Drawing.Point(16, 204);
			this.lbLogicalReadsPerSession.Name = "lbLogicalReadsPerSession";
			this.lbLogicalReadsPerSession.Size = new System.Drawing.Size(84, 16);
			this.lbLogicalReadsPerSession.TabIndex = 13;
			// 
			// cbSessionsPerUser
			// 
			this.cbSessionsPerUser.Location = new System.Drawing.Point(150, 168);
			this.cbSessionsPerUser.Name = "cbSessionsPerUser";
			this.cbSessionsPerUser.Size = new System.Drawing.Size(168, 21);
			this.cbSessionsPerUser.TabIndex = 12;
			// 
			// lbSessionsPerUser
			// 
			this.lbSessionsPerUser.AutoSize = true;
			this.lbSessionsPerUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSessionsPerUser.Location = new System.Drawing.Point(16, 172);
			this.lbSessionsPerUser.Name = "lbSessionsPerUser";
			this.lbSessionsPerUser.Size = new System.Drawing.Size(80, 16);
			this.lbSessionsPerUser.TabIndex = 11;
			// 
			// cbCompositeLimit
			// 
			this.cbCompositeLimit.Location = new System.Drawing.Point(150, 296);
			this.cbCompositeLimit.Name = "cbCompositeLimit";
			this.cbCompositeLimit.Size = new System.Drawing.Size(168, 21);
			this.cbCompositeLimit.TabIndex = 20;
			// 
			// lbCompositeLimit
			// 
			this.lbCompositeLimit.AutoSize = true;
			this.lbCompositeLimit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCompositeLimit.Location = new System.Drawing.Point(16, 300);
			this.lbCompositeLimit.Name = "lbCompositeLimit";
			this.lbCompositeLimit.Size = new System.Drawing.Size(89, 16);
			this.lbCompositeLimit.TabIndex = 19;
			// 
			// lbName
			// 
			this.lbName.AutoSize = true;
			this.lbName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbName.Location = new System.Drawing.Point(16, 12);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(38, 16);
			this.lbName.TabIndex = 21;
			// 
			// edName
			// 
			this.edName.Location = new System.Drawing.Point(150, 8);
			this.edName.Name = "edName";
			this.edName.Size = new System.Drawing.Size(168, 20);
			this.edName.TabIndex = 22;
			this.edName.Text = "";
			// 
			// OracleProfileGeneralEditor
			// 
			this.Controls.Add(this.lbName);
			this.Controls.Add(this.edName);
			this.Controls.Add(this.cbCompositeLimit);
			this.Controls.Add(this.lbCompositeLimit);
			this.Controls.Add(this.cbPrivateSga);
			this.Controls.Add(this.lbPrivateSga);
			this.Controls.Add(this.cbLogicalReadsPerCall);
			this.Controls.Add(this.lbLogicalReadsPerCall);
			this.Controls.Add(this.cbLogicalReadsPerSession);
			this.Controls.Add(this.lbLogicalReadsPerSession);
			this.Controls.Add(this.cbSessionsPerUser);
			this.Controls.Add(this.lbSessionsPerUser);
			this.Controls.Add(this.cbIdleTime);
			this.Controls.Add(this.lbIdleTime);
			this.Controls.Add(this.cbConnectTime);
			this.Controls.Add(this.lbConnectTime);
			this.Controls.Add(this.cbCpuPerCall);
			this.Controls.Add(this.lbCpuPerCall);
			this.Controls.Add(this.cbCpuPerSession);
			this.Controls.Add(this.lbCpuPerSession);
			this.AutoScroll = true;
			this.Name = "OracleProfileGeneralEditor";
			this.Size = new System.Drawing.Size(400, 336);
			this.ResumeLayout(false);
		}
        #endregion

        #region Public members

        public override string Id
		{
			// Fixed key that identifies this page among the editor's pages.
			get { return "General"; }
		}

        public override void LoadToControls(DbObject localObject)
		{
			base.LoadToControls(localObject);

			// For any other object type the controls keep whatever they held before.
			if (LocalObject is OracleProfile)
			{
				OracleProfile profile = (OracleProfile)LocalObject;

    			// This value is replaced a few lines below by the converter's validated form of
    			// the name.
    			this.edName.Text = profile.Name;

				// The converter comes from the connection's factory; the cast throws
				// InvalidCastException if the factory returns another type.
				nameConverter = (SchemaObjectNameConverter)LocalObject.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
                // Quotes are removed from the parameter object's own Name, so the object changes
                // as well as the display.
                if (nameConverter.IsQuoted(localObject.Name))
                    localObject.Name = nameConverter.ClearQuotes(localObject.Name);
					
				this.edName.Text = nameConverter.Validate(
                     localObject.Name,
                     ValidateOptions.AllowPropertySet
                    );

				// The name can be edited only while the profile does not yet exist in the
				// database.
				this.edName.Enabled = profile.IsNotCreated;
				this.cbCpuPerSession.Text = profile.CpuPerSession;
				this.cbCpuPerCall.Text = profile.CpuPerCall;
				this.cbConnectTime.Text = profile.ConnectTime;
				this.cbIdleTime.Text = profile.IdleTime;
				this.cbSessionsPerUser.Text = profile.SessionsPerUser;
				this.cbLogicalReadsPerSession.Text = profile.LogicalReadsPerSession;
				this.cbLogicalReadsPerCall.Text = profile.LogicalReadsPerCall;
				this.cbPrivateSga.Text = profile.PrivateSga;
				this.cbCompositeLimit.Text = profile.CompositeLimit;
			}
		}

        #endregion

        #region Protected members

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			if (Parent != null && edName != null)
			{
                // The parent width is floored at 400 and scaled by 1.62/2.62, then the editors'
                // left edge is subtracted: a parent of 524 gives 524/2.62=200, times 1.62=324,
                // minus 150 = 174 pixels.
                int textWidth = Parent.Width > 400 ? Parent.Width : 400;
				textWidth = (int) ((textWidth / 2.62) * 1.62) - edName.Left;

			    foreach(Control ctl in Controls)
				{
					if (ctl is ComboBox || ctl is TextBox)
					{
						ctl.Width = textWidth;
						// Unfocused combo boxes have their selection cleared so the resized text
						// does not show up highlighted.
						if (!ctl.Focused && ctl is ComboBox)
							((ComboBox) ctl).SelectionLength = 0;
					}
				}
			}
		}

        #endregion

        #region Private members

		private void Init()
		{
			// Every combo box gets the same two preset entries; the default DropDown style still
			// lets the user type any other value.
			cbCpuPerSession.Items.AddRange(new object[]
				{
				OracleProfile.defaultValue,
				OracleProfile.unlimitedValue,
				});

			cbCpuPerCall.Items.AddRange(new object []
				{
				OracleProfile.defaultValue,
				OracleProfile.unlimitedValue,
				});

			cbConnectTime.Items.AddRange(new object[]
				{
				OracleProfile.defaultValue,
				OracleProfile.unlimitedValue,
				});

			cbIdleTime.Items.AddRange(new object [] 
			{
			OracleProfile.defaultValue,
			OracleProfile.unlimitedValue,
			});

			cbSessionsPerUser.Items.AddRange(new object[] 
			{
			OracleProfile.defaultValue,
			OracleProfile.unlimitedValue,
			});

		
			cbLogicalReadsPerSession.Items.AddRange(new object[] 
			{
			OracleProfile.defaultValue,
			OracleProfile.unlimitedValue,
			});

			cbLogicalReadsPerCall.Items.AddRange( new object[] 
			{
			OracleProfile.defaultValue,
			OracleProfile.unlimitedValue,
			});

			cbPrivateSga.Items.AddRange(new object[] 
			{
			OracleProfile.defaultValue,
			OracleProfile.unlimitedValue,
			});


			cbCompositeLimit.Items.AddRange(new object[] 
			{
			OracleProfile.defaultValue,
			OracleProfile.unlimitedValue,
			});


			// With large fonts every text box and combo box moves 36 pixels right of the designed
			// edName position, while the labels stay at 16 to leave room for wider captions;
			// OnResize then measures from this new left edge.
			if (WinUtils.SystemHasLargeFonts)
			{
                int newLeft = edName.Left + 36;
				foreach(Control ctl in Controls)
				{
                    if (ctl is ComboBox || ctl is TextBox)
					{
						ctl.Left = newLeft;
					}
				}
			}
		}

		/// <summary>
		/// Label captions come from the resource class, not from the designer code.
		/// </summary>
		private void SetCaptions()
		{
			lbCpuPerSession.Text = OracleObjectEditorsRes.OracleProfileGeneralEditorPage_lbCpuPerSessionText;
			lbCpuPerCall.Text = OracleObjectEditorsRes.OracleProfileGeneralEditorPage_lbCpuPerCallText;
			lbConnectTime.Text = OracleObjectEditorsRes.OracleProfileGeneralEditorPage_lbConnectTimeText;
			lbIdleTime.Text = OracleObjectEditorsRes.OracleProfileGeneralEditorPage_lbIdleTimeText;
			lbPrivateSga.Text = OracleObjectEditorsRes.OracleProfileGeneralEditorPage_lbPrivateSgaText;
			lbLogicalReadsPerCall.Text = OracleObjectEditorsRes.OracleProfileGeneralEditorPage_lbLogicalReadsPerCallText;
			lbLogicalReadsPerSession.Text = OracleObjectEditorsRes.OracleProfileGeneralEditorPage_lbLogicalReadsPerSessionText;
			lbSessionsPerUser.Text = OracleObjectEditorsRes.OracleProfileGeneralEditorPage_lbSessionsPerUserText;
			lbCompositeLimit.Text = OracleObjectEditorsRes.OracleProfileGeneralEditorPage_lbCompositeLimitText;
			lbName.Text = OracleObjectEditorsRes.OracleProfileGeneralEditorPage_lbNameText;

		}

		private void edName_TextChanged(object sender, EventArgs e)
		{
			// A disabled name box, meaning the profile already exists, never writes the name back.
			if (!loading && edName.Enabled)
			{
				string s = edName.Text;
			
				if (nameConverter != null && !nameConverter.IsQuoted(s))
				{
					// Unquoted text is validated with the default schema added; if the converter
					// returns a quoted result, the quotes are removed so Name always holds the
					// bare form.
					s = nameConverter.Validate(s, ValidateOptions.AddDefaultSchema | ValidateOptions.AllowPropertySet);
				
					if (nameConverter.IsQuoted(s))
						s = nameConverter.ClearQuotes(s);
				}
				else
					s = nameConverter.ClearQuotes(s); // if it is not quoted then validate else remove quotes

				// The name is stored on every change while the user types, not only when the box
				// loses focus.
				LocalObject.Name = s;

				// WasChanged is raised even when the normalised name equals the previous one.
				WasChanged = true;
			}			
		}

		private void cbCpuPerSession_TextChanged(object sender, EventArgs e)
		{
            // The text is stored as typed, empty string included; no range or number check happens
            // on this page. The cast throws InvalidCastException if LocalObject is not an
            // OracleProfile.
            if (!loading)
            {
                ((OracleProfile)LocalObject).CpuPerSession = cbCpuPerSession.Text;
                WasChanged = true;
            }
		}

		private void cbCpuPerCall_TextChanged(object sender, EventArgs e)
		{
			// Same pattern as the CPU per session handler: raw text into the profile, then mark
			// the page changed.
			if (!loading)
            {
                ((OracleProfile)LocalObject).CpuPerCall = cbCpuPerCall.Text;
                WasChanged = true;
            }
		}

		private void cbConnectTime_TextChanged(object sender, EventArgs e)
		{
			// Connect time text is passed to the profile unchanged.
			if (!loading)
            {
    			((OracleProfile)LocalObject).ConnectTime = cbConnectTime.Text;
                WasChanged = true;
            }
		}

		private void cbIdleTime_TextChanged(object sender, EventArgs e)
		{
			// Idle time text is passed to the profile unchanged.
			if (!loading)
            {
    			((OracleProfile)LocalObject).IdleTime = cbIdleTime.Text;
                WasChanged = true;
            }
		}

		private void cbSessionsPerUser_TextChanged(object sender, EventArgs e)
		{
			// Sessions per user text is passed to the profile unchanged.
			if (!loading)
            {
    			((OracleProfile)LocalObject).SessionsPerUser = cbSessionsPerUser.Text;
                WasChanged = true;
            }
		}

		private void cbLogicalReadsPerSession_TextChanged(object sender, EventArgs e)
		{
			// Logical reads per session text is passed to the profile unchanged.
			if (!loading)
            {
    			((OracleProfile)LocalObject).LogicalReadsPerSession = cbLogicalReadsPerSession.Text;
                WasChanged = true;
            }
		}

		private void cbLogicalReadsPerCall_TextChanged(object sender, EventArgs e)
		{
			// Logical reads per call text is passed to the profile unchanged.
			if (!loading)
            {
                ((OracleProfile)LocalObject).LogicalReadsPerCall = cbLogicalReadsPerCall.Text;
                WasChanged = true;
            }
        }

        private void cbPrivateSga_TextChanged(object sender, EventArgs e)
		{
			// Private SGA text is passed to the profile unchanged.
			if (!loading)
            {
    			((OracleProfile)LocalObject).PrivateSga = cbPrivateSga.Text;
                WasChanged = true;
            }
		}

		private void cbCompositeLimit_TextChanged(object sender, EventArgs e)
		{
			// Composite limit text is passed to the profile unchanged; this is the last of the
			// nine limit handlers wired in the constructor.
			if (!loading)
            {
                ((OracleProfile)LocalObject).CompositeLimit = cbCompositeLimit.Text;
                WasChanged = true;
            }
        }

        #endregion
    }
}
