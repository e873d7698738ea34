/*
 * Dialog that builds a DataSet from the data adapters placed on a component designer surface.
 * BuildAdapterList collects every IDbDataAdapter in the designer's container into adapterList, and
 * FillTableList adds them in the same order to lbxTables, so a list index doubles as an
 * adapterList index. Checking an item fetches that adapter's schema once through GetSchema. On
 * acceptance, GenerateDataSet merges the checked schemas into a new or existing DataSet type,
 * writes it as an .xsd, adds it to the project with the dataset generator custom tool and can
 * place an instance on the designer, all inside one designer transaction.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using EnvDTE;
using VSLangProj;

namespace JallaRel.Common.Design
{
  public class GenerateDataSetForm : ComponentEditorForm 
  {
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.RadioButton rbExisting;
    private JallaRel.Common.Design.DataSetComboBox cbExisting;
    private System.Windows.Forms.RadioButton rbNew;
    private System.Windows.Forms.TextBox edNew;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.CheckedListBox lbxTables;
    private System.Windows.Forms.CheckBox chkAdd;
    /// <summary>
    /// Source of the project item, designer transactions, component creation and type resolution
    /// for every step of generation.
    /// </summary>
    private System.ComponentModel.Design.IDesignerHost designerHost;

    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Holds AdapterInfo entries in the same order as lbxTables items; GenerateDataSet relies on
    /// that to map checked indices back to adapters.
    /// </summary>
    private ArrayList adapterList = new ArrayList();

    public GenerateDataSetForm(IDesignerHost designerHost)
    {
      this.designerHost = designerHost;

      InitializeComponent();

      // The combo box is built here rather than in InitializeComponent because it needs the
      // containing project, so its layout is set by hand.
      EnvDTE.Project project = ((ProjectItem)designerHost.GetService(typeof(ProjectItem))).ContainingProject;
      cbExisting = new JallaRel.Common.Design.DataSetComboBox(project, false);
      cbExisting.Location = new System.Drawing.Point(104, 66);
      cbExisting.Name = "cbExisting";
      cbExisting.Size = new System.Drawing.Size(252, 21);
      cbExisting.TabIndex = 105;

      this.Controls.Add(this.cbExisting);
    }
    
    /// <summary>
    /// List item for one adapter, carrying its validity and, once loaded, its schema.
    /// </summary>
    private class AdapterInfo 
    {
      public IDbDataAdapter dataAdapter;
      public bool valid;
      public DataSet schema;
      /// <summary>
      /// Produces text such as "Customers (sqlDataAdapter1)": the first table mapping's DataSet
      /// table name, or a fixed label when there is no mapping or the adapter is not valid,
      /// followed by the component's site name.
      /// </summary>
      public override string ToString()
      {
        if ( dataAdapter == null ) return base.ToString();

        string result;
        if ( valid )
        {
          if ( dataAdapter.TableMappings.Count > 0 )
            result = ((ITableMapping)dataAdapter.TableMappings[0]).DataSetTable;
          else
            result = "Default recordset";
        }
        else
          result = "Schema unavailable";

        result += " (" + ((IComponent)dataAdapter).Site.Name + ")";

        return result;
      }
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
          components.Dispose();
      }
      base.Dispose( disposing );
    }

    /// <summary>
    /// Prefers an existing dataset when the combo has any, otherwise switches to a new one, then
    /// fills the adapter list; OK starts disabled because no valid adapter is checked yet unless
    /// one is the edited component.
    /// </summary>
    protected override void Init()
    {
      edNew.Text = GetDefaultDataSetName();
      rbExisting.Checked = true;
      if (cbExisting.Items.Count > 0 ) 
      {
        cbExisting.Text = cbExisting.Items[0].ToString();
        SelectNextControl(rbExisting, true, true, true, true);
      }
      else 
      {
        rbNew.Checked = true;
        SelectNextControl(rbNew, true, true, true, true);
      }
      BuildAdapterList();
      FillTableList();

      btOK.Enabled = CanGenerate;
    }

    protected override void AcceptChanges()
    {
      GenerateDataSet();
    }

    /// <summary>
    /// Probes the designer item's folder for the first free DataSetN.xsd; with DataSet1.xsd and
    /// DataSet2.xsd present it returns "DataSet3".
    /// </summary>
    private string GetDefaultDataSetName()
    {
      ProjectItem projectItem = (ProjectItem)designerHost.GetService(typeof(ProjectItem));
      string folder = Path.GetDirectoryName( (string)projectItem.Properties.Item( "FullPath" ).Value );
      int number = 1;
      while ( File.Exists( Path.Combine( folder, "DataSet" + number.ToString() + ".xsd" ) ) ) number++;

      return "DataSet" + number.ToString() ;
    }

    private void BuildAdapterList()
    {
      // Loop through the components in the designer, and get a list of all DbDataAdapters.
      for ( int i=0; i < designerHost.Container.Components.Count; i++ )
      {
        IComponent component = designerHost.Container.Components[i];

        if ( component is IDbDataAdapter )
        {
          AdapterInfo adapterInfo = new AdapterInfo();
          adapterInfo.dataAdapter = (IDbDataAdapter)component;
          // An adapter counts as valid only with a select command that has command text, a
          // connection and a non-empty connection string; GetSchema needs all of these.
          adapterInfo.valid = adapterInfo.dataAdapter.SelectCommand != null &&
                              ! Utils.IsEmpty(adapterInfo.dataAdapter.SelectCommand.CommandText) && 
                              adapterInfo.dataAdapter.SelectCommand.Connection != null &&
                              ! Utils.IsEmpty(adapterInfo.dataAdapter.SelectCommand.Connection.ConnectionString);

          adapterList.Add(adapterInfo);
        }
      }
    }

    private void FillTableList()
    {
      for ( int i=0; i < adapterList.Count; i++ ) 
      {
        AdapterInfo adapterInfo = (AdapterInfo) adapterList[i];

        int index = lbxTables.Items.Add(adapterInfo);
        if ( adapterInfo.valid )
        {
          // Valid adapters start checked only when they are the component this editor was opened
          // for; invalid ones are shown as Indeterminate so lbxTables_ItemCheck keeps them locked.
          lbxTables.SetItemChecked( index, adapterInfo.dataAdapter == this.Component );
        } 
        else 
        {
          lbxTables.SetItemCheckState( index, CheckState.Indeterminate );
        }
      }
    }

    /// <summary>
    /// Loads the select command's schema through a fresh connection component of the same type,
    /// swapped in for the duration of FillSchema, then restores the original connection and cancels
    /// the transaction so the temporary component is undone in the designer.
    /// </summary>
    private DataSet GetSchema(IDbDataAdapter dataAdapter ) 
    {
      DataSet result = null;

      DesignerTransaction transaction = designerHost.CreateTransaction();
      IDbConnection originalConnection = dataAdapter.SelectCommand.Connection;
      this.Cursor = SQLCursors.WaitCursor;
      try
      {
        IDbConnection newConnection = (IDbConnection)designerHost.CreateComponent( originalConnection.GetType() );
        newConnection.ConnectionString = originalConnection.ConnectionString;
        newConnection.Open();
        dataAdapter.SelectCommand.Connection = newConnection;

        result = new DataSet();

        try
        {
          // Without table mappings the schema keeps source names; with mappings the mapped DataSet
          // names are used.
          if ( dataAdapter.TableMappings.Count == 0 )
            dataAdapter.FillSchema( result, SchemaType.Source );
          else
            dataAdapter.FillSchema( result, SchemaType.Mapped );
        }
        finally
        {
          newConnection.Close();
        }

        if ( result.Tables.Count > 0 )
        {
          // Only the first table's columns get MaxLength -1, which removes the length limit
          // FillSchema set on them.
          for ( int i=0; i<result.Tables[0].Columns.Count; i++ )
          {
            result.Tables[0].Columns[i].MaxLength = -1;
          }
        }
      }
      finally
      {
        dataAdapter.SelectCommand.Connection = originalConnection;
        transaction.Cancel();
        this.Cursor = Cursors.Default;
      }

      return result;
    }

    /// <summary>
    /// True when at least one item is fully Checked and the chosen dataset name, combo text or new
    /// name, is not empty. CheckedIndices also returns Indeterminate items, hence the explicit
    /// state test.
    /// </summary>
    private bool CanGenerate
    {
      get
      {
        bool oneChecked = false;
        for ( int i=0; i < lbxTables.CheckedIndices.Count; i++ ) 
        {
          if ( lbxTables.GetItemCheckState(lbxTables.CheckedIndices[i]) == CheckState.Checked )
          {
            oneChecked = true;
            break;
          }
        }

        if ( oneChecked )
        {
          if ( rbExisting.Checked )
            return ! Utils.IsEmpty( cbExisting.Text );
          else
            return ! Utils.IsEmpty( edNew.Text );
        }
        else
          return false;
      }
    }


    private void GenerateDataSet()
    {
      int schemasAdded = 0;

      // Counts first so the array holds exactly the fully Checked schemas, skipping Indeterminate
      // items that CheckedIndices also reports.
      int schemasCount = 0;
      for ( int i=0; i < lbxTables.CheckedIndices.Count; i++ ) 
      {
        if ( lbxTables.GetItemCheckState(lbxTables.CheckedIndices[i]) == CheckState.Checked )
        {
          schemasCount++;
        }
      }
      if ( schemasCount > 0 )
      {

        DataSet[] schemas = new DataSet[schemasCount];

        for ( int i=0; i < lbxTables.CheckedIndices.Count; i++ )
        {
          if ( lbxTables.GetItemCheckState(lbxTables.CheckedIndices[i]) == CheckState.Checked )
          {
            schemas[schemasAdded] = ((AdapterInfo)adapterList[lbxTables.CheckedIndices[i]]).schema;
            schemasAdded++;
          }
        }

        string dataSetName = "";
        string dataSetTypeName = "";

        ProjectItem projectItem = (ProjectItem)designerHost.GetService(typeof(ProjectItem));
        EnvDTE.Property defaultNamespaceProperty;

        // A new dataset gets a name qualified by the project's root namespace and starts from a
        // plain DataSet; an existing one is both the name and the type to instantiate.
        if ( rbNew.Checked )
        {
          defaultNamespaceProperty = projectItem.ContainingProject.Properties.Item("RootNamespace");
          dataSetName = (string)defaultNamespaceProperty.Value + "." + edNew.Text;
          dataSetTypeName = "System.Data.DataSet";
        }
        else
        {
          dataSetName = cbExisting.Text;
          dataSetTypeName = cbExisting.Text;
        }

        DesignerTransaction transaction = designerHost.CreateTransaction();
        try
        {
          Type type = designerHost.GetType( dataSetTypeName );
          DataSet dataSet = (DataSet)Activator.CreateInstance( type );

          MergeDataSetSchemas( dataSet, schemas );

          CreateDataSetProjectItem( dataSetName, dataSet, projectItem.ContainingProject );

          if (chkAdd.Checked)
          {
            // Resolves the typed class the custom tool has just generated from the .xsd, so the
            // new component is of that type.
            type = designerHost.GetType(dataSetName);
            designerHost.CreateComponent( type );
          }

          transaction.Commit();
        }
        catch(Exception ex) 
        {
          MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
          transaction.Cancel();
        }
      }
    }

    /// <summary>
    /// Applied in order, so a table or relation with the same name from a later schema replaces the
    /// earlier one in dest.
    /// </summary>
    private void MergeDataSetSchemas( DataSet dest, DataSet[] source )
    {
      for ( int i=0; i < source.Length; i++)
      {
        // Tables
        for ( int j=0; j < source[i].Tables.Count; j++ )
        {
          DataTable t = dest.Tables[source[i].Tables[j].TableName];
          if ( t != null ) dest.Tables.Remove( t );
          dest.Tables.Add(source[i].Tables[j].Clone());
        }

        // Relations
        for ( int j=0; j < source[i].Relations.Count; j++ )
        {
          DataRelation r = dest.Relations[source[i].Relations[j].RelationName];
          if ( r != null ) dest.Relations.Remove(r);
          dest.Relations.Add(source[i].Relations[j]);
        }
      }
    }

    private void CreateDataSetProjectItem(string dataSetName, DataSet schema, Project project)
    {
      string namespaceName;
      // Splits a qualified name at its last dot: "MyApp.Data.Orders" gives namespace "MyApp.Data"
      // and dataset "Orders"; an unqualified name takes the project's default namespace.
      int lastDotPos = dataSetName.LastIndexOf(".");
      if (lastDotPos >= 0)
      {
        namespaceName = dataSetName.Substring(0, lastDotPos);
        dataSetName = dataSetName.Substring(lastDotPos + 1, dataSetName.Length - lastDotPos - 1);
      }
      else
        namespaceName = (string)project.Properties.Item( "DefaultNamespace" ).Value;

      string projectFolder = (string) project.Properties.Item("FullPath").Value;
      // The path is a plain concatenation, so it depends on FullPath ending with a directory
      // separator.
      string xsdPath = projectFolder + dataSetName + ".xsd";

      if ( File.Exists( xsdPath ) && MessageBox.Show("Dataset " + dataSetName + " already exists in the project folder.\nDo you wish to overwrite it?", this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question ) == DialogResult.No ) 
      {
        throw new Exception("Failed to generate dataset. Already exists.");
      }

      schema.DataSetName = dataSetName;

      // Create the datased xsd and add it to the project
      schema.WriteXmlSchema(xsdPath);
      // The file is added to the project and bound to the dataset generator with the chosen
      // namespace, then the tool is run so the typed class exists before GenerateDataSet resolves
      // it.
      ProjectItem projItem = project.ProjectItems.AddFromFile(xsdPath);
      projItem.Properties.Item("CustomTool").Value = "MSDataSetGenerator";
      projItem.Properties.Item("CustomToolNamespace").Value = namespaceName;
      ((VSProjectItem)projItem.Object).RunCustomTool();
    }    

    #region Designer Stuff

    /// <summary>
    /// Designer-generated layout; rbNew and chkAdd start checked, and the CheckedChanged,
    /// TextChanged, ItemCheck and MouseUp handlers are wired here.
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.rbExisting = new System.Windows.Forms.RadioButton();
      this.rbNew = new System.Windows.Forms.RadioButton();
      this.edNew = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.lbxTables = new System.Windows.Forms.CheckedListBox();
      this.chkAdd = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // btCancel
      // 
      this.btCancel.Location = new System.Drawing.Point(280, 349);
      this.btCancel.Visible = true;
      // 
      // btOK
      // 
      this.btOK.Location = new System.Drawing.Point(200, 349);
      this.btOK.Visible = true;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(12, 16);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(270, 14);
      this.label1.TabIndex = 102;
      this.label1.Text = "Generate a dataset that includes the specified tables.";
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(12, 40);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(94, 14);
      this.label2.TabIndex = 103;
      this.label2.Text = "Choose a dataset:";
      // 
      // rbExisting
      // 
      this.rbExisting.Location = new System.Drawing.Point(32, 64);
      this.rbExisting.Name = "rbExisting";
      this.rbExisting.Size = new System.Drawing.Size(72, 24);
      this.rbExisting.TabIndex = 104;
      this.rbExisting.Text = "&Existing";
      this.rbExisting.CheckedChanged += new System.EventHandler(this.NewOrExisting_CheckedChanged);
      // 
      // rbNew
      // 
      this.rbNew.Checked = true;
      this.rbNew.Location = new System.Drawing.Point(32, 96);
      this.rbNew.Name = "rbNew";
      this.rbNew.Size = new System.Drawing.Size(64, 24);
      this.rbNew.TabIndex = 106;
      this.rbNew.TabStop = true;
      this.rbNew.Text = "&New";
      // 
      // edNew
      // 
      this.edNew.Location = new System.Drawing.Point(104, 98);
      this.edNew.Name = "edNew";
      this.edNew.Size = new System.Drawing.Size(252, 21);
      this.edNew.TabIndex = 107;
      this.edNew.Text = "";
      this.edNew.TextChanged += new System.EventHandler(this.NewOrExisting_TextChanged);
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(12, 144);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(228, 14);
      this.label3.TabIndex = 108;
      this.label3.Text = "&Choose which table(s) to add to the dataset:";
      // 
      // lbxTables
      // 
      this.lbxTables.Location = new System.Drawing.Point(12, 168);
      this.lbxTables.Name = "lbxTables";
      this.lbxTables.Size = new System.Drawing.Size(344, 100);
      this.lbxTables.TabIndex = 109;
      this.lbxTables.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lbxTables_ItemCheck);
      this.lbxTables.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lbxTables_MouseUp);

      // 
      // chkAdd
      // 
      this.chkAdd.Checked = true;
      this.chkAdd.CheckState = CheckState.Checked;
      this.chkAdd.Location = new System.Drawing.Point(16, 296);
      this.chkAdd.Name = "chkAdd";
      this.chkAdd.Size = new System.Drawing.Size(208, 24);
      this.chkAdd.TabIndex = 110;
      this.chkAdd.Text = "&Add this dataset to the designer.";
      // 
      // GenerateDataSetForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.ClientSize = new System.Drawing.Size(368, 389);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btOK);
      this.Controls.Add(this.chkAdd);
      this.Controls.Add(this.lbxTables);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.edNew);
      this.Controls.Add(this.rbNew);
      this.Controls.Add(this.rbExisting);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "GenerateDataSetForm";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Text = "Generate Dataset";
      this.ResumeLayout(false);
    }

    #endregion

    private void lbxTables_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
    {
      try
      {                     
        // Indeterminate items stay Indeterminate, so invalid adapters and those whose schema
        // failed to load cannot be checked.
        if ( e.CurrentValue == CheckState.Indeterminate )
        {
          e.NewValue = CheckState.Indeterminate;
        }
        else
        {
          AdapterInfo adapterInfo = (AdapterInfo)lbxTables.Items[e.Index];

          // Schema is fetched lazily on the first check and cached in the AdapterInfo; unchecking
          // keeps it for later.
          if ( e.NewValue == CheckState.Checked && adapterInfo.schema == null )
          {
            adapterInfo.schema = GetSchema(adapterInfo.dataAdapter);
          }
        }
      }
      catch(Exception ex) 
      {
        MessageBox.Show(ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        // A failed schema load locks the item as Indeterminate, which also keeps it out of
        // generation.
        e.NewValue = CheckState.Indeterminate;
      }
    }

    private void NewOrExisting_CheckedChanged(object sender, System.EventArgs e)
    {
      cbExisting.Enabled = rbExisting.Checked;
      edNew.Enabled = rbNew.Checked;
    }
    
    private void NewOrExisting_TextChanged(object sender, System.EventArgs e)
    {
      btOK.Enabled = this.CanGenerate;
    }

    private void lbxTables_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
    {
      // ItemCheck fires before the new state is applied, so OK's state is recomputed on MouseUp,
      // after the click has changed it.
      btOK.Enabled = this.CanGenerate;
    }
  }
}
