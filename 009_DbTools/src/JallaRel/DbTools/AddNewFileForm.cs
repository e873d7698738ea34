/*
 * A modal dialog where the user picks a kind of new file and enters its name, then the file is
 * created and given starting text. The choices are SQL, query, text, XML, or a snippet template
 * found in a folder named in the registry. The static ManageNewFile methods build and show the
 * form. On OK they either create a standalone document or add the file to a project, then call
 * PerformAction to insert the chosen snippet or an XML declaration. Changing the selection sets
 * the extension and snippet and proposes a name until the user types one. The Add button forces
 * the extension and rejects names already in use.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Crownwood.DotNetMagic.Common;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools
{
  internal class AddNewFileForm : SizeableDialog
  {
    /// <summary>
    /// FillTemplates always adds the four built-in items first and in this order, so these
    /// constants are both list positions and image indexes into ilList and ilSmallList. The
    /// constructor fills both image lists in the same order. UndefinedItemIndex is the fallback
    /// image for snippets whose icons cannot be loaded.
    /// </summary>
    private const int SqlItemIndex = 0;
    private const int QueryItemIndex = 1;
    private const int TextItemIndex = 2;
    private const int XmlItemIndex = 3;
    private const int UndefinedItemIndex = 4;

    /// <summary>
    /// Loads the large image strip once for all instances; the instance constructor reads its large
    /// icons from this shared repository.
    /// </summary>
    static AddNewFileForm()
    {
      fImageRepository = new ImageRepository(new Size(32, 32));
      fImageRepository.AddImageStrip(typeof(AddNewFileForm).Assembly.FullName,
        "Images.LargeImages.bmp", 18, Color.Fuchsia);
    }

    private Button btAdd;
    private Button btCancel;
    private Button btHelp;
    private Label lbTemplates;
    private Crownwood.DotNetMagic.Controls.ButtonWithStyle btLargeIcons;
    private ListView lvNewItems;
    private Label lbName;
    private TextBox edName;
    private Crownwood.DotNetMagic.Controls.ButtonWithStyle btSmallIcons;
    private TextBox edDescription;
    private ImageList ilList;
    private ImageList ilSmallList;
    private IContainer components;
    private static IImageRepository fImageRepository;
    private IProject fProject;
    private string fFileExt;
    private ICodeTemplate fCodeSnippet;
    private ToolTip ttHint;
    /// <summary>
    /// Stays true until the user edits the name; fSkipEvents marks the edits the code makes itself
    /// so they do not clear it.
    /// </summary>
    private bool fCanDefaultName = true;
    private bool fSkipEvents;

    /// <summary>
    /// Standalone variant: the document is created outside any project. It returns true whenever
    /// the dialog ends with OK, even if no document could be created.
    /// </summary>
    internal static bool ManageNewFile(Guid provider)
    {
      AddNewFileForm form = new AddNewFileForm(provider, null);
      if (form.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
      {
        string fileName = Path.GetFileName(form.edName.Text);
        // For example "Query1.qry" opens in the Design view, while "Script1.sql" opens in the Text
        // view.
        string viewName = (Path.GetExtension(fileName) == ".qry") ? ConfigRes.Design : ConfigRes.Text;
        IDocument document = ServiceManager.Documents.CreateDocument(fileName, provider, viewName, true, (IHierarchy)null, (INode)null);
        if (document != null)
        {
          // A window must exist before PerformAction fills the text view and before the window is
          // activated.
          if (document.Window == null)
            ServiceManager.Windows.CreateDocumentWindow(document);
          form.PerformAction(document);
          ((IWindow)document.Window).Activate();
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Project variant: the file is first added under the node, then looked up by name.
    /// PerformAction runs only if that lookup finds an open document.
    /// </summary>
    internal static bool ManageNewFile(IProject project, INode node)
    {
      AddNewFileForm form = new AddNewFileForm(project.Factory.Provider, project);
      if (form.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
      {
        project.AddFileItem(node, form.edName.Text, true, true);
        IDocument document = ServiceManager.Documents.FindDocument(form.edName.Text);
        if (document != null)
          form.PerformAction(document);
        return true;
      }
      return false;
    }

    public AddNewFileForm()
    {
      //
      // The Windows Forms Designer requires this call.
      //
      InitializeComponent();

      InitializeStrings();
      useRegistrySaving = true;

      ttHint.SetToolTip(btSmallIcons, SR.SmallIcons);
      ttHint.SetToolTip(btLargeIcons, SR.LargeIcons);
      // The order here must match the index constants above, because each list item uses its
      // constant as its image index.
      ilList.Images.Add(fImageRepository.GetImage(1800));
      ilList.Images.Add(fImageRepository.GetImage(1801));
      ilList.Images.Add(fImageRepository.GetImage(1802));
      ilList.Images.Add(fImageRepository.GetImage(1803));
      ilList.Images.Add(fImageRepository.GetImage(1804));

      ilSmallList.Images.Add(ServiceManager.ImageRepository.GetImage(509));
      ilSmallList.Images.Add(ServiceManager.ImageRepository.GetImage(508));
      ilSmallList.Images.Add(ServiceManager.ImageRepository.GetImage(139));
      ilSmallList.Images.Add(ServiceManager.ImageRepository.GetImage(140));
      ilSmallList.Images.Add(ServiceManager.ImageRepository.GetImage(141));

      WinUtils.SetDevExpressControlsStyle(this, ServiceManager.Windows.Style);
      HelpKeyword = CommonHelpKeywords.AddNewFileForm;
    }

    /// <summary>
    /// Sets up the title and button text for project or standalone use. It then reads the snippet
    /// folder from the provider's registry key, with the provider GUID written in braces. A missing
    /// key or value leaves the folder empty, so only the built-in items appear.
    /// </summary>
    public AddNewFileForm(Guid provider, IProject project)
      : this()
    {
      fProject = project;
      if (project != null)
      {
        Text = String.Format(SR.AddNewFileForm_TextProject, project.Name);
        btAdd.Text = SR.AddButton;
      }
      else
      {
        Text = SR.NewFileForm_Text;
        btAdd.Text = SR.CreateButton;
      }

      // The repository image is cloned so that MakeTransparent changes a private copy for this
      // button.
      btSmallIcons.Image = (Image)ServiceManager.ImageRepository.GetImage(142).Clone();
      ((Bitmap)btSmallIcons.Image).MakeTransparent(Color.Fuchsia);
      btLargeIcons.Image = (Image)ServiceManager.ImageRepository.GetImage(143).Clone();
      ((Bitmap)btLargeIcons.Image).MakeTransparent(Color.Fuchsia);

      string templates = "";
      Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
        (string)ServiceManager.Globals[ConfigRes.ProvidersKey] + "\\" + provider.ToString("B") +
        "\\Folders\\");
      if (key != null)
      {
        try
        {
          templates = Convert.ToString(key.GetValue("NewItemTemplates", templates));
        }
        finally
        {
          // Closing in finally releases the key even if reading the value throws.
          key.Close();
        }
      }
      FillTemplates(templates);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.lbTemplates = new System.Windows.Forms.Label();
      this.btAdd = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.btHelp = new System.Windows.Forms.Button();
      this.lvNewItems = new System.Windows.Forms.ListView();
      this.ilList = new System.Windows.Forms.ImageList(this.components);
      this.ilSmallList= new System.Windows.Forms.ImageList(this.components);
      this.edDescription = new System.Windows.Forms.TextBox();
      this.lbName = new System.Windows.Forms.Label();
      this.edName = new System.Windows.Forms.TextBox();
      this.btSmallIcons = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
      this.btLargeIcons = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
      this.ttHint= new System.Windows.Forms.ToolTip();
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
      this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
      // 
      // btCancel
      // 
      this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btCancel.Location = new System.Drawing.Point(328, 330);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 25);
      this.btCancel.TabIndex = 6;
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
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
      this.lvNewItems.LargeImageList = this.ilList;
      this.lvNewItems.Location = new System.Drawing.Point(11, 35);
      this.lvNewItems.MultiSelect = false;
      this.lvNewItems.Name = "lvNewItems";
      this.lvNewItems.Size = new System.Drawing.Size(472, 225);
      this.lvNewItems.SmallImageList = this.ilSmallList;
      this.lvNewItems.TabIndex = 1;
      this.lvNewItems.SelectedIndexChanged += new System.EventHandler(this.lvNewItems_SelectedIndexChanged);
      this.lvNewItems.DoubleClick += new System.EventHandler(this.lvNewItems_DoubleClick);
      this.lvNewItems.MouseMove += new MouseEventHandler(this.lvNewItems_MouseMove);
      // 
      // ilList
      // 
      this.ilList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.ilList.ImageSize = new System.Drawing.Size(32, 32);
      this.ilList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // ilSmallList
      // 
      this.ilSmallList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this.ilSmallList.ImageSize = new System.Drawing.Size(16, 16);
      this.ilSmallList.TransparentColor = System.Drawing.Color.Transparent;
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
      this.btSmallIcons.ButtonStyle = Crownwood.DotNetMagic.Common.ButtonStyle.Standalone;
      this.btSmallIcons.Location = new System.Drawing.Point(458, 8);
      this.btSmallIcons.Name = "btSmallIcons";
      this.btSmallIcons.Size = new System.Drawing.Size(24, 23);
      this.btSmallIcons.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
      this.btSmallIcons.TabIndex = 8;
      this.btSmallIcons.Click += new System.EventHandler(this.btViewMode_Click);
      // 
      // btLargeIcons
      // 
      this.btLargeIcons.BackColor = System.Drawing.SystemColors.Control;
      this.btLargeIcons.ButtonStyle = Crownwood.DotNetMagic.Common.ButtonStyle.Standalone;
      this.btLargeIcons.Location = new System.Drawing.Point(431, 8);
      this.btLargeIcons.Name = "btLargeIcons";
      this.btLargeIcons.Pushed = true;
      this.btLargeIcons.Size = new System.Drawing.Size(24, 23);
      this.btLargeIcons.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
      this.btLargeIcons.TabIndex = 7;
      this.btLargeIcons.Click += new System.EventHandler(this.btViewMode_Click);
      // 
      // AddNewFileForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.CancelButton = this.btCancel;
      this.AcceptButton = this.btAdd;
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
    #endregion

    private void InitializeStrings()
    {
      btHelp.Text = ProjectManagerRes.AddNewFileForm_btHelpText;
      lbTemplates.Text = ProjectManagerRes.AddNewFileForm_lbTemplatesText;
      btCancel.Text = ProjectManagerRes.AddNewFileForm_btCancelText;
      lbName.Text = ProjectManagerRes.AddNewFileForm_lbNameText;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (btSmallIcons.Pushed)
      {
        lvNewItems.View = View.LargeIcon;
        lvNewItems.View = View.SmallIcon;
      }
      // The list always has at least the four built-in items, so item 0 exists. Selecting it fires
      // SelectedIndexChanged, which sets the extension, description and default name.
      lvNewItems.Items[0].Focused = true;
      lvNewItems.Items[0].Selected = true;
    }

    protected override void LoadRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
    {
      // The stored flag defaults to the current button state. When it is true, the click handler
      // is reused so that both buttons and the list view change together.
      if (key != null)
        if (Convert.ToBoolean(key.GetValue("SmallIcons", btSmallIcons.Pushed)))
          btViewMode_Click(btSmallIcons, EventArgs.Empty);
    }

    protected override void SaveRegistryAdditionalInfo(Microsoft.Win32.RegistryKey key)
    {
      if (key == null)
        return;
      key.SetValue("SmallIcons", btSmallIcons.Pushed);
    }

    /// <summary>
    /// Built-in items store their description string in Tag, and snippet items store the template
    /// itself. Ampersands are removed so menu accelerator markers do not show in the list. A
    /// snippet gets its own image index only if both its icons load. For example, the first such
    /// snippet gets index 5, after the five images the constructor added; any other snippet uses
    /// UndefinedItemIndex.
    /// </summary>
    private void FillTemplates(string templates)
    {
      ListViewItem item = lvNewItems.Items.Add(
        SR.NewSqlEditorCmdText.Replace("&" , ""), SqlItemIndex);
      item.Tag = SR.NewSqlEditorCmdToolTip;
      item = lvNewItems.Items.Add(
        SR.NewQueryBuilderCmdText.Replace("&" , ""), QueryItemIndex);
      item.Tag = SR.NewQueryBuilderCmdToolTip;
      item = lvNewItems.Items.Add(SR.NewTextFileCmdText, TextItemIndex);
      item.Tag = SR.NewTextFileCmdToolTip;
      item = lvNewItems.Items.Add(SR.NewXmlFileCmdText, XmlItemIndex);
      item.Tag = SR.NewXmlFileCmdToolTip;
      // An empty or missing folder leaves only the four built-in items.
      if (templates == "" || !Directory.Exists(templates))
        return;
      ICodeTemplateManager codeTemplateMan = (ICodeTemplateManager)ServiceManager.GetService(typeof(ICodeTemplateManager).GUID);
      foreach (string fileName in Directory.GetFileSystemEntries(templates, "*.snippet"))
      {
        // GetFileSystemEntries can also return directories that match the pattern, and these are
        // skipped.
        if (File.Exists(fileName))
        {
          ICodeTemplate codeSnippet = codeTemplateMan.CreateTemplate(fileName);
          codeSnippet.Load(true);
          int imageIndex = -1;
          if (codeSnippet.SmallIconIndex != -1 && codeSnippet.LargeIconIndex != -1)
          {
            Image image = null, smallImage = null;
            try
            {
              image = ServiceManager.ImageRepository.GetImage(codeSnippet.LargeIconIndex);
            }
            catch (Exception e)
            {
              Tracer.WriteException(e);
            }
            if (image != null)
            {
              try
              {
                smallImage = ServiceManager.ImageRepository.GetImage(codeSnippet.SmallIconIndex);
              }
              catch (Exception e)
              {
                Tracer.WriteException(e);
              }
              if (smallImage != null)
              {
                // Both lists grow together, so the large-list count also gives the matching
                // small-image index.
                ilList.Images.Add(image);
                ilSmallList.Images.Add(smallImage);
                imageIndex = ilList.Images.Count - 1;
              }
            }
          }
          if (imageIndex == -1)
            imageIndex = UndefinedItemIndex;
          item = lvNewItems.Items.Add(codeSnippet.Title, imageIndex);
          item.Tag = codeSnippet;
        }
      }
    }

    /// <summary>
    /// A selected snippet takes precedence over the XML declaration. Text and SQL files without a
    /// snippet stay empty.
    /// </summary>
    private void PerformAction(IDocument document)
    {
      ITextEditor textEdit = document.Views[ConfigRes.Text].Control as ITextEditor;
      if (fCodeSnippet != null)
        textEdit.InsertCodeSnippet(fCodeSnippet);
      else if (fFileExt == ".xml")
        textEdit.Text = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
    }

    /// <summary>
    /// For a snippet, the first " Script" (7 characters) is removed from its title, so "Create
    /// Table Script" becomes "Create Table". Built-in items map by index, and the SQL item falls to
    /// the default case. The final name comes from DocumentUtils using the project and extension.
    /// </summary>
    private string GetDefaultName(ListViewItem item, string extension)
    {
      string prefName;
      if (item.Tag is ICodeTemplate)
      {
        prefName = (item.Tag as ICodeTemplate).Title;
        int pos = prefName.IndexOf(" Script", 0);
        if (pos > -1)
          prefName = prefName.Remove(pos, 7);
      }
      else
        switch (item.Index)
        {
          case QueryItemIndex:
            prefName = GlossaryRes.Query;
            break;
          case TextItemIndex:
            prefName = SR.TextFile;
            break;
          case XmlItemIndex:
            prefName = SR.XmlFile;
            break;
          default:
            prefName = GlossaryRes.Sql;
            break;
        }
      return DocumentUtils.GetDefaultFileName(fProject, prefName, extension);
    }

    private void UpdateActions()
    {
      // Add is enabled only when the name box is not empty.
      btAdd.Enabled = (edName.Text != "");
    }

    private string GetDescription(ListViewItem item)
    {
      ICodeTemplate template = item.Tag as ICodeTemplate;
      if (template == null)
        return (string)item.Tag;
      else
        return template.Description;
    }

    private void btViewMode_Click(object sender, EventArgs e)
    {
      // Both view buttons share this handler, and the sender decides which one stays pushed, so
      // exactly one is pushed.
      btSmallIcons.Pushed = (sender == btSmallIcons);
      btLargeIcons.Pushed = !btSmallIcons.Pushed;
      lvNewItems.View = btSmallIcons.Pushed ? View.SmallIcon : View.LargeIcon;
    }

    private void lvNewItems_SelectedIndexChanged(object sender, EventArgs e)
    {
      edName.Enabled = (lvNewItems.FocusedItem != null);
      if (edName.Enabled)
      {
        // Snippet items have index 4 or higher, so they fall to the default case and get ".sql".
        switch (lvNewItems.FocusedItem.Index)
        {
          case QueryItemIndex:
            fFileExt = ".qry";
            break;
          case TextItemIndex:
            fFileExt = ".txt";
            break;
          case XmlItemIndex:
            fFileExt = ".xml";
            break;
          default:
            fFileExt = ".sql";
            break;
        }
        fCodeSnippet = lvNewItems.FocusedItem.Tag as ICodeTemplate;
        edDescription.Text = GetDescription(lvNewItems.FocusedItem);
        if (fCanDefaultName)
        {
          // The flag stops edName_TextChanged from treating this assignment as a user edit and
          // turning off default naming.
          fSkipEvents = true;
          edName.Text = GetDefaultName(lvNewItems.FocusedItem, fFileExt);
          fSkipEvents = false;
        }
      }
      UpdateActions();
    }

    private void lvNewItems_MouseMove(object sender, MouseEventArgs e)
    {
      ListViewItem item = lvNewItems.GetItemAt(e.X, e.Y);
      if (item != null)
      {
        string text = GetDescription(item);
        // The tooltip is set again only when the text changes. Over empty space it is cleared.
        if (text != ttHint.GetToolTip(lvNewItems))
          ttHint.SetToolTip(lvNewItems, text);
      }
      else
        ttHint.SetToolTip(lvNewItems, "");
    }

    private void btAdd_Click(object sender, EventArgs e)
    {
      string oldName = ""; 
      try
      {
        // The chosen extension replaces any typed one, so "report.txt" with the SQL item selected
        // becomes "report.sql". Errors from an invalid path are rethrown as DbToolsException.
        oldName = Path.ChangeExtension(edName.Text, fFileExt);
      }
      catch (Exception E)
      {
        throw new DbToolsException(E.Message, E);
      }
      edName.Text = oldName;
      if (ServiceManager.Documents.FindDocument(oldName) != null)
      {
        ServiceManager.Messages.ShowWarning(this, SR.DocumentNameUsed, oldName);
        // DialogResult None keeps the dialog open so the user can pick another name; only the
        // final branch closes it with OK.
        DialogResult = DialogResult.None;
      }
      else if ((fProject != null) && (fProject.GetFileByMoniker(oldName, false) != null))
      {
        ServiceManager.Messages.ShowWarning(this, (String.Format(
          SR.FileItemAlreadyExists, oldName, fProject.Name)));
        DialogResult = DialogResult.None;
      }
      else
        DialogResult = DialogResult.OK;
    }

    private void edName_TextChanged(object sender, EventArgs e)
    {
      if (!fSkipEvents)
      {
        // Any edit by the user turns off default naming for the rest of this dialog, so later
        // selections keep the typed name.
        fCanDefaultName = false;
        UpdateActions();
      }
    }

    private void lvNewItems_DoubleClick(object sender, EventArgs e)
    {
      // A double-click on an item runs the same checks as the Add button.
      if (lvNewItems.FocusedItem != null)
        btAdd.PerformClick();
    }

    private void btHelp_Click(object sender, EventArgs e)
    {
      // The help topic comes from the HelpKeyword set in the constructor.
      ShowHelp();
    }
  }
}
