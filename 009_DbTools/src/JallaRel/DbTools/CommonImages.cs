namespace JallaRel.DbTools
{
	/// <summary>
	/// Written from its callers: the image-repository ids of the shared images the error list shows (the shell's
	/// error list uses the same ids).
	/// </summary>
	internal static class CommonImages
	{
		public const int Copy = 107;
		public const int Error = 121;
		public const int Warning = 124;
		public const int Hint = 125;
	}
}
