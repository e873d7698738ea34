/*
 * Wizard page that asks which data provider to migrate from and whether to convert the whole
 * solution or the active project. On activation it reads the current choices from the owning
 * wizard through IMigrationOptions and checks the matching radio buttons. On deactivation it
 * writes the checked buttons back. It also relabels the wizard's Next button while the page is
 * shown. Any exception in either step is shown through the wizard and makes the method return
 * false instead of calling the base implementation.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.Common.Design.WizardBase;
using System.Resources;

namespace JallaRel.MySql.Wizards
{
  /// <summary>
  /// Wizard page that selects the source provider and the scope of the migration.
  /// </summary>
  internal class MigrationOptionsPage : JallaRel.Common.Design.WizardBase.InteriorPage
  {
    private Label label1;
    private RadioButton rbSolution;
    private RadioButton rbOdbc;
    private RadioButton rbOleDb;
    private RadioButton rbProject;
    /// <summary>
    /// rbProject and rbSolution sit inside this panel, while rbOdbc and rbOleDb are added directly
    /// to the page. WinForms makes radio buttons mutually exclusive only within the same container,
    /// so this gives two independent choices.
    /// </summary>
    private Panel panel1;
    private Label label2;
    private PictureBox pictureBox1;

    private IContainer components;

    public MigrationOptionsPage(Wizard wizard) : base(wizard)
    {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
      if(disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      ResourceManager resources = new ResourceManager(typeof(MigrationOptionsPage));
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.panel1 = new System.Windows.Forms.Panel();
      this.rbProject = new System.Windows.Forms.RadioButton();
      this.rbSolution = new System.Windows.Forms.RadioButton();
      this.rbOdbc = new System.Windows.Forms.RadioButton();
      this.rbOleDb = new System.Windows.Forms.RadioButton();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.pnHeader.SuspendLayout();
      this.pnPage.SuspendLayout();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // pnHeader
      // 
      this.pnHeader.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                            this.pictureBox1});
      // 
      // pnPage
      // 
      this.pnPage.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.label2,
                                                                          this.label1,
                                                                          this.panel1});
      // 
      // lbHeaderTitle
      // 
      this.lbHeaderTitle.Size = new System.Drawing.Size(128, 13);
      this.lbHeaderTitle.Text = "Setup mirgation options";
      // 
      // lbHeaderSubtitle
      // 
      this.lbHeaderSubtitle.Size = new System.Drawing.Size(352, 32);
      this.lbHeaderSubtitle.Text = "Migration options specify how conversion process is performed.";
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.label1.Location = new System.Drawing.Point(16, 16);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(288, 14);
      this.label1.TabIndex = 3;
      this.label1.Text = "What data provider do you want to migrate from?";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.label2.Location = new System.Drawing.Point(16, 112);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(217, 14);
      this.label2.TabIndex = 7;
      this.label2.Text = "What source do you want to convert?";
      // 
      // panel1
      // 
      this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.rbProject,
                                                                          this.rbSolution});
      this.panel1.Location = new System.Drawing.Point(16, 136);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(152, 72);
      this.panel1.TabIndex = 8;
      // 
      // rbProject
      // 
      this.rbProject.Location = new System.Drawing.Point(8, 40);
      this.rbProject.Name = "rbProject";
      this.rbProject.TabIndex = 1;
      this.rbProject.Text = "Active &project";
      // 
      // rbSolution
      // 
      this.rbSolution.Location = new System.Drawing.Point(8, 8);
      this.rbSolution.Name = "rbSolution";
      this.rbSolution.TabIndex = 0;
      this.rbSolution.Text = "Entire &solution";
      // 
      // rbOdbc
      // 
      this.rbOdbc.Location = new System.Drawing.Point(24, 104);
      this.rbOdbc.Name = "rbOdbc";
      this.rbOdbc.Size = new System.Drawing.Size(184, 24);
      this.rbOdbc.TabIndex = 4;
      this.rbOdbc.Text = "&ODBC data provider";
      // 
      // rbOleDb
      // 
      this.rbOleDb.Location = new System.Drawing.Point(24, 136);
      this.rbOleDb.Name = "rbOleDb";
      this.rbOleDb.Size = new System.Drawing.Size(192, 24);
      this.rbOleDb.TabIndex = 5;
      this.rbOleDb.Text = "O&LEDB data provider";
      // 
      // pictureBox1
      // 
      this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(403, 3);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(85, 52);
      this.pictureBox1.TabIndex = 3;
      this.pictureBox1.TabStop = false;
      // 
      // MigrationOptionsPage
      // 
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.rbOleDb,
                                                                  this.rbOdbc,
                                                                  this.pnHeader,
                                                                  this.pnPage});
      this.Name = "MigWizStep1Page";
      this.pnHeader.ResumeLayout(false);
      this.pnPage.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    protected override bool OnActivate(bool forward)
    {
      try
      {
        // Make sure the wizard page would display the correct button
        Wizard.ButtonNext.Text = "Finish";

        // The cast throws InvalidCastException if the wizard does not implement IMigrationOptions.
        // The catch below reports that instead of letting it escape.
        IMigrationOptions data = (IMigrationOptions)Wizard;
        
        // Default source selection
        if(data.Project)
        {
          // A true Project flag checks rbSolution. OnDeactivate stores rbSolution.Checked back
          // into Project, so the two methods use the same mapping.
          rbSolution.Checked = true;
        }
        else
        {
          rbProject.Checked = true;
        }

        // Default provider selection
        if(data.SourceProvider == ProviderKind.Odbc)
        {
          rbOdbc.Checked = true;
        }
        else
        {
          // Any provider kind other than Odbc selects OLE DB, so on deactivation it is saved back
          // as OleDb.
          rbOleDb.Checked = true;
        }
      }
      catch(Exception ex)
      {
        Wizard.ShowErrorMessage(ex.Message);

        // Returns without calling the base implementation, so the base activation logic is skipped
        // after an error.
        return false;
      }
        
      return base.OnActivate (forward);
    }

    protected override bool OnDeactivate(bool forward)
    {
      try
      {
        // Make sure the wizard page would display the correct button
        Wizard.ButtonNext.Text = "Next >";

        IMigrationOptions data = (IMigrationOptions)Wizard;
        // Saved before the provider, so an exception later in this block still leaves Project
        // already updated on the wizard.
        data.Project = rbSolution.Checked;

        if(rbOdbc.Checked)
        {
          data.SourceProvider = ProviderKind.Odbc;
        }
        else
        {
          data.SourceProvider = ProviderKind.OleDb;
        }
      }
      catch(Exception ex)
      {
        Wizard.ShowErrorMessage(ex.Message);

        return false;
      }
        
      return base.OnDeactivate (forward);
    }
  }
}
