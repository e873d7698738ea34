namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the status of the breakpoint.
	/// </summary>
	public enum BreakpointStatus
	{
		/// <summary>
		/// Values are implicit starting at 0, so they depend on the member order.
		/// </summary>
		Bound,	// Breakpoint is set on valid breakable position.
		Pending,	// Breakpoint was not created yet.
		Invalid		// Breakpoint is on invalid position on which debugger cannot stop.
	}
}
