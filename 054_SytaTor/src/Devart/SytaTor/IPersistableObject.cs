/*
 * Declares ObjectCreator, a parameterless delegate whose callers get back an object.
 */
namespace Devart.SytaTor
{
    public delegate object ObjectCreator();
}
