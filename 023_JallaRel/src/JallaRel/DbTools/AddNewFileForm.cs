/*
 * Shows a modal dialog where the user picks a kind of new item and a file name, then either
 * creates a standalone document or adds a file to a project. The kinds are a built-in SQL script,
 * query, text file and XML file, plus snippet templates read from a folder named in the registry.
 * The static entry points CreateDocument and AddFileToProject build the form and show it. After OK
 * they use the entered name and call InitDocument to fill the text from the chosen template or
 * with an XML header. Selecting a list item sets the shared extension and template fields and
 * proposes a default name until the user types one; the OK handler applies the extension and
 * rejects names already in use.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Win32;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using System.Runtime.InteropServices;

namespace JallaRel.DbTools
{
  internal class AddNewFileForm : SizeableDialog
  {
    private System.Windows.Forms.Button btOK;
    private System.Windows.Forms.Button btHelp;
    private System.Windows.Forms.Label lbTemplates;
    private System.Windows.Forms.Button btCancel;
    private System.Windows.Forms.ListView lvNewItems;
    private System.Windows.Forms.Label lbFileType;
    private System.Windows.Forms.TextBox edName;
    private Crownwood.DotNetMagic.Controls.ButtonWithStyle btSmallIcons;
    private Crownwood.DotNetMagic.Controls.ButtonWithStyle btLargeIcons;
    private TextBox edDescription;
    private ImageList ilLargeImages;
    private ImageList ilSmallImages;
    private System.ComponentModel.IContainer components;
    private ToolTip tipNewItems;

    /// <summary>
    /// Shared by every instance and filled once by the static constructor; the four built-in large
    /// icons and the fallback icon come from it.
    /// </summary>
    private static IImageRepository imageRepository;

    private IProject project;
    private string extension;
    private ICodeTemplate template;
    /// <summary>
    /// True only while code itself writes edName.Text, so edName_TextChanged can tell those writes
    /// apart from user typing.
    /// </summary>
    private bool _settingNameFromCode;

    static AddNewFileForm()
    {
      imageRepository = new ImageRepository(new Size(32, 32));
      imageRepository.AddImageStrip(typeof(AddNewFileForm).Assembly.FullName,
        "Images.LargeImages.bmp",
        18,
        Color.Fuchsia);
    }

    /// <summary>
    /// Creates a standalone document with no project; returns true on OK even when CreateDocument
    /// yields null.
    /// </summary>
    internal static bool CreateDocument(Guid provider)
    {
      AddNewFileForm f = new AddNewFileForm(provider, null);
      if (f.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
      {

        // Создаем документ
        string docName = Path.GetFileName(f.edName.Text);
        string defaultView = Path.GetExtension(docName) == ".qry" ?
          ConfigRes.Design :
          ConfigRes.Text;
        IDocument doc = ServiceManager.Documents.CreateDocument(docName, provider, defaultView, true, null, null);
        if (doc != null)
        {
          // Activate below needs a window, so one is created if the document has none yet.
          if (doc.Window == null)
            ServiceManager.Windows.CreateDocumentWindow(doc);
          f.InitDocument(doc);
          doc.Window.Activate();
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// The full entered name is added under folderNode; a document is initialized only if one with
    /// that name is then open.
    /// </summary>
    internal static bool AddFileToProject(IProject project, INode folderNode)
    {
      AddNewFileForm f = new AddNewFileForm(project.Factory.Provider, project);
      if (f.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
      {
        project.AddFileItem(folderNode, f.edName.Text, true, true);
        IDocument doc = ServiceManager.Documents.FindDocument(f.edName.Text);
        if (doc != null)
          f.InitDocument(doc);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Cleared once the user edits the name, so later selections no longer overwrite what they
    /// typed.
    /// </summary>
    private bool _updateEdNameOnSelectItem = true;

    /// <summary>
    /// AddNewFileForm constructor.
    /// </summary>
    public AddNewFileForm()
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      InitResources();
      // Lets SizeableDialog persist state to the registry, which routes through
      // LoadRegistryAdditionalInfo and SaveRegistryAdditionalInfo.
      useRegistrySaving = true;

      tipNewItems.SetToolTip(btSmallIcons, SR.SmallIcons);
      tipNewItems.SetToolTip(btLargeIcons, SR.LargeIcons);
      // Images 0-3 belong to the four built-in items and image 4 is the fallback for templates
      // without usable icons. The small list is filled in the same order, so one image index is
      // valid in both views.
      ilLargeImages.Images.Add(imageRepository.GetImage(1800));
      ilLargeImages.Images.Add(imageRepository.GetImage(1801));
      ilLargeImages.Images.Add(imageRepository.GetImage(1802));
      ilLargeImages.Images.Add(imageRepository.GetImage(1803));
      ilLargeImages.Images.Add(imageRepository.GetImage(1804));

      ilSmallImages.Images.Add(ServiceManager.ImageRepository.GetImage(509));
      ilSmallImages.Images.Add(ServiceManager.ImageRepository.GetImage(508));
      ilSmallImages.Images.Add(ServiceManager.ImageRepository.GetImage(139));
      ilSmallImages.Images.Add(ServiceManager.ImageRepository.GetImage(140));
      ilSmallImages.Images.Add(ServiceManager.ImageRepository.GetImage(141));

      WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
      HelpKeyword = CommonHelpKeywords.AddNewFileForm;
    }

    /// <summary>
    /// AddNewFileForm constructor.
    /// </summary>
    /// <param name="provider">Guid провайдера,
    /// для которого создается документ.</param>
    public AddNewFileForm(Guid provider, IProject project) : this()
    {
      this.project = project;

      if (project != null)
      {
        Text = String.Format(SR.AddNewFileForm_TextProject, project.Name);
        btOK.Text = SR.AddButton;
      }
      else
      {
        Text = SR.NewFileForm_Text;
        btOK.Text = SR.CreateButton;
      }
      // A clone is made so that MakeTransparent changes this button's copy and not the repository
      // image.
      btSmallIcons.Image = (Image)ServiceManager
        .ImageRepository
        .GetImage(142)
        .Clone();
      ((Bitmap)btSmallIcons.Image).MakeTransparent(Color.Fuchsia);
      btLargeIcons.Image = (Image)ServiceManager
        .ImageRepository
        .GetImage(143)
        .Clone();
      ((Bitmap)btLargeIcons.Image).MakeTransparent(Color.Fuchsia);

      // Stays empty if the key or value is missing; FillTemplateList then adds only the built-in
      // items.
      string templatesPath = "";
      // The path is the providers root from Globals, then the provider GUID in braces format
      // ("B"), then \Folders\.
      RegistryKey key = Registry.LocalMachine.OpenSubKey(
        (string)ServiceManager.Globals[ConfigRes.ProvidersKey] + @"\" + provider.ToString("B") + @"\Folders\");
      if (key != null)
      {
        try
        {
          templatesPath = Convert.ToString(key.GetValue("NewItemTemplates", templatesPath));
        }
        finally
        {
          key.Close();
        }
      }
      FillTemplateList(templatesPath);
    }

    /// <summary>
    /// Освобождение ресурсов.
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

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad (e);

      // Assigning LargeIcon first makes the following SmallIcon assignment a real change of view.
      if (btSmallIcons.Pushed)
      {
        lvNewItems.View = View.LargeIcon;
        lvNewItems.View = View.SmallIcon;
      }
      // Item 0 exists because FillTemplateList always adds the built-in items first. Selecting it
      // raises SelectedIndexChanged, which fills the extension, the description and the default
      // name.
      lvNewItems.Items[0].Focused = true;
      lvNewItems.Items[0].Selected = true;
    }

    protected override void LoadRegistryAdditionalInfo(RegistryKey key)
    {
      // A stored true switches to small icons; a missing value falls back to the current Pushed
      // state, so large icons remain the default.
      if (key != null && Convert.ToBoolean(key.GetValue("SmallIcons", btSmallIcons.Pushed)))
        btSmallIconsClick(btSmallIcons, EventArgs.Empty);
    }

    protected override void SaveRegistryAdditionalInfo(RegistryKey key)
    {
      if (key == null)
        return;

      key.SetValue("SmallIcons", btSmallIcons.Pushed);
    }

    private void FillTemplateList(string path)
    {
      // The built-in items must keep indices 0-3, because the selection handler and GetDefFileName
      // map index 1 to .qry, 2 to .txt, 3 to .xml and any other index to .sql. Their Tag holds a
      // description string, while template items hold an ICodeTemplate.
      ListViewItem item = lvNewItems.Items.Add(SR.NewSqlEditorCmdText.Replace("&", ""), 0);
      item.Tag = SR.NewSqlEditorCmdToolTip;

      item = lvNewItems.Items.Add(SR.NewQueryBuilderCmdText.Replace("&", ""), 1);
      item.Tag = SR.NewQueryBuilderCmdToolTip;

      item = lvNewItems.Items.Add(SR.NewTextFileCmdText, 2);
      item.Tag = SR.NewTextFileCmdToolTip;

      item = lvNewItems.Items.Add(SR.NewXmlFileCmdText, 3);
      item.Tag = SR.NewXmlFileCmdToolTip;

      if (path == "" || !Directory.Exists(path))
        return;

      ICodeTemplateManager mgr = (ICodeTemplateManager)ServiceManager.GetService(typeof(ICodeTemplateManager).GUID);
      // The pattern can also match directories, which the File.Exists check below skips.
      string[] files = Directory.GetFileSystemEntries(path, "*.snippet");
      foreach (string file in files)
      {
        if (File.Exists(file))
        {
          ICodeTemplate t = mgr.CreateTemplate(file);
          t.Load(true);
          int imageIndex = -1;
          // A template's own icons are used only if both indices are set and both images load.
          // Both images are appended together so the new last index is valid in both lists; for
          // example, the first such template gets index 5.
          if (t.SmallIconIndex != -1 && t.LargeIconIndex != -1)
          {
            Image largeImage = null;
            Image smallImage = null;
            try
            {
              largeImage = ServiceManager.ImageRepository.GetImage(t.LargeIconIndex);
            }
            catch (Exception ex)
            {
              Tracer.WriteException(ex);
            }
            if (largeImage != null)
            {
              try
              {
                smallImage = ServiceManager.ImageRepository.GetImage(t.SmallIconIndex);
              }
              catch (Exception ex)
              {
                Tracer.WriteException(ex);
              }

              if (smallImage != null)
              {
                ilLargeImages.Images.Add(largeImage);
                ilSmallImages.Images.Add(smallImage);
                imageIndex = ilLargeImages.Images.Count - 1;          
              }
            }
          }

          if (imageIndex == -1)
            imageIndex = 4;
          item = lvNewItems.Items.Add(t.Title, imageIndex);
          item.Tag = t;
        }
      }
    }

    private void InitDocument(IDocument doc)
    {
      // Assumes the document has a Text view whose control implements ITextEditor.
      ITextEditor textDocView = doc.Views[ConfigRes.Text].Control as ITextEditor;
      if (template != null)
      {
        textDocView.InsertCodeSnippet(template);
      }
      else if (extension == ".xml")
        textDocView.Text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
    }

    private string GetDefFileName(ListViewItem item, string extension)
    {
      string name;
      if (item.Tag is ICodeTemplate)
      {
        name = (item.Tag as ICodeTemplate).Title;
        // Removes the first " Script" (7 characters) from the title, so "Create Table Script"
        // becomes "Create Table".
        int i = name.IndexOf(" Script", 0);
        if (i > -1)
          name = name.Remove(i, 7);
      }
      else if (item.Index == 1)
        name = GlossaryRes.Query;
      else if (item.Index == 2)
        name = SR.TextFile;
      else if (item.Index == 3)
        name = SR.XmlFile;
      else
        name = GlossaryRes.Sql;
      return DocumentUtils.GetDefaultFileName(project, name, extension);
    }

    private void UpdateControls()
    {
      // OK stays disabled while the name box is empty.
      btOK.Enabled = edName.Text != "";
    }

    private string GetItemDescription(ListViewItem item)
    {
      // Built-in items carry a plain string in Tag, so the cast yields null for them.
      ICodeTemplate t = item.Tag as ICodeTemplate;
      if (t == null)
        return (string)item.Tag;
      return t.Description;
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.lbTemplates = new System.Windows.Forms.Label();
      this.btOK = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.btHelp = new System.Windows.Forms.Button();
      this.lvNewItems = new System.Windows.Forms.ListView();
      this.ilLargeImages = new System.Windows.Forms.ImageList(this.components);
      this.ilSmallImages = new System.Windows.Forms.ImageList(this.components);
      this.edDescription = new System.Windows.Forms.TextBox();
      this.lbFileType = new System.Windows.Forms.Label();
      this.edName = new System.Windows.Forms.TextBox();
      this.btSmallIcons = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
      this.btLargeIcons = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
      this.tipNewItems = new System.Windows.Forms.ToolTip();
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
      // btOK
      // 
      this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btOK.Location = new System.Drawing.Point(248, 330);
      this.btOK.Name = "btAdd";
      this.btOK.Size = new System.Drawing.Size(75, 25);
      this.btOK.TabIndex = 5;
      this.btOK.Click += new System.EventHandler(this.btOKClick);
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
      this.lvNewItems.LargeImageList = this.ilLargeImages;
      this.lvNewItems.Location = new System.Drawing.Point(11, 35);
      this.lvNewItems.MultiSelect = false;
      this.lvNewItems.Name = "lvNewItems";
      this.lvNewItems.Size = new System.Drawing.Size(472, 225);
      this.lvNewItems.SmallImageList = this.ilSmallImages;
      this.lvNewItems.TabIndex = 1;
      this.lvNewItems.DoubleClick += new System.EventHandler(this.lvNewItems_DoubleClick);
      this.lvNewItems.SelectedIndexChanged += new System.EventHandler(this.lvNewItems_SelectedIndexChanged);
      this.lvNewItems.MouseMove += new MouseEventHandler(lvNewItems_MouseMove);
      // 
      // ilLargeImages
      // 
      this.ilLargeImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.ilLargeImages.ImageSize = new System.Drawing.Size(32, 32);
      this.ilLargeImages.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // ilSmallImages
      // 
      this.ilSmallImages.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.ilSmallImages.ImageSize = new System.Drawing.Size(16, 16);
      this.ilSmallImages.TransparentColor = System.Drawing.Color.Transparent;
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
      // lbFileType
      // 
      this.lbFileType.AutoSize = true;
      this.lbFileType.Location = new System.Drawing.Point(8, 304);
      this.lbFileType.Name = "lbName";
      this.lbFileType.Size = new System.Drawing.Size(33, 17);
      this.lbFileType.TabIndex = 3;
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
      this.btSmallIcons.ButtonStyle = Crownwood.DotNetMagic.Common.ButtonStyle.PushButton;
      this.btSmallIcons.Location = new System.Drawing.Point(458, 8);
      this.btSmallIcons.Name = "btSmallIcons";
      this.btSmallIcons.Size = new System.Drawing.Size(24, 23);
      this.btSmallIcons.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
      this.btSmallIcons.TabIndex = 8;
      this.btSmallIcons.Click += new System.EventHandler(this.btSmallIconsClick);
      // 
      // btLargeIcons
      // 
      this.btLargeIcons.BackColor = System.Drawing.SystemColors.Control;
      this.btLargeIcons.ButtonStyle = Crownwood.DotNetMagic.Common.ButtonStyle.PushButton;
      this.btLargeIcons.Location = new System.Drawing.Point(431, 8);
      this.btLargeIcons.Name = "btLargeIcons";
      this.btLargeIcons.Pushed = true;
      this.btLargeIcons.Size = new System.Drawing.Size(24, 23);
      this.btLargeIcons.Style = Crownwood.DotNetMagic.Common.VisualStyle.IDE;
      this.btLargeIcons.TabIndex = 7;
      this.btLargeIcons.Click += new System.EventHandler(this.btSmallIconsClick);
      // 
      // AddNewFileForm
      // 
      this.AcceptButton = this.btOK;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(495, 362);
      this.Controls.Add(this.btSmallIcons);
      this.Controls.Add(this.edName);
      this.Controls.Add(this.edDescription);
      this.Controls.Add(this.lbFileType);
      this.Controls.Add(this.lvNewItems);
      this.Controls.Add(this.lbTemplates);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btHelp);
      this.Controls.Add(this.btOK);
      this.Controls.Add(this.btLargeIcons);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "AddNewFileForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.ResumeLayout(false);

    }
    #endregion

    #region Init Resources
    private void InitResources()
    {
      btHelp.Text = ProjectManagerRes.AddNewFileForm_btHelpText;
      lbTemplates.Text = ProjectManagerRes.AddNewFileForm_lbTemplatesText;
      btCancel.Text = ProjectManagerRes.AddNewFileForm_btCancelText;
      lbFileType.Text = ProjectManagerRes.AddNewFileForm_lbNameText;
    }

    #endregion

    #region Event handlers

    private void btSmallIconsClick(object sender, EventArgs e)
    {
      // Both icon buttons share this handler and the sender decides the mode, which keeps exactly
      // one button pushed.
      btSmallIcons.Pushed = (sender == btSmallIcons);
      btLargeIcons.Pushed = !btSmallIcons.Pushed;
      lvNewItems.View = btSmallIcons.Pushed ? View.SmallIcon : View.LargeIcon;
    }

    private void lvNewItems_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Uses the focused item. When nothing is focused the name box is disabled, and extension and
      // template keep their previous values.
      edName.Enabled = lvNewItems.FocusedItem != null;
      if (edName.Enabled)
      {
        switch (lvNewItems.FocusedItem.Index)
        {
          case 1:
            extension = ".qry";
            break;
          case 2:
            extension = ".txt";
            break;
          case 3:
            extension = ".xml";
            break;
          default:
            extension = ".sql";
            break;
        }

        template = lvNewItems.FocusedItem.Tag as ICodeTemplate;

        edDescription.Text = GetItemDescription(lvNewItems.FocusedItem);

        // The flag is set around the write so the handler does not mistake it for user input.
        if (_updateEdNameOnSelectItem)
        {
          _settingNameFromCode = true;
          edName.Text = GetDefFileName(lvNewItems.FocusedItem, extension);
          _settingNameFromCode = false;
        }
      }
      UpdateControls();
    }

    private void btOKClick(object sender, EventArgs e)
    {
      string name = string.Empty;
      try
      {
        // Replaces or appends the extension of the selected kind, so "Report.txt" with .sql
        // becomes "Report.sql"; a name that is not a valid path fails here and is rethrown as
        // DbToolsException.
        name = Path.ChangeExtension(edName.Text, extension);
      }
      catch (Exception ex)
      {
        throw new DbToolsException(ex.Message, ex);
      }
      edName.Text = name;
      if (ServiceManager.Documents.FindDocument(name) != null)
      {
        ServiceManager.Messages.ShowWarning(this, SR.DocumentNameUsed, name);
        // btOK has no DialogResult of its own, so None keeps the dialog open and only the else
        // branch closes it with OK.
        DialogResult = DialogResult.None;
      }
      else if (project != null && project.GetFileByMoniker(name, false) != null)
      {
        ServiceManager.Messages.ShowWarning(this,
          String.Format(SR.FileItemAlreadyExists, name, project.Name));
        DialogResult = DialogResult.None;
      }
      else
        DialogResult = DialogResult.OK;
    }

    private void edName_TextChanged(object sender, EventArgs e)
    {
      if (!_settingNameFromCode)
      {
        // After the first user edit, selecting another item leaves the typed name unchanged.
        _updateEdNameOnSelectItem = false;
        UpdateControls();
      }
    }

    private void lvNewItems_MouseMove(object sender, MouseEventArgs e)
    {
      ListViewItem item = lvNewItems.GetItemAt(e.X, e.Y);
      if (item != null)
      {
        string strTooltip = GetItemDescription(item);
        // The tooltip is reset only when its text changes, not on every mouse move over the same
        // item.
        if (strTooltip != tipNewItems.GetToolTip(lvNewItems))
        {
          tipNewItems.SetToolTip(lvNewItems, strTooltip);
        }
      }
      else
      {
        tipNewItems.SetToolTip(lvNewItems, "");
      }
    }

    /// <summary>
    /// A double-click runs the same validation as pressing OK.
    /// </summary>
    private void lvNewItems_DoubleClick(object sender, EventArgs e)
    {
      if (lvNewItems.FocusedItem != null)
      {
        btOK.PerformClick();
      }
    }

    private void btHelp_Click(object sender, EventArgs e)
    {
      ShowHelp();
    }
    #endregion
  }
}
