/*
 * Formats a value as one of two texts taken from a "text if true;text if false" format string,
 * acting as its own format provider.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace JallaRel.DbTools.Wizards.DataExport
{
	public class BoolFormatInfo : IFormatProvider, ICustomFormatter
	{
		#region IFormatProvider, ICustomFormatter

		public object GetFormat(Type formatType)
		{
			return this;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            int sep = format.IndexOf(';');
            if (sep == -1) return arg.ToString();

			bool val;
			// A bool is used as is; a string is true only when it equals "true" ignoring case;
			// null or a zero of any listed numeric type is false; anything else is true.
			if (arg is bool)
				val = (bool)arg;
			else if (arg is string)
				val = string.Compare((string)arg, "true", true) == 0;
			else 
				val = arg != null && !(object.Equals(arg, 0) || object.Equals(arg, 0L) || object.Equals(arg, (short)0)
					|| object.Equals(arg, (byte)0) || object.Equals(arg, 0m) || object.Equals(arg, (sbyte)0)
					|| object.Equals(arg, (ushort)0) || object.Equals(arg, 0u) || object.Equals(arg, 0UL)
					|| object.Equals(arg, 0f) || object.Equals(arg, 0d));

            // For example, "Yes;No" with 0 gives "No", and with true it gives "Yes".
            if (!val) return format.Substring(sep + 1);
            return format.Substring(0, sep);
        }

		#endregion
	}
}
