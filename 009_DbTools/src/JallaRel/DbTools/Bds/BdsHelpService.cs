/*
 * Adapts the IDE's COM help service to the add-in's IHelpService: keyword and F1 requests go to
 * the wrapped service's keyword lookup, URLs go to its URL lookup, and Dispose releases the COM
 * reference so IsAvailable then reports false. Assigning a keyword map and Unload do nothing.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;
using Borland.Studio.ToolsAPI;
using CDL_CT = JallaRel.DbTools.Utils.ConfigRes;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Bds
{
	internal class BdsHelpService : IHelpService
	{
		private IBdsHelpService bdsHelpService;

		public BdsHelpService (IBdsHelpService bdsHelpService)
		{
			int threadId = Tracer.Enter ("BdsHelpManager");
			this.bdsHelpService = bdsHelpService;
			Tracer.Leave (threadId);
		}

		#region IDisposable Members

		public void Dispose ()
		{
			if (bdsHelpService != null) {
				Marshal.ReleaseComObject (bdsHelpService);
				bdsHelpService = null;
			}

			GC.SuppressFinalize (this);
		}

		#endregion

		#region IHelpService members

		public int HtmlHelpVersion
		{
			get { return 2; }
		}

		public bool IsAvailable
		{
			get { return bdsHelpService != null; }
		}

		public void AssignKeywordMap (Hashtable keywordTable)
		{
		}

		public void ShowHelpFromF1Keyword (string keyword)
		{
			this.ShowHelpFromKeyword (keyword);
		}

		public void ShowHelpFromKeyword (string keyword)
		{
			// An SEHException from the native help call is rethrown as a DbToolsException with the
			// documentation-not-available message, so callers only have to handle one exception
			// type.
			try {
				bdsHelpService.ShowHelpByKeyword (keyword);
			} catch (SEHException) {
				throw new DbToolsException (ErrorsRes.DocumentationNotAvailable);
			}
		}

		public void ShowHelpFromUrl (string url)
		{
			bdsHelpService.ShowHelpByURL (url);
		}

		public void Unload ()
		{
		}

		#endregion
	}
}
