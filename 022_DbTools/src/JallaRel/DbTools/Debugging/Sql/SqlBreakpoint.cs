using System;
using System.Drawing;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Debugging.Sql
{
	/// <summary>
	/// A breakpoint of the SQL debug engine: a line of a script document, bound to the engine's
	/// running program while a debug session runs.
	/// </summary>
	public class SqlBreakpoint : IBreakpoint
	{
		private SqlDebugEngine debugEngine;
		private BreakpointStatus status = BreakpointStatus.Pending;
		private BreakpointRequest request;
		private bool enabled = true;

		public SqlBreakpoint(BreakpointRequest request, SqlDebugEngine engine)
		{
			this.request = request;
			this.debugEngine = engine;
		}

		public Point Position
		{
			get { return request.Position; }
		}

		public BreakpointStatus Status
		{
			get { return status; }
		}

		/// <summary>
		/// Disabling a bound breakpoint unbinds it from the program; enabling binds it again.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
			set
			{
				if (enabled != value)
				{
					enabled = value;
					if (status == BreakpointStatus.Bound)
					{
						if (enabled)
							Bind();
						else
							debugEngine.UnbindBreakpoint(this);
					}
				}
			}
		}

		public BreakpointRequest BreakpointRequest
		{
			get { return request; }
		}

		/// <summary>
		/// Binds the breakpoint to the engine's program; a position the program refuses makes it Invalid.
		/// </summary>
		public void Bind()
		{
			try
			{
				debugEngine.BindBreakpoint(this);
				status = BreakpointStatus.Bound;
			}
			catch (DebugException)
			{
				status = BreakpointStatus.Invalid;
			}
		}

		/// <summary>
		/// Unbinds the breakpoint from the program, if bound, and leaves it pending.
		/// </summary>
		public void Delete()
		{
			try
			{
				if (status == BreakpointStatus.Bound && enabled)
					debugEngine.UnbindBreakpoint(this);
			}
			catch (Exception e)
			{
				Tracer.WriteLine(e.Message);
			}
			finally
			{
				status = BreakpointStatus.Pending;
			}
		}

		public override string ToString()
		{
			return string.Format("{0}, {1} {2}", request.Document, StringsRes.Line, Position.Y + 1);
		}
	}
}
