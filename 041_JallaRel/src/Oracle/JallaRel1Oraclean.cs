/*
 * Decodes Oracle wire bytes for timestamp codes 187, 188 and 232 and for day-to-second interval
 * code 190, and encodes those values plus LOB locators, cursor numbers and year-to-month intervals
 * back into buffers. Every other code falls through to JallaRel1Oraclel. Timestamp reading and
 * writing share one layout: a length byte, century and year each plus 100, month, day, and hour,
 * minute and second each plus one. Nanoseconds follow as four big-endian bytes, and code 188 adds
 * its offset as hour plus 20 and minute plus 60. Code 232 is shifted by the local zone offset and
 * code 188 by its own stored offset.
 */
using System;
using System.Text;
using JallaRel.Common;

namespace JallaRel.Oracle
{
	internal class JallaRel1Oraclean : JallaRel1Oraclel
	{
		public JallaRel1Oraclean(JallaRel1Oracleu connection, int fromCode, int convertForm)
			: base( ( JallaRel1Oraclef )connection, fromCode, convertForm )
		{
		}

		/// <summary>
		/// The local time zone's UTC offset at the given time; code 232 is shifted by its negation
		/// in both directions. A date before year 1 or past the month's end takes the zone's
		/// standard offset.
		/// </summary>
		private static TimeSpan GetLocalTimeZoneOffset(int year, int month, int day, int hours, int minutes, DateTimeKind kind)
		{
			// DateTime.DaysInMonth rejects a year below 1, and the DateTime constructor rejects an
			// impossible day. This guard keeps negative years (reading accepts down to -4712) and
			// days such as 31 April from throwing.
			if ( year < 1 || day > DateTime.DaysInMonth( year, month ) ) return TimeZoneInfo.Local.BaseUtcOffset;

			return TimeZoneInfo.Local.GetUtcOffset( new DateTime( year, month, day, hours, minutes, 0, kind ) );
		}

		public override OracleTimeStamp b(byte[] arBytes, int intOffset, int intLen)
		{
			switch ( e() )
			{
				case 187:
				case 188:
				case 232:
					{
						// The leading byte is the length of the value that follows, so zero means
						// the column holds no value.
						if ( arBytes[intOffset] == 0 ) return OracleTimeStamp.Null;

						// The length byte is skipped, but later tests read it back through
						// arBytes[intOffset - 1].
						intOffset += 1;

						// Time fields are stored plus one, so a stored byte 13 is hour 12. A
						// stored 0 wraps to 255 in the byte cast and then fails the range check
						// below.
						byte hours = ( byte )(arBytes[intOffset + 4] - 1);
						byte minutes = ( byte )(arBytes[intOffset + 5] - 1);
						byte seconds = ( byte )(arBytes[intOffset + 6] - 1);

						int nanosecond;
						// Nanoseconds exist only when the length exceeds 7, as four big-endian
						// bytes. For example, 00 0F 42 40 gives 1,000,000.
						if ( arBytes[intOffset - 1] > 7 )
							nanosecond = (arBytes[intOffset + 7] << 24) | (arBytes[intOffset + 8] << 16) | (arBytes[intOffset + 9] << 8) | arBytes[intOffset + 10];
						else
							nanosecond = 0;

						// Century and year-in-century are each stored plus 100. Bytes 120 and 124
						// give (20 * 100) + 24 = 2024, and bytes 95 and 100 give -500.
						Int16 year = ( Int16 )((arBytes[intOffset] - 100) * 100 + (arBytes[intOffset + 1] - 100));
						byte month = arBytes[intOffset + 2];
						byte day = arBytes[intOffset + 3];

						// Out-of-range fields produce OracleTimeStamp.Null instead of an
						// exception.
						if ( year < -4712 || year > 9999 || month < 1 || month > 12 || day < 1 || day > 31
							|| hours < 0 || hours > 23 || minutes < 0 || minutes > 59 || seconds < 0 || seconds > 59 )
							return OracleTimeStamp.Null;

						string timeZone;
						int offsetHours, offsetMinutes;

						// Only code 188 carries an explicit offset, and only when the length
						// exceeds 11. Stored bytes 15 and 60 give hours -5 and minutes 0, which
						// renders as "-05:00".
						if ( e() == 188 )
						{
							if ( arBytes[intOffset - 1] <= 11 ) offsetHours = 0;
							else offsetHours = arBytes[intOffset + 11] - 20;

							if ( arBytes[intOffset - 1] <= 11 ) offsetMinutes = 0;
							else offsetMinutes = arBytes[intOffset + 12] - 60;

							// The sign comes from the hours, or from the minutes when the hours
							// are zero, so an offset of -30 minutes renders as "-00:30".
							if ( offsetHours < 0 || ( offsetHours == 0 && offsetMinutes < 0 ) )
								timeZone = "-";
							else
								timeZone = "+";

							timeZone += Math.Abs( offsetHours ).ToString( "00" ) + ':' + Math.Abs( offsetMinutes ).ToString( "00" );
						}
						else
						{
							timeZone = "";
							offsetHours = 0;
							offsetMinutes = 0;
						}

						// Codes 232 and 188 pass a negated zone offset to OracleTimeStamp.a, which
						// adjusts the date and time fields in place. Code 187 values are kept
						// exactly as stored.
						if ( e() == 232 || e() == 188 )
						{
							TimeSpan offset;

							if ( e() == 232 )
								offset = -GetLocalTimeZoneOffset( year, month, day, hours, minutes, DateTimeKind.Utc );
							else
								offset = new TimeSpan( -offsetHours, -offsetMinutes, 0 );

							OracleTimeStamp.a( ref year, ref month, ref day, ref hours, ref minutes, offset, false );
						}

						// The zone text is empty except for code 188. c() supplies the
						// OracleDbType this converter was built for.
						return new OracleTimeStamp( year, month, day, hours, minutes, seconds, nanosecond, timeZone, c() );
					}
			}

			return base.b( arBytes, intOffset, intLen );
		}

		public override OracleIntervalDS d(byte[] arBytes, int intOffset, int intLen)
		{
			switch ( e() )
			{
				case 190: // intervalds
					{
						// Unlike the timestamp reader, this path tests only for a null buffer, not
						// for a zero length byte.
						if ( arBytes == null ) return OracleIntervalDS.Null;

						// Days are a big-endian 32-bit value with the top bit flipped. 80 00 00 05
						// gives 5, and 7F FF FF FF gives -1.
						int days = (arBytes[intOffset] ^ 128) << 24 | arBytes[intOffset + 1] << 16 | arBytes[intOffset + 2] << 8 | arBytes[intOffset + 3];

						// Hours, minutes and seconds are stored plus 60, so a byte of 58 is -2.
						int hours = arBytes[intOffset + 4] - 60;
						int minutes = arBytes[intOffset + 5] - 60;
						int seconds = arBytes[intOffset + 6] - 60;
						int nanoseconds = (arBytes[intOffset + 7] ^ 128) << 24 | arBytes[intOffset + 8] << 16 | arBytes[intOffset + 9] << 8 | arBytes[intOffset + 10];

						// Values outside these ranges return default(OracleIntervalDS) rather than
						// OracleIntervalDS.Null.
						if ( days < -999999999 || days > 999999999 || hours < -23 || hours > 23
							|| minutes < -59 || minutes > 59 || seconds < -59 || seconds > 59
							|| nanoseconds < -999999999 || nanoseconds > 999999999 )
							return default(OracleIntervalDS);

						return new OracleIntervalDS( days, hours, minutes, seconds, nanoseconds );
					}
			}

			return base.d( arBytes, intOffset, intLen );
		}

		public override JallaRel1Oraclet a(byte[] arBuffer, int intOffset, bool ttc)
		{
			// A first byte of 1 means a cursor number follows in the next byte. Any other value
			// yields a JallaRel1Oracleac built only from the connection.
			if ( arBuffer[intOffset] == 1 )
				return new JallaRel1Oracleac( d(), arBuffer[intOffset + 1], 3, JallaRel1Oracleb.c );

			return new JallaRel1Oracleac( d() );
		}

		public override void a(byte[] arBuffer, int intOffset, Object value)
		{
			// Any failure in these writers is rethrown as an InvalidOperationException with the
			// ConvertFailed text. That includes a cast of value to the wrong type.
			try
			{
				switch ( e() )
				{
					case 112:
					case 113:
						{
							if ( value == null || value == System.DBNull.Value ) return;

							JallaRel1Oracles lob = (JallaRel1Oracles)value;

							// The locator is laid out as the first two bytes of BitConverter's
							// encoding of q(), followed by every byte from p().
							Buffer.BlockCopy( BitConverter.GetBytes( lob.q() ), 0, arBuffer, intOffset, 2 );
							Buffer.BlockCopy( lob.p(), 0, arBuffer, intOffset + 2, lob.p().Length );

							break;
						}

					case 102: // refCursor
					case 116:
						{
							if ( value == null || value == System.DBNull.Value ) return;
							JallaRel1Oracleac cursor = (JallaRel1Oracleac)value;

							// This mirrors the cursor reader: number 0 writes a single 0 byte, and
							// any other number writes 1 and then the number cut to one byte.
							if ( cursor.k() == 0 )
							{
								arBuffer[intOffset] = 0;
							}
							else
							{
								arBuffer[intOffset] = 1;
								arBuffer[intOffset + 1] = ( byte )cursor.k();
							}

							break;
						}

					case 187:
					case 188:
					case 232:
						{
							if ( value == null || value == System.DBNull.Value ) return;
							OracleTimeStamp newValue = (OracleTimeStamp)value;

							// The length byte is cleared so that the checks below pick the layout.
							// A TimeStampTZ value gets 13, a value with nanoseconds gets 11, and
							// anything else gets 7.
							arBuffer[intOffset] = 0;
							intOffset++;

							if (newValue.TimeStampType == OracleDbType.TimeStampTZ)
							{
								sbyte offsetHours = ( sbyte )newValue.TimeZoneOffset.Hours;
								sbyte offsetMinutes = ( sbyte )newValue.TimeZoneOffset.Minutes;

								if ( newValue.TimeStampType == OracleDbType.TimeStampTZ || offsetHours != 0 || offsetMinutes != 0 )
								{
									// The offset bytes use the reader's biases. For example,
									// +05:30 is written as 25 and 90.
									arBuffer[intOffset - 1] = 13;
									arBuffer[intOffset + 11] = ( byte )(offsetHours + 20);
									arBuffer[intOffset + 12] = ( byte )(offsetMinutes + 60);
								}
							}

							// Length 11 is set only when no offset layout was chosen. A
							// TimeStampTZ value keeps 13, which also carries nanoseconds.
							if ( newValue.Nanosecond != 0 && arBuffer[intOffset - 1] == 0 )
							{
								arBuffer[intOffset - 1] = 11;
							}

							if ( arBuffer[intOffset - 1] == 0 ) arBuffer[intOffset - 1] = 7;
							Int16 year = ( Int16 )newValue.Year;
							byte month = ( byte )newValue.Month;
							byte day = ( byte )newValue.Day;
							byte hours = ( byte )newValue.Hour;
							byte minutes = ( byte )newValue.Minute;
							byte seconds = ( byte )newValue.Second;
							int nanosecond = newValue.Nanosecond;

							// This is the reverse of the reading shift, with the flag set to true.
							// For code 232 the local offset is taken with the fields read as local
							// time.
							if ( e() == 232 || e() == 188 )
							{
								TimeSpan offset;

								if ( e() == 232 )
									offset = -GetLocalTimeZoneOffset( year, month, day, hours, minutes, DateTimeKind.Local );
								else
									offset = -newValue.TimeZoneOffset;

								OracleTimeStamp.a( ref year, ref month, ref day, ref hours, ref minutes, offset, true );
							}

							// The year is split into century and year-in-century, each plus 100,
							// so 2024 is written as 120 and 124.
							arBuffer[intOffset] = ( byte )( ( year / 100 ) % 100 + 100 );
							arBuffer[intOffset + 1] = ( byte )( year % 100 + 100 );
							arBuffer[intOffset + 2] = month;
							arBuffer[intOffset + 3] = day;
							arBuffer[intOffset + 4] = ( byte )( hours + 1 );
							arBuffer[intOffset + 5] = ( byte )( minutes + 1 );
							arBuffer[intOffset + 6] = ( byte )( seconds + 1 );

							// Nanoseconds are written only for lengths 11 and 13, which matches
							// the reader's length above 7 test.
							if ( arBuffer[intOffset - 1] >= 11 )
							{
								arBuffer[intOffset + 7] = ( byte )(nanosecond >> 24);
								arBuffer[intOffset + 8] = ( byte )(nanosecond >> 16);
								arBuffer[intOffset + 9] = ( byte )(nanosecond >> 8);
								arBuffer[intOffset + 10] = ( byte )nanosecond;
							}

							break;
						}

					case 190:
						{
							if ( value == null || value == System.DBNull.Value ) return;
							OracleIntervalDS newValue = (OracleIntervalDS)value;

							if ( newValue.IsNull )
							{
								// A null interval is written as all 11 bytes zero.
								for ( int i = 0; i < 11; i++ ) arBuffer[intOffset + i] = 0;
								return;
							}

							// Days are written big-endian with the top bit flipped, the inverse of
							// d(). -1 becomes 7F FF FF FF.
							arBuffer[intOffset] = ( byte )(newValue.Days >> 24 ^ 128);
							arBuffer[intOffset + 1] = ( byte )(newValue.Days >> 16);
							arBuffer[intOffset + 2] = ( byte )(newValue.Days >> 8);
							arBuffer[intOffset + 3] = ( byte )newValue.Days;

							arBuffer[intOffset + 4] = ( byte )(newValue.Hours + 60);
							arBuffer[intOffset + 5] = ( byte )(newValue.Minutes + 60);
							arBuffer[intOffset + 6] = ( byte )(newValue.Seconds + 60);

							int nanoseconds = newValue.Nanoseconds;
							arBuffer[intOffset + 7] = ( byte )(nanoseconds >> 24 ^ 128);
							arBuffer[intOffset + 8] = ( byte )(nanoseconds >> 16);
							arBuffer[intOffset + 9] = ( byte )(nanoseconds >> 8);
							arBuffer[intOffset + 10] = ( byte )nanoseconds;

							break;
						}

					// A year-to-month interval is four big-endian year bytes with the top bit
					// flipped, then the months plus 60. A null value is written as five zero
					// bytes.
					case 189:
						{
							if ( value == null || value == System.DBNull.Value ) return;
							OracleIntervalYM newValue = (OracleIntervalYM)value;

							if ( newValue.IsNull )
							{
								for ( int i = 0; i < 5; i++ ) arBuffer[intOffset + i] = 0;
								return;
							}

							arBuffer[intOffset] = ( byte )(newValue.Years >> 24 ^ 128);
							arBuffer[intOffset + 1] = ( byte )(newValue.Years >> 16);
							arBuffer[intOffset + 2] = ( byte )(newValue.Years >> 8);
							arBuffer[intOffset + 3] = ( byte )newValue.Years;

							arBuffer[intOffset + 4] = ( byte )(newValue.Months + 60);

							break;
						}

					default:
						{
							// Any other code is handed to JallaRel1Oraclel, which passes it
							// straight to DbBufferConverter.
							base.a( arBuffer, intOffset, value );
							break;
						}
				}
			}
			catch
			{
				throw new InvalidOperationException( String.Format( JallaRel1Oracler.a( "ConvertFailed" ), typeof( System.Object ), FromType ) );
			}
		}
	}
}
