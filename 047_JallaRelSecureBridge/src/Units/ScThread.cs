/*
 * Creates two shared thread lists and records the id of the thread that first touches the type. It
 * also registers a finalization handler that frees both lists.
 */
using Borland.Delphi.Classes;
using Borland.Vcl.Windows;
using Borland.Delphi;
namespace JallaRel.SecureBridge.Units { 
public sealed class ScThread
{
    internal static Borland.Vcl.TThreadList ThreadList;
    internal static Borland.Vcl.TThreadList NeedSetTimerList;
    internal static uint MainThreadID;
    static ScThread()
    {
// The handler is registered before the lists exist. Finalization assumes InitThreadLists has
// already assigned both lists when it runs.
Borland.Delphi.Units.System.AddFinalization(new _FinalizeHandler(Finalization));
    InitThreadLists();
}

    public static void Finalization()
    {
        ThreadList.Free();
        NeedSetTimerList.Free();
    }

    public static void InitThreadLists()
    {
        // MainThreadID is whichever thread triggers the static constructor, not necessarily the
        // process's first thread.
        MainThreadID = Borland.Vcl.Units.Windows.GetCurrentThreadId();
        ThreadList = new Borland.Vcl.TThreadList();
        NeedSetTimerList = new Borland.Vcl.TThreadList();
    }

     private static class ThreadTypeRefs
 {
	private static TCRThreadTerminateEvent TCRThreadTerminateEvent;
	private static TCRThreadExceptionEvent TCRThreadExceptionEvent;
	private static TCRThreadEvent TCRThreadEvent;
	private static TCRThread TCRThread;
	private static TCRThreadWrapper TCRThreadWrapper;
}
}
}
