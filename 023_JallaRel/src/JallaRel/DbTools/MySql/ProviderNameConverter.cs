/*
 * Type converter that limits a string property to the names in MySqlOptionGroup.AdoNetProviders.
 * Any value not in that list is replaced by the list's first entry.
 */
using System;
using JallaRel.DbTools;

namespace JallaRel.DbTools.MySql
{
	public class ProviderNameConverter : System.ComponentModel.TypeConverter
	{

        public ProviderNameConverter()
		{
		}

        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type? sourceType)
        {
            return sourceType.Equals(typeof(string));
        }

        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type? destinationType)
        {
            return destinationType.Equals(typeof(string));
        }

        /// <summary>
        /// Ignores destinationType and normalizes through ConvertFrom, so conversion in both
        /// directions yields a known provider name.
        /// </summary>
        public override object? ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object? value, Type destinationType)
        {
            return ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// An exact, case-sensitive match is returned unchanged. Anything else, including null,
        /// falls back to AdoNetProviders[0].
        /// </summary>
        public override object? ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object? value)
        {
            foreach (string s in MySqlOptionGroup.AdoNetProviders)
            {
                if ((string)value == s)
                    return s;
            }

            return MySqlOptionGroup.AdoNetProviders[0];
        }
    }
}
