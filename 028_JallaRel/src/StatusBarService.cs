/*
 * Forwards status bar requests to the shell's IVsStatusbar, fetched once in the constructor. Text
 * can be plain or colored, with colors converted by ToOle; Progress reuses one cookie across
 * calls, and Animation only stores a bitmap without passing it to the shell.
 */
using System;
using System.Drawing;

using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Vs;

internal class StatusBarService : IStatusBarService
{
    private IVsStatusbar fStatus;
    private uint fCookie;
    private Bitmap fAnimation;

    public StatusBarService(DbToolsPackage package)
    {
        if (package == null)
            throw new ArgumentNullException("package");

        fStatus = (IVsStatusbar)package.GetVsService(typeof(SVsStatusbar), typeof(IVsStatusbar));
    }

    #region StatusBarService Members

    public void SetText(string text)
    {
        fStatus.SetText(text);
    }

    public void SetText(string text, Color foreColor, Color backColor)
    {
        fStatus.SetColorText(text, ToOle(foreColor), ToOle(backColor));
    }

    private static uint ToOle(Color clr)
    {
        // Only the low 24 bits are kept, with the lowest and third bytes swapped and alpha
        // dropped: 0xFF112233 gives 0x332211.
        uint uiColor = (uint)clr.ToArgb();
        uint blue = (uiColor & 0xFF0000) >> 16;
        uint green = (uiColor & 0xFF00);
        uint red = (uiColor & 0xFF) << 16;
        return red | green | blue;
    }

    public Bitmap Animation
    {
        get
        {
            return fAnimation;
        }

        set
        {
            fAnimation = value;
        }
    }

    #endregion

    #region Methods

    public void SetLineColumnChar(int line, int column, int character)
    {
        object objLine = line;
        object objColumn = column;
        object objChar = character;
        fStatus.SetLineColChar(ref objLine, ref objColumn, ref objChar);
        fStatus.SetLineColChar(ref objLine, ref objColumn, ref objChar);
    }

    public void Progress(bool inProgress, string label, int complete, int total)
    {
        // fCookie is passed by ref so the value the shell assigns is kept and later calls refer to
        // the same progress bar.
        fStatus.Progress(ref fCookie, (inProgress) ? 1 : 0, label, (uint)complete, (uint)total);
    }

    public void Clear()
    {
        fStatus.Clear();
    }

    #endregion
}
