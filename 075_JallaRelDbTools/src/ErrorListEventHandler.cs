using System;

namespace JallaRel.DbTools
{
	#region ErrorListEventHandler Delegate

	/// <summary>
	/// Defines the delegate for ErrorListEventHandler
	/// </summary>
	public delegate void ErrorListEventHandler(object sender, ErrorListEventArgs e);
	#endregion
}
