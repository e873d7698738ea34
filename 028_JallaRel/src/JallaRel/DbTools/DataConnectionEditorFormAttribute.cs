using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Provides meta-data to use when adding the <see cref="DataConnectionEditorAttribute"/> 
	/// to a <b>DataProvider</b> class.
	/// </summary>
	public class DataConnectionEditorFormAttribute : Attribute 
	{
		/// <summary>
		/// This holds the editor control type that is given to the constructor.
		/// </summary>
		public Type ControlType;

		public DataConnectionEditorFormAttribute(Type controlType) 
		{
			ControlType = controlType;
		}

	}

}
