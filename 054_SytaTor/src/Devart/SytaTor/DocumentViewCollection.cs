/*
 * Keeps document views in insertion order and finds them by position or by name.
 */
using System.Collections;

namespace Devart.SytaTor
{
	public class DocumentViewCollection : CollectionBase, IDocumentViewCollection
	{

		#region Properties

		public IDocumentView this[int index]
		{
			get
			{
				return (IDocumentView) List[index];
			}
		}

		/// <summary>
		/// Linear scan returning the first view whose Name matches exactly; null when none does,
		/// and duplicates are possible because Add does not check names.
		/// </summary>
		public IDocumentView this[string name]
		{
			get
			{
				foreach(IDocumentView view in List)
				{
					if(view.Name == name)
					{
						return view;
					}
				}
				return null;
			}
		}

		#endregion Properties

		#region Methods

		public int Add(IDocumentView view)
		{
			return List.Add(view);
		}

		#endregion Methods
	}
}
