/*
 * Handler type taking a command bar context and its active state.
 */
using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools.Vs
{
  internal delegate void UIContextChangedHandler(ICommandBarContext context, bool active);
}
