/*
 * Mirrors application errors into the Visual Studio error list: each IError is wrapped in an
 * ErrorTaskAdapter whose task sits in Tasks at the same index as the adapter in list. Every add
 * and remove updates both collections in step, so index-based removal stays aligned, and raises
 * ErrorAdded or ErrorRemoved. When a document is saved under a different moniker, errors for the
 * old moniker are renamed and their entries replaced in place, raising ErrorChanged.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;
using VSShell = Microsoft.VisualStudio.Shell;

internal class ErrorListService: VSShell.ErrorListProvider, IErrorListService
{
    private IToolWindow window;
    /// <summary>
    /// Parallel to Tasks, index for index; every method here changes both together.
    /// </summary>
    private ArrayList list;

    private ErrorListEventHandler onErrorAdded;
    private ErrorListEventHandler onErrorChanged;
    private ErrorListEventHandler onErrorRemoved;

    public ErrorListService(DbToolsPackage package): base(package)
    {
        window = ServiceManager.Windows.CreateToolWindow(null, null, null, ConfigRes.ErrorListWindowId);
        list = new ArrayList();

        ServiceManager.Documents.DocumentSaved +=
            new DocumentSavedEventHandler(Documents_DocumentSaved);
    }

    public void RemoveErrorAt(int index)
    {
        // The error's provider is notified before the entries are removed, and ErrorRemoved is
        // raised afterwards with the error, which may be null.
        IError error = ((ErrorTaskAdapter)list[index]).GetError();
        if (error != null && error.ErrorProvider != null)
            error.ErrorProvider.OnRemoveError(error);
        list.RemoveAt(index);
        Tasks.RemoveAt(index);
        if (onErrorRemoved != null)
            onErrorRemoved(this, new ErrorListEventArgs(error));
    }

    public void RemoveError(IError error)
    {
        int n = list.Count;
        // Compares by reference and removes only the first matching entry.
        for (int i = 0; i < n; i++)
        {
            if (((ErrorTaskAdapter)list[i]).GetError() == error)
            {
                RemoveErrorAt(i);
                break;
            }
        }
    }

    public void RaiseErrorChanged(IError error)
    {
        if (onErrorChanged != null)
            onErrorChanged(this, new ErrorListEventArgs(error));
    }

    private void Documents_DocumentSaved(object sender, DocumentSavedEventArgs e)
    {
        // The string comparison is ordinal, so a save that only changes letter case still runs the
        // renaming loop.
        if (e.OldMoniker != e.NewMoniker)
        {
            SuspendRefresh();
            for (int j = 0; j < list.Count; j++)
            {
                ErrorTaskAdapter item = (ErrorTaskAdapter)list[j];
                // Every error with the old moniker is moved to the new name; the loop runs by
                // index since the list is modified.
                if (ActiveConnectableProvider.IsSameMoniker(item.GetError().Moniker, e.OldMoniker))
                {
                    item.GetError().Moniker = e.NewMoniker;
                    ErrorTaskAdapter newItem = new ErrorTaskAdapter(item.GetError());
                    // The index is taken from Tasks and used on list as well, relying on the two
                    // staying parallel; the replacement goes back at the same index, so the count
                    // and j stay valid.
                    int i = Tasks.IndexOf(item.GetTask());
                    list.RemoveAt(i);
                    Tasks.RemoveAt(i);
                    list.Insert(i, newItem);
                    Tasks.Insert(i, newItem.GetTask());
                    RaiseErrorChanged(item.GetError());
                }
            }
            ResumeRefresh();
        }
    }

    #region IErrorListService Members

    public IError this[int index]
    {
        get
        {
            // An out-of-range index returns null instead of throwing.
            if (index < 0 || index >= list.Count)
                return null;
            return ((ErrorTaskAdapter)list[index]).GetError();
        }
    }

    public int Count
    {
        get
        {
            return list.Count;
        }
    }

    public IWindow Window
    {
        get
        {
            return window;
        }
    }

    public void Add(IError error)
    {
        ErrorTaskAdapter item = new ErrorTaskAdapter(error);
        list.Add(item);
        Tasks.Add(item.GetTask());
        if (onErrorAdded != null)
            onErrorAdded(this, new ErrorListEventArgs(error));
    }

    public void Clear()
    {
        // Walks backwards so each removal leaves the indices still to visit unchanged; every
        // removal notifies its provider and raises ErrorRemoved.
        for (int i = list.Count - 1; i >= 0; i--)
            RemoveErrorAt(i);
    }

    public void RemoveErrors(IErrorProvider errorProvider)
    {
        for (int i = list.Count - 1; i >= 0; i--)
            if (((ErrorTaskAdapter)list[i]).GetError().ErrorProvider == errorProvider)
                RemoveErrorAt(i);
    }

    public void RemoveErrors(string moniker)
    {
        for (int i = list.Count - 1; i >= 0; i-- )
            if (String.Compare(((ErrorTaskAdapter)list[i]).GetError().Moniker, moniker, true) == 0)
                RemoveErrorAt(i);
    }

    public void SelectError(IError error)
    {
    }
    #endregion

    #region IService Members

    public void Unload()
    {
        // Drops the local adapters without notifying providers or raising ErrorRemoved, then
        // disposes the base provider.
        if (list != null)
        {
            list.Clear();
            list = null;
        }

        window = null;

        Dispose();
    }
    #endregion

    #region IErrorListService Members

    public event ErrorListEventHandler ErrorAdded
    {
        add
        {
            // Handlers are combined into the backing fields that the methods above invoke
            // directly, after a null check.
            onErrorAdded = (ErrorListEventHandler)Delegate.Combine(onErrorAdded, value);
        }
        remove
        {
            onErrorAdded = (ErrorListEventHandler)Delegate.Remove(onErrorAdded, value);
        }
    }

    public event ErrorListEventHandler ErrorChanged
    {
        add
        {
            onErrorChanged = (ErrorListEventHandler)Delegate.Combine(onErrorChanged, value);
        }
        remove
        {
            onErrorChanged = (ErrorListEventHandler)Delegate.Remove(onErrorChanged, value);
        }
    }

    public event ErrorListEventHandler ErrorRemoved
    {
        add
        {
            onErrorRemoved = (ErrorListEventHandler)Delegate.Combine(onErrorRemoved, value);
        }
        remove
        {
            onErrorRemoved = (ErrorListEventHandler)Delegate.Remove(onErrorRemoved, value);
        }
    }

    #endregion
}
