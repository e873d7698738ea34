/*
 * Tracks one MySQL debugger breakpoint at a document position, keeping its status, enabled flag
 * and breakpoint number alongside the debug engine that binds it. Bind and the Enabled setter ask
 * the engine to bind or unbind the breakpoint. Delete unbinds it and returns it to Pending.
 * ToString labels it with the document or object name and a line number.
 */
using System.Drawing;
using JallaRel.DbTools.DbEditors.MySql;

namespace JallaRel.DbTools.Debugging.MySql
{
	public class MySqlBreakpoint : IBreakpoint
	{
		private MySqlDebugEngine _engine;
		/// <summary>
		/// Starts at -1; Bind marks the breakpoint Bound only once this is non-negative.
		/// </summary>
		private int _breakpointNo = - 1;
		private BreakpointStatus _status = BreakpointStatus.Pending;
		private BreakpointRequest _breakpointRequest;
		private bool _enabled = true;

		public MySqlBreakpoint(BreakpointRequest request, MySqlDebugEngine engine)
		{
			_breakpointRequest = request;
			_engine = engine;
		}

		public Point Position
		{
			get
			{
				return _breakpointRequest.Position;
			}
		}

		public BreakpointStatus Status
		{
			get
			{
				return _status;
			}
			set
			{
				_status = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				// Only a real change acts. While not Bound, the flag is just stored and is
				// honoured by the next Bind.
				if (_enabled != value)
				{
					_enabled = value;
					if (_status == BreakpointStatus.Bound)
					{
						if (_enabled)
						{
							// enable breakpoint
							Bind();
						}
						else
						{
							// disable breakpoint
							_engine.UnbindBreakpoint(this);
						}
					}
				}
			}
		}

		public int BreakpointNo
		{
			get
			{
				return _breakpointNo;
			}

			set
			{
				_breakpointNo = value;
			}
		}

		public BreakpointRequest BreakpointRequest
		{
			get
			{
				return _breakpointRequest;
			}
		}

		/// <summary>
		/// When disabled, the engine is not called, so the status depends only on the current
		/// breakpoint number. A DebugException from the engine turns the status into Invalid
		/// instead of propagating.
		/// </summary>
		public void Bind()
		{
			try
			{
				if (_enabled)
				{
					_engine.BindBreakpoint(this);
				}
				if (_breakpointNo >= 0)
				{
					_status = BreakpointStatus.Bound;
				}
			}
			catch (DebugException)
			{
				_status = BreakpointStatus.Invalid;
			}
		}

		public void Delete()
		{
			try
			{
				// The engine is asked to unbind only when the breakpoint is enabled, numbered
				// above zero and neither Pending nor Invalid.
				if (_status != BreakpointStatus.Pending && _enabled && _breakpointNo > 0 &&
					_status != BreakpointStatus.Invalid)
					_engine.UnbindBreakpoint(this);
			}
			finally
			{
				// Runs even if unbinding throws, so a deleted breakpoint is always left Pending.
				_status = BreakpointStatus.Pending;
			}
		}

		public override string ToString()
		{
			string[] moniker = DocumentUtils.SplitMoniker(_breakpointRequest.Document,
				((JallaRel.DbTools.Utils.SchemaObjectNameConverter)MySqlNameConverter.Instance).IdentQuote);
			// A null split means a file-based document, which is shown by its full name and the
			// raw Y. An object moniker shows only its name part and Y + 1.
			if (moniker == null)
			{
				return string.Format("{0}, {1} {2}", _breakpointRequest.Document, StringsRes.Line, Position.Y);
			}
			return string.Format("{0}, {1} {2}", moniker[1], StringsRes.Line, Position.Y + 1);
		}
	}
}
