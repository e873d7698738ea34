/*
 * Reports a selection of exactly one item in one hierarchy through IVsMultiItemSelect, and hands
 * out the hierarchy and item id given to the constructor.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

internal sealed class SingleItemSelection : IVsMultiItemSelect 
{
	IVsHierarchy hierHierarchy;
	uint uiItemId;

	public SingleItemSelection(IVsHierarchy hierHierarchy, uint uiItemId)
	{
		this.hierHierarchy = hierHierarchy;
		this.uiItemId = uiItemId;
	}

	public int GetSelectionInfo(out uint pcItems, out int pfSingleHierarchy)
	{
		pcItems = 1;
		pfSingleHierarchy = 1;
		return VSConstants.S_OK;
	}

	public int GetSelectedItems(uint grfGSI, uint cItems, VSITEMSELECTION[] rgItemSel)
	{
		// Returns E_FAIL when cItems is larger than the array. Otherwise only slot 0 is written,
		// and grfGSI is not used.
		if (cItems > rgItemSel.Length)
		{
			return VSConstants.E_FAIL;
		}

		rgItemSel[0] = new VSITEMSELECTION
		{
			itemid = uiItemId,
			pHier = hierHierarchy
		};

		return VSConstants.S_OK;
	}
}
