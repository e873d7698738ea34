/*
 * Shows the export wizard's extra options as check boxes and turns them into a set of Parameters
 * flags. The constructor stores each check box's Parameters value in its Tag. LoadState enables or
 * disables boxes based on the wizard's export mode and query, and clears any box it disables.
 * SaveState ORs together the Tag of every enabled, checked box and passes the result to
 * SetExportParameters. TranslateUi fills in all texts after the designer layout is built.
 */
namespace JallaRel.DbTools.Wizards.Export
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Xml;
	using JallaRel.DbTools.Controls;

	public class ExportOptionsPage : ScalableControl, IWizardPage
	{
		private CheckBox chkDirect;
		private CheckBox chkConsistent;
		private CheckBox chkCompress;
		private CheckBox chkGrants;
		private CheckBox chkTriggers;
		private CheckBox chkRows;
		private CheckBox chkConstraints;
		private CheckBox chkIndexes;
		private Label lbAdditional;
		private Label lbTopPan;
		private Label lbSettings;
		private Label lbBottomPan;

		private Container components = null;

		public ExportOptionsPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.TranslateUi();

			// Tag links each box to its flag. SaveState casts every CheckBox's Tag back to
			// Parameters, so each CheckBox added to Controls needs a Parameters Tag.
			chkCompress.Tag = Parameters.Compress;
			chkConsistent.Tag = Parameters.Consistent;
			chkConstraints.Tag = Parameters.Constraints;
			chkDirect.Tag = Parameters.Direct;
			chkGrants.Tag = Parameters.Grants;
			chkIndexes.Tag = Parameters.Indexes;
			chkRows.Tag = Parameters.Rows;
			chkTriggers.Tag = Parameters.Triggers;

			// Keeps both Fixed3D labels 2 pixels high so they draw as thin separator lines beside
			// the headings.
			lbTopPan.Height = lbBottomPan.Height = 2;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing ){
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region IWizardPage Members

		/// <summary>
		/// Заголовок страницы
		/// </summary>
		/// <value>Заголовок страницу</value>
		public string Caption
		{
			get{ return WizardText.AdditionalOptionsCaption();}
		}

		/// <summary>
		/// Описание страницы
		/// </summary>
		/// <value>Описание страницы</value>
		public string Description
		{
			get{ return WizardText.AdditionalOptionsDescription();}
		}

		/// <summary>
		/// Можно ли перейти к локдующей странице ?
		/// </summary>
		/// <value>
		/// <b>true</b>, если можно перейти к следующей странице,
		/// иначе <b>false</b>
		/// </value>
		public bool CanContinue
		{
			get{ return true; }
		}

		/// <summary>
		/// Индентификатор темы со справкой об странице
		/// </summary>
		/// <value>Индентификатор темы со страницей</value>
		public string HelpKeyword
		{
			get{ return OracleKeywords.ExportOptions; }
		}

		/// <summary>
		/// Восстанавливает состояние страницы из мастера
		/// </summary>
		/// <param name="wizard">мастер</param>
		public void LoadState( IWizard wizard )
		{
			ExportWizard wiz = wizard as ExportWizard;
			if( wiz == null )
				return;

            // In Space mode Rows, Indexes, Compress and Consistent are disabled. Other modes
            // re-enable them, but a box cleared below stays unchecked once re-enabled.
            bool spaceExport = wiz.GetExportMode() == Modes.Space;
            chkRows.Enabled = chkIndexes.Enabled = !spaceExport;
            chkCompress.Enabled = chkConsistent.Enabled = !spaceExport;

			// Direct is disabled only in Table mode with a non-empty query. Any other mode, or an
			// empty query, keeps it available.
			chkDirect.Enabled = wiz.GetExportMode() != Modes.Table || wiz.GetQuery().Length == 0;

			// Disabled boxes are unchecked so what the page shows matches what SaveState exports,
			// since SaveState ignores disabled boxes.
			for( int i = 0; i < Controls.Count; i++ )
				if( Controls[ i ] is CheckBox && !Controls[ i ].Enabled )
					((CheckBox)Controls[ i ]).Checked = false;
		}

		/// <summary>
		/// Сохраняет состояние страницы в мастере
		/// </summary>
		/// <param name="wizard">мастер</param>
		public void SaveState( IWizard wizard )
		{
			ExportWizard wiz = wizard as ExportWizard;
			if( wiz == null )
				return;

			// Example: with only Rows and Grants enabled and checked, newParams ends as
			// Parameters.Rows | Parameters.Grants. With nothing checked it stays Parameters.None.
			Parameters newParams = Parameters.None;

			foreach( Control c in Controls )
			{
				CheckBox chk = c as CheckBox;
				if( chk != null && chk.Enabled && chk.Checked )
					newParams |= (Parameters)c.Tag;
			}

			wiz.SetExportParameters(newParams);
		}

		public void LoadFromXml(XmlTextReader reader)
		{}

		public void SaveToXml(XmlTextWriter writer){
		}
	
		#region Events

		public event EventHandler CanContinueChanged;
		public event EventHandler ImmediateChanges;

		protected virtual void OnCanContinueChanged(EventArgs e) 
		{if(CanContinueChanged!=null)CanContinueChanged(this, e);}

		protected virtual void OnImmediateChanges(EventArgs e) 
		{if(ImmediateChanges!=null)ImmediateChanges(this, e);}

		#endregion

		#endregion

		#region Windows.Form generated code

		/// <summary>
		/// Designer layout. Compress, Grants, Triggers, Rows, Constraints and Indexes start
		/// checked; Direct and Consistent start unchecked.
		/// </summary>
		private void InitializeComponent()
		{
			this.chkDirect = new CheckBox();
			this.chkConsistent = new System.Windows.Forms.CheckBox();
			this.chkCompress = new System.Windows.Forms.CheckBox();
			this.chkGrants = new System.Windows.Forms.CheckBox();
			this.chkTriggers = new System.Windows.Forms.CheckBox();
			this.chkRows = new System.Windows.Forms.CheckBox();
			this.chkConstraints = new System.Windows.Forms.CheckBox();
			this.chkIndexes = new System.Windows.Forms.CheckBox();
			this.lbAdditional = new System.Windows.Forms.Label();
			this.lbTopPan = new System.Windows.Forms.Label();
			this.lbSettings = new System.Windows.Forms.Label();
			this.lbBottomPan = new System.Windows.Forms.Label();
			
			this.SuspendLayout();

			// lbSettings
			this.lbSettings.AutoSize = true;
			this.lbSettings.FlatStyle = FlatStyle.System;
			this.lbSettings.Location = new System.Drawing.Point(40, 128);
			this.lbSettings.Name = "lbSettings";
			this.lbSettings.Size = new System.Drawing.Size(55, 17);
			this.lbSettings.TabIndex = 31;

			// chkDirect
			this.chkDirect.FlatStyle = FlatStyle.System;
			this.chkDirect.Location = new System.Drawing.Point(56, 192);
			this.chkDirect.Name = "chkDirect";
			this.chkDirect.Size = new System.Drawing.Size(104, 18);
			this.chkDirect.TabIndex = 7;
			// chkConsistent
			this.chkConsistent.FlatStyle = FlatStyle.System;
			this.chkConsistent.Location = new System.Drawing.Point(160, 160);
			this.chkConsistent.Name = "chkConsistent";
			this.chkConsistent.Size = new System.Drawing.Size(128, 18);
			this.chkConsistent.TabIndex = 6;
			// chkCompress
			this.chkCompress.Checked = true;
			this.chkCompress.CheckState = CheckState.Checked;
			this.chkCompress.FlatStyle = FlatStyle.System;
			this.chkCompress.Location = new System.Drawing.Point(56, 160);
			this.chkCompress.Name = "chkCompress";
			this.chkCompress.Size = new System.Drawing.Size(104, 18);
			this.chkCompress.TabIndex = 5;
			// chkGrants
			this.chkGrants.Checked = true;
			this.chkGrants.CheckState = CheckState.Checked;
			this.chkGrants.FlatStyle = FlatStyle.System;
			this.chkGrants.Location = new System.Drawing.Point(160, 88);
			this.chkGrants.Name = "chkGrants";
			this.chkGrants.Size = new System.Drawing.Size(112, 18);
			this.chkGrants.TabIndex = 4;
			// chkTriggers
			this.chkTriggers.Checked = true;
			this.chkTriggers.CheckState = CheckState.Checked;
			this.chkTriggers.FlatStyle = FlatStyle.System;
			this.chkTriggers.Location = new System.Drawing.Point(56, 88);
			this.chkTriggers.Name = "chkTriggers";
			this.chkTriggers.Size = new System.Drawing.Size(104, 18);
			this.chkTriggers.TabIndex = 3;
			// chkRows
			this.chkRows.Checked = true;
			this.chkRows.CheckState = CheckState.Checked;
			this.chkRows.FlatStyle = FlatStyle.System;
			this.chkRows.Location = new System.Drawing.Point(56, 56);
			this.chkRows.Name = "chkRows";
			this.chkRows.Size = new System.Drawing.Size(104, 18);
			this.chkRows.TabIndex = 0;
			// chkConstraints
			this.chkConstraints.Checked = true;
			this.chkConstraints.CheckState = CheckState.Checked;
			this.chkConstraints.FlatStyle = FlatStyle.System;
			this.chkConstraints.Location = new System.Drawing.Point(160, 56);
			this.chkConstraints.Name = "chkConstraints";
			this.chkConstraints.Size = new System.Drawing.Size(112, 18);
			this.chkConstraints.TabIndex = 1;
			// chkIndexes
			this.chkIndexes.Checked = true;
			this.chkIndexes.CheckState = CheckState.Checked;
			this.chkIndexes.FlatStyle = FlatStyle.System;
			this.chkIndexes.Location = new System.Drawing.Point(272, 56);
			this.chkIndexes.Name = "chkIndexes";
			this.chkIndexes.Size = new System.Drawing.Size(96, 18);
			this.chkIndexes.TabIndex = 2;
			// lbAdditional
			this.lbAdditional.AutoSize = true;
			this.lbAdditional.FlatStyle = FlatStyle.System;
			this.lbAdditional.Location = new System.Drawing.Point(40, 24);
			this.lbAdditional.Name = "lbAdditional";
			this.lbAdditional.Size = new System.Drawing.Size(177, 17);
			this.lbAdditional.TabIndex = 29;
			// lbTopPan
			this.lbTopPan.BorderStyle = BorderStyle.Fixed3D;
			this.lbTopPan.FlatStyle = FlatStyle.System;
			this.lbTopPan.Location = new System.Drawing.Point(184, 32);
			this.lbTopPan.Name = "lbTopPan";
			this.lbTopPan.Size = new System.Drawing.Size(264, 2);
			this.lbTopPan.TabIndex = 30;
			// lbBottomPan
			this.lbBottomPan.BorderStyle = BorderStyle.Fixed3D;
			this.lbBottomPan.FlatStyle = FlatStyle.System;
			this.lbBottomPan.Location = new System.Drawing.Point(88, 134);
			this.lbBottomPan.Name = "lbBottomPan";
			this.lbBottomPan.Size = new System.Drawing.Size(360, 2);
			this.lbBottomPan.TabIndex = 32;
			this.Controls.AddRange(new Control[] {
															this.lbSettings,
															this.lbAdditional,
															this.chkGrants,
															this.chkTriggers,
															this.chkRows,
															this.chkConstraints,
															this.chkIndexes,
															this.chkDirect,
															this.chkConsistent,
															this.chkCompress,
															this.lbTopPan,
															this.lbBottomPan});

			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "ExportOptionsPage";
			this.Size = new System.Drawing.Size(500, 270);

			this.ResumeLayout( false );
		}

		#endregion

		#region Localization

		private void TranslateUi(){
			chkDirect.Text		= CheckBoxTexts.Direct();
			chkConsistent.Text	= CheckBoxTexts.Consistent();
			chkCompress.Text	= CheckBoxTexts.Compress();
			chkGrants.Text		= CheckBoxTexts.Grants();
			chkTriggers.Text	= CheckBoxTexts.Triggers();
			chkRows.Text		= CheckBoxTexts.Rows();
			chkConstraints.Text = CheckBoxTexts.Constraints();
			chkIndexes.Text		= CheckBoxTexts.Indexes();
			lbAdditional.Text	= CheckBoxTexts.Additional();
			lbTopPan.Text		= CheckBoxTexts.OptionsSymbol();
			lbSettings.Text		= CheckBoxTexts.Options();
			lbBottomPan.Text	= CheckBoxTexts.OptionsString();
		}
	
		#endregion
	}
}
