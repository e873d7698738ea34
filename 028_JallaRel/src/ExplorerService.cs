/*
 * Registers the explorer tool window when constructed, with its control built later through the
 * creation callback, and exposes that window and the hierarchy window of its hosted explorer
 * control.
 */
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

internal class ExplorerService: IExplorerService, IService
{
    private IToolWindow window;

    public ExplorerService()
    {
        window = ServiceManager.Windows.CreateToolWindow(
            new ControlCreatorCallback(CreateExplorerControl),
            ButtonCaptions.ExplorerWindowTitle(),
            ServiceManager.ImageRepository.GetImage(DbToolsImage.Explorer),
            ConfigRes.ExplorerWindowId);
    }

    public static Control CreateExplorerControl()
    {
        return new ExplorerControl();
    }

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
            // The cast requires the hosted control to be an ExplorerControl; any other control
            // throws InvalidCastException.
            return ((ExplorerControl)window.HostedControl).GetHierarchyWindow();
        }
    }

    #region IService Members

    public void Unload()
    {
    }
    #endregion
}
