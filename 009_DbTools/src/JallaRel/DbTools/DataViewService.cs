using System.Windows.Forms;


namespace JallaRel.DbTools
{
    /// <summary>
    /// Provides access to the Data View and the Lob View
    /// </summary>
    /// <remarks>
    /// Provides access to the only instance of the Data View
    /// and the only instance of the Lob View of the IDE.
    /// </remarks>
    internal class DataViewService : IDataViewService
    {
        /// <summary>
        /// Holds the Data View tool window; DefaultDataView and Window read through it, so it must
        /// be set before either is used.
        /// </summary>
        private IToolWindow mDataViewWindow;
        /// <summary>
        /// Last data viewer the user worked in; the Lob View is refreshed from it and it may be
        /// null.
        /// </summary>
        private object mLastUsedDataView;

        public DataViewService()
        {
			int nRtId;
			nRtId = Utils.Tracer.Enter("DataViewService");
            //
            // Create the Data View
            //
            mDataViewWindow = ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(DataViewControl_Creator),
                SR.DataViewCaption, ServiceManager.ImageRepository.GetImage(110), Utils.ConfigRes.DataWindowId);
            //
            // Create the Lob View
            //
            ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(LobViewControl_Creator),
                SR.LobViewCaption, ServiceManager.ImageRepository.GetImage(111), Utils.ConfigRes.LobWindowId);
            //
            // Track which data viewer is being used
            //
            ServiceManager.Windows.WindowActivated += new WindowEventHandler( OnWindowActivated );
            // Runs the handler once for the window already active, because no activation event
            // fires for it and the last used viewer would otherwise stay null.
            OnWindowActivated(ServiceManager.Windows.ActiveWindow);
			Utils.Tracer.Leave(nRtId);
        }

		public IDataView DefaultDataView
		{
			// Cast assumes the hosted control implements IDataView; it is a DataViewControl from
			// DataViewControl_Creator.
			get { return (IDataView)mDataViewWindow.HostedControl; }
		}

        public IWindow Window
        {
            get { return mDataViewWindow; }
        }

        /// <summary>
        /// Creates the new instance of the Data View
        /// </summary>
        /// <returns>
        /// The new Data View
        /// </returns>
        private Control DataViewControl_Creator()
        {
			// Passes true here, while CreateDataView passes false for viewers made on request.
			DataViewControl dataViewControl = new DataViewControl( true );
			dataViewControl.HelpKeyword = Utils.CommonHelpKeywords.DataWindow;
			return dataViewControl;
        }

        private Control LobViewControl_Creator()
        {
			LobViewControl lobViewControl = new LobViewControl( true );
			lobViewControl.HelpKeyword = Utils.CommonHelpKeywords.LobViewToolWindow;
			return lobViewControl;
        }

        /// <summary>
        /// Updates the Lob Viewer to display the contents of the current field
        /// </summary>
        private void UpdateLobView()
        {
            try
            {
                // The Lob View can be shown before any data viewer was used; then there is nothing
                // to display.
                if (mLastUsedDataView != null)
                    ((DataViewControl)mLastUsedDataView).UpdateLobViewer();
            }
            catch (System.Exception e)
            {
                // Errors are reported rather than thrown, because this runs inside the window
                // activation event.
                ServiceManager.HandleException(this, e);
            }
        }

        private void OnWindowActivated( IWindow window )
        {
            // The refresh happens before the last used viewer is replaced below, since activating
            // the Lob View itself would otherwise overwrite it.
            if (window is IToolWindow &&
                ((IToolWindow)window).Id == Utils.ConfigRes.LobWindowId &&
                mLastUsedDataView != null)
            {
                UpdateLobView();
            }
            // Any tool window, the Lob View included, replaces the last used viewer; a control
            // that is not an IDataView sets it to null.
            if (window is IToolWindow)
                mLastUsedDataView = ((IToolWindow)window).HostedControl as IDataView;
            else
                if (window is IDocumentWindow && ((IDocumentWindow)window).ActiveView != null)
                mLastUsedDataView = ((IDocumentWindow)window).ActiveView.Control as IDataView;
        }

		public IDataView CreateDataView()
		{
			DataViewControl dataView;

			dataView = new DataViewControl(false);
			return dataView;
		}


		public object EditLobData( object data )
		{
			ILobData lobData;

			// Wraps the value in a Lob so the editor dialog can track changes through Modified.
			lobData = new Lob( false );
			lobData.Initialize( data );

			System.Windows.Forms.DialogResult dr;

			try
			{

				using ( LobEditorForm form  = new LobEditorForm() )
				{
					dr = form.ShowLob( lobData );
				}
				// The original value comes back unchanged on cancel or when nothing was edited.
				if ( ( dr == DialogResult.OK ) && lobData.Modified )
					data = lobData.Value;
			}
			finally
			{
				// Forces a collection after every edit, even a failed one.
				System.GC.Collect();
			}
			return data;
		}

		/// <summary>
		/// Remembers the last used data viewer which is used to update the LOB viewer
		/// </summary>
		/// <param name="dataViewer">
		/// The data viewer, that should be remembered
		/// </param>
		internal void SetLastUsedDataViewer( DataViewControl dataViewer )
		{
			mLastUsedDataView = dataViewer;
		}

		/// <summary>
		/// Forgets the last used data viewer which is used to update the LOB viewer
		/// </summary>
		/// <param name="dataViewer">
		/// The data viewer, that should be forgotten
		/// </param>
		internal void ClearLastUsedDataViewer( DataViewControl dataViewer )
		{
			// Only clears when the given viewer is the remembered one, so closing another viewer
			// keeps the Lob View source.
			if ( dataViewer == mLastUsedDataView ) mLastUsedDataView = null;
		}
    }
}
