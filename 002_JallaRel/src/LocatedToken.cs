/// <summary>
/// Token that also stores the line-start index and line number reached after it; ReadToken reads
/// these through the StartIndex and LineNumber overrides to resume line counting.
/// </summary>
internal class LocatedToken : Token
{
	private readonly int lineNumber;
	private readonly int startIndex;
	
	public LocatedToken(TokenKind kind, object value, int column, int end, int limit, int start, int line, int lineStartIndex, int lineCount) : base(kind, value, column, end, limit, start, line)
	{
		startIndex = lineStartIndex;
		lineNumber = lineCount;
	}
	
	public override int StartIndex()
	{
		return startIndex;
	}
	
	public override int LineNumber()
	{
		return lineNumber;
	}
	
	public override int Span()
	{
		return Limit - startIndex;
	}
}
