/*
 * Registers two tool windows, one hosting a data view and one hosting a LOB editor, and keeps
 * track of which data view was last active. Window activation events drive that tracking: when the
 * LOB window becomes active while a data view is tracked, that view is told to refresh its LOB
 * view, and only then does tracking move to the newly activated window's control.
 * SetActiveDataView and ReleaseDataView set or clear the tracked view directly. EditLobData wraps
 * a value in a Lob, shows a modal editor and returns the edited value only when it was accepted
 * and modified.
 */
using System;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

internal class DataViewService: IDataViewService
{
    private IToolWindow dataViewWindow;
    /// <summary>
    /// The last activated data view; null when the active window hosts no IDataView or after that
    /// view was released.
    /// </summary>
    private object dataViewObj;

    public DataViewService()
    {
        int iLeave = Tracer.Enter("DataViewService");

        // The control is built later through the callback; only the data window handle is kept,
        // while the LOB window is recognised afterwards by its id.
        dataViewWindow = ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(CreateDataViewControl),
            ButtonCaptions.DataView(), ServiceManager.ImageRepository.GetImage(DbToolsImage.DataDataView), ConfigRes.DataWindowId);

        ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(CreateLobViewControl),
            ButtonCaptions.LobView(), ServiceManager.ImageRepository.GetImage(DbToolsImage.Lob), ConfigRes.LobWindowId);

        ServiceManager.Windows.WindowActivated += new WindowEventHandler(Windows_WindowActivated);
        // Called once directly so that the window already active at construction is tracked
        // without waiting for the next activation event.
        Windows_WindowActivated(ServiceManager.Windows.ActiveWindow);
        Tracer.Leave(iLeave);
    }

    #region IDataViewService Members

    public IDataView DefaultDataView
    {
        get
        {
            // Return data view.
            return (IDataView)dataViewWindow.HostedControl;
        }
    }

    public IWindow Window
    {
        get
        {
            return dataViewWindow;
        }
    }

    public IDataView CreateDataView()
    {
        return new DataViewToolWindow(false);
    }

    public object EditLobData(object data)
    {
        ILobData lob = new Lob(false);
        lob.Initialize(data);
        try
        {
            using (LobEditorDialog editor = new LobEditorDialog())
            {
                // On cancel, or when the editor reports no modification, the original data is
                // returned unchanged.
                if (editor.ShowEditor(lob) == DialogResult.OK)
                    if (lob.Modified)
                        data = lob.Value;
            }
        }
        finally
        {
            // Runs whether or not the editor throws, forcing a full collection after every edit.
            GC.Collect();
        }
        return data;
    }

    #endregion

    private Control CreateDataViewControl()
    {
        DataViewToolWindow view = new DataViewToolWindow(true);
        view.HelpKeyword = CommonHelpKeywords.DataWindow;
        return view;
    }

    private Control CreateLobViewControl()
    {
        LobEditorControl view = new LobEditorControl(true);
        view.HelpKeyword = CommonHelpKeywords.LobViewToolWindow;
        return view;
    }

    private void UpdateLobView()
    {
        try
        {
            if (dataViewObj != null)
            {
                ((DataViewToolWindow)dataViewObj).UpdateLobView();
            }
        }
        catch (Exception ex)
        {
            ServiceManager.HandleException(this, ex);
        }
    }

    private void Windows_WindowActivated(IWindow window)
    {
        // The LOB refresh runs before dataViewObj is reassigned below, so it targets the data view
        // that was active just before the LOB window.
        if (window is IToolWindow && ((IToolWindow)window).Id == ConfigRes.LobWindowId && dataViewObj != null)
            UpdateLobView();

        if (window is IToolWindow)
        {
            // Any tool window, including the LOB window itself, replaces the tracked view with its
            // hosted control, which becomes null if that control is not an IDataView.
            dataViewObj = ((IToolWindow)window).HostedControl as IDataView;
        }
        else if (window is IDocumentWindow && ((IDocumentWindow)window).ActiveView != null)
        {
            // A document window without an active view, or any other kind of window, leaves the
            // tracked view unchanged.
            dataViewObj = ((IDocumentWindow)window).ActiveView.Control as IDataView;
        }
    }

    internal void SetActiveDataView(DataViewToolWindow view)
    {
        dataViewObj = view;
    }

    internal void ReleaseDataView(DataViewToolWindow view)
    {
        // Reference comparison: only the currently tracked view is cleared.
        if (view == dataViewObj)
            dataViewObj = null;
    }
}
