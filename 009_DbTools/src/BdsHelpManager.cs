/*
 * Adapts an IBdsHelpService COM object to IHelpService: keyword and F1 requests go to its keyword
 * lookup and URLs to its URL viewer. Once ReleaseHelpService frees the COM object and clears the
 * field, IsAvailable reports false; assigning a keyword map and Unload do nothing.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

using JallaRel.DbTools;
using JallaRel.DbTools.Bds;
using JallaRel.DbTools.Utils;

internal class BdsHelpManager : IHelpService {
	private IBdsHelpService bdsHelpService = null;

	public BdsHelpManager(IBdsHelpService bdsHelpService) {
		int trace = Tracer.Enter("BdsHelpManager");
		this.bdsHelpService = bdsHelpService;
		Tracer.Leave(trace);
	}

	public void ReleaseHelpService() {
		if (bdsHelpService != null) {
			JallaRel.Common.UnsafeNativeMethods.ReleaseComObject(bdsHelpService);
			bdsHelpService = null;
		}
		GC.SuppressFinalize(this);
	}

	#region IHelpService Members

	public int HtmlHelpVersion {
		get { 
			return 2;
		}
	}

	public bool IsAvailable { 
		get {
			return bdsHelpService != null;
		}
	}

	public void AssignKeywordMap(Hashtable keywordTable) {
	}

	public void ShowHelpFromF1Keyword(string keyword) {
		ShowHelpFromKeyword(keyword);
	}

	public void ShowHelpFromKeyword(string keyword) {
		try {
			bdsHelpService.ShowHelpByKeyword(keyword);
		} catch (System.Runtime.InteropServices.SEHException) {
			// A native SEH failure inside the help viewer surfaces as a DbToolsException carrying
			// the documentation-not-available message.
			throw new DbToolsException(ErrorsRes.DocumentationNotAvailable);
		}
	}

	public void ShowHelpFromUrl(string url) {
		bdsHelpService.ShowHelpByURL(url);
	}

	public void Unload() {
	}

	#endregion

}
