/*
 * Carries a failed object's name and exception to Error handlers, which set Retry to mark the
 * error handled and Action to choose how generation continues.
 */
using System;

internal class ObjectErrorEventArgs : System.EventArgs
{
	private string objectName;
	private System.Exception error;
	private bool retry;
	private ExecutionState action = ExecutionState.Stopped;

	public ObjectErrorEventArgs(string objectName, System.Exception error)
	{
		this.objectName = objectName;
		this.error = error;
	}

	public string ObjectName
	{
		get { return objectName; }
	}

	public System.Exception Error
	{
		get { return error; }
	}

	public bool Retry
	{
		get { return retry; }
		set { retry = value; }
	}

	public ExecutionState Action
	{
		get { return action; }
		set { action = value; }
	}
}
