/*
 * Options page bound to the "Language" option group, covering completion loading, sorting, commit
 * behaviour and smart casing. LoadToControls starts an edit of the group and copies eight flags
 * into checkboxes one-to-one, with no inversion. ApplyChanges writes the same eight back and
 * finishes the edit with commit, and DiscardChanges finishes it without. LoadToControls must run
 * before either, since the group is fetched only there.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public class TextEditorCompletionOptions : BaseOptionsControl
	{
		#region Fields

		private System.Windows.Forms.CheckBox chkSmartVarParams;
		private System.Windows.Forms.CheckBox chkSmartBuiltIns;
		private System.Windows.Forms.Label lbSettings;
		private Devart.SytaTor.LineControl lbSettingsPan;
		private Devart.SytaTor.LineControl lbInsertOptionsPan;
		private System.Windows.Forms.Label lbInsertOptions;
		private System.Windows.Forms.CheckBox chkSpaceCommit;
		private System.Windows.Forms.CheckBox chkSortColumns;
		private System.Windows.Forms.CheckBox chkBreakLine;
		private System.Windows.Forms.CheckBox chkLoadDbCompletions;
		private System.Windows.Forms.CheckBox chkSmartIdentifiers;
		private System.Windows.Forms.CheckBox chkSmartKeywords;
		private System.Windows.Forms.Label lbSmartFormatting;
		private Devart.SytaTor.LineControl lbSmartFormattingPan;

		#endregion Fields

		/// <summary>
		/// Holds the group returned by StartEditGroup; it stays null until LoadToControls runs.
		/// </summary>
		LanguageOptionGroup _options;

		public TextEditorCompletionOptions()
		{
			InitializeComponent();
			InitializeLocalization();
			IProductInfo info = ServiceManager.Shell.ProductInfo;
			// Only for the Russian product language, the break-line checkbox gets a height of 32
			// and moves up 4 pixels; a missing ProductInfo skips the adjustment.
			if(info != null && info.Language == Languages.RussianLanguage)
			{
				// Layout is suspended around the two changes so they are applied as one layout
				// pass.
				SuspendLayout();
				chkBreakLine.Height = 32;
				chkBreakLine.Top -= 4;
				ResumeLayout(false);
			}
		}

		#region BaseOptionsControl

		public override string HelpKeyword
		{
			get
			{
				return CommonHelpKeywords.OptionsTextEditorCompletion;
			}
		}

		/// <summary>
		/// Each checkbox mirrors the option of the same meaning directly, so checked means the
		/// option is on.
		/// </summary>
		public override void LoadToControls()
		{
			_options = (LanguageOptionGroup)ServiceManager.Options.StartEditGroup("Language");

			chkLoadDbCompletions.Checked = _options.LoadDbCompletions;
			chkSortColumns.Checked = _options.SortColumns;
			chkBreakLine.Checked = _options.BreakAfterCommit;
			chkSpaceCommit.Checked = _options.CommittedBySpace;
			chkSmartIdentifiers.Checked = _options.SmartIdentifierCase;
			chkSmartKeywords.Checked = _options.SmartKeywords;
			chkSmartBuiltIns.Checked = _options.SmartBuiltins;
			chkSmartVarParams.Checked = _options.SmartVariableAndParameters;
		}

		/// <summary>
		/// Writes the same eight flags read in LoadToControls, then commits the whole group at
		/// once.
		/// </summary>
		public override void ApplyChanges()
		{
			_options.LoadDbCompletions = chkLoadDbCompletions.Checked;
			_options.SortColumns = chkSortColumns.Checked;
			_options.BreakAfterCommit = chkBreakLine.Checked;
			_options.CommittedBySpace = chkSpaceCommit.Checked;
			_options.SmartIdentifierCase = chkSmartIdentifiers.Checked;
			_options.SmartKeywords = chkSmartKeywords.Checked;
			_options.SmartBuiltins = chkSmartBuiltIns.Checked;
			_options.SmartVariableAndParameters = chkSmartVarParams.Checked;

			ServiceManager.Options.FinishEditGroup("Language", true);
		}

		/// <summary>
		/// Closing with false abandons every change made since LoadToControls.
		/// </summary>
		public override void DiscardChanges()
		{
			base.DiscardChanges ();

			ServiceManager.Options.FinishEditGroup("Language", false);
		}

		#endregion BaseOptionsControl

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbSettings = new System.Windows.Forms.Label();
			this.lbSettingsPan = new Devart.SytaTor.LineControl();
			this.chkSortColumns = new System.Windows.Forms.CheckBox();
			this.chkBreakLine = new System.Windows.Forms.CheckBox();
			this.chkLoadDbCompletions = new System.Windows.Forms.CheckBox();
			this.lbInsertOptionsPan = new Devart.SytaTor.LineControl();
			this.lbInsertOptions = new System.Windows.Forms.Label();
			this.chkSpaceCommit = new System.Windows.Forms.CheckBox();
			this.chkSmartVarParams = new System.Windows.Forms.CheckBox();
			this.chkSmartBuiltIns = new System.Windows.Forms.CheckBox();
			this.chkSmartIdentifiers = new System.Windows.Forms.CheckBox();
			this.chkSmartKeywords = new System.Windows.Forms.CheckBox();
			this.lbSmartFormatting = new System.Windows.Forms.Label();
			this.lbSmartFormattingPan = new Devart.SytaTor.LineControl();
			this.SuspendLayout();
			// 
			// lbSettings
			// 
			this.lbSettings.AutoSize = true;
			this.lbSettings.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSettings.Location = new System.Drawing.Point(8, 0);
			this.lbSettings.Name = "lbSettings";
			this.lbSettings.Size = new System.Drawing.Size(0, 13);
			this.lbSettings.TabIndex = 100;
			// 
			// lbSettingsPan
			// 
			this.lbSettingsPan.Location = new System.Drawing.Point(52, 6);
			this.lbSettingsPan.Name = "lbSettingsPan";
			this.lbSettingsPan.Size = new System.Drawing.Size(352, 2);
			// 
			// chkSortColumns
			// 
			this.chkSortColumns.AutoSize = true;
			this.chkSortColumns.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSortColumns.Location = new System.Drawing.Point(16, 40);
			this.chkSortColumns.Name = "chkSortColumns";
			this.chkSortColumns.TabIndex = 2;
			// 
			// chkBreakLine
			// 
			this.chkBreakLine.AutoSize = true;
			this.chkBreakLine.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkBreakLine.Location = new System.Drawing.Point(16, 108);
			this.chkBreakLine.Name = "chkBreakLine";
			this.chkBreakLine.TabIndex = 4;
			// 
			// chkLoadDbCompletions
			// 
			this.chkLoadDbCompletions.AutoSize = true;
			this.chkLoadDbCompletions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkLoadDbCompletions.Location = new System.Drawing.Point(16, 16);
			this.chkLoadDbCompletions.Name = "chkLoadDbCompletions";
			this.chkLoadDbCompletions.TabIndex = 1;
			// 
			// lbInsertOptionsPan
			// 
			this.lbInsertOptionsPan.Location = new System.Drawing.Point(52, 76);
			this.lbInsertOptionsPan.Name = "lbInsertOptionsPan";
			this.lbInsertOptionsPan.Size = new System.Drawing.Size(352, 2);
			// 
			// lbInsertOptions
			// 
			this.lbInsertOptions.AutoSize = true;
			this.lbInsertOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbInsertOptions.Location = new System.Drawing.Point(8, 68);
			this.lbInsertOptions.Name = "lbInsertOptions";
			this.lbInsertOptions.Size = new System.Drawing.Size(0, 13);
			this.lbInsertOptions.TabIndex = 100;
			// 
			// chkSpaceCommit
			// 
			this.chkSpaceCommit.AutoSize = true;
			this.chkSpaceCommit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSpaceCommit.Location = new System.Drawing.Point(16, 84);
			this.chkSpaceCommit.Name = "chkSpaceCommit";
			this.chkSpaceCommit.TabIndex = 3;
			// 
			// chkSmartVarParams
			// 
			this.chkSmartVarParams.AutoSize = true;
			this.chkSmartVarParams.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSmartVarParams.Location = new System.Drawing.Point(178, 177);
			this.chkSmartVarParams.Name = "chkSmartVarParams";
			this.chkSmartVarParams.TabIndex = 106;
			// 
			// chkSmartBuiltIns
			// 
			this.chkSmartBuiltIns.AutoSize = true;
			this.chkSmartBuiltIns.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSmartBuiltIns.Location = new System.Drawing.Point(178, 153);
			this.chkSmartBuiltIns.Name = "chkSmartBuiltIns";
			this.chkSmartBuiltIns.TabIndex = 105;
			// 
			// chkSmartIdentifiers
			// 
			this.chkSmartIdentifiers.AutoSize = true;
			this.chkSmartIdentifiers.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSmartIdentifiers.Location = new System.Drawing.Point(16, 177);
			this.chkSmartIdentifiers.Name = "chkSmartIdentifiers";
			this.chkSmartIdentifiers.TabIndex = 104;
			// 
			// chkSmartKeywords
			// 
			this.chkSmartKeywords.AutoSize = true;
			this.chkSmartKeywords.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chkSmartKeywords.Location = new System.Drawing.Point(16, 153);
			this.chkSmartKeywords.Name = "chkSmartKeywords";
			this.chkSmartKeywords.TabIndex = 103;
			// 
			// lbSmartFormatting
			// 
			this.lbSmartFormatting.AutoSize = true;
			this.lbSmartFormatting.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSmartFormatting.Location = new System.Drawing.Point(8, 136);
			this.lbSmartFormatting.Name = "lbSmartFormatting";
			this.lbSmartFormatting.Size = new System.Drawing.Size(0, 13);
			this.lbSmartFormatting.TabIndex = 101;
			// 
			// lbSmartFormattingPan
			// 
			this.lbSmartFormattingPan.Location = new System.Drawing.Point(52, 144);
			this.lbSmartFormattingPan.Name = "lbSmartFormattingPan";
			this.lbSmartFormattingPan.Size = new System.Drawing.Size(352, 2);
			// 
			// TextEditorCompletionOptions
			// 
			this.Controls.Add(this.lbSettings);
			this.Controls.Add(this.lbSettingsPan);
			this.Controls.Add(this.chkSmartVarParams);
			this.Controls.Add(this.chkSmartBuiltIns);
			this.Controls.Add(this.chkSmartIdentifiers);
			this.Controls.Add(this.chkSmartKeywords);
			this.Controls.Add(this.chkSpaceCommit);
			this.Controls.Add(this.chkSortColumns);
			this.Controls.Add(this.chkBreakLine);
			this.Controls.Add(this.chkLoadDbCompletions);
			this.Controls.Add(this.lbSmartFormatting);
			this.Controls.Add(this.lbSmartFormattingPan);
			this.Controls.Add(this.lbInsertOptions);
			this.Controls.Add(this.lbInsertOptionsPan);
			this.Name = "TextEditorCompletionOptions";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Localization
		/// <summary>
		/// Texts come from resources after InitializeComponent, because the designer code leaves
		/// every caption unset.
		/// </summary>
		private void InitializeLocalization()
		{
			this.chkSmartVarParams.Text = OptionsRes.TextEditorCompletionOptions_chkSmartVarParamsText;
			this.chkSmartBuiltIns.Text = OptionsRes.TextEditorCompletionOptions_chkSmartBuiltInsText;
			this.chkSmartIdentifiers.Text = OptionsRes.TextEditorCompletionOptions_chkSmartIdentifiersText;
			this.chkSmartKeywords.Text = OptionsRes.TextEditorCompletionOptions_chkSmartKeywordsText;
			this.lbSmartFormatting.Text = OptionsRes.TextEditorCompletionOptions_lbSmartFormattingText;
			this.lbSettings.Text = OptionsRes.TextEditorCompletionOptions_lbSettingsText;
			this.chkSortColumns.Text = OptionsRes.TextEditorCompletionOptions_chkSortColumnsText;
			this.chkBreakLine.Text = OptionsRes.TextEditorCompletionOptions_chkBreakLineText;
			this.chkLoadDbCompletions.Text = OptionsRes.TextEditorCompletionOptions_chkLoadDbCompletionsText;
			this.lbInsertOptions.Text = OptionsRes.TextEditorCompletionOptions_lbInsertOptionsText;
			this.chkSpaceCommit.Text = OptionsRes.TextEditorCompletionOptions_chkSpaceCommitText;
		}
		#endregion			
	}
}
