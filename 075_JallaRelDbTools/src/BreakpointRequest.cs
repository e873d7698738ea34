#region Using Directives

using System;
using System.Drawing;

#endregion

namespace JallaRel.DbTools
{
	#region BreakpointRequest

	/// <summary>
	/// Class used to create a breakpoint
	/// </summary>
	public class BreakpointRequest
	{
		private Guid debugEngineId;
		private Guid provider;
		private Point position;
		private string moniker;

		/// <summary>
		/// Constructs a new instance of BreakpointRequest.
		/// </summary>
		/// <param name="debugEngineId">Identifier for debug engine</param>
		/// <param name="document">Document moniker, where to set new breakpoint</param>
		/// <param name="provider">Text file identifier</param>
		/// <param name="position">Breakpoint possition</param>
		public BreakpointRequest(Guid debugEngineId, string document, Guid provider, 
			Point position)
		{
			// The document moniker is stored in the moniker field that the Document property
			// exposes.
			this.debugEngineId = debugEngineId;
			this.position = position;
			this.moniker = document;
			this.provider = provider;
		}

		/// <summary>
		/// The GUID of the debug engine to which this request applies.
		/// </summary>
		public Guid DebugEngineId
		{
			get { return debugEngineId; }
		}
		
		/// <summary>
		/// Identifier for text file
		/// </summary>
		public Guid Provider
		{
			get { return provider; }
		}

		/// <summary>
		/// Document name with breakpoint
		/// </summary>
		public string Document
		{
			get { return moniker; }
			set { moniker = value; }
		}
		
		/// <summary>
		/// Point of breakpoint
		/// </summary>
		public Point Position
		{
			get { return position; }
			set { position = value; }
		}


		/// <summary>
		/// Equality compares all four fields by value. Document and Position are mutable, so the
		/// result changes when they change.
		/// </summary>
		public override bool Equals(object obj)
		{
			BreakpointRequest br = obj as BreakpointRequest;
			if (br == null)
				return false;

			return DebugEngineId == br.DebugEngineId && Document == br.Document &&
				Position == br.Position && Provider == br.Provider;
		}

		public override int GetHashCode()
		{
			// Combines the same four fields that Equals compares, so equal requests hash alike.
			return debugEngineId.GetHashCode() ^ provider.GetHashCode() ^ position.GetHashCode() ^
				(moniker == null ? 0 : moniker.GetHashCode());
		}
	}

	#endregion
}
