/*
 * Declares the callback signature for dump error events, carrying DumpErrorEventArgs.
 */
namespace JallaRel.DbTools.Data
{
	internal delegate void DumpErrorEventHandler(object sender, DumpErrorEventArgs e);
}
