/*
 * Event signature passing the sender and TextCaretEventArgs for caret events.
 */
namespace JallaRel.DbTools
{
	public delegate void TextCaretEventHandler(object sender, TextCaretEventArgs e);
}
