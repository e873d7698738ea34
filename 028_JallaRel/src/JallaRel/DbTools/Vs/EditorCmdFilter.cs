/*
 * Sits in an IVsTextView's command filter chain and intercepts a handful of shell commands before
 * the view handles them. The constructor inserts the filter and keeps the next target returned by
 * AddCommandFilter; Exec and QueryStatus either answer a command themselves or pass it on to that
 * target, and Dispose takes the filter back out of the chain. Exec turns the context menu command
 * into a right mouse action on the editor pane and shows a popup if the pane does not take it. It
 * lets the pane handle Return first and sends two standard commands to the global command service,
 * with the document and its active view control as targets. QueryStatus hides or disables commands
 * depending on whether the pane is stand-alone, shows text, belongs to a document and holds SQL.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using VsCoreEditorPane = VsTextEditor;

namespace JallaRel.DbTools.Vs
{
    public class EditorCmdFilter: IOleCommandTarget, IDisposable
    {
        /// <summary>
        /// Exec casts this editor to VsCoreEditorPane, so the object passed in must be of that type
        /// for the context menu and Return paths to work.
        /// </summary>
        private ITextEditor FTextEditor = null;
        private IVsTextView FView = null;
        /// <summary>
        /// The next filter in the view's chain, filled in by AddCommandFilter; each command this
        /// class does not answer is forwarded here.
        /// </summary>
        private IOleCommandTarget ManagedNextTarget = null;		
        private IDebugDocument FDocument = null;		
        /// <summary>
        /// FStandAlone, FIsTextView and FPaneType are fixed at construction and drive the
        /// visibility decisions in QueryStatus.
        /// </summary>
        private bool FStandAlone;
        private bool FIsTextView;
        private VsCoreEditorPane.EditorType FPaneType;

        public EditorCmdFilter(ITextEditor textEditor, IVsTextView view, IDebugDocument doc, bool fTextView, bool fStandAlone, VsCoreEditorPane.EditorType type)
        {
            FDocument = doc;
            FView = view;

            // ManagedNextTarget must be set here, because both Exec and QueryStatus end by calling
            // it.
            FView.AddCommandFilter(this, out ManagedNextTarget);
            FIsTextView = fTextView;
            FStandAlone = fStandAlone;
            FTextEditor = textEditor;
            FPaneType = type;
        }

        /// <summary>
        /// Removes the filter once only: FView is cleared afterwards, so a second Dispose does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (FView != null)
            {
                FView.RemoveCommandFilter(this);
                FView = null;
            }
        }

        public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            if (pguidCmdGroup == VsMenus.guidStandardCommandSet2K)
            {
                // For the context menu request, pvaIn carries two VARIANTs, the x and y
                // coordinates, which are unboxed as short.
                if (nCmdID == (uint)VSConstants.VSStd2KCmdID.SHOWCONTEXTMENU)
                {
                    POINTS[] pt = new POINTS[1];
                    object[] xy = Marshal.GetObjectsForNativeVariants(pvaIn, 2);
                    pt[0].x = (short)xy[0];
                    pt[0].y = (short)xy[1];

                    // The pane gets the right click first, and a false result means it did not
                    // handle it, so a menu is shown here. Either way S_OK is returned, so the next
                    // target never sees this command.
                    if (!((VsCoreEditorPane)FTextEditor).RaiseMouseAction(new TextMouseEventArgs(System.Windows.Forms.MouseButtons.Right, false, false, (int)pt[0].x, (int)pt[0].y)))
                    {
                        FView.UpdateCompletionStatus(null, 0);
                        // A popup menu set on the editor takes precedence; without one, the
                        // shell's code window context menu is shown at the same point.
                        if (FTextEditor.PopupMenu != null)
                        {
                            FTextEditor.PopupMenu.ShowPopup(new System.Drawing.Point((int)pt[0].x, (int)pt[0].y), null);
                        }
                        else
                        {
                            // The package's own popup menu id (GuidList.TextEditorPopup) stands nowhere: the shell's code window menu stands in.
                            Guid guidSCE_MENU_POPUP = VsMenus.guidSHLMainMenu;
                            IVsUIShell shellService = (IVsUIShell)Package.GetGlobalService(typeof(SVsUIShell));
                            shellService.ShowContextMenu(0, ref guidSCE_MENU_POPUP, VsMenus.IDM_VS_CTXT_CODEWIN, pt, null);
                        }
                    }
                    return VSConstants.S_OK;
                }
                else if (nCmdID == (uint)VSConstants.VSStd2KCmdID.RETURN)
                    if (((VsCoreEditorPane)FTextEditor).RaiseKeyEvent(System.Windows.Forms.Keys.Return, false))
                        return VSConstants.S_OK;
            }
            else if (pguidCmdGroup == VsMenus.guidStandardCommandSet97)
            {
                // Commands 935 and 936 of the 97 set go to the global command service with two
                // targets. One is the document itself when it implements ICommandTarget; the other
                // is the control of the document window's active view when a window exists.
                if (nCmdID == 935 || nCmdID == 936)
                {
                    ICommandTarget current1 = FDocument as ICommandTarget;
                    ICommandTarget current2 = null;
                    if (FDocument != null && FDocument.Window != null)
                        current2 = FDocument.Window.ActiveView.Control as ICommandTarget;
                    return ((IVsCommandService)ServiceManager.Commands).Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut, current1, current2);
                }
            }

            // Reached by every command not answered above, including Return when RaiseKeyEvent
            // reports it unhandled.
            return ManagedNextTarget.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
        }

        public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            // Only single-command queries are inspected, and only prgCmds[0]; a batch query goes
            // straight to the next target.
            if (cCmds == 1)
            {
                if (pguidCmdGroup == VsMenus.guidStandardCommandSet97)
                {
                    if (prgCmds[0].cmdID == 375)
                    {
                        // Command 375 is hidden for stand-alone panes, panes without a document
                        // and non-text views. In a text view of a non-debuggable document it is
                        // supported but not enabled, and for a debuggable one the next target
                        // decides.
                        if (FStandAlone || FDocument == null || !FIsTextView)
                        {
                            prgCmds[0].cmdf = (uint)(Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_SUPPORTED | Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_INVISIBLE);
                            return 0;
                        }
                        else
                        {
                            if (!FDocument.Debuggable)
                            {
                                prgCmds[0].cmdf = (uint)Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_SUPPORTED;
                                return 0;
                            }
                        }
                    }
                    else if (prgCmds[0].cmdID == 251 || prgCmds[0].cmdID == 252 || prgCmds[0].cmdID == 254)
                    {
                        // Commands 251, 252 and 254 are hidden in non-text views and left to the
                        // next target in text views.
                        if (!FIsTextView)
                        {
                            prgCmds[0].cmdf = (uint)(Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_SUPPORTED | Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_INVISIBLE);
                            return 0;
                        }
                    }
                    else if (prgCmds[0].cmdID == 935 || prgCmds[0].cmdID == 936)
                    {
                        // In a non-text view the command is hidden. Otherwise the command service
                        // decides, with the same two targets as in Exec, and any result other than
                        // S_OK hides the command. Returning 0 keeps the next target out of it in
                        // both cases.
                        if (!FIsTextView)
                        {
                            prgCmds[0].cmdf = (uint)(Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_SUPPORTED | Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_INVISIBLE);
                            return 0;
                        }
                        ICommandTarget current1 = FDocument as ICommandTarget;
                        ICommandTarget current2 = null;
                        if (FDocument != null && FDocument.Window != null)
                            current2 = FDocument.Window.ActiveView.Control as ICommandTarget;
                        if (((IVsCommandService)ServiceManager.Commands).QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText, current1, current2) != VSConstants.S_OK)
                        {
                            prgCmds[0].cmdf = (uint)(Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_SUPPORTED | Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_INVISIBLE);
                        }
                        return 0;
                    }
                }
                else if (pguidCmdGroup == VsMenus.guidStandardCommandSet2K)  
                {
                    // Listed ids come back supported but without the enabled flag, so they show as
                    // disabled: all of them in non-text views, and 114 in text views as well.
                    // Example: 75 in a text view fails the second condition and falls through to
                    // the next target.
                    if ((prgCmds[0].cmdID == 75 || 
                         prgCmds[0].cmdID == 76 ||
                         prgCmds[0].cmdID == 279 ||
                         prgCmds[0].cmdID == 77 || 
                         prgCmds[0].cmdID == 78 ||
                         prgCmds[0].cmdID == 560 ||
                         prgCmds[0].cmdID == 152 ||
                         prgCmds[0].cmdID == 151 ||
                         prgCmds[0].cmdID == 157 || 
                         prgCmds[0].cmdID == 114 ||
                         prgCmds[0].cmdID == 115) && 
                         (!FIsTextView || prgCmds[0].cmdID == 114))
                    {
                        prgCmds[0].cmdf = (uint)Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_SUPPORTED;
                        return 0;
                    }
                }
                else if (pguidCmdGroup == GuidList.guidDbToolsCmdSet)
                {
                    if (prgCmds[0].cmdID == 0x180) // sync outline
                    {
                        // A stand-alone pane reports no flags at all; otherwise outline sync is
                        // enabled in text views and hidden elsewhere.
                        if (FStandAlone)
                            prgCmds[0].cmdf = 0;
                        else
                            prgCmds[0].cmdf = (uint)(Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_SUPPORTED | (FIsTextView ? Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_ENABLED : Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_INVISIBLE));
                        return 0;
                    }
                    else if (prgCmds[0].cmdID == (int)CmdID.InsertSnippet || prgCmds[0].cmdID == (int)CmdID.SurroundWithSnippet)
                    {
                        prgCmds[0].cmdf = (uint)Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_SUPPORTED;
                        // Snippet commands are enabled only in a SQL pane that is editable;
                        // otherwise hidden.
                        if (FPaneType != VsCoreEditorPane.EditorType.Sql || FTextEditor.ReadOnly) 
                            prgCmds[0].cmdf |= (uint)Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_INVISIBLE;
                        else
                            prgCmds[0].cmdf |= (uint)Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_ENABLED;
                        return 0;
                    }
                    else if (prgCmds[0].cmdID == (int)CmdID.InsertSql || prgCmds[0].cmdID == (int)CmdID.DesignSql)
                    {
                        // In a SQL pane the next target sets the state of these two.
                        if (FPaneType != VsCoreEditorPane.EditorType.Sql)
                        {
                            prgCmds[0].cmdf = (uint)(Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_SUPPORTED | Microsoft.VisualStudio.OLE.Interop.OLECMDF.OLECMDF_INVISIBLE);
                            return 0;
                        }
                    }
                    
                }
            }
            // Anything not decided above is answered by the next filter, including InsertSql and
            // DesignSql in a SQL pane.
            return ManagedNextTarget.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
        }
    }
}
