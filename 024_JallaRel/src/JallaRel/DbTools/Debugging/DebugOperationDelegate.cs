/*
 * Declares a parameterless, void callback for debug operations.
 */
namespace JallaRel.DbTools.Debugging
{
	internal delegate void DebugOperationDelegate();
}
