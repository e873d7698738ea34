/*
 * A toolbar button that also shows the command's image and keeps a checked state mirrored to the
 * native button's Down flag.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JallaRel.DbTools.Bds
{
	internal class BdsToolBarButton: BdsToolBarControl
	{
		#region Private-члены

		protected bool isChecked;
		
		#endregion

		#region Методы

		public BdsToolBarButton(BdsToolBar bdsToolBar): base(bdsToolBar)
		{
		}
        		
		#endregion

		#region Раздел NativeBdsToolBar

		/// <summary>
		/// Kind number handed to the native bar's AddControl; the base control passes 0.
		/// </summary>
		protected override int NativeType
		{
			get { return 1; }
		}

		internal override void Recreate()
		{
			base.Recreate();

			if (bdsToolBarControl != null)
			{
				// An ImageId below 0 leaves the button without an image.
				if (command != null && command.ImageId >= 0)
				{
                    IntPtr pBitmap = ((Bitmap)ServiceManager.ImageRepository.GetImage(command.ImageId)).GetHbitmap();
					((IBdsToolBarButton)bdsToolBarControl).SetImage(pBitmap);
				}
				((IBdsToolBarButton)bdsToolBarControl).Down = isChecked;
			}
		}
		
		#endregion

		#region Interface ICommandBarControl

		public override bool Checked
		{
			get 
			{
				if (bdsToolBarControl != null)
					isChecked = ((IBdsToolBarButton)bdsToolBarControl).Down;
				return isChecked;
			}
			set 
			{
				isChecked = value;
				if (bdsToolBarControl != null)
					((IBdsToolBarButton)bdsToolBarControl).Down = isChecked;
			}
		}

		#endregion
	}
}
