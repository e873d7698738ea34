/*
 * Runs work on a background thread and hands its results back through a hidden window whose 10 ms
 * timer calls DoTimer, so handlers run in DoTimer rather than on the worker. TCRThread signals a
 * start event, runs InternalExecute, passes any non-abort exception to its wrapper and then marks
 * the wrapper terminated. On each tick, TCRThreadWrapper.DoTimer arms timers queued in
 * NeedSetTimerList, delivers a blocking SendEvent, drains queued PostEvent items, reports a stored
 * exception and fires OnTerminate. The worker only writes fields or queues items; the wrapper
 * reads them on the next tick, and Dispose defers itself when called during a tick.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.ComponentModel;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
	[TUnitName("JallaRel.SecureBridge.ScThread")]
	public partial class TCRThread : TThread
	{
		
		/// <summary>
		/// Wrapper that receives this thread's events, exception and termination; the constructor
		/// asserts it is not null.
		/// </summary>
		protected internal TCRThreadWrapper FOwner;

		/// <summary>
		/// Manual-reset event, unsignaled at creation and set as the first step of Execute, so the
		/// wrapper can tell whether the thread has really started: Dispose polls it for 1 ms and
		/// Terminate waits on it without limit.
		/// </summary>
		protected internal TEvent FStartEvent;

		/// <summary>
		/// Empty hook that a subclass overrides with its work.
		/// </summary>
		protected internal virtual void InternalExecute()
		{}

		/// <summary>
		/// DoTerminate sits after the try block, so the wrapper is marked terminated whether the
		/// work returned or raised.
		/// </summary>
		protected internal override void Execute()
		{
			try 
			{
				{
					this.FStartEvent.SetEvent();
					this.InternalExecute();
				}
			}
			catch (Exception _obj)
			{
				// LastException holds the exception only while it is handled and is cleared
				// afterwards.
				Borland.Delphi.Units.System.LastException = _obj;
				Exception E = _obj;
				// EAbort counts as a quiet exit and is not reported to the wrapper.
				if (!(E is EAbort))
				{
					this.FOwner.DoException(E);
				}
				Borland.Delphi.Units.System.LastException = null;
			}
			this.FOwner.DoTerminate();
		}

		/// <summary>
		/// Queues the item without waiting; DoTimer later passes it to OnPostEvent.
		/// </summary>
		public void PostEvent(object Event)
		{
			this.FOwner.DoPostEvent(Event);
		}

		/// <summary>
		/// Blocks until DoTimer has handled the event; once Terminated is set it returns at once,
		/// so the worker does not wait during shutdown.
		/// </summary>
		public void SendEvent(object Event)
		{
			if (!this.Terminated)
			{
				this.FOwner.DoSendEvent(Event);
			}
		}

		/// <summary>
		/// The base thread is created suspended; the wrapper's constructor resumes it unless told
		/// not to.
		/// </summary>
		public TCRThread(TCRThreadWrapper Owner) : base(true)
		{
			Debug.Assert(Owner != null);
			this.FOwner = Owner;
			this.FStartEvent = new TEvent((IntPtr)0, true, false, "", false);
		}
		
		/// <summary>
		/// Disposed_ makes a second call do nothing.
		/// </summary>
		public override void Destroy()
		{
			if (!this.Disposed_)
			{
				this.FStartEvent.Free();
				base.Destroy();
				this.Disposed_ = true;
			}
		}

	}

	[TUnitName("JallaRel.SecureBridge.ScThread")]
	public partial class TCRThreadWrapper : IDisposable
	{
		
		/// <summary>
		/// Nonzero while the timer is armed; SetTimer and KillTimer assert the opposite state on
		/// entry.
		/// </summary>
		protected internal uint FTimerID;

		protected internal TCRThread FThread;

		protected internal TCRThreadEvent FOnPostEvent;

		protected internal TCRThreadEvent FOnSendEvent;

		protected internal TCRThreadExceptionEvent FOnException;

		protected internal TCRThreadTerminateEvent FOnTerminate;

		/// <summary>
		/// Thread-safe queue filled by the worker in DoPostEvent and emptied by DoTimer.
		/// </summary>
		protected internal TThreadList FEvents;

		/// <summary>
		/// At most one pending worker exception; DoException asserts the slot is empty.
		/// </summary>
		protected internal Exception FException;

		protected internal bool FTerminated;

		protected internal bool FFreeOnTerminate;

		/// <summary>
		/// Guard against re-entering DoTimer; Dispose also reads it to defer destruction until the
		/// pass ends.
		/// </summary>
		protected internal bool FDoTimerProcessing;

		/// <summary>
		/// Set once Dispose begins stopping the thread, so nested Dispose calls return immediately.
		/// </summary>
		protected internal bool FLockDestroy;

		/// <summary>
		/// Set when Dispose is called during a DoTimer pass; that pass frees the wrapper at its
		/// end.
		/// </summary>
		protected internal bool FDestroyAfterTimer;

		/// <summary>
		/// Single slot for the event a worker is blocked on in DoSendEvent.
		/// </summary>
		protected internal object FSendEvent;

		/// <summary>
		/// Manual-reset event set by DoTimer after OnSendEvent, or by Terminate to release a
		/// blocked worker; DoSendEvent resets it after waking.
		/// </summary>
		protected internal TEvent FSendEventProcessed;

		protected internal IntPtr FWindowHandle;

		protected internal bool Disposed_;
		
		/// <summary>
		/// Message 275 runs DoTimer; exceptions from it go to the application handler or
		/// ShowException instead of leaving the window procedure. Other messages get default
		/// handling.
		/// </summary>
		protected internal void WndProc(ref TMessage Msg)
		{
			if (Msg.Msg == 275)
			{
				try 
				{
					this.DoTimer();
				}
				catch (Exception _obj)
				{
					Borland.Delphi.Units.System.LastException = _obj;
					Exception E = _obj;
					if (Classes.ApplicationHandleException != null)
					{
						Classes.ApplicationHandleException(E);
					}
					else
					{
						SysUtils.ShowException(E, IntPtr.Zero);
					}
					Borland.Delphi.Units.System.LastException = null;
				}
			}
			else
			{
				Msg.Result = Windows.DefWindowProc(this.FWindowHandle, (uint)Msg.Msg, Msg.WParam, Msg.LParam);
			}
		}
		
		/// <summary>
		/// Arms timer ID 1 on the hidden window at 10 ms with no callback, so ticks arrive as
		/// window messages; Win32Check raises if arming fails.
		/// </summary>
		protected internal void SetTimer()
		{
			if (this.FTimerID != 0)
			{
				Debug.Assert(false);
			}
			this.FTimerID = (uint)Windows.SetTimer(this.FWindowHandle, (IntPtr)1, 10u, null).ToInt64();
			SysUtils.Win32Check((LongBool)(this.FTimerID != 0u ? -1 : 0));
		}
		
		protected internal void KillTimer()
		{
			if (this.FTimerID == 0)
			{
				Debug.Assert(false);
			}
			Windows.KillTimer(this.FWindowHandle, (IntPtr)1);
			this.FTimerID = 0u;
		}
		
		/// <summary>
		/// The timer is killed first and re-armed in the finally block, so a slow handler is not
		/// re-entered by further ticks and the timer keeps running even after a handler raises.
		/// </summary>
		protected internal void DoTimer()
		{
			if (!this.FDoTimerProcessing)
			{
				this.FDoTimerProcessing = true;
				this.KillTimer();
				TList L = default(TList);
				bool D = default(bool);
				bool T = default(bool);
				try 
				{
					// Wrappers created off the main thread could not arm their own timer; they are
					// armed here, and each entry is removed even if its SetTimer raises.
					L = ScThread.NeedSetTimerList.LockList();
					try 
					{
						while (L.Count > 0)
						{
							try 
							{
								(L[0] as TCRThreadWrapper).SetTimer();
							}
							finally
							{
								L.Delete(0);
							}
						}
					}
					finally
					{
						ScThread.NeedSetTimerList.UnlockList();
					}
					// A sent event is handled before posted ones; signaling afterwards wakes the
					// worker waiting in DoSendEvent.
					if (this.FSendEvent != null)
					{
						if (this.FOnSendEvent != null)
						{
							this.FOnSendEvent(this, this.FSendEvent);
						}
						this.FSendEvent = null;
						this.FSendEventProcessed.SetEvent();
					}
					if (this.FEvents != null)
					{
						L = this.FEvents.LockList();
						try 
						{
							// Each item is removed even if its handler raises; the exception then
							// leaves the loop and the remaining items wait for the next tick.
							while (L.Count > 0)
							{
								try 
								{
									if (this.FOnPostEvent != null)
									{
										this.FOnPostEvent(this, L[0]);
									}
								}
								finally
								{
									L.Delete(0);
								}
							}
						}
						finally
						{
							this.FEvents.UnlockList();
						}
					}
					if (this.FException != null)
					{
						try 
						{
							// Silent starts true; OnException can set it false to skip the default
							// report. Throwing and catching the stored exception lets
							// LastException be set while the application handler runs, and that
							// path is taken only on the main thread; otherwise the exception is
							// freed unreported.
							bool Silent = true;
							if (this.FOnException != null)
							{
								this.FOnException(this, this.FException, ref Silent);
							}
							if (Silent && Windows.GetCurrentThreadId() == ScThread.MainThreadID)
							{
								try 
								{
									throw this.FException;
								}
								catch (Exception E)
								{
									Borland.Delphi.Units.System.LastException = E is RuntimeWrappedException ? (E as RuntimeWrappedException).WrappedException : E;
									if (Classes.ApplicationHandleException != null)
									{
										Classes.ApplicationHandleException(this.FException);
									}
									else
									{
										SysUtils.ShowException(this.FException, IntPtr.Zero);
									}
									Borland.Delphi.Units.System.LastException = null;
								}
							}
							else
							{
								TObjectHelper.Free(this.FException);
							}
						}
						finally
						{
							this.FException = null;
						}
					}
					// Read once so the free-or-rearm decision in the finally block matches whether
					// OnTerminate ran.
					T = this.FTerminated;
					if (T && this.FOnTerminate != null)
					{
						this.FOnTerminate(this);
					}
				}
				finally
				{
					this.FDoTimerProcessing = false;
					// The wrapper frees itself after a pass once the worker has terminated with
					// FreeOnTerminate set, or when Dispose was called from inside a handler during
					// this pass. Otherwise a termination already reported in this pass is cleared
					// so OnTerminate fires only once, and the timer is re-armed.
					D = T && this.FFreeOnTerminate || this.FDestroyAfterTimer;
					if (D)
					{
						this.Free();
					}
					else
					{
						if (T)
						{
							this.FTerminated = false;
						}
						this.SetTimer();
					}
				}
			}
		}
		
		/// <summary>
		/// Called on the worker thread through PostEvent.
		/// </summary>
		protected internal virtual void DoPostEvent(object Event)
		{
			if (this.FEvents == null)
			{
				Debug.Assert(false);
			}
			this.FEvents.Add(Event);
		}
		
		/// <summary>
		/// Runs on the worker: stores the event, waits with no time limit for DoTimer or Terminate
		/// to signal, then resets the event for the next send.
		/// </summary>
		protected internal virtual void DoSendEvent(object Event)
		{
			this.FSendEvent = Event;
			Windows.WaitForSingleObject(this.FSendEventProcessed.Handle, uint.MaxValue);
			this.FSendEventProcessed.ResetEvent();
		}
		
		/// <summary>
		/// Called once by the worker at the end of Execute; DoTimer clears the flag after reporting
		/// it.
		/// </summary>
		protected internal void DoTerminate()
		{
			if (this.FTerminated)
			{
				Debug.Assert(false);
			}
			this.FTerminated = true;
		}

		/// <summary>
		/// Creates the queue, send event and window before the thread exists, so a worker that
		/// starts at once can post, send or finish safely. The factory builds the thread suspended,
		/// and it is resumed only when CreateSuspended is false.
		/// </summary>
		public TCRThreadWrapper(TCRThread.TCRThreadFactory ThreadClass, bool CreateSuspended)
		{
			this.FEvents = new TThreadList();
			this.FSendEventProcessed = new TEvent((IntPtr)0, true, false, "", false);
			this.FWindowHandle = WinUtils.AllocateHWnd(new TWndMethod(this.WndProc));
			if (Windows.GetCurrentThreadId() == ScThread.MainThreadID)
			{
				this.SetTimer();
			}
			else
			{
				ScThread.NeedSetTimerList.Add(this);
			}
			ScThread.ThreadList.Add(this);
			this.FThread = (ThreadClass.CreateInstance(this) as TCRThread);
			if (!CreateSuspended)
			{
				this.FThread.Resume();
			}
		}
		
		/// <summary>
		/// When FreeOnTerminate is off, a thread whose start event is signaled within 1 ms is
		/// terminated first; one that has not started is freed without Terminate. Teardown then
		/// releases the thread, queue, timer, list entries, window and send event, in that order.
		/// </summary>
		public virtual void Dispose()
		{
			if (!this.Disposed_ && !this.FLockDestroy)
			{
				if (this.FDoTimerProcessing)
				{
					this.FDestroyAfterTimer = true;
				}
				else
				{
					if (!this.FFreeOnTerminate)
					{
						this.FLockDestroy = true;
						if (this.Thread.FStartEvent.WaitFor(1u) == TWaitResult.wrSignaled)
						{
							this.Terminate();
						}
					}
					this.FThread.Free();
					this.FEvents.Free();
					if (this.FTimerID != 0u)
					{
						this.KillTimer();
					}
					ScThread.ThreadList.Remove(this);
					ScThread.NeedSetTimerList.Remove(this);
					WinUtils.DeallocateHWnd(this.FWindowHandle);
					this.FWindowHandle = IntPtr.Zero;
					this.FSendEventProcessed.Free();
					this.Disposed_ = true;
				}
			}
		}
		
		public void Resume()
		{
			this.Thread.Resume();
		}
		
		public void Suspend()
		{
			this.Thread.Suspend();
		}
		
		/// <summary>
		/// After the worker has exited, an armed timer means DoTimer is called directly, so pending
		/// events, the exception and OnTerminate are delivered before Terminate returns.
		/// </summary>
		public void Terminate()
		{
			if (!this.FTerminated)
			{
				// A resumed thread is waited on until Execute has actually started; a thread that
				// was never resumed is not waited on. It then signals FSendEventProcessed so a
				// worker blocked in SendEvent can finish before WaitFor.
				if (!this.Thread.Suspended)
				{
					Windows.WaitForSingleObject(this.Thread.FStartEvent.Handle, uint.MaxValue);
				}
				this.Thread.Terminate();
				this.FSendEventProcessed.SetEvent();
				this.Thread.WaitFor();
				if (this.FTimerID != 0u)
				{
					this.DoTimer();
				}
			}
		}
		
		/// <summary>
		/// Only the message is kept; the new Exception loses the original type and stack trace.
		/// </summary>
		public virtual void DoException(Exception E)
		{
			if (this.FException != null)
			{
				Debug.Assert(false);
			}
			this.FException = new Exception(E.Message);
		}
		
		[Browsable(false)]
		public TCRThread Thread
		{
			get
			{
				TCRThread __Result_ = default(TCRThread);
				__Result_ = this.FThread;
				return __Result_;
			}
		}

		[Browsable(false)]
		public bool FreeOnTerminate
		{
			get
			{
				bool __Result_ = default(bool);
				__Result_ = this.FFreeOnTerminate;
				return __Result_;
			}
			set
			{
				this.FFreeOnTerminate = value;
			}
		}
		
		[Browsable(false)]
		public bool Terminated
		{
			get
			{
				bool __Result_ = default(bool);
				__Result_ = this.FTerminated;
				return __Result_;
			}
		}

		/// <summary>
		/// The accessors are synchronized and the handlers are single-cast: adding replaces the
		/// current handler, and removing clears it whatever handler is passed.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TCRThreadEvent get_OnPostEvent()
		{
			TCRThreadEvent __Result_ = default(TCRThreadEvent);
			__Result_ = this.FOnPostEvent;
			return __Result_;
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnPostEvent(TCRThreadEvent Value)
		{
			this.FOnPostEvent = Value;
		}
		
		[Browsable(false)]
		public event TCRThreadEvent OnPostEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.set_OnPostEvent(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.set_OnPostEvent(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TCRThreadEvent get_OnSendEvent()
		{
			TCRThreadEvent __Result_ = default(TCRThreadEvent);
			__Result_ = this.FOnSendEvent;
			return __Result_;
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnSendEvent(TCRThreadEvent Value)
		{
			this.FOnSendEvent = Value;
		}
		
		[Browsable(false)]
		public event TCRThreadEvent OnSendEvent
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.set_OnSendEvent(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.set_OnSendEvent(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TCRThreadExceptionEvent get_OnException()
		{
			TCRThreadExceptionEvent __Result_ = default(TCRThreadExceptionEvent);
			__Result_ = this.FOnException;
			return __Result_;
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnException(TCRThreadExceptionEvent Value)
		{
			this.FOnException = Value;
		}
		
		[Browsable(false)]
		public event TCRThreadExceptionEvent OnException
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.set_OnException(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.set_OnException(null);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public TCRThreadTerminateEvent get_OnTerminate()
		{
			TCRThreadTerminateEvent __Result_ = default(TCRThreadTerminateEvent);
			__Result_ = this.FOnTerminate;
			return __Result_;
		}
		
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnTerminate(TCRThreadTerminateEvent Value)
		{
			this.FOnTerminate = Value;
		}
		
		[Browsable(false)]
		public event TCRThreadTerminateEvent OnTerminate
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.set_OnTerminate(value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.set_OnTerminate(null);
			}
		}

		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(ClassReference))]
		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		/// <summary>
		/// Class-level helpers cast the factory to ClassReference and forward to TObjectHelper.
		/// </summary>
		[TMethod(4u)]
		public static string ClassName(TCRThreadWrapper.TCRThreadWrapperFactory Self)
		{
			return TObjectHelper.ClassName((ClassReference)Self);
		}

		[TMethod(4u)]
		public static bool ClassNameIs(TCRThreadWrapper.TCRThreadWrapperFactory Self, [In] string Name)
		{
			return TObjectHelper.ClassNameIs((ClassReference)Self, Name);
		}

		[TMethod(4u)]
		[return: TAliasType(typeof(ClassReference))]
		public static ClassReference ClassParent(TCRThreadWrapper.TCRThreadWrapperFactory Self)
		{
			return TObjectHelper.ClassParent((ClassReference)Self);
		}

		[TMethod(4u)]
		public static Type ClassInfo(TCRThreadWrapper.TCRThreadWrapperFactory Self)
		{
			return TObjectHelper.ClassInfo((ClassReference)Self);
		}

		[TMethod(4u)]
		public static bool InheritsFrom(TCRThreadWrapper.TCRThreadWrapperFactory Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom((ClassReference)Self, AClass);
		}

		[TMethod(4u)]
		public static MemberInfo MethodAddress(TCRThreadWrapper.TCRThreadWrapperFactory Self, [In] string AName)
		{
			return TObjectHelper.MethodAddress((ClassReference)Self, AName);
		}

		[TMethod(4u)]
		public static string MethodName(TCRThreadWrapper.TCRThreadWrapperFactory Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName((ClassReference)Self, ACode);
		}

		/// <summary>
		/// Instance-level helpers forward this object to TObjectHelper.
		/// </summary>
		public object FieldAddress([In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

	}
}
