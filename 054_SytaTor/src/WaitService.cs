/*
 * Keeps a stack of cursors so that nested Start and Stop calls restore the cursor that was active
 * before each Start. At the outermost Stop the wait cursor stays for 100 ms, then a one-shot
 * thread-pool timer marshals a reset to the default cursor onto the UI thread; a Start within that
 * window cancels the reset.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Devart.SytaTor;

    internal class WaitService : IWaitService
    {
        #region Fields
        private System.Threading.Timer timer;
        
        private EventHandler resetCursorHandler;
        
        private Cursor currentCursor;
        private System.Collections.Stack cursorStack = new System.Collections.Stack();
        #endregion
        
        #region Constructors
        public WaitService()
        {
            this.resetCursorHandler += new EventHandler(this.ResetCursor);
            // Created with an infinite due time and a zero period, the timer stays idle until Stop
            // arms it for a single firing.
            this.timer = new System.Threading.Timer(new TimerCallback(this.OnTimer), null, Timeout.Infinite, 0);
        }
        #endregion

        #region Properties
        public Cursor DefaultWaitCursor
        {
            get
            {
                return Cursors.WaitCursor;
            }
        }
        #endregion
        
        #region Methods
        public void Unload()
        {
            this.timer.Dispose();
        }
        #endregion

        #region IWaitService Members

        public void Start()
        {
            Start(DefaultWaitCursor);
        }

        public void Start(Cursor waitCursor)
        {
            this.timer.Change(Timeout.Infinite, 0);

            // Each Start pushes the cursor to return to: the previous wait cursor when nested, or
            // Cursors.Default for the outermost call; after Start(A) then Start(B), the stack
            // holds Default and A while B is shown.
            if (cursorStack.Count > 0)
                cursorStack.Push(currentCursor);
            else
                cursorStack.Push(Cursors.Default);
                  
            if (Cursor.Current != waitCursor)
                Cursor.Current = waitCursor;
            currentCursor = waitCursor;
        }
        
        public void Stop()
        {
            // Every Stop must follow a Start, since Pop on an empty stack throws
            // InvalidOperationException; continuing the example, the first Stop restores A, and
            // the second pops Default, keeps the wait cursor and arms the timer.
            if (cursorStack.Count > 1)
            {
                Cursor c = (Cursor)cursorStack.Pop();
                if (Cursor.Current != c)
                    Cursor.Current = c;
            }
            else
            {
                cursorStack.Pop();
                Cursor.Current = Cursors.WaitCursor;

                this.timer.Change(100, 0);
            }
        }
        #endregion
        
        #region Private methods
        private void ResetCursor(object sender, EventArgs e)
        {
            Cursor.Current = Cursors.Default;
        }

        private void OnTimer(object state)
        {
            // The timer fires on a thread-pool thread, so the cursor reset is posted to the UI
            // thread through the marshaling control.
            ServiceManager.MarshalingControl.BeginInvoke(this.resetCursorHandler);
        }
        #endregion
    }
