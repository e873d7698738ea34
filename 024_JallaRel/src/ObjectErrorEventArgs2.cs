/*
 * Payload for an error raised while processing one database object, carrying owner, object name,
 * exception, severity level and an index range. The constructors chain into each other: the
 * shortest defaults the level to ExecutionState.Stopped, and the middle one defaults the range to
 * 0 and 0. Level and both indices have setters, so receivers can change them; the other values are
 * fixed.
 */
using System;

/// <summary>
/// Error that occurred while processing a database object.
/// </summary>
internal class ObjectErrorEventArgs2 : EventArgs
{
	#region Fields
	private string ownerName;
	private string objectName;
	private Exception error;
	private ExecutionState level;
	private int indexFrom;
	private int indexTo;
	#endregion
	#region Constructors
	/// <summary>
	/// For example, ("OWNER", "T1", ex) yields Level Stopped, IndexFrom 0 and IndexTo 0.
	/// </summary>
	public ObjectErrorEventArgs2(string ownerName, string objectName, Exception error) : this(ownerName, objectName, error, ExecutionState.Stopped)
	{
	}

	public ObjectErrorEventArgs2(string ownerName, string objectName, Exception error, ExecutionState level) : this(ownerName, objectName, error, level, 0, 0)
	{
	}

	public ObjectErrorEventArgs2(string ownerName, string objectName, Exception error, ExecutionState level, int indexFrom, int indexTo)
	{
		this.ownerName = ownerName;
		this.objectName = objectName;
		this.error = error;
		this.level = level;
		this.indexFrom = indexFrom;
		this.indexTo = indexTo;
	}
	#endregion
	#region Accessors
	public string OwnerName { get { return ownerName; } }
	public string ObjectName { get { return objectName; } }
	public Exception Error { get { return error; } }
	public ExecutionState Level { get { return level; } set { level = value; } }
	public int IndexFrom { get { return indexFrom; } set { indexFrom = value; } }
	public int IndexTo { get { return indexTo; } set { indexTo = value; } }
	#endregion
}
