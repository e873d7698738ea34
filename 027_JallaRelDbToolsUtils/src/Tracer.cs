/*
 * Writes indented diagnostic output through System.Diagnostics.Trace, gated by the TraceSwitch
 * named General. Enter and Begin push the name and the current indent level onto a shared static
 * stack and return that entry's index. Leave and End restore the indent recorded at that index and
 * pop the entry along with everything above it. Calls to methods marked Conditional("TRACE") are
 * dropped from code compiled without TRACE.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Globalization;

namespace JallaRel.DbTools.Utils 
{
	public class Tracer 
	{
		private const string ACTION_OUT_OF_ORDER="Trace action out of order";
		
		private static TraceSwitch _switch;
		
		private static ArrayList _stack=new ArrayList();
		
		private static bool _closed=false;
		
		static Tracer()
		{
		    try
		    {
                _switch=new TraceSwitch("General","Entire application switch");
                // At level Off all listeners are cleared, so nothing is written; otherwise output
                // is flushed after every write.
                if (_switch.Level==TraceLevel.Off)
                    Trace.Listeners.Clear();
                else
                    Trace.AutoFlush=true;
            }
            catch
            {
                /* suppress excepions */
            }
        }
		
		/// <summary>
		/// Calls to this empty method are compiled only when TEST is defined.
		/// </summary>
		[Conditional("TEST")]
		public static void CheckPoint(string category, string operation, string result)
		{
			
		}
		public static int Enter(string methodName)
		{
			// -1 is returned when info tracing is off, and Leave and End ignore negative marks.
			int mark=-1;
			if (_switch.TraceInfo) {
				DictionaryEntry entry=new DictionaryEntry(methodName,Trace.IndentLevel);
				// ArrayList.Add returns the new entry's index, which becomes the mark for
				// Leave(int).
				mark=_stack.Add(entry);
				Trace.WriteLine("Enter "+methodName);
				Trace.Indent();
			}
			return mark;
		}
		
		[Conditional("TRACE")]
		public static void Leave(string methodName)
		{
			if (_switch.TraceInfo) {
				// Matches the most recently pushed entry with this name, so nested calls with the
				// same name unwind innermost first.
				int mark=FindAction(methodName);
				Leave(mark);
			}
		}
		[Conditional("TRACE")]
		public static void Leave(int mark)
		{
			if (_switch.TraceInfo && mark>=0) {
				DictionaryEntry entry=(DictionaryEntry)_stack[mark];
				Trace.IndentLevel=(int)entry.Value;
				Trace.WriteLine("Leave "+entry.Key);
				// Removes this entry and any still open above it; for example, with marks 0, 1 and
				// 2 open, Leave(1) leaves only 0.
				_stack.RemoveRange(mark,_stack.Count-mark);
			}
		}
		public static int Begin(string actionName)
		{
			int mark=-1;
			if (_switch.TraceInfo) {
				DictionaryEntry entry=new DictionaryEntry(actionName,Trace.IndentLevel);
				mark=_stack.Add(entry);
				Trace.WriteLine(actionName);
				Trace.Indent();
			}
			return mark;
		}
		
		[Conditional("TRACE")]
		public static void End(string actionName)
		{
			if (_switch.TraceInfo && _switch.TraceInfo) {
				int mark=FindAction(actionName);
				Leave(mark);
			}
		}
		
		[Conditional("TRACE")]
		public static void End(int mark)
		{
			if (_switch.TraceInfo && mark>=0) {
				DictionaryEntry entry=(DictionaryEntry)_stack[mark];
				Trace.IndentLevel=(int)entry.Value;
				// Works like Leave(int), but writes the name followed by "complete".
				Trace.WriteLine(entry.Key+" complete");
				_stack.RemoveRange(mark,_stack.Count-mark);
			}
		}
		
		[Conditional("TRACE")]
		public static void WriteException(Exception e)
		{
			if (_switch.TraceError) {
				if (e==null) {
					Trace.WriteLine("An exception was thrown");
					return;
				}
				int indentLevel=Trace.IndentLevel;
				// Each inner exception is written four indent levels deeper than the one before,
				// and the level saved above is restored afterwards.
				while (e!=null) {
					Trace.WriteLine("Exception: ");
					Trace.Indent();
					Trace.WriteLine("Type = "+e.GetType().ToString());
					Trace.WriteLine("Message = "+e.Message);
					Trace.WriteLine("Source = "+e.Source);
					Trace.WriteLine("StackTrace = ");
					Trace.Indent();
					if (e.StackTrace!=null) {
						string [] lines=e.StackTrace.Split('\n');
						foreach (string line in lines)
							Trace.WriteLine(line.TrimStart());
					}
					Trace.Indent();
					Trace.Indent();
					e=e.InnerException;
				}
				Trace.IndentLevel=indentLevel;
			}
		}
		
		[Conditional("TRACE")]
		public static void WriteInfoLine(string message)
		{
			Trace.WriteLineIf(_switch.TraceInfo,message);
		}

		[Conditional("TRACE")]
		public static void WriteLine(string message)
		{
			Trace.WriteLineIf(_switch.TraceVerbose,message);
		}
		
		[Conditional("TRACE")]
		public static void WriteStartLine()
		{
			Trace.WriteLineIf(_switch.TraceInfo,String.Format("Logging started at {0}",DateTime.Now.ToString(CultureInfo.InvariantCulture.DateTimeFormat)));
		}
		
		[Conditional("TRACE")]
		public static void WriteFinishLine()
		{
			Trace.IndentLevel=0;
			Trace.WriteLineIf(_switch.TraceInfo,String.Format("Logging finished at {0}",DateTime.Now.ToString(CultureInfo.InvariantCulture.DateTimeFormat)));
			Trace.WriteIf(_switch.TraceInfo,"\n");
		}
		
		[Conditional("TRACE")]
		public static void WriteWarningLine(string message)
		{
			Trace.WriteLineIf(_switch.TraceWarning,message);
		}
		
		private static int FindAction(string actionName)
		{
			// Searches from the top and returns -1 when the name is not open, which Leave then
			// ignores.
			for (int i=_stack.Count-1;i>=0;i--) {
				if ((string)((DictionaryEntry)_stack[i]).Key==actionName)
					return i;
			}
			return -1;
		}

		[Conditional("TRACE")]
		public static void Close()
		{
			// Only the first Close writes the finish line and closes the listeners.
			if (!_closed) {
				WriteFinishLine();
				Trace.Close();
				_closed=true;
			}
		}
	}
}
