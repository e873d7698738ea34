/*
 * Adds two public integer offsets, DeltaX and DeltaY, to an outline range and stores them next to
 * the base range data.
 */
using System.Drawing;
using VelneNo.Syntax;

namespace VelneNo.Editor
{
	internal class CollapsedRange : OutRange
	{
		public int DeltaX;
		public int DeltaY;
		
		public CollapsedRange(OutlineList owner, Point startPt, Point endPt, int deltaX, int deltaY, int level, string text) : base(owner, startPt, endPt, level, text)
		{
			this.DeltaX = deltaX;
			this.DeltaY = deltaY;
		}

	}
}
