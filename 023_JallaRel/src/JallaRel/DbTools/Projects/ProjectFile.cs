using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.IntelliSense;

namespace JallaRel.DbTools.Projects
{
  /// <summary>
  /// Tree node for one file in a project; the icon is chosen from the extension, and the node drops
  /// itself from the project when its unsaved new document is closed.
  /// </summary>
  internal class ProjectFile : FileItem, IProjectItem
  {
    private ProjectNode parentProject;
    private int deleteOption;
    private bool excluding;
    private bool closing;

    public ProjectFile(string filePath, ProjectNode project) : 
              base(filePath, 134)
    {

      // Extensions are compared case-sensitively, so ".SQL" or any other extension keeps the
      // default icon passed to the base constructor.
      string ext = System.IO.Path.GetExtension(filePath);
      if (ext == ".sql")
        iconIndex = 509;
      else if (ext == ".qry")
        iconIndex = 508;
      else if (ext == ".txt")
        iconIndex = 139;
      else if (ext == ".xml")
        iconIndex = 140;
      
      parentProject = project;
      ParentHierarchy = project.ParentHierarchy;

      // The handler is attached for the life of the node and is never detached here, so every file
      // node ever created keeps receiving close events.
      ServiceManager.Documents.DocumentClosed += 
        new DocumentEventHandler(Documents_DocumentClosed);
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
      get { return "ProjectFile"; }
    }

    private bool deployable;

    public bool Deployable
    {
      get { return deployable; }
      set { deployable = value; }
    }

    #endregion

    #endregion
    private void excludeMenu_Click(object sender, EventArgs e)
    {
      Exclude();
    }

    public void Exclude()
    {
      // Set only for the duration of DeleteNode so ConfirmDeleteNode skips the prompt and chooses
      // option 0 (remove without deleting the file).
      excluding = true;
      try
      {
        ParentHierarchy.HierarchyWindow.DeleteNode(this);
      }
      finally
      {
        excluding = false;
      }
    }

    private void openMenu_Click(object sender, EventArgs e)
    {
      OnDoubleClick();
    }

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
        return false;
      }
    }

    [Browsable(false)]
    public override int IconIndex
    {
      get
      {
        // When the hierarchy has object info for this path, the icon follows the object type;
        // otherwise the extension-based icon is used.
#if SYNTAX_PARSER
        CodeCompletion cc = 
          ((ProjectHierarchy)ParentHierarchy).GetObjectInfos(Path);

        if (cc == null)
          return base.IconIndex;

        switch(cc.Type)
        {
          case 128L: return 2;
          case 256L: return 3;
          case 32L: return 4;
          case 2048L: return 10;
          case 1024L: return 11;
          case 70368744177664L: return 11;
          case 8L: return 1712;
          case 4096L: return 22;
          case 8388608L: return 31;
          case 8192L: return 21;
          case 32768L: return 17;
          case 65536L: return 16;
          case 131072L: return 16;
          case 262144L: return 16;
          case 4194304L: return 32;
          case 2097152L: return 9;
          case 512L: return 28;
          case 17592186044416L: return 29;
          case 140737488355328L: return 33;
          case 16777216L: return 34;
          case 268435456L: return 35;
         

          default: return base.IconIndex;
        }
#else
        return base.IconIndex;
#endif
      }
    }
    
    public override bool ConfirmDeleteNode()
    {
      // Option 0 is "remove from project", 1 is "delete file", 2 is cancel; excluded or missing
      // files go straight to option 0.
      if (excluding || !base.Exists)
        deleteOption = 0;
      else
        deleteOption = ServiceManager.Messages.ShowCustomMessage(
          null,
          String.Format(SR.ConfirmRemoveFileFromProject, 
              Name, parentProject.Name),
          Application.SafeTopLevelCaptionFormat,
          new string[] { 
            SR.RemoveButton, 
            SR.DeleteButton, 
            SR.CancelButton},
          0,
          2,
          MessageBoxIcon.Warning);
      
      // Only remove (0) and delete (1) confirm; cancel (2) and a dismissed dialog (-1) keep the
      // node.
      return deleteOption < 2 && deleteOption != -1 /*cancel button*/;
    }

    public override void GetContextMenuItems(IList menuItems)
    {
      ContextMenuItem excludeMenu = new ContextMenuItem(
        SR.ExcludeFromProject,
        new EventHandler(excludeMenu_Click));
      excludeMenu.Enabled = 
        !((ProjectHierarchy)ParentHierarchy).IsDeploying;
      
      menuItems.Add(excludeMenu);

      if (Exists)
        menuItems.Add(
          new ContextMenuItem(
            SR.Open, 
            new EventHandler(openMenu_Click)));
    }

    public override void OnDelete()
    {
      // Stops Documents_DocumentClosed from running Exclude while this method closes the document
      // itself.
      closing = true;
      try
      {
        IDocument document = ServiceManager.Documents.FindDocument(Path);
        if (document != null)
        {
          // Removing keeps the file on disk, so changes are saved first; deleting discards them, and
          // a refused close aborts before anything is removed.
          if (!ServiceManager.Documents.CloseDocument(
            document,
            deleteOption == 0 ?
              SaveChanges.Yes :
              SaveChanges.No))
          {
            // Thrown before the file is deleted or the node detached, so the tree and disk stay
            // unchanged.
            throw new OperationAbortedException();
          }          
        }

        if (deleteOption == 1)
        {
          try
          {
            File.Delete(Path);
          }
          catch(Exception e)
          {
            // Wraps any IO error so callers only need to handle DbToolsException.
            throw new DbToolsException(e.Message, e);
          }
        } 
       
        ((FolderItem)ParentNode).Remove(this);
        ParentNode = null;
      }
      finally
      {
        closing = false;
      }
    }

    public override bool OnDoubleClick()
    {
      if (Exists)
      {
        if (DocumentUtils.OpenFile(
          Path, 
          ((ProjectHierarchy)ParentHierarchy).Factory.Provider, 
          false,
          ParentHierarchy,
          this) == null)
          return false;
      }
      else
      {
        ServiceManager.Messages.ShowWarning(
          null, String.Format(SR.InvalidFileItem, Name));        
      }

      // Runs after a successful open or after the warning, so the node's status reflects the
      // current file state.
      ParentHierarchy.UpdateNodeStatus(this);

      return true;
    }
        
    [Browsable(false)]
    public override bool Exists
    {
      get
      {
        bool exists = base.Exists;
        // A new document that was never saved has no file on disk but still counts as existing
        // while its window is open.
        if (!exists)
        {
          // the file is still open, but it was not saved
          foreach(IDocument document in ServiceManager.Documents)
          {
            if(document.IsNew && document.Item == this)
            {
              return true;
            }
          }
        }

        return exists;
      }
    }
    #endregion

    private void Documents_DocumentClosed(object sender, DocumentEventArgs args)
    {
      // Closing a never-saved new document leaves nothing on disk, so the node is excluded; closes
      // started by OnDelete are ignored.
      if (!closing && 
        args.Document.Item == this && 
        args.Document.IsNew) 
      {
        Exclude();
      }
    }

    public object GetProperty(string propertyName)
    {
      throw new NotSupportedException();
    }
  }
}
