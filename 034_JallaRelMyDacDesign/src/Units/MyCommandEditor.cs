/*
 * Handles a MySQL error raised while a SQL editor form works with its component. For codes 1064,
 * 1146, 1054 and 1360 it brings the SQL frame forward and focuses its text control. For 1064 it
 * also takes the last quoted fragment from the error message and finds it on the reported line of
 * the component's query SQL. It then turns that line and column into one character offset and
 * selects the fragment in the editor.
 */
using System;
using System.Windows.Forms;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Delphi.Classes;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.MyDac;
using JallaRel.MyDac.Design;
using JallaRel.MyDac.Design.Native;
using JallaRel.MyDac.Units;

using Borland.Vcl.Units;
using Borland.Delphi.Units;
using TStatementType = JallaRel.Dac.Design.TStatementType;

namespace JallaRel.MyDac.Design.Units
{
    public sealed class MyCommandEditor 
    {
        public static void DoError(TDASQLEditorForm Sender, EMyError E)
        {
            int n;
            int m;
            int i;
            bool FMySyntaxError;
            string ErrPattern;
            string ErrPos;
            TStrings SL;
            int iIndex;
            bool result;
            #region Body
            FMySyntaxError = false;
            result = false;
            // Any other error code leaves the form untouched.
            switch (E.ErrorCode)
            {
                case 1064 :
                    FMySyntaxError = true;
                    break;
				case 1146 :
				    result = true;
				    break;
                case 1054 :
				    result = true;
				    break;
				case 1360 :
				    result = true;
				    break;
            }
            if (result | FMySyntaxError)
            {
                ((TCRTabEditorForm)Sender).ActivateFrame(Sender.SQLFrame);
                // Focus goes to the DBTools editor frame when one wraps meSQL, and otherwise to
                // meSQL itself.
                if (DBToolsClient.DBTools.HasDACSqlEditorFrame(Sender.SQLFrame.meSQL))
                    ((TForm)Sender).ActiveControl = DBToolsClient.DBTools.GetDACSqlEditorFrame(Sender.SQLFrame.meSQL);
                else
                    ((TForm)Sender).ActiveControl = Sender.SQLFrame.meSQL;
            }
            if (FMySyntaxError)
            {
                // An exception while reading the message or selecting text ends the handling with
                // nothing further changed.
                try
                {
                    ErrPattern = E.Message;
                    // A null or empty message gives n = 0, so nothing is selected.
                    n = System.Math.Max(ErrPattern?.Length ?? 0, 0);
                    if (1 <= n)
                    {
                        m = n;
                        while (true)
                        {
                            // Scans backwards from the end of the message for the last digit; m is
                            // 1-based, hence index m-1. If no digit exists, the check below
                            // returns.
                            if ( string.CompareOrdinal(ErrPattern, m - 1, "0", 0, 1) >= 0 && string.CompareOrdinal(ErrPattern, m - 1, "9", 0, 1) <= 0)
                            {
                                m = m - 1;
                                // Skips the rest of that digit run, then walks back to the nearest
                                // quote, which closes the fragment.
                                for (; m >= 1 && string.CompareOrdinal(ErrPattern, m - 1, "0", 0, 1) >= 0 && string.CompareOrdinal(ErrPattern, m - 1, "9", 0, 1) <= 0; m--)
									;
                                for (; m >= 1 && string.CompareOrdinal(ErrPattern, m - 1, "'", 0, 1) != 0; m--)
									;
                                if (m > 1)
                                {
                                    m = m - 1;
                                    i = m;
                                    for (; m >= 1 && string.CompareOrdinal(ErrPattern, m - 1, "'", 0, 1) != 0; m--)
                                    	;
                                    ErrPos = Borland.Delphi.Units.System.Copy(ErrPattern, m + 1, i - m);
                                    i = Borland.Delphi.Units.System.Pos("\r", ErrPos);
                                    // Cuts the fragment at its first carriage return, but only
                                    // when that return lies past position 3.
                                    if (i > 3)
                                        ErrPos = Borland.Delphi.Units.System.Copy(ErrPos, 1, i - 1);
                                    SL = ((TDAEditorForm)Sender).DADesignUtilsClass.GetSQL(((TCREditorForm)Sender).LocalComponent, TStatementType.stQuery);
                                    i = 0;
                                    // Sums length plus 2 for CRLF over each line before the
                                    // 1-based reported line. Example: LineNumber 3 with lines
                                    // "SELECT *" and "FROM t" gives 10 + 8 = 18.
                                    n = (E.LineNumber - 1) - 1;
                                    int LineCount = n;
                                    m = 0;
                                    if (LineCount >= 0)
                                    {
                                        LineCount++;
                                        do {
                                            i = i + ((SL.get_Strings(m)?.Length ?? 0) + 2);
                                            m = m + 1;
                                        } while (m != LineCount);
                                    }
                                    // Case-insensitive, 1-based search for the fragment within the
                                    // reported line.
                                    iIndex = Borland.Delphi.Units.System.Pos(Borland.Vcl.Units.SysUtils.LowerCase(ErrPos), Borland.Vcl.Units.SysUtils.LowerCase(SL.get_Strings(E.LineNumber - 1)));
                                    
                                    if (iIndex > 0)
                                    {
                                        // Converts to a 0-based offset: with i = 18 and iIndex = 1
                                        // the selection starts at 18.
                                        i = (i + iIndex) - 1;
										CREditor.SetSelStart(Sender.SQLFrame.meSQL, i);
                                        CREditor.SetSelLength(Sender.SQLFrame.meSQL, ErrPos?.Length ?? 0);
                                    }
                                    else
                                    {
										// When the fragment is not found on the line, the whole
										// reported line is selected instead.
										CREditor.SetSelStart(Sender.SQLFrame.meSQL, i);
										CREditor.SetSelLength(Sender.SQLFrame.meSQL, SL.get_Strings(E.LineNumber - 1)?.Length ?? 0);
                                    }
                                }
                                // The loop ends after the first digit is found, whether or not a
                                // quoted fragment was extracted.
                                break;
                            }
                            m = m - 1;
                            if (m < 1)
                                return;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            #endregion
        }
    }
}
