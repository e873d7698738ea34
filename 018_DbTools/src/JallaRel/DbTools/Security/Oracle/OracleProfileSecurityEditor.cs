/*
 * Edits an Oracle profile in a tabbed security editor. The inherited general tab and the password
 * tab created here are each registered in editorPages with the page type that fills them, an image
 * index and a help keyword. objectCreated and objectAltered hold the status texts for a created or
 * altered profile.
 */
using System.ComponentModel;
using JallaRel.DbTools.Oracle;
using JallaRel.XBars;
using JallaRel.XEditors;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace JallaRel.DbTools.Security.Oracle
{
	/// <summary>
	/// Summary description for OracleProfileSecurityEditor.
	/// </summary>
	internal class OracleProfileSecurityEditor: DbSecurityEditor
	{
		#region Declarations

		private System.ComponentModel.Container components = null;
		private TabPage tpPassword;
		#endregion

		#region OnInit

		/// <summary>
		/// InitializeComponent creates tpPassword, so it must run before the localized title and
		/// the page registration use that tab.
		/// </summary>
		public OracleProfileSecurityEditor(ISecurityManager securityManager) : base(securityManager)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			InitLocalizedComponent();
			// Each editorPages entry binds a tab to the editor page class shown in it; tpGeneral
			// itself comes from the base editor.
			editorPages.Add(tpGeneral, typeof(OracleProfileGeneralEditorPage));
			tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1108);
			// The Tag of a tab holds its help keyword, so each tab opens its own help topic.
			tpGeneral.Tag = HelpKeywords.ProfileGeneralPage;
			editorPages.Add(tpPassword, typeof(OracleProfilePasswordEditorPage));
			tpPassword.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1107);
			tpPassword.Tag = HelpKeywords.ProfilePasswordLimitsPage;

			objectCreated = OracleSR.ProfileCreated;
			objectAltered = OracleSR.ProfileAltered;
		}
		#endregion

		#region resource initializations
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// tpPassword
			//
			this.tpPassword = new TabPage();
			this.tpPassword.SuspendLayout();
			this.SuspendLayout();
			this.tabControl.TabPages.AddRange(new TabPage[] {this.tpPassword});
			this.tpPassword.AutoScroll = true;
			this.tpPassword.Name = "tpPassword";
			this.tpPassword.TabIndex = 1;
			this.tpPassword.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Localized Support Methods

		private void InitLocalizedComponent()
		{
			tpPassword.Text = OracleObjectEditorsRes.OracleProfileSecurityEditor_tpPasswordTitle;
		}

		#endregion
		
	}
}
