/*
 * Moves bind and define row data between one flat byte array of caller values and the TTC row-data
 * message. Send walks every bind (or only those whose iovector entry has bit 32), encodes each row
 * or array element by OCI type into the outgoing stream, then appends long values too large for
 * inline packing. Receive walks binds whose entry has bit 16 and decodes incoming column data back
 * into the array, filling indicator and length slots beside it. Both use the same offset
 * arithmetic (base plus row or element times skip) and both advance the shared row counter, so
 * consecutive calls handle consecutive rows.
 */
namespace JallaRel.Oracle
{
	using System;
	using System.Text;

	// TTC Row Data packet
	internal class RxdPacket : TtiPacket
	{
		#region Variables

		private const int OCI_CONTINUE = -24200;	// Callback return code: more data follows

		/// <summary>
		/// Indexed by the same position as iovector, so it needs at least as many entries as
		/// iovector when that is set.
		/// </summary>
		OracleBind[] binds;			// Binds array
		/// <summary>
		/// One array holds every bind's data, indicator, length and count slots; each bind finds
		/// its slots through offsets into it.
		/// </summary>
		byte[] values;				// Value buffer
		/// <summary>
		/// Row used to place non-array binds; Send and Receive each increment it once per call.
		/// </summary>
		int nRow;					// Index of current row
		/// <summary>
		/// Per-bind direction flags; when null every bind is processed in both directions.
		/// </summary>
		uint[] iovector;			// Descriptors iovector
		bool bDefine;				// Define (fetch) mode
		/// <summary>
		/// 256-byte scratch area reused for number and cursor decoding, encoded numbers and dates
		/// on send, and carry-over of long data split across callback buffers.
		/// </summary>
		byte[] buffer;				// Scratch buffer

		#endregion

		#region Constructors

		// Constructor for sending (client)
		public RxdPacket
			(
			Communication a_ttic,
			OracleBind[] a_pBind,
			byte[] a_pbValue,
			bool a_bDefine,
			uint[] a_puiIOV,
			int a_sRow
			) : base(a_ttic)
		{
			// Packet code (TTIRXD = 7 = TTIBVC = 7)
			functionCode = 7;
			binds = a_pBind;
			values = a_pbValue;
			iovector = a_puiIOV;
			nRow = a_sRow;
			bDefine = a_bDefine;
			buffer = new byte[256];
		}

		#endregion

		#region Private methods

		// Pack long data
		private byte[] PackLong(OracleBind bind, int row, int nItemIndex, int nMode)
		{
			// Collects a long value by calling c2f and concatenating each piece, then writes a 254
			// marker, chunks of at most 64 bytes each after a length byte, and a zero terminator;
			// with nothing collected only the terminator goes out. Example: 150 bytes are written
			// as chunks of 64, 64 and 22.
			int nTotalSize = 0;
			byte[] abPackedLong = null;
			byte[] abTempPackedLong;

			if (bind.c2f != null)
			{
				OracleBuffer oOracleBuffer;
				int nRetCode = bind.c2f(bind.inctx, new IntPtr(row), nItemIndex,
					out oOracleBuffer);

				// Pieces are gathered only when the first call returns OCI_CONTINUE with a buffer
				// whose indicator is 0 and that holds data; Next moves to the following piece.
				if (nRetCode == OCI_CONTINUE && oOracleBuffer != null &&
					oOracleBuffer.Indicator == 0 && oOracleBuffer.HasData())
				{
					do
					{
						byte[] buf = oOracleBuffer.Buffer;

						if (buf.Length > 0)
						{
							// Each non-empty piece grows the result by reallocating and copying,
							// so the bytes stay contiguous in arrival order.
							abTempPackedLong = new byte[nTotalSize + buf.Length];

							if (abPackedLong != null)
							{
								Buffer.BlockCopy(abPackedLong, 0, abTempPackedLong,
									0, nTotalSize);
							}

							Buffer.BlockCopy(oOracleBuffer.Buffer, 0, abTempPackedLong,
								nTotalSize, buf.Length);

							abPackedLong = abTempPackedLong;
							nTotalSize += buf.Length;
						}
					} while (oOracleBuffer.Next());
				}
			}

			if (abPackedLong != null && abPackedLong.Length > 0)
			{
				send.Add((byte)254); // Indicator
				int nOffset = 0;

				do
				{
					byte bChunkSize = 64;

					// The last chunk shrinks to the remainder, and nTotalSize reaching exactly
					// zero ends the loop.
					if (nTotalSize < bChunkSize)
					{
						bChunkSize = (byte)nTotalSize;
					}

					send.Add(bChunkSize);
					// Length bytes go through send while chunk data is written through the data
					// packet's WriteAdjust.
					ttic.DataPacket.WriteAdjust(abPackedLong, nOffset, bChunkSize);

					nOffset += bChunkSize;
					nTotalSize -= bChunkSize;
				} while (nTotalSize != 0);
			}

			send.Add((sbyte)0); // Terminator

			return abPackedLong;
		}// PackLong

		// Space left in the bind's value buffer after a header of the given size
		private static int ValueSpace(OracleBind bind, int nHeader)
		{
			// Clamps colSize minus the header to 0..256: colSize 22 with a 1-byte length header
			// gives 21, colSize 4000 gives 256, colSize 2 with a 4-byte LOB header gives 0. The
			// cap equals the scratch buffer size.
			int nSpace = bind.colSize - nHeader;

			if (nSpace > 256)
			{
				return 256;
			}

			return nSpace > 0 ? nSpace : 0;
		}// ValueSpace

		#endregion

		// Receive binds from packet buffer
		public override void Receive()
		{
			// The header is consumed by the base class before any row data is read.
			base.Receive();

			OracleBind oOraBind;

			int nRows;

			// With an iovector its length, not binds.Length, sets how many binds are examined.
			if (iovector == null)
			{
				nRows = binds.Length;
			}
			else
			{
				nRows = iovector.Length;
			}

			for (int nBindIndex = 0; nBindIndex < nRows; nBindIndex++)
			{
				// Binds without flag 16 consume nothing from the stream.
				if (iovector == null ||
					(iovector[nBindIndex] & 16u) != 0u) // TOBUF
				{
					oOraBind = binds[nBindIndex];

					int nIters;

					// Array binds carry an element count on the wire; it must lie between 0 and
					// the bound capacity, otherwise an exception is thrown before any value is
					// written.
					if (oOraBind.iters > 0)
					{
						nIters = recv.Get_SB4();

						if (nIters < 0 || nIters > oOraBind.iters)
						{
							throw new System.IO.InvalidDataException(
								"Row data array size exceeds the bound array size.");
						}

						// A nonzero countOffset receives the actual count as 4 bytes in machine
						// byte order.
						if (oOraBind.countOffset != 0)
						{
							Buffer.BlockCopy(BitConverter.GetBytes(nIters), 0, values,
								oOraBind.countOffset, 4);
						}
					}
					else
					{
						nIters = 1;
					}

					for (ushort i = 0; i < nIters; i++)
					{
						int nColSize;
						short nData;
						int nDataIndex;
						int nIndIndex;
						int nLenIndex;

						// Scalar binds are placed by the current row, array binds by element
						// index: valuep 100, valueSkip 22 and row 3 put the data at 166.
						if (oOraBind.iters == 0)
						{
							nDataIndex = oOraBind.valuep +
								(nRow * oOraBind.valueSkip);
							nIndIndex = oOraBind.indp +
								(nRow * oOraBind.indSkip);
							nLenIndex = oOraBind.alenp +
								(nRow * oOraBind.alenSkip);
						}
						else
						{
							nDataIndex = oOraBind.valuep +
								(i * oOraBind.valueSkip);
							nIndIndex = oOraBind.indp +
								(i * oOraBind.indSkip);
							nLenIndex = oOraBind.alenp +
								(i * oOraBind.alenSkip);
						}

						// Long and long raw are streamed into buffers supplied by out_f; without
						// out_f nothing is consumed and the element gets indicator -1 and length
						// 0.
						if (oOraBind.ociType == 8 ||   // long
							oOraBind.ociType == 24)    // long raw
						{
							nData = -1;
							nColSize = 0;

							if (oOraBind.out_f != null)
							{
								int nPartialSize = 0;
								int nPartialIndex = 0;
								int nBufferDataLeft = 0;
								int nBufferDataIndex = 0;

								OracleBuffer oOracleBuffer = null;

								do
								{
									int nRetCode;

									if (bDefine)
										nRetCode = oOraBind.out_f(oOraBind.outctx, new IntPtr(nBindIndex),
											nRow, out oOracleBuffer);
									else
										nRetCode = oOraBind.out_f(oOraBind.outctx, new IntPtr(nBindIndex),
											nRow, out oOracleBuffer);

									// Any return other than OCI_CONTINUE, or no buffer, ends the
									// stream for this value.
									if (nRetCode != OCI_CONTINUE ||
										oOracleBuffer == null)
									{
										break;
									}

									int nSourceOffset;
									int nTargetOffset;

									// Bytes read ahead into the scratch buffer for the previous
									// piece are copied to the start of the new buffer, and reading
									// resumes after them.
									if (nBufferDataLeft > 0)
									{
										Buffer.BlockCopy(buffer, nBufferDataIndex,
											oOracleBuffer.Buffer, 0, nBufferDataLeft);
										nSourceOffset = nBufferDataLeft;
										nTargetOffset = oOracleBuffer.Buffer.Length - nBufferDataLeft;
										nBufferDataLeft = 0;
									}
									else
									{
										nSourceOffset = 0;
										nTargetOffset = oOracleBuffer.Buffer.Length;
									}

									// The loop treats -1 in nPartialSize as the end of the value.
									if (nPartialSize != -1)
									{
										nSourceOffset += recv.ReadBytes(oOracleBuffer.Buffer,
											nSourceOffset, nTargetOffset, ref nPartialSize, ref nPartialIndex);

										if (nSourceOffset > 0)
										{
											oOracleBuffer.Indicator = 0;
										}

										if (nPartialSize != -1)
										{
											// The piece is full but the value continues: read
											// ahead into the scratch buffer, top up this piece
											// with what fits and keep the rest for the next piece.
											if (oOracleBuffer.Buffer.Length - nSourceOffset > 0)
											{
												nBufferDataLeft = recv.ReadBytes(buffer, 0,
													buffer.Length, ref nPartialSize, ref nPartialIndex);
												nBufferDataIndex = oOracleBuffer.Buffer.Length - nSourceOffset;

												Buffer.BlockCopy(buffer, 0, oOracleBuffer.Buffer,
													nSourceOffset, nBufferDataIndex);

												nBufferDataLeft -= nBufferDataIndex;
												nSourceOffset += nBufferDataIndex;
											}
											else
											{
												nBufferDataLeft = 0;
											}
										}
										else
										{
											nBufferDataLeft = 0;
											// The final piece records how many bytes it really
											// holds.
											oOracleBuffer.Length = nSourceOffset;
										}
									}

									// The total across all pieces becomes the element's length.
									nColSize += nSourceOffset;
								} while (nPartialSize != -1 || nBufferDataLeft > 0);

								// With client charset 871 a long (not long raw) in the last buffer
								// is re-encoded from UTF-8: to UTF-16 bytes in Unicode mode,
								// otherwise to the default code page.
								if (ttic.ClientCharset == 871 &&
									oOraBind.ociType == 8 &&
									oOracleBuffer != null)
								{
									byte[] bytes = oOracleBuffer.GetBytes();

									if (ttic.Unicode)
									{
										String utf16 = Encoding.UTF8.GetString(
											bytes, 0, bytes.Length);
										int charCount = utf16.Length;
										byte[] utf8 = new byte[charCount * 2];
										charCount = Encoding.Unicode.GetBytes(utf16, 0,
											charCount, utf8, 0);
										oOracleBuffer.Buffer = utf8;
									}
									else
									{
										String utf16 = Encoding.UTF8.GetString(
											bytes, 0, bytes.Length);
										int charCount = utf16.Length;
										byte[] ansi = new byte[charCount];
										charCount = Encoding.Default.GetBytes(utf16, 0,
											charCount, ansi, 0);
										oOracleBuffer.Buffer = ansi;
									}
								}

								// The indicator follows the long data and is also copied into the
								// last buffer.
								nData = recv.Get_SB2();
								if (oOracleBuffer != null)
								{
									oOracleBuffer.Indicator = nData;
								}
							}
						}
						else if (recv.Get_UB1() != 0)
						{
							// nData stays 0 unless a case marks the value null; it decides below
							// whether the trailing indicator is kept.
							nData = 0;

							switch (oOraBind.ociType)
							{
								case 1:       // string
								case 5:       // null-terminated string
								case 96:      // string
								case 97:      // string

									// Charset 871 data arrives as UTF-8 and is converted;
									// otherwise the bytes are copied as-is, leaving one byte for
									// the terminator of types 5 and 97.
									if (ttic.ClientCharset == 871)
									{
										byte[] abStringData = recv.Get_VarBytes();

										if (abStringData == null)
										{
											nColSize = 0;
										}
										else
										{
											nColSize = abStringData.Length;
										}

										if (ttic.Unicode)
										{
											if (nColSize > 0)
											{
												String utf16 = Encoding.UTF8.GetString(abStringData, 0,
													abStringData.Length);
												// Size counts UTF-16 bytes and is capped at colSize,
												// two less for terminated types: "abc" with colSize
												// 4 and type 5 gives 2 bytes, so one character is
												// written.
												nColSize = utf16.Length * 2;

												if (nColSize >= oOraBind.colSize)
												{
													nColSize = oOraBind.colSize;

													if (oOraBind.ociType == 5 || oOraBind.ociType == 97)
													{
														nColSize -= 2;
													}
												}

												nColSize = Encoding.Unicode.GetBytes(utf16, 0,
													nColSize / 2, values, nDataIndex);
											}

											// Null-terminate (make a Unicode wide character string)
											if (oOraBind.ociType == 5 || oOraBind.ociType == 97)
											{
												values[nDataIndex + nColSize] = 0;
												values[nDataIndex + nColSize + 1] = 0;
											}

											// For defines the stored length becomes a character
											// count rather than a byte count.
											if (bDefine)
											{
												nColSize /= 2;
											}
										}
										else
										{
											if (nColSize > 0)
											{
												String utf16 = Encoding.UTF8.GetString(
													abStringData, 0, abStringData.Length);
												byte[] abAnsi = Encoding.Default.GetBytes(utf16);
												nColSize = abAnsi.Length;

												// Same cap as above, with one byte reserved for the
												// terminator.
												if (nColSize >= oOraBind.colSize)
												{
													nColSize = oOraBind.colSize;

													if (oOraBind.ociType == 5 || oOraBind.ociType == 97)
													{
														nColSize--;
													}
												}

												Buffer.BlockCopy(abAnsi, 0, values, nDataIndex, nColSize);
											}

											// Null-terminate
											if (oOraBind.ociType == 5 || oOraBind.ociType == 97)
											{
												values[nDataIndex + nColSize] = 0;
											}
										}
									}
									else
									{
										// Null-terminate
										if (oOraBind.ociType == 5 || oOraBind.ociType == 97)
										{
											nColSize = recv.ReadBytes(values,
												nDataIndex, oOraBind.colSize - 1);
											values[nDataIndex + nColSize] = 0;
										}
										else
										{
											nColSize = recv.ReadBytes(values,
												nDataIndex, oOraBind.colSize);
										}
									}

									break;

								case 2:       // number
								case 6:       // varnum
								case 187:     // timestamp
								case 188:     // timestamp with time zone
								case 232:     // timestamp with local time zone

									// These types are stored behind a length byte: a 3-byte value
									// occupies 4 bytes with 3 in front.
									nColSize = recv.ReadBytes(values, nDataIndex + 1,
										ValueSpace(oOraBind, 1));
									values[nDataIndex] = (byte)nColSize;
									break;

								case 189:     // interval year to month
								case 190:     // interval day to second

									// Intervals are stored raw, without a length byte.
									nColSize = recv.ReadBytes(values, nDataIndex,
										ValueSpace(oOraBind, 0));
									break;

								case 3:       // integer

									// The number is decoded into a magnitude and a sign flag;
									// magnitudes above int.MaxValue throw, then the value is
									// stored low byte first, so 258 becomes 02 01 00 00.
									nColSize = recv.ReadBytes(buffer, 0, buffer.Length);
									int nNegativeFlag;
									uint ui = OracleNumber.Decode(buffer, 0,
										nColSize, out nNegativeFlag);

									if (ui > int.MaxValue)
									{
										throw new OverflowException(
											"Value was either too large or too small for an Int32.");
									}

									if (nNegativeFlag < 0)
										ui = (uint)(-(int)ui);

									// Convert to little-endian
									values[nDataIndex + 3] = (byte)(ui >> 24);
									values[nDataIndex + 2] = (byte)(ui >> 16);
									values[nDataIndex + 1] = (byte)(ui >> 8);
									values[nDataIndex] = (byte)ui;
									break;

								case 4:       // float

									nColSize = recv.ReadBytes(buffer, 0, buffer.Length);
									// The decoded double is stored in machine byte order.
									double dValue = OracleNumber.Decode(buffer, 0, nColSize);

									Buffer.BlockCopy(BitConverter.GetBytes(dValue),
										0, values, nDataIndex, sizeof(double));
									break;

								case 102:     // cursor
								case 116:     // cursor

									// The wire holds a counted cursor number: count 1 stores one
									// byte, count 2 swaps high and low into little-endian order; a
									// zero cursor marks the value null with nData -1 and any other
									// form throws.
									nColSize = recv.ReadBytes(buffer, 0, buffer.Length);

									if (buffer[0] == 1)
									{
										values[nDataIndex] = buffer[1];
										values[nDataIndex + 1] = 0;
									}
									else if (buffer[0] == 2)
									{
										values[nDataIndex] = buffer[2];
										values[nDataIndex + 1] = buffer[1];
									}
									else if ((nColSize == 2 && buffer[0] == 0 && buffer[1] == 0) ||
										(nColSize == 1 && buffer[0] == 0))
									{
										values[nDataIndex] = 0;
										values[nDataIndex + 1] = 0;
										nData = -1;
									}
									else
									{
										throw new OracleException(1000,
											"ORA-01000: maximum open cursors exceeded");
									}
									break;

								case 112:     // clob
								case 113:     // blob
								case 114:     // bfile

									// From TTC version 6 a 4-byte size precedes the locator; size
									// 0 means only an indicator follows, which is stored directly,
									// and the rest of this element, including the length slot, is
									// skipped.
									if (ttic.TtcVersion >= 6)
									{
										uint nBufferSize = recv.Get_UB4();
										if (nBufferSize == 0)
										{
											nData = recv.Get_SB2();

											if (oOraBind.indp >= 0)
											{
												Buffer.BlockCopy(BitConverter.GetBytes(nData), 0, values,
													nIndIndex, sizeof(short));
											}// if (oOraBind.indp >= 0)

											continue;
										}
									}

									// Locator layout in values: 2-byte type, 2-byte length, then
									// the locator bytes at offset 4.
									nColSize = recv.ReadBytes(values, nDataIndex + 4,
										ValueSpace(oOraBind, 4));
									Buffer.BlockCopy(BitConverter.GetBytes(oOraBind.ociType),
										0, values, nDataIndex, sizeof(short));
									Buffer.BlockCopy(BitConverter.GetBytes(nColSize),
										0, values, nDataIndex + sizeof(short), sizeof(short));

									break;

								case 156:     // date

									// Wire bytes hold century and year each offset by 100 and
									// hour, minute and second offset by 1; they are rewritten in
									// place as a little-endian 16-bit year and zero-based time
									// fields, so 121 and 103 become 2103, stored as 0x37 0x08.
									nColSize = recv.ReadBytes(values, nDataIndex,
										ValueSpace(oOraBind, 0));
									int nTemp = (values[nDataIndex] - 100) * 100 +
										values[nDataIndex + 1] - 100;
									values[nDataIndex] = (byte)nTemp;
									values[nDataIndex + 1] = (byte)(nTemp >> 8);
									values[nDataIndex + 4] = (byte)(values[nDataIndex + 4] - 1);
									values[nDataIndex + 5] = (byte)(values[nDataIndex + 5] - 1);
									values[nDataIndex + 6] = (byte)(values[nDataIndex + 6] - 1);
									break;

								default:

									// Other types take the counted bytes truncated to colSize; a
									// null result gives length 0.
									byte[] buf = recv.Get_VarBytes();
									if (buf == null)
									{
										nColSize = 0;
									}
									else
									{
										nColSize = buf.Length;
									}

									if (nColSize >= oOraBind.colSize)
									{
										nColSize = oOraBind.colSize;
									}

									if (buf != null)
									{
										Buffer.BlockCopy(buf, 0, values, nDataIndex, nColSize);
									}

									break;
							}// switch (oOraBind.ociType)

							// Every present value is followed by an indicator; it replaces nData
							// only when no case set it, so a null cursor keeps -1.
							if (nData == 0)
							{
								nData = recv.Get_SB2();
							}
							else
							{
								recv.Get_SB2();
							}
						}
						else
						{
							// Absent value: its bytes are skipped and the indicator is kept only
							// when it equals 3105, otherwise forced to -1.
							recv.SkipVarBytes();

							nColSize = 0;
							nData = recv.Get_SB2();

							if (nData != 3105)
							{
								nData = -1;
							}
						}

						// A negative indp means no indicator slot; the indicator is written as 2
						// bytes, low first.
						if (oOraBind.indp >= 0)
						{
							values[nIndIndex] = (byte)nData;
							values[nIndIndex + 1] = (byte)(nData >> 8);
						}

						// The length slot keeps the low 16 bits of nColSize.
						if (oOraBind.alenp > 0)
						{
							values[nLenIndex] = (byte)nColSize;
							values[nLenIndex + 1] = (byte)(nColSize >> 8);
						}
					}// for (ushort i = 0; i < nIters; i++)
				}// if (bind was not empty) 
			}// for (int nBindIndex = 0; nBindIndex < nRows; nBindIndex++)

			// Advancing after all binds makes the next Receive fill the next row of scalar binds.
			nRow++;
		}// Receive

		// Send function (with packet send)
		public override void Send()
		{
			// The message starts with function byte 7 before any bind data.
			send.Add((byte)7);

			OracleBind oOraBind;

			byte[] buffer;
			int offset;
			int nSize;

			int nRows;

			if (iovector == null)
			{
				nRows = binds.Length;
			}
			else
			{
				nRows = iovector.Length;
			}

			int nBindIndex;
			int nDataIndex;
			int nIndIndex;
			int nLenIndex;
			string str;
			int nLongSize;

			for (nBindIndex = 0; nBindIndex < nRows; nBindIndex++)
			{
				// Only binds flagged 32 are sent.
				if (iovector == null || (iovector[nBindIndex] & 32u) != 0u) // FROMBUF
				{
					oOraBind = binds[nBindIndex];

					int nIters;

					// Write array size (create rowsets)
					if (oOraBind.iters > 0)
					{
						// Array binds send their bound count, then every bound element.
						send.Add(oOraBind.iters);
						nIters = oOraBind.iters;
					}
					else
					{
						// A scalar bind of ociType 0 contributes no data.
						if (oOraBind.ociType == 0)
						{
							nIters = 0;
						}
						else
						{
							// Process a single row
							nIters = 1;
						}
					}

					for (ushort i = 0; i < nIters; i++)
					{
						if (oOraBind.iters == 0)
						{
							nDataIndex = oOraBind.valuep +
								(nRow * oOraBind.valueSkip);
							nIndIndex = oOraBind.indp +
								(nRow * oOraBind.indSkip);
						}
						else
						{
							nDataIndex = oOraBind.valuep +
								(i * oOraBind.valueSkip);
							nIndIndex = oOraBind.indp +
								(i * oOraBind.indSkip);
						}

						offset = nSize = 0;

						switch (oOraBind.ociType)
						{
							case 102:   // cursor type

							case 116:   // cursor type

								// Cursor numbers go out counted: 0 becomes a single zero byte, a
								// value with a zero high byte becomes 1 and that byte, otherwise
								// 2, high, low; 300 (0x012C) becomes 02 01 2C.
								if (values[nDataIndex] == 0 && values[nDataIndex + 1] == 0)
								{
									buffer = new byte[1];
									buffer[0] = 0;
								}
								else if (values[nDataIndex + 1] == 0)
								{
									buffer = new byte[2];
									buffer[0] = 1;
									buffer[1] = values[nDataIndex];
								}
								else
								{
									buffer = new byte[3];
									buffer[0] = 2;
									buffer[1] = values[nDataIndex + 1];
									buffer[2] = values[nDataIndex];
								}

								nSize = buffer.Length;
								send.Add(buffer, offset, nSize);

								// Cursors bypass the indicator check and the common write at the
								// end of the loop.
								continue;

							case 8:     // long type
							case 24:    // long raw type

								// Longer values are packed after all binds
								if (oOraBind.colSize <= ttic.MaxStringSize)
								{
									// Longs up to MaxStringSize are packed inline in bind order;
									// larger ones wait for the pass after all binds.
									PackLong(oOraBind, nBindIndex,
										nRow, (int)i);
								}

								continue;
						}

						// The value is sent when there is no indicator slot or both indicator
						// bytes are zero; any other indicator sends a null buffer.
						if (oOraBind.indp < 0 ||
							(values[nIndIndex] == 0 && values[nIndIndex + 1] == 0))
						{
							switch (oOraBind.ociType)
							{
								case 1:     // string
								case 5:     // null-terminated string
								case 96:    // string
								case 97:    // string

									// The actual length comes from the length slot when one
									// exists, else from colSize.
									if (oOraBind.alenp != 0)
									{
										if (oOraBind.iters == 0)
										{
											nLenIndex = oOraBind.alenp + (nRow * oOraBind.alenSkip);
										}
										else
										{
											nLenIndex = oOraBind.alenp + (i * oOraBind.alenSkip);
										}

										nLongSize = BitConverter.ToInt16(values, nLenIndex);
									}
									else
									{
										nLongSize = oOraBind.colSize;
									}

									// Length
									if (ttic.ClientCharset == 871)
									{
										// Convert from client charset to UTF-8.
										if (ttic.Unicode)
										{
											// Types 1 and 96 use the full length, as do terminated
											// types whose last character is nonzero; otherwise the
											// length stops at the first zero character, so Unicode
											// "ab" followed by zeros in 8 bytes gives 4.
											if (oOraBind.ociType == 1 || oOraBind.ociType == 96 ||
												(values[nDataIndex + nLongSize - 2] != 0 ||
												values[nDataIndex + nLongSize - 1] != 0))
											{
												nSize = nLongSize;
											}
											else
											{
												nSize = 0;
												for (int j = nDataIndex;
													j < nDataIndex + nLongSize && (values[j] != 0 || values[j + 1] != 0);
													j += 2)
												{
													nSize += 2;
												}
											}

											// The text is re-encoded as UTF-8, so nSize becomes
											// the UTF-8 byte count.
											str = Encoding.Unicode.GetString(values, nDataIndex, nSize);
											buffer = Encoding.UTF8.GetBytes(str);
											nSize = buffer.Length;
										}
										else
										{
											// Convert from client charset to UTF-8.
											if (oOraBind.ociType == 1 || oOraBind.ociType == 96 ||
												(values[nDataIndex + nLongSize - 1] != 0))
											{
												nSize = nLongSize;
											}
											else
											{
												nSize = 0;
												for (int j = nDataIndex; j < nDataIndex + nLongSize && values[j] != 0; j++)
												{
													nSize++;
												}
											}

											String utf16 = Encoding.Default.GetString(values, nDataIndex, nSize);
											buffer = Encoding.UTF8.GetBytes(utf16);
											nSize = buffer.Length;
										}
									}
									else
									{
										// Without conversion the bytes go straight from values,
										// counting up to the first zero for terminated types.
										if (oOraBind.ociType == 1 || oOraBind.ociType == 96)
										{
											nSize = nLongSize;
										}
										else
										{
											nSize = 0;
											for (int j = nDataIndex;
												j < nDataIndex + nLongSize && values[j] != 0;
												j++)
											{
												nSize++;
											}
										}// if (oOraBind ...

										buffer = values;
										offset = nDataIndex;
									}
									break;

								case 3:      // Integer

									// Integers are encoded from their absolute value plus a sign
									// flag into the scratch buffer.
									buffer = this.buffer;
									int nNumberValue = BitConverter.ToInt32(values, nDataIndex);
									nSize = OracleNumber.Encode(
										(uint)Math.Abs(nNumberValue), buffer, 0, nNumberValue > 0);
									break;

								case 4:      // Float

									buffer = this.buffer;
									nSize = OracleNumber.Encode(
										BitConverter.ToDouble(values, nDataIndex), buffer, 0);
									break;

								case 6:      // Varnum

									// Varnum keeps its length in its first byte and is sent
									// without that byte.
									nSize = values[nDataIndex];
									buffer = values;
									offset = nDataIndex + 1;
									break;

								case 112:    // Clob
								case 113:    // Blob
								case 114:    // Bfile

									// LOB length sits at offset 2 and locator bytes at offset 4;
									// length 0 sends null, and from TTC version 6 the length also
									// goes out first as 4 bytes.
									nSize = BitConverter.ToInt16(values, nDataIndex + 2);
									if (nSize == 0)
									{
										buffer = null;
										break;
									}

									buffer = values;
									offset = nDataIndex + 4;

									if (ttic.TtcVersion >= 6)
									{
										send.Add((uint)nSize);
									}
									break;

								case 187:    // Timestamp
								case 188:    // Timestamp with time zone
								case 232:    // Timestamp with local time zone

									// A zero colSize sends null; otherwise the leading length byte
									// is used, capped at 11 except for type 188.
									nSize = oOraBind.colSize;
									if (nSize == 0)
									{
										buffer = null;
										break;
									}

									nSize = values[nDataIndex];
									if (oOraBind.ociType != 188 && nSize > 11)
									{
										nSize = 11;
									}

									buffer = values;
									offset = nDataIndex + 1;
									break;

								case 189:    // Interval year to month
								case 190:    // Interval day to second

									nSize = oOraBind.colSize;
									if (nSize == 0)
									{
										buffer = null;
										break;
									}

									buffer = values;
									offset = nDataIndex;
									break;

								case 156:	// Datetime

									// Reverses the Receive layout: year 2103 becomes 121 and 103,
									// and time fields regain their +1 offsets, giving 7 bytes.
									buffer = this.buffer;
									short shValue = (short)((values[nDataIndex + 1] << 8) + values[nDataIndex]);
									buffer[0] = (byte)(shValue / 100 + 100);
									buffer[1] = (byte)(shValue % 100 + 100);
									buffer[2] = values[nDataIndex + 2]; // month
									buffer[3] = values[nDataIndex + 3]; // day
									buffer[4] = (byte)(values[nDataIndex + 4] + 1); // hour
									buffer[5] = (byte)(values[nDataIndex + 5] + 1); // minute
									buffer[6] = (byte)(values[nDataIndex + 6] + 1); // second
									nSize = 7;
									break;

								default:

									// The length comes from the length slot when present, else
									// from colSize.
									if (oOraBind.alenp != 0)
									{
										if (oOraBind.iters == 0)
										{
											nLenIndex = oOraBind.alenp + (nRow * oOraBind.alenSkip);
										}
										else
										{
											nLenIndex = oOraBind.alenp + (i * oOraBind.alenSkip);
										}

										nSize = BitConverter.ToInt16(values, nLenIndex);
									}
									else
									{
										nSize = oOraBind.colSize;
									}

									buffer = values;
									offset = nDataIndex;
									break;
							}
						}
						else
						{
							// NULL value
							buffer = null;
						}

						// Every element other than cursors and longs is written here; a null
						// buffer stands for a null value.
						send.Add(buffer, offset, nSize);
					}// for (ushort i = 0; i < nIters; i++)
				}// if (iovector == null || (iovector[nBindIndex] & FROMBUF) > 0)
			}// for (nBindIndex = 0; nBindIndex < nRows; nBindIndex++)

			// The second pass appends longs larger than MaxStringSize after all other bind data,
			// using the same flag 32 test.
			for (int i = 0; i < nRows; i++)
			{
				oOraBind = binds[i];

				if (
					(iovector == null || (iovector[i] & 32u) != 0u) &&
					(oOraBind.ociType == 8 || oOraBind.ociType == 24) &&
					oOraBind.colSize > ttic.MaxStringSize)
				{
					PackLong(oOraBind, i, nRow, 0);
				}
			}

			// The next Send then encodes the next row of scalar binds.
			nRow++;
		}// Send

		// Properties
		public int NextRowIndex
		{
			get
			{
				return nRow;
			}

			// Setting it lets the caller restart or jump to a row before the next Send or Receive.
			set
			{
				nRow = value;
			}
		}

		/// <summary>
		/// Decides whether Unicode string lengths stored by Receive are character counts.
		/// </summary>
		public bool IsDefine
		{
			set
			{
				bDefine = value;
			}
		}

		/// <summary>
		/// Changes which binds, and how many, both directions process.
		/// </summary>
		public uint[] Iovector
		{
			set
			{
				iovector = value;
			}
		}		
	}// Class RxdPacket
}
