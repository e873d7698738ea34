/*
 * Attribute carrying a display name, empty by default, with value equality on that name.
 */
using System;

namespace JallaRel.Common
{

	public class DisplayNameAttribute : Attribute
	{
	
		private string _displayName;

		public DisplayNameAttribute() : this(String.Empty) {		
		}

		public DisplayNameAttribute(string displayName) {
			_displayName = displayName;
		}

		/// <include file='.\dotnet_docs\DisplayNameAttribute.Doc.xml' path='docs/method[@name="DisplayNameAttribute.Equals"]/*' /> 
		public override bool Equals(object obj) {
			if (obj == this)
			{
				return true;
			}

			DisplayNameAttribute other = obj as DisplayNameAttribute;
			// Equal when the other object is a DisplayNameAttribute whose DisplayName matches by
			// string equality; reading through the virtual property lets a subclass change what is
			// compared.
			return (other != null && other.DisplayName == DisplayName);
		}
		
		/// <include file='.\dotnet_docs\DisplayNameAttribute.Doc.xml' path='docs/method[@name="DisplayNameAttribute.GetHashCode"]/*' /> 
		public override int GetHashCode()
		{
			// Hashes the same name Equals compares, keeping equal attributes' hashes equal.
			return DisplayName.GetHashCode ();
		}


		public virtual string DisplayName {
			get {
				return _displayName;
			}
		}
	}
}
