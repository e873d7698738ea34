/*
 * Provides a hashing base that drives the abstract HashCore, HashFinal and Initialize steps
 * through ICryptoTransform-style block methods and a one-shot ComputeHash. It also provides an
 * adapter that presents such an algorithm as a HashTransform, and the Blowfish block cipher with
 * its key schedule. THashAlgorithm keeps the last digest in HashBlock and a progress flag in
 * State. ComputeHash re-initializes after every digest, while TransformBlock and
 * TransformFinalBlock leave that to the caller. Blowfish keeps its S-box words and 18 round-key
 * words in one User array; Init fills that array through repeated Encode calls, and Encode and
 * Decode then read it.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Borland.Delphi;
using Borland.Delphi.Units;
using System.Resources;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
	// =========================================================================
	// Unit JallaRel.SecureBridge.ScHashAlgorithm
	// =========================================================================

	[TUnitName("JallaRel.SecureBridge.ScHashAlgorithm")]
	public abstract partial class THashAlgorithm : TProtection, ICryptoTransform
	{
		/// <summary>
		/// Holds the digest from the most recent HashFinal call and is returned as is by Hash and
		/// ComputeHash.
		/// </summary>
		protected internal byte[] HashBlock;
		
		/// <summary>
		/// TransformBlock sets this to 1 and TransformFinalBlock resets it to 0, so it marks a
		/// block sequence in progress.
		/// </summary>
		protected internal int State;

		protected internal abstract void HashCore(byte[] hArray, int ibStart, int cbSize);
		
		protected internal abstract byte[] HashFinal();
		
		public abstract void Initialize();

		/// <summary>
		/// An input block size of 1 means any byte count can be passed to TransformBlock.
		/// </summary>
		bool ICryptoTransform.CanReuseTransform
		{
			get
			{
				bool result = default(bool);
				result = true;
				return result;
			}
		}

		bool ICryptoTransform.CanTransformMultipleBlocks
		{
			get
			{
				bool result = default(bool);
				result = true;
				return result;
			}
		}

		int ICryptoTransform.InputBlockSize
		{
			get
			{
				int result = default(int);
				result = 1;
				return result;
			}
		}

		int ICryptoTransform.OutputBlockSize
		{
			get
			{
				int result = default(int);
				result = 1;
				return result;
			}
		}

		/// <summary>
		/// Init resets the hash before the wipe step. On paWipe the digest key words, the tick
		/// count and the byte size from HashAlgorithmFactory.DigestKeySize are handed to
		/// RndXORBufferL before the base class runs.
		/// </summary>
		protected internal override void CodeInit(TPAction Action)
		{
			Init();
			if (Action == TPAction.paWipe)
			{
				ScDECUtil.RndXORBufferL((int)Windows.GetTickCount(), DigestKey(), (Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as HashAlgorithmFactory).DigestKeySize());
			}
			base.CodeInit(Action);
		}

		/// <summary>
		/// After the base step, paCalc finishes through Done and therefore Protect(false); every
		/// other action resets through Init.
		/// </summary>
		protected internal override void CodeDone(TPAction Action)
		{
			base.CodeDone(Action);
			if (Action != TPAction.paCalc)
			{
				Init();
			}
			else
			{
				Done();
			}
		}

		/// <summary>
		/// Only acts when IsInit is false and a Protection object exists, so the call from Init
		/// does nothing. DigestKeySize is a byte count, because Buffer.BlockCopy copies bytes out
		/// of the uint[] digest key. The key goes to a byte buffer, is scrambled there, then is
		/// copied back in place.
		/// </summary>
		protected internal void Protect(bool IsInit)
		{
			byte[] Key = default(byte[]);
			if (Protection != null && !IsInit)
			{
				int KeySize = (Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as HashAlgorithmFactory).DigestKeySize();
				// Clamps a negative size to an empty array for the allocation only.
				Key = new byte[KeySize < 0 ? 0 : KeySize];
				Buffer.BlockCopy(DigestKey(), 0, Key, 0, (Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as HashAlgorithmFactory).DigestKeySize());
				Protection.CodeBuffer(Key, (Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as HashAlgorithmFactory).DigestKeySize(), TPAction.paScramble);
				Buffer.BlockCopy(Key, 0, DigestKey(), 0, (Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as HashAlgorithmFactory).DigestKeySize());
			}
		}

		/// <summary>
		/// Converts the factory's byte size to bits; for example, 20 bytes gives 160.
		/// </summary>
		protected internal virtual int GetHashSize()
		{
			int result = default(int);
			result = (Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as HashAlgorithmFactory).DigestKeySize() << 3;
			return result;
		}

		public THashAlgorithm() : base(null)
		{
		}

		public virtual void Init()
		{
			Protect(true);
		}

		public virtual void Calc(byte[] Data, int Offset, int DataSize)
		{
		}

		public virtual void Done()
		{
			Protect(false);
		}

		public virtual uint[] DigestKey()
		{
			uint[] result = default(uint[]);
			result = null;
			return result;
		}

		/// <summary>
		/// Feeds the bytes to HashCore and passes them through unchanged. The copy is skipped only
		/// when input and output are the same array at the same offset. The return value is always
		/// InputCount.
		/// </summary>
		public virtual int TransformBlock(byte[] InputBuffer, int InputOffset, int InputCount, ref byte[] OutputBuffer, int OutputOffset)
		{
			int result = default(int);
			State = 1;
			HashCore(InputBuffer, InputOffset, InputCount);
			if (InputBuffer != OutputBuffer || InputOffset != OutputOffset)
			{
				Buffer.BlockCopy(InputBuffer, InputOffset, OutputBuffer, OutputOffset, InputCount);
			}
			result = InputCount;
			return result;
		}

		/// <summary>
		/// Hashes the last bytes, stores the digest in HashBlock, and returns a fresh copy of those
		/// input bytes. Unlike ComputeHash, it does not call Initialize, so the caller must reset
		/// before reusing the instance.
		/// </summary>
		public virtual byte[] TransformFinalBlock(byte[] InputBuffer, int InputOffset, int InputCount)
		{
			byte[] result = default(byte[]);
			HashCore(InputBuffer, InputOffset, InputCount);
			HashBlock = HashFinal();
			byte[] Block = new byte[InputCount < 0 ? 0 : InputCount];
			Buffer.BlockCopy(InputBuffer, InputOffset, Block, 0, InputCount);
			State = 0;
			result = Block;
			return result;
		}

		public byte[] ComputeHash(byte[] Buffer, int offset, int count)
		{
			byte[] result = default(byte[]);
			HashCore(Buffer, offset, count);
			HashBlock = HashFinal();
			// Resets the state once the digest is captured, so the next call starts a new hash;
			// the returned array is the same one Hash exposes.
			Initialize();
			result = HashBlock;
			return result;
		}

		public byte[] ComputeHash(byte[] Buffer)
		{
			byte[] result = default(byte[]);
			// A null buffer is passed to HashCore with a count of 0.
			HashCore(Buffer, 0, Buffer != null ? Buffer.Length : 0);
			HashBlock = HashFinal();
			Initialize();
			result = HashBlock;
			return result;
		}

		[Browsable(false)]
		public int HashSize
		{
			get
			{
				int result = default(int);
				result = GetHashSize();
				return result;
			}
		}

		[Browsable(false)]
		public byte[] Hash
		{
			get
			{
				byte[] result = default(byte[]);
				result = HashBlock;
				return result;
			}
		}

		// InitSection
		static THashAlgorithm()
		{
			// Forces the ScHashAlgorithm unit's static constructor to run before this class is
			// used.
			RuntimeHelpers.RunClassConstructor(typeof(ScHashAlgorithm).TypeHandle);
		}
	}


	// =========================================================================
	// Unit JallaRel.SecureBridge.ScHashTransform
	// =========================================================================

	[TUnitName("JallaRel.SecureBridge.ScHashTransform")]
	public partial class HashTransformAdapter : HashTransform, IDisposable
	{
		internal THashAlgorithm FAlgorithm;
		
		internal bool FInit;
		
		/// <summary>
		/// Ensures Dispose frees the wrapped algorithm at most once.
		/// </summary>
		protected internal bool Disposed_;

		public HashTransformAdapter(THashAlgorithm alg)
		{
			FAlgorithm = alg;
			FInit = false;
		}

		/// <summary>
		/// The adapter owns the algorithm passed to its constructor and frees it here.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				FAlgorithm.Free();
				Disposed_ = true;
			}
		}

		public virtual void Initialize()
		{
			FAlgorithm.Initialize();
			FInit = true;
		}

		/// <summary>
		/// FInit is only set by Initialize, so until that is called every Calc re-initializes the
		/// algorithm first. After that, each Calc relies on ComputeHash's own trailing Initialize.
		/// </summary>
		public virtual byte[] Calc(byte[] Data)
		{
			byte[] result = default(byte[]);
			if (!FInit)
			{
				FAlgorithm.Initialize();
			}
			result = FAlgorithm.ComputeHash(Data);
			return result;
		}

		public virtual byte[] Calc(byte[] Data, int Offset, int Count)
		{
			byte[] result = default(byte[]);
			if (!FInit)
			{
				FAlgorithm.Initialize();
			}
			result = FAlgorithm.ComputeHash(Data, Offset, Count);
			return result;
		}

		/// <summary>
		/// Converts the algorithm's bit size back to bytes; for example, 160 bits gives 20.
		/// </summary>
		int HashTransform.Size
		{
			get
			{
				int result = default(int);
				result = FAlgorithm.HashSize >> 3;
				return result;
			}
		}

		/// <summary>
		/// This and the static members below forward TObject-style calls to TObjectHelper.
		/// </summary>
		public void Free()
		{
			TObjectHelper.Free(this);
		}

		[return: TAliasType(typeof(ClassReference))]
		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}

		[TMethod(4)]
		public static string ClassName(HashTransformAdapterFactory Self)
		{
			return TObjectHelper.ClassName(Self);
		}

		[TMethod(4)]
		public static bool ClassNameIs(HashTransformAdapterFactory Self, string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}

		[TMethod(4)]
		[return: TAliasType(typeof(ClassReference))]
		public static ClassReference ClassParent(HashTransformAdapterFactory Self)
		{
			return TObjectHelper.ClassParent(Self);
		}

		[TMethod(4)]
		public static Type ClassInfo(HashTransformAdapterFactory Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}

		[TMethod(4)]
		public static bool InheritsFrom(HashTransformAdapterFactory Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}

		[TMethod(4)]
		public static MemberInfo MethodAddress(HashTransformAdapterFactory Self, string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}

		[TMethod(4)]
		public static string MethodName(HashTransformAdapterFactory Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}

		public object FieldAddress(string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}

		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		// InitSection
		static HashTransformAdapter()
		{
			RuntimeHelpers.RunClassConstructor(typeof(ScHashTransform).TypeHandle);
		}
	}


	// =========================================================================
	// Unit JallaRel.SecureBridge.ScCipher
	// =========================================================================

	[TUnitName("JallaRel.SecureBridge.ScCipher")]
	public abstract partial class TCipher_Blowfish : TSymmetricAlgorithm
	{
		/// <summary>
		/// Runs 16 Feistel half-rounds, two per loop pass, over the 64-bit block at Data[Offset]
		/// and Data[Offset+1]. User[0..1023] holds four 256-word S-boxes, and the round keys start
		/// at SZ_Blowfish_Data. The round function is ((S0[a] + S1[b]) XOR S2[c]) + S3[d] over the
		/// four bytes of one half, with uint addition wrapping.
		/// </summary>
		protected internal override void Encode(uint[] Data, int Offset, [DefaultParameterValue(0)] int DataSize)
		{
			uint Xl;
			uint Xr;
			uint Temp;
			uint[] User;
			User = this.User;
			FBeginPos = 0;
			FBeginPosData = 0;
			FBeginPos += ScCipher.SZ_Blowfish_Data;
			FBeginPosData += Offset;
			Xl = ScDECUtil.SwapInteger(Data[FBeginPosData]) ^ User[FBeginPos];
			FBeginPos++;
			Xr = ScDECUtil.SwapInteger(Data[FBeginPosData + 1]);
			// Eight passes each consume two round keys, so the key words are read as 1 before the
			// loop, 16 inside it and 1 after it, 18 in all.
			Temp = 8;
			do
			{
				Xr = (Xr ^ User[FBeginPos]) ^ ((User[((int)(Xl >> 24))] + User[256 + ((int)((Xl >> 16) & 0xff))]) ^ User[512 + ((int)((Xl >> 8) & 0xff))]) + User[768 + ((int)(Xl & 0xff))];
				Xl = (Xl ^ User[FBeginPos + 1]) ^ ((User[((int)(Xr >> 24))] + User[256 + ((int)((Xr >> 16) & 0xff))]) ^ User[512 + ((int)((Xr >> 8) & 0xff))]) + User[768 + ((int)(Xr & 0xff))];
				FBeginPos += 2;
				Temp -= 1;
			} while (Temp != 0);
			// The halves are stored swapped, which undoes the swap left by the last half-round.
			Data[FBeginPosData] = ScDECUtil.SwapInteger(Xr ^ User[FBeginPos]);
			Data[FBeginPosData + 1] = ScDECUtil.SwapInteger(Xl);
		}

		/// <summary>
		/// Mirrors Encode by reading the round keys from the end backwards. It starts at
		/// SZ_Blowfish_Data + SZ_Blowfish_Key - 1, steps down by two before each pass, and finishes
		/// with one step more.
		/// </summary>
		protected internal override void Decode(uint[] Data, int Offset, [DefaultParameterValue(0)] int DataSize)
		{
			uint Xl;
			uint Xr;
			uint Temp;
			uint[] User;
			User = this.User;
			FBeginPos = 0;
			FBeginPosData = 0;
			FBeginPos += ScCipher.SZ_Blowfish_Data + ScCipher.SZ_Blowfish_Key - 1;
			FBeginPosData += Offset;
			Xl = ScDECUtil.SwapInteger(Data[FBeginPosData]) ^ User[FBeginPos];
			Xr = ScDECUtil.SwapInteger(Data[FBeginPosData + 1]);
			Temp = 8;
			do
			{
				FBeginPos -= 2;
				Xr = (Xr ^ User[FBeginPos + 1]) ^ ((User[((int)(Xl >> 24))] + User[256 + ((int)((Xl >> 16) & 0xff))]) ^ User[512 + ((int)((Xl >> 8) & 0xff))]) + User[768 + ((int)(Xl & 0xff))];
				Xl = (Xl ^ User[FBeginPos]) ^ ((User[((int)(Xr >> 24))] + User[256 + ((int)((Xr >> 16) & 0xff))]) ^ User[512 + ((int)((Xr >> 8) & 0xff))]) + User[768 + ((int)(Xr & 0xff))];
				Temp -= 1;
			} while (Temp != 0);
			FBeginPos -= 1;
			Data[FBeginPosData] = ScDECUtil.SwapInteger(Xr ^ User[FBeginPos]);
			Data[FBeginPosData + 1] = ScDECUtil.SwapInteger(Xl);
		}

		/// <summary>
		/// Size is the key length as adjusted by InitBegin. The schedule copies the constant tables
		/// into User, then XORs the round-key words with key bytes.
		/// </summary>
		protected internal override void Init(byte[] Key, int Size, uint[] IVector)
		{
			int i;
			int j;
			uint[] Temp = new uint[2];
			uint[] User;
			InitBegin(ref Size);
			User = this.User;
			Buffer.BlockCopy(ScCipher.Blowfish_Data, 0, User, 0, ScCipher.SZ_Blowfish_Data * 4);
			Buffer.BlockCopy(ScCipher.Blowfish_Key, 0, User, ScCipher.SZ_Blowfish_Data * 4, ScCipher.SZ_Blowfish_Key * 4);
			i = 0;
			j = 0;
			do
			{
				// Key bytes are taken cyclically, four at a time, most significant first. With
				// Size 5, i runs 0, 4, 3 and so on, giving bytes 0..3, then 4,0,1,2, then 3,4,0,1.
				User[ScCipher.SZ_Blowfish_Data + j] = User[ScCipher.SZ_Blowfish_Data + j] ^ ((((uint)Key[(i + 0) % Size] << 24) + ((uint)Key[(i + 1) % Size] << 16)) + ((uint)Key[(i + 2) % Size] << 8) + Key[(i + 3) % Size]);
				i = (i + 4) % Size;
				j += 1;
			} while (j != 18);
			Array.Clear(Temp, 0, 2);
			j = 0;
			do
			{
				// Temp starts at zero and is chained, so each Encode uses the previous output and
				// the round keys updated so far.
				Encode(Temp, 0, 0);
				// Results go back through SwapInteger to match the conversion Encode applies on
				// output.
				User[ScCipher.SZ_Blowfish_Data + (j << 1)] = ScDECUtil.SwapInteger(Temp[0]);
				User[ScCipher.SZ_Blowfish_Data + (j << 1) + 1] = ScDECUtil.SwapInteger(Temp[1]);
				j += 1;
			} while (j != 9);
			// Four boxes of 128 encodes, two words each, refill all 1024 S-box words in order;
			// each new value feeds the next Encode.
			j = 0;
			do
			{
				i = 0;
				do
				{
					Encode(Temp, 0, 0);
					User[(j << 8) + (i << 1)] = ScDECUtil.SwapInteger(Temp[0]);
					User[(j << 8) + (i << 1) + 1] = ScDECUtil.SwapInteger(Temp[1]);
					i += 1;
				} while (i != 128);
				j += 1;
			} while (j != 4);
			Array.Clear(Temp, 0, 2);
			InitEnd(IVector);
		}

		public TCipher_Blowfish([DefaultParameterValue(null)] TProtection AProtection) : base(AProtection)
		{
			// BlockSize is in bytes, so it is shifted to bits. Keys from 128 to 256 bits are
			// accepted in steps of 8.
			LegalBlockSizes[0] = new TKeySizes(BlockSize << 3, BlockSize << 3, 0);
			LegalKeySizes[0] = new TKeySizes(128, 256, 8);
		}

		// InitSection
		static TCipher_Blowfish()
		{
			RuntimeHelpers.RunClassConstructor(typeof(ScCipher).TypeHandle);
		}
	}
}
