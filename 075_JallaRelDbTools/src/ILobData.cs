// Written from its callers (the LOB viewers and editors of 009/023/024/028 and LobValue, which implements it):
// the large-object value that the data view's LOB viewer edits, and the formats it is read or written in.
using System;
using System.IO;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Formats of a large object: the kinds it is stored as (Blob, Clob), the text and image formats it is
	/// shown or saved in, and Automatic/Unknown/Common for "take the detected one".
	/// </summary>
	public enum LobFormat
	{
		Unknown,
		Automatic,
		Common,
		Blob,
		Clob,
		Binary,
		Text,
		Ascii,
		Rtf,
		Sql,
		OleObject,
		Image,
		Bitmap,
		Gif,
		Jpeg,
		Png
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
