/*
 * Declares managed views of debugger COM interfaces, so that this program can call native
 * debug-engine objects, and be called by them, through IUnknown-based vtables. For the ComImport
 * interfaces, the runtime uses the attached Guid in QueryInterface whenever a COM object is cast
 * to that interface. Calls are dispatched by declared position, so member order must match the
 * native layout. Every PreserveSig method returns the raw HRESULT as an int instead of throwing,
 * and the caller has to test it. The interfaces refer to one another, and the short interfaces at
 * the end serve as opaque pointer types for those references.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Debugger.Interop
{
    [Guid("FDB7A36C-8C53-41DA-A337-8BD86B14D5CB")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IDebugErrorEvent2
    {
        /// <summary>
        /// Every argument is an out parameter, so the caller sets nothing up front. The marshaler
        /// turns both BStr values into managed strings and frees the native buffers. phrErrorReason
        /// is marked UnmanagedType.Error, so it carries its own HRESULT, separate from the status
        /// code this method returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetErrorMessage(out uint pMessageType,
        [MarshalAs(UnmanagedType.BStr)] out string pbstrErrorFormat,
        [MarshalAs(UnmanagedType.Error)] out int phrErrorReason,
        out uint pdwType,
        [MarshalAs(UnmanagedType.BStr)] out string pbstrHelpFileName,
        out uint pdwHelpId);
    }

    [Guid("74570EF7-2486-4089-800C-56E3829B5CA4")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IDebugErrorBreakpoint2
    {
        /// <summary>
        /// With PreserveSig, a failing return code does not throw, so check the returned int before
        /// using the out interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetPendingBreakpoint([MarshalAs(UnmanagedType.Interface)] out IDebugPendingBreakpoint2 ppPendingBreakpoint);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetBreakpointResolution([MarshalAs(UnmanagedType.Interface)] out IDebugErrorBreakpointResolution2 ppErrorResolution);
    }

    [Guid("603AEDF8-9575-4D30-B8CA-124D1C98EBD8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IDebugErrorBreakpointResolution2
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetBreakpointType(out uint pBPType);

        /// <summary>
        /// The caller allocates pErrorResolutionInfo. The callee writes into its elements, and
        /// [Out] copies them back into the managed array. A null array leaves nothing to fill.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetResolutionInfo([In] uint dwFields, [Out][MarshalAs(UnmanagedType.LPArray)] BP_ERROR_RESOLUTION_INFO[] pErrorResolutionInfo);
    }

    [Guid("51A94113-8788-4A54-AE15-08B74FF922D0")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugExceptionEvent2
    {
        /// <summary>
        /// Same caller-allocated array pattern as above: create the EXCEPTION_INFO array first, and
        /// read the copied-back element after a successful return.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetException([Out][MarshalAs(UnmanagedType.LPArray)] EXCEPTION_INFO[] pExceptionInfo);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetExceptionDescription([MarshalAs(UnmanagedType.BStr)] out string pbstrDescription);

        /// <summary>
        /// There is no out parameter here, so the answer is the returned int itself. PreserveSig
        /// keeps a non-zero success code visible instead of collapsing it into success.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CanPassToDebuggee();

        /// <summary>
        /// fPass is a BOOL carried as a 32-bit int: zero means false, any other value means true.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int PassToDebuggee([In]int fPass);
    }

    [Guid("37A44580-D5FC-473E-A048-21702EBFC466")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugExpressionContext2
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);

        /// <summary>
        /// pszCode is marshaled as a null-terminated UTF-16 string for the call. On success, ppExpr
        /// is the parsed expression that IDebugExpression2 evaluates. Failure details come back
        /// through pbstrError and pichError rather than as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ParseText([In][MarshalAs(UnmanagedType.LPWStr)] string pszCode,
            [In] uint dwFlags,
            [In] uint nRadix,
            [MarshalAs(UnmanagedType.Interface)] out IDebugExpression2 ppExpr,
            [MarshalAs(UnmanagedType.BStr)] out string pbstrError,
            out uint pichError);
    }

    [Guid("F7473FD0-7F75-478D-8D85-A485204E7A2D")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugExpression2
    {
        /// <summary>
        /// Only a status code returns here. Any outcome arrives later through pExprCallback, so the
        /// caller must keep that callback alive until it is notified.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EvaluateAsync([In] uint dwFlags,
            [In][MarshalAs(UnmanagedType.Interface)] IDebugEventCallback2 pExprCallback);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Abort();

        /// <summary>
        /// Unlike EvaluateAsync, this form bounds the wait with dwTimeout and hands back the result
        /// property directly in ppResult.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EvaluateSync([In] uint dwFlags,
            [In] uint dwTimeout,
            [In][MarshalAs(UnmanagedType.Interface)] IDebugEventCallback2 pExprCallback,
            [MarshalAs(UnmanagedType.Interface)] out IDebugProperty2 ppResult);
    }

    [Guid("C0E13A85-238A-4800-8315-D947C960A843")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugExpressionEvaluationCompleteEvent2
    {
        /// <summary>
        /// Exposing the expression alongside its result lets a callback match a completion to the
        /// EvaluateAsync call that started it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetExpression([MarshalAs(UnmanagedType.Interface)] out IDebugExpression2 ppExpr);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetResult([MarshalAs(UnmanagedType.Interface)] out IDebugProperty2 ppResult);
    }

    /// <summary>
    /// Methods reach native code by their position in this declaration. Inserting, removing or
    /// reordering members would send every later call to the wrong native function.
    /// </summary>
    [Guid("69D172EF-F2C4-44E1-89F7-C86231E706E9")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugProgram2
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumThreads([MarshalAs(UnmanagedType.Interface)] out IEnumDebugThreads2 ppEnum);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetProcess([MarshalAs(UnmanagedType.Interface)] out IDebugProcess2 ppProcess);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Terminate();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Attach([In][MarshalAs(UnmanagedType.Interface)] IDebugEventCallback2 pCallback);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CanDetach();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Detach();

        /// <summary>
        /// Guid is blittable, so the out value is written straight into the caller's variable.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetProgramId(out Guid pguidProgramId);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDebugProperty([MarshalAs(UnmanagedType.Interface)] out IDebugProperty2 ppProperty);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Execute();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Continue([In][MarshalAs(UnmanagedType.Interface)] IDebugThread2 pThread);

        /// <summary>
        /// The last parameter shares the method's name. C# allows this, because a parameter lives
        /// in the method's own scope.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Step([In][MarshalAs(UnmanagedType.Interface)] IDebugThread2 pThread, [In] uint sk, [In] uint Step);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CauseBreak();

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetEngineInfo([MarshalAs(UnmanagedType.BStr)] out string pbstrEngine, out Guid pguidEngine);

        /// <summary>
        /// pDocPos and the returned enumerator are typed with the opaque interfaces declared at the
        /// end of the namespace.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumCodeContexts([In][MarshalAs(UnmanagedType.Interface)] IDebugDocumentPosition2 pDocPos, [MarshalAs(UnmanagedType.Interface)] out IEnumDebugCodeContexts2 ppEnum);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetMemoryBytes([MarshalAs(UnmanagedType.Interface)] out IDebugMemoryBytes2 ppMemoryBytes);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDisassemblyStream([In] uint dwScope, [In][MarshalAs(UnmanagedType.Interface)] IDebugCodeContext2 pCodeContext, [MarshalAs(UnmanagedType.Interface)] out IDebugDisassemblyStream2 ppDisassemblyStream);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumModules([MarshalAs(UnmanagedType.Interface)] out IEnumDebugModules2 ppEnum);

        /// <summary>
        /// The update object comes back as a bare IUnknown in an object, so the caller must cast it
        /// to a specific interface before using it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetENCUpdate([MarshalAs(UnmanagedType.IUnknown)] out object ppUpdate);

        /// <summary>
        /// fSource is an int-encoded BOOL. Two separate results return: the enumerator in ppEnum
        /// and a code context in ppSafety. Test the returned int before using either.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumCodePaths([In][MarshalAs(UnmanagedType.LPWStr)] string pszHint,
            [In][MarshalAs(UnmanagedType.Interface)] IDebugCodeContext2 pStart,
            [In][MarshalAs(UnmanagedType.Interface)] IDebugStackFrame2 pFrame,
            [In] int fSource,
            [MarshalAs(UnmanagedType.Interface)] out IEnumCodePaths2 ppEnum,
            [MarshalAs(UnmanagedType.Interface)] out IDebugCodeContext2 ppSafety);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int WriteDump([In] uint DUMPTYPE, [In][MarshalAs(UnmanagedType.LPWStr)] string pszDumpUrl);
    }

    [Guid("426E255C-F1CE-4D02-A931-F9A254BF7F0F")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugProgramNode2
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetProgramName([MarshalAs(UnmanagedType.BStr)] out string pbstrProgramName);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetHostName([In] uint dwHostNameType,
            [MarshalAs(UnmanagedType.BStr)] out string pbstrHostName);

        /// <summary>
        /// Same caller-allocated array pattern: the AD_PROCESS_ID array must exist before the call,
        /// and the element is copied back after it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetHostPid([Out][MarshalAs(UnmanagedType.LPArray)] AD_PROCESS_ID[] pHostProcessId);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetHostMachineName_V7([MarshalAs(UnmanagedType.BStr)] out string pbstrHostMachineName);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Attach_V7([In][MarshalAs(UnmanagedType.Interface)] IDebugProgram2 pMDMProgram, [In][MarshalAs(UnmanagedType.Interface)] IDebugEventCallback2 pCallback, [In] uint dwReason);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetEngineInfo([MarshalAs(UnmanagedType.BStr)] out string pbstrEngine, out Guid pguidEngine);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int DetachDebugger_V7();
    }

    /// <summary>
    /// Guid and ComImport are merged into one attribute list here. Attribute order and grouping
    /// make no difference to the runtime.
    /// </summary>
    [Guid("73FAA608-5F87-4D2B-9551-8440B1CBF54C"), ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugProgramNodeAttach2
    {
        /// <summary>
        /// The ref Guid is passed to native code as a pointer to the caller's 16-byte value, which
        /// is the shape of a GUID argument in the native signature.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int OnAttach([In] ref Guid guidProgramId);
    }

    [Guid("A3DDDF26-7792-4544-A9A4-D4DFB11CD8F3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IDebugProgramPublisher2
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int PublishProgramNode([In][MarshalAs(UnmanagedType.Interface)] IDebugProgramNode2 pProgramNode);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int UnpublishProgramNode([In][MarshalAs(UnmanagedType.Interface)] IDebugProgramNode2 pProgramNode);
    }

    [Guid("E147E9E3-6440-4073-A7B7-A65592C714B5")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface IDebugProgramDestroyEvent2
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetExitCode(out uint pdwExit);
    }

    [Guid("989DB083-0D7C-40D1-A9D9-921BF611A4B2")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugModuleLoadEvent2
    {
        /// <summary>
        /// pbstrDebugMessage and pbLoad are [In][Out]. The caller's current values go in, and
        /// whatever the callee writes replaces them on return. pbLoad is an int-encoded BOOL.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetModule([MarshalAs(UnmanagedType.Interface)] out IDebugModule2 pModule,
            [In][Out][MarshalAs(UnmanagedType.BStr)] ref string pbstrDebugMessage,
            [In][Out] ref int pbLoad);
    }

    [Guid("3BDB28CF-DBD2-4D24-AF03-01072B67EB9E")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugMessageEvent2
    {
        /// <summary>
        /// Same out-parameter layout as GetErrorMessage, without the separate HRESULT reason.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetMessage(out uint pMessageType,
        [MarshalAs(UnmanagedType.BStr)] out string pbstrMessage,
        out uint pdwType,
        [MarshalAs(UnmanagedType.BStr)] out string pbstrHelpFileName,
        out uint pdwHelpId);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetResponse([In] uint dwResponse);
    }

    [Guid("569C4BB1-7B82-46FC-AE28-4536DDAD753E")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugOutputStringEvent2
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetString([MarshalAs(UnmanagedType.BStr)] out string pbstrString);
    }

    [Guid("44FCEACA-7F56-4D2C-A637-60052B1B9CBE")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugInterceptExceptionCompleteEvent2
    {
        /// <summary>
        /// The cookie is a full 64-bit value, so it should not be narrowed when stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInterceptCookie(out ulong pqwCookie);
    }

    /// <summary>
    /// TypeIdentifier enables type equivalence. Another declaration with the same Guid in a
    /// different assembly is treated as this same interface, so instances can pass between
    /// assemblies without a shared reference.
    /// </summary>
    [Guid("6E215EF3-E44C-44D1-B7BA-B2401F7DC23D")]
    [ComImport, TypeIdentifier, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugPendingBreakpoint2
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CanBind([MarshalAs(UnmanagedType.Interface)] out IEnumDebugErrorBreakpoints2 ppErrorEnum);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Bind();

        /// <summary>
        /// Same caller-allocated array pattern: allocate PENDING_BP_STATE_INFO elements before
        /// calling, and read them after a successful return.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetState([Out][MarshalAs(UnmanagedType.LPArray)] PENDING_BP_STATE_INFO[] pState);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetBreakpointRequest([MarshalAs(UnmanagedType.Interface)] out IDebugBreakpointRequest2 ppBPRequest);

        /// <summary>
        /// fVirtualize, and fEnable below, are int-encoded BOOLs, where zero is false.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Virtualize([In] int fVirtualize);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Enable([In] int fEnable);

        /// <summary>
        /// BP_CONDITION, and BP_PASSCOUNT below, are passed by value as whole structures, so
        /// changes the callee makes are not seen by the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetCondition([In] BP_CONDITION bpCondition);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetPassCount([In] BP_PASSCOUNT bpPassCount);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumBoundBreakpoints([MarshalAs(UnmanagedType.Interface)] out IEnumDebugBoundBreakpoints2 ppEnum);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumErrorBreakpoints([In] uint bpErrorType,
            [MarshalAs(UnmanagedType.Interface)] out IEnumDebugErrorBreakpoints2 ppEnum);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Delete();
    }

    [Guid("423238D6-DA42-4989-96FB-6BBA26E72E09")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugEvent2
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetAttributes(out uint pdwAttrib);
    }

    [Guid("ADE2EEB9-FC85-4F5B-B5D9-D431B4AAC31A")]
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugEventCallback2
    {
        /// <summary>
        /// The ref Guid identifies which specific event interface pEvent can be cast to, for
        /// example one of the event interfaces declared in this namespace. dwAttrib carries the
        /// event's attribute flags to the receiver.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Event([In][MarshalAs(UnmanagedType.Interface)] IDebugEngine2 pEngine,
            [In][MarshalAs(UnmanagedType.Interface)] IDebugProcess2 pProcess,
            [In][MarshalAs(UnmanagedType.Interface)] IDebugProgram2 pProgram,
            [In][MarshalAs(UnmanagedType.Interface)] IDebugThread2 pThread,
            [In][MarshalAs(UnmanagedType.Interface)] IDebugEvent2 pEvent,
            [In] ref Guid riidEvent,
            [In] uint dwAttrib);
    }

    /// <summary>
    /// Entries declared without parameters still occupy their vtable positions. This keeps
    /// GetCodeContext, GetName, GetThread and the other fully declared members on the right native
    /// slots.
    /// </summary>
    [ComImport]
    [Guid("365C8AC5-2560-4A4B-A09A-37C90CA3FC08"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugStackFrame2
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int BindToAsync();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int BindToSync();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CreateValueAsync();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CreateValueSync();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumAsyncPropertiesAsync();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumAsyncPropertiesSync();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumPropertiesAsync();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EnumPropertiesSync();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EvaluateExpressionAsync();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int EvaluateExpressionSync();
        /// <summary>
        /// Only the members with parameter lists carry marshaling information. Calls to the
        /// parameterless entries pass no arguments to native code.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetCodeContext([MarshalAs(UnmanagedType.Interface)] out IDebugCodeContext2 ppCodeContext);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDebugProperty([MarshalAs(UnmanagedType.Interface)] out IDebugProperty2 ppDebugProperty);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDebugProperty2();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDisplayString([MarshalAs(UnmanagedType.BStr)] out string pbstrDisplayString);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDocumentContext([MarshalAs(UnmanagedType.Interface)] out IDebugDocumentContext2 ppDocContext);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetExpressionContext();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInfo();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInfo2();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetLanguageInfo();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetName([MarshalAs(UnmanagedType.BStr)] out string pbstrName);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetPhysicalStackRange();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetRangeOfCodeContextAsync();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetRangeOfCodeContextSync();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetRangeOfExpressionContext();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetThread([MarshalAs(UnmanagedType.Interface)] out IDebugThread2 ppThread);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int IsDifferentCodeContextAsync();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int IsDifferentCodeContextSync();
    }

    /// <summary>
    /// This interface and the ones after it in this file appear only as parameter and out types of
    /// the interfaces above. Callers hold them as opaque pointers to hand back to native code.
    /// </summary>
    [Guid("A00465B8-9199-4658-959A-2A019CE3D891"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugProperty2
    {
        /// <summary>
        /// The lone member gives the interface a body. Nothing in this file calls it.
        /// </summary>
        void DONOTUSE();
    }

    [Guid("452AFEA4-35B5-46AD-B143-C059DD30C18B"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugMemoryBytes2
    {
        void DONOTUSE();
    }

    [Guid("FC819871-4086-4475-B2EB-ABC7C20FCD26"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugDisassemblyStream2
    {
        void DONOTUSE();
    }

    [Guid("8D49A609-BF8D-4B79-BF42-ED3EBA47A152"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumDebugCodeContexts2
    {
        void DONOTUSE();
    }

    [Guid("51973C10-CB0C-11D0-B5C9-00A0244A0E7A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugCodeContext2
    {
        void DONOTUSE();
    }

    [Guid("51973C11-CB0C-11D0-B5C9-00A0244A0E7A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugDocumentContext2
    {
        void DONOTUSE();
    }

    [Guid("51973C33-CB0C-11D0-B5C9-00A0244A0E7A"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IDebugDocumentPosition2
    {
        void DONOTUSE();
    }
}
