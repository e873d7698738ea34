/*
 * Lets designers expand an options object and serialize it as a call to its public parameterless
 * constructor.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

#region SshOptionsConverter

internal class SshOptionsConverter : ExpandableObjectConverter
{
	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		if (destinationType == typeof(InstanceDescriptor))
			return true;
		return base.CanConvertTo(context, destinationType);
	}

	public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
	{
		if (destinationType == typeof(InstanceDescriptor) && value != null)
		{
			// The descriptor has no arguments and IsComplete is false, so the serializer must
			// still write each property; types without such a constructor fall back to the base
			// conversion.
			ConstructorInfo ctor = value.GetType().GetConstructor(Type.EmptyTypes);
			if (ctor != null)
				return new InstanceDescriptor(ctor, null, false);
		}
		return base.ConvertTo(context, culture, value, destinationType);
	}
}

#endregion
