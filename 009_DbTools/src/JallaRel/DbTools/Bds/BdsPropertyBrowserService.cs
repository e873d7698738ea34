using System;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using Borland.Studio.ToolsAPI;

namespace JallaRel.DbTools.Bds
{
	/// <summary>
	/// Provides access to the property browser
	/// </summary>
	/// <remarks>
	/// Provides access to the only instance of the browser
	/// window that is associated with the IDE. Use <see cref="JallaRel.DbTools.ServiceManager.PropertyBrowser"/> to query for this service.
	/// </remarks>
	internal class BdsPropertyBrowserService : IPropertyBrowserService, IDisposable
	{
		private BdsToolWindow mPropertyBrowserWindow;

		public BdsPropertyBrowserService()
		{
			int nRtId;
			nRtId = Tracer.Enter("BdsPropertyBrowserService");

			// Create the property browser
			mPropertyBrowserWindow = ((BdsWindowService)ServiceManager.Windows).CreateStandardWindow("ObjectInspector", ConfigRes.PropertyBrowserWindowId);
			Tracer.Leave(nRtId);
		}

        public void Unload()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Guarded so repeated Dispose calls are harmless.
            if (mPropertyBrowserWindow != null)
            {
                mPropertyBrowserWindow.Dispose();
                mPropertyBrowserWindow = null;
            }

            GC.SuppressFinalize(this);
        }

		/// <summary>
		/// Gets the property browser
		/// </summary>
		/// <value>
		/// The window of the property browser.
		/// </value>
		/// <remarks>
		/// Gets the window of the property browser.
		/// </remarks>
		public IWindow Window
		{
			get { return mPropertyBrowserWindow; }
		}

        public void UpdateSelectedObject()
  		{
  			IWindow window;
  			window = ServiceManager.Windows.ActiveWindow;
  
  			IOTADotNetObjectInspectorService objService;
  			// The inspector service can be missing; then the selection is left unchanged.
  			objService = (IOTADotNetObjectInspectorService)BorlandIDE.GetService(typeof(IOTADotNetObjectInspectorService));

  			if ((objService != null) && (window != null))
  			{
  				object selectedObject;
  				selectedObject = window.SelectedObject;
  
  				// An empty array clears the inspector when the active window has no selected
  				// object.
  				objService.SelectObjects(selectedObject != null ? new object[] { selectedObject } : new object[] { });
  			}
        }

        public void ClearSelectedObject()
        {
        }

	}
}
