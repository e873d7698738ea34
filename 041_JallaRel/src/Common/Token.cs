/*
 * Immutable record of one token: its kind, its value, and its place in the source, given as a
 * position, start and end offsets, a line and a column.
 */
namespace JallaRel.Common
{
	internal struct Token
	{
		// Fields
		public readonly JallaRel1Oraclet Kind;
		public readonly object Value;
		public readonly int Position;
		public readonly int EndOffset;
		public readonly int Line;
		public readonly int StartOffset;
		public readonly int Column;
		public static Token Empty;

		// Methods
		public Token(JallaRel1Oraclet kind, object value, int position, int endOffset, int line, int startOffset, int column)
		{
			this.Kind = kind;
			this.Value = value;
			this.Position = position;
			this.EndOffset = endOffset;
			this.Line = line;
			this.StartOffset = startOffset;
			this.Column = column;
		}

		public override string ToString()
		{
			// Delegates to Value, so a token whose Value is null, such as default(Token), throws
			// here.
			return this.Value.ToString();
		}

		// Properties
		public int Length
		{
			get
			{
				// Counts from StartOffset up to but not including EndOffset, and Position plays no
				// part.
				return (this.EndOffset - this.StartOffset);
			}
		}
	}

}
