/*
 * A settings page that edits four language flags through checkboxes. LoadToControls starts an edit
 * of the "Language" group from ServiceManager.Options, keeps that group object in selectOptions
 * and copies its flags into the boxes. ApplyChanges writes the boxes back into that same object
 * and finishes the edit with true, while DiscardChanges finishes it with false, so LoadToControls
 * has to run first. LanguageOptionGroup holds the group's fields, and each field marked persistent
 * has a DefaultValue equal to its initializer.
 */
using System.Windows.Forms;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	/// <summary>
	/// Advanced options for text editor.
	/// </summary>
	public class TextEditorAdvancedOptions : BaseOptionsControl
	{
		/// <summary>
		/// InitResources sets Text on controls that InitializeComponent creates, so the two calls
		/// must stay in this order or the fields would still be null.
		/// </summary>
		public TextEditorAdvancedOptions()
		{
			InitializeComponent();
			InitResources();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Public properties

		public override string HelpKeyword
		{
			get { return CommonHelpKeywords.OptionsTextEditorAdvanced; }
		}

		#endregion

		#region Public methods

		public override void LoadToControls()
		{
			// The cast requires the group returned for "Language" to be a LanguageOptionGroup, or
			// it throws InvalidCastException. Keeping the instance lets ApplyChanges edit the same
			// object that was loaded.
			selectOptions = (LanguageOptionGroup)ServiceManager.Options.StartEditGroup("Language");

			cbOuliningOnOpen.Checked = selectOptions.OutliningOnFileOpen;
			cbCollapseRegionsOnOpen.Checked = selectOptions.CollapseRegions;
			cbHighlightSelects.Checked = selectOptions.HighlightSelects;
			cbUnderlineSyntaxErrors.Checked = selectOptions.UnderlineSyntaxErrors;
		}

		/// <summary>
		/// Depends on selectOptions set by LoadToControls; called before it, the first line throws
		/// NullReferenceException.
		/// </summary>
		public override void ApplyChanges()
		{
			selectOptions.OutliningOnFileOpen = cbOuliningOnOpen.Checked;
			selectOptions.CollapseRegions = cbCollapseRegionsOnOpen.Checked;
			selectOptions.HighlightSelects = cbHighlightSelects.Checked;
			selectOptions.UnderlineSyntaxErrors = cbUnderlineSyntaxErrors.Checked;

			// Passing true ends the edit begun in LoadToControls and keeps the values written just
			// above.
			ServiceManager.Options.FinishEditGroup("Language", true);
		}

		public override void DiscardChanges()
		{
			// Runs the base handling first, then closes the same edit with false, the counterpart
			// of the true passed in ApplyChanges.
			base.DiscardChanges();
			
			ServiceManager.Options.FinishEditGroup("Language", false);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Both syntax checkboxes start checked here, but LoadToControls replaces every Checked
		/// value with the stored one. The labels get empty text until InitResources fills them.
		/// </summary>
		private void InitializeComponent()
		{
this.lbOutlining = new System.Windows.Forms.Label();
this.lbIndentPan = new Devart.SytaTor.LineControl();
this.cbOuliningOnOpen = new System.Windows.Forms.CheckBox();
this.cbCollapseRegionsOnOpen = new System.Windows.Forms.CheckBox();
this.lbSyntax = new System.Windows.Forms.Label();
this.lbSyntaxPan = new Devart.SytaTor.LineControl();
this.cbHighlightSelects = new System.Windows.Forms.CheckBox();
this.cbUnderlineSyntaxErrors = new System.Windows.Forms.CheckBox();
this.SuspendLayout();

// lbOutlining
this.lbOutlining.AutoSize = true;
this.lbOutlining.FlatStyle = System.Windows.Forms.FlatStyle.System;
this.lbOutlining.Location = new System.Drawing.Point(8, 0);
this.lbOutlining.Name = "lbOutlining";
this.lbOutlining.Size = new System.Drawing.Size(0, 16);
this.lbOutlining.TabIndex = 100;
// lbIndentPan
this.lbIndentPan.Location = new System.Drawing.Point(60, 6);
this.lbIndentPan.Name = "lbIndentPan";
this.lbIndentPan.Size = new System.Drawing.Size(344, 2);

// cbOuliningOnOpen
this.cbOuliningOnOpen.AutoSize = true;
this.cbOuliningOnOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
this.cbOuliningOnOpen.Location = new System.Drawing.Point(16, 16);
this.cbOuliningOnOpen.Name = "cbOuliningOnOpen";
this.cbOuliningOnOpen.TabIndex = 101;
// cbCollapseRegionsOnOpen
this.cbCollapseRegionsOnOpen.AutoSize = true;
this.cbCollapseRegionsOnOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
this.cbCollapseRegionsOnOpen.Location = new System.Drawing.Point(16, 37);
this.cbCollapseRegionsOnOpen.Name = "cbCollapseRegionsOnOpen";
this.cbCollapseRegionsOnOpen.TabIndex = 102;
// lbSyntax
this.lbSyntax.AutoSize = true;
this.lbSyntax.FlatStyle = System.Windows.Forms.FlatStyle.System;
this.lbSyntax.Location = new System.Drawing.Point(8, 72);
this.lbSyntax.Name = "lbSyntax";
this.lbSyntax.Size = new System.Drawing.Size(0, 16);
this.lbSyntax.TabIndex = 104;
// lbSyntaxPan
this.lbSyntaxPan.Location = new System.Drawing.Point(52, 80);
this.lbSyntaxPan.Name = "lbSyntaxPan";
this.lbSyntaxPan.Size = new System.Drawing.Size(352, 2);		
// cbHighlightSelects
this.cbHighlightSelects.AutoSize = true;
this.cbHighlightSelects.Checked = true;
this.cbHighlightSelects.CheckState = System.Windows.Forms.CheckState.Checked;
this.cbHighlightSelects.FlatStyle = System.Windows.Forms.FlatStyle.System;
this.cbHighlightSelects.Location = new System.Drawing.Point(16, 88);
this.cbHighlightSelects.Name = "cbHighlightSelects";
this.cbHighlightSelects.TabIndex = 105;
// cbUnderlineSyntaxErrors
this.cbUnderlineSyntaxErrors.AutoSize = true;
this.cbUnderlineSyntaxErrors.Checked = true;
this.cbUnderlineSyntaxErrors.CheckState = System.Windows.Forms.CheckState.Checked;
this.cbUnderlineSyntaxErrors.FlatStyle = System.Windows.Forms.FlatStyle.System;
this.cbUnderlineSyntaxErrors.Location = new System.Drawing.Point(16, 109);
this.cbUnderlineSyntaxErrors.Name = "cbUnderlineSyntaxErrors";
this.cbUnderlineSyntaxErrors.TabIndex = 108;

// TextEditorFormatOptions
this.Controls.Add(this.cbUnderlineSyntaxErrors);
this.Controls.Add(this.cbHighlightSelects);
this.Controls.Add(this.lbSyntax);
this.Controls.Add(this.lbSyntaxPan);
this.Controls.Add(this.cbCollapseRegionsOnOpen);
this.Controls.Add(this.cbOuliningOnOpen);
this.Controls.Add(this.lbOutlining);
this.Controls.Add(this.lbIndentPan);
this.Name = "TextEditorFormatOptions";
this.ResumeLayout(false);
}

/// <summary>
/// Takes each visible caption from OptionsRes, so the layout above carries no text of its own.
/// </summary>
private void InitResources()
{
cbUnderlineSyntaxErrors.Text = OptionsRes.TextEditorAdvancedOptions_cbUnderlineSyntaxErrorsText;
lbSyntax.Text = OptionsRes.TextEditorAdvancedOptions_lbSyntaxText;
cbHighlightSelects.Text = OptionsRes.TextEditorAdvancedOptions_cbHighlightSelectsText;
cbOuliningOnOpen.Text = OptionsRes.TextEditorAdvancedOptions_cbOuliningOnOpenText;
cbCollapseRegionsOnOpen.Text = OptionsRes.TextEditorAdvancedOptions_cbCollapseRegionsOnOpenText;
lbOutlining.Text = OptionsRes.TextEditorAdvancedOptions_lbOutliningText;
}
		#endregion

		#region Private fields

		System.Windows.Forms.Label lbOutlining;
		LineControl lbIndentPan;
		System.Windows.Forms.CheckBox cbOuliningOnOpen;
		System.Windows.Forms.CheckBox cbCollapseRegionsOnOpen;
		System.Windows.Forms.CheckBox cbUnderlineSyntaxErrors;
		LineControl lbSyntaxPan;
		System.Windows.Forms.Label lbSyntax;
		System.Windows.Forms.CheckBox cbHighlightSelects;
		/// <summary>
		/// Set by LoadToControls and shared with ApplyChanges, so both work on one group instance.
		/// </summary>
		LanguageOptionGroup selectOptions;
		private System.ComponentModel.IContainer components = null;
		#endregion
	}

	/// <summary>
	/// Only OutliningOnFileOpen, CollapseRegions, HighlightSelects and UnderlineSyntaxErrors are
	/// edited by the page above. Every other field keeps whatever value the group already holds.
	/// </summary>
	internal sealed class LanguageOptionGroup : OptionGroup
	{
		public LanguageOptionGroup()
		{}

		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool LoadDbCompletions = true;

		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool SortColumns = true;

		[PersistentAttribute, System.ComponentModel.DefaultValue(false)]
		public bool CommittedBySpace = false;

		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool BreakAfterCommit = true;

		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool CollapseRegions = true;

		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool OutliningOnFileOpen = true;

		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool HighlightSelects = true;

		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool UnderlineSyntaxErrors = true;

		[PersistentAttribute, System.ComponentModel.DefaultValue(false)]
		public bool SmartKeywords = false;

		[PersistentAttribute, System.ComponentModel.DefaultValue(false)]
		public bool SmartBuiltins = false;

		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool SmartIdentifierCase = true;

		[PersistentAttribute, System.ComponentModel.DefaultValue(false)]
		public bool SmartVariableAndParameters = false;

		/// <summary>Read by name by the SQL text editor (026) as it paints, follows the mouse and takes typed text.</summary>
		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool AutoListMembers = true;
		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool ShowAfterFirstCharTyped = true;
		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool ShowParameterInfo = true;
		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool ShowQuickInfo = true;
		[PersistentAttribute, System.ComponentModel.DefaultValue(true)]
		public bool DynamicHelpEnabled = true;
		/// <summary>Read by name by the SQL text editor (026) as it applies the options: its styles' colours by style
		/// name, with the select marker's (whose default is that of the text editor options of 009).</summary>
		public System.Collections.SortedList FontColorsOptions = new System.Collections.SortedList { { "Select Marker",
			new TextElement(System.Drawing.FontStyle.Regular, System.Drawing.Color.Lavender, System.Drawing.Color.Transparent, "Select Marker", true, true) } };

		/// <summary>Read by name by the SQL parser (023) as it formats: the case of keywords and of identifiers
		/// (TextCase: 0 upper, 1 lower, 2 mixed, 3 as written).</summary>
		[PersistentAttribute, System.ComponentModel.DefaultValue(0)]
		public int FormatKeywordCase = 0;
		/// <summary>
		/// With the default 3, identifiers keep their written case, while keywords default to 0,
		/// upper case.
		/// </summary>
		[PersistentAttribute, System.ComponentModel.DefaultValue(3)]
		public int FormatIdentifierCase = 3;
	}
}
