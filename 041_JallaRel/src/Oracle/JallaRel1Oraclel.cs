/*
 * Base converter that turns Oracle column bytes into .NET values, choosing the decoding by the
 * type code in FFromCode. The typed readers handle numbers (2, 6), dates (12, 156), timestamps
 * (187, 188, 232), intervals and LOBs, and defer unknown codes to DbBufferConverter. Most of them
 * also defer whenever FIsCompound is set. Timestamp and interval reads go through the virtual b, d
 * and t, so a subclass such as JallaRel1Oraclean supplies that decoding. The cursor and LOB
 * readers here only throw.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text;
using JallaRel.Common;

namespace JallaRel.Oracle
{
	internal partial class JallaRel1Oraclel : DbBufferConverter
	{
		private readonly Type FFromType;
		private readonly int FFromCode;
		private readonly OracleDbType FFromOracleDbType;
		private readonly bool FIsCompound;
		/// <summary>
		/// A value of 2 makes character LOBs decode as UTF-16 in s().
		/// </summary>
		private readonly int FConvertForm;
		private readonly JallaRel1Oraclef FConnection;

		private static Hashtable FCompatibility;

		/// <summary>
		/// Converts an Oracle data type to a standard data type.
		/// </summary>
		/// <param name="dataType">The Oracle data type.</param>
		/// <returns>The standard data type.</returns>
		private static DbType ToDbType(int dataType)
		{
			switch ( dataType )
			{
				case 1:
				case 5:
				case 8:
				case 9:
				case 11:
				case 104:
				case 112:
				case 115:
					return DbType.AnsiString;

				case 96:
					return DbType.AnsiStringFixedLength;

				case 2: // number
				case 6:
					return DbType.Decimal;

				case 12: // date
				case 156: // timestamp
					return DbType.Date;

				case 23: // raw
				case 24:
				case 95:
				case 113:
				case 114:
					return DbType.Binary;

				case 3:
				case 189: // intervalym
					return DbType.Int32;

				case 4:
				case 101:
					return DbType.Double;

				case 100:
					return DbType.Single;

				case 58:
				case 102:
				case 108:
				case 110:
				case 116:
				case 122:
				case 247:
				case 248:
					return DbType.Object;

				case 187:
				case 188:
				case 232:
					return DbType.DateTime;

				case 190: // intervalds
					return DbType.Time;

				// Unlisted codes are treated as AnsiString.
				default:
					return DbType.AnsiString;
			}
		}

		/// <summary>
		/// Chains with convert form 0, so character LOBs use Unicode only when the connection flag
		/// asks for it.
		/// </summary>
		protected JallaRel1Oraclel(JallaRel1Oraclef connectionStrategy, int fromCode)
			: this( connectionStrategy, fromCode, 0 )
		{
		}

		public override bool i(byte[] arBytes, int intOffset, int intLen)
		{
			switch ( FFromCode )
			{
				case 2:
				case 6: // number to bool

					// Any nonzero number reads as true.
					return (OracleNumber.b( arBytes, intOffset ) != new decimal( 0 ));

				default:

					return base.i( arBytes, intOffset, intLen );
			}
		}

		public override byte n(byte[] arBytes, int intOffset, int intLen)
		{
			if ( FIsCompound ) return base.n( arBytes, intOffset, intLen );

			switch ( FFromCode )
			{
				case 2:
				case 6: // number to byte
					// The int from OracleNumber.f is cut to its low byte, so 300 becomes 44 under
					// the default unchecked context.
					return ( byte )OracleNumber.f( arBytes, intOffset );

				default:
					return base.n( arBytes, intOffset, intLen );
			}
		}

		public override char l(byte[] arBytes, int intOffset, int intLen)
		{
			if ( FIsCompound ) return base.l( arBytes, intOffset, intLen );

			switch ( FFromCode )
			{
				case 2: // number to char
				case 6:
					return ( char )OracleNumber.f( arBytes, intOffset );

				default:
					return base.l( arBytes, intOffset, intLen );
			}
		}

		public override DateTime o(byte[] arBytes, int intOffset, int intLen)
		{
			if ( FIsCompound ) return base.o( arBytes, intOffset, intLen );

			switch ( FFromCode )
			{
				case 12: // date
					return OracleDate.c( arBytes, intOffset );

				case 156: // timestamp
					return OracleDate.d( arBytes, intOffset );

				case 187: // timestamp
				case 188: // timestamptz
				case 232:
					return b( arBytes, intOffset, intLen ).Value;

				default:
					return base.o( arBytes, intOffset, intLen );
			}
		}

		public override decimal j(byte[] arBytes, int intOffset, int intLen)
		{
			if ( FIsCompound ) return base.j( arBytes, intOffset, intLen );

			switch ( FFromCode )
			{
				case 2: // number to decimal
				case 6:
					return OracleNumber.b( arBytes, intOffset );

				default:

					return base.j( arBytes, intOffset, intLen );
			}
		}

		public override double g(byte[] arBytes, int intOffset, int intLen)
		{
			if ( FIsCompound ) return base.g( arBytes, intOffset, intLen );

			switch ( FFromCode )
			{
				case 2: // number to double
				case 6:
					return OracleNumber.c( arBytes, intOffset );

				default:

					return base.g( arBytes, intOffset, intLen );
			}
		}

		public override float p(byte[] arBytes, int intOffset, int intLen)
		{
			if ( FIsCompound ) return base.p( arBytes, intOffset, intLen );

			switch ( FFromCode )
			{
				case 2: // number to float
				case 6:
					return OracleNumber.d( arBytes, intOffset );

				default:

					return base.p( arBytes, intOffset, intLen );
			}
		}

		public override short r(byte[] arBytes, int intOffset, int intLen)
		{
			if ( FIsCompound ) return base.r( arBytes, intOffset, intLen );

			switch ( FFromCode )
			{
				case 2:
				case 6: // number to short
					return ( short )OracleNumber.f( arBytes, intOffset );

				default:
					return base.r( arBytes, intOffset, intLen );
			}
		}

		public override int k(byte[] arBytes, int intOffset, int intLen)
		{
			if ( FIsCompound ) return base.k( arBytes, intOffset, intLen );

			switch ( FFromCode )
			{
				case 2:
				case 6: // number to int
					return OracleNumber.f( arBytes, intOffset );

				default:

					return base.k( arBytes, intOffset, intLen );
			}
		}

		public override long m(byte[] arBytes, int intOffset, int intLen)
		{
			if ( FIsCompound ) return base.m( arBytes, intOffset, intLen );

			switch ( FFromCode )
			{
				case 2:
				case 6: // number to long
					return OracleNumber.e( arBytes, intOffset );

				default:

					return base.m( arBytes, intOffset, intLen );
			}
		}

		public override String s(byte[] arBytes, int intOffset, int intLen)
		{
			if ( FIsCompound ) return base.s( arBytes, intOffset, intLen );

			switch ( FFromCode )
			{
				case 112:
				case 115:
					{
						JallaRel1Oraclea lob = a( arBytes, intOffset, false, false );
						int char_count;

						// The length is counted in two-byte units when lob.d() is 2 or lob.j()
						// equals 1000, so n() = 10 reads 20 bytes.
						if ( lob.d() == 2 || lob.j() == 1000 )
							char_count = lob.n() * 2;
						else
							char_count = lob.n();

						// An empty LOB yields null rather than an empty string.
						if ( char_count == 0 ) return null;
						byte[] bytes = new byte[char_count];

						lob.b( 0, bytes, 0, char_count );

						// Text is decoded as UTF-16 when the convert form is 2 or the connection's
						// setting asks for it. Otherwise it uses the platform default encoding.
						if ( FConvertForm == 2 || FConnection.o().d() )
							return Encoding.Unicode.GetString( bytes, 0, bytes.Length );
						else
							return Encoding.Default.GetString( bytes, 0, bytes.Length );
					}

				case 2:
				case 6: // number to string
					return OracleNumber.a( arBytes, intOffset );

				case 12: // date to string
					return OracleDate.a( arBytes, intOffset ).ToString();

				case 156: // timestamp to string
					return OracleDate.b( arBytes, intOffset ).ToString();

				case 187: // timestamp to string
				case 188: // timestamptz to string
				case 232:
					return b( arBytes, intOffset, intLen ).ToString();

				case 190: // intervalds to string
					return d( arBytes, intOffset, intLen ).ToString();

				case 189: // intervalym to string
					return t( arBytes, intOffset, intLen ).ToString();

				default:

					return base.s( arBytes, intOffset, intLen );
			}
		}

		public override Guid q(byte[] arBytes, int intOffset, int intLen)
		{
			return base.q( arBytes, intOffset, intLen );
		}

		public override object h(byte[] arBytes, int intOffset, int intLen)
		{
			if ( FIsCompound ) return base.h( arBytes, intOffset, intLen );

			switch ( FFromCode )
			{
				case 2:
				case 6: // Oracle.NUMBER
					return OracleNumber.b( arBytes, intOffset );

				case 12: // date
					return OracleDate.a( arBytes, intOffset );

				case 156: // timestamp
					return OracleDate.b( arBytes, intOffset );

				case 187: // timestamp
				case 188: // timestamptz
				case 232:
					return b( arBytes, intOffset, intLen ).Value;

				case 190: // intervalds
					return d( arBytes, intOffset, intLen ).Value;

				case 189: // intervalym
					return t( arBytes, intOffset, intLen ).Value;

				case 112:
				case 115:
					// Character LOBs come back as strings through the LOB path in s().
					return s( arBytes, intOffset, intLen );

				case 113:
				case 114:
					{
						JallaRel1Oraclea lob = a( arBytes, intOffset, false, false );
						int byte_count;

						// Binary LOBs use the same length rule as character LOBs and return the
						// raw bytes, or null when empty.
						if ( lob.d() == 2 || lob.j() == 1000 )
							byte_count = lob.n() * 2;
						else
							byte_count = lob.n();

						if ( byte_count == 0 ) return null;
						byte[] bytes = new byte[byte_count];

						lob.b( 0, bytes, 0, byte_count );
						return bytes;
					}

				default:
					{
						return base.h( arBytes, intOffset, intLen );
					}
			}
		}

		public virtual JallaRel1Oraclet a(byte[] arBuffer, int intOffset, bool ttc)
		{
			throw new InvalidOperationException( String.Format( JallaRel1Oracler.a( "ConvertFailed" ), FromType, "OracleCursor" ) );
		}

		public virtual JallaRel1Oraclea a(byte[] arBuffer, int intOffset, bool ttc, bool copy)
		{
			throw new InvalidOperationException( String.Format( JallaRel1Oracler.a( "ConvertFailed" ), FromType, "OracleLob" ) );
		}

		/// <summary>
		/// Returns provider types (OracleString, OracleNumber, OracleBinary, timestamps, intervals,
		/// cursors, LOBs) instead of plain .NET values.
		/// </summary>
		public virtual Object f(byte[] arBytes, int intOffset, int intLen)
		{
			switch ( FFromCode )
			{
				case 1: // String
				case 5:
				case 9:

					return new OracleString( DbBufferConverter.c( arBytes, intOffset, intLen, ol ) );

				case 96:

					return new OracleString( DbBufferConverter.b( arBytes, intOffset, intLen, ol ) );

				case 2: // Number
				case 6:

					return OracleNumber.g( arBytes, intOffset );

				case 12: // date
					return OracleDate.g( arBytes, intOffset );

				case 156: // timestamp
					return OracleDate.h( arBytes, intOffset );

				case 3: // int

					// Code 3 reads four bytes as an Int32 in the machine's byte order.
					return new OracleNumber( BitConverter.ToInt32( arBytes, intOffset ) );

				case 23: // raw

					return new OracleBinary( DbBufferConverter.f( arBytes, intOffset, intLen ) );

				case 187: // timestamp
				case 188:
				case 232:
					return b( arBytes, intOffset, intLen );

				case 190: // intervalds
					return d( arBytes, intOffset, intLen );

				case 189: // intervalym
					return t( arBytes, intOffset, intLen );

				case 4:
				case 101:
					return new OracleNumber( BitConverter.ToDouble( arBytes, intOffset ) );

				case 100:
					return new OracleNumber( BitConverter.ToSingle( arBytes, intOffset ) );

				case 102:
				case 116:
					// Cursor and LOB codes pass ttc as true here, unlike the plain readers above.
					return a( arBytes, intOffset, true );

				case 112:
				case 113:
				case 114:
				case 115:
					return a( arBytes, intOffset, true, false );

				default:

					// An unlisted code throws instead of falling back to DbBufferConverter.
					throw new InvalidOperationException( String.Format( JallaRel1Oracler.a( "ConvertFailed" ), FromType, typeof( System.Object ) ) );
			}
		}

		public override void a(byte[] arBuffer, int intOffset, Object value)
		{
			base.a( arBuffer, intOffset, value );
		}

		[System.Runtime.CompilerServices.SpecialName]
		public static Hashtable b()
		{
			return FCompatibility;
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected override Type a()
		{
			return FFromType;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Type f()
		{
			return FFromType;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public OracleDbType c()
		{
			return FFromOracleDbType;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int e()
		{
			// Every type switch in this class and its subclasses tests this code.
			return FFromCode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int g()
		{
			return FConvertForm;
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected JallaRel1Oraclef d()
		{
			return FConnection;
		}
	}
}
