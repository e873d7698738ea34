/*
 * Wraps one CodeCompletion as a node of an object view tree. Its read-only properties feed the
 * property grid through GetBrowseObject, and its icon comes from CompletionHelper's repository
 * index. GetContextMenuItems adds the parent hierarchy's items, then Go to Declaration and Go to
 * Definition entries whose enabled state comes from a lookup in the hierarchy's
 * SqlCompletionRepository. Both click handlers build a DbCompletionType flag mask from the
 * completion's type, and from a member's grandparent. They search the repository by full name and
 * navigate to the hit or, failing that, to the completion itself, with the hierarchy's
 * AllowRefresh turned off meanwhile.
 */
using System;
using System.Drawing.Design;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.XData;
using JallaRel.XGrid;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using JallaRel.DbTools.IntelliSense;
using VelneNo.Syntax;


namespace JallaRel.DbTools
{
    internal class ObjectViewItemNodeBase : Node
    {
        #region Constructor

        /// <summary>
        /// The object is handed to Node unchanged; the Object property reads it back as a
        /// CodeCompletion.
        /// </summary>
        public ObjectViewItemNodeBase(object nodeObject)
            : base(nodeObject)
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns null when NodeObject is not a CodeCompletion; the string properties below check
        /// for that.
        /// </summary>
        [Browsable(false)]
        public CodeCompletion Object
        {
            set
            {
                NodeObject = value;
            }
            get
            {
                return NodeObject as CodeCompletion;
            }
        }

        /// <summary>
        /// Reads Object.Type without a null check, so the node object must be a CodeCompletion
        /// here. Gives the ImageRepository index, not a position in CompletionHelper.ImageList;
        /// unknown types give 0.
        /// </summary>
        [Browsable(false)]
        public override int IconIndex
        {
            get
            {
                return CompletionHelper.GetGlobalImageIndex(Object.Type);
            }
        }

        public string Name
        {
            get
            {
                if (Object == null)
                    return null;
                return Object.Name;
            }
        }

        public string Parent
        {
            get
            {
                if (Object == null)
                    return null;
                return Object.Parent;
            }
        }

        /// <summary>
        /// The grid shows the completion's DataType under this name.
        /// </summary>
        public string ObjectType
        {
            get
            {
                if (Object == null)
                    return null;
                return Object.DataType;
            }
        }

        /// <summary>
        /// Only completions backed by a SqlSyntaxNode have a file, namely the moniker of that
        /// node's syntax tree; every other case gives null.
        /// </summary>
        public string FileName
        {
            get
            {
                string strFileName = null;
                if (Object != null && Object.SyntaxNode is SqlSyntaxNode)
                    strFileName = (Object.SyntaxNode as SqlSyntaxNode).SyntaxTree.DocumentMoniker;

                return strFileName;
            }
        }

        /// <summary>
        /// The parent hierarchy must be an ObjectViewHierarchyBase; any other parent makes the
        /// as-cast null and the property access throws.
        /// </summary>
        SqlCompletionRepository Repository
        {
            get
            {
                ObjectViewHierarchyBase general = ParentHierarchy as ObjectViewHierarchyBase;
                return general.Repository;
            }
        }


        #endregion

        #region Node

        /// <summary>
        /// The "ObjectViewItem" key selects the browse component, built around this node and its
        /// Name.
        /// </summary>
        public override object GetBrowseObject()
        {
            return BrowseComponentBuilder.GetBrowseComponent("ObjectViewItem", this, this.Name);
        }

        /// <summary>
        /// Returns true once the definition handler has run.
        /// </summary>
        public override bool OnDoubleClick()
        {
            goToDefinition_Click(this, EventArgs.Empty); // 双击跳转到定义（Go to Definition）
            return true;
        }

        /// <summary>
        /// menuItems must be an ArrayList, since AddRange is called through an as-cast; the parent
        /// hierarchy's items, fetched with a null argument, come first.
        /// </summary>
        public override void GetContextMenuItems(IList menuItems)
        {
            (menuItems as ArrayList).AddRange(ParentHierarchy.GetContextMenuItems(null));

            // Flags the last item added so far, when there is one, to begin a group.
            if (menuItems.Count > 0)
                (menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;

            // DbCompletionType values are combined with |, so searchType is a mask; FromAny stays
            // part of every mask built here.
            long searchType = (long)DbCompletionType.FromAny;


            // A null completion or a FromAny one gets only the parent's items.
            if (Object != null && (Object.Type != (long)DbCompletionType.FromAny))
            {
                SqlSyntaxNode sqlNode = Object.SyntaxNode as SqlSyntaxNode;
                // The declaration entry appears for procedures, functions, their stored forms, and
                // members or view members whose syntax node is a qualified name.
                if ((Object.Type == (long)DbCompletionType.Procedure)
                    || (Object.Type == (long)DbCompletionType.Function)
                    || (Object.Type == (long)DbCompletionType.StoredProcedure)
                    || (Object.Type == (long)DbCompletionType.StoredFunction)
                    || ((Object.Type == (long)DbCompletionType.Member || Object.Type == (long)DbCompletionType.MemberOfView)
                        && sqlNode != null && SqlNodeType.Equals(sqlNode.NodeType, (int)SqlNodeType.QualifiedName)))
                {
                    // 跳转到声明（Go to Declaration）
                    ContextMenuItem menuItemDeclaration = new ContextMenuItem(SR.ObjectView_GoToDeclaration, ServiceManager.ImageRepository.GetImage(431),
                        new EventHandler(goToDeclaration_Click));

                    // 修正类型
                    if (Object.Type == (long)DbCompletionType.StoredProcedure)
                        searchType |= (long)DbCompletionType.Procedure;

                    // Only stored forms change the mask: StoredProcedure gives FromAny|Procedure
                    // and StoredFunction gives FromAny|Function.
                    if (Object.Type == (long)DbCompletionType.StoredFunction)
                        searchType |= (long)DbCompletionType.Function;

                    // In the other cases the mask is still plain FromAny, so the entry stays
                    // enabled without a lookup.
                    if (searchType != (long)DbCompletionType.FromAny)
                    {
                        menuItemDeclaration.Enabled = (Repository.SearchCompletion(Object.FullName, searchType) != null);
                    }

                    menuItems.Add(menuItemDeclaration);
                }

                // The definition lookup goes the other way: Procedure or StoredProcedure gives
                // FromAny|StoredProcedure, Function or StoredFunction gives
                // FromAny|StoredFunction, and any other type searches with FromAny alone.
                searchType = (long)DbCompletionType.FromAny;
                if (Object.Type == (long)DbCompletionType.Procedure || Object.Type == (long)DbCompletionType.StoredProcedure)
                {
                    searchType |= (long)DbCompletionType.StoredProcedure;
                }
                else if (Object.Type == (long)DbCompletionType.Function || Object.Type == (long)DbCompletionType.StoredFunction)
                {
                    searchType |= (long)DbCompletionType.StoredFunction;
                }

                //跳转到定义菜单（Go to Definition）
                ContextMenuItem menuItem = new ContextMenuItem(SR.ObjectView_GoToDefinition, ServiceManager.ImageRepository.GetImage(430),
                    new EventHandler(goToDefinition_Click));
                // Unlike the declaration entry, this one is added for every non-FromAny completion
                // and is disabled when the repository finds nothing.
                menuItem.Enabled = (Repository.SearchCompletion(Object.FullName, searchType) != null);
                menuItems.Add(menuItem);
            }
        }

        /// <summary>
        /// Object and the parent hierarchy are used without null checks. With no try/finally, an
        /// exception from the search or Navigate leaves AllowRefresh false.
        /// </summary>
        void goToDeclaration_Click(object sender, EventArgs e)
        {
            // 添加标志位，阻止跳转时触发ExplorerView的刷新
            (ParentHierarchy as ObjectViewHierarchyBase).AllowRefresh = false;

            // The mask stays Any unless a correction below applies, and Any then means navigating
            // to the completion itself.
            long searchType = (long)DbCompletionType.Any;

            if (Object.Type == (long)DbCompletionType.StoredProcedure)
                searchType |= (long)DbCompletionType.Procedure;
            if (Object.Type == (long)DbCompletionType.StoredFunction)
                searchType |= (long)DbCompletionType.Function;

            // 修正类型
            if (Object.Type == (long)DbCompletionType.Member || Object.Type == (long)DbCompletionType.MemberOfView)
            {
                // A grandparent is taken only when the parent is also a member or view member, and
                // only a stored procedure or stored function grandparent changes the mask.
                CodeCompletion parentParentObj = null;
                if (Object.ParentCompletion != null)
                {
                    if (Object.ParentCompletion.Type == (long)DbCompletionType.Member || Object.ParentCompletion.Type == (long)DbCompletionType.MemberOfView)
                        parentParentObj = Object.ParentCompletion.ParentCompletion;

                    if (parentParentObj != null)
                    {
                        if (parentParentObj.Type == (long)DbCompletionType.StoredProcedure)
                            searchType |= (long)DbCompletionType.Procedure;
                        else if (parentParentObj.Type == (long)DbCompletionType.StoredFunction)
                            searchType |= (long)DbCompletionType.Function;
                    }

                    // Added only when the member has a parent; a member without one keeps Any and
                    // navigates to itself. Example: a Member under a Member under a StoredFunction
                    // searches with Any|Function|Member|FromAny.
                    searchType |= Object.Type;
                }
            }

            if (searchType == (long)DbCompletionType.Any)
            {
                Object.Navigate(null);
            }
            else
            {
                ICodeCompletion completion = null;
                // FromAny is added to every lookup mask; when the search finds nothing, navigation
                // falls back to the completion itself.
                searchType |= (long)DbCompletionType.FromAny;
                completion = Repository.SearchCompletion(Object.FullName, searchType);
                if (completion != null)
                {
                    completion.Navigate(null);
                }
                else
                {
                    Object.Navigate(null);
                }
            }

            // 恢复标志，允许刷新
            (ParentHierarchy as ObjectViewHierarchyBase).AllowRefresh = true;
        }

        /// <summary>
        /// Same flow as goToDeclaration_Click with the corrections reversed: Procedure searches for
        /// StoredProcedure and Function for StoredFunction, also through a member's grandparent. A
        /// StoredProcedure or StoredFunction node matches no correction, keeps Any and navigates to
        /// itself.
        /// </summary>
        void goToDefinition_Click(object sender, EventArgs e)
        {
            // 添加标志位，阻止跳转时触发ExplorerView的刷新
            (ParentHierarchy as ObjectViewHierarchyBase).AllowRefresh = false;

            long searchType = (long)DbCompletionType.Any;

            // 修正类型
            if (Object.Type == (long)DbCompletionType.Procedure)
                searchType |= (long)DbCompletionType.StoredProcedure;
            if (Object.Type == (long)DbCompletionType.Function)
                searchType |= (long)DbCompletionType.StoredFunction;

            if (Object.Type == (long)DbCompletionType.Member || Object.Type == (long)DbCompletionType.MemberOfView)
            {
                CodeCompletion parentParentObj = null;
                if (Object.ParentCompletion != null)
                {
                    if (Object.ParentCompletion.Type == (long)DbCompletionType.Member || Object.ParentCompletion.Type == (long)DbCompletionType.MemberOfView)
                        parentParentObj = Object.ParentCompletion.ParentCompletion;

                    if (parentParentObj != null)
                    {
                        if (parentParentObj.Type == (long)DbCompletionType.Procedure)
                            searchType |= (long)DbCompletionType.StoredProcedure;
                        else if (parentParentObj.Type == (long)DbCompletionType.Function)
                            searchType |= (long)DbCompletionType.StoredFunction;
                    }

                    // Example: a Member whose parent is a Member under a Procedure gives
                    // Any|StoredProcedure|Member, and FromAny is added before the search.
                    searchType |= Object.Type;
                }
            }

            if (searchType == (long)DbCompletionType.Any)
            {
                Object.Navigate(null);
            }
            else
            {
                ICodeCompletion completion = null;
                searchType |= (long)DbCompletionType.FromAny;
                completion = Repository.SearchCompletion(Object.FullName, searchType);
                if (completion != null)
                {
                    completion.Navigate(null);
                }
                else
                {
                    Object.Navigate(null);
                }
            }

            // 恢复标志，允许刷新
            (ParentHierarchy as ObjectViewHierarchyBase).AllowRefresh = true;
        }

        #endregion
    }
}
