namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the delegate for DebugProgramEventHandler
	/// </summary>
	public delegate void DebugProgramEventHandler(object sender, DebugProgramEventArgs e);
}
