/*
 * The three kinds a TextMarker maps its type onto; only LineStyle markers may change type.
 */
namespace JallaRel.DbTools
{
	internal enum VelneNoMarkerType
	{
		Bookmark,
		LineStyle,
		WaveLine
	}
}
