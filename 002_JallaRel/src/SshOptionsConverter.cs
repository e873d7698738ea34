using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;

#region SshOptionsConverter

internal class SshOptionsConverter : ExpandableObjectConverter
{
	public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		if (destinationType == typeof(InstanceDescriptor))
			return true;
		return base.CanConvertTo(context, destinationType);
	}
}

#endregion
