using System;
using System.Drawing;

namespace JallaRel.DbTools
{
	#region DebugStart Enums/Structs

	/// <summary>
	/// Defines the start of the debugging and showing the code.
	/// </summary>
	public enum DebugTargetType
	{
		/// <summary>
		/// TargetType tells how DebugTarget.TargetData is read, whether as script text, a document
		/// name or a file path.
		/// </summary>
		Script,		// Start debugging scriptlet
		Document,	// Start debugging document name
		File,		// Start debugging the file name
		Process,	// Start debugging a process
		ExistingObject,	// Start debugging a stored object of the database (TargetData is the object)
		TargetFile = ExistingObject	// The design-time tools service's name (023): it hands the object itself
	}
	#endregion

	#region DebugStart Structure

	/// <summary>
	/// Defines the start of the debugging and showing the code.
	/// </summary>
	public struct DebugTarget
	{
		public Guid DebugEngineId;
		public DebugTargetType TargetType;
		public object TargetData;
		public StepKind InitialStepKind;
		/// <summary>
		/// A Point, presumably in the same coordinates as breakpoint positions; the default (0,0)
		/// is a real point, not "none".
		/// </summary>
		public Point RunToPoint;
	}
	#endregion
}
