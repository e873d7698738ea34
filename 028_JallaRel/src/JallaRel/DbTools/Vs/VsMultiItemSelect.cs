/*
 * Describes a selection of exactly one item in one hierarchy for Visual Studio's multi-item
 * selection interface.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using System;

namespace JallaRel.DbTools.Vs
{
	[CLSCompliant(false)]
	internal sealed class VsMultiItemSelect : IVsMultiItemSelect
	{
		private IVsHierarchy m_hier;
		private uint m_itemId;

		public VsMultiItemSelect(IVsHierarchy hier, uint itemId)
		{
			m_hier = hier;
			m_itemId = itemId;
		}

		public int GetSelectionInfo(out uint pcItems, out int pfSingleHierarchy)
		{
			pcItems = 1;
			pfSingleHierarchy = 1;
			return VSConstants.S_OK;
		}

		public int GetSelectedItems(uint grfGSI, uint cItems, VSITEMSELECTION[] rgItemSel)
		{
			// Fails with E_FAIL when asked for more items than the array holds. Otherwise only
			// slot 0 is filled, for example cItems 1 with a one-element array.
			if (cItems > rgItemSel.Length)
				return VSConstants.E_FAIL;

			VSITEMSELECTION item = new VSITEMSELECTION();
			item.itemid = m_itemId;
			item.pHier = m_hier;
			rgItemSel[0] = item;
			return VSConstants.S_OK;
		}
	}
}
