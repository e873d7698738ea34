namespace JallaRel.DbTools
{
	/// <summary>
	/// Written from its callers (the LOB viewers): tells which large-object formats are pictures.
	/// </summary>
	public static class LobFormatDetector
	{
		public static bool IsImage(LobFormat format)
		{
			switch (format)
			{
				case LobFormat.Image:
				case LobFormat.Bitmap:
				case LobFormat.Gif:
				case LobFormat.Jpeg:
				case LobFormat.Png:
					return true;
				default:
					return false;
			}
		}
	}
}
