/*
 * Drives a multi-page wizard that creates a database project and, when import is chosen, generates
 * DDL scripts for the selected database objects as project files. GetNextPage and GetPrevPage
 * build pages on demand and cache them in the pages list. Each page saves its state into this
 * object when the user leaves it and loads that state when the page is shown. Changing the import
 * choice makes the next move drop the cached pages after the current one. Execute has a subclass
 * fill folderByObjectType through InitObjectTypes, creates folders and the project directory, runs
 * PrepareAndGenerate when importing, and saves the project unless Abort set the interrupted flag.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.ProjectWizard;

/// <summary>
/// The getter and setter pairs below are the channel pages use from LoadState and SaveState, as
/// ProjectNamePage does.
/// </summary>
internal class DdlWizardBase: IWizard
{
	private bool needClearPageList=false;
	private bool configurationChanged=false;
	private WizardProgressEventHandler progressHandler=null;
	private bool projectPathInvalid=false;
	private bool importExisting=false;
	private IProject project=null;
	private bool useFolders=false;
	private bool dialogSuppressed=false;
	private IDdlBuilder ddlBuilder=null;
	protected bool skipDdlOptions=false;
	private bool singleFileOutput=false;
	private bool createSubfolders=false;
	private bool objectsSorted=false;
	protected IDataConnection connection=null;
	private string databaseName=null;
	private string lastDatabase=null;
	/// <summary>
	/// Maps object type to folder name. It stays null until a subclass's InitObjectTypes assigns
	/// it. GenerateFiles requests and writes only the types listed here.
	/// </summary>
	protected Hashtable folderByObjectType=null;
	/// <summary>
	/// Maps object type to the ProjectFolder created for it in Execute; it is filled only when
	/// useFolders is set.
	/// </summary>
	private Hashtable folderIndexs=null;
	/// <summary>
	/// Total of selected object names, set in Execute and used as the initial capacity of the
	/// deploy file list.
	/// </summary>
	protected int expectedObjectCount=0;
	private bool isDirty=false;
	private ObjectFilterCollection objectFilters=new ObjectFilterCollection();
	private bool isSaved=false;
	/// <summary>
	/// Pages built so far, in visiting order. currentPageIndex is -1 before the first page and
	/// indexes this list afterwards.
	/// </summary>
	private ArrayList pages=new ArrayList();
	private int currentPageIndex=-1;
	private string scriptName=string.Empty;

	private Guid guid;
	private bool interrupted=false;
	protected string optionGroupName=null;
	/// <summary>
	/// Lowercase full .sql paths already issued by GetFileName for this wizard instance, so names
	/// stay unique across all object types.
	/// </summary>
	protected ArrayList generatedFileNames=new ArrayList();
	private IOptionGroup optionGroup=null;

	/// <summary>
	/// The project is created up front so pages can read and set its path and connection before
	/// Execute.
	/// </summary>
	protected DdlWizardBase(Guid guid)
	{
		this.guid=guid;
		project=ServiceManager.ProjectManager.CreateProject(guid);
		objectFilters=new ObjectFilterCollection();
	}

	/// <summary>
	/// Every page is cast to UserControl, so each page added to the list must derive from it.
	/// </summary>
	public void Dispose()
	{
		foreach (IWizardPage page in pages)
		{
			((UserControl)page).Dispose();
		}
		pages.Clear();
	}

	/// <summary>
	/// Handlers are kept in one combined delegate, which OnProgress and ObjectProcessed invoke.
	/// </summary>
	public event WizardProgressEventHandler Progress
	{
		add
		{
			progressHandler=(WizardProgressEventHandler)Delegate.Combine(
				progressHandler, value);
		}
		remove
		{
			progressHandler=(WizardProgressEventHandler)Delegate.Remove(
				progressHandler, value);
		}
	}

	public string Caption
	{
		get
		{
			return ResourceStrings2.GetWizardCaption();
		}
	}

	public string Name
	{
		get
		{
			return ResourceStrings2.GetWizardName();
		}
	}

	public bool NeedShowWizard
	{
		get
		{
			return true;
		}
	}

	public bool GetIsDirty()
	{
		return isDirty;
	}

	public void SetIsDirty(bool value)
	{
		isDirty=value;
	}

	public bool GetConfigurationChanged()
	{
		return configurationChanged;
	}

	public void SetConfigurationChanged(bool value)
	{
		configurationChanged=value;
	}

	public ObjectFilterCollection GetObjectFilters()
	{
		return objectFilters;
	}

	public void SetProjectPathInvalid(bool value)
	{
		projectPathInvalid=value;
	}

	public bool GetImportExisting()
	{
		return importExisting;
	}

	/// <summary>
	/// A change, e.g. false to true, sets needClearPageList so the next navigation discards pages
	/// built for the old branch, and marks the wizard dirty. Setting the same value clears the flag
	/// and leaves isDirty as it was.
	/// </summary>
	public void SetImportExisting(bool value)
	{
		needClearPageList=(importExisting!=value);
		SetIsDirty(isDirty || needClearPageList);
		importExisting=value;
	}

	public IProject GetProject()
	{
		return project;
	}

	public IDataConnection GetConnectionFromProject()
	{
		return project.Connection;
	}

	public void SetProjectConnection(IDataConnection value)
	{
		project.Connection=value;
	}

	public void SetScriptName(string value)
	{
		scriptName=value;
	}

	public bool GetUseFolders()
	{
		return useFolders;
	}

	public void SetUseFolders(bool value)
	{
		useFolders=value;
	}

	public void SetDialogSuppressed(bool value)
	{
		dialogSuppressed=value;
	}

	public bool GetSingleFileOutput()
	{
		return singleFileOutput;
	}

	public void SetSingleFileOutput(bool value)
	{
		singleFileOutput=value;
	}

	public bool GetCreateSubfolders()
	{
		return createSubfolders;
	}

	public void SetCreateSubfolders(bool value)
	{
		createSubfolders=value;
	}

	public void SetObjectsSorted(bool value)
	{
		objectsSorted=value;
	}

	public IDataConnection GetConnection()
	{
		return connection;
	}

	public void SetConnection(IDataConnection value)
	{
		connection=value;
	}

	public string GetDatabaseName()
	{
		return databaseName;
	}

	public void SetDatabaseName(string value)
	{
		databaseName=value;
	}

	public void SetLastDatabase(string value)
	{
		lastDatabase=value;
	}

	public bool GetIsSaved()
	{
		return isSaved;
	}

	public Guid GetProjectGuid()
	{
		return guid;
	}

	public string GetOptionGroupName()
	{
		return optionGroupName;
	}

	/// <summary>
	/// Loads the named group on the first call and caches it. It returns null while no name is set,
	/// and a group given to SetOptionGroup replaces the cached one.
	/// </summary>
	public IOptionGroup GetOptionGroup()
	{
		if ((optionGroup==null)&&(!MiscUtils.IsEmpty(GetOptionGroupName())))
		{
			optionGroup=(OptionGroup)ServiceManager.
				Options.GetOptionGroup(GetOptionGroupName());
		}

		return optionGroup;
	}

	public void SetOptionGroup(IOptionGroup value)
	{
		optionGroup=value;
	}

	/// <summary>
	/// The leaving page saves its state first, so importExisting and skipDdlOptions reflect the
	/// user's latest input. Past the cached pages, the next page depends on the current page's
	/// type: name leads to import or options, import to objects, objects to DDL options or (with
	/// skipDdlOptions) project options, DDL options to project options, and project options to
	/// progress only when importing.
	/// </summary>
	public IWizardPage GetNextPage(IWizardPage currentPage)
	{
		if (currentPage!=null)
		{
			currentPage.SaveState(this);

			// An invalid path on the name page returns null and leaves the index unchanged.
			if (!AllowGoNext(currentPage))
			{
				return null;
			}

			RemovePages(currentPage);
		}

		IWizardPage page=null;

		currentPageIndex++;

		if (currentPageIndex==pages.Count)
		{
			if (currentPage==null)
			{
				page=new ProjectNamePage();
			}
			else if (currentPage is ProjectNamePage)
			{
				if (importExisting)
				{
					page=new ProjectImportPage();
				}
				else
				{
					page=new ProjectOptionsPage();
				}
			}
			else if (currentPage is ProjectOptionsPage)
			{
				if (importExisting)
				{
					page=new ProjectProgressPage();
				}
				else
				{
					page=null;
				}
			}
			else if (currentPage is ProjectImportPage)
			{
				page=new ProjectObjectPage();
			}
			else if (currentPage is ProjectObjectPage)
			{
				if (skipDdlOptions)
				{
					page=new ProjectOptionsPage();
				}
				else
				{
					page=new JallaRel.DbTools.Wizards.Ddl.DdlOptionsPage();
				}
			}
			else if (currentPage is JallaRel.DbTools.Wizards.Ddl.DdlOptionsPage)
			{
				page=new ProjectOptionsPage();
			}

			if (page!=null)
			{
				pages.Add(page);
			}
			else
			{
				// No page follows, e.g. Next on ProjectOptionsPage without import, so the index
				// steps back and null is returned.
				currentPageIndex--; // Restore PageNumber
			}
		}
		else if (currentPageIndex<pages.Count)
		{
			// A cached page is reused; LoadState below refreshes it from the wizard.
			page=(IWizardPage)pages[currentPageIndex];
		}
		else
		{
			throw new IndexOutOfRangeException();
		}

		if (page!=null)
		{
			page.LoadState(this);
		}

		return page;
	}
	
	private bool AllowGoNext(IWizardPage currentPage)
	{
		if (currentPage is ProjectNamePage && projectPathInvalid)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Acts only after the import choice changed and removes everything after the current page. For
	/// example, with pages [name, options] and the name page current, index is 0 and RemoveRange(1,
	/// 1) drops options, so the next call builds the import page.
	/// </summary>
	private void RemovePages(IWizardPage currentPage)
	{
		if (needClearPageList)
		{
			int index=pages.IndexOf(currentPage);
			pages.RemoveRange(index+1, (pages.Count-index-1));
			needClearPageList=false;
		}
	}

	/// <summary>
	/// Steps back one cached page. At index 0 it returns null without throwing; any other index
	/// outside the cache throws.
	/// </summary>
	public IWizardPage GetPrevPage(IWizardPage currentPage)
	{
		if (currentPage!=null)
		{
			currentPage.SaveState(this);

			RemovePages(currentPage);
		}

		IWizardPage page=null;

		if (currentPageIndex>0 && currentPageIndex<pages.Count)
		{
			page=(IWizardPage)pages[--currentPageIndex];
		}
		else if (currentPageIndex!=0)
		{
			throw new IndexOutOfRangeException();
		}

		if (page!=null)
		{
			page.LoadState(this);
		}

		return page;
	}

	/// <summary>
	/// The options page is the last input page, so it gets the finish text and BeforeExecute. The
	/// progress page allows abort, and the name page adds First to Interior.
	/// </summary>
	public UISequenceState GetUISequenceState(IWizardPage currentPage)
	{
		UISequenceStep step=UISequenceStep.Interior;
		string nextButtonText=ControlTexts.GetNextButtonText();

		if (currentPage is ProjectNamePage)
		{
			step|=UISequenceStep.First;
		}
		else if (currentPage is ProjectOptionsPage)
		{
			step=UISequenceStep.BeforeExecute | UISequenceStep.Final;
			nextButtonText=ResourceStrings2.GetFinishButtonText();
		}
		else if (currentPage is ProjectProgressPage)
		{
			step=UISequenceStep.Progress | UISequenceStep.CanAbort | UISequenceStep.Finish;
		}

		UISequenceState state=new UISequenceState();

		state.NextButtonText=nextButtonText;
		state.Step=step;

		return state;
	}

	public void Execute()
	{
		// InitObjectTypes must leave folderByObjectType assigned, since its Count is read on the
		// next line.
		InitObjectTypes();

		folderIndexs=new Hashtable(folderByObjectType.Count);

		ProjectNode rootItem=(ProjectNode)project.GetChild(null, 0);

		if (useFolders)
		{
			foreach (DictionaryEntry de in folderByObjectType)
			{
				ProjectFolder folder=new ProjectFolder((string)de.Value, rootItem);
				folder.ParentNode=rootItem;
				folder.ParentHierarchy=project;

				rootItem.AppendChild(folder);

				folderIndexs[(string)de.Key]=folder;
			}
		}

		// Both the project file and the generated scripts go under this directory, so it is
		// created before either is written.
		string projectDir=Path.GetDirectoryName(project.ProjectPath);

		if (!Directory.Exists(projectDir))
		{
			Directory.CreateDirectory(projectDir);
		}

		// Without import, only the empty project and any folders are saved.
		if (importExisting)
		{
			this.expectedObjectCount=objectFilters.AllObjectsCount;
			PrepareAndGenerate();
		}

		// An Abort during generation skips the save, and isSaved stays false.
		if (!interrupted)
		{
			project.OnSave(ProjectSaveMode.Default);
			isSaved=true;
		}
	}

	protected virtual void PrepareAndGenerate()
	{
		// In single-file mode no deploy list is kept, so GenerateFiles gets null; that path
		// returns before the list would be used.
		if (singleFileOutput)
		{
			GenerateFiles(null);
			return;
		}

		ArrayList files=new ArrayList(this.expectedObjectCount);

		GenerateFiles(files);

		((DatabaseProjectHierarchy)project).SetDeployFiles(files);
	}

	/// <summary>
	/// Overwrites any existing file and picks the encoding from the script text. The writer is
	/// closed even when writing throws.
	/// </summary>
	protected virtual void WriteSingleFile(string fileName, string ddlScript)
	{
		StreamWriter tw=null;

		try
		{
			tw=new StreamWriter(fileName, false,
				FileUtils.ChooseEncoding(ddlScript));
			tw.Write(ddlScript);
		}
		finally
		{
			if (tw!=null)
			{
				tw.Close();
			}
		}
	}

	/// <summary>
	/// Database-level schema support is reported to the builder as Schema; every other kind passes
	/// through unchanged.
	/// </summary>
	protected virtual SchemaType GetSchemaType()
	{
		if (connection.ConnectionSupport.SchemaType==SchemaType.Database)
		{
			return SchemaType.Schema;
		}
		return connection.ConnectionSupport.SchemaType;
	}

	// Generates new schema into project.
	protected void GenerateFiles(ArrayList files)
	{
		// The builder comes from the connection's own factory, so the generated DDL matches the
		// connected server type.
		ddlBuilder=(IDdlBuilder)connection.
			ConnectionSupport.Factory.CreateObject("DdlGenerator");

		ddlBuilder.AnalyseDependencies=true;

		ddlBuilder.ConnectionSupport=connection.ConnectionSupport;
		
		// Per-object progress from the builder reaches Progress handlers through ObjectProcessed.
		ddlBuilder.ObjectProcessed += new ObjectPositionHandler(ObjectProcessed);
		ddlBuilder.Options=GetOptionGroup();

		ddlBuilder.SchemaType=GetSchemaType();

		// A type is requested only when it is mapped and its filter names at least one object. A
		// filter for an unmapped type is ignored.
		foreach (DictionaryEntry de in folderByObjectType)
		{
			ObjectFilter filter=objectFilters[(string)de.Key];
			if (filter!=null && filter.ObjectNames.Length>0)
			{
				ddlBuilder.AddObjectInfo(databaseName, (string)de.Key, filter.ObjectNames);
			}
		}

		IDdlScript result=ddlBuilder.GenerateDDL();

		// Nothing is written when the builder returns null or Abort was called.
		if (result==null || interrupted)
		{
			return;
		}

		ProjectNode rootItem=(ProjectNode)project.GetChild(null, 0);
		
		if (singleFileOutput)
		{
			// With an empty scriptName, the file is script.sql beside the project file.
			string singleFileName=(scriptName!=string.Empty ? scriptName : "script")+".sql";
			singleFileName=Path.Combine(Path.GetDirectoryName(project.ProjectPath), singleFileName);
			WriteSingleFile(singleFileName, result.Script);
			rootItem.AddFile(singleFileName);
			return;
		}

		string projectDir=Path.GetDirectoryName(project.ProjectPath);
		
		string fileFolder;

		// Subfolders are made for every mapped type, even types with no generated objects.
		if (GetCreateSubfolders())
		{
			foreach (DictionaryEntry de in folderByObjectType)
			{
				fileFolder=Path.Combine(projectDir, (string)de.Value);
				if (!Directory.Exists(fileFolder))
				{
					Directory.CreateDirectory(fileFolder);
				}
			}
		}

		StreamWriter tw=null;

		string realObjectName;
		string objectType;
		string defaultSchema;

		string fullFileName;
		ProjectFile file;

		for (int i=0; i<result.Count; i++)
		{
			result.GetObjectInfo(i, out realObjectName, out objectType, out defaultSchema);

			// Result entries of an unmapped type are neither written nor added to the project.
			if (folderByObjectType[objectType]!=null)
			{
				// Store all objects in one folder or in separated folders are 
				// controlled by this condition
				fileFolder=projectDir;
				if (GetCreateSubfolders())
				{
					fileFolder=Path.Combine(fileFolder, (string)folderByObjectType[objectType]);
				}

				fullFileName=GetFileName(fileFolder, realObjectName, defaultSchema, objectType);

				try
				{
					tw=new StreamWriter(fullFileName, false,
						FileUtils.ChooseEncoding(result[i]));
					tw.Write(result[i]);
				}
				finally
				{
					if (tw!=null)
					{
						tw.Close();
					}
				}

				file=null;

				// With useFolders the file goes under the folder Execute created for its type;
				// otherwise it goes under the root node.
				if (useFolders)
				{
					file=((ProjectFolder)folderIndexs[objectType]).AddFile(fullFileName);
				}
				else
				{
					file=rootItem.AddFile(fullFileName);
				}

				// files is non-null here because the single-file path returned above.
				files.Add(file);
			}
		}
	}

	/// <summary>
	/// Builds schema.object.type in lowercase under dirName and appends .sql, adding _1, _2 and so
	/// on when the path was already issued. With ValidateDocumentName leaving the names unchanged,
	/// schema dbo, object Orders, type Table gives dir\dbo.orders.table.sql, and a repeat gives
	/// dir\dbo.orders.table_1.sql. The prefix is dropped for Udf and when UseSchemaNamePrefix is
	/// false; with no option group it is kept.
	/// </summary>
	private string GetFileName(string dirName, string objectName,
		string schemaName, string objectType)
	{
		if (objectType!="Udf" && (GetOptionGroup()==null || (bool)GetOptionGroup().GetValue("UseSchemaNamePrefix")))
		{
			// Prefix is added to file name if filter.ObjectType is not UDF.
			schemaName=FileUtils.ValidateDocumentName(schemaName)+".";
		}
		else
		{
			schemaName=string.Empty;
		}
		
		objectName=FileUtils.ValidateDocumentName(objectName);
		// Spaces are removed from the type, so Stored Procedure ends up as storedprocedure after
		// lowercasing.
		objectType=FileUtils.ValidateDocumentName(objectType.Replace(" ",string.Empty));

		string fileName=schemaName+objectName+"."+objectType;

		fileName=Path.Combine(dirName, fileName.ToLower());

		string _fileName=fileName;

		int nameuse=0;

		while (true)
		{
			// The whole path, directory included, is lowercased for the check, so paths differing
			// only in case count as taken.
			string name=_fileName.ToLower()+".sql";
			if (!generatedFileNames.Contains(name))
			{
				generatedFileNames.Add(name);
				break;
			}
			nameuse++;
			_fileName=fileName+"_"+nameuse.ToString();
		}

		return _fileName+".sql";
	}


	/// <summary>
	/// Sets the flag that GenerateFiles and Execute check after generation, and forwards the
	/// request to a builder already created.
	/// </summary>
	public void Abort()
	{
		interrupted=true;
		if (ddlBuilder!=null)
		{
			ddlBuilder.Abort();
		}
	}

	public void LoadTemplate(string fileName)
	{
	}

	public void SaveTemplate(string fileName)
	{
	}

	/// <summary>
	/// Returns an empty array here; subclasses override it to list databases.
	/// </summary>
	public virtual string[] GetDatabases(IDataConnection connection)
	{
		return new string[0];
	}

	/// <summary>
	/// Hook for subclasses to assign folderByObjectType; Execute calls it before anything else.
	/// </summary>
	protected virtual void InitObjectTypes()
	{
	}

	#region Common events and methods for derived wizards

	/// <summary>
	/// Raises Progress with null event arguments, giving subclasses a way to signal progress
	/// without details.
	/// </summary>
	protected void OnProgress()
	{
		if (progressHandler!=null)
		{
			progressHandler(this, null);
		}
	}

	/// <summary>
	/// Passes on only the index and a schema.object label, e.g. dbo.Orders, from the builder's
	/// per-object callback.
	/// </summary>
	private void ObjectProcessed(string schemaName, string objectName,
		string objectType, string ownerName, int index, int count, int total)
	{
		if (progressHandler!=null)
		{
			progressHandler(this, new WizardProgressEventArgs(index, schemaName+"."+objectName));
		}
	}

	#endregion
}
