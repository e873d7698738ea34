/*
 * Ignores the format and argument and always returns TrialForm's days-left text; GetFormat returns
 * this instance for every requested type.
 */
using System;

internal class CustomFormatProvider : IFormatProvider, ICustomFormatter
{
	public CustomFormatProvider()
	{
	}

	public object GetFormat(Type type)
	{
		return this;
	}

	public string Format(string format, object arg, IFormatProvider formatProvider)
	{
		return string.Format(TrialForm.DaysLeftFormat, TrialForm.DaysLeft, TrialForm.TrialDays);
	}
}
