/*
 * Holds the five aggregate function names and maps each one to a fixed number.
 */
using System.Windows.Forms;

namespace JallaRel.DbTools.QueryBuilder
{
	internal class Functions
	{
		public static string Avg { get { return "Avg"; } }
		public static string Count { get { return "Count"; } }
		public static string Max { get { return "Max"; } }
		public static string Min { get { return "Min"; } }
		public static string Sum { get { return "Sum"; } }

		public static int IndexOf(string functionName)
		{
			// Matching is exact and case-sensitive: "Count" gives 2, while "count" or null gives
			// -1, because a null string matches no case.
			int result = -1;

			switch (functionName)
			{
				case "Avg":
					result = 1;
					break;

				case "Count":
					result = 2;
					break;

				case "Max":
					result = 3;
					break;

				case "Min":
					result = 4;
					break;

				case "Sum":
					result = 5;
					break;
			}

			return result;
		}
	}
}
