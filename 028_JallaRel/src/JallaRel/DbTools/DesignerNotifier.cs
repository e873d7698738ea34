/*
 * Subscribes to the designer host's component change service and forwards every component change
 * and removal to the form designer service in ServiceManager. The subscription is made in the
 * constructor, so events reach the form designer as soon as an instance exists.
 */
using System.ComponentModel.Design;

namespace JallaRel.DbTools
{
	internal class DesignerNotifier
	{
		public DesignerNotifier(IDesignerHost designerHost)
		{
			this.designerHost = designerHost;
			var notify = (IComponentChangeService)designerHost.GetService(typeof(IComponentChangeService));
			notify.ComponentChanged += new ComponentChangedEventHandler(this.ComponentChanged);
			notify.ComponentRemoved += new ComponentEventHandler(this.ComponentRemoved);
		}

		public IDesignerHost DesignerHost
		{
			get { return this.designerHost; }
		}

		private void ComponentChanged(object sender, ComponentChangedEventArgs e)
		{
			ServiceManager.FormDesigner.OnComponentChanged(e);
		}

		private void ComponentRemoved(object sender, ComponentEventArgs e)
		{
			((BaseFormDesignerService)ServiceManager.FormDesigner).OnComponentDeleted(e);
		}

#region Fields

		private IDesignerHost designerHost;

#endregion
	}
}
