/*
 * Builds a pseudo-random stream from a secret, an ASCII label and a seed by running two expansion
 * streams, one over MD5 and one over SHA-1, and XORing their outputs byte by byte. Each stream is
 * keyed with its own half of the secret, and both take the label followed by the seed as their
 * seed. GetBytes always draws the same count from each stream and Reset rewinds both, so the two
 * stay aligned.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace JallaRel.SecureBridge
{
	using JallaRel.SecureBridge.Units;
	using Borland.Delphi;
	using Borland.Vcl;
	using Borland.Delphi.Units;
	using Borland.Vcl.Units;

	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScPseudoRandomDeriveBytes")]
	public class TPseudoRandomDeriveBytes : TDeriveBytes, IDisposable
	{

		internal TExpansionDeriveBytes FMD5;

		internal TExpansionDeriveBytes FSHA1;

		protected internal bool Disposed_;

		protected internal void Initialize([In] Byte[] aSecret, [In] Byte[] aLabel, [In] Byte[] aSeed)
		{
			int trimValue = default;
			int StickSize = default;
			Byte[] seed = default, Secret1 = default, Secret2 = default;
			// The combined seed is the label bytes followed by the seed bytes, e.g. a 13-byte
			// label and a 64-byte seed give 77 bytes.
			int LabelSize = ((aLabel != null) ? aLabel.Length : 0) + ((aSeed != null) ? aSeed.Length : 0);
			// The old array is still null here, so this block only allocates a zeroed array of
			// LabelSize bytes; the blocks for Secret1 and Secret2 below do the same.
			byte[] tempArray = seed;
			int newLength = LabelSize;
			if (LabelSize < 0)
			{
				newLength = 0;
			}
			byte[] tempArray1 = new byte[newLength];
			seed = tempArray1;
			if ((LabelSize > 0) && (tempArray != null))
			{
				if ((trimValue = tempArray.Length) > LabelSize) trimValue = LabelSize;
				if (trimValue > 0)
				{
					Array.Copy(tempArray, seed, trimValue);
				}
			}
			Buffer.BlockCopy(aLabel, 0, seed, 0, (aLabel != null) ? aLabel.Length : 0);
			Buffer.BlockCopy(aSeed, 0, seed, (aLabel != null) ? aLabel.Length : 0, (aSeed != null) ? aSeed.Length : 0);
			       // Each half is the secret length divided by two, rounded up: a 48-byte secret
			       // gives two separate 24-byte halves, while a 5-byte secret gives 3-byte halves
			       // that both contain byte 2.
			       StickSize = ((aSecret != null) ? aSecret.Length : 0);
	    if (StickSize % 2 == 0) {
	      StickSize = StickSize >> 1;
	      }
	      else { StickSize = (StickSize >> 1) + 1;
	      }
	      byte[] tempArray2 = Secret1;
			int newLength1 = StickSize;
			if (StickSize < 0)
			{
				newLength1 = 0;
			}
			byte[] tempArray3 = new byte[newLength1];
			Secret1 = tempArray3;
			if ((StickSize > 0) && (tempArray2 != null))
			{
				if ((trimValue = tempArray2.Length) > StickSize) trimValue = StickSize;
				if (trimValue > 0)
				{
					Array.Copy(tempArray2, Secret1, trimValue);
				}
			}
			byte[] tempArray4 = Secret2;
			int newLength2 = StickSize;
			if (StickSize < 0)
			{
				newLength2 = 0;
			}
			byte[] tempArray5 = new byte[newLength2];
			Secret2 = tempArray5;
			if ((StickSize > 0) && (tempArray4 != null))
			{
				if ((trimValue = tempArray4.Length) > StickSize) trimValue = StickSize;
				if (trimValue > 0)
				{
					Array.Copy(tempArray4, Secret2, trimValue);
				}
			}
			// Secret1 takes the first StickSize bytes and Secret2 the last StickSize bytes; a null
			// or empty secret leaves both halves empty.
			if (StickSize > 0)
			{
				Buffer.BlockCopy(aSecret, 0, Secret1, 0, StickSize);
				Buffer.BlockCopy(aSecret, ((aSecret != null) ? aSecret.Length : 0) - StickSize, Secret2, 0, StickSize);
			}
			// Both streams receive the same combined seed array.
			FMD5 = new TExpansionDeriveBytes(new TMD5CryptoServiceProvider(), Secret1, seed);
			FSHA1 = new TExpansionDeriveBytes(new TSHA1CryptoServiceProvider(), Secret2, seed);
		}

		public TPseudoRandomDeriveBytes([In] Byte[] aSecret, [In] string aLabel, [In] Byte[] aSeed)
		{
			// A null or empty label throws; an empty seed array is accepted, because the label
			// alone keeps the combined seed non-empty.
			if (((((aLabel != null) ? aLabel.Length : 0) == 0))) {
      throw new EScError(System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SArgumentNull"));
      }
      Initialize(aSecret, Encoding.ASCII.GetBytes(aLabel), aSeed);
		}

		/// <summary>  Call this method to free aloccated memory
		///  and perform other cleanup operations.</summary>
		public virtual void Dispose()
		{
			// The flag makes Dispose free the two streams only once.
			if (Disposed_ == false)
			{
				FMD5.Free();
				FSHA1.Free();
				Disposed_ = true;
			}
		}

		public override Byte[] GetBytes(int cb)
		{
			Byte[] result = default;
			int i = default;
			// Both streams advance by exactly cb bytes on every call, which keeps their positions
			// equal; a negative cb throws inside the first call.
			byte[] mBuffer = FMD5.GetBytes(cb);
			byte[] sBuffer = FSHA1.GetBytes(cb);
			Byte[] newBuffer = default;
			int trimValue = default;
			byte[] tempArray = newBuffer;
			int newLength = cb;
			if (cb < 0)
			{
				newLength = 0;
			}
			byte[] tempArray1 = new byte[newLength];
			newBuffer = tempArray1;
			if ((cb > 0) && (tempArray != null))
			{
				if ((trimValue = tempArray.Length) > cb) trimValue = cb;
				if (trimValue > 0)
				{
					Array.Copy(tempArray, newBuffer, trimValue);
				}
			}
			result = tempArray1;
			i = 0;
			// Each output byte is the XOR of the MD5-stream byte and the SHA-1-stream byte at the
			// same index.
			while (i <= ((result != null) ? result.Length : 0) - 1)
			{
				result[i] = (byte)(mBuffer[i] ^ sBuffer[i]);
				i = i + 1;
			}
			return result;
		}

		public override void Reset()
		{
			// Rewinding both streams together keeps them aligned for the next GetBytes.
			FMD5.Reset();
			FSHA1.Reset();
		}
	}
}
