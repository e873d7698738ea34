/*
 * Derives SSL 3.0 key material and computes SSL 3.0 record MACs. TSsl3DeriveBytes keeps the secret
 * and both 32-byte randoms, builds 16-byte blocks as MD5(secret + SHA1(salt + secret + randoms))
 * with salts 'A', 'BB', 'CCC' and so on, and GetBytes hands them out as one continuous stream by
 * keeping a read offset between calls. TSsl3RecordMAC wraps MD5 or SHA-1 in the SSL 3.0 pad
 * scheme: HashCore feeds key, inner pad and data into one hash, and HashFinal hashes that digest
 * again with key and outer pad.
 */
#pragma warning disable 108
#pragma warning disable 162
namespace JallaRel.SecureBridge
{
	using System;
	[global::Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScSSL3Algorithms")]
	public class TSsl3DeriveBytes : TDeriveBytes, System.IDisposable
	{
		protected internal byte[] GetNextBytes()
		{
			// Salts run from one 'A' to 26 'Z' bytes, so at most 26 blocks (416 bytes) follow a
			// Reset; asking for more throws.
			if (FIteration > 26)
				throw new EScError(global::System.Convert.ToString(global::Borland.Delphi.Units.System.LoadResString(typeof(global::JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SSsl3PsepdoRandomError")));
			byte[] Result = default(byte[]);
			int I = 0;
			byte[] SaltBuff = default(byte[]);
			SaltBuff = new byte[FIteration];
			for (I = 0; I < FIteration; I++)
			{
				// The salt is FIteration bytes of 64 + FIteration: iteration 1 gives 65 once
				// ('A'), iteration 2 gives 66 twice ('BB').
				SaltBuff[I] = (byte)(64 + FIteration);
			}
			FSHA1.TransformBlock(SaltBuff, 0, SaltBuff != null ? SaltBuff.Length : 0, ref SaltBuff, 0);
			FSHA1.TransformBlock(FSecret, 0, FSecret != null ? FSecret.Length : 0, ref FSecret, 0);
			FSHA1.TransformFinalBlock(FRandom, 0, FRandom != null ? FRandom.Length : 0);
			FMD5.TransformBlock(FSecret, 0, FSecret != null ? FSecret.Length : 0, ref FSecret, 0);
			FMD5.TransformFinalBlock(FSHA1.Hash, 0, 20);
			Result = FMD5.Hash;
			// Both hashes are reset so the next block starts from fresh digests.
			FSHA1.Initialize();
			FMD5.Initialize();
			++FIteration;
			return Result;
		}

		public TSsl3DeriveBytes([global::System.Runtime.InteropServices.InAttribute()] byte[] Secret, [global::System.Runtime.InteropServices.InAttribute()] byte[] ClientRandom, [global::System.Runtime.InteropServices.InAttribute()] byte[] ServerRandom, bool ClientServer) : base()
		{
			// Both randoms must be exactly 32 bytes; null counts as length 0 and is rejected.
			if (((ClientRandom != null ? ClientRandom.Length : 0) != 32) || ((ServerRandom != null ? ServerRandom.Length : 0) != 32))
				throw new EScError(global::System.Convert.ToString(global::Borland.Delphi.Units.System.LoadResString(typeof(global::JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvInputArgs")));
			// The secret is copied, so later changes to the caller's array do not affect the
			// output.
			System.Array.Resize(ref FSecret, Secret != null ? Secret.Length : 0);
			if ((Secret != null ? Secret.Length : 0) > 0)
				System.Buffer.BlockCopy(Secret, 0, FSecret, 0, Secret != null ? Secret.Length : 0);
			System.Array.Resize(ref FRandom, 64);
			// True puts the client random first, as SSL 3.0 does for the master secret; false puts
			// the server random first, as it does for the key block.
			if (ClientServer)
			{
				System.Buffer.BlockCopy(ClientRandom, 0, FRandom, 0, 32);
				System.Buffer.BlockCopy(ServerRandom, 0, FRandom, 32, 32);
			}
			else
			{
				System.Buffer.BlockCopy(ServerRandom, 0, FRandom, 0, 32);
				System.Buffer.BlockCopy(ClientRandom, 0, FRandom, 32, 32);
			}
			FMD5 = new TMD5CryptoServiceProvider();
			FSHA1 = new TSHA1CryptoServiceProvider();
			// Reset builds the first block, so the hash objects must already exist.
			Reset();
		}

		public virtual void Dispose()
		{
			if ( ! Disposed_ )
			{
				FMD5.Free();
				FSHA1.Free();
				// Secret, pending block and randoms are zeroed so the key material does not stay
				// in memory.
				global::JallaRel.SecureBridge.Units.ScDECUtil.ArrayClear(ref FSecret, 0, FSecret != null ? FSecret.Length : 0);
				global::JallaRel.SecureBridge.Units.ScDECUtil.ArrayClear(ref FNextBytes, 0, FNextBytes != null ? FNextBytes.Length : 0);
				global::JallaRel.SecureBridge.Units.ScDECUtil.ArrayClear(ref FRandom, 0, FRandom != null ? FRandom.Length : 0);
				Disposed_ = true;
			}
		}

		public override byte[] GetBytes(int cb)
		{
			byte[] Result = default(byte[]);
			if (cb < 0)
				throw new EScError(global::System.Convert.ToString(global::Borland.Delphi.Units.System.LoadResString(typeof(global::JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SInvInputArgs")));
			int I = 0;
			Result = new byte[cb];
			I = 0;
			// Example with 16-byte blocks, FReadCount 0 and cb 20: the first pass copies 16 bytes
			// and fetches a new block, the second copies 4 and leaves FReadCount at 4, so the next
			// call starts at byte 4. With cb 0 the loop never runs and an empty array is returned.
			while (Convert.ToDouble(I) < (Result != null ? Result.Length : 0))
			{
				// If the unread part of FNextBytes covers the rest of the request, copy only what
				// is needed; otherwise drain it and fetch the next block.
				if (((I + (FNextBytes != null ? FNextBytes.Length : 0)) - FReadCount) >= cb)
				{
					System.Buffer.BlockCopy(FNextBytes, FReadCount, Result, I, (cb - I));
					FReadCount += cb - I;
					I = Result != null ? Result.Length : 0;
				}
				else
				{
					System.Buffer.BlockCopy(FNextBytes, FReadCount, Result, I, ((FNextBytes != null ? FNextBytes.Length : 0) - FReadCount));
					I = I + (FNextBytes != null ? FNextBytes.Length : 0) - FReadCount;
					FNextBytes = GetNextBytes();
					FReadCount = 0;
				}
			}
			return Result;
		}

		public override void Reset()
		{
			// Restarting at iteration 1 makes the stream begin again with the 'A' block, so the
			// same bytes come out after each Reset.
			FIteration = 1;
			FNextBytes = GetNextBytes();
			FReadCount = 0;
		}

		static TSsl3DeriveBytes()
		{
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.SecureBridge.Units.ScSSL3Algorithms).TypeHandle);
		}

		internal byte[] FSecret;
		internal byte[] FNextBytes;
		internal int FReadCount;
		internal byte[] FRandom;
		internal TMD5CryptoServiceProvider FMD5;
		internal TSHA1CryptoServiceProvider FSHA1;
		internal int FIteration;
		protected internal bool Disposed_;
	}

	[global::Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScSSL3Algorithms")]
	public class TSsl3RecordMAC : TKeyedHashAlgorithm
	{
		protected internal override int GetHashSize()
		{
			int Result = 0;
			Result = FHashAlgorithm.HashSize;
			return Result;
		}

		protected internal override void HashCore([global::System.Runtime.InteropServices.InAttribute()] byte[] rgb, int ibStart, int cbSize)
		{
			// Key and inner pad go in only before the first chunk of a message; later chunks go
			// straight into the running hash until HashFinal.
			if ( ! FIsHashing )
			{
				FHashAlgorithm.TransformBlock(FKeyValue, 0, FKeyValue != null ? FKeyValue.Length : 0, ref FKeyValue, 0);
				FHashAlgorithm.TransformBlock(innerPad, 0, innerPad != null ? innerPad.Length : 0, ref innerPad, 0);
				FIsHashing = true;
			}
			byte[] OutputBuffer = rgb;
			FHashAlgorithm.TransformBlock(rgb, ibStart, cbSize, ref OutputBuffer, ibStart);
		}

		protected internal override byte[] HashFinal()
		{
			byte[] Result = default(byte[]);
			// A zero-length final block closes the inner hash without adding data.
			FHashAlgorithm.TransformFinalBlock(FKeyValue, 0, 0);
			byte[] HashBytes = default(byte[]);
			HashBytes = FHashAlgorithm.Hash;
			// The same hash object is reused for the outer pass: key, outer pad, then the inner
			// digest.
			FHashAlgorithm.Initialize();
			FHashAlgorithm.TransformBlock(FKeyValue, 0, FKeyValue != null ? FKeyValue.Length : 0, ref FKeyValue, 0);
			FHashAlgorithm.TransformBlock(FPadding_5C, 0, FPadding_5C != null ? FPadding_5C.Length : 0, ref FPadding_5C, 0);
			FHashAlgorithm.TransformFinalBlock(HashBytes, 0, HashBytes != null ? HashBytes.Length : 0);
			// Clearing FIsHashing makes the next message start again with key and inner pad.
			FIsHashing = false;
			Result = FHashAlgorithm.Hash;
			return Result;
		}

		public TSsl3RecordMAC(TScHashAlgorithm HashAlg, [global::System.Runtime.InteropServices.InAttribute()] byte[] rgbKey) : base()
		{
			if ((rgbKey != null ? rgbKey.Length : 0) == 0)
				throw new EScError(global::System.Convert.ToString(global::Borland.Delphi.Units.System.LoadResString(typeof(global::JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SArgumentNull")));
			int PadLen = 0;
			int I = 0;
			// Pad lengths follow SSL 3.0: 48 bytes for MD5 and 40 for SHA-1.
			if (HashAlg == TScHashAlgorithm.haMD5)
			{
				FHashAlgorithm = new TMD5CryptoServiceProvider();
				PadLen = 48;
			}
			else if (HashAlg == TScHashAlgorithm.haSHA1)
			{
				FHashAlgorithm = new TSHA1CryptoServiceProvider();
				PadLen = 40;
			}
			else
			{
				// Any other algorithm leaves PadLen at 0 and raises an assertion.
				PadLen = 0;
				global::Borland.Delphi.Units.System.Assert("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSL3Algorithms.pas", 213);
			}
			System.Array.Resize(ref innerPad, PadLen);
			System.Array.Resize(ref FPadding_5C, PadLen);
			for (I = 0; I < PadLen; I++)
			{
				// 0x36 and 0x5C are the SSL 3.0 inner and outer pad bytes.
				innerPad[I] = 0x36;
				FPadding_5C[I] = 0x5C;
			}
			System.Array.Resize(ref FKeyValue, rgbKey != null ? rgbKey.Length : 0);
			System.Buffer.BlockCopy(rgbKey, 0, FKeyValue, 0, rgbKey != null ? rgbKey.Length : 0);
			Initialize();
		}

		public override void Dispose()
		{
			if ( ! Disposed_ )
			{
				FHashAlgorithm.Free();
				base.Dispose();
				Disposed_ = true;
			}
		}

		public override void Initialize()
		{
			// Also clears FIsHashing, so a message stopped halfway restarts with key and inner
			// pad.
			FHashAlgorithm.Initialize();
			FIsHashing = false;
			State = 0;
		}

		static TSsl3RecordMAC()
		{
			global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.SecureBridge.Units.ScSSL3Algorithms).TypeHandle);
		}

		internal THashAlgorithm FHashAlgorithm;
		internal bool FIsHashing;
		internal byte[] innerPad;
		internal byte[] FPadding_5C;
	}

}
