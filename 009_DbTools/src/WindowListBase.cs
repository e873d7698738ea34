/*
 * Base window service that keeps open windows in a CollectionBase list and remembers the active
 * window and the visual style. SetActiveWindow only stores the reference, and FindToolWindow
 * returns the first tool window whose Id equals the given id, or null. Unload disposes every
 * listed window and then clears the list, so each entry must implement IDisposable.
 */
using System;
using System.Collections;

using JallaRel.DbTools;

internal abstract partial class WindowListBase : CollectionBase, IWindowService
{
	private VisualStyle style;
	private IWindow activeWindow;

	#region WindowListBase()
	/// <include file='doc.xml' path='doc/member[@name="WindowListBase.WindowListBase(JallaRel.DbTools.VisualStyle)"]/*' />
	public WindowListBase(VisualStyle style)
	{
		this.style = style;
	}
	#endregion

	#region ActiveWindow
	/// <include file='doc.xml' path='doc/member[@name="WindowListBase.this(System.Int32)"]/*' />
	IWindow IWindowService.this[int index]
	{
		get
		{
			return (IWindow) this.List[index];
		}
	}
	/// <include file='doc.xml' path='doc/member[@name="WindowListBase.ActiveWindow"]/*' />
	IWindow IWindowService.ActiveWindow
	{
		get
		{
			return activeWindow;
		}
	}
	/// <include file='doc.xml' path='doc/member[@name="WindowListBase.SetActiveWindow"]/*' />
	public virtual void SetActiveWindow(IWindow window)
	{
		// Stores the reference only and activates nothing. Null clears it, as DocumentListBase
		// does when the last document closes.
		activeWindow = window;
	}
	#endregion

	#region Style
	/// <include file='doc.xml' path='doc/member[@name="WindowListBase.Style"]/*' />
	VisualStyle IWindowService.Style
	{
		get
		{
			return style;
		}
	}
	#endregion

	#region FindToolWindow
	/// <include file='doc.xml' path='doc/member[@name="WindowListBase.FindToolWindow(System.String)"]/*' />
	public IToolWindow FindToolWindow(string id)
	{
		int count = this.List.Count;
		for (int i = 0; i < count; i++)
		{
			IToolWindow toolWindow = this.List[i] as IToolWindow;
			// Entries that are not tool windows are skipped, and ids are compared with ordinal
			// string equality.
			if (toolWindow != null && toolWindow.Id == id)
			{
				return toolWindow;
			}
		}
		return null;
	}
	#endregion

	#region Unload()
	/// <include file='doc.xml' path='doc/member[@name="WindowListBase.Unload"]/*' />
	public virtual void Unload()
	{
		int count = this.List.Count;
		for (int i = 0; i < count; i++)
		{
			((IDisposable) this.List[i]).Dispose();
		}

		this.List.Clear();
	}
	#endregion

	#region RemoveWindow()
	/// <include file='doc.xml' path='doc/member[@name="WindowListBase.RemoveWindow(JallaRel.DbTools.IWindow)"]/*' />
	public void RemoveWindow(IWindow window)
	{
		for (int i = 0; i < Count; i++)
		{
			// Compares references and removes only the first match. The removed window is not
			// disposed, and a window that is not in the list is ignored.
			if (this[i] == window)
			{
				RemoveAt(i);
				return;
			}
		}
	}
	#endregion

}
