using System;

namespace JallaRel.DbTools
{
	#region ExceptionHandler Delegate

	/// <summary>
	/// Defines the delegate for ExceptionHandler 
	/// </summary>
	public delegate void ExceptionHandler(object sender, Exception e);
	#endregion
}
