/*
 * A value type that wraps one int; a default instance holds zero.
 */
namespace JallaRel.Odac
{
    internal struct FetchStart
    {
        public int AFetchStart;
    }
}
