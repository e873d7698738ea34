// Written from its callers (the LOB viewers and editors of 009/023/024/028 and LobValue, which implements it):
// the large-object value that the data view's LOB viewer edits, and the formats it is read or written in.
using System;
using System.IO;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Formats of a large object: bytes or text (Blob/Clob as stored), the text and image formats it is shown
	/// or saved in, and Unknown (Automatic, Common) for "take the detected one".
	/// </summary>
	public enum LobFormat
	{
		Unknown,
		Binary,
		Text,
		Rtf,
		Sql,
		OleObject,
		Image,
		Bitmap,
		Gif,
		Jpeg,
		Png,
		// Names that callers of other ages use for the same values.
		Automatic = Unknown,
		Common = Unknown,
		Blob = Binary,
		Clob = Text,
		Ascii = Text
	}

	/// <summary>
	/// A large-object value as the LOB viewer sees it.
	/// </summary>
	public interface ILobData
	{
		bool Binary { get; }
		LobFormat DetectedFormat { get; }
		bool Modified { get; }
		long Size { get; }
		object Value { get; set; }
		event EventHandler ValueChanged;
		void Initialize(object value);
		object GetFormattedValue(LobFormat lobFormat);
		void Load(string fileName, LobFormat lobFormat);
		void Load(Stream stream, LobFormat lobFormat);
		void Save(string fileName, LobFormat lobFormat);
		void Save(Stream stream, LobFormat lobFormat);
	}
}
