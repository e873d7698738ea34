/*
 * Immutable payload describing how far a dump has progressed. It carries the owner, object, group
 * and subgroup being processed, a global and a local progress value, and an index range. The
 * internal constructor sets every value once, and the getter-only accessors expose them.
 * SchemaExportWizardProgressEventArgs wraps it, and OracleBackupWizard.GetOutput formats its
 * group, subgroup and range.
 */
using System;

namespace JallaRel.DbTools.Data
{
	/// <summary>
	/// Summary description for DumpProgressEventArgs.
	/// </summary>
	public class DumpProgressEventArgs : EventArgs
	{
		#region Fields
		private string ownerName;

		private string objectName;

		private string groupName;

		private string subGroupName;

		private int globalProgress;

		private int localProgress;

		/// <summary>
		/// GetOutput treats IndexTo &gt; 0 as a range and shows both ends 1-based, so 0 and 9 are
		/// displayed as 1 and 10.
		/// </summary>
		private int indexFrom;
		private int indexTo;
		#endregion
		#region Constructors
		/// <summary>
		/// Internal, so only code in the same assembly can create these arguments.
		/// </summary>
		internal DumpProgressEventArgs(string ownerName, string objectName, string groupName, string subGroupName, int globalProgress, int localProgress, int indexFrom, int indexTo)
		{
			this.ownerName = ownerName;
			this.objectName = objectName;
			this.groupName = groupName;
			this.subGroupName = subGroupName;
			this.globalProgress = globalProgress;
			this.localProgress = localProgress;
			this.indexFrom = indexFrom;
			this.indexTo = indexTo;
		}
		#endregion
		#region Accessors
		public string OwnerName { get { return ownerName; } }
		public string ObjectName { get { return objectName; } }
		public string GroupName { get { return groupName; } }
		public string SubGroupName { get { return subGroupName; } }
		public int GlobalProgress { get { return globalProgress; } }
		public int LocalProgress { get { return localProgress; } }
		public int IndexFrom { get { return indexFrom; } }
		public int IndexTo { get { return indexTo; } }
		#endregion
	}
}
