/*
 * Presents typed DataSet classes found in the current Visual Studio project as a drop-down list
 * and reports which one the user picks. At construction it walks the project's code model through
 * EnvDTE, collecting classes whose first listed base is DataSet and recording a schema file for
 * each when its parent project item holds exactly one file. When ListAllDataSets is on, a
 * "References..." entry triggers a one-time reflection scan of referenced assemblies and rebuilds
 * the list. Selection changes and focus loss go through one handler that raises DataSetNameChanged
 * only when the trimmed text differs from the last reported name. Disabling the control stashes
 * its text so that enabling it again can restore it.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using EnvDTE;
using VSLangProj;

namespace JallaRel.Common.Design
{
  public class DataSetComboBox : ComboBox
  {
    /// <summary>
    /// The name last reported through DataSetNameChanged, compared with each new selection so that
    /// repeats raise no event.
    /// </summary>
    private string currentDataSetName;
    private const string CannotCreateInstance = "Cannot create instance of {0}.";
    private string[] projectDataSets;
    private bool allowNoDataSet;
    private string customNoDataSetDescription;
    /// <summary>
    /// Holds the chosen name while the control is disabled, because disabling blanks Text.
    /// </summary>
    private string backupDataSetName;
    private const string NotDataSet = "{0} is not a DataSet descendant.";
    private Project currentProject;
    private bool listAllDataSets;
    /// <summary>
    /// Stays null until the references scan runs; once set, its names replace the "References..."
    /// entry.
    /// </summary>
    private string []referenceDataSets;
    /// <summary>
    /// Blocks OnDataSetNameChanged while the references scan rebuilds the items, because rebuilding
    /// fires the same events.
    /// </summary>
    private bool updateInProgress;
    private bool includeWebReferences;

    private static string NoDataSet;
         private static string DataSetClassName;
    private static string MoreDataSets;

    [DllImport("user32.dll", EntryPoint="SendMessage")]
    private static extern int SendMessage(int hWnd, uint msg, uint wParam, uint lParam);

    private static string[] ExcludedAssemblies;
    static DataSetComboBox()
    {
      NoDataSet = "(Untyped dataset)";
      DataSetClassName = typeof(DataSet).ToString();
      MoreDataSets = "References...";
      ExcludedAssemblies = new string[] {
                                          "System.dll",
                                          "System.Data.dll",
                                          "System.Drawing.dll",
                                          "System.Windows.Forms.dll",
                                          "System.Xml.dll"};
    }

    /// <summary>
    /// The handlers are attached before RefreshItems(true), so the reset runs through them: with
    /// allowNoDataSet false, Text becomes "", which maps to NoDataSetDescription, equals
    /// currentDataSetName, and so raises nothing.
    /// </summary>
    public DataSetComboBox(Project currentProject, bool includeWebReferences)
    {
      currentDataSetName = NoDataSet;
      allowNoDataSet = false;
      customNoDataSetDescription = NoDataSet;
      listAllDataSets = false;
      updateInProgress = false;
      this.includeWebReferences = includeWebReferences;

      // DropDownList limits Text to a listed item or an empty string.
      base.DropDownStyle = ComboBoxStyle.DropDownList;
      this.currentProject = currentProject;
      FillTypedDataSetInfo();

      SelectedIndexChanged += new EventHandler(this.OnDataSetNameChanged);
      LostFocus += new EventHandler(this.OnDataSetNameChanged);

      RefreshItems(true);
    }

    /// <summary>
    /// Returns null for a null or empty name and otherwise throws if the type can't be resolved,
    /// can't be instantiated or isn't a DataSet. Lookup exceptions are swallowed, so they surface
    /// as the CannotCreateInstance message.
    /// </summary>
    public static DataSet CreateDataSetInstance(IDesignerHost host, string dataSetName)
    {
      Object instance;
      Type type = null;

      if (dataSetName == null || dataSetName.Length == 0)
      {
        return null;
      }

      try
      {
        type = host.GetType(dataSetName);
      }
      catch {}
      if (type == null)
      {
        throw new Exception(String.Format(CannotCreateInstance, dataSetName));
      }

      instance = Activator.CreateInstance(type);
      if (instance == null)
      {
        throw new Exception(String.Format(CannotCreateInstance, type.ToString()));
      }

      if (!(instance is DataSet))
      {
        throw new Exception(String.Format(NotDataSet, type.ToString()));
      }

      return (DataSet)instance;
    }

    /// <summary>
    /// Maps a DataSet's full type name to its schema file path, filled only where the parent item
    /// has exactly one file.
    /// </summary>
    Hashtable typeNameToSchemaFileTable;

    private void FillTypedDataSetInfo()
    {
      ArrayList list = GetProjectDataSetClasses();
      typeNameToSchemaFileTable = new Hashtable();
      projectDataSets = new string[list.Count];
      int index = 0;
      foreach (Object o in list)
      {
        CodeElement element = o as CodeElement;

        if (element != null)
        {
          projectDataSets[index] = element.FullName;

          if (element.ProjectItem != null && element.ProjectItem.Collection != null)
          {
            // The class's file sits in a child collection of another project item, and that
            // collection's parent is the item whose single file is taken as the schema.
            ProjectItem item = element.ProjectItem.Collection.Parent as ProjectItem;
            if (item != null && item.FileCount == 1)
              typeNameToSchemaFileTable[projectDataSets[index]] = item.get_FileNames(0);
          }

          index++;
        }
      }
    }

    private void FireDataSetNameChanged()
    {
      if (DataSetNameChanged != null)
      {
        DataSetNameChanged(this, EventArgs.Empty);
      }
    }

    public ArrayList GetProjectDataSetClasses()
    {
      return FindDataSets(currentProject.ProjectItems, null);
    }

    private ArrayList FindDataSets(ProjectItems projectItems, ArrayList list)
    {
      if (list == null)
      {
        list = new ArrayList();
      }

      // EnvDTE collections are 1-based, so the loop runs from 1 to Count inclusive.
      for (int i = 1; i <= projectItems.Count; i++)
      {
        ProjectItem item = projectItems.Item(i);
        if (item.FileCodeModel != null)
        {
          list = FindDataSets(item.FileCodeModel.CodeElements, list);
        }
        if (projectItems.Item(i).ProjectItems != null)
        {
          // Child items are searched as well, so code files nested under other items are found.
          list = FindDataSets(projectItems.Item(i).ProjectItems, list);
        }
      }

      return list;
    }

    private ArrayList FindDataSets(CodeElements codeElements, ArrayList list)
    {
      for (int i = 1; i <= codeElements.Count; i++)
      {
        CodeElement element = codeElements.Item(i);
        if (element.Kind == vsCMElement.vsCMElementClass)
        {
          CodeClass base_class = (CodeClass)element;
          // Only the first base is compared, by full name, so a class deriving from DataSet
          // through an intermediate class is not matched.
          if (base_class.Bases.Item(1).FullName == DataSetClassName)
          {
            list.Add(base_class);
          }
        }
        if (element.Kind == vsCMElement.vsCMElementNamespace)
        {
          // Only namespaces are descended into; classes nested inside classes are not searched.
          list = FindDataSets(((CodeNamespace)element).Members, list);
        }
      }

      return list;
    }

    /// <summary>
    /// Loads each reference not excluded by IsValidAssembly with Assembly.LoadFrom and returns the
    /// full names of types whose direct base type is DataSet.
    /// </summary>
    private ArrayList GetReferencesDataSetClasses()
    {
      ArrayList list = new ArrayList();
      VSProject project = (VSProject)currentProject.Object;

      for (int i = 1; i <= project.References.Count; i++)
      {
        if (IsValidAssembly(project.References.Item(i).Path))
        {
          Assembly asm = Assembly.LoadFrom(project.References.Item(i).Path);
          Type[] types = asm.GetTypes();

          for (int j = 0; j < types.Length; ++j)
          {
            if (types[j].BaseType == typeof(DataSet))
            {
              list.Add(types[j].FullName);
            }
          }
        }
      }

      return list;
    }

    public string GetSchemaFilePath(string dataSetName)
    {
      // Returns null for a name with no recorded schema file, as the Hashtable indexer does for a
      // missing key.
      return (string)typeNameToSchemaFileTable[dataSetName];
    }

    /// <summary>
    /// Matches by suffix, so a path ending in "\System.Data.dll" is rejected and every other path
    /// is accepted.
    /// </summary>
    private static bool IsValidAssembly(string assemblyName)
    {
      for (int i = 0; i < ExcludedAssemblies.Length; ++i)
      {
        if (assemblyName.EndsWith(ExcludedAssemblies[i]))
        {
          return false;
        }
      }
      return true;
    }
 
    private void OnDataSetNameChanged(object sender, EventArgs e)
    {
      if (updateInProgress)
        return;

      string sel = Text.Trim();
      // Empty text counts as the no-dataset entry, so a cleared box matches the initial
      // currentDataSetName.
      if (sel.Length == 0)
      {
        sel = NoDataSetDescription;
      }

      if (sel == MoreDataSets)
      {
        //
        // The user wants to query for DataSets in referenced assemblies
        //
        updateInProgress = true;
        // The scan runs at most once; afterwards RefreshItems lists its results instead of the
        // "References..." entry.
        if (referenceDataSets == null)
        {
          Cursor.Current = Cursors.WaitCursor;

          try
          {
            referenceDataSets = (string[])GetReferencesDataSetClasses().ToArray(typeof(string));
            RefreshItems(false);

            SendMessage((int)Handle, 0x0100, 0x0073, 0);
          }
          finally
          {
            Cursor.Current = Cursors.Default;
            updateInProgress = false;
          }
        }

        updateInProgress = false;
        // Clearing the selection keeps "References..." from ever becoming the reported name.
        SelectedIndex = -1;
        return;
      }

      if (sel != currentDataSetName)
      {
        currentDataSetName = sel;
        FireDataSetNameChanged();
      }
    }

    /// <summary>
    /// Disabling saves Text into backupDataSetName before blanking it, and enabling rebuilds the
    /// items before restoring that text. RefreshItems leaves the list empty while the control is
    /// disabled.
    /// </summary>
    protected override void OnEnabledChanged(EventArgs e)
    {
      if (Enabled)
      {
        RefreshItems(false);
        Text = backupDataSetName;
      }
      else if (!Enabled)
      {
        RefreshItems(false);
        backupDataSetName = Text;
        Text = "";
      }
      base.OnEnabledChanged(e);
    }

    /// <summary>
    /// Item order is: the no-dataset description (if allowed), project DataSets, then either the
    /// scanned reference DataSets or "References...". For example, with allowNoDataSet and
    /// listAllDataSets on, two project sets A and B and no scan yet, the items are [description, A,
    /// B, "References..."].
    /// </summary>
    private void RefreshItems(bool resetSelection)
    {
      Items.Clear();
      if (Enabled)
      {
        if (allowNoDataSet)
        {
          Items.Add(NoDataSetDescription);
        }
        Items.AddRange(projectDataSets);
        if (listAllDataSets)
        {
          if (referenceDataSets != null)
          {
            Items.AddRange(referenceDataSets);
          }
          else
          {
            Items.Add(MoreDataSets); 
          }
        }

        if (resetSelection)
        {
          if (allowNoDataSet)
          {
            SelectedIndex = 0;
          }
          else
          {
            Text = "";
          }
        }
      }
    }

    public bool AllowNoDataSet
    {
      get
      {
        return allowNoDataSet;
      }

      set
      {
        if (allowNoDataSet != value)
        {
          allowNoDataSet = value;
          RefreshItems(true);
        }
      }
    }

    /// <summary>
    /// Counts project DataSets plus any scanned reference DataSets, leaving out the description and
    /// "References..." entries.
    /// </summary>
    public int DataSetCount
    {
      get
      {
        int cnt = 0;
        if (referenceDataSets != null)
        {
          cnt += referenceDataSets.Length;
        }
        cnt += projectDataSets.Length; 
        return cnt;
      }
    }

    public string DataSetName
    {
      get
      {
        string retDataSet;
        if (Enabled)
        {
          retDataSet = Text.Trim();
        }
        else
        {
          retDataSet = backupDataSetName.Trim();
        }
        // The description entry, the "References..." entry and empty text all read as null,
        // meaning no typed DataSet.
        if (retDataSet.Length == 0 || retDataSet == NoDataSetDescription || retDataSet == MoreDataSets)
        {
          retDataSet = null;
        }
        return retDataSet;
      }

      // While enabled, null selects the description at index 0 or blanks the text; while disabled,
      // only a non-null value is stored, in backupDataSetName.
      set
      {
        if (Enabled)
        {
          if (value == null)
          {
            currentDataSetName = NoDataSetDescription;
            if (allowNoDataSet)
              SelectedIndex = 0;
            else
              Text = "";
          }
          else
          {
            Text = value;
          }
        }
        else
        {
          if (value != null)
            backupDataSetName = value;
        }
      }
    }

    public bool ListAllDataSets
    {
      get
      {
        return listAllDataSets;
      }
      set
      {
        listAllDataSets = value;
        // Rebuilds the list without resetting the selection, so the "References..." entry appears
        // or disappears at once.
        RefreshItems(false);
      }
    }

    public string NoDataSetDescription
    {
      get
      {
        return customNoDataSetDescription;
      }

      // Names equal to the old description are set to null and later to the new one, so they
      // follow the rename; a null value keeps the old description.
      set
      {
        if (currentDataSetName == customNoDataSetDescription)
        {
          currentDataSetName = null;
        }
        if (!this.Enabled && backupDataSetName == customNoDataSetDescription)
        {
          backupDataSetName = null;
        }

        if (value != null)
        {
          customNoDataSetDescription = value;
        }

        if (allowNoDataSet && Enabled)
        {
          // Index 0 holds the description only while allowNoDataSet is true and the control is
          // enabled, because RefreshItems puts it first in that case.
          Items[0] = customNoDataSetDescription;
        }

        // For example, if currentDataSetName was "(Untyped dataset)" and the description is
        // renamed, it was nulled above and now takes the new text, which is also shown while
        // enabled.
        if (currentDataSetName == null)
        {
          currentDataSetName = customNoDataSetDescription;
          if (Enabled)
          {
            Text = currentDataSetName;
          }
        }
        if (backupDataSetName == null)
        {
          backupDataSetName = currentDataSetName;
        }
      }
    }

    public event EventHandler DataSetNameChanged;
  }
}
