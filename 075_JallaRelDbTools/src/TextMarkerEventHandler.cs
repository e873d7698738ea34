/*
 * Event signature passing the sender and TextMarkerEventArgs for text marker events.
 */
namespace JallaRel.DbTools
{
	public delegate void TextMarkerEventHandler(object sender, TextMarkerEventArgs e);
}
