/*
 * Attribute carrying a single string value that is compared and hashed by that value, so two
 * instances holding equal strings are equal.
 */
using System;


namespace JallaRel.Common
{

	internal partial class DefaultStringAttribute : Attribute
	{
		// Fields
		private string value;

		// Methods
		public DefaultStringAttribute() : this(string.Empty)
		{
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			DefaultStringAttribute other = obj as DefaultStringAttribute;
			return ((other != null) && (other.Value == this.Value));
		}

		public override int GetHashCode()
		{
			// The hash comes from the same Value that Equals compares, so equal attributes hash
			// alike.
			return this.Value.GetHashCode();
		}

		// Properties
		public virtual string Value
		{
			get
			{
				return this.value;
			}
		}
	}

}
