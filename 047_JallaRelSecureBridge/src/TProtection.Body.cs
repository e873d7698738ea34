// The body of TProtection, the protection base every hash, cipher and random generator stands on (the part declares
// only its class reference): an optional chained protection that sees every buffer, and the set of actions it runs.
using System;
using System.Runtime.InteropServices;

namespace JallaRel.SecureBridge
{
	public partial class TProtection
	{
		internal TProtection FProtection;
		internal TPActions FActions = TPActions.paEncode | TPActions.paDecode | TPActions.paScramble | TPActions.paCalc | TPActions.paWipe;
		protected internal bool Disposed_;

		public TProtection([DefaultParameterValue(null)] TProtection AProtection)
		{
			FProtection = AProtection;
		}

		public TProtection Protection
		{
			get { return FProtection; }
			set { FProtection = value; }
		}

		public TPActions Actions
		{
			get { return FActions; }
			set { FActions = value; }
		}

		protected internal virtual void CodeInit(TPAction Action)
		{
			if (FProtection != null)
				FProtection.CodeInit(Action);
		}

		protected internal virtual void CodeDone(TPAction Action)
		{
			if (FProtection != null)
				FProtection.CodeDone(Action);
		}

		/// <summary>The chained protection, if any, processes the buffer in place.</summary>
		protected internal virtual void CodeBuf(byte[] Buffer, int BufferSize, TPAction Action)
		{
			if (FProtection != null)
				FProtection.CodeBuffer(Buffer, BufferSize, Action);
		}

		public virtual void CodeBuffer(byte[] Buffer, int BufferSize, TPAction Action)
		{
			CodeInit(Action);
			try
			{
				CodeBuf(Buffer, BufferSize, Action);
			}
			finally
			{
				CodeDone(Action);
			}
		}

		public virtual void Dispose()
		{
			FProtection = null;
		}

		public void Free()
		{
			Dispose();
		}

		public static string ClassName(Borland.Delphi.TClass Self)
		{
			return Borland.Delphi.TObjectHelper.ClassName(Self);
		}
	}

	/// <summary>The random generator body: it hands on to the system's cryptographic generator.</summary>
	public partial class TScRandom
	{
		internal System.Security.Cryptography.RandomNumberGenerator FGenerator = System.Security.Cryptography.RandomNumberGenerator.Create();

		public TScRandom() : base(null)
		{
		}

		public virtual void Random(ref byte[] Data, int Offset, int Count)
		{
			if (Count > 0)
			{
				byte[] buf = new byte[Count];
				FGenerator.GetBytes(buf);
				Buffer.BlockCopy(buf, 0, Data, Offset, Count);
			}
		}
	}
}
