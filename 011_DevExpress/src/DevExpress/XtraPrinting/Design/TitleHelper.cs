/*
 * Builds the display titles used by the items editor's checklist and list, with '&' mnemonic
 * markers stripped from captions.
 */
using System;
using DevExpress.XtraBars;

namespace DevExpress.XtraPrinting.Design {
  public class TitleHelper {
    /// <summary>
    /// Prefixes are added one after another; a main menu named "Main" gives "Menu - Main", and a
    /// bar that is neither menu nor status bar gives "ToolBar - ".
    /// </summary>
    public static string GetBarTitle(Bar bar) {
      string barType = string.Empty;
      
      if(bar.IsMainMenu)
        barType += "Menu - ";
      if(bar.IsStatusBar)
        barType += "StatusBar - ";
      if(!(bar.IsMainMenu || bar.IsStatusBar))
        barType += "ToolBar - ";

      return barType + bar.BarName;
    } 

    public static string GetBarItemTitle(BarItem item) {
      return "BarSubItem - " + RemoveAmpersand(item.Caption);
    }

    /// <summary>
    /// Removes every '&amp;', so "&amp;&amp;Print" becomes "Print".
    /// </summary>
    public static string RemoveAmpersand(string source) {
      return source.Replace("&", "");
    }
  }
}
