/*
 * Parser states; Normal is 0 and so the default, followed by Region, EndRegion and Comment.
 */
namespace JallaRel.DbTools
{
	public enum ParserState
	{
		Normal,
		Region,
		EndRegion,
		Comment
	}
}
