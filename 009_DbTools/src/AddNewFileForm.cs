/*
 * Shows a modal dialog where the user picks a new-file type and a name, then opens the file as a
 * standalone document or adds it to a project. The list always starts with four built-in entries.
 * After them comes one entry for each .snippet file found in a template folder that the registry
 * names for the given provider. Selecting an entry sets the extension and template, and also the
 * generated name until the user types one. Add checks the name against open documents and project
 * files before closing with OK. The static Execute methods then use the dialog's name, extension
 * and template to create and fill the document.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

/// <summary>
/// Add new file form.
/// </summary>
internal class AddNewFileForm : SizeableDialog
{

    #region Constructors & Destructors

    static AddNewFileForm()
    {
        // The repository is static, so the image strip is loaded once for all instances of the
        // dialog; its 32x32 size matches the ImageSize of the large image list.
        imageRepository = new ImageRepository(new Size(32, 32));

        imageRepository.AddImageStrip(
            typeof(AddNewFileForm).Assembly.FullName, "Images.LargeImages.bmp",
            18, Color.Fuchsia);
    }

    /// <summary>
    /// Standalone path: the new document belongs to no project, so btOk_Click only checks the name
    /// against already open documents.
    /// </summary>
    internal static bool Execute(Guid provider)
    {
        AddNewFileForm dialog = new AddNewFileForm(provider, null);

        if (dialog.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
        {
            // Only the file-name part is kept; btOk_Click has already forced the chosen extension
            // onto the text.
            string fileName = Path.GetFileName(dialog.edName.Text);
            // The comparison ignores case, so a name ending in .QRY also opens in the Design view;
            // every other extension opens in the Text view.
            string viewToActivate = string.Compare(Path.GetExtension(fileName), ".qry", true) == 0 ? ConfigRes.Design : ConfigRes.Text;
            IDocument doc = ServiceManager.Documents.CreateDocument(fileName, provider, viewToActivate, true, null, null);

            if (doc != null)
            {
                // A document created without a window gets one here, because Activate below uses
                // doc.Window.
                if (doc.Window == null)
                    ServiceManager.Windows.CreateDocumentWindow(doc);

                // Fills the text view with the chosen template or XML declaration before the
                // window is brought to the front.
                dialog.InitializeDocument(doc);

                doc.Window.Activate();
            }

            // True is returned for OK even when CreateDocument returned null.
            return true;
        }

        return false;
    }

    /// <summary>
    /// Project path: the file is added under node, and btOk_Click also rejects names the project
    /// already holds.
    /// </summary>
    internal static bool Execute(IProject project, INode node)
    {
        AddNewFileForm dialog = new AddNewFileForm(project.Factory.Provider, project);

        if (dialog.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
        {
            project.AddFileItem(node, dialog.edName.Text, true, true);

            // The document is looked up by name after AddFileItem; if none is found, the file is
            // added but gets no template or XML content.
            IDocument doc = ServiceManager.Documents.FindDocument(dialog.edName.Text);

            if (doc != null)
                dialog.InitializeDocument(doc);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Builds the controls and image lists; the position of each image added here is the image
    /// index used by the list items, 0-3 for the built-in entries and 4 for templates without icons
    /// of their own.
    /// </summary>
    public AddNewFileForm()
    {
        InitializeComponent();
        InitResStrings();

        useRegistrySaving = true;

        toolTip.SetToolTip(btSmallIcons, ResourceStrings.f4());
        toolTip.SetToolTip(btLargeIcons, ResourceStrings.pf());

        // Large and small lists receive images in the same order, so one index selects matching
        // icons in both views.
        imageList.Images.Add(imageRepository.GetImage(1800));
        imageList.Images.Add(imageRepository.GetImage(1801));
        imageList.Images.Add(imageRepository.GetImage(1802));
        imageList.Images.Add(imageRepository.GetImage(1803));
        imageList.Images.Add(imageRepository.GetImage(1804));
        smallImageList.Images.Add(ServiceManager.ImageRepository.GetImage(509));
        smallImageList.Images.Add(ServiceManager.ImageRepository.GetImage(508));
        smallImageList.Images.Add(ServiceManager.ImageRepository.GetImage(139));
        smallImageList.Images.Add(ServiceManager.ImageRepository.GetImage(140));
        smallImageList.Images.Add(ServiceManager.ImageRepository.GetImage(141));

        WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
        HelpKeyword = CommonHelpKeywords.AddNewFileForm;
    }

    /// <summary>
    /// A null project means a standalone file; the title and the Add caption differ between the two
    /// cases.
    /// </summary>
    public AddNewFileForm(Guid provider, IProject project) : this()
    {
        this.project = project;

        if (project != null)
        {
            this.Text = string.Format(ResourceStrings.ahc(), project.Name);
            btAdd.Text = ResourceStrings.ahi();
        }
        else
        {
            this.Text = ResourceStrings.of();
            btAdd.Text = ResourceStrings.ac9();
        }

        // The repository images are cloned before MakeTransparent so the change applies only to
        // this button's copy.
        btSmallIcons.Image = (Image)ServiceManager.ImageRepository.GetImage(142).Clone();
        ((Bitmap)btSmallIcons.Image).MakeTransparent(Color.Fuchsia);

        btLargeIcons.Image = (Image)ServiceManager.ImageRepository.GetImage(143).Clone();
        ((Bitmap)btLargeIcons.Image).MakeTransparent(Color.Fuchsia);

        string templatesPath = "";

        #region Read Default Template Folder from Registry
        // The key path is the providers root from Globals, then the provider GUID in braced "B"
        // format, then Folders; a missing key leaves templatesPath empty.
        RegistryKey PathsView = Registry.LocalMachine.OpenSubKey(ServiceManager.Globals[ConfigRes.ProvidersKey] + @"\" + provider.ToString("B") + @"\Folders\");

        if (PathsView != null)
        {
            try
            {
                // The empty string is passed as the default, so a missing value also means no
                // template entries are loaded.
                templatesPath = Convert.ToString(PathsView.GetValue("NewItemTemplates", templatesPath));
            }
            finally
            {
                // Closed in finally so the key is released even if reading the value throws.
                PathsView.Close();
            }
        }
        #endregion

        InitializeListView(templatesPath);
    }

    #endregion

    #region Methods

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Initializer methods
    /// <summary>
    /// Initialize button'd Dialog component
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.lbTemplates = new System.Windows.Forms.Label();
        this.btAdd = new System.Windows.Forms.Button();
        this.btCancel = new System.Windows.Forms.Button();
        this.btHelp = new System.Windows.Forms.Button();
        this.lvNewItems = new System.Windows.Forms.ListView();
        this.imageList = new System.Windows.Forms.ImageList(this.components);
        this.smallImageList = new System.Windows.Forms.ImageList(this.components);
        this.edDescription = new System.Windows.Forms.TextBox();
        this.lbName = new System.Windows.Forms.Label();
        this.edName = new System.Windows.Forms.TextBox();
        this.btSmallIcons = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
        this.btLargeIcons = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
        this.toolTip = new System.Windows.Forms.ToolTip();
        this.SuspendLayout();
        // 
        // lbTemplates
        // 
        this.lbTemplates.AutoSize = true;
        this.lbTemplates.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.lbTemplates.Location = new System.Drawing.Point(11, 19);
        this.lbTemplates.Name = "lbTemplates";
        this.lbTemplates.Size = new System.Drawing.Size(60, 17);
        this.lbTemplates.TabIndex = 0;
        // 
        // btAdd
        // 
        this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.btAdd.Location = new System.Drawing.Point(248, 330);
        this.btAdd.Name = "btAdd";
        this.btAdd.Size = new System.Drawing.Size(75, 25);
        this.btAdd.TabIndex = 5;
        this.btAdd.Click += new System.EventHandler(this.btOk_Click);
        // 
        // btCancel
        // 
        this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.btCancel.Location = new System.Drawing.Point(328, 330);
        this.btCancel.Name = "btCancel";
        this.btCancel.Size = new System.Drawing.Size(75, 25);
        this.btCancel.TabIndex = 6;
        // 
        // btHelp
        // 
        this.btHelp.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.btHelp.Location = new System.Drawing.Point(408, 330);
        this.btHelp.Name = "btHelp";
        this.btHelp.Size = new System.Drawing.Size(75, 25);
        this.btHelp.TabIndex = 6;
        this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
        // 
        // lvNewItems
        // 
        this.lvNewItems.HideSelection = false;
        this.lvNewItems.LargeImageList = this.imageList;
        this.lvNewItems.Location = new System.Drawing.Point(11, 35);
        this.lvNewItems.MultiSelect = false;
        this.lvNewItems.Name = "lvNewItems";
        this.lvNewItems.Size = new System.Drawing.Size(472, 225);
        this.lvNewItems.SmallImageList = this.smallImageList;
        this.lvNewItems.TabIndex = 1;
        this.lvNewItems.DoubleClick += new System.EventHandler(this.lvNewItems_DoubleClick);
        this.lvNewItems.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lvNewItems_MouseMove);
        this.lvNewItems.SelectedIndexChanged += new System.EventHandler(this.lvNewItems_SelectedIndexChanged);
        // 
        // imageList
        // 
        this.imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
        this.imageList.ImageSize = new System.Drawing.Size(32, 32);
        this.imageList.TransparentColor = System.Drawing.Color.Transparent;
        // 
        // smallImageList
        // 
        this.smallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
        this.smallImageList.ImageSize = new System.Drawing.Size(16, 16);
        this.smallImageList.TransparentColor = System.Drawing.Color.Transparent;
        // 
        // edDescription
        // 
        this.edDescription.Location = new System.Drawing.Point(11, 268);
        this.edDescription.Name = "edDescription";
        this.edDescription.ReadOnly = true;
        this.edDescription.Size = new System.Drawing.Size(472, 21);
        this.edDescription.TabIndex = 2;
        this.edDescription.Text = "";
        // 
        // lbName
        // 
        this.lbName.AutoSize = true;
        this.lbName.Location = new System.Drawing.Point(8, 304);
        this.lbName.Name = "lbName";
        this.lbName.Size = new System.Drawing.Size(33, 17);
        this.lbName.TabIndex = 3;
        // 
        // edName
        // 
        this.edName.Location = new System.Drawing.Point(51, 300);
        this.edName.Name = "edName";
        this.edName.Size = new System.Drawing.Size(432, 21);
        this.edName.TabIndex = 4;
        this.edName.Text = "";
        this.edName.TextChanged += new System.EventHandler(this.edName_TextChanged);
        // 
        // btSmallIcons
        // 
        this.btSmallIcons.BackColor = System.Drawing.SystemColors.Control;
        this.btSmallIcons.ButtonStyle = Crownwood.DotNetMagic.Common.ButtonStyle.ToggleButton;
        this.btSmallIcons.Location = new System.Drawing.Point(458, 8);
        this.btSmallIcons.Name = "btSmallIcons";
        this.btSmallIcons.Size = new System.Drawing.Size(24, 23);
        this.btSmallIcons.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
        this.btSmallIcons.TabIndex = 8;
        this.btSmallIcons.Click += new System.EventHandler(this.btIcons_Click);
        // 
        // btLargeIcons
        // 
        this.btLargeIcons.BackColor = System.Drawing.SystemColors.Control;
        this.btLargeIcons.ButtonStyle = Crownwood.DotNetMagic.Common.ButtonStyle.ToggleButton;
        this.btLargeIcons.Location = new System.Drawing.Point(431, 8);
        this.btLargeIcons.Name = "btLargeIcons";
        this.btLargeIcons.Pushed = true;
        this.btLargeIcons.Size = new System.Drawing.Size(24, 23);
        this.btLargeIcons.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE2005;
        this.btLargeIcons.TabIndex = 7;
        this.btLargeIcons.Click += new System.EventHandler(this.btIcons_Click);
        // 
        // AddNewFileForm
        // 
        this.AcceptButton = this.btAdd;
        this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
        this.CancelButton = this.btCancel;
        this.ClientSize = new System.Drawing.Size(495, 362);
        this.Controls.Add(this.btSmallIcons);
        this.Controls.Add(this.edName);
        this.Controls.Add(this.edDescription);
        this.Controls.Add(this.lbName);
        this.Controls.Add(this.lvNewItems);
        this.Controls.Add(this.lbTemplates);
        this.Controls.Add(this.btCancel);
        this.Controls.Add(this.btHelp);
        this.Controls.Add(this.btAdd);
        this.Controls.Add(this.btLargeIcons);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Name = "AddNewFileForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.ResumeLayout(false);

    }

    #region Resources

    /// <summary>
    /// Only the captions that do not depend on the project are set here; the title and the Add
    /// caption are set in the constructor.
    /// </summary>
    private void InitResStrings()
    {
        this.btHelp.Text = DialogTexts2.ak();
        this.lbTemplates.Text = DialogTexts2.ai();
        this.btCancel.Text = DialogTexts2.al();
        this.lbName.Text = DialogTexts2.aj();
    }
    #endregion
    #endregion

    #region Load/Save Register Information Methods

    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        // When small icons are pushed, the view goes to LargeIcon and then SmallIcon, so the final
        // assignment is a real change of value.
        if (btSmallIcons.Pushed)
        {
            lvNewItems.View = View.LargeIcon;
            lvNewItems.View = View.SmallIcon;
        }

        // The four built-in items always exist, so index 0 is valid; selecting it raises
        // SelectedIndexChanged, which sets the extension, the description and the generated name.
        lvNewItems.Items[0].Focused = true;
        lvNewItems.Items[0].Selected = true;
    }

    protected override void LoadRegistryAdditionalInfo(RegistryKey key)
    {
        // If the stored value is missing, the current pushed state is the default and the view
        // stays as it is; a true value applies small icons through the same handler the button
        // uses.
        if ((key != null) && Convert.ToBoolean(key.GetValue("SmallIcons", btSmallIcons.Pushed)))
            btIcons_Click(btSmallIcons, EventArgs.Empty);
    }

    protected override void SaveRegistryAdditionalInfo(RegistryKey key)
    {
        if (key == null)
            return;

        // Stores the toggle so that a later load of this key restores the same view.
        key.SetValue("SmallIcons", btSmallIcons.Pushed);
    }

    #endregion

    #region GUI Implementation

    /// <summary>
    /// Built-in entries take indexes 0-3, which GenerateItemName and
    /// lvNewItems_SelectedIndexChanged map to names and extensions; their Tag holds a description
    /// string, while template entries hold the ICodeTemplate itself.
    /// </summary>
    private void InitializeListView(string templatesPath)
    {
        ListViewItem item = lvNewItems.Items.Add(ResourceStrings.np().Replace("&", ""), 0);

        item.Tag = ResourceStrings.nn();

        item = lvNewItems.Items.Add(ResourceStrings.nv().Replace("&", ""), 1);

        item.Tag = ResourceStrings.nt();

        item = lvNewItems.Items.Add(ResourceStrings.nk(), 2);

        item.Tag = ResourceStrings.nj();

        item = lvNewItems.Items.Add(ResourceStrings.nb(), 3);

        item.Tag = ResourceStrings.na();

        // Without an existing template folder, only the four built-in entries are listed.
        if (templatesPath == "" || !System.IO.Directory.Exists(templatesPath))
            return;

        //add code template snippets as new items
        ICodeTemplateManager tmpManager = (ICodeTemplateManager)ServiceManager.GetService(typeof(ICodeTemplateManager).GUID);
        // GetFileSystemEntries can also return directories whose names end in .snippet; the
        // File.Exists check below skips them.
        string[] snippetFiles = System.IO.Directory.GetFileSystemEntries(templatesPath, "*.snippet");

        foreach (string s in snippetFiles)
        {
            if (System.IO.File.Exists(s))
            {
                ICodeTemplate t = tmpManager.CreateTemplate(s);
                t.Load(true);
                int index = -1;
                // Custom icons are used only when both indexes are set and both images load; an
                // exception from either lookup is traced and treated as no image.
                if ((t.SmallIconIndex != -1) && (t.LargeIconIndex != -1))
                {
                    Image img32 = null;
                    Image img16 = null;
                    try
                    {
                        img32 = ServiceManager.ImageRepository.GetImage(t.LargeIconIndex);
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteException(ex);
                    }
                    if (img32 != null)
                    {
                        try
                        {
                            img16 = ServiceManager.ImageRepository.GetImage(t.SmallIconIndex);
                        }
                        catch (Exception ex)
                        {
                            Tracer.WriteException(ex);
                        }
                        if (img16 != null)
                        {
                            // Both lists receive an image together so their counts stay equal, and
                            // Count - 1 is the index of the pair just added; with the five default
                            // images, for example, the first template with icons gets index 5.
                            imageList.Images.Add(img32);
                            smallImageList.Images.Add(img16);
                            index = imageList.Images.Count - 1;
                        }
                    }
                }
                // Index 4 is the fifth default image added in the constructor.
                if (index == -1)
                {
                    //if custom icons were not loaded, use default icons
                    index = 4;
                }
                item = lvNewItems.Items.Add(t.Title, index);
                item.Tag = t;
            }
        }
    }

    /// <summary>
    /// The editor is taken from the Text view; a template entry inserts its snippet, the XML entry
    /// gets an XML declaration, and other entries leave the document empty.
    /// </summary>
    private void InitializeDocument(IDocument doc)
    {
        ITextEditor editor = doc.Views[ConfigRes.Text].Control as ITextEditor;

        if (this.template != null)
        {
            editor.InsertCodeSnippet(this.template);
        }
        else if (this.extension == ".xml")
        {
            editor.Text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
        }
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Builds a base name from the entry and passes it, with the project and extension, to b.a,
    /// whose result becomes the suggested file name.
    /// </summary>
    private string GenerateItemName(ListViewItem item, string extension)
    {
        string name;
        if (item.Tag is ICodeTemplate)
        {
            // if it is a code template, show its title, skipping ' Script' at the end
            name = (item.Tag as ICodeTemplate).Title;
            // Only the first " Script" is removed, wherever it occurs: "Table Script" becomes
            // "Table", and "Create Script Table" becomes "Create Table".
            int index = name.IndexOf(" Script", 0);
            if (index > -1)
                name = name.Remove(index, 7);//delete " Script"
        }
        else
        {
            // Index 0, the first built-in entry, takes the default case.
            switch (item.Index)
            {
                case 1: name = GlossaryRes.Query; break;
                case 2: name = ResourceStrings.cj(); break;
                case 3: name = ResourceStrings.f(); break;
                default: name = GlossaryRes.Sql; break;
            }
        }
        return global::b.a(project, name, extension);
    }

    private void RefreshGUI()
    {
        // Add is enabled only while the name box is non-empty; a name made only of spaces still
        // passes this check.
        btAdd.Enabled = edName.Text != "";
    }

    private string GetItemDescription(ListViewItem item)
    {
        // Built-in entries carry a string Tag and template entries an ICodeTemplate.
        ICodeTemplate t = item.Tag as ICodeTemplate;
        if (t == null)
        {
            return (string)item.Tag;
        }
        return t.Description;
    }

    #endregion

    #region GUI Event handling

    private void btIcons_Click(object sender, EventArgs e)
    {
        // The two buttons act as one toggle: the sender decides which one is pushed, and the other
        // is released.
        btSmallIcons.Pushed = sender == btSmallIcons;
        btLargeIcons.Pushed = !btSmallIcons.Pushed;
        lvNewItems.View = btSmallIcons.Pushed ? View.SmallIcon : View.LargeIcon;
    }

    private void lvNewItems_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // FocusedItem is used rather than the selection, so the name box is disabled whenever no
        // item is focused.
        edName.Enabled = lvNewItems.FocusedItem != null;

        if (edName.Enabled)
        {
            switch (lvNewItems.FocusedItem.Index)
            {
                // Extensions follow list position: 1 gives .qry, 2 gives .txt and 3 gives .xml,
                // while index 0 and every template entry at 4 or above get .sql.
                case 1: extension = ".qry"; break;
                case 2: extension = ".txt"; break;
                case 3: extension = ".xml"; break;
                default: extension = ".sql"; break;
            }

            // This is null for the built-in entries, so InitializeDocument inserts a snippet only
            // for templates.
            template = lvNewItems.FocusedItem.Tag as ICodeTemplate;

            edDescription.Text = GetItemDescription(lvNewItems.FocusedItem);

            if (autoName)
            {
                // settingName marks this text change as coming from code, so edName_TextChanged
                // leaves autoName on.
                settingName = true;
                edName.Text = GenerateItemName(lvNewItems.FocusedItem, extension);
                settingName = false;
            }
        }

        RefreshGUI();
    }

    private void btOk_Click(object sender, System.EventArgs e)
    {
        string name = string.Empty;

        try
        {
            // ChangeExtension replaces or appends the chosen extension, so "Report.txt" with .qry
            // becomes "Report.qry"; an invalid path character throws, and the exception is
            // rethrown as DbToolsException.
            name = Path.ChangeExtension(edName.Text, extension);
        }
        catch (System.Exception E)
        {
            throw new DbToolsException(E.Message, E);
        }

        // The box is updated so the Execute methods read the name with its final extension.
        edName.Text = name;

        IDocument doc = ServiceManager.Documents.FindDocument(name);

        if (doc != null)
        {
            ServiceManager.Messages.ShowWarning(
                this, ResourceStrings.xu(), name);

            // DialogResult None keeps the dialog open so the user can change the name; btAdd has
            // no DialogResult of its own, so only the OK branch below closes the dialog.
            DialogResult = DialogResult.None;
        }
        else if ((project != null) && (project.GetFileByMoniker(name, false) != null))
        {
            ServiceManager.Messages.ShowWarning(this, string.Format(ResourceStrings.s6(), name, project.Name));

            DialogResult = DialogResult.None;
        }
        else
        {
            DialogResult = DialogResult.OK;
        }
    }

    private void edName_TextChanged(object sender, System.EventArgs e)
    {
        if (!settingName)
        {
            // Once the user edits the name, later selection changes keep it instead of generating
            // a new one.
            autoName = false;
            RefreshGUI();
        }
    }

    private void lvNewItems_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
    {
        ListViewItem item = lvNewItems.GetItemAt(e.X, e.Y);
        if (item != null)
        {
            string name = GetItemDescription(item);
            // The tooltip is set again only when the hovered item's description differs, so moving
            // within one item does not reset it.
            if (name != toolTip.GetToolTip(lvNewItems))
                toolTip.SetToolTip(lvNewItems, name);
        }
        else toolTip.SetToolTip(lvNewItems, "");
    }

    private void lvNewItems_DoubleClick(object sender, System.EventArgs e)
    {
        // Double-click goes through the Add button so the same name checks apply.
        if (lvNewItems.FocusedItem != null)
            btAdd.PerformClick();
    }

    private void btHelp_Click(object sender, System.EventArgs e)
    {
        ShowHelp();
    }
    #endregion

    #endregion

    #region Fields

    /// <summary>
    /// Shared by all instances and filled once by the static constructor.
    /// </summary>
    private static IImageRepository imageRepository;

    /// <summary>
    /// Template of the focused entry, or null for a built-in entry.
    /// </summary>
    private ICodeTemplate template;

    /// <summary>
    /// Null for a standalone file; used for the title, for name generation and for the duplicate
    /// check.
    /// </summary>
    private IProject project;

    /// <summary>
    /// Set on selection and forced onto the name by btOk_Click.
    /// </summary>
    private string extension;

    /// <summary>
    /// True until the user types into the name box.
    /// </summary>
    private bool autoName = true;

    /// <summary>
    /// True only while the code itself writes edName.Text.
    /// </summary>
    private bool settingName;

    #endregion

    #region Components

    private System.Windows.Forms.Button btAdd;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.Label lbTemplates;
    private System.Windows.Forms.TextBox edDescription;
    private System.Windows.Forms.Button btHelp;
    private System.Windows.Forms.ListView lvNewItems;
    private System.Windows.Forms.Label lbName;
    private System.Windows.Forms.TextBox edName;
    private Crownwood.DotNetMagic.Controls.ButtonWithStyle btSmallIcons;
    private Crownwood.DotNetMagic.Controls.ButtonWithStyle btLargeIcons;
    private System.Windows.Forms.ImageList imageList;
    private System.Windows.Forms.ImageList smallImageList;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ToolTip toolTip;

    #endregion
}
