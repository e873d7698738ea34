/*
 * Wraps a word-based block cipher in ECB or CBC chaining, key and IV handling, and wiping of its
 * state. Derived classes supply Encode, Decode and Init; this code keeps the working arrays,
 * validates sizes and runs the chaining loops. The constructor reads the block, key and user sizes
 * from the class metadata and allocates the arrays. Setting Key validates its length and calls
 * Init, and setting IV fills FVector and FFeedback. EncodeBuffer and DecodeBuffer need Initialized
 * to be true and carry the chaining state in FFeedback from one call to the next. Protect zeroes
 * every working array and clears Initialized, so a block size change means the key must be set
 * again.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;
using System;
using System.Runtime.InteropServices;

namespace JallaRel.SecureBridge
{
    [Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScSymmetricAlgorithm")]
    public abstract partial class TSymmetricAlgorithm : TProtection
    {
        /// <summary>
        /// EncodeBuffer and DecodeBuffer transform data only for cmCBC and cmECB; with any other
        /// value the bytes are copied to Dest unchanged.
        /// </summary>
        internal TCipherMode FMode;
        internal TPaddingMode FPadding;
        /// <summary>
        /// Each entry gives sizes in bits; the constructor leaves a single null entry, which
        /// SetBlockSize rejects until it is replaced.
        /// </summary>
        internal TKeySizes[] FLegalBlockSizes;
        internal TKeySizes[] FLegalKeySizes;
        /// <summary>
        /// Block size in 32-bit words (FBufSize / 4), for example 4 for a 16-byte block; the loops
        /// step Idx by this amount.
        /// </summary>
        internal int FIntSize;
        /// <summary>
        /// Scratch block: it holds the keystream for a trailing partial block, the feedback saved
        /// by Done, and one of the two arrays swapped during CBC decoding.
        /// </summary>
        internal uint[] FBuffer;
        /// <summary>
        /// Running chaining value. After a CBC call over whole blocks it holds the last ciphertext
        /// block, so the next call continues the chain.
        /// </summary>
        internal uint[] FFeedback;
        /// <summary>
        /// Holds the IV. Done and InitEnd copy it back into FFeedback to restart the chain.
        /// </summary>
        internal uint[] FVector;
        internal bool FInitialized;
        protected internal int FBeginPos;
        protected internal int FBeginPosData;
        /// <summary>
        /// Per-class user words, FUserSize / 4 long. Protect zeroes them, but ApplyBlockSize does
        /// not resize them.
        /// </summary>
        protected internal uint[] FUser;
        protected internal int FUserSize;
        /// <summary>
        /// Key size in bytes; ValidKeySize works in bits, hence the shift by 3.
        /// </summary>
        protected internal int FKeySize;
        /// <summary>
        /// Block size in bytes; BlockSize exposes it.
        /// </summary>
        protected internal int FBufSize;
        public abstract ICryptoTransform CreateEncryptor();
        public abstract ICryptoTransform CreateDecryptor();
        /// <summary>
        /// Value is in bytes and is checked as bits, so 16 is tested as 128. An invalid value
        /// throws and leaves FKeySize unchanged.
        /// </summary>
        protected internal virtual void SetKeySize([In] int Value)
        {
            if (!ValidKeySize(Value << 3))
            {
                throw new EScError(ScDECConst.SInvalidKeySize);
            }
            FKeySize = Value;
        }
        /// <summary>
        /// Value is in bytes. Entries are scanned in order, and a null entry is skipped.
        /// </summary>
        protected internal virtual void SetBlockSize([In] int Value)
        {
            int I;
            int High;

            for (I = 0, High = (FLegalBlockSizes != null ? FLegalBlockSizes.Length : 0) - 1; I <= High; I += 1)
            {
                if (FLegalBlockSizes[I] != null)
                {
                    // A zero SkipSize means MinSize is the only size allowed. A mismatch here
                    // throws at once, without looking at later entries.
                    if (FLegalBlockSizes[I].SkipSize == 0)
                    {
                        if (FLegalBlockSizes[I].MinSize != Value << 3)
                        {
                            throw new EScError(ScConsts.SBlockSizeInvalid);
                        }
                        // ApplyBlockSize runs even when the size is unchanged, and it always wipes
                        // the state.
                        ApplyBlockSize(this, Value);
                        return;
                    }

                    int j;

                    // Steps from MinSize to MaxSize. For example, 64..256 with step 64 accepts 8,
                    // 16, 24 or 32 bytes.
                    for (j = FLegalBlockSizes[I].MinSize; j <= FLegalBlockSizes[I].MaxSize; j += FLegalBlockSizes[I].SkipSize)
                    {
                        if (j == Value << 3)
                        {
                            // An unchanged size returns without calling ApplyBlockSize, so the key
                            // and IV survive.
                            if (FBufSize != Value)
                            {
                                ApplyBlockSize(this, Value);
                            }
                            return;
                        }
                    }
                }
            }
            throw new EScError(ScConsts.SBlockSizeInvalid);
        }
        /// <summary>
        /// Setting KeySize first validates the length again and stores it. Init then receives the
        /// raw key together with the current FVector as the IV words.
        /// </summary>
        protected internal virtual void SetKey([In] byte[] Value)
        {
            if ((Value != null ? Value.Length : 0) == 0)
            {
                throw new EScError(ScDECConst.SInvalidKeySize);
            }
            if (!ValidKeySize((Value != null ? Value.Length : 0) << 3))
            {
                throw new EScError(ScDECConst.SInvalidKeySize);
            }
            KeySize = Value != null ? Value.Length : 0;
            Init(Value, Value != null ? Value.Length : 0, FVector);
        }
        /// <summary>
        /// The IV may be shorter than the block; only its bytes overwrite the start of FVector.
        /// With BlockSize 16 and an 8-byte IV, bytes 8 to 15 keep their previous values.
        /// </summary>
        protected internal virtual void SetIV([In] byte[] Value)
        {
            if ((Value != null ? Value.Length : 0) == 0 && BlockSize != 0)
            {
                throw new EScError(ScConsts.SIVInvalid);
            }
            if ((Value != null ? Value.Length : 0) > BlockSize)
            {
                throw new EScError(ScConsts.SIVInvalid);
            }
            Buffer.BlockCopy(Value, 0, FVector, 0, Value != null ? Value.Length : 0);
            // The chain restarts from the full FVector block, including any bytes the IV did not
            // cover.
            Buffer.BlockCopy(FVector, 0, FFeedback, 0, FBufSize);
        }
        /// <summary>
        /// Restores the chain to its starting point. When FFeedback has drifted from FVector, the
        /// drifted value is kept in FBuffer and FFeedback is reset to the IV.
        /// </summary>
        protected internal virtual void Done()
        {
            if (ScDECUtil.MemCompare(FVector, FFeedback, FBufSize) != 0)
            {
                Buffer.BlockCopy(FFeedback, 0, FBuffer, 0, FBufSize);
                Buffer.BlockCopy(FVector, 0, FFeedback, 0, FBufSize);
            }
        }
        /// <summary>
        /// Starts key setup by wiping all state and clearing Initialized. Size is clamped to 0 if
        /// negative. A Size above KeySize is cut to KeySize, or throws when CheckCipherKeySize is
        /// set.
        /// </summary>
        protected internal void InitBegin(ref int Size)
        {
            Initialized = false;
            Protect();
            if (Size < 0)
            {
                Size = 0;
            }
            if (Size > KeySize)
            {
                if (!ScSymmetricAlgorithm.CheckCipherKeySize)
                {
                    Size = KeySize;
                }
                else
                {

                    throw EScError.CreateFmt(EScError.EScErrorFactory.General, ScDECConst.SInvalidKeySize, new object[] { ClassName(Borland.Delphi.Units.System.GetMetaFromObject(this) as TSymmetricAlgorithm.ClassInfo2), (byte)0, KeySize });
                }
            }
        }
        /// <summary>
        /// Finishes key setup. A null IVector derives the IV by encoding the current FVector in
        /// place. A separate array is copied, and passing FVector itself skips the copy.
        /// Initialized becomes true only here.
        /// </summary>
        protected internal virtual void InitEnd([In] uint[] IVector)
        {
            if (IVector == null)
            {
                Encode(FVector, 0);
            }
            else if (IVector != FVector)
            {
                Buffer.BlockCopy(IVector, 0, FVector, 0, FBufSize);
            }
            Buffer.BlockCopy(FVector, 0, FFeedback, 0, FBufSize);
            Initialized = true;
        }
        /// <summary>
        /// Coding without a prior InitEnd throws. paWipe mixes tick-count-seeded random data into
        /// FFeedback, paCalc leaves the state alone, and every other action resets the chain
        /// through Done before the base call.
        /// </summary>
        protected internal override void CodeInit(TPAction Action)
        {
            if (!Initialized)
            {
                throw EScError.CreateFmt(EScError.EScErrorFactory.General, ScDECConst.SNotInitialized, new object[] { ClassName(Borland.Delphi.Units.System.GetMetaFromObject(this) as TSymmetricAlgorithm.ClassInfo2) });
            }
            switch (Action)
            {
                case TPAction.paCalc:
                    {
                    }
                    break;
                case TPAction.paWipe:
                    {
                        ScDECUtil.RndXORBufferL((int)Windows.GetTickCount(), FFeedback, FBufSize);
                    }
                    break;

                default:
                    {
                        Done();
                    }
                    break;
            }
            base.CodeInit(Action);
        }
        /// <summary>
        /// Mirrors CodeInit, but runs the base call first and the state handling afterwards.
        /// </summary>
        protected internal override void CodeDone(TPAction Action)
        {
            base.CodeDone(Action);
            switch (Action)
            {
                case TPAction.paCalc:
                    {
                    }
                    break;
                case TPAction.paWipe:
                    {
                        ScDECUtil.RndXORBufferL((int)Windows.GetTickCount(), FFeedback, FBufSize);
                    }
                    break;

                default:
                    {
                        Done();
                    }
                    break;
            }
        }
        /// <summary>
        /// Bit number Action of Actions decides whether the cipher runs. Decoding happens before
        /// the base call and encoding after it, so the base call receives the buffer in plaintext
        /// in both directions.
        /// </summary>
        protected internal override void CodeBuf([In] byte[] Buffer, [In] int BufferSize, TPAction Action)
        {
            if (Action == TPAction.paDecode)
            {
                if (((byte)Actions & (1 << (int)Action)) != 0)
                {
                    DecodeBuffer(Buffer, 0, Buffer, 0, BufferSize);
                }
                base.CodeBuf(Buffer, BufferSize, Action);
            }

            else
            {
                base.CodeBuf(Buffer, BufferSize, Action);
                if (((byte)Actions & (1 << (int)Action)) != 0)
                {
                    EncodeBuffer(Buffer, 0, Buffer, 0, BufferSize);
                }
            }
        }
        protected internal virtual void Encode([In] uint[] Data, int Offset, [DefaultParameterValue(0), Optional] int DataSize)
        {
        }
        protected internal virtual void Decode([In] uint[] Data, int Offset, [DefaultParameterValue(0), Optional] int DataSize)
        {
        }
        /// <summary>
        /// Works in place on a word copy. LBuffer_ is DataSize rounded up to whole words; 13 bytes
        /// gives 4 words, and only the original 13 bytes (I) are copied back to Dest.
        /// </summary>
        protected internal void EncodeBuffer([In] byte[] Source, int SrcOffset, [In] byte[] Dest, int DstOffset, int DataSize)
        {
            int Idx, I, Len;
            uint[] LBuffer_, LHist_;
            if (!Initialized)
            {
                throw EScError.CreateFmt(EScError.EScErrorFactory.General, ScDECConst.SNotInitialized, new object[] { ClassName(Borland.Delphi.Units.System.GetMetaFromObject(this) as TSymmetricAlgorithm.ClassInfo2) });
            }
            I = DataSize;
            if ((DataSize & 3) > 0)
            {
                Len = DataSize / 4 + 1;
            }

            else
            {
                Len = DataSize / 4;
            }
            // Idx counts words, so Idx << 2 is the byte offset into LBuffer_.
            LBuffer_ = new uint[Len > 0 ? Len : 0];

            Buffer.BlockCopy(Source, SrcOffset, LBuffer_, 0, DataSize);
            Idx = 0;
            switch (Mode)
            {
                case TCipherMode.cmCBC:
                    {
                        LHist_ = FFeedback;
                        // Standard CBC: each plaintext block is XORed with the previous ciphertext
                        // block, encoded, and kept as the new history. With FBufSize 16 and 40
                        // bytes, two blocks are chained here and 8 bytes remain.
                        while (DataSize >= FBufSize)
                        {
                            ScDECUtil.XORBuffers(ref LBuffer_, Idx, LHist_, FBufSize);
                            Encode(LBuffer_, Idx);
                            Buffer.BlockCopy(LBuffer_, Idx << 2, LHist_, 0, FBufSize);
                            Idx += FIntSize;
                            DataSize -= FBufSize;
                        }
                        if (LHist_ != FFeedback)
                        {
                            Buffer.BlockCopy(LHist_, 0, FFeedback, 0, FBufSize);
                        }
                        // The trailing partial block is XORed with the encoded feedback instead of
                        // being padded, and FFeedback absorbs the same keystream. Decoding repeats
                        // these exact steps, so both sides stay in step.
                        if (DataSize > 0)
                        {
                            Buffer.BlockCopy(FFeedback, 0, FBuffer, 0, FBufSize);
                            Encode(FBuffer, 0, DataSize);
                            ScDECUtil.XORBuffers(ref LBuffer_, Idx, FBuffer, DataSize);
                            ScDECUtil.XORBuffers(ref FFeedback, 0, FBuffer, FBufSize);
                        }
                    }
                    break;
                default:
                    {
                        if (Mode == TCipherMode.cmECB)
                        {
                            // ECB encodes each whole block independently, with no history.
                            while (DataSize >= FBufSize)
                            {
                                Encode(LBuffer_, Idx);
                                Idx += FIntSize;
                                DataSize -= FBufSize;
                            }
                            if (DataSize > 0)
                            {
                                // Only the DataSize tail bytes are copied into FBuffer; the rest
                                // of FBuffer keeps its earlier contents when Encode runs on it.
                                Buffer.BlockCopy(LBuffer_, Idx << 2, FBuffer, 0, DataSize);
                                Encode(FBuffer, 0, DataSize);
                                Buffer.BlockCopy(FBuffer, 0, LBuffer_, Idx << 2, DataSize);
                            }
                        }
                    }
                    break;
            }
            Buffer.BlockCopy(LBuffer_, 0, Dest, DstOffset, I);
        }
        /// <summary>
        /// Same layout and rounding as EncodeBuffer. Mode decides the chaining, and Initialized
        /// must be true.
        /// </summary>
        protected internal void DecodeBuffer([In] byte[] Source, int SrcOffset, [In] byte[] Dest, int DstOffset, int DataSize)
        {
            int Idx, I, Len;
            uint[] C, LBuffer_, LHist_;
            if (!Initialized)
            {
                throw EScError.CreateFmt(EScError.EScErrorFactory.General, ScDECConst.SNotInitialized, new object[] { ClassName(Borland.Delphi.Units.System.GetMetaFromObject(this) as TSymmetricAlgorithm.ClassInfo2) });
            }
            I = DataSize;
            if ((DataSize & 3) > 0)
            {
                Len = DataSize / 4 + 1;
            }

            else
            {
                Len = DataSize / 4;
            }
            LBuffer_ = new uint[Len > 0 ? Len : 0];

            Buffer.BlockCopy(Source, SrcOffset, LBuffer_, 0, DataSize);
            Idx = 0;
            switch (Mode)
            {
                case TCipherMode.cmCBC:
                    {
                        // C receives a copy of each ciphertext block before it is decoded in
                        // place. Swapping C and LHist_ makes that copy the history for the next
                        // block, so no extra allocation is needed.
                        LHist_ = FFeedback;
                        C = FBuffer;
                        while (DataSize >= FBufSize)
                        {
                            Buffer.BlockCopy(LBuffer_, Idx << 2, C, 0, FBufSize);
                            Decode(LBuffer_, Idx);
                            ScDECUtil.XORBuffers(ref LBuffer_, Idx, LHist_, FBufSize);
                            {
                                uint[] T0 = C;
                                C = LHist_;
                                LHist_ = T0;
                            }
                            Idx += FIntSize;
                            DataSize -= FBufSize;
                        }
                        // After an odd number of blocks LHist_ refers to FBuffer, so the last
                        // ciphertext block is copied back into FFeedback. After an even number
                        // LHist_ is FFeedback already.
                        if (LHist_ != FFeedback)
                        {
                            Buffer.BlockCopy(LHist_, 0, FFeedback, 0, FBufSize);
                        }
                        // The tail is handled with Encode, as in EncodeBuffer, because XOR with
                        // the same keystream reverses itself.
                        if (DataSize > 0)
                        {
                            Buffer.BlockCopy(FFeedback, 0, FBuffer, 0, FBufSize);
                            Encode(FBuffer, 0, DataSize);
                            ScDECUtil.XORBuffers(ref LBuffer_, Idx, FBuffer, DataSize);
                            ScDECUtil.XORBuffers(ref FFeedback, 0, FBuffer, FBufSize);
                        }
                    }
                    break;
                default:
                    {
                        if (Mode == TCipherMode.cmECB)
                        {
                            // Each whole block is decoded on its own.
                            while (DataSize >= FBufSize)
                            {
                                Decode(LBuffer_, Idx);
                                Idx += FIntSize;
                                DataSize -= FBufSize;
                            }
                            if (DataSize > 0)
                            {
                                Buffer.BlockCopy(LBuffer_, Idx << 2, FBuffer, 0, DataSize);
                                Encode(FBuffer, 0, DataSize);
                                Buffer.BlockCopy(FBuffer, 0, LBuffer_, Idx << 2, DataSize);
                            }
                        }
                    }
                    break;
            }
            Buffer.BlockCopy(LBuffer_, 0, Dest, DstOffset, I);
        }
        /// <summary>
        /// Asks the class metadata for its sizes and returns only the key size; the other two
        /// outputs go into one discarded local.
        /// </summary>
        [TMethodAttribute(4)]
        protected internal static int MaxKeySize(TSymmetricAlgorithm.ClassInfo2 Self)
        {
            int LKeySize_ = default(int), LUserSize_ = default(int);
            Self.GetContext(ref LUserSize_, ref LKeySize_, ref LUserSize_);
            return LKeySize_;
        }
        protected internal virtual void Init([In] byte[] Key, int Size, [In] uint[] IVector)
        {
        }
        /// <summary>
        /// Sets Initialized to false and zeroes IV, feedback, scratch and user words. The array
        /// lengths are kept, and null arrays are tolerated.
        /// </summary>
        protected internal virtual void Protect()
        {
            Initialized = false;
            Array.Clear(FVector, 0, FVector != null ? FVector.Length : 0);
            Array.Clear(FFeedback, 0, FFeedback != null ? FFeedback.Length : 0);
            Array.Clear(FBuffer, 0, FBuffer != null ? FBuffer.Length : 0);
            Array.Clear(FUser, 0, FUser != null ? FUser.Length : 0);
        }
        protected internal bool Initialized { get { var ret = FInitialized; return ret; } set { FInitialized = value; } }

        protected internal uint[] User { get { var ret = FUser; return ret; } }

        protected internal int UserSize { get { var ret = FUserSize; return ret; } }

        /// <summary>
        /// Block, key and user sizes come from the class metadata before any array is sized.
        /// </summary>
        public TSymmetricAlgorithm(TProtection AProtection) : base(AProtection)
        {
            (Borland.Delphi.Units.System.GetMetaFromObject(this) as TSymmetricAlgorithm.ClassInfo2).GetContext(ref FBufSize, ref FKeySize, ref FUserSize);
            FIntSize = FBufSize / 4;
            uint[] LtmpArray_;
            int LcopyLen_;
            var tmpArray_ = FVector;
            LcopyLen_ = FIntSize;
            // Each block below reallocates an array to the new length and keeps existing elements
            // up to that length; FVector, FFeedback and FBuffer get FIntSize words each.
            var copyDst_ = LtmpArray_ = new uint[LcopyLen_ > 0 ? LcopyLen_ : 0];
            if(LcopyLen_ > 0 && tmpArray_ != null)
                {
                    int _length = tmpArray_.Length; if (_length > LcopyLen_) _length = LcopyLen_; if (_length > 0) Array.Copy(tmpArray_, copyDst_, _length);
                }
            FVector = LtmpArray_;
            int LcopyLen_0;
            var tmpArray_0 = FFeedback;
            LcopyLen_0 = FIntSize;
            var copyDst_0 = LtmpArray_ = new uint[LcopyLen_0 > 0 ? LcopyLen_0 : 0];
            if(LcopyLen_0 > 0 && tmpArray_0 != null)
                {
                    int _length = tmpArray_0.Length; if (_length > LcopyLen_0) _length = LcopyLen_0; if (_length > 0) Array.Copy(tmpArray_0, copyDst_0, _length);
                }
            FFeedback = LtmpArray_;
            int LcopyLen_1;
            var tmpArray_1 = FBuffer;
            LcopyLen_1 = FIntSize;
            var copyDst_1 = LtmpArray_ = new uint[LcopyLen_1 > 0 ? LcopyLen_1 : 0];
            if(LcopyLen_1 > 0 && tmpArray_1 != null)
                {
                    int _length = tmpArray_1.Length; if (_length > LcopyLen_1) _length = LcopyLen_1; if (_length > 0) Array.Copy(tmpArray_1, copyDst_1, _length);
                }
            FBuffer = LtmpArray_;
            int LcopyLen_2;
            var tmpArray_2 = FUser;
            // FUser is sized in words from the byte count FUserSize.
            LcopyLen_2 = FUserSize / 4;
            var copyDst_2 = LtmpArray_ = new uint[LcopyLen_2 > 0 ? LcopyLen_2 : 0];
            if(LcopyLen_2 > 0 && tmpArray_2 != null)
                {
                    int _length = tmpArray_2.Length; if (_length > LcopyLen_2) _length = LcopyLen_2; if (_length > 0) Array.Copy(tmpArray_2, copyDst_2, _length);
                }
            FUser = LtmpArray_;
            Protect();
            int LcopyLen_3;
            var tmpArray_3 = FLegalBlockSizes;
            // Both legal-size arrays become a single null entry. Until a real entry is assigned,
            // ValidKeySize returns false and SetBlockSize throws.
            LcopyLen_3 = 1;
            var copyDst_3 = new TKeySizes[1];
            if(LcopyLen_3 > 0 && tmpArray_3 != null)
                {
                    int _length = tmpArray_3.Length; if (_length > LcopyLen_3) _length = LcopyLen_3; if (_length > 0) Array.Copy(tmpArray_3, copyDst_3, _length);
                }
            FLegalBlockSizes = copyDst_3;
            int LcopyLen_4;
            var tmpArray_4 = FLegalKeySizes;
            LcopyLen_4 = 1;
            var copyDst_4 = new TKeySizes[1];
            if(LcopyLen_4 > 0 && tmpArray_4 != null)
                {
                    int _length = tmpArray_4.Length; if (_length > LcopyLen_4) _length = LcopyLen_4; if (_length > 0) Array.Copy(tmpArray_4, copyDst_4, _length);
                }
            FLegalKeySizes = copyDst_4;
            FLegalBlockSizes[0] = null;
            FLegalKeySizes[0] = null;
            // New instances default to CBC with no padding.
            FMode = TCipherMode.cmCBC;
            FPadding = TPaddingMode.pmNone;
        }
        public override void Dispose()
        {
            // The Disposed_ flag makes repeated calls do nothing.
            if (!Disposed_)
            {
                int I, High;
                // State is wiped before the arrays are replaced with empty ones.
                Protect();
                FVector = new uint[0];
                FFeedback = new uint[0];
                FBuffer = new uint[0];
                FUser = new uint[0];
                for (I = 0, High = (FLegalBlockSizes != null ? FLegalBlockSizes.Length : 0) - 1; I <= High; I += 1)
                {
                    FLegalBlockSizes[I].Free();
                }
                for (I = 0, High = (FLegalKeySizes != null ? FLegalKeySizes.Length : 0) - 1; I <= High; I += 1)
                {
                    FLegalKeySizes[I].Free();
                }
                base.Dispose();
                Disposed_ = true;
            }
        }
        public void Clear()
        {
            Protect();
        }
        /// <summary>
        /// Key is assigned first and IV last, so the IV bytes given here overwrite what Init left
        /// in FVector and FFeedback.
        /// </summary>
        public virtual ICryptoTransform CreateEncryptor([In] byte[] rgbKey, [In] byte[] rgbIV)
        {
            Key = rgbKey;
            IV = rgbIV;
            return CreateEncryptor();
        }
        public virtual ICryptoTransform CreateDecryptor([In] byte[] rgbKey, [In] byte[] rgbIV)
        {
            Key = rgbKey;
            IV = rgbIV;
            return CreateDecryptor();
        }
        /// <summary>
        /// Draws BlockSize random bytes and applies them through the IV setter, which also resets
        /// FFeedback.
        /// </summary>
        public virtual void GenerateIV()
        {
            byte[] LResult = new byte[BlockSize > 0 ? BlockSize : 0];
            using (var Rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                Rng.GetBytes(LResult);
            }
            IV = LResult;
        }
        /// <summary>
        /// Draws KeySize random bytes and applies them through the Key setter, which validates them
        /// and calls Init.
        /// </summary>
        public virtual void GenerateKey()
        {
            byte[] LResult = new byte[KeySize > 0 ? KeySize : 0];
            using (var Rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                Rng.GetBytes(LResult);
            }
            Key = LResult;
        }
        /// <summary>
        /// Loads BlockSize bytes of IVValue straight into FFeedback and leaves FVector untouched,
        /// so a later Done resets the chain to the stored IV.
        /// </summary>
        public void EncryptCBC([In] byte[] Input, int InputOffset, int InputLen, ref byte[] Output, int OutputOffset, [In] byte[] IVValue)
        {
            if (Mode != TCipherMode.cmCBC)
            {
                Mode = TCipherMode.cmCBC;
            }
            Buffer.BlockCopy(IVValue, 0, FFeedback, 0, BlockSize);
            EncodeBuffer(Input, InputOffset, Output, OutputOffset, InputLen);
        }
        public void DecryptCBC([In] byte[] Input, int InputOffset, int InputLen, ref byte[] Output, int OutputOffset, [In] byte[] IVValue)
        {
            if (Mode != TCipherMode.cmCBC)
            {
                Mode = TCipherMode.cmCBC;
            }
            Buffer.BlockCopy(IVValue, 0, FFeedback, 0, BlockSize);
            DecodeBuffer(Input, InputOffset, Output, OutputOffset, InputLen);
        }
        /// <summary>
        /// Without an IV argument, coding continues from the current FFeedback and chains onto the
        /// previous call.
        /// </summary>
        public void EncryptCBC([In] byte[] Input, int InputOffset, int InputLen, ref byte[] Output, int OutputOffset)
        {
            if (Mode != TCipherMode.cmCBC)
            {
                Mode = TCipherMode.cmCBC;
            }
            EncodeBuffer(Input, InputOffset, Output, OutputOffset, InputLen);
        }
        public void DecryptCBC([In] byte[] Input, int InputOffset, int InputLen, ref byte[] Output, int OutputOffset)
        {
            if (Mode != TCipherMode.cmCBC)
            {
                Mode = TCipherMode.cmCBC;
            }
            DecodeBuffer(Input, InputOffset, Output, OutputOffset, InputLen);
        }
        /// <summary>
        /// Switches the shared Mode property, which later EncodeBuffer and DecodeBuffer calls also
        /// follow.
        /// </summary>
        public void EncryptECB([In] byte[] Input, int InputOffset, int InputLen, ref byte[] Output, int OutputOffset)
        {
            if (Mode != TCipherMode.cmECB)
            {
                Mode = TCipherMode.cmECB;
            }
            EncodeBuffer(Input, InputOffset, Output, OutputOffset, InputLen);
        }
        public void DecryptECB([In] byte[] Input, int InputOffset, int InputLen, ref byte[] Output, int OutputOffset)
        {
            if (Mode != TCipherMode.cmECB)
            {
                Mode = TCipherMode.cmECB;
            }
            DecodeBuffer(Input, InputOffset, Output, OutputOffset, InputLen);
        }
        /// <summary>
        /// Each entry either allows only MinSize (when SkipSize is 0) or steps from MinSize to
        /// MaxSize; 128..256 step 64 accepts 128, 192 and 256. Unlike SetBlockSize, a mismatch
        /// moves on to the next entry. A null array gives false.
        /// </summary>
        public bool ValidKeySize(int BitLength)
        {
            int I;
            int High;

            if (LegalKeySizes != null)
            {
                for (I = 0, High = LegalKeySizes.Length - 1; I <= High; I += 1)
                {
                    if (LegalKeySizes[I] != null)
                    {
                        if (LegalKeySizes[I].SkipSize == 0)
                        {
                            if (LegalKeySizes[I].MinSize == BitLength)
                            {
                                return true;
                            }
                        }

                        else
                        {
                            int j;

                            for (j = LegalKeySizes[I].MinSize; j <= LegalKeySizes[I].MaxSize; j += LegalKeySizes[I].SkipSize)
                            {
                                if (j == BitLength)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        [System.ComponentModel.Browsable(false)]
        public TCipherMode Mode { get { var ret = FMode; return ret; } set { FMode = value; } }

        [System.ComponentModel.Browsable(false)]
        public TPaddingMode Padding { get { var ret = FPadding; return ret; } set { FPadding = value; } }

        /// <summary>
        /// Measured in bytes; the setter validates against LegalKeySizes.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int KeySize { get { var ret = FKeySize; return ret; } [param: In]
        set { SetKeySize(value); } }

        [System.ComponentModel.Browsable(false)]
        public TKeySizes[] LegalKeySizes { get { var ret = FLegalKeySizes; return ret; } set { FLegalKeySizes = value; } }

        [System.ComponentModel.Browsable(false)]
        public TKeySizes[] LegalBlockSizes { get { var ret = FLegalBlockSizes; return ret; } set { FLegalBlockSizes = value; } }

        /// <summary>
        /// Measured in bytes; changing it through the setter wipes the key state.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public int BlockSize { get { var ret = FBufSize; return ret; } [param: In]
        set { SetBlockSize(value); } }

        /// <summary>
        /// Write-only; the setter validates the length and runs Init.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public byte[] Key { [param: In]
        set { SetKey(value); } }

        /// <summary>
        /// Write-only; the setter copies into FVector and restarts FFeedback.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public byte[] IV { [param: In]
        set { SetIV(value); } }

        /// <summary>
        /// Resizes the IV, feedback and scratch arrays to the new word count and wipes them.
        /// Initialized ends up false, so a key must be set again.
        /// </summary>
        private static void ApplyBlockSize([In] TSymmetricAlgorithm Self, [In] int Value)
        {
            Self.FBufSize = Value;
            Self.FIntSize = Self.FBufSize / 4;
            Self.Protect();
            Array.Resize(ref Self.FVector, Self.FIntSize > 0 ? Self.FIntSize : 0);
            Array.Resize(ref Self.FFeedback, Self.FIntSize > 0 ? Self.FIntSize : 0);
            Array.Resize(ref Self.FBuffer, Self.FIntSize > 0 ? Self.FIntSize : 0);
            Self.Protect();
        }
    }
}
