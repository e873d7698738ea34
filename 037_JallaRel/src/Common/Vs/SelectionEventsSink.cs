/*
 * Listens to Visual Studio selection events and uses a command UI context change, once the owner
 * can supply a DTE automation object, to call the owner's OnIdle at most once; the other two
 * selection callbacks do nothing and report success.
 */
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;

namespace JallaRel.Common.Vs
{
  #region SelectionEvents
  class SelectionEventsSink : IVsSelectionEvents
  {
    private IVsPackageOwner m_AddIn;
    /// <summary>
    /// Set just before the owner's OnIdle is called; after that, OnCmdUIContextChanged skips all
    /// work.
    /// </summary>
    private bool m_NotOk;
    private object m_Lock = new object();

    public SelectionEventsSink(IVsPackageOwner addin)
    {
      m_AddIn = addin;
    }
    #region IVsSelectionEvents Members

    public int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive)
    {
      if (!m_NotOk)
      {
        IServiceProvider serviceProvider = m_AddIn;
        if (serviceProvider != null)
        {
          DTE dte = serviceProvider.GetService(typeof(DTE)) as DTE;
          if (dte != null)
          {
            lock (m_Lock)
            {
              // Checked again under the lock so that two callbacks that both passed the first test
              // still call OnIdle only once.
              if (!m_NotOk)
              {
                m_NotOk = true;
                m_AddIn.OnIdle();
              }
            }
          }
        }
      }
      return VSConstants.S_OK;
    }

    public int OnElementValueChanged(uint dwElementID, object varValueOld, object varValueNew)
    {
      return VSConstants.S_OK;
    }

    public int OnSelectionChanged(IVsHierarchy pHierOld, uint itemidOld, IVsMultiItemSelect pMISOld, ISelectionContainer pSCOld, IVsHierarchy pHierNew, uint itemidNew, IVsMultiItemSelect pMISNew, ISelectionContainer pSCNew)
    {
      return VSConstants.S_OK;
    }

    #endregion
  }
  #endregion  
}
