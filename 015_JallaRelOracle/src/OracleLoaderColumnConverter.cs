/*
 * Lets design-time serialization rebuild an OracleLoaderColumn as a call to its six-argument
 * constructor. CanConvertTo accepts InstanceDescriptor as a target. ConvertTo finds that
 * constructor by reflection and fills its arguments from the column's properties. Any other
 * target, value type or missing constructor falls back to the expandable-object base converter.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Collections;

namespace JallaRel.Oracle
{
	internal class OracleLoaderColumnConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo (ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo (ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentException(Common.Res.a("InvalidDestinationType"));
			}
			if (destinationType == typeof(InstanceDescriptor) && value is OracleLoaderColumn)
			{
				OracleLoaderColumn column = (OracleLoaderColumn)value;
				ConstructorInfo constructor;
				// The types must match the constructor's signature exactly and in order, or
				// GetConstructor returns null.
				Type[] parameterTypes = new Type[6];
				parameterTypes[0] = typeof(String);
				parameterTypes[1] = typeof(OracleDbType);
				parameterTypes[2] = typeof(Int32);
				parameterTypes[3] = typeof(Byte);
				parameterTypes[4] = typeof(Byte);
				parameterTypes[5] = typeof(String);
				constructor = typeof(OracleLoaderColumn).GetConstructor(parameterTypes);
				// Without a matching constructor the code falls through to base.ConvertTo instead
				// of throwing.
				if (constructor != null)
				{
					// The argument order mirrors parameterTypes, so each value lines up with its
					// parameter.
					object[] arguments = new object[6];
					arguments[0] = column.Name;
					arguments[1] = column.OracleDbType;
					arguments[2] = column.Size;
					// The two byte arguments carry the column's precision and scale.
					arguments[3] = (byte)column.Precision;
					arguments[4] = (byte)column.Scale;
					arguments[5] = column.DateFormat;
					return new InstanceDescriptor(constructor, (ICollection)arguments);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
