using System;
using System.Globalization;

namespace JallaRel.DbTools.DbObjects.MySql
{
	/// <summary>
	/// The 24-hour time formats of the event time boxes ("09:30", "09:30:15") and the format provider
	/// that reads them back whatever the user's culture.
	/// </summary>
	internal static class TimeFormatter
	{
		public const string ShortTimeFormat = "HH:mm";
		public const string TimeFormat = "HH:mm:ss";

		public static readonly IFormatProvider Instance = CultureInfo.InvariantCulture;
	}
}
