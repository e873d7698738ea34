/*
 * Two byte-backed trace kinds: SQL is 0 and PL/SQL is 1.
 */
namespace JallaRel.Odac
{
    public enum TraceKind : byte
    {
        tsSqlTrace = 0,
        tsPlSqlTrace = 1,
    }
}
