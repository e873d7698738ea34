/*
 * An options control that adds nothing to BaseOptionsControl; its constructor is empty.
 */
using System.Windows.Forms;

using Devart.SytaTor;

internal class DefaultOptionsControl : BaseOptionsControl
{
	public DefaultOptionsControl()
	{
	}
}
