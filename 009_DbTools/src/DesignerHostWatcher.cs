/*
 * Subscribes to one designer host's component change service and passes its changed and removed
 * notifications on to the form designer service, which raises them as its own events.
 */
using JallaRel.DbTools;
using System.ComponentModel.Design;

internal class DesignerHostWatcher
{
  private IDesignerHost designerHost;

  public DesignerHostWatcher(IDesignerHost designerHost)
  {
    this.designerHost = designerHost;
    // The host must provide IComponentChangeService, or the subscriptions below fail on a null
    // reference.
    IComponentChangeService changeService = (IComponentChangeService) designerHost.GetService(typeof(IComponentChangeService));
    changeService.ComponentChanged += new ComponentChangedEventHandler(this.OnComponentChanged);
    changeService.ComponentRemoved += new ComponentEventHandler(this.OnComponentRemoved);
  }

  public IDesignerHost DesignerHost
  {
    get { return this.designerHost; }
  }

  private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
  {
    ServiceManager.FormDesigner.OnComponentChanged(e);
  }

  private void OnComponentRemoved(object sender, ComponentEventArgs e)
  {
    ((FormDesignerServiceBase) ServiceManager.FormDesigner).RaiseComponentDeleted(e);
  }
}
