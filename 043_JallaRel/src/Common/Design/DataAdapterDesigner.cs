/*
 * Designer for a data adapter with four verbs: configure the adapter in an editor form, generate a
 * dataset, preview data and fill a dataset. After configuration, each select, insert, update or
 * delete command that has no site is added to the adapter's container. The designer is reloaded if
 * any command was added. When a command component is removed, the adapter property that referenced
 * it is cleared.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data.Common;

namespace JallaRel.Common.Design
{
  public class DataAdapterDesigner : CRComponentDesigner
  {
    #region Verbs

    private const string CONFIGURE = "Configure Data Adapter...";    
    private const string GENERATE_DATASET = "Generate Dataset...";    
    private const string PREVIEWDATA = "Preview Data...";
    private const string FILL_DATASET = "Fill Dataset...";    
   
    protected override void CreateVerbs(DesignerVerbCollection verbs)
    {
      verbs.Add(new DesignerVerb(CONFIGURE, new EventHandler(OnConfigure)));
      verbs.Add(new DesignerVerb(GENERATE_DATASET, new EventHandler(OnGenerateDataSet)));
      verbs.Add(new DesignerVerb(PREVIEWDATA, new EventHandler(OnPreviewData)));
      verbs.Add(new DesignerVerb(FILL_DATASET, new EventHandler(OnFillDataSet)));
    }

    #endregion

    #region Component Initialization

    protected virtual DataAdapterEditorForm CreateDataAdapterEditorForm()
    {
      return new DataAdapterEditorForm();
    }

    #endregion

    protected override void ComponentRemoved(object sender, ComponentEventArgs ce)
    {
      // Only commands are checked. The removed command is matched by reference against the select,
      // insert, update and delete slots, in that order.
      if (ce.Component is IDbCommand)
      {
        IDbDataAdapter adapter = (IDbDataAdapter) Component;

        if (adapter.SelectCommand == ce.Component)
          adapter.SelectCommand = null;  
        else if (adapter.InsertCommand == ce.Component)
          adapter.InsertCommand = null;
        else if (adapter.UpdateCommand == ce.Component)
          adapter.UpdateCommand = null;
        else if (adapter.DeleteCommand == ce.Component)
          adapter.DeleteCommand = null;
      }
    }

    #region Event Handlers

    private void OnConfigure(object sender, System.EventArgs e)
    {
      DataAdapterEditorForm configureForm = CreateDataAdapterEditorForm();
      configureForm.Component = (DbDataAdapter) Component;
      configureForm.DesignerHost = (IDesignerHost) GetService(typeof(IDesignerHost));

      if (configureForm.ShowDialog() == DialogResult.OK)
      {
        // Add new commands to the container.
        bool addedNewComponent = false;

        // A command without a Site is not yet in the design container. Adding it to the adapter's
        // container gives it a site.
        Component newCom = (Component) ((IDbDataAdapter) Component).SelectCommand;

        if (newCom != null && newCom.Site == null)
        {
          Component.Site.Container.Add(newCom);
          addedNewComponent = true;
        }

        newCom = (Component) ((IDbDataAdapter) Component).InsertCommand;

        if (newCom != null && newCom.Site == null)
        {
          Component.Site.Container.Add(newCom);
          addedNewComponent = true;
        }

        newCom = (Component) ((IDbDataAdapter) Component).UpdateCommand;

        if (newCom != null && newCom.Site == null)
        {
          Component.Site.Container.Add(newCom);
          addedNewComponent = true;
        }

        newCom = (Component) ((IDbDataAdapter) Component).DeleteCommand;

        if (newCom != null && newCom.Site == null)
        {
          Component.Site.Container.Add(newCom);
          addedNewComponent = true;
        }

        // The reload happens once, after all four checks, however many commands were added.
        if (addedNewComponent)
          ReloadDesigner();
        
        ComponentChanged();
      }
    }

    private void OnGenerateDataSet(object sender, EventArgs e)
    {
      GenerateDataSetForm form = 
        new GenerateDataSetForm((IDesignerHost) GetService(typeof(IDesignerHost)));
      
      form.Component = (Component) Component;
      // These forms are shown modally, and the dialog result is not used.
      form.ShowDialog(); 
    }

    private void OnPreviewData(object sender, EventArgs e)
    {
      DataPreviewForm form = new DataPreviewForm((IDesignerHost) GetService(typeof(IDesignerHost)));
      form.Component = (DbDataAdapter) Component;
      form.ShowDialog(); 
    }


    private void OnFillDataSet(object sender, System.EventArgs e)
    {
      DataSet dataSet = FillDataSetForm.Fill((DbDataAdapter) Component);

      // A null result leaves the designer untouched. Otherwise, each table that has no site yet is
      // added to the dataset's container.
      if (dataSet != null)
      {
        for (int i = 0; i < dataSet.Tables.Count; i++)
        {
          if (dataSet.Tables[i].Site == null)
          {
            dataSet.Container.Add(dataSet.Tables[i]);

            // Columns are sited only for tables that had no site before this pass.
            for (int j = 0; j < dataSet.Tables[i].Columns.Count; j++)
              if (dataSet.Tables[i].Columns[j].Site == null)
                dataSet.Container.Add(dataSet.Tables[i].Columns[j]);
          }
        }
      }
    }

    #endregion
  }
}
