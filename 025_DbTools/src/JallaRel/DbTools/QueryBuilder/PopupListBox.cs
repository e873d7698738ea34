/*
 * A list box that starts hidden with a single-line border, and whose CreateParams override adds
 * one window style bit and changes its extended style bits.
 */
namespace JallaRel.DbTools.QueryBuilder {
	using System.Windows.Forms;

	#region ListOption

	internal class PopupListBox : ListBox
	{
		public PopupListBox()
		{
			Visible = false;
			BorderStyle = BorderStyle.FixedSingle;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				cp.Style =  cp.Style|unchecked((int)0x80000000);
				cp.ExStyle &= (~0x00040000); 
				cp.ExStyle |= 0x80; 

				return cp;
			}
		}

	}
	#endregion
}
