/*
 * Builds a Visual Studio options page around a control named by OptionsPageControlAttribute on the
 * derived page class. The constructor creates the control by reflection, the first activation
 * loads settings into it, and Apply writes them back, saves and announces the change.
 */
using System;
using Microsoft.VisualStudio.Shell;

namespace JallaRel.DbTools
{
  public class VsDialogPage : DialogPage
  {
    private bool activated = false;
    protected BaseOptionsControl Control;

    protected override void OnActivate(System.ComponentModel.CancelEventArgs e)
    {
      // Loads only once so edits made before switching pages survive later activations.
      if (!activated)
      {
        Control.LoadToControls();
        activated = true;
      }
    }

    protected override void OnClosed(EventArgs e)
    {
    }

    protected override void OnDeactivate(System.ComponentModel.CancelEventArgs e)
    {
    }

    protected override void OnApply(PageApplyEventArgs e)
    {
      // Control values are applied before Save so the saved options include them, and listeners
      // are notified only after saving.
      Control.ApplyChanges();
      ServiceManager.Options.Save();
      ServiceManager.Options.OnOptionsChanged(null);
      base.OnApply(e);
    }

    protected override System.Windows.Forms.IWin32Window Window
    {
      get { return Control; }
    }

    public VsDialogPage() : base()
    {
      Type curType = this.GetType();
      object[] attrArray = curType.GetCustomAttributes(typeof(OptionsPageControlAttribute), true);
      if (attrArray.Length > 0)
      {
        Type ctrlType = (attrArray[0] as OptionsPageControlAttribute).ControlType;
        if (ctrlType != null)
        {
          System.Reflection.ConstructorInfo ci = ctrlType.GetConstructor(Type.EmptyTypes);
          if (ci != null)
            Control = (BaseOptionsControl)ci.Invoke(null);
        }
      }
    }
  }

  public class OptionsPageControlAttribute : Attribute
  {
    public Type ControlType;

    public OptionsPageControlAttribute(Type controlType)
    {
      ControlType = controlType;
    }
  }
}
