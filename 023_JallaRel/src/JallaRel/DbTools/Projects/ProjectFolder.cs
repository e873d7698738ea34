using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Projects
{
  /// <summary>
  /// Represents a project folder
  /// </summary>
  internal class ProjectFolder : FolderItem, IProjectItem
  {
    /// <summary>
    /// Node for a project folder; new subfolders are created as ProjectFolder so they keep the same
    /// project.
    /// </summary>
    protected ProjectNode project;
    
    /// <summary>
    /// Create a new instance of ProjectFolder
    /// </summary>
    /// <param name="folder">the folder</param>
    /// <param name="project">the project this node belongs to</param>
    public ProjectFolder(string folder, ProjectNode project) :
      base(folder, true)
    {
      this.project = project;   
    }

    #region Public properties
    #region IProject Members
    [Browsable(false)] 
    public IProject Project
    {
      get { return ParentHierarchy as IProject; }
    }

    [Browsable(false)] 
    public string Type
    {
      get { return "ProjectFolder"; }
    }

    public object GetProperty(string propertyName)
    {
      throw new NotSupportedException();
    }

    #endregion
    #endregion

    #region Public Methods
    public void AddFile(bool isNew)
    {
      // Without an existing folder there is nowhere to add files, so only the icon overlay is set.
      if (!Exists)
      {
        // the Filter property was not set properly (no document path)
        // just show the intended folder icon
        OverlayIndex = 215;
        return;
      }

      if (!isNew)
      {
        OpenFileDialog dlgOpen = new OpenFileDialog();
        dlgOpen.Filter = 
          SR.AnySqlFileFilter + "|" +
          SR.SqlFileFilter + "|" + 
          SR.QueryFileFilter + "|" +
          SR.TextFileFilter + "|" +
          SR.XmlFileFilter + "|" +
          GlossaryRes.AnyFileFilter;
        dlgOpen.FilterIndex = 1;
        dlgOpen.Multiselect = true;
        dlgOpen.RestoreDirectory = true;

        if (dlgOpen.ShowDialog(ServiceManager.MainWindow) == DialogResult.OK)
        {
          try
          {
            foreach(string fileName in dlgOpen.FileNames)
            {
              // Files already in the project are reported and skipped; the others in the selection
              // are still added.
              if (((ProjectHierarchy)ParentHierarchy).GetFileByMoniker(fileName, false) != null)
                ServiceManager.Messages.ShowWarning(
                  null, 
                  String.Format(SR.FileItemAlreadyExists, 
                  fileName, project.Name));
              else
                AddFileItem(fileName);
            }
          }
          catch(Exception e)
          {
            ServiceManager.Messages.ShowMessage(null, e.Message);
          }
        }
      }
      else
      {
        // new file: the shell asks for it in the Add New Item dialog, Visual Studio's project by its New File command
        if (((ProjectHierarchy) ParentHierarchy).VsProject == null)
        {
          AddNewFileForm.AddFileToProject((IProject) ParentHierarchy, this);
          return;
        }
#if PROVIDER_PARTS
        Guid sguid = 
          typeof(Microsoft.VisualStudio.VSConstants.VSStd97CmdID).GUID;

        ((Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget)
					((ProjectHierarchy) ParentHierarchy).VsProject).Exec(
         ref sguid,
         (uint)Microsoft.VisualStudio.VSConstants.VSStd97CmdID.NewFile, 0,
         IntPtr.Zero,
         IntPtr.Zero);
#endif
      }
    }

    #endregion
    #region Public Methods
    public ProjectFile AddFileItem(string fileName)
    {
      return AddFileItem(fileName, false, false);
    }
    
    public ProjectFile AddFileItem(string fileName, bool openDocument, bool isNew)
    {
      ProjectFile child = new ProjectFile(fileName, project);
      // The parent must be set before CreateDocument, which is given the child as the document
      // item.
      child.ParentNode = this;
      
      if(openDocument)
      {
        string desiredView = 
          System.IO.Path.GetExtension(fileName) == ".qry" ?
            ConfigRes.Design :
            ConfigRes.Text;
          
        IDocument document = ServiceManager.Documents.CreateDocument(
          child.Name, 
          ((ProjectHierarchy) ParentHierarchy).Factory.Provider, 
          desiredView,
          isNew,
          ParentHierarchy,
          child);
        
        // Marked modified so a newly created document prompts to be saved.
#if PROVIDER_PARTS
        document.Modified = true;
#endif

        if(document.Window == null)
          ServiceManager.Windows.CreateDocumentWindow(document);

        document.Window.Activate();
      }
      else
      {
        IDocument document = ServiceManager.Documents.FindDocument(fileName);
        // A document that is already open for this path is linked to the new node so close and
        // exists checks find it.
        if(document != null)
          document.Item = child;
      }

      ((HierarchyBase)ParentHierarchy).AddObject(child);
      return child;
    }

    #endregion

    #region Base Class Member Overrides
    [Browsable(false)]
    public override bool CanDeleteNode
    {
      get
      {
        return base.CanDeleteNode && 
          !((ProjectHierarchy)ParentHierarchy).IsDeploying;
      }
    }

    [Browsable(false)]
    public override bool CanEditText
    {
      get
      {
        return base.CanEditText && !((ProjectHierarchy)ParentHierarchy).IsDeploying;
      }
    }

    public override bool ConfirmDeleteNode()
    {
      return ServiceManager.Messages.AskQuestionFormatted(
        null, 
        SR.ConfirmRemoveFolderFromProject,
        Name, 
        project.Name);
    }

    public override void GetContextMenuItems(IList menuItems)
    {
      base.GetContextMenuItems(menuItems);
      menuItems.Add(new ContextMenuItem(
        SR.AddExFile,
        ServiceManager.ImageRepository.GetImage(100), 
        false,
        new EventHandler(addExFileMenu_Click)));
      
      menuItems.Add(new ContextMenuItem(
        SR.AddNewFile,
        ServiceManager.ImageRepository.GetImage(135),
        false, 
        new EventHandler(addNewFileMenu_Click)));
    }

    private void addNewFileMenu_Click(object sender, EventArgs e)
    {
      AddFile(true);
    }

    private void addExFileMenu_Click(object sender, EventArgs e)
    {
      AddFile(false);
    }

    #endregion

    protected override FolderItem CreateChild (string path)
    {
      return new ProjectFolder(path, project);
    }

  }
}
