/*
 * Shared state and validation for symmetric ciphers: key, IV, sizes in bits, mode and padding. Key
 * and IV are created through the abstract Generate methods when read while null, handed out as
 * copies, and wiped on disposal. Size setters check against the legal size lists. Changing the
 * block size or key size discards the IV or the key, so a fresh one is generated on the next read.
 */
using System;
using JallaRel.Common;

namespace JallaRel.Cryptography
{

	internal abstract class SymmetricAlgorithmBase : System.IDisposable
	{
		protected int blockSizeValue;
		protected int feedbackSizeValue;
		protected byte[] ivValue;
		protected int keySizeValue;
		protected byte[] keyValue;
		protected KeySizes[] legalBlockSizesValue;
		protected KeySizes[] legalKeySizesValue;
		protected JallaRel1Oracleg modeValue;
		protected JallaRel1Oraclec paddingValue;
		// Methods
		public abstract JallaRel1Oraclej CreateDecryptor(byte[] key, byte[] iv);
		public abstract JallaRel1Oraclej CreateEncryptor(byte[] key, byte[] iv);
		public abstract void GenerateIV();
		public abstract void GenerateKey();
		public static SymmetricAlgorithmBase Create()
		{
			// Always throws, so instances must come from a concrete subclass.
			throw new NotSupportedException("SymmetricAlgorithm.Create() function doesn't provide default algorithm.");
		}

		public void Clear()
		{
			((System.IDisposable)this).Dispose();
		}

		public virtual JallaRel1Oraclej CreateDecryptor()
		{
			return this.CreateDecryptor(this.Key, this.IV);
		}

		public virtual JallaRel1Oraclej CreateEncryptor()
		{
			return this.CreateEncryptor(this.Key, this.IV);
		}

		/// <summary>
		/// Zeroes the key and IV arrays before dropping them, whether called from Dispose or from
		/// the finalizer. A later Key or IV read generates new values.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (this.keyValue != null)
			{
				System.Array.Clear(this.keyValue, 0, this.keyValue.Length);
				this.keyValue = null;
			}
			if (this.ivValue != null)
			{
				System.Array.Clear(this.ivValue, 0, this.ivValue.Length);
				this.ivValue = null;
			}
		}

		~SymmetricAlgorithmBase()
		{
			this.Dispose(false);
		}

		void System.IDisposable.Dispose()
		{
			this.Dispose(true);
			// SuppressFinalize stops the finalizer from running Dispose a second time after the
			// wipe.
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// bitLength is in bits. With Min 40, Max 128 and Skip 8, the legal sizes are 40, 48 and so
		/// on up to 128. With Skip 0 only MinSize counts. A null list allows nothing.
		/// </summary>
		public bool ValidKeySize(int bitLength)
		{
			KeySizes[] sizes = this.LegalKeySizes;
			if (sizes != null)
			{
				for (int i = 0; i < sizes.Length; i++)
				{
					if (sizes[i].SkipSize == 0)
					{
						if (sizes[i].MinSize == bitLength)
						{
							return true;
						}
					}
					else
					{
						for (int size = sizes[i].MinSize; size <= sizes[i].MaxSize; size += sizes[i].SkipSize)
						{
							if (size == bitLength)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		// Properties
		public virtual int BlockSize
		{
			get
			{
				return this.blockSizeValue;
			}
			set
			{
				for (int i = 0; i < this.legalBlockSizesValue.Length; i++)
				{
					// A match with SkipSize zero always clears the IV, even when the size does not
					// change, while the stepped branch clears it only on an actual change.
					if (this.legalBlockSizesValue[i].SkipSize == 0)
					{
						if (this.legalBlockSizesValue[i].MinSize == value)
						{
							this.blockSizeValue = value;
							this.ivValue = null;
							return;
						}
					}
					else
					{
						for (int size = this.legalBlockSizesValue[i].MinSize; size <= this.legalBlockSizesValue[i].MaxSize; size += this.legalBlockSizesValue[i].SkipSize)
						{
							if (size == value)
							{
								if (this.blockSizeValue != value)
								{
									this.blockSizeValue = value;
									this.ivValue = null;
								}
								return;
							}
						}
					}
				}
				throw new System.ArgumentException("BlockSize value is invalid.");
			}
		}

		public virtual int FeedbackSize
		{
			get
			{
				return this.feedbackSizeValue;
			}
			set
			{
				// Both sizes are in bits, and the setter accepts only values up to the current
				// block size.
				if (value > this.blockSizeValue)
				{
					throw new System.ArgumentException("FeedbackSize value is invalid.");
				}
				this.feedbackSizeValue = value;
			}
		}

		public virtual byte[] IV
		{
			get
			{
				if (this.ivValue == null)
				{
					this.GenerateIV();
				}
				// A clone is returned, so callers cannot change the stored IV through the array
				// they receive.
				return (byte[])this.ivValue.Clone();
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value");
				}
				// Shorter IVs are accepted, and with a 64-bit block anything over 8 bytes is
				// rejected.
				if (value.Length > this.blockSizeValue / 8)
				{
					throw new System.ArgumentException("A IV value size is invalid.");
				}
				this.ivValue = (byte[])value.Clone();
			}
		}

		public virtual byte[] Key
		{
			get
			{
				if (this.keyValue == null)
				{
					this.GenerateKey();
				}
				return (byte[])this.keyValue.Clone();
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value");
				}
				// The length is converted to bits before the check, so an 8-byte key is tested as
				// 64.
				if (!this.ValidKeySize(value.Length * 8))
				{
					throw new System.ArgumentException("Invalid key size.");
				}
				this.keyValue = (byte[])value.Clone();
				this.keySizeValue = value.Length * 8;
			}
		}

		public virtual int KeySize
		{
			get
			{
				return this.keySizeValue;
			}
			set
			{
				if (!this.ValidKeySize(value))
				{
					throw new System.ArgumentException("Invalid key size.");
				}
				this.keySizeValue = value;
				// With the key dropped, the next Key read calls GenerateKey.
				this.keyValue = null;
			}
		}

		public virtual KeySizes[] LegalBlockSizes
		{
			get
			{
				return this.legalBlockSizesValue;
			}
		}

		public virtual KeySizes[] LegalKeySizes
		{
			get
			{
				return this.legalKeySizesValue;
			}
		}

		public virtual JallaRel1Oracleg Mode
		{
			get
			{
				return this.modeValue;
			}
			set
			{
				// Accepts only values from JallaRel1Oracleg.a through JallaRel1Oracleg.b, compared
				// by underlying value.
				if (value < JallaRel1Oracleg.a || JallaRel1Oracleg.b < value)
				{
					throw new System.ArgumentException("CipherMode value is invalid.");
				}
				this.modeValue = value;
			}
		}

		public virtual JallaRel1Oraclec Padding
		{
			get
			{
				return this.paddingValue;
			}
			set
			{
				// The same range check, from JallaRel1Oraclec.a through JallaRel1Oraclec.c.
				if (value < JallaRel1Oraclec.a || JallaRel1Oraclec.c < value)
				{
					throw new System.ArgumentException("PaddingMode value is invalid.");
				}
				this.paddingValue = value;
			}
		}
	}

}
