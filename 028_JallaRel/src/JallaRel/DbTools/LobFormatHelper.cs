using System;
using System.Drawing;
using System.Text;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Written from its callers (LobValue and the LOB viewers): which formats are pictures or text, and the
	/// format a value holds, told from its type and its first bytes.
	/// </summary>
	public static class LobFormatHelper
	{
		public static bool IsImageFormat(LobFormat format)
		{
			return format == LobFormat.Image || format == LobFormat.Bitmap || format == LobFormat.Gif
				|| format == LobFormat.Jpeg || format == LobFormat.Png;
		}

		public static bool IsTextFormat(LobFormat format)
		{
			return format == LobFormat.Text || format == LobFormat.Rtf || format == LobFormat.Sql;
		}

		public static LobFormat DetectFormat(object value)
		{
			if (value is Image)
				return LobFormat.Image;
			string text = value as string;
			if (text != null)
				return text.StartsWith(@"{\rtf", StringComparison.Ordinal) ? LobFormat.Rtf : LobFormat.Text;
			byte[] bytes = value as byte[];
			if (bytes == null)
				return LobFormat.Unknown;
			if (StartsWith(bytes, 0x42, 0x4D))
				return LobFormat.Bitmap;
			if (StartsWith(bytes, 0x47, 0x49, 0x46, 0x38))
				return LobFormat.Gif;
			if (StartsWith(bytes, 0xFF, 0xD8, 0xFF))
				return LobFormat.Jpeg;
			if (StartsWith(bytes, 0x89, 0x50, 0x4E, 0x47))
				return LobFormat.Png;
			if (StartsWith(bytes, Encoding.ASCII.GetBytes(@"{\rtf")))
				return LobFormat.Rtf;
			return LobFormat.Binary;
		}

		private static bool StartsWith(byte[] bytes, params byte[] prefix)
		{
			if (bytes.Length < prefix.Length)
				return false;
			for (int i = 0; i < prefix.Length; i++)
				if (bytes[i] != prefix[i])
					return false;
			return true;
		}
	}
}
