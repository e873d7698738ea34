/*
 * Converts between strings and Oracle value types for TypeDescriptor-based callers. Going to a
 * string, any non-null value is rendered with its own ToString. Coming from a string, the
 * protected convertibleDbType decides which Oracle type parses the text. Each listed kind maps to
 * one Parse call or constructor, except timestamps, which try several variants in turn. Any other
 * kind, and a null value, are handed to the base TypeConverter.
 */
namespace JallaRel.Oracle
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    internal class OracleDbTypeConverter : TypeConverter
    {
        /// <summary>
        /// Decides which Oracle type ConvertFrom builds. This class never assigns it, and it must
        /// hold one of the switch's kinds for ConvertFrom to parse rather than defer to the base
        /// class.
        /// </summary>
        protected OracleDbType convertibleDbType;

        public OracleDbTypeConverter()
        {
            
        }

        public override bool CanConvertTo(ITypeDescriptorContext context,Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A null value skips this branch and goes to the base converter.
            if ((destinationType == typeof(string)) && (value != null))
            {
                return value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context,Type sourceType) {
            // Only strings are accepted as a source here; every other source type is left to the
            // base class.
            if (sourceType == typeof(string)) {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            string text = value as string;
            if (value != null)
            {
                // Each case returns directly, so a kind missing from the switch drops out to the
                // base call at the end.
                switch (convertibleDbType)
                {
                    case OracleDbType.Char:
                    case OracleDbType.VarChar:
                        return new OracleString(text);

                    case OracleDbType.Number:
                        return OracleNumber.Parse(text);

                    case OracleDbType.TimeStamp:
                    case OracleDbType.TimeStampLTZ:
                    case OracleDbType.TimeStampTZ:
                    {
                        // Whatever timestamp kind was asked for, the text is tried as TZ, then
                        // plain, then LTZ, and the first parse that succeeds wins. A TimeStamp
                        // column can therefore receive a value parsed as TimeStampTZ.
                        OracleDbType[] types = new OracleDbType[] { OracleDbType.TimeStampTZ, OracleDbType.TimeStamp, OracleDbType.TimeStampLTZ };
                        foreach (OracleDbType type in types)
                        {
                            object result;
                            try
                            {
                                result = OracleTimeStamp.Parse(text, type);
                            }
                            catch
                            {
                                // A failed parse is swallowed so that the next variant can be
                                // tried.
                                continue;
                            }
                            return result;
                        }
                        // Reached only when all three attempts threw; parsing once more as TZ lets
                        // that exception reach the caller instead of returning nothing.
                        return OracleTimeStamp.Parse(text, OracleDbType.TimeStampTZ);
                    }
                    case OracleDbType.IntervalDS:
                        return OracleIntervalDS.Parse(text);

                    case OracleDbType.IntervalYM:
                        return OracleIntervalYM.Parse(text);

                    case OracleDbType.Date:
                        return OracleDate.Parse(text);

                    case OracleDbType.Raw:
                        return OracleBinary.Parse(text);

                    case OracleDbType.Ref:
                        return new OracleRef(text);

                    case OracleDbType.Xml:
                        return new OracleXml(text);
                }
            }
            // Also reached for a null value.
            return base.ConvertFrom(context, culture, value);
        }

        
    }
}
