/*
 * Raises and listens for named database alerts through a DbmsAlertClient, as a component a
 * designer can place and serialize. WaitAlert blocks the caller on the user's Connection, while
 * Start clones that connection and runs a background thread that registers AlertName, waits in a
 * loop, and raises Alert, WaitTimeout, Error and finally Stopped from that thread. Stop clears the
 * active flag, then signals a reserved terminate message over the user's connection to wake the
 * blocked wait. Together, active and started refuse a second start and a rename while a wait runs.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.CompilerServices;
using System.Threading;

using JallaRel.Common;

namespace JallaRel.Oracle
{
	[DesignerSerializer("JallaRel.Oracle.Design.OracleAlerterSerializer, JallaRel.Oracle.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[Designer("JallaRel.Oracle.Design.OracleAlerterDesigner, JallaRel.Oracle.Design")]
	[ToolboxItem(true)]
	[DesignTimeVisible(true)]
	[ResDescription("OracleAlerter_Description")]
	public class OracleAlerter : Component
	{
		/// <summary>
		/// 86,400,000 ms (24 hours), the top of the -1 to MaxTimeoutMs range the Timeout setter
		/// accepts; other values leave Timeout unchanged and throw nothing.
		/// </summary>
		internal const int MaxTimeoutMs = 24 * 60 * 60 * 1000;

		/// <summary>
		/// Stop sends this to wake the waiting thread; the loop drops an alert carrying this text
		/// instead of raising Alert.
		/// </summary>
		const string TERMINATED_MESSAGE = "alert terminate message OracleAlerter";
		const string BLANK_MESSAGE = "__OraDirect_Blank_Message__";

		OracleConnection connection;

		/// <summary>
		/// A clone of connection that Start opens and the background thread waits on, leaving the
		/// user's connection free for Signal and Stop; it is disposed and cleared when the thread
		/// ends or Unregister runs.
		/// </summary>
		OracleConnection innerConnection;
		

		/// <summary>
		/// active means Start requested listening and it is not yet stopped; started means a wait
		/// is in progress, either a WaitAlert call or a registered background loop.
		/// </summary>
		bool active;
		bool started;

		string alertName;
		int timeout;
		int interval = -1;

		/// <summary>
		/// Only WaitAlert sets this, so Unregister knows a registration made through CommandSync
		/// must be removed.
		/// </summary>
		bool registered;
		DbmsAlertClient dbmsAlert;

		/// <summary>
		/// CommandSync runs on caller threads over the user's connection, and CommandAsync runs on
		/// the worker over the clone, so the two threads do not share a command.
		/// </summary>
		OracleCommand commandSync;
		OracleCommand commandAsync;

		/// <summary>
		/// The text Signal sent most recently; the worker swallows one received alert with the same
		/// text, so the component's own signal is not reported back as an Alert event.
		/// </summary>
		string oldMessage = "__OraDirect_Blank_Message__";

		bool shouldSerializeConnection;

		#region Event Variables
		/// <summary>
		/// Backing delegates for the public events; the accessors below change them under a lock on
		/// this instance.
		/// </summary>
		OracleAlerterAlertEventHandler AlertEvent;

		OracleAlerterFinishEventHandler WaitTimeoutEvent;

		OracleAlerterFinishEventHandler StoppedEvent;

		OracleAlerterErrorEventHandler ErrorEvent;
		#endregion


		private OracleAlerter(IContainer container) : this()
		{
			container.Add(this);
		}

		public OracleAlerter()
		{
		}

		public OracleAlerter(OracleConnection connection, string alertName) : this()
		{
			this.Connection = connection;
			this.AlertName = alertName;
		}

		/// <summary>
		/// Designer serialization uses this to decide whether to write Connection; it is true when
		/// the flag is set or a connection is assigned.
		/// </summary>
		bool ShouldSerializeConnection()
		{
			return shouldSerializeConnection || (Connection != null);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				Unregister();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// 用以进行警报的连接。
		/// </summary>
		/// <remarks>
		/// 当指定连接时，子连接的使用方法如下：
		/// <para>
		/// 1、当 Active 属性为 True 时，在启动时，不会使用当前指定的连接直接进行等待
		/// 过程，而是首先复制一个当前连接的完整连接，然后使用该复制的连接进行等待过程。
		/// </para>
		/// <para>
		/// 2、当 Stop 时，会向警报发送终止消息，由等待过程注销警报，并删除复制出来的
		/// 子连接。
		/// </para>
		/// <para>
		/// 3、当 Dispose 时，将试图注销警报，并删除复制出来的子连接。
		/// </para>
		/// </remarks>
		[RefreshProperties(RefreshProperties.Repaint)]
        [Editor("JallaRel.Oracle.Design.OracleConnectionEditor, JallaRel.Oracle.Design", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		[ResDescription("OracleAlerter_Connection")]
		[Browsable(true)]
		[TypeConverter("JallaRel.Common.Design.ParentTypeConverter, JallaRel.Data.Design")]
		[Category("Data")]
		[MergableProperty(false)]
		public OracleConnection Connection
		{
			get
			{
				return this.connection;
			}
			set
			{
				this.connection = value;
			}
		}


        /// <summary>
        /// Closing the connection that raised this event unregisters the alert and disposes the
        /// clone.
        /// </summary>
        void InnerConnection_StateChange(object sender, System.Data.StateChangeEventArgs e)
        {
            if (e.CurrentState == System.Data.ConnectionState.Closed)
                Unregister();
        }

        /// <summary>
        /// Created on first use and reused until disposed; the source connection must be set and
        /// open, or InvalidOperationException or ArgumentException is thrown.
        /// </summary>
        OracleConnection InnerConnection
        {
			get
			{
				if(this.innerConnection == null)
				{
					if(this.connection == null)
					{
						throw new InvalidOperationException("Connection is null.");
					}

					if(this.connection.State != System.Data.ConnectionState.Open)
					{
						throw new ArgumentException("Connection is not opened.");
					}

					this.innerConnection = (OracleConnection)this.connection.Clone();
					this.innerConnection.Password = this.connection.Password;
				}

				return this.innerConnection;
			}
		}


		/// <summary>
		/// 是否进行等待警报。
		/// </summary>
		/// <remarks>
		/// 在此属性赋值为 True 后，如果设置了连接属性，并且连接是打开的，则开始进行警报
		/// 等待。只有当 Alert、WaitTimeout 或 Stopped 事件 Handler 方法被返回后，才
		/// 会引起下一次的等待操作。Stopped 事件无论当组件因为任何原因停止等待过程时，
		/// 都会被触发。
		/// </remarks>
		[ResDescription("OracleAlerter_Active")]
		[DefaultValue(false)]
		public bool Active
		{
			get
			{
				// Stop clears active at once, but started stays set until the worker's finally
				// block runs, so Active reads true until then.
				return this.active || this.started;
			}
			set
			{
				// Compares against active only: true calls Start, false calls Stop, and assigning
				// the current value does nothing.
				if (this.active == value)
					return;

				if (this.active)
					Stop();
				else
					Start();
			}
		}


		/// <summary>
		/// 用以进行警报的名称。
		/// </summary>
		/// <remarks>
		/// 如果试图对等待过程中的警报名进行修改，则会抛出异常。此名称不能以 ORA$ 开头。
		/// </remarks>
		[DefaultValue("")]
		[ResDescription("OracleAlerter_AlertName")]
		public string AlertName
		{
			get
			{
				if(this.alertName == null)
				{
					return string.Empty;
				}
				else
				{
					return this.alertName;
				}
			}
			set
			{
				if(value == null)
				{
					value = string.Empty;
				}

				// Null is stored as empty, so null and empty are the same name and neither counts
				// as a change.
				if(value != AlertName)
				{
					if(active || started)
					{
						throw new ArgumentException(
							"Now you can not change alert name. You should wait until waiting process is finished."
							);
					}

					if(value.StartsWith("ORA$"))
					{
						throw new ArgumentException(
							"Alert names beginning with 'ORA$' are reserved for use for products provided by Oracle."
							);
					}

					// Drops any registration under the old name, and the cloned connection, before
					// the new name takes effect.
					Unregister();

					this.alertName = value;
				}
			}
		}


		/// <summary>
		/// 等待警报的超时时间。
		/// </summary>
		/// <remarks>
		/// 超时时间单位为毫秒，默认值为 0，最大值为 24 小时。这一范围外的值将被忽略，
		/// 此过程中不抛出任何异常。
		/// </remarks>
		[DefaultValue(0)]
		[ResDescription("OracleAlerter_Timeout")]
		public int Timeout
		{
			get
			{
				return this.timeout;
			}
			set
			{
				if(value < -1 || value > MaxTimeoutMs)
				{
					return;
				}

				this.timeout = value;
			}
		}


		/// <summary>
		/// 指定两次警报等待操作之间的间隔时间。
		/// </summary>
		/// <remarks>
		/// <para>
		/// 间隔时间在每次等待超时之后开始计时，单位为“秒”。
		/// </para>
		/// <para>
		/// 1、当间隔时间设置为 -1 时，将不进行循环的等待警报操作，如果等待超时（由组件
		/// 的 Timeout 指定），则只激发 WaitTimeout 事件。无论何时监听过程停止，都将激
		/// 发 Stopped 事件。
		/// </para>
		/// <para>
		/// 2、当间隔时间设置为 0 时，当等待超时（由组件的 Timeout 指定）时，将继续进行
		/// 等待下一次警报，并激发 WaitTimeout 事件。这种方式可以确保不会出现因为等待
		/// 时间过长而导致的多种问题，但应该注意，任何情况下，当监听过程停止后，将激发
		/// Stopped 事件。
		/// </para>
		/// <para>
		/// 3、当间隔时间大于 0 值时，将等待一段时间之后重新开始等待警报，此过程在程序
		/// 设计时，可以确保不会发生因为长时间等待而导致的问题。但应该注意，任何情况下，
		/// 当监听过程停止后，将激发 Stopped 事件。
		/// </para>
		/// </remarks>
		[ResDescription("OracleAlerter_Interval")]
		[DefaultValue(-1)]
		public int Interval
		{
			get
			{
				return this.interval;
			}
			set
			{
				this.interval = value;
			}
		}


		DbmsAlertClient DbmsAlert
		{
			get
			{
				if (this.dbmsAlert == null)
					this.dbmsAlert = new DbmsAlertClient();

				return this.dbmsAlert;
			}
		}

		OracleCommand CommandSync
		{
			get
			{
				if (this.commandSync == null)
					this.commandSync = new OracleCommand();

				return this.commandSync;
			}
		}

		OracleCommand CommandAsync
		{
			get
			{
				if (this.commandAsync == null)
					this.commandAsync = new OracleCommand();

				return this.commandAsync;
			}
		}

		/// <summary>
		/// 启动警报等待过程。
		/// </summary>
		/// <remarks>
		/// 调用此方法之前，应设置 Connection，并且该连接应已打开。
		/// </remarks>
		public void Start()
		{
			// Refuses while listening or while WaitAlert is blocking; the clone is opened before
			// the thread starts, so a missing or closed Connection throws here on the caller.
			if(this.active || this.started)
			{
				throw new InvalidOperationException("Waiting process has been started already.");
			}

			// 打开当前连接
			InnerConnection.Open();

			Thread asyncThread = new Thread(new ThreadStart(AsyncWaitAlert));
			asyncThread.IsBackground = true;
			asyncThread.Start();

			this.active = true;
		}

		/// <summary>
		/// 停止警报等待过程。
		/// </summary>
		/// <remarks>
		/// 如果警报等待过程没有启动，则调用此方法没有任何效果。
		/// </remarks>
		public void Stop()
		{
			if(this.active == false)
			{
				return;
			}

			// active is cleared before the terminate message is sent, so the woken loop sees it
			// false and exits instead of waiting again.
			this.active = false;

			EndWaitAlert();
		}

		/// <summary>
		/// 产生一个警报。
		/// </summary>
		public void Signal(string alertMessage)
		{
			// Reset first, so a call that fails its checks leaves no stale text to filter.
			this.oldMessage = BLANK_MESSAGE;

			if(this.connection == null)
			{
				throw new ArgumentException("Connection is not set.");
			}

			if(AlertName.Equals(string.Empty))
			{
				throw new ArgumentException("Alert name is not set.");
			}

			if(this.connection.State != System.Data.ConnectionState.Open)
			{
				throw new ArgumentException("Connection is not opened.");
			}

			int prev = 0;
			int next = 0;

			// 对所有警报产生
			do
			{
				// AlertName may hold several comma-separated names, each trimmed and signalled in
				// turn; for "a, ,b" this signals "a" and "b" and skips the blank middle entry.
				next = this.alertName.IndexOf(",", prev, this.alertName.Length-prev);

				string sub;

				if (next > -1)
					sub = this.alertName.Substring(prev, next-prev);
				else
					sub = this.alertName.Substring(prev, this.alertName.Length-prev);

				sub = sub.Trim();

				// 如果当前警报不是空字符串
				if (!sub.Equals(string.Empty))
				{
					lock(this.CommandSync)
					{
						this.CommandSync.Connection = this.connection;
						this.oldMessage = alertMessage;
						this.DbmsAlert.Signal(this.CommandSync, sub, alertMessage);
					}
				}

				prev = next + 1;
			}
			while (next > -1);
		}

		/// <summary>
		/// 同步等待警报的消息。
		/// </summary>
		/// <returns>返回警报的名字和消息。</returns>
		/// <remarks>
		/// 先注册 AlertName 指定的警报，然后在 Timeout 指定的时间内同步等待警报。
		/// </remarks>
		public OracleAlert WaitAlert()
		{
			if(active || started)
			{
				throw new ArgumentException("Waiting process has been started already.");
			}

			if(this.connection == null)
			{
				throw new ArgumentException("Connection is not set.");
			}

			if(this.connection.State != System.Data.ConnectionState.Open)
			{
				throw new ArgumentException("Connection is not opened.");
			}

			try
			{
				// started blocks Start and AlertName changes during the blocking call; the finally
				// clears it whether the wait returns or throws.
				started = true;

				this.CommandSync.Connection = this.connection;

				this.DbmsAlert.Register(this.CommandSync, AlertName);

				this.registered = true;

				return this.DbmsAlert.WaitAny(this.CommandSync, this.timeout);
			}
			catch(Exception exception)
			{
				throw;
			}
			finally
			{
				this.started = false;
			}
		}

		/// <summary>
		/// 引发 Alert 事件。
		/// </summary>
		protected virtual void OnAlert(OracleAlerterAlertEventArgs e)
		{
			// When the listening loop raises these On methods, they run on its background thread,
			// so the handlers run there too.
			if (AlertEvent != null)
				AlertEvent(this, e);
		}

		/// <summary>
		/// 引发 WaitTimeout 事件。
		/// </summary>
		protected virtual void OnWaitTimeout(OracleAlerterFinishEventArgs e)
		{
			if (WaitTimeoutEvent != null)
				WaitTimeoutEvent(this, e);
		}

		/// <summary>
		/// 引发 Stopped 事件。
		/// </summary>
		protected virtual void OnStopped(OracleAlerterFinishEventArgs e)
		{
			if (StoppedEvent != null)
				StoppedEvent(this, e);
		}

		/// <summary>
		/// 引发 Error 事件。
		/// </summary>
		protected virtual void OnError(OracleAlerterErrorEventArgs e)
		{
			if (ErrorEvent != null)
				ErrorEvent(this, e);
		}


		#region Privates
		/// <summary>
		/// 注销操作
		/// </summary>
		void Unregister()
		{
			// Removal is tried only while CommandSync's connection is open, and any failure is
			// ignored, so Dispose and renaming still proceed; the clone is disposed in every case.
			try
			{
				// 如果等待警报已被注册过
				if (this.registered)
				{
					// 注销警报
					if (this.CommandSync.Connection != null && this.CommandSync.Connection.State == System.Data.ConnectionState.Open)
						this.DbmsAlert.Remove(this.CommandSync, false, AlertName);

					this.registered = false;
				}
			}
			catch {}

			// 关闭 innerConnection 连接
			if (this.innerConnection != null)
			{
				this.innerConnection.Dispose();
				this.innerConnection = null;
			}
		}

		/// <summary>
		/// Body of the thread Start creates: it registers AlertName over the clone, then waits
		/// repeatedly until Stop clears active or a timeout with Interval -1 ends it.
		/// </summary>
		void AsyncWaitAlert()
		{
			try
			{
				this.CommandAsync.Connection = InnerConnection;

				this.DbmsAlert.Register(this.CommandAsync, AlertName);

				// Set only after registration succeeds; if Register throws, the catch raises Error
				// and the finally still raises Stopped.
				started = true;

				// 循环等待警报消息，没有被停止时一直执行
				while (this.active)
				{
					// 等待警报消息
					OracleAlert alert = this.DbmsAlert.WaitAny(this.CommandAsync, this.timeout);

					// 如果产生了警报消息
					if (alert != null)
					{
						// A received alert is handled in order: after Stop the loop exits, a
						// terminate message is ignored, text matching oldMessage is swallowed once
						// and the filter is reset, and anything else raises Alert.
						if (!this.active)
							break;
						
						else if (alert.Message.Equals(TERMINATED_MESSAGE))
							continue;

						else if (this.oldMessage == alert.Message)
					    	this.oldMessage = BLANK_MESSAGE;

						else
							FireAlert(alert.Name, alert.Message);
					}
					// 如果超时
					else
					{
						FireWaitTimeout();

						// With Interval -1 the first timeout ends listening; otherwise the thread
						// sleeps Interval seconds, so 5 gives 5000 ms and 0 resumes waiting at
						// once.
						if (this.interval == -1)
						{
							this.active = false;
						}

						if (this.active)
							Thread.Sleep(this.interval * 1000);
					}
				}

				// 注销警报，关闭连接，并退出内部线程
				this.DbmsAlert.Remove(this.CommandAsync, false, AlertName);
			}
			catch (OracleException exception)
			{
				// Exceptions are reported through the Error event rather than escaping the thread.
				FireError(exception);
			}
			catch (Exception exception)
			{
				FireError(exception);
			}
			finally
			{
				// Stopped is raised before the flags are cleared, so inside a Stopped handler
				// Active can still read true, and calling Start there throws.
				FireStopped();

				this.active = false;
				this.started = false;

                // Disposing the clone here makes the next Start create and open a fresh one
                // through InnerConnection.
                if (this.innerConnection != null)
                {
                    this.innerConnection.Dispose();
                    this.innerConnection = null;
                }
			}
		}

		/// <summary>
		/// 结束警报等待过程。
		/// </summary>
		/// <remarks>
		/// 如果连接没有设置或没有打开，则调用此方法将引发异常。
		/// </remarks>
		void EndWaitAlert()
		{
			// The terminate message goes over the user's connection because the clone is blocked
			// in the worker's wait; failures while signalling are swallowed, so Stop returns
			// normally even if the worker is not woken.
			if(connection == null)
			{
				throw new InvalidOperationException("Connection is not set.");
			}

			if(this.connection.State != System.Data.ConnectionState.Open)
			{
				throw new InvalidOperationException("Connection is not opened.");
			}

			if(AlertName.Equals(string.Empty))
			{
				throw new ArgumentException("Alert name is not set.");
			}

			// 发送终止消息以结束等待
			try
			{   
				int prev = 0;
				int next = 0;

				// 向第一个非空警报发送终止消息
				do
				{
					// Splits names on commas as Signal does, but only the first non-empty name
					// receives the message before the loop breaks.
					next = this.alertName.IndexOf(",", prev, this.alertName.Length-prev);

					string sub;

					if (next > -1)
						sub = this.alertName.Substring(prev, next - prev);
					else
						sub = this.alertName.Substring(prev, this.alertName.Length-prev);

					sub = sub.Trim();

					// 如果当前警报不是空字符串
					if (!sub.Equals(string.Empty))
					{
						lock(this.CommandSync)
						{
							this.CommandSync.Connection = this.connection;
							this.DbmsAlert.Signal(this.CommandSync, sub, TERMINATED_MESSAGE);
							break;
						}
					}

					prev = next + 1;
				}
				while (next > -1);
			}
			catch
			{}
		}

		void FireAlert(string name, string message)
		{
            OracleAlerterAlertEventArgs ea =
                new OracleAlerterAlertEventArgs(name, message);
            OnAlert(ea);
		}

		void FireWaitTimeout()
		{
            OracleAlerterFinishEventArgs ea =
                new OracleAlerterFinishEventArgs();
            OnWaitTimeout(ea);
		}

		void FireStopped()
		{
            OracleAlerterFinishEventArgs ea =
                new OracleAlerterFinishEventArgs();
            OnStopped(ea);
		}

		void FireError(Exception exception)
		{
            if (exception == null)
                return;

            OracleAlerterErrorEventArgs ea =
                new OracleAlerterErrorEventArgs(exception);
            OnError(ea);
		}
		#endregion Privates


		#region Events
		/// <summary>
		/// 当当前组件接收到警报消息后发生。 
		/// </summary>
		[ResDescription("OracleAlerter_Alert")]
		public event OracleAlerterAlertEventHandler Alert
		{
			// Synchronized accessors lock this instance, so concurrent subscribers do not lose
			// updates to the backing delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.AlertEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.AlertEvent -= value;
			}
		}

		/// <summary>
		/// 发生在指定的接收等待警报的时间内，没有接受到任何警报消息。
		/// </summary>
		[ResDescription("OracleAlerter_WaitTimeout")]
		public event OracleAlerterFinishEventHandler WaitTimeout
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.WaitTimeoutEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.WaitTimeoutEvent -= value;
			}
		}

		/// <summary>
		/// 发生在警报等待过程停止后。
		/// </summary>
		[ResDescription("OracleAlerter_Stopped")]
		public event OracleAlerterFinishEventHandler Stopped
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.StoppedEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.StoppedEvent -= value;
			}
		}

		/// <summary>
		/// 发生在警报等待过程产生错误后。
		/// </summary>
		[ResDescription("OracleAlerter_Error")]
		public event OracleAlerterErrorEventHandler Error
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.ErrorEvent += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.ErrorEvent -= value;
			}
		}
		#endregion Events
	}

}
