/*
 * DES block cipher with chained encryption over whole 8-byte blocks. SetKey copies an 8-byte key
 * and expands it into 32 round subkeys. EncryptBlock and DecryptBlock then run the same
 * permutations and rounds, differing only in the order they consume subkey pairs. Encrypt
 * overwrites ivValue with each ciphertext block, so the instance's IV advances as data passes
 * through. Transforms from CreateEncryptor and CreateDecryptor share this instance, and with it
 * its subkeys and IV.
 */
using System;

using JallaRel.Common;


namespace JallaRel.Cryptography
{

	internal sealed partial class DesAlgorithm : SymmetricAlgorithmBase
	{
		private const int BlockSizeBytes = 8;
		private const int KeySizeBytes = 8;
		private static KeySizes[] legalBlockSizes;
		private static KeySizes[] legalKeySizes;

		/// <summary>
		/// Two words per round for 16 rounds. Only SetKey fills them, and RoundLeft and RoundRight
		/// read them.
		/// </summary>
		private uint[] subKeys;
		private byte[] buffer;
		
		private static readonly uint[,] keyTable;
		private static uint[,] spTable;
		
		// Methods
		public DesAlgorithm()
		{
			// Sizes are in bits; 64 bits is the 8 bytes used for the key, the IV and each block.
			this.keySizeValue = 64;
			this.blockSizeValue = 64;
			this.feedbackSizeValue = this.blockSizeValue;
			this.legalBlockSizesValue = legalBlockSizes;
			this.legalKeySizesValue = legalKeySizes;
			this.subKeys = new uint[32];
			this.keyValue = new byte[8];
			this.ivValue = new byte[8];
			this.buffer = new byte[8];
		}

		public override JallaRel1Oraclej CreateEncryptor(byte[] key, byte[] iv)
		{
			// The IV is set, then the first 8 bytes of key are copied and expanded, so the
			// returned transform uses exactly these values.
			this.SetIV(iv);
			this.SetKey(key, 0);
			return new DesEncryptTransform(this);
		}

		public override JallaRel1Oraclej CreateDecryptor(byte[] key, byte[] iv)
		{
			this.SetIV(iv);
			this.SetKey(key, 0);
			return new DesDecryptTransform(this);
		}

		public override void GenerateIV()
		{
			this.ivValue = CryptoUtils.GetRandomBytes(8);
		}

		public override void GenerateKey()
		{
			// Only the key bytes are replaced and subKeys is not recomputed, so new subkeys come
			// from the next SetKey, for example through the parameterless CreateEncryptor.
			this.keyValue = CryptoUtils.GetRandomBytes(8);
		}

		public void SetIV(byte[] iv)
		{
			this.IV = iv;
		}

		public void SetIV(byte[] iv, int offset)
		{
			byte[] block = new byte[8];
			System.Buffer.BlockCopy(iv, offset, block, 0, 8);
			this.IV = block;
		}

		public void SetKey(byte[] key)
		{
			// Longer keys pass this check, and only their first 8 bytes are used.
			if (key.Length < 8)
			{
				throw new System.ArgumentException("Key sequence is too small");
			}
			this.SetKey(key, 0);
		}

		public void SetKey(byte[] key, int offset)
		{
			System.Buffer.BlockCopy(key, offset, this.keyValue, 0, 8);

			uint round;
			// The two key halves are read little-endian, the same way EncryptBlock reads data
			// words.
			uint left = CryptoUtils.GetUInt32LittleEndian(this.keyValue, 0);
			uint right = CryptoUtils.GetUInt32LittleEndian(this.keyValue, 4);

			// Each temp/xor triple exchanges the masked bits of one word with bits of the other,
			// shifted by the same amount. The steps masked with 0xcccc0000 swap bit groups within
			// a single word.
			uint temp = ((right >> 4) ^ left) & 0xf0f0f0fu;
			left ^= temp;
			right ^= (temp << 4);
			temp = ((left << 18) ^ left) & 0xcccc0000u;
			left = left ^ temp ^ (temp >> 18);
			temp = ((right << 18) ^ right) & 0xcccc0000u;
			right = right ^ temp ^ (temp >> 18);
			temp = ((right >> 1) ^ left) & 0x55555555u;
			left ^= temp;
			right ^= (temp << 1);
			temp = ((left >> 8) ^ right) & 0x00ff00ffu;
			right ^= temp;
			left ^= (temp << 8);
			temp = ((right >> 1) ^ left) & 0x55555555u;
			left ^= temp;
			right ^= (temp << 1);

			// Swaps the lowest and third bytes of right, keeps its second byte, and moves bits 28
			// to 31 of left into bits 24 to 27. After this both halves hold 28 bits.
			right = ((right & 0xffu) << 16) | (right & 0xff00u) | ((right >> 16) & 0xffu) | ((left >> 4) & 0x0f000000u);
			left &= 0x0fffffffu;
			uint work;
			// shifts is read one bit per round, lowest first: a set bit rotates both 28-bit halves
			// right by two, and a clear bit rotates them by one. 0x7efc gives
			// 1,1,2,2,2,2,2,2,1,2,2,2,2,2,2,1, which totals 28, so the halves end where they
			// began. The masks below drop bits pushed above bit 27.
			uint shifts = 0x7efcu;
			for (round = 0; round < 0x10; round++)
			{
				if ((shifts & 1) != 0)
				{
					left = (left >> 2) | (left << 26);
					right = (right >> 2) | (right << 26);
				}
				else
				{
					left = (left >> 1) | (left << 27);
					right = (right >> 1) | (right << 27);
				}
				shifts = shifts >> 1;
				left &= 0x0fffffff;
				right &= 0x0fffffff;
				// Gathers six-bit fields from each 28-bit half and ORs the matching keyTable
				// entries: work comes from left through tables 0 to 3, and temp from right through
				// tables 4 to 7.
				work = keyTable[0, left & 0x3f] | keyTable[1, ((left >> 6) & 3) | ((left >> 7) & 0x3c)] | keyTable[2, ((left >> 13) & 0xf) | ((left >> 14) & 0x30)] | keyTable[3, ((left >> 20) & 1) | ((left >> 21) & 6) | ((left >> 22) & 0x38)];
				temp = keyTable[4, right & 0x3f] | keyTable[5, ((right >> 7) & 3) | ((right >> 8) & 0x3c)] | keyTable[6, (right >> 15) & 0x3f] | keyTable[7, ((right >> 21) & 0xf) | ((right >> 22) & 0x30)];
				// The even subkey takes the low 16 bits of both results. The odd subkey takes the
				// high 16 bits, rotated left by 4, which the round functions undo with their
				// rotate right by 4.
				subKeys[round * 2] = (temp << 16) | (work & 0x0000ffff);
				work = (work >> 16) | (temp & 0xffff0000);
				subKeys[round * 2 + 1] = (work << 4) | (work >> 28);
			}
		}

		public void EncryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			
			uint temp;
			int i;
			uint[] block = new uint[2];

			// All input is read into block before output is written, so input and output may be
			// the same buffer at the same offset.
			block[0] = CryptoUtils.GetUInt32LittleEndian(input, inputOffset);
			block[1] = CryptoUtils.GetUInt32LittleEndian(input, inputOffset + 4);

			InitialPermutation(block);

			// Rotate left by one bit and swap halves
			temp = (block[1] << 1) | (block[1] >> 31);
			block[1] = (block[0] << 1) | (block[0] >> 31);
			block[0] = temp;

			// Eight passes of two rounds each make 16 rounds, consuming subkey pairs 0, 2, 4 and
			// so on up to 30, in order.
			for (i = 0; i < 32; i += 4)
			{
				RoundLeft(block, i + 0);
				RoundRight(block, i + 2);
			}

			// Rotate right by one bit
			block[0] = (block[0] >> 1) | (block[0] << 31);
			block[1] = (block[1] >> 1) | (block[1] << 31);

			FinalPermutation(block);

			CryptoUtils.PutUInt32LittleEndian(block[0], output, outputOffset);
			CryptoUtils.PutUInt32LittleEndian(block[1], output, outputOffset + 4);
		}

		public void DecryptBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
		{
			uint temp;
			int i;
			uint[] block = new uint[2];

			block[0] = CryptoUtils.GetUInt32LittleEndian(input, inputOffset);
			block[1] = CryptoUtils.GetUInt32LittleEndian(input, inputOffset + 4);

			InitialPermutation(block);

			// Rotate left by one bit and swap halves
			temp = (block[1] << 1) | (block[1] >> 31);
			block[1] = (block[0] << 1) | (block[0] >> 31);
			block[0] = temp;

			// Runs the same 16 rounds with the subkey pairs reversed. i=30 uses 30 then 28, i=26
			// uses 26 then 24, and so on down to i=2, which uses 2 then 0. Then i becomes -2 and
			// the loop stops.
			for (i = 30; i > 0; i -= 4)
			{
				RoundLeft(block, i);
				RoundRight(block, i - 2);
			}

			// Rotate right by one bit
			block[0] = (block[0] >> 1) | (block[0] << 31);
			block[1] = (block[1] >> 1) | (block[1] << 31);

			FinalPermutation(block);

			CryptoUtils.PutUInt32LittleEndian(block[0], output, outputOffset);
			CryptoUtils.PutUInt32LittleEndian(block[1], output, outputOffset + 4);
		}
		
		/// <summary>
		/// One round: block[1] is combined with a subkey pair, and eight spTable lookups on six-bit
		/// fields at bit offsets 0, 8, 16 and 24 are XORed into block[0]. block[1] itself is not
		/// changed.
		/// </summary>
		private void RoundLeft(uint[] block, int index)
		{
			uint work = block[1] ^ this.subKeys[index];
			uint rotated = block[1] ^ this.subKeys[index + 1];
			// The addition acts as an OR because the shifted parts do not overlap, so this is a
			// rotate right by 4.
			rotated = (rotated >> 4) + (rotated << 28);

			block[0] ^= (spTable[1, rotated & 0x3f] | spTable[3, (rotated >> 8) & 0x3f] | spTable[5, (rotated >> 16) & 0x3f] | spTable[7, (rotated >> 24) & 0x3f] | spTable[0, work & 0x3f] | spTable[2, (work >> 8) & 0x3f] | spTable[4, (work >> 16) & 0x3f] | spTable[6, (work >> 24) & 0x3f]);
		}

		/// <summary>
		/// Mirror of RoundLeft with the halves' roles exchanged, so alternating the two feeds each
		/// half into the other without moving any data.
		/// </summary>
		private void RoundRight(uint[] block, int index)
		{
			uint work = block[0] ^ this.subKeys[index];
			uint rotated = block[0] ^ this.subKeys[index + 1];
			rotated = (rotated >> 4) + (rotated << 28);

			block[1] ^= (spTable[1, rotated & 0x3f] | spTable[3, (rotated >> 8) & 0x3f] | spTable[5, (rotated >> 16) & 0x3f] | spTable[7, (rotated >> 24) & 0x3f] | spTable[0, work & 0x3f] | spTable[2, (work >> 8) & 0x3f] | spTable[4, (work >> 16) & 0x3f] | spTable[6, (work >> 24) & 0x3f]);
		}

		/// <summary>
		/// Five delta swaps exchange bit groups between the two words, reordering the 64 bits
		/// without computing anything from them.
		/// </summary>
		private static void InitialPermutation(uint[] block)
		{
			uint temp = ((block[1] >> 4) ^ block[0]) & 0x0f0f0f0f;
			block[0] ^= temp;
			block[1] ^= (temp << 4);
			temp = ((block[0] >> 16) ^ block[1]) & 0x0000ffff;
			block[1] ^= temp;
			block[0] ^= (temp << 16);
			temp = ((block[1] >> 2) ^ block[0]) & 0x33333333;
			block[0] ^= temp;
			block[1] ^= (temp << 2);
			temp = ((block[0] >> 8) ^ block[1]) & 0x00ff00ff;
			block[1] ^= temp;
			block[0] ^= (temp << 8);
			temp = ((block[1] >> 1) ^ block[0]) & 0x55555555;
			block[0] ^= temp;
			block[1] ^= (temp << 1);
		}

		/// <summary>
		/// Applies InitialPermutation's swaps in reverse order. Each swap is its own inverse, so
		/// this exactly undoes InitialPermutation.
		/// </summary>
		private static void FinalPermutation(uint[] block)
		{
			uint temp = ((block[1] >> 1) ^ block[0]) & 0x55555555;
			block[0] ^= temp;
			block[1] ^= (temp << 1);
			temp = ((block[0] >> 8) ^ block[1]) & 0x00ff00ff;
			block[1] ^= temp;
			block[0] ^= (temp << 8);
			temp = ((block[1] >> 2) ^ block[0]) & 0x33333333;
			block[0] ^= temp;
			block[1] ^= (temp << 2);
			temp = ((block[0] >> 16) ^ block[1]) & 0x0000ffff;
			block[1] ^= temp;
			block[0] ^= (temp << 16);
			temp = ((block[1] >> 4) ^ block[0]) & 0x0f0f0f0f;
			block[0] ^= temp;
			block[1] ^= (temp << 4);
		}

		

		public void Encrypt(byte[] input, int inputOffset, int count, byte[] output, int outputOffset)
		{
			// Only whole 8-byte blocks are processed, and trailing bytes are skipped, although
			// CheckArguments already rejects counts that are not a multiple of the block size.
			int blocks = count / 8;
			for (int i = 0; i < blocks; i++)
			{
				// CryptoUtils.Xor combines the input block with ivValue, which is then encrypted
				// straight into output and replaced by that ciphertext for the next block.
				CryptoUtils.Xor(input, inputOffset, 8, this.ivValue, 0);
				this.EncryptBlock(this.ivValue, 0, output, outputOffset);
				System.Buffer.BlockCopy(output, outputOffset, this.ivValue, 0, 8);
				inputOffset += 8;
				outputOffset += 8;
			}
		}

		private static bool IsValidKeyLength(byte[] key)
		{
			if (key.Length == 8)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true only when the key, read as one big-endian 64-bit value, equals one of the
		/// twelve listed constants. Any other 8-byte key returns false, and any other length
		/// throws.
		/// </summary>
		public static bool IsSemiWeakKey(byte[] key)
		{
			if (!IsValidKeyLength(key))
			{
				throw new JallaRel1Oracled("Specified key is not a valid size for this algorithm.");
			}
			ulong value = CryptoUtils.GetUInt64BigEndian(key);
			if (value != 143554428589179390ul && value != 18303189645120372225ul && value != 2296870857142767345ul && value != 16149873216566784270ul && value != 135110050437988849ul && value != 16141428838415593729ul && value != 2305315235293957886ul && value != 18311634023271562766ul && value != 80784550989267214ul && value != 2234100979542855169ul && value != 16212643094166696446ul && value != 18365959522720284401ul)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The same check against four listed constants.
		/// </summary>
		public static bool IsWeakKey(byte[] key)
		{
			if (!IsValidKeyLength(key))
			{
				throw new JallaRel1Oracled("Specified key is not a valid size for this algorithm.");
			}
			ulong value = CryptoUtils.GetUInt64BigEndian(key);
			if (value != 72340172838076673ul && value != 18374403900871474942ul && value != 2242545357694045710ul && value != 16204198716015505905ul)
			{
				return false;
			}
			return true;
		}
	}

}
