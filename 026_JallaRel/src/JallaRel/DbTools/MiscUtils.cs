/*
 * Static helpers shared across the tool. They time work with the Windows performance counter and
 * turn user search text containing * and ? into regular-expression or SQL LIKE patterns. They also
 * shorten captions to fit a control, pick unique connection names, lay out and swap WinForms
 * controls, and find the program registered for .htm files to open links. StartTiming and
 * FinishTiming work as a pair: FinishTiming subtracts the value StartTiming returned from a fresh
 * reading. The static counterExists flag is the only state the methods share. Every other method
 * works only on its parameters or on ServiceManager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JallaRel.DbTools;
using System.Windows.Forms;
using System.Data;
using System.Data.Common;
using System.Drawing;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Xml.XPath;
using JallaRel.Common;
using JallaRel.XEditors;
using JallaRel.DbTools.Export;

namespace JallaRel.DbTools
{
    internal class MiscUtils
    {
        /// <summary>
        /// Cleared the first time QueryPerformanceCounter returns zero; after that StartTiming
        /// returns 0 without calling it and FinishTiming returns 0.0.
        /// </summary>
        private static bool counterExists = true;

        public static long StartTiming()
        {
            long startCounter = 0;
            if (counterExists)
            {
                counterExists = UnsafeNativeMethods.QueryPerformanceCounter(ref startCounter) != 0;
            }
            return startCounter;
        }

        public static double FinishTiming(long startCounter)
        {
            if (!counterExists)
                return 0.0;
            long counter = 0, frequency = 0;
            UnsafeNativeMethods.QueryPerformanceCounter(ref counter);
            UnsafeNativeMethods.QueryPerformanceFrequency(ref frequency);
            // Elapsed seconds are the tick difference divided by ticks per second; e.g. 3,000,000
            // ticks at a frequency of 10,000,000 give 0.3.
            return (double)(counter - startCounter) / frequency;
        }

        /// <summary>
        /// Converts a wildcard string to a regex: * becomes .*, ? becomes ., and characters listed
        /// in specialSymbols get a backslash; '.' and ']' are not listed and pass through as they
        /// are. With wrapPattern, "a*b" gives "^a.*b$".
        /// </summary>
        public static string MakePattern(string inputString, bool wrapPattern)
        {
            string specialSymbols = @"$^{[(|)*+?\";
            string text = inputString;
            if (text == "" || text == null)
            {
                // Null or empty input matches everything, whatever wrapPattern says.
                return "^.*$";
            }
            StringBuilder sb = new StringBuilder(text.Length * 2 + 2);
            if (wrapPattern)
            {
                sb.Append("^");
            }
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '*')
                {
                    sb.Append(".*");
                }
                else if (text[i] == '?')
                {
                    sb.Append(".");
                }
                else if (specialSymbols.IndexOf(text[i]) > -1)
                {
                    sb.AppendFormat(@"\{0}", text[i]);
                }
                else
                {
                    sb.Append(text[i]);
                }
            }
            if (wrapPattern)
            {
                sb.Append("$");
            }
            return sb.ToString();

        }

        public static string GetShortCaption(string fullCaption, Control control)
        {
            Font f = control.Font;
            Graphics g = Graphics.FromHwnd(control.Handle);

            // Estimates how many characters fit in 200 pixels by scaling the length by 200 over
            // the measured width; e.g. 100 characters measuring 400 pixels give 50.
            int width = (int)((int)200 * fullCaption.Length / g.MeasureString(fullCaption, f).Width);
            if (width < fullCaption.Length)
            {
                StringBuilder sb = new StringBuilder(width);
                // Keeps room for the three-character "...".
                width = width - 3;
                // With a backslash the caption is handled as a path: its first two characters,
                // "...", as many characters before the last backslash as fit, then the last
                // backslash and the name after it.
                int pos = fullCaption.LastIndexOf('\\');
                if (pos >= 0)
                {
                    //left half
                    sb.Append(fullCaption[0]);
                    sb.Append(fullCaption[1]);
                    sb.Append("...");
                    // Example: width 50 becomes 47; with length 80 and the last backslash at 60,
                    // count = 47 - 20 - 2 = 25, giving 2 + 3 + 25 + 20 = 50 characters.
                    int count = width - (fullCaption.Length - pos) - 2;
                    for (int i = pos - count; i < pos; i++)
                        sb.Append(fullCaption[i]);
                    sb.Append(fullCaption.Substring(pos));
                }
                else
                {
                    // Without a backslash, width/2 characters are kept from each end around "...";
                    // e.g. width 47 keeps 23 and 23.
                    int count = width / 2;
                    for (int i = 0; i < count; i++)
                        sb.Append(fullCaption[i]);
                    sb.Append("...");
                    for (int i = fullCaption.Length - count; i < fullCaption.Length; i++)
                        sb.Append(fullCaption[i]);
                }
                return sb.ToString();
            }
            return fullCaption;
        }

        /// <summary>
        /// Reports whether text holds a * or ? that is not escaped. Each backslash toggles the
        /// escape flag, so "\*" is literal while "\\*" counts as a wildcard.
        /// </summary>
        public static bool WildCardExist(string text)
        {
            // Quick exit when neither wildcard character appears at all.
            if ((text.IndexOf("*") == -1) && (text.IndexOf("?") == -1))
                return false;

            bool previous = false;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\')
                {
                    previous = !previous;
                }
                else if (text[i] == '?' || text[i] == '*')
                {
                    if (!previous)
                        return true;
                    else
                        previous = false;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a LIKE pattern. %, _ and ' get a backslash prefix. Without wholeWord the result
        /// is wrapped in % so it matches anywhere in the value. With wildCards, an unescaped ?
        /// becomes _ and an unescaped * becomes %.
        /// </summary>
        public static string GetSqlPattern(string pattern, bool wildCards, bool wholeWord)
        {
            StringBuilder sb = new StringBuilder(pattern.Length * 2);
            bool previous = false;
            if (!wholeWord)
                sb.Append("%");            
            for (int i = 0; i < pattern.Length; i++)
            {
                if (pattern[i] == '%' || pattern[i] == '_' || pattern[i] == '\'')
                {
                    sb.AppendFormat(@"\{0}", pattern[i]);
                    continue;
                }

                if (wildCards)
                {
                    if (pattern[i] == '\\')
                    {
                        // With wildCards a lone backslash only sets the escape flag and emits
                        // nothing; the second of a pair emits four backslash characters.
                        if (previous)
                            sb.Append(@"\\\\");
                        previous = !previous;
                        continue;
                    }
                    else if (pattern[i] == '?' || pattern[i] == '*')
                    {
                        if (previous)
                        {
                            // An escaped wildcard is written as the literal character, e.g. "\*"
                            // gives "*".
                            sb.Append(pattern[i]);
                            previous = false;
                        }
                        else
                            sb.Append((pattern[i] == '?' ? "_" : "%"));
                        continue;
                    }
                }
                else if (pattern[i] == '\\')
                {
                    // Without wildCards every backslash is written as four backslash characters.
                    sb.Append(@"\\\\");
                    continue;
                }

                sb.Append(pattern[i]);
            }
            if (!wholeWord)
                sb.Append("%");
            return sb.ToString();
        }

        /// <summary>
        /// Makes regular expression pattern: 
        /// a backslash escapes wildcards;
        /// wrap is used only when wholeWord = false
        /// </summary>
        public static string GetRegexpPattern(string pattern, bool wildCards, bool wholeWord, bool wrap)
        {
            if (pattern == "" || pattern == null)
            {
                return "^.*$";
            }
            StringBuilder sb = new StringBuilder();
            // The apostrophe is escaped as well; without wildCards, ? and * join the list so they
            // stay literal.
            string specialSymbols = @"$^{[(|)+.\'";
            if (!wildCards)
                specialSymbols += @"?*";
            bool previous = false;
            // Wrap without wholeWord yields "^.*" + pattern + ".*$", so a string matches when the
            // pattern occurs anywhere in it.
            if (wrap && !wholeWord)
            {
                sb.Append("^");
                sb.Append(".*");
            }
            // wholeWord brackets the pattern with a word boundary, string edge or whitespace on
            // both sides.
            if (wholeWord)
                sb.Append(@"(\b|^|\s)");
            for (int i = 0; i < pattern.Length; i++)
            {
                if (wildCards)
                {
                    if (pattern[i] == '\\')
                    {
                        if (previous)
                            sb.Append(@"\\");
                        previous = !previous;
                        continue;
                    }
                    else if (pattern[i] == '*' || pattern[i] == '?')
                    {
                        if (previous)
                        {
                            sb.AppendFormat(@"\{0}", pattern[i]);
                            previous = false;
                        }
                        else
                            sb.Append((pattern[i] == '*' ? ".*" : "."));
                        continue;
                    }
                }
                if (specialSymbols.IndexOf(pattern[i]) > -1)
                {
                    sb.AppendFormat(@"\{0}", pattern[i]);
                }
                else
                {
                    // A backslash followed by a character that is neither a wildcard, a backslash
                    // nor in specialSymbols throws; e.g. "\a" with wildCards.
                    if (previous) throw new ArgumentException();
                    sb.Append(pattern[i]);
                }
            }
            if (wholeWord)
                sb.Append(@"(\b|$|\s)");
            if (wrap && !wholeWord)
            {
                sb.Append(".*");
                sb.Append("$");
            }
            return sb.ToString();
        }


        /// <summary>
        /// Returns prefix if no other connection has that name, ignoring case; otherwise it tries
        /// prefix1, prefix2 and so on, rescanning after each clash. E.g. with "Db" and "Db1" taken
        /// it returns "Db2".
        /// </summary>
        public static string MakeUniqueName(IDataConnection connection, string prefix)
        {
            bool isExist;
            int i = 1;
            string name = prefix;
            do
            {
                isExist = false;
                string n = name.ToLower();
                foreach (IDataConnection conn in ServiceManager.Connections)
                {
                    // Skipping the connection being named means its own current name is not
                    // counted as a clash.
                    if ((object)conn != (object)connection && n == conn.Name.ToLower())
                    {
                        name = prefix + i;
                        isExist = true;
                        i++;
                        break;
                    }
                }
            } while (isExist);
            return name;
        }

        /// <summary>
        /// Sizes control to fill owner between the heights of its top-docked and bottom-docked
        /// children, with offsets depending on the visual style.
        /// </summary>
        public static void SetToolWindowControlLayout(Control owner, Control control)
        {
            int deltaHorz = 0;
            int up = 0, down = 0;

            Control.ControlCollection controls = owner.Controls;
            foreach (Control item in controls)
            {
                if (item.Dock == DockStyle.Bottom)
                {
                    down += item.Height;
                }
                else if (item.Dock == DockStyle.Top)
                {
                    up += item.Height;
                }
            }
            VisualStyle style = ServiceManager.Windows.Style;
            if (style == VisualStyle.Native)
            {
                // With the native style and nothing docked at the top, up becomes -1, then 24
                // after the check below, so Top ends at 25 with a one-pixel border.
                if (up == 0)
                    up--;
                deltaHorz = 1;
            }
            else if (style == VisualStyle.XP)
            {
                // Holds only on OS version 5.1 with a non-empty current theme name; otherwise the
                // top edge moves down one pixel.
                bool isSilver = System.Environment.OSVersion.Version.Major == 5 &&
                    System.Environment.OSVersion.Version.Minor == 1 &&
                    ServiceManager.Windows.CurrentTheme != string.Empty;
                if (!isSilver)
                    up++;
            }

            // When the top-docked height is at most one pixel, 25 pixels are reserved above the
            // control.
            if (up <= 1)
                up += 25;         
              
            control.Top = up + deltaHorz;           
            control.Left = deltaHorz;
            control.Width = owner.Width - deltaHorz * 2;
            // Height is what remains below Top after the bottom-docked children and the border.
            control.Height = owner.Height - control.Top - deltaHorz - down;
        }

        /// <summary>
        /// Walks dataTable columns alongside schemaTable rows by name and stores each matched
        /// ColumnSize under "size" in the column's ExtendedProperties. On a run of names that do
        /// not match, the schema index advances only once, for the first column of the run.
        /// </summary>
        public static void SetColumnSizes(System.Data.DataTable dataTable, System.Data.DataTable schemaTable)
        {
            int column = schemaTable.Columns[SchemaTableColumn.ColumnSize].Ordinal;
            int index = 0;
            int name = schemaTable.Columns[SchemaTableColumn.ColumnName].Ordinal;
            long value;
            bool doNext = false;
            foreach (System.Data.DataColumn dc in dataTable.Columns)
            {
                if (index < schemaTable.Rows.Count)
                {
                    if (string.Compare(dc.ColumnName, (string)schemaTable.Rows[index][name]) != 0)
                    {
                        if (!doNext)
                            index++;
                        doNext = true;
                        continue;
                    }
                    doNext = false;
                    // The int is formatted as hex and parsed back as a 64-bit value, so a negative
                    // size becomes its unsigned 32-bit value; e.g. -1 gives "FFFFFFFF", which is
                    // 4294967295.
                    value = Convert.ToInt64(((int)schemaTable.Rows[index++][column]).ToString("X"), 16);
                    dc.ExtendedProperties.Add("size", value);
                }
            }
        }

        /// <summary>
        /// Starts with iexplore.exe under Program Files. It then reads the .htm class from
        /// HKEY_CLASSES_ROOT, defaulting to "htmlfile", and takes the executable from that class's
        /// shell\open\command.
        /// </summary>
        public static void OpenLinkNewWindow(string link)
        {
            //Find ie path
            string iePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Internet Explorer\iexplore.exe");
            string name = "htmlfile";
            RegistryKey reg = Registry.ClassesRoot.OpenSubKey(".htm");
            if (reg != null)
            {
                try
                {
                    name = (string)reg.GetValue("", name);
                }
                finally
                {
                    reg.Close();
                }
            }
            reg = Registry.ClassesRoot.OpenSubKey(name + @"\shell\open\command");
            if (reg != null)
            {
                try
                {
                    string value = (string)reg.GetValue("", "");
                    if (value != "" && value.Length > 5)
                    {
                        // Drops everything after the last space, usually the argument placeholder,
                        // then trims quotes; e.g. "\"C:\app.exe\" %1" gives C:\app.exe.
                        int index = value.LastIndexOf(" ");
                        if (index > 0)
                            value = value.Substring(0, index);
                        iePath = value.Trim('"');
                    }
                }
                finally
                {
                    reg.Close();
                }
            }
            ProcessStartInfo psi;
            // If that file does not exist, the link is passed to the shell, which opens it with
            // its associated program.
            if (File.Exists(iePath))
            {
                psi = new ProcessStartInfo(iePath, link);
            }
            else
            {
                psi = new ProcessStartInfo(link);
                psi.UseShellExecute = true;
            }
            Process.Start(psi);
        }

        /// <summary>
        /// source must be a Control and target must have a parent. Copies layout, naming and tab
        /// settings from target, puts source in target's place among the parent's children, and
        /// redirects the caller's reference to it.
        /// </summary>
        public static void SubstituteControl(object source, ref Control target)
        {
            Control control = (Control)source;
            control.Anchor = target.Anchor;
            control.Dock = target.Dock;
            control.Enabled = target.Enabled;
            control.Location = target.Location;
            control.Name = target.Name;
            control.Size = target.Size;
            control.TabIndex = target.TabIndex;
            control.TabStop = target.TabStop;

            Control.ControlCollection controls = target.Parent.Controls;
            int index = controls.IndexOf(target);
            controls.Remove(target);
            target = control;
            controls.Add(target);
            // Add appends at the end, so the old child index is restored; in WinForms this order
            // also decides docking layout.
            controls.SetChildIndex(target, index);
            if (target is IStatusBarUser)
                ((IStatusBarUser)target).UseStatusBar = false;
        }

        /// <summary>
        /// Splits on '\n', drops empty lines, joins the rest with Environment.NewLine and trims
        /// trailing whitespace; e.g. "a\r\n\r\nb" gives "a" + NewLine + "b".
        /// </summary>
        public static string RemoveEmptyLines(string text)
        {
            string res = "";
            int start = 0;
            int length = text.Length;
            while (true)
            {
                int index = text.IndexOf('\n', start);
                if (index < 0)
                    break;
                int lineEnd = index;
                if (index > 0 && text[index - 1] == '\r')
                    lineEnd--;
                // Skips every following '\r' and '\n', so a run of blank lines is consumed in one
                // pass.
                while (++index < length && (text[index] == '\r' || text[index] == '\n'))
                    ;
                string str = text.Substring(start, lineEnd - start);
                if (str != string.Empty)
                    res += str + Environment.NewLine;
                start = index;
            }
            return (res + text.Substring(start, length - start)).TrimEnd(null);
        }

        /// <summary>
        /// True only when every bit of mask is set in bits; a zero mask always gives true.
        /// </summary>
        public static bool GetBit(int mask, int bits)
        {
            return ((bits & mask) == mask);
        }

        public static void SetBit(int mask, ref int bits, bool bit)
        {
            // Sets all mask bits when bit is true and clears them otherwise.
            bits = bit ? bits | mask : bits & ~mask;
        }

        public static int Max(params int[] values)
        {
            // At least one value is required; an empty array throws IndexOutOfRangeException here.
            int res = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] > res)
                    res = values[i];
            }
            return res;
        }

        public static bool IsEmpty(string str)
        {
            return (str == null || str == string.Empty);
        }
    }
}
