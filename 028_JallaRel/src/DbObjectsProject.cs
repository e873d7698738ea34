/*
 * Registers a virtual, non-buildable project node named "JallaRel DB Objects" in the open
 * solution, and keeps it registered as solutions and projects open. The constructor subscribes to
 * solution events and makes a first attempt without forcing registration. The open-solution and
 * open-project handlers then call EnsureVirtualProject with create set. That method adds the node
 * only when enumerating virtual projects of this type does not already return this instance.
 * IsDocumentInProject makes the node claim any document whose moniker is not a physical file,
 * adding an item for it on demand. Dispose ends the event subscription using the cookie saved when
 * it subscribed.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Reflection;
using Microsoft.VisualStudio.OLE.Interop;
using JallaRel.DbTools.Vs.CodeEditor;
using MSXML;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Vs.Common;

[GuidAttribute("DDDBB320-9CF9-4035-AE22-26FE5F9E4E6E")]
internal class DbObjectsProject : JallaRel.DbTools.Vs.VsProject, IVsSolutionEvents, IDisposable
{
  #region Fields

  /// <summary>
  /// Kept for service lookups after construction, such as the external files manager in
  /// EnsureVirtualProject.
  /// </summary>
  private DbToolsPackage packageInstance;

  private IVsSolution solutionInstance;

  /// <summary>
  /// Returned by AdviseSolutionEvents and needed by UnadviseSolutionEvents in Dispose.
  /// </summary>
  private uint solutionCookie;

  #endregion
  #region Methods

  #region Native Methods

  /// <summary>
  /// Fills the passed Guid with a newly generated value; used to give the virtual project its
  /// identity before it is added.
  /// </summary>
  [DllImport( "ole32.dll" )]
  public static extern int CoCreateGuid([In, Out]ref Guid guid);

  #endregion

  #region Constructors/Destructors

  public DbObjectsProject( DbToolsPackage package )
    : base( package, null, string.Empty, false )
  {
    packageInstance = package;
    Name = "JallaRel DB Objects";
    Expandable = true;
    Icon = new VsHierarchyNode.ImageItem(ServiceManager.ImageRepository.GetImageIndex(213));
    solutionInstance = package.GetVsService( typeof( SVsSolution ).GUID ) as IVsSolution;
    // Subscribes before the first registration attempt, so a solution that finishes opening later
    // still triggers EnsureVirtualProject(true).
    solutionInstance.AdviseSolutionEvents(this, out solutionCookie);
    // With create false, the node is only added if the solution already reports itself fully
    // loaded; otherwise the call returns true and leaves registration to the solution events.
    EnsureVirtualProject(false);
  }

  #endregion
  #region Private Methods

  /// <summary>
  /// Returns false when the solution service, the property query, the enumeration or the add fails,
  /// and true otherwise. While the solution is still loading, create true proceeds only if the
  /// external files project can be obtained.
  /// </summary>
  public bool EnsureVirtualProject(bool create)
  {
    if (solutionInstance == null)
      return false;

    const int SolutionFullyLoadedProperty = -8005;

    int hr;
    object value;
    hr = solutionInstance.GetProperty( SolutionFullyLoadedProperty, out value );
    if ( hr != VSConstants.S_OK || !( value is bool) )
      return false;
    bool solutionFullyLoaded = (bool) value;
    if (!solutionFullyLoaded)
    {
      if (!create)
        return true;
      IVsExternalFilesManager externalFilesManager;
      IVsProject externalFilesProject;
      externalFilesManager = packageInstance.GetVsService(typeof(SVsExternalFilesManager).GUID) as IVsExternalFilesManager;
      hr = externalFilesManager.GetExternalFilesProject(out externalFilesProject);
      if (hr < VSConstants.S_OK || externalFilesProject == null)
        return false;
    }

    Guid projectType = this.ProjectType;
    IEnumHierarchies enumHierarchies;
    // Enumerates all virtual projects of this project type, which is the GUID from this class's
    // GuidAttribute.
    hr = solutionInstance.GetProjectEnum((uint)__VSENUMPROJFLAGS.EPF_ALLVIRTUAL, ref projectType, out enumHierarchies);
    if (hr != VSConstants.S_OK || enumHierarchies == null)
      return false;
    hr = enumHierarchies.Reset();
    if (hr != VSConstants.S_OK)
      return false;

    bool needCreateNew = true;
    uint fetched_cnt = 0;
    while (true)
    {
      fetched_cnt = 0;
      IVsHierarchy[] hierarchies = new IVsHierarchy[1];
      // Fetches one hierarchy at a time; a result other than S_OK or zero fetched items means the
      // enumeration is finished.
      hr = enumHierarchies.Next(1, hierarchies, out fetched_cnt);
      if (hr != VSConstants.S_OK)
        break;
      if (fetched_cnt == 0)
        break;

      // A match is by object identity, so another DbObjectsProject instance in the list does not
      // stop this one from being added.
      if (hierarchies[0] is DbObjectsProject && (hierarchies[0] as DbObjectsProject) == this)
      {
        needCreateNew = false;
        break;
      }
    }

    if (needCreateNew)
    {
      // The new GUID is written into projectGuid and passed by reference to AddVirtualProjectEx as
      // the project's identity.
      CoCreateGuid( ref projectGuid );
      // The flags keep the node out of build, debug launch, deploy, source control, output
      // enumeration and the configuration UI.
      hr = solutionInstance.AddVirtualProjectEx(this, 
        (uint)(__VSADDVPFLAGS.ADDVP_ExcludeFromBuild | __VSADDVPFLAGS.ADDVP_ExcludeFromDebugLaunch |
        __VSADDVPFLAGS.ADDVP_ExcludeFromDeploy | __VSADDVPFLAGS.ADDVP_ExcludeFromSCC |
        __VSADDVPFLAGS.ADDVP_ExcludeFromEnumOutputs | __VSADDVPFLAGS.ADDVP_ExcludeFromCfgUI), ref projectGuid);
      if (hr != VSConstants.S_OK)
        return false;
    }

    return true;
  }

  #endregion
  
  #region Overridden Methods
  
  /// <summary>
  /// pdwPriority must have at least one element, because it is written before the moniker is
  /// checked. When the document is neither an existing item nor eligible to become one, the result
  /// is still S_OK, with pfFound 0 and DP_Unsupported.
  /// </summary>
  public override int IsDocumentInProject(string pszMkDocument, out int pfFound, VSDOCUMENTPRIORITY[] pdwPriority, out uint pitemid)
  {
    pitemid = VSConstants.VSITEMID_NIL;
    pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Unsupported;
    pfFound = (int)0;
    if (pszMkDocument == null || pszMkDocument == string.Empty)
      return VSConstants.E_INVALIDARG;

    // The moniker is passed through the debug session manager before lookup, so items are keyed by
    // the resolved moniker.
    pszMkDocument = VsDebugSessionManager.ResolveLastDebugDocument( pszMkDocument );

    VsInvProjItem item = GetItem( pszMkDocument ) as VsInvProjItem;
    // A non-physical moniker that is not yet an item is added on the spot, so the lookup reports
    // it found with standard priority.
    if ( item == null && !DocumentService.IsPhysicalMoniker( pszMkDocument ) )
    {
      item = new VsInvProjItem( pszMkDocument );
      AddItem( item );
    }
    if ( item != null )
    {
      pfFound = 1;
      pdwPriority[0] = VSDOCUMENTPRIORITY.DP_Standard;
      pitemid = item.ItemId;
      return VSConstants.S_OK;
    }
    return VSConstants.S_OK;
  }

  public override Guid ProjectType
  {
    get
    {
      // Type.GUID yields the value of the class's GuidAttribute, so every instance reports the
      // same project type.
      return this.GetType().GUID;
    }
  }

  public override ImageList ImageList
  {
    get
    {
      return JallaRel.DbTools.ServiceManager.ImageRepository.Images;
    }
  }

  /// <summary>
  /// Returning null gives the project no configuration provider.
  /// </summary>
  public override JallaRel.DbTools.Vs.VsProjCfgProvider CreateCfgProvider()
  {
    return null;
  }

  /// <summary>
  /// Reports the caption property as unavailable by returning false with a null value; every other
  /// property comes from the base.
  /// </summary>
  public override bool GetProperty( VsHIProperty propId, out object pvar )
  {
    if ( propId == VsHIProperty.Caption )
    {
      pvar = null;
      return false;
    }
    return base.GetProperty( propId, out pvar );
  }

  #endregion

  #region IVsSolutionEvents methods

  int IVsSolutionEvents.OnAfterCloseSolution(object pUnkReserved)
  {
    return VSConstants.S_OK;
  }

  int IVsSolutionEvents.OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
  {
    return VSConstants.S_OK;
  }

  /// <summary>
  /// Each project open retries registration with create set; EnsureVirtualProject skips the add
  /// when this node is already listed.
  /// </summary>
  int IVsSolutionEvents.OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
  {
    EnsureVirtualProject(true);
    return VSConstants.S_OK;
  }

  int IVsSolutionEvents.OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
  {
    EnsureVirtualProject(true);
    return VSConstants.S_OK;
  }

  int IVsSolutionEvents.OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
  {
    return VSConstants.S_OK;
  }

  int IVsSolutionEvents.OnBeforeCloseSolution(object pUnkReserved)
  {
    return VSConstants.S_OK;
  }

  int IVsSolutionEvents.OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
  {
    return VSConstants.S_OK;
  }

  int IVsSolutionEvents.OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
  {
    return VSConstants.S_OK;
  }

  int IVsSolutionEvents.OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
  {
    return VSConstants.S_OK;
  }

  int IVsSolutionEvents.OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
  {
    return VSConstants.S_OK;
  }

  #endregion

  #region IDisposable methods

  /// <summary>
  /// The solution reference is cleared after unadvising, so a second Dispose skips the unadvise
  /// call and goes straight to base.Dispose.
  /// </summary>
  public void Dispose()
  {
    if ( solutionInstance != null )
    {
      solutionInstance.UnadviseSolutionEvents(solutionCookie);
      solutionCookie = 0;
      solutionInstance = null;
    }
    base.Dispose();
  }

  #endregion
  #endregion
}
