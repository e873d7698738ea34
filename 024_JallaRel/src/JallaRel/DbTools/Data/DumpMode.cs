/*
 * DumpMode picks what a dump covers; Metadata is 0, so an unassigned DumpMode reads as Metadata.
 */
namespace JallaRel.DbTools.Data
{
	public enum DumpMode
	{
		Metadata,
		Data,
		All
	}

	public delegate void DumpProgressEventHandler(object sender, DumpProgressEventArgs e);
}
