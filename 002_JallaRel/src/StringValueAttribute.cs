/*
 * Attribute holding one string; two instances are equal when their Value() strings are equal, and
 * the hash comes from that string.
 */
using System;

internal partial class StringValueAttribute : Attribute
{
	public StringValueAttribute(): this(string.Empty)
	{
	}
	
	public override bool Equals(object obj)
	{
		if (obj == this)
			return true;
		StringValueAttribute other = obj as StringValueAttribute;
		return other != null && other.Value() == Value();
	}
	
	public override int GetHashCode()
	{
		return Value().GetHashCode();
	}
	
	public virtual string Value()
	{
		return value;
	}
	
	private string value;
}
