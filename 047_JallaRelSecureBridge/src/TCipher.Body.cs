// The block functions of the DES, triple-DES and Rijndael cipher classes (the part declares only their class
// references): one block at a time they hand on to System.Security.Cryptography in ECB mode, while the part's
// TSymmetricAlgorithm keeps doing the chaining. Also the providers' transforms, chosen by the cipher mode.
using System;
using System.Runtime.InteropServices;
using SSC = System.Security.Cryptography;

namespace JallaRel.SecureBridge
{
	public abstract partial class TCipher_1DES
	{
		internal BlockCoder FDesCoder;

		public TCipher_1DES([DefaultParameterValue(null)] TProtection AProtection) : base(AProtection)
		{
			LegalBlockSizes[0] = new TKeySizes(BlockSize << 3, BlockSize << 3, 0);
			LegalKeySizes[0] = new TKeySizes(64, 64, 0);
		}

		protected internal virtual SSC.SymmetricAlgorithm CreateSystemCipher()
		{
			return SSC.DES.Create();
		}

		protected internal override void Init(byte[] Key, int Size, uint[] IVector)
		{
			InitBegin(ref Size);
			byte[] key = new byte[Size];
			Buffer.BlockCopy(Key, 0, key, 0, Size);
			SSC.SymmetricAlgorithm alg = CreateSystemCipher();
			alg.Mode = SSC.CipherMode.ECB;
			alg.Padding = SSC.PaddingMode.None;
			FDesCoder = new BlockCoder(alg.CreateEncryptor(key, null), alg.CreateDecryptor(key, null), FBufSize);
			InitEnd(IVector);
		}

		protected internal override void Encode(uint[] Data, int Offset, [DefaultParameterValue(0)] int DataSize)
		{
			FDesCoder.Code(FDesCoder.Encoder, Data, Offset);
		}

		protected internal override void Decode(uint[] Data, int Offset, [DefaultParameterValue(0)] int DataSize)
		{
			FDesCoder.Code(FDesCoder.Decoder, Data, Offset);
		}
	}

	public abstract partial class TCipher_3DES
	{
		public TCipher_3DES([DefaultParameterValue(null)] TProtection AProtection) : base(AProtection)
		{
			// Two-key (128-bit) and three-key (192-bit) triple DES.
			LegalKeySizes[0] = new TKeySizes(128, 192, 64);
		}

		protected internal override SSC.SymmetricAlgorithm CreateSystemCipher()
		{
			return SSC.TripleDES.Create();
		}
	}

	public abstract partial class TCipher_Rijndael
	{
		internal TCipher_1DES.BlockCoder FCoder;

		public TCipher_Rijndael([DefaultParameterValue(null)] TProtection AProtection) : base(AProtection)
		{
			LegalBlockSizes[0] = new TKeySizes(BlockSize << 3, BlockSize << 3, 0);
			LegalKeySizes[0] = new TKeySizes(128, 256, 64);
		}

		protected internal override void Init(byte[] Key, int Size, uint[] IVector)
		{
			InitBegin(ref Size);
			byte[] key = new byte[Size];
			Buffer.BlockCopy(Key, 0, key, 0, Size);
			SSC.Rijndael alg = SSC.Rijndael.Create();
			alg.BlockSize = FBufSize * 8;
			alg.Mode = SSC.CipherMode.ECB;
			alg.Padding = SSC.PaddingMode.None;
			FCoder = new TCipher_1DES.BlockCoder(alg.CreateEncryptor(key, null), alg.CreateDecryptor(key, null), FBufSize);
			InitEnd(IVector);
		}

		protected internal override void Encode(uint[] Data, int Offset, [DefaultParameterValue(0)] int DataSize)
		{
			FCoder.Code(FCoder.Encoder, Data, Offset);
		}

		protected internal override void Decode(uint[] Data, int Offset, [DefaultParameterValue(0)] int DataSize)
		{
			FCoder.Code(FCoder.Decoder, Data, Offset);
		}
	}

	public abstract partial class TCipher_1DES
	{
		/// <summary>A pair of system block transforms coding one block of words in place (its bytes in memory order).</summary>
		internal sealed class BlockCoder
		{
			internal readonly SSC.ICryptoTransform Encoder, Decoder;
			internal readonly int Size;

			internal BlockCoder(SSC.ICryptoTransform Encoder, SSC.ICryptoTransform Decoder, int Size)
			{
				this.Encoder = Encoder;
				this.Decoder = Decoder;
				this.Size = Size;
			}

			internal void Code(SSC.ICryptoTransform Transform, uint[] Data, int Offset)
			{
				byte[] block = new byte[Size];
				Buffer.BlockCopy(Data, Offset * 4, block, 0, Size);
				Transform.TransformBlock(block, 0, Size, block, 0);
				Buffer.BlockCopy(block, 0, Data, Offset * 4, Size);
			}
		}
	}

	public partial class TTripleDESCryptoServiceProvider
	{
		public TTripleDESCryptoServiceProvider([DefaultParameterValue(null)] TProtection AProtection) : base(AProtection)
		{
		}

		public override ICryptoTransform CreateEncryptor()
		{
			return Mode == TCipherMode.cmCBC ? (ICryptoTransform)new TTripleDESCBCEncryptor(this) : new TTripleDESEncryptor(this);
		}

		public override ICryptoTransform CreateDecryptor()
		{
			return Mode == TCipherMode.cmCBC ? (ICryptoTransform)new TTripleDESCBCDecryptor(this) : new TTripleDESDecryptor(this);
		}
	}

	public partial class TRijndaelManaged
	{
		public TRijndaelManaged([DefaultParameterValue(null)] TProtection AProtection) : base(AProtection)
		{
		}

		public override ICryptoTransform CreateEncryptor()
		{
			return Mode == TCipherMode.cmCBC ? (ICryptoTransform)new TRijndaelCryptoCBCEncryptor(this) : new TRijndaelCryptoEncryptor(this);
		}

		public override ICryptoTransform CreateDecryptor()
		{
			return Mode == TCipherMode.cmCBC ? (ICryptoTransform)new TRijndaelCryptoCBCDecryptor(this) : new TRijndaelCryptoDecryptor(this);
		}
	}

	public partial class TBlowfish
	{
		public TBlowfish([DefaultParameterValue(null)] TProtection AProtection) : base(AProtection)
		{
		}

		public override ICryptoTransform CreateEncryptor()
		{
			return Mode == TCipherMode.cmCBC ? (ICryptoTransform)new TBlowfishCBCEncryptor(this) : new TBlowfishEncryptor(this);
		}

		public override ICryptoTransform CreateDecryptor()
		{
			return Mode == TCipherMode.cmCBC ? (ICryptoTransform)new TBlowfishCBCDecryptor(this) : new TBlowfishDecryptor(this);
		}
	}

	public partial class TCast128
	{
		public TCast128([DefaultParameterValue(null)] TProtection AProtection) : base(AProtection)
		{
		}

		public override ICryptoTransform CreateEncryptor()
		{
			return Mode == TCipherMode.cmCBC ? (ICryptoTransform)new TCast128CBCEncryptor(this) : new TCast128Encryptor(this);
		}

		public override ICryptoTransform CreateDecryptor()
		{
			return Mode == TCipherMode.cmCBC ? (ICryptoTransform)new TCast128CBCDecryptor(this) : new TCast128Decryptor(this);
		}
	}
}
