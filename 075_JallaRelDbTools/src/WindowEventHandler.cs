/*
 * Notifies handlers with the affected IWindow alone, without any sender argument.
 */
namespace JallaRel.DbTools
{
	public delegate void WindowEventHandler(IWindow window);
}
