/*
 * Routes text to named panes of the Visual Studio Output window, getting each pane lazily by name
 * on first use and caching it. AddPane only records a caption and whether timestamps are
 * suppressed, so it must run before a pane's first use to have any effect. GetOutputPane consumes
 * that registration when it finds or creates the pane. OutputString keeps a per-pane block flag,
 * driven by dashed marker lines, so a timestamp header appears only where no block is open. Unload
 * drops the cache, after which every pane operation does nothing.
 */
using System;
using System.Collections;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Vs
{
    internal class VsOutputService : IOutputService
    {
        #region Variables

        private IVsOutputWindow fOutputWindow;
        private VsToolWindow fToolWindow;
        /// <summary>
        /// Pane name to IVsOutputWindowPane. It is set to null by Unload, and GetOutputPane checks
        /// for that.
        /// </summary>
        private Hashtable fPanes;

        /// <summary>Block-started flag for each pane - used to insert time between blocks of pane content</summary>
        private Hashtable fPanesLocks = new Hashtable();

        /// <summary>
        /// Captions from AddPane. They are removed once GetOutputPane reads them, because a cached
        /// pane never needs its caption again.
        /// </summary>
        private Hashtable fPanesCaptions;
        /// <summary>
        /// Names registered with showTime false. OutputString never writes a timestamp header for
        /// these panes.
        /// </summary>
        private ArrayList fPanesWithoutTime;

        #endregion

        #region Constructor

        public VsOutputService(DbToolsPackage package)
        {
            if (package == null) throw new ArgumentNullException("package");

            fOutputWindow = package.GetVsService(typeof(SVsOutputWindow), typeof(IVsOutputWindow)) as IVsOutputWindow;

            // Create simple tool window - it's only temporary placeholder
            fToolWindow = ServiceManager.Windows.CreateToolWindow((System.Windows.Forms.Control)null, null, null, ConfigRes.OutputWindowId) as VsToolWindow;

            fPanes = new Hashtable();
            fPanesCaptions = new Hashtable();
            fPanesWithoutTime = new ArrayList();
        }

        #endregion

        #region Private methods

        // 075's, which also answers where ole32 is absent (Mono).
        public static int CoCreateGuid(ref Guid pGuid) { return JallaRel.Common.UnsafeNativeMethods.CoCreateGuid(ref pGuid); }

        /// <summary>
        /// A pane with no entry yet counts as outside a block, so its first line gets a header.
        /// </summary>
        private bool GetPaneBlockStart(string paneName)
        {
            lock (fPanesLocks)
            {
                object res = fPanesLocks[paneName];
                if (res == null) return false;

                return (bool)res;
            }
        }

        private void SetPaneBlockStart(string paneName, bool value)
        {
            lock (fPanesLocks)
            {
                fPanesLocks[paneName] = value;
            }
        }

        private IVsOutputWindowPane GetOutputPane(string paneName)
        {
            if (fPanes == null) return null;

            IVsOutputWindowPane pane = fPanes[paneName] as IVsOutputWindowPane;
            // A cache miss builds the pane. Every later call for this name returns the cached
            // object.
            if (pane == null)
            {
                Guid id = System.Guid.Empty;
                string caption = paneName;

                if (fPanesCaptions.ContainsKey(paneName)) caption = (string)fPanesCaptions[paneName]; // custom name
                fPanesCaptions.Remove(paneName);

                caption = SR.OutputPaneNamePrefix + caption;

                // "Debug" uses a fixed GUID, so GetPane can find the existing Debug pane. Any
                // other name gets a new GUID, so GetPane finds nothing and CreatePane runs.
                if (paneName == "Debug")
                {
                    id = VsConfigRes.PaneGuidDebug;
                }
                else
                {
                    CoCreateGuid(ref id);
                }

                fOutputWindow.GetPane(ref id, out pane);

                if (pane == null)
                {
                    // Per IVsOutputWindow.CreatePane, 1 makes the pane initially visible and 0
                    // keeps it from being cleared with the solution.
                    fOutputWindow.CreatePane(ref id, caption, 1, 0);
                    fOutputWindow.GetPane(ref id, out pane);
                }

                fPanes.Add(paneName, pane);
            }

            return pane;
        }

        private bool BlockStarted(string text)
        {
            // Six dashes and a space open a block, and seven dashes close one. "------ Build"
            // starts a block, while "------- x" does not, because its space comes after the
            // seventh character.
            return text.TrimStart().IndexOf("------ ") == 0;
        }

        private bool BlockEnded(string text)
        {
            return text.TrimStart().IndexOf("-------") == 0;
        }

        #endregion

        #region IOutputService Members

        public string ActivePane
        {
            // The getter always returns an empty string. Only the setter, which activates the
            // pane, has an effect.
            get { return string.Empty; }
            set
            {
                IVsOutputWindowPane pane = GetOutputPane(value);
                if (pane != null) pane.Activate();
            }
        }

        public IWindow Window
        {
            get { return fToolWindow; }
        }

        #endregion

        #region IOutputService Members

        #region OutputString

        public void OutputString(string paneName, string text)
        {
            OutputString(paneName, text, true);
        }

        public void OutputString(string paneName, string text, bool activatePane)
        {
            IVsOutputWindowPane pane = GetOutputPane(paneName);
            if (pane != null)
            {
                string outputText = "";

                // only add timestamps to panes that were not registered without time
                bool showTime = !fPanesWithoutTime.Contains(paneName) && ((OptionService)ServiceManager.Options).ShowEventTime;

                // Trace: outside a block, "------ Build" gets a header and sets the flag. Plain
                // lines then leave the flag set. "-------" clears it, so the next line gets a
                // fresh header. The else branch tracks the same state without writing headers.
                if (showTime)
                {
                    // if the block isn't started - add empty line and timestamp
                    if (!GetPaneBlockStart(paneName))
                    {
                        outputText += "\n- " + DateTime.Now.ToLongTimeString() + " -\n";
                        SetPaneBlockStart(paneName, BlockStarted(text));
                    }
                    else SetPaneBlockStart(paneName, !BlockEnded(text));
                }
                else
                {
                    if (!GetPaneBlockStart(paneName)) SetPaneBlockStart(paneName, BlockStarted(text));
                    else SetPaneBlockStart(paneName, !BlockEnded(text));
                }

                outputText += text + "\n";

                pane.OutputStringThreadSafe(outputText);

                if (activatePane) pane.Activate();
            }
        }

        /// <summary>
        /// The error object is not used. The text is written like any other output, and the pane is
        /// activated.
        /// </summary>
        public void OutputErrorString(string paneName, string text, IError error)
        {
            OutputString(paneName, text);
        }

        #endregion

        public void AddPane(string paneName, string caption, int iconIndex, bool showTime)
        {
            // Only the first registration for a name is kept. Later calls with the same name are
            // ignored.
            if (fPanesCaptions[paneName] == null)
            {
                fPanesCaptions.Add(paneName, caption);
                if (!showTime) fPanesWithoutTime.Add(paneName);
            }
        }

        public object GetPane(string paneName)
        {
            // Always returns null, whether or not the pane exists.
            return null;
        }

        public void Clear(string paneName)
        {
            IVsOutputWindowPane pane = GetOutputPane(paneName);
            if (pane != null) pane.Clear();
        }
        #endregion

        #region IPluggable Members

        /// <summary>
        /// Once fPanes is null, GetOutputPane returns null, so output, Clear and activation
        /// silently do nothing.
        /// </summary>
        public void Unload()
        {
            if (fPanes != null)
            {
                fPanes.Clear();
                fPanes = null;
            }
        }

        #endregion
    }
}
