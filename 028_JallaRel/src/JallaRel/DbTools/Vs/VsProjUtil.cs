/*
 * Maps between shell hierarchies and the tool's own project and node objects. The forward
 * direction reads the project or node straight from a hierarchy property. The reverse walks every
 * project in the solution and asks each one, through a custom command, for the node's item id.
 * Proj2Hier reuses the reverse mapping on a project's first root child.
 */
using System;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Vs
{
	//-------------------------------------------------------------------------
	internal sealed class VsProjUtil
	{
		//---------------------------------------------------------------------
		private const int ProjectPropId = -4011;
		/// <summary>
		/// Both are passed to GetProperty as property ids: the project is read at the root item and
		/// a node at the given item.
		/// </summary>
		private const int NodePropId = -4012;

		//---------------------------------------------------------------------
		public static IProject Hier2Proj(IVsHierarchy hier)
		{
			if (hier == null)
				return null;

			object project;
			// The result code of GetProperty is ignored; a missing or foreign object comes back as
			// null through the as-cast.
			hier.GetProperty(VSConstants.VSITEMID_ROOT, ProjectPropId, out project);
			return project as IProject;
		}

		//---------------------------------------------------------------------
		public static INode HierItemId2Node(IVsHierarchy hierarchy, uint itemId)
		{
			if (hierarchy == null)
				return null;

			object node;
			hierarchy.GetProperty(itemId, NodePropId, out node);
			return node as INode;
		}

		//---------------------------------------------------------------------
		public static bool Node2HierItemId(INode node, out IVsUIHierarchy hierarchy, out uint itemId, IServiceProvider sp)
		{
			hierarchy = null;
			itemId = VSConstants.VSITEMID_NIL;
			if (node == null)
				return false;

			IVsSolution solution = sp.GetService(typeof(SVsSolution)) as IVsSolution;
			// GetIUnknownForObject adds a reference, which is released on both the early exit and
			// the normal exit.
			IntPtr nodePtr = Marshal.GetIUnknownForObject(node);
			// The pointer travels in a 32-bit argument that the hierarchy widens back as an int; a
			// pointer beyond that range can't be handed over, so the node is then not found.
			if (nodePtr.ToInt64() < int.MinValue || nodePtr.ToInt64() > int.MaxValue)
			{
				Marshal.Release(nodePtr);
				return false;
			}
			Guid guid = Guid.Empty;
			IEnumHierarchies hierarchies = null;
			solution.GetProjectEnum(
				(uint)(__VSENUMPROJFLAGS.EPF_ALLINSOLUTION | __VSENUMPROJFLAGS.EPF_ALLVIRTUAL),
				ref guid, out hierarchies);

			uint fetched;
			IVsHierarchy[] items = new IVsHierarchy[1];
			guid = VsConfigRes.GuidCmdUIProject;
			hierarchies.Reset();
			// Enumeration stops on a failing result code or when no project is fetched.
			while (hierarchies.Next(1, items, out fetched) >= 0)
			{
				if (fetched != 1)
					break;

				hierarchy = items[0] as IVsUIHierarchy;
				if (hierarchy != null)
				{
					// The node pointer travels in the command group argument and the item id comes
					// back as the return value; the pointer, checked above to fit, is cast through int.
					itemId = (uint)hierarchy.ExecCommand((uint)(int)nodePtr, ref guid,
						VsConfigRes.CmdIdGetItemIdFromNode, 0, IntPtr.Zero, IntPtr.Zero);
					// Only ids in this range or the root id are accepted. Any other result clears
					// the hierarchy and item id and moves to the next project, so a node that no
					// project knows ends with null, the nil id and false.
					if ((itemId > 16384 && itemId < 0x80000000) || itemId == VSConstants.VSITEMID_ROOT)
						break;
					hierarchy = null;
					itemId = VSConstants.VSITEMID_NIL;
				}
			}
			Marshal.Release(nodePtr);
			return itemId != VSConstants.VSITEMID_NIL;
		}

		//---------------------------------------------------------------------
		public static IVsHierarchy Proj2Hier(IProject project, IServiceProvider sp)
		{
			if (project == null)
				return null;

			// The first child under a null parent serves as the project's root node. The found
			// flag from Node2HierItemId is ignored, and a null hierarchy marks failure.
			INode root = ((IHierarchy)project).GetChild((INode)null, 0);
			if (root == null)
				return null;

			uint itemId;
			IVsUIHierarchy hierarchy;
			Node2HierItemId(root, out hierarchy, out itemId, sp);
			return hierarchy;
		}
	}
}
