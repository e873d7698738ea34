using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.DbTools.Bds
{
    /// <summary>
    /// Interface for services which allow creation of dockable windows and document windows
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("BC7160DF-95FA-4297-84A2-F0F4EF27BF85")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IBdsWindowsService
    {
        /// <summary>
        /// Create a dockable window
        /// </summary>
        /// <param name="windowName">Name of window to create.</param>
        /// <returns>The IBdsDockableWindow created or null if window could not be found.</returns>
        IBdsDockableWindow CreateDockableWindow(string windowName);

        /// <summary>Create a Document Window</summary>
        /// <param name="moduleID">ModuleID of module.</param>
        /// <param name="moduleIndex">Index of module.</param>
        /// <param name="editorIndex">Index of editor.</param>
        /// <returns>The Document created or null if document could not be found.</returns>
        IBdsDocumentWindow CreateDocumentWindow(string moduleID, int moduleIndex, int editorIndex);

        /// <summary>Get StandardWindows.</summary>
        /// <param name="windowType">windowType</param>
        /// <returns>The StdWindow created or null if window could not be found.</returns>
        IBdsDockableWindow GetStandardWindow(string windowType);

        /// <summary>Change DocumentFrameWindow to front without focus.</summary>
        int DocumentFrameOnTop();
        /// <summary>
        /// Because the interface is exposed to COM as IUnknown-based, the order of members fixes
        /// the vtable slots the host calls. Adding, removing or reordering methods, including this
        /// one, shifts every later slot and breaks callers built against the old layout. Also keep
        /// parameter types and the int return of DocumentFrameOnTop unchanged.
        /// </summary>
        void  DocumentFrameNormal(int editorIndex);
    }
}
