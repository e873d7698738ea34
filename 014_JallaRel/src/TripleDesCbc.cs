/*
 * Encrypts and decrypts whole 8-byte blocks by running three DES passes in encrypt-decrypt-encrypt
 * order, chained in CBC mode. Setting Key splits the 24-byte key into three 8-byte parts and
 * builds a DesCore working key for each. The transforms made by CreateEncryptor and
 * CreateDecryptor are given this instance. IVValue is shared chaining state that each block
 * updates, so successive calls continue one CBC stream.
 */
using System;
using System.Security.Cryptography;

using JallaRel.Common;

/// <summary>
/// TripleDesCbc implements Triple DES (encrypt-decrypt-encrypt) in CBC mode.
/// </summary>
internal sealed class TripleDesCbc : SymmetricAlgorithm
{
	private const int BlockSize = 8;
	private const int KeySize = 24;

	#region Constructor

	public TripleDesCbc()
	{
		// The value is in bits: 24 bytes times 8 gives 192, and 8 bytes times 8 gives the 64-bit
		// block.
		KeySizeValue = 192;
		BlockSizeValue = 8 * BlockSize;

		_key = new byte[24];
		// Assigning through the Key setter, not only _key, is what builds the three working keys
		// before any block is processed.
		Key = new byte[24];
	}

	#endregion Constructor

	#region overrides

	public override ICryptoTransform CreateEncryptor()
	{
		if (ModeValue == CipherMode.CBC)
			return new TripleDesEncryptor(this);
		throw new NotSupportedException("Only CBC cipher mode is supported.");
	}

	public override ICryptoTransform CreateEncryptor(byte[] rgbKey, byte[] rgbIV)
	{
		Key = rgbKey;
		IV = rgbIV;
		return CreateEncryptor();
	}

	public override ICryptoTransform CreateDecryptor()
	{
		if (ModeValue == CipherMode.CBC)
			return new TripleDesDecryptor(this);
		throw new NotSupportedException("Only CBC cipher mode is supported.");
	}

	public override ICryptoTransform CreateDecryptor(byte[] rgbKey, byte[] rgbIV)
	{
		Key = rgbKey;
		IV = rgbIV;
		return CreateDecryptor();
	}

	public void EncryptCbc(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
	{
		// Each pass handles one 8-byte block at offsets 0, 8, 16 and so on.
		for (int i = 0; i < inputCount; i += BlockSize)
		{
			// The plaintext is XORed into IVValue in place, so IVValue becomes the block fed to
			// the first DES pass.
			ArrayUtil.BlockXor(inputBuffer, inputOffset + i, BlockSize, IVValue, 0);
			DesCore.EncryptBlock(IVValue, 0, outputBuffer, outputOffset + i, _workingKey1);
			DesCore.DecryptBlock(outputBuffer, outputOffset + i, outputBuffer, outputOffset + i, _workingKey2);
			DesCore.EncryptBlock(outputBuffer, outputOffset + i, outputBuffer, outputOffset + i, _workingKey3);
			// Copying the ciphertext into IVValue chains it into the next block.
			Buffer.BlockCopy(outputBuffer, outputOffset + i, IVValue, 0, BlockSize);
		}
	}

	public void DecryptCbc(byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset)
	{
		for (int i = 0; i < inputCount; i += BlockSize)
		{
			// The passes run in reverse key order, key 3 then 2 then 1, with decrypt and encrypt
			// swapped to undo them.
			DesCore.DecryptBlock(inputBuffer, inputOffset + i, outputBuffer, outputOffset + i, _workingKey3);
			DesCore.EncryptBlock(outputBuffer, outputOffset + i, outputBuffer, outputOffset + i, _workingKey2);
			DesCore.DecryptBlock(outputBuffer, outputOffset + i, outputBuffer, outputOffset + i, _workingKey1);
			ArrayUtil.BlockXor(IVValue, 0, BlockSize, outputBuffer, outputOffset + i);
			// The incoming ciphertext block becomes the chaining value for the next block.
			Buffer.BlockCopy(inputBuffer, inputOffset + i, IVValue, 0, BlockSize);
		}
	}

	public override void GenerateIV()
	{
		IVValue = ArrayUtil.GenerateByteSequence(KeySize);
	}

	public override void GenerateKey()
	{
		Key = ArrayUtil.GenerateByteSequence(KeySize);
	}

	public override byte[] Key
	{
		get
		{
			// A copy is returned, so callers cannot change _key without going through the setter
			// that rebuilds the working keys.
			byte[] keyCopy = new byte[24];
			Buffer.BlockCopy(_key, 0, keyCopy, 0, KeySize);
			return keyCopy;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException("value");
			if (value.Length != KeySize)
				throw new ArgumentException("Invalid key length.");
			Buffer.BlockCopy(value, 0, _key, 0, KeySize);
			// Offsets 0, 8 and 16 select the three 8-byte DES keys.
			_workingKey1 = DesCore.GenerateWorkingKey(_key, 0);
			_workingKey2 = DesCore.GenerateWorkingKey(_key, BlockSize);
			_workingKey3 = DesCore.GenerateWorkingKey(_key, BlockSize * 2);
		}
	}

	public override byte[] IV
	{
		get
		{
			if (IVValue == null)
				return null;
			byte[] ivCopy = new byte[BlockSize];
			Buffer.BlockCopy(IVValue, 0, ivCopy, 0, BlockSize);
			return ivCopy;
		}
		set
		{
			if (value == null)
				throw new ArgumentNullException("value");
			if (value.Length != BlockSize)
				throw new ArgumentException("Invalid IV length.");
			byte[] ivCopy = new byte[BlockSize];
			Buffer.BlockCopy(value, 0, ivCopy, 0, BlockSize);
			IVValue = ivCopy;
		}
	}

	private static bool Compare(byte[] inputBuffer, int i1, int i2, int count)
	{
		for (int i = 0; i < count; i++)
		{
			if (inputBuffer[i1 + i] != inputBuffer[i2 + i])
				return false;
		}

		return true;
	}

	#endregion overrides

	#region Implementation

	private static bool IsValidKeyLength(byte[] key)
	{
		if (key.Length != 16 && key.Length != 24)
			return false;

		return true;
	}

	public static bool IsDegenerateKey(byte[] key)
	{
		if (!IsValidKeyLength(key))
			throw new CryptographicException("Specified key is not a valid size for this algorithm.");

		// A key is degenerate when its first two 8-byte parts match, or when a 24-byte key's last
		// two parts match. For example, when part 1 equals part 2, the encrypt and decrypt passes
		// cancel and one DES pass is left.
		if (Compare(key, 0, 8, 8) || (key.Length == 24 && Compare(key, 8, 16, 8)))
			return true;

		return false;
	}

	private byte[] _key;
	private uint[] _workingKey1;
	private uint[] _workingKey2;
	private uint[] _workingKey3;

	#endregion
}
