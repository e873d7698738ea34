/*
 * Shows a wait cursor while work is in progress, with nesting: each Start pushes the cursor to
 * return to, and each Stop restores it. After the outermost Stop, the wait cursor stays for a
 * short delay; a one-shot timer then resets the cursor to the default on the UI thread.
 */
using System;
namespace JallaRel.DbTools
{
    using System.Collections;
    using System.Threading;
    using System.Windows.Forms;
    using JallaRel.Common;
    using JallaRel.DbTools.Utils;

    /// <summary>
    /// The default implementation of IWaitService.
    /// </summary>
    internal class WaitService : IWaitService
    {
        // cursor stack
        private Stack _stack = new Stack();
        /// <summary>
        /// The cursor set by the latest Start; a nested Start pushes it so the matching Stop can
        /// restore it.
        /// </summary>
        private Cursor _waitCursor;

        // timer
        private System.Threading.Timer _timer;
        private EventHandler _handler;

        /// <summary>
        /// Initializes a new instance of the WaitService class.
        /// </summary>
        public WaitService()
        {
            _handler += new EventHandler(this.OnWaitChanged);
            // A due time of -1 creates the timer stopped, and period 0 makes it fire once each
            // time Stop arms it.
            _timer = new System.Threading.Timer(
                new System.Threading.TimerCallback(this.OnWaitCompleted), null, -1, 0);
        }

        public Cursor DefaultWaitCursor
        {
            get
            {
                return Cursors.WaitCursor;
            }
        }

        public void Unload()
        {
            _timer.Dispose();
        }

        public void Start()
        {
            Start(DefaultWaitCursor);
        }

        /// <summary>
        /// Stopping the timer first means a Start within 100 ms of the last Stop keeps its cursor
        /// instead of being reset. For example, Start(A) then Start(B) leaves [Default, A] on the
        /// stack with B shown; one Stop restores A, and the next pops Default and arms the timer.
        /// </summary>
        public void Start(Cursor waitCursor)
        {
            // stop timer
            _timer.Change(Timeout.Infinite, 0);

            // save current cursor
            if (_stack.Count > 0)
                _stack.Push(_waitCursor);
            else
                _stack.Push(Cursors.Default);

            // switch to new cursor
            if (Cursor.Current != waitCursor)
                Cursor.Current = waitCursor;
            _waitCursor = waitCursor;
        }

        public void Stop()
        {
            // Each Stop must follow a Start, because Pop throws when the stack is empty. The
            // outermost Stop discards the popped value, and the timer's reset to the default
            // cursor takes its place.
            if (_stack.Count > 1)
            {
                Cursor cursor = (Cursor)_stack.Pop();
                if (Cursor.Current != cursor)
                    Cursor.Current = cursor;
            }
            else
            {
                // remove it from stack
                _stack.Pop();

                // start timer
                Cursor.Current = Cursors.WaitCursor;
                // About 100 ms later, OnWaitCompleted runs on a thread-pool thread.
                _timer.Change(100, 0);
            }
        }

        // reset cursor when being idle
        private void OnWaitChanged(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
        }

        // fire timer event
        private void OnWaitCompleted(object state)
        {
            // The timer fires off the UI thread, so the reset is marshalled through the shared
            // control with BeginInvoke.
            Control control = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];
            control.BeginInvoke(_handler);
        }
    }
}
