/*
 * Designer for a database command component. Its verbs open the command editor on the text tab or
 * the parameters tab, or execute the command. It also watches changes made to the command itself.
 * A CommandType change is passed to OnCommandTypeChanged. A CommandText change containing ':' or
 * '?' that has not been parameter-checked can rebuild the parameters after the user answers Yes to
 * a prompt. The change handler is attached in Initialize and detached in Dispose.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace JallaRel.Common.Design
{
  public class CommandDesigner : CRComponentDesigner
  {
    #region Verbs

    private const string COMMAND_TEXT = "CommandText...";
    private const string PARAMETERS = "Parameters...";
    private const string EXECUTE = "Execute";

    #endregion

    #region Initialization/disposal

    // This is assigned so we can unbind it later on.
    ComponentChangedEventHandler commandChangedHandler = null;

    public override void Initialize(System.ComponentModel.IComponent component)
    {
      base.Initialize (component);

      // Add the event handler for component changes
      commandChangedHandler = new ComponentChangedEventHandler(this.OnComponentChanged);
      // Keeping the delegate in a field lets Dispose detach the same handler that was attached
      // here.
      ccs.ComponentChanged += commandChangedHandler;
    }

    protected override void Dispose (bool disposing)
    {
      if (disposing)
      {
        // Remove the event handler used for component changes
        ccs.ComponentChanged -= commandChangedHandler;        
      }

      base.Dispose (disposing);
    }

    #endregion

    #region Designer verbs

    protected override void CreateVerbs(DesignerVerbCollection verbs)
    {
      verbs.Add(new DesignerVerb(COMMAND_TEXT, new EventHandler(OnCommandText)));
      verbs.Add(new DesignerVerb(PARAMETERS, new EventHandler(OnParameters)));      
      verbs.Add(new DesignerVerb(EXECUTE, new EventHandler(OnExecute)));
    }

    protected virtual CommandEditorForm CreateCommandEditorForm()
    {
      return new CommandEditorForm();
    }

    /// <summary>
    /// Hook for subclasses, empty here. DescribeStoredProc below is the hook used to refill the
    /// parameters of a stored procedure whose text is not empty.
    /// </summary>
    protected virtual void OnCommandTypeChanged(CommandType oldValue, CommandType newValue)
    {
    }

    protected virtual void DescribeStoredProc(System.ComponentModel.Component command)
    {
    }

    #endregion

    #region Event handlers

    private void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
    {
      // Has a command property changed?
      if (ce.Component == Component && ce.Member != null)
      {
        if (ce.Member.Name == "CommandType")
        {
          OnCommandTypeChanged((CommandType) ce.OldValue, (CommandType) ce.NewValue);
        }  
        else if (ce.Member.Name == "CommandText")
        {
          if (ce.NewValue != null || ce.OldValue != null)
          {
            IDbCommand command = (IDbCommand) ce.Component;
            PropertyDescriptor parameterCheckProp = TypeDescriptor.GetProperties(ce.Component)["ParameterCheck"];
            bool parameterCheck = parameterCheckProp != null ? (bool) parameterCheckProp.GetValue(ce.Component) : false;
            // parameterCheck shows that the parameters collection has already been checked
            // via call to the database. 
            // If ParameterCheck is false this means that the CommandText was entered 
            // manually so we don't reinforce querying the database for the parameters collection.
            if (!parameterCheck && (command.CommandType != CommandType.StoredProcedure 
              || command.CommandType == CommandType.StoredProcedure && command.Parameters.Count <= 0) 
              && ce.NewValue != null && ((string) ce.NewValue).IndexOfAny(new char[] {':', '?'}) >= 0)
            {
              // Reached only under three conditions. ParameterCheck is false or missing. The
              // command is not a stored procedure that already has parameters. The new text
              // contains ':' or '?'. For example, a Text command changed to "select * from t where
              // id = :id" with ParameterCheck false triggers the prompt.
              if (MessageBox.Show(String.Format("Do you want to regenerate Parameters collection for {0}?", ((IComponent) ce.Component).Site.Name), "Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
              {
                if (command.CommandType == CommandType.Text)
                {
                  // ParameterCheck is set to true and then back to false. The flag ends false, but
                  // its setter has run once with true.
                  parameterCheckProp.SetValue(ce.Component, true);
                  parameterCheckProp.SetValue(ce.Component, false);
                }
                else if (command.CommandType == CommandType.StoredProcedure)
                {
                  // An empty stored procedure name leaves nothing to describe, so the parameters
                  // are only cleared.
                  if (Utils.IsEmpty(command.CommandText))
                    command.Parameters.Clear();
                  else
                    DescribeStoredProc((System.ComponentModel.Component) ce.Component);
                }
              }
            }
          }
        }
      }
    }

    private void OnCommandText(object sender, EventArgs e)
    {
      // Both editor verbs build the form through the overridable factory and report a change only
      // when the dialog returns OK.
      CommandEditorForm form = CreateCommandEditorForm();
      form.Component = (System.ComponentModel.Component) Component;
      form.SelectTextTab();
      if (form.ShowDialog() == DialogResult.OK)
        ComponentChanged();
    }

    private void OnParameters(object sender, EventArgs e)
    {   
      CommandEditorForm form = CreateCommandEditorForm();
      form.Component = (System.ComponentModel.Component) Component;
      form.SelectParametersTab();
      if (form.ShowDialog() == DialogResult.OK)
        ComponentChanged();
    }

    /// <summary>
    /// Runs the command against its connection at design time, then reports the component as
    /// changed.
    /// </summary>
    private void OnExecute(object sender, EventArgs e)
    {
      ((IDbCommand) Component).ExecuteNonQuery();
      ComponentChanged();
    }

    #endregion
  }
}
