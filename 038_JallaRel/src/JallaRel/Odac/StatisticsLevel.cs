/*
 * Six byte-backed statistics levels; each value is its declaration position, from 0 to 5.
 */
namespace JallaRel.Odac
{
    public enum StatisticsLevel : byte
    {
        smBasicStatistics = 0,
        smTypicalStatistics = 1,
        smAllStatistics = 2,
        smBindVariables = 3,
        smWaitEvents = 4,
        smTimedStatistics = 5,
    }
}
