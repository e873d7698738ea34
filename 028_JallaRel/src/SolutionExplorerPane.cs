/*
 * A tool window pane whose hosted control is a SolutionExplorerHierarchyWindow created in the
 * constructor. Guid.Empty, the caption, image, parent and creation callback pass straight to the
 * OutputToolWindow base.
 */
using System;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Vs;
using Microsoft.VisualStudio.Shell.Interop;

internal class SolutionExplorerPane : OutputToolWindow
{
  private SolutionExplorerHierarchyWindow hierarchyWindow;

  public SolutionExplorerPane( DbToolsPackage host, System.Windows.Forms.Control parent, ControlCreatorCallback createCallback, string appVSFormCaption, System.Drawing.Image bitmap, string appVSFormShortCaption )
    : base( host, Guid.Empty, parent, createCallback, appVSFormCaption, bitmap, appVSFormShortCaption )
  {
    hierarchyWindow = new SolutionExplorerHierarchyWindow();
  }

  public override Control HostedControl
  {
    get
    {
      return hierarchyWindow;
    }
  }
  /// <summary>
  /// Reports true whether or not the hosted control's handle has been created.
  /// </summary>
  public override bool IsControlCreated
  {
    get
    {
      return true;
    }
  }
}
