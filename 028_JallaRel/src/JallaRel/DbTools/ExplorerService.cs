/*
 * Creates the Explorer tool window once, with a callback that builds its hosted ExplorerControl,
 * and exposes both that window and the hierarchy view inside it.
 */
namespace JallaRel.DbTools
{
    using System.Windows.Forms;
    using JallaRel.DbTools.Utils;
    using Cm = System.ComponentModel;

    /// <summary>
    /// Provides the Explorer tool window.
    /// </summary>
    internal class ExplorerService : IExplorerService, IService
    {
        private IToolWindow _window;

        public ExplorerService()
        {
            _window = ServiceManager.Windows.CreateToolWindow(new
                ControlCreatorCallback(ExplorerControlCreator), GlossaryRes.DatabaseExplorer,
                ServiceManager.ImageRepository.GetImage(109),
                ConfigRes.ExplorerWindowId);
        }

        public static Control ExplorerControlCreator()
        {
            return new ExplorerControl();
        }

        public IWindow Window
        {
            get
            {
                return _window;
            }
        }

        public IHierarchyWindow HierarchyWindow
        {
            get
            {
                // HostedControl is expected to be the ExplorerControl that ExplorerControlCreator
                // produced; this cast relies on that.
                return ((ExplorerControl)_window.HostedControl).HierarchyWindow;
            }
        }

        public void Unload()
        {
        }
    }
}
