using System;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards
{
  /// <summary>
  /// Type of action that should be performed by the active WizardForm.
  /// </summary>
  [Flags]
  internal enum Actions
  {
    /// <summary>
    /// Zero means no action; the other values are single bits and may be combined.
    /// </summary>
    None = 0x00,
    Execute = 0x01,
    LoadTemplate = 0x02,
    SaveTemplate = 0x04,
		/// <summary>
		/// Close and Restart are separate bits, so a request may carry both and the form decides
		/// which wins.
		/// </summary>
		Close = 0x08,
		Restart = 0x10
  }
}
