namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the delegate for DebugErrorEventHandler.
	/// </summary>
	public delegate void DebugErrorEventHandler(object sender, DebugErrorEventArgs e);
}
