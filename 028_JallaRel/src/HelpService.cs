/*
 * Forwards help requests to the Visual Studio help service, which is fetched from the package when
 * the object is built. Each display call does nothing when that service is missing or after
 * Unload. Any exception it throws is swallowed, so callers never see a help failure.
 */
using JallaRel.DbTools;
using Microsoft.VisualStudio.Help.Interop;
using Microsoft.VisualStudio.Shell;
using System.Collections;

internal class HelpService : IHelpService
{
    private IHelp help = null;

    public HelpService(JallaRel.DbTools.Vs.DbToolsPackage package)
    {
        this.help = package.GetVsService(typeof(Microsoft.VisualStudio.VSHelp.SVsHelp), typeof(IHelp)) as IHelp;
    }

    /// <summary>
    /// The keyword table is ignored.
    /// </summary>
    public void AssignKeywordMap(Hashtable keywordTable)
    {
    }

    public void ShowHelpFromF1Keyword(string keyword)
    {
        if (this.help != null)
        {
            try
            {
                this.help.DisplayTopicFromF1Keyword(keyword);
            }
            catch
            {
            }
        }
    }

    public void ShowHelpFromKeyword(string keyword)
    {
        if (this.help != null)
        {
            try
            {
                this.help.DisplayTopicFromKeyword(keyword);
            }
            catch
            {
            }
        }
    }

    public void ShowHelpFromUrl(string url)
    {
        if (this.help != null)
        {
            try
            {
                this.help.DisplayTopicFromURL(url);
            }
            catch
            {
            }
        }
    }

    public void Unload()
    {
        this.help = null;
    }

    public int HtmlHelpVersion
    {
        get
        {
            // Always -1, whatever help service is present.
            return -1;
        }
    }

    public bool IsAvailable
    {
        get
        {
            // False when the service was not obtained or after Unload has cleared it.
            return (this.help != null);
        }
    }
}
