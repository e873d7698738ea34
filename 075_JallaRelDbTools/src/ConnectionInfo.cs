#region Using Directives

using System.Runtime.InteropServices;
using System.Windows.Forms;

#endregion

namespace JallaRel.DbTools
{
	#region ConnectionInfo Structure

	/// <summary>
	/// Wrapper for storing connection strings and their names,
	/// used for example to fill the combo box in execute 
	/// commands dialog.
	/// </summary>
	public struct ConnectionInfo 
	{
		/// <summary>
		/// Marshalled as BSTR for COM interop.
		/// </summary>
		[MarshalAs(UnmanagedType.BStr)]
		public string Name;
		
		[MarshalAs(UnmanagedType.BStr)]
		public string ConnectionString;

		public override string ToString()
		{
			// Combo boxes show this value, so a null Name shows as empty.
			return this.Name;
		}
	}
	#endregion
}
