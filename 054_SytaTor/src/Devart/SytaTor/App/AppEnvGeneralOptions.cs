/*
 * Provides the Shell page of the options dialog: it adds start-up, splash, status-bar and
 * list-length controls to the inherited general options page, and moves values between them and an
 * AppShellOptionGroup. LoadToControls opens the "Shell" group for editing and fills the controls.
 * ApplyChanges writes the controls back and closes the edit with a commit, while DiscardChanges
 * closes it without one. ValidateControls checks that both count boxes hold numbers from 1 to 24.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.Data;
using JallaRel.DbTools.Controls;
using Devart.SytaTor.Wizards;

namespace Devart.SytaTor.App
{
    #region Other
    
	/// <summary>
    /// Represents the Options Editor control for
    /// sytaTor Studio general options.
	/// </summary>
    public class AppEnvGeneralOptions : EnvGeneralOptions
	{
		#region designer controls
		private System.Windows.Forms.Label lbStart;
		private	System.Windows.Forms.ComboBox cbStart;
		private System.Windows.Forms.Label lbSettings;
		private	System.Windows.Forms.CheckBox chkShowStatusBar;
		private	System.Windows.Forms.CheckBox chkShowSplash;
		private System.Windows.Forms.Label lbRecentFiles;
		private	System.Windows.Forms.TextBox edWindowMenuItemsCount;
		private	System.Windows.Forms.Label lbDisplayWindows;
		private System.Windows.Forms.Label lbDisplayRecent;
		private	System.Windows.Forms.TextBox edMruItemsCount;
		private System.Windows.Forms.Label lbDisplayRecent1;
		
        #endregion designer controls

		/// <summary>
		/// Edit copy of the "Shell" options, obtained in LoadToControls; ApplyChanges writes into
		/// it, so it is null until LoadToControls has run.
		/// </summary>
		private AppShellOptionGroup group = null;

		public AppEnvGeneralOptions() : base()
		{
		    InitializeComponent();
            SetCaptions();

            // The order of these three items matters: LoadToControls and ApplyChanges convert
            // between list index and StartupAction by position.
            cbStart.Items.Add(SR.StartUp_ShowStartPage);
            cbStart.Items.Add(SR.StartUp_CreateQuery);
            cbStart.Items.Add(SR.StartUp_ShowEmpty);
            cbStart.SelectedIndex = 0;
		}

		#region Initialize Component
		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			lbStart = new System.Windows.Forms.Label();
			cbStart = new System.Windows.Forms.ComboBox();
			this.chkShowStatusBar = new System.Windows.Forms.CheckBox();
			this.chkShowSplash = new System.Windows.Forms.CheckBox();
			this.lbDisplayRecent = new System.Windows.Forms.Label();
			lbSettings = new System.Windows.Forms.Label();
			lbRecentFiles = new System.Windows.Forms.Label();
			edWindowMenuItemsCount = new System.Windows.Forms.TextBox();
			this.edMruItemsCount = new System.Windows.Forms.TextBox();
			lbDisplayWindows = new System.Windows.Forms.Label();
			this.lbDisplayRecent1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// chkPinDocumentsByDefault
			// 
			this.chkPinDocumentsByDefault.Location = new System.Drawing.Point(16, 127);
			this.chkPinDocumentsByDefault.TabIndex = 8;
			// 
			// chkPinDocumentsDbSourceObject
			// 
			this.chkPinDocumentsDbSourceObject.Location = new System.Drawing.Point(32, 148);
			this.chkPinDocumentsDbSourceObject.TabIndex = 9;
			// 
			// chkShowStatusBar
			// 
			this.chkShowStatusBar.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowStatusBar.Location = new System.Drawing.Point(16, 106);
			this.chkShowStatusBar.Name = "chkShowStatusBar";
			this.chkShowStatusBar.Size = new System.Drawing.Size(300, 18);
			this.chkShowStatusBar.TabIndex = 7;
			// 
			// chkShowSplash
			// 
			this.chkShowSplash.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkShowSplash.Location = new System.Drawing.Point(16, 64);
			this.chkShowSplash.Name = "chkShowSplash";
			this.chkShowSplash.Size = new System.Drawing.Size(300, 18);
			this.chkShowSplash.TabIndex = 4;
			// 
			// lbRecentFiles
			// 
			lbRecentFiles.AutoSize = true;
			lbRecentFiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbRecentFiles.Location = new System.Drawing.Point(138, 180);
			lbRecentFiles.Name = "lbMenuItems";
			lbRecentFiles.TabIndex = 10;
			// 
			// lbDisplayRecent
			// 
			this.lbDisplayRecent.AutoSize = true;
			this.lbDisplayRecent.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDisplayRecent.Location = new System.Drawing.Point(138, 218);
			this.lbDisplayRecent.Name = "lbRecentlyUsed";
			this.lbDisplayRecent.TabIndex = 13;
			// 
			// lbSettings
			// 
			lbSettings.AutoSize = true;
			lbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbSettings.Location = new System.Drawing.Point(8, 0);
			lbSettings.Name = "lbSettings";
			lbSettings.TabIndex = 0;
			// 
			// edWindowMenuItemsCount
			// 
			edWindowMenuItemsCount.Location = new System.Drawing.Point(96, 178);
			edWindowMenuItemsCount.Name = "edWindowMenuItemsCount";
			edWindowMenuItemsCount.Size = new System.Drawing.Size(32, 21);
			edWindowMenuItemsCount.TabIndex = 11;
			edWindowMenuItemsCount.Text = "";
			// 
			// edMruItemsCount
			// 
			this.edMruItemsCount.Location = new System.Drawing.Point(96, 216);
			this.edMruItemsCount.Name = "edMruItemsCount";
			this.edMruItemsCount.Size = new System.Drawing.Size(32, 21);
			this.edMruItemsCount.TabIndex = 14;
			this.edMruItemsCount.Text = "";
			// 
			// lbDisplayWindows
			// 
			lbDisplayWindows.AutoSize = true;
			lbDisplayWindows.FlatStyle = System.Windows.Forms.FlatStyle.System;
			lbDisplayWindows.Location = new System.Drawing.Point(16, 180);
			lbDisplayWindows.Name = "lbDisplayWindows";
			lbDisplayWindows.TabIndex = 12;
			// 
			// lbDisplayRecent1
			// 
			this.lbDisplayRecent1.AutoSize = true;
			this.lbDisplayRecent1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbDisplayRecent1.Location = new System.Drawing.Point(16, 216);
			this.lbDisplayRecent1.Name = "lbDisplayRecent";
			this.lbDisplayRecent1.TabIndex = 15;
			// 
			// lbStart
			// 
			this.lbStart.AutoSize = true;
			this.lbStart.Location = new System.Drawing.Point(14, 18);
			this.lbStart.Name = "lbStart";
			this.lbStart.Size = new System.Drawing.Size(56, 16);
			this.lbStart.TabIndex = 2;
			// 
			// cbStart
			// 
			this.cbStart.Location = new System.Drawing.Point(16, 32);
			this.cbStart.Name = "cbStart";
			this.cbStart.Size = new System.Drawing.Size(240, 21);
			this.cbStart.TabIndex = 3;
			this.cbStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// chkStopOnError
			// 
			this.chkStopOnError.Location = new System.Drawing.Point(16, 85);
			this.chkStopOnError.TabIndex = 5;
			// 
			// AppEnvGeneralOptions
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[]
								   {
                                       this.lbDisplayRecent,
                                       lbRecentFiles,
                                       this.edMruItemsCount,
                                       edWindowMenuItemsCount,
                                       lbSettings,                                       
                                       this.chkShowStatusBar,
                                       this.chkShowSplash,
                                       lbDisplayWindows,
                                       this.lbDisplayRecent1,
                                       cbStart,
                                       this.lbStart});
			this.Name = "AppEnvGeneralOptions";
			this.Size = new System.Drawing.Size(434, 313);
			this.ResumeLayout(false);

		}
		#endregion
		#endregion

		#region SetCaptions
		private void SetCaptions()
		{
			lbStart.Text = AppRes.AppEnvGeneralOptions_lbStartText;
            this.chkShowStatusBar.Text = AppRes.AppEnvGeneralOptions_chkShowStatusBarText;
			this.chkShowSplash.Text = AppRes.AppEnvGeneralOptions_chkSplashText;
			lbRecentFiles.Text = AppRes.AppEnvGeneralOptions_lbMenuItemsText;
			this.lbDisplayRecent.Text = AppRes.AppEnvGeneralOptions_lbRecentlyUsedText;
			lbSettings.Text = AppRes.AppEnvGeneralOptions_lbSettingsText;
			lbDisplayWindows.Text = AppRes.AppEnvGeneralOptions_lbDisplayWindowsText;
			this.lbDisplayRecent1.Text = AppRes.AppEnvGeneralOptions_lbDisplayRecentText;			
		}
		#endregion
		
		#region Tree Node Make Up
		private IContainer icontainer = null;
		protected override void Dispose(bool disposing)
		{
            if (disposing && icontainer != null)
            {
                icontainer.Dispose();
            }
			base.Dispose(disposing);
		}		
		#endregion

		#region Controls load/save on options dialog
		public override void LoadToControls()
		{
			base.LoadToControls();

			// Opens the group for editing; the edit is closed by FinishEditGroup in ApplyChanges
			// (commit) or DiscardChanges (no commit).
			group = (AppShellOptionGroup)ServiceManager.Options.StartEditGroup("Shell");

			chkShowStatusBar.Checked = group.ShowStatusBar;
			chkShowSplash.Checked = group.ShowSplash;
			edWindowMenuItemsCount.Text = group.WindowMenuItemsCount.ToString();
			edMruItemsCount.Text = group.MruItemsCount.ToString();

			// Maps the stored enum value to a list index by shifting values above 0 down by one: 0
			// and 1 give index 0, 2 gives 1, 3 gives 2, and anything out of range clears the
			// selection with -1.
			int startAction = (int)group.StartupAction;
			if (startAction > 0) startAction--;
			if (startAction < 0 || startAction >= cbStart.Items.Count) startAction = -1;
			cbStart.SelectedIndex = startAction;
		}

		public override void ApplyChanges()
		{
			base.ApplyChanges();

			group.ShowStatusBar = chkShowStatusBar.Checked;
            ((AppStatusBarService)ServiceManager.StatusBar).Visible = group.ShowStatusBar;

			group.ShowSplash = chkShowSplash.Checked;
			// Convert.ToInt32 throws on empty or non-numeric text; ValidateControls reports that
			// case with the range message.
			int menuCount = Convert.ToInt32(edWindowMenuItemsCount.Text);
            int mrucount = Convert.ToInt32(edMruItemsCount.Text);
			// Both counts are saved only if both lie in 1 to 24; for example, 30 and 5 leave both
			// stored values as they were.
			if(menuCount >= 1 && menuCount <= 24
				&& mrucount >= 1 && mrucount <= 24)
			{
				group.WindowMenuItemsCount = menuCount;
				group.MruItemsCount = mrucount;
			}

			// Inverse of the mapping in LoadToControls: index 0 stays 0, 1 becomes 2, 2 becomes 3,
			// and -1 with no selection stays -1, so enum value 1 is never written here.
			int startAction = cbStart.SelectedIndex;
			if (startAction >= 1) startAction++;
			group.StartupAction = (ViewState)startAction;

			ServiceManager.Options.FinishEditGroup("Shell", true);
		}

		public override void DiscardChanges()
		{
			base.DiscardChanges();
			ServiceManager.Options.FinishEditGroup("Shell", false);
		}

		public override void ValidateControls()
		{
			base.ValidateControls();

			// Any failure, including a FormatException from text that is not a number, is rethrown
			// with the same InvalidMruCount message for either box.
			try
			{
                int mru = Convert.ToInt32(edWindowMenuItemsCount.Text);
				if(mru < 1 || mru > 24)
					throw new Exception(SR.InvalidMruCount);
                int mrucount = Convert.ToInt32(edMruItemsCount.Text);
                if (mrucount < 1 || mrucount > 24)
                    throw new Exception(SR.InvalidMruCount);
            }
			catch(System.Exception)
			{
				throw new Exception(SR.InvalidMruCount);
			}
		}
		#endregion
	}
	#endregion

    /// <summary>
    /// Settings stored under the id "Shell"; the Persistent fields hold the values that the options
    /// page edits and the status bar service reads, and each DefaultValue matches its field
    /// initializer.
    /// </summary>
    internal sealed class AppShellOptionGroup : OptionGroup
    {
        /// <summary>The callers name this group "Shell".</summary>
        public override string Id
        {
            get { return "Shell"; }
        }

        [DefaultValue(true), Persistent]
        public bool ShowSplash = true;
        [DefaultValue(true), Persistent]
        public bool ShowStatusBar = true;
        [DefaultValue(ViewState.Normal), Persistent]
        public ViewState StartupAction = ViewState.Normal;
        [DefaultValue(10), Persistent]
        public int MruItemsCount = 10;
        [DefaultValue(10), Persistent]
        public int WindowMenuItemsCount = 10;
        [DefaultValue(""), Persistent]
        public string ActiveShortcutScheme = "";


        public AppShellOptionGroup()
        {

        }
    }
}
