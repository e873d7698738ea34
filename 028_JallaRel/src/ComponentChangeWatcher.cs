/*
 * Attaches to the component change service of a designer host and passes each component-changed
 * and component-removed notification on to ServiceManager.FormDesigner. Apart from the host it was
 * built for, the watcher keeps no state.
 */
using System;
using System.ComponentModel.Design;
using JallaRel.DbTools;

class ComponentChangeWatcher
{
    System.ComponentModel.Design.IDesignerHost designerHost;

    public ComponentChangeWatcher(IDesignerHost host)
    {
        this.designerHost = host;
        IComponentChangeService componentChangeService = (IComponentChangeService)host.GetService(typeof(System.ComponentModel.Design.IComponentChangeService));
        componentChangeService.ComponentChanged += new ComponentChangedEventHandler(this.OnComponentChanged);
        componentChangeService.ComponentRemoved += new System.ComponentModel.Design.ComponentEventHandler(this.OnComponentRemoved);
    }

    public IDesignerHost DesignerHost
    {
        get { return this.designerHost; }
    }
        
#region Event handlers
    void OnComponentChanged(object sender, ComponentChangedEventArgs e)
    {
        ServiceManager.FormDesigner.OnComponentChanged(e);
    }

    /// <summary>
    /// This path needs ServiceManager.FormDesigner to be a DesignerServiceBase. The cast goes
    /// through object, so any other type throws InvalidCastException here.
    /// </summary>
    void OnComponentRemoved(Object sender, ComponentEventArgs e)
    {
        ((DesignerServiceBase)(object)ServiceManager.FormDesigner).OnComponentRemoved(e);
    }
#endregion
}
