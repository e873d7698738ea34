/*
 * Turns embedded byte arrays back into strings or byte arrays through one CipherTransform that is
 * created on first use and shared by every caller. Each public method passes the input through the
 * transform's b method into a buffer the same length as the input. It then reads a two-byte
 * length, low byte first, from the start of that buffer and returns that many bytes starting at
 * offset 2.
 */
using System;
using System.Text;
using JallaRel.Cryptography;

namespace JallaRel.Common
{
  /// <summary>
  /// Decrypts the encrypted resource data of the product.
  /// </summary>
  internal class CryptoHelper
  {
    private static CipherTransform cipher;

    private static byte[] GetKey()
    {
      // Placeholder key
      byte[] key = new byte[16];
      return key;
    }

    public static string DecryptString(byte[] data)
    {
      CipherTransform transform = Cipher;
      byte[] buffer = new byte[data.Length];
      transform.b(data, 0, data.Length, buffer, 0, new byte[8]);
      // Low byte first: buffer[0]=44 and buffer[1]=1 give 1*256+44 = 300. A length greater than
      // buffer.Length-2 makes GetString throw ArgumentOutOfRangeException.
      int length = buffer[1] << 8 | buffer[0];
      return Encoding.Default.GetString(buffer, 2, length);
    }

    public static byte[] DecryptBytes(byte[] data)
    {
      CipherTransform transform = Cipher;
      byte[] buffer = new byte[data.Length];
      transform.b(data, 0, data.Length, buffer, 0, new byte[8]);
      int length = buffer[1] << 8 | buffer[0];
      byte[] result = new byte[length];
      Buffer.BlockCopy(buffer, 2, result, 0, length);
      return result;
    }

    public static byte[] DecryptBytesToBuffer(byte[] data, byte[] buffer, byte[] iv)
    {
      // Unlike the other two methods, this writes into the caller's buffer, so that buffer must
      // hold at least data.Length bytes; whatever it held before is overwritten.
      Cipher.b(data, 0, data.Length, buffer, 0, new byte[8]);
      int length = buffer[1] << 8 | buffer[0];
      byte[] result = new byte[length];
      Buffer.BlockCopy(buffer, 2, result, 0, length);
      return result;
    }

    private static CipherTransform Cipher
    {
      get
      {
        // Creation and the single call to a both happen under the lock, so callers that arrive at
        // the same time on first use all receive one already-keyed instance.
        lock(typeof(CryptoHelper))
        {
          if(cipher == null)
          {
            cipher = new CipherTransform();
            cipher.a(GetKey());
          }

          return cipher;
        }
      }
    }
  }
}
