using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections;
using JallaRel.Common;
using VelneNo.Editor;
using VelneNo.Syntax;

/// <summary>
/// Tracks focus and mouse messages of the current thread so that
/// parameter hints can be used without the editor losing focus.
/// </summary>
internal class CompletionHookManager
{
	/// <summary>
	/// The hooks are thread-local because they are installed with the current thread id.
	/// </summary>
	private const int WH_CBT = 5;
	private const int WH_MOUSE = 7;
	private const int HCBT_ACTIVATE = 5;
	private const int HCBT_SETFOCUS = 9;
	private const int HC_ACTION = 0;
	private const int WM_LBUTTONDOWN = 0x0201;

	/// <summary>
	/// Adds hooks to track focus and mouse message
	/// </summary>
	private CompletionHookManager()
	{
		// The delegates are held in fields so the garbage collector cannot reclaim them while
		// native code still calls them.
		cbProc = new UnsafeNativeMethods.Hook(CBTProc);
		hHookCBT = UnsafeNativeMethods.SetWindowsHookEx(WH_CBT, cbProc, 0, UnsafeNativeMethods.GetCurrentThreadId());

		mouseHookProc = new UnsafeNativeMethods.Hook(MouseProc);
		hHookMouse = UnsafeNativeMethods.SetWindowsHookEx(WH_MOUSE, mouseHookProc, 0, UnsafeNativeMethods.GetCurrentThreadId());

		hints = new Hashtable();
	}

	/// <summary>
	/// Releases hooks, call once the application is closed.
	/// </summary>
	static public void Shutdown()
	{
		// Shutdown may be called without any prior Register; in that case there is nothing to
		// unhook.
		if( instance != null )
		{	// make sure hooks are released
			UnsafeNativeMethods.UnhookWindowsHookEx(instance.hHookCBT);
			UnsafeNativeMethods.UnhookWindowsHookEx(instance.hHookMouse);
		}

		instance = null;
	}

	/// <summary>
	/// Registers a code completion window, installing the hooks on first use.
	/// </summary>
	static public void Register(CodeCompletionWindow control)
	{
		// The hooks are installed lazily by the first Register and stay installed until Shutdown.
		if (instance == null) instance = new CompletionHookManager();

		// Both the popup handle and the window handle are keys, so focus or clicks on either one
		// find the same window.
		instance.hints[control.PopupControl.Handle] = control;
		instance.hints[control.Handle] = control;
		if (control is CodeCompletionBox)
			instance.hintBoxCaptionHandle = (control as CodeCompletionBox).CodeHint.Handle;
	}

	/// <summary>
	/// Removes info added by Register.
	/// </summary>
	static public void Unregister(CodeCompletionWindow control)
	{
		if (instance == null) return;

		instance.hints.Remove(control.PopupControl.Handle);
		instance.hints.Remove(control.Handle);
		if (control is CodeCompletionBox)
			instance.hintBoxCaptionHandle = IntPtr.Zero;
	}

	/// <summary>
	/// Hook procedure for CBT events. Used to track focus change etc.
	/// </summary>
	private int CBTProc(int nCode, IntPtr wParam, IntPtr lParam)
	{
		if (nCode == HCBT_SETFOCUS)
		{
			// With nothing registered, every event passes straight on to the next hook.
			if (hints.Count == 0) return UnsafeNativeMethods.CallNextHookEx(hHookCBT, nCode, wParam, lParam);

			CodeCompletionWindow destFocus = hints[wParam] as CodeCompletionWindow;
			CodeCompletionWindow srcFocus = hints[lParam] as CodeCompletionWindow;

			if (destFocus is CodeCompletionHint
				&& destFocus.Provider is IParameterInfo
				&& srcFocus is CodeCompletionBox)
			{	// prevent the parameter hint from taking the focus
				// Returning nonzero from a CBT hook cancels the focus change. Focus stays in the
				// completion box.
				return 1;
			}

			return UnsafeNativeMethods.CallNextHookEx(hHookCBT, nCode, wParam, lParam);
		}
		else if (nCode == HCBT_ACTIVATE)
		{
			if (hints.Count == 0) return UnsafeNativeMethods.CallNextHookEx(hHookCBT, nCode, wParam, lParam);

			CodeCompletionWindow hint = hints[wParam] as CodeCompletionWindow;
			NativeMethods.CBTACTIVATESTRUCT cbStruct = (NativeMethods.CBTACTIVATESTRUCT) Marshal.PtrToStructure(lParam, typeof(NativeMethods.CBTACTIVATESTRUCT));
			CodeCompletionWindow src = hints[cbStruct.hWndActive] as CodeCompletionWindow;

			if (hint is CodeCompletionHint
				&& hint.Provider is IParameterInfo
				&& src is CodeCompletionBox)
			{	// prevent the parameter hint from being activated
				// Activation from the completion box to a parameter hint is cancelled the same
				// way.
				return 1;
			}

			// Activation of the hint box caption is always cancelled so clicking it does not take
			// activation.
			if (wParam == hintBoxCaptionHandle)
				return 1;

			return UnsafeNativeMethods.CallNextHookEx(hHookCBT, nCode, wParam, lParam);
		}

		return UnsafeNativeMethods.CallNextHookEx(hHookCBT, nCode, wParam, lParam);
	}

	/// <summary>
	/// Hook procedure for mouse events. Used to allow access to parameter
	/// info controls through clicking on them.
	/// </summary>
	private int MouseProc(int nCode, IntPtr wParam, IntPtr lParam)
	{
		int message = (int) wParam;
		// Only left-button presses are intercepted, while hints are registered.
		if( nCode == HC_ACTION && message == WM_LBUTTONDOWN && hints.Count > 0 )
		{
			NativeMethods.MOUSEHOOKSTRUCT mouseHook = (NativeMethods.MOUSEHOOKSTRUCT)
				Marshal.PtrToStructure(lParam, typeof(NativeMethods.MOUSEHOOKSTRUCT));

			CodeCompletionWindow hint = hints[mouseHook.hwnd] as CodeCompletionWindow;
			if( hint is CodeCompletionHint
				&& hint.Provider is IParameterInfo
				&& !hint.PopupControl.Focused )
			{
				// The screen point is converted to client coordinates and packed with Y in the
				// high word and X in the low word, as mouse messages expect.
				Point pos =  new Point(mouseHook.pt.x, mouseHook.pt.y);
				pos = hint.PopupControl.PointToClient(pos);

				// note: this is for mouse handling, for touchscreens
				// and such things, you'll have to handle ButtonDown, Move and
				// Up messages seperately...
				UnsafeNativeMethods.SendMessage(
					mouseHook.hwnd,
					message,
					0u,
					(uint)( (pos.Y << 16) | pos.X)
					);

				// The press is delivered directly and then swallowed, so the hint reacts without
				// being activated or focused.
				return 1;
			}
		}

		return UnsafeNativeMethods.CallNextHookEx(hHookCBT, nCode, wParam, lParam);
	}

	static private CompletionHookManager instance = null;

	private Hashtable hints;

	private IntPtr hHookCBT = IntPtr.Zero, hHookMouse = IntPtr.Zero;
	private IntPtr hintBoxCaptionHandle = IntPtr.Zero;

	private UnsafeNativeMethods.Hook cbProc = null;
	private UnsafeNativeMethods.Hook mouseHookProc = null;
}
