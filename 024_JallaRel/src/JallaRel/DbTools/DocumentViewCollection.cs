/*
 * Keeps document views in a CollectionBase list, adding typed access by position and a linear
 * search by name.
 */
using System.Collections.Generic;
using System.Collections;

namespace JallaRel.DbTools
{
	class DocumentViewCollection : CollectionBase, IDocumentViewCollection
	{
		#region IDocumentViewCollection Members

		public IDocumentView this[int index]
		{
			get 
			{
				return((IDocumentView)List[index]);
			}
		}

		public IDocumentView this[string name]
		{
			get
			{
				// The first view whose Name equals the argument is returned, so with duplicate
				// names later entries are never found; no match gives null.
				foreach (IDocumentView o in List)
				{
					if(o.Name == name) 
					{
						return o;
					}
				}
				return null;
			}
		}

		public int Add(IDocumentView view) 
		{
			return List.Add(view);
		}
		#endregion
	}
}
