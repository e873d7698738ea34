/*
 * Exposes a HashAlgorithm through IByteTransform; Transform hashes a whole buffer, reinitializing
 * first each time until Reset has been called.
 */
using System.Security.Cryptography;

internal class HashProvider : IByteTransform
{
  private HashAlgorithm algorithm;
  private bool initialized;

  public void Reset()
  {
    this.algorithm.Initialize();
    this.initialized = true;
  }

  public byte[] Transform(byte[] data)
  {
    if (!this.initialized)
      this.algorithm.Initialize();
    return this.algorithm.ComputeHash(data);
  }

  int IByteTransform.HashLength() => this.HashLength();

  /// <summary>
  /// HashSize is in bits, so a 256-bit algorithm gives 32 bytes.
  /// </summary>
  public int HashLength() => this.algorithm.HashSize / 8;
}
