/*
 * Tracks one asynchronous operation that finishes once. Fail or Complete records the outcome,
 * marks it done, runs the registered callbacks and signals a wait handle. That handle is created
 * only when first requested. Complete finishes with whatever error SetFailure stored, which may be
 * null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

internal class PendingResult : IAsyncResult
{
	private bool m_bCompleted;
	private object m_pState;
	private object m_pData;
	private ManualResetEvent m_pEvent;
	private AsyncCallback m_pCallback;
	
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddCallback(AsyncCallback value)
	{
		m_pCallback += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveCallback(AsyncCallback value)
	{
		m_pCallback -= value;
	}

	/// <summary>
	/// Only the first call has effect. When m_pData is non-null, the caller must already hold its
	/// monitor: it is released while callbacks run and re-entered afterward.
	/// </summary>
	public void Fail(Exception AError)
	{
		if (!m_bCompleted)
		{
			m_pError = AError;
			m_bCompleted = true;
			
			if (m_pCallback != null) 
			{
				if (m_pData != null)
					Monitor.Exit(m_pData);
				try 
				{
					m_pCallback(this);
				}
				finally
				{
					if (m_pData != null)
						Monitor.Enter(m_pData);	
					if (m_pEvent != null)
						m_pEvent.Set();
				}
			}
			
			if (m_pEvent != null)
				m_pEvent.Set();
		}
	}

	public void Complete() 
	{
		Fail(GetFailure());
	}
	
	public PendingResult(object pState, object pData)
	{
		m_pState = pState;
		m_pData = pData;
	}

	private Exception m_pError;

	public Exception GetFailure()
	{
		return m_pError;
	}

	public void SetFailure(Exception AError)
	{
		m_pError = AError;
	}
	
	bool IAsyncResult.IsCompleted
	{
		get
		{
			return m_bCompleted;
		}
	}

	bool IAsyncResult.CompletedSynchronously
	{
		get
		{
			return false;
		}
	}

	object IAsyncResult.AsyncState
	{
		get
		{
			return m_pState;
		}
	}

	System.Threading.WaitHandle IAsyncResult.AsyncWaitHandle
	{
		get
		{
			if (m_pEvent == null)
			{
				// Created already signalled if the operation finished before anyone asked for the
				// handle.
				m_pEvent = new ManualResetEvent(m_bCompleted);
			}
			if (m_bCompleted)
				m_pEvent.Set();
			return m_pEvent;
		}
	}
}
