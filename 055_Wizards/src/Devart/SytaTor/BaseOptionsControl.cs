using System;
using System.Drawing;

namespace Devart.SytaTor
{
	/// <summary>
	/// The shell's options page base: 009's BaseOptionsControl (built in 011) with what the later
	/// pages add: AdjustControls, which lays the page out for the fixed
	/// page size of a hosting IDE when the page loads.
	/// </summary>
	public class BaseOptionsControl : JallaRel.DbTools.BaseOptionsControl
	{
		/// <summary>The size of an options page in a hosting IDE.</summary>
		public static readonly Size DefaultPageSize = new Size(432, 271);

		protected virtual void AdjustControls()
		{
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			AdjustControls();
		}
	}
}
