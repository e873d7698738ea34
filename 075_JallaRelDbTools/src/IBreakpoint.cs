/*
 * Declares one breakpoint, with its request, enabled flag, position, status, binding and deletion,
 * and an indexed collection of breakpoints that adds them from requests and creates their markers
 * in an editor for a document.
 */
#region Using Directives

using System.Drawing;

#endregion

namespace JallaRel.DbTools
{
	/// <summary>
	/// Basic breakpoint information
	/// </summary>
	public interface IBreakpoint 
	{
		/// <summary>
		/// Two requests with the same engine id, document, position and provider compare equal and
		/// hash alike.
		/// </summary>
		BreakpointRequest BreakpointRequest
		{
			get;
		}

		bool Enabled
		{
			set;
			get;
		}

		Point Position
		{
			get;
		}

		BreakpointStatus Status
		{
			get;
		}

		void Bind();

		void Delete();
	}

	/// <summary>
	/// Collection of all breakpoitns installed
	/// </summary>
	public interface IBreakpointCollection : System.Collections.ICollection 
	{
		IBreakpoint this[int index]
		{
			get;
		}

		IBreakpoint Add(BreakpointRequest request, bool fromEditor);

		void Clear();

		void CreateMarkers(ITextEditor editor, IDocument document);

	}
}
