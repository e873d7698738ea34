/*
 * Converts between Oracle wire buffers and the driver's value types for timestamps, day-second and
 * year-month intervals, LOB locators and cursors, for a direct session. Each method switches on
 * the base class's TypeCode, and any type code it does not handle goes to the base
 * OracleBufferConverter. Timestamp buffers begin with a length byte (0 for null), then 7 date-time
 * bytes, 4 optional nanosecond bytes and 2 optional zone bytes. The reader and SetValue are
 * inverses: they use the same byte biases and both call OracleTimeStamp.ConvertDate with the zone
 * offset for zoned types. Several methods catch any failure and rethrow it as
 * InvalidOperationException built from the "ConvertFailed" resource.
 */
using System;

namespace JallaRel.Oracle
{
    internal class OracleBufferConverterDirect : OracleBufferConverter
    {
        /// <summary>
        /// Values compared against TypeCode to choose a branch in each method below.
        /// </summary>
        private const int CursorTypeCode = 102;
        private const int ClobTypeCode = 112;
        private const int BlobTypeCode = 113;
        private const int BFileTypeCode = 114;
        private const int CFileTypeCode = 115;
        private const int ResultSetTypeCode = 116;
        private const int TimeStampTypeCode = 187;
        private const int TimeStampTZTypeCode = 188;
        private const int IntervalYMTypeCode = 189;
        private const int IntervalDSTypeCode = 190;
        private const int TimeStampLocalTZTypeCode = 232;

        public OracleBufferConverterDirect(OracleSessionDirect session, int typeCode, int charsetForm)
            : base(session, typeCode, charsetForm)
        {
        }

        /// <summary>
        /// The local time zone's UTC offset at the given time, which local-time-zone timestamps
        /// are shifted by in both directions. A date before year 1 or past the month's end takes
        /// the zone's standard offset.
        /// </summary>
        private static TimeSpan GetLocalTimeZoneOffset(int year, int month, int day, int hour, int minute, DateTimeKind kind)
        {
            // The year check comes first so that DaysInMonth, which rejects years below 1, is
            // never called with one. An impossible day such as February 30 also falls back: 30 is
            // greater than 28, so the standard offset is used instead of building a DateTime that
            // would throw.
            if (year < 1 || day > DateTime.DaysInMonth(year, month))
                return TimeZoneInfo.Local.BaseUtcOffset;

            // Callers pass Utc when decoding stored values and Local when encoding values for
            // writing.
            return TimeZoneInfo.Local.GetUtcOffset(new DateTime(year, month, day, hour, minute, 0, kind));
        }

        public override OracleTimeStamp GetOracleTimeStamp(byte[] buffer, int offset, int length)
        {
            OracleTimeStamp timeStamp;

            switch (TypeCode)
            {
                case TimeStampTypeCode:
                case TimeStampTZTypeCode:
                case TimeStampLocalTZTypeCode:
                    // The first byte is the length of the encoded value, and zero marks a null
                    // timestamp.
                    if (buffer[offset] == 0) // Null
                    {
                        timeStamp = OracleTimeStamp.Null;
                    }
                    else
                    {
                        // After this step buffer[offset - 1] is the length byte, and it decides
                        // below whether nanosecond and zone bytes follow.
                        offset += 1;

                        // Century and year-of-century are each stored plus 100: bytes 120 and 123
                        // give 20*100 + 23 = 2023, and bytes 53 and 88 give -47*100 - 12 = -4712.
                        short year = (short)((buffer[offset + 0] - 100) * 100 + (buffer[offset + 1] - 100));
                        byte month = buffer[offset + 2];
                        byte day = buffer[offset + 3];

                        // Time fields are stored plus one, so byte 13 is hour 12; a zero byte
                        // wraps to 255 through the byte cast and is then rejected by the range
                        // check.
                        byte hour = (byte)(buffer[offset + 4] - 1);
                        byte minute = (byte)(buffer[offset + 5] - 1);
                        byte second = (byte)(buffer[offset + 6] - 1);

                        int nanosecond;
                        // A length above 7 means four big-endian nanosecond bytes follow the seven
                        // date-time bytes.
                        if (buffer[offset - 1] > 7)
                        {
                            nanosecond = (buffer[offset + 7] << 24) | (buffer[offset + 8] << 16) | (buffer[offset + 9] << 8) | buffer[offset + 10];
                        }
                        else
                        {
                            nanosecond = 0;
                        }

                        // Return OracleTimeStamp.Null if the data from the database is invalid
                        if (year < -4712 || year > 9999 || month < 1 || month > 12 || day < 1 || day > 31 || hour < 0 || hour > 23 || minute < 0 || minute > 59 || second < 0 || second > 59)
                        {
                            return OracleTimeStamp.Null;
                        }

                        string timeZone;
                        int tzHours, tzMinutes;
                        if (TypeCode == TimeStampTZTypeCode)
                        {
                            // With 11 bytes or fewer no zone bytes are present, and the zone is
                            // taken as +00:00. Otherwise the hour is stored plus 20 and the minute
                            // plus 60: bytes 25 and 90 give "+05:30", bytes 15 and 60 give
                            // "-05:00", and bytes 20 and 30 give "-00:30".
                            if (buffer[offset - 1] <= 11)
                            {
                                tzHours = 0;
                                tzMinutes = 0;
                            }
                            else
                            {
                                tzHours = buffer[offset + 11] - 20;
                                tzMinutes = buffer[offset + 12] - 60;
                            }

                            if (tzHours < 0 || (tzHours == 0 && tzMinutes < 0))
                                timeZone = "-";
                            else
                                timeZone = "+";
                            
                            timeZone += Math.Abs(tzHours).ToString("00") + ":" + Math.Abs(tzMinutes).ToString("00");
                        }
                        else
                        {
                            timeZone = "";
                            tzHours = 0;
                            tzMinutes = 0;
                        }

                        // Stored values are shifted here into the zone's local time, using the
                        // negated zone offset or the negated local time zone offset.
                        if (TypeCode == TimeStampLocalTZTypeCode || TypeCode == TimeStampTZTypeCode)
                        {
                            TimeSpan timeOffset;
                            if (TypeCode == TimeStampLocalTZTypeCode)
                            {
                                // The offset is computed at the stored time treated as UTC, so it
                                // follows the local zone's daylight rules for that date.
                                timeOffset = -GetLocalTimeZoneOffset(year, month, day, hour, minute, DateTimeKind.Utc);
                            }
                            else
                            {
                                timeOffset = new TimeSpan(-tzHours, -tzMinutes, 0);
                            }

                            OracleTimeStamp.ConvertDate(ref year, ref month, ref day, ref hour, ref minute, timeOffset, false);
                        }

                        try
                        {
                            // An ArgumentException from the constructor is turned into an
                            // OracleException with code -1 that keeps the message.
                            timeStamp = new OracleTimeStamp(year, month, day, hour, minute, second, nanosecond, timeZone, OracleDbType);
                        }
                        catch (ArgumentException ex)
                        {
                            throw new OracleException(-1, ex.Message);
                        }
                    }
                    break;
                default:
                    return base.GetOracleTimeStamp(buffer, offset, length);
            }

            return timeStamp;
        }

        public override OracleIntervalDS GetOracleIntervalDS(byte[] buffer, int offset, int length)
        {
            switch (TypeCode)
            {
                case IntervalDSTypeCode:
                    // Unlike timestamps, interval buffers have no length byte here; offset points
                    // straight at the first data byte.
                    if (buffer == null)
                    {
                        return OracleIntervalDS.Null;
                    }

                    // Days are a big-endian 32-bit value with the top bit flipped: bytes 80 00 00
                    // 05 give 5 and 7F FF FF FF give -1. Hours, minutes and seconds are stored
                    // plus 60, so byte 58 is -2; nanoseconds use the same flipped-bit encoding as
                    // days.
                    int days = (((buffer[offset] ^ 0x80) << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3]);
                    int hours = buffer[offset + 4] - 60;
                    int minutes = buffer[offset + 5] - 60;
                    int seconds = buffer[offset + 6] - 60;
                    int nanoseconds = (((buffer[offset + 7] ^ 0x80) << 24) | (buffer[offset + 8] << 16) | (buffer[offset + 9] << 8) | buffer[offset + 10]);

                    // Return an empty value if the data from the database is invalid
                    if (days < -999999999 || days > 999999999 || hours < -23 || hours > 23 || minutes < -59 || minutes > 59 || seconds < -59 || seconds > 59 || nanoseconds < -999999999 || nanoseconds > 999999999)
                        return default(OracleIntervalDS);

                    // Reached only when every field is inside the ranges checked above.
                    return new OracleIntervalDS(days, hours, minutes, seconds, nanoseconds);
                default:
                    return base.GetOracleIntervalDS(buffer, offset, length);
            }
        }

        public override OracleIntervalYM GetOracleIntervalYM(byte[] buffer, int offset, int length)
        {
            int years, months;
            OracleIntervalYM value;

            try
            {
                switch (TypeCode)
                {
                    case IntervalYMTypeCode:
                        if (buffer == null)
                        {
                            value = default(OracleIntervalYM);
                            break;
                        }

                        // Same encoding as day-second intervals: bytes 80 00 00 01 followed by 63
                        // give 1 year 3 months.
                        years = (((buffer[offset] ^ 0x80) << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3]);
                        months = buffer[offset + 4] - 60;

                        // Return an empty value if the data from the database is invalid
                        if (years < -999999999 || years > 999999999 || months < -11 || months > 11)
                        {
                            value = default(OracleIntervalYM);
                            break;
                        }
                        value = new OracleIntervalYM(years, months);
                        break;
                    default:
                        value = base.GetOracleIntervalYM(buffer, offset, length);
                        break;
                }
            }
            catch
            {
                // Any failure inside the switch, including an index outside a short buffer, is
                // replaced by this exception reporting a conversion from FromType to
                // OracleIntervalYM.
                throw new InvalidOperationException(String.Format(Common.Res.GetString("ConvertFailed"), FromType, typeof(OracleIntervalYM)));
            }

            return value;
        }

        public override OracleLobLocator GetOracleLobLocator(byte[] buffer, int offset, bool useOwnerFlag, bool owner)
        {
            try
            {
                switch (TypeCode)
                {
                    case ClobTypeCode:
                    case BlobTypeCode:
                    case BFileTypeCode:
                    case CFileTypeCode:
                        // When useOwnerFlag is set, the byte just before the locator holds the
                        // ownership flag, and it is cleared once read. A second read of the same
                        // buffer therefore sees no owner, so ownership passes to the first locator
                        // built from it.
                        bool isOwner = owner;
                        if (useOwnerFlag)
                        {
                            isOwner = buffer[offset - 1] != 0;
                            buffer[offset - 1] = 0;
                        }

                        // Layout: a 2-byte data type, a 2-byte descriptor length, then the
                        // descriptor bytes; the descriptor is copied into a new array so the
                        // locator does not depend on the buffer afterwards.
                        short dataType = BitConverter.ToInt16(buffer, offset);
                        int descSize = BitConverter.ToInt16(buffer, offset + 2);
                        byte[] descriptor = new byte[descSize];
                        Buffer.BlockCopy(buffer, offset + 4, descriptor, 0, descSize);
                     
                        return new OracleLobLocatorDirect(Session, dataType, descriptor, CharsetForm, isOwner);
                    default:
                        return base.GetOracleLobLocator(buffer, offset, useOwnerFlag, owner);
                }
            }
            catch
            {
                throw new InvalidOperationException(String.Format(Common.Res.GetString("ConvertFailed"), FromType, typeof(OracleLobLocator)));
            }
        }

        public override OracleStmt GetOracleStmt(byte[] buffer, int offset, bool useOwnerFlag)
        {
            // The cursor id is stored low byte first, so bytes 05 01 give 261. Two zero bytes mean
            // no cursor, and a plain session-only statement is returned instead of an executed
            // one.
            if (buffer[offset] != 0 || buffer[offset + 1] != 0) // 0 or Null
            {
                return new OracleStmtDirect(Session, (short)((buffer[offset + 1] << 8) | (buffer[offset])), 3, OracleStmtState.Executed);
            }

            return new OracleStmtDirect(Session);
        }

        public override void SetValue(byte[] buffer, int offset, object value)
        {
            try
            {
                switch (TypeCode)
                {
                    case ClobTypeCode:
                    case BlobTypeCode:
                    case BFileTypeCode:
                    case CFileTypeCode:
                        // Null or DBNull leaves the buffer untouched, and the same holds for every
                        // other type below.
                        if (value == null || value == System.DBNull.Value) // 0 or Null
                        {
                            return;
                        }

                        OracleLobLocatorDirect lobLocator = (OracleLobLocatorDirect)value;
                        // Writes the same layout that GetOracleLobLocator reads: data type, then a
                        // 16-bit length, then the descriptor at offset + 4.
                        Buffer.BlockCopy(BitConverter.GetBytes(lobLocator.DataType), 0, buffer, offset, 2);
                        byte[] descriptor = lobLocator.Descriptor;
                        Buffer.BlockCopy(BitConverter.GetBytes(descriptor.Length), 0, buffer, offset + 2, 2);
                        Buffer.BlockCopy(lobLocator.Descriptor, 0, buffer, offset + 4, descriptor.Length);
                        break;
                    case CursorTypeCode:
                    case ResultSetTypeCode:
                        if (value == null || value == System.DBNull.Value) // 0 or Null
                        {
                            return;
                        }

                        OracleStmtDirect stmt = (OracleStmtDirect)value;
                        // The id is written low byte first, as GetOracleStmt reads it, so 261
                        // becomes bytes 05 01.
                        if (stmt.CursorID == 0)
                        {
                            buffer[offset] = 0;
                            buffer[offset + 1] = 0;
                        }
                        else
                        {
                            buffer[offset] = (byte)stmt.CursorID;
                            buffer[offset + 1] = (byte)(stmt.CursorID >> 8);
                        }
                        break;
                    case TimeStampTypeCode:
                    case TimeStampTZTypeCode:
                    case TimeStampLocalTZTypeCode:
                        if (value == null || value == System.DBNull.Value) // 0 or Null
                        {
                            return;
                        }

                        OracleTimeStamp timeStamp = (OracleTimeStamp)value;

                        // The length byte is cleared and then chosen by the steps below in order:
                        // 13 when zone bytes are written, else 11 when nanoseconds are non-zero,
                        // else 7. Each later step checks for zero, so this order matters.
                        buffer[offset] = 0;
                        offset++;

                        TimeSpan tzOffset;
                        if (TypeCode == TimeStampLocalTZTypeCode || TypeCode == TimeStampTZTypeCode)
                        {
                            if (TypeCode == TimeStampLocalTZTypeCode)
                            {
                                tzOffset = GetLocalTimeZoneOffset(timeStamp.Year, timeStamp.Month, timeStamp.Day, timeStamp.Hour, timeStamp.Minute, DateTimeKind.Local);
                            }
                            else
                            {
                                tzOffset = timeStamp.TimeZoneOffset;
                            }
                        }
                        else
                        {
                            // TimeSpan.MinValue marks "no offset" for a plain timestamp type code.
                            tzOffset = TimeSpan.MinValue;
                        }

                        if (timeStamp.TimeStampType == OracleDbType.TimeStampTZ || tzOffset != TimeSpan.MinValue)
                        {
                            sbyte tzHour = (sbyte)tzOffset.Hours;
                            sbyte tzMinute = (sbyte)tzOffset.Minutes;

                            // Zone bytes use the reader's biases, so +05:30 is written as 25 and
                            // 90 and -05:00 as 15 and 60.
                            if (timeStamp.TimeStampType == OracleDbType.TimeStampTZ || tzHour != 0 || tzMinute != 0 || tzOffset != TimeSpan.MinValue)
                            {
                                buffer[offset - 1] = 13;
                                buffer[offset + 11] = (byte)(tzHour + 20);
                                buffer[offset + 12] = (byte)(tzMinute + 60);
                            }
                        }

                        // Only raises the length to 11 when no zone was written; with length 13
                        // the nanosecond bytes are written anyway.
                        if (timeStamp.Nanosecond != 0  && buffer[offset - 1] == 0)
                        {
                            buffer[offset - 1] = 11;
                        }

                        if (buffer[offset - 1] == 0)
                        {
                            buffer[offset - 1] = 7;
                        }

                        short year = (short)timeStamp.Year;
                        byte month = (byte)timeStamp.Month;
                        byte day = (byte)timeStamp.Day;

                        byte hour = (byte)timeStamp.Hour;
                        byte minute = (byte)timeStamp.Minute;
                        byte second = (byte)timeStamp.Second;

                        int nanosecond = timeStamp.Nanosecond;

                        if (TypeCode == TimeStampTZTypeCode || TypeCode == TimeStampLocalTZTypeCode)
                        {
                            // Uses the same negated offset as the read path but passes true
                            // instead of false as the last ConvertDate argument, which is what
                            // lets a written value read back to the same wall-clock time.
                            OracleTimeStamp.ConvertDate(ref year, ref month, ref day, ref hour, ref minute, -tzOffset, true);
                        }

                        // Inverse of the reader's decoding: 2023 becomes 120 and 123, and -4712
                        // becomes 53 and 88 because C# division and remainder keep the sign.
                        buffer[offset + 0] = (byte)(year / 100 % 100 + 100);
                        buffer[offset + 1] = (byte)(year % 100 + 100);
                        buffer[offset + 2] = month;
                        buffer[offset + 3] = day;
                        // Time fields are stored plus one, as the reader expects.
                        buffer[offset + 4] = (byte)(hour + 1);
                        buffer[offset + 5] = (byte)(minute + 1);
                        buffer[offset + 6] = (byte)(second + 1);
                        
                        // Nanoseconds go in big-endian without the flipped top bit that the
                        // interval types use.
                        if (buffer[offset - 1] >= 11)
                        {
                            buffer[offset + 7] = (byte)(nanosecond >> 24);
                            buffer[offset + 8] = (byte)(nanosecond >> 16);
                            buffer[offset + 9] = (byte)(nanosecond >> 8);
                            buffer[offset + 10] = (byte)(nanosecond);
                        }
                        break;
                    case IntervalDSTypeCode:
                        if (value == null || value == System.DBNull.Value) // 0 or Null
                        {
                            return;
                        }

                        OracleIntervalDS intervalDS = (OracleIntervalDS)value;
                        if (intervalDS.IsNull)
                        {
                            // A null day-second interval is written as 11 zero bytes.
                            for (int i = 0; i < 11; i++)
                            {
                                buffer[offset + i] = 0;
                            }
                        }
                        else
                        {
                            // Inverse of GetOracleIntervalDS: 5 days become 80 00 00 05 and -2
                            // hours become 58.
                            buffer[offset] = (byte)((intervalDS.Days >> 24) ^ 0x80);
                            buffer[offset + 1] = (byte)(intervalDS.Days >> 16);
                            buffer[offset + 2] = (byte)(intervalDS.Days >> 8);
                            buffer[offset + 3] = (byte)(intervalDS.Days);
                            buffer[offset + 4] = (byte)(intervalDS.Hours + 60);
                            buffer[offset + 5] = (byte)(intervalDS.Minutes + 60);
                            buffer[offset + 6] = (byte)(intervalDS.Seconds + 60);
                            int nanoseconds = intervalDS.Nanoseconds;
                            buffer[offset + 7] = (byte)((nanoseconds >> 24) ^ 0x80);
                            buffer[offset + 8] = (byte)(nanoseconds >> 16);
                            buffer[offset + 9] = (byte)(nanoseconds >> 8);
                            buffer[offset + 10] = (byte)(nanoseconds);
                        }
                        break;
                    case IntervalYMTypeCode:
                        if (value == null || value == System.DBNull.Value) // 0 or Null
                        {
                            return;
                        }

                        OracleIntervalYM intervalYM = (OracleIntervalYM)value;
                        if (intervalYM.IsNull)
                        {
                            // A null year-month interval is written as 5 zero bytes.
                            for (int i = 0; i < 5; i++)
                            {
                                buffer[offset + i] = 0;
                            }
                        }
                        else
                        {
                            // Inverse of GetOracleIntervalYM: 1 year 3 months become 80 00 00 01
                            // followed by 63.
                            buffer[offset] = (byte)((intervalYM.Years >> 24) ^ 0x80);
                            buffer[offset + 1] = (byte)(intervalYM.Years >> 16);
                            buffer[offset + 2] = (byte)(intervalYM.Years >> 8);
                            buffer[offset + 3] = (byte)(intervalYM.Years);
                            buffer[offset + 4] = (byte)(intervalYM.Months + 60);
                        }
                        break;
                    default:
                        base.SetValue(buffer, offset, value);
                        break;
                }
            }
            catch
            {
                // Any failure, including a value of the wrong type failing its cast, is reported
                // as a failed conversion from object to FromType.
                throw new InvalidOperationException(String.Format(Common.Res.GetString("ConvertFailed"), typeof(object), FromType));
            }
        }
    }
}
