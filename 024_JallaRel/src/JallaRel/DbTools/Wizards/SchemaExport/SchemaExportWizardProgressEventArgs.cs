/*
 * Adapts a DumpProgressEventArgs into a wizard progress event. The base class receives the dump's
 * GlobalProgress and the global message. The raw dump arguments and a local message travel along
 * for the progress display.
 */
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.SchemaExport
{
	/// <summary>
	/// Summary description for SchemaExportWizardProgressEventArgs.
	/// </summary>
	public class SchemaExportWizardProgressEventArgs : WizardProgressEventArgs
	{
		#region Fields
		private DumpProgressEventArgs dumpArgs;

		private string localMessage;
		#endregion
		#region Constructors
		/// <summary>
		/// e must not be null, because it is dereferenced in the base call before the body runs.
		/// </summary>
		public SchemaExportWizardProgressEventArgs(DumpProgressEventArgs e, string globalMessage, string localMessage) : base(e.GlobalProgress, globalMessage)
		{
			this.dumpArgs = e;
			this.localMessage = localMessage;
		}
		#endregion
		#region Properties
		public DumpProgressEventArgs DumpArgs { get { return dumpArgs; } }
		public string LocalMessage { get { return localMessage; } }
		#endregion
	}
}
