/*
 * Tracks one breakpoint request together with its server-assigned number, status and enabled flag.
 * It binds and unbinds through OracleDebugEngine, and ToString builds a document-and-line label.
 */
using System;
using System.Drawing;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.Oracle;

namespace JallaRel.DbTools.Debugging.Oracle
{
	public class OracleBreakpoint:IBreakpoint
	{
		private OracleDebugEngine debugEngine;
		private BreakpointRequest request;
		/// <summary>
		/// -1 means the breakpoint is not bound on the server; OracleDebugProgram writes this
		/// number when it binds or unbinds.
		/// </summary>
		private int breakpointNo = -1;
		private BreakpointStatus status = BreakpointStatus.Orphan;
		private bool enabled = true;

		public OracleBreakpoint(BreakpointRequest request, OracleDebugEngine engine) 
		{
			this.request = request;
			this.debugEngine = engine;
		}

		public Point Position 
		{ 
			get{return request.Position;}
		}

		public BreakpointStatus Status
		{
			get {return status;}
			set {status=value;}
		}

		public bool Enabled
		{
			get { return enabled; }
			set 
			{
				// Changing the flag binds or unbinds at once only while the breakpoint is Active;
				// in any other status it takes effect at the next Bind.
				if(enabled!=value)
				{
					enabled = value; 
					if(status == BreakpointStatus.Active)
					{
						if(enabled)
						{
							Bind();
						}
						else
						{
							debugEngine.UnbindBreakpoint(this);
						}
					}
				}	
			}
		}

		public int BreakpointNo
		{
			get {return breakpointNo;}
			set {breakpointNo = value;}
		}

		public BreakpointRequest BreakpointRequest
		{
			get {return request;}
		}

		public void Bind()
		{
			try
			{
				// A disabled breakpoint skips the engine call, so the Active check below sees
				// whatever number it already held.
				if(enabled)
				{
					debugEngine.BindBreakpoint(this);
				}
				if(breakpointNo>=0)
				{
					status = BreakpointStatus.Active;
				}
			}
			catch(DebugException e)
			{
				// Bad position
				if(e.Message.Equals(ErrorsRes.BreakpointIllegalPosition) ||
					e.Message.Equals(WizardText.kf()) || 
					e.Message.Equals(WizardText.ke()))
				{
					// Three known bad-position messages mark the breakpoint Error; any other
					// DebugException is rethrown.
					status=BreakpointStatus.Error;
				}
				else throw e;
			}
		}

		public void Delete()
		{
			try 
			{
				// Unbinds only an enabled breakpoint with a positive number that is neither Orphan
				// nor Error; the status ends Orphan even if unbinding throws.
				if(status != BreakpointStatus.Orphan &&
					enabled && 
					breakpointNo>0 &&
					status != BreakpointStatus.Error)
				{	
					// Сессия может уже быть закрытой
					debugEngine.UnbindBreakpoint(this);
				}
			}
			catch(DebugException e)
			{
				if(!e.Message.Equals(WizardText.h8()))throw e;
			}
			finally
			{
				status=BreakpointStatus.Orphan;
			}
		}

		public override string ToString()
		{
			string[] parts = DocumentHelper.SplitMoniker(this.request.Document, OracleNameConverter.Instance.IdentQuote);
			// A moniker that does not split shows the raw row, while a split one shows its name
			// part and Y+1.
			if(parts == null)
			{
				return String.Format("{0}, {1} {2}", request.Document, StringsRes.Line, Position.Y);
			}
			return String.Format("{0}, {1} {2}", parts[1], StringsRes.Line, Position.Y+1);
		}
	}
}
