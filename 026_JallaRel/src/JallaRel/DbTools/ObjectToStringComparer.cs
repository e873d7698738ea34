/*
 * Two IComparer implementations for sorting objects: one compares their ToString text,
 * case-insensitively unless SortMode is turned on, and the other compares their text as 32-bit
 * integers.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	public sealed class ObjectToStringComparer : IStringComparer, IComparer
	{
		private bool ignoreCase = true;

		public int Compare(object x, object y)
		{
			string xt = x.ToString();
			string yt = y.ToString();
			if (xt != null && yt != null)
				return string.Compare(xt, yt, ignoreCase);
			return 0;
		}

		#region IStringComparer Members

		/// <summary>
		/// SortMode is the inverse of ignoreCase: true means case-sensitive ordering, and
		/// ResetCompareOptions returns to case-insensitive.
		/// </summary>
		public bool SortMode
		{
			get { return !ignoreCase; }
			set { ignoreCase = !value; }
		}

		public void SetCompareOptions(ICodeCompletion source)
		{
			// Do nothing
		}

		public void ResetCompareOptions()
		{
			ignoreCase = true;
		}

		#endregion
	}

	internal class StringToIntComparer : IComparer 
	{
		#region IComparer Members

		int IComparer.Compare(object x, object y)
		{
			string xt = x.ToString();
			string yt = y.ToString();
			if (xt == null && yt == null)
				return 0;
			// If parsing throws, the exception is traced and any value not yet parsed stays 0; for
			// example, "7" against "abc" compares 7 with 0 and returns 1.
			int xValue = 0, yValue = 0;
			try {
				xValue = Convert.ToInt32(xt);
				yValue = Convert.ToInt32(yt);
			} catch (InvalidCastException e) {
				ServiceManager.TraceException(null, e);
			} catch (FormatException e) {
				ServiceManager.TraceException(null, e);
			}
			xValue -= yValue;
			if (xValue == 0)
				return 0;
			if (xValue >= 0)
				return 1;
			return -1;
		}

		#endregion
	}
}
