/*
 * Lists the two kinds of monitored events: alerts and pipes.
 */
namespace JallaRel.DbTools.EventMonitor
{
	internal enum EventType
	{
		Alert = 0,
		Pipe = 1,
	}
}
