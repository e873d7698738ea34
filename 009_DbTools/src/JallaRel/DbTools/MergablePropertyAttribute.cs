/*
 * Attribute that carries one property name string, set by the constructor and exposed read-only
 * through PropertyName.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

namespace JallaRel.DbTools
{
	public class MergablePropertyAttribute : System.Attribute 
	{
		private string _propertyName;
		
		public MergablePropertyAttribute( string propertyName )
		{
			_propertyName = propertyName;
		}

		public string PropertyName
		{
			get { return _propertyName; }
		}
	}
}
