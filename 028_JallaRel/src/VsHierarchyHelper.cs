/*
 * Maps between the package's project and node objects and Visual Studio hierarchies. ToProject and
 * ToNode read an object back from a hierarchy property. FindUIHierarchy searches the solution's
 * loaded projects for a UI hierarchy that resolves a node to an item id. GetHierarchy runs that
 * search on a project's first child.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

//**************************************************************************
internal sealed class VsHierarchyHelper
{
    private const int ProjectObjectPropertyId = -4011;
    private const int NodeObjectPropertyId = -4012;

    public static IProject ToProject(IVsHierarchy hierarchy)
    {
        if (hierarchy == null)
            return null;

        Object pVar;
        // The project object is read from the root item, and a value of another type gives null
        // through the as cast.
        hierarchy.GetProperty((uint)VSConstants.VSITEMID.Root, 
            ProjectObjectPropertyId, out pVar);
        
        return pVar as IProject;
    }
    //**********************************************************************
    public static INode ToNode(IVsHierarchy hierarchy, uint nodeId)
    {
        if (hierarchy == null)
            return null;

        Object pVar;
        hierarchy.GetProperty(nodeId, 
            NodeObjectPropertyId, out pVar);
        
        return pVar as INode;
    }
    //**********************************************************************
    public static bool FindUIHierarchy(INode node, out 
		IVsUIHierarchy hierarchy, out uint nodeId, IServiceProvider serviceProvider)
    {
        hierarchy = null;
        // The outputs start as no hierarchy and the Nil item id, so a null node returns false with
        // these values.
        nodeId = (uint)VSConstants.VSITEMID.Nil;
        if (node == null)
            return false;

        IVsSolution solution = serviceProvider.GetService(typeof(SVsSolution))
			as IVsSolution;

        IntPtr pUnkNode = Marshal.GetIUnknownForObject(node);
        // The pointer travels in a 32-bit argument that the hierarchy widens back as an int; a
        // pointer beyond that range can't be handed over, so the node is then not found.
        if (pUnkNode.ToInt64() < int.MinValue || pUnkNode.ToInt64() > int.MaxValue)
        {
            Marshal.Release(pUnkNode);
            return false;
        }

        Guid guid = Guid.Empty;
        IEnumHierarchies iEnumHierarchies = null;
        // The enumerator covers all projects loaded in the solution, using an empty type Guid.
        solution.GetProjectEnum((uint)(__VSENUMPROJFLAGS.EPF_ALLPROJECTS | 
             __VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION),
            ref guid, out iEnumHierarchies);
        uint fetched;
        IVsHierarchy[] arHierarchy = new IVsHierarchy[1];

        guid = VsConfigRes.GuidCmdUIProject;
        iEnumHierarchies.Reset();
        // Projects are fetched one at a time until Next fails or returns none. A project that is
        // not an IVsUIHierarchy is skipped.
        while (iEnumHierarchies.Next(1, arHierarchy, out fetched) >= 0 && fetched == 1)
        {
            hierarchy = arHierarchy[0] as IVsUIHierarchy;
            if (hierarchy != null)
            {
                // The node pointer, checked above to fit, is narrowed to 32 bits for the command id
                // argument.
                nodeId = (uint)hierarchy.ExecCommand((uint)pUnkNode.ToInt32(),
                    ref guid, VsConfigRes.CmdIdGetItemIdFromNode, 0, IntPtr.Zero,
                    IntPtr.Zero);

                // Only an id inside this range, or the root id, counts as a match. Any other
                // result clears hierarchy and moves on to the next project.
                if (nodeId > 0x4000u && nodeId < 0x80000000u || 
                    nodeId == (uint)VSConstants.VSITEMID.Root)
                    break;

                hierarchy = null;
            }
        }
        // The reference from GetIUnknownForObject is released on both the early and the normal
        // exit.
        Marshal.Release(pUnkNode);
        // Nil, read as an int, is -1, so any other last id reports success.
        return (int)nodeId != -1;
    }
    //**********************************************************************
    /// <summary>
    /// Retrieves the hierarchy wich defines the project.
    /// </summary>
    public static IVsHierarchy GetHierarchy(IProject project, IServiceProvider serviceProvider)
    {
        if (project == null)
            return null;

        // The project's first child stands in for it during the search. With no child, the method
        // returns null, and a failed search also leaves the hierarchy null.
        INode node = ((IHierarchy)project).GetChild(null, 0);

        if (node == null)
            return null;

        uint refId;
        IVsUIHierarchy hierarchy;

        FindUIHierarchy(node, out hierarchy, out refId, serviceProvider);

        return hierarchy;
    }
}
