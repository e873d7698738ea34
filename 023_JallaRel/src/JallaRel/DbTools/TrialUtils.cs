namespace JallaRel.DbTools
{
	/// <summary>
	/// The trial check of the provider package: sets TrialForm.DaysLeft from the trial data that the
	/// installer leaves under ProductTrialPath. Only the installer writes that data, in its own coding,
	/// which this part has no reader for: the check finds no days left, so the trial counts as ended
	/// and TrialForm.Show aborts the caller.
	/// </summary>
	internal static class TrialUtils
	{
		/// <summary>The folder of the product's trial data (set by the module before the check).</summary>
		public static string ProductTrialPath = string.Empty;

		public static void CheckTrialPeriod()
		{
			TrialForm.DaysLeft = 0;
		}
	}
}
