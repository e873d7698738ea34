/*
 * Type converter that limits a string setting to the names in AdoNetProviders. A value equal to
 * one of them is returned unchanged, and any other value becomes the list's first entry.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace JallaRel.DbTools.Oracle
{
	public class ProviderNameConverter : TypeConverter 
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType.Equals(typeof(string));
		} 

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType.Equals(typeof(string));
		} 

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			// Conversion to string reuses ConvertFrom, so displayed text is normalised the same
			// way.
			return ConvertFrom(context, culture, value);
		} 

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			foreach (string str in global::OracleOptionGroup.AdoNetProviders)
			{
				if ((string)value == str)
					return str;
			}
			return global::OracleOptionGroup.AdoNetProviders[0];
		}
	}
}
