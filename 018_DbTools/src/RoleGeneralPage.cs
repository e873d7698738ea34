/*
 * Edits an Oracle profile on one page: a name text box and nine combo boxes, each tied to one
 * limit property of the OracleProfile held in LocalObject. The constructor builds the controls,
 * fills every combo with the default and unlimited presets, then attaches the TextChanged
 * handlers. LoadToControls copies the profile into the controls. Each handler writes its control's
 * text back to the profile and sets WasChanged, except while the inherited loading flag is set.
 * The name goes through a SchemaObjectNameConverter both when shown and when typed, and OnResize
 * keeps the input widths in proportion to the parent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Security.Oracle;
using JallaRel.DbTools.Utils;

/// <summary>
/// Built for OracleProfile objects: LoadToControls fills nothing for other types, and every limit
/// handler casts LocalObject to OracleProfile.
/// </summary>
internal class RoleGeneralPage : SecurityEditorPage
{
    /// <summary>
    /// Creates a new editor that is used to edit or view the definition of oracle profile.
    /// </summary>
    /// <param name="localObject">Editing object. It is initialized by <see cref="Editor"/></param>
    public RoleGeneralPage(DbObjectEditor localObject)
        : base(localObject)
    {
        
        InitializeComponent();
        Translate();
        // Presets are added and large-font offsets applied before any handler is attached, so
        // InitCombos cannot trigger the change handlers.
        InitCombos();

        // From here on, every text change runs a handler, including the changes LoadToControls
        // makes, and the loading flag is what keeps those from counting as edits.
        edName.TextChanged += new EventHandler(edName_TextChanged);
        cbCpuPerSession.TextChanged += new System.EventHandler(cbCpuPerSession_TextChanged);
        cbCpuPerCall.TextChanged += new System.EventHandler(cbCpuPerCall_TextChanged);
        cbConnectTime.TextChanged += new System.EventHandler(cbConnectTime_TextChanged);
        cbIdleTime.TextChanged += new System.EventHandler(cbIdleTime_TextChanged);
        cbSessionsPerUser.TextChanged += new System.EventHandler(cbSessionsPerUser_TextChanged);
        cbLogicalReadsPerSession.TextChanged += new System.EventHandler(cbLogicalReadsPerSession_TextChanged);
        cbLogicalReadsPerCall.TextChanged += new System.EventHandler(cbLogicalReadsPerCall_TextChanged);
        cbPrivateSga.TextChanged += new System.EventHandler(cbPrivateSga_TextChanged);
        cbCompositeLimit.TextChanged += new System.EventHandler(cbCompositeLimit_TextChanged);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Returns id of page 
    /// </summary>
    public override string Id
    {
        get
        {
            return "General";
        }
    }


    #region Implementation
    /// <summary>
    /// Loads data from object to controls.
    /// </summary>
    public override void LoadToControls(DbObject localObject)
    {
        // The base call runs first; the profile fields below are filled only when LocalObject is
        // an OracleProfile.
        base.LoadToControls(localObject);
        if (base.LocalObject is OracleProfile)
        {
            OracleProfile profile = (OracleProfile)base.LocalObject;

            edName.Text = profile.Name;
            // The converter comes from the connection's factory on each load and is kept in
            // schemaConverter, which edName_TextChanged reads.
            schemaConverter = (SchemaObjectNameConverter)LocalObject.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
            // Quotes are stripped first, so Validate sees the bare name and adds quotes back only
            // if the name is not valid; illegal characters are removed too.
            if (schemaConverter.IsQuoted(localObject.Name))
            {
                localObject.Name = schemaConverter.ClearQuotes(localObject.Name);
            }
            edName.Text = schemaConverter.Validate(localObject.Name, ValidateOptions.QuotedIfNotValid | ValidateOptions.RemovingIllegalChars);
            // The name is editable only while the profile is marked IsNotCreated;
            // edName_TextChanged also checks Enabled, so an existing profile's name is never
            // rewritten from here.
            edName.Enabled = profile.IsNotCreated;
            cbCpuPerSession.Text = profile.CpuPerSession;
            cbCpuPerCall.Text = profile.CpuPerCall;
            cbConnectTime.Text = profile.ConnectTime;
            cbIdleTime.Text = profile.IdleTime;
            cbSessionsPerUser.Text = profile.SessionsPerUser;
            cbLogicalReadsPerSession.Text = profile.LogicalReadsPerSession;
            cbLogicalReadsPerCall.Text = profile.LogicalReadsPerCall;
            cbPrivateSga.Text = profile.PrivateSga;
            cbCompositeLimit.Text = profile.CompositeLimit;
        }
    }
    /// <summary>
    /// Translates all text labels into the current language.
    /// </summary>
    private void Translate()
    {
        /// Translate label Cpu Per Session.
        lbCpuPerSession.Text = ResourceStrings.ProfileGeneralCpuPerSessionLabel();
        /// Translate label Cpu Per Call.
        lbCpuPerCall.Text = ResourceStrings.ProfileGeneralCpuPerCallLabel();
        /// Translate label Connect Time.
        lbConnectTime.Text = ResourceStrings.ProfileGeneralConnectTimeLabel();
        /// Translate label Idle Time.
        lbIdleTime.Text = ResourceStrings.ProfileGeneralIdleTimeLabel();
        /// Translate label Composite Limit.
        lbCompositeLimit.Text = ResourceStrings.ProfileGeneralCompositeLimitLabel();
        /// Translate label Private Sga.
        lbPrivateSga.Text = ResourceStrings.ProfileGeneralPrivateSgaLabel();
        /// Translate label Logical Reads Per Call.
        lbLogicalReadsPerCall.Text = ResourceStrings.ProfileGeneralLogicalReadsPerCallLabel();
        /// Translate label Logical Reads Per Session.
        lbLogicalReadsPerSession.Text = ResourceStrings.ProfileGeneralLogicalReadsPerSessionLabel();
        /// Translate label Sessions Per User.
        lbSessionsPerUser.Text = ResourceStrings.ProfileGeneralSessionsPerUserLabel();
        /// Translate label Name.
        lbName.Text = ResourceStrings.ProfileGeneralNameLabel();
    }


    #region Event handlers
    /// <summary>
    /// Changes the width of edit, checkbox, and combo controls of this page.
    /// </summary>
    protected override void OnResize(System.EventArgs e)
    {
        base.OnResize(e);
        // Skips the layout when the page has no parent or edName has not been created yet.
        if (Parent != null && edName != null)
        {
            // The parent width is floored at 400, and 1.62 / 2.62 (about 0.618) of it, less
            // edName's left edge, becomes the width. For a parent 800 wide: 800 / 2.62 * 1.62 =
            // 494.66, truncated to 494, minus 150 gives 344; any parent 400 or narrower gives 247
            // - 150 = 97.
            int parentWidth = Parent.Width > 400 ? Parent.Width : 400;
            parentWidth = (int)(parentWidth / 2.62 * 1.62) - edName.Left;

            // Every TextBox and ComboBox, edName included, gets the same width, so the inputs stay
            // aligned.
            foreach (Control c in Controls)
            {
                if (c is ComboBox || c is TextBox)
                {
                    c.Width = parentWidth;
                    // Clears any text selection on combos the user is not working in; the focused
                    // one keeps its selection.
                    if (!c.Focused && c is ComboBox)
                    {
                        ((ComboBox)c).SelectionLength = 0;
                    }
                }
            }
        }
    }


    #region object controls event handler
    /// <summary>
    /// Sets new name of Oracle profile
    /// </summary>
    private void edName_TextChanged(object sender, System.EventArgs e)
    {
        // Changes are taken only outside loading and only while the name is editable.
        if (!loading && edName.Enabled)
        {
            string name = edName.Text;
            // Unquoted input is validated with quotes added for spaces or uppercase and illegal
            // characters removed, then any quotes are stripped again, so the stored name is the
            // cleaned bare text; quoted input only has its quotes removed. Without a converter the
            // text is stored as typed.
            if (schemaConverter != null && !schemaConverter.IsQuoted(name))
            {
                name = schemaConverter.Validate(name, ValidateOptions.QuotedIfSpacesOrUppercase | ValidateOptions.RemovingIllegalChars);
                if (schemaConverter.IsQuoted(name))
                {
                    name = schemaConverter.ClearQuotes(name);
                }
            }
            else if (schemaConverter != null)
                name = schemaConverter.ClearQuotes(name);

            // LocalObject.Name gets the cleaned text, while edName keeps showing what the user
            // typed.
            LocalObject.Name = name;
            WasChanged = true;
        }
    }

    /// <summary>
    /// Every limit handler follows this pattern: ignore changes while loading, otherwise store the
    /// combo text on the profile as it stands, whether a preset or any typed value, and mark the
    /// page changed.
    /// </summary>
    private void cbCpuPerSession_TextChanged(object sender, EventArgs e)
    {
        if (!loading)
        {
            ((OracleProfile)LocalObject).CpuPerSession = cbCpuPerSession.Text;
            WasChanged = true;
        }
    }

    private void cbCpuPerCall_TextChanged(object sender, EventArgs e)
    {
        if (!loading)
        {
            ((OracleProfile)LocalObject).CpuPerCall = cbCpuPerCall.Text;
            WasChanged = true;
        }
    }

    private void cbConnectTime_TextChanged(object sender, EventArgs e)
    {
        if (!loading)
        {
            ((OracleProfile)LocalObject).ConnectTime = cbConnectTime.Text;
            WasChanged = true;
        }
    }

    private void cbIdleTime_TextChanged(object sender, EventArgs e)
    {
        if (!loading)
        {
            ((OracleProfile)LocalObject).IdleTime = cbIdleTime.Text;
            WasChanged = true;
        }
    }

    private void cbSessionsPerUser_TextChanged(object sender, EventArgs e)
    {
        if (!loading)
        {
            ((OracleProfile)LocalObject).SessionsPerUser = cbSessionsPerUser.Text;
            WasChanged = true;
        }
    }

    private void cbLogicalReadsPerSession_TextChanged(object sender, EventArgs e)
    {
        if (!loading)
        {
            ((OracleProfile)LocalObject).LogicalReadsPerSession = cbLogicalReadsPerSession.Text;
            WasChanged = true;
        }
    }

    private void cbLogicalReadsPerCall_TextChanged(object sender, EventArgs e)
    {
        if (!loading)
        {
            ((OracleProfile)LocalObject).LogicalReadsPerCall = cbLogicalReadsPerCall.Text;
            WasChanged = true;
        }
    }
   
    private void cbPrivateSga_TextChanged(object sender, EventArgs e)
    {
        if (!loading)
        {
            ((OracleProfile)LocalObject).PrivateSga = cbPrivateSga.Text;
            WasChanged = true;
        }
    }

    private void cbCompositeLimit_TextChanged(object sender, EventArgs e)
    {
        if (!loading)
        {
            ((OracleProfile)LocalObject).CompositeLimit = cbCompositeLimit.Text;

            WasChanged = true;
        }
    }
    #endregion

    #endregion

    #endregion

    /// <summary>
    /// Each combo gets the same two presets, defaultValue then unlimitedValue; the combos keep the
    /// default DropDown style, so other values can still be typed.
    /// </summary>
    private void InitCombos()
    {
        // Init combos values
        cbCpuPerSession.Items.AddRange(new object[2] { OracleProfile.defaultValue, OracleProfile.unlimitedValue });
        cbCpuPerCall.Items.AddRange(new object[2] { OracleProfile.defaultValue, OracleProfile.unlimitedValue });
        cbConnectTime.Items.AddRange(new object[2] { OracleProfile.defaultValue, OracleProfile.unlimitedValue });
        cbIdleTime.Items.AddRange(new object[2] { OracleProfile.defaultValue, OracleProfile.unlimitedValue });
        cbSessionsPerUser.Items.AddRange(new object[2] { OracleProfile.defaultValue, OracleProfile.unlimitedValue });
        cbLogicalReadsPerSession.Items.AddRange(new object[2] { OracleProfile.defaultValue, OracleProfile.unlimitedValue });
        cbLogicalReadsPerCall.Items.AddRange(new object[2] { OracleProfile.defaultValue, OracleProfile.unlimitedValue });
        cbPrivateSga.Items.AddRange(new object[2] { OracleProfile.defaultValue, OracleProfile.unlimitedValue });
        cbCompositeLimit.Items.AddRange(new object[2] { OracleProfile.defaultValue, OracleProfile.unlimitedValue });

       
        // With large system fonts, every text and combo control moves 36 pixels right of edName's
        // designed position (150 + 36 = 186). newLeft is computed once before the loop, so moving
        // edName itself does not push the others further.
        if (WinUtils.SystemHasLargeFonts)
        {
            int newLeft = edName.Left + 36;
            foreach (Control c in Controls)
            {
                if (c is ComboBox || c is TextBox)
                {
                    c.Left = newLeft;
                }
            }
        }
    }


    #region Windows Form Designer generated code

    private Label lbCpuPerSession;
    private ComboBox cbCpuPerSession;
    private ComboBox cbCpuPerCall;
    private Label lbCpuPerCall;
    private ComboBox cbConnectTime;
    private Label lbConnectTime;
    private ComboBox cbIdleTime;
    private Label lbIdleTime;
    private ComboBox cbPrivateSga;
    private Label lbPrivateSga;
    private ComboBox cbLogicalReadsPerCall;
    private Label lbLogicalReadsPerCall;
    private ComboBox cbLogicalReadsPerSession;
    private Label lbLogicalReadsPerSession;
    private ComboBox cbSessionsPerUser;
    private Label lbSessionsPerUser;
    private ComboBox cbCompositeLimit;
    private Label lbCompositeLimit;
    private Label lbName;
    private TextBox edName;
    /// <summary>
    /// Null until LoadToControls sets it; while null, edName_TextChanged stores names untouched.
    /// </summary>
    private SchemaObjectNameConverter schemaConverter; // Validator of names
    private System.ComponentModel.Container components = null; 

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.lbCpuPerSession = new System.Windows.Forms.Label();
        this.cbCpuPerSession = new System.Windows.Forms.ComboBox();
        this.cbCpuPerCall = new System.Windows.Forms.ComboBox();
        this.lbCpuPerCall = new System.Windows.Forms.Label();
        this.cbConnectTime = new System.Windows.Forms.ComboBox();
        this.lbConnectTime = new System.Windows.Forms.Label();
        this.cbIdleTime = new System.Windows.Forms.ComboBox();
        this.lbIdleTime = new System.Windows.Forms.Label();
        this.cbPrivateSga = new System.Windows.Forms.ComboBox();
        this.lbPrivateSga = new System.Windows.Forms.Label();
        this.cbLogicalReadsPerCall = new System.Windows.Forms.ComboBox();
        this.lbLogicalReadsPerCall = new System.Windows.Forms.Label();
        this.cbLogicalReadsPerSession = new System.Windows.Forms.ComboBox();
        this.lbLogicalReadsPerSession = new System.Windows.Forms.Label();
        this.cbSessionsPerUser = new System.Windows.Forms.ComboBox();
        this.lbSessionsPerUser = new System.Windows.Forms.Label();
        this.cbCompositeLimit = new System.Windows.Forms.ComboBox();
        this.lbCompositeLimit = new System.Windows.Forms.Label();
        this.lbName = new System.Windows.Forms.Label();
        this.edName = new System.Windows.Forms.TextBox();
        this.SuspendLayout();
        // 
        // lbCpuPerSession
        // 
        this.lbCpuPerSession.AutoSize = true;
        this.lbCpuPerSession.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbCpuPerSession.Location = new System.Drawing.Point(16, 44);
        this.lbCpuPerSession.Name = "lbCpuPerSession";
        this.lbCpuPerSession.Size = new System.Drawing.Size(130, 16);
        this.lbCpuPerSession.TabIndex = 2;
        // 
        // cbCpuPerSession
        // 
        this.cbCpuPerSession.Location = new System.Drawing.Point(150, 40);
        this.cbCpuPerSession.Name = "cbCpuPerSession";
        this.cbCpuPerSession.Size = new System.Drawing.Size(168, 21);
        this.cbCpuPerSession.TabIndex = 4;
        // 
        // cbCpuPerCall
        // 
        this.cbCpuPerCall.Location = new System.Drawing.Point(150, 72);
        this.cbCpuPerCall.Name = "cbCpuPerCall";
        this.cbCpuPerCall.Size = new System.Drawing.Size(168, 21);
        this.cbCpuPerCall.TabIndex = 6;
        // 
        // lbCpuPerCall
        // 
        this.lbCpuPerCall.AutoSize = true;
        this.lbCpuPerCall.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbCpuPerCall.Location = new System.Drawing.Point(16, 76);
        this.lbCpuPerCall.Name = "lbCpuPerCall";
        this.lbCpuPerCall.Size = new System.Drawing.Size(109, 16);
        this.lbCpuPerCall.TabIndex = 5;
        // 
        // cbConnectTime
        // 
        this.cbConnectTime.Location = new System.Drawing.Point(150, 104);
        this.cbConnectTime.Name = "cbConnectTime";
        this.cbConnectTime.Size = new System.Drawing.Size(168, 21);
        this.cbConnectTime.TabIndex = 8;
        // 
        // lbConnectTime
        // 
        this.lbConnectTime.AutoSize = true;
        this.lbConnectTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbConnectTime.Location = new System.Drawing.Point(16, 108);
        this.lbConnectTime.Name = "lbConnectTime";
        this.lbConnectTime.Size = new System.Drawing.Size(107, 16);
        this.lbConnectTime.TabIndex = 7;
        // 
        // cbIdleTime
        // 
        this.cbIdleTime.Location = new System.Drawing.Point(150, 136);
        this.cbIdleTime.Name = "cbIdleTime";
        this.cbIdleTime.Size = new System.Drawing.Size(168, 21);
        this.cbIdleTime.TabIndex = 10;
        // 
        // lbIdleTime
        // 
        this.lbIdleTime.AutoSize = true;
        this.lbIdleTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbIdleTime.Location = new System.Drawing.Point(16, 140);
        this.lbIdleTime.Name = "lbIdleTime";
        this.lbIdleTime.Size = new System.Drawing.Size(83, 16);
        this.lbIdleTime.TabIndex = 9;
        // 
        // cbPrivateSga
        // 
        this.cbPrivateSga.Location = new System.Drawing.Point(150, 264);
        this.cbPrivateSga.Name = "cbPrivateSga";
        this.cbPrivateSga.Size = new System.Drawing.Size(168, 21);
        this.cbPrivateSga.TabIndex = 18;
        // 
        // lbPrivateSga
        // 
        this.lbPrivateSga.AutoSize = true;
        this.lbPrivateSga.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbPrivateSga.Location = new System.Drawing.Point(16, 268);
        this.lbPrivateSga.Name = "lbPrivateSga";
        this.lbPrivateSga.Size = new System.Drawing.Size(108, 16);
        this.lbPrivateSga.TabIndex = 17;
        // 
        // cbLogicalReadsPerCall
        // 
        this.cbLogicalReadsPerCall.Location = new System.Drawing.Point(150, 232);
        this.cbLogicalReadsPerCall.Name = "cbLogicalReadsPerCall";
        this.cbLogicalReadsPerCall.Size = new System.Drawing.Size(168, 21);
        this.cbLogicalReadsPerCall.TabIndex = 16;
        // 
        // lbLogicalReadsPerCall
        // 
        this.lbLogicalReadsPerCall.AutoSize = true;
        this.lbLogicalReadsPerCall.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbLogicalReadsPerCall.Location = new System.Drawing.Point(16, 236);
        this.lbLogicalReadsPerCall.Name = "lbLogicalReadsPerCall";
        this.lbLogicalReadsPerCall.Size = new System.Drawing.Size(63, 16);
        this.lbLogicalReadsPerCall.TabIndex = 15;
        // 
        // cbLogicalReadsPerSession
        // 
        this.cbLogicalReadsPerSession.Location = new System.Drawing.Point(150, 200);
        this.cbLogicalReadsPerSession.Name = "cbLogicalReadsPerSession";
        this.cbLogicalReadsPerSession.Size = new System.Drawing.Size(168, 21);
        this.cbLogicalReadsPerSession.TabIndex = 14;
        // 
        // lbLogicalReadsPerSession
        // 
        this.lbLogicalReadsPerSession.AutoSize = true;
        this.lbLogicalReadsPerSession.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbLogicalReadsPerSession.Location = new System.Drawing.Point(16, 204);
        this.lbLogicalReadsPerSession.Name = "lbLogicalReadsPerSession";
        this.lbLogicalReadsPerSession.Size = new System.Drawing.Size(84, 16);
        this.lbLogicalReadsPerSession.TabIndex = 13;
        // 
        // cbSessionsPerUser
        // 
        this.cbSessionsPerUser.Location = new System.Drawing.Point(150, 168);
        this.cbSessionsPerUser.Name = "cbSessionsPerUser";
        this.cbSessionsPerUser.Size = new System.Drawing.Size(168, 21);
        this.cbSessionsPerUser.TabIndex = 12;
        // 
        // lbSessionsPerUser
        // 
        this.lbSessionsPerUser.AutoSize = true;
        this.lbSessionsPerUser.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbSessionsPerUser.Location = new System.Drawing.Point(16, 172);
        this.lbSessionsPerUser.Name = "lbSessionsPerUser";
        this.lbSessionsPerUser.Size = new System.Drawing.Size(80, 16);
        this.lbSessionsPerUser.TabIndex = 11;
        // 
        // cbCompositeLimit
        // 
        this.cbCompositeLimit.Location = new System.Drawing.Point(150, 296);
        this.cbCompositeLimit.Name = "cbCompositeLimit";
        this.cbCompositeLimit.Size = new System.Drawing.Size(168, 21);
        this.cbCompositeLimit.TabIndex = 20;
        // 
        // lbCompositeLimit
        // 
        this.lbCompositeLimit.AutoSize = true;
        this.lbCompositeLimit.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbCompositeLimit.Location = new System.Drawing.Point(16, 300);
        this.lbCompositeLimit.Name = "lbCompositeLimit";
        this.lbCompositeLimit.Size = new System.Drawing.Size(89, 16);
        this.lbCompositeLimit.TabIndex = 19;
        // 
        // lbName
        // 
        this.lbName.AutoSize = true;
        this.lbName.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbName.Location = new System.Drawing.Point(16, 12);
        this.lbName.Name = "lbName";
        this.lbName.Size = new System.Drawing.Size(38, 16);
        this.lbName.TabIndex = 21;
        // 
        // edName
        // 
        this.edName.Location = new System.Drawing.Point(150, 8);
        this.edName.Name = "edName";
        this.edName.Size = new System.Drawing.Size(168, 20);
        this.edName.TabIndex = 22;
        this.edName.Text = "";
        // 
        // OracleProfileGeneralEditor
        // 
        this.Controls.Add(this.lbName);
        this.Controls.Add(this.edName);
        this.Controls.Add(this.cbCompositeLimit);
        this.Controls.Add(this.lbCompositeLimit);
        this.Controls.Add(this.cbPrivateSga);
        this.Controls.Add(this.lbPrivateSga);
        this.Controls.Add(this.cbLogicalReadsPerCall);
        this.Controls.Add(this.lbLogicalReadsPerCall);
        this.Controls.Add(this.cbLogicalReadsPerSession);
        this.Controls.Add(this.lbLogicalReadsPerSession);
        this.Controls.Add(this.cbSessionsPerUser);
        this.Controls.Add(this.lbSessionsPerUser);
        this.Controls.Add(this.cbIdleTime);
        this.Controls.Add(this.lbIdleTime);
        this.Controls.Add(this.cbConnectTime);
        this.Controls.Add(this.lbConnectTime);
        this.Controls.Add(this.cbCpuPerCall);
        this.Controls.Add(this.lbCpuPerCall);
        this.Controls.Add(this.cbCpuPerSession);
        this.Controls.Add(this.lbCpuPerSession);
        this.AutoScroll = true;
        this.Name = "OracleProfileGeneralEditor";
        this.Size = new System.Drawing.Size(400, 336);
        this.ResumeLayout(false);

    }
    #endregion

}
