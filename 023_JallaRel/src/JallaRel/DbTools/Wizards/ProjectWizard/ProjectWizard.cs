/*
 * Runs the new-project wizard and then creates the project, optionally importing database objects
 * as DDL script files. GetNextPage builds each page when it is first reached and keeps it in a
 * list, so Back and Next reuse the same instances. Changing Import drops the pages that follow the
 * current one, so the page path is built again. Execute needs objectDirectories, a map from object
 * type to folder name, to be filled by the derived InitObjectTypes. It then adds project folders,
 * creates the project directory, generates and writes the scripts when importing, and saves the
 * project unless the run was aborted.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Query;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.Wizards.Ddl;

namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	internal class ProjectWizard : IWizard
	{
		public event WizardProgressEventHandler Progress
		{
			add { onProgress += value; }
			remove { onProgress -= value; }
		}
		
		/// <summary>
		/// True only right after Import changed its value; RemovePageAction reads it and clears it.
		/// </summary>
		private bool IsModified;
		private WizardProgressEventHandler onProgress;
		private ArrayList pages = new ArrayList();
		/// <summary>
		/// Index into pages of the page being shown; -1 means no page has been shown yet.
		/// </summary>
		private int currentPage = -1;
		private bool projectNameValidationFailed;
		private string projectDatabase = String.Empty;
		private bool import = false;
		IProject project;
		bool folders;
		bool clearDatabaseBeforeDeployment;
		/// <summary>
		/// When true, all generated DDL goes into one script file; ImportIntoSingleScript exposes
		/// this flag.
		/// </summary>
		bool waitAsyncOperation;
		bool multiFiles;
		IDdlGenerator generator;
		protected bool hideOptionsPage = false;
		bool aborted;
		bool quoteIdentifier;
		bool createFoldersOnDisk;
		protected IDataConnection importConnection;
		string importDatabase;
		string identifierCase;
		/// <summary>
		/// Keys are object type names and values are folder names. Derived classes fill it in
		/// InitObjectTypes; Execute and Generate read it.
		/// </summary>
		protected System.Collections.Hashtable objectDirectories;
		/// <summary>
		/// Object type to ProjectFolder; it has entries only when project folders are created.
		/// </summary>
		System.Collections.Hashtable folderList;
		protected int objectsCount;
		bool updateObjectTree;
		ObjectFilterCollection objectsCollection;
		bool succeeded;
		Guid providerId;
		protected string optionGroupName;
		IOptionGroup optionGroup = null;
		/// <summary>
		/// Lower-case full paths ending in ".sql" that have already been handed out, so
		/// GeneratePath never returns the same file twice.
		/// </summary>
		protected System.Collections.ArrayList usedFileNames = new ArrayList();

		protected ProjectWizard(Guid providerId)
		{
			this.providerId = providerId;
			project = ServiceManager.ProjectManager.CreateProject(
				providerId);
			objectsCollection = new ObjectFilterCollection();
		}
	
		/// <summary>
		/// Every page is treated as a UserControl when it is disposed.
		/// </summary>
		public void Dispose()
		{
			foreach (IWizardPage page in pages)
				((UserControl)page).Dispose();
			
			pages.Clear();			
		}
		
		public string Caption
		{
			get { return SR.ProjectWizard_Caption; }
		}
		
		public string Name
		{
			get { return SR.ProjectWizard_Name; }
		}
		
		public bool NeedShowWizard
		{
			get { return true; }
		}

		public bool UpdateObjectTree
		{
			get { return updateObjectTree; }
			set { updateObjectTree = value; }
		}

		public bool WaitAsyncOperation
		{
			get { return waitAsyncOperation; }
			set { waitAsyncOperation = value; }
		}

		public ObjectFilterCollection ObjectsCollection
		{
			get { return objectsCollection; }
		}

		public bool NameValidationFailed
		{
			set { projectNameValidationFailed = value; }
		}
		
		public bool Import
		{
			get { return import; }
			set 
			{
				// Example: changing from false to true sets IsModified and updateObjectTree;
				// setting true again clears IsModified, but updateObjectTree stays true because it
				// is ORed with its old value.
				IsModified = (import != value);
				UpdateObjectTree =  updateObjectTree || IsModified;
				import = value; 
			}
		}

		public IProject Project
		{
			get { return project; }
		}

		public IDataConnection ProjectConnection
		{
			get { return project.Connection; }
			set	{ project.Connection = value; }
		}

		public string ProjectDatabase
		{
			set { projectDatabase = value; }
		}

		public bool CreateFoldersForObjectTypes
		{
			get { return folders; }
			set { folders = value; }
		}

		public bool ClearDatabaseBeforeDeployment
		{
			set { clearDatabaseBeforeDeployment = value; }
		}

		public bool ImportIntoSingleScript
		{
			get { return multiFiles; }
			set { multiFiles = value; }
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
			set	{ importConnection = value; }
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

		public Guid Provider
		{
			get { return providerId; }
		}

		public string OptionGroupName
		{
			get { return optionGroupName; }
		}		

		public IOptionGroup OptionGroup
		{
            get
            {
                // Looked up by name once and then cached; it stays null when no group name is set,
                // and an explicit set replaces the cached group.
                if (optionGroup == null && !MiscUtils.IsEmpty(OptionGroupName))
                    optionGroup = (OptionGroup)
                        ServiceManager.Options.GetOptionGroup(OptionGroupName);
                return optionGroup;
            }
			set { optionGroup = value; }
		}

		/// <summary>
		/// Saves the current page first. A failed name check returns null and the wizard stays
		/// where it is. When the index reaches the end of the list, the next page type is chosen
		/// from the current one: name, then import or options; import, then objects; objects, then
		/// DDL options or options; DDL options, then options; options, then progress only when
		/// importing. No match undoes the increment. Example: pages [Name, Import, Object] at index
		/// 0 with import just cleared become [Name], and index 1 equals the count, so an options
		/// page is added.
		/// </summary>
		public IWizardPage GetNextPage(IWizardPage currentPage)
		{	
			if (currentPage != null)
			{	
				currentPage.SaveState(this);
				if (!ShouldShow(currentPage))
				{
					return null;
				}
				RemovePageAction(currentPage);
			}
			
			IWizardPage page = null;					 		
			
			this.currentPage ++;
         
			if (this.currentPage == pages.Count)
			{
				if (currentPage == null)
				{
                    page = new ProjectNamePage();					                         
				}				
				else
				if (currentPage is ProjectNamePage)
				{					
					if (import)
						page = new ProjectImportPage();
					else
						page = new ProjectOptionsPage();
				}
				else
				if (currentPage is ProjectOptionsPage)
				{					
					if (import)
						page = new ProjectProgressPage();
					else
						page = null;
				}
				else
				if (currentPage is ProjectImportPage)
				{
					page = new ProjectObjectPage();					
				}
				else				
				if (currentPage is ProjectObjectPage)
				{
					if (hideOptionsPage)
						page = new ProjectOptionsPage();
					else
						page = new DdlOptionsPage();
				}				
				else				
				if (currentPage is DdlOptionsPage)
				{
					page = new ProjectOptionsPage();
				}				
								
				if (page != null)
				{
					pages.Add(page);
				}	
				else
				{
					this.currentPage --;
				}
			}	
			else
			if (this.currentPage < pages.Count)
			{
				page = (IWizardPage)pages[this.currentPage];
			}
			else
				throw new IndexOutOfRangeException();

			if (page != null)
			{
				page.LoadState(this);
			}				
						
			return page;			
		}

		/// <summary>
		/// Returns null on the first page, throws when the index is outside the list, and otherwise
		/// steps back one page and reloads its state.
		/// </summary>
		public IWizardPage GetPrevPage(IWizardPage currentPage)
		{
			if (currentPage != null)
			{
				currentPage.SaveState(this);
				RemovePageAction(currentPage);
			}
			
			IWizardPage page = null;
			
			if (this.currentPage > 0 && this.currentPage < pages.Count)
			{
				page = (IWizardPage)pages[--this.currentPage];
			}
			else
			if (this.currentPage != 0)
				throw new IndexOutOfRangeException();


			if (page != null)
			{
				page.LoadState(this);
			}				
						
			return page;	
		}

		/// <summary>
		/// Pages other than the three named here are Interior steps with the standard Next text;
		/// the options page becomes the final step, and its Next button reads Create.
		/// </summary>
		public UISequenceState GetUISequenceState(IWizardPage currentPage)
		{		
			UISequenceStep step = UISequenceStep.Interior;
			string next = WizardsRes.WizardForm_btNextText;
			
			if (currentPage is ProjectNamePage)
			{
				step |= UISequenceStep.First;
			}	
			else
			if (currentPage is ProjectOptionsPage)
			{
				step = UISequenceStep.BeforeExecute | UISequenceStep.Final;
				next = SR.ProjectWizard_Create;
			}
			else
			if (currentPage is ProjectProgressPage)
			{
				step = UISequenceStep.Progress |	UISequenceStep.CanAbort |
					UISequenceStep.Finish ;
			}
						
			UISequenceState uiSeqState;
			uiSeqState.NextButtonText = next;
			uiSeqState.Step = step;

			return uiSeqState;
		}

		/// <summary>
		/// The project node is child 0 of the project hierarchy. One project folder is added for
		/// each object type, keyed so that Generate can find it. The project file's directory is
		/// created before any script is written into it.
		/// </summary>
		public void Execute()
		{
			InitObjectTypes();

			folderList = new Hashtable(objectDirectories.Count);

			ProjectNode projectNode = (ProjectNode)((IHierarchy)project).GetChild(null, 0);
			if (folders)
			{
				ProjectFolder folder;
				foreach(DictionaryEntry entry in objectDirectories)
				{
					folder = new ProjectFolder((string)entry.Value, 
						projectNode);
					folder.ParentNode = projectNode;
					folder.ParentHierarchy = project;
					projectNode.AddItem(folder);
					folderList[entry.Key] = folder;
				}
			}
						
			string projectPath = Path.GetDirectoryName(project.ProjectPath);
			
			if (!Directory.Exists(projectPath))						
				Directory.CreateDirectory(projectPath);
			
			if (import)
			{		
				objectsCount = objectsCollection.AllObjectsCount;			
				PrepareAndGenerate();
			}							
				
			// An aborted import neither saves the project nor sets Succeeded.
			if (!aborted)
			{				
				project.OnSave(ProjectSaveMode.Auto);
				succeeded = true;
			}						
		}		

		/// <summary>
		/// Otherwise Generate fills the list in the order of the returned scripts, and that list
		/// becomes the project's DeployOrder.
		/// </summary>
		protected virtual void PrepareAndGenerate()
		{
			//Если был выбран скрипт для всей базы, то нет смысла в расчете порядка
			//создания объектов

			if (multiFiles)
			{
				Generate(null);
			}
			else
			{
				ArrayList deployOrder = new ArrayList(objectsCount);
				Generate(deployOrder);
				((ProjectHierarchy)project).DeployOrder = deployOrder;				
			}
		}
		
		/// <summary>
		/// Overwrites any existing file using the system default encoding, and closes the writer
		/// even when the write fails.
		/// </summary>
		protected virtual void WriteSingleFile(string fileName,
			string ddlScript)
		{
			StreamWriter writer = null;
			try
			{
				writer = new StreamWriter(fileName, false,
					Encoding.Default);
				writer.Write(ddlScript);
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}			
		}

		/// <summary>
		/// A Database schema type is mapped to Model; every other type is passed through.
		/// </summary>
		protected virtual SchemaType GetSchemaType()
		{
			if (importConnection.ConnectionSupport.SchemaType == 
				SchemaType.Database)
				return SchemaType.Model;
			else
				return importConnection.ConnectionSupport.SchemaType;
		}

		/// <summary>
		/// The generator reports each object through ObjectProcessed, which drives the Progress
		/// event. Only object types that are in objectDirectories and have at least one selected
		/// name are added. When GenerateDDL returns null or Abort was called, nothing is written.
		/// </summary>
		protected void Generate(ArrayList deployOrder)
		{
			//Создаем и настраиваем генератор DDL.
			generator = (IDdlGenerator)importConnection.ConnectionSupport.Factory.
				CreateObject("DdlGenerator");
			generator.AnalyseDependencies = true;
			generator.ConnectionSupport = importConnection.ConnectionSupport;
			generator.ObjectProcessed += new ObjectProcessedEventHandler(
				ObjectProcessed);
			generator.Options = OptionGroup;
			generator.SchemaType = GetSchemaType();

			//Генерация скриптов выбранных объектов возвращаются в виде массива 
			//объектов DdlScript. Объект DdlScript содержит в себе имя объекта,
			//его тип и скрипт. Всего объектов столько, сколько типов объектов 
			//можно импортировать в проект.
			ObjectFilter objFilter;
			foreach(DictionaryEntry entry in objectDirectories)
			{
				objFilter = objectsCollection[(string)entry.Key];
				if (objFilter != null && objFilter.ObjectNames.Length > 0)
					generator.AddObjectInfo(importDatabase, (string)entry.Key,
						objFilter.ObjectNames);
			}
			
			IDdlCollection ddls = generator.GenerateDDL();	            
            if (ddls == null || aborted)
            {
                return;                  
            }
            else
            {								
				ProjectNode projectNode = (ProjectNode)((IHierarchy)project).GetChild(null, 0);
					
				string scriptName;
				if (multiFiles)
				{								
					// Example: a projectDatabase of "Sales" gives "Sales.sql" next to the project
					// file, and an empty one gives "script.sql".
					scriptName = (projectDatabase != String.Empty ?
						projectDatabase : "script") + ".sql";
					scriptName = Path.Combine(Path.GetDirectoryName(project.ProjectPath),
						scriptName); 						

					WriteSingleFile(scriptName, ddls.Script);								
 
					projectNode.AddFileItem(scriptName);					
				}
				else
				{
					string dir = Path.GetDirectoryName(project.ProjectPath);
			
					if (createFoldersOnDisk)
					{
						string objectTypeFolder;	//путь
						foreach(DictionaryEntry entry in objectDirectories)
						{
							objectTypeFolder = Path.Combine(dir, (string)entry.Value);
							if (!Directory.Exists(objectTypeFolder))
								Directory.CreateDirectory(objectTypeFolder);
						}
					}

					//Объект, для записи файлов с DDL-выражениями.
					StreamWriter writer = null;					
					string file;			
					string objectType;					
					string userName;
					string objectName;

			
					for (int i = 0; i < ddls.Count; i++)
					{
						ddls.GetObjectInfo(i, out userName, out objectType, 
							out objectName);

						// Objects whose type has no directory entry are skipped, so they get no
						// file and no deploy order entry.
						if (objectDirectories[objectType] != null)
						{
							string folder = dir;
							if (createFoldersOnDisk)
								folder =  Path.Combine(folder,
									(string)objectDirectories[objectType]);

							file = GeneratePath(folder, userName, 
								objectName, objectType);
							try
							{
								writer = new StreamWriter(file,	false, 
									Encoding.Default);
								writer.Write(ddls[i]);
							}
							finally
							{
								if (writer != null)
									writer.Close();
							}
					
							ProjectFile projectFile = null;
							if (folders)
								projectFile = ((ProjectFolder)folderList[objectType]).AddFileItem(
									file);
							else
                                projectFile = projectNode.AddFileItem(file);
							deployOrder.Add(projectFile);
						}
					}
				}
			}
		}		

		/// <summary>
		/// Adds the schema prefix when there is no option group or its UseSchemaNamePrefix value is
		/// true, removes spaces from the type and lower-cases the whole name. Example, assuming the
		/// names pass ValidateDocumentName unchanged: "dbo", "Orders" and "Stored Procedure" give
		/// "dbo.orders.storedprocedure.sql", and the next clash gives
		/// "dbo.orders.storedprocedure_1.sql".
		/// </summary>
		private string GeneratePath(string path, string userName, string objectName,
			string objectType)
		{			
			if (OptionGroup == null || 
				(bool)OptionGroup.GetValue("UseSchemaNamePrefix"))
				userName = FileUtils.ValidateDocumentName(userName) + ".";
			else
				userName = String.Empty;

			objectName = FileUtils.ValidateDocumentName(objectName);			
			objectType = FileUtils.ValidateDocumentName(objectType.Replace(" ", 
				String.Empty));
			
            string fileName = userName + objectName +
                "." + objectType;

			string filePath = Path.Combine(path, fileName.ToLower());			
				
				
			string file = filePath;
			int i = 0;
			while (true)
			{
				//проверка имен файлов в проекте
				string sFile = file.ToLower() + ".sql";
				if (!(usedFileNames.Contains(sFile)))
				{
					usedFileNames.Add(sFile);
					break;
				}
				
				i++;
				file = filePath + "_" + i.ToString();
			}

			return file + ".sql";
		}

		/// <summary>
		/// Sets the flag checked after GenerateDDL and in Execute, and passes the abort on to a
		/// generator that has already been created.
		/// </summary>
		public void Abort()
		{
			aborted = true;
			if (generator != null)
				generator.Abort();
		}

		public void LoadTemplate(string fileName)
		{
		}

		public void SaveTemplate(string fileName)
		{
		}

		/// <summary>
		/// The base wizard offers no databases; derived wizards can override it.
		/// </summary>
		public virtual string[] GetDatabases(IDataConnection connection)
		{
			return new string[0];
		}

		/// <summary>
		/// Hook for derived wizards; it must set objectDirectories before Execute uses it.
		/// </summary>
		protected virtual void InitObjectTypes()
		{
		}

		protected void OnProgress()
		{
			if (onProgress != null)
				onProgress(this, null);
		}

		/// <summary>
		/// Only the name page can block navigation, and only after its path check failed.
		/// </summary>
		private bool ShouldShow(IWizardPage aaPage)
		{
			return (!(aaPage is ProjectNamePage) || !projectNameValidationFailed);
		}		
		
		/// <summary>
		/// Removes every page after the given one when Import has just changed, so the next pages
		/// are built again for the new choice.
		/// </summary>
		private void RemovePageAction(IWizardPage aaPage)
		{
			if (IsModified)
			{
				int i = pages.IndexOf(aaPage);
				pages.RemoveRange(i + 1, pages.Count - i - 1);
				IsModified = false;						
			}			
		}

		/// <summary>
		/// Reports the current count and "database.object" as the progress text.
		/// </summary>
		private void ObjectProcessed(string databaseName, string objectName, 
			string objectType, string folderName, int current, int total, int index)
		{
			onProgress(this, new WizardProgressEventArgs(current, 
				databaseName + "." + objectName));
		}
	}
}
