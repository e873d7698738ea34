/*
 * Static helpers for the database tools. They cover timing with the performance counter and
 * conversion of search text with * and ? wildcards into regular-expression and SQL LIKE patterns.
 * Others handle file-mask matching, layout and caption fitting for window controls, column sizes
 * from a schema table, browser launch, control substitution, bit and byte-array helpers, image
 * graying, process and 64-bit checks, string resources, clipboard retries, message wrapping and
 * new-project paths. The only state kept is in static flags: whether the performance counter
 * works, and the lazily computed WOW64 result. FinishTiming expects the counter that StartTiming
 * returned.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.Common;
using IdeAdapter;

namespace JallaRel.DbTools.Utils
{
	public class MiscUtils
	{
		#region Timing
		/// <summary>
		/// Starts true; the first StartTiming whose QueryPerformanceCounter call fails clears it
		/// for good, after which StartTiming and FinishTiming both return 0.
		/// </summary>
		private static bool hasPerformanceCounter = true;

		public static long StartTiming()
		{
			if (hasPerformanceCounter)
			{
				long counter = 0;
				hasPerformanceCounter = UnsafeNativeMethods.QueryPerformanceCounter(ref counter) != 0;
				return counter;
			}
			return 0;
		}

		/// <summary>
		/// Elapsed seconds are counter ticks since startCounter divided by the counter frequency:
		/// 3,000,000 ticks at 10,000,000 per second give 0.3.
		/// </summary>
		public static double FinishTiming(long startCounter)
		{
			if (hasPerformanceCounter)
			{
				long result = 0, freq = 0;
				UnsafeNativeMethods.QueryPerformanceCounter(ref result);
				UnsafeNativeMethods.QueryPerformanceFrequency(ref freq);
				return (double)(result - startCounter) / (double)freq;
			}
			return 0;
		}
		#endregion

		#region Patterns
		/// <summary>
		/// Turns a wildcard mask into a regex: * becomes .*, ? becomes ., and the listed regex
		/// metacharacters get a backslash; wrapPattern anchors it at both ends. Example: ab?c*
		/// gives ^ab.c.*$. Null or empty input gives ^.*$ whatever wrapPattern is.
		/// </summary>
		public static string MakePattern(string inputString, bool wrapPattern)
		{
			string regexpChars = @"$^{[(|)*+?\";
			string pattern = inputString;

			if (pattern == string.Empty || pattern == null)
				return "^.*$";

			StringBuilder re = new StringBuilder(pattern.Length * 2 + 2);

			if (wrapPattern)
				re.Append("^");

			for (int i = 0; i < pattern.Length; i++)
				if (pattern[i] == '*')
					re.Append(".*");
				else if (pattern[i] == '?')
					re.Append(".");
				else if (regexpChars.IndexOf(pattern[i]) > -1)
					re.AppendFormat(@"\{0}", pattern[i]);
				else
					re.Append(pattern[i]);

			if (wrapPattern)
				re.Append("$");

			return re.ToString();
		}

		/// <summary>
		/// One case-insensitive pattern per file mask of a list such as "*.sql;*.txt".
		/// </summary>
		public static Regex[] MakeFileMaskPatterns(string fileMasks)
		{
			// Masks are split at ; or , with empties dropped and each trimmed, so *.sql; *.txt
			// yields two patterns. Null yields none, and IsMatchPattern then always returns false.
			string[] masks = (fileMasks ?? string.Empty).Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
			Regex[] patterns = new Regex[masks.Length];
			for (int i = 0; i < masks.Length; i++)
				patterns[i] = new Regex(MakePattern(masks[i].Trim(), true), RegexOptions.IgnoreCase);
			return patterns;
		}

		/// <summary>Whether the file's name matches one of the patterns.</summary>
		public static bool IsMatchPattern(string fileName, Regex[] patterns)
		{
			// Only the name part is tested, so the directory in fileName never affects the match.
			string name = System.IO.Path.GetFileName(fileName);
			foreach (Regex pattern in patterns)
				if (pattern.IsMatch(name))
					return true;
			return false;
		}

		/// <summary>
		/// Fits a caption into roughly 200 units of width in the control's font: maxSize is the
		/// character count that fits at the caption's average character width. With a backslash it
		/// keeps the first two characters, ..., the characters just before the last backslash and
		/// the whole last part; otherwise it keeps half from each end around .... Example: 100
		/// characters measuring 400 give maxSize 50; with the last backslash at 89, 2 + 3 + 34 + 11
		/// = 50 characters come out.
		/// </summary>
		public static string GetShortCaption(string fullCaption, Control control)
		{
			Font font = control.Font;
			Graphics graphics = Graphics.FromHwnd(control.Handle);
			int maxSize = (int)((((float)200) * fullCaption.Length) / graphics.MeasureString(fullCaption, font).Width);
			if (maxSize < fullCaption.Length)
			{
				StringBuilder retVal = new StringBuilder(maxSize);
				maxSize -= 3;
				int sLength;
				int j = fullCaption.LastIndexOf('\\');
				if (j >= 0)
				{
					sLength = fullCaption.Length - j;
					retVal.Append(fullCaption[0]);
					retVal.Append(fullCaption[1]);
					retVal.Append("...");
					for (int i = j - (maxSize - sLength - 2); i < j; i++)
						retVal.Append(fullCaption[i]);

					retVal.Append(fullCaption.Substring(j));
				}
				else
				{
					sLength = maxSize / 2;
					for (int i = 0; i < sLength; i++)
						retVal.Append(fullCaption[i]);
					retVal.Append("...");
					for (int i = fullCaption.Length - sLength; i < fullCaption.Length; i++)
						retVal.Append(fullCaption[i]);
				}
				return retVal.ToString();
			}
			else
				return fullCaption;
		}

		/// <summary>
		/// True only for a * or ? that is not escaped. A backslash toggles the escape, so a\* is
		/// false and a\\* is true. The escape lasts across other characters until the next wildcard
		/// clears it, so \a* is false too.
		/// </summary>
		public static bool WildCardExist(string text)
		{
			if (text.IndexOf("*") == -1 && text.IndexOf("?") == -1)
				return false;
			bool skip = false;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\\')
				{
					skip = !skip;
					continue;
				}
				if (text[i] == '?' || text[i] == '*')
				{
					if (!skip)
						return true;
					skip = false;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds a LIKE pattern in which %, _ and ' always get a backslash. With wildCards, *
		/// becomes %, ? becomes _, a backslash escapes a following wildcard and a doubled backslash
		/// emits four backslash characters; without wildCards, every backslash emits four. Unless
		/// wholeWord, % is added at both ends. Example: ab*c gives %ab%c%, and 50% gives %50\%%.
		/// </summary>
		public static string GetSqlPattern(string pattern, bool wildCards, bool wholeWord)
		{
			StringBuilder sbPattern = new StringBuilder(pattern.Length * 2);
			bool skip = false;

			if (!wholeWord)
				sbPattern.Append("%");

			for (int i = 0; i < pattern.Length; i++)
			{
				if (pattern[i] == '%' || pattern[i] == '_' || pattern[i] == '\'')
					sbPattern.AppendFormat(@"\{0}", pattern[i]);
				else if (wildCards)
				{
					if (pattern[i] == '\\')
					{
						if (skip)
						{
							sbPattern.Append(@"\\\\");
						}
						skip = !skip;
						continue;
					}
					else if (pattern[i] == '?' || pattern[i] == '*')
					{
						if (skip)
						{
							sbPattern.Append(pattern[i]);
							skip = false;
						}
						else
							sbPattern.Append(pattern[i] == '?' ? "_" : "%");
						continue;
					}
					else sbPattern.Append(pattern[i]);
				}
				else if (pattern[i] == '\\')
					sbPattern.Append(@"\\\\");

				else
					sbPattern.Append(pattern[i]);
			}

			if (!wholeWord)
				sbPattern.Append("%");

			return sbPattern.ToString();
		}

		/// <summary>
		/// Regex counterpart of GetSqlPattern. With wildCards, * and ? become .* and ., a backslash
		/// escapes the next wildcard and a doubled one gives \\; without them, * and ? are escaped
		/// like the other special symbols. wholeWord brackets the text with boundary, start/end or
		/// blank groups; otherwise wrap adds ^.* and .*$. Example: ab* with wildCards and wrap
		/// gives ^.*ab.*.*$.
		/// </summary>
		public static string GetRegexpPattern(string pattern, bool wildCards, bool wholeWord, bool wrap)
		{
			if (pattern == string.Empty || pattern == null)
				return "^.*$";

			StringBuilder sb = new StringBuilder();
			string specSymbols = @"$^{[(|)+.\'";
			if (!wildCards)
				specSymbols += specSymbols + @"?*";

			bool skip = false;

			if (wrap && !wholeWord)
			{
				sb.Append("^");
				sb.Append(".*");
			}

			if (wholeWord)
				sb.Append(@"(\b|^|\s)");

			for (int i = 0; i < pattern.Length; i++)
			{
				if (wildCards)
				{
					if (pattern[i] == '\\')
					{
						if (skip)
						{
							sb.Append(@"\\");
						}
						skip = !skip;
						continue;
					}
					else if (pattern[i] == '*' || pattern[i] == '?')
					{
						if (skip)
						{
							sb.AppendFormat(@"\{0}", pattern[i]);
							skip = false;
						}
						else
							sb.Append(pattern[i] == '*' ? ".*" : ".");
						continue;
					}
				}
				if (specSymbols.IndexOf(pattern[i]) > -1)
					sb.AppendFormat(@"\{0}", pattern[i]);
				else
				{
					// A backslash followed by an ordinary character is rejected, e.g. \a with
					// wildCards on; without wildCards skip is never set.
					if (skip)
						throw new ArgumentException();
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
		#endregion

		#region Misc
		/// <summary>
		/// Compares case-insensitively with the names of all other connections, trying prefix,
		/// prefix1, prefix2 and so on, and rescans from the start after each clash. Example: with
		/// Conn and conn1 taken, the result is Conn2.
		/// </summary>
		public static string MakeUniqueName(IDataConnection connection, string prefix)
		{
			bool contains;
			int appendix = 1;
			string newName = prefix;
			do
			{
				contains = false;
				string lowerName = newName.ToLower();
				foreach (IDataConnection conn in ServiceManager.Connections)
				{
					if (conn != connection &&lowerName == conn.Name.ToLower())
					{
						newName = prefix + appendix.ToString();
						contains = true;
						appendix++;
						break;
					}
				}
			}
			while (contains);

			return newName;
		}

		/// <summary>
		/// This method is used for SQL Window, EDL Window and SQL Log window
		/// it sets the right layout (to use right space from these windows)
		/// </summary>
		/// <param name="owner">owner</param>
		/// <param name="control">control</param>
		public static void SetToolWindowControlLayout(Control owner, Control control)
		{
			// The heights of the top- and bottom-docked children of owner are summed. The control
			// is then placed between them, with a margin of delta on each side.
			int delta = 0;
			int topOffset = 0;
			int bottomOffset = 0;

			// find out what is more higher - control at the top or control
			foreach (Control ctl in owner.Controls)
				if (ctl.Dock == DockStyle.Bottom)
					bottomOffset += ctl.Height;
				else if (ctl.Dock == DockStyle.Top)
					topOffset += ctl.Height;

			bool isMsIde = (string)ServiceManager.Globals[ConfigRes.IdeType] == ConfigRes.IdeTypeVs;
			bool isVsDockingTab = false;

			isVsDockingTab = true;

			if (isMsIde && isVsDockingTab)
			{
				delta = 1;
				if (topOffset == 0)
					topOffset--;
			}

			VisualStyle skin = ServiceManager.Windows.Style;
			if (skin == VisualStyle.Office2003)
			{
				if (topOffset == 0)
					topOffset--;
				delta = 1;
			}
			else if (!isMsIde || isVsDockingTab)
			{
				if (skin == VisualStyle.Default2005)
				{
					// Counts as themed only on OS version 5.1 with a theme other than
					// TmsRes.WindowsClassicTheme; otherwise the top moves down by one.
					bool isThemed = System.Environment.OSVersion.Version.Major == 5 &&
									System.Environment.OSVersion.Version.Minor == 1 &&
									ServiceManager.Windows.CurrentTheme != TmsRes.WindowsClassicTheme;
					if (!isThemed)
						topOffset++;
				}
			}

			// When the docked headers add up to no more than 1, a 25-unit strip is left at the
			// top. Example: IDE type VS, no docked controls, VisualStyle.Office2003: topOffset
			// goes 0, -1, then 24 and delta is 1, so Top is 25, Left 1 and Width owner.Width - 2.
			if (topOffset <= 1)
			    topOffset += 25;

			// set right top
			control.Top = topOffset + delta;
			control.Left = delta;
			control.Width = owner.Width - delta * 2;
			control.Height = owner.Height - control.Top - delta - bottomOffset;
		}

		/// <summary>
		/// Sets ColumnSize extended property for dataTable columns
		/// using information from schemaTable
		/// </summary>
		/// <param name="dataTable">Data table</param>
		/// <param name="schemaTable">Schema table</param>
		public static void SetColumnSizes(DataTable dataTable, DataTable schemaTable)
		{
			int columnSizeColumnOrd = schemaTable.Columns["ColumnSize"].Ordinal;
			int schemaRowIndex = 0;
			int columnNameColumn = schemaTable.Columns["ColumnName"].Ordinal;
			long size;

			// Under AS listener columns are not the same in dataTable and schemaTable
			bool isAsSchemaTable = schemaTable.Rows.Count != dataTable.Columns.Count;

			bool colHasNoSchemaInfo = false;
			foreach (DataColumn column in dataTable.Columns)
			{
				if (schemaRowIndex >= schemaTable.Rows.Count)
					break;
				if (isAsSchemaTable)
				{
					if (string.Compare(column.ColumnName, (string)schemaTable.Rows[schemaRowIndex][columnNameColumn], false) != 0)
					{
						if (!colHasNoSchemaInfo)
							schemaRowIndex++;
						colHasNoSchemaInfo = true;
						continue;
					}
					colHasNoSchemaInfo = false;
				}

                // ColumnSize must be a boxed int. The hex round trip reads it as unsigned 32 bits:
                // 255 stays 255, -1 becomes 4294967295. Add throws if the column already has a
                // size entry.
                size = Convert.ToInt64(((int)schemaTable.Rows[schemaRowIndex++][columnSizeColumnOrd]).ToString("X"), 16);
                column.ExtendedProperties.Add("size", size);
			}
		}

		/// <summary>
		/// Looks up the program registered for .htm files: the default value of HKCR\.htm names a
		/// class (htmlfile when absent), whose shell\open\command holds the command line. Without a
		/// usable entry the built-in default path is kept. If the chosen file does not exist, the
		/// link is opened through the shell instead.
		/// </summary>
		public static void OpenLinkNewWindow(string link)
		{
			//поиск IE в реестре
			string sIEPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"Internet Explorer\" + "iexplore.exe");
			string sWebBrowser = "htmlfile";
			RegistryKey root = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(".htm", false);
			if (root != null)
			{
				try
				{
					sWebBrowser = (string)root.GetValue("", sWebBrowser);
				}
				finally
				{
					root.Close();
				}
			}
			RegistryKey keyVal = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(sWebBrowser + @"\shell\open\command");
			if (keyVal != null)
			{
				try
				{
					string val = (string)keyVal.GetValue("", "");
					if (val != "" && val.Length > 5)
					{
						// The command's last blank-separated part is dropped as the argument and
						// quotes are trimmed: "x.exe" %1 becomes x.exe. Commands of five
						// characters or fewer are ignored.
						int ind = val.LastIndexOf(" ");

						if (ind > 0)
							val = val.Substring(0, ind);

						sIEPath = val.Trim(new char[] { '\"' });
					}
				}
				finally
				{
					keyVal.Close();
				}
			}
			ProcessStartInfo psi;
			if (System.IO.File.Exists(sIEPath))
				psi = new ProcessStartInfo(sIEPath, link);
			else
			{
				psi = new ProcessStartInfo(link);
				psi.UseShellExecute = true;
			}
			Process.Start(psi);
		}

		/// <summary>
		/// Substitutes source control instead of target - position, size, children,
		/// parent styles, etc.
		/// </summary>
		/// <param name="source">Source control that substitutes target.</param>
		/// <param name="target">Target control that is substituted with source.</param>
		/// <param name="useStatusBar">useStatusBar.</param>
		public static void SubstituteControl(object source, ref Control target, bool useStatusBar)
		{
			// target must have a Parent. Its index is read before Remove so that SetChildIndex can
			// put source back at the same position; afterwards the ref target refers to source.
			Control ctl = (Control)source;
			ctl.Anchor = target.Anchor;
			ctl.Dock = target.Dock;
			ctl.Enabled = target.Enabled;
			ctl.Location = target.Location;
			ctl.Name = target.Name;
			ctl.Size = target.Size;
			ctl.TabIndex = target.TabIndex;
			ctl.TabStop = target.TabStop;

			Control.ControlCollection col = target.Parent.Controls;
			int index = col.IndexOf(target);
			col.Remove(target);
			target = (Control)source;
			col.Add(target);
			col.SetChildIndex(target, index);
			if (target is IStatusBarUser)
				((IStatusBarUser)target).UseStatusBar = useStatusBar;
		}

		/// <summary>
		/// Modifies \n\r and \n to NewLine
		/// </summary>
		/// <param name="text">text</param>
		/// <returns>result text</returns>
		public static string RemoveEmptyLines(string text)
		{
			// Splits at \n, dropping a \r just before it and skipping any following \r and \n, so
			// blank lines vanish. Kept lines are joined with Environment.NewLine and trailing
			// white space is trimmed. Example: a\r\n\r\nb\n gives a, NewLine, b. A line of blanks
			// is not empty and is kept.
			string result = "", line;
			int begin = 0;
			int next = 0;
			int length = text.Length;
			while ((next = text.IndexOf('\n', begin)) >= 0)
			{
				int end = next;
				if (next > 0 && text[next - 1] == '\r')
					end--;
				while (++next < length && (text[next] == '\r' || text[next] == '\n'))
					;
				line = text.Substring(begin, end - begin);
				if (line != string.Empty)
					result += line + Environment.NewLine;
				begin = next;
			}
			return (result + text.Substring(begin, length - begin)).TrimEnd(null);
		}

		public static bool GetBit(int mask, int bits)
		{
			// True only when every bit of mask is set in bits: mask 6 with bits 4 is false, with
			// bits 7 true; mask 0 is always true.
			return (bits & (int)mask) == mask;
		}

		public static void SetBit(int mask, ref int bits, bool bit)
		{
			bits = bit ? bits | mask : bits & ~mask;
		}

		public static int Max(params int[] values)
		{
			// values must hold at least one item, since values[0] is read first.
			int res = values[0];
			for (int i = 1; i < values.Length; i++)
				if (values[i] > res)
					res = values[i];
			return res;
		}

		public static bool IsEmpty(string str)
		{
			return str == null || str == string.Empty;
		}

		public static Bitmap GetBitmap(Assembly assembly, string resName)
		{
			// The resource name is prefixed with Images.. A missing resource yields null only when
			// the IDE type is ConfigRes.IdeTypeVs; otherwise the null stream goes on to
			// Image.FromStream.
			System.IO.Stream stream = assembly.GetManifestResourceStream("Images." + resName);
			if (stream == null && (string)ServiceManager.Globals[ConfigRes.IdeType] == ConfigRes.IdeTypeVs)
				return null;
			return (Bitmap)Image.FromStream(stream);
		}

		public static TypeConverter GetConverter(Type sourceType, params Type[] destTypes)
		{
			// Each TypeConverterAttribute name is split at its first comma into type and assembly
			// names, and a converter is created from them. The first one that can convert to any
			// of destTypes is returned. A creation failure is traced and the next attribute tried;
			// the result is null when none fits.
			object[] attrs = sourceType.GetCustomAttributes(typeof(TypeConverterAttribute), true);
			if (attrs != null)
				foreach (TypeConverterAttribute attr in attrs)
				{
					int i = attr.ConverterTypeName.IndexOf(',');
					string typeName = attr.ConverterTypeName.Substring(0, i);
					string assemblyName = attr.ConverterTypeName.Substring(i + 1).Trim();
					try
					{
						TypeConverter converter = (TypeConverter)Activator.CreateInstance(assemblyName, typeName).Unwrap();
						foreach (Type destType in destTypes)
							if (converter.CanConvertTo(destType))
								return converter;
					}
					catch (Exception e)
					{
						Tracer.WriteException(e);
					}
				}
			return null;
		}

		public static void AddSqlToOutput(IDbObject dbObject, string sql, bool useIndention)
		{
			// With dbObject, two log entries are written: the saving-object heading (after a
			// newline when useIndention) and then the trimmed SQL. Without it, one entry holds the
			// trimmed SQL.
			string output = useIndention ? Environment.NewLine : string.Empty;
			if (dbObject != null)
			{
				output += string.Format(StringsRes.DbObjectDocument_SavingObject, dbObject.FullName);
				QueryHelper.OutputTextToSqlLog(SqlType.SchemaObjectEditor, output);
				output = sql.Trim();
			}
			else
			{
				output += sql.Trim();
			}
			QueryHelper.OutputTextToSqlLog(SqlType.SchemaObjectEditor, output);
		}

		public static Bitmap DiscolorImage(Bitmap sourceImage)
		{
			if (sourceImage == null)
				return null;
			// Works on a clone. Fully transparent pixels are left alone; the others become gray
			// with their alpha kept. The three weights sum to 65535, so after >>16 white gives 254
			// and black 0.
			Bitmap image = (Bitmap)sourceImage.Clone();
			for (int i = 0; i < image.Height; i++)
			{
				for (int j = 0; j < image.Width; j++)
				{
					Color pixel = image.GetPixel(j, i);
					if (pixel.A != 0)
					{
						int gray = (19595 * pixel.R + 38469 * pixel.G + 7471 * pixel.B) >> 16;
						image.SetPixel(j, i, Color.FromArgb(pixel.A, gray, gray, gray));
					}
				}
			}
			return image;
		}

		public static int Compare(byte[] a1, byte[] a2)
		{
			// Null equals null and sorts after any array. A shorter array sorts first whatever its
			// bytes; arrays of equal length compare byte by byte. Example: [2] against [1, 9]
			// gives -1.
			if (a1 == a2)
				return 0;
			if (a1 == null)
				return 1;
			if (a2 == null)
				return -1;

			if (a1.Length < a2.Length)
				return -1;
			if (a1.Length > a2.Length)
				return 1;

			for (int i = 0; i < a1.Length; i++)
			{
				if (a1[i] > a2[i])
					return 1;
				if (a1[i] < a2[i])
					return -1;
			}
			return 0;
		}

		public static Process[] GetCurrentProcessInstances()
		{
			// Lists running processes started from this program's executable, including this one
			// when its module can be read. At most 500 process ids are read. Returns null when
			// enumeration fails or nothing matches.
			uint[] processIds = new uint[500];
			int size = Marshal.SizeOf(typeof(uint));
			uint needed;
			if (!UnsafeNativeMethods.EnumProcesses(processIds, 500 * size, out needed))
				return null;

			System.Collections.ArrayList list = new System.Collections.ArrayList();
			// EnumProcesses reports bytes, so needed becomes an id count: 1200 bytes give 300 ids.
			needed = (uint)((long)(ulong)needed / size);
			for (int i = 0; i < (long)(ulong)needed; i++)
			{
				try
				{
					if (processIds[i] > 1)
						list.Add(Process.GetProcessById((int)processIds[i]));
				}
				catch (Win32Exception e)
				{
					// process has exited
					Tracer.WriteException(e);
				}
			}
			string currentExeName = Application.ExecutablePath;
			string processExeName;
			// Walks backwards so RemoveAt does not shift entries still to be visited; processes
			// whose module path cannot be read are dropped too.
			for (int i = list.Count - 1; i >= 0; i--)
			{
				try
				{
					processExeName = ((Process)list[i]).MainModule.FileName;
					if (currentExeName != processExeName)
						list.RemoveAt(i);
				}
				catch (Win32Exception e)
				{
					// access denied (64-bit Vista)
					Tracer.WriteException(e);
					list.RemoveAt(i);
				}
			}

			if (list.Count == 0)
				return null;

			Process[] result = new Process[list.Count];
			list.CopyTo(result);
			return result;
		}
		#endregion	// Misc

		#region 64-bit machine
		/// <summary>
		/// wow64Init is set before the query, so the lookup runs once. When the module handle is
		/// zero or the export is missing, wow64Process stays false.
		/// </summary>
		private static bool wow64Init;
		private static bool wow64Process;

		private delegate int IsWow64ProcessProc(IntPtr hProcess, ref bool isWow64Process);

		/// <summary>
		/// The export is returned as a delegate; a missing export comes back null, which IsWow64
		/// checks.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Ansi, EntryPoint = "GetProcAddress")]
		private static extern IsWow64ProcessProc GetProcAddress(IntPtr hModule, string procName);

		public static bool IsWow64()
		{
			if (!wow64Init)
			{
				wow64Init = true;
				IntPtr kernel32 = UnsafeNativeMethods.GetModuleHandle("kernel32");
				if (kernel32 != IntPtr.Zero)
				{
					// on NT4 and others this procedure may not exist
					IsWow64ProcessProc pr = GetProcAddress(kernel32, "IsWow64Process");
					if (pr != null)
						pr(UnsafeNativeMethods.GetCurrentProcess(), ref wow64Process);
				}
			}
			return wow64Process;
		}

		public static bool IsUnderWin64()
		{
			// True for a 64-bit process (8-byte pointers) or for a 32-bit one running under WOW64.
			return IntPtr.Size == 8 || IsWow64();
		}
		#endregion	// 64-bit machine

		/// <summary>
		/// The text of a string resource of the assembly (by name): the first of its resource sets
		/// that has resourceName; resourceName itself when none has.
		/// </summary>
		public static string GetStringResource(string assemblyName, string resourceName)
		{
			try
			{
				Assembly assembly = Assembly.Load(assemblyName);
				foreach (string name in assembly.GetManifestResourceNames())
					if (name.EndsWith(".resources"))
					{
						// The resource set's base name is the manifest name minus .resources; a
						// load or lookup failure is traced and resourceName returned.
						string text = new System.Resources.ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly).GetString(resourceName);
						if (text != null)
							return text;
					}
			}
			catch (Exception exception)
			{
				Tracer.WriteException(exception);
			}
			return resourceName;
		}

		/// <summary>
		/// A string value of the registry key (defaultValue when absent); a value "@assembly,resource"
		/// names a string resource of an assembly.
		/// </summary>
		public static string GetStringResource(RegistryKey key, string valueName, string defaultValue)
		{
			string value = key == null ? null : key.GetValue(valueName) as string;
			if (string.IsNullOrEmpty(value))
				return defaultValue;
			int comma = value.IndexOf(',');
			// comma > 1 needs at least one character of assembly name: @Lib,Caption loads Caption
			// from Lib, while @,x is returned as it stands.
			if (value.StartsWith("@") && comma > 1)
				return GetStringResource(value.Substring(1, comma - 1), value.Substring(comma + 1));
			return value;
		}

		/// <summary>The data on the clipboard (null when the clipboard stays busy).</summary>
		public static IDataObject GetDataFromClipboard()
		{
			for (int i = 0; ; i++)
				try
				{
					return Clipboard.GetDataObject();
				}
				catch (ExternalException)
				{
					// Ten tries 50 ms apart, so up to nine sleeps (about 450 ms) before giving up.
					if (i == 9)
						return null;
					System.Threading.Thread.Sleep(50);
				}
		}

		/// <summary>Puts data on the clipboard, trying again while another program holds it; copy keeps it after the program ends.</summary>
		public static void SetDataToClipboard(object data, bool copy)
		{
			for (int i = 0; ; i++)
				try
				{
					Clipboard.SetDataObject(data, copy);
					return;
				}
				catch (ExternalException)
				{
					// On the tenth failure the ExternalException goes to the caller.
					if (i == 9)
						throw;
					System.Threading.Thread.Sleep(50);
				}
		}

		/// <summary>The message with its lines longer than charsPerLine broken at spaces.</summary>
		public static string RebuildMessage(string message, int charsPerLine)
		{
			StringBuilder result = new StringBuilder();
			foreach (string line in message.Replace("\r\n", "\n").Split('\n'))
			{
				string rest = line;
				while (rest.Length > charsPerLine)
				{
					// Breaks at the last blank at or before charsPerLine, or hard at charsPerLine
					// when there is none or it is at the start. Example: aaa bbb ccc with 5 gives
					// aaa, bbb and ccc on three lines.
					int cut = rest.LastIndexOf(' ', charsPerLine);
					if (cut <= 0)
						cut = charsPerLine;
					result.Append(rest.Substring(0, cut).TrimEnd()).Append(Environment.NewLine);
					rest = rest.Substring(cut).TrimStart();
				}
				result.Append(rest).Append(Environment.NewLine);
			}
			return result.ToString().TrimEnd('\r', '\n');
		}

		/// <summary>Opens the help topic of the F1 keyword, if the help system is there.</summary>
		public static void ShowHelpFromF1Keyword(string keyword)
		{
			IHelpService help = ServiceManager.Help;
			if (help != null && help.IsAvailable)
				help.ShowHelpFromF1Keyword(keyword);
		}

		/// <summary>
		/// The path of a new project in folder: name with the first free number (NewProject1,
		/// NewProject2 ...), in a folder of the same name when createSubdirectory.
		/// </summary>
		public static string GenerateProjectPath(string name, string extension, string folder, bool createSubdirectory)
		{
			for (int i = 1; ; i++)
			{
				string projectName = name + i;
				string directory = createSubdirectory ? System.IO.Path.Combine(folder, projectName) : folder;
				string path = System.IO.Path.Combine(directory, projectName + extension);
				// A path is free when the file is absent and, with createSubdirectory, its folder
				// is absent too; the loop ends only at a free one. Example: NewProject and .prj
				// with a subdirectory give folder\NewProject1\NewProject1.prj first.
				if (!System.IO.File.Exists(path) && !(createSubdirectory && System.IO.Directory.Exists(directory)))
					return path;
			}
		}
	}
}
