/*
 * Keeps an ordered list of intervals and joins them into one suffix of " + INTERVAL ..." terms for
 * MySQL date arithmetic. The joined text is built lazily in Intervals and cached, and every
 * insert, remove, set or clear hook drops the cache so the next read rebuilds it. CopyTo replaces
 * another collection's contents with new interval objects carrying the same values.
 */
using System.Collections;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.Utils;
using System.Text;
namespace JallaRel.DbTools.DbObjects.MySql
{
    /// <summary>
    /// Support class of MySqlInterval, allows groups of intervals.
    /// </summary>
    public class MySqlIntervals : CollectionBase
    {
        /// <summary>
        /// Buffer reused for each rebuild of the joined text; it is created on the first build.
        /// </summary>
        private StringBuilder sb;
        /// <summary>
        /// Cached result; null means it is stale or has never been built.
        /// </summary>
        private string intervals = null;

        #region properties
        #region public properties

        /// <summary>
        /// Returns the interval of all intervals
        /// </summary>
        public string Intervals
        {
            get
            {
                if (intervals == null)
                {
                    // Resetting Length reuses the buffer's storage instead of allocating a new
                    // one.
                    if (sb == null)
                        sb = new StringBuilder();
                    else
                        sb.Length = 0;
                    foreach (MySqlInterval i in this)
                    {
                        // Each term starts with " + ", so the result begins with a space and a
                        // plus. For example, two intervals give " + INTERVAL 5 DAY + INTERVAL
                        // '1:30' HOUR_MINUTE", and with no items the loop adds nothing.
                        sb.Append(" + INTERVAL " + i.IntervalClause);
                    }
                    intervals = sb.ToString();
                }
                return intervals;
            }
        }
        #endregion
        #endregion

        #region functions
        #region public functions
        /// <summary>
        /// Adds an interval
        /// </summary>

        public int Add(MySqlInterval value)
        {
            return base.List.Add(value);
        }

        /// <summary>
        /// Copy the intervals to another
        /// </summary>
        /// <param name="intervals">MySqlIntervals object where the intervals will be copied</param>
        public void CopyTo(MySqlIntervals intervals)
        {
            // The target is emptied first, so its previous items are discarded rather than merged.
            intervals.Clear();
            foreach (MySqlInterval interval in this)
            {
                intervals.Add(new MySqlInterval(interval.Interval,
                    interval.Format));
            }
        }

        public override string ToString()
        {
            return this.Intervals;
        }
        #endregion
        #region non-public functions
        /// <summary>
        /// CollectionBase calls these hooks after changes made through List or Clear, so clearing
        /// the cache in each of them keeps Intervals in step with the contents.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            this.intervals = null;
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            this.intervals = null;
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();
            this.intervals = null;
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            this.intervals = null;
        }

        #endregion
        #endregion
    }

}
