/*
 * Base for the form designer service. It keeps one DesignerHostWatcher per registered designer
 * host and republishes component changes, deletions and designer closing as its own events. The
 * watchers call back into OnComponentChanged and RaiseComponentDeleted. Subclasses supply the
 * active host through GetDesignerHost, and that host decides whether toolbox items can be
 * serialized.
 */
using JallaRel.DbTools;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;

internal abstract class FormDesignerServiceBase : IFormDesignerService, IService
{
  public event ComponentChangedEventHandler ComponentChanged;
  public event ComponentEventHandler ComponentDeleted;
  public event DesignerEventHandler DesignerClosing;

  /// <summary>
  /// Holds DesignerHostWatcher instances, one per host, with hosts compared by reference.
  /// </summary>
  protected ArrayList designerHosts = new ArrayList();

  protected FormDesignerServiceBase()
  {
  }

  public abstract void Unload();

  public abstract IDesignerHost GetDesignerHost();

  public abstract bool AddReference(Assembly assembly);

  public bool CanSerialize
  {
    get { return this.GetDesignerHost() != null; }
  }

  public IDataObject SerializeToolboxItem(ToolboxItem toolboxItem)
  {
    IDataObject dataObject = null;
    IDesignerHost designerHost = this.GetDesignerHost();
    if (designerHost != null)
    {
      IToolboxService toolboxService = (IToolboxService) designerHost.GetService(typeof(IToolboxService));
      dataObject = (IDataObject) toolboxService.SerializeToolboxItem(toolboxItem);
    }
    else
    {
      // Without an active host, an empty DataObject is returned instead of null.
      dataObject = new DataObject();
    }
    return dataObject;
  }

  public virtual void RegisterFormDesigner(IDesignerHost designerHost)
  {
    // A host registered twice is ignored, so its change service gets only one watcher.
    foreach (DesignerHostWatcher watcher in this.designerHosts)
    {
      if (watcher.DesignerHost == designerHost)
      {
        return;
      }
    }
    this.designerHosts.Add(new DesignerHostWatcher(designerHost));
  }

  public virtual void UnregisterFormDesigner(IDesignerHost designerHost)
  {
    for (int i = 0; i < this.designerHosts.Count; i++)
    {
      if (((DesignerHostWatcher) this.designerHosts[i]).DesignerHost == designerHost)
      {
        // Removes only the first match; a host that was never registered is ignored.
        this.designerHosts.RemoveAt(i);
        return;
      }
    }
  }

  public void OnComponentChanged(ComponentChangedEventArgs e)
  {
    if (this.ComponentChanged != null)
    {
      this.ComponentChanged(this, e);
    }
  }

  public void RaiseDesignerClosing(DesignerEventArgs e)
  {
    if (this.DesignerClosing != null)
    {
      this.DesignerClosing(this, e);
    }
  }

  public void RaiseComponentDeleted(ComponentEventArgs e)
  {
    if (this.ComponentDeleted != null)
    {
      this.ComponentDeleted(this, e);
    }
  }
}
