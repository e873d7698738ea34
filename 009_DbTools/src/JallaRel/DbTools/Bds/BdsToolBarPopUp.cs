/*
 * Toolbar pop-up control with native type 4 whose Caption is always empty, and assigning a caption
 * is ignored. Everything else comes from BdsToolBarControl.
 */
using System.Runtime.InteropServices;
using JallaRel.DbTools.Utils;
using Borland.Studio.ToolsAPI;

namespace JallaRel.DbTools.Bds
{
  [ClassInterface(ClassInterfaceType.None)]
	internal class BdsToolBarPopUp : BdsToolBarControl
	{
    public BdsToolBarPopUp(BdsToolBar bdsToolBar) : base(bdsToolBar)
    {
    }

    protected override int NativeType
    {
      get { return 4; }
    }

    public override string Caption
    {
      get
      {
        return string.Empty;
      }
      set{ /* no-op */}
    }
  }
}
