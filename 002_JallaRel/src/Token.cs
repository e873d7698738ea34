internal partial class Token
{
	public readonly TokenKind Kind;
	
	public readonly object Value;
	
	public readonly int Column;
	
	public readonly int End;
	
	public readonly int Limit;
	
	public readonly int Start;
	
	public readonly int Line;
	
	public override string ToString()
	{
		if (Value == null)
			return string.Empty;
		return Value.ToString();
	}
	
	public int Length()
	{
		return End - Start;
	}
	
	public virtual int StartIndex()
	{
		return Start;
	}
	
	public virtual int LineNumber()
	{
		return Line;
	}
	
	/// <summary>
	/// LocatedToken overrides this, StartIndex and LineNumber so they measure from the line-start
	/// index it carries.
	/// </summary>
	public virtual int Span()
	{
		return Limit - Start;
	}
	
	/// <summary>
	/// Empty is what Reset installs as current, and its zero Limit makes the first ReadToken start
	/// at 0; Null is what ReadToken returns with no source, and its ToString gives empty text.
	/// </summary>
	public static Token Empty = new Token(TokenKind.BeginOfText, "", 0, 0, 0, 0, 0);
	public static Token Null = new Token(TokenKind.EndOfText, null, 0, 0, 0, 0, 0);
}
