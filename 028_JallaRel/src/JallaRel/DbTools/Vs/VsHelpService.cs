/*
 * Forwards help requests to the IDE's help service, taken from the package. Every Show method does
 * nothing when no service was found or after Unload, and ignores any error the help system throws.
 */
using Microsoft.VisualStudio.VSHelp;
using IHelp = Microsoft.VisualStudio.VSHelp.Help;
using JallaRel.DbTools;

namespace JallaRel.DbTools.Vs
{
	internal class VsHelpService : IHelpService
	{
		private IHelp m_ideHelp;

		#region Constructor & Destructor

		public VsHelpService(DbToolsPackage package)
		{
			// Null when the shell gives no help service, which IsAvailable then reports.
			this.m_ideHelp = package.GetVsService(typeof(SVsHelp), typeof(IHelp)) as IHelp;
		}

		#endregion

		#region IHelpService Members

		public int HtmlHelpVersion
		{
			get{return -1;}
		}

		public bool IsAvailable
		{
			get{return this.m_ideHelp != null;}
		}

		/// <summary>
		/// The keyword table is ignored; keywords reach the IDE help as given.
		/// </summary>
		public void AssignKeywordMap(System.Collections.Hashtable keywordTable)
		{
		}

		public void ShowHelpFromF1Keyword(string keyword)
		{
			if(this.m_ideHelp == null) return;
			try
			{
				this.m_ideHelp.DisplayTopicFromF1Keyword(keyword);
			}
			catch
			{
			}
		}

		public void ShowHelpFromKeyword(string keyword)
		{
			if(this.m_ideHelp == null) return;
			try
			{
				this.m_ideHelp.DisplayTopicFromKeyword(keyword);
			}
			catch
			{
			}
		}

		public void ShowHelpFromUrl(string url)
		{
			if(this.m_ideHelp == null) return;
			try
			{
				this.m_ideHelp.DisplayTopicFromURL(url);
			}
			catch
			{
			}
		}

		public void Unload()
		{
			this.m_ideHelp = null;
		}

		#endregion
	}
}
