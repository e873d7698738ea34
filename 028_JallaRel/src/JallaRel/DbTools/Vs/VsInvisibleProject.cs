/*
 * A virtual project without a caption, added to the open Visual Studio solution. It claims
 * documents that are not backed by files and gives each one an item id the first time it is asked
 * for. It subscribes to solution events in its constructor and runs EnsureSolutionExists again
 * whenever a solution or project opens. Dispose unsubscribes from those events. The project type
 * is the Guid attribute on the class.
 */
using JallaRel.DbTools;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace JallaRel.DbTools.Vs
{
  /// <summary>
  /// ProjectType reads this Guid through GetType().GUID, and EnsureSolutionExists enumerates
  /// projects by it.
  /// </summary>
  [Guid("DDDBB320-9CF9-4035-AE22-26FE5F9E4E6E")]
  internal class VsInvisibleProject : VsProject, IVsSolutionEvents, IDisposable
  {
    private DbToolsPackage package;
    private IVsSolution solution;
    /// <summary>
    /// Cookie from AdviseSolutionEvents, needed to unsubscribe in Dispose.
    /// </summary>
    private uint solutionEventsCookie;

    public override System.Guid ProjectType
    {
      get
      {
        return this.GetType().GUID;
      }
    }

    public override ImageList ImageList
    {
      get
      {
        return ServiceManager.ImageRepository.Images;
      }
    }

    // 075's, which also answers where ole32 is absent (Mono).
    public static int CoCreateGuid(ref System.Guid pGuid) { return JallaRel.Common.UnsafeNativeMethods.CoCreateGuid(ref pGuid); }

    public VsInvisibleProject(DbToolsPackage package)
      : base(package, (VsProjectFactory) null, string.Empty, false)
    {
      this.package = package;
      this.Name = "JallaRel DB Objects";
      this.Expandable = true;
      this.Icon = new VsHierarchyNode.IconDesc(ServiceManager.ImageRepository.GetImageIndex(213));
      this.solution = package.GetVsService(typeof (SVsSolution).GUID) as IVsSolution;
      this.solution.AdviseSolutionEvents((IVsSolutionEvents) this, out this.solutionEventsCookie);
      // Called with false, so if no solution is open yet nothing is added here; the open-solution
      // event retries with true.
      this.EnsureSolutionExists(false);
    }

    /// <summary>
    /// Returns false when a shell call fails or gives no result. Returns true otherwise, including
    /// when the project was already present, or when no solution is open and fCreateSolution is
    /// false.
    /// </summary>
    public bool EnsureSolutionExists(bool fCreateSolution)
    {
      if (this.solution == null)
        return false;
      bool addProject = true;
      object isOpenValue;
      int hr = this.solution.GetProperty(-8005, out isOpenValue);
      if (hr != 0 || !(isOpenValue is bool))
        return false;
      bool isSolutionOpen = (bool) isOpenValue;
      // With fCreateSolution true and no solution open, the external files project is requested
      // first, and failing to get one ends with false.
      if (!isSolutionOpen)
      {
        if (!fCreateSolution)
          return true;
        IVsExternalFilesManager filesManager = this.package.GetVsService(typeof (SVsExternalFilesManager).GUID) as IVsExternalFilesManager;
        IVsProject outProject;
        hr = filesManager.GetExternalFilesProject(out outProject);
        if (hr < 0 || outProject == null)
          return false;
      }
      System.Guid projectType = this.ProjectType;
      IEnumHierarchies outEnumHierarchies;
      hr = this.solution.GetProjectEnum(24U, ref projectType, out outEnumHierarchies);
      if (hr != 0 || outEnumHierarchies == null)
        return false;
      hr = outEnumHierarchies.Reset();
      if (hr != 0)
        return false;
      // Fetches one project of this type at a time and skips the others; the loop ends at the end
      // of the enumeration or when this instance is found, which clears addProject.
      while (true)
      {
        uint pceltFetched = 0;
        IVsHierarchy[] outHierarchyItem = new IVsHierarchy[1];
        hr = outEnumHierarchies.Next(1U, outHierarchyItem, out pceltFetched);
        if (hr != 0)
          break;
        if (pceltFetched != 0U)
        {
          if (!object.ReferenceEquals(outHierarchyItem[0], this))
            continue;
          addProject = false;
        }
        break;
      }
      if (addProject)
      {
        // A fresh projectGuid is generated on each add.
        CoCreateGuid(ref this.projectGuid);
        hr = this.solution.AddVirtualProjectEx((IVsHierarchy) this, 126U, ref this.projectGuid);
        if (hr != 0)
          return false;
      }
      return true;
    }

    public override int IsDocumentInProject(string pszMkDocument, out int pfFound, VSDOCUMENTPRIORITY[] pdwPriority, out uint pitemid)
    {
      pitemid = uint.MaxValue;
      // pdwPriority must hold at least one element, since it is written before any check.
      pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Unsupported;
      pfFound = 0;
      // Null or empty monikers return a failure code, after the out values have been set to not
      // found.
      if (pszMkDocument == null || pszMkDocument == string.Empty)
        return -2147024809;
      string mkDoc = VsDebugSessionManager.ResolveLastDebugDocument(pszMkDocument);
      VsInvProjItem item = this.GetItem(mkDoc) as VsInvProjItem;
      // Items are created on demand only for documents that are not file based; a file-based
      // document not already present is reported as not found with a success code.
      if (item == null && !VsDocumentService.IsDocumentFileBased(mkDoc))
      {
        item = new VsInvProjItem(mkDoc);
        this.AddItem(item);
      }
      if (item != null)
      {
        pfFound = 1;
        pdwPriority[0] = VSDOCUMENTPRIORITY.DP_CanAddAsExternal;
        pitemid = item.ItemId;
      }
      return 0;
    }

    public override VsProjCfgProvider CreateCfgProvider()
    {
      return null;
    }

    public override bool GetProperty(VsHIProperty propId, out object pvar)
    {
      // The Caption lookup fails with a null value, while every other property goes to the base.
      if (VsHIProperty.Caption == propId)
      {
        pvar = null;
        return false;
      }
      return base.GetProperty(propId, out pvar);
    }

    int IVsSolutionEvents.OnAfterCloseSolution(object pUnkReserved)
    {
      return 0;
    }

    int IVsSolutionEvents.OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
    {
      return 0;
    }

    int IVsSolutionEvents.OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
    {
      // Opening a project or solution adds this project back when it is missing from the solution.
      this.EnsureSolutionExists(true);
      return 0;
    }

    int IVsSolutionEvents.OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
    {
      this.EnsureSolutionExists(true);
      return 0;
    }

    int IVsSolutionEvents.OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
    {
      return 0;
    }

    int IVsSolutionEvents.OnBeforeCloseSolution(object pUnkReserved)
    {
      return 0;
    }

    int IVsSolutionEvents.OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
    {
      return 0;
    }

    int IVsSolutionEvents.OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
    {
      return 0;
    }

    int IVsSolutionEvents.OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
    {
      return 0;
    }

    int IVsSolutionEvents.OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
    {
      return 0;
    }

    public void Dispose()
    {
      // The null check makes a second call skip unsubscribing while still calling base.Dispose.
      if (this.solution != null)
      {
        this.solution.UnadviseSolutionEvents(this.solutionEventsCookie);
        this.solutionEventsCookie = 0U;
        this.solution = null;
      }
      base.Dispose();
    }
  }
}
