/*
 * Holds the state of a parameter hint for a method call: its name, the current parameter index,
 * the bracket count, positions and candidate methods.
 */
using System.Drawing;
using JallaRel.DbTools;

namespace JallaRel.DbTools.IntelliSense
{
	public class ParamInfo
	{
		public string Method;
		public int ParamIndex;
		public int Brackets;
		public Point Start;
		/// <summary>
		/// (-1, -1) marks an end that has not been set yet.
		/// </summary>
		public Point End = new Point(-1, -1);
		public Point Display;
		public ICodeCompletionCollection Methods;
		public ParamInfo(string method, int paramIndex, int brackets, Point start, Point display)
		{
			Method = method;
			ParamIndex = paramIndex;
			Brackets = brackets;
			Start = start;
			Display = display;
		}
	}
}
