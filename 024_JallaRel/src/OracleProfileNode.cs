/*
 * Represents an Oracle profile as a deletable container node. Refresh loads child nodes before the
 * base refresh and then writes a trace line to the General pane, and the context menu offers
 * refresh plus a new-profile command that opens the Profile designer through
 * ContainerNode.ShowToolWindow.
 */
using System;
using System.Collections;
using JallaRel.DbTools.DbObjects;
using System.Drawing;
using JallaRel.DbTools;
using JallaRel.DbTools.Security.Oracle;
using System.ComponentModel.Design;

internal class OracleProfileNode : DbObjectNode
{
	public OracleProfileNode(object NodeObject) : base(NodeObject)
	{
		m_Type = 1108;
		CanDeleteNode = true;
		m_IsContainer = true;
	}

	private OracleProfile ThisFolder
	{
		get
		{
			return (OracleProfile)NodeObject;
		}
	}

	public override void Refresh()
	{
		LoadNodes();

		base.Refresh();

		// The last argument is false whenever the SQL Log pane is the active one.
		ServiceManager.Output.OutputString("General", String.Format(ResourceStrings.TraceLoadedProfiles, ((DbObject)ThisFolder).Name), ServiceManager.Output.ActivePane != "SQL Log");
	}

	public override void BuildContextMenu(IList list)
	{
		ContextMenuItem newMenuItem = new ContextMenuItem(ResourceStrings.SQLRefresh, new EventHandler(OnRefresh));
		newMenuItem.BeginGroup = true;
		list.Add(newMenuItem);
		list.Add(new ContextMenuItem(ResourceStrings.NewProfile, (System.Drawing.Image)ImageResources.GetImage(1111), new EventHandler(NewFolderCommand_Click)));
	}

	private void NewFolderCommand_Click(object sender, System.EventArgs e)
	{
		ContainerNode.ShowToolWindow("Profile");
	}
}
