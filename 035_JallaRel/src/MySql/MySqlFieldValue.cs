/*
 * Converts raw MySQL column bytes, located by buffer, offset and length, into .NET and provider
 * values, and picks the decoding from the column type each instance holds. GetInstance hands out
 * one shared instance for each combination of column type, binary flag and unicode flag, and keeps
 * them in a static table. Each getter branches on that column type or on ValueDbType. It then
 * reads packed binary fields through BitConverter or ASCII digit text through the base-class
 * parsers, with ParseDateTime and CreateDateTime serving the text date paths. In GetValue an
 * offset of -1 stands for SQL NULL and yields a typed Null wrapper or DBNull.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using JallaRel.Common;

namespace JallaRel.MySql
{
	internal partial class MySqlFieldValue: BinaryValueBase
	{
		/// <summary>
		/// Returns the cached instance for a type and flag combination, creating it at most once
		/// per key under a lock on the table.
		/// </summary>
		public static MySqlFieldValue GetInstance( ColumnType type, bool binary, bool unicode )
		{
			// The key packs both flags above the type value: binary adds 200000 and unicode adds
			// 100000. With both flags set, key = (int)type + 300000; with neither, key =
			// (int)type.
			int key = ( int )type + ( binary ? 200000 : 0 );
			// Binary and VarBinary drop the unicode request, so asking for them with unicode true
			// returns the same cached instance as asking without it.
			if( type == ColumnType.Binary || type == ColumnType.VarBinary ) unicode = false;
			if( unicode ) key += 100000;
			if( instances == null ) instances = new Hashtable();
			// This first lookup runs without the lock, so an existing entry is returned without
			// any locking.
			if( instances[ key ] == null )
			{
				MySqlFieldValue value;
				// The table reference is held in a local so that Enter and Exit act on the same
				// object.
				Hashtable sync = instances;
				Monitor.Enter( sync );
				try
				{
					// Checked again inside the lock because another thread may have added the key
					// after the first lookup; Hashtable.Add throws on a duplicate key.
					if( instances[ key ] == null )
					{
						value = new MySqlFieldValue( type, binary, unicode );
						instances.Add( key, value );
						// Returning inside try still runs the finally block, so the lock is
						// released on this path too.
						return value;
					}
				}
				finally
				{
					Monitor.Exit( sync );
				}
			}
			// Reached when the entry already existed, or when another thread added it while this
			// one waited for the lock.
			return ( MySqlFieldValue )instances[ key ];
		}

		/// <summary>
		/// Several MySQL types share one DbType: SmallInt and Year both give Int16, Enum gives
		/// Int32, and Set and Null give String. Any type not listed falls to AnsiString, the same
		/// result as the text and binary-string types.
		/// </summary>
		internal static DbType GetDbType( ColumnType type )
		{
			switch( type )
			{
				case ColumnType.Decimal:
				case ColumnType.NewDecimal:
					return DbType.Decimal;
				case ColumnType.TinyInt:
					return DbType.SByte;
				case ColumnType.SmallInt:
				case ColumnType.Year:
					return DbType.Int16;
				case ColumnType.Int:
				case ColumnType.MediumInt:
				case ColumnType.UMediumInt:
				case ColumnType.Enum:
					return DbType.Int32;
				case ColumnType.BigInt:
					return DbType.Int64;
				case ColumnType.Float:
					return DbType.Single;
				case ColumnType.Double:
					return DbType.Double;
				case ColumnType.Null:
				case ColumnType.Set:
					return DbType.String;
				case ColumnType.Timestamp:
				case ColumnType.TimestampStruct:
				case ColumnType.DateTime:
				case ColumnType.DateTimeStruct:
					return DbType.DateTime;
				case ColumnType.Date:
				case ColumnType.DateStruct:
				case ColumnType.NewDate:
					return DbType.Date;
				case ColumnType.Time:
				case ColumnType.TimeStruct:
					return DbType.Time;
				case ColumnType.UTinyInt:
					return DbType.Byte;
				case ColumnType.USmallInt:
					return DbType.UInt16;
				case ColumnType.UInt:
					return DbType.UInt32;
				case ColumnType.UBigInt:
					return DbType.UInt64;
				case ColumnType.Bit:
				case ColumnType.TinyBlob:
				case ColumnType.MediumBlob:
				case ColumnType.LongBlob:
				case ColumnType.Blob:
				case ColumnType.Bit1:
					return DbType.Binary;
				case ColumnType.VarChar:
				case ColumnType.VarString:
				case ColumnType.String:
				case ColumnType.Geometry:
				case ColumnType.Text:
				case ColumnType.Binary:
				case ColumnType.VarBinary:
					return DbType.AnsiString;
			}
			return DbType.AnsiString;
		}

		/// <summary>
		/// Decodes the bytes through GetString and wraps the text.
		/// </summary>
		public MySqlText GetText( byte[] buffer, int offset, int length )
		{
			string text = this.GetString( buffer, offset, length );
			return new MySqlText( text );
		}

		/// <summary>
		/// Copies the bytes through GetBytes and wraps them as a blob.
		/// </summary>
		public MySqlBlob GetBlob( byte[] buffer, int offset, int length )
		{
			byte[] bytes = this.GetBytes( buffer, offset, length );
			return new MySqlBlob( bytes );
		}

		/// <summary>
		/// Numeric columns compare with zero, floating-point and date/time columns throw, and every
		/// other type is matched as lowercased text against a word table.
		/// </summary>
		public override bool GetBoolean( byte[] buffer, int offset, int length )
		{
			// Builds the shared word table on first use. Indices 0 to 4 mean true and 5 to 10 mean
			// false, so "yes" (3) gives true and the empty string (5) gives false.
			if( SharedCaches.ConnectionCache == null )
			{
				Hashtable bi = new Hashtable( 24, 0.5f );
				bi.Add( "1", 0 );
				bi.Add( "t", 1 );
				bi.Add( "y", 2 );
				bi.Add( "yes", 3 );
				bi.Add( "true", 4 );
				bi.Add( "", 5 );
				bi.Add( "0", 6 );
				bi.Add( "f", 7 );
				bi.Add( "n", 8 );
				bi.Add( "no", 9 );
				bi.Add( "false", 10 );
				SharedCaches.ConnectionCache = bi;
			}
			switch ( columnType )
			{
				// Each case calls a reader whose range covers the column's values. For example,
				// USmallInt goes through GetInt32, UInt through GetInt64, and UBigInt through
				// GetDecimal.
				case ColumnType.UTinyInt:
					return this.GetByte( buffer, offset, length ) != 0;
				case ColumnType.TinyInt:
				case ColumnType.SmallInt:
				case ColumnType.Year:
					return this.GetInt16( buffer, offset, length ) != 0;
				case ColumnType.Int:
				case ColumnType.MediumInt:
				case ColumnType.USmallInt:
					return this.GetInt32( buffer, offset, length ) != 0;
				case ColumnType.BigInt:
				case ColumnType.Bit:
				case ColumnType.Bit1:
				case ColumnType.UInt:
				case ColumnType.UMediumInt:
					return this.GetInt64( buffer, offset, length ) != 0;
				case ColumnType.Decimal:
				case ColumnType.NewDecimal:
				case ColumnType.UBigInt:
					return this.GetDecimal( buffer, offset, length ) != 0;
				case ColumnType.Float:
				case ColumnType.Double:
				case ColumnType.Timestamp:
				case ColumnType.Date:
				case ColumnType.Time:
				case ColumnType.DateTime:
				case ColumnType.NewDate:
				case ColumnType.Geometry:
				case ColumnType.TimestampStruct:
				case ColumnType.DateStruct:
				case ColumnType.TimeStruct:
				case ColumnType.DateTimeStruct:
					throw new ArgumentException( ErrorMessages.GetString("CannotConvert") );
				default:
					// Lowercasing makes the match case-insensitive: "TRUE" becomes "true", which
					// is index 4, so the result is true. A word such as "maybe" is not in the
					// table and reaches the throw below.
					string text = Utils.ToLowerInvariant(this.GetString(buffer, offset, length));
					object index;
					if( text != null && (index = SharedCaches.ConnectionCache[text]) != null )
					{
						switch( (int)index )
						{
							case 0:
							case 1:
							case 2:
							case 3:
							case 4:
								return true;
							case 5:
							case 6:
							case 7:
							case 8:
							case 9:
							case 10:
								return false;
						}
					}
					// Reached when the text is null or is not a key in the word table.
					throw new ArgumentException( ErrorMessages.GetString("CannotConvert") );
			}
		}

		/// <summary>
		/// Tries struct layouts first, then time columns, then text or packed binary chosen by
		/// ValueDbType, and finally the base-class conversion.
		/// </summary>
		public override System.DateTime GetDateTime( byte[] buffer, int offset, int length )
		{
			if( this.columnType == ColumnType.DateStruct || this.columnType == ColumnType.DateTimeStruct || this.columnType == ColumnType.TimestampStruct )
			{
				// The struct layout must be exactly 36 bytes. Seven 32-bit fields at offsets 0, 4,
				// 8, 12, 16, 20 and 24 are passed as year, month, day, hour, minute, second and
				// millisecond.
				if( length == 36 )
				{
					return new DateTime( ( int )BitConverter.ToUInt32( buffer, offset ), ( int )BitConverter.ToUInt32( buffer, offset + 4 ), ( int )BitConverter.ToUInt32( buffer, offset + 8 ), ( int )BitConverter.ToUInt32( buffer, offset + 12 ), ( int )BitConverter.ToUInt32( buffer, offset + 16 ), ( int )BitConverter.ToUInt32( buffer, offset + 20 ), ( int )BitConverter.ToUInt32( buffer, offset + 24 ) );
				}
				throw new InvalidOperationException( string.Format( ErrorMessages.GetString("ConvertFailed"), this.GetTypeName(), typeof( DateTime ) ) );
			}
			if( this.columnType == ColumnType.Time || this.columnType == ColumnType.TimeStruct )
			{
				// The time of day is placed on 1 January of year 1. The day part of the span is
				// not carried over, so 1 day 02:00 becomes 02:00.
				System.TimeSpan timeSpan = this.GetTimeSpan( buffer, offset, length );
				return new DateTime( 1, 1, 1, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds, timeSpan.Milliseconds );
			}
			DbType sqlType = this.ValueDbType;
			switch( sqlType )
			{
				case DbType.AnsiString:
				case DbType.AnsiStringFixedLength:
					return ParseDateTime( buffer, offset, length );
				case DbType.Date:
				case DbType.DateTime:
					// Packed lengths: 4 is an int16 year plus month and day bytes; 7 adds hour,
					// minute and second bytes; 11 adds a 32-bit fraction at offset 7 divided by
					// 1000, so 250000 gives 250 ms. Length 0 gives MinValue.
					switch( length )
					{
						case 4:
							return new DateTime( BitConverter.ToInt16( buffer, offset ), ( int )buffer[ offset + 2 ], ( int )buffer[ offset + 3 ] );
						case 7:
							return new DateTime( BitConverter.ToInt16( buffer, offset ), ( int )buffer[ offset + 2 ], ( int )buffer[ offset + 3 ], ( int )buffer[ offset + 4 ], ( int )buffer[ offset + 5 ], ( int )buffer[ offset + 6 ] );
						case 11:
							return new DateTime( BitConverter.ToInt16( buffer, offset ), ( int )buffer[ offset + 2 ], ( int )buffer[ offset + 3 ], ( int )buffer[ offset + 4 ], ( int )buffer[ offset + 5 ], ( int )buffer[ offset + 6 ], BitConverter.ToInt32( buffer, offset + 7 ) / 1000 );
						case 0:
							return DateTime.MinValue;
						default:
							throw new InvalidOperationException( string.Format( ErrorMessages.GetString("ConvertFailed"), this.GetTypeName(), typeof( DateTime ) ) );
					}
			}
			return base.GetDateTime( buffer, offset, length );
		}

		/// <summary>
		/// A year, month or day of zero cannot form a DateTime, so any of them being zero yields
		/// MinValue instead of throwing.
		/// </summary>
		private static System.DateTime CreateDateTime( int year, int month, int day )
		{
			if( year == 0 || month == 0 || day == 0 ) return DateTime.MinValue;
			return new DateTime( year, month, day );
		}

		/// <summary>
		/// Only the date parts are tested for zero; the hour, minute and second values go to the
		/// DateTime constructor unchanged.
		/// </summary>
		private static System.DateTime CreateDateTime( int year, int month, int day, int hour, int minute, int second )
		{
			if( year == 0 || month == 0 || day == 0 ) return DateTime.MinValue;
			return new DateTime( year, month, day, hour, minute, second );
		}

		/// <summary>
		/// Parses ASCII digit text, first testing whether the byte at position 4 equals 45. In the
		/// layouts of that branch, this byte sits between the year at offsets 0-3 and the month at
		/// 5-6. Length 10 reads year, month and day at offsets 0, 5 and 8; length 19 also reads
		/// hour, minute and second at 11, 14 and 17.
		/// </summary>
		private static System.DateTime ParseDateTime( byte[] buffer, int offset, int length )
		{
			int num;
			if( length > 5 && buffer[ offset + 4 ] == 45 )
			{
				switch( length )
				{
					case 10:
						return CreateDateTime( BinaryValueBase.ParseInt32( buffer, offset, 4 ), BinaryValueBase.ParseInt32( buffer, offset + 5, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 8, 2 ) );
					default:
						if( length == 19 ) return CreateDateTime( BinaryValueBase.ParseInt32( buffer, offset, 4 ), BinaryValueBase.ParseInt32( buffer, offset + 5, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 8, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 11, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 14, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 17, 2 ) );
						throw new FormatException("IncorrectFormat");
				}
			}
			// Compact layouts are chosen by length: 14 is yyyyMMddHHmmss, 12 is yyMMddHHmmss, 10
			// is yyMMddHHmm with seconds set to 0, 8 is yyyyMMdd, 6 is yyMMdd, 4 is yyMM on day 1,
			// and 2 is yy on January 1.
			switch( length )
			{
				case 14:
					return CreateDateTime( BinaryValueBase.ParseInt32( buffer, offset, 4 ), BinaryValueBase.ParseInt32( buffer, offset + 4, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 6, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 8, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 10, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 12, 2 ) );
				case 12:
					num = BinaryValueBase.ParseInt32( buffer, offset, 2 );
					// Two-digit years above 70 map to the 1900s and all others to the 2000s: 99
					// gives 1999, 70 gives 2070, and 05 gives 2005.
					return CreateDateTime( ( num > 70 ) ? ( 1900 + num ) : ( 2000 + num ), BinaryValueBase.ParseInt32( buffer, offset + 2, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 4, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 6, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 8, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 10, 2 ) );
				case 10:
					num = BinaryValueBase.ParseInt32( buffer, offset, 2 );
					return CreateDateTime( ( num > 70 ) ? ( 1900 + num ) : ( 2000 + num ), BinaryValueBase.ParseInt32( buffer, offset + 2, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 4, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 6, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 8, 2 ), 0 );
				case 8:
					return CreateDateTime( BinaryValueBase.ParseInt32( buffer, offset, 4 ), BinaryValueBase.ParseInt32( buffer, offset + 4, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 6, 2 ) );
				case 6:
					num = BinaryValueBase.ParseInt32( buffer, offset, 2 );
					return CreateDateTime( ( num > 70 ) ? ( 1900 + num ) : ( 2000 + num ), BinaryValueBase.ParseInt32( buffer, offset + 2, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 4, 2 ) );
				case 4:
					num = BinaryValueBase.ParseInt32( buffer, offset, 2 );
					return CreateDateTime( ( num > 70 ) ? ( 1900 + num ) : ( 2000 + num ), BinaryValueBase.ParseInt32( buffer, offset + 2, 2 ), 1 );
				case 2:
					num = BinaryValueBase.ParseInt32( buffer, offset, 2 );
					return CreateDateTime( ( num > 70 ) ? ( 1900 + num ) : ( 2000 + num ), 1, 1 );
				default:
					// A 19-character value whose byte at position 4 is not 45 is still read with
					// the separated offsets.
					if( length == 19 ) return CreateDateTime( BinaryValueBase.ParseInt32( buffer, offset, 4 ), BinaryValueBase.ParseInt32( buffer, offset + 5, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 8, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 11, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 14, 2 ), BinaryValueBase.ParseInt32( buffer, offset + 17, 2 ) );
					break;
			}
			throw new FormatException("IncorrectFormat");
		}

		/// <summary>
		/// Tries the struct layout first, then packed binary when ValueDbType is Time, then digit
		/// text chosen by length.
		/// </summary>
		public override System.TimeSpan GetTimeSpan( byte[] buffer, int offset, int length )
		{
			if( this.columnType == ColumnType.TimeStruct )
			{
				// From the 36-byte struct, only the 32-bit fields at offsets 8, 12, 16 and 20 are
				// read, as days, hours, minutes and seconds.
				if( length == 36 )
				{
					return new System.TimeSpan( BitConverter.ToInt32( buffer, offset + 8 ), BitConverter.ToInt32( buffer, offset + 12 ), BitConverter.ToInt32( buffer, offset + 16 ), BitConverter.ToInt32( buffer, offset + 20 ) );
				}
				throw new InvalidOperationException( string.Format( ErrorMessages.GetString("ConvertFailed"), this.GetTypeName(), typeof( DateTime ) ) );
			}
			if( this.ValueDbType == DbType.Time )
			{
				// In the packed layout, byte 0 is not read, a 32-bit day count sits at offset 1,
				// and hour, minute and second bytes follow at 5, 6 and 7. The 12-byte form adds a
				// 32-bit fraction at offset 8, divided by 1000 to give milliseconds.
				switch ( length )
				{
					case 8:
						return new System.TimeSpan( BitConverter.ToInt32( buffer, offset + 1 ), ( int )buffer[ offset + 5 ], ( int )buffer[ offset + 6 ], ( int )buffer[ offset + 7 ] );
					case 12:
						return new System.TimeSpan( BitConverter.ToInt32( buffer, offset + 1 ), ( int )buffer[ offset + 5 ], ( int )buffer[ offset + 6 ], ( int )buffer[ offset + 7 ], BitConverter.ToInt32( buffer, offset + 8 ) / 1000 );
					default:
						throw new InvalidOperationException( string.Format( ErrorMessages.GetString("ConvertFailed"), this.GetTypeName(), typeof( DateTime ) ) );
				}
			}
			// Text layouts are chosen by length, and the hour field's width varies: 8 reads two
			// hour digits, 9 reads three, 10 reads four, and 15 reads two plus a six-digit
			// fraction. When the hours parse negative, minutes and seconds are negated too, so all
			// components share one sign.
			switch( length )
			{
				case 15:
				{
					int num = BinaryValueBase.ParseInt32( buffer, offset, 2 );
					int minutes = ( num < 0 ) ? -BinaryValueBase.ParseInt32( buffer, offset + 3, 2 ) : BinaryValueBase.ParseInt32( buffer, offset + 3, 2 );
					int seconds = ( num < 0 ) ? -BinaryValueBase.ParseInt32( buffer, offset + 6, 2 ) : BinaryValueBase.ParseInt32( buffer, offset + 6, 2 );
					// The six fraction digits are divided by 1000, so 123456 gives 123 ms, and the
					// sign follows the hours.
					int milliseconds = ( num < 0 ) ? (-BinaryValueBase.ParseInt32( buffer, offset + 9, 6 ) / 1000) : (BinaryValueBase.ParseInt32( buffer, offset + 9, 6 ) / 1000);
					return new System.TimeSpan( 0, num, minutes, seconds, milliseconds );
				}
				case 10:
				{
					int num = BinaryValueBase.ParseInt32( buffer, offset, 4 );
					int minutes = ( num < 0 ) ? -BinaryValueBase.ParseInt32( buffer, offset + 5, 2 ) : BinaryValueBase.ParseInt32( buffer, offset + 5, 2 );
					int seconds = ( num < 0 ) ? -BinaryValueBase.ParseInt32( buffer, offset + 8, 2 ) : BinaryValueBase.ParseInt32( buffer, offset + 8, 2 );
					return new System.TimeSpan( num, minutes, seconds );
				}
				case 9:
				{
					int num = BinaryValueBase.ParseInt32( buffer, offset, 3 );
					int minutes = ( num < 0 ) ? -BinaryValueBase.ParseInt32( buffer, offset + 4, 2 ) : BinaryValueBase.ParseInt32( buffer, offset + 4, 2 );
					int seconds = ( num < 0 ) ? -BinaryValueBase.ParseInt32( buffer, offset + 7, 2 ) : BinaryValueBase.ParseInt32( buffer, offset + 7, 2 );
					return new System.TimeSpan( num, minutes, seconds );
				}
				case 8:
				{
					int num = BinaryValueBase.ParseInt32( buffer, offset, 2 );
					int minutes = ( num < 0 ) ? -BinaryValueBase.ParseInt32( buffer, offset + 3, 2 ) : BinaryValueBase.ParseInt32( buffer, offset + 3, 2 );
					int seconds = ( num < 0 ) ? -BinaryValueBase.ParseInt32( buffer, offset + 6, 2 ) : BinaryValueBase.ParseInt32( buffer, offset + 6, 2 );
					return new System.TimeSpan( num, minutes, seconds );
				}
			}
			// For 19 characters, the two characters at offset 8 are read as days, with hours,
			// minutes and seconds at 11, 14 and 17. Characters before offset 8 are not read.
			if( length == 19 )
			{
				int days = BinaryValueBase.ParseInt32( buffer, offset + 8, 2 );
				int hours = ( days < 0 ) ? -BinaryValueBase.ParseInt32( buffer, offset + 11, 2 ) : BinaryValueBase.ParseInt32( buffer, offset + 11, 2 );
				int minutes = ( days < 0 ) ? -BinaryValueBase.ParseInt32( buffer, offset + 14, 2 ) : BinaryValueBase.ParseInt32( buffer, offset + 14, 2 );
				int seconds = ( days < 0 ) ? -BinaryValueBase.ParseInt32( buffer, offset + 17, 2 ) : BinaryValueBase.ParseInt32( buffer, offset + 17, 2 );
				return new System.TimeSpan( days, hours, minutes, seconds );
			}
			throw new FormatException("IncorrectFormat");
		}

		/// <summary>
		/// ValueDbType chooses the encoding: text is parsed as digits, fixed-width integers are
		/// read through BitConverter at offset, and binary is folded byte by byte.
		/// </summary>
		public override long GetInt64( byte[] buffer, int offset, int length )
		{
			switch( this.ValueDbType )
			{
				case DbType.AnsiString:
					return BinaryValueBase.ParseInt64( buffer, offset, length );
				case DbType.String:
					// Unicode text is decoded and then parsed with long.Parse, which throws
					// FormatException for non-numeric text.
					return long.Parse( BinaryValueBase.DecodeString( buffer, offset, length, System.Text.Encoding.Unicode ) );
				case DbType.AnsiStringFixedLength:
					return BinaryValueBase.ParseInt64( buffer, offset, length );
				case DbType.StringFixedLength:
					return long.Parse( DecodeFixedString( buffer, offset, length, System.Text.Encoding.Unicode ) );
				case DbType.Byte:
					return ( long )buffer[ offset ];
				case DbType.SByte:
					return (sbyte)buffer[ offset ];
				case DbType.Int16:
					return ( long )BitConverter.ToInt16( buffer, offset );
				case DbType.UInt16:
					return ( long )BitConverter.ToUInt16( buffer, offset );
				case DbType.Int32:
					return ( long )BitConverter.ToInt32( buffer, offset );
				case DbType.UInt32:
					return ( long )BitConverter.ToUInt32( buffer, offset );
				case DbType.Int64:
					return BitConverter.ToInt64( buffer, offset );
				case DbType.Binary:
					// Binary is read big-endian over at most the first 8 bytes: bytes 01 02 give
					// 1*256 + 2 = 258.
					long num1 = 0L;
					for( int i = 0; i < 8 && i < length; i++ )
					{
						num1 = num1 * 256L + buffer[ offset + i ];
					}
					return num1;
				case DbType.UInt64:
					return (long)(ulong)BitConverter.ToUInt64( buffer, offset );
				case DbType.Single:
					// Floating-point values are truncated toward zero by the cast: 2.9 gives 2 and
					// -2.9 gives -2.
					return (long)BitConverter.ToSingle( buffer, offset );
				case DbType.Double:
					return (long)BitConverter.ToDouble( buffer, offset );
			}
			throw new InvalidOperationException( string.Format( ErrorMessages.GetString("ConvertFailed"), this.GetTypeName(), typeof( long ) ) );
		}

		/// <summary>
		/// Reads four bytes and keeps the low 24 bits, so four bytes must be readable from offset.
		/// On a little-endian machine, bytes 01 02 03 FF give 0x030201.
		/// </summary>
		public static int ReadInt24( byte[] buffer, int offset )
		{
			return BitConverter.ToInt32( buffer, offset ) & 0xffffff;
		}

		/// <summary>
		/// Text and decimal types parse numeric text; integer types are widened before conversion.
		/// UInt32 goes through long, so values above int.MaxValue stay positive; UInt64 goes
		/// through decimal and Single through double.
		/// </summary>
		public virtual MySqlDecimal GetMySqlDecimal( byte[] buffer, int offset, int length )
		{
			switch( this.ValueDbType )
			{
				case DbType.AnsiString:
				case DbType.Binary:
				case DbType.Decimal:
				case DbType.String:
					return MySqlDecimal.Parse( this.GetNumericText( buffer, offset, length ) );
				case DbType.AnsiStringFixedLength:
				case DbType.StringFixedLength:
					return MySqlDecimal.Parse( this.GetFixedNumericText( buffer, offset, length ) );
				case DbType.Byte:
					return ( MySqlDecimal )( ( int )this.ReadByte( buffer, offset, length ) );
				case DbType.SByte:
					return ( MySqlDecimal )( ( int ) ( sbyte )this.ReadByte( buffer, offset, length ) );
				case DbType.Int16:
					return ( MySqlDecimal )( ( int )ReadInt16( buffer, offset, length ) );
				case DbType.UInt16:
					return ( MySqlDecimal )( ( int )this.ReadUInt16( buffer, offset, length ) );
				case DbType.Int32:
					return ( MySqlDecimal )this.ReadInt32( buffer, offset, length );
				case DbType.UInt32:
					return ( MySqlDecimal )( ( long )this.ReadUInt32( buffer, offset, length ) );
				case DbType.Int64:
					return ( MySqlDecimal )this.ReadInt64( buffer, offset, length );
				case DbType.UInt64:
					return ( MySqlDecimal )( decimal )this.ReadUInt64( buffer, offset, length );
				case DbType.Single:
					return ( MySqlDecimal )( double )this.ReadSingle( buffer, offset, length );
				case DbType.Double:
					return ( MySqlDecimal )this.ReadDouble( buffer, offset, length );
			}
			throw new InvalidOperationException( string.Format( ErrorMessages.GetString("ConvertFailed"), this.GetTypeName(), typeof( decimal ) ) );
		}

		/// <summary>
		/// Binary and VarBinary keep the raw bytes together with the value's encoding; every other
		/// type is decoded to a string first.
		/// </summary>
		public MySqlBinaryString GetBinaryString( byte[] buffer, int offset, int length )
		{
			if( this.columnType == ColumnType.Binary || this.columnType == ColumnType.VarBinary )
			{
				return new MySqlBinaryString( buffer, offset, length, this.ValueEncoding );
			}
			return new MySqlBinaryString( this.GetString( buffer, offset, length ) );
		}

		/// <summary>
		/// Decimal, blob, text and binary-string columns map to the provider wrappers. Every other
		/// type goes to TypeMapper with the unsigned flag set for the five unsigned integer types,
		/// and with 1 for Bit1 or -1 otherwise.
		/// </summary>
		public Type GetClrType()
		{
			switch( this.columnType )
			{
				case ColumnType.Decimal:
				case ColumnType.NewDecimal:
					return typeof( MySqlDecimal );
				case ColumnType.Blob:
					return typeof( MySqlBlob );
				case ColumnType.Text:
					return typeof( MySqlText );
				case ColumnType.VarBinary:
				case ColumnType.Binary:
					return typeof( MySqlBinaryString );
				default:
					return TypeMapper.GetClrType( TypeMapper.GetProviderType( this.columnType ), this.columnType == ColumnType.UTinyInt || this.columnType == ColumnType.USmallInt || this.columnType == ColumnType.UMediumInt || this.columnType == ColumnType.UInt || this.columnType == ColumnType.UBigInt, this.columnType == ColumnType.Bit1 ? 1 : -1 );
			}
		}

		/// <summary>
		/// An offset of -1 marks NULL: a NULL Text column returns MySqlText.Null and a NULL Int
		/// column returns DBNull.Value. UBigInt is parsed from text into MySqlDecimal, like Decimal
		/// and NewDecimal.
		/// </summary>
		public object GetValue( byte[] buffer, int offset, int length )
		{
			switch( columnType )
			{
				case ColumnType.Decimal:
				case ColumnType.NewDecimal:
				case ColumnType.UBigInt:
					return offset == -1 ? MySqlDecimal.Null : MySqlDecimal.Parse( this.GetString( buffer, offset, length ) );
				case ColumnType.TinyBlob:
				case ColumnType.MediumBlob:
				case ColumnType.LongBlob:
				case ColumnType.Blob:
					// ReadValue's result is cast to a byte array, so for blob columns it must
					// return bytes.
					if( offset != -1 ) return new MySqlBlob( ( byte[] )this.ReadValue( buffer, offset, length ) );
					return MySqlBlob.Null;
				case ColumnType.Text:
					if( offset != -1 ) return new MySqlText( this.GetString( buffer, offset, length ) );
					return MySqlText.Null;
				case ColumnType.Binary:
				case ColumnType.VarBinary:
					return offset == -1 ? MySqlBinaryString.Null : new MySqlBinaryString( buffer, offset, length, this.ValueEncoding );
				default:
					if( offset != -1 ) return this.ReadValue( buffer, offset, length );
					return System.DBNull.Value;
			}
		}

		/// <summary>
		/// Fixed for the life of the instance; every getter branches on it directly or through
		/// ValueDbType.
		/// </summary>
		private readonly ColumnType columnType;
		/// <summary>
		/// Static and shared by every caller of GetInstance, keyed by the type and flag value
		/// computed there.
		/// </summary>
		private static Hashtable instances;
	}

}
