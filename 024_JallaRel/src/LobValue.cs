/*
 * Holds one large-object value, either text or binary, and converts it between bytes, strings and
 * images when it is read. Values come in through the Value setter, Initialize or the Load methods,
 * which record the size and detected format and raise the change or load events. Reads go through
 * GetFormattedValue, which picks a conversion by format, and the Save methods write that result to
 * a file or stream. The stored value is reached only through the virtual GetRawValue/SetRawValue
 * pair, so a subclass can keep it in another store. Text and bytes convert through the encoding
 * field, which starts as Encoding.Default.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using JallaRel.DbTools;

public partial class LobValue : ILobData
{
	protected bool binary;
	protected bool modified;
	private long size;
	private object rawValue;
	private LobFormat detectedFormat;
	private System.Text.Encoding encoding;
	private MemoryStream memoryStream;
	private EventHandler loaded;
	private EventHandler saved;
	private EventHandler valueChanged;

	/// <summary>
	/// Handler lists are changed under a lock on the instance, so subscribers adding or removing
	/// handlers at the same time do not lose each other's changes.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddLoaded(EventHandler handler)
	{
		loaded += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveLoaded(EventHandler handler)
	{
		loaded -= handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddSaved(EventHandler handler)
	{
		saved += handler;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveSaved(EventHandler handler)
	{
		saved -= handler;
	}

	event EventHandler ILobData.ValueChanged
	{
		[MethodImpl(MethodImplOptions.Synchronized)]
		add	{valueChanged += value;}
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove {valueChanged -= value;}
	}

	/// <summary>
	/// The binary flag decides whether reads return bytes or text, and it sets the fallback format:
	/// Blob when binary, Clob otherwise.
	/// </summary>
	public LobValue(bool binary)
	{
		this.encoding = System.Text.Encoding.Default;
		this.memoryStream = new MemoryStream();
		this.binary = binary;
		detectedFormat = binary ? LobFormat.Blob : LobFormat.Clob;
	}

	~LobValue()
	{
		// Dispose sets the field to null after closing it, so a second call, such as this one from
		// the finalizer, does nothing.
		Dispose();
	}

	public void Dispose()
	{
		if (memoryStream != null)
		{
			memoryStream.Close();
			memoryStream = null;
		}
	}

	protected virtual object GetRawValue()
	{
		return rawValue;
	}

	protected virtual void SetRawValue(object value)
	{
		rawValue = value;
	}

	private object InternalValue
	{
		get
		{
			// A null stored value reads as DBNull; any other value is converted to match the
			// binary flag, so a stored string on a binary value comes back as its encoded bytes.
			if (GetRawValue() == null)
				return DBNull.Value;
			else if (binary)
			{
				object bytes = GetBytes();
				return bytes ?? DBNull.Value;
			}
			else
			{
				object text = GetString();
				return text ?? DBNull.Value;
			}
		}
		set
		{
			// Size counts bytes for arrays but characters for strings, and it stays 0 for null or
			// DBNull.
			size = 0;

			if (value is byte[])
			{
				detectedFormat = LobFormatHelper.DetectFormat(value);
				size = ((byte[])value).Length;
			}
			else if (value is string)
			{
				detectedFormat = LobFormatHelper.DetectFormat(value);
				size = ((string)value).Length;
			}
			else if (value == null || value == DBNull.Value)
			{
				detectedFormat = binary ? LobFormat.Blob : LobFormat.Clob;
			}
			else if (value is Stream)
			{
				// A stream is stored as it is, with its length as the size; the format is detected
				// from GetRawValue(), which an override may return in another form.
				SetRawValue(value);
				size = ((Stream)value).Length;
				detectedFormat = LobFormatHelper.DetectFormat(GetRawValue());
				OnValueChanged();
				return;
			}
			else
			{
				throw new ArgumentException("Lob: value type must be \"System.String\" or \"System.Byte[]\"");
			}

			// Null and DBNull also reach this line, so the stored value becomes that null or
			// DBNull and ValueChanged is still raised.
			SetRawValue(value);
			OnValueChanged();
		}
	}

	private byte[] GetBytes()
	{
		// A stored string is encoded with the encoding field; anything other than a string or a
		// byte array gives null.
		if (GetRawValue() is string)
			return encoding.GetBytes((string)GetRawValue());
		else
			return GetRawValue() as byte[];
	}

	private string GetString()
	{
		if (GetRawValue() is byte[])
			return encoding.GetString((byte[])GetRawValue());
		else
			return GetRawValue() as string;
	}

	private Image GetImage()
	{
		byte[] bytes = GetBytes();

		// Each image gets its own stream, since an earlier image may still read from its stream;
		// the position is rewound after writing so decoding starts at the data.
		if (memoryStream != null)
		{
			memoryStream = new MemoryStream();
			memoryStream.SetLength(0);
			memoryStream.Write(bytes, 0, bytes.Length);
			memoryStream.Position = 0;
		}
		else
		{
			memoryStream = new MemoryStream(bytes);
		}

		// Image.FromStream needs its stream to stay open for as long as the image is used, so the
		// field keeps the latest stream and Dispose closes it.
		Image image = Image.FromStream(memoryStream);
		return image;
	}

	private string GetDefaultString()
	{
		// Unlike GetString, this always decodes with Encoding.Default, whatever the encoding field
		// holds.
		if (GetRawValue() is byte[])
			return System.Text.Encoding.Default.GetString(GetRawValue() as byte[]);
		else
			return GetRawValue() as string;
	}

	#region ILobData Members

	bool ILobData.Binary
	{
		get {return binary;}
	}

	LobFormat ILobData.DetectedFormat
	{
		get {return detectedFormat;}
	}

	bool ILobData.Modified
	{
		get	{return modified;}
	}

	long ILobData.Size
	{
		get {return size;}
	}

	object ILobData.Value
	{
		get {return InternalValue;}
		set
		{
			// This is a reference comparison: assigning the very object already stored does
			// nothing and leaves Modified unchanged.
			if (GetRawValue() != value)
			{
				InternalValue = value;
				modified = true;
			}
		}
	}

	public void Initialize(object value)
	{
		// Clearing modified before the assignment means an initial value does not count as an
		// edit, although ValueChanged still fires.
		this.modified = false;
		InternalValue = value;
	}

	public virtual object GetFormattedValue(LobFormat lobFormat)
	{
		// Automatic resolves to the detected format; Blob is tested before the image and text
		// groups, so it returns raw bytes.
		if (lobFormat == LobFormat.Automatic)
		{
			lobFormat = DetectedFormat;
		}

		object value;

		if (lobFormat == LobFormat.Blob)
			value = GetBytes();
		else if (lobFormat == LobFormat.OleObject)
			value = GetDefaultString();
		else if (LobFormatHelper.IsImageFormat(lobFormat))
			value = GetImage();
		else if (LobFormatHelper.IsTextFormat(lobFormat))
			value = GetString();
		else
			throw new ArgumentException("Lob: unknown format specified");

		return value;
	}

	public virtual void Load(string fileName, LobFormat lobFormat)
	{
		FileStream fileStream = null;
		try
		{
			fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			LoadStream(fileStream, lobFormat);
		}
		catch (IOException e)
		{
			// An IOException, including a missing file, is rethrown as ApplicationException with
			// the original as its inner exception, and the file is closed in either case.
			throw new ApplicationException(e.Message, e);
		}
		finally
		{
			if (fileStream != null)
				fileStream.Close();
		}
	}

	public virtual void LoadStream(Stream stream, LobFormat lobFormat)
	{
		// The whole stream is read from position 0 in one Read call, into a buffer sized by
		// Length, so the stream must support Length and Seek.
		byte[] bytes = new byte[stream.Length];
		stream.Seek(0, SeekOrigin.Begin);
		stream.Read(bytes, 0, bytes.Length);

		if (lobFormat == LobFormat.Automatic)
		{
			// Automatic runs the full setter, which detects the format, sets the size and raises
			// ValueChanged; an explicit format stores the bytes directly and forces that format,
			// leaving size unchanged and raising no ValueChanged.
			InternalValue = bytes;
		}
		else
		{
			SetRawValue(bytes);
			detectedFormat = lobFormat;
		}

		modified = true;
		OnLoaded();
	}

	void ILobData.Load(Stream stream, LobFormat lobFormat)
	{
		LoadStream(stream, lobFormat);
	}

	public virtual void Save(string fileName, LobFormat lobFormat)
	{
		FileStream stream = null;
		try
		{
			// FileMode.Create creates the file, or empties it if it already exists.
			stream = new FileStream(fileName, FileMode.Create);
			SaveStream(stream, lobFormat);
		}
		finally
		{
			if (stream != null)
				stream.Close();
		}
	}

	public virtual void SaveStream(Stream stream, LobFormat lobFormat)
	{
		object value = GetFormattedValue(lobFormat);

		if (value is string)
		{
			// The writer is flushed but not closed, so the caller's stream stays open; the text is
			// written with the encoding field.
			StreamWriter writer = new StreamWriter(stream, encoding);
			writer.Write((string)value);
			writer.Flush();
		}
		else if (value is Image)
		{
			ImageFormat imageFormat = null;

			// Automatic is resolved again here because GetFormattedValue changed only its own
			// copy; for example, a detected Png is encoded again with ImageFormat.Png.
			if (lobFormat == LobFormat.Automatic)
				lobFormat = DetectedFormat;

			if (lobFormat == LobFormat.Bitmap)
				imageFormat = ImageFormat.Bmp;
			else if (lobFormat == LobFormat.Gif)
				imageFormat = ImageFormat.Gif;
			else if (lobFormat == LobFormat.Jpeg)
				imageFormat = ImageFormat.Jpeg;
			else if (lobFormat == LobFormat.Png)
				imageFormat = ImageFormat.Png;

			Image image = value as Image;
			image.Save(stream, imageFormat);
		}
		else if (value is byte[])
		{
			byte[] bytes = (byte[])value;
			stream.Write(bytes, 0, bytes.Length);
		}
	}

	void ILobData.Save(Stream stream, LobFormat lobFormat)
	{
		SaveStream(stream, lobFormat);
	}

	#endregion

	protected virtual void OnLoaded()
	{
		// Handlers get this instance and EventArgs.Empty; nothing is raised when no handler is
		// attached.
		if (loaded != null)
		{
			loaded(this, EventArgs.Empty);
		}
	}

	protected virtual void OnSaved()
	{
		if (saved != null)
		{
			saved(this, EventArgs.Empty);
		}
	}

	protected virtual void OnValueChanged()
	{
		if (valueChanged != null)
		{
			valueChanged(this, EventArgs.Empty);
		}
	}
}
