/*
 * A callback type that takes a window and whether to activate it.
 */
namespace JallaRel.DbTools
{
  internal delegate void ShowWindowDelegate(IWindow window, bool activate);  
}
