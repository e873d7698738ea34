/*
 * Collects the data files, tablespace names and owner names for an ImportWizard and writes them
 * into the wizard in SaveState. The user builds a file list with the Add, Remove and Clear
 * buttons. Each button raises CanContinueChanged, because CanContinue depends on that list being
 * non-empty. The owners checkbox disables the owners text box when checked and is pushed at once
 * to the wizard's UsersSelect through the wizard reference that LoadState caches. SaveState joins
 * the file list into one delimited string and copies the two text fields as typed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.Export
{
	public class ImportSpacePage : ScalableControl, IWizardPage
  {
		#region Components with Visible Proxies

    #region Button Proxies
    private System.Windows.Forms.Button btAdd;
    private System.Windows.Forms.Button btRemove;
    private System.Windows.Forms.Button btClear;
    #endregion
    #region Label Proxies
    private System.Windows.Forms.Label lbDataFiles;
    private System.Windows.Forms.Label lbSpaces;
    private System.Windows.Forms.Label lbOwners;
    #endregion
    #region TextBox Proxies
    private System.Windows.Forms.TextBox edSpaces;
    private System.Windows.Forms.TextBox edOwners;
    #endregion
    #region ListBox Proxies
    private System.Windows.Forms.ListBox lbxDataFiles;
    #endregion
    #region CheckBox Proxies
    private System.Windows.Forms.CheckBox chkOwners;
    #endregion
    #endregion

    #region Fields
    /// <summary>
    /// Set by LoadState and SaveState. It is null before LoadState or when the wizard is not an
    /// ImportWizard, and then owner checkbox changes stay on this page.
    /// </summary>
    private ImportWizard importWizard;
		#endregion

		#region Constructors and Dispose
		/// <summary>
		/// Initializes a new instance of ImportSpacePage class.
		/// </summary>
		public ImportSpacePage()
		{
			// Must precede InitializeText, which sets texts on the controls created here.
			InitializeComponent();      

      // initializing localization
      InitializeText();
		}

		/// <summary>
		/// Clean up any resources
		/// </summary>
		protected override void Dispose( bool disposing )
		{
      if( disposing )
			{
				if (components != null)
					components.Dispose();
			}

			base.Dispose( disposing );
		}
		#endregion
		#region Control Events Handling
    private void btAdd_Click(object sender, System.EventArgs e)
    {
			// show file dialog for file selection
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Multiselect = true;
			dlg.RestoreDirectory = true;
      dlg.Filter =  String.Format("{0}|{1}", WizardText.DataFiles(), GlossaryRes.AnyFileFilter);
			dlg.Title = WizardText.ExportFileOpenFileDialogTitle();
			// With both checks off, the dialog also accepts names of files or folders that do not
			// exist yet.
			dlg.CheckFileExists = false;
			dlg.CheckPathExists = false;

			// On cancel the list is unchanged and no event is raised.
			if (dlg.ShowDialog(this) != DialogResult.OK)
				return;

			// add files to list
			lbxDataFiles.Items.AddRange(dlg.FileNames);

      OnCanContinueChanged(e);
    }

    private void btRemove_Click(object sender, System.EventArgs e)
    {
			// With no selection there is nothing to remove and no event is raised.
			if(lbxDataFiles.SelectedItems.Count == 0)
			{
				return;
			}

			// converting to array of strings
			string[] items = new string[lbxDataFiles.SelectedItems.Count];
			lbxDataFiles.SelectedItems.CopyTo(items, 0);
			
			// deleting

			foreach(string item in items)
			{
				// Removes the first entry equal to the string, so with duplicate paths the
				// earliest one goes.
				lbxDataFiles.Items.Remove(item);
			}

      OnCanContinueChanged(e);
    }

    private void btClear_Click(object sender, System.EventArgs e)
    {
      // Raises CanContinueChanged even if the list was already empty.
      lbxDataFiles.Items.Clear();
      OnCanContinueChanged(e);
    }

		private void chkOwners_CheckedChanged(object sender, System.EventArgs e)
		{
      // A checked box means all users, so the owners text is disabled and SaveState sends an empty
      // Owners.
      edOwners.Enabled = !chkOwners.Checked;

      // Before LoadState has run, importWizard is null and only the page state changes.
      if(importWizard != null)
        importWizard.UsersSelect = chkOwners.Checked;

      // ImmediateChanges is raised before CanContinueChanged.
      OnImmediateChanges(e);
      OnCanContinueChanged(e);
   }
		#endregion

		#region IWizardPage Members
    #region Properties
    public string Caption
    {
      get
      {
        return WizardText.ImportSpacePageCaption();
      }
    }

    public string Description
    {
      get
      {
	      return WizardText.ImportSpacePageSubCaption();
      }
    }

    public bool CanContinue
    {
      get
      {
				// Only the data file list decides this. Tablespace and owner fields may be empty.
				return (lbxDataFiles.Items.Count > 0);
      }
    }

    public string HelpKeyword
		{
			get
			{
        return OracleKeywords.ImportTablespaces;
			}
		}
    #endregion

    #region Methods
    public void LoadState(IWizard wizard)
    {
      importWizard = wizard as ImportWizard;
    } 

    public void SaveState(IWizard wizard)
    {
       // Re-reads the wizard rather than trusting the cached field.
       importWizard = wizard as ImportWizard;
      
       if(importWizard == null)
       {
         return;
       }
       
       // User list select mode
       importWizard.UsersSelect = chkOwners.Checked;

       // Datafile filenames
       string datafiles = String.Empty;

       // Each path gets a TKDataFilesDelimiter prefix and a DataFilesDelimiter suffix. For files a
       // and b the text is T+a+D+T+b+D before trimming.
       for(int i=0;i<lbxDataFiles.Items.Count;i++)
       {

         datafiles += CommandIds.TKDataFilesDelimiter + 
                      lbxDataFiles.Items[i].ToString() +
                      CommandIds.DataFilesDelimiter;
       }

       // The guard keeps Remove from running on an empty string. Cutting exactly two characters
       // relies on DataFilesDelimiter being two characters long, so only the trailing delimiter
       // goes.
       if(datafiles.Length > 0)
       {
         datafiles = datafiles.Remove(datafiles.Length - 2, 2);
       }
       
       importWizard.Datafiles  = datafiles;

       // Scheme names
       importWizard.Owners = chkOwners.Checked ? String.Empty : edOwners.Text;

       // Tablespace names
       importWizard.TableSpaces = edSpaces.Text;
    }

		public void LoadFromXml(XmlTextReader reader)
    {
    }

    public void SaveToXml(XmlTextWriter writer)
    {
    }
    #endregion

    #region Events
    private EventHandler _onCanContinueChanged;
    public event System.EventHandler CanContinueChanged
    {
      add
      {
        _onCanContinueChanged  = (EventHandler)Delegate.Combine(_onCanContinueChanged , value);
      }
      remove
      {
        _onCanContinueChanged  = (EventHandler)Delegate.Remove(_onCanContinueChanged , value);
      }
    }

    /// <summary>
    /// Raising with no subscribers does nothing.
    /// </summary>
    protected virtual void OnCanContinueChanged(EventArgs e)
    {
      if (_onCanContinueChanged != null)
        _onCanContinueChanged(this, e);
    }

    private EventHandler _onImmediateChanges;
    public event System.EventHandler ImmediateChanges
    {
      add
      {
        _onImmediateChanges = (EventHandler)Delegate.Combine(_onImmediateChanges, value);
      }
      remove
      {
        _onImmediateChanges = (EventHandler)Delegate.Remove(_onImmediateChanges, value);
      }
    }

    protected virtual void OnImmediateChanges(EventArgs e)
    {
      if (_onImmediateChanges != null)
        _onImmediateChanges(this, e);
    }
    #endregion
		#endregion

		#region Localization

    private void InitializeText()
		{
      // Initialize localized strings
      
			#region Button Texts
      btAdd.Text = CheckBoxTexts.ButtonAdd();
      btRemove.Text = CheckBoxTexts.ButtonRemove();
      btClear.Text = CheckBoxTexts.ButtonClear();
			#endregion

			#region Label Texts
      lbDataFiles.Text = CheckBoxTexts.DataFilesLabelText();
      lbSpaces.Text = CheckBoxTexts.TablespacesLabelText();
      lbOwners.Text = CheckBoxTexts.OwnersLabelText();
			#endregion

			#region CheckBox Texts
      chkOwners.Text = CheckBoxTexts.UsersAllCheckBoxText();
			#endregion
		}
		#endregion

		#region Component Designer generated code
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The button Click and CheckedChanged handlers are wired here. chkOwners starts unchecked,
		/// so edOwners starts enabled. MultiExtended selection lets Remove delete several files at
		/// once.
		/// </summary>
		private void InitializeComponent()
		{
      this.btAdd = new System.Windows.Forms.Button();
      this.btRemove = new System.Windows.Forms.Button();
      this.btClear = new System.Windows.Forms.Button();
      this.lbxDataFiles = new System.Windows.Forms.ListBox();
      this.lbDataFiles = new System.Windows.Forms.Label();
      this.edSpaces = new System.Windows.Forms.TextBox();
      this.lbSpaces = new System.Windows.Forms.Label();
      this.edOwners = new System.Windows.Forms.TextBox();
      this.lbOwners = new System.Windows.Forms.Label();
      this.chkOwners = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // lbDataFiles
      // 
      this.lbDataFiles.AutoSize = true;
      this.lbDataFiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbDataFiles.Location = new System.Drawing.Point(32, 16);
      this.lbDataFiles.Name = "lbDataFiles";
      this.lbDataFiles.Size = new System.Drawing.Size(128, 24);
      this.lbDataFiles.TabIndex = 0;
      // 
      // btAdd
      // 
      this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btAdd.Location = new System.Drawing.Point(408, 32);
      this.btAdd.Name = "btAdd";
      this.btAdd.Size = new System.Drawing.Size(75, 25);
      this.btAdd.TabIndex = 2;
      this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
      // 
      // btRemove
      // 
      this.btRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btRemove.Location = new System.Drawing.Point(408, 64);
      this.btRemove.Name = "btRemove";
      this.btRemove.Size = new System.Drawing.Size(75, 25);
      this.btRemove.TabIndex = 3;
      this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
      // 
      // btClear
      // 
      this.btClear.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btClear.Location = new System.Drawing.Point(408, 96);
      this.btClear.Name = "btClear";
      this.btClear.Size = new System.Drawing.Size(75, 25);
      this.btClear.TabIndex = 4;
      this.btClear.Click += new System.EventHandler(this.btClear_Click);
      // 
      // lbxDataFiles
      // 
      this.lbxDataFiles.Location = new System.Drawing.Point(32, 32);
      this.lbxDataFiles.Name = "lbxDataFiles";
      this.lbxDataFiles.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
      this.lbxDataFiles.Size = new System.Drawing.Size(368, 95);
      this.lbxDataFiles.TabIndex = 1;
      // 
      // lbSpaces
      // 
      this.lbSpaces.AutoSize = true;
      this.lbSpaces.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbSpaces.Location = new System.Drawing.Point(32, 152);
      this.lbSpaces.Name = "lbSpaces";
      this.lbSpaces.Size = new System.Drawing.Size(200, 16);
      this.lbSpaces.TabIndex = 5;
      // 
      // edSpaces
      // 
      this.edSpaces.Location = new System.Drawing.Point(32, 168);
      this.edSpaces.Name = "edSpaces";
      this.edSpaces.Size = new System.Drawing.Size(368, 20);
      this.edSpaces.TabIndex = 6;
      this.edSpaces.Text = "";
      // 
      // lbOwners
      // 
      this.lbOwners.AutoSize = true;
      this.lbOwners.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbOwners.Location = new System.Drawing.Point(32, 208);
      this.lbOwners.Name = "lbOwners";
      this.lbOwners.Size = new System.Drawing.Size(200, 16);
      this.lbOwners.TabIndex = 7;
      // 
      // edOwners
      // 
      this.edOwners.Location = new System.Drawing.Point(32, 224);
      this.edOwners.Name = "edOwners";
      this.edOwners.Size = new System.Drawing.Size(216, 20);
      this.edOwners.TabIndex = 8;
      this.edOwners.Text = "";
      // 
      // chkOwners
      // 
      this.chkOwners.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkOwners.Location = new System.Drawing.Point(264, 224);
      this.chkOwners.Name = "chkOwners";
      this.chkOwners.Size = new System.Drawing.Size(152, 24);
      this.chkOwners.TabIndex = 9;
      this.chkOwners.CheckedChanged += new System.EventHandler(this.chkOwners_CheckedChanged);
      // 
      // ImportSpacePage
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                   this.chkOwners,
                                                                   this.edOwners,
                                                                   this.lbOwners,
                                                                   this.edSpaces,
                                                                   this.lbSpaces,
                                                                   this.btClear,
                                                                   this.btRemove,
                                                                   this.btAdd,
                                                                   this.lbxDataFiles,
                                                                   this.lbDataFiles});
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "ImportSpacePage";
      this.Size = new System.Drawing.Size(500, 270);
      this.ResumeLayout(false);
		}
		#endregion
	}
}
