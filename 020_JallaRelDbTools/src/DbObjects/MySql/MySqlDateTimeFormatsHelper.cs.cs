/*
 * Maps MySQL interval unit keywords to single-bit flags, so sets of units can be combined and
 * tested with bitwise operators. The helper builds the subset of units allowed for events once, in
 * its static constructor, and exposes it read-only. GetByFormat turns a unit keyword back into its
 * flag. Each member name equals its keyword, so feeding a single flag's ToString output to
 * GetByFormat returns the same flag.
 */
using System;

namespace JallaRel.DbTools.DbObjects.MySql
{
    /// <summary>
    /// Contains the MySqlDateTimeFormats definitions. 
    /// </summary>
    [Flags]
    public enum MySqlDateTimeFormats
    {
        /// <summary>
        /// MICROSECOND
        /// </summary>
        MICROSECOND = 0x000001,
        /// <summary>
        /// SECOND
        /// </summary>
        SECOND = 0x000002,
        /// <summary>
        /// MINUTE
        /// </summary>
        MINUTE = 0x000004,
        /// <summary>
        /// HOUR
        /// </summary>
        HOUR = 0x000008,
        /// <summary>
        /// DAY
        /// </summary>
        DAY = 0x000010,
        /// <summary>
        /// WEEK
        /// </summary>
        WEEK = 0x000020,
        /// <summary>
        /// MONTH
        /// </summary>
        MONTH = 0x000040,
        /// <summary>
        /// QUARTER
        /// </summary>
        QUARTER = 0x000080,
        /// <summary>
        /// YEAR
        /// </summary>
        YEAR = 0x000100,

        /// <summary>
        /// SECOND_MICROSECOND
        /// </summary>
        SECOND_MICROSECOND = 0x000200,
        /// <summary>
        /// MINUTE_MICROSECOND
        /// </summary>
        MINUTE_MICROSECOND = 0x000400,
        /// <summary>
        /// MINUTE_SECOND
        /// </summary>
        MINUTE_SECOND = 0x000800,
        /// <summary>
        /// HOUR_MICROSECOND
        /// </summary>
        HOUR_MICROSECOND = 0x001000,
        /// <summary>
        /// HOUR_SECOND
        /// </summary>
        HOUR_SECOND = 0x002000,
        /// <summary>
        /// HOUR_MINUTE
        /// </summary>
        HOUR_MINUTE = 0x004000,
        /// <summary>
        /// DAY_MICROSECOND
        /// </summary>
        DAY_MICROSECOND = 0x008000,
        /// <summary>
        /// DAY_SECOND
        /// </summary>
        DAY_SECOND = 0x010000,
        /// <summary>
        /// DAY_MINUTE
        /// </summary>
        DAY_MINUTE = 0x020000,
        /// <summary>
        /// DAY_HOUR
        /// </summary>
        DAY_HOUR = 0x040000,
        /// <summary>
        /// YEAR_MONTH
        /// </summary>
        YEAR_MONTH = 0x080000,
        /// <summary>
        /// Every unit above: the units an interval editor offers unless told otherwise.
        /// </summary>
        All = 0x0FFFFF
    }

    /// <summary>
    /// All members are static, and the only state is a mask set before first use.
    /// </summary>
    public class MySqlDateTimeFormatsHelper
    {
        /// <summary>
        /// Written only by the static constructor, so callers always see the same value.
        /// </summary>
        private static MySqlDateTimeFormats eventSupportedFormats;

        static MySqlDateTimeFormatsHelper()
        {
            // Fifteen units: the eight single units other than MICROSECOND, plus the seven
            // compound units without a microsecond part. The five microsecond units are left out,
            // so (EventSupportedFormats & HOUR_MICROSECOND) is zero while (EventSupportedFormats &
            // DAY_HOUR) equals DAY_HOUR.
            eventSupportedFormats = MySqlDateTimeFormats.SECOND |
                MySqlDateTimeFormats.MINUTE |
                MySqlDateTimeFormats.HOUR |
                MySqlDateTimeFormats.DAY |
                MySqlDateTimeFormats.WEEK |
                MySqlDateTimeFormats.MONTH |
                MySqlDateTimeFormats.QUARTER |
                MySqlDateTimeFormats.YEAR |
                MySqlDateTimeFormats.MINUTE_SECOND |
                MySqlDateTimeFormats.HOUR_SECOND |
                MySqlDateTimeFormats.HOUR_MINUTE |
                MySqlDateTimeFormats.DAY_SECOND |
                MySqlDateTimeFormats.DAY_MINUTE |
                MySqlDateTimeFormats.DAY_HOUR |
                MySqlDateTimeFormats.YEAR_MONTH;
        }

        /// <summary>
        /// Returns one combined mask, not a list; test membership with a bitwise AND against a
        /// single flag.
        /// </summary>
        public static MySqlDateTimeFormats EventSupportedFormats
        {
            get { return eventSupportedFormats; }
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so "day" or " DAY" is rejected. Only the
        /// twenty single-unit keywords are recognized, never a combination or "All", and a match
        /// always returns exactly one bit.
        /// </summary>
        public static MySqlDateTimeFormats GetByFormat(string format)
        {
            if (format == "MICROSECOND")
                return MySqlDateTimeFormats.MICROSECOND;
            if (format == "SECOND")
                return MySqlDateTimeFormats.SECOND;
            if (format == "MINUTE")
                return MySqlDateTimeFormats.MINUTE;
            if (format == "HOUR")
                return MySqlDateTimeFormats.HOUR;
            if (format == "DAY")
                return MySqlDateTimeFormats.DAY;
            if (format == "WEEK")
                return MySqlDateTimeFormats.WEEK;
            if (format == "MONTH")
                return MySqlDateTimeFormats.MONTH;
            if (format == "QUARTER")
                return MySqlDateTimeFormats.QUARTER;
            if (format == "YEAR")
                return MySqlDateTimeFormats.YEAR;
            if (format == "SECOND_MICROSECOND")
                return MySqlDateTimeFormats.SECOND_MICROSECOND;
            if (format == "MINUTE_MICROSECOND")
                return MySqlDateTimeFormats.MINUTE_MICROSECOND;
            if (format == "MINUTE_SECOND")
                return MySqlDateTimeFormats.MINUTE_SECOND;
            if (format == "HOUR_MICROSECOND")
                return MySqlDateTimeFormats.HOUR_MICROSECOND;
            if (format == "HOUR_SECOND")
                return MySqlDateTimeFormats.HOUR_SECOND;
            if (format == "HOUR_MINUTE")
                return MySqlDateTimeFormats.HOUR_MINUTE;
            if (format == "DAY_MICROSECOND")
                return MySqlDateTimeFormats.DAY_MICROSECOND;
            if (format == "DAY_SECOND")
                return MySqlDateTimeFormats.DAY_SECOND;
            if (format == "DAY_MINUTE")
                return MySqlDateTimeFormats.DAY_MINUTE;
            if (format == "DAY_HOUR")
                return MySqlDateTimeFormats.DAY_HOUR;
            if (format == "YEAR_MONTH")
                return MySqlDateTimeFormats.YEAR_MONTH;
            // Reached for any other text, including null, which fails every equality test; the
            // unmatched text becomes the exception message.
            throw new NotSupportedException(format);
        }
    }
}
