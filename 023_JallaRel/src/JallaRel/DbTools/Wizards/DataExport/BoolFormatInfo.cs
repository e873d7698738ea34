namespace JallaRel.DbTools.Wizards.DataExport
{
	using System;

	/// <summary>
	/// Formats a value as one of two texts given in the format string as "whenTrue;whenFalse".
	/// </summary>
	public class BoolFormatInfo : IFormatProvider, ICustomFormatter 
	{
		#region IFormatProvider Members

		/// <summary>
		/// Returns itself for every requested type, so it also serves as its own ICustomFormatter.
		/// </summary>
		public object GetFormat(System.Type formatType)
		{
			 return this;
		}

		#endregion
		#region ICustomFormatter Members

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			// A format with no ';' bypasses the true/false choice and returns the argument's own
			// text; a null format throws here.
			int indexOfSeparator = format.IndexOf(';');
			if (indexOfSeparator == -1)
				return arg.ToString();

			bool value;

			// value is already bool
			if (arg is System.Boolean)
			{
				value = (bool)arg;
			}
			else if (arg is String) // value string - convert to bool value
			{
				// Only the text "true", in any letter case, is true; every other string, including
				// "1" and "yes", is false.
				value = (String.Compare((string)arg, "true", true) == 0);
			}
			else // integer values, except 0 - true
			{
				// A numeric (integer, decimal or floating) zero, or null, counts as false; any
				// other value yields true.
				value = arg != null && !(Object.Equals(arg, 0) || Object.Equals(arg, 0L) || Object.Equals(arg, (short)0)
					|| Object.Equals(arg, (byte)0) || Object.Equals(arg, 0m) || Object.Equals(arg, (sbyte)0)
					|| Object.Equals(arg, (ushort)0) || Object.Equals(arg, 0u) || Object.Equals(arg, 0UL)
					|| Object.Equals(arg, 0f) || Object.Equals(arg, 0d));
			}

			// Example: format "Yes;No" gives "No" for false and "Yes" for true.
			if (!value)	// if false show part after ';'
				return format.Substring(indexOfSeparator+1);
			else		// else part before
				return format.Substring(0, indexOfSeparator);
		}
		#endregion

	}
}
