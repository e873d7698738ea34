/*
 * Runs a unit of work supplied by a subclass through DoWork and reports how it ended through the
 * Completed, Cancelled, Failed and Done events. Start claims the operation and calls the OnStart
 * hook. It then registers the operation with the IAsyncOperationService and runs JobThreadMethod
 * either on the calling thread or through an asynchronous delegate call. Events are raised
 * directly under Invoke, and otherwise are queued with BeginInvoke onto the ISynchronizeInvoke
 * target. Shared flags are guarded by the instance's own monitor, which the synchronized accessors
 * also take, and waiters sleep on it until a Fire method pulses it.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.ComponentModel;
using System.Configuration.Assemblies;
using System.Security;
using System.Security.Principal;
using System.Security.Policy;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace JallaRel.DbTools.Utils
{
	#region Asynchronous operation implemetation
	/// <summary>
	/// Implements IAsyncOperation
	/// </summary>
	public abstract class AsyncOperation:IAsyncOperation
	{
		#region fields
		private ISynchronizeInvoke _target;
		private bool _completed;
		private bool _cancelRequested;
		private bool _acknowledge;
		/// <summary>
		/// Set true by Start and cleared by FireCompleted, FireException, FireDone and
		/// AcknowledgeCancel, so it is true while a run is in progress; IsDone returns its
		/// negation.
		/// </summary>
		private bool _isDone;
		private AsyncOperationEventHandler _completedEvent;
		private AsyncOperationEventHandler _cancelledEvent;
		private AsyncOperationEventHandler _doneEvent;
		private AsyncExceptionEventHandler _exceptionEvent;
		protected bool inCurrentThread;
		protected Thread startThread;
		protected Thread jobThread;
		private bool _exception;
		protected bool syncInvoke;
		protected string name=String.Empty;
		#endregion
		#region ctor
		public AsyncOperation(ISynchronizeInvoke target)
		{
			// A null target falls back to the Target of the registered IAsyncOperationService;
			// without that service, construction throws.
			if (target==null) {
				IAsyncOperationService service=(IAsyncOperationService)ServiceManager.GetService(typeof(IAsyncOperationService));
				if (service==null)
					throw new InvalidOperationException("IAsyncOperationService is not loaded.");
				_target=service.Target;
			}
			else
				_target=target;
			_isDone=false;
		}
		#endregion
		#region events
		public event AsyncOperationEventHandler Completed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_completedEvent=(AsyncOperationEventHandler)Delegate.Combine(_completedEvent,value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_completedEvent=(AsyncOperationEventHandler)Delegate.Remove(_completedEvent,value);
			}
		}
		public event AsyncOperationEventHandler Cancelled
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_cancelledEvent=(AsyncOperationEventHandler)Delegate.Combine(_cancelledEvent,value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_cancelledEvent=(AsyncOperationEventHandler)Delegate.Remove(_cancelledEvent,value);
			}
		}
		public event AsyncOperationEventHandler Done
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_doneEvent=(AsyncOperationEventHandler)Delegate.Combine(_doneEvent,value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_doneEvent=(AsyncOperationEventHandler)Delegate.Remove(_doneEvent,value);
			}
		}
		public event AsyncExceptionEventHandler Failed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_exceptionEvent=(AsyncExceptionEventHandler)Delegate.Combine(_exceptionEvent,value);
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_exceptionEvent=(AsyncExceptionEventHandler)Delegate.Remove(_exceptionEvent,value);
			}
		}
		#endregion
		#region properties
		public bool CancelRequested
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _cancelRequested;
			}
		}
		public bool IsDone
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return !_isDone;
			}
		}
		public string Name
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return name;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// The name can change only while no run is in progress; otherwise this throws
				// InvalidOperationException.
				if (IsDone)
					name=value;
				else
					throw new InvalidOperationException();
			}
		}
		public bool IsInStartThread
		{
			get
			{
				return (Thread.CurrentThread==startThread);
			}
		}
		public bool IsInJobThread
		{
			get
			{
				return (Thread.CurrentThread==jobThread);
			}
		}
		#endregion
		#region protected properties & methods
		protected ISynchronizeInvoke Target
		{
			get
			{
				return _target;
			}
		}
		protected bool HasCompleted
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				return _completed;
			}
		}
		/// <summary>
		/// Runs on the starting thread before registration. Returning false aborts Start, which
		/// raises Cancelled and Done and then throws OperationAbortedException.
		/// </summary>
		protected virtual bool OnStart()
		{
			return true;
		}
		protected virtual void DoCancel()
		{
			_cancelRequested=true;
		}
		/// <summary>
		/// A subclass calls this from DoWork once it has honoured a cancel request. It releases
		/// waiters early, and _acknowledge keeps JobThreadMethod from raising Completed afterwards.
		/// </summary>
		protected void AcknowledgeCancel()
		{
			lock(this) {
				_acknowledge=true;
				_isDone=false;
				Monitor.Pulse(this);
				if (syncInvoke) {
					if (_cancelledEvent!=null)
						_cancelledEvent(this,new AsyncOperationEventArgs(this));
				}
				else
					FireAsync(_cancelledEvent,new object[] {this,new AsyncOperationEventArgs(this)});
			}
		}
		/// <summary>
		/// Queues the delegate on the target's thread without waiting. A null delegate (no
		/// subscribers) returns null, and so does a failing BeginInvoke, whose exception is only
		/// traced.
		/// </summary>
		protected IAsyncResult FireAsync(Delegate dlg,params object[] pList)
		{
			if (dlg==null)
				return null;
			try {
				return Target.BeginInvoke(dlg,pList);
			}
			catch (Exception ex) {
				Tracer.WriteException(ex);
				return null;
			}
		}
		#endregion
		#region public methods
		public void Start()
		{
			Start(false);
		}
		public void Start(bool inCurrentThread)
		{

			lock(this) {
				// The check and the flag set share one lock, so of two concurrent Start calls only
				// one runs and the other gets AlreadyRunningException.
				if (_isDone)
					throw new AlreadyRunningException();
				_isDone=true;
			}
			try {
				this.inCurrentThread=inCurrentThread;
				bool isStarted=OnStart();
				if (!isStarted)
					throw new OperationAbortedException();
				IAsyncOperationService service=(IAsyncOperationService)ServiceManager.GetService(typeof(IAsyncOperationService));
				if (service==null)
					throw new InvalidOperationException("IAsyncOperationService is not loaded.");
				service.RegisterOperation(this);
			}
			catch (Exception ex) {
				// Only an abort from OnStart counts as a cancel. Any failure, including a missing
				// service, still raises Done, which clears the running flag, before it is
				// rethrown.
				if (ex is OperationAbortedException) {
					_cancelRequested=true;
					if (_cancelledEvent!=null)
						_cancelledEvent(this,new AsyncOperationEventArgs(this));
				}
				FireDone();
				throw;
			}
			startThread=Thread.CurrentThread;
			// Invoke and Start(true) run the job on this thread and return after Done; otherwise
			// MethodInvoker.BeginInvoke runs it on a thread-pool thread and Start returns at once.
			if (syncInvoke || inCurrentThread)
				JobThreadMethod();
			else {
				MethodInvoker job=new MethodInvoker(JobThreadMethod);
				job.BeginInvoke(null,null);
			}
		}
		public void Invoke()
		{
			// With syncInvoke set, every event is raised directly on this thread; finally clears
			// it even when Start throws.
			syncInvoke=true;
			try {
				Start();
			}
			finally {
				syncInvoke=false;
			}
		}
		public void Cancel()
		{
			lock(this) {
				// A repeated Cancel does nothing. DoCancel runs under the lock, and any exception
				// it throws is traced and swallowed.
				if (!_cancelRequested) {
					_cancelRequested=true;
					try {
						DoCancel();
					}
					catch(Exception ex) {
						Tracer.WriteException(ex);
					}
				}
			}
		}
		public bool CancelAndWait()
		{
			lock(this) {
				Cancel();
				// On the job thread the wait below could never end, since the thread that must
				// finish is the one waiting.
				if (this.IsInJobThread)
					return !HasCompleted; // to block endless waiting here.
				// Monitor.Wait releases the lock so the Fire methods can enter and pulse it. The
				// 500 ms timeout rechecks IsDone even if a pulse is missed.
				while (!this.IsDone)
					Monitor.Wait(this,500);
			}
			return !HasCompleted;
		}

		public bool WaitUntilDone()
		{
			if (this.IsInJobThread)
				return HasCompleted; // to block endless waiting here.
			lock(this) {
				while (!this.IsDone) {
					Monitor.Wait(this,500);
				}
			}
			// True only if the run reached FireCompleted; a failed run or an acknowledged cancel
			// gives false.
			return HasCompleted;
		}
		#endregion
		#region private methods
		private void JobThreadMethod()
		{
			Thread.CurrentThread.CurrentCulture=ServiceManager.CultureInfo;
			jobThread=Thread.CurrentThread;
			_cancelRequested=false;
			_completed=false;
			_acknowledge=false;
			_exception=false; 
			try {
				DoWork();
			}
			catch(Exception ex) {
				try {
					FireException(ex);
				}
				catch {
				}
				// Any DoWork exception raises Failed, and exceptions thrown by its handlers are
				// swallowed. A SystemException also gets Done and is then rethrown to whatever
				// runs this method.
				if (ex is SystemException) {
					FireDone();
					throw;
				}
			}
			lock(this) {
				// Completed is raised only when DoWork neither acknowledged a cancel nor failed.
				if (_acknowledge==false && _exception==false)
					FireCompleted();
			}
			FireDone();
		}
		private void FireCompleted()
		{
			lock(this) {
				_completed=true;
				_isDone=false;
				Monitor.Pulse(this);
				if (syncInvoke) {
					if (_completedEvent!=null)
						_completedEvent(this,new AsyncOperationEventArgs(this));
				}
				else
					FireAsync(_completedEvent,new object[] {this,new AsyncOperationEventArgs(this)});
			}
		}
		private void FireException(Exception ex)
		{
			lock(this) {
				_exception=true;
				_isDone=false;
				Monitor.Pulse(this);
				if (syncInvoke) {
					if (_exceptionEvent!=null)
						_exceptionEvent(this,new AsyncExceptionEventArgs(this,ex));
				}
				else
					FireAsync(_exceptionEvent,new object[] {this,new AsyncExceptionEventArgs(this,ex)});
			}
		}
		/// <summary>
		/// Closes every run: it wakes waiters, raises Done and drops both thread references so
		/// IsInStartThread and IsInJobThread turn false. It then unregisters from the service
		/// outside the lock.
		/// </summary>
		private void FireDone()
		{
			lock(this) {
				_isDone=false;
				Monitor.Pulse(this);
				if (syncInvoke) {
					if (_doneEvent!=null)
						_doneEvent(this,new AsyncOperationEventArgs(this));
				}
				else
					FireAsync(_doneEvent,new object[] {this,new AsyncOperationEventArgs(this)});
				startThread=null;
				jobThread=null;
			}
			if (ServiceManager.IsServiceLoaded(typeof(IAsyncOperationService)))
				ServiceManager.AsyncOperationService.UnregisterOperation(this);
		}
		#endregion
		#region abstract methods
		/// <summary>
		/// Subclasses do the work here, polling CancelRequested and calling AcknowledgeCancel when
		/// they stop early.
		/// </summary>
		protected abstract void DoWork();
		#endregion
	}
	#endregion
}
