using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace JallaRel.Common.Design
{
	/// <summary>
	/// The base of the provider's component designers: its verbs are made once by CreateVerbs, and
	/// it follows the removal of other components of the design surface (ComponentRemoved).
	/// </summary>
	public class CRComponentDesigner : ComponentDesigner
	{
		private DesignerVerbCollection verbs;

		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			IComponentChangeService changes = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			if (changes != null)
				changes.ComponentRemoved += ComponentRemoved;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				IComponentChangeService changes = (IComponentChangeService)GetService(typeof(IComponentChangeService));
				if (changes != null)
					changes.ComponentRemoved -= ComponentRemoved;
			}
			base.Dispose(disposing);
		}

		public override DesignerVerbCollection Verbs
		{
			get
			{
				if (verbs == null)
				{
					verbs = new DesignerVerbCollection();
					CreateVerbs(verbs);
				}
				return verbs;
			}
		}

		/// <summary>The design surface's change service (null outside a designer host).</summary>
		protected IComponentChangeService ccs
		{
			get { return (IComponentChangeService)GetService(typeof(IComponentChangeService)); }
		}

		/// <summary>Tells the design surface that the component changed, so that it is serialized again.</summary>
		protected void ComponentChanged()
		{
			IComponentChangeService changes = ccs;
			if (changes != null)
			{
				changes.OnComponentChanging(Component, null);
				changes.OnComponentChanged(Component, null, null, null);
			}
		}

		/// <summary>Reloads the design surface (after components were added to it).</summary>
		protected void ReloadDesigner()
		{
			IDesignerLoaderService loader = (IDesignerLoaderService)GetService(typeof(IDesignerLoaderService));
			if (loader != null)
				loader.Reload();
		}

		protected virtual void CreateVerbs(DesignerVerbCollection verbs)
		{
		}

		protected virtual void ComponentRemoved(object sender, ComponentEventArgs ce)
		{
		}
	}
}
