/*
 * Two options pages for the text editor, each copying settings from the shared OptionService into
 * checkboxes in LoadToControls and back in ApplyChanges. The general page covers statement
 * completion and display settings. It keeps the after-first-character checkbox enabled only while
 * auto-listing of members is checked, both on load and as the user toggles it. The completion page
 * handles four completion and insertion flags with plain one-to-one copies. In both pages,
 * InitializeComponent creates the controls before InitResources fills in their captions.
 */
using System;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
    public class TextEditorGeneralOptions : BaseOptionsControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox chkVirtualWhitespace;
        private System.Windows.Forms.CheckBox chkBracketMatching;
        private System.Windows.Forms.CheckBox chkIndicatorMargin;
        private System.Windows.Forms.CheckBox chkVScroll;
        private System.Windows.Forms.CheckBox chkHScroll;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Controls chkCharTyped: its checked state decides whether chkCharTyped can be edited.
        /// </summary>
        private System.Windows.Forms.CheckBox chkAutoList;
        private System.Windows.Forms.CheckBox chkCharTyped;
        private System.Windows.Forms.CheckBox chkParameterInfo;
        private System.Windows.Forms.CheckBox chkQuickInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox chkLineNumbers;

        public TextEditorGeneralOptions()
        {
            InitializeComponent();
            InitResources();
        }

        /// <summary>
        /// components is disposed only on an explicit Dispose call and only if it exists;
        /// base.Dispose then releases the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        public override void LoadToControls()
        {
            OptionService options = (OptionService)ServiceManager.Options;

            chkParameterInfo.Checked = options.ShowParameterInfo;
            chkQuickInfo.Checked = options.ShowQuickInfo;

            chkAutoList.Checked = options.AutoListMembers;
            chkCharTyped.Checked = options.ShowAfterFirstCharTyped;
            // Setting Checked raises CheckedChanged only when the value differs, so the enabled
            // state is set here as well. For example, a checkbox that is still unchecked and a
            // stored false fire no event, and chkCharTyped would keep its old enabled state.
            chkCharTyped.Enabled = chkAutoList.Checked;

            chkVirtualWhitespace.Checked = options.VirtualWhitespace;
            chkBracketMatching.Checked = options.BracketMatching;
            chkLineNumbers.Checked = options.ShowLineNumbers;
            chkIndicatorMargin.Checked = options.ShowIndicatorMargin;
            chkVScroll.Checked = options.ShowVScroll;
            chkHScroll.Checked = options.ShowHScroll;
        }

        public override void ApplyChanges()
        {
            OptionService options = (OptionService)ServiceManager.Options;

            options.AutoListMembers = chkAutoList.Checked;
            // The dependent flag is stored even while its checkbox is disabled, so a value chosen
            // earlier is kept while auto-listing is off.
            options.ShowAfterFirstCharTyped = chkCharTyped.Checked;
            options.ShowParameterInfo = chkParameterInfo.Checked;
            options.ShowQuickInfo = chkQuickInfo.Checked;
            options.VirtualWhitespace = chkVirtualWhitespace.Checked;
            options.BracketMatching = chkBracketMatching.Checked;
            options.ShowLineNumbers = chkLineNumbers.Checked;
            options.ShowIndicatorMargin = chkIndicatorMargin.Checked;
            options.ShowVScroll = chkVScroll.Checked;
            options.ShowHScroll = chkHScroll.Checked;
        }

        /// <summary>
        /// Checkbox tab indexes 1 to 10 follow the vertical order on screen, with chkCharTyped
        /// indented at x 32 under chkAutoList. The two-pixel Fixed3D labels are separator lines,
        /// and captions are assigned later in InitResources.
        /// </summary>
        private void InitializeComponent()
        {
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.chkVirtualWhitespace = new System.Windows.Forms.CheckBox();
            this.chkBracketMatching = new System.Windows.Forms.CheckBox();
            this.chkIndicatorMargin = new System.Windows.Forms.CheckBox();
            this.chkVScroll = new System.Windows.Forms.CheckBox();
            this.chkHScroll = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.chkLineNumbers = new System.Windows.Forms.CheckBox();
            this.chkAutoList = new System.Windows.Forms.CheckBox();
            this.chkCharTyped = new System.Windows.Forms.CheckBox();
            this.chkParameterInfo = new System.Windows.Forms.CheckBox();
            this.chkQuickInfo = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 176);
            this.label3.Name = "lbDisplay";
            this.label3.Size = new System.Drawing.Size(41, 16);
            this.label3.TabIndex = 100;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 112);
            this.label2.Name = "lbSettings";
            this.label2.Size = new System.Drawing.Size(45, 16);
            this.label2.TabIndex = 100;
            // 
            // label4
            // 
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label4.Location = new System.Drawing.Point(52, 120);
            this.label4.Name = "lbTextSettingsPan";
            this.label4.Size = new System.Drawing.Size(352, 2);
            this.label4.TabIndex = 26;
            // 
            // chkVirtualWhitespace
            // 
            this.chkVirtualWhitespace.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkVirtualWhitespace.Location = new System.Drawing.Point(16, 128);
            this.chkVirtualWhitespace.Name = "chkVirtualWhitespace";
            this.chkVirtualWhitespace.Size = new System.Drawing.Size(152, 18);
            this.chkVirtualWhitespace.TabIndex = 5;
            // 
            // chkBracketMatching
            // 
            this.chkBracketMatching.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkBracketMatching.Location = new System.Drawing.Point(16, 152);
            this.chkBracketMatching.Name = "chkBracketMatching";
            this.chkBracketMatching.Size = new System.Drawing.Size(216, 18);
            this.chkBracketMatching.TabIndex = 6;
            // 
            // chkIndicatorMargin
            // 
            this.chkIndicatorMargin.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkIndicatorMargin.Location = new System.Drawing.Point(16, 215);
            this.chkIndicatorMargin.Name = "chkIndicatorMargin";
            this.chkIndicatorMargin.Size = new System.Drawing.Size(144, 18);
            this.chkIndicatorMargin.TabIndex = 8;
            // 
            // chkVScroll
            // 
            this.chkVScroll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkVScroll.Location = new System.Drawing.Point(16, 238);
            this.chkVScroll.Name = "chkVScroll";
            this.chkVScroll.Size = new System.Drawing.Size(216, 18);
            this.chkVScroll.TabIndex = 9;
            // 
            // chkHScroll
            // 
            this.chkHScroll.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkHScroll.Location = new System.Drawing.Point(16, 263);
            this.chkHScroll.Name = "chkHScroll";
            this.chkHScroll.Size = new System.Drawing.Size(216, 16);
            this.chkHScroll.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label5.Location = new System.Drawing.Point(52, 184);
            this.label5.Name = "lbDisplayPan";
            this.label5.Size = new System.Drawing.Size(352, 2);
            this.label5.TabIndex = 19;
            // 
            // chkLineNumbers
            // 
            this.chkLineNumbers.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkLineNumbers.Location = new System.Drawing.Point(16, 192);
            this.chkLineNumbers.Name = "chkLineNumbers";
            this.chkLineNumbers.Size = new System.Drawing.Size(144, 18);
            this.chkLineNumbers.TabIndex = 7;
            // 
            // chkAutoList
            // 
            this.chkAutoList.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkAutoList.Location = new System.Drawing.Point(16, 16);
            this.chkAutoList.Name = "chkAutoList";
            this.chkAutoList.Size = new System.Drawing.Size(344, 18);
            this.chkAutoList.TabIndex = 1;
            this.chkAutoList.CheckedChanged += new System.EventHandler(this.chkAutoList_CheckedChanged);
            // 
            // chkCharTyped
            // 
            this.chkCharTyped.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkCharTyped.Location = new System.Drawing.Point(32, 40);
            this.chkCharTyped.Name = "chkCharTyped";
            this.chkCharTyped.Size = new System.Drawing.Size(400, 18);
            this.chkCharTyped.TabIndex = 2;
            // 
            // chkParameterInfo
            // 
            this.chkParameterInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkParameterInfo.Location = new System.Drawing.Point(16, 65);
            this.chkParameterInfo.Name = "chkParameterInfo";
            this.chkParameterInfo.Size = new System.Drawing.Size(208, 16);
            this.chkParameterInfo.TabIndex = 3;
            // 
            // chkQuickInfo
            // 
            this.chkQuickInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkQuickInfo.Location = new System.Drawing.Point(16, 88);
            this.chkQuickInfo.Name = "chkQuickInfo";
            this.chkQuickInfo.Size = new System.Drawing.Size(208, 16);
            this.chkQuickInfo.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label1.Location = new System.Drawing.Point(52, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(352, 2);
            this.label1.TabIndex = 107;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 0);
            this.label6.Name = "lbStatementCompletion";
            this.label6.Size = new System.Drawing.Size(114, 16);
            this.label6.TabIndex = 108;
            // 
            // TextEditorGeneralOptions
            // 
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.chkQuickInfo);
            this.Controls.Add(this.chkParameterInfo);
            this.Controls.Add(this.chkAutoList);
            this.Controls.Add(this.chkCharTyped);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.chkVirtualWhitespace);
            this.Controls.Add(this.chkBracketMatching);
            this.Controls.Add(this.chkIndicatorMargin);
            this.Controls.Add(this.chkVScroll);
            this.Controls.Add(this.chkHScroll);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.chkLineNumbers);
            this.Name = "TextEditorGeneralOptions";
            this.Size = new System.Drawing.Size(408, 292);
            this.ResumeLayout(false);
        }

        private void InitResources()
        {
            label3.Text = OptionLabelTexts.Display();
            label2.Text = OptionLabelTexts.TextSettings();
            chkVirtualWhitespace.Text = OptionLabelTexts.VirtualWhitespace();
            chkBracketMatching.Text = OptionLabelTexts.BracketMatching();
            chkIndicatorMargin.Text = OptionLabelTexts.IndicatorMargin();
            chkVScroll.Text = OptionLabelTexts.VerticalScrollBars();
            chkHScroll.Text = OptionLabelTexts.HorizontalScrollBars();
            chkLineNumbers.Text = OptionLabelTexts.LineNumbers();
            chkAutoList.Text = OptionLabelTexts.AutoListMembers();
            chkCharTyped.Text = OptionLabelTexts.AfterFirstCharacterTyped();
            chkParameterInfo.Text = OptionLabelTexts.ParameterInformation();
            chkQuickInfo.Text = OptionLabelTexts.QuickInfo();
            label6.Text = OptionLabelTexts.StatementCompletion();
        }

        /// <summary>
        /// Wired up in InitializeComponent; keeps chkCharTyped editable only while chkAutoList is
        /// checked.
        /// </summary>
        private void chkAutoList_CheckedChanged(object sender, EventArgs e)
        {
            chkCharTyped.Enabled = chkAutoList.Checked;
        }
    }

    /// <summary>
    /// Completion page where every setting is a direct checkbox copy, with no dependencies between
    /// the controls.
    /// </summary>
    internal class TextEditorCompletionOptions : BaseOptionsControl
    {
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox chkSortColumns;
        private System.Windows.Forms.CheckBox chkBreakAfterCommit;
        private System.Windows.Forms.CheckBox chkLoadDbCompletions;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox chkCommittedBySpace;

        public TextEditorCompletionOptions()
        {
            InitializeComponent();
            InitResources();
        }

        public override void LoadToControls()
        {
            OptionService options = (OptionService)ServiceManager.Options;

            chkLoadDbCompletions.Checked = options.LoadDbCompletions;
            chkSortColumns.Checked = options.SortColumns;
            chkBreakAfterCommit.Checked = options.BreakAfterCommit;
            chkCommittedBySpace.Checked = options.CommittedBySpace;
        }

        /// <summary>
        /// Writes all four flags every time, whether or not they changed.
        /// </summary>
        public override void ApplyChanges()
        {
            OptionService options = (OptionService)ServiceManager.Options;

            options.LoadDbCompletions = chkLoadDbCompletions.Checked;
            options.SortColumns = chkSortColumns.Checked;
            options.BreakAfterCommit = chkBreakAfterCommit.Checked;
            options.CommittedBySpace = chkCommittedBySpace.Checked;
        }

        /// <summary>
        /// Tab indexes 1 to 4 match the top-to-bottom order: load lists, sort columns, commit by
        /// space, then break after commit. label4 and label5 are two-pixel separator lines.
        /// </summary>
        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.chkSortColumns = new System.Windows.Forms.CheckBox();
            this.chkBreakAfterCommit = new System.Windows.Forms.CheckBox();
            this.chkLoadDbCompletions = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.chkCommittedBySpace = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label2.Location = new System.Drawing.Point(8, 0);
            this.label2.Name = "lbSettings";
            this.label2.Size = new System.Drawing.Size(45, 16);
            this.label2.TabIndex = 100;
            // 
            // label4
            // 
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label4.Location = new System.Drawing.Point(52, 6);
            this.label4.Name = "lbSettingsPan";
            this.label4.Size = new System.Drawing.Size(352, 2);
            this.label4.TabIndex = 15;
            // 
            // chkSortColumns
            // 
            this.chkSortColumns.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSortColumns.Location = new System.Drawing.Point(16, 40);
            this.chkSortColumns.Name = "chkSortColumns";
            this.chkSortColumns.Size = new System.Drawing.Size(344, 18);
            this.chkSortColumns.TabIndex = 2;
            // 
            // chkBreakAfterCommit
            // 
            this.chkBreakAfterCommit.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkBreakAfterCommit.Location = new System.Drawing.Point(16, 104);
            this.chkBreakAfterCommit.Name = "chkBreakLine";
            this.chkBreakAfterCommit.Size = new System.Drawing.Size(370, 18);
            this.chkBreakAfterCommit.TabIndex = 4;
            // 
            // chkLoadDbCompletions
            // 
            this.chkLoadDbCompletions.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkLoadDbCompletions.Location = new System.Drawing.Point(16, 16);
            this.chkLoadDbCompletions.Name = "chkLoadDbCompletions";
            this.chkLoadDbCompletions.Size = new System.Drawing.Size(344, 18);
            this.chkLoadDbCompletions.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label5.Location = new System.Drawing.Point(52, 72);
            this.label5.Name = "lbInsertOptionsPan";
            this.label5.Size = new System.Drawing.Size(352, 2);
            this.label5.TabIndex = 15;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label6.Location = new System.Drawing.Point(8, 64);
            this.label6.Name = "lbInsertOptions";
            this.label6.Size = new System.Drawing.Size(51, 16);
            this.label6.TabIndex = 100;
            // 
            // chkCommittedBySpace
            // 
            this.chkCommittedBySpace.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkCommittedBySpace.Location = new System.Drawing.Point(16, 80);
            this.chkCommittedBySpace.Name = "chkSpaceCommit";
            this.chkCommittedBySpace.Size = new System.Drawing.Size(344, 24);
            this.chkCommittedBySpace.TabIndex = 3;
            // 
            // TextEditorCompletionOptions
            // 
            this.Controls.Add(this.chkCommittedBySpace);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.chkSortColumns);
            this.Controls.Add(this.chkBreakAfterCommit);
            this.Controls.Add(this.chkLoadDbCompletions);
            this.Controls.Add(this.label5);
            this.Name = "TextEditorCompletionOptions";
            this.Size = new System.Drawing.Size(408, 292);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Only the heading labels label2 and label6 get captions; the separator labels stay blank.
        /// </summary>
        private void InitResources()
        {
            label2.Text = OptionLabelTexts.CompletionSettings();
            chkSortColumns.Text = OptionLabelTexts.SortColumns();
            chkBreakAfterCommit.Text = OptionLabelTexts.BreakLineAfterInsert();
            chkLoadDbCompletions.Text = OptionLabelTexts.LoadDatabaseCompletionLists();
            label6.Text = OptionLabelTexts.InsertOptions();
            chkCommittedBySpace.Text = OptionLabelTexts.SpaceCommit();
        }
    }
}
