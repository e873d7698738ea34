using System.Drawing;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Adds status display, with an animation frame and text, for the status bar.
	/// </summary>
	public interface IAsyncUIOperation : IAsyncOperation
	{
		/// <summary>
		/// The last image returned by NextAnimation.
		/// </summary>
		Bitmap Animation
		{
			get;
		}

		/// <summary>
		/// The current statustext.
		/// </summary>
		string StatusText
		{
			get;
		}

		/// <summary>
		/// Event that gets fired when the StatusText changes.
		/// </summary>
		event StatusTextChangedDelegate StatusTextChanged;
	}
}
