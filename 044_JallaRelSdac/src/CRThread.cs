  /*
   * Runs work on a background thread and hands its events, exceptions and finish back to the
   * thread that owns the wrapper's window, by polling with a 10 ms window timer. TCRThread signals
   * its start event, runs InternalExecute, and forwards posted or sent events, a failure and its
   * termination to its TCRThreadWrapper. The wrapper keeps posted events in a locked list, holds
   * one sent event and one exception, and tracks a state of suspended, executing, terminating or
   * finished. On each WM_TIMER, DoTimer stops the timer, delivers the sent event, then the posted
   * events, then the exception, fires OnTerminate when finished, and then frees the wrapper or
   * restarts the timer.
   */
  using System;
  using System.ComponentModel;
  using System.Runtime.CompilerServices;

  using Borland.Delphi;
  using Borland.Vcl;

  namespace JallaRel.Sdac
  {
    [Borland.Delphi.TUnitName("JallaRel.Sdac.CRThread")]
    public partial class TCRThread : Borland.Vcl.TThread
    {
      /// <summary>
      /// Wrapper that receives every event, exception and termination from this thread; set once in
      /// the constructor and asserted non-null there.
      /// </summary>
      protected internal TCRThreadWrapper FOwner;
      /// <summary>
      /// Manual-reset event, created unsignalled; Resume and Terminate wait on it until Execute has
      /// actually started.
      /// </summary>
      protected internal Borland.Vcl.TEvent FStartEvent;

      /// <summary>
      /// Hook for descendants; the base body is empty, so a plain TCRThread finishes right after
      /// starting.
      /// </summary>
      protected internal virtual void InternalExecute()
      {
        // do nothing
      }

      protected internal override void Execute()
      {
        try
        {
          try
          {
            // Signalled before the work so that waiters are released at start, not at the end of
            // the run; being manual-reset, it stays signalled for every later wait.
            FStartEvent.SetEvent();
            InternalExecute();
          }
          catch (System.Exception __E)
          {
            System.Exception E = __E;
            // EAbort counts as a quiet stop; any other exception goes to the owner, which keeps
            // only its message.
            if (!((object)E is Borland.Vcl.EAbort))
              FOwner.DoException(E);
          }
        }
        finally
        {
          // In finally so the owner is marked finished whether the work returned, failed or
          // aborted; DoTimer reads that state to fire OnTerminate.
          FOwner.DoTerminate();
        }
      }

      /// <summary>
      /// Queues the event without waiting; the owner delivers the queue in order on a later timer
      /// tick.
      /// </summary>
      public void PostEvent(object Event)
      {
        FOwner.DoPostEvent(Event);
      }

      /// <summary>
      /// Blocks until the owner's timer or Terminate releases it; skipped once Terminated is set so
      /// a stopping thread does not start a new wait.
      /// </summary>
      public void SendEvent(object Event)
      {
        if (!Terminated)
          FOwner.DoSendEvent(Event);
      }

      /// <summary>
      /// The base constructor is called with true, so the thread starts suspended and runs only
      /// after the wrapper's Resume.
      /// </summary>
      public TCRThread(TCRThreadWrapper Owner)
          : base(true)
      {
        if (Owner == null)
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(
              @"Assertion failure", @"D:\Projects\Delphi\Sdac\Source\CRThread.pas", 121);

        FOwner = Owner;
        FStartEvent = new Borland.Vcl.TEvent(IntPtr.Zero, true, false, @"", false);
      }

      /// <summary>
      /// Disposed_ makes a second Destroy a no-op; the start event is freed only after the base
      /// destroy has run.
      /// </summary>
      public override void Destroy()
      {
        if (!Disposed_)
        {
          base.Destroy();
          FStartEvent.Free();
          Disposed_ = true;
        }
      }
    }
    [Borland.Delphi.TUnitName("JallaRel.Sdac.CRThread")]
    public partial class TCRThreadWrapper : System.IDisposable
    {
      private const int WM_TIMER = 0x0113;

      /// <summary>
      /// Nonzero while the timer runs; SetTimer asserts it is zero and KillTimer resets it.
      /// </summary>
      protected internal uint FTimerID;
      protected internal TCRThread FThread;
      protected internal TCRThreadEvent FOnPostEvent;
      protected internal TCRThreadEvent FOnSendEvent;
      protected internal TCRThreadExceptionEvent FOnException;
      protected internal TCRThreadTerminateEvent FOnTerminate;
      /// <summary>
      /// Posted events waiting for delivery; a locked list because the worker adds while the owning
      /// thread drains.
      /// </summary>
      protected internal Borland.Vcl.TThreadList FEvents;
      protected internal System.Exception FException;
      protected internal TCRThreadState FThreadState;
      protected internal bool FFreeOnTerminate;
      /// <summary>
      /// True while DoTimer runs; it blocks reentry, for example from a handler calling WaitFor,
      /// and makes Dispose defer its work to FDestroyAfterTimer.
      /// </summary>
      protected internal bool FDoTimerProcessing;
      /// <summary>
      /// Set while Dispose terminates the thread, so a nested Dispose reached through WaitFor and
      /// DoTimer does nothing.
      /// </summary>
      protected internal bool FLockDestroy;
      protected internal bool FDestroyAfterTimer;
      /// <summary>
      /// The single pending sent event; the worker blocks on FSendEventProcessed until DoTimer has
      /// handled it.
      /// </summary>
      protected internal object FSendEvent;
      protected internal Borland.Vcl.TEvent FSendEventProcessed;
      protected internal System.IntPtr FWindowHandle;
      protected internal bool Disposed_;

      /// <summary>
      /// Timer ticks run DoTimer; an exception escaping it goes to the application handler if one
      /// is assigned, else it is shown, so it never leaves the window procedure.
      /// </summary>
      protected internal void WndProc(ref Borland.Vcl.TMessage Msg)
      {
        if (Msg.Msg == WM_TIMER)
        {
          try
          {
            DoTimer();
          }
          catch (System.Exception __E)
          {
            System.Exception E = __E;
            if (Borland.Vcl.Units.Classes.ApplicationHandleException != null)
              Borland.Vcl.Units.Classes.ApplicationHandleException(E);
            else
              Borland.Vcl.Units.SysUtils.ShowException(E, IntPtr.Zero);
          }
        }
        else
          Msg.Result = Borland.Vcl.Units.Windows.DefWindowProc(FWindowHandle, (uint)Msg.Msg, Msg.WParam, Msg.LParam);
      }

      protected internal void SetTimer()
      {
        if (FTimerID != 0)
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(
              @"Assertion failure", @"D:\Projects\Delphi\Sdac\Source\CRThread.pas", 372);
        // Timer id 1 on the wrapper's window with a 10 ms interval; Win32Check raises if the
        // system returned zero.
        FTimerID = (uint)Borland.Vcl.Units.WinTimers.SetTimer(FWindowHandle, (IntPtr)1, 10);
        Borland.Vcl.Units.SysUtils.Win32Check((Borland.Delphi.LongBool)((FTimerID != 0) ? 1 : 0));
      }

      protected internal void KillTimer()
      {
        if (FTimerID != 0)
        {
          Borland.Vcl.Units.WinTimers.KillTimer(FWindowHandle, (IntPtr)1);
          FTimerID = 0;
        }
      }

      /// <summary>
      /// Runs on the owning thread; the timer is killed first so no ticks pile up while handlers
      /// run, and it is restarted at the end unless the wrapper is freed.
      /// </summary>
      protected internal void DoTimer()
      {
        if (!FDoTimerProcessing)
        {
          FDoTimerProcessing = true;
          KillTimer();
          Borland.Vcl.TList list;
          Exception tmpException;
          bool finished = false;
          try
          {
            // Handled first so a worker blocked in SendEvent resumes as early as possible.
            if (FSendEvent != null)
            {
              if (FOnSendEvent != null)
                FOnSendEvent(this, FSendEvent);

              FSendEvent = null;
              FSendEventProcessed.SetEvent();
            }

            if (FEvents != null)
            {
              list = FEvents.LockList();
              try
              {
                // The list stays locked for the whole drain, so a worker calling PostEvent waits
                // until it ends; each item is deleted in finally, so a failing handler is reported
                // and the loop still moves on.
                while (list.Count > 0)
                {
                  try
                  {
                    try
                    {
                      if (FOnPostEvent != null)
                        FOnPostEvent(this, list[0]);
                    }
                    catch (System.Exception __E)
                    {
                      System.Exception E = __E;
                      tmpException = E;
                      if (Borland.Vcl.Units.Classes.ApplicationHandleException != null)
                        Borland.Vcl.Units.Classes.ApplicationHandleException(tmpException);
                      else
                        Borland.Vcl.Units.SysUtils.ShowException(tmpException, IntPtr.Zero);
                    }
                  }
                  finally
                  {
                    list.Delete(0);
                  }
                }
              }
              finally
              {
                FEvents.UnlockList();
              }
            }

            if (FException != null)
            {
              try
              {
                // Starts true; a handler that sets it false takes the exception over, and it is
                // then freed instead of reported.
                bool cb = true;
                if (FOnException != null)
                  FOnException(this, FException, ref cb);

                if (cb)
                {
                  try
                  {
                    throw FException;
                  }
                  catch (System.Exception)
                  {
                    if (Borland.Vcl.Units.Classes.ApplicationHandleException != null)
                      Borland.Vcl.Units.Classes.ApplicationHandleException(FException);
                    else
                      Borland.Vcl.Units.SysUtils.ShowException(FException, IntPtr.Zero);
                  }
                }
                else
                  Borland.Delphi.TObjectHelper.Free(FException);

              }
              finally
              {
                // Cleared even if a handler fails, so a later DoException does not trip its
                // assertion.
                FException = null;
              }
            }

            // Read after both queues are drained, so OnTerminate comes after the thread's last
            // events.
            finished = ThreadState == TCRThreadState.tsFinished;
            if (finished && FOnTerminate != null)
              FOnTerminate(this);

          }
          finally
          {
            FDoTimerProcessing = false;
            // With finished and FFreeOnTerminate both true, or a Dispose deferred during this
            // call, the wrapper frees itself; otherwise the timer restarts and polling goes on,
            // even after the thread has finished.
            if ((finished && FFreeOnTerminate) || FDestroyAfterTimer)
              Free();
            else
              SetTimer();

          }
        }
      }

      /// <summary>
      /// Called on the worker thread; asserts that the queue still exists, since Dispose sets it to
      /// null.
      /// </summary>
      protected internal virtual void DoPostEvent(object Event)
      {
        if (FEvents == null)
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(
              @"Assertion failure", @"D:\Projects\Delphi\Sdac\Source\CRThread.pas", 341);
        FEvents.Add(Event);
      }

      /// <summary>
      /// Stores the event, then blocks until DoTimer or Terminate sets the event; resetting it
      /// afterwards makes the next send wait again.
      /// </summary>
      protected internal virtual void DoSendEvent(object Event)
      {
        FSendEvent = Event;
        FSendEventProcessed.Handle.WaitOne();
        FSendEventProcessed.ResetEvent();
      }

      protected internal virtual void DoException(System.Exception E)
      {
        if (FException != null)
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(
              @"Assertion failure", @"D:\Projects\Delphi\Sdac\Source\CRThread.pas", 354);
        // Only the message is kept in the new exception; the original type is not carried over.
        FException = new Exception(E.Message);
      }

      protected internal void DoTerminate()
      {
        // Asserts that the run is reported finished only once.
        if (FThreadState == TCRThreadState.tsFinished)
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(
              @"Assertion failure", @"D:\Projects\Delphi\Sdac\Source\CRThread.pas", 360);
        FThreadState = TCRThreadState.tsFinished;
      }

      /// <summary>
      /// Inside DoTimer the work is deferred via FDestroyAfterTimer. Otherwise, unless
      /// FreeOnTerminate is set, the thread is terminated and joined first; then the thread, queue,
      /// timer, global list entry, window and send event are released.
      /// </summary>
      public virtual void Dispose()
      {
        if (!Disposed_ && !FLockDestroy)
        {
          if (FDoTimerProcessing)
            FDestroyAfterTimer = true;
          else
          {
            if (!FFreeOnTerminate)
            {
              FLockDestroy = true;
              Terminate();
            }

            FThread.Free();
            FThread = null;
            FEvents.Free();
            FEvents = null;
            KillTimer();
            JallaRel.Sdac.Units.CRThread.ThreadList.Remove(this);
            Borland.Vcl.Units.WinUtils.DeallocateHWnd(FWindowHandle);
            FWindowHandle = IntPtr.Zero;
            FSendEventProcessed.Free();
            Disposed_ = true;
          }
        }
      }

      /// <summary>
      /// Acts only on a suspended thread; waiting on the start event means Execute has begun once
      /// Resume returns.
      /// </summary>
      public void Resume()
      {
        if (ThreadState == TCRThreadState.tsSuspended)
        {
          FThreadState = TCRThreadState.tsExecuting;
          Thread.Resume();
          Thread.FStartEvent.Handle.WaitOne();
        }
      }

      public void Terminate()
      {
        // Terminating a suspended or already terminating thread fails the assertion; a finished
        // one only has its pending items delivered.
        switch (FThreadState)
        {
          case TCRThreadState.tsSuspended:
          case TCRThreadState.tsTerminating:
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(@"Assertion failure",
                @"D:\Projects\Delphi\Sdac\Source\CRThread.pas", 325);
            break;
          case TCRThreadState.tsExecuting:
            FThreadState = TCRThreadState.tsTerminating;
            // Waits until the worker has entered Execute before its Terminated flag is set.
            Thread.FStartEvent.Handle.WaitOne();
            Thread.Terminate();
            // Releases a worker blocked in SendEvent, since no timer tick can handle it while this
            // thread blocks in WaitFor.
            FSendEventProcessed.SetEvent();
            WaitFor();
            break;
          case TCRThreadState.tsFinished:
            DoTimer();
            break;
        }
      }

      /// <summary>
      /// Joins only a running thread, then calls DoTimer to deliver what is left, including
      /// OnTerminate; that call may free the wrapper.
      /// </summary>
      public void WaitFor()
      {
        if (ThreadState == TCRThreadState.tsExecuting || ThreadState == TCRThreadState.tsTerminating)
          Thread.WaitFor();

        DoTimer();
      }

      [Browsable(false)]
      public TCRThread Thread
      {
        get
        {
          return FThread;
        }
      }

      [Browsable(false)]
      public bool FreeOnTerminate
      {
        get
        {
          return FFreeOnTerminate;
        }
        set
        {
          FFreeOnTerminate = value;
        }
      }

      [Browsable(false)]
      public TCRThreadState ThreadState
      {
        get
        {
          return FThreadState;
        }
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public TCRThreadEvent get_OnPostEvent()
      {
        return FOnPostEvent;
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public void set_OnPostEvent(TCRThreadEvent Value)
      {
        FOnPostEvent = Value;
      }

      /// <summary>
      /// Adding replaces the single handler instead of combining, and removing clears it only when
      /// the same delegate is current; the accessors are synchronized on the instance.
      /// </summary>
      [Browsable(false)]
      public event TCRThreadEvent OnPostEvent
      {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { set_OnPostEvent(value); }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { if (FOnPostEvent == value) set_OnPostEvent(null); }
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public TCRThreadEvent get_OnSendEvent()
      {
        return FOnSendEvent;
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public void set_OnSendEvent(TCRThreadEvent Value)
      {
        FOnSendEvent = Value;
      }

      [Browsable(false)]
      public event TCRThreadEvent OnSendEvent
      {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { set_OnSendEvent(value); }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { if (FOnSendEvent == value) set_OnSendEvent(null); }
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public TCRThreadExceptionEvent get_OnException()
      {
        return FOnException;
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public void set_OnException(TCRThreadExceptionEvent Value)
      {
        FOnException = Value;
      }

      [Browsable(false)]
      public event TCRThreadExceptionEvent OnException
      {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { set_OnException(value); }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { if (FOnException == value) set_OnException(null); }
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public TCRThreadTerminateEvent get_OnTerminate()
      {
        return FOnTerminate;
      }

      [MethodImpl(MethodImplOptions.Synchronized)]
      public void set_OnTerminate(TCRThreadTerminateEvent Value)
      {
        FOnTerminate = Value;
      }

      [Browsable(false)]
      public event TCRThreadTerminateEvent OnTerminate
      {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { set_OnTerminate(value); }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { if (FOnTerminate == value) set_OnTerminate(null); }
      }

      public void Free()
      {
        Borland.Delphi.TObjectHelper.Free(this);
      }
    }
  } // JallaRel.Sdac
