/*
 * Stores bind settings in the inherited fields. SetArrayOfStruct records the byte strides between
 * successive value, indicator and length entries. SetDynamic records two context pointers and the
 * delegates held by two GC handles. Both always return 0.
 */
using JallaRel.Dac.Units;
using System;

namespace OraNet
{
    internal class BindHandle : ParamHandle
    {
        public int SetArrayOfStruct(IntPtr errorHandle, uint valueSkip, uint indicatorSkip, uint lengthSkip)
        {
            ValueSkip = valueSkip;
            IndicatorSkip = indicatorSkip;
            LengthSkip = lengthSkip;
            int RESULT = 0;
            return RESULT;
        }
        
        public int SetDynamic(IntPtr errorHandle, IntPtr inputContext, IntPtr inputCallbackHandle, IntPtr outputContext, IntPtr outputCallbackHandle)
        {
            InputContext = inputContext;
            // The as cast stores null when the handle's target is not a MulticastDelegate, and
            // OutputCallback below works the same way.
            InputCallback = MemUtils.GetGCHandleTarget(inputCallbackHandle) as MulticastDelegate;
            OutputContext = outputContext;
            OutputCallback = MemUtils.GetGCHandleTarget(outputCallbackHandle) as MulticastDelegate;
            int RESULT = 0;
            return RESULT;
        }
        
        public BindHandle(NativeHandle Parent) : 
                base(Parent)
        {
        }
        static BindHandle()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraNet.Units.OraNet).TypeHandle);
        }
    }
}
