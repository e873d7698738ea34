/*
 * Runs a multi-page wizard that creates a database project and, when Import is set, fills it with
 * DDL generated from a connection. GetNextPage creates pages lazily and keeps them in a list
 * indexed by pageIndex, so moving back and forth reuses them. Each page saves its state into the
 * wizard when left and loads it when shown. Execute first lets subclasses fill objectDirectories
 * in InitObjectTypes, then creates folders and generates the DDL, writing it as one script or as
 * one file per object. It saves the project unless Abort was called.
 */
namespace JallaRel.DbTools.Wizards.ProjectWizard {
    using System;
    using System.Collections;
    using System.Data;
    using System.IO;
    using JallaRel.DbTools;
    using JallaRel.DbTools.DbObjects;
    using JallaRel.DbTools.Projects;
    using JallaRel.DbTools.Utils;
    internal class ProjectWizard : IWizard {
        /// <summary>
        /// Set by the Import setter when the value changes; TruncatePages uses it to drop pages
        /// built for the previous import choice.
        /// </summary>
        private bool importChanged;
        private bool waitAsyncOperation;
        private bool nameValidationFailed;
        private bool import;
        private bool createFoldersForObjectTypes;
        private bool clearDatabaseBeforeDeployment;
        private bool importIntoSingleScript;
        private bool createFoldersOnDisk;
        private bool quoteIdentifier;
        private bool updateObjectTree;
        private bool succeeded;
        private bool aborted;
        protected bool hideOptionsPage;
        protected IDataConnection importConnection;
        protected int objectsCount;
        protected string optionGroupName;
        /// <summary>
        /// Starts at -1 so the first GetNextPage(null) lands on index 0, equal to the empty list's
        /// count, and creates the first page.
        /// </summary>
        private int pageIndex = -1;
        private ArrayList pages = new ArrayList();
        private IOptionGroup optionGroup;
        private IDdlGenerator ddlGenerator;
        private IProject project;
        private ObjectFilterCollection objectsCollection;
        /// <summary>
        /// Maps object type names to folder names; left null here and filled by InitObjectTypes in
        /// subclasses before Execute uses it.
        /// </summary>
        protected Hashtable objectDirectories;
        /// <summary>
        /// Project folders keyed by object type, filled in Execute only when folders for object
        /// types are requested.
        /// </summary>
        private Hashtable objectFolders;
        private string projectDatabase = string.Empty;
        private string importDatabase;
        private string identifierCase;
        /// <summary>
        /// File paths already handed out, in lower case, so GetObjectFileName does not return the
        /// same name twice within one wizard instance.
        /// </summary>
        protected ArrayList usedFileNames = new ArrayList();
        private WizardProgressEventHandler progressHandler;
        private Guid provider;

        protected ProjectWizard(Guid providerId)
        {
            this.provider = providerId;
            this.project = ServiceManager.ProjectManager.CreateProject(providerId);
            objectsCollection = new ObjectFilterCollection();
        }

        public string Caption
        {
            get { return SR.ProjectWizard_Caption; }
        }

        public ObjectFilterCollection ObjectsCollection
        {
            get { return objectsCollection; }
        }

        public bool NameValidationFailed
        {
            set { nameValidationFailed = value; }
        }

        public string Name
        {
            get { return SR.ProjectWizard_Name; }
        }

        public bool NeedShowWizard
        {
            get { return true; }
        }

        public bool Import
        {
            get { return import; }
            // importChanged reflects only the latest assignment, so setting the same value again
            // clears it, while UpdateObjectTree, once true, stays true through this setter.
            set
            {
                importChanged = (import != value);
                UpdateObjectTree = updateObjectTree || importChanged;
                import = value;
            }
        }

        public bool UpdateObjectTree
        {
            get { return updateObjectTree; }
            set { updateObjectTree = value; }
        }

        public IProject Project
        {
            get { return project; }
        }

        public IDataConnection ProjectConnection
        {
            get { return project.Connection; }
            set { project.Connection = value; }
        }

        public string ProjectDatabase
        {
            set { projectDatabase = value; }
        }

        public bool CreateFoldersForObjectTypes
        {
            get { return createFoldersForObjectTypes; }
            set { createFoldersForObjectTypes = value; }
        }

        public bool ClearDatabaseBeforeDeployment
        {
            set { clearDatabaseBeforeDeployment = value; }
        }

        public bool ImportIntoSingleScript
        {
            get { return importIntoSingleScript; }
            set { importIntoSingleScript = value; }
        }

        public bool CreateFoldersOnDisk
        {
            get { return createFoldersOnDisk; }
            set { createFoldersOnDisk = value; }
        }

        public bool QuoteIdentifier
        {
            set { quoteIdentifier = value; }
        }

        public IDataConnection ImportConnection
        {
            get { return importConnection; }
            set { importConnection = value; }
        }

        public string ImportDatabase
        {
            get { return importDatabase; }
            set { importDatabase = value; }
        }

        public string IdentifierCase
        {
            set { identifierCase = value; }
        }

        public bool Succeeded
        {
            get { return succeeded; }
        }

        public event WizardProgressEventHandler Progress
        {
            add {

                // Add and remove lock on the wizard instance, so subscription changes made from
                // different threads are serialized.
                lock (this) {
                    progressHandler += value;
                }
            }

            remove {

                lock (this) {
                    progressHandler -= value;
                }
            }
        }

        public Guid Provider
        {
            get { return provider; }
        }

        public bool WaitAsyncOperation
        {
            get { return waitAsyncOperation; }
            set { waitAsyncOperation = value; }
        }

        public string OptionGroupName
        {
            get { return optionGroupName; }
        }

        public IOptionGroup OptionGroup
        {
            get {
                // Looked up on first read and cached; with an empty group name it stays null, and
                // GetObjectFileName then uses the schema prefix.
                if (optionGroup == null && !MiscUtils.IsEmpty(OptionGroupName)) {
                    optionGroup = (OptionGroup)ServiceManager.Options.GetOptionGroup(OptionGroupName);
                }
                return optionGroup;
            }
            set { optionGroup = value; }
        }

        public IWizardPage GetNextPage(IWizardPage currentPage)
        {
            // The page saves its state first, so CanLeavePage and TruncatePages see any values it
            // has just stored into the wizard.
            if (currentPage != null) {
                currentPage.SaveState(this);
                // Returning null without touching pageIndex keeps the user on the current page.
                if (!CanLeavePage(currentPage)) return null;
                TruncatePages(currentPage);
            }
            IWizardPage result = null;
            pageIndex++;
            // At the end of the list the next page depends on the current one: null gives the name
            // page; the name page leads to import or, without import, to options; import leads to
            // object selection, then DDL options unless hideOptionsPage is set, then options;
            // options lead to progress only when importing.
            if (pageIndex == pages.Count) {
                if (currentPage == null) {
                    result = new ProjectNamePage();
                } else if (currentPage is ProjectNamePage) {
                    if (import) {
                        result = new ProjectImportPage();
                    } else {
                        result = new ProjectOptionsPage();
                    }
                } else if (currentPage is ProjectOptionsPage) {
                    if (import) {
                        result = new ProjectProgressPage();
                    } else {
                        result = null;
                    }
                } else if (currentPage is ProjectImportPage) {
                    result = new ProjectObjectPage();
                } else if (currentPage is ProjectObjectPage) {
                    if (hideOptionsPage) {
                        result = new ProjectOptionsPage();
                    } else {
                        result = new JallaRel.DbTools.Wizards.Ddl.DdlOptionsPage();
                    }
                } else if (currentPage is JallaRel.DbTools.Wizards.Ddl.DdlOptionsPage) {
                    result = new ProjectOptionsPage();
                }
                if (result != null) {
                    pages.Add(result);
                } else {
                    // When no page follows, the index is stepped back so it still points at the
                    // current page.
                    pageIndex--;
                }
            } else if (pageIndex < pages.Count) {
                // Moving forward over pages already built returns the same page instances instead
                // of creating new ones.
                result = (IWizardPage)pages[pageIndex];
            } else {
                throw new System.IndexOutOfRangeException();
            }
            if (result != null)
                result.LoadState(this);
            return result;
        }

        public IWizardPage GetPrevPage(IWizardPage currentPage)
        {
            if (currentPage != null) {
                currentPage.SaveState(this);
                TruncatePages(currentPage);
            }
            IWizardPage result = null;
            // From index 0 there is no previous page and null is returned; an index outside the
            // list throws.
            if (pageIndex > 0 && pageIndex < pages.Count) {
                result = (IWizardPage)pages[--pageIndex];
            } else if (pageIndex != 0) {
                throw new System.IndexOutOfRangeException();
            }
            if (result != null)
                result.LoadState(this);
            return result;
        }

        public UISequenceState GetUISequenceState(IWizardPage currentPage)
        {
            // Pages other than the three named here are interior steps; the options page is the
            // last before execution and relabels Next with the create caption, and the progress
            // page allows abort.
            UISequenceStep sequenceStep = UISequenceStep.Interior;
            string btnNext = WizardsRes.WizardForm_btNextText;
            if (currentPage is ProjectNamePage) {
                sequenceStep |= UISequenceStep.First;
            } else if (currentPage is ProjectOptionsPage) {
                sequenceStep = UISequenceStep.BeforeExecute | UISequenceStep.Final;
                btnNext = SR.ProjectWizard_Create;
            } else if (currentPage is ProjectProgressPage) {
                sequenceStep = UISequenceStep.Progress | UISequenceStep.CanAbort | UISequenceStep.Finish;
            }
            UISequenceState state;
            state.NextButtonText = btnNext;
            state.Step = sequenceStep;
            return state;
        }

        public void Dispose()
        {
            // Each page is cast to UserControl, so every page added to the list must derive from
            // it.
            foreach (IWizardPage page in pages) {
                ((System.Windows.Forms.UserControl)page).Dispose();
            }
            pages.Clear();
        }

        public void Execute()
        {
            // InitObjectTypes has to fill objectDirectories, since its Count is read on the next
            // line.
            InitObjectTypes();
            objectFolders = new Hashtable(objectDirectories.Count);
            // Child 0 at the top of the project hierarchy serves as the project node, here and in
            // Generate.
            ProjectNode projectNode = (ProjectNode)project.GetChild(null, 0);
            if (createFoldersForObjectTypes) {
                ProjectFolder projectFolder;
                // One project folder per map entry, named by the folder name and keyed by object
                // type, so Generate can place each object under its type.
                foreach (DictionaryEntry entry in objectDirectories) {
                    projectFolder = new ProjectFolder((string)entry.Value, projectNode);
                    projectFolder.ParentNode = projectNode;
                    projectFolder.ParentHierarchy = project;
                    projectNode.Add(projectFolder);
                    objectFolders[(string)entry.Key] = projectFolder;
                }
            }

            // The project directory is created before any script is written into it.
            string path = Path.GetDirectoryName(project.ProjectPath);
            if (!Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }
            if (import) {
                objectsCount = objectsCollection.AllObjectsCount;
                PrepareAndGenerate();
            }

            // An abort during generation leaves the project unsaved and Succeeded false.
            if (!aborted) {
                ServiceManager.ProjectManager.SaveProject(project, ProjectSaveMode.Default);
                succeeded = true;
            }
        }

        protected virtual void PrepareAndGenerate()
        {
            // A single script has no per-object files, so no deploy order is collected; otherwise
            // the list filled by Generate, sized from the selected object count, becomes the
            // project's deploy order.
            if (importIntoSingleScript) {
                Generate(null);
            } else {
                ArrayList list = new ArrayList(objectsCount);
                Generate(list);
                ((ProjectHierarchy)project).DeployOrder = list;
            }
        }

        protected virtual void WriteSingleFile(string fileName, string ddlScript)
        {
            StreamWriter writer = null;
            try {
                // Overwrites any existing file using the system's default ANSI code page; the
                // finally block closes the writer even if Write throws.
                writer = new StreamWriter(fileName, false, System.Text.Encoding.Default);
                writer.Write(ddlScript);
            } finally {
                if (writer != null) {
                    writer.Close();
                }
            }
        }

        protected virtual SchemaType GetSchemaType()
        {
            // A connection with several object owners is narrowed to SingleObjectOwner for
            // generation; other schema types pass through unchanged.
            if (importConnection.ConnectionSupport.SchemaType == SchemaType.MultipleObjectOwners) {
                return SchemaType.SingleObjectOwner;
            } else {
                return importConnection.ConnectionSupport.SchemaType;
            }
        }

        protected void Generate(ArrayList deployOrder)
        {
            // The generator comes from the import connection's provider factory and reports each
            // object through OnObjectProcessed, which relays progress to Progress subscribers.
            ddlGenerator = (IDdlGenerator)importConnection.ConnectionSupport.Factory.CreateObject("DdlGenerator");
            ddlGenerator.AnalyseDependencies = true;
            ddlGenerator.ConnectionSupport = importConnection.ConnectionSupport;
            ddlGenerator.ObjectProcessed += new ObjectProcessedEventHandler(OnObjectProcessed);
            ddlGenerator.Options = OptionGroup;
            ddlGenerator.SchemaType = GetSchemaType();
            ObjectFilter filter;
            // Only object types present in objectDirectories with at least one selected name are
            // requested, all from importDatabase.
            foreach (DictionaryEntry entry in objectDirectories) {
                filter = objectsCollection[(string)entry.Key];
                if (filter != null && filter.ObjectNames.Length > 0) {
                    ddlGenerator.AddObjectInfo(importDatabase, (string)entry.Key, filter.ObjectNames);
                }
            }
            IDdlCollection ddlCollection = ddlGenerator.GenerateDDL();
            // Nothing is written when generation yields no collection or Abort was called
            // meanwhile.
            if (ddlCollection == null || aborted) {
                return;
            }
            if (importIntoSingleScript) {
                // For example projectDatabase "sales" gives sales.sql in the project directory,
                // and an empty value gives script.sql.
                string fileName = (projectDatabase != string.Empty ? projectDatabase : "script") + ".sql";
                fileName = Path.Combine(Path.GetDirectoryName(project.ProjectPath), fileName);
                WriteSingleFile(fileName, ddlCollection.Script);
                ProjectNode projectNode = (ProjectNode)project.GetChild(null, 0);
                projectNode.AddFileItem(fileName);
            } else {
                ProjectNode projectNode = (ProjectNode)project.GetChild(null, 0);
                string projDir = Path.GetDirectoryName(project.ProjectPath);
                // Directories are created for every mapped type up front, including types with no
                // generated objects.
                if (createFoldersOnDisk) {
                    foreach (DictionaryEntry entry in objectDirectories) {
                        string dir = Path.Combine(projDir, (string)entry.Value);
                        if (!Directory.Exists(dir)) {
                            Directory.CreateDirectory(dir);
                        }
                    }
                }
                StreamWriter writer = null;
                try {
                    string ownerProcessed, objectTypeProcessed, objectNameProcessed;
                    int index;
                    string objDir;
                    string absolutePath;
                    ProjectFile projectFile;
                    for (index = 0; index < ddlCollection.Count; index++) {
                        ddlCollection.GetObjectInfo(index, out ownerProcessed, out objectTypeProcessed,
                            out objectNameProcessed);
                        // Objects whose type is missing from the map are skipped and get no file
                        // and no deploy entry.
                        if (objectDirectories[objectTypeProcessed] != null) {
                            objDir = projDir;
                            if (createFoldersOnDisk) {
                                objDir = Path.Combine(objDir, (string)objectDirectories[objectTypeProcessed]);
                            }
                            absolutePath = GetObjectFileName(objDir, ownerProcessed, objectNameProcessed, objectTypeProcessed);
                            // Each object gets its own file, closed right after writing; the
                            // finally block closes the writer if an exception left it open.
                            writer = new StreamWriter(absolutePath, false, System.Text.Encoding.Default);
                            writer.Write(ddlCollection[index]);
                            writer.Close();
                            projectFile = null;
                            if (createFoldersForObjectTypes) {
                                projectFile = ((ProjectFolder)objectFolders[objectTypeProcessed]).AddFileItem(absolutePath);
                            } else {
                                projectFile = projectNode.AddFileItem(absolutePath);
                            }
                            // Files enter the deploy order in the order of the DDL collection.
                            deployOrder.Add(projectFile);
                        }
                    }
                } finally {
                    if (writer != null) {
                        writer.Close();
                    }
                }
            }
        }

        protected virtual void InitObjectTypes()
        {
        }

        private bool CanLeavePage(IWizardPage page)
        {
            // Only the name page can block leaving, and only while its name validation is flagged
            // as failed.
            return (!(page is ProjectNamePage) || !nameValidationFailed);
        }

        private void TruncatePages(IWizardPage page)
        {
            // Pages after the current one were built for the other import choice, so they are
            // dropped and the flag is cleared. For example, with pages name and options and import
            // switched on at the name page, options is removed and GetNextPage creates the import
            // page next.
            if (importChanged) {
                int index = pages.IndexOf(page);
                pages.RemoveRange(index + 1, pages.Count - index - 1);
                importChanged = false;
            }
        }

        private string GetObjectFileName(string directory, string owner, string objectName, string objectType)
        {
            // The owner prefix is used when no option group exists or its UseSchemaNamePrefix
            // value is true.
            if (OptionGroup == null || (bool)OptionGroup.GetValue("UseSchemaNamePrefix")) {
                owner = FileUtils.ValidateDocumentName(owner) + ".";
            } else {
                owner = string.Empty;
            }
            objectName = FileUtils.ValidateDocumentName(objectName);
            objectType = FileUtils.ValidateDocumentName(objectType.Replace(" ", string.Empty));
            // Example: owner HR, object EMP and type Package Body give hr.emp.packagebody.sql if
            // ValidateDocumentName leaves them unchanged; a second such object becomes
            // hr.emp.packagebody_1.sql, then _2, and so on.
            string path = owner + objectName + "." + objectType;
            // Only the file part is lowered here, but the whole path is lowered for the lookup, so
            // names that differ only in case count as taken.
            path = Path.Combine(directory, path.ToLower());
            string partPath = path;
            int count = 0;
            while (true) {
                string fileName = partPath.ToLower() + ".sql";
                if (!usedFileNames.Contains(fileName)) {
                    usedFileNames.Add(fileName);
                    break;
                }
                count++;
                partPath = path + "_" + count.ToString();
            }
            return partPath + ".sql";
        }

        private void OnObjectProcessed(string owner, string objectName, string objectType, string message,
            int progress, int maximum, int status)
        {
            // Forwards each processed object's progress value and an owner.name label to Progress
            // subscribers.
            this.progressHandler(this, new WizardProgressEventArgs(progress, owner + "." + objectName));
        }

        public void Abort()
        {
            // The flag is set before forwarding, so Generate and Execute see it even when no
            // generator exists yet.
            aborted = true;
            if (ddlGenerator != null) {
                ddlGenerator.Abort();
            }
        }

        public void LoadTemplate(string fileName)
        {
        }

        public void SaveTemplate(string fileName)
        {
        }

        protected void OnProgress()
        {
            // Raises Progress with null arguments, and only when there is a subscriber.
            if (progressHandler != null) {
                progressHandler(this, null);
            }
        }

        /// <summary>
        /// The base wizard offers no databases; provider-specific wizards override this.
        /// </summary>
        public virtual string[] GetDatabases(IDataConnection connection)
        {
            return new string[] { };
        }
    }
}
