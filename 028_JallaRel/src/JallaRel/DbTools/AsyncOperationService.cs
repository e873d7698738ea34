/*
 * Keeps a list of running asynchronous operations, shows the status of a UI-aware operation on the
 * status bar, and announces operations as they come and go. Registration adds an operation, hooks
 * its status-text event and refreshes the status bar, all under a lock on the service instance.
 * Unregistration unhooks and removes the operation, then runs the end handling on the marshal
 * control's thread when called from another thread. Unload cancels and waits for each remaining
 * operation in turn, then discards every pending message for this thread.
 */
using System;
namespace JallaRel.DbTools
{
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Forms;
    using JallaRel.DbTools.Utils;
    using JallaRel.Common;

    /// <summary>
    /// The default implementation of IAsyncOperationService.
    /// </summary>
    internal class AsyncOperationService : IAsyncOperationService
    {
        // message removal flag for PeekMessage
        private const uint PM_REMOVE = 1;

        // internal fields
        private AsyncOperationCollection _collection = new AsyncOperationCollection();
        /// <summary>
        /// Both handlers are built once in the constructor. This one is attached to and detached
        /// from each UI operation's StatusTextChanged; the next one is what UnregisterOperation
        /// marshals to the UI thread when an operation ends.
        /// </summary>
        private StatusTextChangedDelegate _updateHandler;
        private AsyncOperationEventHandler _endHandler;

        /// <summary>
        /// Initializes a new instance of the AsyncOperationService class.
        /// </summary>
        public AsyncOperationService()
        {
            _updateHandler = new StatusTextChangedDelegate(this.OnUpdateStatus);
            _endHandler = new AsyncOperationEventHandler(this.OnEndOperation);
        }

        public IAsyncOperation this[string name]
        {
            get
            {
                // Plain lookup by name; IsRunning treats a null result as an operation that is not
                // running.
                return _collection[name];
            }
        }

        public AsyncOperationCollection Operations
        {
            get
            {
                return _collection;
            }
        }

        public ISynchronizeInvoke Target
        {
            get
            {
                // Read from the global table on every access, so it reflects whatever control is
                // stored under the marshal key at that moment; UnregisterOperation uses it to
                // reach the UI thread.
                return (ISynchronizeInvoke)ServiceManager.Globals[ConfigRes.MarshalControl];
            }
        }

        public bool IsRunning(string operationName)
        {
            // Takes the same lock as registration and Unload, so the lookup and the IsDone check
            // see one consistent list. Unknown names and finished operations both give false.
            lock (this)
            {
                IAsyncOperation op = _collection[operationName];
                return op != null && !op.IsDone;
            }
        }

        public void RegisterOperation(IAsyncOperation operation)
        {
            lock (this)
            {
                // The operation must be in the list before UpdateStatus runs, because UpdateStatus
                // takes the last UI operation in the list; a newly added UI operation therefore
                // takes over the status bar at once. OperationRegistered is raised on the calling
                // thread while the lock is still held.
                _collection.Add(operation);
                RegisterStatusCallback(operation);
                UpdateStatus();
                if (OperationRegistered != null)
                    OperationRegistered(this, new AsyncOperationEventArgs(operation));
            }
        }

        public void UnregisterOperation(IAsyncOperation operation)
        {
            lock (this)
            {
                // Operations not in the list are ignored, so a second call for the same operation
                // neither unhooks nor ends it again.
                if (_collection.IndexOf(operation) >= 0)
                {
                    UnregisterStatusCallback(operation);
                    _collection.Remove(operation);
                    // The status refresh and OperationUnregistered run on the marshal control's
                    // thread. From any other thread they are queued with BeginInvoke and run after
                    // this lock is released; otherwise they run here, under the lock.
                    if (Target.InvokeRequired)
                        Target.BeginInvoke(_endHandler,
                            new object[] {this, new AsyncOperationEventArgs(operation)});
                    else
                        OnEndOperation(this, new AsyncOperationEventArgs(operation));
                }
            }
        }

        /// <summary>
        /// Occurs when an operation is registered with the service.
        /// </summary>
        public event AsyncOperationEventHandler OperationRegistered;

        /// <summary>
        /// Occurs when an operation is removed from the service.
        /// </summary>
        public event AsyncOperationEventHandler OperationUnregistered;

        public void Unload()
        {
            // Each pass handles the first remaining operation and then re-reads the list; the loop
            // ends only when the list is empty.
            while (true)
            {
                lock (this)
                {
                    // The count is kept so that, after the wait, it can be seen whether another
                    // caller already removed an operation; if so, nothing is removed in this pass
                    // and the list is read again.
                    int count = _collection.Count;
                    if (count == 0)
                        break;

                    // have async operation running
                    try
                    {
                        IAsyncOperation op = _collection[0];
                        
                        const int waitInterval = 50;
                        int waitTime = 0;
                        // Up to 30000 ms of waiting in 50 ms steps, so at most 600 steps per
                        // operation; time spent inside DoEvents is not counted.
                        int maxWaitTime = 30 * 1000;    // 30 seconds

                        // attempt to cancel the operation
                        op.Cancel();

                        // wait until the operation has terminated
                        while (!op.IsDone && waitTime < maxWaitTime)
                        {
                            // Monitor.Wait releases the lock on this instance for the interval, so
                            // other threads can take it, for example to unregister the operation.
                            // It returns true if the lock is regained before the interval ends,
                            // and that ends the wait early.
                            if (Monitor.Wait(this, waitInterval))
                                break;

                            waitTime += waitInterval;
                            // Pumps UI messages so that work the operation marshals to the UI
                            // thread can still run while this loop waits.
                            Application.DoEvents();
                        }
                    }
                    catch (Exception e)
                    {
                        // A failing Cancel or IsDone is only traced; the code below still removes
                        // the operation, so the outer loop moves on.
                        Tracer.WriteException(e);
                    }

                    // remove operation
                    if (_collection.Count == count)
                        UnregisterOperation(_collection[0]);
                }
            }

            // clear events queued up
            Application.DoEvents();
            NativeMethods.Message msg = new NativeMethods.Message();
            // With IntPtr.Zero, PeekMessage removes pending messages for any window of this thread
            // as well as thread messages. The second loop, with -1, removes messages posted to the
            // thread itself. Everything removed is discarded.
            while (UnsafeNativeMethods.PeekMessage(ref msg, IntPtr.Zero, 0, 0, PM_REMOVE))
                ;
            while (UnsafeNativeMethods.PeekMessage(ref msg, new IntPtr(-1), 0, 0, PM_REMOVE))
                ;
        }

        // after an operation is unregistered
        private void OnEndOperation(object sender, AsyncOperationEventArgs e)
        {
            // Runs after the operation has left the list, so the status bar falls back to the next
            // remaining UI operation or to the ready text.
            UpdateStatus();
            if (OperationUnregistered != null)
                OperationUnregistered(this, e);
        }

        // register status callback
        private void RegisterStatusCallback(IAsyncOperation operation)
        {
            // Only operations that also implement IAsyncUIOperation report status text; other
            // operations are listed without a status hook.
            IAsyncUIOperation uiOp = operation as IAsyncUIOperation;
            if (uiOp != null)
                uiOp.StatusTextChanged += _updateHandler;
        }

        // unregister status callback
        private void UnregisterStatusCallback(IAsyncOperation operation)
        {
            IAsyncUIOperation uiOp = operation as IAsyncUIOperation;
            if (uiOp != null)
                uiOp.StatusTextChanged -= _updateHandler;
        }

        // get next display op
        private bool IsActiveUIOp(IAsyncUIOperation operation, bool inUpdate)
        {
            // is ui available?
            if (ServiceManager.StatusBar == null)
                return false;

            // iterate through the list
            for (int i = 0; i < _collection.Count; i++)
            {
                // Scans from the front. With inUpdate false, the operation passes if it is reached
                // before any other UI operation: for a list [A ui, B plain, C ui], A gives true
                // and C gives false. With inUpdate true, any other UI operation anywhere gives
                // false. An operation not in the list gives true when no UI operations are
                // present.
                if (_collection[i] == operation)
                {
                    // if we are trying to update status, operation found already, fine
                    if (!inUpdate)
                        return true;
                }
                else if (_collection[i] is IAsyncUIOperation)
                {
                    // any other being found before means this can not update status
                    return false;
                }
            }

            // return true
            return true;
        }

        // update status text
        public void UpdateStatus()
        {
            // ui not available
            if (ServiceManager.StatusBar == null)
                return;

            // find the last ui operation
            for (int i = _collection.Count - 1; i >= 0; i--)
            {
                // Walks from the end, so the most recently added UI operation supplies both text
                // and animation; with none left, the bar shows the ready text and no animation.
                IAsyncUIOperation uiOp = _collection[i] as IAsyncUIOperation;
                if (uiOp != null)
                {
                    ServiceManager.StatusBar.SetText(uiOp.StatusText);
                    ServiceManager.StatusBar.Animation = uiOp.Animation;
                    return;
                }
            }

            ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
            ServiceManager.StatusBar.Animation = null;
        }

        // update ui status text
        private void OnUpdateStatus(IAsyncUIOperation operation, string text)
        {
            // Text from an operation is shown only when IsActiveUIOp accepts it, which also covers
            // a missing status bar; the animation is left unchanged here.
            if (operation != null && IsActiveUIOp(operation, false))
                ServiceManager.StatusBar.SetText(text);
        }
    }
}
