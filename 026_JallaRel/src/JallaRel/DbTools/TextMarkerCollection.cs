/*
 * Keeps an editor's markers in insertion order. Remove clears IsValid before removing, so removing
 * the same marker a second time does nothing.
 */
namespace JallaRel.DbTools
{
	using System.Collections;

	internal class TextMarkerCollection : CollectionBase, ITextMarkerCollection
	{
		public ITextMarker this[int index]
		{
			get
			{
				return (ITextMarker)List[index];
			}
		}

		public int Add(TextMarker textMarker)
		{
			return List.Add(textMarker);
		}

		public void Remove(TextMarker textMarker)
		{
			if (textMarker.IsValid)
			{
				textMarker.IsValid = false;
				List.Remove(textMarker);
			}
		}

		public ArrayList GetMarkersForLine(int line)
		{
			ArrayList markers = new ArrayList();

			for (int i = 0; i < Count; i++)
			{
				if (this[i].TextSpan.Top == line && this[i].TextSpan.Top == this[i].TextSpan.Bottom &&
					this[i].TextSpan.Left == 0)
					markers.Add(this[i]);
			}

			markers.Sort(new PriorityComparer());

			return markers;
		}

		private class PriorityComparer : IComparer
		{
			public int Compare (object x, object y)
			{
				TextMarker tx = (TextMarker)x;
				TextMarker ty = (TextMarker)y;

				// Ascending order puts the lowest priority first.
				return tx.Priority - ty.Priority;
			}
		}
	}
}
