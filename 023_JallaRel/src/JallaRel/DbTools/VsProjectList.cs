/*
 * Lists a VsLibrary's projects as the object browser's physical containers. AddProject and
 * RemoveProject keep one VsProjectNode per project hierarchy in an ArrayList. The positions in
 * that list are the indexes the browser passes back to GetText, GetTipText, GetDisplayData and
 * GetList. GetList builds a child VsObjectList for a project and list type on first request and
 * caches it in the inherited typeLists. HRESULTs are written as literals: 0 for S_OK, -2147467259
 * for E_FAIL, -2147467263 for E_NOTIMPL.
 */
using System;
using System.Collections;

using Microsoft.VisualStudio.Shell.Interop;

using JallaRel.DbTools.Interfaces;

namespace JallaRel.DbTools
{
    public class VsProjectList : VsObjectList
    {
        /// <summary>
        /// Insertion order; a removal shifts the index of every later project down by one.
        /// </summary>
        private ArrayList nodes = new ArrayList();

        public VsProjectList(VsLibrary lib)
            : base(lib, null, null, _LIB_LISTTYPE.LLT_PHYSICALCONTAINERS)
        {
        }

        /// <summary>
        /// Only ProjectHierarchy instances are taken; a hierarchy already in the list is not
        /// checked for, so adding it twice gives two nodes.
        /// </summary>
        public bool AddProject(IHierarchy hier)
        {
            if (!(hier is JallaRel.DbTools.Projects.ProjectHierarchy))
                return false;

            this.nodes.Add(new VsProjectNode(this, hier));
            Invalidate();
            return true;
        }

        /// <summary>
        /// Matches by reference and removes only the first match. Returning right after Remove
        /// matters, since continuing the foreach over the changed ArrayList would throw
        /// InvalidOperationException.
        /// </summary>
        public bool RemoveProject(IHierarchy hier)
        {
            foreach(VsProjectNode node in this.nodes)
            {
                if(node.Project == hier)
                {
                    this.nodes.Remove(node);
                    node.Dispose();
                    // Cached typeLists keys are built from indexes; Invalidate disposes and clears
                    // them, so no index maps to another project's cached list after a removal.
                    Invalidate();
                    return true;
                }
            }
            return false;
        }

        #region IVsObjectList2

        /// <summary>
        /// Every project is reported as expandable, even when the index is out of range and E_FAIL
        /// is returned.
        /// </summary>
        public override int GetExpandable(uint index, out int pfExpandable)
        {
            pfExpandable = 1; // TRUE
            if (index >= this.nodes.Count)
                return -2147467259; // E_FAIL
            return 0;
        }

        public override int GetItemCount(out uint pCount)
        {
            pCount = (uint)this.nodes.Count;
            return 0;
        }

        /// <summary>
        /// The node text is the project's name; the tooltip below is its path.
        /// </summary>
        public override int GetText(uint index, VSTREETEXTOPTIONS tto, out string pbstrText)
        {
            pbstrText = string.Empty;
            if (index >= this.nodes.Count)
                return -2147467259; // E_FAIL
            pbstrText = ((VsProjectNode)this.nodes[(int)index]).Project.Name;
            return 0;
        }

        public override int GetTipText(uint index, VSTREETOOLTIPTYPE eTipType, out string pbstrText)
        {
            pbstrText = string.Empty;
            if (index >= this.nodes.Count)
                return -2147467259; // E_FAIL
            pbstrText = ((VsProjectNode)this.nodes[(int)index]).Project.ProjectPath;
            return 0;
        }

        /// <summary>
        /// pData must hold at least one element.
        /// </summary>
        public override int GetDisplayData(uint index, VSTREEDISPLAYDATA[] pData)
        {
            if (index >= this.nodes.Count)
                return -2147467259; // E_FAIL
            IProject project = ((VsProjectNode)this.nodes[(int)index]).Project;
            // The first child's icon stands for the project; a project with no children gets no
            // image index.
            INode node = project.GetChild(null, 0);
            if (node != null)
                pData[0].Image = pData[0].SelectedImage = (ushort)ServiceManager.ImageRepository.GetImageIndex(node.IconIndex);
            // The handle is set even when no image index was assigned.
            pData[0].hImageList = project.Images.Handle;
            return 0;
        }

        public override int GetList(uint index, uint ListType, uint flags,
            VSOBSEARCHCRITERIA[] pobSrch, out IVsObjectList pplist)
        {
            pplist = null;
            if ((flags & (uint)_LIB_LISTFLAGS.LLF_USESEARCHFILTER) != 0)
                return -2147467263; // E_NOTIMPL
            if (index >= this.nodes.Count)
                return -2147467259; // E_FAIL
            VsProjectNode projNode = (VsProjectNode)this.nodes[(int)index];
            if (projNode.CodeHierarchy == null)
                return -2147467259; // E_FAIL

            // The cache key packs the index into the low 32 bits and the list type into the high
            // 32. Example: index 2 and ListType 4 give 4 << 32 | 2 = 17179869186. The uint index
            // widens without sign extension, so the two halves never overlap.
            long key = (long)index;
            key |= (long)ListType << 32;
            // A null result means no list exists for this key yet, so one is built and cached.
            VsObjectList list = this.typeLists[key] as VsObjectList;
            if (list == null)
            {
                // category 需要是Project的子，因此产生一个处于中间的对象
                list = new VsObjectList(this.library, projNode.CodeHierarchy,
                    projNode.CodeHierarchy.GetChild(null, 0),
                    (_LIB_LISTTYPE)ListType);
                this.typeLists.Add(key, list);
            }
            pplist = list;
            return 0;
        }

        #endregion
    }
}
