/*
 * Shows and edits the refresh method, refresh options, build mode and option flags of an Oracle
 * materialized view that belongs to the owning editor. LoadToControls copies the view's string and
 * boolean properties into radio buttons, combo boxes and check boxes. It then enables controls or
 * removes list entries depending on whether the object is not yet created. Each change handler
 * writes the new value back to the same view and calls OnDbObjectChanged, and most handlers return
 * early while the inherited loading flag is set. The ignoreEdit flag mutes handlers during
 * programmatic edits, and rbSegments delays the rollback-segment query until the local segment box
 * first gets focus.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.LookAndFeel;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.Oracle;

/// <summary>
/// Editor page with the refresh and build options of a materialized view.
/// </summary>
internal class MaterializedViewEditorPage : EditorPage
{
	private GroupBox gbRefreshMethod;
	private GroupBox gbRefreshOptions;
	private RadioButton rbForce;
	private RadioButton rbComplete;
	private RadioButton rbFast;
	private RadioButton rbNever;
	private Label lbRefreshMode;
	private Label lbRefreshType;
	private Label lbStartRefreshTime;
	private Label lbNextRefreshTime;
	private Label lbMasterRollbackSegment;
	private Label lbLocalRollbackSegment;

	private ComboBoxEdit cbRefreshMode;
	private DateTimeEdit edStartRefreshTime;
	private TextBox edMasterRollbackSegment;
	private ComboBoxEdit cbRefreshType;
	private MemoExEdit edNextRefreshTime;
	private ComboBoxEdit cbLocalRollbackSegment;

	private GroupBox gbBuildMode;
	private RadioButton rbPrebuilt;
	private RadioButton rbDeferred;
	private RadioButton rbImmediate;
	
	private CheckBox chkQueryRewrite;
	private CheckBox chkUpdate;
	private CheckBox chkUseIndex;
	private CheckBox chkReducedPrecision;

	/// <summary>
	/// Set true around programmatic changes to the start-time and local rollback segment editors,
	/// so that their change handlers do not write those values back to the view.
	/// </summary>
	private bool ignoreEdit;
	/// <summary>
	/// True while the local rollback segment list still has to be queried;
	/// cbLocalRollbackSegment_GotFocus checks this flag and clears it.
	/// </summary>
	private bool rbSegments;

	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components;

	public MaterializedViewEditorPage(DbObjectEditor editor) : base(editor)
	{
		// This call is required by the Windows Forms Designer.
		InitializeComponent();

		InitText();

		// The tags hold the keywords that rbRefreshMethod_CheckedChanged and
		// rbBuildMode_CheckedChanged copy straight into RefreshMethod and BuildMode.
		rbForce.Tag = "FORCE";
		rbComplete.Tag = "COMPLETE";
		rbFast.Tag = "FAST";
		rbNever.Tag = "NEVER";

		rbImmediate.Tag = "IMMEDIATE";
		rbDeferred.Tag = "DEFERRED";
		rbPrebuilt.Tag = "PREBUILT";
		// Runs after InitText so that Text holds the localized caption; a Force caption longer
		// than 10 characters is widened by 20 pixels, and Complete is shifted right to make room.
		if(rbForce.Text.Length > 10)
		{
			rbForce.Width += 20;
			rbComplete.Left = rbForce.Width + rbForce.Left + 20;  
			rbComplete.Width -= 10;
		}
	}

	#region Component Designer generated code
	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}
	#endregion

	#region Component Designer generated code
	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.gbRefreshMethod = new GroupBox();
		this.rbNever = new RadioButton();
		this.rbComplete = new RadioButton();
		this.rbForce = new RadioButton();
		this.rbFast = new RadioButton();
		this.gbRefreshOptions = new GroupBox();
		this.cbLocalRollbackSegment = new ComboBoxEdit();
		this.edMasterRollbackSegment = new TextBox();
		this.edNextRefreshTime = new MemoExEdit();
		this.edStartRefreshTime = new DateTimeEdit();
		this.cbRefreshType = new ComboBoxEdit();
		this.cbRefreshMode = new ComboBoxEdit();
		this.lbLocalRollbackSegment = new Label();
		this.lbMasterRollbackSegment = new Label();
		this.lbNextRefreshTime = new Label();
		this.lbStartRefreshTime = new Label();
		this.lbRefreshType = new Label();
		this.lbRefreshMode = new Label();
		this.gbBuildMode = new GroupBox();
		this.rbPrebuilt = new RadioButton();
		this.rbDeferred = new RadioButton();
		this.rbImmediate = new RadioButton();
		this.chkQueryRewrite = new CheckBox();
		this.chkUpdate = new CheckBox();
		this.chkUseIndex = new CheckBox();
		this.chkReducedPrecision = new CheckBox();
		this.gbRefreshMethod.SuspendLayout();
		this.gbRefreshOptions.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.cbLocalRollbackSegment.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.edNextRefreshTime.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.edStartRefreshTime.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.cbRefreshType.Properties)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.cbRefreshMode.Properties)).BeginInit();
		this.gbBuildMode.SuspendLayout();
		this.SuspendLayout();
		// 
		// gbRefreshMethod
		// 
		this.gbRefreshMethod.Controls.Add(this.rbNever);
		this.gbRefreshMethod.Controls.Add(this.rbComplete);
		this.gbRefreshMethod.Controls.Add(this.rbForce);
		this.gbRefreshMethod.Controls.Add(this.rbFast);
		this.gbRefreshMethod.Location = new System.Drawing.Point(8, 8);
		this.gbRefreshMethod.Name = "gbRefreshMethod";
		this.gbRefreshMethod.Size = new System.Drawing.Size(384, 44);
		this.gbRefreshMethod.TabIndex = 0;
		this.gbRefreshMethod.TabStop = false;
		this.gbRefreshMethod.FlatStyle = FlatStyle.System;
		// 
		// rbNever
		// 
		this.rbNever.Location = new System.Drawing.Point(264, 20);
		this.rbNever.Name = "rbNever";
		this.rbNever.Size = new System.Drawing.Size(90, 16);
		this.rbNever.TabIndex = 3;
		this.rbNever.CheckedChanged += new System.EventHandler(this.rbRefreshMethod_CheckedChanged);
		this.rbNever.FlatStyle = FlatStyle.System;
		// 
		// rbComplete
		// 
		this.rbComplete.Location = new System.Drawing.Point(104, 20);
		this.rbComplete.Name = "rbComplete";
		this.rbComplete.Size = new System.Drawing.Size(88, 16);
		this.rbComplete.TabIndex = 1;
		this.rbComplete.CheckedChanged += new System.EventHandler(this.rbRefreshMethod_CheckedChanged);
		this.rbComplete.FlatStyle = FlatStyle.System;
		// 
		// rbForce
		// 
		this.rbForce.Location = new System.Drawing.Point(16, 20);
		this.rbForce.Name = "rbForce";
		this.rbForce.Size = new System.Drawing.Size(88, 16);
		this.rbForce.TabIndex = 0;
		this.rbForce.CheckedChanged += new System.EventHandler(this.rbRefreshMethod_CheckedChanged);
		this.rbForce.FlatStyle = FlatStyle.System;
		// 
		// rbFast
		// 
		this.rbFast.Location = new System.Drawing.Point(208, 20);
		this.rbFast.Name = "rbFast";
		this.rbFast.Size = new System.Drawing.Size(88, 16);
		this.rbFast.TabIndex = 2;
		this.rbFast.CheckedChanged += new System.EventHandler(this.rbRefreshMethod_CheckedChanged);
		this.rbFast.FlatStyle = FlatStyle.System;
		// 
		// gbRefreshOptions
		// 
		this.gbRefreshOptions.Controls.Add(this.cbLocalRollbackSegment);
		this.gbRefreshOptions.Controls.Add(this.edMasterRollbackSegment);
		this.gbRefreshOptions.Controls.Add(this.edNextRefreshTime);
		this.gbRefreshOptions.Controls.Add(this.edStartRefreshTime);
		this.gbRefreshOptions.Controls.Add(this.cbRefreshType);
		this.gbRefreshOptions.Controls.Add(this.cbRefreshMode);
		this.gbRefreshOptions.Controls.Add(this.lbLocalRollbackSegment);
		this.gbRefreshOptions.Controls.Add(this.lbMasterRollbackSegment);
		this.gbRefreshOptions.Controls.Add(this.lbNextRefreshTime);
		this.gbRefreshOptions.Controls.Add(this.lbStartRefreshTime);
		this.gbRefreshOptions.Controls.Add(this.lbRefreshType);
		this.gbRefreshOptions.Controls.Add(this.lbRefreshMode);
		this.gbRefreshOptions.Location = new System.Drawing.Point(8, 64);
		this.gbRefreshOptions.Name = "gbRefreshOptions";
		this.gbRefreshOptions.Size = new System.Drawing.Size(384, 168);
		this.gbRefreshOptions.TabIndex = 1;
		this.gbRefreshOptions.TabStop = false;
		this.gbRefreshOptions.FlatStyle = FlatStyle.System;
		// 
		// edMasterRollbackSegment
		// 
		this.edMasterRollbackSegment.Location = new System.Drawing.Point(16, 132);
		this.edMasterRollbackSegment.Name = "edMasterRollbackSegment";
		this.edMasterRollbackSegment.Size = new System.Drawing.Size(160, 20);
		this.edMasterRollbackSegment.TabIndex = 10;
		this.edMasterRollbackSegment.Text = "";
		this.edMasterRollbackSegment.TextChanged += new System.EventHandler(this.edMasterRollbackSegment_TextChanged);
		// 
		// edNextRefreshTime
		// 
		this.edNextRefreshTime.EditValue = "";
		this.edNextRefreshTime.Location = new System.Drawing.Point(208, 84);
		this.edNextRefreshTime.Name = "edNextRefreshTime";
		this.edNextRefreshTime.EditValueChanged += new EventHandler(descriptionTextBox_EditValueChanged);
		this.edNextRefreshTime.Properties.ShowIcon=false;
		this.edNextRefreshTime.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
		this.edNextRefreshTime.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																													   new DevExpress.XtraEditors.Controls.EditorButton()});
		this.edNextRefreshTime.Properties.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Combo;
		this.edNextRefreshTime.Properties.LookAndFeel.Style = LookAndFeelStyle.Flat;
		this.edNextRefreshTime.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.edNextRefreshTime.Size = new System.Drawing.Size(160, 22);
		this.edNextRefreshTime.TabIndex = 9;
		// 
		// edStartRefreshTime
		// 
		this.edStartRefreshTime.EditValue = "";
		this.edStartRefreshTime.Location = new System.Drawing.Point(16, 84);
		this.edStartRefreshTime.Name = "edStartRefreshTime";
		this.edStartRefreshTime.EditValueChanged += new EventHandler(edStartRefreshTime_EditValueChanged);
		this.edStartRefreshTime.KeyUp+=new KeyEventHandler(edStartRefreshTime_KeyUp);
		this.edStartRefreshTime.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
		this.edStartRefreshTime.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																													   new DevExpress.XtraEditors.Controls.EditorButton()});
		this.edStartRefreshTime.Properties.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Combo;
		this.edStartRefreshTime.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
		this.edStartRefreshTime.Properties.LookAndFeel.Style = LookAndFeelStyle.Flat;
		this.edStartRefreshTime.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.edStartRefreshTime.Size = new System.Drawing.Size(160, 22);
		this.edStartRefreshTime.TabIndex = 8;
		// 
		// cbLocalRollbackSegment
		// 
		this.cbLocalRollbackSegment.EditValue = "";
		this.cbLocalRollbackSegment.Location = new System.Drawing.Point(208, 132);
		this.cbLocalRollbackSegment.Name = "cbLocalRollbackSegment";
		this.cbLocalRollbackSegment.SelectedIndexChanged += new System.EventHandler(this.cbLocalRollbackSegment_SelectedIndexChanged);
		this.cbLocalRollbackSegment.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
		this.cbLocalRollbackSegment.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																														new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.cbLocalRollbackSegment.Properties.LookAndFeel.Style = LookAndFeelStyle.Flat;
		this.cbLocalRollbackSegment.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.cbLocalRollbackSegment.Size = new System.Drawing.Size(160, 22);
		this.cbLocalRollbackSegment.TabIndex = 11;
		this.cbLocalRollbackSegment.TextChanged+=new EventHandler(this.cbLocalRollbackSegment_TextChanged);
		this.cbLocalRollbackSegment.GotFocus+=new EventHandler(this.cbLocalRollbackSegment_GotFocus);
		// 
		// cbRefreshType
		// 
		this.cbRefreshType.EditValue = "";
		this.cbRefreshType.Location = new System.Drawing.Point(208, 36);
		this.cbRefreshType.Name = "cbRefreshType";
		this.cbRefreshType.SelectedIndexChanged += new System.EventHandler(this.cbRefreshType_SelectedIndexChanged);
		this.cbRefreshType.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
		this.cbRefreshType.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.cbRefreshType.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
		this.cbRefreshType.Properties.LookAndFeel.Style = LookAndFeelStyle.Flat;
		this.cbRefreshType.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.cbRefreshType.Size = new System.Drawing.Size(160, 22);
		this.cbRefreshType.TabIndex = 7;
		// 
		// cbRefreshMode
		// 
		this.cbRefreshMode.EditValue = "";
		this.cbRefreshMode.Location = new System.Drawing.Point(16, 36);
		this.cbRefreshMode.Name = "cbRefreshMode";
		this.cbRefreshMode.SelectedIndexChanged += new System.EventHandler(this.cbRefreshMode_SelectedIndexChanged);
		this.cbRefreshMode.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
		this.cbRefreshMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
		this.cbRefreshMode.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
		this.cbRefreshMode.Size = new System.Drawing.Size(160, 22);
		this.cbRefreshMode.Properties.LookAndFeel.Style = LookAndFeelStyle.Flat;
		this.cbRefreshMode.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
		this.cbRefreshMode.TabIndex = 6;
		// 
		// lbLocalRollbackSegment
		// 
		this.lbLocalRollbackSegment.Location = new System.Drawing.Point(208, 116);
		this.lbLocalRollbackSegment.Name = "lbLocalRollbackSegment";
		this.lbLocalRollbackSegment.Size = new System.Drawing.Size(160, 16);
		this.lbLocalRollbackSegment.TabIndex = 5;
		this.lbLocalRollbackSegment.FlatStyle = FlatStyle.System;
		// 
		// lbMasterRollbackSegment
		// 
		this.lbMasterRollbackSegment.Location = new System.Drawing.Point(16, 116);
		this.lbMasterRollbackSegment.Name = "lbMasterRollbackSegment";
		this.lbMasterRollbackSegment.Size = new System.Drawing.Size(160, 16);
		this.lbMasterRollbackSegment.TabIndex = 4;
		this.lbMasterRollbackSegment.FlatStyle = FlatStyle.System;
		// 
		// lbNextRefreshTime
		// 
		this.lbNextRefreshTime.Location = new System.Drawing.Point(208, 68);
		this.lbNextRefreshTime.Name = "lbNextRefreshTime";
		this.lbNextRefreshTime.Size = new System.Drawing.Size(160, 16);
		this.lbNextRefreshTime.TabIndex = 3;
		this.lbNextRefreshTime.FlatStyle = FlatStyle.System;
		// 
		// lbStartRefreshTime
		// 
		this.lbStartRefreshTime.Location = new System.Drawing.Point(16, 68);
		this.lbStartRefreshTime.Name = "lbStartRefreshTime";
		this.lbStartRefreshTime.Size = new System.Drawing.Size(160, 16);
		this.lbStartRefreshTime.TabIndex = 2;
		this.lbStartRefreshTime.FlatStyle = FlatStyle.System;
		// 
		// lbRefreshType
		// 
		this.lbRefreshType.Location = new System.Drawing.Point(208, 20);
		this.lbRefreshType.Name = "lbRefreshType";
		this.lbRefreshType.Size = new System.Drawing.Size(160, 16);
		this.lbRefreshType.TabIndex = 1;
		this.lbRefreshType.FlatStyle = FlatStyle.System;
		// 
		// lbRefreshMode
		// 
		this.lbRefreshMode.Location = new System.Drawing.Point(16, 20);
		this.lbRefreshMode.Name = "lbRefreshMode";
		this.lbRefreshMode.Size = new System.Drawing.Size(160, 16);
		this.lbRefreshMode.TabIndex = 0;
		this.lbRefreshMode.FlatStyle = FlatStyle.System;
		// 
		// gbBuildMode
		// 
		this.gbBuildMode.Controls.Add(this.rbPrebuilt);
		this.gbBuildMode.Controls.Add(this.rbDeferred);
		this.gbBuildMode.Controls.Add(this.rbImmediate);
		this.gbBuildMode.Location = new System.Drawing.Point(8, 244);
		this.gbBuildMode.Name = "gbBuildMode";
		this.gbBuildMode.Size = new System.Drawing.Size(176, 90);
		this.gbBuildMode.TabIndex = 2;
		this.gbBuildMode.TabStop = false;
		this.gbBuildMode.FlatStyle = FlatStyle.System;
		// 
		// rbPrebuilt
		// 
		this.rbPrebuilt.Location = new System.Drawing.Point(32, 66);
		this.rbPrebuilt.Name = "rbPrebuilt";
		this.rbPrebuilt.Size = new System.Drawing.Size(134, 16);
		this.rbPrebuilt.TabIndex = 2;
		this.rbPrebuilt.CheckedChanged += new System.EventHandler(this.rbBuildMode_CheckedChanged);
		this.rbPrebuilt.FlatStyle = FlatStyle.System;
		// 
		// rbDeferred
		// 
		this.rbDeferred.Location = new System.Drawing.Point(32, 43);
		this.rbDeferred.Name = "rbDeferred";
		this.rbDeferred.Size = new System.Drawing.Size(134, 16);
		this.rbDeferred.TabIndex = 1;
		this.rbDeferred.CheckedChanged += new System.EventHandler(this.rbBuildMode_CheckedChanged);
		this.rbDeferred.FlatStyle = FlatStyle.System;
		// 
		// rbImmediate
		// 
		this.rbImmediate.Location = new System.Drawing.Point(32, 20);
		this.rbImmediate.Name = "rbImmediate";
		this.rbImmediate.Size = new System.Drawing.Size(134, 16);
		this.rbImmediate.TabIndex = 0;
		this.rbImmediate.CheckedChanged += new System.EventHandler(this.rbBuildMode_CheckedChanged);
		this.rbImmediate.FlatStyle = FlatStyle.System;
		// 
		// chkQueryRewrite
		// 
		this.chkQueryRewrite.Location = new System.Drawing.Point(224, 248);
		this.chkQueryRewrite.Name = "chkQueryRewrite";
		this.chkQueryRewrite.Size = new System.Drawing.Size(190, 20);
		this.chkQueryRewrite.TabIndex = 3;
		this.chkQueryRewrite.CheckedChanged += new System.EventHandler(this.chkOption_CheckedChanged);
		this.chkQueryRewrite.FlatStyle = FlatStyle.System;
		// 
		// chkUpdate
		// 
		this.chkUpdate.Location = new System.Drawing.Point(224, 270);
		this.chkUpdate.Name = "chkUpdate";
		this.chkUpdate.Size = new System.Drawing.Size(152, 20);
		this.chkUpdate.TabIndex = 4;
		this.chkUpdate.CheckedChanged += new System.EventHandler(this.chkOption_CheckedChanged);
		this.chkUpdate.FlatStyle = FlatStyle.System;
		// 
		// chkUseIndex
		// 
		this.chkUseIndex.Location = new System.Drawing.Point(224, 292);
		this.chkUseIndex.Name = "chkUseIndex";
		this.chkUseIndex.Size = new System.Drawing.Size(152, 20);
		this.chkUseIndex.TabIndex = 5;
		this.chkUseIndex.CheckedChanged += new System.EventHandler(this.chkOption_CheckedChanged);
		this.chkUseIndex.FlatStyle = FlatStyle.System;
		// 
		// chkReducedPrecision
		// 
		this.chkReducedPrecision.Location = new System.Drawing.Point(224, 314);
		this.chkReducedPrecision.Name = "chkReducedPrecision";
		this.chkReducedPrecision.Size = new System.Drawing.Size(152, 24);
		this.chkReducedPrecision.TabIndex = 6;
		this.chkReducedPrecision.Enabled = false;
		this.chkReducedPrecision.CheckedChanged += new System.EventHandler(this.chkOption_CheckedChanged);
		this.chkReducedPrecision.FlatStyle = FlatStyle.System;
		// 
		// OracleMaterializedViewPropertiesEditorPage
		// 
		this.Controls.Add(this.chkReducedPrecision);
		this.Controls.Add(this.chkUseIndex);
		this.Controls.Add(this.chkUpdate);
		this.Controls.Add(this.chkQueryRewrite);
		this.Controls.Add(this.gbBuildMode);
		this.Controls.Add(this.gbRefreshOptions);
		this.Controls.Add(this.gbRefreshMethod);
		this.AutoScroll = true;
		this.Name = "OracleMaterializedViewPropertiesEditorPage";
		this.Size = new System.Drawing.Size(400, 400);
		this.gbRefreshMethod.ResumeLayout(false);
		this.gbRefreshOptions.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.cbLocalRollbackSegment.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.edNextRefreshTime.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.edStartRefreshTime.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.cbRefreshType.Properties)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.cbRefreshMode.Properties)).EndInit();
		this.gbBuildMode.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	/// <summary>
	/// The designer code sets no captions, so this must run after InitializeComponent for the
	/// labels and buttons to show any text.
	/// </summary>
	private void InitText()
	{
		this.gbRefreshMethod.Text = ResourceStrings.MaterializedViewPropertiesRefreshMethodGroup();
		this.rbNever.Text = ResourceStrings.MaterializedViewPropertiesNeverRadio();
		this.rbComplete.Text = ResourceStrings.MaterializedViewPropertiesCompleteRadio();
		this.rbForce.Text = ResourceStrings.MaterializedViewPropertiesForceRadio();
		this.rbFast.Text = ResourceStrings.MaterializedViewPropertiesFastRadio();
		this.gbRefreshOptions.Text = ResourceStrings.MaterializedViewPropertiesRefreshOptionsGroup();
		this.lbLocalRollbackSegment.Text = ResourceStrings.MaterializedViewPropertiesLocalRollbackLabel();
		this.lbMasterRollbackSegment.Text = ResourceStrings.MaterializedViewPropertiesMasterRollbackLabel();
		this.lbNextRefreshTime.Text = ResourceStrings.MaterializedViewPropertiesNextRefreshLabel();
		this.lbStartRefreshTime.Text = ResourceStrings.MaterializedViewPropertiesStartRefreshLabel();
		this.lbRefreshType.Text = ResourceStrings.MaterializedViewPropertiesRefreshTypeLabel();
		this.lbRefreshMode.Text = ResourceStrings.MaterializedViewPropertiesRefreshModeLabel();
		this.gbBuildMode.Text = ResourceStrings.MaterializedViewPropertiesBuildModeGroup();
		this.rbPrebuilt.Text = ResourceStrings.MaterializedViewPropertiesPrebuiltRadio();
		this.rbDeferred.Text = ResourceStrings.MaterializedViewPropertiesDeferredRadio();
		this.rbImmediate.Text = ResourceStrings.MaterializedViewPropertiesImmediateRadio();
		this.chkQueryRewrite.Text = ResourceStrings.MaterializedViewPropertiesQueryRewriteCheck();
		this.chkUpdate.Text = ResourceStrings.MaterializedViewPropertiesUpdateCheck();
		this.chkUseIndex.Text=ResourceStrings.MaterializedViewPropertiesUseIndexCheck();
		this.chkReducedPrecision.Text=ResourceStrings.MaterializedViewPropertiesReducedPrecisionCheck();
	}
	#endregion

	public override string Id
	{
		get
		{
			return "MViewOptions";
		}
	}

	public override void LoadToControls(DbObject localObject)
	{
		base.LoadToControls (localObject);

		// The lists are rebuilt on every load because later steps remove entries from them; mode
		// indexes are 0 demand, 1 commit, 2 custom.
		this.cbRefreshMode.Properties.Items.Clear();
		this.cbRefreshMode.Properties.Items.AddRange(new object[]{EditorMessages.MViewRefreshModeDemand(), EditorMessages.MViewRefreshModeCommit(), EditorMessages.Custom()});

		this.cbRefreshType.Properties.Items.Clear();
		this.cbRefreshType.Properties.Items.AddRange(new object[]{EditorMessages.MViewRefreshTypePrimaryKey(), EditorMessages.MViewRefreshTypeRowId(), EditorMessages.MViewRefreshTypeComplex()});

		// Refresh method
		if(LocalMView.RefreshMethod.ToUpper() == "FORCE")
		{
			// The ToUpper comparison ignores case; any method other than FORCE, COMPLETE or FAST
			// selects Never.
			this.rbForce.Checked = true;
		}
		else if(LocalMView.RefreshMethod.ToUpper() == "COMPLETE")
		{
			this.rbComplete.Checked = true;
		}
		else if(LocalMView.RefreshMethod.ToUpper() == "FAST")
		{
			this.rbFast.Checked = true;
		}
		else
		{
			this.rbNever.Checked = true;
		}

		// Build mode
		if(LocalMView.BuildMode.ToUpper() == "IMMEDIATE")
		{
			this.rbImmediate.Checked = true;
		}
		else if(LocalMView.BuildMode.ToUpper() == "DEFERRED")
		{
			this.rbDeferred.Checked = true;
		}
		else
		{
			this.rbPrebuilt.Checked = true;
		}

		this.chkUseIndex.Checked=LocalMView.UseIndex;
		// Editable only when the connection reports SupportsMViewIndex and the view is either not
		// yet created or has the box unchecked, so a checked index option on an existing view
		// cannot be cleared here.
		this.chkUseIndex.Enabled=LocalObject.ConnectionSupport.IsSupported("SupportsMViewIndex") && (LocalObject.IsNotCreated || !this.chkUseIndex.Checked);

		this.chkQueryRewrite.Checked = LocalMView.RewiteEnabled;
		this.chkUpdate.Checked = LocalMView.Updatable;

		this.chkReducedPrecision.Checked = LocalMView.ReducedPrecision;

		// Refresh Options
		if(LocalMView.RefreshMode.ToUpper() == "DEMAND")
		{
			// Any mode other than DEMAND or COMMIT selects the third, custom entry; for example,
			// NEVER gives index 2.
			this.cbRefreshMode.SelectedIndex = 0;
		}
		else if(LocalMView.RefreshMode.ToUpper() == "COMMIT")
		{
			this.cbRefreshMode.SelectedIndex = 1;
		}
		else 
		{
			this.cbRefreshMode.SelectedIndex = 2;
		}			
		if(LocalMView.RefreshType.ToUpper() == "PRIMARY KEY")
		{
			this.cbRefreshType.SelectedIndex = 0;
		}
		else if(LocalMView.RefreshType.ToUpper() == "ROWID")
		{
			this.cbRefreshType.SelectedIndex = 1;
		}
		else
		{
			this.cbRefreshType.SelectedIndex = 2;
		}
		// DateTime.MinValue marks a missing start time; the editor is emptied and IsModified is
		// reset so that the page does not count as edited.
		if(LocalMView.StartWith != DateTime.MinValue)
		{
			this.edStartRefreshTime.EditValue = LocalMView.StartWith;
		}
		else
		{
			this.edStartRefreshTime.EditValue = string.Empty;
			this.edStartRefreshTime.Text = string.Empty;
			this.edStartRefreshTime.IsModified = false;
		}
		this.edNextRefreshTime.Text = LocalMView.Next.ToString();

		this.edMasterRollbackSegment.Text = LocalMView.MasterRollbackSegment;
					
		this.cbRefreshType.Enabled = true;

		// For an existing view, Updatable, build mode and the local segment are locked, and Never
		// stays enabled only if it is the current method.
		bool isNotCreated = this.GetDbObject().IsNotCreated;

		this.chkUpdate.Enabled = isNotCreated;
		this.gbBuildMode.Enabled=isNotCreated;
		this.rbNever.Enabled=isNotCreated || this.rbNever.Checked;
		this.cbLocalRollbackSegment.Enabled=isNotCreated;

		// The custom entry is kept only for an existing view whose mode loaded as index 2, so it
		// can be displayed but not picked otherwise.
		if(isNotCreated || cbRefreshMode.SelectedIndex != 2)
			cbRefreshMode.Properties.Items.RemoveAt(2);

		// New views offer primary key and rowid. An existing primary key view locks the box. Rowid
		// drops complex, and complex drops rowid; for example, an existing ROWID view keeps
		// primary key and rowid.
		if(isNotCreated)
			this.cbRefreshType.Properties.Items.RemoveAt(2);
		else
		{
			if(cbRefreshType.SelectedIndex == 0) 
				this.cbRefreshType.Enabled=false;
			else if(cbRefreshType.SelectedIndex == 1)
				this.cbRefreshType.Properties.Items.RemoveAt(2); 
			else
				this.cbRefreshType.Properties.Items.RemoveAt(1);
		}

		if (JallaRel.Common.Utils.IsEmpty(LocalMView.LocalRollbackSegment))
		{
			this.cbLocalRollbackSegment.Properties.Items.Clear();
			this.cbLocalRollbackSegment.Text=string.Empty;
		}
		else
			this.cbLocalRollbackSegment.Text=LocalMView.LocalRollbackSegment;

		// Marks the segment list for a query on the next focus when the page is not yet
		// initialized or the list is empty.
		rbSegments= !Initialized || cbLocalRollbackSegment.Properties.Items.Count==0;

	}

	/// <summary>
	/// When focus would land on any radio button of a group, it is moved to that group's checked
	/// button; if none is checked, the target stays unchanged before the base call.
	/// </summary>
	public override Control CheckStartFocus(Control startFocus)
	{
		if (startFocus == rbForce || startFocus == rbComplete || startFocus == rbFast || startFocus == rbNever)
		{
			foreach (RadioButton radio in gbRefreshMethod.Controls)
			{
				if (radio.Checked) 
					startFocus = radio;
			}
		}
		else if(startFocus == rbImmediate || startFocus == rbDeferred || startFocus == rbPrebuilt)
		{
			foreach (RadioButton radio in gbBuildMode.Controls)
			{
				if (radio.Checked) 
					startFocus = radio;
			}
		}
		return base.CheckStartFocus (startFocus);
	}


	/// <summary>
	/// Every handler reads and writes the view through this cast of LocalObject.
	/// </summary>
	private OracleMaterializedView LocalMView
	{
		get
		{
			return (OracleMaterializedView)LocalObject;
		}
	}

	#region Resize Controls

	protected override void OnResize(EventArgs e)
	{
		base.OnResize (e);
		
		// Returns until the designer code has created the controls.
		if(gbRefreshMethod == null)
			return;

		// Takes about 61.8% of the editor width, with a floor of 400. For an 800-pixel editor,
		// 800/2.62*1.62 gives 494, so both groups become 510 wide.
		int width = (int)(((Control)editor).Width/2.62*1.62);
		if(width < 400) width = 400;
		this.gbRefreshOptions.Width=this.gbRefreshMethod.Width=width+10+6;

		// Each editor gets half the group width minus 32; with a group of 510 that is 223, so the
		// right column starts at 16+223+32 = 271.
		cbRefreshMode.Width =edStartRefreshTime.Width = edMasterRollbackSegment.Width= cbRefreshType.Width=edNextRefreshTime.Width=cbLocalRollbackSegment.Width=
			(gbRefreshOptions.Width/2 - 32);

		cbRefreshType.Left=edNextRefreshTime.Left=cbLocalRollbackSegment.Left=16+cbRefreshMode.Width+32;
		lbRefreshType.Left =lbNextRefreshTime.Left=lbLocalRollbackSegment.Left= cbRefreshType.Left;
		gbBuildMode.Width = cbRefreshMode.Width + 16;
		chkQueryRewrite.Left=chkUpdate.Left=chkUseIndex.Left=chkReducedPrecision.Left=cbRefreshType.Left + 8;

		// Never is right-aligned with the same margin as Force on the left. With a group of 510
		// and designer sizes, Never sits at 404 and space is ((404-104)/2-88)/2 = 31, which puts
		// Complete at 135 and Fast at 286.
		rbNever.Left = this.gbRefreshMethod.Width - rbForce.Left - rbNever.Width;
		int space = ((rbNever.Left - rbForce.Bounds.Right)/2 - rbFast.Width)/2;
		rbComplete.Left = rbForce.Bounds.Right + space;
		rbFast.Left = gbRefreshMethod.Width/2+ space;
	}
	#endregion

	#region events

	private void rbBuildMode_CheckedChanged(object sender, System.EventArgs e)
	{
		// The button being unchecked is ignored, so each switch writes only once; the Prebuilt
		// flag is set on both the view and the editor, and reduced precision is enabled only for
		// prebuilt.
		if(this.loading || !((RadioButton)sender).Checked) return;
		this.LocalMView.BuildMode = ((RadioButton)sender).Tag.ToString();
		this.chkReducedPrecision.Enabled = this.LocalMView.Prebuilt=(sender==this.rbPrebuilt);
		((OracleMaterializedViewEditor)editor).Prebuilt = sender==this.rbPrebuilt;

		this.OnDbObjectChanged();
	}

	private void cbRefreshMode_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		// This runs even while loading so that the time editors follow the loaded mode; only index
		// 0 (demand) enables them.
		this.edStartRefreshTime.Enabled = this.edNextRefreshTime.Enabled = this.cbRefreshMode.SelectedIndex == 0;

		if(this.loading) return;

		if( this.cbRefreshMode.SelectedIndex == 0 )
		{
			this.LocalMView.RefreshMode = "DEMAND";
		}
		else if( this.cbRefreshMode.SelectedIndex == 1 )
		{
			this.LocalMView.RefreshMode = "COMMIT";
		}
		else if( this.cbRefreshMode.SelectedIndex == 2 )
		{
			// Index 2 is stored as NEVER, whatever caption the custom entry shows.
			this.LocalMView.RefreshMode = "NEVER";
		}

		this.OnDbObjectChanged();
	}

	private void cbRefreshType_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if(this.loading) return;

		// The selected caption is matched against the same EditorMessages strings that fill the
		// list; anything else, including no selection, is stored as COMPLEX.
		string type=((string)this.cbRefreshType.SelectedItem);
		if(type == EditorMessages.MViewRefreshTypePrimaryKey() )
		{
			this.LocalMView.RefreshType = "PRIMARY KEY";
		}
		else if(type == EditorMessages.MViewRefreshTypeRowId() )
		{
			this.LocalMView.RefreshType = "ROWID";
		}
		else
		{
			this.LocalMView.RefreshType = "COMPLEX";
		}

		this.OnDbObjectChanged();
	}

	private void edMasterRollbackSegment_TextChanged(object sender, System.EventArgs e)
	{
		if(this.loading) return;

		this.LocalMView.MasterRollbackSegment = edMasterRollbackSegment.Text;

		this.OnDbObjectChanged();
	}

	private void cbLocalRollbackSegment_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		if(this.loading) return;
		this.LocalMView.LocalRollbackSegment= this.cbLocalRollbackSegment.SelectedItem.ToString();

		this.OnDbObjectChanged();
	}

	private void chkOption_CheckedChanged(object sender, System.EventArgs e)
	{
		if(this.loading) return;

		bool newValue = ((CheckBox)sender).Checked;

		// Any sender that is not matched here is treated as chkUseIndex.
		if(sender == this.chkQueryRewrite)
			this.LocalMView.RewiteEnabled = newValue;
		else if (sender == this.chkReducedPrecision)
			this.LocalMView.ReducedPrecision = newValue;
		else if (sender == this.chkUpdate)
			this.LocalMView.Updatable = newValue;
		else 
			this.LocalMView.UseIndex = newValue;
		
		this.OnDbObjectChanged();
	}

	private void rbRefreshMethod_CheckedChanged(object sender, System.EventArgs e)
	{
		// Never disables the whole refresh option group, and this runs while loading too so that
		// the loaded state is reflected.
		if (sender==rbNever)
			this.gbRefreshOptions.Enabled = !((RadioButton)sender).Checked;

		if(this.loading) return;			

		if(((RadioButton)sender).Checked)
		{
			this.LocalMView.RefreshMethod = ((RadioButton)sender).Tag.ToString();
			this.OnDbObjectChanged();
		}
	}

	private void edStartRefreshTime_EditValueChanged(object sender, System.EventArgs e)
	{
		if(this.loading || this.ignoreEdit) return;

		object date = this.edStartRefreshTime.EditValue;
		// Only DateTime values are stored; an emptied editor leaves StartWith as it was.
		if(date is DateTime)
		{
			this.LocalMView.StartWith = (DateTime)date;
			this.OnDbObjectChanged();
		}
	}

	private void descriptionTextBox_EditValueChanged(object sender, System.EventArgs e)
	{
		if(this.loading) return;

		// A null edit value is stored as an empty string.
		if(this.edNextRefreshTime.EditValue!=null)
			this.LocalMView.Next = this.edNextRefreshTime.EditValue.ToString();
		else
			this.LocalMView.Next=string.Empty;
		this.OnDbObjectChanged();
	}

	private void edStartRefreshTime_KeyUp(object sender,KeyEventArgs e)
	{
		// Delete clears the editor only when the stored start time is already MinValue; ignoreEdit
		// stops EditValueChanged from writing during the clearing.
		if (e.KeyCode == System.Windows.Forms.Keys.Delete
			&& ((OracleMaterializedView)this.GetDbObject()).StartWith == DateTime.MinValue)
		{
			ignoreEdit=true;
			this.edStartRefreshTime.EditValue = string.Empty;
			this.edStartRefreshTime.Text = string.Empty;
			this.edStartRefreshTime.IsModified = false;
			LocalMView.StartWith = DateTime.MinValue;
			ignoreEdit=false;
		}
	}


	private void cbLocalRollbackSegment_GotFocus(object sender, System.EventArgs e)
	{
		// The query runs at most once per flag reset.
		if(!rbSegments)
			return;

		// In Default connect mode the segment list is not queried and the box keeps its text. The
		// flag is still cleared, so the query is not retried on later focus.
		if(this.LocalObject.ConnectionSupport.GetProperty("ConnectMode").Equals(OracleConnectMode.Default))
		{
			this.rbSegments = false;
			return;
		}

		// ignoreEdit keeps cbLocalRollbackSegment_TextChanged from overwriting the stored segment
		// with an empty string.
		ignoreEdit=true;
		this.cbLocalRollbackSegment.Properties.Items.Clear();
		this.cbLocalRollbackSegment.Text=string.Empty;
		ignoreEdit=false;

		IDataReader dr = null;
		try
		{
			ignoreEdit=true;
			ServiceManager.Wait.Start();
			// The first column of each row becomes a list entry, after which the stored name is
			// put back into the box. On an exception the error is shown and rbSegments stays true,
			// so the next focus retries the query.
			dr = QueryHelper.ExecuteReader(this.LocalObject.ConnectionSupport, "SELECT * FROM SYS.DBA_ROLLBACK_SEGS");
			if (dr != null)
			{
				while (dr.Read())
				{
					this.cbLocalRollbackSegment.Properties.Items.Add(dr.GetString(0));
				}
			}
			this.cbLocalRollbackSegment.Text=LocalMView.LocalRollbackSegment;
			rbSegments= false;
		}
		catch (Exception ee)
		{
			ServiceManager.Messages.ShowError((IWin32Window)this,ee);
		}
		finally 
		{
			// Always stops the wait indicator, closes any open reader and resets ignoreEdit,
			// whether or not the query failed.
			ServiceManager.Wait.Stop();
			if (dr != null)
				dr.Close();
			ignoreEdit=false;
		}
	}

	private void cbLocalRollbackSegment_TextChanged(object sender, System.EventArgs e)
	{
		if (ignoreEdit) return;
		// Writes on every change to the box text that is not suppressed, including typed text, and
		// this handler does not check the loading flag.
		LocalMView.LocalRollbackSegment= this.cbLocalRollbackSegment.Text;
		this.OnDbObjectChanged();
	}
	#endregion

}
