using System;
using System.Windows.Forms;

namespace JallaRel.DbTools
{
	#region ControlCreatorCallback Delegate

	/// <summary>
	/// Defines the delegate for ControlCreatorCallback
	/// </summary>
	public delegate Control ControlCreatorCallback();
	#endregion
}
