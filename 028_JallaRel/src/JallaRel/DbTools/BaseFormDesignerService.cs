using System.ComponentModel.Design;
using System.Collections;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;

namespace JallaRel.DbTools {
	/// <summary>
	/// Base class which implements basic functionality of the <see cref="FormDesignerService"/>
	/// class.
	/// </summary>
	internal abstract class BaseFormDesignerService : IFormDesignerService, IService {
		/// <summary>
		/// Holds one DesignerNotifier per registered designer host; the first entry is the one the
		/// designer-host lookups refer to.
		/// </summary>
		protected ArrayList designerNotifiers = new ArrayList();

		/// <summary>
		/// Initializes a new instance of the BaseFormDesignerService class.
		/// </summary>
		protected BaseFormDesignerService() {
		}
		/// <summary>
		/// Gets whether at least one form designer is registered.
		/// </summary>
		/// <remarks>
		/// This property can be used to check whether the Form Designer Service
		/// is connected to another service.
		/// </remarks>
		public bool CanSerialize {
			get {
				return GetDesignerHost() != null;
			}
		}
		/// <summary>
		/// Performs disposal of resources.
		/// </summary>
		public abstract void Unload();
		/// <summary>
		/// Returns an designer host associated with the first registered
		/// form designer or null if no form designer is registered.
		/// </summary>
		public abstract IDesignerHost GetDesignerHost();
		/// <summary>
		/// Adds a reference to the assembly.
		/// </summary>
		public abstract bool AddReference(Assembly assembly);
		/// <summary>
		/// Serializes a toolbox item.
		/// </summary>
		/// <remarks>
		/// This implementation uses a <see cref="IToolboxService"/> associated with
		/// the first registered form designer to serialize a toolbox item.
		/// </remarks>
		public IDataObject SerializeToolboxItem(ToolboxItem toolboxItem)
		{
			IDataObject dataObject = null;
			IDesignerHost host = GetDesignerHost();
			if (host != null)
			{
				IToolboxService service = (IToolboxService)host.GetService(typeof(IToolboxService));
				// This assumes the host provides an IToolboxService; a host without one would fail
				// here.
				dataObject = (IDataObject)service.SerializeToolboxItem(toolboxItem);
			}
			else
			{
				// Without a registered designer an empty data object is returned, never null.
				dataObject = new DataObject();
			}
			return dataObject;
		}
		/// <summary>
		/// Registers a form designer.
		/// </summary>
		/// <param name="designerHost">Particular form designer represented as <see cref="IDesignerHost"/></param>
		public virtual void RegisterFormDesigner(IDesignerHost designerHost)
		{
			foreach (DesignerNotifier notifier in this.designerNotifiers)
			{
				if (notifier.DesignerHost == designerHost)
				{
					return;
				}
			}
			this.designerNotifiers.Add(new DesignerNotifier(designerHost));
		}
		/// <summary>
		/// Unregisters a form designer.
		/// </summary>
		/// <param name="designerHost">A form designer to remove.</param>
		public virtual void UnregisterFormDesigner(IDesignerHost designerHost)
		{
			// Removes only the first entry for the host; an unregistered host is ignored.
			for (int i = 0; i < this.designerNotifiers.Count; i++)
			{
				if (((DesignerNotifier)this.designerNotifiers[i]).DesignerHost == designerHost)
				{
					this.designerNotifiers.RemoveAt(i);
					break;
				}
			}
		}

		#region ComponentChanged Event Handling
		/// <summary>
		/// Adds or removes components change event handler.
		/// </summary>
		public event ComponentChangedEventHandler ComponentChanged;

		/// <summary>
		/// Notifies subscribed components change event handlers.
		/// </summary>
		public void OnComponentChanged(ComponentChangedEventArgs e) {
			if (this.ComponentChanged != null)
				this.ComponentChanged(this, e);
		}
		#endregion

		#region ComponentDeleted Event Handling
		/// <summary>
		/// Adds or removes component deleted event handler.
		/// </summary>
		public event ComponentEventHandler ComponentDeleted;

		/// <summary>
		/// Notifies subscribed component deleted event handlers.
		/// </summary>
		public void OnComponentDeleted(ComponentEventArgs e) {
			if (this.ComponentDeleted != null)
				this.ComponentDeleted(this, e);
		}
		#endregion

		#region DesignerClosing Event Handling
		private DesignerEventHandler designerClosing;

		/// <summary>
		/// Adds or removes designer closing event handler.
		/// </summary>
		public event DesignerEventHandler DesignerClosing {
			[System.Runtime.CompilerServices.MethodImpl(
				 System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {
				designerClosing += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(
				 System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {
				designerClosing -= value;
			}
		}

		/// <summary>
		/// Notifies subscribed designer closing event handlers.
		/// </summary>
		public void OnDesignerClosing(DesignerEventArgs e) {
			if (this.designerClosing != null)
				this.designerClosing(this, e);
		}
		#endregion
	}
}
