/*
 * Expands a secret and seed into a byte stream of any length by chaining HMAC calls: a running
 * value A is hashed again for each block, and each output block is the HMAC of A followed by the
 * seed. GetBytes hands out bytes from the current block and fetches a fresh one from GetNextBytes
 * when it runs dry, so consecutive calls read one continuous stream. Initialize must finish before
 * Reset or GetBytes run, because both use the HMAC and seed it sets.
 */
using System;
using System.Runtime.InteropServices;

namespace JallaRel.SecureBridge
{
	using JallaRel.SecureBridge.Units;
	using Borland.Delphi;
	using Borland.Vcl;
	using Borland.Delphi.Units;
	using Borland.Vcl.Units;

	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScExpansionDeriveBytes")]
	public class TExpansionDeriveBytes : TDeriveBytes, IDisposable
	{

		internal THMAC FHMAC;

		internal Int32  FHashSize;

		internal Byte[]  FSeed;

		/// <summary>
		/// Current output block; FReadCount counts how many of its bytes GetBytes has already
		/// returned.
		/// </summary>
		internal Byte[]  FNextBytes;

		internal Int32  FReadCount;

		/// <summary>
		/// Chain value A: starts as the HMAC of the seed and is replaced by its own HMAC after each
		/// block.
		/// </summary>
		internal Byte[]  FAi;

		protected internal bool Disposed_;

		protected internal void Initialize(THashAlgorithm Hash, [In] Byte[] Secret, [In] Byte[] Seed)
		{
			// A null hash or a null or empty seed is rejected; an empty secret is accepted.
			if (Hash == null || ((((Seed != null) ? Seed.Length : 0) == 0))) {
      throw new EScError(System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SArgumentNull"));
      }
      FHMAC = new THMAC(Hash, Secret, JallaRel.SecureBridge.Units.ScBridge.Random);
      FSeed = Seed;
      // HashSize is in bits, so shifting by 3 gives bytes: 160 for SHA-1 becomes 20.
      FHashSize = FHMAC.HashSize >> 3;
      // Reset needs FHMAC and FSeed, so it runs only after both are assigned.
      Reset();
		}

		protected internal Byte[] GetNextBytes()
		{
			Byte[] result = default;
			// Feeds the first FHashSize bytes of A, then the seed, into one HMAC and keeps its
			// hash as the block; only afterwards is A replaced by its own HMAC, so each block uses
			// the A from before the step.
			FHMAC.TransformBlock(FAi, 0, FHashSize, ref FAi, 0);
      FHMAC.TransformFinalBlock(FSeed, 0, ((FSeed != null) ? FSeed.Length : 0));
      result = FHMAC.Hash;
      // The HMAC is re-initialized after its hash is read and before it computes the next chain
      // value.
      FHMAC.Initialize();
      FAi = FHMAC.ComputeHash(FAi);
			return result;
		}

		public TExpansionDeriveBytes(THashAlgorithm Hash, [In] Byte[] Secret, [In] Byte[] Seed)
		{
			Initialize(Hash, Secret, Seed);
		}

		public virtual void Dispose()
		{
			// The flag turns every Dispose call after the first into a no-op.
			if (Disposed_ == false)
			{
				FHMAC.Free();
				JallaRel.SecureBridge.Units.ScDECUtil.ArrayClear(ref FSeed, 0, ((FSeed != null) ? FSeed.Length : 0));
				JallaRel.SecureBridge.Units.ScDECUtil.ArrayClear(ref FNextBytes, 0, ((FNextBytes != null) ? FNextBytes.Length : 0));
				JallaRel.SecureBridge.Units.ScDECUtil.ArrayClear(ref FAi, 0, ((FAi != null) ? FAi.Length : 0));
				Disposed_ = true;
			}
		}

		public override Byte[] GetBytes(int cb)
		{
			Byte[] result = default;
			// Negative counts throw; a cb of 0 returns an empty array and leaves the stream
			// position unchanged.
			if (cb < 0)
			{
				throw new EScError(System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SArgumentNull"));
			}
			Byte[] newBuffer = default;
			int trimValue = default;
			int i = default;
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
			while (i < ((result != null) ? result.Length : 0))
			{
				 // If the rest of the current block covers what is still needed, copy just that
				 // much and advance FReadCount; otherwise copy the rest of the block and fetch a
				 // new one. E.g. with 20-byte blocks, FReadCount 15 and cb 10: 5 bytes are copied,
				 // a new block is fetched, then 5 more, leaving FReadCount at 5.
				 if (i + ((FNextBytes != null) ? FNextBytes.Length : 0) - FReadCount >= cb)
				{
					 Buffer.BlockCopy(FNextBytes, FReadCount, result, i, cb - i);
					 FReadCount = FReadCount + cb - i;
					 i = ((result != null) ? result.Length : 0);
				}
				else
				{
					 Buffer.BlockCopy(FNextBytes, FReadCount, result, i, ((FNextBytes != null) ? FNextBytes.Length : 0) - FReadCount);
					 i = i + ((FNextBytes != null) ? FNextBytes.Length : 0) - FReadCount;
					 FNextBytes = GetNextBytes();
					 FReadCount = 0;
				}
			}
			return result;
		}

		public override void Reset()
		{
			// Restarts the chain: A becomes HMAC(seed), the first block is computed from it, and
			// none of its bytes count as read.
			FAi = FHMAC.ComputeHash(FSeed);
			FNextBytes = GetNextBytes();
			FReadCount = 0;
		}
	}
}
