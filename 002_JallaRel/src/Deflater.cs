using System;

internal partial class Deflater
{
	internal static int BestCompression = 9;
	internal static int BestSpeed = 1;
	internal static int DefaultCompression = -1;
	internal static int NoCompression = 0;
	internal static int DeflatedMethod = 8;

	private static int IS_SETDICT = 1;
	private static int IS_FLUSHING = 4;
	private static int IS_FINISHING = 8;

	private static int INIT_STATE = 0;
	private static int SETDICT_STATE = 1;
	private static int BUSY_STATE = 16;
	private static int FLUSHING_STATE = 20;
	private static int FINISHING_STATE = 28;
	private static int FINISHED_STATE = 30;
	private static int CLOSED_STATE = 127;

	private int level;
	private bool noHeader;
	private int state;
	private int totalOut;
	private DeflaterPending pending;
	private DeflaterEngine engine;

	#region Private Constructors

	/// <summary>
	/// Creates a new deflater with default parameters.
	/// </summary>
	internal Deflater()
		: this(DefaultCompression, false)
	{
	}

	/// <summary>
	/// Creates a new deflater with the given compression level.
	/// </summary>
	/// <param name="level">
	/// the compression level, a value between NoCompression
	/// and BestCompression.
	/// </param>
	internal Deflater(int level)
		: this(level, false)
	{
	}
	#endregion

	#region Internal Functions

	/// <summary>
	/// Resets the deflater.  The deflater acts afterwards as if it was
	/// just created with the same compression level and strategy as it
	/// had before.
	/// </summary>
	internal void Reset()
	{
		state = (noHeader ? BUSY_STATE : INIT_STATE);
		totalOut = 0;
		pending.Reset();
		engine.Reset();
	}

	internal int GetTotalIn()
	{
		return engine.GetTotalIn();
	}

	internal int GetAdler()
	{
		return engine.GetAdler();
	}

	/// <summary>
	/// Gets the number of output bytes so far.
	/// </summary>
	internal int GetTotalOut()
	{
		return totalOut;
	}

	/// <summary>
	/// Flushes the current input block.
	/// </summary>
	internal void Finish()
	{
		state |= IS_FLUSHING;
	}

	/// <summary>
	/// Finalizes the stream.  This must be called after all data is written
	/// into deflator, to finish the output.
	/// </summary>
	internal void End()
	{
		state |= IS_FLUSHING | IS_FINISHING;
	}

	/// <summary>
	/// Returns true, if the stream was finished and no more output
	/// bytes are available.
	/// </summary>
	internal bool IsFinished()
	{
		return (state == FINISHED_STATE) && pending.IsFlushed();
	}

	/// <summary>
	/// Returns true, if the input buffer is empty.
	/// </summary>
	internal bool NeedsInput()
	{
		return engine.NeedsInput();
	}

	/// <summary>
	/// Sets the input that the following calls to Deflate may process.
	/// </summary>
	/// <param name="input">
	/// the byte array containing input.
	/// </param>
	/// <exception cref="InvalidOperationException">
	/// if the stream was already finalized.
	/// </exception>
	internal void SetInput(byte[] input)
	{
		SetInput(input, 0, input.Length);
	}

	internal void SetInput(byte[] input, int offset, int length)
	{
		if ((state & IS_FINISHING) != 0)
			throw new InvalidOperationException("finish()/end() already called");
		engine.SetInput(input, offset, length);
	}

	internal void SetLevel(int lvl)
	{
		if (lvl == DefaultCompression)
			lvl = 6;
		else if (lvl < NoCompression || lvl > BestCompression)
			throw new ArgumentOutOfRangeException("lvl");

		if (level != lvl)
		{
			level = lvl;
			engine.SetLevel(lvl);
		}
	}

	internal void SetStrategy(DeflateStrategy strategy)
	{
		engine.SetStrategy(strategy);
	}

	internal int Deflate(byte[] output)
	{
		return Deflate(output, 0, output.Length);
	}

	internal int Deflate(byte[] output, int offset, int length)
	{
		int origLength = length;

		if (state == CLOSED_STATE)
			throw new InvalidOperationException("Deflater closed");

		if (state < BUSY_STATE)
		{
			// zlib header: method and window size, then level flags and the preset dictionary bit
			int header = (DeflatedMethod + (7 << 4)) << 8;
			int levelFlags = (level - 1) >> 1;
			if (levelFlags < 0 || levelFlags > 3)
				levelFlags = 3;
			header |= levelFlags << 6;
			if ((state & IS_SETDICT) != 0)
				header |= 32;
			header += 31 - (header % 31);

			pending.WriteShortMSB(header);
			if ((state & IS_SETDICT) != 0)
			{
				int chksum = engine.GetAdler();
				engine.ResetAdler();
				pending.WriteShortMSB(chksum >> 16);
				pending.WriteShortMSB(chksum & 0xffff);
			}

			state = BUSY_STATE | (state & (IS_FLUSHING | IS_FINISHING));
		}

		for (;;)
		{
			int count = pending.Flush(output, offset, length);
			offset += count;
			totalOut += count;
			length -= count;

			if (length == 0 || state == FINISHED_STATE)
				break;

			if (!engine.Deflate((state & IS_FLUSHING) != 0, (state & IS_FINISHING) != 0))
			{
				if (state == BUSY_STATE)
				{
					return origLength - length;
				}
				else if (state == FLUSHING_STATE)
				{
					if (level != NoCompression)
					{
						// pad with empty static blocks until the output is byte aligned
						int neededbits = 8 + ((-pending.GetBitCount()) & 7);
						while (neededbits > 0)
						{
							pending.WriteBits(2, 10);
							neededbits -= 10;
						}
					}
					state = BUSY_STATE;
				}
				else if (state == FINISHING_STATE)
				{
					pending.AlignToByte();
					if (!noHeader)
					{
						int adler = engine.GetAdler();
						pending.WriteShortMSB(adler >> 16);
						pending.WriteShortMSB(adler & 0xffff);
					}
					state = FINISHED_STATE;
				}
			}
		}
		return origLength - length;
	}

	internal void SetDictionary(byte[] dict)
	{
		SetDictionary(dict, 0, dict.Length);
	}

	internal void SetDictionary(byte[] dict, int offset, int length)
	{
		if (state != INIT_STATE)
			throw new InvalidOperationException();

		state = SETDICT_STATE;
		engine.SetDictionary(dict, offset, length);
	}

	#endregion
}
