/*
 * Options page for data editor printing. Checkboxes for auto width, horizontal and vertical grid
 * lines, empty fields and card captions map to boolean properties of the "DataEditor" option
 * group. LoadToControls opens the group and copies those five values into the boxes. ApplyChanges
 * copies them back and commits the group, and DiscardChanges closes it without saving.
 */
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
  public class DataEditorPrintOptions : BaseOptionsControl
  {
      private System.Windows.Forms.Label label17;
      private Devart.SytaTor.LineControl label18;
      /// <summary>
      /// chkPrintHeader and chkPrintFooter are created hidden at (16,65) and (16,86), the same
      /// spots as the visible grid-line checkboxes; chkPrintSelectedCards is hidden as well.
      /// </summary>
      private System.Windows.Forms.CheckBox chkPrintHeader;
      private System.Windows.Forms.CheckBox chkPrintFooter;
      private System.Windows.Forms.CheckBox chkPrintHorLines;
      private System.Windows.Forms.CheckBox chkPrintVertLines;
      private System.Windows.Forms.CheckBox chkAutoWidth;
      private System.Windows.Forms.Label label1;
      private Devart.SytaTor.LineControl label2;
      private System.Windows.Forms.Label label3;
      private Devart.SytaTor.LineControl label4;
      private System.Windows.Forms.CheckBox chkPrintSelectedCards;
      private System.Windows.Forms.CheckBox chkPrintEmptyFileds;
      private System.Windows.Forms.CheckBox chkPrintCaptions;
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Assigned by LoadToControls and used by ApplyChanges, so a load has to come first.
      /// </summary>
      private DataEditorOptionGroup FDataEditorOpts = null;

    public DataEditorPrintOptions()
    {
      InitializeComponent();
      LoadOptionsStrings();
    }

    protected override void Dispose( bool disposing )
    {
      // The designer container is released only on an explicit dispose; base.Dispose then releases
      // the child controls.
      if( disposing )
      {
        if (components != null) components.Dispose();
      }
      base.Dispose( disposing );
    }

    //---------------------------------------------------------------------
    public override string HelpKeyword { get { return CommonHelpKeywords.OptionsDataEditorPrint; } }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.label17 = new System.Windows.Forms.Label();
        this.label18 = new Devart.SytaTor.LineControl();
        this.chkPrintHeader = new System.Windows.Forms.CheckBox();
        this.chkPrintFooter = new System.Windows.Forms.CheckBox();
        this.chkPrintHorLines = new System.Windows.Forms.CheckBox();
        this.chkPrintVertLines = new System.Windows.Forms.CheckBox();
        this.chkAutoWidth = new System.Windows.Forms.CheckBox();
        this.label1 = new System.Windows.Forms.Label();
        this.label2 = new Devart.SytaTor.LineControl();
        this.label3 = new System.Windows.Forms.Label();
        this.label4 = new Devart.SytaTor.LineControl();
        this.chkPrintSelectedCards = new System.Windows.Forms.CheckBox();
        this.chkPrintEmptyFileds = new System.Windows.Forms.CheckBox();
        this.chkPrintCaptions = new System.Windows.Forms.CheckBox();
        this.SuspendLayout();
        // 
        // label17
        // 
        this.label17.AutoSize = true;
        this.label17.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.label17.Location = new System.Drawing.Point(8, 46);
        this.label17.Name = "label17";
        this.label17.Size = new System.Drawing.Size(0, 16);
        this.label17.TabIndex = 15;
        // 
        // label18
        // 
        this.label18.Location = new System.Drawing.Point(52, 52);
        this.label18.Name = "label18";
        this.label18.Size = new System.Drawing.Size(352, 2);
        // 
        // chkPrintHeader
        // 
        this.chkPrintHeader.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkPrintHeader.Location = new System.Drawing.Point(16, 65);
        this.chkPrintHeader.Name = "chkPrintHeader";
        this.chkPrintHeader.TabIndex = 17;
        this.chkPrintHeader.Visible = false;
        // 
        // chkPrintFooter
        // 
        this.chkPrintFooter.AutoSize = true;
        this.chkPrintFooter.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkPrintFooter.Location = new System.Drawing.Point(16, 86);
        this.chkPrintFooter.Name = "chkPrintFooter";
        this.chkPrintFooter.TabIndex = 18;
        this.chkPrintFooter.Visible = false;
        // 
        // chkPrintHorLines
        // 
        this.chkPrintHorLines.AutoSize = true;
        this.chkPrintHorLines.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkPrintHorLines.Location = new System.Drawing.Point(16, 65);
        this.chkPrintHorLines.Name = "chkPrintHorLines";
        this.chkPrintHorLines.TabIndex = 19;
        // 
        // chkPrintVertLines
        // 
        this.chkPrintVertLines.AutoSize = true;
        this.chkPrintVertLines.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkPrintVertLines.Location = new System.Drawing.Point(16, 86);
        this.chkPrintVertLines.Name = "chkPrintVertLines";
        this.chkPrintVertLines.TabIndex = 20;
        // 
        // chkAutoWidth
        // 
        this.chkAutoWidth.AutoSize = true;
        this.chkAutoWidth.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkAutoWidth.Location = new System.Drawing.Point(16, 21);
        this.chkAutoWidth.Name = "chkAutoWidth";
        this.chkAutoWidth.TabIndex = 14;
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.label1.Location = new System.Drawing.Point(8, 0);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(0, 16);
        this.label1.TabIndex = 22;
        // 
        // label2
        // 
        this.label2.Location = new System.Drawing.Point(52, 6);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(352, 2);
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.label3.Location = new System.Drawing.Point(8, 112);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(0, 16);
        this.label3.TabIndex = 24;
        // 
        // label4
        // 
        this.label4.Location = new System.Drawing.Point(52, 117);
        this.label4.Name = "label4";
        this.label4.Size = new System.Drawing.Size(352, 2);
        // 
        // chkPrintSelectedCards
        // 
        this.chkPrintSelectedCards.AutoSize = true;
        this.chkPrintSelectedCards.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkPrintSelectedCards.Location = new System.Drawing.Point(16, 174);
        this.chkPrintSelectedCards.Name = "chkPrintSelectedCards";
        this.chkPrintSelectedCards.TabIndex = 28;
        this.chkPrintSelectedCards.Visible = false;
        // 
        // chkPrintEmptyFileds
        // 
        this.chkPrintEmptyFileds.AutoSize = true;
        this.chkPrintEmptyFileds.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkPrintEmptyFileds.Location = new System.Drawing.Point(16, 153);
        this.chkPrintEmptyFileds.Name = "chkPrintEmptyFileds";
        this.chkPrintEmptyFileds.TabIndex = 27;
        // 
        // chkPrintCaptions
        // 
        this.chkPrintCaptions.AutoSize = true;
        this.chkPrintCaptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkPrintCaptions.Location = new System.Drawing.Point(16, 132);
        this.chkPrintCaptions.Name = "chkPrintCaptions";
        this.chkPrintCaptions.TabIndex = 26;
        // 
        // DataEditorPrintOptions
        // 
        this.Controls.Add(this.chkPrintSelectedCards);
        this.Controls.Add(this.chkPrintEmptyFileds);
        this.Controls.Add(this.chkPrintCaptions);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.label4);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.chkAutoWidth);
        this.Controls.Add(this.chkPrintVertLines);
        this.Controls.Add(this.chkPrintHorLines);
        this.Controls.Add(this.chkPrintFooter);
        this.Controls.Add(this.chkPrintHeader);
        this.Controls.Add(this.label17);
        this.Controls.Add(this.label18);
        this.Name = "DataEditorPrintOptions";
        this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Captions come from localized resources, including those of the hidden checkboxes and of the
    /// section labels label1, label3 and label17.
    /// </summary>
    private void LoadOptionsStrings()
    {
        label17.Text = OptionsRes.DataEditorPrintOptions_label17Text;
        chkPrintHeader.Text = OptionsRes.DataEditorPrintOptions_chkPrintHeaderText;
        chkPrintFooter.Text = OptionsRes.DataEditorPrintOptions_chkPrintFooterText;
        chkPrintHorLines.Text = OptionsRes.DataEditorPrintOptions_chkPrintHorLinesText;
        chkPrintVertLines.Text = OptionsRes.DataEditorPrintOptions_chkPrintVertLinesText;
        chkAutoWidth.Text = OptionsRes.DataEditorPrintOptions_chkAutoWidthText;
        label1.Text = OptionsRes.DataEditorPrintOptions_label1Text;
        label3.Text = OptionsRes.DataEditorPrintOptions_label3Text;
        chkPrintSelectedCards.Text = OptionsRes.DataEditorPrintOptions_chkPrintSelectedCardsText;
        chkPrintEmptyFileds.Text = OptionsRes.DataEditorPrintOptions_chkPrintEmptyFiledsText;
        chkPrintCaptions.Text = OptionsRes.DataEditorPrintOptions_chkPrintCaptionsText;
    }
    
    //---------------------------------------------------------------------
    public override void LoadToControls()
    {
      // Each checkbox below takes its value from the group opened here.
      FDataEditorOpts = (DataEditorOptionGroup)ServiceManager.Options.StartEditGroup("DataEditor");
      chkAutoWidth.Checked = FDataEditorOpts.AutoWidth;
      chkPrintHorLines.Checked = FDataEditorOpts.PrintHorizontalLines;
      chkPrintVertLines.Checked = FDataEditorOpts.PrintVerticalLines;
      chkPrintEmptyFileds.Checked = FDataEditorOpts.PrintEmptyFields;
      chkPrintCaptions.Checked = FDataEditorOpts.PrintCardCaptions;
      base.LoadToControls();
    }

    //---------------------------------------------------------------------
    public override void ApplyChanges()
    {
      // The five values are written before FinishEditGroup is called with true, which commits them
      // with the group.
      FDataEditorOpts.AutoWidth = chkAutoWidth.Checked;
      FDataEditorOpts.PrintHorizontalLines = chkPrintHorLines.Checked;
      FDataEditorOpts.PrintVerticalLines = chkPrintVertLines.Checked;
      FDataEditorOpts.PrintEmptyFields = chkPrintEmptyFileds.Checked;
      FDataEditorOpts.PrintCardCaptions = chkPrintCaptions.Checked;
      base.ApplyChanges();
      ServiceManager.Options.FinishEditGroup("DataEditor", true);
    }

    //---------------------------------------------------------------------
    public override void DiscardChanges()
    {
      base.DiscardChanges();
      // Passing false closes the group without committing values changed through it.
      ServiceManager.Options.FinishEditGroup("DataEditor", false);
    }
  }
}
