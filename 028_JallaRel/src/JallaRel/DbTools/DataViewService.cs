using System;
using System.Windows.Forms;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	#region Class DataViewService

	/// <summary>
	/// Provides a mechanism for managing data views.
	/// </summary>
	internal class DataViewService : IDataViewService
	{
		#region Private Fields

		/// <summary>
		/// Created once in the constructor and never replaced, so DefaultDataView and Window always
		/// refer to the same tool window.
		/// </summary>
		private IToolWindow dataWindow;					// Default data window.
		/// <summary>
		/// The data view most recently seen as active, or null when none is known. Window
		/// activation and the controls themselves both update it.
		/// </summary>
		private object activeDataView;					// Active data view.

		#endregion

		#region Construction And Destruction

		/// <summary>
		/// Creates a new instanse of the IDataViewService object.
		/// </summary>
		public DataViewService()
		{
			// Every Tracer.Enter has a matching Tracer.Leave with the returned level at the end of
			// the constructor.
			int traceLevel = Tracer.Enter("DataViewService");

			// Create data window and make it active.
			dataWindow = ServiceManager.Windows.CreateToolWindow(
				new ControlCreatorCallback(CreateDataWindow), SR.DataViewCaption, 
				ServiceManager.ImageRepository.GetImage(110),
				ConfigRes.DataWindowId);

			// Create LOB viewer window.
			ServiceManager.Windows.CreateToolWindow(
				new ControlCreatorCallback(CreateLobViewerWindow), SR.LobViewCaption, 
				ServiceManager.ImageRepository.GetImage(111),
				ConfigRes.LobWindowId);

			// Subscribe for events.
			ServiceManager.Windows.WindowActivated += new WindowEventHandler(ActivatedWindow_Changed);

			// Update LOB viewer.
			ActivatedWindow_Changed(ServiceManager.Windows.ActiveWindow);

			Tracer.Leave(traceLevel);
		}

		#endregion
		#region Public Properties & Methods

		/// <summary>
		/// Returns the default data view control.
		/// </summary>
		public IDataView DefaultDataView
		{ 
			// The cast relies on the hosted control being the DataViewControl built by
			// CreateDataWindow.
			get { return (IDataView)dataWindow.HostedControl; } 
		}

		/// <summary>
		/// Returns the standard data window.
		/// </summary>
		public IWindow Window 
		{ 
			get { return dataWindow; } 
		}

		/// <summary>
		/// Creates new data view control.
		/// </summary>
		/// <returns>Returns new instance of data view that describes verb.</returns>
		public IDataView CreateDataView()
		{
			// Create Data view
			return new DataViewControl(false);
		}

		/// <summary>
		/// Launch LOB editor for specified value.
		/// </summary>
		/// <param name="data">Lob value that need to be edited.</param>
		/// <returns>Modified lob.</returns>
		public object EditLobData(object data)
		{
			// The editor works on this Lob wrapper, not on the caller's object. The caller's value
			// is replaced only on an accepted, modified edit.
			ILobData lobData = new LobValue(false);
			lobData.Initialize(data);
			try
			{
				using (LobEditorDialog lobEditor = new LobEditorDialog())
				{
					DialogResult dr = lobEditor.ShowEditor(lobData);
					// On Cancel, or on OK with no modification, the original object is returned
					// unchanged.
					if (dr == DialogResult.OK)
						if (lobData.Modified)
							data = lobData.Value;
				}
			} 
			finally
			{
				// Runs after every edit, including when the editor throws, so a collection is
				// always forced once the dialog is gone.
				GC.Collect();
			}
			return data;
		}

		#endregion

		#region Members of Creators
		
		/// <summary>
		/// Creates a new data view control for the data window.
		/// </summary>
		/// <returns>Created control.</returns>
		private Control CreateDataWindow()
		{
			// The true flag marks the instance hosted by the data window; CreateDataView builds
			// free instances with false.
			DataViewControl view = new DataViewControl(true);
			view.HelpKeyword = CommonHelpKeywords.DataWindow;

			// Return control
			return view;
		}

		/// <summary>
		/// Creates a new LOB view control for the LOB viewer window.
		/// </summary>
		/// <returns>Created control.</returns>
		private Control CreateLobViewerWindow()
		{
			// Hosted by the LOB viewer tool window, which is told apart by ConfigRes.LobWindowId
			// on activation.
			LobViewControl view = new LobViewControl(true);
			view.HelpKeyword = CommonHelpKeywords.LobViewToolWindow;

			// Return control
			return view;
		}

		/// <summary>
		/// Updates the LOB viewer from the active data view.
		/// </summary>
		private void ActivatedWindow_Changed()
		{
			// Check for exceptions.
			try 
			{
				// Update lob viewer.
				if (activeDataView != null) 
					((DataViewControl)activeDataView).UpdateLobViewer();
			} 

			// Process exception.
			catch (Exception exception) 
			{
				// Report exception.
				ServiceManager.HandleException(this, exception);
			}
		}

		/// <summary>
		/// Handles window changed event.
		/// </summary>
		/// <param name="window">Activated window.</param>
		private void ActivatedWindow_Changed(IWindow window)
		{
			// Check LOB viewer.
			if (window is IToolWindow && 
				((IToolWindow)window).Id == ConfigRes.LobWindowId &&
				activeDataView != null) 
			{
				// Update lob viewer.
				ActivatedWindow_Changed();
			}
        
			// Update current view.
			if (window is IToolWindow)
				activeDataView = ((IToolWindow)window).HostedControl as IDataView;
			else if (window is IDocumentWindow && 
				((IDocumentWindow)window).ActiveView != null)
				activeDataView = ((IDocumentWindow)window).ActiveView.Control as IDataView;
		}

		#endregion

		#region Methods of the DataViewControl

		/// <summary>
		/// Called by data view control when it is activated.
		/// </summary>
		/// <param name="dataView">Just activated data view control.</param>
		internal void ActiveDataView_Set (DataViewControl dataView)
		{
			// Lets a control claim activation directly, outside window activation events.
			activeDataView = dataView;
		}

		/// <summary>
		/// Called by data view control when it is deactivated.
		/// </summary>
		/// <param name="dataView">Just deactivated data view control.</param>
		internal void ActiveDataView_Free (DataViewControl dataView)
		{
			// Clears only when the deactivated view is still the current one, so a late
			// deactivation cannot wipe out a newer activation.
			if ((object)dataView == activeDataView)
				activeDataView = null;
		}

		#endregion
	}

	#endregion
}
