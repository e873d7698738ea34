using System;
using System.ComponentModel;
using System.Globalization;

// The converter OracleString names (015) so that a property grid shows and edits the value as its text; it
// stands nowhere in the tree. A Null value is shown as empty text, and text is taken as it is written.
namespace JallaRel.Oracle
{
	internal class OracleStringTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			return text != null ? new OracleString(text) : base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is OracleString)
				return ((OracleString)value).IsNull ? string.Empty : ((OracleString)value).Value;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
