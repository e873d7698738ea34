/*
 * Serves the top level of a Visual Studio library list, with one containment entry per database
 * project. Projects are added and removed by hierarchy, and each change calls Invalidate. The tree
 * queries take an index into the project list and return E_FAIL past its end. Asking for an
 * entry's children returns a VsObjectList over that project's code hierarchy, created on first
 * request and cached by index and list type.
 */
using System;
using System.Collections;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools
{
    public class VsProjectList : VsObjectList
    {
        private ArrayList projects = new ArrayList();

        public VsProjectList(VsLibrary lib)
            : base(lib, null, null, _LIB_LISTTYPE.LLT_CONTAINMENT)
        {
        }

        public bool AddProject(IHierarchy hier)
        {
            // Only DatabaseProjectHierarchy instances are accepted, and any other hierarchy
            // returns false. Adding the same hierarchy twice gives two nodes.
            if (!(hier is global::DatabaseProjectHierarchy))
                return false;

            projects.Add(new VsProjectNode(this, hier));
            Invalidate();
            return true;
        }

        public bool RemoveProject(IHierarchy hier)
        {
            foreach (VsProjectNode node in projects)
            {
                // Compared as object references, so any overloaded == on these types is not used.
                if ((object)node.Project == (object)hier)
                {
                    // Returning right after Remove matters, because continuing the foreach over
                    // the changed ArrayList would throw. Only the first matching node is removed
                    // and disposed.
                    projects.Remove(node);
                    node.Dispose();
                    Invalidate();
                    return true;
                }
            }
            return false;
        }

        public override int GetExpandable(uint index, out int pfExpandable)
        {
            // Every project entry is expandable. The flag is set even when the index is out of
            // range and E_FAIL is returned.
            pfExpandable = 1;
            if (index >= (uint)projects.Count)
                return VSConstants.E_FAIL;
            return VSConstants.S_OK;
        }

        public override int GetItemCount(out uint pCount)
        {
            pCount = (uint)projects.Count;
            return VSConstants.S_OK;
        }

        public override int GetText(uint index, VSTREETEXTOPTIONS tto, out string pbstrText)
        {
            pbstrText = string.Empty;
            if (index >= (uint)projects.Count)
                return VSConstants.E_FAIL;

            pbstrText = ((VsProjectNode)projects[(int)index]).Project.Name;
            return VSConstants.S_OK;
        }

        public override int GetTipText(uint index, VSTREETOOLTIPTYPE eTipType, out string pbstrText)
        {
            pbstrText = string.Empty;
            if (index >= (uint)projects.Count)
                return VSConstants.E_FAIL;

            pbstrText = ((VsProjectNode)projects[(int)index]).Project.ProjectPath;
            return VSConstants.S_OK;
        }

        public override int GetDisplayData(uint index, VSTREEDISPLAYDATA[] pData)
        {
            if (index >= (uint)projects.Count)
                return VSConstants.E_FAIL;

            IProject project = ((VsProjectNode)projects[(int)index]).Project;
            // The first child of the hierarchy's root supplies the icon, which is used for both
            // the normal and the selected image.
            INode root = ((IHierarchy)project).GetChild(null, 0);
            pData[0].Image = pData[0].SelectedImage = (ushort)ServiceManager.ImageRepository.GetImageIndex(root.IconIndex);
            pData[0].hImageList = ((IHierarchy)project).Images.Handle;
            return VSConstants.S_OK;
        }

        public override int GetList(uint index, uint ListType, uint flags, VSOBSEARCHCRITERIA[] pobSrch, out IVsObjectList pplist)
        {
            pplist = null;
            // When the bit with value 8 is set in flags, no list is returned.
            if ((flags & 8u) != 0)
                return VSConstants.E_NOTIMPL;

            if (index >= (uint)projects.Count)
                return VSConstants.E_FAIL;

            VsProjectNode node = (VsProjectNode)projects[(int)index];
            if (node.CodeHierarchy == null)
                return VSConstants.E_FAIL;

            // The index fills the low 32 bits and the list type the high 32 bits, so each pair
            // gets its own cache slot. For example, index 2 with ListType 3 gives 3 × 2^32 + 2 =
            // 12884901890.
            long key = index | (long)ListType << 32;
            // typeLists and library are inherited from the base class. A cached list is returned
            // again on later requests for the same pair.
            VsObjectList list = typeLists[key] as VsObjectList;
            if (list == null)
            {
                list = new VsObjectList(library, node.CodeHierarchy, node.CodeHierarchy.GetChild(null, 0), (_LIB_LISTTYPE)ListType);
                typeLists.Add(key, list);
            }
            pplist = list;
            return VSConstants.S_OK;
        }
    }
}
