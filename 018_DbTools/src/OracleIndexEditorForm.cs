/*
 * Edits an Oracle index, extending the shared index editor with storage and partition tabs and
 * with bitmap, unsorted and reverse options. The constructor sets localized texts, wires up the
 * storage and partition controls and sizes the partitioning group. LoadToControls then reshapes
 * the General tab for a cluster or a table index and flags whether the partition tab should be
 * removed, which OnLoad acts on. Checkbox and radio handlers write straight into the working
 * OracleIndex and keep exclusive options apart, while ChangePartitionProperty reshapes the
 * partition clause for local or global partitioning.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Utils;
using ServiceManager = JallaRel.DbTools.ServiceManager;

internal class OracleIndexEditorForm : DbIndexEditorForm
{
    private Crownwood.DotNetMagic.Controls.TabPage tpStorage;
    private Crownwood.DotNetMagic.Controls.TabPage tpPartition;
    private OracleStorageOptionsControl soStorage;
    private PartitionClauseControl pcPartitions;
    private CheckBox chkBitmap;
    private CheckBox chkUnsorted;
    private CheckBox chkReverse;
    private GroupBox gbOptions;
    private GroupBox gbPartition;
    private RadioButton rbNotPartitioned;
    private RadioButton rbLocal;
    private RadioButton rbGlobal;
    private Label lbPartitioning;
    /// <summary>
    /// Set during LoadToControls when the partition tab should go; OnLoad reads and clears it, so
    /// the tab is removed only once the form loads.
    /// </summary>
    private bool partitionPropertyChanged;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public OracleIndexEditorForm()
    {
        InitializeComponent();

        // Assigns localized texts; this must come before the width calculation below, which
        // measures lbPartitioning.Text.
        PostDesignerInitializeComponent();

        soStorage.ObjectEditor = this;
        pcPartitions.Init(this);

        // Appended in this order because the tab pages refer to the list by index, storage 1 and
        // partition 2.
        imageList.Images.Add(ServiceManager.ImageRepository.GetImage(1), Color.Fuchsia);
        imageList.Images.Add(ServiceManager.ImageRepository.GetImage(30), Color.Fuchsia);

        // Estimates the label width at 7 pixels per character and measures how far it runs into
        // the group box, which starts at 96. Example: a 16-character label gives 112 - 96 = 16, so
        // the box moves right by 16 and narrows by 16. rbLocal and rbGlobal then move left by 16
        // inside it and keep their place on screen. With large system fonts the layout is left
        // unchanged.
        int width = lbPartitioning.Text.Length * 7 - gbPartition.Left;
        if (width > 0 && !WinUtils.SystemHasLargeFonts)
        {
            gbPartition.Width -= width;
            gbPartition.Left += width;
            rbLocal.Left -= width;
            rbGlobal.Left -= width;
        }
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

    private OracleIndex OracleIndex
    {
        get { return (OracleIndex)localObject; }
    }

    /// <summary>
    /// True when the index belongs to a cluster rather than a table; this choice selects the layout
    /// and rules out partitioning.
    /// </summary>
    private bool IndexOnCluster
    {
        get { return OracleIndex.OwnerObject is OracleCluster; }
    }

    protected override void LoadToControls()
    {
        base.LoadToControls();

        // Reset on each load; either branch below may set it again.
        partitionPropertyChanged = false;
        if (IndexOnCluster)
        {
            HelpKeyword = OracleHelpKeywords.IndexClusterGeneralKeyword;
            // Cluster indexes get no bitmap, unsorted or reverse options, no unique flag and no
            // partitioning. Setting the flag makes OnLoad drop the partition tab, and the column
            // list grows into the freed space.
            gbOptions.Enabled = gbOptions.Visible = false;

            chkUnique.Enabled = chkUnique.Visible = false;

            partitionPropertyChanged = true;

            gbPartition.Enabled = gbPartition.Visible = lbPartitioning.Enabled = false;
            
            icColumns.Top -= 32;
            icColumns.Height += (80);
            // For a new cluster index the column list is rebuilt from the owner's columns. The
            // rebuild happens only when the owner has no indexes yet or already lists this index;
            // otherwise the list stays empty.
            if (localObject.IsNotCreated)
            {
                OracleIndex.Columns.Clear();
                if (((DbTable)OracleIndex.OwnerObject).Indexes.Count == 0 ||
                    ((DbTable)OracleIndex.OwnerObject).Indexes.IndexOf(DbObject) >= 0)
                {
                    foreach (IDbObject column in ((IDbTable)OracleIndex.OwnerObject).Columns)
                        OracleIndex.Columns.Add(column);
                    // Reassigns the index to the column control after its column list changed.
                    icColumns.Index = OracleIndex;
                }
            }
        }
        else
        {
            HelpKeyword = OracleHelpKeywords.IndexGeneralKeyword;
            // Table indexes show the partition group, so the tab area, the controls below it and
            // the form all grow by 100 pixels.
            tabControl.Height += 100;
            chkUnique.Top += 100;
            icColumns.Height += 100;
            gbOptions.Top += 100;
            ClientSize = new Size(ClientSize.Width, ClientSize.Height + 100);

            pcPartitions.Init(OracleIndex.PartitionClause);

            // Local partitioning follows the owner's partitions, so it is offered only when the
            // owner is partitioned.
            rbLocal.Enabled = ((IOraclePartitionedObject)OracleIndex.OwnerObject).Partitioned;
            // A partitioned index marked local falls back to global when the owner does not allow
            // local. An unpartitioned index keeps the designer default of not partitioned and sets
            // the flag so that the partition tab is hidden.
            if (OracleIndex.Partitioned)
            {
                if (OracleIndex.Local && rbLocal.Enabled)
                    rbLocal.Checked = true;
                else
                    rbGlobal.Checked = true;

                // Reverse can't be toggled on an existing partitioned index.
                if (!OracleIndex.IsNotCreated)
                    chkReverse.Enabled = false;
            }
            else
                partitionPropertyChanged = true;
            
            // Partitioning can be chosen only for an index that is not yet created.
            if (!OracleIndex.IsNotCreated)
                gbPartition.Enabled = false;
        }

        soStorage.StorageOptions = OracleIndex.StorageOptions;

        // Columns are editable only for a new index that is not on a cluster.
        icColumns.ReadOnly = !base.DbObject.IsNotCreated || IndexOnCluster;
        chkBitmap.Checked = OracleIndex.IsBitmap;
        chkReverse.Checked = OracleIndex.Reverse;
        chkUnsorted.Checked = OracleIndex.Unsorted;
        // On an existing index, unique, bitmap and unsorted are locked, and unsorted is shown
        // cleared whatever value is stored.
        if (!base.DbObject.IsNotCreated)
        {
            chkUnique.Enabled = false;
            chkBitmap.Enabled = false;
            chkUnsorted.Checked = false;
            chkUnsorted.Enabled = false;
        }
        // Servers numbered below 80000 get no bitmap or reverse option; chkBitmap_CheckedChanged
        // uses the same threshold.
        if (OracleIndex.ConnectionSupport.ServerVersionNumber < 80000)
        {
            chkBitmap.Enabled = false;
            chkReverse.Enabled = false;
        }
        // An existing index with no loaded columns can still be confirmed, but it can't be
        // renamed.
        if (!base.DbObject.IsNotCreated && OracleIndex.Columns.Count == 0)
        {
            btOK.Enabled = true;
            edIndexName.ReadOnly = true;
        }
    }

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        // The tab is removed here rather than in LoadToControls, and the flag is cleared once it
        // has been used.
        if (partitionPropertyChanged)
        {
            partitionPropertyChanged = false;
            HideTab(tpPartition);
        }
    }

    protected override bool ConfirmApplyChanges()
    {
        // Partition-clause errors block saving: the partition tab is brought forward, the text is
        // shown as a warning and false is returned, so the base confirmation does not run. An
        // empty error string leaves the decision to the base.
        string err = pcPartitions.GetErrors();
        if (!MiscUtils.IsEmpty(err))
        {
            tabControl.SelectedTab = tpPartition;
            ServiceManager.Messages.ShowWarning(this, err);
            return false;
        }

        return base.ConfirmApplyChanges();
    }

    /// <summary>
    /// Does nothing if the page is already gone. Removing a page may move focus, so the active
    /// control is saved first and restored afterwards.
    /// </summary>
    private void HideTab(Crownwood.DotNetMagic.Controls.TabPage page)
    {
        if (!tabControl.TabPages.Contains(page))
            return;
        
        Control control = ActiveControl;
        tabControl.TabPages.Remove(page);
        ActiveControl = control;
    }

    /// <summary>
    /// Runs when a partitioning radio becomes checked. Not partitioned hides the tab and clears the
    /// index's flag. Local or global re-adds the tab if it is missing, reshapes the clause, marks
    /// the index as partitioned and re-initializes the partition control.
    /// </summary>
    private void ChangePartitionProperty()
    {
        if (rbNotPartitioned.Checked)
        {
            HideTab(tpPartition);
            OracleIndex.Partitioned = false;
        }
        else
        {
            if (!tabControl.TabPages.Contains(tpPartition))
                tabControl.TabPages.Add(tpPartition);

            if (rbLocal.Checked)
            {
                OracleIndex.Local = true;
                // If the owner already exists, its partition clause is described first, so the
                // copy or sync below works from its current structure.
                if (!OracleIndex.OwnerObject.IsNotCreated)
                    OracleIndex.OwnerObject.PartialDescribe(false, "PartitionClause");

                // A first local choice on an index with an empty clause copies the table's whole
                // clause; any other case only synchronizes the existing clause with the table's
                // structure.
                if (!OracleIndex.Partitioned && OracleIndex.PartitionClause.PartitionType == PartitionType.NotPartitioned)
                    ((OracleTable)OracleIndex.OwnerObject).PartitionClause.CopyTo(OracleIndex.PartitionClause, OracleIndex);
                else
                    OracleIndex.PartitionClause.SyncronizeStructureWith(((OracleTable)OracleIndex.OwnerObject).PartitionClause);
            }
            else
            {
                // Global partitioning drops subpartitioning, its columns and the subpartition
                // template.
                OracleIndex.Local = false;
                OraclePartitionClause partitionClause = OracleIndex.PartitionClause;
                partitionClause.SubPartitionType = PartitionType.NotPartitioned;
                partitionClause.SubPartitionColumns.Clear();
                partitionClause.Template.Clear();
                // Any scheme other than range, or hash when the server supports it, is reset to not
                // partitioned so that the user picks a scheme again.
                if (!(partitionClause.PartitionType == PartitionType.Range || (partitionClause.PartitionType == PartitionType.Hash && 
                                                                        partitionClause.ConnectionSupport.IsSupported("SupportsGlobalIndexHash"))))
                {
                    partitionClause.Clear();
                    partitionClause.PartitionType = PartitionType.NotPartitioned;
                }
            }
            // Set after the clause is reshaped; the partition control is then re-initialized with
            // the changed state.
            OracleIndex.Partitioned = true;
            pcPartitions.Init();
        }
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OracleIndexEditorForm));
        this.tpStorage = new Crownwood.DotNetMagic.Controls.TabPage();
        this.tpPartition = new Crownwood.DotNetMagic.Controls.TabPage();
        this.soStorage = new OracleStorageOptionsControl();
        this.pcPartitions = new PartitionClauseControl();
        this.chkBitmap = new System.Windows.Forms.CheckBox();
        this.chkUnsorted = new System.Windows.Forms.CheckBox();
        this.chkReverse = new System.Windows.Forms.CheckBox();
        this.gbOptions = new System.Windows.Forms.GroupBox();
        this.rbNotPartitioned = new System.Windows.Forms.RadioButton();
        this.rbLocal = new System.Windows.Forms.RadioButton();
        this.rbGlobal = new System.Windows.Forms.RadioButton();
        this.gbPartition = new System.Windows.Forms.GroupBox();
        this.lbPartitioning = new System.Windows.Forms.Label();
        this.tabControl.SuspendLayout();
        this.tpGeneral.SuspendLayout();
        this.tpStorage.SuspendLayout();
        this.gbOptions.SuspendLayout();
        this.gbPartition.SuspendLayout();
        this.SuspendLayout();
        // 
        // tabControl
        // 
        this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
        this.tabControl.BoldSelectedPage = false;
        this.tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.ShowAlways;
        this.tabControl.ShowArrows = false;
        this.tabControl.ShowClose = false;
        this.tabControl.ShrinkPagesToFit = false;
        this.tabControl.Size = new System.Drawing.Size(430, 313);
        this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
                                                                                           this.tpStorage,
                                                                                           this.tpPartition});
        this.tabControl.Visible = true;
        this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.OnTabSelectionChanged);
        // 
        // tpGeneral
        // 
        this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                               this.gbOptions,
                                                                               this.gbPartition,
                                                                               this.lbPartitioning});
        this.tpGeneral.Location = new System.Drawing.Point(0, 25);
        this.tpGeneral.Size = new System.Drawing.Size(430, 288);
        this.tpGeneral.Visible = true;
        // 
        // chkUnique
        // 
        this.chkUnique.Location = new System.Drawing.Point(16, 255);
        this.chkUnique.TabIndex = 8;
        this.chkUnique.Visible = true;
        this.chkUnique.CheckedChanged += new System.EventHandler(this.chkUnique_CheckedChanged);
        // 
        // lbIndexName
        // 
        this.lbIndexName.Visible = true;
        // 
        // edIndexName
        // 
        this.edIndexName.Size = new System.Drawing.Size(324, 21);
        this.edIndexName.Visible = true;
        // 
        // icColumns
        // 
        this.icColumns.Location = new System.Drawing.Point(8, 72);
        this.icColumns.Size = new System.Drawing.Size(412, 157);
        this.icColumns.Visible = true;
        this.icColumns.TabIndex = 4;
        // 
        // btHelp
        // 
        this.btHelp.Location = new System.Drawing.Point(346, 319);
        this.btHelp.Visible = true;
        // 
        // btCancel
        // 
        this.btCancel.Location = new System.Drawing.Point(266, 319);
        this.btCancel.Visible = true;
        // 
        // btOK
        // 
        this.btOK.Location = new System.Drawing.Point(186, 319);
        this.btOK.Visible = true;
        // 
        // tpStorage
        // 
        this.tpStorage.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                               this.soStorage});
        this.tpStorage.ImageIndex = 1;
        this.tpStorage.InactiveBackColor = System.Drawing.Color.Empty;
        this.tpStorage.InactiveTextBackColor = System.Drawing.Color.Empty;
        this.tpStorage.InactiveTextColor = System.Drawing.Color.Empty;
        this.tpStorage.Location = new System.Drawing.Point(0, 25);
        this.tpStorage.Name = "tpStorage";
        this.tpStorage.SelectBackColor = System.Drawing.Color.Empty;
        this.tpStorage.Selected = false;
        this.tpStorage.SelectTextBackColor = System.Drawing.Color.Empty;
        this.tpStorage.SelectTextColor = System.Drawing.Color.Empty;
        this.tpStorage.Size = new System.Drawing.Size(430, 298);
        this.tpStorage.TabIndex = 1;
        // 
        // soStorage
        // 
        this.soStorage.Location = new System.Drawing.Point(0, 5);
        this.soStorage.Name = "soStorage";
        this.soStorage.ObjectEditor = null;
        this.soStorage.Size = new System.Drawing.Size(430, 272);
        this.soStorage.StorageOptions = null;
        this.soStorage.TabIndex = 0;
        // 
        // tpPartition
        // 
        this.tpPartition.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                 this.pcPartitions});
        this.tpPartition.ImageIndex = 2;
        this.tpPartition.InactiveBackColor = System.Drawing.Color.Empty;
        this.tpPartition.InactiveTextBackColor = System.Drawing.Color.Empty;
        this.tpPartition.InactiveTextColor = System.Drawing.Color.Empty;
        this.tpPartition.Location = new System.Drawing.Point(0, 25);
        this.tpPartition.Name = "tpPartition";
        this.tpPartition.SelectBackColor = System.Drawing.Color.Empty;
        this.tpPartition.Selected = false;
        this.tpPartition.SelectTextBackColor = System.Drawing.Color.Empty;
        this.tpPartition.SelectTextColor = System.Drawing.Color.Empty;
        this.tpPartition.Size = new System.Drawing.Size(430, 298);
        this.tpPartition.TabIndex = 2;
        // 
        // pcPartitions
        // 
        this.pcPartitions.Location = new System.Drawing.Point(0, 5);
        this.pcPartitions.Name = "pcPartitions";
        this.pcPartitions.Init((object)null);
        this.pcPartitions.Size = new System.Drawing.Size(430, 272);
        this.pcPartitions.Init((OraclePartitionClause)null);
        this.pcPartitions.TabIndex = 0;
        // 
        // chkBitmap
        // 
        this.chkBitmap.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkBitmap.Location = new System.Drawing.Point(116, 23);
        this.chkBitmap.Name = "chkBitmap";
        this.chkBitmap.Size = new System.Drawing.Size(98, 17);
        this.chkBitmap.TabIndex = 9;
        this.chkBitmap.CheckedChanged += new System.EventHandler(this.chkBitmap_CheckedChanged);
        // 
        // chkUnsorted
        // 
        this.chkUnsorted.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkUnsorted.Location = new System.Drawing.Point(216, 24);
        this.chkUnsorted.Name = "chkUnsorted";
        this.chkUnsorted.Size = new System.Drawing.Size(100, 16);
        this.chkUnsorted.TabIndex = 10;
        this.chkUnsorted.CheckedChanged += new System.EventHandler(this.chkUnsorted_CheckedChanged);
        // 
        // chkReverse
        // 
        this.chkReverse.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.chkReverse.Location = new System.Drawing.Point(328, 23);
        this.chkReverse.Name = "chkReverse";
        this.chkReverse.Size = new System.Drawing.Size(80, 16);
        this.chkReverse.TabIndex = 11;
        this.chkReverse.CheckedChanged += new System.EventHandler(this.chkReverse_CheckedChanged);
        // 
        // gbOptions
        // 
        this.gbOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                               this.chkReverse,
                                                                               this.chkUnsorted,
                                                                               this.chkBitmap});
        this.gbOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.gbOptions.Location = new System.Drawing.Point(8, 232);
        this.gbOptions.Name = "gbOptions";
        this.gbOptions.Size = new System.Drawing.Size(412, 48);
        this.gbOptions.TabIndex = 12;
        this.gbOptions.TabStop = false;
        // 
        // rbNotPartitioned
        // 
        this.rbNotPartitioned.Checked = true;
        this.rbNotPartitioned.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.rbNotPartitioned.Location = new System.Drawing.Point(26, 12);
        this.rbNotPartitioned.Name = "rbNotPartitioned";
        this.rbNotPartitioned.Size = new System.Drawing.Size(80, 16);
        this.rbNotPartitioned.CheckedChanged += new System.EventHandler(this.rbPartitioning_CheckedChanged);
        // 
        // rbLocal
        // 
        this.rbLocal.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.rbLocal.Location = new System.Drawing.Point(126, 12);
        this.rbLocal.Name = "rbLocal";
        this.rbLocal.Size = new System.Drawing.Size(80, 16);
        this.rbLocal.CheckedChanged += new System.EventHandler(this.rbPartitioning_CheckedChanged);
        // 
        // rbGlobal
        // 
        this.rbGlobal.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.rbGlobal.Location = new System.Drawing.Point(228, 12);
        this.rbGlobal.Name = "chkReverse";
        this.rbGlobal.Size = new System.Drawing.Size(80, 16);
        this.rbGlobal.CheckedChanged += new System.EventHandler(this.rbPartitioning_CheckedChanged);
        // 
        // gbPartition
        // 
        this.gbPartition.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                 this.rbNotPartitioned,
                                                                                 this.rbLocal,
                                                                                 this.rbGlobal});
        this.gbPartition.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.gbPartition.Location = new System.Drawing.Point(96, 32);
        this.gbPartition.Name = "gbPartition";
        this.gbPartition.Size = new System.Drawing.Size(324, 32);
        this.gbPartition.TabIndex = 3;
        this.gbPartition.TabStop = true;
        // 
        // lbPartitioning
        // 
        this.lbPartitioning.Name = "lbPartitioning";
        this.lbPartitioning.Location = new System.Drawing.Point(8, 43);
        this.lbPartitioning.AutoSize = true;
        this.lbPartitioning.TabIndex = 2;
        // 
        // OracleIndexEditorForm
        //
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
        this.ClientSize = new System.Drawing.Size(430, 351);
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                    this.btHelp,
                                                                    this.btCancel,
                                                                    this.btOK,
                                                                    this.tabControl});
        this.Name = "OracleIndexEditorForm";
        this.tabControl.ResumeLayout(false);
        this.tpGeneral.ResumeLayout(false);
        this.tpStorage.ResumeLayout(false);
        this.gbOptions.ResumeLayout(false);
        this.gbPartition.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    #endregion
    /// <summary>
    /// Sets the localized captions and the tooltip that the designer code leaves unset; the
    /// constructor calls it right after InitializeComponent.
    /// </summary>
    private void PostDesignerInitializeComponent()
    {
        tpPartition.Title = ResourceStrings.IndexEditorPartitionsTabTitle();
        rbNotPartitioned.Text = ResourceStrings.IndexEditorNotPartitionedRadio();
        rbLocal.Text = ResourceStrings.IndexEditorLocalRadio();
        rbGlobal.Text = ResourceStrings.IndexEditorGlobalRadio();
        lbPartitioning.Text = ResourceStrings.IndexEditorPartitioningLabel();
        tpStorage.Title = ResourceStrings.IndexEditorStorageTabTitle();
        tpStorage.ToolTip = ResourceStrings.IndexEditorStorageTabToolTip();
        chkBitmap.Text = ResourceStrings.IndexEditorBitmapCheck();
        chkUnsorted.Text = ResourceStrings.IndexEditorUnsortedCheck();
        chkReverse.Text = ResourceStrings.IndexEditorReverseCheck();
        gbOptions.Text = ResourceStrings.IndexEditorOptionsGroup();
    }

    /// <summary>
    /// Keeps the Help keyword in step with the visible tab; the General tab uses the cluster
    /// keyword when the owner is a cluster. The null check lets the handler run before any index is
    /// loaded.
    /// </summary>
    private void OnTabSelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
    {
        if (tabControl.SelectedTab == tpGeneral)
            if (OracleIndex != null && OracleIndex.OwnerObject is OracleCluster)
                HelpKeyword = OracleHelpKeywords.IndexClusterGeneralKeyword;
            else
                HelpKeyword = OracleHelpKeywords.IndexGeneralKeyword;
        else if (tabControl.SelectedTab == tpPartition)
            HelpKeyword = OracleHelpKeywords.IndexPartitioningKeyword;
        else
            HelpKeyword = OracleHelpKeywords.IndexStorageKeyword;
    }

    /// <summary>
    /// Unique and bitmap exclude each other; clearing chkBitmap here also runs
    /// chkBitmap_CheckedChanged.
    /// </summary>
    private void chkUnique_CheckedChanged(object sender, EventArgs e)
    {
        if (chkUnique.Checked)
            chkBitmap.Checked = false;
    }

    /// <summary>
    /// Writes the flag to the index. Bitmap clears unique, unsorted and reverse, and each of those
    /// fires its own handler. Unsorted is enabled only for a new non-bitmap index. Reverse is
    /// re-enabled only on servers at 80000 or above, which matches the lock set in LoadToControls.
    /// </summary>
    private void chkBitmap_CheckedChanged(object sender, EventArgs e)
    {
        OracleIndex.IsBitmap = chkBitmap.Checked;
        if (OracleIndex.IsBitmap)
        {
            chkUnique.Checked = false;
            chkUnsorted.Checked = false;
            chkReverse.Checked = false;
        }
        chkUnsorted.Enabled = base.DbObject.IsNotCreated && !OracleIndex.IsBitmap;
        if (OracleIndex.ConnectionSupport.ServerVersionNumber >= 80000)
            chkReverse.Enabled = !OracleIndex.IsBitmap;
    }

    /// <summary>
    /// Unsorted and reverse exclude each other. Each handler clears the other box, and that box's
    /// handler then stores false on the index.
    /// </summary>
    private void chkUnsorted_CheckedChanged(object sender, EventArgs e)
    {
        OracleIndex.Unsorted = chkUnsorted.Checked;
        if (OracleIndex.Unsorted)
            chkReverse.Checked = false;
    }

    private void chkReverse_CheckedChanged(object sender, EventArgs e)
    {
        OracleIndex.Reverse = chkReverse.Checked;
        if (OracleIndex.Reverse)
            chkUnsorted.Checked = false;
    }

    /// <summary>
    /// A radio switch raises CheckedChanged both for the button turning off and for the one turning
    /// on. Acting only on the checked one runs ChangePartitionProperty once per switch, including
    /// when LoadToControls sets Checked.
    /// </summary>
    private void rbPartitioning_CheckedChanged(object sender, EventArgs e)
    {
        if (((RadioButton)sender).Checked)
            ChangePartitionProperty();
    }
}
