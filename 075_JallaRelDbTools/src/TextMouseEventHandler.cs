/*
 * Event signature passing the sender and TextMouseEventArgs for mouse events over text.
 */
namespace JallaRel.DbTools
{
	public delegate void TextMouseEventHandler(object sender, TextMouseEventArgs e);
}
