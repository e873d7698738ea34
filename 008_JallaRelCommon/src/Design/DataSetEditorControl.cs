/*
 * Shows the DataTables of a bound DbDataSet in a ListView at design time and keeps the IDE's
 * selection and change services in step with edits to that list. A host first passes its callbacks
 * to SetHostCallbacks, then calls BindDataSet, which stores the data set, the UI service and three
 * table-level handlers, and subscribes to component changes so the list rebuilds when one of its
 * tables changes. Menu items, F2, Delete and double-click lead to rename, remove, configure,
 * preview and create-columns actions, which work on the table stored in the selected item's Tag.
 * SaveSchema deactivates the tables, fills in missing columns and mappings, picks an .xsd path,
 * finds a helper through the registry and generates code. It then replaces the sited data set with
 * an instance of the generated type. The inSelectionUpdate flag and a short timer are shared
 * between the selection handlers and BindDataSet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Drawing.Design;

using EnvDTE;
using Microsoft.VisualStudio.Shell;
using JallaRel.Common.Design;
using JallaRel.Common.Vs;

using Microsoft.Win32;

namespace JallaRel.Common.Design
{
  internal class DataSetEditorControl : UserControl
  {
    /// <summary>
    /// Caption for the message boxes shown by ShowError and SaveSchema.
    /// </summary>
    private const string Const_PlugIn_Caption = "Devart DataSet Editor";

    public ListView tableListView;
    private ImageList tableImageList;
    private IContainer components;
    private ContextMenu contextMenu1;
    private MenuItem miRename;
    private MenuItem miProperties;
    private MenuItem miRemove;
    private MenuItem miConfigure;
    private MenuItem miPreview;
    private MenuItem miRel;

    private ColumnHeader chName;
    private Panel pnListView;
    private ColumnHeader chType;
    private MenuItem miCreateColumns;
    private MenuItem miList;
    private Panel panelListViewContainer;

    /// <summary>
    /// Host callbacks raised from BindDataSet; null EventArgs tells the host the data set or column
    /// creation is not available, and non-null EventArgs tells it that it is.
    /// </summary>
    private EventHandler dataSetValidEvent;
    private EventHandler columnsValidEvent;
    private IComponentChangeService componentChangeService;
    /// <summary>
    /// Table-level handlers set by BindDataSet; each is raised with the selected DataTable as
    /// sender and null as args.
    /// </summary>
    private event EventHandler ConfigureDataTableEvent;
    private event EventHandler CreateDataTableEvent;
    private event EventHandler CreateColumnsEvent;

    private Control actionsControl;
    /// <summary>
    /// True while this control itself changes the designer selection or removes a component;
    /// BindDataSet returns at once while it is set, so those changes do not rebind the list.
    /// </summary>
    private bool inSelectionUpdate;
    internal JallaRel.Common.DbDataSet dataSet;
    private IUIService uiService;
    /// <summary>
    /// Non-null only while a restore of the data set selection is pending; it also stops a second
    /// empty selection from starting another timer.
    /// </summary>
    private Timer timerSelectTable;

    public DataSetEditorControl()
    {
      // This call is required by the Windows Form Designer.
      InitializeComponent();
      // Menu item states are recomputed from the current selection each time the menu opens.
      contextMenu1.Popup += new EventHandler(contextMenu1_Popup);
    }

    /// <summary>
    /// Call before BindDataSet so that these callbacks are used there; any argument may be null,
    /// and BindDataSet then skips the matching step.
    /// </summary>
    public void SetHostCallbacks(Control actionsControl, EventHandler columnsValidEvent, EventHandler dataSetValidEvent)
    {
      this.actionsControl = actionsControl;
      this.columnsValidEvent = columnsValidEvent;
      this.dataSetValidEvent = dataSetValidEvent;
    }

    public void SetTableImage(Image tableImage)
    {
      if (tableImage == null)
        throw new ArgumentNullException("tableImage");

      // Clearing first keeps a single image at index 0, which RefreshTables gives to every item.
      tableImageList.Images.Clear();
      Bitmap bitmap = new Bitmap(tableImage);
      try
      {
        // The colour of the top-left pixel, with its alpha dropped, becomes the transparent
        // colour. For example, a bitmap whose corner is magenta shows every magenta pixel as
        // transparent. Any exception from adding the image is swallowed, and the list is then left
        // without an image.
        tableImageList.Images.Add(bitmap, Color.FromArgb(
            bitmap.GetPixel(0, 0).R,
            bitmap.GetPixel(0, 0).G,
            bitmap.GetPixel(0, 0).B));
      }
      catch { }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }


    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new Container();
      this.tableImageList = new ImageList(this.components);
      this.contextMenu1 = new ContextMenu();
      this.miConfigure = new MenuItem();
      this.miPreview = new MenuItem();
      this.miCreateColumns = new MenuItem();
      this.miRel = new MenuItem();
      this.miRename = new MenuItem();
      this.miProperties = new MenuItem();
      this.miRemove = new MenuItem();
      this.pnListView = new Panel();
      this.panelListViewContainer = new Panel();
      this.tableListView = new ListView();
      this.chName = new ColumnHeader();
      this.chType = new ColumnHeader();
      this.miList = new MenuItem();
      this.pnListView.SuspendLayout();
      this.panelListViewContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableImageList
      // 
      this.tableImageList.ImageSize = new System.Drawing.Size(16, 16);
      this.tableImageList.TransparentColor = System.Drawing.Color.Magenta;
      // 
      // contextMenu1
      // 
      this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            miConfigure,
            miPreview,
            this.miCreateColumns,
            miRel,
            miRename,
            miProperties,
            miRemove});
      // 
      // miConfigure
      // 
      this.miConfigure.DefaultItem = true;
      this.miConfigure.Index = 0;
      this.miConfigure.Text = "&Configure Data Table...";
      this.miConfigure.Click += new System.EventHandler(this.OnConfigureClick);
      // 
      // miPreview
      // 
      this.miPreview.Index = 1;
      this.miPreview.Text = "&Preview Data...";
      this.miPreview.Click += new System.EventHandler(this.OnPreviewClick);
      // 
      // miCreateColumns
      // 
      this.miCreateColumns.Index = 2;
      this.miCreateColumns.Text = "Cre&ate columns";
      this.miCreateColumns.Click += new System.EventHandler(this.OnCreateColumnsClick);
      // 
      // miRel
      // 
      this.miRel.Index = 3;
      this.miRel.Text = "-";
      // 
      // miRename
      // 
      this.miRename.Index = 4;
      this.miRename.Text = "&Rename";
      this.miRename.Click += new System.EventHandler(this.OnRenameClick);
      // 
      // miProperties
      // 
      this.miProperties.Index = 5;
      this.miProperties.Text = "&Show properties";
      this.miProperties.Click += new System.EventHandler(this.OnPropertiesClick);
      // 
      // miRemove
      // 
      this.miRemove.Index = 6;
      this.miRemove.Text = "Re&move";
      this.miRemove.Click += new System.EventHandler(this.OnRemoveClick);
      // 
      // pnListView
      // 
      this.pnListView.Controls.Add(this.panelListViewContainer);
      this.pnListView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnListView.Location = new System.Drawing.Point(0, 0);
      this.pnListView.Name = "pnListView";
      this.pnListView.Size = new System.Drawing.Size(150, 150);
      this.pnListView.TabIndex = 3;
      this.pnListView.Paint += new PaintEventHandler(this.pnListView_Paint);
      // 
      // panelListViewContainer
      // 
      this.panelListViewContainer.Anchor =
          ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) |
          AnchorStyles.Right));
      this.panelListViewContainer.Controls.Add(this.tableListView);
      this.panelListViewContainer.Location = new Point(1, 1);
      this.panelListViewContainer.Name = "panelListViewContainer";
      this.panelListViewContainer.Size = new Size(148, 148);
      this.panelListViewContainer.TabIndex = 5;
      // 
      // tableListView
      // 
      this.tableListView.AllowDrop = true;
      this.tableListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.tableListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.chName,
            this.chType});
      this.tableListView.ContextMenu = this.contextMenu1;
      this.tableListView.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableListView.FullRowSelect = true;
      this.tableListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this.tableListView.LabelEdit = true;
      this.tableListView.LargeImageList = this.tableImageList;
      this.tableListView.Location = new System.Drawing.Point(0, 0);
      this.tableListView.MultiSelect = false;
      this.tableListView.Name = "lvTables";
      this.tableListView.Size = new System.Drawing.Size(148, 148);
      this.tableListView.SmallImageList = this.tableImageList;
      this.tableListView.TabIndex = 4;
      this.tableListView.Visible = false;
      this.tableListView.KeyDown += new KeyEventHandler(this.lvTables_KeyDown);
      this.tableListView.SelectedIndexChanged += new EventHandler(this.lvTables_SelectedIndexChanged);
      this.tableListView.AfterLabelEdit += new LabelEditEventHandler(lvTables_AfterLabelEdit);
      this.tableListView.DoubleClick += new EventHandler(lvTables_DoubleClick);
      this.tableListView.Leave += new EventHandler(lvTables_Leave);
      // 
      // chName
      // 
      this.chName.Text = "Table";
      this.chName.Width = 120;
      // 
      // chType
      // 
      this.chType.Text = "Table type";
      this.chType.Width = 120;
      // 
      // miList
      // 
      this.miList.Checked = true;
      this.miList.Index = -1;
      this.miList.RadioCheck = true;
      this.miList.Text = "&Large Icons";
      // 
      // DataSetEditorControl
      // 
      this.Controls.Add(this.pnListView);
      this.Name = "DataSetEditorControl";
      this.pnListView.ResumeLayout(false);
      this.panelListViewContainer.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Mirrors the ListView selection into the designer's selection service so the property browser
    /// shows the picked table; an empty selection instead schedules a return to the data set.
    /// </summary>
    private void lvTables_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        IDesignerHost host = dataSet != null && dataSet.Site != null ?
            (IDesignerHost)dataSet.Site.GetService(typeof(IDesignerHost)) : null;
        ISelectionService selectionService = host != null ?
            (ISelectionService)host.GetService(typeof(ISelectionService)) : null;
        if (selectionService != null)
        {
          if (tableListView.SelectedItems.Count > 0)
          {
            try
            {
              // Set before the selection changes so that a BindDataSet call made during the change
              // returns without rebinding; the finally clears it even if the service throws.
              inSelectionUpdate = true;

              // A table was picked, so any pending restore to the whole data set is cancelled.
              if (timerSelectTable != null)
              {
                timerSelectTable.Dispose();
                timerSelectTable = null;
              }

              selectionService.SetSelectedComponents(new object[] { tableListView.SelectedItems[0].Tag as IComponent });
              selectionService.SetSelectedComponents(new object[] { tableListView.SelectedItems[0].Tag as IComponent });
            }
            finally
            {
              inSelectionUpdate = false;
            }
          }
          else if (timerSelectTable == null)
          {
            /* If user selects region between list items or ListView loses focus */
            /* In this case SolutionExplorer can window obtain focus and can                                  */
            /* select project item if it select any event after our selection..                               */
            /* So we have to wait when SolutionExplorer handle its WmLButtonDown event. */
            timerSelectTable = new Timer();
            // 100 ms one-shot delay: RestoreTableSelectionTimerTick disposes the timer on its
            // first tick.
            timerSelectTable.Interval = 100;
            timerSelectTable.Tick += new EventHandler(RestoreTableSelectionTimerTick);
            timerSelectTable.Start();
          }
        }
      }
      catch (Exception ex)
      {
        // Exceptions from the designer services are shown in a message box and do not leave the
        // event handler.
        ShowError(ex);
      }
    }

    /// <summary>
    /// Disposes and clears the timer first, so the field is null again and a later empty selection
    /// can start a new one. It then selects the data set while inSelectionUpdate is set.
    /// </summary>
    private void RestoreTableSelectionTimerTick(object sender, EventArgs e)
    {
      if (timerSelectTable != null)
      {
        timerSelectTable.Dispose();
        timerSelectTable = null;
      }

      IDesignerHost host = dataSet != null && dataSet.Site != null ?
          (IDesignerHost)dataSet.Site.GetService(typeof(IDesignerHost)) : null;
      ISelectionService selectionService = host != null ?
          (ISelectionService)host.GetService(typeof(ISelectionService)) : null;
      if (selectionService != null)
      {
        inSelectionUpdate = true;
        try
        {
          selectionService.SetSelectedComponents(new object[] { dataSet });
          selectionService.SetSelectedComponents(new object[] { dataSet });
        }
        finally
        {
          inSelectionUpdate = false;
        }
      }
    }

    /// <summary>
    /// Reports a change with no member and no old or new values, which marks the designer document
    /// as modified; it does nothing for a null component or before BindDataSet has found the change
    /// service.
    /// </summary>
    private void SetModified(IComponent component)
    {
      if (componentChangeService != null && component != null)
      {
        componentChangeService.OnComponentChanged(component, null, null, null);
      }
    }

    /// <summary>
    /// Rebuilds the list from scratch: one item per table in collection order, labelled with the
    /// table name, using image 0, with the DataTable in Tag and a gray subitem holding the runtime
    /// type name. With no data set, the list is hidden instead.
    /// </summary>
    private void RefreshTables()
    {
      if (dataSet != null)
      {
        tableListView.Visible = true;
        tableListView.Items.Clear();
        ListViewItem item;
        foreach (DataTable table in dataSet.Tables)
        {
          item = new ListViewItem(table.TableName, 0);
          item.Tag = table;
          item.SubItems.Add(table.GetType().Name, SystemColors.GrayText, tableListView.BackColor, tableListView.Font);
          tableListView.Items.Add(item);
        }
      }
      else
        tableListView.Visible = false;
    }

    /// <summary>
    /// Returns defaultTableName, or that name with the smallest numeric suffix that no sited
    /// component uses. Setting i to -1 after a match restarts the scan, so every component is
    /// checked again against the new name. For example, if components named Table and Table1 exist,
    /// the result is Table2. An empty or null collection returns the default at once.
    /// </summary>
    private static string GetUniqueDataTableName(string defaultTableName, ComponentCollection components)
    {
      if (components == null || components.Count == 0)
        return defaultTableName;

      string name = defaultTableName;
      int num = 0;
      for (int i = 0; i < components.Count; i++)
      {
        if (components[i].Site.Name == name)
        {
          name = defaultTableName + (++num).ToString();
          i = -1;
        }
      }
      return name;
    }

    internal void AddTable()
    {
      if (dataSet != null)
      {
        // The table name is made unique only among the data set's tables; the designer site name
        // is made unique separately below.
        string tableName = this.MakeTableNameUnique("Table");

        JallaRel.Common.DbDataTable dataTable = dataSet.CreateDataTable();
        ((System.Data.DataTable)dataTable).TableName = tableName;

        IDesignerHost host = (IDesignerHost)dataSet.Site.GetService(typeof(IDesignerHost));

        dataSet.Tables.Add(dataTable);

        // The new table shares the data set's connection.
        dataTable.Connection = dataSet.Connection;

        if (host != null)
        {
          // The site name can get a further suffix when another component already uses it, so the
          // site name and TableName may differ.
          tableName = GetUniqueDataTableName(tableName, host.Container.Components);
          host.Container.Add(dataTable, tableName);
          // Keeps the sited table out of the component tray.
          dataTable.DesignTimeVisible = false;
        }

        this.RefreshTables();
        this.SetModified(dataSet);
      }
    }

    /// <summary>
    /// Removes the selected table from the designer container and then from the data set.
    /// inSelectionUpdate is held during the container removal so that any selection change it
    /// causes does not rebind the list. With no selection or no data set, nothing happens.
    /// </summary>
    internal void RemoveSelectedTable()
    {
      if (tableListView.SelectedItems.Count > 0 && dataSet != null)
      {
        DataTable table = (DataTable)tableListView.SelectedItems[0].Tag;
        IDesignerHost host = (IDesignerHost)dataSet.Site.GetService(typeof(IDesignerHost));
        if (host != null)
        {
          inSelectionUpdate = true;
          try
          {
            host.Container.Remove(table);
          }
          finally
          {
            inSelectionUpdate = false;
          }
        }
        dataSet.Tables.Remove(table);

        this.RefreshTables();
        this.SetModified(dataSet);
      }
    }

    /// <summary>
    /// Opens the UITypeEditor registered for the Relations collection, with one
    /// EditorServiceContext serving as both the context and the service provider. The data set is
    /// marked modified whether or not anything was edited. If no editor is registered, nothing
    /// happens.
    /// </summary>
    internal void EditRelations()
    {
      if (dataSet != null)
      {
        Object editor = TypeDescriptor.GetEditor(dataSet.Relations, typeof(UITypeEditor));
        if (editor is UITypeEditor)
        {
          ITypeDescriptorContext context = new EditorServiceContext(dataSet);
          ((UITypeEditor)editor).EditValue(context, context, dataSet.Relations);
          this.SetModified(dataSet);
        }
      }
    }

    /// <summary>
    /// Rebuilds the table's mapping as an identity map: the source table is "Table", the data set
    /// table is the current TableName, and each column maps to itself. For example, columns ID and
    /// Name give ID→ID and Name→Name.
    /// </summary>
    private void ShowColumns(JallaRel.Common.DbDataTable table)
    {
      table.TableMapping.DataSetTable = table.TableName;
      table.TableMapping.SourceTable = "Table";
      table.TableMapping.ColumnMappings.Clear();
      foreach (DataColumn column in table.Columns)
      {
        table.TableMapping.ColumnMappings.Add(column.ColumnName, column.ColumnName);
      }
    }

    /// <summary>
    /// Returns early when there is no data set or no IDE project. After that, the steps run in a
    /// fixed order: deactivate the tables, ensure each table has columns and mappings, choose a
    /// file, build the adapters and the helper, generate code, and re-site the new instance.
    /// </summary>
    internal void SaveSchema()
    {
      if (dataSet == null)
        return;

      IIdeProject project = null;
      if (dataSet != null && dataSet.Site != null)
        project = IdeFactory.CreateProject((IDesignerHost)((MarshalByValueComponent)dataSet).Site.GetService(typeof(IDesignerHost)));
      if (project == null)
      {
        MessageBox.Show("Unable save schema. No project selected.",
            (Parent == null ? "DataSet" : Parent.Text), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }

      // Constraint enforcement is switched off while each DbDataTable is deactivated and is then
      // restored to its previous value.
      bool wasEnforce = dataSet.EnforceConstraints;
      dataSet.EnforceConstraints = false;
      foreach (DataTable table in dataSet.Tables)
      {
        if (table is JallaRel.Common.DbDataTable)
          ((JallaRel.Common.DbDataTable)table).Active = false;
      }
      dataSet.EnforceConstraints = wasEnforce;

      #region Create columns
      // Runs only when a create-columns handler was bound. Tables with no columns go to
      // noColumnTabled, with their quoted names in sb; the other DbDataTables go to
      // configuredTables.
      ArrayList noColumnTabled = new ArrayList();
      ArrayList configuredTables = new ArrayList();
      StringBuilder sb = new StringBuilder();
      if (CreateColumnsEvent != null)
      {
        foreach (DataTable table in dataSet.Tables)
        {
          if (table is JallaRel.Common.DbDataTable)
          {
            if (table.Columns.Count == 0)
            {
              noColumnTabled.Add(table);
              if (sb.Length > 0)
                sb.AppendFormat(", '{0}'", table.TableName);
              else
                sb.AppendFormat("'{0}'", table.TableName);
            }
            else
              configuredTables.Add(table);
          }
        }

        if (noColumnTabled.Count > 0)
        {
          // The message adapts to the count: one table 'A' gives "Table 'A' has no columns", and
          // two give "Tables 'A', 'B' have no columns".
          if (MessageBox.Show(String.Format("Table{0} {1} ha{2} no columns.\r\nDo you want to create them automatically?", (noColumnTabled.Count > 1 ? "s" : ""), sb.ToString(), (noColumnTabled.Count > 1 ? "ve" : "s")), Const_PlugIn_Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
          {
            foreach (DataTable table in noColumnTabled)
            {
              // The column count is checked again after the handler runs; if it is still zero, the
              // whole save stops before any file is chosen or written.
              CreateColumnsEvent(table, null);
              if (table.Columns.Count == 0)
              {
                MessageBox.Show(String.Format("Colums of table '{0}' were not created.\r\nCannot save DataSet schema without columns.", table.TableName), Const_PlugIn_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
              }
              ShowColumns((JallaRel.Common.DbDataTable)table);
            }
          }
          else
          {
            // Declining to create the columns also stops the save.
            MessageBox.Show("Cannot save DataSet schema without columns.", Const_PlugIn_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
          }
        }

        // Tables that already had columns but no column mappings get identity mappings.
        foreach (DataTable table in configuredTables)
        {
          if ((((JallaRel.Common.DbDataTable)table).TableMapping.ColumnMappings.Count == 0))
            ShowColumns((JallaRel.Common.DbDataTable)table);
        }
      }
      #endregion

      string filename = null;
      Type type = dataSet.GetType();
      // A data set counts as typed only when its class derives from DbDataSet through at least one
      // intermediate class; a DbDataSet or a direct subclass of it does not.
      bool isTypedDataSet = type.IsSubclassOf(typeof(JallaRel.Common.DbDataSet)) && type.BaseType != typeof(JallaRel.Common.DbDataSet);
      if (isTypedDataSet)
      {
        Hashtable info = new Hashtable();
        TypeHelpers.GetTypedDataSetInfo(project,
            typeof(JallaRel.Common.DbDataSet), info);
        // The file is found by the type's full name in the project's typed data set map; the
        // result is null when the type is not listed.
        filename = info[dataSet.GetType().FullName] as string;
      }
      if (type.BaseType == typeof(JallaRel.Common.DbDataSet) || filename == null)
      {
        using (SaveFileDialog saveXsdDialog = new SaveFileDialog())
        {
          saveXsdDialog.Filter = "DataSet schema files (*.xsd)|*.xsd";
          saveXsdDialog.FilterIndex = 0;
          // Proposes a file in the project's directory, named after DataSetName. If MyData.xsd and
          // MyData1.xsd both exist, MyData2.xsd is proposed. Cancelling the dialog leaves filename
          // null, and nothing further is done.
          string fmt = Path.GetDirectoryName(project.Path) + Path.DirectorySeparatorChar + dataSet.DataSetName + "{0}.xsd";
          if (File.Exists(saveXsdDialog.FileName = String.Format(fmt, "")))
          {
            int i = 1;
            while (File.Exists(saveXsdDialog.FileName = String.Format(fmt, i)))
              i++;
          }
          if (saveXsdDialog.ShowDialog() == DialogResult.OK)
          {
            filename = saveXsdDialog.FileName;
            // DataSetName takes the chosen file name without its extension; for data sets that are
            // not typed, this name later forms the type name that is looked up.
            dataSet.DataSetName = Path.GetFileNameWithoutExtension(filename);
          }
        }
      }
      if (filename != null)
      {
        // For subclasses, walks up to the class directly below DbDataSet and appends "Generator".
        // For example, MyTyped → FooDataSet → DbDataSet gives FooDataSetGenerator. dataSetType
        // stays at that class and is used below to pick the helper.
        string defaultGenerator = "MSDataSetGenerator";
        Type dataSetType = dataSet.GetType();
        if (dataSetType.IsSubclassOf(typeof(JallaRel.Common.DbDataSet)))
        {
          while (dataSetType.BaseType != typeof(JallaRel.Common.DbDataSet))
            dataSetType = dataSetType.BaseType;
          defaultGenerator = dataSetType.Name + "Generator";
        }

        // Only DbDataTables with a select command get an adapter for the schema export.
        List<IDbDataAdapter> dataAdapters = new List<IDbDataAdapter>();
        foreach (DataTable dataTable in dataSet.Tables)
        {
          if ((dataTable is JallaRel.Common.DbDataTable) &&
              (((JallaRel.Common.DbDataTable)dataTable).SelectCommand != null))
          {
            dataAdapters.Add(new TableSchemaAdapter(dataTable as JallaRel.Common.DbDataTable));
          }
        }

        SchemaExporter generatorParts = new SchemaExporter();
        generatorParts.GetDataAdapters().AddRange(dataAdapters);
        generatorParts.SaveSchemaInSource = true;
        ArrayList helpers = new ArrayList();

        #region Find helper implementation
        // Each subkey of this LocalMachine key is read for a helper service value, and every
        // helper that LoadDataSetHelper returns as non-null is collected.
        RegistryKey pluginKey = Registry.LocalMachine.OpenSubKey("Software\\Devart");
        if (pluginKey != null)
        {
          foreach (string keyName in pluginKey.GetSubKeyNames())
          {
            RegistryKey key = pluginKey.OpenSubKey(keyName);
            try
            {
              string dswHelperService = (string)key.GetValue("DswHelperServiceNET2");
              IDataSetHelperService helper = DataSetHelpers.LoadDataSetHelper(dswHelperService);
              if (helper != null)
                helpers.Add(helper);
            }
            finally
            {
              if (key != null)
                key.Dispose();
            }
          }
        }
        // The first helper whose DataSetType equals the class found above is used; if none
        // matches, InvalidOperationException leaves SaveSchema, which has no catch.
        IDataSetHelperService dataSetHelper = null;
        foreach (IDataSetHelperService helper in helpers)
        {
          if (helper.DataSetType == dataSetType)
          {
            dataSetHelper = helper;
            break;
          }
        }
        if (dataSetHelper == null)
          throw new InvalidOperationException("Cannot load provider helper.");
        #endregion

        // When generation succeeds, the old data set is removed and the custom tool is run on the
        // project item at the saved path. An instance of the generated type is then sited under
        // the old site name and selected.
        if (DataSetHelpers.GenerateCodeForTypedDataSet(dataSet, dataSet.DataSetName,
            filename, project, true, defaultGenerator, "DataSet Editor",
            generatorParts, dataSetHelper))
        {
          // The container, host and site name are captured before Remove, because the component is
          // no longer sited after it is removed.
          IContainer container = dataSet.Site.Container;
          IDesignerHost host = (IDesignerHost)dataSet.Site.GetService(typeof(IDesignerHost));
          string dataSetName = dataSet.Site.Name;
          // A typed set keeps its full type name; otherwise the name is the project's default
          // namespace, a dot and DataSetName. For example, namespace App and name Orders give
          // App.Orders.
          string typeString = isTypedDataSet ?
              dataSet.GetType().FullName :
              project.DefaultNamespace + "." + dataSet.DataSetName;
          container.Remove(dataSet);
          foreach (IIdeProjectItem projectItem in project.Items)
          {
            if (projectItem.Path == filename)
            {
              projectItem.RunCustomTool();
              break;
            }
          }

          // If the host cannot resolve the type, this.dataSet keeps the removed instance, and that
          // instance is added back under the same name.
          Type newDataSetType = (host == null) ? null : host.GetType(typeString);
          if (newDataSetType != null)
            this.dataSet = (DbDataSet)Activator.CreateInstance(newDataSetType);

          if (this.dataSet != null)
          {
            container.Add(this.dataSet, dataSetName);
            ISelectionService selectionService = (ISelectionService)host.GetService(typeof(ISelectionService));
            if (selectionService != null)
            {
              selectionService.SetSelectedComponents(new IComponent[] { this.dataSet });
            }
          }
        }
      }
    }

    /// <summary>
    /// Uses the same restart-on-match scan as GetUniqueDataTableName, but over the data set's table
    /// names. For example, with tables Table and Table1, the result is Table2.
    /// </summary>
    private string MakeTableNameUnique(string baseName)
    {
      if (dataSet == null)
        return baseName;

      string newName = baseName;
      int index = 0;
      for (int i = 0; i < dataSet.Tables.Count; i++)
      {
        if (dataSet.Tables[i].TableName == newName)
        {
          newName = baseName + (++index).ToString();
          i = -1;
        }
      }
      return newName;
    }



    private void lvTables_AfterLabelEdit(object sender, LabelEditEventArgs e)
    {
      try
      {
        // e.Label is null when the edit is cancelled, and the name is then left unchanged. A name
        // that clashes with another table in the data set makes the TableName setter throw, and
        // the error is shown in a message box.
        DataTable table = tableListView.Items[e.Item].Tag as DataTable;
        if ((table != null) && (e.Label != null))
        {
          table.TableName = e.Label;
          this.SetModified(table);
        }
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// Starts in-place editing, which LabelEdit allows; the new name is applied in
    /// lvTables_AfterLabelEdit.
    /// </summary>
    internal void OnRenameClick(object sender, EventArgs e)
    {
      if (tableListView.SelectedItems.Count > 0)
      {
        tableListView.SelectedItems[0].BeginEdit();
      }
    }


    internal void OnPropertiesClick(object sender, EventArgs e)
    {
      ToolWindowHelper.AllowPropertyBrowser();
      // Makes the selected table the designer selection before the property browser is shown.
      lvTables_SelectedIndexChanged(sender, e);
      if (uiService != null)
      {
        uiService.ShowToolWindow(StandardToolWindows.PropertyBrowser);
        ToolWindowHelper.AllowPropertyBrowser(StandardToolWindows.PropertyBrowser, true);
      }
    }

    internal void OnRemoveClick(object sender, EventArgs e)
    {
      try
      {
        RemoveSelectedTable();
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// The handler receives the selected item's Tag table as sender; nothing is raised with no
    /// selection or no handler.
    /// </summary>
    internal void OnConfigureClick(object sender, EventArgs e)
    {
      try
      {
        if (ConfigureDataTableEvent != null && tableListView.SelectedItems.Count > 0)
          ConfigureDataTableEvent(tableListView.SelectedItems[0].Tag, null);
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    internal void OnCreateColumnsClick(object sender, EventArgs e)
    {
      try
      {
        if (tableListView.SelectedItems.Count > 0 && CreateColumnsEvent != null)
          CreateColumnsEvent(tableListView.SelectedItems[0].Tag, null);
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    internal void OnPreviewClick(object sender, EventArgs e)
    {
      try
      {
        if (CreateDataTableEvent != null && tableListView.SelectedItems.Count > 0)
          CreateDataTableEvent(tableListView.SelectedItems[0].Tag, null);
      }
      catch (Exception ex)
      {
        ShowError(ex);
      }
    }

    /// <summary>
    /// F2 renames and Delete removes the selected table, through the same paths as the menu.
    /// </summary>
    private void lvTables_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.F2)
      {
        OnRenameClick(this, null);
      }
      else if (e.KeyCode == Keys.Delete)
      {
        OnRemoveClick(this, null);
      }
    }

    /// <summary>
    /// Double-click does the same as the menu's default Configure item.
    /// </summary>
    private void lvTables_DoubleClick(object sender, EventArgs e)
    {
      OnConfigureClick(sender, e);
    }

    internal void BindDataSet(JallaRel.Common.DbDataSet designData, Image tableImage, IUIService service, EventHandler configureData, EventHandler createData, EventHandler createColumns)
    {
      // Ignores bind requests made while this control is changing the selection itself.
      if (inSelectionUpdate)
        return;

      this.dataSet = designData;

      this.RefreshTables();
      this.SetTableImage(tableImage);

      if (designData != null)
        tableListView.Focus();
      if (actionsControl != null)
        actionsControl.Enabled = (designData != null);
      if (dataSetValidEvent != null)
        dataSetValidEvent(this, designData == null ? null : new EventArgs());
      // Column creation is reported as unavailable (null args) for a null data set or a typed one,
      // and as available otherwise.
      if (columnsValidEvent != null)
        columnsValidEvent(this, designData == null || (designData.GetType().IsSubclassOf(typeof(JallaRel.Common.DbDataSet)) && designData.GetType().BaseType != typeof(JallaRel.Common.DbDataSet)) ? null : new EventArgs());

      uiService = service;
      ConfigureDataTableEvent = configureData;
      CreateDataTableEvent = createData;
      CreateColumnsEvent = createColumns;

      // Unsubscribes from the previous change service before the new one is looked up, so
      // rebinding does not leave duplicate subscriptions; an unsited data set leaves the field
      // null.
      if (componentChangeService != null)
        componentChangeService.ComponentChanged -= new ComponentChangedEventHandler(ComponentChanged);

      IDesignerHost host = (designData == null || designData.Site == null) ?
          null : (IDesignerHost)designData.Site.GetService(typeof(IDesignerHost));

      componentChangeService = (host == null) ?
          null : (IComponentChangeService)host.GetService(typeof(IComponentChangeService));

      if (componentChangeService != null)
        componentChangeService.ComponentChanged += new ComponentChangedEventHandler(ComponentChanged);
    }

    private void ComponentChanged(object sender, ComponentChangedEventArgs e)
    {
      // Only changes to tables that belong to the bound data set rebuild the list.
      if (dataSet != null && e.Component is DataTable && ((DataTable)e.Component).DataSet == dataSet)
      {
        this.RefreshTables();
      }
    }

    internal void ShowError(Exception ex)
    {
      MessageBox.Show(ex.Message, Const_PlugIn_Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    internal void SetListViewStyle(View view)
    {
      tableListView.View = view;
    }

    /// <summary>
    /// Fills the panel and draws a one-pixel shadow border; the 148×148 inner panel sits at (1,1)
    /// inside the 150×150 panel, so the border shows around the list.
    /// </summary>
    private void pnListView_Paint(object sender, PaintEventArgs e)
    {
      using (Graphics graph = pnListView.CreateGraphics())
      {
        Rectangle rect = new Rectangle(0, 0, pnListView.Width, pnListView.Height);
        graph.FillRectangle(new SolidBrush(pnListView.BackColor), rect);
        ControlPaint.DrawBorder(graph, rect, SystemColors.ButtonShadow, ButtonBorderStyle.Solid);
      }
    }

    private void contextMenu1_Popup(object sender, EventArgs e)
    {
      // Every item is enabled only while a table is selected.
      miConfigure.Enabled =
          miPreview.Enabled =
          miCreateColumns.Enabled =
          miList.Enabled =
          miProperties.Enabled =
          miRemove.Enabled =
          miRename.Enabled = tableListView.SelectedItems.Count > 0;
    }

    private void lvTables_Leave(object sender, EventArgs e)
    {
      // When focus leaves the list, the designer selection returns to the whole data set.
      if (dataSet != null)
      {
        IDesignerHost host = (dataSet == null || dataSet.Site == null) ?
            null : (IDesignerHost)dataSet.Site.GetService(typeof(IDesignerHost));
        ISelectionService selectionService = (host == null) ?
            null : (ISelectionService)host.GetService(typeof(ISelectionService));
        if (selectionService != null)
        {
          selectionService.SetSelectedComponents(new object[] { dataSet });
        }
      }
    }

    internal void ReleaseContextMenu()
    {
      // Detaches and disposes the menu; contextMenu1 is null afterwards.
      tableListView.ContextMenu = null;
      contextMenu1.Dispose();
      contextMenu1 = null;
    }

    internal ListView GetTableListView()
    {
      return tableListView;
    }

    /// <summary>
    /// A minimal editor context and service provider for EditRelations: dialogs are shown modally,
    /// and drop-down requests do nothing.
    /// </summary>
    private class EditorServiceContext : IWindowsFormsEditorService, ITypeDescriptorContext
    {
      private System.Data.DataSet dataSet;

      public EditorServiceContext(System.Data.DataSet dataSet)
      {
        if (dataSet == null)
          throw new ArgumentNullException("dataSet");
        this.dataSet = dataSet;
      }

      /// <summary>
      /// Looks up services in this order: itself as the editor service, then the data set's site,
      /// then a new instance of a concrete requested type. An abstract or interface type that the
      /// site does not supply raises NotSupportedException.
      /// </summary>
      public object GetService(Type serviceType)
      {
        if (serviceType == typeof(IWindowsFormsEditorService))
          return this;
        if (dataSet.Site != null)
        {
          object service = dataSet.Site.GetService(serviceType);
          if (service != null)
            return service;
        }
        if (!serviceType.IsAbstract && !serviceType.IsInterface)
        {
          object service = Activator.CreateInstance(serviceType);
          if (service != null)
            return service;
        }
        throw new NotSupportedException(
            string.Format("Type {0} not supported by EditorHelper.GetService().", serviceType.FullName));
      }

      public void CloseDropDown()
      {
      }

      public void DropDownControl(Control control)
      {
      }

      public DialogResult ShowDialog(Form form)
      {
        return form.ShowDialog();
      }

      IContainer System.ComponentModel.ITypeDescriptorContext.Container
      {
        get { return (dataSet.Site == null) ? null : dataSet.Site.Container; }
      }

      object System.ComponentModel.ITypeDescriptorContext.Instance
      {
        get { return dataSet; }
      }

      void System.ComponentModel.ITypeDescriptorContext.OnComponentChanged()
      {
      }

      /// <summary>
      /// Always allows the change; the change itself is reported by EditRelations through
      /// SetModified.
      /// </summary>
      bool System.ComponentModel.ITypeDescriptorContext.OnComponentChanging()
      {
        return true;
      }

      PropertyDescriptor System.ComponentModel.ITypeDescriptorContext.PropertyDescriptor
      {
        get
        {
          // Finds the data set's Relations property by name, case-sensitively.
          PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(dataSet);
          return properties.Find("Relations", false) as PropertyDescriptor;
        }
      }
    }

    /// <summary>
    /// Exposes a DbDataTable as an IDbDataAdapter for SchemaExporter. The mappings are copied once,
    /// at construction; the commands are read from and written to the table on each access.
    /// </summary>
    private class TableSchemaAdapter : JallaRel.Common.DbDataAdapter, System.Data.IDbDataAdapter
    {
      private readonly JallaRel.Common.DbDataTable dataTable;

      public TableSchemaAdapter(JallaRel.Common.DbDataTable dataTable)
      {
        this.dataTable = dataTable;
        // Cleared so that the adapter holds exactly one mapping, copied from the table.
        TableMappings.Clear();

        DataTableMapping mapping = new DataTableMapping(
            dataTable.TableMapping.SourceTable, dataTable.TableMapping.DataSetTable);
        foreach (DataColumnMapping columnMapping in dataTable.TableMapping.ColumnMappings)
        {
          mapping.ColumnMappings.Add(columnMapping.SourceColumn, columnMapping.DataSetColumn);
        }
        TableMappings.Add(mapping);
      }

      IDbCommand IDbDataAdapter.SelectCommand
      {
        get { return dataTable.SelectCommand; }
        // The setter casts to DbCommand, so a command of another type throws InvalidCastException.
        set { dataTable.SelectCommand = (System.Data.Common.DbCommand)value; }
      }

      IDbCommand IDbDataAdapter.InsertCommand
      {
        get { return dataTable.InsertCommand; }
        set { dataTable.InsertCommand = (System.Data.Common.DbCommand)value; }
      }

      IDbCommand IDbDataAdapter.UpdateCommand
      {
        get { return dataTable.UpdateCommand; }
        set { dataTable.UpdateCommand = (System.Data.Common.DbCommand)value; }
      }

      IDbCommand IDbDataAdapter.DeleteCommand
      {
        get { return dataTable.DeleteCommand; }
        set { dataTable.DeleteCommand = (System.Data.Common.DbCommand)value; }
      }
    }
  }
}
