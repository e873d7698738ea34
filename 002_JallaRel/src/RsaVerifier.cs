/*
 * Checks signatures against a stored exponent and modulus, either by comparing the transformed
 * signature with the hash as numbers or by decoding it and matching a fixed prefix followed by the
 * hash; a failed check throws jf.
 */
using System;
using System.Runtime.CompilerServices;

internal class RsaVerifier : it, iq
{
  internal BigNumber Exponent;
  internal BigNumber Modulus;

  public RsaVerifier(BigNumber exponent, BigNumber modulus)
  {
    this.Exponent = exponent;
    this.Modulus = modulus;
  }

  [SpecialName]
  public override jd GetAlgorithmId() => jd.ᜁ;

  [SpecialName]
  public BigNumber GetExponent() => this.Exponent;

  [SpecialName]
  public BigNumber GetModulus() => this.Modulus;

  public void VerifyRaw(byte[] signature, byte[] hash)
  {
    if (BigNumber.ᜊ(this.ApplyPublicKey(signature), new BigNumber(hash)))
      throw new jf("Failed to verify");
  }

  void iq.ᜀ(byte[] signature, byte[] hash) => this.VerifyRaw(signature, hash);

  /// <summary>
  /// Reads the signature bytes as a BigNumber and passes it through ᜏ with Exponent and Modulus.
  /// </summary>
  private BigNumber ApplyPublicKey(byte[] signature) => new BigNumber(signature).ᜏ(this.Exponent, this.Modulus);

  public void VerifyPkcs1(byte[] signature, byte[] hash)
  {
    BigNumber decrypted = this.ApplyPublicKey(signature);
    byte[] decoded = jm.ᜀ(decrypted, 1).ᜈ();
    // Decoded length must equal prefix plus hash exactly, e.g. 10 + 20 = 30 bytes.
    if (decoded.Length != je.ᜀ.Length + hash.Length)
      throw new jf("result is too short");
    byte[] expected = new byte[decoded.Length];
    Buffer.BlockCopy(je.ᜀ, 0, expected, 0, je.ᜀ.Length);
    Buffer.BlockCopy(hash, 0, expected, je.ᜀ.Length, hash.Length);
    // Any nonzero result from the comparison rejects the signature.
    if (MacVerifier.ᜀ(expected, decoded) != 0)
      throw new jf("failed to verify");
  }

  public override void Serialize(jc writer)
  {
    // Exponent is written before Modulus, so readers must use the same order.
    writer.ᜃ(this.Exponent);
    writer.ᜃ(this.Modulus);
  }
}
