/*
 * Keeps at most one open project, the registered project factories keyed by provider Guid, and the
 * project tool window, and carries out the open, create, close and save operations of the project
 * service. Opening first closes the current project, which may prompt through SaveAll. It then
 * builds the project through a factory chosen by provider or file extension, stores it as the only
 * entry of projects, loads its options file and raises ProjectAdded. Saving writes modified
 * documents first and then the project file, with FileChange calls around the write so the save is
 * not reported back as an outside change. Breakpoints, watches, bookmarks and project-specific
 * options go to an XML file named after the project path plus ".user"; it is written after each
 * successful save and read when a project opens. Outside changes to the project file arrive in
 * FileChange_FileChanged, which lets the user reload, overwrite, save elsewhere or ignore.
 */
#region Using directives
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Text;
using System.Xml;
using System.Drawing.Design;
using VelneNo.Editor;
#endregion

namespace JallaRel.DbTools.Projects
{
  /// <summary>
  /// Constructing an instance creates the tool window and subscribes to FileChange notifications.
  /// </summary>
  internal class ProjectManager : IProjectService
  {
    #region IProject Service implementation

    /// <summary>
    /// Holds zero or one project. OpenProject replaces it with a one-element array, while
    /// CloseProject and a failed open reset it to empty; CurrentProject relies on the length being
    /// exactly 1.
    /// </summary>
    private IProject[] projects = new IProject[0];
    /// <summary>
    /// Maps each provider Guid to its IProjectFactory.
    /// </summary>
    private Hashtable projectFactories = new Hashtable(1);
    /// <summary>
    /// Full file name, not just the folder, of the last project picked in the Open dialog;
    /// GetDefaultPath(false) returns it as the dialog's initial directory.
    /// </summary>
    private string lastOpenFolder;
    private IToolWindow toolWindow;
    /// <summary>
    /// Paths whose change notification is being handled right now; it is created lazily on the
    /// first event.
    /// </summary>
    private Hashtable filesRecentlyChanged;

    public ProjectManager()
    {
      // The control itself comes from CreateNetControl through the callback.
      toolWindow = ServiceManager.Windows.CreateToolWindow(
        new ControlCreatorCallback(CreateNetControl),
        SR.ProjectManagerCaption,
        ServiceManager.ImageRepository.GetImage(136),
        ConfigRes.ProjectManagerWindowId);

      ServiceManager.FileChange.FileChanged += new FileSystemEventHandler(FileChange_FileChanged);
    }

    public IProject CurrentProject
    {
      get
      {
        // Null when no project is open; only empty or one-element arrays are ever assigned here.
        if (projects.Length != 1)
          return null;
        else
          return projects[0];
      }
    }

    public IProject[] Projects
    {
      get
      {
        // Returns the internal array itself, not a copy.
        return projects;
      }
    }

    public IWindow Window
    {
      get { return toolWindow; }
    }

    /// <summary>
    /// The match ignores case, so a factory with Extension ".ABC" supports ".abc".
    /// </summary>
    public bool IsProjectTypeSupported(string extension)
    {
      foreach (Guid guid in this.projectFactories.Keys)
      {
        if (string.Compare((projectFactories[guid] as IProjectFactory).Extension, extension, true) == 0)
          return true;
      }
      return false;
    }

    public void RegisterProjectFactory(IProjectFactory factory)
    {
      // Hashtable.Add throws ArgumentException if a factory for the same Provider is already
      // registered.
      projectFactories.Add(factory.Provider, factory);
    }

    public IProject CreateProject(Guid providerId)
    {
      // GetDefaultPath(true) skips lastOpenFolder. The private CreateProject then turns that base
      // folder into a NewProjectN path; the result is not added to Projects.
      return CreateProject(providerId, GetDefaultPath(true), true);
    }

    public bool SaveProject(IProject project, ProjectSaveMode saveMode)
    {
      // Empty means the private overload falls back to project.ProjectPath.
      string fullPath = "";
      // Display a dialog asking for a new project name if the project has to be created
      if (saveMode != ProjectSaveMode.None && project != null && project.IsNew)
      {
        // A new project has no file yet, so the user picks its path first; cancelling returns
        // before any document is written.
        if (!SaveNewProjectForm.Show(project, ref fullPath))
          return false;
        // A new project's path was never registered with FileChange (DoProjectAdded skips new
        // projects), so SaveAs is lowered to None. The save then ignores the path instead of
        // removing it, and IsNew still forces the project file to be written.
        if (saveMode == ProjectSaveMode.SaveAs)
          saveMode = ProjectSaveMode.None;
      }
      // Prepare a list for all the documents we are going to save
      ArrayList documents = new ArrayList();
      // Only modified documents of this project that have an Item are saved; other open documents
      // are left alone.
      foreach (IDocument document in ServiceManager.Documents)
      {
        if (document.Modified && document.Hierarchy == project && document.Item != null)
          documents.Add(document);
      }
      // Options are written only after the documents and project file saved without error.
      if (SaveProject(project, saveMode, false, fullPath, documents))
      {
        SaveProjectOptions(project);
        return true;
      }
      return false;
    }
    /// <summary>
    /// With a null project nothing is saved and true is returned. When projectOnly is true, the
    /// documents are saved but the project file is not.
    /// </summary>
    private bool SaveProject(IProject project, ProjectSaveMode saveMode, bool projectOnly, string fullPath, IList documents)
    {
      bool result = true;
      if (project != null)
      {
        // Empty fullPath means the project is saved where it already is.
        if (fullPath == "")
          fullPath = project.ProjectPath;
        // first save all documents
        if (!SaveDocuments(documents, Path.GetDirectoryName(fullPath)))
        {
          return false;
        }
        // then save project file (if necessary)
        if (!projectOnly && (project.Modified || saveMode == ProjectSaveMode.SaveAs || project.IsNew))
        {
          // To avoid updating FileSystemWatcher on every file save operation FileChange.IgnoreFile method is used.
          project.ProjectPath = fullPath;
          // In SaveAs mode the path is removed from FileChange and added back after the write.
          // Otherwise it is ignored for the write and un-ignored afterwards, so the project's own
          // write does not reach FileChange_FileChanged.
          if (saveMode == ProjectSaveMode.SaveAs)
            ServiceManager.FileChange.RemoveFile(project.ProjectPath);
          else
            ServiceManager.FileChange.IgnoreFile(project.ProjectPath, true);

          // Captured before OnSave so the step after the write matches the state before it.
          bool newFile = saveMode == ProjectSaveMode.SaveAs || project.IsNew;
          result = project.OnSave(saveMode);

          // The watch is restored even when OnSave returned false.
          if (newFile)
            ServiceManager.FileChange.AddFile(project.ProjectPath);
          else
            ServiceManager.FileChange.IgnoreFile(project.ProjectPath, false);

          if (result)
            OnProjectSaved(project);
        }
      }
      // True also when the project file needed no write.
      return result;
    }

    // Is called when a project removed from project manager
    public event EventHandler ProjectRemoved;
    /// <summary>
    /// Stops watching the project file before ProjectRemoved is raised with the project as sender.
    /// </summary>
    private void DoProjectRemoved(IProject project)
    {
      ServiceManager.FileChange.RemoveFile(project.ProjectPath);
      if (ProjectRemoved != null)
        ProjectRemoved(project, EventArgs.Empty);
    }

    // Is called when a fresh new project is added to project manager
    public event EventHandler ProjectAdded;
    private void DoProjectAdded(IProject project)
    {
      // A new project has no file on disk yet, so only existing project files are watched.
      if (!project.IsNew)
        ServiceManager.FileChange.AddFile(project.ProjectPath);
      if (this.ProjectAdded != null)
        this.ProjectAdded(project, EventArgs.Empty);
    }

    public event EventHandler ProjectSaved;
    private void OnProjectSaved(IProject project)
    {
      if (ProjectSaved != null)
        ProjectSaved(project, EventArgs.Empty);
    }

    public void OpenProject(string projectPath)
    {
      // The project is created from projectPath by a factory matched on its extension.
      OpenProject(null, projectPath, false);
    }

    public void OpenProject(IProject project)
    {
      OpenProject(project, null, false);
    }

    /// <summary>
    /// With isNew true there is no dialog: the default folder becomes the base for a NewProjectN
    /// path. With false, an Open dialog picks an existing project file.
    /// </summary>
    public void OpenProject(bool isNew)
    {
      // Opening default path for database projects
      string path = GetDefaultPath(isNew);
      if (!isNew)
      {
        OpenFileDialog dlg = new OpenFileDialog();
        dlg.InitialDirectory = path;
        dlg.RestoreDirectory = true;

        // Joins every factory's Filter with "|"; for example "A|*.a" and "B|*.b" give
        // "A|*.a|B|*.b". Hashtable key order is not defined, so the order of entries can vary.
        string projectFilter = "";
        foreach (Guid guid in this.projectFactories.Keys)
        {
          if (projectFilter != "")
            projectFilter += "|";
          projectFilter += (projectFactories[guid] as IProjectFactory).Filter;
        }

        dlg.Filter = projectFilter;
        dlg.FilterIndex = 0;
        if (dlg.ShowDialog(ServiceManager.MainWindow) != DialogResult.OK)
          return;
        // Stores the full path of the chosen file, not its folder.
        lastOpenFolder = dlg.FileName;
        path = lastOpenFolder;
      }
      OpenProject(null, path, isNew);
    }

    /// <summary>
    /// Returns false, leaving everything open, if the user refuses to end the debug session or
    /// cancels saving.
    /// </summary>
    public bool CloseProject()
    {
      bool isDebugging = false;
      IDebuggerService debuggerService = null;
      if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)))
      {
        debuggerService = ServiceManager.Debugger;
        isDebugging = debuggerService.HasDebugSession;
      }
      // TerminateDebugSession(true) returning false means the session is still running, so closing
      // stops here.
      if (isDebugging && !debuggerService.TerminateDebugSession(true))
        return false;

      // With no project open, the open documents are closed with confirmation instead.
      if (CurrentProject != null)
      {
        if (!SaveAll(CurrentProject, true, false))
          return false;
        IProject project = CurrentProject;
        // OnClose runs while the project is still in projects; DoProjectRemoved runs after the
        // array is emptied.
        project.OnClose();
        projects = new IProject[0];
        DoProjectRemoved(project);
      }
      else if (!((DocumentService)ServiceManager.Documents).CloseAll(SaveChanges.ConfirmationRequired))
        return false;

      // Breakpoints and watches belong to the closed project; LoadProjectOptions fills them again
      // for the next one.
      if (debuggerService != null)
      {
        debuggerService.Breakpoints.Clear();
        debuggerService.Watches.Clear();
      }

      return true;
    }

    /// <summary>
    /// Splits modified documents into this project's own and all others. When prompting, the user's
    /// selection in SavePromptForm replaces both lists. Returns false on Cancel or on any failed
    /// save.
    /// </summary>
    public bool SaveAll(IProject project, bool prompt, bool projectOnly)
    {
      ArrayList savedDocuments = new ArrayList();
      ArrayList miscellaneous = new ArrayList();
      //Build list of documents to save
      foreach (IDocument document in ServiceManager.Documents)
      {
        if (document.Modified)
        {
          if (document.Hierarchy == project && document.Item != null)
            savedDocuments.Add(document);
          else
            miscellaneous.Add(document);
        }
      }
      bool projectDocsExist = savedDocuments.Count > 0;
      // Here closeProject means "the project entry needs saving". A new project with no modified
      // documents and no changes of its own does not count.
      bool closeProject = (project != null && (project.Modified || (project.IsNew && projectDocsExist)));
      if (miscellaneous.Count > 0 || closeProject || projectDocsExist)
      {
        // If prompt user for items to save
        ArrayList docItems = null;
        if (prompt)
        {
          // When prompting, the project is also listed if only its documents changed.
          closeProject = closeProject || projectDocsExist;
          SavePromptForm form = new SavePromptForm();
          if (closeProject)
          {
            form.AddItem(project, false);
            foreach (IDocument document in savedDocuments)
            {
              form.AddItem(document, true);
            }
          }
          if (miscellaneous.Count > 0)
          {
            if (closeProject)
              form.AddItem(SR.MiscellaneousFiles, false);
            foreach (IDocument document in miscellaneous)
            {
              form.AddItem(document, closeProject);
            }
          }
          // Cancel aborts. Yes saves the selected items. Any other result leaves docItems empty,
          // so nothing is saved, but options are still written and true is returned.
          DialogResult dialogResult = form.ShowDialog(ServiceManager.MainWindow);
          if (dialogResult == DialogResult.Cancel)
            return false;
          docItems = new ArrayList();
          if (dialogResult == DialogResult.Yes)
            docItems.AddRange(form.lbxDocuments.SelectedItems);
        }
        // Null docItems means no prompt was shown, so everything collected above is saved; an
        // empty selection saves nothing.
        if (docItems == null || docItems.Count > 0)
        {
          string projectPath = "";
          if (docItems != null)
          {
            closeProject = false;
            savedDocuments.Clear();
            miscellaneous.Clear();
            foreach (SaveItem item in docItems)
            {
              // Only selecting the project entry itself causes the project file to be written.
              if (item.Item == project)
              {
                closeProject = true;
              }
              else
              {
                IDocument document = item.Item as IDocument;
                if (document != null)
                {
                  if (document.Hierarchy == project && document.Item != null)
                    savedDocuments.Add(document);
                  else
                    miscellaneous.Add(document);
                }
              }
            }
          }
          bool pathNull = false;
          // A new project still needs a path. Cancelling this dialog leaves result false, so the
          // method returns false after the other documents are saved.
          if (closeProject && project.IsNew)
          {
            if (!SaveNewProjectForm.Show(project, ref projectPath))
              pathNull = true;
          }
          bool result = false;
          if (!pathNull)
          {
            // projectOnly is !closeProject: if the project entry was not chosen, its selected
            // documents are saved but the project file is not.
            result = SaveProject(project, ProjectSaveMode.Normal, !closeProject, projectPath, savedDocuments);
          }
          // Passing "" gives new miscellaneous documents a null path, so SaveDocument chooses
          // where they go.
          if (!SaveDocuments(miscellaneous, ""))
            return false;
          if (!result)
            return false;
        }
      }
      // SaveProjectOptions returns without writing when the project file does not exist.
      if (project != null)
        SaveProjectOptions(project);
      return true;
    }

    #endregion

    /// <summary>
    /// Calls document.Save for every document from the 
    /// supplied list 
    /// </summary>
    /// <param name="documents">List of documents to save</param>
    /// <param name="lastPath">Where the project file would go to</param>
    /// <returns></returns>
    private bool SaveDocuments(IList documents, string lastPath)
    {
      // Stops at the first failure; documents saved before it stay saved.
      foreach (IDocument document in documents)
      {
        string path = null;
        // Only new documents get an explicit path. For example, lastPath "C:\P" and FileName
        // "a.sql" give "C:\P\a.sql"; otherwise null lets SaveDocument decide.
        if ((document.IsNew) && (lastPath != "") && (document.FileName != ""))
          path = Path.Combine(lastPath, document.FileName);
        if (!ServiceManager.Documents.SaveDocument(document, false, path))
          return false;
        // The next new document goes into the folder of the document just saved.
        if (document.FileName != "")
          lastPath = Path.GetDirectoryName(document.FileName);
      }
      return true;
    }

    /// <summary>
    /// Returns a default path for database projects 
    /// </summary>
    /// <param name="ignoreLastPath">Don't use the most recently used path</param>
    /// <returns>A default path to store a database project in</returns>
    private string GetDefaultPath(bool ignoreLastPath)
    {
      string path = lastOpenFolder;
      // Reads the "Projects" value under HKCU at the product key plus "Folders\".
      if (ignoreLastPath || path == null)
      {
        // Retrieve the path the IDE thinks it's loaded from
        RegistryKey keyFolders = Registry.CurrentUser.OpenSubKey((String)ServiceManager.Globals[ConfigRes.ProductKey] + "Folders\\");
        if (keyFolders != null)
        {
          path = (string)keyFolders.GetValue("Projects");
          keyFolders.Close();
        }
      }
      // Falls back to My Documents only when ignoreLastPath is true; otherwise the result can
      // still be null.
      if (ignoreLastPath && MiscUtils.IsEmpty(path))
        path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      return path;
    }

    /// <summary>
    /// Creates a new project
    /// </summary>
    /// <param name="providerId">Provider identifier</param>
    /// <param name="path">Project name or a project path which depends on isNew</param>
    /// <param name="isNew">if true, then path is a project name; otherwise it is a path</param>
    /// <returns></returns>
    private IProject CreateProject(Guid providerId, string path, bool isNew)
    {
      // With Guid.Empty, the factory is chosen by an exact, case-sensitive extension match. If
      // none matches, the current connection's provider is used, or the OLEDB provider when there
      // is no connection.
      IProjectFactory proj = null;
      if (providerId == Guid.Empty)
      {
        string extension = Path.GetExtension(path);
        foreach (IProjectFactory factory in this.projectFactories.Values)
        {
          if (factory.Extension == extension)
          {
            proj = factory;
            break;
          }
        }
        if (proj == null)
        {
          if (ServiceManager.Connections.CurrentConnection != null)
            providerId = ServiceManager.Connections.CurrentConnection.Provider;
          else
            providerId = ServiceManager.Providers[DbProvider.OLEDB].Guid;
        }
      }
      if (proj == null)
        proj = (IProjectFactory)projectFactories[providerId];
      // Null when no factory is registered for the provider.
      if (proj == null)
        return null;

      // For a new project, path is a base folder and becomes <path>\NewProjectN\NewProjectN<ext>.
      if (isNew)
        path = GetDefaultPath(path, proj.Extension);

      return proj.CreateProject(path, isNew);
    }

    /// <summary>
    /// Performs all the actions to open a project: loads options, files, etc.
    /// </summary>
    /// <param name="project">Null if the project is not yet instantiated</param>
    /// <param name="path">Project external path</param>
    /// <param name="isNew">If true a new project is created</param>
    private void OpenProject(IProject project, string path, bool isNew)
    {
      // The previous project is closed first; if the user declines, nothing is opened.
      if (!CloseProject())
        return;

      try
      {
        // If CreateProject returns null, LoadProjectOptions throws on it, and the catch below
        // resets projects.
        if (project == null)
          project = CreateProject(Guid.Empty, path, isNew);
        projects = new IProject[] { project };
        // Options are loaded before ProjectAdded, so handlers see the restored breakpoints and
        // watches.
        LoadProjectOptions(this.CurrentProject);
        toolWindow.ShowNoActivate();
        DoProjectAdded(this.CurrentProject);
      }
      catch (Exception e)
      {
        // On any failure no project stays open, since the previous one was already closed above.
        ServiceManager.Messages.ShowError(null, e);
        projects = new IProject[0];
      }
    }

    /// <summary>
    /// Stores all project options to a designated XML file
    /// </summary>
    /// <param name="project">Project to save options for</param>
    private void SaveProjectOptions(IProject project)
    {
      // No project - no XML file
      if ((!File.Exists(project.ProjectPath)))
        return;
      // For example "C:\P\x.abc" gives "C:\P\x.abc.user". Elements go in the order the loader
      // expects: root with Version, Project, Breakpoints, Watches, Bookmarks.
      string fileName = project.ProjectPath + projectOptionsExtension;
      XmlTextWriter writer = null;
      try
      {
        writer = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
        writer.Formatting = Formatting.Indented;
        writer.WriteStartDocument();
        writer.WriteComment(" Sample Vendor (www.vendor.example), the Project Options File ");
        writer.WriteComment(" Modifying this generated file will probably render it invalid ");
        writer.WriteStartElement(ElementDatabaseProjectOptions);
        writer.WriteAttributeString(ConstVersionAttr, ConstVersion);
        // A NotImplementedException from SaveOptions is dropped, and the finally still closes the
        // Project element so the document stays well-formed.
        try
        {
          writer.WriteStartElement(ElementProject);
          project.SaveOptions(writer);
        }
        catch (NotImplementedException)
        {
        }
        finally
        {
          writer.WriteEndElement();
        }
        SaveBreakpoints(writer);
        SaveWaches(writer);
        SaveBookmarks(writer);
        writer.WriteEndElement();
        writer.WriteEndDocument();
      }
      catch (Exception e)
      {
        // Errors are shown to the user; a partly written file can remain.
        ServiceManager.Messages.ShowError(null, e);
      }
      finally
      {
        if (writer != null)
          writer.Close();
      }
    }

    /// <summary>
    /// Stores all breakpoints to XmlTextWriter
    /// </summary>
    private void SaveBreakpoints(XmlTextWriter writer)
    {
      // Writes nothing when the debugger is not loaded or has no breakpoints, so the Breakpoints
      // element is optional for the loader.
      if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) &&
        ServiceManager.Debugger.Breakpoints.Count > 0)
      {
        writer.WriteStartElement(ElementBreakpoints);
        foreach (IBreakpoint bp in ServiceManager.Debugger.Breakpoints)
        {
          writer.WriteStartElement(ElementBreakpoint);
          // Enabled is written here but not read back by LoadBreakpoints.
          writer.WriteAttributeString(ConstMoniker, bp.BreakpointRequest.Document);
          writer.WriteAttributeString(ConstX, bp.BreakpointRequest.Position.X.ToString());
          writer.WriteAttributeString(ConstY, bp.BreakpointRequest.Position.Y.ToString());
          writer.WriteAttributeString(ConstEnabled, bp.Enabled.ToString());
          writer.WriteAttributeString(ConstEngineId, bp.BreakpointRequest.DebugEngineId.ToString());
          writer.WriteAttributeString(ConstProvider, bp.BreakpointRequest.Provider.ToString());
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Stores all watches to XmlTextWriter
    /// </summary>
    private void SaveWaches(XmlTextWriter writer)
    {
      if (ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) &&
        ServiceManager.Debugger.Watches.Count > 0)
      {
        writer.WriteStartElement(ElementWatches);
        foreach (Watch watch in ServiceManager.Debugger.Watches)
        {
          writer.WriteStartElement(ElementWatch);
          writer.WriteAttributeString(ConstExpression, watch.Expression);
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Stores all bookmarks to XmlTextWriter
    /// </summary>
    private void SaveBookmarks(XmlTextWriter writer)
    {
      if (ServiceManager.Documents.Count > 0)
      {
        // Only documents whose text view is an ITextEditor with at least one bookmark are
        // included; output order follows Hashtable enumeration.
        Hashtable hashtable = new Hashtable();
        foreach (IDocument doc in ServiceManager.Documents)
        {
          ITextEditor full = (doc.Views[ConfigRes.Text] != null ?
            doc.Views[ConfigRes.Text].Control as ITextEditor : null);
          if ((full != null) && (full.Bookmarks.Count > 0))
          {
            hashtable.Add(doc, full.Bookmarks);
          }
        }
        if (hashtable.Count > 0)
        {
          writer.WriteStartElement(ElementBookmarks);
          foreach (IDocument aDocument in hashtable.Keys)
          {
            writer.WriteStartElement(ElementDocument);
            writer.WriteAttributeString(ConstMoniker, aDocument.Moniker);
            foreach (IBookMark mark in (hashtable[aDocument] as IBookMarks))
            {
              writer.WriteStartElement(ElementBookmark);
              // X holds the column (Pos) and Y the line; LoadBookMarks reads them back into
              // Point(X, Y).
              writer.WriteAttributeString(ConstX, (mark.Pos).ToString());
              writer.WriteAttributeString(ConstY, (mark.Line).ToString());
              writer.WriteEndElement();
            }
            writer.WriteEndElement();
          }
          writer.WriteEndElement();
        }
      }
    }

    /// <summary>
    /// Throws a custom exception telling the XML file is invalid
    /// </summary>
    /// <param name="reader">The XML reader to take line number from</param>
    /// <param name="nameExpect">Expected tag</param>
    private void XmlRaiseInvalid(XmlTextReader reader, string nameExpect)
    {
      throw new ArgumentException(string.Format(ErrInvalidNodeError, reader.LineNumber, nameExpect, reader.Name));
    }

    /// <summary>
    /// Loads options from a designated XML file
    /// </summary>
    /// <param name="aProject">Project to load everything for</param>
    private void LoadProjectOptions(IProject aProject)
    {
      // Breakpoints and watches are cleared even when no options file exists, so such a project
      // starts with none.
      bool debuggerExists = ServiceManager.IsServiceLoaded(typeof(IDebuggerService));
      // Clear breakpoints
      if (debuggerExists)
      {
        ServiceManager.Debugger.Breakpoints.Clear();
        // Clear watches
        ServiceManager.Debugger.Watches.Clear();
      }
      // No project - no XML file
      string fileName = aProject.ProjectPath + projectOptionsExtension;
      if ((!File.Exists(fileName)))
        return;

      XmlTextReader reader = null;
      try
      {
        reader = new XmlTextReader(fileName);
        // With no resolver, the reader does not fetch external DTDs or entities.
        reader.XmlResolver = null;
        reader.WhitespaceHandling = WhitespaceHandling.None;
        // Skips the XML declaration and comments to reach the root element.
        reader.MoveToContent();
        if (reader.Name != ElementDatabaseProjectOptions)
          XmlRaiseInvalid(reader, ElementDatabaseProjectOptions);
        // Moves onto the root's first child.
        reader.Read();
        if (reader.Name == ElementProject)
        {
          try
          {
            // LoadOptions gets the reader on the node after <Project>. When it returns true, one
            // Read plus the end-tag check step past </Project>.
            reader.Read();
            if (reader.NodeType != XmlNodeType.EndElement)
              if (aProject.LoadOptions(reader))
              {
                reader.Read();
                if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ElementProject)
                  reader.Read();
              }
          }
          catch (NotImplementedException)
          {
          }

        }
        // Without the debugger, the reader stays on a Breakpoints or Watches element, and the
        // Bookmarks check below then does not match.
        if (debuggerExists)
        {
          if (reader.Name == ElementBreakpoints)
          {
            LoadBreakpoints(reader);
            reader.Read();
          }
          if (reader.Name == ElementWatches)
          {
            LoadWatches(reader);
            reader.Read();
          }
        }
        if (reader.Name == ElementBookmarks)
        {
          LoadBookMarks(reader);
          reader.Read();
        }
      }
      catch (Exception e)
      {
        // Failures are only traced; whatever was loaded before the error stays loaded.
        Tracer.WriteException(e);
      }
      finally
      {
        if (reader != null)
          reader.Close();
      }
    }

    /// <summary>
    /// Reads breakpoints from XmlTextReader
    /// </summary>
    /// <param name="reader">XML reader</param>
    private void LoadBreakpoints(XmlTextReader reader)
    {
      // Ends on the first end tag other than Breakpoint, which is </Breakpoints>; the caller's
      // Read moves past it.
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.EndElement &&
          reader.Name != ElementBreakpoint)
        {
          return;
        }
        if (reader.Name != ElementBreakpoint)
          XmlRaiseInvalid(reader, ElementBreakpoint);
        try
        {
          string moniker = reader.GetAttribute(ConstMoniker);
          string engineId = reader.GetAttribute(ConstEngineId);
          string provider = reader.GetAttribute(ConstProvider);
          string x = reader.GetAttribute(ConstX);
          string y = reader.GetAttribute(ConstY);
          // An attribute that is present but empty skips the element. A missing one reaches new
          // Guid or int.Parse with null, which throws and is reported below.
          if (moniker == string.Empty ||
            engineId == string.Empty ||
            provider == string.Empty ||
            x == string.Empty ||
            y == string.Empty)
          {
            continue;
          }
          BreakpointRequest bpr = new BreakpointRequest(new Guid(engineId), moniker, new Guid(provider), new Point(int.Parse(x), int.Parse(y)));
          ServiceManager.Debugger.Breakpoints.Add(bpr, false);
        }
        catch
        {
          // Any parse failure becomes an ArgumentException and ends the whole load in
          // LoadProjectOptions.
          XmlRaiseInvalid(reader, ElementBreakpoint);
        }
      }
    }

    /// <summary>
    /// Reads watches from XmlTextReader
    /// </summary>
    /// <param name="reader">XML reader</param>
    private void LoadWatches(XmlTextReader reader)
    {
      ServiceManager.Debugger.Watches.Clear();

      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.EndElement &&
          reader.Name != ElementWatch)
        {
          return;
        }
        if (reader.Name != ElementWatch)
          XmlRaiseInvalid(reader, ElementWatch);

        string watch = reader.GetAttribute(ConstExpression);
        // A missing or empty Expression aborts the load.
        if (watch == null || watch == string.Empty)
          XmlRaiseInvalid(reader, ElementWatch);

        ServiceManager.Debugger.Watches.Add(watch);
      }
    }

    /// <summary>
    /// Reads Bookmarks from XmlTextReader
    /// </summary>
    /// <param name="reader">XML reader</param>
    private void LoadBookMarks(XmlTextReader reader)
    {
      // reader.Skip() already moves to the next node, so after a skip the loop must not call Read
      // again.
      bool skipCheck = false;
      while (skipCheck || reader.Read())
      {
        if (reader.NodeType == XmlNodeType.EndElement &&
          reader.Name != ElementDocument)
        {
          return;
        }
        if (reader.Name != ElementDocument)
          XmlRaiseInvalid(reader, ElementDocument);
        skipCheck = false;
        string theMoniker = reader.GetAttribute(ConstMoniker);
        ITextEditor theDocument = null;
        // Bookmarks are applied only to documents already open with a text editor; otherwise the
        // whole Document element is skipped.
        IDocument aDocument = ServiceManager.Documents.FindDocument(theMoniker);
        if (aDocument != null)
          theDocument = (aDocument.Views[ConfigRes.Text] != null ?
            aDocument.Views[ConfigRes.Text].Control as ITextEditor : null);
        if (theDocument == null)
        {
          reader.Skip();
          skipCheck = true;
        }
        else
        {
          bool wasSuccess = false;
          while (reader.Read())
          {
            try
            {
              if (reader.NodeType == XmlNodeType.EndElement &&
                reader.Name != ElementBookmark)
              {
                break;
              }
              if (reader.Name != ElementBookmark)
              {
                // Set before raising so the catch rethrows this structural error. A conversion
                // error in a single bookmark is only traced, and the loop moves on.
                wasSuccess = true;
                XmlRaiseInvalid(reader, ElementBookmark);
              }
              Point pt = new Point(Convert.ToInt32(reader.GetAttribute(ConstX)), Convert.ToInt32(reader.GetAttribute(ConstY)));
              Rectangle lPt = new Rectangle(pt, new Size(0, 0));
              // The bookmark is set only when GetText for a zero-size rectangle at that point
              // returns non-null.
              if (theDocument.GetText(lPt) != null)
                ((theDocument.Bookmarks as IBookMarks)).SetBookMark(pt, int.MaxValue);
            }
            catch (Exception e)
            {
              if (wasSuccess)
                throw;
              Tracer.WriteException(e);
            }
          }
        }
      }
    }

    /// <summary>
    /// Returns a default project path from the base path and path given
    /// </summary>
    /// <param name="BasePath">The base path to start with</param>
    /// <param name="ext">Project extension</param>
    /// <returns>Default path not containing more than one level of directories and files</returns>
    private string GetDefaultPath(string BasePath, string ext)
    {
      // Tries NewProject1, NewProject2, and so on until no folder of that name exists under
      // BasePath. For example, if NewProject1 exists and ext is ".abc", the result is
      // BasePath\NewProject2\NewProject2.abc; no folder is created here.
      const string TempName = "NewProject";
      string newPath;
      string newName;
      int whatNumber = 1;
      while (true)
      {
        newName = TempName + whatNumber.ToString();
        newPath = (BasePath + "\\" + newName);
        if (!Directory.Exists(newPath))
        {
          newPath = newPath + "\\" + newName + ext;
          break;
        }
        whatNumber++;
      }
      return newPath;
    }

    private void FileChange_FileChanged(object sender, FileSystemEventArgs e)
    {
      if (filesRecentlyChanged == null)
        filesRecentlyChanged = new Hashtable();

      // A path already in the table is still being handled, for example while its dialog is open,
      // so repeated events for it are dropped.
      if (filesRecentlyChanged[e.FullPath] != null)
        return;

      // Paths that match no project stay in the table, so later events for them are also dropped.
      filesRecentlyChanged.Add(e.FullPath, e);
      foreach (IProject project in projects)
      {
        if (project != null && string.Compare(project.ProjectPath, e.FullPath, true) == 0)
        {
          int result;
          // A modified project offers four choices; an unmodified one gets a yes/no reload
          // question.
          if (project.Modified)
          {
            // Buttons map to results 0 to 3: Save As, Discard (reload), Overwrite, Ignore; the
            // default and cancel choices use indexes 0 and 3.
            result = ServiceManager.Messages.ShowCustomMessage(null,
              string.Format(SR.ProjectFileConflictChange, project.Name),
              ServiceManager.Messages.DefaultCaption,
              new string[] { SR.SaveAsButton, SR.DiscardButton, SR.OverwriteButton, SR.IgnoreButton },
              0, 3, MessageBoxIcon.Warning);
            // Result 3 (Ignore) or any other value takes no action.
            switch (result)
            {
              case 0:
                SaveProject(project, ProjectSaveMode.SaveAs);
                break;
              case 1:
                // Reloading goes through OpenProject, which first runs CloseProject and may prompt
                // to save.
                OpenProject(null, project.ProjectPath, false);
                break;
              case 2:
                SaveProject(project, ProjectSaveMode.Normal);
                break;
            }
          }
          else
          {
            if (ServiceManager.Messages.AskQuestionFormatted(null,
              SR.ProjectFileReload, e.Name))
              OpenProject(null, project.ProjectPath, false);
          }
          // Removed only after the dialog and the chosen action, so events caused by that action's
          // own save or reload of this path are dropped.
          filesRecentlyChanged.Remove(e.FullPath);
          return;
        }
      }
    }

    private Control CreateNetControl()
    {
      return new ProjectManagerControl();
    }

    #region Constans and Strings for project options

    /// <summary>
    /// {0} is the reader's line number, {1} the expected element, {2} the element found.
    /// </summary>
    private const string ErrInvalidNodeError = "Unable to read the project options file. Error on line {0}. Expected '{1}' but found '{2}'";
    private const string ElementDatabaseProjectOptions = "DatabaseProjectOptions";
    private const string ElementDocument = "Document";
    private const string ElementBreakpoints = "Breakpoints";
    private const string ElementBreakpoint = "Breakpoint";
    private const string ConstEngineId = "EngineId";
    private const string ConstProvider = "Provider";
    private const string ConstMoniker = "Moniker";
    private const string ConstX = "X";
    private const string ConstY = "Y";
    private const string ConstEnabled = "Enabled";
    private const string ElementWatches = "Watches";
    private const string ElementWatch = "Watch";
    private const string ConstExpression = "Expression";
    private const string ElementBookmarks = "Bookmarks";
    private const string ElementBookmark = "Bookmark";
    /// <summary>
    /// Appended to the full project file path, extension included.
    /// </summary>
    private const string projectOptionsExtension = ".user";
    /// <summary>
    /// Written as the root's Version attribute; LoadProjectOptions does not check it.
    /// </summary>
    private const string ConstVersion = "1.0.0";
    private const string ConstVersionAttr = "Version";
    private const string ElementProject = "Project";

    #endregion
  }
}
