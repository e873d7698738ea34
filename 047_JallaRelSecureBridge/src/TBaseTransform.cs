/*
 * Base symmetric-cipher transform behind ICryptoTransform: it owns the cipher given to its
 * constructor and frees it in Dispose. TransformBlock here writes nothing and returns 0, so
 * subclasses such as TBaseEncryptor override it; TransformFinalBlock allocates an InputCount-sized
 * array and passes it to the virtual TransformBlock. CheckParams holds the range checks the
 * overrides share. TransformMetaclass.Instance serves as a class reference whose virtual
 * CreateTransform builds transforms, and the static helpers forward class queries to
 * TObjectHelper.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    [TUnitName("JallaRel.SecureBridge.ScCryptoTransform")]
    public partial class TBaseTransform : ICryptoTransform, IDisposable
    {
        /// <summary>
        /// Explicit implementation, reachable only through ICryptoTransform; always reports true.
        /// </summary>
        bool ICryptoTransform.CanReuseTransform
        {
            get
            {
                bool result = true;

                return result;
            }
        }

        /// <summary>
        /// Also an explicit implementation that always reports true.
        /// </summary>
        bool ICryptoTransform.CanTransformMultipleBlocks
        {
            get
            {
                bool result = true;

                return result;
            }
        }

        /// <summary>
        /// Input and output block sizes both come from the cipher unless a transform overrides them
        /// (stream ciphers take one byte). For example, a 16-byte block cipher gives 16 in and 16 out.
        /// </summary>
        int ICryptoTransform.InputBlockSize
        {
            get
            {
                int result = Get_InputBlockSize();

                return result;
            }
        }

        int ICryptoTransform.OutputBlockSize
        {
            get
            {
                int result = Get_OutputBlockSize();

                return result;
            }
        }

        /// <summary>
        /// A null input buffer counts as length 0, so null input with count 0 and offset 0 passes
        /// every check.
        /// </summary>
        protected internal virtual void CheckParams([In] byte[] InputBuffer, int InputOffset, int InputCount, [In] byte[] outputBuffer, int outputOffset)
        {
            // An output buffer is only demanded when there is an input buffer.
            if (InputBuffer != null && outputBuffer == null)
            {
                
                throw new EScError(ScConsts.SInvalidOutput);


            }

            if (InputOffset < 0)
            {

                throw new EScError(ScConsts.SNegativeOffset);


            }

            // Count must lie in 0..Length, for example 0..10 for a 10-byte buffer.
            if (InputCount < 0 || InputCount > (InputBuffer != null ? InputBuffer.Length : 0))
            {

                throw new EScError(ScConsts.SInvInputArgs);


            }

            // Offset and count must fit together: with Length 10 and count 7, offset 3 passes but
            // offset 4 throws since 10 - 7 = 3 < 4; the subtraction cannot overflow because count
            // is already at most Length.
            if ((InputBuffer != null ? InputBuffer.Length : 0) - InputCount < InputOffset)
            {

                throw new EScError(ScConsts.SBufferEnoughData);


            }

        }

        public TBaseTransform(TSymmetricAlgorithm Cipher) : base()
        {
            // The transform takes ownership of the cipher; Dispose frees it.
            FCipher = Cipher;
        }

        public virtual void Dispose()
        {
            // Disposed_ turns repeated calls into no-ops, so the cipher is freed once.
            if (!Disposed_)
            {
                // FreeAndNil needs a ref object variable, so the field goes through tmp and is
                // written back, leaving FCipher null.
                object tmp = FCipher;
                SysUtils.FreeAndNil(ref tmp);
                FCipher = tmp as TSymmetricAlgorithm;
                Disposed_ = true;
            }

        }

        /// <summary>
        /// Base version writes nothing and returns 0; subclasses replace it with the cipher step.
        /// </summary>
        public virtual int TransformBlock([In] byte[] InputBuffer, int InputOffset, int InputCount,
            ref byte[] OutputBuffer, int outputOffset)
        {
            return 0;
        }

        public virtual byte[] TransformFinalBlock([In] byte[] InputBuffer, int InputOffset, int InputCount)
        {
            byte[] result = default(byte[]);

            byte[] FinalInput = result;

            // A negative count yields a zero-length array instead of an exception here, though an
            // override that calls CheckParams still rejects the negative count.
            int tmp = InputCount;

            if (InputCount < 0)
                tmp = 0;

            byte[] tempOutput = new byte[tmp];

            byte[] Copy = tempOutput;

            if (InputCount > 0 && FinalInput != null)
            {
                int l = FinalInput.Length;

                if (l > InputCount)
                    l = InputCount;
                if (l > 0)

                    System.Array.Copy(FinalInput, Copy, l);
            }


            result = tempOutput;

            // Virtual dispatch reaches the subclass override, which writes from offset 0; for 16
            // input bytes a 16-byte array comes back.
            TransformBlock(InputBuffer, InputOffset, InputCount, ref result, 0);

            return result;
        }


        /// <summary>
        /// Free and the class-query methods below forward to TObjectHelper, passing this object or
        /// the given metaclass.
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

        /// <summary>
        /// The static forms take the metaclass as Self in place of an instance.
        /// </summary>
        [TMethod(4u)]
        public static string ClassName(TBaseTransform.TransformMetaclass Self)
        {
            return TObjectHelper.ClassName(Self);

        }

        [TMethod(4u)]
        public static bool ClassNameIs(TBaseTransform.TransformMetaclass Self, [In] string Name)
        {
            return TObjectHelper.ClassNameIs(Self, Name);

        }

        [TMethod(4u)]
        [return: TAliasType(typeof(ClassReference))]
        public static ClassReference ClassParent(TBaseTransform.TransformMetaclass Self)
        {
            return TObjectHelper.ClassParent(Self);

        }

        [TMethod(4u)]
        public static Type ClassInfo(TBaseTransform.TransformMetaclass Self)
        {
            return TObjectHelper.ClassInfo(Self);

        }

        [TMethod(4u)]
        public static bool InheritsFrom(TBaseTransform.TransformMetaclass Self, ClassReference AClass)
        {
            return TObjectHelper.InheritsFrom(Self, AClass);

        }

        [TMethod(4u)]
        public static System.Reflection.MemberInfo MethodAddress(TBaseTransform.TransformMetaclass Self, [In] string AName)
        {
            return TObjectHelper.MethodAddress(Self, AName);

        }

        [TMethod(4u)]
        public static string MethodName(TBaseTransform.TransformMetaclass Self, System.Reflection.MemberInfo ACode)
        {
            return TObjectHelper.MethodName(Self, ACode);

        }

        public object FieldAddress([In] string AName)
        {
            return TObjectHelper.FieldAddress(this, AName);

        }

        public void Dispatch(ref object Message)
        {
            TObjectHelper.Dispatch(this, ref Message);

        }

        static TBaseTransform()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScCryptoTransform).TypeHandle);
        }

        [CLSCompliant(false)]
        [ComVisible(false)]
        public partial class TransformMetaclass : ClassReference
        {
            /// <summary>
            /// Virtual factory; subclass metaclasses override it to create their own transform
            /// type.
            /// </summary>
            public virtual object CreateTransform(TSymmetricAlgorithm Cipher)
            {
                return new TBaseTransform(Cipher);
            }

            public TransformMetaclass() : base()
            {
                // Records the type handle of the class this metaclass stands for.
                FInstanceTypeHandle = typeof(TBaseTransform).TypeHandle;
            }

            public static TransformMetaclass Instance;
            static TransformMetaclass()
            {
                // Creates the shared Instance first, then runs TBaseTransform's static
                // constructor, which in turn runs the ScCryptoTransform unit's.
                TBaseTransform.TransformMetaclass.Instance = new TBaseTransform.TransformMetaclass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.TBaseTransform).TypeHandle);
            }

        }

    }
}
