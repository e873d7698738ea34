/*
 * Eight byte-backed profiler modes numbered 0 to 7, with an All and an Enabled mode for each of
 * four kinds.
 */
namespace JallaRel.Odac
{
    public enum ProfilerMode : byte
    {
        pmAllCalls = 0,
        pmEnabledCalls = 1,
        pmAllExceptions = 2,
        pmEnabledExceptions = 3,
        pmAllSql = 4,
        pmEnabledSql = 5,
        pmAllLines = 6,
        pmEnabledLines = 7,
    }
}
