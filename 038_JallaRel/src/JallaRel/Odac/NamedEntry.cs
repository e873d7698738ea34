/*
 * A value type that wraps one string; a default instance has a null Name.
 */
namespace JallaRel.Odac
{
    internal struct NamedEntry
    {
        public string Name;
    }
}
