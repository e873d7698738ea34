/*
 * Produces a hex string from the data source name. A key is built from the TNS name and data
 * source and combined with the hex-decoded _semanticKey through the block cipher in _symmetric.
 * The result then keys the transform of the data source, zero-padded to 8-byte blocks. The output
 * is uppercase hex digits plus one final hex digit holding the pad count. _symmetric and both
 * names have to be set before a() is called.
 */
using System;
using System.Data.Common;
using System.Text;

namespace JallaRel.Oracle
{
	partial class JallaRel1Oracleg
	{
		private string _tnsName;
		private string _dataSource;
		private byte[] _semanticKey;
		private Cryptography.JallaRel1Oracleh _symmetric;

		public byte[] a()
		{
			byte[] baKey = GetKey( _tnsName, _dataSource );
			byte[] baKey2 = EncryptKey( baKey, _semanticKey );
			byte[] baDataSource = Encoding.Default.GetBytes( _dataSource );

			byte NullCount;
			// The data is padded to a multiple of 8. A 13-byte name gets NullCount 3 and a 16-byte
			// buffer.
			if ( baDataSource.Length % 8 > 0 )
				NullCount = ( byte )( 8 - baDataSource.Length % 8 );
			else
				NullCount = 0;

			byte[] baData = new byte[baDataSource.Length + NullCount];
			Buffer.BlockCopy( baDataSource, 0, baData, 0, baDataSource.Length );

			byte[] encryptData = EncryptData( baKey2, baData );

			// Two hex digits are needed per byte plus one for the pad count, so 16 bytes of data
			// give 33 digits.
			byte[] result = new byte[baData.Length * 2 + 1];

			if ( result.Length < 2 * encryptData.Length ) JallaRel1Oracley.b( 106 );

			ToHexDigit( encryptData, result );

			// The pad count is at most 7, so a single hex digit holds it.
			result[result.Length - 1] = HexDigit( NullCount );

			return result;
		}

		private byte DigitValue(byte digit)
		{
			int result;

			// Both cases of hex letters are accepted, and any non-hex byte passes through
			// unchanged.
			if ( digit >= 97 && digit <= 102 )
				result = digit - 97 + 10;
			else
				if ( digit >= 65 && digit <= 70 )
					result = digit - 65 + 10;
				else
					if ( digit >= 48 && digit <= 57 )
						result = digit - 48;
					else
						result = digit;

			return ( byte )result;
		}

		/// <summary>
		/// Each pair of hex characters becomes one byte, so "4F" gives 0x4F. A trailing odd
		/// character is ignored.
		/// </summary>
		private byte[] ToBytes(byte[] data)
		{
			byte[] result = new byte[data.Length / 2];

			for ( int i = 0; i < result.Length; i++ )
			{
				result[i] = ( byte )( DigitValue( data[i * 2] ) << 4 );
				result[i] = ( byte )( result[i] | DigitValue( data[i * 2 + 1] ) );
			}

			return result;
		}

		private byte[] EncryptData(byte[] key, byte[] data)
		{
			// The data is keyed by the derived key with an all-zero 8-byte initial block.
			Cryptography.JallaRel1Oraclej iv = ( ( Cryptography.JallaRel1Oraclei )_symmetric ).a( key, new byte[8] );
			return CBC( iv, data, false );
		}

		private byte[] EncryptKey(byte[] data, byte[] key)
		{
			byte[] hexKey = ToBytes( key );
			Cryptography.JallaRel1Oraclej iv = ( ( Cryptography.JallaRel1Oraclei )_symmetric ).b( data, new byte[8] );
			return iv.a( hexKey, 0, 8 );
		}

		private byte HexDigit(int v)
		{
			v &= 0xF;
			if ( v >= 10 ) return ( byte )( v - 10 + 0x41 );
			return ( byte )( v + 0x30 );
		}

		/// <summary>
		/// Each character becomes two bytes, a zero followed by its low byte, with a to z raised to
		/// upper case. The return value is the next free offset, so the second string follows
		/// directly.
		/// </summary>
		private int ToBytes(string src, byte[] dest, int offset)
		{
			int len = src.Length;
			int i;
			byte ch;
			for ( i = 0; i < len; i++ )
			{
				ch = ( byte )src[i];
				if ( ch >= 0x61 && ch <= 0x7A ) ch -= 32;
				dest[offset + i * 2] = 0;
				dest[offset + i * 2 + 1] = ch;
			}

			return offset + i * 2;
		}

		private byte[] GetKeyBytes(string tnsName, string dataSource)
		{
			byte[] myData;

			// The buffer size is rounded up to whole 8-byte blocks. A 3-character and a
			// 6-character name need 18 bytes, which becomes 24 with a zero-filled tail.
			int size = ( tnsName.Length + dataSource.Length ) * 2;
			if ( size % 8 > 0 )
				myData = new byte[( size / 8 + 1 ) * 8];
			else
				myData = new byte[( size / 8 ) * 8];

			int j = ToBytes( tnsName, myData, 0 );
			ToBytes( dataSource, myData, j );

			return myData;
		}

		/// <summary>
		/// Each whole 8-byte block passes through the transform into temp, and a trailing partial
		/// block is ignored. With last8 set, only the final block's output is returned.
		/// </summary>
		private byte[] CBC(Cryptography.JallaRel1Oraclej symmetric, byte[] data, bool last8)
		{
			byte[] temp = new byte[8];
			byte[] result = new byte[data.Length];

			for ( int i = 0; i < data.Length / 8; i++ )
			{
				symmetric.a( data, i * 8, 8, temp, 0 );
				if ( !last8 ) Buffer.BlockCopy( temp, 0, result, i * 8, 8 );
			}

			if ( last8 ) return temp;
			return result;
		}

		private byte[] GetKey(string tnsName, string dataSource)
		{
			byte[] baKeyData = GetKeyBytes( tnsName, dataSource );
			byte[] baKey = a( baKeyData );
			return baKey;
		}

		private void ToHexDigit(byte[] bytes, byte[] digits)
		{
			for ( int i = 0; i < bytes.Length; i++ )
			{
				int digit = ( bytes[i] & 0xF0 ) >> 4;
				digit = digit & 0x0F;
				if ( digit >= 10 ) digits[i * 2] = ( byte )( digit - 10 + 65 );
				else digits[i * 2] = ( byte )(digit + 48);

				digit = bytes[i] & 0x0F;
				digit = digit & 0x0F;
				if ( digit >= 10 ) digits[i * 2 + 1] = ( byte )( digit - 10 + 65 );
				else digits[i * 2 + 1] = ( byte )(digit + 48);
			}
		}
	}
}
