/*
 * Keeps document views in insertion order and lets callers fetch them by position or by name.
 */
using System.Collections;

namespace JallaRel.DbTools
{
	internal class DocumentViewCollection : CollectionBase, IDocumentViewCollection
	{
		#region Public methods

		public IDocumentView this [int index]
		{
			get
			{
				return (IDocumentView) this.List[index];
			}
		}

		/// <summary>
		/// A linear scan using case-sensitive string equality that returns the first view with that
		/// name, or null when none matches.
		/// </summary>
		public IDocumentView this[string name]
		{
			get
			{
				foreach(IDocumentView view in List)
				{
					if (view.Name == name)
						return view;
				}
				return null;
			}
		}

		public int Add(IDocumentView view)
		{
			return List.Add(view);
		}

		#endregion Public methods
	}
}
