namespace JallaRel.DbTools
{
	/// <summary>
	/// Option bits of a syntax node's NodeType: the low 16 bits hold the SqlNodeType, the bits
	/// above them the options.
	/// </summary>
	public class SqlNodeOptions
	{
		/// <summary>The node's range is drawn as a contour (an outline region) in the editor.</summary>
		public const int Contours = 0x10000;

		public static int GetOptions(int nodeType)
		{
			return nodeType & ~0xFFFF;
		}

		public static bool CheckOption(int nodeType, int option)
		{
			return (nodeType & option) != 0;
		}
	}
}
