/*
 * Exposes the explorer tool window and its hierarchy view as a service and republishes the
 * hierarchy's DataObjectCreated notifications to the service's own subscribers.
 * CreateToolWindowControl builds the hosted control and wires its hierarchy event to
 * OnDataObjectCreated, which forwards each event through DataObjectCreated.
 */
using Devart.SytaTor;
using Devart.SytaTor.Utils;

    internal class ExplorerService : IExplorerService, IService
    {
        #region Fields
        private DataObjectCreatedEventHandler dataObjectCreated;
        private IToolWindow window = null;
        #endregion
        
        #region Constructors
        public ExplorerService()
        {
            // Finds the explorer window by its configured id, so ServiceManager.Windows must
            // already be available when this service is constructed.
            this.window = ServiceManager.Windows.FindToolWindow(ConfigRes.ExplorerWindowId);
        }
        #endregion
        
        #region Properties
        public IWindow Window
        {
            get
            {
                return window;
            }
        }
        
        public IHierarchyWindow HierarchyWindow
        {
            get
            {
                // Requires the hosted control to be an ExplorerToolWindowControl; any other
                // control makes the cast throw.
                return ((ExplorerToolWindowControl)window.HostedControl).GetHierarchyWindow();
            }
        }
        #endregion
        
        #region Methods
        internal IToolWindowControl CreateToolWindowControl()
        {
            ExplorerToolWindowControl control = new ExplorerToolWindowControl();
            control.GetHierarchyWindow().DataObjectCreated += new DataObjectCreatedEventHandler(this.OnDataObjectCreated);
            return control;
        }

        public void Unload()
        {
            
        }
        #endregion

        #region IExplorerService Members

        public event DataObjectCreatedEventHandler DataObjectCreated
        {
            add
            {
                // Subscriptions are added and removed under a lock on this instance.
                lock (this)
                    dataObjectCreated += value;
            }
            remove
            {
                lock (this)
                    dataObjectCreated -= value;
            }
        }
        #endregion
        
        #region Private methods
        private void OnDataObjectCreated(IHierarchy hierarchy, DataObjectCreatedArgs args)
        {
            // Nothing is raised when there are no subscribers.
            if (dataObjectCreated != null)
                dataObjectCreated(hierarchy, args);
        }
        #endregion
    }
