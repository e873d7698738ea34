/*
 * Places a node within an explorer tree and links it to its parent and to its children, which are
 * reached by index alongside a child count. It also offers expand, collapse, select, text editing,
 * removal and UI refresh operations.
 */
namespace JallaRel.DbTools
{
    public interface INodeSite
    {
        IExplorerService Explorer
        {
            get;
        }

        INode Node
        {
            get;
        }

        INodeSite Parent
        {
            get;
        }

        void Collapse();
        void EditText();
        void Expand();
        INodeSite GetChild(int index);
        int GetChildCount();
        bool IsExpanded();
        void Remove();
        void Select();
        void UpdateUI();
    }
}
