/*
 * Holds one interval value with its unit and renders it as the text that follows INTERVAL in
 * MySQL, quoting the value unless the format carries a single-unit bit.
 */
using System;

namespace JallaRel.DbTools.DbObjects.MySql
{
    /// <summary>
    /// Represent an MySql interval
    /// </summary>
    public class MySqlInterval
    {
        private string interval;
        private MySqlDateTimeFormats format;
        private bool isIdentifier = true;

        public MySqlInterval(string interval, MySqlDateTimeFormats format)
        {
            // Surrounding whitespace is removed here, so both renderings use the trimmed text; a
            // null value throws at this call.
            this.interval = interval.Trim();
            this.format = format;
            // True when the format includes any of the nine single-unit bits, while compound units
            // such as HOUR_MINUTE leave it false. For example, ("5", DAY) renders as 5 DAY, but
            // ("1:30", HOUR_MINUTE) renders as '1:30' HOUR_MINUTE.
            this.isIdentifier = ((format & MySqlDateTimeFormats.MICROSECOND)
                == MySqlDateTimeFormats.MICROSECOND ||
                (format & MySqlDateTimeFormats.SECOND)
                == MySqlDateTimeFormats.SECOND ||
                (format & MySqlDateTimeFormats.MINUTE)
                == MySqlDateTimeFormats.MINUTE ||
                (format & MySqlDateTimeFormats.HOUR)
                == MySqlDateTimeFormats.HOUR ||
                (format & MySqlDateTimeFormats.DAY)
                == MySqlDateTimeFormats.DAY ||
                (format & MySqlDateTimeFormats.WEEK)
                == MySqlDateTimeFormats.WEEK ||
                (format & MySqlDateTimeFormats.MONTH)
                == MySqlDateTimeFormats.MONTH ||
                (format & MySqlDateTimeFormats.QUARTER)
                == MySqlDateTimeFormats.QUARTER ||
                (format & MySqlDateTimeFormats.YEAR)
                == MySqlDateTimeFormats.YEAR);
        }

        public string Interval
        {
            get { return this.interval; }
        }

        public MySqlDateTimeFormats Format
        {
            get { return this.format; }
        }

        public string IntervalClause
        {
            get
            {
                // The unit text is the enum member name given by ToString; the ToString override
                // below gives the same pair without quotes.
                return string.Format(this.isIdentifier ? "{0} {1}"
                    : "'{0}' {1}", this.interval, this.format.ToString());
            }
        }

        public override string ToString()
        {
            return this.interval + " " + this.format.ToString();
        }
    }
}
