using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the reason for break on current breakpoint
	/// </summary>
	public enum BreakReasons
	{
		/// <summary>
		/// The member order sets the underlying values starting at 0, so reordering changes any
		/// stored or compared values.
		/// </summary>
		Line,	// Debugger entered new line in the code.
		Return,	// Debugger has returned from the code.
		Enter,	// Debugger entered part of the code.
		Breakpoint,	// Debugger reached breakpoint in the code.
		Exception,	// Debugger reached an exception.
		/// <summary>
		/// Means execution should go on without stopping.
		/// </summary>
		None		 // Debugger running and should not stop
	}
}
