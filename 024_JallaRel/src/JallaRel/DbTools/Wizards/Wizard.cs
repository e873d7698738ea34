/*
 * UISequenceStep holds combinable step flags, such as Interior | CanAbort = 18, and
 * UISequenceState pairs them with the next-button caption; in a default state Step is 0, matching
 * no flag, and the caption is null.
 */
using System

;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;
using JallaRel.DbTools;
using JallaRel.DbTools.Wizards;
using JallaRel.XUtils;
using JallaRel.XBars;
using JallaRel.ComponentModel.Design;
using JallaRel.DbTools.Vs;
using JallaRel.DbTools.Base;
using JallaRel.DbTools.Wizards;

namespace JallaRel.DbTools.Wizards
{
	[Flags]
	public enum UISequenceStep
	{
		First = 1,
		Interior = 2,
		BeforeExecute = 4,
		Progress = 8,
		CanAbort = 16,
		RequiredInput = 32,
		Finish = 64,
		Skip = 128,
		Hold = 256,
		Final = 512,
		Restartable = 1024,
	}

	public struct UISequenceState
	{
		public UISequenceStep Step;
		public string NextButtonText;
	}

	public delegate void WizardProgressEventHandler(object sender, WizardProgressEventArgs e);
}
