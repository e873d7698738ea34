/*
 * Wraps a container database object as a tree node that is never treated as a leaf and offers no
 * context-menu entries, and provides a static helper that opens a named designer in the designers
 * tool window.
 */
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using System.ComponentModel.Design;

internal class ContainerNode : DbObjectNode
{
	// Constructors & Destructor
	// ========================================================================
	public ContainerNode(IContainerObject NodeObject) : base(NodeObject)
	{
		m_Type = 19;

		IsAlwaysLeaf = false;
	}

	private ContainerDbObject ThisCollection
	{
		get
		{
			return (ContainerDbObject)NodeObject;
		}
	}

	// Public Shared Methods
	// ========================================================================
	public static void ShowToolWindow(string Name)
	{
		IToolWindow designerWindow = ServiceManager.Windows.FindToolWindow(AppKeys.Designers);
		// The hosted control must be a ProfileWindowControl, or this cast throws.
		ProfileWindowControl mainDesigner = (ProfileWindowControl)designerWindow.HostedControl;
		mainDesigner.AddNewDesigner(Name);
	}


	public override void BuildContextMenu(IList list)
	{
		list.Clear();
	}



}
