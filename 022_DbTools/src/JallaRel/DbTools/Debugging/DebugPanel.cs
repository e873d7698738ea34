/*
 * Declares delegate signatures for document moniker changes, parameterless notifications, and
 * breakpoint and watch events.
 */
using JallaRel.DbTools;

internal delegate bool DocumentMonikerHandler(IDocument document, bool prompt, string newMoniker);

internal delegate void NotifyHandler();

namespace JallaRel.DbTools.Debugging
{
	public delegate void BreakpointEventHandler(object sender, BreakpointEventArgs e);

	public delegate void WatchEventHandler(object sender, WatchEventArgs e);
}
