/*
 * Tracks tool and document windows and keeps the active window in step with Visual Studio
 * selection events. The constructor subscribes to shell selection monitoring, and Unload
 * unsubscribes with the stored cookie. CreateDocumentWindow gives each document a hierarchy
 * position. It uses the owning project when that can be confirmed and the DocumentService registry
 * otherwise, then opens a DocumentWindow or updates the running document table entry.
 * OnElementValueChanged maps the shell's active frame to one of the listed windows. It updates
 * _active, the base active window and the DocumentService active document. Command UI context
 * changes are sent to handlers added through AddContextChangedHandler.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Vs.Common;


internal class WindowManager : WindowList, IVsSelectionEvents
{
	private const int WindowTypePropertyId = -3008;
	private const int FrameKindPropertyId = -3000;

	public WindowManager(DbToolsPackage package, VisualStyle visualStyle) : base(visualStyle)
	{
		if (package == null)
		{
			throw new ArgumentNullException("package");
		}

		_package = package;

		_uiShell = _package.GetService(typeof(SVsUIShell), typeof(IVsUIShell)) as IVsUIShell;

		_monitorSelection = _package.GetService(typeof(SVsShellMonitorSelection), typeof(IVsMonitorSelection)) as IVsMonitorSelection;
		// The shell calls this object's IVsSelectionEvents methods until UnadviseSelectionEvents
		// runs in Unload.
		_monitorSelection.AdviseSelectionEvents(this, out _selectionCookie);
	}
	
	#region Methods
	
	public bool TryAddWindow(IWindow window)
	{
		// Rejects null and windows already listed, so no window is added twice.
		if (window == null || List.Contains(window))
		{
			return false;
		}
		
		List.Add(window);

		return true;
	}

	public override IWindow GetActiveWindow()
	{
		// Returns the window last recorded from shell frame activation, which can be null.
		return _active;
	}
	
	public override IToolWindow CreateToolWindow(Control control, string name, Image icon, string toolTip)
	{
		// Each CreateToolWindow overload wraps one of a ready control, a creation callback, or a
		// frame position in a ControlBarBase. The window is listed right away.
		IToolWindow window = new ControlBarBase(_package, Guid.Empty, control, null, name, icon, toolTip);
		List.Add(window);

		return window;
	}

	public override IToolWindow CreateToolWindow(ControlCreatorCallback callback, string name, Image icon, string toolTip)
	{
		IToolWindow window = new ControlBarBase(_package, Guid.Empty, null, callback, name, icon, toolTip);
		List.Add(window);
		
		return window;
	}
	
	public override IToolWindow CreateToolWindow(Guid position, string name, Image icon, string toolTip)
	{
		IToolWindow window = new ControlBarBase(_package, position, null, null, name, icon, toolTip);
		List.Add(window);
		
		return window;
	}
	
	public override IDocumentWindow CreateDocumentWindow(IDocument document)
	{
		if (document == null)
		{
			return null;
		}
		
		IDocumentWindow window = document.Window;
		if (window == null)
		{
			uint itemID;
			IVsUIHierarchy hierarchy = null;
			// The project position is used only when the document belongs to an IProject, its item
			// can be located, and the located hierarchy is the document's own. Otherwise the
			// registry node from ResolveHierarchy is used.
			if (!(document.Hierarchy is IProject
			    && HierarchyHelper.GetObjectLocation(document.Item, out hierarchy, out itemID, _package) 
			    && (object)HierarchyHelper.GetHierarchy(hierarchy) == (object)document.Hierarchy))
			{
				((DocumentService)ServiceManager.Documents).ResolveHierarchy(document, out hierarchy, out itemID);
			}
			
			window = OpenDocumentWindow(document, hierarchy, itemID, false);
		}
		else
		{
			uint itemID;
			IVsUIHierarchy hierarchy = null;
			
			//document project changed to Some Misc Files
			if ((window.Item != null) && (document.Item == null) || 
			    !(document.Hierarchy is IProject
			      && HierarchyHelper.GetObjectLocation(document.Item, out hierarchy, out itemID, _package) 
			      && (object)HierarchyHelper.GetHierarchy(hierarchy) == (object)document.Hierarchy))
			{
				((DocumentWindow)window).SetHierarchy(null);
				((DocumentWindow)window).SetNode(null);
				((DocumentService)ServiceManager.Documents).ResolveHierarchy(document, out hierarchy, out itemID);	
			}

			IntPtr ptr = Marshal.GetIUnknownForObject(hierarchy);
			IntPtr ptrHierarchy;

			Guid guidObj = typeof(IVsHierarchy).GUID;

			// The running document table needs an IVsHierarchy pointer, so the IUnknown is queried
			// for it and released afterwards.
			Marshal.QueryInterface(ptr, ref guidObj, out ptrHierarchy);	
			Marshal.Release(ptr);
			
			IVsRunningDocumentTable dt = (IVsRunningDocumentTable)_package.GetService(typeof(SVsRunningDocumentTable).GUID);
			// Renaming to the same moniker only moves the running document entry to the new
			// hierarchy and item.
			dt.RenameDocument(document.Moniker, document.Moniker, ptrHierarchy, itemID);
			Marshal.Release(ptrHierarchy);
		}
		
		return window;
	}
	
	public IDocumentWindow OpenDocumentWindow(IDocument document, IVsHierarchy hierarchy, uint itemID, bool isReload)
	{
		// An existing window is reused and only activated.
		DocumentWindow window = (DocumentWindow)document.Window;
		if (window == null)
		{
			((DocumentService)ServiceManager.Documents).RegisterDocument(document, hierarchy, itemID);
			try
			{
				window = new DocumentWindow(_package, document, hierarchy as IVsUIHierarchy, itemID, isReload);
				List.Add(window);
			}
			catch (Exception ex)
			{
				// A failed window constructor is logged, and the window stays null.
				ErrorLogger.Error(ex);
			}
		}
		
		if (window != null)
		{
			window.Activate();
		}
		else
		{
			((DocumentService)ServiceManager.Documents).RemoveDocument(document);
		}
		
		return window;
	}
	
	public override void Unload()
	{
		// Unsubscribes once. Clearing the cookie and monitor makes later calls skip this.
		if (_selectionCookie != 0 && _monitorSelection != null)
		{
			_monitorSelection.UnadviseSelectionEvents(_selectionCookie);
			
			_selectionCookie = 0;
			_monitorSelection = null;
		}
		
		base.Unload();
	}
	
	internal void HandleFrameClosed(IVsWindowFrame windowFrame, IWindow window)
	{
		IVsWindowFrame frame = null;
		// Only tool and document windows have a frame to compare against.
		if (_active is ControlBarBase)
		{
			frame = ((ControlBarBase)_active).WindowFrame;
		}
		else if (_active is DocumentWindow)
		{
			frame = ((DocumentWindow)_active).WindowFrame;
		}
		
		// Nothing happens unless the closed frame belongs to the active window. Then the active
		// window is cleared and the window removed.
		if (frame == windowFrame)
		{
			_active = null;
			base.RemoveWindow(window);
		}
	}
	
	#endregion
	
	#region Event Handlers

	public int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive)
	{
		if (m_contextCookies != null)
		{
			// Only the first context whose cookie matches gets handled. A nonzero fActive becomes
			// true.
			foreach (CommandContext context in ServiceManager.Commands.Contexts)
			{
				if (context.Cookie == dwCmdUICookie)
				{
					m_contextCookies(context, fActive != 0);
					break;
				}
			}
		}
		
		return VSConstants.S_OK;

	}

    public int OnElementValueChanged(uint elementid, object varValueOld, object varValueNew)
    {
        // No document service means no active document to sync, so the event is ignored.
        if (ServiceManager.Documents == null)
        {
            return VSConstants.S_OK;
        }
        
        if (elementid == (uint)VSConstants.VSSELELEMID.SEID_WindowFrame ||
            elementid == (uint)VSConstants.VSSELELEMID.SEID_DocumentFrame)
        {
            if (varValueNew is IVsWindowFrame)
            {
                IVsWindowFrame windowFrame = (IVsWindowFrame)varValueNew;

                // A ControlBarBase that is not a tool window stops being active on any frame
                // change.
                if (_active is ControlBarBase && !((ControlBarBase)_active).IsToolWindow)
                {
                    _active = null;
                }
                
                if (windowFrame == null)
                {
                    ((DocumentService)ServiceManager.Documents).SetActiveDocument(null);
                    _lock = true;
                    SetActiveWindow(null);
                    _lock = false;
                    
                    return VSConstants.S_OK;
                }

                object flags;
                // A floating frame clears the active window before the matching window is looked
                // for.
                if ((windowFrame.GetProperty(WindowTypePropertyId, out flags) == VSConstants.S_OK) &&
                    ((ControlBarBase.WindowType)flags == ControlBarBase.WindowType.Floating))
                {
                    _active = null;
                }

                bool wasHidden = false;
                object isHidden;
                // Records whether the frame property equals 1. This decides below whether _lock is
                // set.
                if ((windowFrame.GetProperty(FrameKindPropertyId, out isHidden) == VSConstants.S_OK) && ((int)isHidden == 1))
                {
                    wasHidden = true;
                }
                
                foreach (IWindow window in this)
                {
                    // Tool-window bars become _active. Other bars are only passed to
                    // SetActiveWindow.
                    if (window is ControlBarBase)
                    {
                        if (windowFrame != ((ControlBarBase)window).WindowFrame)
                        {
                            continue;
                        }
                        
                        if (((ControlBarBase)window).IsToolWindow)
                        {
                            _active = window;
                        }
                        
                        SetActiveWindow(window);
                    }
                    else
                    {
                        if (!(window is DocumentWindow) || windowFrame != ((DocumentWindow)window).WindowFrame)
                        {
                            continue;
                        }

                        _active = window;

                        SetActiveWindow(window);

                        IDocument document = ((DocumentWindow)window).Document;
                        ((DocumentService)ServiceManager.Documents).SetActiveDocument(document);
                        
                        // The document is activated only when its window has an active view.
                        if (document.Window.ActiveView != null)
                        {
                            document.OnActivate();    
                        }
                    }

                    // Reached only after a match, since non-matching windows continue. The first
                    // match ends handling.
                    return VSConstants.S_OK;
                }
                
                // An unknown document frame clears the active window and document. An unknown tool
                // frame only clears the base active window.
                if (elementid == (uint)VSConstants.VSSELELEMID.SEID_DocumentFrame)
                {
                    _active = null;
                    ((DocumentService)ServiceManager.Documents).SetActiveDocument(null);
                    SetActiveWindow(null);
                }
                else if (elementid == (uint)VSConstants.VSSELELEMID.SEID_WindowFrame)
                {
                    // _lock is held during the reset only when the frame did not report the hidden
                    // value.
                    if (!wasHidden) _lock = true;
                    
                    SetActiveWindow(null);

                    if (!wasHidden) _lock = false;
                }
            }
        }
        
        return VSConstants.S_OK;
    }
	
	public int OnSelectionChanged(IVsHierarchy pHierOld, uint itemidOld, IVsMultiItemSelect pMISOld, ISelectionContainer pSCOld, IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew, ISelectionContainer pSCNew)
	{
		return VSConstants.S_OK;
	}

	/// <summary>
	/// Synchronized locks on this instance, so handlers are added and removed one at a time.
	/// </summary>
	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddContextChangedHandler(CommandContextChangedHandler value)
	{
		m_contextCookies += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveContextChangedHandler(CommandContextChangedHandler value)
	{
		m_contextCookies -= value;
	}

	#endregion
	
	#region Fields

	private IVsUIShell _uiShell;
	private IVsMonitorSelection _monitorSelection;
	private uint _selectionCookie;
	private DbToolsPackage _package;
	
	/// <summary>
	/// The combined delegate of all context-change handlers; null when none are registered.
	/// </summary>
	private CommandContextChangedHandler m_contextCookies;
	
	#endregion
}
