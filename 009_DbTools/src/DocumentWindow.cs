/*
 * Hosts a document's views as tab pages inside an IDE document window and keeps the two in step
 * while they live. The constructor builds a DockHostControl from the document's visible views,
 * creates a text module through HierarchyService and opens the host window for it. It then
 * registers this object for window, editor and module notifications. OnDocumentStateChanged
 * carries the document's name and modified state to the module and window. Closing asks
 * ConfirmClose for the save decision and then runs OnDocumentClosed or Destroyed. Those two share
 * _suppressDocStateChanged so the document is not closed a second time, and Destroyed also removes
 * the notifiers and drops the module.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using JallaRel;
using JallaRel.Common;
using JallaRel.DbTools;
using JallaRel.DbTools.Bds;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using Borland.Studio.ToolsAPI;

class DocumentWindow : IDocumentWindow, IBdsWindowEvents, ISaveHandler, IRenameEvents, IDocumentLifecycle, IViewEvents, IOverwriteHandler
{
    /// <summary>
    /// Host IDE window created in the constructor; Destroy releases the COM object and sets it to
    /// null, and OnDocumentStateChanged and ViewActivated check for null before using it.
    /// </summary>
    protected IBdsDocumentWindow documentWindow;
    private DockHostControl _viewControl;
    private IDocument _documentClass;
    private DocumentModule _module;
    protected object selectedObject;
    /// <summary>
    /// Set by Destroyed; once true, OnDocumentClosed no longer shows or closes the module.
    /// </summary>
    private bool _moduleDestroyed = false;
    /// <summary>
    /// Set when ViewNotification reports operation 1; from then on ViewActivated no longer
    /// activates the host window.
    /// </summary>
    private bool _moduleViewActivated = false;
    /// <summary>
    /// True only while OnDocumentClosed runs, so that Destroyed does not ask the document service
    /// to close the document again.
    /// </summary>
    private bool _suppressDocStateChanged = false;
    /// <summary>
    /// Notifier indexes returned by AddNotifier; -1 means not registered, and Destroyed removes
    /// each one at most once and resets it to -1.
    /// </summary>
    private int _docCurrentEditorNotifier = -1;
    private int _docModuleNotifier = -1;
    /// <summary>
    /// Name recorded by SetSaveFileName; ConfirmClose passes it once to DoCloseDocument and then
    /// clears it.
    /// </summary>
    private string _saveAsFileName = String.Empty;

    public DocumentWindow(IBdsWindowsService adapter, IDocument document)
    {
        _documentClass = document;
        document.Window = this;
        _viewControl = new DockHostControl(document);

        IDocumentView view;
        // Only views that are visible and already have a control become tabs. The view at index 0
        // is never made active here: with views A and B both eligible, B is made active if
        // ActiveView is still null after A is added.
        for (int i = 0; i < document.Views.Count; i++)
        {
            view = document.Views[i];
            if (view.Visible && view.Control != null)
            {
                _viewControl.AddTabPage(view);
                if ((i > 0) && (_viewControl.ActiveView == null))
                    _viewControl.ActiveView = view;
            }
        }

        string fileName = GetShortName(true);
        TextModuleCreator module = new TextModuleCreator(document, fileName);
        // The frame index is read before the module is created and read again if it was negative;
        // the same index is passed to DocumentFrameNormal on both the success and the failure
        // path.
        int topLayoutIndex = adapter.DocumentFrameOnTop();
        try
        {
            _module = ((HierarchyService)Connect.GetService(typeof(HierarchyService).GUID)).CreateModule(module);
            if (topLayoutIndex < 0)
                topLayoutIndex = adapter.DocumentFrameOnTop();
            documentWindow = adapter.CreateDocumentWindow(_module.FileName, 0, topLayoutIndex);
            documentWindow.RegisterEvents(this);
            adapter.DocumentFrameNormal(topLayoutIndex);
            documentWindow.HostControl(_viewControl);

            // The editor handle is used only to register this object and is dismissed at once;
            // Destroyed fetches a fresh handle to remove the notifier.
            EditorHandle editor = null;
            _module.GetCurrentEditor(out editor);
            _docCurrentEditorNotifier = editor.AddNotifier(this);
            editor.Dismiss();
            _docModuleNotifier = _module.AddNotifier(this);
            UnsafeNativeMethods.PostMessage(_viewControl.Handle, 7, 0, 0);
            UnsafeNativeMethods.PostMessage(_viewControl.Handle, 8, 0, 0);
            UnsafeNativeMethods.PostMessage(_viewControl.Handle, 7, 0, 0);
        }
        catch
        {
            // Restores the frame layout saved above before the exception propagates, as the
            // success path does.
            adapter.DocumentFrameNormal(topLayoutIndex);
            throw;
        }

        // Pushes the document name and modified flag to the module and window; an unmodified
        // document is then saved through the module straight away.
        OnDocumentStateChanged();
        if (!document.Modified)
            Save();
    }

    public void Dispose()
    {
        // The host window goes first, then the document's back reference is cleared, so Document,
        // ActiveView, Hierarchy and Item return null afterwards.
        Destroy();
        if (_documentClass != null)
        {
            _documentClass.Window = null;
            _documentClass = null;
        }
        _viewControl = null;
        GC.SuppressFinalize(this);
    }

    private void Destroy()
    {
        if (documentWindow != null)
        {
            // Events are detached before Close so this object is no longer registered while the
            // window closes; the COM reference is released after that.
            documentWindow.RegisterEvents(null);
            documentWindow.Close();
            System.Runtime.InteropServices.Marshal.ReleaseComObject(documentWindow);
            documentWindow = null;
        }
    }

    internal bool IsDestroyed
    {
        get { return _moduleDestroyed; }
    }

    /// <summary>
    /// Returns the module's save result. An SEHException with the one error code below counts as a
    /// failed save and returns false, and any other code is rethrown.
    /// </summary>
    internal bool Save()
    {
        try
        {
            return _module.Save(false, true);
        }
        catch (System.Runtime.InteropServices.SEHException e)
        {
            if (e.ErrorCode == -2147467259)
                return false;
            else
                throw;
        }
    }

    /// <summary>
    /// Non-virtual documents with a file moniker use FileName and others use Name; with
    /// validateChars the result goes through FileUtils.ValidateDocumentName. Returns null when no
    /// document is attached.
    /// </summary>
    private string GetShortName(bool validateChars)
    {
        string str = null;
        if (_documentClass != null)
        {
            if (!_documentClass.Virtual && global::Document.IsFileMoniker(_documentClass.Moniker))
                str = _documentClass.FileName;
            else
                str = _documentClass.Name;
            if (validateChars)
                str = FileUtils.ValidateDocumentName(str);
        }
        return str;
    }

    #region IDocumentWindow members

    public IDocument Document
    {
        get { return _documentClass; }
    }

    public IDocumentView ActiveView
    {
        get
        {
            if (_documentClass != null)
                return _viewControl.ActiveView;
            else
                return null;
        }
        set
        {
            // value must be non-null when it differs from the current view; a hidden view is first
            // opened on the document and then made active.
            if ((_documentClass != null) && (_viewControl.ActiveView != value))
            {
                if (!value.Visible)
                    _documentClass.OpenView(value);
                _viewControl.ActiveView = value;
            }
        }
    }

    /// <summary>
    /// The getter returns null and the setter ignores its value: it renames the module to
    /// GetShortName(false), and only when that differs from the module's FileName.
    /// </summary>
    public string Caption
    {
        get { return null; }
        set
        {
            string newName = GetShortName(false);
            if ((_module != null) && (_module.FileName != newName))
                _module.FileName = newName;
        }
    }

    public IHierarchy Hierarchy
    {
        get
        {
            if (_documentClass == null)
                return null;
            else
                return _documentClass.Hierarchy;
        }
    }

    public INode Item
    {
        get
        {
            if (_documentClass == null)
                return null;
            else
                return _documentClass.Item;
        }
    }

    public object SelectedObject
    {
        get { return selectedObject; }
        // Every assignment refreshes the property browser so it shows the new selection.
        set
        {
            selectedObject = value;
            ServiceManager.PropertyBrowser.UpdateSelectedObject();
        }
    }

    public bool Visible
    {
        get { return documentWindow.Visible; }
        set { documentWindow.Visible = value; }
    }

    public void Activate()
    {
        Tracer.WriteLine("DocumentWindow.Activate");
        _module.Show();
        if ((ActiveView != null) && (ActiveView.Control != null))
            ActiveView.Control.Focus();
        OnActivate();
    }

    /// <summary>
    /// Keeps keyboard focus where it was: the handle that had focus before Activate gets it back
    /// afterwards.
    /// </summary>
    public void ShowNoActivate()
    {
        IntPtr oldFocus = UnsafeNativeMethods.GetFocus();
        Activate();
        UnsafeNativeMethods.SetFocus(oldFocus);
    }

    /// <summary>
    /// Closes through the document service with SaveChanges.DontAsk rather than closing the host
    /// window directly.
    /// </summary>
    public void Close()
    {
        ServiceManager.Documents.CloseDocuments(new IDocument[] { _documentClass }, SaveChanges.DontAsk);
    }

    public void CloseView(IDocumentView view)
    {
        _viewControl.RemoveTabPage(view);
    }

    public void OnDocumentClosed()
    {
        // The flag is held for the whole method so that Destroyed, if raised meanwhile, does not
        // close the document again. The window is then removed from WindowManager and cleared as
        // its active window and active document window.
        _suppressDocStateChanged = true;
        if (!_moduleDestroyed && (_module != null))
        {
            _module.Show();
            _module.CloseModule(true);
        }
        WindowManager col = (WindowManager)ServiceManager.Windows;
        col.Remove(this);

        if (col.ActiveWindow == this)
            col.ActiveWindow = null;
        if (col.ActiveDocumentWindow == this)
            col.SetActiveWindow(null);

        _suppressDocStateChanged = false;
    }

    public void OnDocumentStateChanged()
    {
        if ((_documentClass != null) && (documentWindow != null))
        {
            // Assigning Caption runs its setter, which renames the module from
            // GetShortName(false); the assigned value itself is not used.
            Caption = _documentClass.Name;
            documentWindow.Modified = _documentClass.Modified;
            if (_documentClass.Modified)
                _module.MarkModified();
        }
    }

    public void OnViewOpen(IDocumentView view)
    {
        _viewControl.AddTabPage(view);
    }

    /// <summary>
    /// Returns true when closing may go on. A modified database object document prompts: Yes gives
    /// the save result, No gives true, any other answer gives false. Other documents use a pending
    /// save-as name once, or else save through SaveNotSavedDocument. Any exception gives false
    /// after it is passed to HandleException.
    /// </summary>
    public bool ConfirmClose()
    {
        bool result = true;

        try
        {
            if (_documentClass is IDbObjectDocument && _documentClass.Modified)
            {
                SavePromptForm dlg = new SavePromptForm();
                dlg.btCancel.Enabled = true;
                dlg.lbxDocuments.Items.Add(_documentClass.Name);
                DialogResult dr = dlg.ShowDialog();
                result = dr == DialogResult.Yes && ((DocumentService)ServiceManager.Documents).SaveNotSavedDocument(_documentClass, false, String.Empty) ||
                    dr == DialogResult.No;
            }
            else
            {
                if (!MiscUtils.IsEmpty(_saveAsFileName))
                    try
                    {
                        result = ((DocumentCollection)ServiceManager.Documents).DoCloseDocument(_documentClass, false, _saveAsFileName);
                    }
                    finally
                    {
                        // Cleared in finally so the name serves only one close, even if
                        // DoCloseDocument throws.
                        _saveAsFileName = String.Empty;
                    }
                else
                    result = ((DocumentService)ServiceManager.Documents).SaveNotSavedDocument(_documentClass, false, String.Empty);
            }
        }
        catch (Exception e)
        {
            result = false;
            ServiceManager.HandleException(this, e);
        }

        return result;
    }

    public void OnClose()
    {
    }

    public void OnActivate()
    {
    }

    #endregion IDocumentWindow members

    #region IBdsWindowEvents members

    /// <summary>
    /// Toggled on each AfterSave call: the first, third and other odd calls run ConfirmClose, while
    /// even calls return true without it.
    /// </summary>
    private bool _modifiedSemafor = false;

    public bool AfterSave()
    {
        _modifiedSemafor = !_modifiedSemafor;

        if (!_modifiedSemafor)
            return true;

        return ConfirmClose();
    }

    public bool BeforeSave()
    {
        return true;
    }

    /// <summary>
    /// Runs when the host destroys the window or from ViewNotification. It marks the module
    /// destroyed, removes both notifiers, closes the document unless OnDocumentClosed is in
    /// progress, shows the edit menus and drops the module reference.
    /// </summary>
    public void Destroyed()
    {
        _moduleDestroyed = true;
        if (_module != null)
        {
            if (_docCurrentEditorNotifier != -1)
            {
                EditorHandle editor = null;
                _module.GetCurrentEditor(out editor);
                editor.RemoveNotifier(_docCurrentEditorNotifier);
                editor.Dismiss();
                _docCurrentEditorNotifier = -1;
            }
            if (_docModuleNotifier != -1)
            {
                _module.RemoveNotifier(_docModuleNotifier);
                _docModuleNotifier = -1;
            }
        }

        // When the host destroys the window on its own, the document is closed here without a
        // further prompt; the save decision was already made in ConfirmClose.
        if (!_suppressDocStateChanged)
            ServiceManager.Documents.CloseDocument(_documentClass, SaveChanges.DontAsk);

        WindowManager.SetEditMenusVisible(true);
        _module = null;
    }

    public void Modified()
    {
    }

    public void ViewActivated(DocumentView View)
    {
        // Activates the host window only while no operation 1 notification has arrived and the
        // window still exists.
        if (!_moduleViewActivated && (documentWindow != null))
        {
            documentWindow.Activate();
            OnActivate();
        }
    }

    public void ViewNotification(DocumentView View, int Operation)
    {
        // Operation 1 is handled like a destroy of the window, and any other code is ignored.
        if (Operation == 1)
        {
            _moduleViewActivated = true;
            Destroyed();
        }
    }

    #endregion IBdsWindowEvents members

    public bool CheckOverwrite()
    {
        return true;
    }

    /// <summary>
    /// A rename only resizes the host window; the module name itself is set through Caption.
    /// </summary>
    public void ModuleRenamed(string NewName)
    {
        documentWindow.DoResize();
    }

    public bool AllowSave
    {
        get { return true; }
    }

    public int OverwriteFileNameCount
    {
        get { return 0; }
    }

    public string GetOverwriteFileName(int Index)
    {
        return null;
    }

    public void SetSaveFileName(string newName)
    {
        // Only non-virtual documents that are not database object documents are renamed. For
        // example, a new name of C:\work\a.sql gives Name a.sql, while the full path is kept for
        // ConfirmClose and FileName.
        if ((_documentClass != null) && !_documentClass.Virtual && !(_documentClass is IDbObjectDocument))
        {
            _saveAsFileName = newName;
            _documentClass.FileName = newName;
            _documentClass.Name = Path.GetFileName(newName);
            _documentClass.Virtual = true;
            _documentClass.Virtual = false;
        }
    }

    public void BeforeRename(string OldFileName, string NewFileName)
    {
    }

    public void AfterRename(string OldFileName, string NewFileName)
    {
    }
}
