/*
 * Converts between OracleBinary values and byte arrays for the Raw database type. Any other
 * destination or source type goes to OracleDbTypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace JallaRel.Oracle
{
	internal class OracleRawTypeConverter : OracleDbTypeConverter
	{
		public OracleRawTypeConverter()
		{
            convertibleDbType = OracleDbType.Raw;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(byte[]))
            {
				return true;
            }

			return base.CanConvertTo(context, destinationType);
		}

		public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
		{
			// A null value skips the cast and falls through to the base converter. A value that is
			// not OracleBinary throws InvalidCastException.
			if ( destinationType == typeof(byte[]) && value != null )
            {
                return((OracleBinary) value).Value;
            }

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
			if (sourceType == typeof(byte[]))
            {
				return true;
            }

			return base.CanConvertTo(context, sourceType);
		}
		
		public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
			// Strings are parsed with OracleBinary.Parse and byte arrays are wrapped in a new
			// OracleBinary. Anything else is left to the base converter.
			string text = value as string;
			 
			if (text != null)
            {
				return OracleBinary.Parse(text);
            }

			byte[] bytes = value as byte[];

			if ( bytes != null )    
            {
				return new OracleBinary( bytes );
            }

			return base.ConvertFrom(context, culture, value);
		}
	}
}
