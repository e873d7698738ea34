/*
 * Carries one progress report: a percentage position and a status message.
 */
namespace JallaRel.DbTools.Wizards
{
	public class WizardProgressEventArgs
	{
		private int position;

		private string message;

		public int Position
		{
			get
			{
				return this.position;
			}
		}

		public string Message
		{
			get
			{
				return this.message;
			}
		}

		public WizardProgressEventArgs(int position, string message)
		{
			// Out-of-range positions are clamped, so -5 becomes 0 and 150 becomes 100.
			if (position < 0)
				this.position = 0;
			else if (position > 100)
				this.position = 100;
			else
				this.position = position;
			this.message = message;
		}
	}
}
