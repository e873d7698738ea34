#region Using Directives

using System.Runtime.InteropServices;

#endregion

namespace JallaRel.DbTools
{
	#region CommandParameterInfo Structure

	/// <summary>
	/// Defines command parameter to be used for executing commands.
	/// </summary>
	public struct CommandParameterInfo 
	{
		/// <summary>
		/// The MarshalAs attributes fix the COM layout: BSTR, 32-bit integers and VARIANT.
		/// </summary>
		[MarshalAs(UnmanagedType.BStr)]
		public string Name;

		[MarshalAs(UnmanagedType.I4)]
		public ParameterType ParameterType;

		[MarshalAs(UnmanagedType.I4)]
		public int DataType;

		/// <summary>
		/// Marshalled as a VARIANT, so the value must be a COM-compatible type.
		/// </summary>
		[MarshalAs(UnmanagedType.Struct)]
		public object Value;
	}
	#endregion
}
