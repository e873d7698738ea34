/*
 * Extends IWindowService with the main form, docking and document managers typed as object, and
 * calls to bracket layout work, remove or restore tabbed windows and prepare for saving.
 */
using JallaRel.DbTools;

namespace Devart.SytaTor
{
    public interface IAppWindowService : IWindowService
    {
        object DockingManager { get; }
        object DocumentManager { get; }
        IMainForm MainForm { get; }
        void BeginLayout();
        void EndLayout();
        void RemoveTabbedWindows();
        void RestoreTabbedWindows();
        void PrepareToSave();
    }
}
