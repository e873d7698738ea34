/*
 * Combo box variant that differs from BdsToolBarComboBox only by reporting native type 3; all item
 * and text handling is inherited.
 */
using System.Runtime.InteropServices;
using JallaRel.DbTools.Utils;
using Borland.Studio.ToolsAPI;

namespace JallaRel.DbTools.Bds
{
  [ClassInterface(ClassInterfaceType.None)]
	internal class BdsToolBarDropDown : BdsToolBarComboBox
	{
    public BdsToolBarDropDown(BdsToolBar bdsToolBar) : base(bdsToolBar)
    {
    }

    protected override int NativeType
    {
      get { return 3; }
    }
	}
}
