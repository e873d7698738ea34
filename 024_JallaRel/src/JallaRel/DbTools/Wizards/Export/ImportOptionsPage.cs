/*
 * Shows a page of import option checkboxes and turns their checked states into a Parameters flag
 * set for an ImportWizard. The constructor builds the controls, sets their localized texts and
 * stores one Parameters value in each checkbox Tag. SaveState later ORs together the tags of the
 * checked boxes and writes the result to the wizard's Options. LoadState locks the Ignore option
 * on when the wizard imports selected tables, and CanContinue never blocks the wizard.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;

using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.Wizards.Export
{
	public class ImportOptionsPage : ScalableControl, IWizardPage
  {
		#region Components with Visible Proxies

    #region CheckBox Proxies
		/// <summary>
		/// Each of these eight checkboxes carries its own Parameters flag in Tag, which SaveState
		/// reads back.
		/// </summary>
		private System.Windows.Forms.CheckBox chkGrants;
		private System.Windows.Forms.CheckBox chkRows;
		private System.Windows.Forms.CheckBox chkConstraints;
		private System.Windows.Forms.CheckBox chkIndexes;
		private System.Windows.Forms.CheckBox chkReuse;
		private System.Windows.Forms.CheckBox chkIgnore;
		private System.Windows.Forms.CheckBox chkShow;
		private System.Windows.Forms.CheckBox chkCommit;
		#endregion
		#region Label Proxies
		private System.Windows.Forms.Label lbTopPan;
		private System.Windows.Forms.Label lbSettings;
		private Label lbBottomPan;
		private Label lbAdditionalObjects;
		#endregion
		#endregion

		#region Constructors and Dispose

		/// <summary>
		/// Initializes a new instance of ImportOptionsPage class.
		/// </summary>
		public ImportOptionsPage()
		{
			// Must run first, because InitializeText and the Tag binding below use the controls it
			// creates.
			InitializeComponent();      

      // initializing localization
      InitializeText();

      // binding import parameters to check boxes
      chkGrants.Tag = Parameters.Grants;
      chkRows.Tag = Parameters.Rows;
      chkConstraints.Tag = Parameters.Constraints;
      chkIndexes.Tag = Parameters.Indexes;
      chkReuse.Tag = Parameters.Reuse;
      chkIgnore.Tag = Parameters.Ignore;
      chkShow.Tag = Parameters.Show;
      chkCommit.Tag = Parameters.Commit;

      // setting Labels height
      lbTopPan.Height = lbBottomPan.Height = 2;
		}

		/// <summary>
		/// Clean up any resources
		/// </summary>
		protected override void Dispose( bool disposing )
		{
      if( disposing )
      {
        // components starts as null and nothing in this class assigns it, so this check skips its
        // disposal.
        if (components != null)
          components.Dispose();
      }

      base.Dispose( disposing );
		}

		#endregion

    #region IWizardPage Members

    #region Properties
    public string Caption
    {
      get
      {
        return WizardText.ImportOptionsPageCaption();
      }
    }

    public string Description
    {
      get
      {
	      return WizardText.ImportOptionsPageSubCaption();
      }
    }

    public bool CanContinue
    {
      get
      {
        // Always true, because any set of options, including none, gives a valid Options value.
        return true;
      }
    }

    public string HelpKeyword
		{
			get
			{
        return OracleKeywords.ImportOptions;
			}
		}
    #endregion

    #region Methods
    /// <summary>
    /// A wizard that is not an ImportWizard leaves the page unchanged. Outside table-select mode
    /// the box is only re-enabled and keeps its last state, including a check forced during an
    /// earlier table-select visit.
    /// </summary>
    public void LoadState(IWizard wizard)
    {
       ImportWizard importWizard = wizard as ImportWizard;
             
       if(importWizard == null)
       {
         return;
       }

       // Check for DATABASE or TABLE import
       if(importWizard.TableMode == TableModes.TableSelect)
       {
         chkIgnore.Checked = true;
         chkIgnore.Enabled = false;
       }
       else
       {
         chkIgnore.Enabled = true;
       }
    }

    public void SaveState(IWizard wizard)
    {
      ImportWizard importWizard = wizard as ImportWizard;
      
      if(importWizard == null)
        return;

      CheckBox currentCheckbox;
			// Starting from None means a page with nothing checked saves Parameters.None.
			Parameters parameters = Parameters.None;

      // reading checkBoxes for import options
      for(int i=0;i<Controls.Count;i++)
			{
        currentCheckbox = Controls[i] as CheckBox;
				if(currentCheckbox != null && currentCheckbox.Checked)
				{
					 // receiving bounded value
					 parameters |= (Parameters)Controls[i].Tag;
				}
			}      

      importWizard.Options = parameters;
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
        // Combine on a null field returns the new handler itself, and Remove returns null after
        // the last handler leaves, which the raiser checks for.
        _onCanContinueChanged  = (EventHandler)Delegate.Combine(_onCanContinueChanged , value);
      }
      remove
      {
        _onCanContinueChanged  = (EventHandler)Delegate.Remove(_onCanContinueChanged , value);
      }
    }

    protected virtual void OnCanContinueChanged(EventArgs e)
    {
      // Raising with no subscribers does nothing.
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
      #region Label texts
      lbTopPan.Text = CheckBoxTexts.TableUsedClausesCaption();
      lbSettings.Text = CheckBoxTexts.ImportOptionsPageGroup();
      lbBottomPan.Text = CheckBoxTexts.ImportOptionsBottomPanCaption();
      lbAdditionalObjects.Text = CheckBoxTexts.ImportInformationObjects();
      #endregion

			#region CheckBox Text
      chkGrants.Text = CheckBoxTexts.ExportOption_GRANTS();
      chkRows.Text = CheckBoxTexts.ExportOption_ROWS();
      chkConstraints.Text = CheckBoxTexts.ExportOption_CONSTRAINTS();
      chkIndexes.Text = CheckBoxTexts.ExportOption_INDEXES();
      chkShow.Text = CheckBoxTexts.ExportOption_SHOW();
      chkCommit.Text = CheckBoxTexts.ExportOption_COMMIT();
      chkReuse.Text = CheckBoxTexts.ExportOption_DATAFILE_REUSE();
      chkIgnore.Text = CheckBoxTexts.ExportOption_IGNORE_ERRORS();
			#endregion
		}
		#endregion

		#region Component Designer generated code
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Six boxes start checked; Show and Commit start unchecked. The order of Controls does not
		/// affect SaveState, since OR ignores order.
		/// </summary>
		private void InitializeComponent()
		{
      this.lbTopPan = new System.Windows.Forms.Label();
      this.lbSettings = new System.Windows.Forms.Label();
      this.lbBottomPan = new System.Windows.Forms.Label();
      this.lbAdditionalObjects = new System.Windows.Forms.Label();
      this.chkGrants = new System.Windows.Forms.CheckBox();
      this.chkRows = new System.Windows.Forms.CheckBox();
      this.chkConstraints = new System.Windows.Forms.CheckBox();
      this.chkIndexes = new System.Windows.Forms.CheckBox();
      this.chkShow = new System.Windows.Forms.CheckBox();
      this.chkCommit = new System.Windows.Forms.CheckBox();
      this.chkReuse = new System.Windows.Forms.CheckBox();
      this.chkIgnore = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // lbTopPan
      // 
      this.lbTopPan.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbTopPan.Location = new System.Drawing.Point(88, 134);
      this.lbTopPan.Name = "lbTopPan";
      this.lbTopPan.Size = new System.Drawing.Size(360, 2);
      this.lbTopPan.TabIndex = 8;
      this.lbTopPan.BorderStyle = BorderStyle.Fixed3D;
      // 
      // lbSettings
      // 
      this.lbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbSettings.Location = new System.Drawing.Point(40, 128);
      this.lbSettings.Name = "lbSettings";
      this.lbSettings.Size = new System.Drawing.Size(56, 16);
      this.lbSettings.TabIndex = 9;
      // 
      // lbBottomPan
      // 
      this.lbBottomPan.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbBottomPan.Location = new System.Drawing.Point(184, 32);
      this.lbBottomPan.Name = "lbBottomPan";
      this.lbBottomPan.Size = new System.Drawing.Size(264, 2);
      this.lbBottomPan.TabIndex = 10;
      this.lbBottomPan.BorderStyle = BorderStyle.Fixed3D;
      // 
      // lbAdditionalObjects
      // 
      this.lbAdditionalObjects.AutoSize = true;
      this.lbAdditionalObjects.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbAdditionalObjects.Location = new System.Drawing.Point(40, 24);
      this.lbAdditionalObjects.Name = "lbAdditionalObjects";
      this.lbAdditionalObjects.Size = new System.Drawing.Size(144, 16);
      this.lbAdditionalObjects.TabIndex = 41;
      // 
      // chkGrants
      // 
      this.chkGrants.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkGrants.Checked = true;
      this.chkGrants.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkGrants.Location = new System.Drawing.Point(240, 88);
      this.chkGrants.Name = "chkGrants";
      this.chkGrants.Size = new System.Drawing.Size(80, 18);
      this.chkGrants.TabIndex = 3;
      // 
      // chkRows
      // 
      this.chkRows.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkRows.Checked = true;
      this.chkRows.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkRows.Location = new System.Drawing.Point(56, 56);
      this.chkRows.Name = "chkRows";
      this.chkRows.Size = new System.Drawing.Size(120, 18);
      this.chkRows.TabIndex = 0;
      // 
      // chkConstraints
      // 
      this.chkConstraints .FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkConstraints .Checked = true;
      this.chkConstraints .CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkConstraints .Location = new System.Drawing.Point(240, 56);
      this.chkConstraints .Name = "chkConstraints";
      this.chkConstraints .Size = new System.Drawing.Size(87, 18);
      this.chkConstraints .TabIndex = 1;
      // 
      // chkIndexes
      // 
      this.chkIndexes.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkIndexes.Checked = true;
      this.chkIndexes.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkIndexes.Location = new System.Drawing.Point(56, 88);
      this.chkIndexes.Name = "chkIndexes";
      this.chkIndexes.Size = new System.Drawing.Size(120, 18);
      this.chkIndexes.TabIndex = 2;
      // 
      // chkShow
      // 
      this.chkShow.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkShow.Location = new System.Drawing.Point(240, 192);
      this.chkShow.Name = "chkShow";
      this.chkShow.Size = new System.Drawing.Size(176, 32);
      this.chkShow.TabIndex = 7;
      // 
      // chkCommit
      // 
      this.chkCommit.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkCommit.Location = new System.Drawing.Point(240, 160);
      this.chkCommit.Name = "chkCommit";
      this.chkCommit.Size = new System.Drawing.Size(192, 32);
      this.chkCommit.TabIndex = 5;
      // 
      // chkReuse
      // 
      this.chkReuse.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkReuse.Checked = true;
      this.chkReuse.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkReuse.Location = new System.Drawing.Point(56, 160);
      this.chkReuse.Name = "chkReuse";
      this.chkReuse.Size = new System.Drawing.Size(176, 32);
      this.chkReuse.TabIndex = 4;
      // 
      // chkIgnore
      // 
      this.chkIgnore.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.chkIgnore.Checked = true;
      this.chkIgnore.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkIgnore.Location = new System.Drawing.Point(56, 192);
      this.chkIgnore.Name = "chkIgnore";
      this.chkIgnore.Size = new System.Drawing.Size(176, 32);
      this.chkIgnore.TabIndex = 6;
      // 
      // ImportOptionsPage
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                   this.lbSettings,
                                                                   this.lbAdditionalObjects,
                                                                   this.lbTopPan,
                                                                   this.lbBottomPan,
                                                                   this.chkGrants,
                                                                   chkIgnore,
                                                                   this.chkRows,
                                                                   this.chkConstraints,
                                                                   this.chkIndexes,
                                                                   this.chkShow,
                                                                   this.chkCommit,
                                                                   this.chkReuse});
      this.Location = new System.Drawing.Point(0, 72);
      this.Name = "ImportOptionsPage";
      this.Size = new System.Drawing.Size(500, 270);
      this.ResumeLayout(false);
		}
		#endregion
	}
}
